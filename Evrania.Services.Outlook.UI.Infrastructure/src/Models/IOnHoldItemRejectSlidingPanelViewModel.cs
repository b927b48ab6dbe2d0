/*
 * Declares the panel for rejecting held items: the hold queue items, a narrative, rejection
 * reasons with the selected one, whether to send a rejection notice, and reject and cancel
 * commands.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    #region Public Interfaces

    public interface IOnHoldItemRejectSlidingPanelViewModel
    {
        #region Public Properties

        ICommand CancelRejectCommand { get; }

        IEnumerable<HoldQueueItem> HoldQueueItems { get; set; }

        string Narrative { get; set; }

        /// <summary>
        /// An untyped Array, so bound elements arrive as object, while RejectionReasonSelect is
        /// typed.
        /// </summary>
        System.Array RejectionReasonItems { get; }

        RejectionReasonNames RejectionReasonSelect { get; set; }

        ICommand RejectOnHoldItemsCommand { get; }

        bool SendRejectionNotice { get; set; }

        #endregion
    }

    #endregion
}

/*
 * Gives a sliding panel for rejecting on-hold items an open state. It lists every
 * RejectionReasonNames value, and the items, narrative, selected reason and notice flag are left
 * at their defaults.
 */
using Evrania.Services.Windows.Interfaces.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Input;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models.Designtime
{
    public class MoqOnHoldItemRejectSlidingPanelViewModel : SlidingPanelViewModel, IOnHoldItemRejectSlidingPanelViewModel
    {
        [ImportingConstructor]
        public MoqOnHoldItemRejectSlidingPanelViewModel()
        {
            // IsOpen comes from SlidingPanelViewModel. It is the only property this constructor
            // sets.
            IsOpen = true;
        }

        public ICommand CancelRejectCommand { get; }

        public IEnumerable<HoldQueueItem> HoldQueueItems { get; set; }

        public string Narrative { get; set; }

        /// <summary>
        /// Computed on each read, so every call returns a new array holding all
        /// RejectionReasonNames values.
        /// </summary>
        public Array RejectionReasonItems => Enum.GetValues(typeof(RejectionReasonNames));

        public RejectionReasonNames RejectionReasonSelect { get; set; }

        public ICommand RejectOnHoldItemsCommand { get; }

        public bool SendRejectionNotice { get; set; }
    }
}

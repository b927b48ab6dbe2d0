using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;
using System.Windows.Input;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    ///     LFS Cancelled <see cref="IDataItemViewModel"/>
    /// </summary>
    public partial class LfsCancelledItemDataItemViewModel : LfsBaseDataItemViewModel
    {
        /// <summary>
        /// Holds the upload status for the cancelled item; nothing in this part of the class reads
        /// or writes it.
        /// </summary>
        private LfsMessageUploadStatus _lfsMessageUploadStatus;

        /// <summary>
        ///     Default Constructor
        /// </summary>
        public LfsCancelledItemDataItemViewModel() : this(null)
        {
        }

        /// <summary>
        ///     The resend cancelled item command
        /// </summary>
        public ICommand ResendCancelledItemCommand { get; set; }

        /// <summary>
        ///     The restore cancelled item command
        /// </summary>
        public ICommand RestoreCancelledItemCommand { get; set; }

        /// <summary>
        ///     The delete cancelled item command
        /// </summary>
        public ICommand DeleteCancelledItemCommand { get; set; }
    }
}

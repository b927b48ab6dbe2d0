using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;
using System.Windows.Input;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    ///     LFS Queue <see cref="IDataItemViewModel"/>
    /// </summary>
    public partial class LfsQueuedItemDataItemViewModel : LfsBaseDataItemViewModel
    {
        /// <summary>
        ///     Default Constructor
        /// </summary>
        public LfsQueuedItemDataItemViewModel() : this(null)
        {
        }

        /// <summary>
        ///     The Cancel <see cref="ICommand"/>
        /// </summary>
        public ICommand CancelCommand
        {
            // Only code in the same assembly can set the command.
            get; internal set;
        }
    }
}

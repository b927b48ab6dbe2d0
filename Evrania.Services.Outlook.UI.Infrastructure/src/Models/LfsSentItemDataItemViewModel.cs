/*
 * Adds two settable commands to the LFS base view model for sent items: one opens the expiry
 * setting and one expires the item.
 */
using System.Windows.Input;
using Evrania.Logging;
using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    ///     Represents <see cref="LfsSentItem"/>
    /// </summary>
    public partial class LfsSentItemDataItemViewModel : LfsBaseDataItemViewModel
    {
        private static readonly ILog Log = Evrania.Logging.Log.Default.GetLogger<LfsSentItemDataItemViewModel>();

        /// <summary>
        ///     Gets or Sets the OpenSetExpiry <see cref="ICommand"/>
        /// </summary>
        public ICommand OpenSetExpiryCommand { get; set; }

        /// <summary>
        /// These auto-properties raise no change notification, so they should be assigned before
        /// the view binds.
        /// </summary>
        public ICommand ExpireCommand { get; set; }

        #region Constructor

        public LfsSentItemDataItemViewModel() : this(null)
        {            
        }

        
        #endregion
    }
}

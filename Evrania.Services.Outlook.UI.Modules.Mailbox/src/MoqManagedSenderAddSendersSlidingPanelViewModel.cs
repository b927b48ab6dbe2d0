/*
 * Gives a sliding panel for adding managed senders a standalone model that starts open and carries
 * a freshly built add-senders data model. Each property only reads or writes its backing field, so
 * nothing else reacts when a value changes.
 */
namespace Evrania.Services.Outlook.UI.Modules.Mailbox.Views
{
    using Infrastructure.Models;
    using Infrastructure.Services;

    public class MoqManagedSenderAddSendersSlidingPanelViewModel : IManagedSenderAddSendersSlidingPanelViewModel
    {
        #region Fields

        private bool _isModalWhenOpen;
        private bool _isOpen;
        private bool _isPinned;
        /// <summary>
        /// Holds whatever Data is given; the constructor fills it with a model built from four null
        /// arguments and the managed-senders category.
        /// </summary>
        private IManagedSenderAddSendersViewModel _data;

        #endregion

        /// <summary>
        /// IsModalWhenOpen and IsPinned are never set here, so they keep their default of false.
        /// </summary>
        public MoqManagedSenderAddSendersSlidingPanelViewModel()
        {
            this.IsOpen = true;

            // Create a new Data model with everything being null - we aren't worried about binging the command here
            this.Data = new ManagedSenderAddSendersViewModel(null, null, null, null, DataContainerCategoryNames.ManagedSenders);
        }

        public bool IsModalWhenOpen
        {
            get
            {
                return this._isModalWhenOpen;
            }
            set
            {
                this._isModalWhenOpen = value;
            }
        }

        public bool IsOpen
        {
            get
            {
                return this._isOpen;
            }
            set
            {
                this._isOpen = value;
            }
        }

        public bool IsPinned
        {
            get
            {
                return this._isPinned;
            }
            set
            {
                this._isPinned = value;
            }
        }

        public IManagedSenderAddSendersViewModel Data
        {
            get
            {
                return this._data;
            }
            set
            {
                this._data = value;
            }
        }
    }
}

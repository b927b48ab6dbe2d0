namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    using System.Windows.Input;
    using Evrania.Services.Outlook.Extension.Common;

    /// <summary>
    /// One queued entry in the add-senders panel. Its classification is derived again from From on
    /// every read.
    /// </summary>
    public class ManagedSenderAddSendersItemViewModel : ObservableBase, IManagedSenderAddSendersItemViewModel
    {
        /// <summary>
        /// Backing field for the From property.
        /// </summary>
        private string _from;

        /// <summary>
        /// Backing field for the RemoveCommand property.
        /// </summary>
        private ICommand _removeCommand;

        /// <summary>
        /// Backing field for the RemoveCommandTooltip property.
        /// </summary>
        private string _removeCommandTooltip;

        /// <summary>
        /// Initializes a new instance of the <see cref="ManagedSenderAddSendersItemViewModel"/> class.
        /// </summary>
        public ManagedSenderAddSendersItemViewModel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ManagedSenderAddSendersItemViewModel"/> class.
        /// </summary>
        /// <param name="from">From value - address or string.</param>
        public ManagedSenderAddSendersItemViewModel(string from)
        {
            this.From = from;
        }

        /// <summary>
        /// Gets or sets the source address.
        /// </summary>
        public string From
        {
            get
            {
                return this._from;
            }

            set
            {
                // Changing From also raises change notifications for AddressType, IsEmailAddress
                // and IsDomainAddress, so bindings to those derived values refresh.
                this.SetProperty("From", ref this._from, value, nameof(this.AddressType), nameof(IsEmailAddress), nameof(IsDomainAddress));
            }
        }

        /// <summary>
        /// Gets or sets the remove command.
        /// </summary>
        public ICommand RemoveCommand
        {
            get
            {
                return this._removeCommand;
            }

            set
            {
                this.SetProperty(ref this._removeCommand, value, nameof(this.RemoveCommand));
            }
        }

        /// <summary>
        /// Gets or sets the remove command tooltip.
        /// </summary>
        public string RemoveCommandTooltip
        {
            get
            {
                return this._removeCommandTooltip;
            }

            set
            {
                this.SetProperty(ref this._removeCommandTooltip, value, nameof(this.RemoveCommandTooltip));
            }
        }

        /// <summary>
        /// Gets the address type.
        /// </summary>
        public ManagedSenderAddressTypeNames AddressType
        {
            get
            {
                // The email check is tried first, so text that qualifies as both is reported as
                // Email. Text that is neither is reported as Unknown.
                if (MailUtils.IsAddress(this.From))
                {
                    return ManagedSenderAddressTypeNames.Email;
                }

                return MailUtils.IsDomain(this.From) ? ManagedSenderAddressTypeNames.Domain : ManagedSenderAddressTypeNames.Unknown;
            }
        }

        /// <summary>
        /// Determines whether it is email address.
        /// </summary>
        public bool IsEmailAddress
        {
            get { return this.AddressType == ManagedSenderAddressTypeNames.Email; }
        }

        /// <summary>
        /// Determines whether it is domain address.
        /// </summary>
        public bool IsDomainAddress
        {
            get { return this.AddressType == ManagedSenderAddressTypeNames.Domain; }
        }
    }
}

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    using System.Windows.Input;
    using Evrania.Services.Outlook.Extension.Common;
    using Evrania.Services.Windows.Interfaces.Data;

    /// <summary>
    /// Row view model for one existing managed-sender entry. The command and enabled properties are
    /// assigned by the owner of the list.
    /// </summary>
    public class ManagedSenderDataItemViewModel : BaseDataItemViewModel
    {
        /// <summary>
        /// Backing field for the Token property.
        /// </summary>
        private string _token;

        /// <summary>
        /// Backing field for the BlockType property.
        /// </summary>
        private BlockType _blockType;

        /// <summary>
        /// Backing field for the To property.
        /// </summary>
        private string _to;

        /// <summary>
        /// Backing field for the From property.
        /// </summary>
        private string _from;

        /// <summary>
        /// Backing field for the Id property.
        /// </summary>
        private string _id;

        /// <summary>
        /// Backing field for the ItemId property.
        /// </summary>
        private int _itemId;

        /// <summary>
        /// Backing field for the IsTrusted property.
        /// </summary>
        private bool _isTrusted;

        /// <summary>
        /// Backing field for the IsAddSenderEnabled property.
        /// </summary>
        private bool _isAddSenderEnabled;

        /// <summary>
        /// Backing field for the IsDeleteSenderEnabled property.
        /// </summary>
        private bool _isDeleteSenderEnabled;

        /// <summary>
        /// Backing field for the IsPermitSenderEnabled property.
        /// </summary>
        private bool _isPermitSenderEnabled;

        /// <summary>
        /// Backing field for the IsTrustSenderEnabled property.
        /// </summary>
        private bool _isTrustSenderEnabled;

        /// <summary>
        /// Backing field for the IsPopOutVisible property.
        /// </summary>
        private bool _isPopOutVisible;

        private MessageDetailsItemCommandNames _commandNames;

        public ManagedSenderDataItemViewModel()
        {
        }

        public ManagedSenderDataItemViewModel(ManagedSource managedSourceRaw)
        {
            // A null source leaves every property at its default, so the row reports the Unknown
            // sender type.
            if (managedSourceRaw == null)
            {
                return;
            }

            this.Token = managedSourceRaw.Token;
            this.BlockType = managedSourceRaw.BlockType;
            this.To = managedSourceRaw.To;
            this.From = managedSourceRaw.From;
            this.Id = managedSourceRaw.Id;
            this.ItemId = managedSourceRaw.ItemId;
            this.IsTrusted = managedSourceRaw.IsTrusted;
        }

        /// <summary>
        /// Gets or sets the Token.
        /// </summary>
        public string Token
        {
            get
            {
                return this._token;
            }

            set
            {
                this.SetProperty(ref this._token, value, nameof(this.Token));
            }
        }

        /// <summary>
        /// Gets or sets the BlockType.
        /// </summary>
        public BlockType BlockType
        {
            get
            {
                return this._blockType;
            }

            set
            {
                // ManagedSenderType and Category depend on BlockType, so they are notified along
                // with it.
                this.SetProperty("BlockType", ref this._blockType, value, nameof(this.ManagedSenderType), nameof(this.Category));
            }
        }

        /// <summary>
        /// Gets or sets the To.
        /// </summary>
        public string To
        {
            get
            {
                return this._to;
            }

            set
            {
                this.SetProperty(ref this._to, value, nameof(this.To));
            }
        }

        /// <summary>
        /// Gets or sets the From.
        /// </summary>
        public string From
        {
            get
            {
                return this._from;
            }

            set
            {
                // Only AddressType is notified here. Bindings to IsEmailAddress or IsDomainAddress
                // do not refresh when From changes after the row is created.
                this.SetProperty("From", ref _from, value, nameof(this.AddressType));
            }
        }

        /// <summary>
        /// Gets or sets the Id.
        /// </summary>
        public string Id
        {
            get
            {
                return this._id;
            }

            set
            {
                this.SetProperty(ref this._id, value, nameof(this.Id));
            }
        }

        /// <summary>
        /// Gets or sets the ItemId.
        /// </summary>
        public int ItemId
        {
            get
            {
                return this._itemId;
            }

            set
            {
                this.SetProperty(ref this._itemId, value, nameof(this.ItemId));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is trusted.
        /// </summary>
        public bool IsTrusted
        {
            get
            {
                return this._isTrusted;
            }

            set
            {
                this.SetProperty(ref this._isTrusted, value, nameof(this.IsTrusted));
            }
        }

        /// <summary>
        /// Gets the type of managed sender.
        /// </summary>
        public ManagedSenderTypeNames ManagedSenderType
        {
            get
            {
                switch (this.BlockType)
                {
                    case BlockType.Blocked:

                        return ManagedSenderTypeNames.Blocked;

                    case BlockType.Permitted:

                        return ManagedSenderTypeNames.Permitted;

                    // Carted entries are shown as the AutoPermitted sender type.
                    case BlockType.Carted:

                        return ManagedSenderTypeNames.AutoPermitted;

                    default:

                        return ManagedSenderTypeNames.Unknown;
                }
            }
        }

        /// <summary>
        /// Gets the address type.
        /// </summary>
        public ManagedSenderAddressTypeNames AddressType
        {
            get
            {
                if (MailUtils.IsAddress(this.From))
                {
                    return ManagedSenderAddressTypeNames.Email;
                }

                return MailUtils.IsDomain(this.From) ? ManagedSenderAddressTypeNames.Domain : ManagedSenderAddressTypeNames.Unknown;
            }
        }

        /// <summary>
        /// Determines whether this instance is address.
        /// </summary>
        public bool IsEmailAddress
        {
            get { return this.AddressType == ManagedSenderAddressTypeNames.Email; }
        }

        /// <summary>
        /// Determines whether this instance is a domain.
        /// </summary>
        public bool IsDomainAddress
        {
            get { return this.AddressType == ManagedSenderAddressTypeNames.Domain; }
        }

        /// <summary>
        /// Gets or sets the TrustSenderCommand,
        /// </summary>
        public ICommand TrustSenderCommand { get; set; }

        /// <summary>
        /// Gets or sets the IsTrustSenderEnabled property.s
        /// </summary>
        public bool IsTrustSenderEnabled
        {
            get
            {
                return this._isTrustSenderEnabled;
            }

            set
            {
                this.SetProperty(ref this._isTrustSenderEnabled, value, nameof(this.IsTrustSenderEnabled));
            }
        }

        /// <summary>
        /// Gets or sets the DeleteSenderCommand.
        /// </summary>
        public ICommand DeleteSenderCommand { get; set; }

        /// <summary>
        /// Gets or sets the IsDeleteSenderEnabled property.
        /// </summary>
        public bool IsDeleteSenderEnabled
        {
            get
            {
                return this._isDeleteSenderEnabled;
            }

            set
            {
                this.SetProperty(ref this._isDeleteSenderEnabled, value, nameof(this.IsDeleteSenderEnabled));
            }
        }

        /// <summary>
        /// Gets or sets the AddSenderCommand,
        /// </summary>
        public ICommand AddSenderCommand { get; set; }

        /// <summary>
        /// Gets or sets the EditSender command.
        /// </summary>
        public ICommand EditSenderCommand { get; set; }

        /// <summary>
        /// The commands the sender's list offers; setting them enables the matching buttons (trust only for an
        /// address, not a domain).
        /// </summary>
        public MessageDetailsItemCommandNames CommandNames
        {
            get
            {
                return this._commandNames;
            }

            set
            {
                this.SetProperty(ref this._commandNames, value, nameof(this.CommandNames));
                this.IsAddSenderEnabled = value.HasFlag(MessageDetailsItemCommandNames.AddSender);
                this.IsDeleteSenderEnabled = value.HasFlag(MessageDetailsItemCommandNames.RemoveSender);
                this.IsPermitSenderEnabled = value.HasFlag(MessageDetailsItemCommandNames.PermitSender);
                this.IsTrustSenderEnabled = value.HasFlag(MessageDetailsItemCommandNames.TrustSender) && !this.IsDomainAddress;
            }
        }

        /// <summary>
        /// Gets or sets the IsAddSenderEnabled property.s
        /// </summary>
        public bool IsAddSenderEnabled
        {
            get
            {
                return this._isAddSenderEnabled;
            }

            set
            {
                this.SetProperty(ref this._isAddSenderEnabled, value, nameof(this.IsAddSenderEnabled));
            }
        }

        /// <summary>
        /// Gets or sets the PermitSenderCommand,
        /// </summary>
        public ICommand PermitSenderCommand { get; set; }

        /// <summary>
        /// Gets or sets the IsPermitSenderEnabled property.s
        /// </summary>
        public bool IsPermitSenderEnabled
        {
            get
            {
                return this._isPermitSenderEnabled;
            }

            set
            {
                this.SetProperty(ref this._isPermitSenderEnabled, value, nameof(this.IsPermitSenderEnabled));
            }
        }

        /// <summary>
        /// Gets or sets the PopOutCommand.
        /// </summary>
        public ICommand PopOutCommand { get; set; }

        /// <summary>
        /// Gets or sets the IsPopOutVisible property.
        /// </summary>
        public bool IsPopOutVisible
        {
            get
            {
                return this._isPopOutVisible;
            }

            set
            {
                this.SetProperty(ref this._isPopOutVisible, value, nameof(this.IsPopOutVisible));
            }
        }

        /// <summary>
        /// Converts the the object to its string representation.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            return $"From:'{this.From}', SenderType:{this.ManagedSenderType}";
        }
    }
}

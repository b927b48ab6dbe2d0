namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows.Input;
    using Evrania.Logging;
    using Evrania.Services.Outlook.Assets;
    using Evrania.Services.Outlook.UI.Infrastructure.Services;
    using Evrania.Services.Windows.Interfaces.Data;
    using Microsoft.Practices.Prism.Commands;

    /// <summary>
    /// View model behind the sliding panel that collects several senders of one list type (blocked,
    /// permitted or trusted) and submits them together. The IsAdding, IsSaving and IsRemoving flags
    /// keep the add, remove and confirm commands from running at the same time.
    /// </summary>
    public class ManagedSenderAddSendersViewModel : ObservableBase, IManagedSenderAddSendersViewModel
    {
        private static readonly ILog Log = Evrania.Logging.Log.Default.GetLogger<ManagedSenderAddSendersViewModel>();

        /// <summary>
        /// Backing field for the IsAdding property.
        /// </summary>
        private bool _isAdding;

        /// <summary>
        /// Backing field for the IsSaving property.
        /// </summary>
        private bool _isSaving;

        /// <summary>
        /// Backing field for the IsRemoving property.
        /// </summary>
        private bool _isRemoving;

        /// <summary>
        /// Backing field for the Header property.
        /// </summary>
        private string _header;

        /// <summary>
        /// Backing field for the HelpText property.
        /// </summary>
        private string _helpText;

        /// <summary>
        /// Backing field for the AddressToAdd property.
        /// </summary>
        private string _addressToAdd;

        /// <summary>
        /// Backing field for the AddressToAddWatermark property.
        /// </summary>
        private string _addressToAddWatermark;

        /// <summary>
        /// Backing field for the AddCommand property.
        /// </summary>
        private ICommand _addCommand;

        /// <summary>
        /// Backing field for the AddCommandText property.
        /// </summary>
        private string _addCommandText;

        /// <summary>
        /// Backing field for the AddCommandTooltip property.
        /// </summary>
        private string _addCommandTooltip;

        /// <summary>
        /// Backing field for the OkCommand property.
        /// </summary>
        private ICommand _okCommand;

        /// <summary>
        /// Backing field for the OkCommandText property.
        /// </summary>
        private string _okCommandText;

        /// <summary>
        /// Backing field for the OkCommandTooltip property.
        /// </summary>
        private string _okCommandTooltip;

        /// <summary>
        /// Backing field for the CancelCommand property.
        /// </summary>
        private ICommand _cancelCommand;

        /// <summary>
        /// Backing field for the CancelCommandText property.
        /// </summary>
        private string _cancelCommandText;

        /// <summary>
        /// Backing field for the CancelCommandTooltip property.
        /// </summary>
        private string _cancelCommandTooltip;

        /// <summary>
        /// Backing field for the AddressesToAdd property.
        /// </summary>
        private ObservableCollection<IManagedSenderAddSendersItemViewModel> _addressesToAdd = new ObservableCollection<IManagedSenderAddSendersItemViewModel>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ManagedSenderAddSendersViewModel"/> class.
        /// </summary>
        /// <param name="profileService">The profile service.</param>
        /// <param name="serviceAgent">The service agent.</param>
        /// <param name="alertService">The alert service.</param>
        /// <param name="dataContainerService">The data container service.</param>
        /// <param name="category">The category.</param>
        public ManagedSenderAddSendersViewModel(IProfileService profileService, IServiceAgent serviceAgent, 
            IAlertService alertService, IDataContainerService dataContainerService, DataContainerCategoryNames category)
        {
            // Grab services.
            this.ProfileService = profileService;
            this.ServiceAgent = serviceAgent;
            this.AlertService = alertService;
            this.DataContainerService = dataContainerService;

            // Set initial property values.
            this.AddCommandText = Resources.ManagedSenders_AddBlockedSendersAdd_Button;
            this.AddCommandTooltip = Resources.ManagedSenders_AddBlockedSendersAdd_ButtonTooltip;
            this.CancelCommandText = Resources.ManagedSenders_AddBlockedSendersCancel_Button;
            this.CancelCommandTooltip = Resources.ManagedSenders_AddBlockedSendersCancel_ButtonTooltip;

            // Check the category.
            switch (category)
            {
                case DataContainerCategoryNames.ManagedSendersBlocked:

                    // Set the senders type.
                    this.SendersType = ManagedSenderTypeNames.Blocked;

                    // Set the remainder of the properties.
                    this.Header = Resources.ManagedSenders_AddBlockedSenders_Header;
                    this.HelpText = Resources.ManagedSenders_AddBlockedSenders_Message;
                    this.AddressToAddWatermark = Resources.ManagedSenders_AddBlockedSenders_AddressWatermark;
                    this.OkCommandText = Resources.ManagedSenders_AddBlockedSendersOk_Button;
                    this.OkCommandTooltip = Resources.ManagedSenders_AddBlockedSendersOk_ButtonTooltip;

                    break;

                case DataContainerCategoryNames.ManagedSendersPermitted:

                    // Set the senders type.
                    this.SendersType = ManagedSenderTypeNames.Permitted;

                    // Set the remainder of the properties.
                    this.Header = Resources.ManagedSenders_AddPermittedSenders_Header;
                    this.HelpText = Resources.ManagedSenders_AddPermittedSenders_Message;
                    // The permitted list reuses the blocked-senders watermark text.
                    this.AddressToAddWatermark = Resources.ManagedSenders_AddBlockedSenders_AddressWatermark;
                    this.OkCommandText = Resources.ManagedSenders_AddPermittedSenders_ConfirmButton;
                    this.OkCommandTooltip = Resources.ManagedSenders_AddPermittedSenders_ConfirmButton_Tooltip;

                    break;

                case DataContainerCategoryNames.ManagedSendersTrusted:

                    // Set the senders type.
                    this.SendersType = ManagedSenderTypeNames.Trusted;

                    // Set the remainder of the properties.
                    this.Header = Resources.ManagedSenders_AddTrustedSenders_Header;
                    this.HelpText = Resources.ManagedSenders_AddTrustedSenders_Message;
                    this.AddressToAddWatermark = Resources.ManagedSenders_AddTrustedSenders_AddressWatermark;
                    this.OkCommandText = Resources.ManagedSenders_AddTrustedSendersConfirm_Button;
                    this.OkCommandTooltip = Resources.ManagedSenders_AddTrustedSendersConfirm_ButtonTooltip;

                    break;

                default:

                    // Only the three managed-sender categories are supported. Any other category
                    // fails construction.
                    throw new InvalidEnumArgumentException("category");
            }

            // Create sub-view model commands.
            this.AddCommand = new DelegateCommand<string>(addressOrDomain => this.ExecuteAddSender(addressOrDomain),
                addressOrDomain => this.CanExecuteAddSender(addressOrDomain));
            this.CancelCommand = new DelegateCommand<IManagedSenderAddSendersSlidingPanelViewModel>(spvm => this.ExecuteCancel(spvm),
                spvm => this.CanExecuteCancel(spvm));
            this.OkCommand = new DelegateCommand<IManagedSenderAddSendersSlidingPanelViewModel>(spvm => this.ExecuteValidate(spvm), 
                spvm => this.CanExecuteValidate(spvm));
        }

        /// <summary>
        /// Gets or sets the type of senders list that the addresses in the AddressesToAdd list should be added to.
        /// </summary>
        public ManagedSenderTypeNames SendersType { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether a sender is being added to the remove senders list.
        /// </summary>
        public bool IsAdding
        {
            get
            {
                return this._isAdding;
            }

            set
            {
                this.SetProperty(ref this._isAdding, value, nameof(this.IsAdding));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the remove senders should be saved to the server.
        /// </summary>
        public bool IsSaving
        {
            get
            {
                return this._isSaving;
            }

            set
            {
                this.SetProperty(ref this._isSaving, value, nameof(this.IsSaving));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the remove senders is removing.
        /// </summary>
        public bool IsRemoving
        {
            get
            {
                return this._isRemoving;
            }

            set
            {
                this.SetProperty(ref this._isRemoving, value, nameof(this.IsRemoving));
            }
        }

        /// <summary>
        /// Gets or sets the "sliding panel" header. 
        /// </summary>
        public string Header
        {
            get
            {
                return this._header;
            }

            set
            {
                this.SetProperty(ref this._header, value, nameof(this.Header));
            }
        }

        /// <summary>
        /// Gets or sets the "sliding panel" help text.
        /// </summary>
        public string HelpText
        {
            get
            {
                return this._helpText;
            }

            set
            {
                this.SetProperty(ref this._helpText, value, nameof(this.HelpText));
            }
        }

        /// <summary>
        /// Gets or sets the address to add. 
        /// </summary>
        public string AddressToAdd
        {
            get
            {
                return this._addressToAdd;
            }

            set
            {
                this.SetProperty(ref this._addressToAdd, value, nameof(this.AddressToAdd));
            }
        }

        /// <summary>
        /// Gets or sets the address to add watermark. 
        /// </summary>
        public string AddressToAddWatermark
        {
            get
            {
                return this._addressToAddWatermark;
            }

            set
            {
                this.SetProperty(ref this._addressToAddWatermark, value, nameof(this.AddressToAddWatermark));
            }
        }

        /// <summary>
        /// Gets or sets the addresses to add. 
        /// </summary>
        public ObservableCollection<IManagedSenderAddSendersItemViewModel> AddressesToAdd
        {
            get
            {
                return this._addressesToAdd;
            }

            set
            {
                this.SetProperty(ref this._addressesToAdd, value, nameof(this.AddressesToAdd));
            }
        }

        /// <summary>
        /// Gets or sets the command for adding an address or domain. 
        /// </summary>
        public ICommand AddCommand
        {
            get
            {
                return this._addCommand;
            }

            set
            {
                this.SetProperty(ref this._addCommand, value, nameof(this.AddCommand));
            }
        }

        /// <summary>
        /// Gets or sets the "add" button text.
        /// </summary>
        public string AddCommandText
        {
            get
            {
                return this._addCommandText;
            }

            set
            {
                this.SetProperty(ref this._addCommandText, value, nameof(this.AddCommandText));
            }
        }

        /// <summary>
        /// Gets or sets the "add" button tooltip.
        /// </summary>
        public string AddCommandTooltip
        {
            get
            {
                return this._addCommandTooltip;
            }

            set
            {
                this.SetProperty(ref this._addCommandTooltip, value, nameof(this.AddCommandTooltip));
            }
        }

        /// <summary>
        /// Gets or sets the command for adding an address or domain into a list. 
        /// </summary>
        public ICommand OkCommand
        {
            get
            {
                return this._okCommand;
            }

            set
            {
                this.SetProperty(ref this._okCommand, value, nameof(this.OkCommand));
            }
        }

        /// <summary>
        /// Gets or sets the "ok" (confirm) button text.
        /// </summary>
        public string OkCommandText
        {
            get
            {
                return this._okCommandText;
            }

            set
            {
                this.SetProperty(ref this._okCommandText, value, nameof(this.OkCommandText));
            }
        }

        /// <summary>
        /// Gets or sets the "ok" (confirm) button tooltip.
        /// </summary>
        public string OkCommandTooltip
        {
            get
            {
                return this._okCommandTooltip;
            }

            set
            {
                this.SetProperty(ref this._okCommandTooltip, value, nameof(this.OkCommandTooltip));
            }
        }

        /// <summary>
        /// Gets or sets the command for cancelling. 
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return this._cancelCommand;
            }

            set
            {
                this.SetProperty(ref this._cancelCommand, value, nameof(this.CancelCommand));
            }
        }

        /// <summary>
        /// Gets or sets the "cancel" button text.
        /// </summary>
        public string CancelCommandText
        {
            get
            {
                return this._cancelCommandText;
            }

            set
            {
                this.SetProperty(ref this._cancelCommandText, value, nameof(this.CancelCommandText));
            }
        }

        /// <summary>
        /// Gets or sets the "cancel" button tooltip.
        /// </summary>
        public string CancelCommandTooltip
        {
            get
            {
                return this._cancelCommandTooltip;
            }

            set
            {
                this.SetProperty(ref this._cancelCommandTooltip, value, nameof(this.CancelCommandTooltip));
            }
        }

        /// <summary>
        /// Gets the profile service.
        /// </summary>
        private IProfileService ProfileService { get; }

        /// <summary>
        /// Gets the service agents instance.
        /// </summary>
        private IServiceAgent ServiceAgent { get; }

        /// <summary>
        /// Gets the alert service.
        /// </summary>
        private IAlertService AlertService { get; }

        /// <summary>
        /// Gets the data container service.
        /// </summary>
        private IDataContainerService DataContainerService { get; }

        #region Add Command Methods
        /// <summary>
        /// Determines whether the add command can execute.
        /// </summary>
        /// <param name="addressOrDomain">The address or domain.</param>
        /// <returns><c>true</c> if the delegate command can be executed, otherwise <c>false</c>.</returns>
        private bool CanExecuteAddSender(string addressOrDomain)
        {
            // No concurrent operations.
            if (this.IsAdding || this.IsSaving || this.IsRemoving)
            {
                return false;
            }

            // Check parameters
            if (string.IsNullOrWhiteSpace(addressOrDomain))
            {
                return false;
            }

            // Is it an address?
            IEnumerable<string> addresslist = this.GetAddressList(addressOrDomain);
            foreach (string address in addresslist)
            {
                // Is it a trusted address.
                if (this.SendersType == ManagedSenderTypeNames.Trusted)
                {
                    // Trusted senders accept only full email addresses. A bare domain such as
                    // "example.com" makes the whole entry invalid, whereas the blocked and
                    // permitted lists accept it.
                    if (!Regex.IsMatch(address, @"^\S+@[A-Za-z0-9.-]+\.[A-Za-z]+$"))
                    {
                        return false;
                    }

                    continue;
                }

                // Blocked and permitted entries pass when they match the email pattern or the
                // domain pattern. The domain pattern needs at least one dot and a final label of
                // two or more letters, so "mail.example.co" passes and "localhost" does not.
                if (!Regex.IsMatch(address, @"^\S+@[A-Za-z0-9.-]+\.[A-Za-z]+$"))
                {
                    // Not an address, check the domain.
                    if (!Regex.IsMatch(address, @"^([\w\-]+\.)*[\w\-]+\.[a-zA-Z]{2,}$"))
                    {
                        return false;
                    }
                }
            }

            if (this.AddressesToAdd?.Any(address => address != null && address.From.Equals(addressOrDomain)) == true)
            {
                // Don't add the same sender more than once.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Executes the add command.
        /// </summary>
        /// <param name="addressOrDomain">The address or domain.</param>
        private void ExecuteAddSender(string addressOrDomain)
        {
            try
            {
                this.IsAdding = true;

                IEnumerable<string> addresslist = this.GetAddressList(addressOrDomain);
                foreach (string senderAddress in addresslist)
                {
                    // Create a new item.
                    var sender = new ManagedSenderAddSendersItemViewModel(senderAddress);

                    // Set the remove tooltip.
                    switch (this.SendersType)
                    {
                        case ManagedSenderTypeNames.Blocked:
                            sender.RemoveCommandTooltip = Resources.ManagedSenders_AddBlockedSenders_DeleteButton_Tooltip;
                            break;

                        case ManagedSenderTypeNames.Permitted:
                            sender.RemoveCommandTooltip = Resources.ManagedSenders_AddPermittedSenders_DeleteButton_Tooltip;
                            break;

                        case ManagedSenderTypeNames.Trusted:
                            sender.RemoveCommandTooltip = Resources.ManagedSenders_AddTrustedSenders_DeleteButton_Tooltip;
                            break;
                    }

                    // Set the up the remove command.
                    sender.RemoveCommand = new DelegateCommand<IManagedSenderAddSendersItemViewModel>(
                        userAddressOrDomain => this.ExecuteRemoveSender(this, sender),
                        userAddressOrDomain => this.CanExecuteRemoveSender(sender));

                    // Add the item to the list.
                    this.AddressesToAdd.Add(sender);
                    // Clearing the input inside the loop runs once per token. The net effect is an
                    // empty text box after any successful add.
                    this.AddressToAdd = string.Empty;
                }
            }
            catch (Exception exception)
            {
                // Any failure while building items is shown as a permanent warning rather than
                // being rethrown. Items added before the failure stay in the list.
                this.AlertService?.CreateWarningAlert(Resources.ManagedSendersDialogTitle, exception.Message, AlertPersistencyMode.Permanent, null);
            }
            finally
            {
                // Resetting IsAdding in finally keeps the commands usable even after an exception.
                this.IsAdding = false;
            }
        }

        /// <summary>
        /// Gets the addresses list.
        /// </summary>
        /// <param name="addressOrDomainList">The address or domain list.</param>
        /// <returns>
        /// The addresses list.
        /// </returns>
        private IEnumerable<string> GetAddressList(string addressOrDomainList)
        {
            var result = new List<string>();
            if (addressOrDomainList.Contains(" "))
            {
                var addresses = addressOrDomainList.Split(' ');
                foreach (var item in addresses)
                {
                    if (!string.IsNullOrWhiteSpace(item))
                    {
                        result.Add(item.Trim());
                    }
                }
            }
            else
            {
                // Input with no space is kept as is, untrimmed. Outer whitespace other than spaces
                // can only be a tab or a line break, and either one makes the regex checks fail.
                result.Add(addressOrDomainList);
            }

            return result;
        }
        #endregion

        #region Remove Command Methods
        /// <summary>
        /// Determines whether the remove command can execute.
        /// </summary>
        /// <param name="addressOrDomain">The address or domain.</param>
        /// <returns>
        ///   <c>true</c> if the delegate command can be executed, otherwise <c>false</c>.
        /// </returns>
        private bool CanExecuteRemoveSender(IManagedSenderAddSendersItemViewModel addressOrDomain)
        {
            // Removal is allowed while IsRemoving is true; only adding and saving block it.
            return addressOrDomain != null &&
                   this.IsAdding == false &&
                   this.IsSaving == false;
        }

        /// <summary>
        /// Executes the remove command.
        /// </summary>
        /// <param name="addSenderViewModel">The add sender ViewModel.</param>
        /// <param name="addressOrDomain">The address or domain.</param>
        private void ExecuteRemoveSender(IManagedSenderAddSendersViewModel addSenderViewModel, IManagedSenderAddSendersItemViewModel addressOrDomain)
        {
            try
            {
                this.IsRemoving = true;

                // Checks with Equals before removing, so a stale row whose item has already left
                // the list does nothing.
                if (addSenderViewModel.AddressesToAdd.Any(address => address.Equals(addressOrDomain)))
                {
                    addSenderViewModel.AddressesToAdd.Remove(addressOrDomain);
                }
            }
            catch (Exception exception)
            {
                this.AlertService?.CreateWarningAlert(Resources.ManagedSendersDialogTitle, exception.Message, AlertPersistencyMode.Permanent, null);
            }
            finally
            {
                this.IsRemoving = false;
            }
        }
        #endregion

        #region Cancel Command Methods
        /// <summary>
        /// Determines whether the cancel command can execute.
        /// </summary>
        /// <param name="spvm">The sliding panel view model.</param>
        /// <returns>
        ///   <c>true</c> if the delegate command can be executed, otherwise <c>false</c>.
        /// </returns>
        private bool CanExecuteCancel(IManagedSenderAddSendersSlidingPanelViewModel spvm)
        {
            return spvm != null;
        }

        /// <summary>
        /// Executes the cancel command.
        /// </summary>
        /// <param name="spvm">The sliding panel view model.</param>
        private void ExecuteCancel(IManagedSenderAddSendersSlidingPanelViewModel spvm)
        {
            spvm.IsOpen = false;
        }
        #endregion

        #region Validate Command Methods
        /// <summary>
        /// Determines whether the validate command can execute.
        /// </summary>
        /// <param name="spvm">The sliding panel view model.</param>
        /// <returns>
        ///   <c>true</c> if the delegate command can be executed, otherwise <c>false</c>.
        /// </returns>
        private bool CanExecuteValidate(IManagedSenderAddSendersSlidingPanelViewModel spvm)
        {
            // Confirm needs at least one queued entry on the panel's data and no add, remove or
            // save in progress.
            return spvm != null &&
                   spvm.Data?.AddressesToAdd?.Any() == true &&
                   IsAdding == false &&
                   this.IsRemoving == false &&
                   this.IsSaving == false;
        }

        /// <summary>
        /// Executes the validate command.
        /// </summary>
        /// <param name="spvm">The sliding panel view model.</param>
        [SuppressMessage("ReSharper", "PossibleInvalidOperationException")]
        private void ExecuteValidate(IManagedSenderAddSendersSlidingPanelViewModel spvm)
        {
            var errorDescription = string.Empty;
            var errorHeadline = Resources.AnUnknownErrorOccurred;
            var isErrorNotification = false;

            if (spvm == null)
            {
                return;
            }

            this.IsSaving = true;

            try
            {
                if (spvm.Data?.SendersType == ManagedSenderTypeNames.Trusted)
                {
                    // Update headline.
                    errorHeadline = Resources.ManagedSenders_AddTrustedSenders_Header;

                    // Add data.
                    foreach (var sender in this.AddressesToAdd)
                    {
                        // Trusted senders are sent one at a time, so a failure on one does not
                        // stop the rest. A null result, meaning no service instance was available,
                        // skips that sender silently.
                        var result = this.ServiceAgent?.Instance?.AddTrustedSender(this.ProfileService.ActivePadea.MailboxAddress.Address, sender.From);
                        if (!result.HasValue)
                        {
                            continue;
                        }

                        switch (result.Value)
                        {
                            case TrustedSenderResult.Error:

                                isErrorNotification = true;
                                // Each rejected trusted sender adds its own line to the warning
                                // text, so one alert lists every failure.
                                errorDescription += string.Format(Resources.ManagedSenders_AddTrustedSenders_SenderBlocked, sender.From) + Environment.NewLine;
                                continue;

                            case TrustedSenderResult.AlreadyAddedBySomeoneElse:
                                continue;
                        }
                    }
                }
                else if (spvm.Data?.SendersType == ManagedSenderTypeNames.Blocked)
                {
                    // Update headline.
                    errorHeadline = Resources.ManagedSendersDialogTitle;
                    // The blocked and permitted lists are sent in a single batch call. Unlike
                    // trusted senders, there is no per-sender result, so any failure reports the
                    // whole batch.
                    errorDescription = Resources.FailedToAddManagedSender;

                    // The flag is set before the call and cleared after it. If the call throws,
                    // the flag stays true and the finally block shows the failure alert. If the
                    // call succeeds, no alert is shown.
                    isErrorNotification = true;
                    
                    this.ServiceAgent?.Instance?.AddManagedSenders(this.ProfileService.ActivePadea.MailboxAddress.Address, this.AddressesToAdd.Select(sender => new ManagedSource(sender.From, BlockType.Blocked)));

                    isErrorNotification = false;
                }
                else if (spvm.Data?.SendersType == ManagedSenderTypeNames.Permitted)
                {
                    // Update headline.
                    errorHeadline = Resources.ManagedSendersDialogTitle;
                    errorDescription = Resources.FailedToAddManagedSender;

                    // Pass the error message flag to true
                    isErrorNotification = true;


                    // Add data.
                    this.ServiceAgent?.Instance?.AddManagedSenders(this.ProfileService.ActivePadea.MailboxAddress.Address, this.AddressesToAdd.Select(sender => new ManagedSource(sender.From, BlockType.Permitted)));

                    // Pass the error message flag to false
                    isErrorNotification = false;

                }
            }
            catch (Exception exception)
            {
                if (Log.IsErrorEnabled)
                {
                    // Exceptions are logged and swallowed. The user is always shown an alert
                    // when an exception is thrown.
                    Log.Error($"Failed to Add {spvm.Data?.SendersType} Senders: {0}", exception);
                }

                if (string.IsNullOrEmpty(errorDescription))
                {
                    errorDescription = Resources.FailedToAddManagedSender;
                }

                isErrorNotification = true;
            }
            finally
            {
                // Notify alert.
                if (isErrorNotification)
                {
                    // The alert is shown before the refresh and before the panel closes. In every
                    // path the panel closes and the data refreshes, whether the save succeeded or
                    // failed.
                    this.AlertService?.CreateWarningAlert(errorHeadline, errorDescription, AlertPersistencyMode.Permanent, null);
                }

                // Refresh.
                this.DataContainerService.NotifyRefresh();

                // Close sliding panel.
                spvm.IsOpen = false;

                // Clear flags.
                this.IsSaving = false;
            }
        }
        #endregion
    }
}

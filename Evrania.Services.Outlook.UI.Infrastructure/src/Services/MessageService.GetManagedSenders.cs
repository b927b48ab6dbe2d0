/*
 * Builds the managed-sender list for the message views. It snapshots the agent's managed senders,
 * keeps those that match the current show option, and prepares each sender's view model. Each view
 * model gets add, delete, permit and trust commands, enabled flags taken from the requested
 * command set, and highlight tokens split from the filter text. The query is deferred, so this
 * setup runs only when the caller enumerates the result, and it runs again on every enumeration.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Evrania.Services.Outlook.Extension.Server;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Windows.Interfaces.Data;
namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    /// <summary>
    /// View service for messages.
    /// </summary>
    [Export(typeof(IMessageService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class MessageService : BindableBase, IMessageService, IDisposable, IRequireInitialisation
    {
        #region Managed Senders

        /// <summary>
        /// Gets the managed senders, each with its commands and highlighting set up.
        /// </summary>
        /// <param name="filterContext">The managed senders filter context to display.</param>
        /// <param name="commands">The commands to make available for implementation.</param>
        /// <returns>An IEnumerable of ManagedSenderDataItemViewModel.</returns>
        public IEnumerable<ManagedSenderDataItemViewModel> GetManagedSenders(ViewManagedSendersFilterContext filterContext, MessageDetailsItemCommandNames commands)
        {
            // Read once into a local, so every item is tested against the same option.
            ManagedSendersShowOptionNames showOptions = ServiceAgent.Instance.ManagedSendersShowOption;
            // ToList copies the agent's senders when this method is called. None keeps every
            // sender, EmailAddresses keeps email addresses, and any other option keeps domain
            // addresses only.
            IEnumerable<ManagedSenderDataItemViewModel> senders = ServiceAgent.Instance.ManagedSenders.ToList().Where(a =>
                showOptions == ManagedSendersShowOptionNames.None ||
                (showOptions == ManagedSendersShowOptionNames.EmailAddresses ? a.vm.IsEmailAddress : a.vm.IsDomainAddress))
                .Select(m => m.vm)
                .Select(vm =>
                {
                    vm.AddSenderCommand = new DelegateCommand<ManagedSenderDataItemViewModel>(
                        ExecuteAddSender, a => CanExecuteAddSender(a));
                    // Each enabled flag mirrors one flag of the caller's command set, while the
                    // can-execute delegate decides per item whether the command may run.
                    vm.IsAddSenderEnabled = commands.HasFlag(MessageDetailsItemCommandNames.AddSender);

                    vm.DeleteSenderCommand = new DelegateCommand<ManagedSenderDataItemViewModel>(
                        ExecuteDeleteSender, a => CanExecuteDeleteSender(a));
                    vm.IsDeleteSenderEnabled = commands.HasFlag(MessageDetailsItemCommandNames.RemoveSender);

                    vm.PermitSenderCommand = new DelegateCommand<ManagedSenderDataItemViewModel>(
                        a => ExecutePermitSender(a), a => CanExecutePermitSender(a));
                    vm.IsPermitSenderEnabled = commands.HasFlag(MessageDetailsItemCommandNames.PermitSender);

                    vm.TrustSenderCommand = new DelegateCommand<ManagedSenderDataItemViewModel>(
                        a => ExecuteTrustSender(a), a => CanExecuteTrustSender(a));
                    // Trust is never offered for domain entries, even when the caller requests
                    // TrustSender.
                    vm.IsTrustSenderEnabled = commands.HasFlag(MessageDetailsItemCommandNames.TrustSender) && !vm.IsDomainAddress;

                    // Example: Filter "smith;;jones" with separator ";" gives ["smith", "jones"],
                    // since empty entries are dropped. A null context or filter leaves tokens
                    // null.
                    string[] tokens = filterContext?.Filter?.Split(new string[] { filterContext?.FilterSeparator }, StringSplitOptions.RemoveEmptyEntries);
                    vm.IsHighlightEnabled = SettingsService.SettingsData.IsHighlightEnabled;
                    // When highlighting is off or there is no filter, HighlightTokens is not
                    // assigned and keeps its previous value.
                    if (vm.IsHighlightEnabled && tokens != null)
                    {
                        vm.HighlightTokens = new ObservableCollection<string>(tokens);
                    }

                    return vm;
                });
            return senders;
        }

        #endregion Managed Senders
    }
}

/*
 * Supplies a fixed list of six secure-message policies for ISelectSecureMessagePolicyViewModel.
 * The constructor only fills Policies, and every other member is an auto-property left at its
 * default, so SelectedPolicy is null, the Can* flags are false and the string options are null.
 * Unlike the other two view models here it carries no Export attribute, so attribute-based MEF
 * discovery does not pick it up. The ImportingConstructor attribute only marks which constructor
 * MEF would use.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Mvvm;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models.Designtime
{
    // ReSharper disable InconsistentNaming
    public class MoqSelectSecureMessagePolicyViewViewModel : ISelectSecureMessagePolicyViewModel
    {

        /// <summary>
        /// Parameterless, so MEF has nothing to inject; the attribute only selects this
        /// constructor.
        /// </summary>
        [ImportingConstructor]
        public MoqSelectSecureMessagePolicyViewViewModel()
        {
            // All six entries share Id sm_policy_001 and Print true, and only Description differs.
            // The descriptions are added in the letter order Z, A, F, W, C, M rather than sorted.
            Policies = new ObservableCollection<SecureMessagePolicyModel>
            {
                new SecureMessagePolicyModel(new SecureMessagePolicy
                {
                    Id = "sm_policy_001",
                    Description = "Z SM Policy 001",
                    Print = true
                }),
                new SecureMessagePolicyModel(new SecureMessagePolicy
                {
                    Id = "sm_policy_001",
                    Description = "A SM Policy 001",
                    Print = true
                }),
                new SecureMessagePolicyModel(new SecureMessagePolicy
                {
                    Id = "sm_policy_001",
                    Description = "F SM Policy 001",
                    Print = true
                }),
                new SecureMessagePolicyModel(new SecureMessagePolicy
                {
                    Id = "sm_policy_001",
                    Description = "W SM Policy 001",
                    Print = true
                }),
                new SecureMessagePolicyModel(new SecureMessagePolicy
                {
                    Id = "sm_policy_001",
                    Description = "C SM Policy 001",
                    Print = true
                }),
                new SecureMessagePolicyModel(new SecureMessagePolicy
                {
                    Id = "sm_policy_001",
                    Description = "M SM Policy 001",
                    Print = true
                })
            };
        }

        public ICommand CancelCommand { get; private set; }
        public bool CanPrint { get; private set; }
        public bool CanReplayAll { get; private set; }
        public bool CanReply { get; private set; }
        public bool IsBusy { get; set; }
        public bool IsRefreshing { get; set; }
        public string MessageExpiration { get; private set; }
        public ICommand OkCommand { get; private set; }

        public ObservableCollection<SecureMessagePolicyModel> Policies { get; set; }
        public ICollectionView PoliciesView { get; private set; }
        public long PolicyCount { get; private set; }
        /// <summary>
        /// Unlike the policies view model, no entry is preselected, so this stays null after
        /// construction.
        /// </summary>
        public SecureMessagePolicyModel SelectedPolicy { get; set; }
        public string SenderOptions { get; private set; }
        public string SenderOptionsCanExtendExpiry { get; private set; }
        public string SenderOptionsReadReceipts { get; private set; }
    }
}

/*
 * Builds a fixed policy-list view model for the IPoliciesViewViewModel contract: the constructor
 * fills Policies with six entries and marks the first one as chosen. Every other member is a plain
 * auto-property left at its default.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Mvvm;
using System.Collections.ObjectModel;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models.Designtime
{
    /// <summary>
    /// NonShared makes MEF create a fresh instance for each import, each with its own Policies
    /// collection.
    /// </summary>
    [Export(typeof(MoqPoliciesViewViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    // ReSharper disable InconsistentNaming
    public class MoqPoliciesViewViewModel : IPoliciesViewViewModel
    {
        [ImportingConstructor]
        public MoqPoliciesViewViewModel()
        {
            // Entries are added unsorted by ItemId (3, 1, 5, 2, 4, 4), so the list keeps exactly
            // this literal order.
            Policies = new ObservableCollection<PolicyModel>
            {
                new PolicyModel(new Policy {Description = "Test Document Policy 3", ItemId = 3}),
                new PolicyModel(new Policy {Description = "Test Document Policy 1", ItemId = 1}),
                new PolicyModel(new Policy
                    {Description = "No idea what this Document Policy is for?", ItemId = 5}),
                new PolicyModel(new Policy {Description = "Test Document Policy 2", ItemId = 2}),
                new PolicyModel(new Policy {Description = "Test Document Policy 4", ItemId = 4}),
                new PolicyModel(new Policy {Description = "Policy or Politics, you decide!", ItemId = 4})
            };
            // IsSelected on the item and SelectedPolicy both point to the same object, the ItemId
            // 3 entry at index 0.
            Policies[0].IsSelected = true;
            SelectedPolicy = Policies[0];
        }

        public ICommand CancelCommand { get; private set; }
        public bool IsBusy { get; set; }
        public bool IsRefreshing { get; set; }
        public ICommand OkCommand { get; private set; }

        public ObservableCollection<PolicyModel> Policies { get; set; }
        public PoliciesTypeNames PoliciesType { get; set; }
        public ICollectionView PoliciesView { get; private set; }
        public long PolicyCount { get; private set; }
        public PolicyModel SelectedPolicy { get; set; }
    }
}

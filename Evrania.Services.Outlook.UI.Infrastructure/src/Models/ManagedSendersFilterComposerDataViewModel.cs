/*
 * Sets up the show-option filter for managed-sender lists from the list's category, and reports
 * when the view is in its unfiltered default. Blocked, permitted and trusted categories offer All,
 * EmailAddresses and Domains, starting on All. Any other category gets an empty option list and a
 * null current option.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    using System.Collections.Generic;
    using System.Linq;

    public class ManagedSendersFilterComposerDataViewModel : BaseFilterComposerDataViewModel<ManagedSendersShowOptionNames>
    {
        public ManagedSendersFilterComposerDataViewModel(DataContainerCategoryNames categoryName)
            : base(categoryName)
        {
            switch (categoryName)
            {
                case DataContainerCategoryNames.ManagedSendersBlocked:
                case DataContainerCategoryNames.ManagedSendersPermitted:
                case DataContainerCategoryNames.ManagedSendersTrusted:

                    this.FilterOptions = new List<ManagedSendersShowOptionNames>
                    {
                        ManagedSendersShowOptionNames.All, ManagedSendersShowOptionNames.EmailAddresses, ManagedSendersShowOptionNames.Domains
                    };

                    // First() is All here, which is the option IsDefaultState treats as the
                    // default.
                    this.CurrentFilterOption = this.FilterOptions.First();

                    break;

                default:

                    this.FilterOptions = new List<ManagedSendersShowOptionNames>();
                    this.CurrentFilterOption = null;

                    break;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [is default] (no filter or show option applied).
        /// </summary>
        public override bool IsDefaultState
        {
            get
            {
                // Whitespace-only filter text counts as no filter; with a null current option this
                // is always false.
                return string.IsNullOrWhiteSpace(this.Filter) && this.CurrentFilterOption == ManagedSendersShowOptionNames.All;
            }
        }
    }
}

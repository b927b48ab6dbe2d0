/*
 * Sets up the LFS filter composer: the constructor picks which LfsShowOptions a category offers,
 * stores them in FilterOptions and selects the first. IsDefaultState then holds only while Filter
 * is null, empty or whitespace and the selected option is All.
 */
using System.Collections.Generic;
using System.Linq;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    ///     Represents a <see cref="LfsShowOptions"/> based <see cref="BaseFilterComposerDataViewModel"/>
    /// </summary>
    public class LfsFilterComposerDataViewModel : BaseFilterComposerDataViewModel<LfsShowOptions>
    {        
        /// <summary>
        ///     New Instance
        /// </summary>
        /// <param name="categoryName"></param>
        public LfsFilterComposerDataViewModel(DataContainerCategoryNames categoryName) : base(categoryName)
        {
            // Determine List Options depending on "Category"
            switch (categoryName)
            {
                // Sent items filter by expiry: active, expired, expired today or expiring this
                // week.
                case DataContainerCategoryNames.LfsSentItems:
                    FilterOptions = new List<LfsShowOptions>()
                    {
                        LfsShowOptions.All,
                        LfsShowOptions.Active,
                        LfsShowOptions.Expired,
                        LfsShowOptions.ExpiredToday,
                        LfsShowOptions.ExpiringThisWeek
                    };
                    break;

                // Queue items split into uploads and queued entries.
                case DataContainerCategoryNames.LfsQueueItems:
                    FilterOptions = new List<LfsShowOptions>()
                    {
                        LfsShowOptions.All,
                        LfsShowOptions.Uploads,
                        LfsShowOptions.Queued
                    };
                    break;

                case DataContainerCategoryNames.LfsCancelledItems:
                    FilterOptions = new List<LfsShowOptions>()
                    {
                        LfsShowOptions.All,
                        LfsShowOptions.Errors,
                        LfsShowOptions.Cancelled
                    };
                    break;

                // Any category other than these three throws ArgumentException, so this type
                // cannot be built for other containers.
                default:
                    // ReSharper disable once LocalizableElement
                    throw new System.ArgumentException($"{categoryName} is invalid for this type", nameof(categoryName));
            }

            // Every list above starts with All, so a new instance begins on All, the option
            // IsDefaultState checks for.
            CurrentFilterOption = FilterOptions.First();
        }

        /// <summary>
        ///     Is Filter Composer at its default state
        /// </summary>
        public override bool IsDefaultState => string.IsNullOrWhiteSpace(Filter) && CurrentFilterOption == LfsShowOptions.All;
    }
}

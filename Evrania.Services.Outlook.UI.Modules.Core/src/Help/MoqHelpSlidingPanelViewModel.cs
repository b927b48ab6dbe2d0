/*
 * Fills the help sliding panel with fixed sample data: one recommendation item, then ten numbered
 * search results, all in one observable collection. The constructor then groups that collection's
 * default view by each item's Category property, so controls bound to the collection show the
 * items under category headings.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;
using Evrania.Logging;
using Evrania.Services.Outlook.UI.Infrastructure.Models;

namespace Evrania.Services.Outlook.UI.Modules.Core.Help
{
    public class MoqHelpSlidingPanelViewModel : HelpSlidingPanelViewModel
    {
        private static readonly ILog Log = Evrania.Logging.Log.Default.GetLogger<MoqHelpSlidingPanelViewModel>();

        public MoqHelpSlidingPanelViewModel()
        {
			HelpData = new HelpDataViewModel
				{
					IsContainerOpen = true,
                    HelpItems = new ObservableCollection<IHelpItemViewModel>()
					{
                        new HelpItemViewModel
						{
							Category = HelpItemCategoryNames.Recommendations,
							Description = "Dummy recommended help",
							Subject = "This is the topmost recommended help subject"
						},
					}
				};

            // The counter runs from 1 to 10 inclusive, giving subjects "Dummy search result 1"
            // through "Dummy search result 10".
            for (int i = 1; i <= 10; ++i)
            {
                HelpData.HelpItems.Add(
                    new HelpItemViewModel
                    {
                        Category = HelpItemCategoryNames.SearchResults,
                        Subject = string.Format("Dummy search result {0}", i),
                        Description = "This is a yet another potential winner help subject with a very long description. "
                    });
            }

            // The default view is the one shared by controls bound directly to the collection, so
            // the grouping set here reaches them. Clearing first leaves Category as the only
            // grouping.
            var view = CollectionViewSource.GetDefaultView(HelpData.HelpItems);
            view.GroupDescriptions.Clear();
            view.GroupDescriptions.Add(new PropertyGroupDescription("Category"));
        }

        /// <summary>
        /// Assigned once in the constructor; the private setter stops callers from replacing it.
        /// </summary>
        public IHelpDataViewModel HelpData
        {
            get;
            private set;
        }
    }
}

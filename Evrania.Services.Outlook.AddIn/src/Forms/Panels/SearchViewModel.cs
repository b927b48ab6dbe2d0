/*
 * Exposes the search service's current search data to views, imported through MEF with a separate
 * instance for each import.
 */
using System.ComponentModel.Composition;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;

namespace Evrania.Services.Outlook.AddIn.Forms.Panels
{
    [Export(typeof(SearchViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SearchViewModel : ViewModelBase
    {
        /// <summary>
        /// This constructor leaves SearchService unset, and SearchData reads through it.
        /// </summary>
        public SearchViewModel()
        {

        }

        [ImportingConstructor]
        public SearchViewModel(IRegionManager regionManager, IEventAggregator eventAggregator, IServiceAgent service, IProfileService profileService, ISearchService searchService) : base(regionManager, eventAggregator, service, profileService)
        {
            SearchService = searchService;
        }

        private ISearchService SearchService { get; set; }

        /// <summary>
        /// Reads through to the service on every access rather than caching.
        /// </summary>
        public ISearchDataViewModel SearchData => SearchService.SearchData;
    }
}

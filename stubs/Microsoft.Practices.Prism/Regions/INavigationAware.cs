// Stub: stands in for Prism 5's Microsoft.Practices.Prism.Regions.INavigationAware (a view or view model told when it
// is navigated to or from, and asked whether it can serve a navigation request).
namespace Microsoft.Practices.Prism.Regions
{
    public interface INavigationAware
    {
        bool IsNavigationTarget(NavigationContext navigationContext);

        void OnNavigatedTo(NavigationContext navigationContext);

        void OnNavigatedFrom(NavigationContext navigationContext);
    }
}

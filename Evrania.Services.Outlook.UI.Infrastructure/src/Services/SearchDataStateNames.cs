/*
 * FilterAndSort shares the value 3 with FilterWithOptions, so the two names compare equal.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    public enum SearchDataStateNames
    {
        Search,
        SearchAndSort,
        Filter,
        FilterWithOptions,
        Saving,
        FilterAndSort = FilterWithOptions
    }
}

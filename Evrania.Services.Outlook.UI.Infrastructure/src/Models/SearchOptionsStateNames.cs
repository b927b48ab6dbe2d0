/*
 * States of the search options view: idle by default, or saving changes.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public enum SearchOptionsStateNames
    {
        Default,
        Saving
    }
}

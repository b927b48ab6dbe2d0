/*
 * Fields a suggestion can fill: sender, recipient or free search text.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public enum SuggestionCategoryNames
    {
        From,
        To,
        Search
    }
}

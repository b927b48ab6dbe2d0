/*
 * Gives each suggestion a category and a command.
 */
using System.Windows.Input;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public interface ISuggestionItemViewModel
    {
        SuggestionCategoryNames Category { get; set; }
        
        ICommand Command { get; set; }
    }
}

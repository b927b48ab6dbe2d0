/*
 * Describes one help entry by category, subject, description, reference and highlight tokens, with
 * a command for its reference.
 */
using System.Windows.Input;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public interface IHelpItemViewModel
    {
        #region Public Properties
        HelpItemCategoryNames Category { get; set; }

        string Subject { get; set; }

        string Description { get; set; }

        string Reference { get; set; }

        string HighlightTokens { get; set; }

        ICommand ActivateReferenceCommand { get; set; }

        #endregion
    }
}

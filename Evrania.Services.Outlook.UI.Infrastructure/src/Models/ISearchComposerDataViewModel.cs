/*
 * Extends the composer with a search category, a query, search options and a command to toggle
 * them. It also holds a settable Focus action that callers can invoke.
 */
using System;
using Evrania.Services.Outlook.Extension.ArchiveSearch.Muse;
using System.Windows.Input;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public interface ISearchComposerDataViewModel : IComposerDataViewModel
    {
        #region Public Properties

        SearchComposerCategoryNames Category { get; set; }

        IQuery Query { get; set; }
        
        ISearchOptionsDataViewModel Options { get; set; }

        Action Focus { get; set; }

        ICommand ToggleOptionsCommand { get; set; }

        #endregion
    }
}

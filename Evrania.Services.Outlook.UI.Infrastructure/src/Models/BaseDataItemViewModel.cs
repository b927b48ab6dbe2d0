/*
 * Keeps the bindable state that every data item view model shares: a category, a highlight switch
 * and a list of highlight tokens. Each setter passes its new value and property name to the
 * inherited SetProperty.
 */
#region

using System.Collections.ObjectModel;
using System.ComponentModel;
#endregion

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public class BaseDataItemViewModel : ObservableBase, IDataItemViewModel
    {
        private DataContainerCategoryNames _category;
        private bool _isHighlightEnabled;   // Determines whether to include highlights on the view model
        private ObservableCollection<string> _highlightTokens;

        public DataContainerCategoryNames Category
        {
            get { return _category; }
            set { SetProperty(ref _category, value, "Category"); }
        }

        public bool IsHighlightEnabled
        {
            get { return _isHighlightEnabled; }
            set { SetProperty(ref _isHighlightEnabled, value, "IsHighlightEnabled"); }
        }

        /// <summary>
        /// Null until something assigns it. Assigning replaces the whole collection; edits inside
        /// it arrive through the collection's own change events.
        /// </summary>
        public ObservableCollection<string> HighlightTokens
        {
            get { return _highlightTokens; }
            set { SetProperty(ref _highlightTokens, value, "HighlightTokens"); }
        }
    }
}

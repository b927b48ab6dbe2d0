/*
 * Contract for the body suggestion window: it raises click and context-menu events, holds the body
 * keywords, adds or removes suggestion rows, shows progress and controls its visibility.
 */
using System.Collections.Generic;
using Evrania.Services.Outlook.SmartCompose.Controls;

namespace Evrania.Services.Outlook.SmartCompose
{
    public interface IBodySuggestionsView
    {
        event SuggestionItemClickHandler SuggestionItemClick;
        event SuggestionItemContextMenuClickHandler SuggestionItemContextMenuClick;
        IEnumerable<BodyKeyword> BodyKeywords { get; set; }
        void AddSuggestion<T>(IEnumerable<SuggestionItem<T>> suggestionItem) where T : class;
        void RemoveSuggestion<T>(SuggestionItem<T> suggestionItem) where T : class;
        void ShowProgressAnimation(bool show);
        void RemoveAll();
        void Hide();
        void Close();
        bool Visible { get; set; }
    }
}

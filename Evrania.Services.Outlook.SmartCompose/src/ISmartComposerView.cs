/*
 * Contract for the main suggestion view: click and context-menu events, adding one or many
 * suggestion rows, removing one or all, and showing a progress animation.
 */
using System.Collections.Generic;
using Evrania.Services.Outlook.SmartCompose.Controls;

namespace Evrania.Services.Outlook.SmartCompose
{
    public interface ISmartComposerView
    {
        event SuggestionItemClickHandler SuggestionItemClick;
        event SuggestionItemContextMenuClickHandler SuggestionItemContextMenuClick;
        void AddSuggestion<T>(SuggestionItem<T> suggestionItem) where T : class;
        void AddSuggestion<T>(IEnumerable<SuggestionItem<T>> suggestionItem) where T : class;
        void RemoveSuggestion<T>(SuggestionItem<T> suggestionItem) where T : class;
        void ShowProgressAnimation(bool show);
        void RemoveAll();
    }
}

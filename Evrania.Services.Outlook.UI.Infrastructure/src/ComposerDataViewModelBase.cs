/*
 * Holds the bindable state of one composer: its parent composer, context text, activity and
 * presenter states, watermark, enabled flag, suggestions and active presenter, plus five command
 * slots. The state properties go through the inherited SetProperty. The command properties only
 * write their fields, so whoever builds a derived instance is expected to fill the commands in.
 */
using System.Windows.Input;

using Evrania.Services.Outlook.UI.Infrastructure.Models;

namespace Evrania.Services.Outlook.UI.Infrastructure
{
    /// <summary>
    /// Base implementation of the <see cref="IComposerDataViewModel"/> interface.
    /// </summary>
    public abstract class ComposerDataViewModelBase : ObservableBase, IComposerDataViewModel
    {
        /// <summary>
        /// Typed as the same interface, so a composer can point at another composer as its parent;
        /// nothing in this class reads or walks that link.
        /// </summary>
        IComposerDataViewModel _parent;
        string _context;
        ActivityStateNames _activityState;
        ComposerWatermark _watermark;
        bool _isEnabled;
        ISuggestionsDataViewModel _suggestions;
        IPresenterDataViewModel _activePresenter;
        PresenterStateNames _presenterState;

        ICommand _getSuggestionsCommand;
        ICommand _focusSuggestionCommand;
        ICommand _resetCommand;
        ICommand _executeCommand;
        ICommand _requestCloseCommand;

        public IComposerDataViewModel Parent
        {
            get { return _parent; }
            set { SetProperty(ref _parent, value); }
        }
        public string Context
        {
            get { return _context; }
            set { SetProperty(ref _context, value); }
        }
        public ActivityStateNames ActivityState
        {
            get { return _activityState; }
            set { SetProperty(ref _activityState, value); }
        }
        public ComposerWatermark Watermark
        {
            get { return _watermark; }
            set { SetProperty(ref _watermark, value); }
        }
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { SetProperty(ref _isEnabled, value); }
        }
        public ISuggestionsDataViewModel Suggestions
        {
            get { return _suggestions; }
            set { SetProperty(ref _suggestions, value); }
        }
        public IPresenterDataViewModel ActivePresenter
        {
            get { return _activePresenter; }
            set { SetProperty(ref _activePresenter, value); }
        }
        public PresenterStateNames PresenterState
        {
            get { return _presenterState; }
            set { SetProperty(ref _presenterState, value); }
        }

        /// <summary>
        /// Unlike the state properties above, the five command setters skip SetProperty and write
        /// the field directly, so assigning a new command raises no change notification from this
        /// class.
        /// </summary>
        public ICommand GetSuggestionsCommand
        {
            get { return _getSuggestionsCommand; }
            set { _getSuggestionsCommand = value; }
        }
        public ICommand FocusSuggestionCommand
        {
            get { return _focusSuggestionCommand; }
            set { _focusSuggestionCommand = value; }
        }
        public ICommand ResetCommand
        {
            get { return _resetCommand; }
            set { _resetCommand = value; }
        }
        public ICommand ExecuteCommand
        {
            get { return _executeCommand; }
            set { _executeCommand = value; }
        }
        public ICommand RequestCloseCommand
        {
            get { return _requestCloseCommand; }
            set { _requestCloseCommand = value; }
        }

        /// <summary>
        /// The constructor is protected and empty, so every field starts at its default (null,
        /// false or the enum's zero value) until a derived class or its builder assigns it.
        /// </summary>
        protected ComposerDataViewModelBase()
        {
        }
    }
}

using System.Collections.ObjectModel;
using System.Windows.Input;
using Evrania.Services.Outlook.UI.Infrastructure.Services;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// The help panel: the topics shown (recommended for the screen, then search results), the search text and
    /// state, whether the panel is open, and its commands.
    /// </summary>
    public class HelpDataViewModel : ObservableBase, IHelpDataViewModel
    {
        private ObservableCollection<IHelpItemViewModel> _helpItems;
        private bool _isContainerOpen;
        private HelpContainerStateNames _containerState;
        private string _filter;
        private ICommand _filterCommand;
        private ICommand _filterResetCommand;
        private ICommand _closeContainerCommand;
        private ICommand _sendFeedbackCommand;

        public ObservableCollection<IHelpItemViewModel> HelpItems
        {
            get { return _helpItems; }
            set { SetProperty(ref _helpItems, value); }
        }

        public bool IsContainerOpen
        {
            get { return _isContainerOpen; }
            set { SetProperty(ref _isContainerOpen, value); }
        }

        public HelpContainerStateNames ContainerState
        {
            get { return _containerState; }
            set { SetProperty(ref _containerState, value); }
        }

        public string Filter
        {
            get { return _filter; }
            set { SetProperty(ref _filter, value); }
        }

        public ICommand FilterCommand
        {
            get { return _filterCommand; }
            set { SetProperty(ref _filterCommand, value); }
        }

        public ICommand FilterResetCommand
        {
            get { return _filterResetCommand; }
            set { SetProperty(ref _filterResetCommand, value); }
        }

        public ICommand CloseContainerCommand
        {
            get { return _closeContainerCommand; }
            set { SetProperty(ref _closeContainerCommand, value); }
        }

        public ICommand SendFeedbackCommand
        {
            get { return _sendFeedbackCommand; }
            set { SetProperty(ref _sendFeedbackCommand, value); }
        }
    }

    /// <summary>
    /// One help topic: its title, summary and address, the search words to highlight, and the command that opens it.
    /// </summary>
    public class HelpItemViewModel : ObservableBase, IHelpItemViewModel
    {
        private HelpItemCategoryNames _category;
        private string _subject;
        private string _description;
        private string _reference;
        private string _highlightTokens;
        private ICommand _activateReferenceCommand;

        public HelpItemCategoryNames Category
        {
            get { return _category; }
            set { SetProperty(ref _category, value); }
        }

        public string Subject
        {
            get { return _subject; }
            set { SetProperty(ref _subject, value); }
        }

        public string Description
        {
            get { return _description; }
            set { SetProperty(ref _description, value); }
        }

        public string Reference
        {
            get { return _reference; }
            set { SetProperty(ref _reference, value); }
        }

        public string HighlightTokens
        {
            get { return _highlightTokens; }
            set { SetProperty(ref _highlightTokens, value); }
        }

        public ICommand ActivateReferenceCommand
        {
            get { return _activateReferenceCommand; }
            set { SetProperty(ref _activateReferenceCommand, value); }
        }
    }
}

using System.Collections.ObjectModel;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// Provides an implementation of the <see cref="IFeedbackSubmissionModel" /> interface.
    /// </summary>
    public class FeedbackSubmissionModel : SlidingPanelViewModel, IFeedbackSubmissionModel
    {
        /// <summary>
        /// Backing field for the <see cref="SendCommand" /> property.
        /// </summary>
        private ICommand _sendCommand;

        /// <summary>
        /// Backing field for the <see cref="CancelCommand" /> property.
        /// </summary>
        private ICommand _cancelCommand;

        /// <summary>
        /// Backing field for the <see cref="SendStatus" /> property.
        /// </summary>
        private MethodActionStatus _sendStatus;

        /// <summary>
        /// Backing field for the <see cref="Comment" /> property.
        /// </summary>
        private string _comment;

        /// <summary>
        /// Backing field for the <see cref="CaseReference" /> property.
        /// </summary>
        private string _caseReference;

        /// <summary>
        /// Backing field for the <see cref="IncludeClipboard" /> property.
        /// </summary>
        private bool _includeClipboard;

        /// <summary>
        /// Backing field for property <see cref="Artifacts" />.
        /// </summary>
        private ObservableCollection<IFeedbackSubmissionArtifactModel> _artifacts;

        /// <summary>
        /// Parameterless constructor.
        /// </summary>
        public FeedbackSubmissionModel()
        {
            // Artifacts is never null after the parameterless constructor, so callers can add to
            // it right away.
            Artifacts = new ObservableCollection<IFeedbackSubmissionArtifactModel>();
        }

        /// <param name="comment">The comment describing the nature of the feedback.</param>
        /// <param name="caseReference">The reference number to which the feedback is assigned.</param>
        /// <param name="includeClipboard">True if the clipboard should be included with the feedback, otherwise false.</param>
        public FeedbackSubmissionModel(string comment, string caseReference, bool includeClipboard = false)
            : this()
        {
            // The setters here run while SendCommand and CancelCommand are still null, so the
            // null-conditional casts make the refresh calls do nothing.
            Comment = comment;
            CaseReference = caseReference;
            IncludeClipboard = includeClipboard;
        }

        /// <param name="comment">The comment describing the nature of the feedback.</param>
        /// <param name="caseReference">The reference number to which the feedback is assigned.</param>
        /// <param name="includeClipboard">True if the clipboard should be included with the feedback, otherwise false.</param>
        /// <param name="artifacts">A collection of any artifacts that should be included with the feedback.  These likely would
        /// be diagnostic and/or trace artifacts.</param>
        public FeedbackSubmissionModel(string comment, string caseReference, bool includeClipboard,
            ObservableCollection<IFeedbackSubmissionArtifactModel> artifacts)
            : this(comment, caseReference, includeClipboard)
        {
            // Replaces the empty collection made by this(); passing null leaves Artifacts null.
            Artifacts = artifacts;
        }

        /// <summary>
        /// Gets or sets the comment describing the nature of the feedback.
        /// </summary>
        public string Comment
        {
            get { return _comment; }
            set
            {
                // The CanExecute refresh runs even when the value is unchanged. Only
                // DelegateCommand<IFeedbackSubmissionModel> commands are refreshed; any other
                // ICommand is skipped without error.
                SetProperty(ref _comment, value);
                (SendCommand as DelegateCommand<IFeedbackSubmissionModel>)?.RaiseCanExecuteChanged();
                (CancelCommand as DelegateCommand<IFeedbackSubmissionModel>)?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Gets or sets the reference number to which the feedback is assigned.
        /// </summary>
        public string CaseReference
        {
            get { return _caseReference; }
            set
            {
                SetProperty(ref _caseReference, value);
                (SendCommand as DelegateCommand<IFeedbackSubmissionModel>)?.RaiseCanExecuteChanged();
                (CancelCommand as DelegateCommand<IFeedbackSubmissionModel>)?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the clipboard should be included with the feedback submission.
        /// </summary>
        public bool IncludeClipboard
        {
            get { return _includeClipboard; }
            set
            {
                // Changing the clipboard choice re-evaluates both commands, so their CanExecute
                // may depend on it.
                SetProperty(ref _includeClipboard, value);
                (SendCommand as DelegateCommand<IFeedbackSubmissionModel>)?.RaiseCanExecuteChanged();
                (CancelCommand as DelegateCommand<IFeedbackSubmissionModel>)?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Gets or sets the collection of artifacts to be included with the feedback.
        /// </summary>
        public ObservableCollection<IFeedbackSubmissionArtifactModel> Artifacts
        {
            get { return _artifacts; }
            set { SetProperty(ref _artifacts, value); }
        }

        /// <summary>
        /// Gets or sets the status of the Send feedback command.
        /// </summary>
        public MethodActionStatus SendStatus
        {
            get { return _sendStatus; }
            set { SetProperty(ref _sendStatus, value); }
        }

        /// <summary>
        /// Gets or sets the ICommand implementation on which the SendCommand is executed.
        /// </summary>
        public ICommand SendCommand
        {
            get { return _sendCommand; }
            set { SetProperty(ref _sendCommand, value); }
        }

        /// <summary>
        /// Gets or sets the current ICommand implementation on which the CancelCommand is executed.
        /// </summary>
        public ICommand CancelCommand
        {
            get { return _cancelCommand; }
            set { SetProperty(ref _cancelCommand, value); }
        }
    }
}

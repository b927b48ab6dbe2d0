/*
 * Declares feedback submission data: a comment, a case reference, a clipboard flag and attached
 * artifacts, with send and cancel commands and a send status. It exposes PropertyChanged and also
 * counts as a sliding panel view model.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public interface IFeedbackSubmissionModel : INotifyPropertyChanged, ISlidingPanelViewModel
    {
        string Comment { get; set; }

        string CaseReference { get; set; }

        bool IncludeClipboard { get; set; }

        ObservableCollection<IFeedbackSubmissionArtifactModel> Artifacts { get; set; }

        ICommand SendCommand { get; set; }

        ICommand CancelCommand { get; set; }

        MethodActionStatus SendStatus { get; set; }
    }
}

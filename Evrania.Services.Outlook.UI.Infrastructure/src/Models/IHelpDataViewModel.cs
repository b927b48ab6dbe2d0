/*
 * Declares the help container view model. It holds a list of help items, an open flag and
 * container state, filter text, and commands to filter, reset the filter, close the container and
 * send feedback. It exposes PropertyChanged for bound views.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using Evrania.Services.Outlook.UI.Infrastructure.Services;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public interface IHelpDataViewModel : INotifyPropertyChanged
    {
        #region Public Properties
        ObservableCollection<IHelpItemViewModel> HelpItems { get; set; }

        bool IsContainerOpen { get; set; }

        HelpContainerStateNames ContainerState { get; set; }

        string Filter { get; set; }

        ICommand FilterCommand { get; set; }

        ICommand FilterResetCommand { get; set; }

        ICommand CloseContainerCommand { get; set; }

        ICommand SendFeedbackCommand { get; set; }

        #endregion
    }
}

/*
 * Declares a composer view model that exposes PropertyChanged and can point to a parent composer,
 * so composers can form a chain through Parent. It carries context text, activity and presenter
 * state, a watermark, an enabled flag, its suggestions and active presenter, and settable commands
 * for suggestions, focus, reset, execute and close.
 */
using System.ComponentModel;
using System.Windows.Input;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public interface IComposerDataViewModel : INotifyPropertyChanged
    {
        #region Public Properties

        IComposerDataViewModel Parent { get; set; }

        string Context { get; set; }

        ActivityStateNames ActivityState { get; set; }

        ComposerWatermark Watermark { get; set; }

        bool IsEnabled { get; set; }

        ISuggestionsDataViewModel Suggestions { get; set; }

        /// <summary>
        /// IPresenterDataViewModel.Parent points back to a composer, so a presenter and this
        /// property can refer to each other.
        /// </summary>
        IPresenterDataViewModel ActivePresenter { get; set; }

        PresenterStateNames PresenterState { get; set; }

        ICommand GetSuggestionsCommand { get; set; }

        ICommand FocusSuggestionCommand { get; set; }

        ICommand ResetCommand { get; set; }

        ICommand ExecuteCommand { get; set; }

        ICommand RequestCloseCommand { get; set; }

        #endregion
    }
}

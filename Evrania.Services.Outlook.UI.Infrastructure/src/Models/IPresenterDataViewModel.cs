/*
 * Links a presenter back to a composer through Parent, the reverse of
 * IComposerDataViewModel.ActivePresenter.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public interface IPresenterDataViewModel
    {
        #region Public Properties

        IComposerDataViewModel Parent { get; set; }

        #endregion
    }
}

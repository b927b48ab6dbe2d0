/*
 * Each data item carries a settable category, the same enum that IDataContainerViewModel and
 * IContext use.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public interface IDataItemViewModel
    {
        #region Public Properties

        DataContainerCategoryNames Category { get; set; }

        #endregion
    }
}

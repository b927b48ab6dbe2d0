/*
 * Two-way item mapping: Convert maps an item from a master list to a target-list item, and
 * ConvertBack maps a target item back.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Behaviors
{
    #region Interfaces

    #region public interface IListItemConverter

    public interface IListItemConverter
    {
        #region Methods

        object Convert(object masterListItem);
        object ConvertBack(object targetListItem);

        #endregion
    }

    #endregion

    #endregion
}

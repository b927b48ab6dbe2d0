/*
 * Contract for a menu item that exposes, read-only, the ViewNames value of the view it leads to.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Behaviors
{
    #region Interfaces

    #region public interface INavigationMenuItem

    public interface INavigationMenuItem
    {
        #region Properties

        ViewNames DestinationViewName { get; }

        #endregion
    }

    #endregion

    #endregion
}

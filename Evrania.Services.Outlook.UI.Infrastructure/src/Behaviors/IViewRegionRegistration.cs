/*
 * Exposes a read-only region name string; RegionNames lists the region name constants this
 * assembly defines.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Behaviors
{
    #region Interfaces

    #region public interface IViewRegionRegistration

    public interface IViewRegionRegistration
    {
        #region Properties

        string RegionName { get; }

        #endregion
    }

    #endregion

    #endregion
}

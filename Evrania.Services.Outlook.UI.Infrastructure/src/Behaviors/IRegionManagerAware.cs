/*
 * Lets an object receive a Prism IRegionManager through a settable property, so the manager can be
 * handed over after construction.
 */
using Microsoft.Practices.Prism.Regions;

namespace Evrania.Services.Outlook.UI.Infrastructure.Behaviors
{
    #region Interfaces

    #region public interface IRegionManagerAware

    public interface IRegionManagerAware
    {
        #region Properties

        IRegionManager RegionManager { get; set; }

        #endregion
    }

    #endregion

    #endregion
}

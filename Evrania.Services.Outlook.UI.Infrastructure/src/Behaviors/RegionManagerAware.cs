/*
 * Hands a Prism region manager to an object, and to a FrameworkElement's DataContext, when either
 * one implements IRegionManagerAware. SetRegionManagerAware writes to both when both qualify.
 * GetRegionManagerAware returns the object's own value first, then the DataContext's, and returns
 * null when neither implements the interface.
 */
using System.Windows;
using Microsoft.Practices.Prism.Regions;

namespace Evrania.Services.Outlook.UI.Infrastructure.Behaviors
{
    public static class RegionManagerAware
    {
        /// <summary>
        /// An item that is neither aware itself nor a FrameworkElement with an aware DataContext is
        /// left unchanged.
        /// </summary>
        public static void SetRegionManagerAware(object item, IRegionManager regionManager)
        {
            var regionManagerAware = item as IRegionManagerAware;

            if(regionManagerAware != null)
            {
                regionManagerAware.RegionManager = regionManager;
            }

            var frameworkElement = item as FrameworkElement;
            var dataContextAware = frameworkElement?.DataContext as IRegionManagerAware;

            if(dataContextAware != null)
            {
                dataContextAware.RegionManager = regionManager;
            }
        }

        public static IRegionManager GetRegionManagerAware(object item)
        {
            var regionManagerAware = item as IRegionManagerAware;
            if(regionManagerAware != null)
            {
                return regionManagerAware.RegionManager;
            }

            var frameworkElement = item as FrameworkElement;
            var dataContextAware = frameworkElement?.DataContext as IRegionManagerAware;
            if(dataContextAware != null)
            {
                return dataContextAware.RegionManager;
            }

            return null;
        }
    }
}

// Stub: stands in for Prism 5's Microsoft.Practices.Prism.Regions.IRegion, IViewsCollection and
// IRegionNavigationService (a named place in the UI holding views, some of them active).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Microsoft.Practices.Prism.Regions
{
    public interface IRegion
    {
        string Name { get; }

        IRegionManager RegionManager { get; }

        IViewsCollection Views { get; }

        IViewsCollection ActiveViews { get; }

        IRegionBehaviorCollection Behaviors { get; }

        IRegionNavigationService NavigationService { get; }

        void Add(object view);

        void Add(object view, string viewName);

        void Remove(object view);

        void Activate(object view);

        void Deactivate(object view);

        object GetView(string viewName);
    }

    public interface IViewsCollection : IEnumerable<object>, INotifyCollectionChanged
    {
        bool Contains(object value);
    }

    public interface IRegionNavigationService
    {
        IRegion Region { get; }

        void RequestNavigate(Uri target, NavigationParameters navigationParameters);
    }
}

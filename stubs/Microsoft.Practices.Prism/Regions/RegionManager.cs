// Stub: stands in for Prism 5's Microsoft.Practices.Prism.Regions.RegionManager (MEF-exported as the shared
// IRegionManager). The attached property RegionName marks a control as a region host; the region is made in the region
// manager found on the control or its nearest ancestor (attached property RegionManager), as soon as one is reachable:
// at once, when a region manager is attached above it, when it loads, or on UpdateRegions. Navigation to a region not
// made yet waits until it is.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Microsoft.Practices.Prism.Regions
{
    [Export(typeof(IRegionManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RegionManager : IRegionManager
    {
        public static readonly DependencyProperty RegionNameProperty =
            DependencyProperty.RegisterAttached("RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(null, OnRegionNameChanged));

        public static readonly DependencyProperty RegionManagerProperty =
            DependencyProperty.RegisterAttached("RegionManager", typeof(IRegionManager), typeof(RegionManager), new PropertyMetadata(null, OnRegionManagerChanged));

        /// <summary>
        /// Region hosts whose region is not made yet, because no region manager was reachable from them.
        /// </summary>
        private static readonly List<WeakReference> PendingHosts = new List<WeakReference>();

        private readonly IRegionBehaviorFactory _regionBehaviorFactory;
        private readonly RegionCollection _regions = new RegionCollection();
        private readonly List<KeyValuePair<string, Action<IRegion>>> _pendingNavigations = new List<KeyValuePair<string, Action<IRegion>>>();

        public RegionManager()
            : this(null)
        {
        }

        [ImportingConstructor]
        public RegionManager(IRegionBehaviorFactory regionBehaviorFactory)
        {
            _regionBehaviorFactory = regionBehaviorFactory;
        }

        public IRegionCollection Regions
        {
            get { return _regions; }
        }

        public static void SetRegionName(DependencyObject regionTarget, string regionName)
        {
            regionTarget.SetValue(RegionNameProperty, regionName);
        }

        public static string GetRegionName(DependencyObject regionTarget)
        {
            return (string)regionTarget.GetValue(RegionNameProperty);
        }

        public static void SetRegionManager(DependencyObject target, IRegionManager value)
        {
            target.SetValue(RegionManagerProperty, value);
        }

        public static IRegionManager GetRegionManager(DependencyObject target)
        {
            return (IRegionManager)target.GetValue(RegionManagerProperty);
        }

        /// <summary>
        /// Makes the regions of every waiting host that now reaches a region manager.
        /// </summary>
        public static void UpdateRegions()
        {
            WeakReference[] pending;
            lock (PendingHosts)
            {
                PendingHosts.RemoveAll(reference => !reference.IsAlive);
                pending = PendingHosts.ToArray();
            }

            foreach (var reference in pending)
            {
                var host = reference.Target as DependencyObject;
                if (host != null && TryCreateRegion(host))
                {
                    lock (PendingHosts)
                    {
                        PendingHosts.Remove(reference);
                    }
                }
            }
        }

        public IRegionManager CreateRegionManager()
        {
            return new RegionManager(_regionBehaviorFactory);
        }

        public void RequestNavigate(string regionName, Uri source)
        {
            RequestNavigate(regionName, source, null);
        }

        public void RequestNavigate(string regionName, Uri source, NavigationParameters navigationParameters)
        {
            Action<IRegion> navigate = region => region.NavigationService.RequestNavigate(source, navigationParameters);

            if (!_regions.ContainsRegionWithName(regionName))
            {
                UpdateRegions();
            }

            if (_regions.ContainsRegionWithName(regionName))
            {
                navigate(_regions[regionName]);
            }
            else
            {
                _pendingNavigations.Add(new KeyValuePair<string, Action<IRegion>>(regionName, navigate));
            }
        }

        private void AddRegion(Region region)
        {
            // A host made again (e.g. a new shell window) takes over the name from the old one.
            _regions.Replace(region);

            if (_regionBehaviorFactory != null)
            {
                foreach (var behaviorKey in _regionBehaviorFactory)
                {
                    region.Behaviors.Add(behaviorKey, _regionBehaviorFactory.CreateFromKey(behaviorKey));
                }
            }

            var waiting = _pendingNavigations.Where(p => p.Key == region.Name).ToList();
            foreach (var navigation in waiting)
            {
                _pendingNavigations.Remove(navigation);
                navigation.Value(region);
            }
        }

        private static void OnRegionNameChanged(DependencyObject host, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null || TryCreateRegion(host))
            {
                return;
            }

            lock (PendingHosts)
            {
                PendingHosts.Add(new WeakReference(host));
            }

            var element = host as FrameworkElement;
            if (element != null)
            {
                element.Loaded += (sender, args) => UpdateRegions();
            }
        }

        private static void OnRegionManagerChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                UpdateRegions();
            }
        }

        private static bool TryCreateRegion(DependencyObject host)
        {
            var regionName = GetRegionName(host);
            var regionManager = FindRegionManager(host) as RegionManager;
            if (regionName == null || regionManager == null)
            {
                return false;
            }

            var existing = regionManager._regions.Find(regionName) as Region;
            if (existing == null || existing.Host != host)
            {
                regionManager.AddRegion(new Region(regionName, host, regionManager));
            }

            return true;
        }

        private static IRegionManager FindRegionManager(DependencyObject element)
        {
            while (element != null)
            {
                var regionManager = GetRegionManager(element);
                if (regionManager != null)
                {
                    return regionManager;
                }

                element = LogicalTreeHelper.GetParent(element)
                          ?? (element is Visual || element is Visual3D ? VisualTreeHelper.GetParent(element) : null);
            }

            return null;
        }

        private sealed class RegionCollection : IRegionCollection
        {
            private readonly List<IRegion> _regions = new List<IRegion>();

            public IRegion this[string regionName]
            {
                get
                {
                    var region = Find(regionName);
                    if (region == null)
                    {
                        throw new KeyNotFoundException("No region named " + regionName + " is known to this region manager.");
                    }

                    return region;
                }
            }

            public bool ContainsRegionWithName(string regionName)
            {
                return Find(regionName) != null;
            }

            public IRegion Find(string regionName)
            {
                return _regions.FirstOrDefault(r => r.Name == regionName);
            }

            public void Replace(IRegion region)
            {
                _regions.RemoveAll(r => r.Name == region.Name);
                _regions.Add(region);
            }

            public IEnumerator<IRegion> GetEnumerator()
            {
                return _regions.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
    }
}

// Stub: stands in for Prism 5's Microsoft.Practices.Prism.Regions.Region, its region adapters and its navigation
// service. The host control decides the kind: a ContentControl shows its one active view as Content (the first view
// added, until another is activated), a Selector holds the views as items with the active one selected, any other
// ItemsControl holds all views as items, all active.
// Navigation finds the view by name among the region's views (or makes the MEF export of that name), tells the
// INavigationAware views and view models it leaves and reaches, and activates it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using CommonServiceLocator;

namespace Microsoft.Practices.Prism.Regions
{
    public class Region : IRegion
    {
        private readonly DependencyObject _host;
        private readonly ViewsCollection _views = new ViewsCollection();
        private readonly ViewsCollection _activeViews = new ViewsCollection();
        private readonly Dictionary<object, string> _viewNames = new Dictionary<object, string>();

        public Region(string name, DependencyObject host, IRegionManager regionManager)
        {
            if (!(host is ItemsControl) && !(host is ContentControl))
            {
                throw new InvalidOperationException("The region " + name + " is hosted by " + host.GetType() + ": only a ContentControl or an ItemsControl can host a region.");
            }

            Name = name;
            _host = host;
            RegionManager = regionManager;
            Behaviors = new RegionBehaviorCollection(this);
            NavigationService = new RegionNavigationService(this);

            var selector = host as Selector;
            if (selector != null)
            {
                selector.SelectionChanged += (sender, args) =>
                {
                    if (args.OriginalSource == selector && selector.SelectedItem != null && _views.Contains(selector.SelectedItem))
                    {
                        Activate(selector.SelectedItem);
                    }
                };
            }
        }

        public string Name { get; private set; }

        public IRegionManager RegionManager { get; private set; }

        public IViewsCollection Views
        {
            get { return _views; }
        }

        public IViewsCollection ActiveViews
        {
            get { return _activeViews; }
        }

        public IRegionBehaviorCollection Behaviors { get; private set; }

        public IRegionNavigationService NavigationService { get; private set; }

        internal DependencyObject Host
        {
            get { return _host; }
        }

        private bool IsSingleActive
        {
            get { return _host is ContentControl || _host is Selector; }
        }

        public void Add(object view)
        {
            Add(view, null);
        }

        public void Add(object view, string viewName)
        {
            if (_views.Contains(view))
            {
                throw new InvalidOperationException("The view is already in the region " + Name + ".");
            }

            if (viewName != null && GetView(viewName) != null)
            {
                throw new InvalidOperationException("The region " + Name + " already holds a view named " + viewName + ".");
            }

            _views.Add(view);
            if (viewName != null)
            {
                _viewNames[view] = viewName;
            }

            var itemsControl = _host as ItemsControl;
            if (itemsControl != null)
            {
                itemsControl.Items.Add(view);
                if (!IsSingleActive)
                {
                    Activate(view);
                }
            }

            // As Prism's ContentControl adapter: the first view added to an empty content region is shown.
            if (_host is ContentControl && !_activeViews.Any())
            {
                Activate(view);
            }
        }

        public void Remove(object view)
        {
            Deactivate(view);
            _views.Remove(view);
            _viewNames.Remove(view);
            (_host as ItemsControl)?.Items.Remove(view);
        }

        public void Activate(object view)
        {
            if (!_views.Contains(view))
            {
                throw new ArgumentException("The view is not in the region " + Name + ".", nameof(view));
            }

            if (_activeViews.Contains(view))
            {
                return;
            }

            if (IsSingleActive)
            {
                foreach (var active in _activeViews.ToArray())
                {
                    _activeViews.Remove(active);
                }
            }

            _activeViews.Add(view);

            var contentControl = _host as ContentControl;
            if (contentControl != null)
            {
                contentControl.Content = view;
            }

            var selector = _host as Selector;
            if (selector != null)
            {
                selector.SelectedItem = view;
            }
        }

        public void Deactivate(object view)
        {
            if (!_activeViews.Remove(view))
            {
                return;
            }

            var contentControl = _host as ContentControl;
            if (contentControl != null && contentControl.Content == view)
            {
                contentControl.Content = null;
            }

            var selector = _host as Selector;
            if (selector != null && selector.SelectedItem == view)
            {
                selector.SelectedItem = null;
            }
        }

        public object GetView(string viewName)
        {
            foreach (var entry in _viewNames)
            {
                if (entry.Value == viewName)
                {
                    return entry.Key;
                }
            }

            return null;
        }

        internal void Navigate(Uri target, NavigationParameters navigationParameters)
        {
            var viewName = target.OriginalString;
            var navigationContext = new NavigationContext(NavigationService, target, navigationParameters);

            var view = FindNavigationTarget(viewName, navigationContext)
                       ?? ServiceLocator.Current.GetInstance<object>(viewName);

            foreach (var active in _activeViews.ToArray())
            {
                NotifyNavigationAware(active, aware => aware.OnNavigatedFrom(navigationContext));
            }

            if (!_views.Contains(view))
            {
                Add(view, viewName);
            }

            Activate(view);
            NotifyNavigationAware(view, aware => aware.OnNavigatedTo(navigationContext));

            // The view is now in the tree: regions its own XAML declares can be made and reached.
            global::Microsoft.Practices.Prism.Regions.RegionManager.UpdateRegions();
        }

        /// <summary>
        /// A view already in the region serves the request when its name (the name it was added under, or its type's
        /// name) is the one asked for and it, or else its view model, does not refuse as navigation target.
        /// </summary>
        private object FindNavigationTarget(string viewName, NavigationContext navigationContext)
        {
            foreach (var view in _views.ToArray())
            {
                string name;
                if (!_viewNames.TryGetValue(view, out name))
                {
                    name = view.GetType().Name;
                }

                if (name != viewName)
                {
                    continue;
                }

                var navigationAware = view as INavigationAware ?? (view as FrameworkElement)?.DataContext as INavigationAware;
                if (navigationAware == null || navigationAware.IsNavigationTarget(navigationContext))
                {
                    return view;
                }
            }

            return null;
        }

        private static void NotifyNavigationAware(object view, Action<INavigationAware> action)
        {
            var viewAware = view as INavigationAware;
            if (viewAware != null)
            {
                action(viewAware);
            }

            var dataContextAware = (view as FrameworkElement)?.DataContext as INavigationAware;
            if (dataContextAware != null && !ReferenceEquals(dataContextAware, viewAware))
            {
                action(dataContextAware);
            }
        }

        private sealed class RegionNavigationService : IRegionNavigationService
        {
            private readonly Region _region;

            public RegionNavigationService(Region region)
            {
                _region = region;
            }

            public IRegion Region
            {
                get { return _region; }
            }

            /// <summary>
            /// A navigation that fails (no view exported under the name, a view that throws) stops where it failed;
            /// the failure goes to the trace and not to the caller, who has no result to look at.
            /// </summary>
            public void RequestNavigate(Uri target, NavigationParameters navigationParameters)
            {
                try
                {
                    _region.Navigate(target, navigationParameters);
                }
                catch (Exception ex)
                {
                    Trace.TraceError("Navigation of region {0} to {1} failed: {2}", _region.Name, target, ex);
                }
            }
        }

        private sealed class ViewsCollection : IViewsCollection
        {
            private readonly ObservableCollection<object> _items = new ObservableCollection<object>();

            public event NotifyCollectionChangedEventHandler CollectionChanged
            {
                add { _items.CollectionChanged += value; }
                remove { _items.CollectionChanged -= value; }
            }

            public bool Contains(object value)
            {
                return _items.Contains(value);
            }

            public void Add(object item)
            {
                _items.Add(item);
            }

            public bool Remove(object item)
            {
                return _items.Remove(item);
            }

            public IEnumerator<object> GetEnumerator()
            {
                return _items.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
    }
}

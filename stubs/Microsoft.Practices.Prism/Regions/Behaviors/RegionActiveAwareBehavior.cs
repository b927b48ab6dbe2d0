// Stub: stands in for Prism 5's Microsoft.Practices.Prism.Regions.Behaviors.RegionActiveAwareBehavior (a default region
// behaviour: a view that becomes active or inactive in its region, and its view model, get IActiveAware.IsActive set).
using System.Collections.Specialized;
using System.ComponentModel.Composition;
using System.Windows;

namespace Microsoft.Practices.Prism.Regions.Behaviors
{
    [Export(typeof(RegionActiveAwareBehavior))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class RegionActiveAwareBehavior : RegionBehavior
    {
        public const string BehaviorKey = "ActiveAware";

        protected override void OnAttach()
        {
            Region.ActiveViews.CollectionChanged += OnActiveViewsChanged;
        }

        private static void OnActiveViewsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (var item in e.NewItems)
                {
                    SetIsActive(item, true);
                }
            }

            if (e.OldItems != null)
            {
                foreach (var item in e.OldItems)
                {
                    SetIsActive(item, false);
                }
            }
        }

        private static void SetIsActive(object view, bool isActive)
        {
            var viewAware = view as IActiveAware;
            if (viewAware != null)
            {
                viewAware.IsActive = isActive;
            }

            var dataContextAware = (view as FrameworkElement)?.DataContext as IActiveAware;
            if (dataContextAware != null && !ReferenceEquals(dataContextAware, viewAware))
            {
                dataContextAware.IsActive = isActive;
            }
        }
    }
}

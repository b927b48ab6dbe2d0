using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;

namespace Evrania.Services.Outlook.UI.Infrastructure.Behaviors
{
    /// <summary>
    /// A region behaviour that fills a region with the views exported for it ([ViewExport(RegionName = ...)]): each
    /// exported view whose region name is the region's is added once, when the behaviour is attached and whenever
    /// the container brings in more exports.
    /// </summary>
    [Export(typeof(AutoPopulateExportedViewsBehavior))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AutoPopulateExportedViewsBehavior : RegionBehavior, IPartImportsSatisfiedNotification
    {
        [ImportMany(AllowRecomposition = true)]
        public Lazy<object, IViewRegionRegistration>[] RegisteredViews { get; set; }

        protected override void OnAttach()
        {
            AddRegisteredViews();
        }

        public void OnImportsSatisfied()
        {
            AddRegisteredViews();
        }

        private void AddRegisteredViews()
        {
            if (Region == null || RegisteredViews == null)
            {
                return;
            }

            foreach (var viewEntry in RegisteredViews)
            {
                if (viewEntry.Metadata.RegionName == Region.Name)
                {
                    var view = viewEntry.Value;
                    if (!Region.Views.Contains(view))
                    {
                        Region.Add(view);
                    }
                }
            }
        }
    }
}

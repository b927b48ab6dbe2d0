// Stub: stands in for Prism 5's Microsoft.Practices.Prism.MefExtensions.MefBootstrapper. Run builds the
// CompositionContainer from the AggregateCatalog the subclass fills (plus this assembly's own exports: region manager,
// event aggregator, region behaviours), points CommonServiceLocator at it, sets up the default region behaviours,
// creates the shell and hands it the region manager, and initializes the exported modules.
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using CommonServiceLocator;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Regions.Behaviors;

namespace Microsoft.Practices.Prism.MefExtensions
{
    public abstract class MefBootstrapper
    {
        protected AggregateCatalog AggregateCatalog { get; set; }

        protected CompositionContainer Container { get; set; }

        protected DependencyObject Shell { get; set; }

        public void Run()
        {
            AggregateCatalog = CreateAggregateCatalog();
            ConfigureAggregateCatalog();
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(MefBootstrapper).Assembly));

            Container = CreateContainer();
            ConfigureContainer();
            ConfigureServiceLocator();
            ConfigureDefaultRegionBehaviors();

            Shell = CreateShell();
            if (Shell != null)
            {
                RegionManager.SetRegionManager(Shell, Container.GetExportedValue<IRegionManager>());
                RegionManager.UpdateRegions();
            }

            InitializeModules();
        }

        protected virtual AggregateCatalog CreateAggregateCatalog()
        {
            return new AggregateCatalog();
        }

        protected virtual void ConfigureAggregateCatalog()
        {
        }

        protected virtual CompositionContainer CreateContainer()
        {
            return new CompositionContainer(AggregateCatalog);
        }

        /// <summary>
        /// Exports the catalog, the container and its service locator, for parts that import them.
        /// </summary>
        protected virtual void ConfigureContainer()
        {
            Container.ComposeExportedValue(AggregateCatalog);
            Container.ComposeExportedValue(Container);
            Container.ComposeExportedValue<IServiceLocator>(new MefServiceLocatorAdapter(Container));
        }

        protected virtual void ConfigureServiceLocator()
        {
            var serviceLocator = Container.GetExportedValue<IServiceLocator>();
            ServiceLocator.SetLocatorProvider(() => serviceLocator);
        }

        protected virtual IRegionBehaviorFactory ConfigureDefaultRegionBehaviors()
        {
            var factory = Container.GetExportedValue<IRegionBehaviorFactory>();
            factory.AddIfMissing(RegionActiveAwareBehavior.BehaviorKey, typeof(RegionActiveAwareBehavior));
            return factory;
        }

        protected abstract DependencyObject CreateShell();

        protected virtual void InitializeModules()
        {
            foreach (var module in Container.GetExportedValues<IModule>())
            {
                module.Initialize();
            }
        }
    }
}

// Stub: stands in for Prism 5's Microsoft.Practices.Prism.Modularity.IModule (a module the bootstrapper initializes;
// MefBootstrapper.InitializeModules runs every IModule the container exports).
namespace Microsoft.Practices.Prism.Modularity
{
    public interface IModule
    {
        void Initialize();
    }
}

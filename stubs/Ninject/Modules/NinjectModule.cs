// Stand-in for Ninject 3's modules (Ninject.Modules): 027 InjectionModule derives from NinjectModule, overrides
// Load, calls Bind<T>() and reads Kernel; StandardKernel loads the modules it is given.
namespace Ninject.Modules
{
    using Ninject.Syntax;

    public interface INinjectModule
    {
        /// <summary>
        /// Called by the kernel when the module is loaded into it.
        /// </summary>
        void OnLoad(IKernel kernel);
    }

    public abstract class NinjectModule : INinjectModule
    {
        /// <summary>
        /// The kernel the module is loaded into (set before <see cref="Load"/> runs).
        /// </summary>
        public IKernel Kernel { get; private set; }

        public void OnLoad(IKernel kernel)
        {
            Kernel = kernel;
            Load();
        }

        /// <summary>
        /// Registers the module's bindings.
        /// </summary>
        public abstract void Load();

        /// <summary>
        /// Starts a binding of T in the kernel; until To/ToSelf/ToMethod is called it binds T to itself.
        /// </summary>
        protected IBindingToSyntax<T> Bind<T>()
        {
            var binding = new Binding(typeof(T));
            Kernel.AddBinding(binding);
            return new BindingBuilder<T>(binding);
        }
    }
}

// Stand-in for Ninject 3's IKernel (Ninject): the kernel the service's composition root builds and its
// consumers resolve from. Written from the callers in 027 (StandaloneHost, InjectionHelper, the persistence classes).
namespace Ninject
{
    using System;
    using System.Collections.Generic;

    using Ninject.Syntax;

    /// <summary>
    /// A kernel holds the bindings that modules register and builds the objects they describe.
    /// </summary>
    public interface IKernel : IResolutionRoot
    {
        /// <summary>
        /// Registers a binding; modules call this through <see cref="Modules.NinjectModule"/>.Bind.
        /// </summary>
        void AddBinding(IBinding binding);

        /// <summary>
        /// The bindings registered for a service type, in registration order; empty when there are none.
        /// </summary>
        IEnumerable<IBinding> GetBindings(Type service);
    }
}

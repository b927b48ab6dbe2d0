// Stand-in for Ninject 3's IResolutionRoot (Ninject.Syntax): what objects are resolved from; the Get<T>
// extension methods in Ninject.ResolutionExtensions call it.
namespace Ninject.Syntax
{
    using System;

    public interface IResolutionRoot
    {
        /// <summary>
        /// Builds an instance of the service from its binding (a null name matches any binding of the service).
        /// </summary>
        object Resolve(Type service, string name);
    }
}

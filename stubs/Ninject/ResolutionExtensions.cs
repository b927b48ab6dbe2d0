// Stand-in for Ninject 3's resolution extension methods (Ninject): kernel.Get<T>() and kernel.Get<T>(name)
// as 027 (StandaloneHost, StubServiceHost, MsoServiceSupportFactory, the persistence classes …) call them.
namespace Ninject
{
    using Ninject.Syntax;

    public static class ResolutionExtensions
    {
        /// <summary>
        /// Builds (or returns the scoped instance of) the one binding for T; unbound concrete classes bind to themselves.
        /// </summary>
        public static T Get<T>(this IResolutionRoot root)
        {
            return (T)root.Resolve(typeof(T), null);
        }

        /// <summary>
        /// As <see cref="Get{T}(IResolutionRoot)"/>, among the bindings given this name by Named.
        /// </summary>
        public static T Get<T>(this IResolutionRoot root, string name)
        {
            return (T)root.Resolve(typeof(T), name);
        }

        /// <summary>
        /// As <see cref="Get{T}(IResolutionRoot)"/> for a service type known at run time (027 MswSessionServiceBehavior).
        /// </summary>
        public static object Get(this IResolutionRoot root, System.Type service)
        {
            return root.Resolve(service, null);
        }
    }
}

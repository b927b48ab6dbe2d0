// Stand-in for Ninject 3's bindings and binding metadata (Ninject): what a module's Bind<T>() registers.
// Written from the callers in 027 (InjectionModule, InjectionHelper).
namespace Ninject
{
    using System;
    using System.Collections.Generic;

    using Ninject.Activation;
    using Ninject.Parameters;

    /// <summary>
    /// One registration: a service type, how to make it, in which scope, with which name, arguments and metadata.
    /// </summary>
    public interface IBinding
    {
        Type Service { get; }

        IBindingMetadata Metadata { get; }
    }

    /// <summary>
    /// The name of a binding and the key/value pairs given by WithMetadata.
    /// </summary>
    public interface IBindingMetadata
    {
        string Name { get; set; }

        /// <summary>
        /// The value stored under the key, or the default of T when the key is absent.
        /// </summary>
        T Get<T>(string key);

        void Set(string key, object value);
    }

    internal class BindingMetadata : IBindingMetadata
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public string Name { get; set; }

        public T Get<T>(string key)
        {
            object value;
            return _values.TryGetValue(key, out value) ? (T)value : default(T);
        }

        public void Set(string key, object value)
        {
            _values[key] = value;
        }
    }

    internal class Binding : IBinding
    {
        public Binding(Type service)
        {
            Service = service;
            ImplementationType = service;
            Metadata = new BindingMetadata();
            Parameters = new List<IParameter>();
        }

        public Type Service { get; private set; }

        public IBindingMetadata Metadata { get; private set; }

        /// <summary>
        /// The type built by constructor injection (To, ToSelf); unused when <see cref="Method"/> is set.
        /// </summary>
        public Type ImplementationType { get; set; }

        /// <summary>
        /// The factory given by ToMethod (or the kernel's own constant bindings).
        /// </summary>
        public Func<IContext, object> Method { get; set; }

        /// <summary>
        /// Gives the object that owns the cached instance; none (or a null result) means transient.
        /// </summary>
        public Func<IContext, object> ScopeCallback { get; set; }

        public List<IParameter> Parameters { get; private set; }
    }
}

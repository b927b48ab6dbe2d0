// Stand-in for Ninject 3's activation context (Ninject.Activation): what ToMethod factories and InScope
// callbacks receive (027 InjectionModule reads ctx.Request.Target.Type).
namespace Ninject.Activation
{
    using System;

    public interface IContext
    {
        IKernel Kernel { get; }

        IRequest Request { get; }

        IBinding Binding { get; }
    }

    /// <summary>
    /// What was asked for: the service, the name, and the constructor parameter or property being filled
    /// (<see cref="Target"/> is null for a direct Get).
    /// </summary>
    public interface IRequest
    {
        Type Service { get; }

        string Name { get; }

        ITarget Target { get; }
    }

    /// <summary>
    /// The parameter or property an injected value goes to.
    /// </summary>
    public interface ITarget
    {
        /// <summary>
        /// The type of the parameter or property.
        /// </summary>
        Type Type { get; }

        string Name { get; }
    }

    internal class Context : IContext
    {
        public Context(IKernel kernel, IRequest request, IBinding binding)
        {
            Kernel = kernel;
            Request = request;
            Binding = binding;
        }

        public IKernel Kernel { get; private set; }

        public IRequest Request { get; private set; }

        public IBinding Binding { get; private set; }
    }

    internal class Request : IRequest
    {
        public Request(Type service, string name, ITarget target)
        {
            Service = service;
            Name = name;
            Target = target;
        }

        public Type Service { get; private set; }

        public string Name { get; private set; }

        public ITarget Target { get; private set; }
    }

    internal class Target : ITarget
    {
        public Target(Type type, string name)
        {
            Type = type;
            Name = name;
        }

        public Type Type { get; private set; }

        public string Name { get; private set; }
    }
}

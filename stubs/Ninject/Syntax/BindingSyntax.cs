// Stand-in for Ninject 3's fluent binding syntax (Ninject.Syntax): Bind<T>().To/ToSelf/ToMethod followed by
// InScope/InSingletonScope/InTransientScope/InThreadScope/Named/WithConstructorArgument/WithMetadata, as
// 027 InjectionModule chains them.
namespace Ninject.Syntax
{
    using System;
    using System.Threading;

    using Ninject.Activation;
    using Ninject.Parameters;

    /// <summary>
    /// Says what a service is bound to.
    /// </summary>
    public interface IBindingToSyntax<T>
    {
        IBindingInNamedWithSyntax<T> To<TImplementation>() where TImplementation : T;

        IBindingInNamedWithSyntax<T> ToSelf();

        IBindingInNamedWithSyntax<T> ToMethod(Func<IContext, T> method);
    }

    /// <summary>
    /// Scope, name, constructor arguments and metadata of a binding, in any order.
    /// </summary>
    public interface IBindingInNamedWithSyntax<T>
    {
        /// <summary>
        /// One instance per object the callback returns; a null result builds a new instance each time.
        /// </summary>
        IBindingInNamedWithSyntax<T> InScope(Func<IContext, object> scope);

        IBindingInNamedWithSyntax<T> InSingletonScope();

        IBindingInNamedWithSyntax<T> InTransientScope();

        IBindingInNamedWithSyntax<T> InThreadScope();

        IBindingInNamedWithSyntax<T> Named(string name);

        IBindingInNamedWithSyntax<T> WithConstructorArgument(string name, object value);

        IBindingInNamedWithSyntax<T> WithMetadata(string key, object value);
    }

    internal class BindingBuilder<T> : IBindingToSyntax<T>, IBindingInNamedWithSyntax<T>
    {
        private readonly Binding _binding;

        public BindingBuilder(Binding binding)
        {
            _binding = binding;
        }

        public IBindingInNamedWithSyntax<T> To<TImplementation>() where TImplementation : T
        {
            _binding.ImplementationType = typeof(TImplementation);
            return this;
        }

        public IBindingInNamedWithSyntax<T> ToSelf()
        {
            _binding.ImplementationType = typeof(T);
            return this;
        }

        public IBindingInNamedWithSyntax<T> ToMethod(Func<IContext, T> method)
        {
            _binding.Method = ctx => method(ctx);
            return this;
        }

        public IBindingInNamedWithSyntax<T> InScope(Func<IContext, object> scope)
        {
            _binding.ScopeCallback = scope;
            return this;
        }

        public IBindingInNamedWithSyntax<T> InSingletonScope()
        {
            return InScope(ctx => ctx.Kernel);
        }

        public IBindingInNamedWithSyntax<T> InTransientScope()
        {
            return InScope(null);
        }

        public IBindingInNamedWithSyntax<T> InThreadScope()
        {
            return InScope(ctx => Thread.CurrentThread);
        }

        public IBindingInNamedWithSyntax<T> Named(string name)
        {
            _binding.Metadata.Name = name;
            return this;
        }

        public IBindingInNamedWithSyntax<T> WithConstructorArgument(string name, object value)
        {
            _binding.Parameters.Add(new ConstructorArgument(name, value));
            return this;
        }

        public IBindingInNamedWithSyntax<T> WithMetadata(string key, object value)
        {
            _binding.Metadata.Set(key, value);
            return this;
        }
    }
}

// Stand-in for Ninject 3's StandardKernel (Ninject): `new StandardKernel(new InjectionModule())` in 027
// StandaloneHost. It loads the modules and builds the bound object graph by constructor injection, honouring
// scopes, names, constructor arguments and [Inject] members; unbound concrete classes bind to themselves.
namespace Ninject
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;

    using Ninject.Activation;
    using Ninject.Modules;
    using Ninject.Parameters;
    using Ninject.Syntax;

    public class StandardKernel : IKernel
    {
        /// <summary>
        /// Bindings per service type, in registration order.
        /// </summary>
        private readonly Dictionary<Type, List<IBinding>> _bindings = new Dictionary<Type, List<IBinding>>();

        /// <summary>
        /// Scoped instances: per scope object (the kernel, a thread, a session id …), per binding. An entry
        /// lives as long as its scope object is referenced.
        /// </summary>
        private readonly ConditionalWeakTable<object, Dictionary<IBinding, ScopedInstance>> _scopes =
            new ConditionalWeakTable<object, Dictionary<IBinding, ScopedInstance>>();

        /// <summary>
        /// Bindings being built on this thread, to report a cycle instead of overflowing the stack.
        /// </summary>
        [ThreadStatic]
        private static List<IBinding> _activating;

        public StandardKernel(params INinjectModule[] modules)
        {
            AddBinding(new Binding(typeof(IKernel)) { Method = ctx => this });
            AddBinding(new Binding(typeof(IResolutionRoot)) { Method = ctx => this });

            foreach (INinjectModule module in modules)
            {
                module.OnLoad(this);
            }
        }

        public void AddBinding(IBinding binding)
        {
            lock (_bindings)
            {
                List<IBinding> list;
                if (!_bindings.TryGetValue(binding.Service, out list))
                {
                    _bindings[binding.Service] = list = new List<IBinding>();
                }
                list.Add(binding);
            }
        }

        public IEnumerable<IBinding> GetBindings(Type service)
        {
            lock (_bindings)
            {
                List<IBinding> list;
                return _bindings.TryGetValue(service, out list) ? list.ToArray() : new IBinding[0];
            }
        }

        public object Resolve(Type service, string name)
        {
            return Resolve(new Request(service, name, null));
        }

        private object Resolve(IRequest request)
        {
            var binding = (Binding)SelectBinding(request);
            var context = new Context(this, request, binding);

            object scope = binding.ScopeCallback == null ? null : binding.ScopeCallback(context);
            if (scope == null)
            {
                return Create(context);
            }

            ScopedInstance entry;
            var cache = _scopes.GetOrCreateValue(scope);
            lock (cache)
            {
                if (!cache.TryGetValue(binding, out entry))
                {
                    cache[binding] = entry = new ScopedInstance();
                }
            }
            lock (entry)
            {
                if (!entry.IsCreated)
                {
                    entry.Instance = Create(context);
                    entry.IsCreated = true;
                }
                return entry.Instance;
            }
        }

        private IBinding SelectBinding(IRequest request)
        {
            lock (_bindings)
            {
                List<IBinding> list;
                var matches = _bindings.TryGetValue(request.Service, out list)
                    ? list.Where(b => request.Name == null || b.Metadata.Name == request.Name).ToList()
                    : new List<IBinding>();

                if (matches.Count == 1)
                {
                    return matches[0];
                }
                if (matches.Count > 1)
                {
                    throw new ActivationException(string.Format("More than one binding matches {0}{1}.", request.Service, NameText(request)));
                }
                if (request.Name == null && IsSelfBindable(request.Service))
                {
                    var binding = new Binding(request.Service);
                    AddBinding(binding);
                    return binding;
                }
            }
            throw new ActivationException(string.Format("No binding matches {0}{1}, and it cannot bind to itself.", request.Service, NameText(request)));
        }

        private static string NameText(IRequest request)
        {
            return request.Name == null ? string.Empty : " named \"" + request.Name + "\"";
        }

        private object Create(Context context)
        {
            var binding = (Binding)context.Binding;
            var activating = _activating ?? (_activating = new List<IBinding>());
            if (activating.Contains(binding))
            {
                throw new ActivationException(string.Format("Cyclical dependency while building {0}.", binding.Service));
            }

            activating.Add(binding);
            try
            {
                if (binding.Method != null)
                {
                    return binding.Method(context);
                }

                object instance = Construct(binding, context);
                InjectMembers(instance, context);
                return instance;
            }
            finally
            {
                activating.Remove(binding);
            }
        }

        /// <summary>
        /// Uses the constructor marked [Inject], else the one with the most parameters the kernel can fill
        /// (constructor argument, binding, or a class that binds to itself); a parameter it cannot fill makes
        /// the constructor unusable unless the parameter has a default value.
        /// </summary>
        private object Construct(Binding binding, Context context)
        {
            Type type = binding.ImplementationType;
            ConstructorInfo[] constructors = type.GetConstructors(BindingFlags.Public | BindingFlags.Instance);

            ConstructorInfo chosen = constructors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute), true));
            if (chosen == null)
            {
                int bestScore = -1;
                foreach (ConstructorInfo constructor in constructors)
                {
                    int score = Score(constructor, binding);
                    if (score > bestScore || (score == bestScore && score >= 0 && constructor.GetParameters().Length > chosen.GetParameters().Length))
                    {
                        bestScore = score;
                        chosen = constructor;
                    }
                }
                if (bestScore < 0)
                {
                    chosen = null;
                }
            }
            if (chosen == null)
            {
                throw new ActivationException(string.Format("No constructor of {0} can be satisfied.", type));
            }

            object[] arguments = chosen.GetParameters().Select(p => ResolveParameter(p, binding, context)).ToArray();
            return Invoke(() => chosen.Invoke(arguments));
        }

        private int Score(ConstructorInfo constructor, Binding binding)
        {
            int score = 0;
            foreach (ParameterInfo parameter in constructor.GetParameters())
            {
                if (FindArgument(binding, parameter.Name) != null || CanResolve(parameter.ParameterType))
                {
                    score++;
                }
                else if (!parameter.HasDefaultValue)
                {
                    return -1;
                }
            }
            return score;
        }

        private object ResolveParameter(ParameterInfo parameter, Binding binding, Context context)
        {
            var argument = FindArgument(binding, parameter.Name);
            if (argument != null)
            {
                return argument.Value;
            }
            if (parameter.HasDefaultValue && !CanResolve(parameter.ParameterType))
            {
                return parameter.DefaultValue;
            }
            return Resolve(new Request(parameter.ParameterType, null, new Target(parameter.ParameterType, parameter.Name)));
        }

        private static ConstructorArgument FindArgument(Binding binding, string name)
        {
            return binding.Parameters.OfType<ConstructorArgument>().FirstOrDefault(a => a.Name == name);
        }

        /// <summary>
        /// Calls the [Inject] methods with resolved arguments.
        /// </summary>
        private void InjectMembers(object instance, Context context)
        {
            Type type = instance.GetType();
            const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

            foreach (MethodInfo method in type.GetMethods(Members))
            {
                if (method.IsDefined(typeof(InjectAttribute), true))
                {
                    object[] arguments = method.GetParameters()
                        .Select(p => Resolve(new Request(p.ParameterType, null, new Target(p.ParameterType, p.Name))))
                        .ToArray();
                    Invoke(() => method.Invoke(instance, arguments));
                }
            }
        }

        /// <summary>
        /// Runs a reflected call and lets the exception the called code threw surface unwrapped.
        /// </summary>
        private static object Invoke(Func<object> call)
        {
            try
            {
                return call();
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        private bool CanResolve(Type type)
        {
            lock (_bindings)
            {
                if (_bindings.ContainsKey(type))
                {
                    return true;
                }
            }
            return IsSelfBindable(type);
        }

        private static bool IsSelfBindable(Type type)
        {
            return type.IsClass
                && !type.IsAbstract
                && !type.IsArray
                && !type.ContainsGenericParameters
                && type != typeof(string)
                && !typeof(Delegate).IsAssignableFrom(type)
                && type.GetConstructors(BindingFlags.Public | BindingFlags.Instance).Length > 0;
        }

        private class ScopedInstance
        {
            public bool IsCreated;

            public object Instance;
        }
    }
}

using System;
using System.Reflection;
using Castle.DynamicProxy;
using Evrania.Services.Windows.Interfaces;

namespace Evrania.Services.Windows.Model {
    /// <summary>
    /// Forwards every invocation member to the wrapped Castle invocation. It adds only Reset, which
    /// lets the interceptor chain run again.
    /// </summary>
    public class ResettableInvocation : IResettableInvocation {
        #region Private Variables

        private readonly IInvocation _host;

        /// <summary>
        /// This is static, so the looked-up field is cached once for every wrapper, whatever the
        /// host's concrete type.
        /// </summary>
        private static FieldInfo _resetInvocationInterceptorsCall;

        #endregion

        #region Constructor

        public ResettableInvocation(IInvocation host) {
            if (null == host)
                throw new ArgumentNullException("host");

            _host = host;
        }

        #endregion

        #region IResettableInvocation Members

        public object GetArgumentValue(int index) {
            return _host.GetArgumentValue(index);
        }

        public MethodInfo GetConcreteMethod() {
            return _host.GetConcreteMethod();
        }

        public MethodInfo GetConcreteMethodInvocationTarget() {
            return _host.GetConcreteMethodInvocationTarget();
        }

        public void Proceed() {
            _host.Proceed();
        }

        public void SetArgumentValue(int index, object value) {
            _host.SetArgumentValue(index, value);
        }

        public object[] Arguments {
            get {
                return _host.Arguments;
            }
        }

        public Type[] GenericArguments {
            get {
                return _host.GenericArguments;
            }
        }

        public object InvocationTarget {
            get {
                return _host.InvocationTarget;
            }
        }

        public MethodInfo Method {
            get {
                return _host.Method;
            }
        }

        public MethodInfo MethodInvocationTarget {
            get {
                return _host.MethodInvocationTarget;
            }
        }

        public object Proxy {
            get {
                return _host.Proxy;
            }
        }

        public object ReturnValue {
            get {
                return _host.ReturnValue;
            }
            set {
                _host.ReturnValue = value;
            }
        }

        public Type TargetType {
            get {
                return _host.TargetType;
            }
        }

        public void Reset()
        {
            // Lazy initialize Reset invocation

            if (null == _resetInvocationInterceptorsCall)
            {
                // Castle Dynamic Proxy 2 added the existence of a new reference in order to handle
                // being able to undertake actions per tunnel invokation.   The AbstractInvocation class 
                // now contains a pointer to the tunnel and is inherited by OverrideMethodInvocation objects
                // 
                // We can still reset the chain if we grab the base type implementation of the reset method and
                // and assign it to our resettable invocation 
                Type abstractOverrideInvocation = FindBaseType(_host.GetType(), typeof(AbstractInvocation));
                if (null == abstractOverrideInvocation)
                {
                    throw new InvalidOperationException($"IInvocationExtensions - Cannot find {typeof(AbstractInvocation)} as base class.");
                }
                // Reads Castle's private interceptor index by reflection. If the field is not
                // found, this stays null and the lookup is retried on each call.
                _resetInvocationInterceptorsCall = abstractOverrideInvocation.GetField("execIndex", BindingFlags.Instance | BindingFlags.NonPublic);
            }

            if (null != _resetInvocationInterceptorsCall)
            {
                // Setting the index to -1 makes the next Proceed start again from the first
                // interceptor.
                _resetInvocationInterceptorsCall.SetValue(_host, -1);
            }
        }

        /// <summary>
        /// Scans a class returns the base type of lookingFor
        /// </summary>
        /// <param name="src">class to scan for base types</param>
        /// <param name="lookingFor">base type to find</param>
        /// <returns>the base type</returns>
        private static Type FindBaseType(Type src, Type lookingFor)
        {
            while (src != typeof(object) && src != null)
            {
                if (src == lookingFor)
                {
                    break;
                }
                src = src.BaseType;
            }
            // Returns null when lookingFor is not in src's base-class chain, or when lookingFor is
            // object itself.
            return src == lookingFor ? src : null;
        }
        #endregion
    }
}

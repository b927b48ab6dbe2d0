/*
 * Hands out loggers from Log.Default. When LogInterceptor is set, each logger is wrapped in a
 * Castle DynamicProxy interface proxy, so every ILog call passes through that interceptor before
 * reaching the real logger. All three overloads follow the same pattern, and each returns the
 * plain logger if building the proxy throws.
 */
namespace Evrania.Services.Windows.Common
{
    using Castle.DynamicProxy;
    using Evrania.Logging;
    using System;

    public class LogFactory
    {
        public static string ServiceUser = "service-user";
        /// <summary>
        /// Read on every GetLogger call, so loggers obtained before it is set stay unwrapped and
        /// are not changed later.
        /// </summary>
        public static ILogInterceptor LogInterceptor { get; set; }

        public static ILog GetLogger<T>()
        {
            try
            {
                var generator = new ProxyGenerator();

                if (LogInterceptor == null)
                {
                    return Logging.Log.Default.GetLogger<T>();
                }

                // The real logger is the proxy's target. If proxy creation fails, the catch below
                // still returns the plain logger to the caller.
                var proxy = generator.CreateInterfaceProxyWithTarget(typeof(ILog), Log.Default.GetLogger<T>(), LogInterceptor) as ILog;

                return proxy;
            }
            catch
            {
                return Logging.Log.Default.GetLogger<T>();
            }
        }
        
        /// <summary>
        /// Same flow as the generic overload, with the logger chosen by name.
        /// </summary>
        public static ILog GetLogger(string loggerName)
        {
            try
            {
                var generator = new ProxyGenerator();

                if (LogInterceptor == null)
                {
                    return Logging.Log.Default.GetLogger(loggerName);
                }
                var proxy = generator.CreateInterfaceProxyWithTarget(typeof(ILog), Log.Default.GetLogger(loggerName), LogInterceptor) as ILog;

                return proxy;
            }
            catch
            {
                return Logging.Log.Default.GetLogger(loggerName);
            }
        }

        /// <summary>
        /// Same flow as the generic overload, with the logger chosen by type.
        /// </summary>
        public static ILog GetLogger(Type loggerType)
        {
            try
            {
                var generator = new ProxyGenerator();

                if (LogInterceptor == null)
                {
                    return Logging.Log.Default.GetLogger(loggerType);
                }

                var proxy = generator.CreateInterfaceProxyWithTarget(typeof(ILog), Log.Default.GetLogger(loggerType), LogInterceptor) as ILog;

                return proxy;
            }
            catch
            {
                return Logging.Log.Default.GetLogger(loggerType);
            }
        }
    }
}

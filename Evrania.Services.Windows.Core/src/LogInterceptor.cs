/*
 * Castle DynamicProxy interceptor for ILog calls that registers a session tag with LogExtensions
 * before letting each call run.
 */
namespace Evrania.Services.Windows.Core
{
    using Castle.DynamicProxy;
    using Evrania.Logging;
    using Evrania.Services.Windows.Common;
    using Evrania.Services.Windows.Model;

    /// <summary>
    /// Implements Castle Onion Pattern interceptor
    /// </summary>
    internal class LogInterceptor : ILogInterceptor
    {
        /// <summary>
        /// Intercepts and replaces calls from parent class
        /// </summary>
        /// <param name="invocation">Represents the invocation</param>
        public void Intercept(IInvocation invocation)
        {
            // The proxied target must be an ILog; any other target throws.
            ILog logger = invocation.InvocationTarget as ILog;

            if (logger == null)
            {
                throw new System.ApplicationException("msoLog is null");
            }

            // LogFactory.ServiceUser is used when the thread has no MswContext; otherwise the
            // session's Padea value is the tag.
            var tag = LogFactory.ServiceUser;

            if (TlsContext<MswContext>.Current != null)
            {
                tag = TlsContext<MswContext>.Current.SessionId.Padea;
            }

            // The tag is registered before the call proceeds, and the call runs through a
            // ResettableInvocation wrapper rather than the original invocation.
            LogExtensions.AddExtraParameter(tag);
            IInvocation wrapper = new ResettableInvocation(invocation);
            wrapper.Proceed();
        }
    }
}

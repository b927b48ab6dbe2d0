/*
 * Builds an IMsoService for the current thread's client session as a Castle DynamicProxy class
 * proxy of the given concrete type. It first reads a setting that can switch on SQL command
 * logging. It then sets the mailbox name from the session id and loads the session's stored token
 * through a CredentialStore over a kernel-provided persistence. A valid token is assigned to the
 * proxy; otherwise the proxy's token is cleared and the stored one is dropped.
 */
using Castle.DynamicProxy;
using Evrania.Mapi.Stubbing;
using Evrania.Services.Windows.CloudClient.Api;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Model;
using Evrania.Services.Windows.Model.Configuration;
using Ninject;
using System;
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Core.Application.Persistence;

namespace Evrania.Services.Windows.Core.Application
{
    /// <summary>
    /// The MsoService factory support methods to help with creating a <see cref="IMsoService"/> type.
    /// </summary>
    static class MsoServiceSupportFactory
    {
        private static readonly ILog _log = LogFactory.GetLogger(typeof(MsoServiceSupportFactory));

        // use this factory method to create a custom configured IMsoService proxy (it must represent a class which implements IMsoService)
        public static IMsoService CreateMsoService(IKernel injectionKernel, Type concreteType)
        {
            // Every later step keys on this session id taken from the thread-bound context.
            ClientSessionId clientSessionId = TlsContext<Model.MswContext>.Current.SessionId;
            if (_log.IsDebugEnabled)
                _log.Debug("{0}: CreateMsoService, creating new MsoService for user session [{1}]", "MSW", clientSessionId);

            var proxyGenerator = new ProxyGenerator();
            var config = new ConfigMgr(null, null, MstToolFeed.Instance, null);
            // This only ever sets the flag to true; a false setting leaves any earlier value in
            // place.
            if (config.Read<bool>(KnownSetting.EnableDbLogging)) SqlHelper.EnableCommandLogging = true;

            IMsoServiceInterceptor interceptor = injectionKernel.Get<IMsoServiceInterceptor>();
            // The object array is passed to the concrete type's constructor, so that type needs a
            // constructor taking an IWebClient and the interceptor; the same interceptor instance
            // also intercepts the proxy's calls.
            var proxy = proxyGenerator.CreateClassProxy(concreteType, new object[] { injectionKernel.Get<IWebClient>(), interceptor }, interceptor) as IMsoService;

            // The 'as' cast yields null when the concrete type does not implement IMsoService.
            if (proxy == null)
            {
                throw new NullReferenceException("couldn't create " + typeof(IMsoService).ToString() + " proxy");
            }

            proxy.MailboxName = clientSessionId.Padea;

            //be sure to dispose the IPersistence instance using 'using'
            using (IPersistence persistence = injectionKernel.Get<IPersistence>())
            {
                var store = new CredentialStore(persistence);
                string storedToken = store.GetToken(clientSessionId);

                if (MsoServiceApi.IsValidToken(storedToken))
                {
                    if (_log.IsDebugEnabled)
                        _log.Debug("{0}: CreateMsoService, stored token retrieved: [{1}]", "MSW", clientSessionId);

                    proxy.Token = storedToken;
                }
                else
                {
                    if (_log.IsErrorEnabled)
                        _log.Error("{0}: CreateMsoService, stored token is not valid and will be dropped: [{1}]", "MSW", clientSessionId);

                    proxy.Token = null;
                    store.DropToken(clientSessionId);
                }
            }

            return proxy;
        }
    }
}

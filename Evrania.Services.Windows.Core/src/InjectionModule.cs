/*
 * Registers the service's Ninject bindings in one Load pass. Load builds its own ConfigMgr to read
 * settings, picks the persistence provider from one setting (MySQL, SQL Server, or Sqlite by
 * default), then binds logging, repositories, cloud API clients, WCF service hosts and stubbing
 * types. Session-scoped services keep one instance per session id taken from the thread's
 * MswContext. Connection-string problems and errors while binding persistence types surface as
 * PersistenceException.
 */
namespace Evrania.Services.Windows.Core
{
    using System;
    using System.Data.SqlClient;
    using System.ServiceModel;

    using Evrania.Logging;
    using Evrania.Mapi.Stubbing.Model;
    using Evrania.Services.Windows.Common;
    using Evrania.Services.Windows.Core.Application;
    using Evrania.Services.Windows.Core.Application.Persistence;
    using Evrania.Services.Windows.Core.Application.Persistence.Primary.MSSQL;
    using Evrania.Services.Windows.Core.Application.Persistence.Primary.MySQL;
    using Evrania.Services.Windows.Core.Application.Persistence.Primary.Sqlite;
    using Evrania.Services.Windows.Core.Application.Repositories;
    using Evrania.Services.Windows.Core.Modules.Outlook;
    using Evrania.Services.Windows.Core.Modules.Stubbing;
    using Evrania.Services.Windows.CloudClient.Api;
    using Evrania.Services.Windows.CloudClient.Api.Analytics;
    using Evrania.Services.Windows.CloudClient.Api.Authentication;
    using Evrania.Services.Windows.CloudClient.Api.Discovery;
    using Evrania.Services.Windows.CloudClient.Api.Help;
    using Evrania.Services.Windows.CloudClient.Api.Ttp;
    using Evrania.Services.Windows.Interfaces;
    using Evrania.Services.Windows.Interfaces.Data;
    using Evrania.Services.Windows.Model;
    using Evrania.Services.Windows.Model.Configuration;
    using Evrania.Services.Windows.Model.Exceptions;
    using Evrania.Services.Windows.Model.Utils;

    using Ninject.Extensions.Wcf;
    using Ninject.Modules;
    using Ninject.Syntax;

    /// <summary>
    /// <see cref="InjectionModule"/> for <see cref="Ninject"/> configuration
    /// </summary>
    internal class InjectionModule : NinjectModule
    {
        /// <summary>
        /// Override <see cref="NinjectModule.Load"/>
        /// </summary>
        public override void Load()
        {
            // This instance is used only to read the settings that choose and configure the
            // bindings in this method and its helpers.
            var config = new ConfigMgr(null, null, MstToolFeed.Instance, null);

            //// Log interceptor for contributing more info in lof files
            Bind<ILogInterceptor>().To<LogInterceptor>();

            //// Common 
            Bind<ILog>().ToMethod(
                ctx => ctx.Request.Target != null
                    ? LogFactory.GetLogger(ctx.Request.Target.Type)
                    : LogFactory.GetLogger("Global"));

            //// Repositories
            BindDatabaseObjects(config);

            //// Api Transport
            BindApiTransportObjects(config);

            //// Domain Objects
            Bind<IJunkEmailRepository>().To<JunkEmailRepository>();
            Bind<IHoldQueueRepository>().To<HoldQueueRepository>();
            Bind<IGatewayPolicyRepository>().To<GatewayPolicyRepository>();
            Bind<IMailRepository>().To<MailRepository>();
            Bind<IArchiveSearchRepository>().To<ArchiveSearchRepository>();
            Bind<ILargeFileSendRepository>().To<LargeFileSendRepository>();
            // TtpService and AnalyticsService are cached per session id; see MswSessionScope.
            Bind<ITtpService>().To<TtpService>().InScope(MswSessionScope);
            Bind<IAnalyticsService>().To<AnalyticsService>().InScope(MswSessionScope);

            //// OutlookInterop
            BindWcfService<IOutlookService, OutlookService>();
            // Each WCF host is registered as a ServiceHost named after its interface, so it is
            // resolved by that name.
            BindWcfService<IOutlookServiceStreams, OutlookServiceStreams>();

            //// Stubbing
            Bind<StubServiceHost>().ToSelf();
            // Transient scope gives every resolution a new viewer session.
            Bind<IStubViewerSession>().To<StubViewerSession>().InTransientScope();

            ///// MsoServiceAuthenticator 
            Bind<IMsoServiceAuthenticator>().To<MsoServiceAuthenticator>().InThreadScope();
        }

#pragma warning disable S1172 // Unused method parameters should be removed
        /// <summary>
        /// Singleton bindings are shared by the whole process; the rest get a new instance per
        /// resolution unless scoped.
        /// </summary>
        private void BindApiTransportObjects(ConfigMgr cfg)
        {
            Bind<IWebClient>().To<AppWebClientApi>();
            Bind<IUserDiscovery>().To<WebUserDiscoveryApi>().InSingletonScope();
            Bind<IMsoServiceInterceptor>().To<MsoServiceInterceptorApi>();
            Bind<IMcAuthService>().To<MsoMcAuthServiceApi>().InSingletonScope();
            // Built by MsoServiceSupportFactory from the kernel and the MsoServiceApi type rather
            // than constructed directly, and cached per session like the TTP and analytics
            // services.
            Bind<IMsoService>()
                .ToMethod(ctx => MsoServiceSupportFactory.CreateMsoService(Kernel, typeof(MsoServiceApi)))
                .InScope(MswSessionScope);
            Bind<IHelpService>().To<HelpServiceApi>().InSingletonScope();
        }
#pragma warning restore S1172 // Unused method parameters should be removed

        private void BindDatabaseObjects(ConfigMgr cfg)
        {
            // The comparison is case-sensitive: only exactly mysql or mssql select those
            // providers, and any other or missing value falls back to Sqlite.
            if (cfg.Read<string>(KnownSetting.InjectionPersistenceProviderGroup) == "mysql")
            {
                BindMysqlObjects(cfg);
            }
            else if (cfg.Read<string>(KnownSetting.InjectionPersistenceProviderGroup) == "mssql")
            {
                BindMssqlObjects(cfg);
            }
            else
            {
                // Sqlite objects needs to be bound as they should be used as default options. 
                BindSqliteObjects();
            }
        }

        private void BindSqliteObjects()
        {
            try
            {
                // The helper is bound under the name msw, with execution metrics off, and one
                // instance per thread.
                Bind<ISqlHelper>().To<SqlitePersistenceHelper>().InThreadScope().Named("msw").WithConstructorArgument("logExecutionMetrics", false);
                // Each resolution creates a new SqlitePersistence with resetUpgrades set to false.
                Bind<IPersistence>().To<SqlitePersistence>().InTransientScope().WithConstructorArgument("resetUpgrades", false);
            }
            catch (Exception)
            {
                // Any exception here is replaced by a PersistenceException with a fixed message.
                throw new PersistenceException("Sqlite connection failed.");
            }
        }

        private void BindMssqlObjects(ConfigMgr cfg)
        {
            // A blank string fails before anything is bound.
            string connectionString = cfg.Read<string>(KnownSetting.InjectionMssqlConnectionString);
            if (string.IsNullOrWhiteSpace(connectionString))
            {
                throw new PersistenceException("MS SqlServer connection settings are not provided.");
            }
            // With EnableSql set, the stored string is decrypted and used without checking its
            // fields; otherwise it is used as stored once data source, catalog, user and password
            // are all confirmed present.
            if (cfg.Read<bool>(KnownSetting.EnableSql))
            {
                connectionString = MssqlConnectionStringProtector.UnProtectConnectionString(connectionString);
            }
            else
            {
                try
                {
                    SqlConnectionStringBuilder connectionBuilder = new SqlConnectionStringBuilder(connectionString);
                    if (string.IsNullOrWhiteSpace(connectionBuilder.DataSource)
                        || string.IsNullOrWhiteSpace(connectionBuilder.InitialCatalog)
                        || string.IsNullOrWhiteSpace(connectionBuilder.UserID)
                        || string.IsNullOrWhiteSpace(connectionBuilder.Password))
                    {
                        throw new PersistenceException("MS SqlServer connection string must contains all the required information to be able to establish a connection.");
                    }
                }
                catch (Exception ex)
                {
                    // This catch also wraps the PersistenceException thrown just above, so the
                    // caller sees that message after the "contains error" prefix; malformed syntax
                    // rejected by SqlConnectionStringBuilder ends up here too.
                    throw new PersistenceException("MS SqlServer connection string contains error : " + ex.Message);
                }
            }

            try
            {
                // A per-thread helper and a new persistence per resolution share the same
                // connection string; the connscope metadata records the thread scope for code that
                // reads it.
                Bind<ISqlHelper>().To<MssqlHelper>()
                    .InThreadScope()
                    .WithConstructorArgument("connectionString", connectionString);
                Bind<IPersistence>().To<MssqlPersistence>()
                    .InTransientScope()
                    .WithConstructorArgument("connectionString", connectionString)
                    .WithMetadata("connscope", "thread");
            }
            catch (Exception)
            {
                throw new PersistenceException("MS SqlServer connection failed.");
            }
        }

        private void BindMysqlObjects(ConfigMgr cfg)
        {
            string connectionString = cfg.Read<string>(KnownSetting.InjectionMysqlConnectionString);
            if (string.IsNullOrWhiteSpace(connectionString))
            {
                throw new PersistenceException("MySQL connection settings are not provided.");
            }
            // Same rules as BindMssqlObjects, checking Server, Database, UserID and Password
            // through McMySqlConnectionStringBuilder.
            if (cfg.Read<bool>(KnownSetting.EnableSql))
            {
                connectionString = MysqlConnectionStringProtector.UnProtectConnectionString(connectionString);
            }
            else
            {
                McMySqlConnectionStringBuilder csb = new McMySqlConnectionStringBuilder(connectionString);
                if (string.IsNullOrWhiteSpace(csb.Server)
                    || string.IsNullOrWhiteSpace(csb.Database)
                    || string.IsNullOrWhiteSpace(csb.UserID)
                    || string.IsNullOrWhiteSpace(csb.Password))
                {
                    throw new PersistenceException("MySQL connection string must contains all the required information to be able to establish a connection.");
                }
            }
            try
            {
                Bind<ISqlHelper>().To<MysqlHelper>()
                    .InThreadScope()
                    .WithConstructorArgument("connectionString", connectionString);
                Bind<IPersistence>().To<MysqlPersistence>()
                    .InTransientScope()
                    .WithConstructorArgument("connectionString", connectionString)
                    .WithMetadata("connscope", "thread");
            }
            catch (Exception)
            {
                throw new PersistenceException("MySQL connection failed.");
            }
        }

        private void BindWcfService<TInterface, TImplementation>()
        {
            // Each resolution creates a new NinjectServiceHost for the implementation type;
            // TInterface supplies only the binding name.
            Bind<ServiceHost>().ToMethod(ctx => new NinjectServiceHost(typeof(TImplementation))).Named(typeof(TInterface).Name);
        }

        private object MswSessionScope(Ninject.Activation.IContext context)
        {
            // Returns the thread's session id, or null when no MswContext is set; Ninject treats a
            // null scope as transient, so outside a session each request gets a new instance.
            return TlsContext<MswContext>.Current == null ? null : TlsContext<MswContext>.Current.SessionId;
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Castle.DynamicProxy;
using Evrania.Logging;
using Evrania.Services.Windows.Core.Application.Persistence;
using Evrania.Services.Windows.Core.Application.Persistence.Primary.Sqlite;
using Evrania.Services.Windows.Core.Modules.Outlook.Notifications;
using Evrania.Services.Windows.Core.Modules.Stubbing;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Model;
using Ninject;
using Ninject.Extensions.Wcf;
using Ninject.Modules;
using Xunit;

namespace Evrania.Services.Windows.Core.Tests
{
    public class ProfilingUpgradeInboxAndStubTests
    {
        /// <summary>A database engine that holds the same 20 MB before and after every query.</summary>
        private sealed class SteadyMemoryDriver : IDriverSpecificInformation
        {
            public long GetCoreMemoryUsed() => 20 * 1024 * 1024;
        }

        [Fact]
        public void QueryWithSteadyDatabaseMemoryIsNotWarnedAboutWithMetricsOff()
        {
            var warnings = new List<string>();
            Action<Log.Chunk> onLine = line =>
            {
                if (line.LoggerName == typeof(ProfiledQuery).FullName && line.Level == "WARN") warnings.Add(line.Message);
            };
            Log.Configuration.Enable(LogType.Routed);
            Log.ChunkLogged += onLine;
            try
            {
                using (new ProfiledQuery(false, "select 1", new SteadyMemoryDriver()))
                {
                }
            }
            finally
            {
                Log.ChunkLogged -= onLine;
                Log.Configuration.Disable(LogType.Routed);
            }

            Assert.Empty(warnings);
        }

        /// <summary>The service's store under its own file name, whose first-open work (before the upgrade) fails the first time
        /// (a locked file).</summary>
        private sealed class FirstOpenFails : SqliteVersionedPersistence
        {
            public static int Opens;

            public FirstOpenFails(string dataRoot) : base(dataRoot, "msw", "first-open-fails", "MSW", SqlitePersistence.MinVersion, false)
            {
            }

            protected override void OnFirstOpen()
            {
                if (++Opens == 1) throw new IOException("The file is locked.");
            }
        }

        [Fact]
        public void StoreWhoseFirstUpgradeFailedIsUpgradedAgainByTheNextInstance()
        {
            var dataRoot = Path.Combine(Path.GetTempPath(), "evrania-upgrade-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataRoot);
            var sessionId = ClientSessionId.Create("upgrade-user", "Work", "user@example.com", 5151);
            try
            {
                using (new MswContext(sessionId))
                {
                    Assert.Throws<IOException>(() => new FirstOpenFails(dataRoot));
                    new FirstOpenFails(dataRoot);

                    Assert.Equal(2, FirstOpenFails.Opens);
                }
            }
            finally
            {
                SqliteVersionedPersistence.Dispose(sessionId, disposeAll: true);
                Directory.Delete(dataRoot, true);
            }
        }

        /// <summary>A mail repository whose cloud times out on every call.</summary>
        private sealed class TimingOutRepository : NinjectModule, IInterceptor
        {
            public override void Load() => Bind<IMailRepository>().ToMethod(ctx => new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IMailRepository>(this));

            public void Intercept(IInvocation invocation) => throw new TimeoutException("The cloud did not answer.");
        }

        [Fact]
        public void StubAttachmentReadThatFailsIsReportedAsAnError()
        {
            var previous = KernelContainer.Kernel;
            KernelContainer.Kernel = new StandardKernel(new TimingOutRepository());
            try
            {
                var session = new StubViewerSession();
                session.Logon("stub-read-user", "Work", null, 4242);

                Assert.Throws<TimeoutException>(() => session.ReadAttachment("user@example.com", "attachment", 0, new byte[16], 0, 16));
            }
            finally
            {
                KernelContainer.Kernel = previous;
            }
        }

        /// <summary>An online inbox whose first poll brings one new message; later polls bring none.</summary>
        private sealed class OneNewMessageInbox : IInterceptor
        {
            public int Polls;

            public void Intercept(IInvocation invocation)
            {
                if (invocation.Method.Name == nameof(IMsoService.GetLastMessageIdBefore)) invocation.ReturnValue = "m0";
                else if (invocation.Method.Name == nameof(IMsoService.GetContinuityTokens))
                    invocation.ReturnValue = Interlocked.Increment(ref Polls) == 1
                        ? new ContinuityTokenPage("m0", "m1", new[] { new ContinuityToken("m1", "smash-1") })
                        : new ContinuityTokenPage("m1", "m1", new ContinuityToken[0]);
            }
        }

        [Fact]
        public void InboxMessageWhoseCreationFailsDuringAShortOutageIsCreatedOnTheNextTick()
        {
            var inbox = new OneNewMessageInbox();
            var parameters = new NotificationHandlerParameters(null, new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IMsoService>(inbox),
                ClientSessionId.Create("inbox-user", "Work", "user@example.com", 4343));
            var settings = new ContinuitySettings { OnlineInboxPingFrequency = TimeSpan.FromMilliseconds(300), OnlineInboxMaxCreateMessageAttempts = 3 };
            var created = new ManualResetEvent(false);
            var monitor = new NotificationOnlineInboxMonitor(parameters, DateTime.UtcNow, settings);
            try
            {
                // The backend is back once the inbox has been polled again.
                monitor.NewMessageReceived += token =>
                {
                    if (Volatile.Read(ref inbox.Polls) < 2) throw new TimeoutException("The backend is down.");
                    created.Set();
                };
                monitor.Proceed();

                Assert.True(created.WaitOne(TimeSpan.FromSeconds(5)));
            }
            finally
            {
                monitor.Dispose();
            }
        }
    }
}

/*
 * Starts a MEF-based Prism bootstrapper as soon as it is constructed. If the process has no WPF
 * Application yet, it creates one that only shuts down explicitly, forwards that application's
 * unhandled dispatcher exceptions to its own event, and sets the default FrameworkElement language
 * from the current culture. It then runs the bootstrapper, calls the OnInitialized hook and marks
 * itself started. Shutdown disposes the container only after a start has completed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Threading;

using Evrania.Logging;
using Microsoft.Practices.Prism.MefExtensions;
using Microsoft.Practices.Prism.Modularity;

namespace Evrania.Services.Outlook.UI.Core
{
    public abstract class BaseBootstrapper : MefBootstrapper
    {
        private static readonly ILog Log = Logging.Log.Default.GetLogger<BaseBootstrapper>();

        public delegate void DispatcherUnhandledExceptionHandler(object sender, DispatcherUnhandledExceptionEventArgs e);

        public event DispatcherUnhandledExceptionHandler DispatcherUnhandledException;

        public bool IsStarted { get; private set; }
        public bool IsShuttingDown { get; private set; }

        protected BaseBootstrapper()
        {
            // Initialize runs inside the base constructor, so Run and any OnInitialized override
            // execute before a derived constructor's body.
            Initialize();
        }

        public void Shutdown()
        {
            // The flag is set even when nothing has started, so callers see the shutdown state at
            // once.
            IsShuttingDown = true;

            if (IsStarted && Container != null)
            {
                if (Log.IsDebugEnabled)
                    Log.Debug("Bootstrapper is Shutting down...");

                Container.Dispose();

                if (Log.IsDebugEnabled)
                    Log.Debug("Bootstrapper Shutdown completed.");
            }
        }

        /// <summary>
        /// This intitializes the boostrapper and prepares it to run.
        /// </summary>
        private void Initialize()
        {
            if (Application.Current == null)
            {
                // The WPF Application constructor registers itself as Application.Current, which
                // the next lines rely on.
                new Application();

                Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
                Application.Current.DispatcherUnhandledException += Application_DispatcherUnhandledException;

                try
                {
                    // WPF throws if this metadata is overridden a second time for the same type,
                    // so a failure here is only logged.
                    FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement),
                        new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));
                }
                catch (Exception ex)
                {
                    if (Log.IsDebugEnabled)
                    {
                        Log.Debug("ActivateShell() - " + ex.Message);
                    }
                }
            }

            if (!IsStarted)
            {
                Run();
            }

            OnInitialized();

            // Set last, so an exception from Run or OnInitialized leaves it false and Shutdown
            // then skips disposing the container.
            IsStarted = true;
        }

        /// <summary>
        /// Runs after application bootstrapper initialization. Intended for Bootstrapper implementation.
        /// </summary>
        protected virtual void OnInitialized()
        {
        }

        private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Copying the delegate to a local keeps a concurrent unsubscribe from nulling it
            // between the check and the call.
            var handler = DispatcherUnhandledException;
            if (handler != null)
                handler(sender, e);
        }
    }
}

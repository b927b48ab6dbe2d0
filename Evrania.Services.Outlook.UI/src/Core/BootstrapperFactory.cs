/*
 * Provides a single Bootstrapper shared by all callers, created under a lock on first access.
 */
using Evrania.Logging;

namespace Evrania.Services.Outlook.UI.Core
{
    public class BootstrapperFactory
    {
        #region Members

        private static readonly ILog Log = global::Evrania.Logging.Log.Default.GetLogger<BootstrapperFactory>();
        private static Bootstrapper _bootstrapper = null;
        private static readonly object _bootstrapperSync = new object();

        #endregion Members

        #region Properties

        public static Bootstrapper Instance
        {
            get
            {
                // The unlocked test skips the lock once an instance exists, and the second test
                // inside the lock stops two threads that both saw null from each creating one.
                if (_bootstrapper == null)
                {
                    lock (_bootstrapperSync)
                    {
                        if (_bootstrapper == null)
                        {
                            if (Log.IsDebugEnabled) { Log.Debug("BootstrapperFactory - Creating Bootstrapper instance..."); }
                            _bootstrapper = new Bootstrapper();
                            if (Log.IsDebugEnabled) { Log.Debug("BootstrapperFactory - Bootstrapper instance Created!"); }
                        }
                    }
                }

                return _bootstrapper;
            }
        }

        #endregion Properties
    }
}

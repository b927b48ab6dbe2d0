using System;
using System.Threading;
using Evrania.Services.Outlook.Extension;
using Evrania.Services.Outlook.Extension.Server;
using Evrania.Services.Windows.Interfaces.Data.Authentication;

namespace Evrania.Services.Outlook.AddIn
{
    internal partial class AddInApplication
    {
        /// <summary>
        /// Signs in to the service, trying again while the failure is a network one (IsNetworkConnectionError),
        /// up to maxAttempts times with ApplicationSettings.DelayBeforeNetworkRecoveryRetry ms between tries. One
        /// login runs at a time. Returns true once the service reports the user signed in.
        /// </summary>
        private bool Login(int maxAttempts)
        {
            lock (_loginSync)
            {
                for (var attempt = 1; attempt <= maxAttempts && !ShuttingDown; attempt++)
                {
                    try
                    {
                        if (!ServiceAgent.IsInitialised)
                        {
                            return false;
                        }

                        AuthState state = ServiceAgent.Instance.Login();
                        if (state != null && state.Succeeded)
                        {
                            return true;
                        }

                        if (!IsNetworkConnectionError(state))
                        {
                            return false;
                        }
                    }
                    catch (Exception ex)
                    {
                        if (_log.IsErrorEnabled)
                        {
                            _log.Error(string.Format("{0}: Login attempt {1} failed.", "AUTH", attempt), ex);
                        }
                    }

                    if (attempt < maxAttempts)
                    {
                        Thread.Sleep(ApplicationSettings.DelayBeforeNetworkRecoveryRetry);
                    }
                }

                return false;
            }
        }
    }
}

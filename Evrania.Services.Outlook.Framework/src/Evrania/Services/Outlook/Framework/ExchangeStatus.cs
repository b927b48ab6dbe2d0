/*
 * Reports the Exchange connection state of an Outlook session, and lazily caches the mailbox
 * server name, the cached-mode flag and the Outlook major version. The online and offline checks
 * both go through SafeGetExchangeConnectionMode. It consults the shared ExchangeValidationOptions
 * before touching the session: disabled validation or an unfinished startup short-circuits to
 * olOnline, and otherwise the COM property is read through UiScheduler. Callers change those flags
 * through the Validation property, so one options instance steers every later check. COM failures
 * are logged and turned into default values rather than thrown.
 */
using System;
using System.Threading.Tasks;
using Evrania.Logging;
using Evrania.Services.Outlook.Extension;

namespace Evrania.Services.Outlook.Framework
{
    using Outlook = Microsoft.Office.Interop.Outlook;

    public class ExchangeStatus : IExchangeRepository
    {
        private static readonly ILog _log = Log.Default.GetLogger(typeof(OutlookProfile));
        /// <summary>
        /// Null until IsCachedExchangeMode first runs. After that it holds the first answer,
        /// including false from a failed read, and is never refreshed.
        /// </summary>
        private bool? _isCachedExchangeMode;
        private readonly ExchangeValidationOptions _validationOptions;
        private readonly Outlook.NameSpace _session;
        private readonly OutlookVersion _outlookVersion;
        /// <summary>
        /// Null means not yet read. A failed read stores an empty string, which is not null, so the
        /// session is queried at most once even when the query fails.
        /// </summary>
        private string _exchangeMailboxServerName;

        public ExchangeStatus(Outlook.NameSpace session)
        {
            _session = session;
            // A fresh options object has all flags false, so until a caller sets
            // OutlookStartupCompleted, every connection check reports olOnline without touching
            // the session.
            _validationOptions = new ExchangeValidationOptions();
            _exchangeMailboxServerName = null;
            // The version is read once here. A null session yields version 0 rather than an
            // exception.
            _outlookVersion = GetOutlookVersion(session);
        }

        /// <summary>
        /// Exchange server name
        /// </summary>
        public string ExchangeMailboxServerName
        {
            get
            {
                if (_exchangeMailboxServerName != null) return _exchangeMailboxServerName;

                try
                {
                    _exchangeMailboxServerName = _session.ExchangeMailboxServerName;
                }
                catch (Exception e)
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("Unable to get the exchange mailbox server name.", e);
                    }

                    // Caching the empty string stops the failing COM call from being repeated on
                    // every access.
                    _exchangeMailboxServerName = string.Empty;
                }

                return _exchangeMailboxServerName;
            }
        }

        /// <summary>
        /// Evaluates Exchange Mode for Outlook.
        /// </summary>
        private Outlook.OlExchangeConnectionMode SafeGetExchangeConnectionMode()
        {
            // DisableValidation is tested before the startup flag, so it wins even after startup
            // has completed.
            if (_validationOptions.DisableValidation)
            {
                return Outlook.OlExchangeConnectionMode.olOnline;
            }

            // Stays olOffline if the scheduled lambda does not assign it before UiExecute returns,
            // or if GetExchangeConnectionMode itself fails.
            var exchangeMode = Outlook.OlExchangeConnectionMode.olOffline;
            if (_validationOptions.OutlookStartupCompleted)
            {
                // The lambda writes the captured local exchangeMode, which the method returns
                // after UiExecute comes back.
                UiScheduler.UiExecute(() =>
                {
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("Calling Session.ExchangeConnectionMode");
                    }

                    exchangeMode = GetExchangeConnectionMode();

                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("Exchange Connection Mode Result: {0}", exchangeMode.ToString());
                    }
                }, this, true, 10000, (TaskScheduler)null);
            }
            else
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("Skipping exchange validation temporarily (outlook is starting up)");
                }

                // During startup the session is not queried at all and the mode is reported as
                // online.
                return Outlook.OlExchangeConnectionMode.olOnline;
            }

            return exchangeMode;
        }

        private Outlook.OlExchangeConnectionMode GetExchangeConnectionMode()
        {
            var exchangeMode = Outlook.OlExchangeConnectionMode.olOffline;

            try
            {
                // On any exception the olOffline default survives and is returned.
                exchangeMode = _session.ExchangeConnectionMode;
            }
            catch (Exception ex)
            {
                _log.Error("failed to determine exchange connection mode on", ex);
            }
            return exchangeMode;
        }

        /// <summary>
        /// Outlook is online and communicating with the Exchange server (if applicable).
        /// </summary>
        public Boolean IsExchangeOnline
        {
            get
            {
                bool returnValue = false;
                try
                {
                    Outlook.OlExchangeConnectionMode exchangeMode = SafeGetExchangeConnectionMode();

                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("Exchange Connection Mode: {0}", _session.ExchangeConnectionMode);
                    }

                    // Only the four listed modes count as online. For example, a failed COM read
                    // gives olOffline, which falls through the switch and leaves returnValue
                    // false.
                    switch (exchangeMode)
                    {
                        case Outlook.OlExchangeConnectionMode.olCachedConnectedHeaders:
                        case Outlook.OlExchangeConnectionMode.olCachedConnectedDrizzle:
                        case Outlook.OlExchangeConnectionMode.olCachedConnectedFull:
                        case Outlook.OlExchangeConnectionMode.olOnline:
                            returnValue = true;
                            break;
                    }
                }
                catch (Exception e)
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("IsExchangeOnline: ", e);
                    }
                }
                return returnValue;
            }
        }

        /// <summary>
        /// Outlook is offline from the Exchange server (if applicable).
        /// </summary>
        public Boolean IsExchangeNetworkOffline
        {
            get
            {
                try
                {
                    // With the cloud connection flag off, the method always answers false and the
                    // Exchange mode is not read.
                    if (!_validationOptions.CloudConnectionStatus)
                    {
                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug("Cloud connection status: Not connected. Ignoring Exchange connection status check.");
                        }

                        return false;
                    }

                    Outlook.OlExchangeConnectionMode exchangeMode = SafeGetExchangeConnectionMode();

                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("Exchange connection mode: {0}", exchangeMode);
                    }

                    // Only the two disconnected modes report offline. The olOffline fallback from
                    // a failed read is not in this list, so a failure reports neither online nor
                    // network-offline.
                    switch (exchangeMode)
                    {
                        case Outlook.OlExchangeConnectionMode.olDisconnected:
                        case Outlook.OlExchangeConnectionMode.olCachedDisconnected:
                            return true;
                    }
                }
                catch (Exception e)
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("IsExchangeNetworkOffline: ", e);
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Outlook is in cached exchange mode
        /// </summary>
        public Boolean IsCachedExchangeMode
        {
            get
            {
                if (_isCachedExchangeMode == null)
                {
                    try
                    {
                        // Reads the session directly, bypassing UiScheduler and the validation
                        // flags. All five cached modes map to true and every other mode to false.
                        switch (_session.ExchangeConnectionMode)
                        {
                            case Outlook.OlExchangeConnectionMode.olCachedOffline:
                            case Outlook.OlExchangeConnectionMode.olCachedDisconnected:
                            case Outlook.OlExchangeConnectionMode.olCachedConnectedHeaders:
                            case Outlook.OlExchangeConnectionMode.olCachedConnectedDrizzle:
                            case Outlook.OlExchangeConnectionMode.olCachedConnectedFull:
                                _isCachedExchangeMode = true;
                                break;
                            default:
                                _isCachedExchangeMode = false;
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        if (_log.IsErrorEnabled)
                        {
                            _log.Error("IsCachedExchangeMode: ", e);
                        }

                        _isCachedExchangeMode = false;
                    }
                }

                // Safe to unwrap because every path above assigns a value.
                return _isCachedExchangeMode.Value;
            }
        }

        /// <summary>
        /// The current version of Outlook.
        /// </summary>
        private OutlookVersion GetOutlookVersion(Outlook.NameSpace session)
        {
            var outlookVersion = (OutlookVersion)0;
            // A null session or a null Application leaves the version at 0.
            var app = session?.Application;
            if (app != null)
            {
                var i = 0;
                // Parses the first two characters of the version string: "16.0.0.1000" gives 16.
                // If parsing fails, for example on a version starting "9.", TryParse sets i to 0.
                int.TryParse(app.Version.Substring(0, 2), out i);
                outlookVersion = (OutlookVersion)i;
            }
            return outlookVersion;
        }

        /// <summary>
        /// Exposes the live options instance, so setting a flag on it changes the behaviour of
        /// later IsExchangeOnline and IsExchangeNetworkOffline calls.
        /// </summary>
        public ExchangeValidationOptions Validation => _validationOptions;

        /// <summary>
        /// Version of Outlook.
        /// </summary>
        public OutlookVersion OutlookVersion => _outlookVersion;
    }
}

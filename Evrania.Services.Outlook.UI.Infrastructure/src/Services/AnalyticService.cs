/*
 * Adds host environment details to analytics events and forwards them to the service agent's
 * instance, either synchronously or asynchronously. The constructor reads the OS name, the Outlook
 * information and the Office culture name once and keeps them for the service's lifetime. Track
 * and TrackAsync fill in the shared defaults before sending. Asynchronous sends use one
 * cancellation token, which Dispose cancels.
 */
using System;
using System.ComponentModel.Composition;
using System.Threading;
using System.Threading.Tasks;
using Evrania.Logging;
using Evrania.Services.Outlook.Extension;
using Evrania.Services.Outlook.Extension.WindowsApi;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    [Export(typeof(IAnalyticService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class AnalyticService : IAnalyticService, IDisposable
    {
        private static readonly ILog Log = Evrania.Logging.Log.Default.GetLogger<AnalyticService>();

        private readonly IServiceAgent _serviceAgent;
        /// <summary>
        /// There is one source for the whole service lifetime, so cancelling it in Dispose reaches
        /// every TrackAsync call that is still awaiting.
        /// </summary>
        private readonly CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// These three values are captured once in the constructor and stay null if the lookup that
        /// sets them throws.
        /// </summary>
        private readonly string _windowsVersion;
        private readonly string _outlookVersion;
        private readonly string _language;
        private bool _isDisposed;

        [ImportingConstructor]
        public AnalyticService(IServiceAgent serviceAgent)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug("FBACK: AnalyticService: Creating Analytic Service.");
            }

            _serviceAgent = serviceAgent;
            _cancellationTokenSource = new CancellationTokenSource();

            // The lookups run in order, so an exception leaves the failing field and every later
            // one null. The service is still created, and events then carry null values for those
            // properties.
            try
            {
                _windowsVersion = DeviceInformation.GetOsName();
                _outlookVersion = OfficeHelper.GetOutlookInfo().ToString();
                _language = OfficeCultureManager.GetOfficeCultureInfo()?.Name;
            }
            catch (Exception ex)
            {
                if (Log.IsErrorEnabled)
                {
                    Log.Error($"FBACK: AnalyticService: Failed to initialize analytic service. {ex.Message}");
                }
            }
        }

        public void Track(AnalyticsData analyticsData)
        {
            // Events are dropped silently when there is no data, no event name, no agent, or an
            // agent whose instance is not initialised yet.
            if (analyticsData == null || analyticsData.EventName == null || _serviceAgent == null || !_serviceAgent.IsInstanceInitialised) return;

            // The caller's object is modified in place before it is sent.
            SetDefaultProperties(analyticsData);
            _serviceAgent.Instance.TrackEvent(analyticsData);
        }

        public async Task TrackAsync(AnalyticsData analyticsData)
        {
            if (analyticsData == null || analyticsData.EventName == null || _serviceAgent == null || !_serviceAgent.IsInstanceInitialised) return;

            SetDefaultProperties(analyticsData);
            await _serviceAgent.Instance.TrackEventAsync(analyticsData, _cancellationTokenSource.Token);
        }

        private void SetDefaultProperties(AnalyticsData analyticsData)
        {
            // Any timestamp the caller set is overwritten with the local send time.
            analyticsData.Timestamp = DateTime.Now;

            // The title is copied into both the property and the context collections, but only
            // when it is set.
            if (analyticsData.EventTitle != null)
            {
                analyticsData.SetProperty(AnalyticsPropertyNames.EventTitle.ToString(), analyticsData.EventTitle);
                analyticsData.SetContext(AnalyticsContextPropertyNames.EventTitle.ToString(), analyticsData.EventTitle);
            }

            analyticsData.SetProperty(AnalyticsPropertyNames.WindowsVersion.ToString(), _windowsVersion);
            analyticsData.SetProperty(AnalyticsPropertyNames.OutlookVersion.ToString(), _outlookVersion);
            analyticsData.SetProperty(AnalyticsPropertyNames.Language.ToString(), _language);

            analyticsData.SetContext(AnalyticsContextPropertyNames.Outlook.ToString(), _outlookVersion);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;

            // The disposed flag is set only on this path, so a call with disposing false leaves a
            // later full dispose still possible.
            if (disposing && _cancellationTokenSource != null)
            {
                try
                {
                    // Cancel comes before Dispose so that pending sends see cancellation; calling
                    // Cancel on a disposed source would throw.
                    _cancellationTokenSource.Cancel();
                    _cancellationTokenSource.Dispose();
                }
                catch (Exception ex)
                {
                    if (Log.IsErrorEnabled)
                        Log.Error($"FBACK: AnalyticService: Unable to dispose analytic service. {ex.Message}");
                }

                _isDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}

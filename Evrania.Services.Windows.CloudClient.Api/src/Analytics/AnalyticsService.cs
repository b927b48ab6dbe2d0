using System;
using System.Threading.Tasks;
using Evrania.Logging;
using Evrania.Services.Windows.CloudClient.Api.Data;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.CloudClient.Api.Binding;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Model;
using System.Threading;
using System.Collections.Generic;
using System.Collections.Concurrent;

namespace Evrania.Services.Windows.CloudClient.Api.Analytics
{
    /// <summary>
    /// This service saves analytics data by submitting it to the API in a different thread.
    /// </summary>
    public class AnalyticsService : IAnalyticsService, IDisposable
    {
        private static readonly object _sync = new object();
        private readonly IMsoService _msoService;
        private readonly CancellationTokenSource _cancelationTokenSource;
        private readonly int _eventsPerApiBatchCall;
        private readonly ILog _log = LogFactory.GetLogger(typeof(AnalyticsService));
        private ConcurrentQueue<AnalyticsData> _analyticsQueue;
        private bool _isDisposed;

        /// <summary>
        /// Create an instance of a AnalyticsService
        /// </summary>
        /// <param name="msoService">An instance of a IMsoService.</param>
        public AnalyticsService(IMsoService msoService)
        {
            _msoService = msoService ?? throw new ArgumentNullException(nameof(msoService));
            _analyticsQueue = new ConcurrentQueue<AnalyticsData>();
            _cancelationTokenSource = new CancellationTokenSource();            
            _eventsPerApiBatchCall = KnownSetting.AnalyticsEventsPerApiBatchCall.DefaultValue;
        }
        /// <summary>
        /// Track an event. 
        /// Call the API in a separate thread.
        /// </summary>
        /// <param name="analyticsData">The data to submit to the API. If this value is null nothing will be submitted to the API.</param>
        public void TrackEvent(AnalyticsData analyticsData)
        {
            if (analyticsData == null)
            {
                return;
            }

            this.TrackEvent(new[] { analyticsData });
        }
        /// <summary>
        /// Track an event. 
        /// A background thread sends the data to the API and allows the UI thread to continue running.
        /// </summary>
        /// <param name="analyticsData">The data to submit to the API. If this value is null nothing will be submitted to the API.</param>
        public void TrackEvent(IEnumerable<AnalyticsData> analyticsData)
        {
            if (analyticsData == null)
            {
                return;
            }

            // The static lock covers the count check, the flush and the enqueue as one step, so
            // two callers cannot both flush or add to a queue that is being replaced.
            lock (_sync)
            {
                foreach(AnalyticsData data in analyticsData)
                {
                    // The batch is flushed before enqueuing, so a batch holds at most
                    // _eventsPerApiBatchCall events. With a limit of 10, the 11th event triggers a
                    // post of the first 10 and then starts the next queue.
                    if (_analyticsQueue.Count >= this._eventsPerApiBatchCall)
                    {
                        PostAnalyticsAsync();
                    }

                    _analyticsQueue.Enqueue(data);
                }
            }
        }
        /// <summary>
        /// Callers must hold _sync. Swapping in a new queue, rather than draining the old one,
        /// hands the full batch to the task while later events go to a fresh queue.
        /// </summary>
        private void PostAnalyticsAsync()
        {
            IEnumerable<AnalyticsData> analyticsDataBatch = _analyticsQueue.ToArray();
            _analyticsQueue = new ConcurrentQueue<AnalyticsData>();

            // Send the batch to the API in a separate task.
            Task.Factory.StartNew(() => PostAnalytics(analyticsDataBatch), _cancelationTokenSource.Token);
        }
        private void PostAnalytics(IEnumerable<AnalyticsData> analyticsDataBatch)
        {
            try
            {
                string jsonApiResponse;

                // An empty or whitespace token yields a null binding and is still passed to the
                // factory. Any resulting failure is caught and logged below.
                using (WebClientV2 client = WebClientFactory.GetWebClientV2(GetApiBinding(_msoService.Token), "/api/analytics/track-event"))
                {
                    // Execute the request.
                    ApiV2AnalyticsDataPayloadRaw apiV2AnalyticsDataPayloadRaw = new ApiV2AnalyticsDataPayloadRaw(analyticsDataBatch);
                    jsonApiResponse = client.ExecuteRequest(apiV2AnalyticsDataPayloadRaw.JsonPayload);
                }

                ApiV2ResponseRaw<ApiV2AnalyticsResponseRaw> apiV2ResponseRaw = new ApiV2ResponseRaw<ApiV2AnalyticsResponseRaw>(jsonApiResponse);
                // The API can reject the batch with an error body and still return normally. That
                // case is only logged, and the batch is not retried.
                if (_log.IsErrorEnabled && apiV2ResponseRaw.ApiErrorRaw != null)
                {
                    _log.Error($"FBACK: AnalyticsService: API Error: {apiV2ResponseRaw.ApiErrorRaw?.Message}");
                }
            }
            catch (Exception exception)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error($"FBACK: AnalyticsService: Unable to send analytics to the API. ", exception);
                }
            }
        }
        private static ApiBinding GetApiBinding(string token)
        {
            if (String.IsNullOrWhiteSpace(token))
            {
                return null;
            }

            return ApiBinding.Deserialize(token);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("FBACK: Disposing Analytics Service.");
                }
                try
                {
                    // IF NO ANALYTICS ARE QUEUED, THEN CANCEL THE BACKGROUND TASKS.
                    // OTHERWISE DO A FINAL POST ANALYTICS BEFORE SHUTDOWN.
                    if (this._analyticsQueue.IsEmpty)
                    {
                        this._cancelationTokenSource.Cancel(false);
                    }
                    else
                    {
                        PostAnalytics(this._analyticsQueue.ToArray());
                    }

                    // After this point, TrackEvent will fail on the null queue unless a flush
                    // replaces it first. Dispose does not take _sync.
                    this._analyticsQueue = null;
                }
                catch (Exception e)
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error($"FBACK: AnalyticsService: {e.Message}");
                    }
                }
            }

            // This is set even when disposal threw, so a second Dispose does nothing.
            _isDisposed = true;
        }
        public void Dispose()
        {
            Dispose(true);
        }
    }
}

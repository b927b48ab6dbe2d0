using System;
using System.Collections.Generic;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Windows.Model
{
    /// <summary>
    /// Data analytics service to upload events to cloud.
    /// </summary>
    public interface IAnalyticsService : IDisposable
    {
        /// <summary>
        /// Track a single analytics event.
        /// </summary>
        /// <param name="analyticsData">The event data to track.</param>
        void TrackEvent(AnalyticsData analyticsData);

        /// <summary>
        /// Track a series of analytics events.
        /// </summary>
        /// <param name="analyticsData">The event data series to track.</param>
        void TrackEvent(IEnumerable<AnalyticsData> analyticsData);
    }
}

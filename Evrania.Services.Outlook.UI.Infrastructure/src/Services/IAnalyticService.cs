/*
 * Contract for sending usage analytics, with a synchronous Track and a task-returning TrackAsync
 * taking the same data.
 */
using Evrania.Services.Outlook.Extension.AsyncOperations;
using Evrania.Services.Outlook.Extension.Server;
using Evrania.Services.Windows.Client;
using Evrania.Services.Windows.Interfaces;
using Evrania.Services.Windows.Interfaces.Data;
using System;
using System.Threading.Tasks;

namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    public interface IAnalyticService : IDisposable
    {
        void Track(AnalyticsData analyticsData);

        Task TrackAsync(AnalyticsData analyticsData);
    }
}

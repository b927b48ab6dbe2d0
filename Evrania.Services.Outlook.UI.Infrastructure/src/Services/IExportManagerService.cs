/*
 * Contract for a service that exports message tokens to a destination path as sessions that can be
 * paused, resumed and cancelled singly or all at once. Each stage of a session's life raises its
 * own event, and a failure on one token raises SessionTokenExportFailed with that token and its
 * exception.
 */
using Evrania.Services.Outlook.Extension.Server.Interfaces;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    public interface IExportManagerService : IDisposable
    {
        IEnumerable<IExportSession> ExportSessions { get; }
        ExportModeNames ExportMode { get; set; }

        event Action<IExportSession> SessionQueued;
        event Action<IExportSession> SessionStarted;
        event Action<IExportSession> SessionCancelled;
        event Action<IExportSession> SessionPaused;
        event Action<IExportSession> SessionCompleted;
        event Action<IExportSession> SessionProgressChanged;
        event Action<IExportSession, string, Exception> SessionTokenExportFailed;

        Task<IExportSession> StartExportAsync(IEnumerable<string> tokens, PathItem destination);
        Task<bool> PauseExportAsync(IExportSession session);
        Task<bool> ResumeExportAsync(IExportSession session);
        Task<bool> CancelExportAsync(IExportSession session);
        Task<bool> CancelAllAsync();
    }
}

/*
 * Queues mail exports as sessions and drains them on a single background worker. StartExportAsync
 * creates a session, adds it to a shared list under a lock and launches the worker only if none is
 * running. ExportDelegate then walks the list round-robin: it starts queued sessions, exports
 * their tokens through HandleSessionExport and removes completed ones. Each token's message is
 * fetched through the service agent and written by the profile service's mail application to the
 * session destination. Pause, resume and cancel change session state under the same lock and raise
 * events, and the worker exits once no session is queued, started or paused.
 */
using Evrania.Logging;
using Evrania.Services.Outlook.Extension.Server.Interfaces;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Windows.Interfaces.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    /// <summary>
    /// A shared MEF part, so importers in one container get the same instance and the same worker
    /// flag.
    /// </summary>
    [Export(typeof(IExportManagerService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ExportManagerService : IExportManagerService, IDisposable
    {
        private static readonly ILog Log = Logging.Log.Default.GetLogger<ExportManagerService>();

        /// <summary>
        /// Read and changed by callers and by the worker thread; every change happens under
        /// _exportSessionsLockObject.
        /// </summary>
        private IList<IExportSession> _exportSessions;

        private IServiceAgent _serviceAgent;

        private IProfileService _profileService;

        /// <summary>
        /// Guards the list and the worker flag, and is also held for each token's fetch and write.
        /// Pause, resume, cancel and start therefore wait until the token in progress is finished.
        /// </summary>
        private object _exportSessionsLockObject = new object();

        /// <summary>
        /// Set by CancelAllAsync. While it is true, ExportSessionToken returns without exporting
        /// anything.
        /// </summary>
        private bool _isCancelling;

        /// <summary>
        /// Set true by the caller that claims the worker and cleared when the worker exits, so at
        /// most one ExportDelegate loop runs at a time.
        /// </summary>
        private bool _isExportTaskRunning;

        [ImportingConstructor]
        public ExportManagerService(IServiceAgent serviceAgent, IProfileService profileService)
        {
            // Session mode drains all of a session's tokens before the worker moves to the next
            // session.
            ExportMode = ExportModeNames.Session;

            _serviceAgent = serviceAgent;
            _profileService = profileService;
            _exportSessions = new List<IExportSession>();
        }

        /// <summary>
        /// Exposes the live list rather than a copy, which is why CancelAllAsync takes a snapshot
        /// before it cancels sessions.
        /// </summary>
        public IEnumerable<IExportSession> ExportSessions => _exportSessions;

        public ExportModeNames ExportMode { get; set; }

        public event Action<IExportSession> SessionQueued;
        public event Action<IExportSession> SessionStarted;
        public event Action<IExportSession> SessionCancelled;
        public event Action<IExportSession> SessionPaused;
        public event Action<IExportSession> SessionCompleted;
        public event Action<IExportSession> SessionProgressChanged;
        public event Action<IExportSession, string, Exception> SessionTokenExportFailed;

        public Task<IExportSession> StartExportAsync(IEnumerable<string> tokens, PathItem destination)
        {
            // The arguments are checked before Task.Run, so a null argument throws to the caller
            // instead of faulting the returned task.
            if (tokens == null)
                throw new ArgumentNullException(nameof(tokens));

            if (destination == null)
                throw new ArgumentNullException(nameof(destination));

            return Task.Run(() =>
            {
                if (Log.IsDebugEnabled)
                    Log.Debug($"ExporManagerService.StartExport('{tokens.Count()}' tokens, '{destination.Name}')...");

                IExportSession result;
                bool startWorker;
                lock (_exportSessionsLockObject)
                {
                    // The session id comes from the destination's hash code.
                    result = new ExportSession(destination.GetHashCode(), destination, tokens);

                    // Raised while the lock is held and before the session is added, so a handler
                    // that blocks also stalls the worker and every other call.
                    SessionQueued?.Invoke(result);

                    _exportSessions.Add(result);

                    // The check and the set happen inside one lock. If two starts race, the first
                    // claims the worker and the second only adds its session, which the running
                    // loop picks up on a later pass.
                    startWorker = !_isExportTaskRunning;
                    if (startWorker)
                        _isExportTaskRunning = true;
                }

                if (startWorker)
                {
                    // Fire-and-forget: the returned task completes without waiting for any token
                    // to export.
                    Task.Run(() =>
                    {
                        bool finished = false;
                        try
                        {
                            finished = ExportDelegate();
                        }
                        finally
                        {
                            // ExportDelegate clears the flag itself before it returns true. If it
                            // throws instead, finished stays false and this block clears the flag
                            // so a later start can launch a new worker.
                            if (!finished)
                                lock (_exportSessionsLockObject)
                                    _isExportTaskRunning = false;
                        }
                    });
                }

                if (Log.IsDebugEnabled)
                    Log.Debug($"ExporManagerService.StartExport('{tokens.Count()}' tokens, '{destination.Name}') - Export Session = {result.Status}");

                return result;
            });
        }

        public Task<bool> PauseExportAsync(IExportSession session)
        {
            return Task.Run(() =>
            {
                // Status is read outside the lock, but the result of Pause decides the outcome.
                // SessionPaused is raised only when Pause succeeds.
                if (session != null && session.Status == ExportStatusNames.Started)
                {
                    lock (_exportSessionsLockObject)
                    {
                        if (session.Pause())
                        {
                            SessionPaused?.Invoke(session);

                            return true;
                        }
                    }
                }

                return false;
            });
        }

        public Task<bool> ResumeExportAsync(IExportSession session)
        {
            return Task.Run(() =>
            {
                if (session != null && session.Status == ExportStatusNames.Paused)
                {
                    lock (_exportSessionsLockObject)
                    {
                        if (session.Resume())
                        {
                            // Resuming raises the same SessionStarted event that the worker raises
                            // when it first starts a queued session.
                            SessionStarted?.Invoke(session);

                            return true;
                        }
                    }
                }

                return false;
            });
        }

        public Task<bool> CancelExportAsync(IExportSession session)
        {
            return Task.Run(() =>
            {
                if (session != null)
                {
                    lock (_exportSessionsLockObject)
                    {
                        if (Log.IsDebugEnabled)
                            Log.Debug("CancelExportAsync() - Attempting to Cancel session '" + session.Destination.Name + "'...");

                        if (session.Cancel())
                        {
                            // Only a successful Cancel removes the session. The worker may still
                            // hold it from its last pick, so ExportSessionToken rechecks for
                            // Cancelled before each step.
                            _exportSessions.Remove(session);

                            SessionCancelled?.Invoke(session);

                            if (Log.IsDebugEnabled)
                                Log.Debug("CancelExportAsync() - Session '" + session.Destination.Name + "' Cancelled!");

                            return true;
                        }
                    }
                }

                return false;
            });
        }

        public async Task<bool> CancelAllAsync()
        {
            // A second call made while one is running returns false at once and cancels nothing.
            if (_isCancelling)
                return false;
            _isCancelling = true;

            // Snapshot the sessions, because each CancelExportAsync call removes from the live
            // list.
            var sessions = ExportSessions.ToArray();
            for (int i = 0; i < sessions.Length; i++)
                await CancelExportAsync(sessions[i]);

            _isCancelling = false;

            return true;
        }

        private bool ExportDelegate()
        {
            if (Log.IsDebugEnabled)
                Log.Debug($"ExporManagerService.ExportDelegate() STARTED...Thread:{Thread.CurrentThread.ManagedThreadId}");

            int currentExportSessionIndex = 0;

            while (true)
            {
                IExportSession currentExportSession;
                lock (_exportSessionsLockObject)
                {
                    // Paused sessions keep the loop alive without exporting. Once no session is
                    // queued, started or paused, leftover sessions are cleared and the flag is
                    // reset in the same lock, so a later start sees no worker and launches one.
                    if (!_exportSessions.Any(s => s.Status == ExportStatusNames.Queued || s.Status == ExportStatusNames.Started || s.Status == ExportStatusNames.Paused))
                    {
                        _exportSessions.Clear();
                        _isExportTaskRunning = false;
                        break;
                    }

                    // Cancellations can shrink the list below the saved index. For example, index
                    // 2 with two sessions left wraps to 0.
                    if (currentExportSessionIndex > _exportSessions.Count - 1)
                        currentExportSessionIndex = 0;
                    currentExportSession = _exportSessions.ElementAt(currentExportSessionIndex);
                }

                if (currentExportSession.Status == ExportStatusNames.Queued)
                {
                    currentExportSession.Start();
                    SessionStarted?.Invoke(currentExportSession);
                }

                // Only a started session that has tokens is handed to the export step.
                if (currentExportSession.Status == ExportStatusNames.Started && currentExportSession.TokenCount > 0)
                    HandleSessionExport(ExportMode, currentExportSession);

                if (currentExportSession.Status == ExportStatusNames.Completed)
                {
                    // Removed under the lock, but SessionCompleted is raised outside it.
                    lock (_exportSessionsLockObject)
                        _exportSessions.Remove(currentExportSession);

                    SessionCompleted?.Invoke(currentExportSession);
                }

                // Round-robin step. With sessions [A,B,C], if B completes at index 1 the list
                // becomes [A,C] and 1 < 1 fails, so the index wraps to 0 and A is visited before
                // C.
                if (currentExportSessionIndex < _exportSessions.Count - 1)
                    currentExportSessionIndex++;
                else
                    currentExportSessionIndex = 0;
            }

            if (Log.IsDebugEnabled)
                Log.Debug($"ExporManagerService.ExportDelegate() ENDED...Thread:{Thread.CurrentThread.ManagedThreadId}");

            return true;
        }

        private void HandleSessionExport(ExportModeNames exportMode, IExportSession exportSession)
        {
            string token = null;

            switch (exportMode)
            {
                // Mixed mode exports one token per visit, interleaving tokens across sessions.
                case ExportModeNames.Mixed:
                    token = GetSessionNextQueuedToken(exportSession);
                    if (!String.IsNullOrWhiteSpace(token))
                        PerformSessionTokenExport(exportSession, token);
                    break;

                case ExportModeNames.Session:
                    {
                        var sessionExportTime = Stopwatch.StartNew();
                        do
                        {
                            token = GetSessionNextQueuedToken(exportSession);
                            if (!String.IsNullOrWhiteSpace(token))
                                PerformSessionTokenExport(exportSession, token);
                        }
                        while (!String.IsNullOrWhiteSpace(token) && exportSession.Status == ExportStatusNames.Started);
                        sessionExportTime.Stop();
                        if (Log.IsDebugEnabled)
                            Log.Debug($"HandleSessionExport('{exportSession.Destination.Name}') COMPLETE in {sessionExportTime.ElapsedMilliseconds}ms.");
                    }
                    break;
            }
        }

        private string GetSessionNextQueuedToken(IExportSession session)
        {
            lock (_exportSessionsLockObject)
            {
                // Takes the first token still marked Queued. A null or empty result gives null,
                // which ends the Session-mode loop.
                var sessionTokens = session.QueryTokens(ExportStatusNames.Queued);
                if (sessionTokens != null && sessionTokens.Any())
                {
                    return sessionTokens.First();
                }
            }

            return null;
        }

        private bool PerformSessionTokenExport(IExportSession exportSession, string token)
        {
            bool result;

            // The lock covers the whole fetch and write plus the progress event, so session state
            // cannot change partway through a token.
            lock (_exportSessionsLockObject)
            {
                result = ExportSessionToken(exportSession, token);

                SessionProgressChanged?.Invoke(exportSession);
            }

            return result;
        }

        private bool ExportSessionToken(IExportSession session, string token)
        {
            // While CancelAllAsync runs, every token returns false here and stays queued.
            if (_isCancelling)
            {
                if (Log.IsDebugEnabled)
                    Log.Debug($"ExportSessionToken('{session.Destination.Name}') _isCancelling={_isCancelling}");
                return false;
            }

            if (session != null && session.Status != ExportStatusNames.Cancelled)
            {
                try
                {
                    var watch = new Stopwatch();
                    watch.Start();
                    MailMessage mailMessage = _serviceAgent.Instance.GetMailMessage(token);
                    watch.Stop();
                    if (Log.IsDebugEnabled)
                        Log.Debug($"**** GetMailMessage() took {watch.ElapsedMilliseconds}ms!");

                    // Cancellation is checked again after the fetch and again before the write,
                    // because the fetch can take a long time.
                    if (mailMessage != null && session.Status != ExportStatusNames.Cancelled)
                    {
                        // The token is marked Started before writing and Completed after, so
                        // progress reflects each step.
                        session.UpdateToken(token, ExportStatusNames.Started);

                        if (session.Status != ExportStatusNames.Cancelled)
                        {
                            watch.Restart();
                            ((IMailWriter)_profileService.MailApplication).WriteMailMessage(mailMessage, session.Destination);
                            watch.Stop();
                            if (Log.IsDebugEnabled)
                                Log.Debug($"**** WriteMailMessage() took {watch.ElapsedMilliseconds}ms!");
                        }

                        session.UpdateToken(token, ExportStatusNames.Completed);
                    }
                }
                catch (Exception ex)
                {
                    if (Log.IsErrorEnabled)
                        Log.Error($"ExportSessionToken() - Error Exporting mail message: {ex}");

                    // A failing fetch or write marks only this token Faulted and raises the
                    // failure event. Faulted tokens are not queued, so the session moves on to its
                    // next token.
                    session.UpdateToken(token, ExportStatusNames.Faulted);

                    SessionTokenExportFailed?.Invoke(session, token, ex);

                    return false;
                }
                return true;
            }

            return false;
        }

        public void Dispose()
        {
            if (Log.IsDebugEnabled)
                Log.Debug("Dispose()");

            Dispose(true);
        }

        protected virtual void Dispose(bool dispose)
        {
            // Blocks until every current session is cancelled. If a cancel-all is already running,
            // it returns false immediately instead.
            CancelAllAsync().Wait();
        }
    }

}

/*
 * Lets one party pause and resume asynchronous work that others await. While paused, the source
 * holds a TaskCompletionSource, and PauseToken values give read-only access to it. A waiter gets
 * the pending task while paused, or an already completed task otherwise. Setting IsPaused to false
 * completes the pending task, which releases every waiter at once.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Evrania.Services.Outlook.Extension.AsyncOperations
{
    public class PauseTokenSource
    {
        internal static readonly Task CompletedTask = Task.FromResult(true);
        /// <summary>
        /// Null means running; non-null means paused, and its Task completes on resume. The field
        /// is volatile so that reads on other threads see the latest instance.
        /// </summary>
        private volatile TaskCompletionSource<bool> _paused;

        public PauseToken Token
        {
            get { return new PauseToken(this); }
        }

        public bool IsPaused
        {
            get { return _paused != null; }
            set
            {
                if (value)
                {
                    // CompareExchange installs a new source only when none exists, so setting true
                    // twice keeps the same task for existing waiters.
                    Interlocked.CompareExchange(
                        ref _paused, new TaskCompletionSource<bool>(), null);
                }
                else
                {
                    // The loop retries if another thread swaps _paused between the read and the
                    // exchange. Only the thread that wins the exchange calls SetResult, so each
                    // pause completes exactly once.
                    while (true)
                    {
                        var tcs = _paused;
                        if (tcs == null) return;
                        if (Interlocked.CompareExchange(ref _paused, null, tcs) == tcs)
                        {
                            tcs.SetResult(true);
                            break;
                        }
                    }
                }
            }
        }

        internal Task WaitWhilePausedAsync()
        {
            var cur = _paused;
            return cur != null ? cur.Task : CompletedTask;
        }
    }

    public struct PauseToken
    {
        private readonly PauseTokenSource _tokenSource;

        internal PauseToken(PauseTokenSource source)
        {
            _tokenSource = source;
        }

        /// <summary>
        /// A default PauseToken has no source, so it never reports paused and never waits.
        /// </summary>
        public bool IsPaused => _tokenSource != null && _tokenSource.IsPaused;

        public Task WaitWhilePausedAsync()
        {
            return IsPaused ?
                _tokenSource.WaitWhilePausedAsync() :
                PauseTokenSource.CompletedTask;
        }
    }
}

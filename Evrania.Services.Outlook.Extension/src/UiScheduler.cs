using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Evrania.Logging;

namespace Evrania.Services.Outlook.Extension
{
    /// <summary>
    /// Runs work on the mail client's UI thread. <see cref="InitializeUiContext"/> is called once on that thread;
    /// until then, and on that thread itself, work runs on the calling thread. While <see cref="Paused"/>, work that is
    /// not waited for is held back and run when the scheduler is resumed; after <see cref="Shutdown"/> nothing runs.
    /// </summary>
    public static class UiScheduler
    {
        private static readonly ILog _log = Log.Default.GetLogger(typeof(UiScheduler));
        private static readonly object _sync = new object();
        private static readonly Queue<KeyValuePair<Action, object>> _held = new Queue<KeyValuePair<Action, object>>();
        private static bool _paused;
        private static bool _shutdown;
        private static int _uiThreadId = -1;

        /// <summary>
        /// The scheduler of the UI thread's synchronization context; null before <see cref="InitializeUiContext"/>.
        /// </summary>
        public static TaskScheduler UiTaskScheduler { get; private set; }

        /// <summary>
        /// Captures the calling (UI) thread's synchronization context, giving the thread a Windows Forms one when it
        /// has none yet.
        /// </summary>
        public static void InitializeUiContext()
        {
            if (SynchronizationContext.Current == null)
            {
                SynchronizationContext.SetSynchronizationContext(new System.Windows.Forms.WindowsFormsSynchronizationContext());
            }

            lock (_sync)
            {
                UiTaskScheduler = TaskScheduler.FromCurrentSynchronizationContext();
                _uiThreadId = Thread.CurrentThread.ManagedThreadId;
                _shutdown = false;
            }
        }

        public static bool Paused
        {
            get { return _paused; }
            set
            {
                var release = new List<KeyValuePair<Action, object>>();
                lock (_sync)
                {
                    _paused = value;
                    if (!value)
                    {
                        release.AddRange(_held);
                        _held.Clear();
                    }
                }

                foreach (var item in release)
                {
                    UiExecute(item.Key, item.Value);
                }
            }
        }

        /// <summary>
        /// Stops all further work: held work is dropped and later calls do nothing.
        /// </summary>
        public static void Shutdown()
        {
            lock (_sync)
            {
                _shutdown = true;
                _held.Clear();
                UiTaskScheduler = null;
                _uiThreadId = -1;
            }
        }

        /// <summary>
        /// Runs <paramref name="action"/> on the UI thread and waits for it.
        /// </summary>
        public static void UiExecuteSync(Action action)
        {
            UiExecute(action, null, true, Timeout.Infinite);
        }

        /// <summary>
        /// Runs <paramref name="action"/> on the UI thread (or on <paramref name="taskScheduler"/>). With
        /// <paramref name="wait"/> the call returns when the action has run, or after <paramref name="timeout"/>
        /// milliseconds, and an exception of the action reaches the caller; otherwise it is logged.
        /// </summary>
        public static void UiExecute(Action action, object sender = null, bool wait = false, int timeout = Timeout.Infinite, TaskScheduler taskScheduler = null)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            TaskScheduler scheduler;
            lock (_sync)
            {
                if (_shutdown)
                {
                    if (_log.IsDebugEnabled) _log.Debug("UiExecute: scheduler shut down, work from {0} dropped.", Describe(sender));
                    return;
                }

                if (_paused && !wait && taskScheduler == null)
                {
                    _held.Enqueue(new KeyValuePair<Action, object>(action, sender));
                    return;
                }

                scheduler = taskScheduler ?? UiTaskScheduler;
                if (scheduler == null || (taskScheduler == null && Thread.CurrentThread.ManagedThreadId == _uiThreadId))
                {
                    scheduler = null;
                }
            }

            if (scheduler == null)
            {
                if (wait)
                {
                    action();
                }
                else
                {
                    Run(action, sender);
                }
                return;
            }

            if (wait)
            {
                var task = Task.Factory.StartNew(action, CancellationToken.None, TaskCreationOptions.None, scheduler);
                try
                {
                    task.Wait(timeout);
                }
                catch (AggregateException ex) when (ex.InnerExceptions.Count == 1)
                {
                    throw ex.InnerException;
                }
            }
            else
            {
                Task.Factory.StartNew(() => Run(action, sender), CancellationToken.None, TaskCreationOptions.None, scheduler);
            }
        }

        private static void Run(Action action, object sender)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled) _log.Error("UiExecute: work from {0} failed.", Describe(sender), ex);
            }
        }

        private static string Describe(object sender)
        {
            return sender == null ? "(none)" : sender.GetType().Name;
        }
    }
}

namespace Evrania.Services.Outlook.Extension
{
    using System;
    using System.Collections.Concurrent;
    using System.Threading;
    using System.Threading.Tasks;

    using Evrania.Logging;

    /// <summary>
    /// A simple queue mechanism that allows scheduling of the last action.
    /// Each delete/move action in the queue gets de-bounced so that if a new action gets queued in
    /// while another action is already scheduled in the queue, the older action gets cancelled and,
    /// the new one stays in the queue. The queue processing is delayed by specified action delay time for each action so
    /// that while the action is waiting it can be cancelled and updated with a new action using latest action variables.
    /// </summary>
    /// <typeparam name="T">The type of action to be queued.</typeparam>
    public class ActionEventManager<T> : IDisposable
    {
        /// <summary>
        /// Default logging class for the <c>ActionEventManager</c>.
        /// </summary>
        private static readonly ILog Log = Logging.Log.Default.GetLogger<ActionEventManager<T>>();

        /// <summary>
        /// The default delay time between the actions.
        /// </summary>
        private const int DefaultActionDelayTime = 500;

        /// <summary>
        /// The action processing delay time.
        /// </summary>
        private readonly int _actionDelayTime;

        /// <summary>
        /// Thread lock object.
        /// </summary>
        private readonly object _lock = new object();

        /// <summary>
        /// The queue containing all the actions to be processed.
        /// </summary>
        private readonly ConcurrentQueue<T> _actions;

        /// <summary>
        /// Action delegate from the UI thread to be notified when actions have been completed.
        /// </summary>
        /// <param name="sender">Object sending the event - <c>ActionEventManager</c> in this case.</param>
        /// <param name="action">The last action queued.</param>
        /// <param name="cancelled">True if the action had been cancelled, false otherwise.</param>
        public delegate void LastActionEventHandler(object sender, T action, bool cancelled);

        /// <summary>
        /// Action to call when the last action is processed.
        /// </summary>
        public event LastActionEventHandler LastActionCompleted;

        /// <summary>
        /// Cancellation token source used by this instance of <c>ActionEventManager</c>.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// Task scheduler for scheduling the LastActionComplete to the right thread.
        /// </summary>
        private TaskScheduler _taskScheduler;

        /// <summary>
        /// Value indicating if the queue is being processed or not.
        /// </summary>
        private bool _isProcessing;

        /// <summary>
        /// The last action queued.
        /// </summary>
        private T _lastAction;

        /// <summary>
        /// The last action which was executed.
        /// </summary>
        private int _lastExecutedActionEventId;

        /// <summary>
        /// Gets a value indicating if the queue is being processed.
        /// </summary>
        public bool IsProcessing => _isProcessing;

        /// <summary>
        /// Gets a value indicating the current action last queued.
        /// </summary>
        public T LastAction => _lastAction;

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionEventManager{T}"/> class.
        /// </summary>
        /// <param name="actionDelayTime">The action processing delay time (in milliseconds).</param>
        /// <param name="taskScheduler">The task scheduler to use while processing LastActionCompleted</param>
        public ActionEventManager(int actionDelayTime = DefaultActionDelayTime, TaskScheduler taskScheduler = null)
        {
            // The queue starts idle; the first QueueAction call is what starts a processing run.
            _isProcessing = false;
            _actions = new ConcurrentQueue<T>();
            _actionDelayTime = actionDelayTime;
            _taskScheduler = taskScheduler;
        }

        /// <summary>
        /// Queues an action. If this is the first action queued, starts a background processing of the queue.
        /// </summary>
        /// <param name="action">The action to be queued.</param>
        public void QueueAction(T action)
        {
            _actions.Enqueue(action);
            // This call is not awaited, so QueueAction returns straight away while the run
            // continues in the background. A call made while a run is active only enqueues,
            // because the processor sees _isProcessing already set.
            InitializeActionProcessorAsync();
        }

        /// <summary>
        /// Asynchronous background queue processor.
        /// </summary>
        private async Task InitializeActionProcessorAsync()
        {
            // The check and the set of _isProcessing happen under one lock so that two threads
            // queueing at once cannot both start a processor.
            lock (_lock)
            {
                if (_isProcessing) return;
                _isProcessing = true;
            }

            // Each run gets a new token source and resets the executed-event id, so a cancellation
            // from an earlier run does not carry over into this one.
            _cancellationTokenSource = new CancellationTokenSource();
            _lastExecutedActionEventId = 0;
            // The scheduler is captured on the thread that queued the first action, before the
            // Task.Run switches work onto a pool thread.
            if (_taskScheduler == null) _taskScheduler = GetTaskScheduler();
            await ActionProcessorTaskAsync();

            // Execute last action.
            ExecuteLastAction(wait: false);
        }

        /// <summary>
        /// Execute the last action
        /// </summary>
        /// <param name="wait">True to wait for the delegate execution to complete, false otherwise</param>
        private void ExecuteLastAction(bool wait)
        {
            // This skips a second execution of an action that the processor loop already ran with
            // wait: true. It matches on EventId, so two distinct actions with the same id also
            // count as already executed.
            if (_lastAction is IActionEventManagerArgs args && args.ScheduleForExecution && args.EventId == _lastExecutedActionEventId) return; //If the last action is already executed return.
            UiScheduler.UiExecute(() =>
            {
                // Subscribers are notified even when the run was cancelled; the action itself only
                // runs if no cancellation was requested.
                LastActionCompleted?.Invoke(sender: this, action: _lastAction, cancelled: _cancellationTokenSource.IsCancellationRequested);
                if (_cancellationTokenSource.IsCancellationRequested) return;
                if (_lastAction != null && _lastAction is Action action) action();
                // The id is recorded only after the action has run, and that is what the duplicate
                // check at the top of this method relies on.
                if (_lastAction is IActionEventManagerArgs commandExecutionArgs) _lastExecutedActionEventId = commandExecutionArgs.EventId;
            }, sender: this, wait: wait, taskScheduler: _taskScheduler);
        }

        /// <summary>
        /// Retrieves a task scheduler for the error dispatcher and last action
        /// </summary>
        /// <returns>The <c>TaskScheduler</c> to use</returns>
        private TaskScheduler GetTaskScheduler()
        {
            // FromCurrentSynchronizationContext throws when there is no synchronization context,
            // so the fallback chain is UI context, then the current scheduler, then
            // UiScheduler.UiTaskScheduler.
            TaskScheduler scheduler = null;

            // Get task scheduler for the error dispatcher and last action.
            // Use current synchronization context for task continuation. That way when LastActionCompleted is called,
            // it gets executed on the Outlook/Explorer thread (UI) and the actions are properly processed.
            try
            {
                scheduler = TaskScheduler.FromCurrentSynchronizationContext();
            }
            catch (Exception)
            {
                if (Log.IsDebugEnabled) Log.Debug("Unable to get task scheduler from current synchronization context. Fallback to current task scheduler.");
                scheduler = TaskScheduler.Current;
            }
            finally
            {
                // This runs after both the try and the catch, so null from either path falls back
                // to the add-in UI scheduler.
                if (scheduler == null)
                {
                    if (Log.IsDebugEnabled) Log.Debug("Unable to get task scheduler from current task scheduler. Fallback to add-in UiTaskScheduler.");
                    scheduler = UiScheduler.UiTaskScheduler;
                }
            }

            return scheduler;
        }

        /// <summary>
        /// Task processing the messages in the queue.
        /// </summary>
        /// <returns>The task processing the queue.</returns>
        private Task ActionProcessorTaskAsync()
        {
            return Task.Run(() =>
            {
                while (_isProcessing)
                {
                    // The flag is read from the next pending action, before it is dequeued.
                    var scheduleForExecution = _actions.TryPeek(out var nextAction) && nextAction is IActionEventManagerArgs args && args.ScheduleForExecution;
                    // The sleep only happens when exactly one action is pending. If more actions
                    // arrive during the sleep, the loop dequeues them with no wait, so only the
                    // newest one survives as _lastAction. For example, with a 500 ms delay, three
                    // actions queued 100 ms apart leave only the third.
                    if (!scheduleForExecution && _actions.Count == 1) Thread.Sleep(_actionDelayTime);
                    // If the queue is empty, TryDequeue sets _lastAction to default(T).
                    _actions.TryDequeue(out _lastAction);
                    // Actions flagged for scheduled execution run at once, each in turn, waiting
                    // on the UI thread rather than being debounced.
                    if (scheduleForExecution) ExecuteLastAction(wait: true);
                    // Clearing the flag here ends the loop; the final action then runs from
                    // InitializeActionProcessorAsync after the await.
                    lock (_lock)
                    {
                        if (_actions.Count == 0) _isProcessing = false;
                    }
                }
            }, _cancellationTokenSource.Token);
        }

        /// <summary>
        /// Cancel the current queue processing operation.
        /// </summary>
        public void Cancel()
        {
            // Cancel does nothing unless a run is active.
            if (!_isProcessing) return;

            if (Log.IsDebugEnabled) Log.Debug("Cancelling action event manager queue process.");

            if (_cancellationTokenSource != null)
                try
                {
                    _cancellationTokenSource.Cancel(throwOnFirstException: false);
                }
                catch (Exception ex)
                {
                    if (Log.IsErrorEnabled) Log.Error("Action event manager failed to cancel the operation. ", ex);
                }

            // Clearing the flag also makes the processor loop exit on its next check, because the
            // token is only looked at when the task starts.
            _isProcessing = false;
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // Just cancel any pending background operations.
            Cancel();
        }
    }
}

using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

namespace Evrania.Services.Outlook.Extension.AsyncOperations
{
    /// <summary>
    /// Creates operations that run a piece of work for a UI owner on the owner's thread.
    /// </summary>
    public class AsyncOperationFactory
    {
        private static readonly AsyncOperationFactory _instance = new AsyncOperationFactory();

        public static AsyncOperationFactory Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The owner is the control the work belongs to (for example a dialog); nothing runs until
        /// Execute is called.
        /// </summary>
        public UiOperation CreateUiOperation(Action action, ISynchronizeInvoke owner)
        {
            return new UiOperation(action, owner);
        }
    }

    public class UiOperation
    {
        private readonly Action _action;
        private readonly ISynchronizeInvoke _owner;

        internal UiOperation(Action action, ISynchronizeInvoke owner)
        {
            _action = action;
            _owner = owner;
        }

        /// <summary>
        /// Queues the work on the given scheduler, normally the one taken from the UI thread's
        /// synchronization context. Without a scheduler the work is posted to the owner's thread.
        /// </summary>
        public Task Execute(TaskScheduler scheduler)
        {
            if (scheduler != null)
            {
                return Task.Factory.StartNew(_action, CancellationToken.None, TaskCreationOptions.None, scheduler);
            }

            var completion = new TaskCompletionSource<bool>();
            _owner.BeginInvoke((Action)delegate
            {
                try
                {
                    _action();
                    completion.SetResult(true);
                }
                catch (Exception ex)
                {
                    completion.SetException(ex);
                }
            }, null);
            return completion.Task;
        }
    }
}

using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Evrania.Services.Outlook.Framework
{
    /// <summary>
    /// TaskDelay provides a quick and dirty implementation of Task.Delay for those targeting .net 4.0
    /// </summary>
    public class TaskDelay
    {
        private static readonly HashSet<global::System.Threading.Timer> s_pendingTimers = new HashSet<global::System.Threading.Timer>();

        public static Task Delay(int milliseconds)
        {
            // The timer is kept in a static set until it fires, so a garbage collection before
            // it fires cannot stop the task from completing.
            var tcs = new TaskCompletionSource<object>();
            global::System.Threading.Timer timer = null;
            timer = new global::System.Threading.Timer((_) =>
            {
                lock (s_pendingTimers)
                {
                    s_pendingTimers.Remove(timer);
                }
                timer.Dispose();
                tcs.SetResult(null);
            });
            lock (s_pendingTimers)
            {
                s_pendingTimers.Add(timer);
            }
            // A period of -1 makes the timer fire once after the given delay.
            timer.Change(milliseconds, -1);
            return tcs.Task;
        }
    }
}

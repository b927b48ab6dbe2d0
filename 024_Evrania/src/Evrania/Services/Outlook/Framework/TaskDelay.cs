using System.Threading;
using System.Threading.Tasks;

namespace Evrania.Services.Outlook.Framework
{
    /// <summary>
    /// TaskDelay provides a quick and dirty implementation of Task.Delay for those targeting .net 4.0
    /// </summary>
    public class TaskDelay
    {
        public static Task Delay(int milliseconds)
        {
            // The timer is kept only by this local and the closure, so a garbage collection before
            // it fires could stop the task from completing.
            var tcs = new TaskCompletionSource<object>();
            var timer = new global::System.Threading.Timer((_) =>
            {
                tcs.SetResult(null);
            });
            // A period of -1 makes the timer fire once after the given delay.
            timer.Change(milliseconds, -1);
            return tcs.Task;
        }
    }
}

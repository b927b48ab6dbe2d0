/*
 * Fetches a mail message body from the service agent on a pool thread and keeps one cancellation
 * source, so each new request cancels the previous one. A failure is logged and yields an empty
 * string; a blank token also yields an empty string, without a fetch.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Evrania.Logging;
using Evrania.Services.Outlook.Extension.Server;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.SmartCompose.Downloaders
{
    public class MailMessageBodyReader : IDisposable
    {
        private readonly ILog _log = Log.Default.GetLogger(typeof(MailMessageBodyReader));
        private CancellationTokenSource _cancellationTokenSource;

        public Task<string> GetMailMessageBodyTask(string mtoken, BodyType bodyType)
        {
            if (string.IsNullOrWhiteSpace(mtoken))
                return Task.FromResult(string.Empty);

            if (_cancellationTokenSource != null)
                Cancel();
            _cancellationTokenSource = new CancellationTokenSource();

            // The token only stops a task that has not started yet; a body fetch that is already
            // running is not interrupted and still completes.
            return Task.Run(() =>
            {
                try
                {
                    return ServiceAgent.Instance.GetMailMessageBody(mtoken, bodyType);
                }
                catch (Exception ex)
                {
                    if (_log.IsErrorEnabled) _log.Error("Failed to get mail message body. {0}", ex.Message);
                    return string.Empty;
                }
            }, _cancellationTokenSource.Token);
        }

        private void Cancel()
        {
            try
            {
                // Cancel(true) throws the first exception from a registered callback at once, and
                // the catch below logs it.
                if (_cancellationTokenSource != null && !_cancellationTokenSource.IsCancellationRequested)
                    _cancellationTokenSource.Cancel(true);
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled) _log.Error("Failed to cancel operation for mail message body reader. {0}", ex.Message);
            }
        }

        public void Dispose() => Cancel();
    }
}

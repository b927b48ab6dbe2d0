/*
 * Defines the attachment download contract and its implementation. Download adds one to a shared
 * counter and runs DownloadAll on the thread pool or on the caller's thread. DownloadAll fills a
 * slot array in parallel, takes one off the counter and raises DownloadCompleted. Cancel acts on
 * the token source from the latest Download call, so overlapping downloads share one cancel
 * target.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Evrania.Logging;
using Evrania.Services.Outlook.Extension.Server;
using Evrania.Services.Outlook.SmartCompose.Extensions;
using Evrania.Services.Outlook.SmartCompose.Persistence;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.SmartCompose.Downloaders
{
    public enum DocumentDownloadMode
    {
        AsynchronousParallel,
        SynchronousParallel
    }

    public interface IDocumentDownloader
    {
        event EventHandler<DocumentDownloaderArguments> DownloadCompleted;
        void Download(IEnumerable<MailAttachment> mailAttachments, CancellationTokenSource cancellationTokenSource = null);
        void Cancel();
        Boolean IsDownloading { get; }
        DocumentDownloadMode DocumentDownloadMode { get; set; }
    }

    /// <summary>
    /// Downloads mail attachments from the archive through the service agent, in parallel, each into a folder of its
    /// own under the temporary folder, and raises DownloadCompleted once with the files (in the order asked for),
    /// whether it was cancelled, and what failed. AsynchronousParallel returns at once; SynchronousParallel returns
    /// after DownloadCompleted.
    /// </summary>
    public class DocumentDownloader : IDocumentDownloader, IDisposable
    {
        private readonly ILog _log = Log.Default.GetLogger(typeof(DocumentDownloader));
        private readonly ServiceAgent _serviceAgent;
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Counts Download calls that have not finished; it changes only through Interlocked so
        /// IsDownloading stays correct across pool threads.
        /// </summary>
        private int _downloading;

        public DocumentDownloader(ServiceAgent serviceAgent, DocumentDownloadMode documentDownloadMode)
        {
            _serviceAgent = serviceAgent;
            DocumentDownloadMode = documentDownloadMode;
        }

        public event EventHandler<DocumentDownloaderArguments> DownloadCompleted;

        public bool IsDownloading => _downloading > 0;

        public DocumentDownloadMode DocumentDownloadMode { get; set; }

        public void Download(IEnumerable<MailAttachment> mailAttachments, CancellationTokenSource cancellationTokenSource = null)
        {
            // Null entries are dropped and a null sequence becomes empty, so an empty call still
            // raises DownloadCompleted with an empty list.
            var attachments = mailAttachments?.Where(attachment => attachment != null).ToArray() ?? new MailAttachment[0];
            // A caller's source is kept so Cancel can stop it; each call replaces the one held
            // before.
            _cancellationTokenSource = cancellationTokenSource ?? new CancellationTokenSource();
            var cancellationToken = _cancellationTokenSource.Token;

            Interlocked.Increment(ref _downloading);
            if (DocumentDownloadMode == DocumentDownloadMode.AsynchronousParallel)
            {
                // Returns at once; the completion event then fires on the pool thread, not on the
                // caller's thread.
                Task.Run(() => DownloadAll(attachments, cancellationToken));
            }
            else
            {
                DownloadAll(attachments, cancellationToken);
            }
        }

        public void Cancel()
        {
            try
            {
                _cancellationTokenSource?.Cancel();
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled) _log.Error("Failed to cancel the attachment download. {0}", ex.Message);
            }
        }

        public void Dispose()
        {
            Cancel();
        }

        private void DownloadAll(MailAttachment[] attachments, CancellationToken cancellationToken)
        {
            // Each index writes only its own slot, so the array needs no lock and keeps the input
            // order. Slots left null by cancellation or failure are filtered out before the event.
            var downloaded = new DownloadedMailAttachment[attachments.Length];
            AggregateException aggregateException = null;

            try
            {
                // Cancellation surfaces as OperationCanceledException and counts as a normal
                // finish. Failures in DownloadAttachment arrive together as one
                // AggregateException, and only the first inner message is logged.
                Parallel.For(0, attachments.Length, new ParallelOptions { CancellationToken = cancellationToken },
                    index => downloaded[index] = new DownloadedMailAttachment(DownloadAttachment(attachments[index]), attachments[index]));
            }
            catch (OperationCanceledException)
            {
            }
            catch (AggregateException ex)
            {
                aggregateException = ex;
                if (_log.IsErrorEnabled) _log.Error("Failed to download attachments. {0}", ex.InnerException?.Message);
            }

            // The counter drops before the event, so handlers already see IsDownloading as false
            // when this was the only download.
            Interlocked.Decrement(ref _downloading);
            DownloadCompleted?.Invoke(this, new DocumentDownloaderArguments(
                downloaded.Where(attachment => attachment != null).ToList(),
                cancellationToken.IsCancellationRequested,
                aggregateException));
        }

        private string DownloadAttachment(MailAttachment attachment)
        {
            // A new folder for each attachment lets two attachments with the same name both be
            // written.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);

            var fileName = attachment.Name.RemoveIllegalFileCharacters();
            // If the cleaned name is blank, the cleaned token becomes the file name.
            var path = Path.Combine(folder, string.IsNullOrWhiteSpace(fileName) ? attachment.Token.RemoveIllegalFileCharacters() : fileName);

            using (var stream = _serviceAgent.GetMailMessageAttachment(attachment.Token))
            using (var file = File.Create(path))
            {
                stream.CopyTo(file);
            }

            return path;
        }
    }
}

using System;
using System.Collections.Generic;

namespace Evrania.Services.Outlook.SmartCompose.Downloaders
{
    /// <summary>
    /// The end of a download: the files downloaded, whether it was cancelled, and the failures (null when none).
    /// </summary>
    public class DocumentDownloaderArguments : EventArgs
    {
        public DocumentDownloaderArguments(IEnumerable<DownloadedMailAttachment> downloadedMailAttachments, bool cancelled, AggregateException aggregateException)
        {
            DownloadedMailAttachments = downloadedMailAttachments;
            Cancelled = cancelled;
            AggregateException = aggregateException;
        }

        public IEnumerable<DownloadedMailAttachment> DownloadedMailAttachments { get; }

        public bool Cancelled { get; }

        public AggregateException AggregateException { get; }
    }
}

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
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
        /// <summary>
        /// Returns nothing; results arrive through DownloadCompleted. The optional cancellation
        /// source lets the caller cancel alongside Cancel().
        /// </summary>
        void Download(IEnumerable<MailAttachment> mailAttachments, CancellationTokenSource cancellationTokenSource = null);
        void Cancel();
        Boolean IsDownloading { get; }
        DocumentDownloadMode DocumentDownloadMode { get; set; }
    }
}

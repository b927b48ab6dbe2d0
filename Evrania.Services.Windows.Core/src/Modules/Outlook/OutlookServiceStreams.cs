/*
 * Serves the streaming side of a per-session WCF service that moves mail attachments, and supplies
 * a helper that kills a process after a delay. The service resolves its mail repository from the
 * shared Ninject kernel on first use and forwards downloads and uploads to it. An upload's
 * returned token goes back to the client in an outgoing message header, not in a reply body.
 * OutlookShutdownThread sleeps on a background thread for the given timeout, then looks the
 * process up by id and tries to kill it. It logs the outcome and swallows the expected lookup and
 * kill failures.
 */
namespace Evrania.Services.Windows.Core.Modules.Outlook
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Threading;

    using Evrania.Services.Windows.Common;
    using Evrania.Services.Windows.Interfaces;
    using Evrania.Services.Windows.Interfaces.Data;
    using Evrania.Services.Windows.Model;

    using Ninject;
    using Ninject.Extensions.Wcf;

    /// <summary>
    /// Service implementation for impersonating an Outlook server.
    /// This service needs to be used in PerSession mode.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    internal class OutlookServiceStreams : IOutlookServiceStreams, IDisposable
    {
        private IMailRepository _mailRepository;

        private IMailRepository Mail
        {
            // Resolved on first access and then reused by this instance, which under PerSession
            // mode lives for the client's session.
            get { return _mailRepository ?? (_mailRepository = KernelContainer.Kernel.Get<IMailRepository>()); }
        }

        public void Ping()
            {}

        public Stream DownloadMailMessageAttachment(string mToken, bool isEncrypted = false)
        {
            return Mail.DownloadMessageAttachment(null, mToken, isEncrypted);
        }

        public void UploadAttachment(UploadAttachmentMessage message)
        {
            // The attachment's hash and size are passed along with the raw upload stream, and the
            // repository answers with the token for the stored attachment.
            var mtoken = Mail.UploadMessageAttachment(message.Attachment.Sha256, message.Attachment.Size, message.UploadStream);

            // The token returned by the upload is sent back in the reply header named evraniaId,
            // namespace ns.
            var evraniaIdHeader = MessageHeader.CreateHeader("evraniaId", "ns", mtoken);
            // OperationContext.Current exists only while a service operation is running, so the
            // header has to be added inside this call to reach the reply.
            OperationContext.Current.OutgoingMessageHeaders.Add(evraniaIdHeader);
        }

        #region IDisposable

        public void Dispose()
        {}

        #endregion
    }

    /// <summary>
    /// A thread that forcibly terminate an outlook process after a timeout.
    /// </summary>
    internal class OutlookShutdownThread
    {
        private readonly int      _processId;
        private readonly TimeSpan _timeout;

        public static void Start(int processId, TimeSpan timeout)
        {
            // A background thread does not keep the host process alive, so a pending kill is
            // dropped if the host exits before the timeout ends.
            var thread = new Thread(new OutlookShutdownThread(processId, timeout).Run)
            {IsBackground = true};
            thread.Start();
        }

        private Evrania.Logging.ILog _log = LogFactory.GetLogger<OutlookShutdownThread>();

        private OutlookShutdownThread(int processId, TimeSpan timeout)
        {
            _processId = processId;
            _timeout = timeout;
        }

        private void Run()
        {
            if(_log.IsDebugEnabled)
                _log.Debug("Outlook process {0} will be killed in {1}", _processId, _timeout);
            // Blocks this dedicated thread for the whole timeout; with TimeSpan.FromSeconds(30),
            // the kill attempt comes about 30 seconds after Start.
            Thread.Sleep(_timeout);

            Process process = null;
            try
            {
                // GetProcessById throws ArgumentException when no process has the id, which leaves
                // process null and leads to the "not running" branch.
                process = Process.GetProcessById(_processId);
            }
            catch (InvalidOperationException)
            {
            }
            catch (ArgumentException)
            {
            }

            if (process != null)
            {
                if (_log.IsDebugEnabled)
                    _log.Debug("killing Outlook process ({0})...", process.ProcessName);
                var killed = false;
                try
                {
                    // Any of the three caught failures leaves killed false, and only the debug log
                    // records it.
                    process.Kill();
                    killed = true;
                }
                catch (System.ComponentModel.Win32Exception)
                {
                }
                catch (NotSupportedException)
                {
                }
                catch (InvalidOperationException)
                {
                }

                // Without braces, the else binds to the inner if (killed), so neither message is
                // written when debug logging is off.
                if (_log.IsDebugEnabled)
                    if (killed)
                        _log.Debug("done");
                    else
                        _log.Debug("could not kill");
            }
            else
            {
                if (_log.IsDebugEnabled)
                    _log.Debug("outlook is not running anymore");
            }
        }
    }
}

/*
 * Submits managed-sender changes through the base ManagedSenderSubmitter. On failure it logs the
 * error and can show it in a window. Exceptions are captured rather than thrown, and the caller
 * gets a result holding the submitted sources or the exception. The Office culture read from the
 * agent is applied to the current thread before submitting and again before the error window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Evrania.Logging;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension.Server.Exceptions;
using Evrania.Services.Outlook.Extension.Server.Interfaces;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.Extension.Gateway
{
    public class NotifyingManagedSenderSubmitter : ManagedSenderSubmitter
    {
        private static readonly ILog _log = Log.Default.GetLogger<NotifyingManagedSenderSubmitter>();

        private readonly System.Globalization.CultureInfo _officeCultureInfo;
        private readonly IWindowService _windowService;

        public NotifyingManagedSenderSubmitter(IWindowService errorReporterView, IServiceAgentManagedSendersManager agent)
            : base(agent)
        {
            if (errorReporterView == null) throw new ArgumentNullException(nameof(errorReporterView));

            _officeCultureInfo = agent.OfficeCultureInfo;
            _windowService = errorReporterView;
        }

        public Task<NotifyingManagedSenderSubmitResult> SubmitAndNotifyAsync(string emailAddress, BlockPart part, BlockType block, IEnumerable<MailAddress> addresses, CancellationToken ct, bool showErrorMessage = true)
        {
            // Each MailAddress becomes a MessageSource with a null first argument and its Address.
            // A null addresses throws from Select before any task starts.
            return SubmitAndNotifyAsync(emailAddress, part, block, addresses.Select(m => new MessageSource(null, m.Address)), ct, showErrorMessage);
        }

        public async Task<NotifyingManagedSenderSubmitResult> SubmitAndNotifyAsync(string emailAddress, BlockPart part, BlockType block, IEnumerable<MessageSource> items, CancellationToken ct, bool showErrorMessage = true)
        {
            IEnumerable<ManagedSource> submitted = null;
            ServiceAgentException sexception = null;

            try
            {
                Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = _officeCultureInfo;
                // Code after this await may run on another thread, which is why the culture is set
                // again before the error window.
                submitted = await SubmitAsync(emailAddress, part, block, items, ct);
            }
            catch (ServiceAgentException sexn)
            {
                sexception = sexn;
            }
            catch (Exception exn)
            {
                // Any other exception, including cancellation through ct, is wrapped, so the log,
                // the window and the result always receive a ServiceAgentException.
                sexception = new ServiceAgentUnknownException("UpdateManagedSenders", exn);
            }

            if (sexception != null)
            {
                if (_log.IsErrorEnabled) _log.Error("Managed sender sumbmission failed.", sexception);
                if (showErrorMessage)
                {
                    Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = _officeCultureInfo;
                    _windowService.ShowError(sexception, Resources.ManagedSenders, Resources.FailedToUpdateManagedSenders);
                }
            }

            // On failure submitted stays null; on success sexception is null.
            return new NotifyingManagedSenderSubmitResult(submitted, sexception);
        }
    }
}

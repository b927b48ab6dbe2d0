/*
 * Declares the asynchronous calls the add-in makes to its back end: fetching mail preview data,
 * requesting an enrolment redirect and recalling a message. Each call takes a CancellationToken.
 * Implementations must be disposable and, through IRequireInitialisation, are initialised as a
 * separate step.
 */
using Evrania.Services.Outlook.Ttp.Model;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.Ttp;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Evrania.Services.Outlook.Ttp
{
    public interface ITtpService : IDisposable, IRequireInitialisation
    {
        Task<TtpMailPreviewData> GetTtpMailPreviewDataAsync(TtpMailPreviewData data, CancellationToken cancellationToken);
        Task<TtpAutoEnrolRedirect> GetEnrolmentRedirectionRequestAsync(string enrolmentUrl, bool resolveRedirectUrl,
            CancellationToken cancellationToken);

        Task<TtpRecallMessageResult> RecallMessageAsync(MailXSmash mailXSmash, CancellationToken cancellationToken);
    }
}

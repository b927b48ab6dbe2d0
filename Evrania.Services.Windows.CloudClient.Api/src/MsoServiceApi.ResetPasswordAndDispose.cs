/*
 * Posts a cloud password-reset request and converts the JSON reply into a result object. It also
 * releases the service's cached state and contexts on disposal, and maps raw archive message
 * records to the model type. ResetCloudPassword builds the JSON body by hand and posts it through
 * a web client. It parses the reply with GetApiResponse, then returns either the first reported
 * error or the mapped first data item. Dispose clears the auth state and capabilities, including
 * those held on _ue, then closes the streams context before the main context, logging any failure
 * instead of rethrowing it.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using Evrania.Logging;
using Evrania.Services.Windows.CloudClient.Api.Data;
using Evrania.Services.Windows.CloudClient.Api.Data.Mapping;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.ArchiveFolders;
using Evrania.Services.Windows.Interfaces.Data.ArchiveQuery;
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using Evrania.Services.Windows.Model;
using Evrania.Services.Windows.Model.LargeFileSend;

namespace Evrania.Services.Windows.CloudClient.Api
{
    internal partial class MsoServiceApi : Xdk.XdkClientBase, IMsoService, IDisposable
    {
        private static readonly ILog _log = LogFactory.GetLogger(typeof (MsoServiceApi));

        /// <summary>
        /// Resets the user's cloud password using the reset code and returns the result.
        /// </summary>
        public virtual ResetPasswordResultData ResetCloudPassword(string emailAddress, string prevToken, string resetCode, string newPassword)
        {
            // Whitespace-only values are rejected too, and they raise ArgumentNullException even
            // though they are not null.
            if (string.IsNullOrWhiteSpace(emailAddress)) throw new ArgumentNullException("emailAddress");
            if (string.IsNullOrWhiteSpace(prevToken)) throw new ArgumentNullException("prevToken");
            if (string.IsNullOrWhiteSpace(resetCode)) throw new ArgumentNullException("resetCode");
            if (string.IsNullOrWhiteSpace(newPassword)) throw new ArgumentNullException("newPassword");

            // Each value passes through JavaScriptStringEncode so that a quote or backslash cannot
            // break the JSON. For example, a password containing a quote character is sent with
            // that quote escaped as \".
            var requestString =
              "{\"data\":[{\"emailAddress\":\"" + HttpUtility.JavaScriptStringEncode(emailAddress)
              + "\",\"resetCode\":\"" + HttpUtility.JavaScriptStringEncode(resetCode)
              + "\",\"token\":\"" + HttpUtility.JavaScriptStringEncode(prevToken)
              + "\",\"newPassword\":\"" + HttpUtility.JavaScriptStringEncode(newPassword) + "\"}]}";

            string result;
            using (var client = WebClientFactory.GetWebClient(Encoding.UTF8, WebClientFactory.HeaderOptions.ApiV2))
            {
                // The path is appended directly to EndpointAddress, so the address must end with a
                // slash for the URL to be well formed.
                result = client.UploadString(
                  string.Format("{0}api/login/reset-password/reset", EndpointAddress),
                  requestString);
            }

            var resp = GetApiResponse<ApiV2ResponseRaw<ResetPasswordResultDataRaw>>(result);
            // A null response means the reply could not be deserialised, so the email address is
            // put into the exception text.
            if (resp == null)
                throw new WebException("ResetCloudPassword('" + emailAddress + "'): Could not deserialise result.");

            // If failures blob exists, check Api result has indicated any errors.
            if (resp.Failures != null && resp.Failures.Any())
            {
                // Only the first failure's first error is reported. A failures list whose first
                // entry has no errors falls through to mapping the data.
                if (resp.Failures.First().Errors != null && resp.Failures.First().Errors.Any())
                {
                    var error = resp.Failures.First().Errors.First();

                    // The result is built with no raw data, so only the error fields carry
                    // information.
                    return new ResetPasswordResultData(null)
                    {
                        ErrorCode = error.Code,
                        ErrorMessage = error.Message
                    };
                }
            }

            // A null or empty Data list hands the mapper a null raw instance.
            return new RawClassMapper<ResetPasswordResultDataRaw, ResetPasswordResultData>(resp.Data != null ? resp.Data.FirstOrDefault() : null).Instance;
        }

        public void Dispose()
        {
            if (_log.IsDebugEnabled)
                _log.Debug("Disposing MsoService instance for user : " + _userName + " ");
            // The steps run in order inside one try, so an exception stops the remaining steps.
            // For example, if _streamsContext.Close throws, _context is never closed.
            try
            {
                AuthState = null;
                Capabilities = null;
                if (_ue != null)
                {
                    _ue.Capabilities = null;
                }

                if (_streamsContext != null)
                    _streamsContext.Close();

                if (_context != null)
                    _context.Close();
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                    _log.Error("Failed to dispose MsoService instance. ", ex);
            }
        }

        /// <summary>
        /// Null strings become empty for the display, smash and event fields, while Token,
        /// InternetMessageId and Subject are copied as they are. A missing Routing defaults to
        /// Inbound and a missing Status defaults to None. Otherwise both are parsed ignoring case,
        /// and a name that matches no enum member makes Enum.Parse throw.
        /// </summary>
        private ResultMessage MapResultMessage(ResultMessageRaw raw)
        {
            var rm = new ResultMessage
            {
                Token = raw.Token,
                EvraniaSmash = raw.EvraniaSmash ?? string.Empty,
                DisplayFrom = raw.DisplayFrom ?? string.Empty,
                DisplayTo = raw.DisplayTo ?? string.Empty,
                EventType = raw.EventType ?? string.Empty,
                HasAttachments = raw.AttachmentCount > 0,
                InternetMessageId = raw.InternetMessageId,
                IsSecureMessage = raw.IsCcm,
                IsSecureMessageExpired = raw.IsExpired,
                ReceivedDate = GetTimeFromApiDateTime(raw.ReceivedDate),
                Routing = string.IsNullOrEmpty(raw.Routing)
                    ? MailRoute.Inbound
                    : (MailRoute) Enum.Parse(typeof (MailRoute), raw.Routing, true),
                Size = raw.Size,
                Status = string.IsNullOrEmpty(raw.Status)
                    ? MailMessageStatus.None
                    : (MailMessageStatus) Enum.Parse(typeof (MailMessageStatus), raw.Status, true),
                Subject = raw.Subject
            };
            return rm;
        }
    }
}

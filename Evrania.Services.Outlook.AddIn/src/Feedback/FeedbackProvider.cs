/*
 * Sends user feedback from the Outlook add-in. The factory hands out the service agent singleton
 * as the provider and supplies the recipient and subject used by the mail-based provider. The mail
 * provider sends the user's comment as a plain text message through the Outlook profile,
 * optionally followed by an environment description. Attachment submission and upload are not
 * supported on the mail path and throw.
 */
using Evrania.Logging;
using Evrania.Services.Outlook.AddIn.Framework;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension.Server;
using Evrania.Services.Outlook.Extension.Server.Interfaces;
using Evrania.Services.Outlook.Framework;
using Evrania.Services.Windows.Interfaces.Data;
using System;
using System.IO;

namespace Evrania.Services.Outlook.AddIn.Feedback
{
    public class FeedbackProviderFactory
    {
        /// <summary>
        /// The profile argument is ignored: every call returns the ServiceAgent singleton, so
        /// MailFeedbackProvider is never produced here.
        /// </summary>
        public static IFeedbackProvider GetProvider(OutlookProfile profile)
        {
            return ServiceAgent.Instance;
        }

        public static string To => "mso-feedback@vendor.example";

        /// <summary>
        /// Formats the resource pattern with the sender as argument 0 and the intent as argument 1.
        /// </summary>
        public static string Subject(string sender, string intent)
        {
            return string.Format(Resources.IWouldLikeTo_FS, sender, intent);
        }
    }

    public partial class MailFeedbackProvider : IFeedbackProvider
    {
        private readonly OutlookProfile _profile;

        public MailFeedbackProvider(OutlookProfile profile)
        {
            _profile = profile;
        }

        /// <summary>
        /// Always false; with this provider, diagnostic detail travels only as text appended to the
        /// message body.
        /// </summary>
        public bool CanSendLogs
        {
            get { return false; }
        }

        /// <summary>
        /// Returns without sending when constructed with a null profile.
        /// </summary>
        public void SubmitFeedback(string intent, string comment, bool includeLogs)
        {
            if (_profile == null)
                return;

            // With includeLogs, the body gets the EnvironmentDescriber text built from the service
            // agent, the profile's address, display name, default account type and current Outlook
            // state. Otherwise the body is exactly the comment.
            var extra = includeLogs
                ? new EnvironmentDescriber(ServiceAgent.Instance, _profile.Padea.Address,
                    _profile.Padea.DisplayName, _profile.DefaultAccountTypeName, new OutlookState(_profile)).ToString()
                : string.Empty;

            _profile.SendTextMessage(FeedbackProviderFactory.To,
                FeedbackProviderFactory.Subject(_profile.Padea.Address, intent), comment + extra);
        }

        /// <summary>
        /// Any attachment overload fails immediately, so callers must use the three-argument
        /// SubmitFeedback with this provider.
        /// </summary>
        public void SubmitFeedback(string intent, string comment, bool includeLogs, MailAttachment[] tokens)
        {
            throw new InvalidOperationException("this feedback provider does not support submitting attachments");
        }
        
        public string UploadAttachment(Stream uploadStream, MailAttachment metadata)
        {
            throw new InvalidOperationException("this feedback provider does not support submitting attachments");
        }
    }
}

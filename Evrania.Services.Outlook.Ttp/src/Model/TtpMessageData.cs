namespace Evrania.Services.Outlook.Ttp.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Evrania.Services.Outlook.Ttp.Security.Scanner;
    using Evrania.Services.Windows.Interfaces.Data;

    /// <summary>
    /// Holds information about the TTP message.
    /// </summary>
    public class TtpMessageData
    {
        #region Internal Properties

        /// <summary>
        /// Gets whether this message contains any TTP banner data.
        /// </summary>
        public bool IsAnyBannerVisible => IsSuspicious || IsExternal || IsSuspicious || IsUserRecalled;

        #endregion Internal Properties

        #region Public Properties

        /// <summary>
        /// Gets whether this message has a suspicious banner.
        /// </summary>
        public bool IsSuspicious { get; }

        /// <summary>
        /// Gets whether this message has a external banner.
        /// </summary>
        public bool IsExternal { get; }

        /// <summary>
        /// Gets whether this message has any TTP policy assigned.
        /// </summary>
        public bool HasTtpPolicy { get; }

        /// <summary>
        /// Gets the content type for this message.
        /// </summary>
        public string ContentType { get; }

        /// <summary>
        /// Gets the impersonation protect policies wrapped up against this message.
        /// </summary>
        public IEnumerable<ImpersonationProtectPolicy> ImpersonationProtectPolicies { get; }

        /// <summary>
        /// Gets the impersonation protect matches for this message.
        /// </summary>
        public IEnumerable<ImpersonationProtectMatch> ImpersonationProtectMatches { get; }

        /// <summary>
        /// Gets the URLs rewritten by URL protect for this message.
        /// </summary>
        public IEnumerable<TtpUrlProtectPair> UrlProtectUrlMapList { get; }

        /// <summary>
        /// Gets or sets the URLs which the TTP services have scanned if any.
        /// </summary>
        public IEnumerable<TtpScannedUrl> TtpScannedUrl { get; set; }

        /// <summary>
        /// Gets or sets the email recipients.
        /// </summary>
        public IEnumerable<MailAddress> Recipients { get; set; }

        /// <summary>
        /// Gets or sets the email to recipients.
        /// </summary>
        public IEnumerable<MailAddress> To { get; set; }

        /// <summary>
        /// Gets or sets the email Cc recipients.
        /// </summary>
        public IEnumerable<MailAddress> Cc { get; set; }

        /// <summary>
        /// Gets or sets the email Bcc recipients.
        /// </summary>
        public IEnumerable<MailAddress> Bcc { get; set; }

        /// <summary>
        /// Gets or sets the email ReplyTo recipients.
        /// </summary>
        public IEnumerable<MailAddress> ReplyTo { get; set; }

        /// <summary>
        /// Gets or sets the email sender information.
        /// </summary>
        public MailAddress Sender { get; set; }

        /// <summary>
        /// Gets or sets the subject of the email
        /// </summary>
        public string Subject { get; set; }

        /// <summary>
        /// Gets or sets whether the email mail was sent by the current active user.
        /// </summary>
        public bool IsSent { get; set; }

        /// <summary>
        /// Gets or sets the mail received date.
        /// </summary>
        public DateTime ReceivedDateTime { get; set; }

        /// <summary>
        /// Gets or sets the Outlook conversation index.
        /// </summary>
        public string ConversationIndex { get; set; }

        /// <summary>
        /// Gets whether the email was sent by the user as a reply.
        /// </summary>
        public bool IsUserReply { get; set; }

        /// <summary>
        /// Gets whether the email was sent by the user as a forward.
        /// </summary>
        public bool IsUserForward { get; set; }

        /// <summary>
        /// Gets whether the email was recalled from the original mail recipient(s) by the current user.
        /// </summary>
        public bool IsUserRecalled { get; set; }

        /// <summary>
        /// Gets or sets the binary search key which can be used to identify this message.
        /// </summary>
        public byte[] SearchKey { get; set; }

        /// <summary>
        /// Gets or sets the risk assessment of this message, which the user can rate.
        /// </summary>
        public AssessmentResult AssessmentResult { get; set; }

        #endregion Public Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TtpMessageData"/> class.
        /// </summary>
        public TtpMessageData()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TtpMessageData"/> class with the specified parameters.
        /// </summary>
        /// <param name="impersonationProtectPolicies">A collection of impersonation protect policies.</param>
        /// <param name="impersonationProtectMatches">A collection of impersonation protect matches.</param>
        /// <param name="urlProtectUrlMapList">A collection of mapped url protect urls.</param>
        /// <param name="contentType">The content type of the message.</param>
        public TtpMessageData(IEnumerable<ImpersonationProtectPolicy> impersonationProtectPolicies, IEnumerable<ImpersonationProtectMatch> impersonationProtectMatches, IEnumerable<TtpUrlProtectPair> urlProtectUrlMapList, string contentType)
        {
            // The get-only members can only be assigned here. The parameterless constructor leaves
            // every banner flag false and every collection null.
            ImpersonationProtectPolicies = impersonationProtectPolicies;
            ImpersonationProtectMatches = impersonationProtectMatches;
            UrlProtectUrlMapList = urlProtectUrlMapList;
            ContentType = contentType;

            // Add banners.
            if (ImpersonationProtectPolicies != null)
            {
                // Copied to a list so the sequence is enumerated once for both checks below.
                var policies = ImpersonationProtectPolicies.ToList();

                // One policy with the flag set is enough. For example, two policies, one External
                // and one Suspicious, turn on both banners.
                if (policies.Any(policy => policy.Suspicious))
                {
                    IsSuspicious = true;
                }

                if (policies.Any(policy => policy.External))
                {
                    IsExternal = true;
                }
            }

            // An External match also turns on the external banner when no policy asked for it. The
            // matches are enumerated only when no policy has already set the flag.
            if (!IsExternal && ImpersonationProtectMatches != null)
            {
                if (ImpersonationProtectMatches.Any(match => match.MatchType == ImpersonationProtectMatchType.External))
                {
                    IsExternal = true;
                }
            }

            // This is computed once from the two banner flags, not from whether any policy exists.
            // A non-empty policy list with both flags false gives false, and setting
            // IsUserRecalled later does not change it.
            HasTtpPolicy = IsSuspicious || IsExternal;
        }

        #endregion Constructors
    }
}

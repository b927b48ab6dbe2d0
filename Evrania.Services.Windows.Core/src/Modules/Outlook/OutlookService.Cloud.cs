namespace Evrania.Services.Windows.Core.Modules.Outlook
{
    using System.Collections.Generic;

    using Evrania.Services.Windows.Interfaces.Data;
    using Evrania.Services.Windows.Interfaces.Data.Ttp;

    /// <summary>
    /// Help, updates, cloud password reset, TTP and analytics.
    /// </summary>
    internal partial class OutlookService
    {
        #region Help

        public HelpSearchResult HelpSearch(HelpSearchParameters helpSearchParameters)
        {
            return _help.Search(helpSearchParameters);
        }

        public HelpSearchResult GetHelpContent(string contentId, string language)
        {
            return _help.GetContent(contentId, language);
        }

        #endregion

        #region Updates

        public LatestVersion GetLatestVersion()
        {
            return NewUpdateNotification.GetLatestVersion();
        }

        public byte[] GetMsiInstallerBinary()
        {
            return NewUpdateNotification.GetMsiInstallerBinary();
        }

        #endregion

        #region Cloud password reset

        /// <summary>
        /// The reset runs for the session's mailbox on its discovered grid, without a sign-in.
        /// </summary>
        public RequestResetCloudPasswordResultData RequestCloudPasswordReset()
        {
            var sessionId = SessionId;
            EnsureEndpoint(sessionId);

            return _msoService.RequestCloudPasswordReset(sessionId.Padea);
        }

        public ValidateCaptchaResetCloudPasswordResultData ValidateCaptchaCloudPasswordReset(string prevToken, string captcha)
        {
            var sessionId = SessionId;
            EnsureEndpoint(sessionId);

            return _msoService.ValidateCaptchaCloudPasswordReset(sessionId.Padea, prevToken, captcha);
        }

        public SendNotificationResetPasswordResultData SendNotificationCloudPasswordReset(string prevToken, string passwordResetOption)
        {
            var sessionId = SessionId;
            EnsureEndpoint(sessionId);

            return _msoService.SendNotificationResetCloudPassword(sessionId.Padea, prevToken, passwordResetOption);
        }

        public SendConfirmationResetCloudPasswordResultData SendConfirmationCloudPasswordReset(string prevToken, string resetCode)
        {
            var sessionId = SessionId;
            EnsureEndpoint(sessionId);

            return _msoService.SendConfirmationResetCloudPassword(sessionId.Padea, prevToken, resetCode);
        }

        public ResetPasswordResultData ResetCloudPassword(string prevToken, string resetCode, string newPassword)
        {
            var sessionId = SessionId;
            EnsureEndpoint(sessionId);

            return _msoService.ResetCloudPassword(sessionId.Padea, prevToken, resetCode, newPassword);
        }

        #endregion

        #region TTP

        public Dictionary<string, string> TtpDecodeShortUrl(IEnumerable<string> shortUrlList)
        {
            return _ttp.TtpDecodeShortUrl(shortUrlList);
        }

        public TtpAutoEnrolRedirect TtpAutoEnrol(string enrolmentUrl, bool resolveRedirectUrl)
        {
            return _ttp.TtpAutoEnrol(enrolmentUrl, resolveRedirectUrl);
        }

        public Dictionary<string, bool> TtpScanUrl(IEnumerable<string> urlList, TtpUrlScanLevel ttpUrlScanLevel)
        {
            return _ttp.TtpScanUrl(urlList, ttpUrlScanLevel);
        }

        public TtpRecallMessageResult RecallMessage(MailXSmash mailXSmash)
        {
            return _ttp.RecallMessage(mailXSmash);
        }

        #endregion

        #region Analytics

        public void TrackEvent(AnalyticsData analyticsData)
        {
            _analytics.TrackEvent(analyticsData);
        }

        public void TrackEvent(IEnumerable<AnalyticsData> analyticsData)
        {
            _analytics.TrackEvent(analyticsData);
        }

        #endregion
    }
}

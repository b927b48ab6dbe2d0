using System.Collections.Generic;

using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.Ttp;

namespace Evrania.Services.Windows.Model
{
    /// <summary>
    /// Contract for the link-checking calls.
    /// </summary>
    public interface ITtpService
    {
        /// <summary>
        /// Returns a map from each short URL to its decoded form.
        /// </summary>
        Dictionary<string, string> TtpDecodeShortUrl(IEnumerable<string> shortUrlList);


        /// <summary>
        /// Auto-enrols using the given URL. The flag controls whether the redirect URL is resolved.
        /// </summary>
        TtpAutoEnrolRedirect TtpAutoEnrol(string enrolmentUrl, bool resolveRedirectUrl);


        /// <summary>
        /// Returns a per-URL bool from the scan, at the requested scan level.
        /// </summary>
        Dictionary<string, bool> TtpScanUrl(IEnumerable<string> urlList, TtpUrlScanLevel ttpUrlScanLevel);

        /// <summary>
        /// Calls the recall message.
        /// </summary>
        /// <param name="mailXSmash">The mail X smash.</param>
        /// <returns>
        /// List of TtpRecallMessageResult. This is used to report the success or failure of the action.
        /// </returns>
        TtpRecallMessageResult RecallMessage(MailXSmash mailXSmash);
    }
}

/*
 * Asks a remote gateway whether the installed client version may still be used, and turns the
 * reply into an AppVersionInfoResult. GetVersionInfo resolves the version and culture, sends both
 * as request headers with a fixed JSON body, and reads the first item of the parsed
 * ApiV2ResponseRaw reply. AppVersionInfoResultRaw is the wire shape of one item, and
 * AppVersionInfoResult adds the Success flag and the version that was checked. A missing version,
 * an empty reply and most errors give Success false with Allowed true, so the check does not block
 * the user. A 403 reply whose status description carries ClientUpdateRequiredCode is the one error
 * read as a refusal.
 */
using Evrania.Services.Windows.CloudClient.Api.Data;
using Evrania.Services.Windows.Model;
using Evrania.Services.Windows.Model.Update;
using System;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Net;
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using ILog = Evrania.Logging.ILog;

namespace Evrania.Services.Windows.CloudClient.Api.Discovery
{
    /// <summary>
    /// Success tells whether the server actually answered; when it is false, Allowed is true and
    /// ShowMessage is false.
    /// </summary>
    public class AppVersionInfoResult
    {
        public bool Success { get; set; }
        public string Version { get; set; }
        public bool Allowed { get; set; }
        public bool ShowMessage { get; set; }
        public string Message { get; set; }

        public AppVersionInfoResult(bool success, string message, bool allowed, bool showMessage, string version)
        {
            Success = success;
            Message = message;
            Allowed = allowed;
            ShowMessage = showMessage;
            Version = version;
        }

        public override string ToString()
        {
            return $"Success: {Success} Allowed: {Allowed} ShowMessage: {ShowMessage} Version: {Version} Message: {Message}";
        }
    }

    /// <summary>
    /// One item of the gateway's data array, bound by DataContract member names to the JSON keys
    /// message, allowed and showMessage.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class AppVersionInfoResultRaw 
    {
        [System.Runtime.Serialization.DataMember(Name = "message")]
        public string Message { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "allowed")]
        public bool Allowed { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "showMessage")]
        public bool ShowMessage { get; set; }
    }

    public class AppVersionInfo
    {
        private static readonly ILog Log = LogFactory.GetLogger<AppVersionInfo>();
        /// <summary>
        /// Static, so an endpoint override from appSettings replaces it for every later call in the
        /// process, even if the setting is removed afterwards.
        /// </summary>
        private static string _verificationEndpointV2 = "https://api.vendor.example/api/api-gateway/get-app-version-info";
        /// <summary>
        /// Matched as a substring of the HTTP status description of a 403 reply, not of the
        /// response body.
        /// </summary>
        private const string ClientUpdateRequiredCode = "0018";
        

        /// <summary>
        /// Blank arguments fall back to the installed product key for the version and to the
        /// Outlook culture, then the current culture, for the language.
        /// </summary>
        public static AppVersionInfoResult GetVersionInfo(string installedMfoVersion = null, string cultureInfoName = null)
        {
            if (string.IsNullOrWhiteSpace(installedMfoVersion))
            {
                ProductKeyDetails productKeyDetails = AutoUpdate.InstalledProductKey;
                if (productKeyDetails != null)
                    installedMfoVersion = productKeyDetails.ProductVersionAsString;
            }

            var testVersion = ConfigurationManager.AppSettings["Session.AppVersionInfo.TestVersion"];
            var overrideEndpoint = ConfigurationManager.AppSettings["Session.AppVersionInfo.Endpoint"];

            // A configured test version wins over both the argument and the installed product key.
            if (!string.IsNullOrWhiteSpace(testVersion))
                installedMfoVersion = testVersion;
            if (!string.IsNullOrWhiteSpace(overrideEndpoint))
                _verificationEndpointV2 = overrideEndpoint;
            // With no version known, no request is sent and the result reads as not checked but
            // allowed.
            if (string.IsNullOrWhiteSpace(installedMfoVersion))
                return new AppVersionInfoResult(false, null, true, false, installedMfoVersion);

            if (string.IsNullOrWhiteSpace(cultureInfoName))
            {
                cultureInfoName = AutoUpdate.OutlookCultureName;
                if (string.IsNullOrWhiteSpace(cultureInfoName))
                    cultureInfoName = CultureInfo.CurrentCulture.Name;
            }
            try
            {
                if (Log.IsDebugEnabled)
                    Log.Debug("NOTIF: Verifying MFO version: " + installedMfoVersion + " with culture " + cultureInfoName);

                using (var webClient = new WebClient())
                {
                    webClient.Headers.Add(HttpRequestHeader.ContentType, "application/json");
                    // A new request id is generated on every call.
                    webClient.Headers.Add("x-mc-req-id", Guid.NewGuid().ToString());
                    webClient.Headers.Add("x-mc-app-id", "<APP_ID>");
                    webClient.Headers.Add("x-mc-app-version", installedMfoVersion);
                    webClient.Headers.Add("Accept-Language", cultureInfoName);

                    // The body carries no data; the version and language travel only in the
                    // headers added above.
                    const string content = @"{""data"":[]}";
                    var responseInString = webClient.UploadString(_verificationEndpointV2, content);
                    var apiResponse = new ApiV2ResponseRaw<AppVersionInfoResultRaw>(responseInString);
                    if (apiResponse?.Data != null)
                    {
                        var list = apiResponse.Data.ToList();
                        // Only the first item is used; an empty array falls through to the
                        // not-checked result below.
                        if (list.Any())
                        {
                            var info = list.First();
                            return new AppVersionInfoResult(true, info.Message, info.Allowed, info.ShowMessage, installedMfoVersion);
                        }
                    }
                    return new AppVersionInfoResult(false, null, true, false, installedMfoVersion);
                }
            }
            catch (WebException webExc)
            {
                // A 403 whose description contains the update code returns Success true, Allowed
                // false and ShowMessage true, with that description as the message to show.
                if (webExc.Response is HttpWebResponse http && http.StatusCode == HttpStatusCode.Forbidden && http.StatusDescription != null && http.StatusDescription.Contains(ClientUpdateRequiredCode))
                    return new AppVersionInfoResult(true, http.StatusDescription, false, true, installedMfoVersion);
                if (Log.IsErrorEnabled)
                    Log.Error("NOTIF: Failed to get app version info. ",webExc);
            }
            catch (Exception exc)
            {
                if (Log.IsErrorEnabled)
                    Log.Error("NOTIF: Failed to get app version info. End of Life check will be ignored.", exc);
            }
            // Reached after any other web or general error; the result is reported as allowed so
            // the end-of-life check is skipped.
            return new AppVersionInfoResult(false, null, true, false, installedMfoVersion);
        }
    }
}

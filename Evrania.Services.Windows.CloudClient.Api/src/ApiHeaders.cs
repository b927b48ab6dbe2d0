/*
 * Holds the header names, product code and fixed values for cloud API calls, and stamps the
 * per-call headers onto an outgoing header collection. Both add methods create a new upper-case
 * GUID as the call id. Each writes that id, the client version, the app name and the installed
 * product version into the given collection, then returns the id so the caller can log it. The V2
 * variant also writes the app-id header. GetCallId reads the id back from the same collection, so
 * it returns null until one of the add methods has run on it.
 */
using System;
using System.Collections.Specialized;
using Evrania.Services.Windows.Model;

namespace Evrania.Services.Windows.CloudClient.Api
{
    public class ApiHeaders
    {
        public const string ProductCode = "MSW";
        public const string DefaultLoginClientId = "MSW";
        public const string DefaultRealm = "MC";
        public const string ExpiredBindingCode = "0001";
        public const string AccessKeyCannotBeRefreshedCode = "0008";


        public const string AppIdDev = "<app-id>";
        public const string AppKeyDev = "<app-key>";

        public const string EvraniaApiCallRequestIdHeaderName = "x-mc-req-id";

        // x-mc-app-* params need to be added to api v2 calls, part of api v2 telemetry. 
        public const string EvraniaApiCallRequestAppNameHeaderName = "x-mc-app-name";
        public const string EvraniaApiCallRequestAppIdHeaderName = "x-mc-app-id";
        public const string EvraniaApiCallRequestAppVersionHeaderName = "x-mc-app-version";
        public const string EvraniaApiCallRequestApiClientVersionHeaderName = "x-mc-api-version";

        // ApiLibrary build date
        private const string EvraniaApiBuildDate = "2017.2.22";

        public const string EvraniaApiCallSecureKeyHeaderName = "x-mc-skey";
        public const string EvraniaApiCallRequestDateHeaderName = "x-mc-date";
        public const string EvraniaApiCallFileUploadArgumentsHeaderName = "x-mc-arg";
        public const string EvraniaApiCallRequestAuthorizationHeaderName = "Authorization";
        public const string EvraniaApiCallResponseReasonPhraseHeaderName = "x-mc-reasonphrase";
        public const string EvraniaResponseAuthorizationHeaderName = "WWW-Authenticate";

        public const string EvraniaApiV2CallPrefix = "/api/";

        public const string EvraniaApiAnalyticsTrackEventName = "track";

        public static string AddCallIdHeaders(NameValueCollection headers)
        {
            // Guid.ToString() gives the 36-character hyphenated form, and upper-casing it gives
            // the value the request-id header carries. Every call produces a new id.
            var callId = Guid.NewGuid().ToString().ToUpper();
            // The indexer setter replaces any value already stored under the key. If the same
            // collection is stamped twice, only the second id remains, and that is the one
            // GetCallId returns.
            headers[EvraniaApiCallRequestIdHeaderName] = callId;
            headers[EvraniaApiCallRequestApiClientVersionHeaderName] = EvraniaApiBuildDate;
            headers[EvraniaApiCallRequestAppNameHeaderName] = ProductCode;
            headers[EvraniaApiCallRequestAppVersionHeaderName] = GetVersionHeader();
            return callId;
        }
        public static string AddCallIdHeadersV2(NameValueCollection headers)
        {
            var callId = Guid.NewGuid().ToString().ToUpper();
            headers[EvraniaApiCallRequestIdHeaderName] = callId;
            headers[EvraniaApiCallRequestApiClientVersionHeaderName] = EvraniaApiBuildDate;
            headers[EvraniaApiCallRequestAppNameHeaderName] = ProductCode;
            headers[EvraniaApiCallRequestAppVersionHeaderName] = GetVersionHeader();
            // This line is the only difference from AddCallIdHeaders.
            headers[EvraniaApiCallRequestAppIdHeaderName] = AppIdDev;
            return callId;
        }

        public static string GetCallId(NameValueCollection headers)
        {
            return headers[EvraniaApiCallRequestIdHeaderName];
        }

        private static string GetVersionHeader()
        {
            var updateDetails = AutoUpdate.InstalledProductKey;
            if (updateDetails != null) return updateDetails.ProductVersionAsString;
            return "0.0.0.0";
        }
    }
}

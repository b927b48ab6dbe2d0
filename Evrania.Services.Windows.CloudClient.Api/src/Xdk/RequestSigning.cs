namespace Evrania.Services.Windows.CloudClient.Api.Xdk
{
    using System;
    using System.Collections.Specialized;
    using System.Globalization;
    using System.Security.Cryptography;
    using System.Text;

    using Binding;

    /// <summary>
    /// Signs a cloud API request with the binding's keys: the call id headers (added when the
    /// request has none yet), the request date, and an Authorization header "MC accessKey:signature",
    /// the signature being the HMAC-SHA1 under the secret key of date, call id, path and
    /// application. A null binding leaves the request unsigned.
    /// </summary>
    public static class RequestSigning
    {
        /// <summary>Signs a v1 call.</summary>
        public static void Sign(Uri uri, NameValueCollection headers, ApiBinding apiBinding)
        {
            Sign(uri, headers, apiBinding, false);
        }

        /// <summary>Signs a v2 (/api/...) call, which also carries the application id.</summary>
        public static void SignV2(Uri uri, NameValueCollection headers, ApiBinding apiBinding)
        {
            Sign(uri, headers, apiBinding, true);
        }

        private static void Sign(Uri uri, NameValueCollection headers, ApiBinding apiBinding, bool v2)
        {
            if (apiBinding == null)
            {
                return;
            }

            if (headers[ApiHeaders.EvraniaApiCallRequestIdHeaderName] == null)
            {
                if (v2)
                {
                    ApiHeaders.AddCallIdHeadersV2(headers);
                }
                else
                {
                    ApiHeaders.AddCallIdHeaders(headers);
                }
            }

            var date = DateTime.UtcNow.ToString("R", CultureInfo.InvariantCulture);
            headers[ApiHeaders.EvraniaApiCallRequestDateHeaderName] = date;
            var data = string.Join(":", date, headers[ApiHeaders.EvraniaApiCallRequestIdHeaderName], uri.AbsolutePath,
                v2 ? headers[ApiHeaders.EvraniaApiCallRequestAppIdHeaderName] : ApiHeaders.ProductCode);
            using (var hmac = new HMACSHA1(Encoding.UTF8.GetBytes(apiBinding.SecretKey ?? string.Empty)))
            {
                var signature = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(data)));
                headers[ApiHeaders.EvraniaApiCallRequestAuthorizationHeaderName] = ApiHeaders.DefaultRealm + " " + apiBinding.AccessKey + ":" + signature;
            }
        }
    }
}

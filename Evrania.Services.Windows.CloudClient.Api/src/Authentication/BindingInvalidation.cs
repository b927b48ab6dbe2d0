namespace Evrania.Services.Windows.CloudClient.Api.Authentication
{
    using System;
    using System.Net;
    using System.Security.Authentication;
    using System.Text;

    using Evrania.Services.Windows.CloudClient.Api.Binding;
    using Evrania.Services.Windows.CloudClient.Api.Xdk;

    /// <summary>
    /// Responsible for Expiring Sessions for Api Bindings.
    /// </summary>
    public class BindingInvalidation
    {
        /// <summary>
        /// Binding Invalidation Logger
        /// </summary>
        private static readonly Logging.ILog _log = Common.LogFactory.GetLogger(typeof(BindingInvalidation));

        /// <summary>
        /// Api Binding to use for Session Tokens.
        /// </summary>
        private readonly ApiBinding _apiBinding;

        /// <summary>
        /// Initializes a new instance of the <see cref="BindingInvalidation"/> class.
        /// </summary>
        /// <param name="currentBinding"> Serialized Api Binding to invalidate. </param>
        public BindingInvalidation(string currentBinding)
        {
            // Deserialization runs in the constructor, so a bad string fails here, before Logout
            // or ResetTotp.
            this._apiBinding = ApiBinding.Deserialize(currentBinding);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BindingInvalidation"/> class.
        /// </summary>
        /// <param name="apiBinding"> Api Binding to invalidate. </param>
        public BindingInvalidation(ApiBinding apiBinding)
        {
            this._apiBinding = apiBinding;
        }

        /// <summary>
        /// Ping the server to invalidate an existing session.
        /// </summary>
        /// <returns>
        /// True on Success.
        /// </returns>
        public bool Logout()
        {
            // No binding means no session to end; false is returned without any request.
            if (this._apiBinding == null)
            {
                return false;
            }

            try
            {
                var extender = new BindingExtender();
                Uri uriResetTotp = new Uri(extender.GetLogoutUrlV2(this._apiBinding));
                if (_log.IsDebugEnabled) _log.Debug("{0}: Logout for user {1}", "AUTH", this._apiBinding.Email);
                var request = (HttpWebRequest)WebRequest.Create(uriResetTotp);
                request.Method = "POST";
                request.ContentType = "application/json";
                request.KeepAlive = false;
                // The logout POST has no body, so the length is set to zero before signing.
                request.ContentLength = 0;

                // Signing must come after method and content headers are set and before
                // GetResponse sends the request.
                RequestSigning.SignV2(uriResetTotp, request.Headers, this._apiBinding);

                // Transmit Request
                using (var response = request.GetResponse() as HttpWebResponse)
                {
                    // Both 200 and 204 count as success; any other 2xx is logged and returns
                    // false.
                    if (response != null && (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.NoContent))
                    {
                        if (_log.IsDebugEnabled) _log.Debug("{0}: Logout Completed.", "AUTH");
                        return true;
                    }
                    else
                    {
                        if (_log.IsErrorEnabled) _log.Error("{0}: Failed to Logout. Response: {1}", "AUTH", response?.StatusCode.ToString() ?? "Null");
                    }
                }
            }
            catch (WebException wex)
            {
                var httpWebResponse = wex.Response as HttpWebResponse;
                // A real HTTP error reply is raised as AuthenticationException, while transport
                // failures only log and return false, so callers must handle both.
                if (httpWebResponse != null)
                {
                    throw new AuthenticationException("Unable to Logout.", wex);
                }

                // Cannot Determine How to Handle this response
                if (_log.IsErrorEnabled) _log.Error("{0}: Expected Response: {1} Received: {2} Status: {3}", "AUTH", typeof(HttpWebResponse), wex.Response?.GetType().ToString() ?? "null", wex.Status.ToString());
            }
            catch (Exception ex)
            {
                // Anything that is not a WebException, such as a malformed logout URL, is logged
                // only at debug level and yields false.
                if (_log.IsDebugEnabled) _log.Debug("{0}: Failed to Logout: {1}", "AUTH", ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Reset two-step authentication for a given account.
        /// </summary>
        /// <param name="emailAddressToReset">
        /// User's email address to reset.
        /// </param>
        /// <returns>
        /// True on success, Exception when the HttpWebResponse (network request) fails, otherwise
        /// false.
        /// </returns>
        public bool ResetTotp(string emailAddressToReset)
        {
            if (this._apiBinding == null)
            {
                return false;
            }

            try
            {
                string requestData;
                BindingExtender extender = new BindingExtender();
                // The URL builder also produces the JSON body through requestData, which is sent
                // as UTF-8 below.
                Uri uriResetTotp = new Uri(extender.GetResetTotpUrlV2(this._apiBinding, emailAddressToReset, out requestData));
                // The log shows the signed-in binding's email, not the address being reset.
                if (_log.IsDebugEnabled) _log.Debug("{0}: Reset Totp for user {1}", "AUTH", this._apiBinding.Email);
                var request = (HttpWebRequest)WebRequest.Create(uriResetTotp);
                request.Method = "POST";
                request.ContentType = "application/json";
                request.KeepAlive = false;

                var requestBuffer = Encoding.UTF8.GetBytes(requestData);
                // ContentLength must match the body bytes before the request stream is opened, or
                // HttpWebRequest rejects the write.
                request.ContentLength = request.ContentLength = requestBuffer.Length;

                // Signing comes before GetRequestStream, since headers cannot change once the body
                // stream is open.
                RequestSigning.SignV2(uriResetTotp, request.Headers, this._apiBinding);

                // Transmit Request
                using (var requestStream = request.GetRequestStream())
                {
                    requestStream.Write(requestBuffer, 0, requestBuffer.Length);
                }

                // Read Response
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.NoContent)
                    {
                        if (_log.IsDebugEnabled) _log.Debug("{0}: Reset Totp Completed.", "AUTH");
                        return true;
                    }
                    else
                    {
                        if (_log.IsErrorEnabled) _log.Error("{0}: Failed to Reset Totp. Response: {1}", "AUTH", response.StatusCode.ToString());
                    }
                }
            }
            catch (WebException wex)
            {
                var httpWebResponse = wex.Response as HttpWebResponse;
                if (httpWebResponse != null)
                {
                    throw new AuthenticationException("Unable to Reset Totp.", wex);
                }

                // Cannot Determine How to Handle this response
                if (_log.IsErrorEnabled) _log.Error("{0}: Expected Response: {1} Received: {2} Status: {3}", "AUTH", typeof(HttpWebResponse), wex.Response?.GetType().ToString() ?? "null", wex.Status.ToString());
            }
            catch (Exception ex)
            {
                if (_log.IsDebugEnabled) _log.Debug("{0}: Failed to Reset Totp: {1}", "AUTH", ex.Message);
            }

            return false;
        }
    }
}

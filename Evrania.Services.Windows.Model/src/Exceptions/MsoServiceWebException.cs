using System;
using System.Net;
using System.Net.Sockets;

namespace Evrania.Services.Windows.Model.Exceptions
{
    /// <summary>
    /// An HTTP failure of the cloud API. The API puts a numeric sub-code in front of its status
    /// description ("0001 Message Not Found In Archive"); Subcode holds that number, or 0 when the
    /// description has none.
    /// </summary>
    public class MsoServiceWebException : Exception
    {
        private const string ChangePasswordSource = "ChangePassword";

        public MsoServiceWebException(HttpStatusCode httpStatusCode, string httpStatusDescription, Exception innerException)
            : this(httpStatusCode, httpStatusDescription, ParseSubcode(httpStatusDescription), innerException)
        {
        }

        public MsoServiceWebException(HttpStatusCode httpStatusCode, string httpStatusDescription, int subcode, Exception innerException)
            : base($"{(int)httpStatusCode} {httpStatusCode}: {httpStatusDescription}", innerException)
        {
            HttpStatusCode = httpStatusCode;
            HttpStatusDescription = httpStatusDescription;
            Subcode = subcode;
        }

        public HttpStatusCode HttpStatusCode { get; private set; }

        public string HttpStatusDescription { get; private set; }

        public int Subcode { get; private set; }

        /// <summary>
        /// The API refused the access key of the call (401), so a new token may cure it.
        /// </summary>
        public bool IsAuthTokenProblem
        {
            get { return HttpStatusCode == HttpStatusCode.Unauthorized; }
        }

        /// <summary>
        /// Finds the HTTP failure in the exception or its inner exceptions; null when there is
        /// none (no HTTP answer at all, or another kind of error).
        /// </summary>
        public static MsoServiceWebException CreateFrom(Exception ex)
        {
            for (var e = ex; e != null; e = e.InnerException)
            {
                var msoEx = e as MsoServiceWebException;
                if (msoEx != null)
                    return msoEx;

                var response = (e as WebException)?.Response as HttpWebResponse;
                if (response != null)
                    return new MsoServiceWebException(response.StatusCode, response.StatusDescription, ex);
            }
            return null;
        }

        /// <summary>
        /// The service could not be reached: no connection, name lookup or timeout.
        /// </summary>
        public static bool IsConnectionFailure(Exception ex)
        {
            for (var e = ex; e != null; e = e.InnerException)
            {
                if (e is SocketException)
                    return true;

                var webEx = e as WebException;
                if (webEx != null)
                {
                    switch (webEx.Status)
                    {
                        case WebExceptionStatus.ConnectFailure:
                        case WebExceptionStatus.NameResolutionFailure:
                        case WebExceptionStatus.ProxyNameResolutionFailure:
                        case WebExceptionStatus.ConnectionClosed:
                        case WebExceptionStatus.Timeout:
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// A 401 from the password change call (IMsoService.ChangePassword stamps its failures with
        /// this source) means a wrong current password, not a stale token.
        /// </summary>
        public static bool IsAuthFailureFromChangePassword(Exception ex)
        {
            var webEx = CreateFrom(ex);
            return ex != null && ex.Source == ChangePasswordSource
                && webEx != null && webEx.HttpStatusCode == HttpStatusCode.Unauthorized;
        }

        private static int ParseSubcode(string description)
        {
            if (string.IsNullOrEmpty(description))
                return 0;

            var digits = 0;
            while (digits < description.Length && char.IsDigit(description[digits]))
                digits++;

            int subcode;
            return int.TryParse(description.Substring(0, digits), out subcode) ? subcode : 0;
        }
    }
}

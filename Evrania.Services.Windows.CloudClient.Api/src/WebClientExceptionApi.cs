/*
 * Exception for a failed web call that carries the HTTP status code, status description, response
 * headers and response URI alongside the message and inner exception.
 */
using System;
using System.Net;

namespace Evrania.Services.Windows.CloudClient.Api
{
    public class WebClientExceptionApi : Exception
    {
        public WebClientExceptionApi(string message, HttpStatusCode statusCode, string statusDescription, WebHeaderCollection responseHeaders, Exception innerException, Uri responseUri) : base(message, innerException)
        {
            StatusCode = statusCode;
            StatusDescription = statusDescription;
            // Headers stays null when no header collection is given, so readers must check it
            // before use.
            if (responseHeaders != null)
                Headers = responseHeaders;
            ResponseUri = responseUri;
        }
        #region Properties
        public HttpStatusCode StatusCode { get; private set; }
        public string StatusDescription { get; private set; }
        public WebHeaderCollection Headers { get; private set; }
        public Uri ResponseUri { get; private set; }
        #endregion Properties

    }
}

namespace Evrania.Services.Windows.CloudClient.Api.Xdk
{
    using System;
    using System.IO;
    using System.Net;

    using Binding;
    using Model;

    /// <summary>
    /// Base of the cloud API clients: the base address and the binding that signs the streamed
    /// downloads, which go through the web client rather than the WCF channels.
    /// </summary>
    public class XdkClientBase
    {
        private readonly IWebClient _webClient;

        private ApiBinding _signatureBinding;

        public XdkClientBase(IWebClient webClient)
        {
            this._webClient = webClient;
        }

        public Uri BaseUri { get; set; }

        public void SetSignatureData(ApiBinding apiBinding)
        {
            this._signatureBinding = apiBinding;
        }

        /// <summary>
        /// A signed GET of the uri; the caller owns the returned stream.
        /// </summary>
        public Stream DownloadStream(Uri uri)
        {
            var headers = new WebHeaderCollection();
            ApiHeaders.AddCallIdHeaders(headers);
            RequestSigning.Sign(uri, headers, this._signatureBinding);
            return this._webClient.OpenDownloadStream(uri, headers);
        }
    }
}

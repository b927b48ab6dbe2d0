/*
 * Creates WebClient instances for JSON API calls. Plain clients get optional call-id headers
 * chosen by version. WebClientV2 clients are bound to one endpoint and either signed with
 * RequestSigning against an ApiBinding's grid URL or given only v2 call-id headers.
 * WebClientV2.FileUpload uses the uploader subclass, which keeps the response body as bytes
 * because the stream from OpenWrite gives no response back to the caller.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using Evrania.Services.Windows.CloudClient.Api.Binding;
using Evrania.Services.Windows.CloudClient.Api.Data;
using Evrania.Services.Windows.CloudClient.Api.Xdk;

namespace Evrania.Services.Windows.CloudClient.Api
{
	public static class WebClientFactory
	{
		public enum HeaderOptions
		{
			None = 0,
			ApiV1,
			ApiV2,
		}

		/// <summary>
		/// A null encoding becomes UTF-8. With None, only the Content-Type header is set.
		/// </summary>
		public static WebClient GetWebClient(Encoding encoding, HeaderOptions headerOptions)
		{
			var webClient = new WebClient { Encoding = encoding ?? Encoding.UTF8 };
			webClient.Headers.Add(HttpRequestHeader.ContentType, "application/json");
			switch (headerOptions)
			{
				case HeaderOptions.ApiV1:
					ApiHeaders.AddCallIdHeaders(webClient.Headers);
					break;
				case HeaderOptions.ApiV2:
					ApiHeaders.AddCallIdHeadersV2(webClient.Headers);
					break;
			}

			return webClient;
		}

		public static WebClientV2 GetWebClientV2(ApiBinding apiBinding, string apiV2Endpoint)
		{
			// Trimming both sides means a grid URL ending in '/' and an endpoint starting with '/'
			// still join with exactly one '/'.
			var endpointAddress = new Uri($"{apiBinding.GridUrl.TrimEnd('/')}/{apiV2Endpoint.TrimStart('/')}");
			var webClient = new WebClientV2(endpointAddress.AbsoluteUri);
			webClient.Headers.Add(HttpRequestHeader.ContentType, "application/json");
			// Signing runs after the Content-Type header is set, against the full endpoint URI.
			RequestSigning.SignV2(endpointAddress, webClient.Headers, apiBinding);
			return webClient;
		}

		public static WebClientV2FileUploader GetWebClientV2FileUploader(ApiBinding apiBinding, string sha256, long fileSize)
		{
			var endpointAddress = new Uri($"{apiBinding.GridUrl.TrimEnd('/')}/api/file/file-upload");
			var webClient = new WebClientV2FileUploader(endpointAddress.AbsoluteUri);
			webClient.Headers.Add(HttpRequestHeader.ContentType, "application/octet-stream");
			// The body is a raw octet stream, so the hash and size travel as JSON in the x-mc-arg
			// header. That header is added before signing runs.
			var fileUploadPayload = new ApiV2FileUploadPayloadRaw(sha256, fileSize);
			webClient.Headers.Add("x-mc-arg", fileUploadPayload.JsonPayload);
			RequestSigning.SignV2(endpointAddress, webClient.Headers, apiBinding);
			return webClient;
		}

		/// <summary>
		/// This overload does no signing and sends only v2 call-id headers. The string must be an
		/// absolute URI, or the Uri constructor throws.
		/// </summary>
		public static WebClientV2 GetWebClientV2(string apiV2Endpoint)
		{
			var endpointAddress = new Uri(apiV2Endpoint);
			var webClient = new WebClientV2(endpointAddress.AbsoluteUri);
			webClient.Headers.Add(HttpRequestHeader.ContentType, "application/json");
			ApiHeaders.AddCallIdHeadersV2(webClient.Headers);
			return webClient;
		}

		public static WebClientV2 GetWebClientV2(Uri requestUri)
		{
			var webClient = new WebClientV2(requestUri.AbsoluteUri);
			webClient.Headers.Add(HttpRequestHeader.ContentType, "application/json");
			ApiHeaders.AddCallIdHeadersV2(webClient.Headers);
			return webClient;
		}
	}

	public class WebClientV2 : WebClient
	{
		public string EndpointAddress { get; }

		public WebClientV2(string endPointAddress)
		{
			Encoding = Encoding.UTF8;
			EndpointAddress = endPointAddress;
		}

		/// <summary>
		/// UploadString sends the JSON with POST by default and returns the response body as a
		/// string.
		/// </summary>
		public string ExecuteRequest(string jsonData)
		{
			return UploadString(EndpointAddress, jsonData);
		}

		public string GetCallId()
		{
			return ApiHeaders.GetCallId(Headers);
		}

		/// <summary>
		/// The whole file stream is copied into the request, and disposing the upload stream
		/// finishes the request. Only after that is Response filled. The method returns null when
		/// no response body was captured, and otherwise the Id parsed from the JSON reply.
		/// </summary>
		public static string FileUpload(ApiBinding apiBinding, Stream fileStream, string sha256, long fileSize)
		{
			using (var webClient = WebClientFactory.GetWebClientV2FileUploader(apiBinding, sha256, fileSize))
			{
				using (var uploadStream = webClient.OpenWrite(webClient.EndpointAddress))
				{
					fileStream.CopyTo(uploadStream);
				}
				if (webClient.Response == null)
					return null;
				var jsonResponse = new ApiV2FileUploadResponseRaw(Encoding.UTF8.GetString(webClient.Response));
				return jsonResponse.Id;
			}
		}
	}

	public sealed class WebClientV2FileUploader : WebClientV2
	{
		public WebClientV2FileUploader(string endPointAddress) : base(endPointAddress)
		{
		}

		public byte[] Response { get; private set; }

		/// <summary>
		/// The whole response body is buffered into Response. A response that is not an
		/// HttpWebResponse gives null, and Response keeps its previous value.
		/// </summary>
		protected override WebResponse GetWebResponse(WebRequest request)
		{
			var response = base.GetWebResponse(request);
			if (!(response is HttpWebResponse httpWebResponse))
				return null;

			using (var responseStream = httpWebResponse.GetResponseStream())
			{
				using (var responseMemoryStream = new MemoryStream())
				{
					responseStream.CopyTo(responseMemoryStream);
					Response = responseMemoryStream.ToArray();
				}
			}

			return response;
		}
	}
}

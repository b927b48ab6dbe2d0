/*
 * WCF REST contract whose operations return raw Streams, not serialized objects. It covers a
 * message body as plain text, as HTML, as the "best" variant or as raw RFC 822, plus an
 * attachment, a branding item and a chunked file upload. The second interface builds download URIs
 * from a base Uri instead of fetching the content.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Evrania.Services.Windows.CloudClient.Api
{
	[ServiceContract(SessionMode = SessionMode.Allowed)]
	interface IMsoStreamingServiceRaw
	{
		[OperationContract, WebGet(UriTemplate = "/messages/{messageId}/plain")]
		Stream DownloadPlainMessageBody(string messageId);

		[OperationContract, WebGet(UriTemplate = "/messages/{messageId}/html")]
		Stream DownloadHtmlMessageBody(string messageId);

		[OperationContract, WebGet(UriTemplate = "/messages/{messageId}/best")]
		Stream DownloadBestMessageBody(string messageId);

		[OperationContract, WebGet(UriTemplate = "/files/{attachmentId}")]
		Stream DownloadAttachment(string attachmentId);

		[OperationContract, WebGet(UriTemplate = "/messages/{messageId}/rfc822")]
		Stream DownloadRawMessage(string messageId);

		/// <summary>
		/// WebInvoke with no method set means POST; the hashes and size travel in the path, so the
		/// Stream is the only body.
		/// </summary>
		[OperationContract, WebInvoke(UriTemplate = "/files/upload-chunk/{sha256}/{chunksha256}/{filesize}")]
		void UploadChunk(string sha256, string chunksha256, string fileSize, Stream fileContent);

		[OperationContract, WebGet(UriTemplate = "/branding/{urlprefix}/{itemkey}")]
		Stream GetBrandingItem(string urlprefix, string itemkey);
	}

	// XDK definitions
	interface IMsoStreamingXdkUri
	{
		/// <summary>
		/// Returns a Uri, not content; only four of the downloads have one.
		/// </summary>
		Uri DownloadPlainMessageBody(Uri baseUri, string messageId);
		Uri DownloadHtmlMessageBody(Uri baseUri, string messageId);
		Uri DownloadRawMessage(Uri baseUri, string messageId);
		Uri DownloadAttachment(Uri baseUri, string attachmentId);
	}
}

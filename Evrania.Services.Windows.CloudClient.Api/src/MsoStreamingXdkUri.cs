/*
 * Builds download URIs for message bodies (plain, HTML or raw RFC 822) and attachment files by
 * resolving a fixed path against a base URI.
 */
namespace Evrania.Services.Windows.CloudClient.Api
{
    using System;

    public class MsoStreamingXdkUri : IMsoStreamingXdkUri
    {
        public Uri DownloadPlainMessageBody(Uri baseUri, string messageId)
        {
            // The leading slash makes the path absolute, so any path on baseUri is replaced: a
            // base ending in /api/ with id 42 gives /messages/42/plain on the same host.
            return new Uri(baseUri, string.Format(@"/messages/{0}/plain", messageId));
        }

        public Uri DownloadHtmlMessageBody(Uri baseUri, string messageId)
        {
            return new Uri(baseUri, string.Format(@"/messages/{0}/html", messageId));
        }

        public Uri DownloadRawMessage(Uri baseUri, string messageId)
        {
            return new Uri(baseUri, string.Format(@"/messages/{0}/rfc822", messageId));
        }

        public Uri DownloadAttachment(Uri baseUri, string attachmentId)
        {
            return new Uri(baseUri, string.Format(@"/files/{0}", attachmentId));
        }
    }
}

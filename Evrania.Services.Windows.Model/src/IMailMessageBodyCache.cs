using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Windows.Model
{
    /// <summary>
    /// Reads and saves mail message bodies by session, token and body type. A body is downloaded
    /// when it is not already cached, and the fallback flag lets the body already in the message be
    /// used instead.
    /// </summary>
    public interface IMailMessageBodyCache
    {
        /// <summary>
        /// Gets the body for a given family.  The family will be retrieved from cache if available otherwise it will be downloaded.
        /// </summary>
        /// <param name="clientSessionId">client session identifier</param>
        /// <param name="mtoken">The token</param>
        /// <param name="bodyType">The body type.</param>
        /// <param name="fallback">Whether to fallback to the body already in the mail message.</param>
        /// <param name="hasHtmlBody">Whether we have an html body.</param>
        /// <param name="hasTextBody">Whether we have a text body.</param>
        string GetCachedMailMessageBody(int clientSessionId, string mtoken, BodyType bodyType, bool fallback, bool hasHtmlBody, bool hasTextBody);

        /// <summary>
        /// Gets the body for a given family.  The family will be retrieved from cache if available otherwise it will be downloaded.
        /// </summary>
        /// <param name="clientSessionId">client session identifier</param>
        /// <param name="mtoken">The token</param>
        /// <param name="bodyType">The body type.</param>
        /// <param name="fallback">Whether to fallback to the body already in the mail message.</param>
        /// <param name="hasHtmlBody">Whether we have an html body.</param>
        /// <param name="hasTextBody">Whether we have a text body.</param>
        /// <param name="hasRfc822Body">Whether we have a rfc822 body.</param>
        string GetCachedMailMessageBody(int clientSessionId, string mtoken, BodyType bodyType, bool fallback, bool hasHtmlBody, bool hasTextBody, bool hasRfc822Body);

        /// <summary>
        /// Saves the body for a given family to cache.
        /// </summary>
        /// <param name="clientSessionId">client session identifier</param>
        /// <param name="mtoken">The token</param>
        /// <param name="bodyType">The body type.</param>
        /// <param name="body">The body</param>
        void AssignCachedMailMessageBody(int clientSessionId, string mtoken, BodyType bodyType, string body);
    }
}

using System.Collections.Generic;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Windows.Model
{
    /// <summary>
    /// Gets and sets mail messages from / to cache.
    /// </summary>
    public interface IMailMessageCache
    {
        /// <summary>
        /// Gets the mail message for a given token if it exists in cache. Otherwise returns null.
        /// </summary>
        /// <param name="clientSessionId">The client session id</param>
        /// <param name="mailMessageToken">The mToken to find</param>
        /// <returns>The message if it exists. Otherwise null</returns>
        MailMessage GetCachedMailMessage(int clientSessionId, string mailMessageToken);

        /// <summary>
        /// Gets the mail messages for a given token if they exist in cache.
        /// </summary>
        /// <param name="clientSessionId">The client session id</param>
        /// <param name="mtokenList">The message tokens to find</param>
        /// <returns>The messages found in cache.</returns>
        IEnumerable<MailMessage> GetCachedMailMessage(int clientSessionId, IEnumerable<string> mtokenList);

        /// <summary>
        /// Stores a mail message at runtime.
        /// </summary>
        /// <param name="clientSessionId">The client session id</param>
        /// <param name="mailMessage">The message to store</param>
        void SetCachedMailMessage(int clientSessionId, MailMessage mailMessage);

        /// <summary>
        /// Stores a list of mail messages at runtime.
        /// </summary>
        /// <param name="clientSessionId">The client session id</param>
        /// <param name="messageList">The message list to store</param>
        void SetCachedMailMessage(int clientSessionId, IEnumerable<MailMessage> messageList);
    }
}

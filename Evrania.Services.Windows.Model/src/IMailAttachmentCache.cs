using System.IO;

namespace Evrania.Services.Windows.Model
{
    /// <summary>
    /// Interface implemented by the mail attachment cache
    /// </summary>
    public interface IMailAttachmentCache
    {
        /// <summary>
        /// Saves an encrypted attachment to cache.
        /// </summary>
        /// <param name="clientSessionId">Client session ident</param>
        /// <param name="sha256">The SHA 256 file checksum</param>
        /// <param name="content">The encrypted attachment content.</param>
        void SaveEncryptedAttachment(int clientSessionId, string sha256, byte[] content);

        /// <summary>
        /// Obtains an encrypted attachment stream from cache.
        /// </summary>
        /// <param name="clientSessionId">Client session ident</param>
        /// <param name="sha256">The SHA 256 file checksum</param>
        /// <returns>The encrypted attachment stream.</returns>
        Stream GetEncryptedAttachment(int clientSessionId, string sha256);
        
        /// <summary>
        /// Creates the stream 
        /// </summary>
        /// <param name="clientSessionId">The client session ident</param>
        /// <param name="accountAddress">The user account address</param>
        /// <param name="mtoken">The mail item entry id</param>
        /// <param name="msoService">The Evrania Outlook Service client proxy</param>
        /// <returns>A stream from cache that when read, returns decrypted bytes.</returns>
        Stream CreateWrapperStream(int clientSessionId, string accountAddress, string mtoken, IMsoService msoService);

        /// <summary>
        /// Reads a chunk and decrypts it using the outlook decryption interface.
        /// </summary>
        /// <param name="clientSessionId">The client session ident</param>
        /// <param name="accountAddress">The user account address</param>
        /// <param name="mtoken">The mail item entry id</param>
        /// <param name="msoService">The Evrania Outlook Service client proxy</param>
        /// <param name="buffer">The Outlook buffer</param>
        /// <param name="start">Start of read</param>
        /// <param name="offset">Location into buffer for stream read</param>
        /// <param name="count">Amount of bytes to read</param>
        /// <returns>Thje number of bytes read</returns>
        int ReadChunk(int clientSessionId, string accountAddress, string mtoken, IMsoService msoService, byte[] buffer, long start, int offset, int count);
    }
}

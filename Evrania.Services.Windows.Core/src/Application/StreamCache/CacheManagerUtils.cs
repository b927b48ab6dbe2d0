using System.IO;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Model.Utils;

namespace Evrania.Services.Windows.Core.Application.StreamCache
{
    /// <summary>
    /// Names of the cache's files and archive entries. A file is named by the SHA-256 of its key
    /// (tokens hold characters no file name may), with an extension per kind of content; the
    /// cleanser recognises files in use by that same hash.
    /// </summary>
    internal static class CacheManagerUtils
    {
        /// <summary>
        /// The kinds of file in a cache folder.
        /// </summary>
        internal enum ContentType
        {
            /// <summary>Serialized items and message-body archives.</summary>
            Cache,

            /// <summary>Attachment content (downloaded or encrypted).</summary>
            Attachment
        }

        private const string CacheExtension = ".cache";
        private const string AttachmentExtension = ".attachment";

        /// <summary>
        /// The full path of the file holding <paramref name="name"/>'s content in the folder.
        /// </summary>
        public static string GenerateFullPath(string folder, string name, ContentType contentType)
        {
            var extension = contentType == ContentType.Attachment ? AttachmentExtension : CacheExtension;
            return Path.Combine(folder, HashUtils.CalculateStringSha256(name) + extension);
        }

        /// <summary>
        /// The archive entry of a message body: "&lt;sha256 of the token&gt;/&lt;body type&gt;", a relative
        /// name with forward slashes, e.g. ".../html".
        /// </summary>
        public static string GetMessageBodyId(string mtoken, BodyType bodyType)
        {
            string kind;
            switch (bodyType)
            {
                case BodyType.Text:
                    kind = "text";
                    break;
                case BodyType.Html:
                    kind = "html";
                    break;
                case BodyType.Rfc822:
                    kind = "rfc822";
                    break;
                default:
                    kind = ((int)bodyType).ToString();
                    break;
            }

            return HashUtils.CalculateStringSha256(mtoken) + "/" + kind;
        }
    }
}

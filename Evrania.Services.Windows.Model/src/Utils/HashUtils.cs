/*
 * Computes lowercase hexadecimal SHA-256 digests of strings, byte arrays, streams and files
 * through one shared hash instance. Every hashing call takes the same lock because a HashAlgorithm
 * keeps internal state during ComputeHash. The instance is created lazily on first use, inside
 * that lock.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Evrania.Services.Windows.Model.Utils
{
    public static class HashUtils
    {
        private static readonly object Sha256Lock = new object();
        private static HashAlgorithm _sha256;
        private static HashAlgorithm Sha256
        {
            get { return _sha256 ?? (_sha256 = SHA256.Create()); }
        }


        private static string HashBytesToString(byte[] hashbytes)
        {
            return ByteArrayToHexString(hashbytes);
        }

        /// <summary>
        /// Two lowercase hex digits per byte, so 0x0A becomes "0a" and a 32-byte digest becomes 64
        /// characters.
        /// </summary>
        public static string ByteArrayToHexString(byte[] bytes)
        {
            var sb = new StringBuilder();
            for (var i = 0; i < bytes.Length; i++)
            {
                sb.Append(bytes[i].ToString("x2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Null input returns null; otherwise the text is hashed as its UTF-8 bytes.
        /// </summary>
        public static string CalculateStringSha256(this string content)
        {
            return content != null
                       ? CalculateByteArraySha256(Encoding.UTF8.GetBytes(content))
                       : null;
        }

        public static string CalculateFileSha256(string path)
        {
            // Opened read-only while still allowing other readers; the file is closed once hashed.
            using (var fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return CalculateStreamSha256(fileStream);
            }
        }

        /// <summary>
        /// Hashes from the stream's current position to its end.
        /// </summary>
        public static string CalculateStreamSha256(Stream stream)
        {
            lock (Sha256Lock)
            {
                return HashBytesToString(Sha256.ComputeHash(stream));
            }
        }

        public static string CalculateByteArraySha256(this byte[] bytearray)
        {
            lock (Sha256Lock)
            {
                return HashBytesToString(Sha256.ComputeHash(bytearray));
            }
        }

    }
}

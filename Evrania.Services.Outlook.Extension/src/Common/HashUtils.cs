/*
 * Computes SHA-256 digests of UTF-8 strings, byte arrays, streams and files, returning lowercase
 * hex. A single shared HashAlgorithm is created on first use. Each hashing call runs under
 * Sha256Lock, since one instance cannot serve concurrent ComputeHash calls.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Evrania.Services.Outlook.Extension.Common
{
    public class HashUtils
    {
        // SHA256 is only threadsafe for static methods.
        private static readonly object Sha256Lock = new object();
        private static HashAlgorithm _sha256;
        /// <summary>
        /// Creation here is unlocked itself, but this class reads the property only inside
        /// Sha256Lock.
        /// </summary>
        private static HashAlgorithm Sha256
        {
            get
            {
                if (_sha256 == null)
                {
                    _sha256 = SHA256.Create();
                }
                return _sha256;
            }
        }

        private static string HashBytesToString(byte[] hashbytes)
        {
            return ByteArrayToHexString(hashbytes);
        }

        /// <summary>
        /// Writes two lowercase hex digits per byte, so 0x0A becomes "0a" and a 32-byte digest
        /// becomes 64 characters.
        /// </summary>
        public static string ByteArrayToHexString(byte[] bytes)
        {
            StringBuilder hex = new StringBuilder();
            for (var i = 0; i < bytes.Length; i++)
            {
                hex.Append(bytes[i].ToString("x2"));
            }
            return hex.ToString();
        }

        public static string CalculateStringSha256(string content)
        {
            if (content != null)
            {
                return CalculateByteArraySha256(Encoding.UTF8.GetBytes(content));
            }

            return null;
        }

        public static string CalculateFileSha256(string path)
        {
            // FileMode.Open throws when the file is missing, and FileShare.Read lets others read
            // but not write while hashing.
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return CalculateStreamSha256(fs);
            }
        }

        public static string CalculateStreamSha256(Stream stream)
        {
            lock (Sha256Lock)
            {
                // ComputeHash reads the stream from its current position to the end.
                return HashBytesToString(Sha256.ComputeHash(stream));
            }
        }


        public static string CalculateByteArraySha256(byte[] bytearray)
        {
            lock (Sha256Lock)
            {
                return HashBytesToString(Sha256.ComputeHash(bytearray));
            }
        }
    }
}

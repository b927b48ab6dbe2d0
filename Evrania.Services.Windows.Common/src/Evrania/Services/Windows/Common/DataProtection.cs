/*
 * Turns strings and streams into AES ciphertext and back, with key and IV both derived from the
 * fixed Seed through GeneratePid and CreateAlgorithm, so every call in the process uses the same
 * key material. The string path puts a 4-byte length prefix before the UTF-8 bytes, encrypts into
 * a MemoryStream and returns Base64. Unprotect and Measure reverse that path, and Measure stops
 * once it has read the prefix. The file path copies raw bytes with no prefix, so a file from
 * ProtectFileStream can only be read back by UnprotectFileStream, not by the string methods.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Evrania.Services.Windows.Common
{
    internal static class DataProtection
    {
        private static readonly Guid Seed = new Guid("00000000-0000-0000-0000-000000000000");

        /// <summary>
        /// XORs each seed byte with its mirror in place, so later positions see values already
        /// updated. In a 16-byte array holding 0x12 first and 0x34 last, index 0 becomes
        /// 0x12^0x34=0x26, and then index 15 becomes 0x34^0x26=0x12. The result holds the pairwise
        /// XOR in its first half and the original first half, mirrored, in its second.
        /// </summary>
        private static byte[] GeneratePid(Guid seed)
        {
            var bytes = seed.ToByteArray();

            for (int i = 0, n = bytes.Length - 1; i <= n; ++i)
            {
                bytes[i] = (byte)(bytes[i] ^ bytes[n - i]);
            }

            return bytes;
        }

        /// <summary>
        /// Key and IV come from one PasswordDeriveBytes stream read twice, so the IV continues
        /// where the key stopped. Swapping the two GetBytes calls or changing the sizes changes
        /// both values, and existing ciphertext no longer decrypts. The caller owns and disposes
        /// the returned algorithm.
        /// </summary>
        private static SymmetricAlgorithm CreateAlgorithm(byte[] pid)
        {
            var symmetricAlgorithm = new AesCryptoServiceProvider();

            using (var passwordDeriveBytes = new PasswordDeriveBytes(pid, null))
            {
                // KeySize and BlockSize are in bits, and shifting right by 3 gives bytes: 256 >> 3
                // = 32 key bytes and 128 >> 3 = 16 IV bytes.
                symmetricAlgorithm.Key = passwordDeriveBytes.GetBytes(symmetricAlgorithm.KeySize >> 3);
                symmetricAlgorithm.IV = passwordDeriveBytes.GetBytes(symmetricAlgorithm.BlockSize >> 3);
            }

            return symmetricAlgorithm;
        }

        private static void Protect(Stream stream, byte[] pid, byte[] data)
        {
            using (var symmetricAlgorithm = DataProtection.CreateAlgorithm(pid))
            using (var cryptoStream = new CryptoStream(stream, symmetricAlgorithm.CreateEncryptor(), CryptoStreamMode.Write))
            {
                // The plaintext is a 4-byte little-endian Int32 length followed by the data. "hi"
                // gives 4 + 2 = 6 bytes, padded to one 16-byte AES block, which Base64 renders as
                // 24 characters.
                var binaryWriter = new BinaryWriter(cryptoStream);

                // write length of original data for sanity check while unprotecting
                binaryWriter.Write(data.Length);
                binaryWriter.Write(data);
                binaryWriter.Flush();
                cryptoStream.FlushFinalBlock();
            }
        }
        
        /// <summary>
        /// Reads only the length prefix, so the result is the byte count of the UTF-8 text, not its
        /// character count: "é" measures 2.
        /// </summary>
        private static int Measure(Stream stream, byte[] pid)
        {
            using (var symmetricAlgorithm = DataProtection.CreateAlgorithm(pid))
            using (var cryptoStream = new CryptoStream(stream, symmetricAlgorithm.CreateDecryptor(), CryptoStreamMode.Read))
            {
                var binaryReader = new BinaryReader(cryptoStream);
                return binaryReader.ReadInt32();
            }
        }

        private static byte[] Unprotect(Stream stream, byte[] pid)
        {
            using (var symmetricAlgorithm = DataProtection.CreateAlgorithm(pid))
            using (var cryptoStream = new CryptoStream(stream, symmetricAlgorithm.CreateDecryptor(), CryptoStreamMode.Read))
            {
                var binaryReader = new BinaryReader(cryptoStream);
                var length = binaryReader.ReadInt32();
                // ReadBytes returns fewer than length bytes if the decrypted data ends early,
                // rather than throwing here.
                var bytes = binaryReader.ReadBytes(length);
                return bytes;
            }
        }

        /// <summary>
        /// Null and empty text are returned unchanged, matching Unprotect, so an empty value
        /// round-trips as itself with no ciphertext.
        /// </summary>
        internal static string Protect(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            using (var stream = new MemoryStream())
            {
                DataProtection.Protect(stream, DataProtection.GeneratePid(Seed), Encoding.UTF8.GetBytes(text));
                // ToArray still works on a MemoryStream that has been closed, so reading the
                // result after the helper's using blocks is sound.
                return Convert.ToBase64String(stream.ToArray());
            }
        }
        
        /// <summary>
        /// Encrypts all of inputStream into the file at path and overwrites any existing file. No
        /// length prefix is written. The input must be seekable because it is rewound to the start
        /// first.
        /// </summary>
        internal static void ProtectFileStream(Stream inputStream, string path)
        {
            using (var outStream = new FileStream(path, FileMode.Create))
            using (var symmetricAlgorithm = DataProtection.CreateAlgorithm(DataProtection.GeneratePid(Seed)))
            using (var cryptoStream = new CryptoStream(outStream, symmetricAlgorithm.CreateEncryptor(), CryptoStreamMode.Write))
            {
                inputStream.Position = 0;
                inputStream.CopyTo(cryptoStream);
            }
        }

        /// <summary>
        /// Decrypts the whole file into outputStream and rewinds it so the caller reads from the
        /// start, which means outputStream must be seekable.
        /// </summary>
        internal static void UnprotectFileStream(Stream outputStream, string path)
        {
            using (var inputStream = new FileStream(path, FileMode.Open))
            using (var symmetricAlgorithm = DataProtection.CreateAlgorithm(DataProtection.GeneratePid(Seed)))
            using (var cryptoStream = new CryptoStream(inputStream, symmetricAlgorithm.CreateDecryptor(), CryptoStreamMode.Read))
            {
                cryptoStream.CopyTo(outputStream);
                outputStream.Position = 0;
            }
        }
        
        /// <summary>
        /// Returns 0 for null or empty text. Any other input must be Base64 from Protect, or
        /// Convert throws FormatException.
        /// </summary>
        internal static int Measure(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return 0;
            }

            using (var stream = new MemoryStream(Convert.FromBase64String(text)))
            {
                return DataProtection.Measure(stream, DataProtection.GeneratePid(Seed));
            }
        }

        /// <summary>
        /// Reverses Protect: Base64 to ciphertext, then to length-prefixed bytes, then to a UTF-8
        /// string. Null and empty text pass through unchanged.
        /// </summary>
        internal static string Unprotect(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            using (var stream = new MemoryStream(Convert.FromBase64String(text)))
            {
                return Encoding.UTF8.GetString(DataProtection.Unprotect(stream, DataProtection.GeneratePid(Seed)));
            }
        }
    }
}

using System.Security.Cryptography;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System;
using System.Linq;

namespace Evrania.Services.Windows.Model {
    /// <summary>
    /// Helper class for iniline encryption.
    /// </summary>
    public class CryptoUtil {
        #region Private Variables

        /// <summary>
        /// Encrypted output is laid out as these IV bytes, then the ciphertext, all Base64 encoded.
        /// Decryption splits the bytes at this same offset.
        /// </summary>
        private const int ivSize = 16; // it is static for AES, irrespective of the key size. See 'IVSize' property here http://msdn.microsoft.com/en-us/library/system.security.cryptography.rijnd...
        /// <summary>
        /// loadKey reads exactly this many bytes, so keys must be 256-bit for a load to give back
        /// the saved key.
        /// </summary>
        private const int keySize = 32; // corresponds to 256-bit key

        #endregion

        #region Public Encryption methods

        /// <summary>
        /// Encrypts the given <paramref name="plainText"/> using the AES cipher.
        /// </summary>      
        ///
        /// <param name="plainText">The plain text.</param>
        /// <param name="key">The key used for encryption. Is created randomly by the cipher and taken upon successfull encryption. Callers of this method must store the key and pass it into the decryption method, otherwise the cipher text will irrevocably loss.</param>
        /// <returns></returns>
        ///
        public static string EncryptString_Aes(string plainText, out byte[] key) {
            // Empty text is rejected along with null, so every cipher text holds at least one
            // padded block.
            if (string.IsNullOrEmpty(plainText))
                throw new ArgumentNullException("plainText");

            using (var cipher = new AesCryptoServiceProvider()) {
                // Uses the key and IV the provider generated at random. A new key is produced on
                // every call.
                var encryptor = cipher.CreateEncryptor(cipher.Key, cipher.IV);                
                key = cipher.Key;
                using (var msEncrypt = new MemoryStream()) // so that no part of the secret is leaked in the file system (e.g. using tmp-files that are remembered after reboot)
                using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write)) {
                    // The IV is written straight to the memory stream, bypassing the encryptor, so
                    // it stays in the clear ahead of the ciphertext.
                    msEncrypt.Write(cipher.IV, 0, ivSize);

                    //Write all data to the stream.
                    using (var swEncrypt = new StreamWriter(csEncrypt)) {
                        swEncrypt.Write(plainText);
                    }
                    // Disposing the writer above flushes the final padded block. Reading the array
                    // before that point would return truncated ciphertext.
                    return Convert.ToBase64String(msEncrypt.ToArray());
                }
            }
        }
        #endregion

        #region Public Descryption methods
        /// <summary>
        /// Descrypts the passed <paramref name="base64"/> string - the one returned from the enc-function.
        /// </summary>
        ///
        /// <param name="base64">The ciphered text (see <see cref="EncryptString_Aes"/> on how to get this).</param>
        /// <param name="key">The (private) key that was returned by the encryption method.</param>
        /// <returns>The plain text that equals the String that was originally passed to the encryption.</returns>
        public static string DecryptStringFromBase64_Aes(string base64, byte[] key) {
            if (string.IsNullOrEmpty(base64))
                throw new ArgumentNullException("base64");

            if (key == null || key.Length == 0)
                throw new ArgumentNullException("key");

            // get ciphered item from base64 string
            byte[] bytes = Convert.FromBase64String(base64);

            using (AesCryptoServiceProvider cipher = new AesCryptoServiceProvider()) {
                cipher.Key = key;
                // The first 16 bytes are the plain IV written by the encryption method.
                cipher.IV = bytes.Take(ivSize).ToArray(); // recreate the IV from the bytes. 
                ICryptoTransform decryptor = cipher.CreateDecryptor(cipher.Key, cipher.IV); // create a decryptor using this information (it contains encryption information to reverse).

                // do decryption
                using (MemoryStream msDecrypt = new MemoryStream(bytes.Skip(ivSize).ToArray())) // skip the first ivSize bytes that were written when creating the IV
                using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read)) // use a cryptostream to crypt data                
                using (StreamReader srDecrypt = new StreamReader(csDecrypt)) // and read it with a StreamReader
                    return srDecrypt.ReadToEnd();
            }
        }
        #endregion

        #region Key IO

        public static void saveKey(String path, byte[] key) {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT) {
                // No Windows access lists on this platform (Mono on Unix): the file keeps the file
                // system's own permissions.
                using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
                    fs.Write(key, 0, key.Length);
                return;
            }

            FileSecurity fileSecurity = new FileSecurity();
            // The new file's access list grants only the current Windows identity read/write data,
            // attributes and permission reading.
            fileSecurity.AddAccessRule(new FileSystemAccessRule(WindowsIdentity.GetCurrent().Name, System.Security.AccessControl.FileSystemRights.ReadData | System.Security.AccessControl.FileSystemRights.WriteData | System.Security.AccessControl.FileSystemRights.AppendData | System.Security.AccessControl.FileSystemRights.ReadExtendedAttributes | System.Security.AccessControl.FileSystemRights.WriteExtendedAttributes | System.Security.AccessControl.FileSystemRights.ReadAttributes | System.Security.AccessControl.FileSystemRights.WriteAttributes | System.Security.AccessControl.FileSystemRights.ReadPermissions, System.Security.AccessControl.AccessControlType.Allow));

            // FileMode.Create replaces any existing key file, so cipher text made under the old
            // key can no longer be decrypted with the file.
            using (FileStream fs = new FileStream(path, FileMode.Create, System.Security.AccessControl.FileSystemRights.Write, FileShare.None, 4096, FileOptions.None, fileSecurity))
                fs.Write(key, 0, key.Length);
        }

        public static byte[] loadKey(String path) {
            try {
                using (FileStream fs = new FileStream(path, FileMode.Open, System.Security.AccessControl.FileSystemRights.Read, FileShare.None, 4096, FileOptions.None)) {
                    byte[] buffer = new byte[keySize];
                    // A single Read of 32 bytes. A shorter file leaves the rest of the buffer
                    // zero.
                    fs.Read(buffer, 0, buffer.Length);
                    return buffer;
                }
            }
            catch {
                // Any failure, such as a missing file or denied access, returns null instead of
                // throwing. Callers must check for null.
                return null;
            }
        }
        #endregion
    }
}

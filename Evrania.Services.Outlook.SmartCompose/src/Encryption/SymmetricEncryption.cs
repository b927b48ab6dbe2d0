using System;
using System.Security.Cryptography;
using System.Text;
using Evrania.Services.Windows.Common;

namespace Evrania.Services.Outlook.SmartCompose.Encryption
{
    /// <summary>
    /// Encrypts the values Smart Compose stores. Without a key it protects them as the product protects its other
    /// stored values (002's DataProtection); with a key, AES with the key and vector derived from that key.
    /// </summary>
    public class SymmetricEncryption : ISymmetricEncryption
    {
        public string Encrypt(string plainText)
        {
            return plainText.Protect();
        }

        public string Decrypt(string cryptoText)
        {
            return cryptoText.Unprotect();
        }

        public string Encrypt(string plainText, string key)
        {
            if (string.IsNullOrEmpty(plainText))
            {
                return plainText;
            }

            using (var algorithm = CreateAlgorithm(key))
            using (var encryptor = algorithm.CreateEncryptor())
            {
                var data = Encoding.UTF8.GetBytes(plainText);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        public string Decrypt(string cryptoText, string key)
        {
            if (string.IsNullOrEmpty(cryptoText))
            {
                return cryptoText;
            }

            using (var algorithm = CreateAlgorithm(key))
            using (var decryptor = algorithm.CreateDecryptor())
            {
                var data = Convert.FromBase64String(cryptoText);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        private static SymmetricAlgorithm CreateAlgorithm(string key)
        {
            var algorithm = new AesCryptoServiceProvider();

            using (var deriveBytes = new PasswordDeriveBytes(Encoding.UTF8.GetBytes(key ?? string.Empty), null))
            {
                algorithm.Key = deriveBytes.GetBytes(algorithm.KeySize >> 3);
                algorithm.IV = deriveBytes.GetBytes(algorithm.BlockSize >> 3);
            }

            return algorithm;
        }
    }
}

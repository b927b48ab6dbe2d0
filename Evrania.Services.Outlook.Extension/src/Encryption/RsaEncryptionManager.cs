/*
 * Encrypts strings three ways: AES with a key made once per process, RSA with a public key loaded
 * from XML or PEM, and a reversible bit inversion. Both providers are static, so every instance
 * shares them. The RSA key is whatever PublicKeyXml or PublicKeyPem last loaded. Setting
 * PublicKeyPem parses the DER public key by hand through PemToRsa and its readers, then passes the
 * resulting XML to the XML setter. All ciphertext leaves through Base64Encode.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Evrania.Services.Outlook.Extension.Encryption
{
    /// <summary>
    /// Provides model for encryption based on platform APIs
    /// </summary>
    public class RsaEncryptionManager : IEncryptionManager
    {
        static readonly RSACryptoServiceProvider s_rsaProvider;
        static readonly AesCryptoServiceProvider s_aesCryptoSProvider;
        static string s_publicKeyXml;
        static string s_publicKeyPem;

        static RsaEncryptionManager()
        {
            s_rsaProvider = new RSACryptoServiceProvider();
            s_aesCryptoSProvider = new AesCryptoServiceProvider();
            // The key and IV are made once per application domain, so all SymmetricEncrypt calls
            // in the process use the same pair.
            s_aesCryptoSProvider.GenerateKey();
            s_aesCryptoSProvider.GenerateIV();
        }

        public static string PublicKeyXml
        {
            get { return s_publicKeyXml; }
            set
            {
                // The key is loaded before the string is stored, so XML that FromXmlString rejects
                // throws and leaves s_publicKeyXml unchanged.
                s_rsaProvider.FromXmlString(value);
                s_publicKeyXml = value;
            }
        }

        public static string PublicKeyPem
        {
            get { return s_publicKeyPem; }
            set
            {
                // The PEM text is stored before conversion, so it keeps the new value even if
                // converting or loading the key then throws.
                s_publicKeyPem = value;
                PublicKeyXml = PemToRsa(s_publicKeyPem);
            }
        }

        public static string PublicKeyAlias { get; set; }

        public string Info => $"KEY={SymmetricKey} IV={SymmetricIV}";

        private string SymmetricKey => Convert.ToBase64String(s_aesCryptoSProvider.Key);
        private string SymmetricIV => Convert.ToBase64String(s_aesCryptoSProvider.IV);

        // ReSharper disable once InconsistentNaming
        public string SymmetricEncrypt(string plaintext)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(plaintext);
            // The provider's default CBC mode and PKCS7 padding apply. A 5-byte input therefore
            // gives one 16-byte block, which Base64Encode turns into 24 characters.
            ICryptoTransform enc = s_aesCryptoSProvider.CreateEncryptor(s_aesCryptoSProvider.Key, s_aesCryptoSProvider.IV);

            using (MemoryStream msEncrypt = new MemoryStream())
            {
                using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, enc, CryptoStreamMode.Write))
                {
                    csEncrypt.Write(bytes, 0, bytes.Length);
                    // FlushFinalBlock writes the padded last block; reading msEncrypt before it
                    // would miss that block.
                    csEncrypt.FlushFinalBlock();
                    return Base64Encode(msEncrypt.ToArray());
                }
            }
        }

        // ReSharper disable once InconsistentNaming
        public string AsymmetricEncrypt(string plaintext)
        {
            // ASCII encoding maps any non-ASCII character to '?'. Passing false to Encrypt selects
            // PKCS#1 v1.5 padding. Until a public key is set, the provider encrypts with its own
            // generated key.
            byte[] bytes = Encoding.ASCII.GetBytes(plaintext);
            var cipher = s_rsaProvider.Encrypt(bytes, false);
            return Base64Encode(cipher);
        }

        static string Base64Encode(byte[] data)
        {
            // Line breaks are inserted every 76 characters, and each following line is indented
            // with a tab. Base64Decode still accepts this text because FromBase64String ignores
            // whitespace.
            return Convert.ToBase64String(data, Base64FormattingOptions.InsertLineBreaks)
                .Replace(Environment.NewLine, Environment.NewLine + "\t")
                .Trim();
        }

        static byte[] Base64Decode(string data)
        {
            return Convert.FromBase64String(data);
        }

        private static string PemToRsa(string pem)
        {
            var rsaEncryptionOid = new byte[] { 0x30, 0xD, 0x6, 0x9, 0x2A, 0x86, 0x48, 0x86, 0xF7, 0xD, 0x1, 0x1, 0x1, 0x5, 0x0 };
            BinaryReader bin = null;
            try
            {
                // The input must be bare Base64 with no armour lines. Anything FromBase64String
                // rejects, and any read past the end of truncated data, ends in the catch with a
                // null result.
                var base64 = System.Convert.FromBase64String(pem);
                var binary = new MemoryStream(base64);
                bin = new BinaryReader(binary);

                // look for public key
                if (!SkipBytesDependingOnFormat(bin, 0x8130, 0x8230))
                {
                    return null;
                }

                // The next 15 bytes must equal rsaEncryptionOid exactly, or the key is refused.
                var encryptionOid = bin.ReadBytes(15);
                if (!CompareByteArrays(encryptionOid, rsaEncryptionOid))
                {
                    return null;
                }

                // look for BIT STRING
                if (!SkipBytesDependingOnFormat(bin, 0x8103, 0x8203))
                {
                    return null;
                }

                // skip zero byte
                var bt = bin.ReadByte();
                if (bt != 0x00)
                {
                    return null;
                }

                // look for ASN.1 sequence
                if (!SkipBytesDependingOnFormat(bin, 0x8130, 0x8230))
                {
                    return null;
                }

                // read the modulus
                var modulus = ReadModulus(bin);
                if (modulus == null)
                {
                    return null;
                }

                // read the public exponent
                var exponent = ReadExponent(bin);
                if (exponent == null)
                {
                    return null;
                }

                // Create RSA Crypto from parameters
                RSACryptoServiceProvider rsaCryptoServiceProvider = new RSACryptoServiceProvider();
                RSAParameters rsaParameters = new RSAParameters
                {
                    Modulus = modulus,
                    Exponent = exponent
                };
                rsaCryptoServiceProvider.ImportParameters(rsaParameters);

                return rsaCryptoServiceProvider.ToXmlString(false);             
            }
            catch (Exception)
            {
            }
            finally
            {
                bin?.Close();
            }
            return null;
        }

        // ReSharper disable once InconsistentNaming
        private static bool SkipBytesDependingOnFormat(BinaryReader bin, ushort oneByte, ushort twoBytes)
        {
            // The two bytes are read as a little-endian ushort, so the stream holds them in the
            // reverse of the order the constants are written. Matching the first value skips one
            // more byte and matching the second skips two. Any other value fails without
            // rewinding.
            ushort val = bin.ReadUInt16();

            if (val == oneByte)
            {
                bin.ReadByte();
                return true;
            }

            if (val == twoBytes)
            {
                bin.ReadInt16();
                return true;
            }

            return false;
        }

        private static byte[] ReadModulus(BinaryReader bin)
        {
            ushort val = bin.ReadUInt16();
            byte lowbyte = 0x00;
            byte highbyte = 0x00;

            if (val == 0x8102)
            {
                lowbyte = bin.ReadByte();
            }
            else if (val == 0x8202)
            {
                highbyte = bin.ReadByte();
                lowbyte = bin.ReadByte();
            }
            else
            {
                return null;
            }

            // The length bytes are packed low byte first and read as an int. On a little-endian
            // machine, highbyte 0x01 and lowbyte 0x01 give 257.
            byte[] modint = { lowbyte, highbyte, 0x00, 0x00 };
            var modsize = BitConverter.ToInt32(modint, 0);

            var firstbyte = bin.ReadByte();
            // This peeks at the first content byte and seeks back, which the MemoryStream allows.
            // A leading zero byte is consumed and not counted, so a 257-byte length yields a
            // 256-byte modulus.
            bin.BaseStream.Seek(-1, SeekOrigin.Current);

            if (firstbyte == 0x00)
            {
                bin.ReadByte();
                modsize -= 1;
            }


            var modulus = bin.ReadBytes(modsize);
            return modulus;
        }


        private static byte[] ReadExponent(BinaryReader bin)
        {
            // The exponent's tag byte must be 0x02. Its length is a single byte, so at most 255
            // bytes are read.
            byte expbyte = bin.ReadByte();
            if (expbyte != 0x02)
            {
                return null;
            }

            int explen = bin.ReadByte();
            var exponent = bin.ReadBytes(explen);
            return exponent;
        }

        private static bool CompareByteArrays(byte[] left, byte[] right)
        {
            if (left.Length != right.Length)
            {
                return false;
            }

            var i = 0;
            foreach (var x in left)
            {
                if (x != right[i])
                {
                    return false;
                }
                i++;
            }
            return true;

        }

        public string SimpleEncrypt(string plainText)
        {
            // UTF-16 bytes are inverted and then Base64 encoded. For example, 'A' gives bytes 0x41
            // 0x00, which become 0xBE 0xFF.
            var plainBytes = Encoding.Unicode.GetBytes(plainText);
            var transformBytes = Xorify(plainBytes);
            return Base64Encode(transformBytes);
        }

        public string SimpleDecrypt(string encryptedText)
        {
            // Applying Xorify a second time restores the bytes, so this reverses SimpleEncrypt.
            var encryptedBytes = Base64Decode(encryptedText);
            var originalBytes = Xorify(encryptedBytes);
            return Encoding.Unicode.GetString(originalBytes);
        }

        /// <summary>
        /// Inverts every bit by XOR with 0xFF, writing into the given array and returning that same
        /// array, so the caller's buffer is changed.
        /// </summary>
        private byte[] Xorify(byte[] data)
        {
            byte[] mask = { 0xFF };
            if (data == null) throw new ArgumentNullException(nameof(data));
            for (int i = 0; i < data.Length; ++i)
                data[i] = (byte)(data[i] ^ mask[0]);
            return data;
        }
    }
}

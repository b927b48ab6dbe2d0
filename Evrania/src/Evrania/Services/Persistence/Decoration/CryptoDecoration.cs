using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Evrania.Services.Persistence.Decoration
{
	/// <summary>
	/// Decoration to create a stream which supports the encryption/decryption of inner data using <see cref="TripleDES"/>.
	/// </summary>
	public class CryptoDecoration : IDecoration
	{
		#region Private Fields

        /// <summary>
        /// The key used to encrypt or decrypt the stream.
        /// </summary>
		private readonly string _cryptoKey;
		
        /// <summary>
        /// The CryptoStream wrapping up the inner target stream.
        /// </summary>
		private CryptoStream _stream;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a new instance of <see cref="CryptoDecoration"/>.
		/// </summary>
		/// <param name="cryptoKey">The key used to encrypt or decrypt the stream.</param>
		public CryptoDecoration( string cryptoKey )
		{
			_cryptoKey = cryptoKey;
		}

		#endregion

		#region IDecoration Implementation

		/// <summary>
        /// Encrypts/decrypts the inner stream (normally a <see cref="MemoryStream"/>) using the <see cref="TripleDES"/> algorithm.
		/// </summary>
		/// <param name="s">The stream to encrypt/decrypt</param>
		/// <param name="forWriting">Set as false if the stream is going to be decrypted.</param>
		/// <returns>A stream which encrypts/decrypts the inner stream using <see cref="TripleDES"/>.</returns>
		public Stream Decorate( Stream s, bool forWriting )
		{
			if(string.IsNullOrEmpty(_cryptoKey))
			{
				return s;
			}

			string realCryptoKey = _cryptoKey;
            
            if (realCryptoKey.Length < 24)
            {
                realCryptoKey = realCryptoKey.PadRight(24, '#');
            }
            else
            {
                realCryptoKey = realCryptoKey.Substring(0, 24);
            }
			
			byte[] keyBytes = Encoding.UTF8.GetBytes(realCryptoKey);
			if (keyBytes.Length > 24)
			{
				Array.Resize(ref keyBytes, 24);
			}
			byte[] ivBytes = MD5.Create().ComputeHash(keyBytes);
			ICryptoTransform transform;
			
			if ( forWriting )
			{
				transform = new TripleDESCryptoServiceProvider().CreateEncryptor( keyBytes, ivBytes );
			}
			else
			{
				transform = new TripleDESCryptoServiceProvider().CreateDecryptor( keyBytes, ivBytes );
			}
			
			_stream = new CryptoStream( s, transform, forWriting ? CryptoStreamMode.Write : CryptoStreamMode.Read );
			return _stream;
		}
		    
        /// <summary>
        /// If the decoration is writing then the wrapped stream will be flushed.
        /// </summary>
		public void Flush()
        {
			if(_stream != null)
			{
				_stream.Flush();
			}
		}
		#endregion
		#region IDisposable Members
		public void Dispose()
		{
			if(_stream != null)
			{
				_stream.Dispose();
				_stream = null;
			}
		}
		#endregion
	}
}

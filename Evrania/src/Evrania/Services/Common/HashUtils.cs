using System;
using System.IO;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

namespace Evrania.Services.Common
{
	/// <summary>
	/// Provides hash calculation utilities
	/// </summary>
	public class HashUtils
	{
		/// <summary>
		/// The MD5 cryptoservice used for calculating MD5 string hashes
		/// </summary>
		static private HashAlgorithm _md5;
		/// <summary>
		/// The Sha1 cryptoservice used for calculating Sha1 string hashes.
		/// </summary>
		static private HashAlgorithm _sha1;
		/// <summary>
		/// The Sha256 cryptoservice used for calculating Sha256 string hashes.
		/// </summary>
		static private HashAlgorithm _sha256;
		
		/// <summary>
		/// Locks guarding the shared digester instances
		/// </summary>
		private static readonly object Md5Lock = new Object();
		private static readonly object Sha1Lock = new Object();
		private static readonly object Sha256Lock = new Object();		
		
		/// <summary>
		/// MD5 Pattern for testing a MD5 hash against MD5 16bytes(32 hex digit)
		/// </summary>
		static readonly Regex Md5Pattern = new Regex("^[0-9a-fA-F]{32}$");
		
		/// <summary>
		/// Sha1 Pattern to test a Sha1 hash against Sha1 20bytes(40 hex digit) 
		/// </summary>
		static readonly Regex Sha1Pattern = new Regex("^[0-9a-fA-F]{40}$");
		
		/// <summary>
		/// Sha256 Pattern to test a Sha256 hash against Sha256 32bytes(64 hex digit) 
		/// </summary>
		static readonly Regex Sha256Pattern = new Regex("^[0-9a-fA-F]{64}$");
		
		/// <summary>
		///  Characters to create Alphabet in converting byte array to hex string
		/// </summary>
		private static readonly char[] LowerCaseHexAlphabet = "0123456789abcdef".ToCharArray();
		private static readonly char[] UpperCaseHexAlphabet = "0123456789ABCDEF".ToCharArray();
		
		/// <summary>
		/// Gets the MD5 Digester instance associated with this class
		/// </summary>
		private static HashAlgorithm Md5
		{
			get { return _md5 ?? (_md5 = MD5.Create()); }
		}
		/// <summary>
		/// Gets the Sha1 Digester instance associated with this class
		/// </summary>
		private static HashAlgorithm Sha1
		{
			get { return _sha1 ?? (_sha1 = SHA1.Create()); }
		}
		/// <summary>
		/// Gets the Sha256 Digester instance associated with this class
		/// </summary>
		private static HashAlgorithm Sha256
		{
			get { return _sha256 ?? (_sha256 = SHA256.Create()); }
		}
		

		/// <summary>
		/// Calculate the MD5 hash of a string
		/// </summary>
		/// <param name="content">String content</param>
		/// <returns>String MD5 hash</returns>
		public static string CalculateStringMd5(string content)
		{
			return content == null ? null : CalculateByteArrayMd5(System.Text.Encoding.UTF8.GetBytes(content));
		}

		/// <summary>
		/// Calculate the MD5 hash of a file
		/// </summary>
		/// <param name="path">File Path</param>
		/// <returns>String MD5 hash</returns>
		public static string CalculateFileMd5(string path)
		{
			using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
				return CalculateStreamMd5(fs);
		}

		public static string CalculateFileMd5(string path, FileAccess fileAccess, FileShare fileShare)
		{
			using (var fs = new FileStream(path, FileMode.Open, fileAccess, fileShare))
				return CalculateStreamMd5(fs);
		}

		/// <summary>
		/// Calculate the MD5 hash of a Stream
		/// </summary>
		/// <param name="stream">File stream</param>
		/// <returns>String MD5 hash</returns>
		public static string CalculateStreamMd5(Stream stream)
		{
			lock (Md5Lock)
			{
				return HashBytesToString(Md5.ComputeHash(stream));
			}
		}

		/// <summary>
		/// Calculate the MD5 hash of a bytearray.
		/// </summary>
		/// <param name="bytearray">bytearray to be hashed</param>
		/// <returns>String MD5 hash</returns>
		public static string CalculateByteArrayMd5(byte[] bytearray)
		{
			lock (Md5Lock)
			{
				return HashBytesToString(Md5.ComputeHash(bytearray));
			}
		}

		private static string HashBytesToString(byte[] hashbytes)
		{
			return ByteArrayToHexString(hashbytes, true);
		}

		/// <summary>
		/// Convert bytearray to Hex string.
		/// </summary>
		/// <param name="bytes">The bytearray to convert</param>
		/// <param name="lowerCase">Convert to lower case string</param>
		/// <returns>Byte Array representation in Hex</returns>
		/// <example><code>
		/// <![CDATA[
		/// // input byte[] {0x01,0xAB,0xEF}
		/// // lowercase = true
		/// // output = "01abef"
		/// // lowercase = false
		/// // output = "01ABEF"
		/// ]]>
		/// </code></example>
		public static string ByteArrayToHexString(byte[] bytes, bool lowerCase)
		{
			char[] alphabet = lowerCase ? LowerCaseHexAlphabet : UpperCaseHexAlphabet;

			int bytelength = bytes.Length;
			var chars = new char[bytelength * 2];

			int bytei = 0;
			int chari = 0;
			while (bytei < bytelength)
			{
				byte val = bytes[bytei++];
				chars[chari++] = alphabet[val >> 4]; // keep the first 4 bits (high order)
				chars[chari++] = alphabet[val & 0x0F]; // discard the high order bits
			}
			return new string(chars);
		}

		/// <summary>
		/// Check if a string contains a valid MD5 String
		/// </summary>
		/// <param name="hash">String to test</param>
		/// <returns>True if the string contains a valid MD5 Hash</returns>
		public static bool IsMd5Hash(string hash)
		{
			return Md5Pattern.IsMatch(hash);
		}

		/// <summary>
		/// Calculate the SHA1 hash of a string
		/// </summary>
		/// <param name="content">String content</param>
		/// <returns>String SHA1 hash</returns>
		public static string CalculateStringSha1(string content)
		{
			return content == null ? null : CalculateByteArraySha1(System.Text.Encoding.UTF8.GetBytes(content));
		}

		/// <summary>
		/// Calculate the SHA256 hash of a string
		/// </summary>
		/// <param name="content">String content</param>
		/// <returns>String SHA256 hash</returns>
		public static string CalculateStringSha256(string content)
		{
			return content == null ? null : CalculateByteArraySha256(System.Text.Encoding.UTF8.GetBytes(content));
		}

		/// <summary>
		/// Calculate the SHA1 hash of a file
		/// </summary>
		/// <param name="path">File Path</param>
		/// <returns>String SHA1 hash</returns>
		public static string CalculateFileSha1(string path)
		{
			using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
				return CalculateStreamSha1(fs);
		}

		/// <summary>
		/// Calculate the SHA256 hash of a file
		/// </summary>
		/// <param name="path">File Path</param>
		/// <returns>String SHA256 hash</returns>
		public static string CalculateFileSha256(string path)
		{
			using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
				return CalculateStreamSha256(fs);
		}


		/// <summary>
		/// Calculate the SHA1 hash of a Stream
		/// </summary>
		/// <param name="stream">File stream</param>
		/// <returns>String SHA1 hash</returns>
		public static string CalculateStreamSha1(Stream stream)
		{
			lock (Sha1Lock)
			{
				return HashBytesToString(Sha1.ComputeHash(stream));
			}
		}

		/// <summary>
		/// Calculate the SHA256 hash of a Stream
		/// </summary>
		/// <param name="stream">File stream</param>
		/// <returns>String SHA256 hash</returns>
		public static string CalculateStreamSha256(Stream stream)
		{
			lock (Sha256Lock)
			{
				return HashBytesToString(Sha256.ComputeHash(stream));
			}
		}

		/// <summary>
		/// Calculate the SHA1 hash of a bytearray.
		/// </summary>
		/// <param name="bytearray">bytearray to be hashed</param>
		/// <returns>String SHA1 hash</returns>
		public static string CalculateByteArraySha1(byte[] bytearray)
		{
			lock (Sha1Lock)
			{
				return HashBytesToString(Sha1.ComputeHash(bytearray));
			}
		}

		/// <summary>
		/// Calculate the SHA256 hash of a bytearray.
		/// </summary>
		/// <param name="bytearray">bytearray to be hashed</param>
		/// <returns>String SHA256 hash</returns>
		public static string CalculateByteArraySha256(byte[] bytearray)
		{
			lock (Sha256Lock)
			{
				return HashBytesToString(Sha256.ComputeHash(bytearray));
			}
		}


		/// <summary>
		/// Check if a string contains a valid SHA1 String
		/// </summary>
		/// <param name="hash">The hash to check</param>
		/// <returns>True if the string contains a valid Sha1 Hash</returns>
		public static bool IsSha1Hash(string hash)
		{
			return Sha1Pattern.IsMatch(hash);
		}

		/// <summary>
		/// Check if a string contains a valid SHA256 String
		/// </summary>
		/// <param name="hash256">The hash to check</param>
		/// <returns>True if the string contains a valid Sha256 Hash</returns>
		public static bool IsSha256Hash(string hash256)
		{
			return Sha256Pattern.IsMatch(hash256);
		}

		public static string[] CalculateStreamSha256AndMd5(Stream stream)
		{
			const int blockSize = 1024;

			var block = new byte[blockSize];
			int count;
			var result = new string[2];

			lock (Sha256Lock)
			{
				lock(Md5Lock)
				{
					try
					{
						while ((count = stream.Read(block, 0, blockSize)) > 0)
						{
							Md5.TransformBlock(block, 0, count, block, 0);
							Sha256.TransformBlock(block, 0, count, block, 0);
						}
						Md5.TransformFinalBlock(block, 0, count);
						Sha256.TransformFinalBlock(block, 0, count);
						result[0] = HashBytesToString(Md5.Hash);
						result[1] = HashBytesToString(Sha256.Hash);
						return result;
					}
					finally
					{
						Md5.Initialize();
						Sha256.Initialize();
					}
				}
			}
		}
	}
}

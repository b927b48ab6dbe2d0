using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Security;
using System.Text;
using System.Web;
using Evrania.Services.Common;

namespace System
{
	/// <summary>
	/// This class provides extensions to the <a href="http://msdn.microsoft.com/en-us/library/system.string.aspx">System.String</a> class.
	/// </summary>
	public static class StringExtensions
	{
		public static string Base64Encode( this string s )
		{
			return StringUtils.Base64Encode( s );
		}

		public static string Base64Decode( this string s )
		{
			return StringUtils.Base64Decode( s );
		}

		public static T Base64Deserialize< T >( this string s )
		{
			// The cast throws InvalidCastException when the deserialized object is not a T.
			return ( T ) Persistance.Base64Deserialize( s );
		}

		public static T Base64Deserialize< T >( this string s, bool compressed )
		{
			return ( T ) Persistance.Base64Deserialize( s, compressed );
		}

		public static T Base64Deserialize< T >( this string s, bool compressed, string crtyptoKey )
		{
			return ( T ) Persistance.Base64Deserialize( s, compressed, crtyptoKey );
		}

		/// <summary>
		/// Calculates the Message-Digest Algorithm 5 (MD5) hash value of the specified string.
		/// </summary>
		/// <returns>The hexadecimal string representation of the MD5 hash value</returns>
		public static string CalculateMd5( this string s )
		{
			return HashUtils.CalculateStringMd5( s );
		}

		/// <summary>
		/// Calculates the 160-bit Secure Hash Algorithm (SHA1) hash value of the specified string.
		/// </summary>
		/// <returns>The hexadecimal string representation of the SHA1 hash value</returns>
		public static string CalculateSha1( this string s )
		{
			return HashUtils.CalculateStringSha1( s );
		}

		/// <summary>
		/// Converts the string to a <see cref="SecureString"/> that represents 
		/// the text encrypted for privacy.
		/// </summary>
		public static SecureString ToSecureString( this string value )
		{
			return StringUtils.ToSecureString( value );
		}

		public static string Tight( this string value )
		{
			return StringUtils.Tight( value );
		}

		/// <summary>
		/// Encodes a string for safe inclusion within URL's. This encoding ensures that there are
		/// no URL reserved characters within the result string.
		/// </summary>
		public static string UrlEncode( this string s )
		{
			return HttpUtility.UrlEncode( s );
		}

		/// <summary>
		/// Decodes a string for safe inclusion within URL's. This encoding ensures that there are
		/// no URL reserved characters within the result string.
		/// </summary>
		public static string UrlDecode( this string s )
		{
			return HttpUtility.UrlDecode( s );
		}

		/// <summary>
		/// Serializes the string to a <see cref="MemoryStream"/> object.
		/// Uses <see cref="Encoding.UTF8"/> encoding.
		/// </summary>
		public static MemoryStream AsStream( this string s )
		{
			// Null or empty input yields an empty stream; the caller owns and disposes it.
			MemoryStream stream = new MemoryStream();

			if ( !string.IsNullOrEmpty( s ) )
			{
				byte[] buffer = Encoding.UTF8.GetBytes( s );

				stream.Write( buffer, 0, buffer.Length );
				// Rewound so readers start at the first byte; left at the end, a read would return
				// nothing.
				stream.Position = 0;
			}

			return stream;
		}

		public static byte[] GetHexBytes( this string s )
		{
			// Length is half the input, rounded down. Odd-length input skips parsing and returns
			// that many zero bytes, e.g. "ABC" gives one zero byte.
			byte[] retval = new byte[ s == null ? 0 : s.Length / 2 ];

			if ( s != null && s.Length > 1 && s.Length % 2 == 0 )
			{
				int pos = 0;
				int j = 0;
				while ( pos + 1 < s.Length )
				{
					// Each pair is one byte, e.g. "0AFF" gives 0x0A, 0xFF; either letter case
					// parses, and a non-hex pair throws FormatException.
					byte b = byte.Parse( s.Substring( pos, 2 ), NumberStyles.HexNumber );
					retval[ j ] = b;
					pos += 2;
					j++;
				}
			}

			return retval;
		}

		/// <summary>
		/// Returns a new string in which all occurrences of a specified string in the 
		/// current instance are replaced with another specified string using a 
		/// specified <see cref="StringComparison" /> indicating the search mode.
		/// </summary>
		/// <param name="s">The instance.</param>
		/// <param name="pattern">A string to be replaced.</param>
		/// <param name="replacement">A string to replace <paramref name="pattern" />.</param>
		/// <param name="comparisonType">
		/// A <see cref="StringComparison"/> value that specifies how 
		/// <paramref name="pattern" /> is compared. 
		/// </param>
		public static string Replace( this string s, string pattern, string replacement, 
			StringComparison comparisonType )
		{
			return StringUtils.Replace( s, pattern, replacement, comparisonType );
		}

		/// <summary>
		/// Determines whether the end of this instance matches any of the specified strings.
		/// </summary>
		/// <param name="instance">The instance.</param>
		/// <param name="fragments">A sequence of strings to be compared to the end of this instance.</param>
		public static bool EndsWith( this string instance, params string[] fragments )
		{
			// The fragments are matched as one concatenation ending the string, the last fragment
			// at the very end: "abcdef" ends with ("cd", "ef") but not ("ef", "cd"). Null or empty
			// fragments are skipped, and an empty list returns true.
			if ( fragments == null )
				throw new ArgumentNullException( "fragments" );

			// A null instance throws NullReferenceException here.
			int currentIndex = instance.Length;

			for ( int fragmentIndex = fragments.Length - 1; fragmentIndex >= 0;
				fragmentIndex-- )
			{
				string fragment = fragments[ fragmentIndex ];

				if ( !string.IsNullOrEmpty( fragment ) )
				{
					currentIndex -= fragment.Length;

					// A negative index means the fragments together are longer than the string.
					if ( currentIndex < 0 ||
						!ContainsAt( instance, currentIndex, fragment ) )
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Determines whether the specified string appears as a sublist of this instance 
		/// at the specified position.
		/// </summary>
		/// <param name="instance">The instance.</param>
		/// <param name="index">The position to check.</param>
		/// <param name="pattern">The string to search for.</param>
		public static bool ContainsAt( this string instance, int index, string pattern )
		{
			// Ordinal, char-by-char comparison. Running past the end returns false; an empty
			// pattern matches at any index. The index must not be negative.
			int patternLength = pattern.Length;
			int length = instance.Length;

			for ( int i = 0; i < patternLength; i++ )
			{
				if ( index >= length )
					return false;

				if ( pattern[ i ] != instance[ index ] )
					return false;

				index++;
			}

			return true;
		}

		/// <summary>
		/// Determines whether the end of this instance matches any of the specified strings.
		/// </summary>
		/// <param name="instance">The instance.</param>
		/// <param name="comparison">A <see cref="StringComparison"/> value that specifies how 
		/// the strings will be compared. </param>
		/// <param name="fragments">A sequence of strings to be compared to the end of this instance.</param>
		public static bool EndsWith( this string instance, StringComparison comparison, params string[] fragments )
		{
			if ( fragments == null )
				throw new ArgumentNullException( "fragments" );

			// Chosen once before the loop; an undefined comparison value throws before any
			// fragment is checked.
			StringComparerDelegate compareAt = GetStringComparerDelegate( comparison );

			int currentIndex = instance.Length;

			for ( int fragmentIndex = fragments.Length - 1; fragmentIndex >= 0;
				fragmentIndex-- )
			{
				string fragment = fragments[ fragmentIndex ];

				if ( !string.IsNullOrEmpty( fragment ) )
				{
					currentIndex -= fragment.Length;

					// Compares fragment.Length characters of the instance from currentIndex; the
					// running offset keeps that span inside the string.
					if ( currentIndex < 0 ||
						compareAt( instance, currentIndex, fragment, 0 ) != 0 )
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Returns 0 on a match. Compares s2.Length characters of s1 from index1, so index2 must be
		/// 0 for the ranges to fit.
		/// </summary>
		private delegate int StringComparerDelegate( string s1, int index1, 
			string s2, int index2 );

		/// <exception cref="InvalidEnumArgumentException"><paramref name="comparison" /> is not a <see cref="StringComparison" />value.</exception>
		private static StringComparerDelegate GetStringComparerDelegate( 
			StringComparison comparison )
		{
			switch( comparison )
			{
				case StringComparison.CurrentCulture:
					return delegate( string s1, int i1, string s2, int i2 ) { 
						return CultureInfo.CurrentCulture.CompareInfo.Compare( s1, i1, s2.Length, s2, i2, s2.Length, CompareOptions.None ); };

				case StringComparison.CurrentCultureIgnoreCase:
					return delegate( string s1, int i1, string s2, int i2 ) { 
						return CultureInfo.CurrentCulture.CompareInfo.Compare( s1, i1, s2.Length, s2, i2, s2.Length, CompareOptions.IgnoreCase ); };

				case StringComparison.InvariantCulture:
					return delegate( string s1, int i1, string s2, int i2 ) { 
						return CultureInfo.InvariantCulture.CompareInfo.Compare( s1, i1, s2.Length, s2, i2, s2.Length, CompareOptions.None ); };

				case StringComparison.InvariantCultureIgnoreCase:
					return delegate( string s1, int i1, string s2, int i2 ) { 
						return CultureInfo.InvariantCulture.CompareInfo.Compare( s1, i1, s2.Length, s2, i2, s2.Length, CompareOptions.IgnoreCase ); };

				case StringComparison.Ordinal:
					return delegate( string s1, int i1, string s2, int i2 ) { 
						// CompareOptions.Ordinal must be used alone; the culture does not affect
						// the result.
						return CultureInfo.InvariantCulture.CompareInfo.Compare( s1, i1, s2.Length, s2, i2, s2.Length, CompareOptions.Ordinal ); };

				case StringComparison.OrdinalIgnoreCase:
					return delegate( string s1, int i1, string s2, int i2 ) { 
						return CultureInfo.InvariantCulture.CompareInfo.Compare( s1, i1, s2.Length, s2, i2, s2.Length, CompareOptions.OrdinalIgnoreCase ); };

				default:
					throw new InvalidEnumArgumentException( "comparison", 
						(int) comparison, typeof( StringComparison ) );
			}
		}
	}
}

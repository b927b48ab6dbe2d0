using System;
using System.Security;
using System.Text;

namespace Evrania.Services.Common
{
	/// <summary>
	/// String helpers behind the System.StringExtensions methods and the command-line parser.
	/// </summary>
	public static class StringUtils
	{
		/// <summary>
		/// Encodes the UTF-8 bytes of the string as base64.
		/// </summary>
		public static string Base64Encode(string s)
		{
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(s));
		}

		/// <summary>
		/// Decodes a base64 string into the UTF-8 text it holds.
		/// </summary>
		public static string Base64Decode(string s)
		{
			return Encoding.UTF8.GetString(Convert.FromBase64String(s));
		}

		/// <summary>
		/// Case-insensitive equality.
		/// </summary>
		public static bool CiEquals(string a, string b)
		{
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// True for null, empty or white space only.
		/// </summary>
		public static bool IsNullOrBlank(string s)
		{
			return string.IsNullOrWhiteSpace(s);
		}

		/// <summary>
		/// Replaces every occurrence of <paramref name="pattern"/>, compared as <paramref name="comparisonType"/> says.
		/// </summary>
		public static string Replace(string s, string pattern, string replacement, StringComparison comparisonType)
		{
			if (string.IsNullOrEmpty(s) || string.IsNullOrEmpty(pattern))
				return s;

			StringBuilder result = new StringBuilder();
			int start = 0;
			int index;
			while ((index = s.IndexOf(pattern, start, comparisonType)) >= 0)
			{
				result.Append(s, start, index - start).Append(replacement);
				start = index + pattern.Length;
			}
			return result.Append(s, start, s.Length - start).ToString();
		}

		/// <summary>
		/// The string without leading and trailing white space.
		/// </summary>
		public static string Tight(string value)
		{
			return value == null ? null : value.Trim();
		}

		/// <summary>
		/// Copies the string into a read-only <see cref="SecureString"/>.
		/// </summary>
		public static SecureString ToSecureString(string value)
		{
			SecureString secure = new SecureString();
			if (value != null)
			{
				foreach (char c in value)
					secure.AppendChar(c);
			}
			secure.MakeReadOnly();
			return secure;
		}
	}
}

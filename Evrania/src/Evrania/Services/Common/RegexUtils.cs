using System.Text.RegularExpressions;

namespace Evrania.Services.Common
{
	/// <summary>
	/// Helper utility class to parse built-in types from a regular expression <see cref="Group"/> instance.
	/// </summary>
	public static class RegexUtils
	{
		/// <see cref="int.Parse(String)"/>
		public static int ParseInt( Group group )
		{
			// Culture-sensitive int.Parse; a non-numeric or out-of-range capture throws.
			return int.Parse( group.Value );
		}

		/// <see cref="int.Parse(String)"/>
		public static int ParseInt( Group group, int defaultValue )
		{
			// Only an unmatched group yields the default; a group that matched an empty string
			// still reaches the parse and throws.
			if ( !group.Success )
			{
				return defaultValue;
			}

			return ParseInt( group );
		}

		/// <see cref="int.Parse(String)"/>
		public static int? ParseNullableInt( Group group )
		{
			if ( group.Success )
			{
				return ParseInt( group );
			}

			return null;
		}

		/// <see cref="System.String.Format(String, Object)"/>
		public static string ParseString( Group group, string defaultValue )
		{
			if ( !group.Success )
			{
				return defaultValue;
			}

			return group.Value;
		}
	}
}

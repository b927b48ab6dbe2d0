using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Evrania.Services.Common
{
	/// <summary>
	/// Parses the LDAP (ASN.1 GeneralizedTime) date format: yyyyMMddHH[mm[ss]][.fraction](Z|+hhmm|-hhmm),
	/// for example 20240131120000.0Z. A value with a zone comes back in UTC; one without comes back as given.
	/// </summary>
	public static class LdapDateTimeParser
	{
		private static readonly Regex s_format = new Regex(
			@"^(\d{4})(\d{2})(\d{2})(\d{2})(\d{2})?(\d{2})?(?:[.,](\d+))?(Z|[+-]\d{2}(?:\d{2})?)?$",
			RegexOptions.Compiled | RegexOptions.CultureInvariant);

		public static DateTime Parse(string date)
		{
			Match match = s_format.Match(date == null ? string.Empty : date.Trim());
			if (!match.Success)
				throw new FormatException("Not an LDAP date: " + date);

			DateTime result = new DateTime(Int(match, 1), Int(match, 2), Int(match, 3), Int(match, 4), 0, 0,
				match.Groups[8].Success ? DateTimeKind.Utc : DateTimeKind.Unspecified);

			// The fraction belongs to the last unit given: hour, minute or second.
			double fraction = match.Groups[7].Success ? double.Parse("0." + match.Groups[7].Value, CultureInfo.InvariantCulture) : 0;
			if (match.Groups[6].Success)
				result = result.AddMinutes(Int(match, 5)).AddSeconds(Int(match, 6) + fraction);
			else if (match.Groups[5].Success)
				result = result.AddMinutes(Int(match, 5) + fraction);
			else
				result = result.AddHours(fraction);

			string zone = match.Groups[8].Value;
			if (zone.Length > 1)
			{
				TimeSpan offset = new TimeSpan(int.Parse(zone.Substring(1, 2), CultureInfo.InvariantCulture),
					zone.Length > 3 ? int.Parse(zone.Substring(3, 2), CultureInfo.InvariantCulture) : 0, 0);
				result = zone[0] == '+' ? result - offset : result + offset;
			}
			return result;
		}

		private static int Int(Match match, int group)
		{
			return int.Parse(match.Groups[group].Value, CultureInfo.InvariantCulture);
		}
	}
}

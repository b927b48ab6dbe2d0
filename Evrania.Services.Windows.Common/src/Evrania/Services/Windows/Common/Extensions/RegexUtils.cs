using System;
using System.Text.RegularExpressions;

namespace Evrania.Services.Windows.Common.Extensions
{
    /// <summary>
    /// Utility methods for simplifying common regex group parsing scenarios, providing safe and concise parsing of integer and string values from matched groups.
    /// </summary>
    /// <remarks>
    /// Use this static class to avoid repetitive patterns when extracting and parsing values from <see cref="System.Text.RegularExpressions.Match"/> groups, especially in date and number parsing logic.
    /// All methods are thread-safe.
    /// </remarks>
    /// <example>
    /// <code>
    /// Match match = Regex.Match("There are 456 cats", @"(?<number>\d+)");
    /// if (match.Success)
    /// {
    ///     int count = RegexUtils.ParseInt(match.Groups["number"]);
    ///     Console.WriteLine(count); // Outputs: 456
    /// }
    /// </code>
    /// </example>
    public static class RegexUtils
    {
        /// <summary>
        /// Parses an integer from a <see cref="System.Text.RegularExpressions.Group"/>, using a standard parse. Does not handle exceptions
        /// on group failure or invalid input; does not apply date heuristics or range transformations. Use in contexts where invalid
        /// input is impossible based on the matching pattern.
        /// </summary>
        /// <param name="group">The regex group to parse (must be valid).</param>
        /// <returns>The parsed integer value.</returns>
        public static int ParseInt(Group group)
        {
            // int.Parse throws on an empty or non-numeric value, so a group that did not match
            // (empty Value) throws here instead of yielding zero.
            return int.Parse(group.Value);
        }

        /// <summary>
        /// Parses an integer from a <see cref="System.Text.RegularExpressions.Group"/> if it matched, or returns a specified default value otherwise.
        /// </summary>
        /// <param name="group">The regex group for which to parse the integer.</param>
        /// <param name="defaultValue">The value to return if the group did not match.</param>
        /// <returns>The parsed integer value if the group matched; otherwise, <paramref name="defaultValue"/>.</returns>
        public static int ParseInt(Group group, int defaultValue)
        {
            // The default applies only when the group did not match; a matched but non-numeric
            // group still throws from the parse.
            return group.Success ? ParseInt(group) : defaultValue;
        }

        /// <summary>
        /// Parses an integer from a <see cref="System.Text.RegularExpressions.Group"/>, returning <c>null</c> if the group did not match.
        /// </summary>
        /// <param name="group">The regex group for which to parse the integer.</param>
        /// <returns>The parsed integer value, or <c>null</c> if the group did not match.</returns>
        public static int? ParseNullableInt(Group group)
        {
            // Returning null lets callers tell an absent optional field apart from an explicit
            // zero.
            return group.Success ? (int?)ParseInt(group) : null;
        }

        /// <summary>
        /// Returns the string value from a <see cref="System.Text.RegularExpressions.Group"/> if it matched; otherwise, returns a provided default string.
        /// </summary>
        /// <param name="group">The regex group from which to extract the string value.</param>
        /// <param name="defaultValue">The string to return if the group did not match.</param>
        /// <returns>The group's string value if matched; otherwise, <paramref name="defaultValue"/>.</returns>
        public static string ParseString(Group group, string defaultValue)
        {
            // A group that matched the empty string counts as matched, so it returns an empty
            // string, not the default.
            return group.Success ? group.Value : defaultValue;
        }
    }
}

using System.Text.RegularExpressions;

namespace System
{
    /// <summary>
    /// Helpers the service parts share (callers write <c>using Utils = System.Utils</c>).
    /// </summary>
    public static partial class Utils
    {
        private static readonly Regex SubjectPrefix = new Regex(@"^\s*(re|fw|fwd)\s*:\s*", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        /// <summary>
        /// The subject without its reply and forward prefixes ("RE: FW: Report" gives "Report").
        /// </summary>
        public static string NormalizeSubject(string subject)
        {
            if (subject == null)
            {
                return null;
            }

            var normalized = subject;
            while (SubjectPrefix.IsMatch(normalized))
            {
                normalized = SubjectPrefix.Replace(normalized, string.Empty, 1);
            }

            return normalized.Trim();
        }
    }
}

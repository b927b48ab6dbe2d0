using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows.Media;
using Evrania.Services.Outlook.Extension.Common;

namespace Evrania.Services.Outlook.UI.Infrastructure
{
    /// <summary>
    /// String helpers of the services: token and query text, HTML text.
    /// </summary>
    public static class StringExtensions
    {
        private const string MTokenWord = "MTOKEN:";

        /// <summary>
        /// A message token without its "MTOKEN:" word (any case), as the secure-message calls take it.
        /// </summary>
        public static string TrimMTokenWord(this string token)
        {
            if (token != null && token.StartsWith(MTokenWord, StringComparison.OrdinalIgnoreCase))
            {
                return token.Substring(MTokenWord.Length);
            }

            return token;
        }

        /// <summary>
        /// The text with its leading prefix removed, repeated while it still starts with it (any case).
        /// </summary>
        public static string TrimStart(this string text, string prefix)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(prefix))
            {
                return text;
            }

            while (text.StartsWith(prefix, StringComparison.InvariantCultureIgnoreCase))
            {
                text = text.Substring(prefix.Length);
            }

            return text;
        }

        public static string HtmlEncode(this string text)
        {
            return WebUtility.HtmlEncode(text);
        }

        /// <summary>
        /// Whether the values hold the filters: Any (or AnyCaseInsensitive, ignoring case) when some value contains
        /// some filter, All when every filter is contained in some value. No values match nothing.
        /// </summary>
        public static bool SafeContains(this IEnumerable<string> values, IEnumerable<string> filters, ContainsMatch match)
        {
            if (values == null || filters == null)
            {
                return false;
            }

            var comparison = match == ContainsMatch.AnyCaseInsensitive ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            var texts = values.Where(v => v != null).ToList();
            Func<string, bool> found = filter => filter != null && texts.Any(v => v.IndexOf(filter, comparison) >= 0);
            return match == ContainsMatch.All ? filters.All(found) : filters.Any(found);
        }
    }

    /// <summary>
    /// Colour blending for the themes.
    /// </summary>
    public static class ColorExtensions
    {
        /// <summary>
        /// The colour the ratio of the way from this one to the other (0: this one, 1: the other), channel by channel.
        /// </summary>
        public static Color Lerp(this Color from, Color to, float ratio)
        {
            return Color.FromArgb(
                Lerp(from.A, to.A, ratio),
                Lerp(from.R, to.R, ratio),
                Lerp(from.G, to.G, ratio),
                Lerp(from.B, to.B, ratio));
        }

        private static byte Lerp(byte from, byte to, float ratio)
        {
            return (byte)Math.Round(from + (to - from) * ratio);
        }
    }
}

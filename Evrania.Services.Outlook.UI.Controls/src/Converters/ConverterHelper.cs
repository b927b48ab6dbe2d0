using System.Text.RegularExpressions;
using Evrania.Services.Outlook.Extension.Common;

namespace Evrania.Services.Outlook.UI.Controls.Converters
{
    /// <summary>
    /// Formats message values for one-line display in the lists: a subject or preview without its line breaks, and a
    /// size in bytes as a short text.
    /// </summary>
    public static class ConverterHelper
    {
        /// <summary>
        /// Each line break (CR LF, CR or LF) inside the text becomes one space; null stays null.
        /// </summary>
        public static string StripInlineReturn(this string text)
        {
            return text == null ? null : Regex.Replace(text, "\r\n|\r|\n", " ");
        }

        /// <summary>
        /// The size in the SI units of <see cref="ByteFormat"/>, e.g. 1536 gives "1.5 kB".
        /// </summary>
        public static string ByteSize(this long bytes)
        {
            return ByteFormat.ToString((ulong)bytes, ByteFormat.Standard.SI);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Evrania.Services.Outlook.SmartCompose.Settings;

namespace Evrania.Services.Outlook.SmartCompose
{
    /// <summary>
    /// Picks the keyword to search for from the body being typed. The last words of the body count: where the body
    /// names a kind of item ("the budget spreadsheet", "attached the invoice") the word beside that name is searched
    /// for that kind; otherwise the last word of the minimum token length is searched as text. A keyword once searched
    /// is not offered again until Reset.
    /// </summary>
    public class BodyKeywordScanner
    {
        private static readonly Regex WordPattern = new Regex(@"\w+", RegexOptions.Compiled);

        private static readonly Dictionary<string, BodyKeywordType> KindWords = new Dictionary<string, BodyKeywordType>(StringComparer.OrdinalIgnoreCase)
        {
            { "attach", BodyKeywordType.Attach },
            { "attached", BodyKeywordType.Attach },
            { "attachment", BodyKeywordType.Attach },
            { "file", BodyKeywordType.File },
            { "files", BodyKeywordType.File },
            { "document", BodyKeywordType.Document },
            { "documents", BodyKeywordType.Document },
            { "image", BodyKeywordType.Image },
            { "images", BodyKeywordType.Image },
            { "picture", BodyKeywordType.Image },
            { "photo", BodyKeywordType.Image },
            { "spreadsheet", BodyKeywordType.Spreadsheet },
            { "spreadsheets", BodyKeywordType.Spreadsheet },
            { "presentation", BodyKeywordType.Presentation },
            { "presentations", BodyKeywordType.Presentation },
            { "slides", BodyKeywordType.Presentation },
            { "zip", BodyKeywordType.Zip },
            { "txt", BodyKeywordType.TextFile }
        };

        private readonly List<BodyKeyword> _usedKeywords = new List<BodyKeyword>();

        /// <summary>
        /// The keyword to search for next, or null when the body offers none that was not searched already.
        /// </summary>
        public BodyKeyword? GetKeyword(string body)
        {
            if (string.IsNullOrWhiteSpace(body))
            {
                return null;
            }

            var words = WordPattern.Matches(body).Cast<Match>().ToList();
            for (var i = words.Count - 1; i >= 0; i--)
            {
                BodyKeywordType type;
                if (!KindWords.TryGetValue(words[i].Value, out type))
                {
                    continue;
                }

                // The word before the kind's name ("budget spreadsheet"), else the one after it ("attached invoice").
                var searchWord = IsSearchWord(words, i - 1) ? words[i - 1] : IsSearchWord(words, i + 1) ? words[i + 1] : null;
                if (searchWord == null)
                {
                    continue;
                }

                var start = Math.Min(searchWord.Index, words[i].Index);
                var end = Math.Max(searchWord.Index + searchWord.Length, words[i].Index + words[i].Length);
                var keyword = new BodyKeyword(searchWord.Value, type, body.Substring(start, end - start));
                if (!IsUsed(keyword))
                {
                    return keyword;
                }
            }

            for (var i = words.Count - 1; i >= 0; i--)
            {
                if (!IsSearchWord(words, i))
                {
                    continue;
                }

                var keyword = new BodyKeyword(words[i].Value, BodyKeywordType.Text, words[i].Value);
                if (!IsUsed(keyword))
                {
                    return keyword;
                }
            }

            return null;
        }

        /// <summary>
        /// Whether the body holds a word long enough to search for.
        /// </summary>
        public bool CanSearchBody(string body)
        {
            if (string.IsNullOrWhiteSpace(body))
            {
                return false;
            }

            var words = WordPattern.Matches(body).Cast<Match>().ToList();
            return Enumerable.Range(0, words.Count).Any(i => IsSearchWord(words, i));
        }

        /// <summary>
        /// Records a searched keyword; whether it found anything or not, it is not offered again until Reset.
        /// </summary>
        public void AddUsedKeyword(BodyKeyword bodyKeyword, bool resultsFound)
        {
            if (!IsUsed(bodyKeyword))
            {
                _usedKeywords.Add(bodyKeyword);
            }
        }

        /// <summary>
        /// Forgets the searched keywords (the body was cleared).
        /// </summary>
        public void Reset()
        {
            _usedKeywords.Clear();
        }

        /// <summary>
        /// The HTML body with the keyword's text (whole words, any case) replaced by the text given; without a
        /// keyword text, the text is added at the end of the body.
        /// </summary>
        public static string ReplaceKeywordWithText(string html, BodyKeyword bodyKeyword, string text)
        {
            var encodedText = WebUtility.HtmlEncode(text ?? string.Empty);
            html = html ?? string.Empty;

            if (string.IsNullOrWhiteSpace(bodyKeyword.ExactText))
            {
                var bodyEnd = html.LastIndexOf("</body>", StringComparison.OrdinalIgnoreCase);
                return bodyEnd < 0 ? html + encodedText : html.Insert(bodyEnd, encodedText);
            }

            return Regex.Replace(html, @"\b" + Regex.Escape(bodyKeyword.ExactText) + @"\b", encodedText.Replace("$", "$$"), RegexOptions.IgnoreCase);
        }

        private static bool IsSearchWord(IList<Match> words, int index)
        {
            return index >= 0
                && index < words.Count
                && words[index].Length >= SmartComposeSettings.MinimumTokenLength
                && !KindWords.ContainsKey(words[index].Value);
        }

        private bool IsUsed(BodyKeyword bodyKeyword)
        {
            return _usedKeywords.Any(used => used.Type == bodyKeyword.Type && string.Equals(used.Value, bodyKeyword.Value, StringComparison.OrdinalIgnoreCase));
        }
    }
}

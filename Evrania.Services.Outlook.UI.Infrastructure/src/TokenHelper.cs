/*
 * Splits Muse search text into field-qualified tokens and plain keywords. A balancing-group regex
 * finds segments that hold a colon, with optional single-level parenthesized groups. Each segment
 * becomes a TokenData with start and end offsets, which callers look up by caret position and edit
 * through GetCurrentToken, GetPreviousToken and UpdateToken. GetSearchKeywords turns tokens into
 * values with their qualifier removed and hands the leftover text to MuseTools for plain keywords.
 * The remaining helpers test for and strip field qualifiers and logical operators.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Evrania.Services.Outlook.Extension.ArchiveSearch.Muse;
using Evrania.Services.Outlook.Extension.Common;

namespace Evrania.Services.Outlook.UI.Infrastructure
{
    public class TokenHelper
    {
        private static List<string> _museFieldQualifiers = new List<string> { "to:", "from:", "with:", "subject:" };
        private static List<string> _inlineMuseFieldQualifiers = new List<string> { "body:", "files:" };
        /// <summary>
        /// Entries keep their surrounding spaces so the untrimmed comparison in
        /// IsMuseLogicalOperator matches only spaced operators; " -" has only a leading space,
        /// which fits a negated term such as " -word".
        /// </summary>
        private static List<string> _museLogicalOperators = new List<string> { " and ", " or ", " -" };
        /// <summary>
        /// The first alternative matches colon-bearing text followed by one or more parenthesized
        /// groups without nesting, using the Open and Close-Open balancing groups; the second
        /// matches colon-bearing text with no parentheses. Because [^()]+ also takes spaces and
        /// colons, "from:ann subject:x" is matched as a single token.
        /// </summary>
        private const string _matchPattern = "([^()]+:[^()]+((?'Open'\\()[^()]+(?'Close-Open'\\))[^()]*)+|[^()]+:[^()]+)";
        /// <summary>
        /// The lazy quantifier ends each match at the first ")", so "(a) b (c)" yields two matches,
        /// not one span from the first "(" to the last ")".
        /// </summary>
        private const string _splitPattern = @"\(.*?\)";

        /// <summary>
        /// No IgnoreCase is passed where this pattern is used, so "AND" is not split; the \b
        /// anchors keep words such as "band" or "order" whole.
        /// </summary>
        private const string _logicalOperatorsSplitPattern = @"(?<=\s)*\band\b\s|(?<=\s)*\bor\b\s|\s-";

        public static bool IsInlineMuseFieldQualifier(string keyword)
        {
            // The keyword is trimmed before the comparison, so it must be non-null.
            return _inlineMuseFieldQualifiers.Any(q => string.Compare(q, keyword.Trim(), StringComparison.InvariantCultureIgnoreCase) == 0);
        }

        public static bool IsMuseLogicalOperator(string keyword, bool trimmed = false)
        {
            // With trimmed set, the keyword is compared to "and", "or" and "-"; otherwise it must
            // include the spaces, as in " and ".
            return trimmed
                     ? _museLogicalOperators.Any(q => string.Compare(q.Trim(), keyword, StringComparison.InvariantCultureIgnoreCase) == 0)
                     : _museLogicalOperators.Any(q => string.Compare(q, keyword, StringComparison.InvariantCultureIgnoreCase) == 0);
        }

        public static bool IsMuseFieldQualifier(string keyword)
        {
            return _museFieldQualifiers.Any(q => string.Compare(q, keyword.Trim(), StringComparison.InvariantCultureIgnoreCase) == 0);
        }

        public static bool StartsWithMuseFieldQualifier(string text)
        {
            text = text.Trim();
            return _museFieldQualifiers.Any(q => text.StartsWith(q, StringComparison.InvariantCultureIgnoreCase));
        }

        public static bool StartsWithInlineMuseFieldQualifier(string text)
        {
            // Unlike StartsWithMuseFieldQualifier, the text is not trimmed first, so leading
            // spaces make this return false.
            return _inlineMuseFieldQualifiers.Any(q => text.StartsWith(q, StringComparison.InvariantCultureIgnoreCase));
        }

        public static string RemoveMuseFieldQualifier(string text, out string qualifier)
        {
            text = text.Trim();
            // Find returns the first qualifier in list order that prefixes the text; when none
            // does, the qualifier is the empty string.
            qualifier = _museFieldQualifiers.Find(q => text.StartsWith(q, StringComparison.InvariantCultureIgnoreCase)) ?? string.Empty;
            return text.TrimStart(qualifier).Trim();
        }

        public static string RemoveInlineMuseFieldQualifier(string text, out string qualifier)
        {
            qualifier = _inlineMuseFieldQualifiers.Find(q => text.StartsWith(q, StringComparison.InvariantCultureIgnoreCase)) ?? string.Empty;
            return text.TrimStart(qualifier).Trim();
        }

        public static string GetMuseText(string text)
        {
            var regex = new Regex(_matchPattern, RegexOptions.IgnoreCase);
            var match = regex.Match(text);
            // Group 1 wraps the whole pattern, so its first capture is the matched text; with no
            // match there are no captures and the empty m.Value comes back.
            return GetValueFromMatch(match);
        }

        public static string GetMuseTextWithParanthesis(string text)
        {
            var regex = new Regex(_matchPattern, RegexOptions.IgnoreCase);
            var match = regex.Match(text);
            // Returns the full first match, parentheses included, or an empty string when nothing
            // matches.
            return match.Value;
        }

        public static List<TokenData> GetTokensFromString(string text)
        {
            var regex = new Regex(_matchPattern, RegexOptions.IgnoreCase);
            var matches = regex.Matches(text);
            // One TokenData per regex match, in order of position within the text.
            List<TokenData> tokens = matches.Cast<Match>()
                .Select(match => GetTokenFromMatch(match)).ToList();

            return tokens;
        }

        public static List<string> GetSearchKeywords(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                // Blank or null input gives null rather than an empty list, so callers must check
                // for null.
                return null;
            }

            var tokens = GetTokensFromString(text);
            if (!tokens.Any())
            {
                // With no qualified segment, the whole text is handed to MuseTools as plain
                // keywords.
                return MuseTools.ExtractTokensFromQueryText(text);
            }

            var list = new List<string>();
            foreach (var t in tokens)
            {
                var data = GetDataFromToken(t);
                // A token whose value is blank stays in the text and so reaches the MuseTools pass
                // below.
                if (!string.IsNullOrWhiteSpace(data))
                {
                    list.Add(data);
                    //// Remove token from text after adding it to the key words
                    text = text.Replace(t.Token, String.Empty);
                }
            }

            //// Extract default keywords from what is left of the text after removing the tokens
            var defaultKeywords = MuseTools.ExtractTokensFromQueryText(text);
            list.AddRange(defaultKeywords);

            return list;
        }

        private static string GetDataFromToken(TokenData token)
        {
            // A null token yields null, which the blank check in GetSearchKeywords skips.
            if (token == null)
            {
                return null;
            }

            string qualifier;
            var text = GetMuseText(token.Token);
            return RemoveMuseFieldQualifier(text, out qualifier);
        }

        public static string GetStringFromTokens(IEnumerable<TokenData> tokens)
        {
            var sb = new StringBuilder();
            foreach (var t in tokens)
            {
                // StringBuilder.Append(object) adds each token's ToString result, with no
                // separator.
                sb.Append(t);
            }
            return sb.ToString();
        }

        public static void UpdateToken(int lastSelectedPosition, int currentIndex, string text, List<TokenData> tokens)
        {
            var current = GetCurrentToken(currentIndex, tokens);
            if (current != null)
            {
                // Only the text changes; StartIndex stays as it was.
                current.Token = text;
            }
            else
            {
                // Blank text gives a zero-length token that starts and ends at
                // lastSelectedPosition.
                var length = string.IsNullOrWhiteSpace(text) ? 0 : text.Length;
                tokens.Add(TokenData.CreateToken(text, lastSelectedPosition, lastSelectedPosition + length));
            }
        }

        public static TokenData GetPreviousToken(int currentIndex, List<TokenData> tokens)
        {
            // Looks at positions currentIndex-1 down to 0 and returns the first token covering one
            // of them. Because token ranges include their end, a caret inside a token finds that
            // same token; only at the token's start is the earlier token reached.
            while (currentIndex-- > 0)
            {
                var token = GetCurrentToken(currentIndex, tokens);
                if (token != null)
                {
                    return token;
                }
            }

            return null;
        }

        public static TokenData GetCurrentToken(int currentIndex, List<TokenData> tokens)
        {
            // Ranges run from StartIndex to StartIndex + Length inclusive, so a caret just after a
            // token still counts as in it. Where two tokens touch, descending order makes the
            // later one win: with tokens at 0 ("to:a", length 4) and 4, index 4 returns the one at
            // 4.
            var ordered = tokens.OrderByDescending(t => t.StartIndex);
            var current = ordered.FirstOrDefault(token => currentIndex >= token.StartIndex
                                                          && currentIndex <= token.StartIndex + token.Token.Length);

            return current;
        }

        /// <summary>
        /// This will strip leading logical operators and parenthesis and return the part of the text at the selection.
        /// </summary>
        /// <param name="currentText"></param>
        /// <param name="selectionStart"></param>
        public static string GetCurrentToken(string currentText, int selectionStart)
        {
            if (string.IsNullOrWhiteSpace(currentText))
            {
                return string.Empty;
            }

            var regex = new Regex(_splitPattern);
            // The split removes parenthesized groups, leaving the text outside them as pieces.
            var textsLeft = regex.Split(currentText);
            if (textsLeft.Any(n => !string.IsNullOrWhiteSpace(n)))
            {
                string text = null;
                foreach (var s in textsLeft)
                {
                    if (!string.IsNullOrWhiteSpace(s))
                    {
                        // IndexOf finds the first occurrence, so a piece repeated in the text is
                        // placed at its first position.
                        var index = currentText.IndexOf(s, StringComparison.Ordinal);
                        // A selectionStart of -1 takes the first non-blank piece; otherwise the
                        // caret must lie after the piece's start and no later than its end.
                        if (selectionStart == -1 || (selectionStart > index && selectionStart <= (index + s.Length)))
                        {
                            text = s;
                            break;
                        }
                    }
                }

                if (text != null)
                {
                    foreach (var op in _museLogicalOperators)
                    {
                        var op1 = op.TrimStart();
                        // The operators are trimmed to "and", "or" and "-" and stripped from the
                        // front in list order, so after "and" and "or" are removed a following "-"
                        // is removed too.
                        text = text.TrimStart(op1);
                    }

                    return text.Trim('(').Trim(')');
                }
            }

            /////////////// Text has either only strings, or has strings and paranthesis ////////
            var tokens = GetTokensFromString(currentText);
            if (tokens.Any())
            {
                var token = GetCurrentToken(selectionStart, tokens);
                if (token != null)
                {
                    return token.Token.Trim('(').Trim(')');
                }
            }

            return string.Empty;
        }

        public static string RemoveLogicalOperators(string text)
        {
            var regex = new Regex(_logicalOperatorsSplitPattern);
            var textsLeft = regex.Split(text);
            // For example "a and b -c" splits into "a ", "b" and "c", which are trimmed and joined
            // as "a b c".
            textsLeft = textsLeft.Select(n => n.Trim()).Where(n => !string.IsNullOrEmpty(n)).ToArray();
            if (textsLeft.Any())
            {
                return string.Join(" ", textsLeft).Trim();
            }

            return string.Empty;
        }

        private static TokenData GetTokenFromMatch(Match m)
        {
            if (!string.IsNullOrEmpty(m.Value))
            {
                // The token's end offset is exclusive: m.Index + m.Length.
                return TokenData.CreateToken(m.Value, m.Index, m.Index + m.Length);
            }

            var caption = string.Empty;
            for (int i = 0; i < m.Groups.Count; i++)
            {
                if (!string.IsNullOrEmpty(m.Groups[i].Value))
                {
                    caption = m.Groups[i].Value;
                    break;
                }
            }

            if (!string.IsNullOrEmpty(caption))
            {
                // The caption is placed so that it ends at m.Index, starting caption.Length
                // characters earlier.
                var startIndex = m.Index - caption.Length;
                return TokenData.CreateToken(caption, startIndex, m.Index);
            }

            // TokenData.Empty is returned when neither the match nor any group has text.
            return TokenData.Empty;
        }

        private static string GetValueFromMatch(Match m)
        {
            if (m.Groups.Count > 1)
            {
                var g = m.Groups[1];
                if (g.Captures.Count > 0)
                {
                    return g.Captures[0].Value;
                }
            }

            return m.Value;
        }
    }
}

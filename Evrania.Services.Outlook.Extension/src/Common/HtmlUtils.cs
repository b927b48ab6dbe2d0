namespace Evrania.Services.Outlook.Extension.Common
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Web;

    using Evrania.Services.Outlook.Extension.AsyncOperations;

    /// <summary>
    /// Html Utils Class
    /// </summary>
    public class HtmlUtils
    {
        /// <summary>
        /// This matches a whole img tag whose src is quoted with either quote style. Group 1 is the
        /// URL without its quotes.
        /// </summary>
        private static string RegexImgSrc = @"<img\s[^>]*?src\s*=\s*['\""]([^'\""]*?)['\""][^>]*?>";

        /// <summary>
        /// Browser compatibility mode for Edge
        /// </summary>
        public const string BrowserCompatibilityEdge = "edge";

        /// <summary>
        /// Browser compatibility mode for none
        /// </summary>
        public const string BrowserCompatibilityNone = "";

        /// <summary>
        /// Character encoding for UTF-8
        /// </summary>
        public const string EncodingCharsetUtf8 = "UTF-8";

        /// <summary>
        /// Character encoding for none
        /// </summary>
        public const string EncodingCharsetNone = "";

        /// <summary>
        /// Query strings are dropped at this character before the extension check in IsUrlValid.
        /// </summary>
        private static char WebQuerySeparator = '?';

        /// <summary>
        /// Merge Html Documents
        /// </summary>
        /// <param name="htmlDocuments">Html Documents</param>
        /// <param name="progressnotifier">Action object</param>
        /// <param name="cancellationToken">Cancellation Token</param>
        /// <param name="pauseToken">Pause Token </param>
        /// <returns>Task with Merged html output</returns>
        public static async Task<string> MergeDocuments(
            IEnumerable<string> htmlDocuments,
            Action<int> progressnotifier,
            CancellationToken cancellationToken,
            PauseToken pauseToken)
        {
            // A null sequence gives null, but an empty sequence gives an empty string.
            if (htmlDocuments == null)
            {
                return null;
            }

            var documents = htmlDocuments.ToList();

            // The capacity is the total length of all parts, not an average, so the builder never
            // needs to grow. A null element throws here.
            var averageSize = documents.Sum(s => s.Length);

            var sb = new StringBuilder(averageSize);

            for (var i = 0; i < documents.Count; )
            {
                // The pause check runs before each append, so a pause takes effect between
                // documents.
                await pauseToken.WaitWhilePausedAsync();

                if (cancellationToken.IsCancellationRequested)
                {
                    // On cancellation, the documents appended so far are returned instead of
                    // throwing.
                    break;
                }

                var item = documents[i];

                // The progress callback gets the zero-based index of the document about to be
                // appended.
                progressnotifier?.Invoke(i);

                sb.Append(item);

                ++i;
            }

            return sb.ToString();
        }

        /// <summary>
        /// Find Tag index
        /// </summary>
        /// <param name="htmlDocument">Html Document</param>
        /// <param name="tag">Tag

        /// </param>
        /// <returns>Tag index</returns>
        public static int FindTagIndex(string htmlDocument, string tag)
        {
            if (string.IsNullOrWhiteSpace(htmlDocument) || string.IsNullOrWhiteSpace(tag))
            {
                return -1;
            }

            var tagLength = tag.Length;

            var documentLength = htmlDocument.Length;

            // This returns the index of the first character of the first match. Once at least one
            // tag character has matched, whitespace between characters is skipped. For example, "<
            // head" matches tag "<head" at the index of "<".
            for (var startPosition = 0; startPosition < documentLength; ++startPosition)
            {
                var sb = new StringBuilder(tagLength);

                for (var localPosition = 0; localPosition < documentLength; ++localPosition)
                {
                    var htmlPosition = startPosition + localPosition;

                    if (htmlPosition >= documentLength)
                    {
                        break;
                    }

                    var c = htmlDocument[htmlPosition];

                    // If whitespace is skipped after the last tag character, this indexing would
                    // run past the end of tag. That cannot happen here because a full match
                    // returns first.
                    if (c == tag[sb.Length])
                    {
                        sb.Append(c);
                    }
                    else
                    {
                        if (sb.Length > 0 && " \r\n\t".Contains(c))
                        {
                            continue;
                        }

                        break;
                    }

                    if (sb.ToString().Equals(tag))
                    {
                        return startPosition;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Gets the html with no image
        /// </summary>
        /// <param name="htmlSource">The html source</param>
        /// <param name="htmlModified">The html modified flag</param>
        /// <returns>sanitized html</returns>
        public static string GetNoImageHtml(string htmlSource, out bool htmlModified)
        {
            // Only the URL is removed from each img tag; the tag itself stays. For example,
            // src="a.png" becomes src="".
            string result = Regex.Replace(
                htmlSource,
                RegexImgSrc,
                Matcher,
                RegexOptions.IgnoreCase | RegexOptions.Multiline);

            // An ordinal inequality is enough to set the flag. A null htmlSource throws in
            // Regex.Replace.
            int compare = string.Compare(htmlSource, result, StringComparison.InvariantCulture);

            htmlModified = compare != 0;

            return result;
        }

        /// <summary>
        /// Checks if html contains images
        /// </summary>
        /// <param name="htmlSource">Html source</param>
        /// <returns>Whether html contains images</returns>
        public static bool HtmlContainsImages(string htmlSource)
        {
            // A null htmlSource throws in Regex.Match.
            Match match = Regex.Match(htmlSource, RegexImgSrc, RegexOptions.IgnoreCase | RegexOptions.Multiline);

            return match.Success;
        }

        /// <summary>
        /// When match to the regex pattern, replaces image link with string.Empty
        /// </summary>
        /// <param name="m">Match object</param>
        /// <returns>sanitized match value</returns>
        private static string Matcher(Match m)
        {
            if (m.Groups.Count < 2)
            {
                return m.Value;
            }

            string fullMatch = m.Groups[0].Value;
            string facebookUrl = m.Groups[1].Value;
            // Every occurrence of the URL text inside the tag is removed, not only the src value.
            // An empty URL leaves the tag unchanged.
            return string.IsNullOrEmpty(facebookUrl) ? fullMatch : fullMatch.Replace(facebookUrl, string.Empty);
        }

        /// <summary>
        /// Add new Meta tag to a given html document
        /// </summary>
        /// <param name="htmlSource">source code where meta tag will be appended</param>
        /// <param name="compMode">mode to append in the document</param>
        /// <returns>updated source document</returns>
        public static string GetCompatibleHtml(string htmlSource, string compMode)
        {
            if (string.IsNullOrWhiteSpace(htmlSource))
            {
                return htmlSource;
            }

            // For example, mode "edge" gives content "IE=edge". Because of the empty check in
            // AddMetaToHtml, an empty mode leaves the html unchanged.
            return AddMetaToHtml(htmlSource, "http-equiv", "X-UA-Compatible", "IE=" + compMode);
        }

        /// <summary>
        /// Add new charset encoding to a given html document without documenting the change to the supplied document.
        /// </summary>
        /// <param name="htmlSource">source code where encoding charset will be appended</param>
        /// <param name="charset">encoding charset to use</param>
        /// <returns>updated source document</returns>
        public static string GetCharsetEncodedHtml(string htmlSource, string charset)
        {
            if (string.IsNullOrWhiteSpace(htmlSource))
            {
                return htmlSource;
            }

            // An empty charset still produces "text/html;charset=", so the meta tag is added with
            // no charset value.
            return AddMetaToHtml(htmlSource, "http-equiv", "Content-Type", "text/html;charset=" + charset);
        }

        /// <summary>
        /// Add new Meta tag to a given html document
        /// </summary>
        /// <param name="htmlSource">source code where meta tag will be appended</param>
        /// <param name="metaKey">this is meta tag key attribute and should be unique</param>
        /// <param name="metaValue">meta tag key value</param>
        /// <param name="metaContent">is contents for the given meta tag</param>
        /// <returns>update source code</returns>
        internal static string AddMetaToHtml(string htmlSource, string metaKey, string metaValue, string metaContent)
        {
            bool requiredParamsMissing = string.IsNullOrWhiteSpace(htmlSource)
                                         || string.IsNullOrWhiteSpace(metaKey) || string.IsNullOrWhiteSpace(metaValue)
                                         || string.IsNullOrWhiteSpace(metaContent);

            if (requiredParamsMissing)
            {
                return htmlSource;
            }

            // This check tests only the key and the value prefix, not the content. An existing tag
            // with different content blocks adding a new one.
            bool metaTagAlreadyExist = IsMetaTagAlreadySetInHtml(htmlSource, metaKey, metaValue);
            if (metaTagAlreadyExist)
            {
                return htmlSource;
            }

            string metaTag = "<meta " + metaKey + "=\"" + metaValue + "\" content=\"" + metaContent + "\">";
            string[] htmlTagsHierarchy = { "head", "html" };

            // from head to html search for any html tag
            // once one tag is found, no need to find the others, since we want to add our new metatag to head
            int startIndex = -1;

            // find the start index
            Regex htmlOpenTagRegex;
            Match match;
            // This tries "head" first and then "html", stopping at the first one found. Afterwards
            // startIndex is 0 for head, and 1 when html was found or neither was.
            do
            {
                string tag = htmlTagsHierarchy[++startIndex];
                var openTagPattern = GetRegexPatternForHtmlOpenTag(tag);
                htmlOpenTagRegex = new Regex(
                    openTagPattern,
                    RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace
                    | RegexOptions.CultureInvariant);
                match = htmlOpenTagRegex.Match(htmlSource);
            }
            while (!match.Success && startIndex < htmlTagsHierarchy.Length - 1);

            // index from html tag where we found a matching open tag
            var hierarchyOpenTagIndex = startIndex;

            var openTags = string.Empty;
            // Reverse order because we removed tags that were not found
            htmlTagsHierarchy.Take(startIndex + 1).Reverse().ToList().ForEach(tag => { openTags += "<" + tag + ">"; });

            // exclude html tag
            var closeTags = string.Empty;
            // When neither tag is found, startIndex is 1, so closeTags is "</head>". The result is
            // "<html><head>meta</head>" + source.
            htmlTagsHierarchy.Take(hierarchyOpenTagIndex).Except(new[] { "html" }).ToList().ForEach(tag => { closeTags += "</" + tag + ">"; });

            if (match.Success)
            {
                // Only the first open tag is replaced. The matched tag text is re-emitted in
                // normalised form with no attributes.
                return htmlOpenTagRegex.Replace(htmlSource, openTags + metaTag, 1); // replace only first match
            }

            // if we didn't find any of parents tags, add all of them with meta tag
            if (!match.Success && startIndex >= htmlTagsHierarchy.Length - 1)
            {
                return openTags + metaTag + closeTags + htmlSource;
            }

            return htmlSource;
        }

        /// <summary>
        /// Gets a regex pattern to match html open tag including / or not  and \n or not, if empty spaces where added accidentaly
        /// </summary>
        /// <param name="tagName">html tag name</param>
        /// <returns>regex pattern containing tag name</returns>
        internal static string GetRegexPatternForHtmlOpenTag(string tagName)
        {
            // This matches "<tag>" with whitespace allowed after "<" or before ">". The "^?" is
            // optional and does not anchor the match. Attributes are not allowed, so "<html
            // lang=en>" does not match.
            return "^?(<" + tagName + ">)" + "|" + "^?(<)+\\s+(" + tagName + ">)"
                   + "|"
                   + "^?(<" + tagName + ")+\\s+(>)" + "|" + "^?(<)+\\s+(" + tagName + ")+\\s+(>)";
        }

        /// <summary>
        /// The value is inserted into the pattern unescaped and matched as a prefix. Characters
        /// that have regex meaning in the value change the pattern.
        /// </summary>
        internal static string GetRegexPatternForMetaTag(string metaKey, string metaValue)
        {
            // don't ignore "content" for the contentValue, because we wont to validate that one as well
            return @"(<meta)\s*?(" + metaKey + @")\s*=\s*['""](" + metaValue
                   + @"[^'""]*?)['""]\s*(content)\s*=\s*['""]([^'""]*?)['""][^>]*?>";
        }

        /// <summary>
        /// Checks if a given html source code contains given meta tag
        /// </summary>
        /// <param name="htmlSource">source code to be checked</param>
        /// <param name="metaKey">meta tag key</param>
        /// <param name="contentValue">meta tag key content</param>
        /// <returns>true if given meta tag is already present in html code</returns>
        internal static bool IsMetaTagAlreadySetInHtml(string htmlSource, string metaKey, string contentValue)
        {
            // check params
            if (string.IsNullOrWhiteSpace(htmlSource) || string.IsNullOrWhiteSpace(metaKey)
                || string.IsNullOrWhiteSpace(contentValue))
            {
                return false;
            }

            // check if html already contains this meta tag attribute
            Regex metaTagsRegex = new Regex(
                GetRegexPatternForMetaTag(metaKey, contentValue),
                RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace
                | RegexOptions.CultureInvariant);
            var result = metaTagsRegex.Match(htmlSource);

            return result.Success;
        }

        /// <summary>
        /// Checks the text is an HTML content.
        /// </summary>
        /// <param name="text">Plain text. </param>
        /// <returns><c>True</c> if Html Content; otherwise <c>False</c>. </returns>
        public static bool IsTextHtmlContent(string text)
        {
            // Text counts as HTML when encoding would change it. Plain text with "&", a quote, or
            // "<" also counts.
            return text != HttpUtility.HtmlEncode(text);
        }

        public static bool IsUrlValid(string url, bool validateForResourceUrl)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                return false;
            }

            // This is a prefix check, so any string starting with "http" or "www" qualifies,
            // including "httpfoo".
            var isUrl = url.ToLowerInvariant().StartsWith("http") || url.ToLowerInvariant().StartsWith("www");

            if (isUrl && validateForResourceUrl)
            {
                // if contains the ending
                if (url.Contains(WebQuerySeparator))
                {
                    // drop the ending
                    url = url.Split(WebQuerySeparator)[0];
                }

                var slashIndex = url.LastIndexOf("/", StringComparison.OrdinalIgnoreCase);
                var pointIndex = url.LastIndexOf(".", StringComparison.OrdinalIgnoreCase);

                // must be an extension of any type, so in a hacky way, the index of the pointIndex must be greater than the index of the slashIndex otherwise we may have an image based string
                if (slashIndex > 0 && pointIndex > slashIndex)
                {
                    isUrl = false;
                }
            }

            return isUrl;
        }
    }
}

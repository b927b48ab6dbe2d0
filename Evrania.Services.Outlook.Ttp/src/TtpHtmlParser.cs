namespace Evrania.Services.Outlook.Ttp
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;

    using HtmlAgilityPack;

    using Evrania.Logging;
    using Evrania.Services.Outlook.Assets;
    using Evrania.Services.Outlook.Ttp.Model;

    /// <summary>
    /// The ttp html parser.
    /// </summary>
    public class TtpHtmlParser
    {
        /// <summary>
        /// The logger.
        /// </summary>
        private static readonly ILog Log = Logging.Log.Default.GetLogger(typeof(TtpHtmlParser));

        /// <summary>
        /// The HTML white characters.
        /// </summary>
        public static readonly char[] WhiteChars = { ' ', '\r', '\n', '\t', '\u000b', '\u000c', '\b', '\0', '\a' };

        /// <summary>
        /// The embedded image file extensions process only files with those extensions.
        /// </summary>
        public static readonly string[] EmbeddedImageExtensions = { ".png", ".gif" };

        /// <summary>
        /// The path to the evrania icon - cached.
        /// </summary>
        private static string _evraniaIconPath;

        /// <summary>
        /// The css style opening tag.
        /// </summary>
        public const string CssStyleTagBegin = "<style>";

        /// <summary>
        /// The css style closing tag.
        /// </summary>
        public const string CssStyleTagEnd = "</style>";

        /// <summary>
        /// The HTML start tag.
        /// </summary>
        public const string HtmlTag = "<html>";

        /// <summary>
        /// The HTML end tag.
        /// </summary>
        public const string HtmlTagEnd = "</html>";

        /// <summary>
        /// The HTML anchor tag.
        /// </summary>
        public const string HtmlTagA = "a";

        /// <summary>
        /// The HTML anchor tag attribute name.
        /// </summary>
        public const string HtmlTagAttributeHref = "href";

        /// <summary>
        /// The HTML tag opening character.
        /// </summary>
        public const char HtmlOpenTag = '<';

        /// <summary>
        /// The HTML tag closing character.
        /// </summary>
        public const char HtmlCloseTag = '>';

        /// <summary>
        /// The ttp tooltip.
        /// </summary>
        public const string CssStyleTooltip = ".tooltip {\r\n    position: relative;\r\n    display: inline-block;\r\n    border-bottom: 0.5px dotted black;\r\n}\r\n.tooltip .tooltiptext {\r\n    visibility: hidden;\r\n    width: auto;\r\n    min-width: 250px;\r\n    max-width: 500px;\r\n\t height: auto;\r\n    background-color: #FFFFE0;\r\n    border: 1px solid black;\r\n    color: black;\r\n    text-align: center;\r\n    border-radius: 6px;\r\n    padding: 5px 0;\r\n    position: absolute;\r\n    z-index: 1;\r\n    top: 125%;\r\n    left: 50%;\r\n    margin-left: -60px;\r\n    opacity: 0;\r\n    transition: opacity 0.3s;\r\n    word-wrap: break-word;\r\n    font-family: Verdana;\r\n    font-size: small;\r\n    vertical-align: middle; \r\n}\r\n.tooltip .tooltiptext::after {\r\n    content: \" \";\r\n    position: absolute;\r\n    bottom: 100%;\r\n    left: 20%;\r\n    margin-left: -5px;\r\n    border-width: 5px;\r\n    border-style: solid;\r\n    border-color: transparent transparent #555 transparent;\r\n}\r\n.tooltip:hover .tooltiptext {\r\n    visibility: visible;\r\n    opacity: 1;\r\n}";

        /// <summary>
        /// Gets the path to the Evrania icon.
        /// The path is converted to URL format - with /.
        /// </summary>
        public static string EvraniaIconPath
        {
            get
            {
                // The path is cached only after a non-blank value is set; on a write failure the
                // path may still be cached with backslashes.
                if (!string.IsNullOrWhiteSpace(_evraniaIconPath))
                {
                    return _evraniaIconPath;
                }

                try
                {
                    // Writes the icon file on first use and reuses it afterwards; a second process
                    // may write the same file concurrently.
                    _evraniaIconPath = Path.Combine(Path.GetTempPath(), "evrania_logo.png");
                    File.WriteAllBytes(_evraniaIconPath, Properties.Resources.Evrania168);

                    // IE Use URL convention of / and not \
                    _evraniaIconPath = _evraniaIconPath.Replace('\\', '/');
                }
                catch (Exception e)
                {
                    if (Log.IsErrorEnabled)
                    {
                        Log.Error(
                            "GetEvraniaIconPath: Failed to create the evrania icon path to: " + _evraniaIconPath,
                            e);
                    }
                }

                return _evraniaIconPath;
            }
        }

        /// <summary>
        /// The ttp host.
        /// </summary>
        /// <param name="htmlBody">
        /// The html body.
        /// </param>
        /// <param name="attachments">
        /// The mail attachments.
        /// </param>
        /// <returns>
        /// The html body with the replaced attachment images with system-driven path.
        /// </returns>
        public static string AssignAttachments(string htmlBody, IEnumerable<TtpMailAttachment> attachments)
        {
            if (string.IsNullOrWhiteSpace(htmlBody) || attachments == null)
            {
                return htmlBody;
            }

            // Attachments with a blank content id are skipped, since "cid:" alone would match
            // every cid reference.
            var validAttachments = attachments.Where(attachment => !string.IsNullOrWhiteSpace(attachment.ContentId));
            var sb = new StringBuilder(htmlBody);
            foreach (var validAttachment in validAttachments)
            {
                // Plain text replacement, so "cid:img1" also rewrites the start of "cid:img10";
                // order of attachments decides which wins.
                sb.Replace("cid:" + validAttachment.ContentId, validAttachment.HtmlPath);
            }

            return sb.ToString();
        }

        /// <summary>
        /// The create message preview html section.
        /// </summary>
        /// <param name="html">
        /// The html.
        /// </param>
        /// <returns>
        /// The html with section containing the message.
        /// </returns>
        public static string InsertCssStyleTag(string html)
        {
            if (string.IsNullOrWhiteSpace(html))
            {
                return html;
            }

            try
            {
                var document = new HtmlDocument();
                document.LoadHtml(html);

                // The XPath searches the whole document, so a nested html element also counts as
                // present.
                var htmlTag = document.DocumentNode.SelectSingleNode("//html");
                if (htmlTag == null)
                {
                    // This is not an HTML page
                    // Turn into an HTML page
                    var htmlBody = document.DocumentNode.OuterHtml;
                    if (string.IsNullOrWhiteSpace(htmlBody))
                    {
                        // OuterHtml of a non-blank input is normally non-blank, so this fallback
                        // rarely applies.
                        htmlBody = document.DocumentNode.InnerText;
                    }

                    // Set up the page.
                    document.DocumentNode.RemoveAll();
                    htmlTag = document.CreateElement("html");

                    // Added as a text node, so the style tag and body are written out unescaped as
                    // raw markup inside the new html element.
                    var styleNodeFromCode = document.CreateTextNode("\n" + CssStyleTagBegin + " " + CssStyleTooltip + " " + CssStyleTagEnd + "\n" + htmlBody);
                    htmlTag.AppendChild(styleNodeFromCode);
                    document.DocumentNode.AppendChild(htmlTag);
                }
                else
                {
                    var cssTagSelector = "//style";
                    // Reuses the first style element anywhere in the page, or creates one, and
                    // appends the tooltip rules to it.
                    var cssNode = htmlTag.SelectSingleNode(cssTagSelector) ?? document.CreateElement("style");
                    var styleNodeFromFile = document.CreateTextNode(
                        CssStyleTooltip);
                    cssNode.AppendChild(styleNodeFromFile);

                    // Appending an existing style node moves it to be the last child of html,
                    // after the body.
                    htmlTag.AppendChild(cssNode);
                }

                return document.DocumentNode.OuterHtml;
            }
            catch (Exception e)
            {
                if (Log.IsErrorEnabled)
                {
                    Log.Error("InsertCssStyleTag: Failed to insert CSS style tag. ", e);
                }
            }

            // On failure the input is returned unchanged, without the tooltip styles.
            return html;
        }

        /// <summary>
        /// The get all links.
        /// Exclude those links in the linksToExclude.
        /// </summary>
        /// <param name="html">
        /// The html.
        /// </param>
        /// <param name="excludeMailToLink">
        /// The exclude mail to link.
        /// </param>
        /// <param name="linksToExclude">
        /// The links to exclude.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable{Object}"/>.
        /// </returns>
        public static IEnumerable<string> GetAllLinks(string html, bool excludeMailToLink, IEnumerable<string> linksToExclude)
        {
            var linksList = new List<string>();
            if (string.IsNullOrWhiteSpace(html))
            {
                return linksList;
            }

            var document = new HtmlDocument();
            document.LoadHtml(html);

            // Only anchors with an href attribute are selected; SelectNodes returns null rather
            // than an empty list when none match.
            var htmlNodeCollection = document.DocumentNode.SelectNodes("//" + HtmlTagA + "[@" + HtmlTagAttributeHref + "]");
            if (htmlNodeCollection == null)
            {
                return linksList;
            }

            List<string> currentUrlProtectUrls = null;
            if (linksToExclude != null)
            {
                // Exclusion is an exact, case-sensitive match on the href text.
                currentUrlProtectUrls = linksToExclude.ToList();
            }

            foreach (var htmlNode in htmlNodeCollection)
            {
                var link = htmlNode.GetAttributeValue(HtmlTagAttributeHref, null);
                if (link == null)
                {
                    continue;
                }

                if (currentUrlProtectUrls != null)
                {
                    if (currentUrlProtectUrls.Contains(link))
                    {
                        continue;
                    }
                }

                if (excludeMailToLink)
                {
                    // The mailto check ignores case but not leading spaces, so " mailto:x" is
                    // still listed.
                    if (!link.StartsWith("mailto", StringComparison.OrdinalIgnoreCase))
                    {
                        // Duplicate links are kept once per anchor, so the list can repeat a URL.
                        linksList.Add(link);
                    }
                }
                else
                {
                    linksList.Add(link);
                }
            }

            return linksList;
        }

        /// <summary>
        /// The remove warning divs.
        /// </summary>
        /// <param name="htmlBody">
        /// The html body.
        /// </param>
        /// <returns>
        /// The html body.
        /// </returns>
        public static string RemoveHtmlWarningDiv(string htmlBody)
        {
            return RemoveHtmlDiv(htmlBody, TtpHeaders.TtpHtmlWarningDivName);
        }

        /// <summary>
        /// The remove html div by class name.
        /// </summary>
        /// <param name="htmlBody">
        /// The html body.
        /// </param>
        /// <param name="divClassName">
        /// The div class name.
        /// </param>
        /// <returns>
        /// The html body.
        /// </returns>
        public static string RemoveHtmlDiv(string htmlBody, string divClassName)
        {
            if (string.IsNullOrWhiteSpace(htmlBody) || string.IsNullOrWhiteSpace(divClassName))
            {
                return htmlBody;
            }

            var document = new HtmlDocument();
            document.LoadHtml(htmlBody);

            // Matches only a class attribute equal to the name exactly; a div with several classes
            // is not found.
            var htmlNode = document.DocumentNode.SelectSingleNode("//div[@class='" + divClassName + "']");
            if (htmlNode == null)
            {
                return htmlBody;
            }

            // Only the first matching div is removed; further warning divs stay in the body.
            htmlNode.Remove();

            return document.DocumentNode.OuterHtml;
        }

        /// <summary>
        /// The get all links.
        /// </summary>
        /// <param name="html">
        /// The html.
        /// </param>
        /// <returns>
        /// The <see cref="IDictionary{String, String}"/> of the URL protect URL and its display text.
        /// </returns>
        public static Dictionary<string, string> GetAllLinks(string html)
        {
            var document = new HtmlDocument();
            // Unlike the overload above, no blank check is made here; the result depends on how
            // LoadHtml treats a null or empty string.
            document.LoadHtml(html);

            var htmlNodeCollection = document.DocumentNode.SelectNodes("//a[@href]");
            var linksMap = new Dictionary<string, string>();
            if (htmlNodeCollection == null)
            {
                return linksMap;
            }

            foreach (var hrefTags in htmlNodeCollection)
            {
                var link = hrefTags.GetAttributeValue("href", null);
                // Keeps the first anchor's text for a repeated href; dictionary keys are
                // case-sensitive.
                if (link != null && !linksMap.ContainsKey(link))
                {
                    linksMap.Add(link, hrefTags.InnerText);
                }
            }

            return linksMap;
        }

        /// <summary>
        /// The insert ttp url tooltips.
        /// </summary>
        /// <param name="htmlBody">
        /// The html body.
        /// </param>
        /// <param name="urlProtectUrlMapList">
        /// The url protect url map list.
        /// </param>
        /// <returns>
        /// The HTML body with inserted tooltips.
        /// </returns>
        public static string InsertTtpUrlTooltips(string htmlBody, IEnumerable<TtpUrlProtectPair> urlProtectUrlMapList)
        {
            if (string.IsNullOrWhiteSpace(htmlBody) || urlProtectUrlMapList == null)
            {
                return htmlBody;
            }

            try
            {
                var document = new HtmlDocument();
                document.LoadHtml(htmlBody);

                var htmlNodeCollection = document.DocumentNode.SelectNodes("//" + HtmlTagA + "[@" + HtmlTagAttributeHref + "]");
                if (htmlNodeCollection == null)
                {
                    return htmlBody;
                }

                // Materialised once so the lookup below does not re-enumerate the input for each
                // anchor.
                var urlPairs = urlProtectUrlMapList.ToList();
                foreach (var hrefTags in htmlNodeCollection)
                {
                    var shortUrl = hrefTags.GetAttributeValue(HtmlTagAttributeHref, null);
                    if (shortUrl == null)
                    {
                        continue;
                    }

                    // Image-only links have no text, so their inner HTML is used as the visible
                    // content.
                    var tagValue = string.IsNullOrWhiteSpace(hrefTags.InnerText) ? hrefTags.InnerHtml : hrefTags.InnerText;
                    // The first pair whose short URL matches, ignoring case, wins; links without a
                    // mapping are left as they are.
                    var mappedUrl = urlPairs.Where(pair => string.Compare(pair.ShortUrl, shortUrl, StringComparison.OrdinalIgnoreCase) == 0).Select(pair => pair.Url).FirstOrDefault();
                    if (mappedUrl == null)
                    {
                        continue;
                    }

                    var tooltipizedLink = CreateLinkTagWithSystemTooltip(shortUrl, mappedUrl, tagValue);
                    // The replacement drops any other attributes the original anchor had, such as
                    // style or class.
                    var replacingNode = HtmlNode.CreateNode(tooltipizedLink);

                    // Replacing while iterating is fine because the node list was already
                    // collected by SelectNodes.
                    hrefTags.ParentNode.ReplaceChild(replacingNode, hrefTags);
                }

                return document.DocumentNode.OuterHtml;
            }
            catch (Exception e)
            {
                if (Log.IsErrorEnabled)
                {
                    Log.Error("InsertCssStyleTag: Failed to insert hover over link tooltip. ", e);
                }
            }

            return htmlBody;
        }

        /// <summary>
        /// The create link tag with tooltip.
        /// </summary>
        /// <param name="shortUrl">
        /// The short url.
        /// </param>
        /// <param name="mappedUrl">
        /// The mapped url.
        /// </param>
        /// <param name="tagValue">
        /// The tag value.
        /// </param>
        /// <returns>
        /// The HTML tag with tooltip around its URL.
        /// </returns>
        private static string CreateLinkTagWithTooltipWithIcon(string shortUrl, string mappedUrl, string tagValue)
        {
            const string simpleDivFormat =
                "<div class=\"tooltip\"><a href=\"{0}\" target=\"_blank\">{3}</a><span class=\"tooltiptext\"><img src=\"{1}\" width=\"{2}\" height=\"{2}\"><br>URL: {4}</span></div>";
            // Format arguments: 0 is the href, 1 the icon path, 2 the icon size 32 used for width
            // and height, 3 the link content, 4 the encoded original URL.
            var result = string.Format(
                simpleDivFormat,
                EscapeAttributeQuotes(shortUrl),
                EvraniaIconPath,
                32,
                tagValue,
                WebUtility.HtmlEncode(mappedUrl));
            return result;
        }

        /// <summary>
        /// The create link tag with tooltip.
        /// </summary>
        /// <param name="shortUrl">
        /// The short url.
        /// </param>
        /// <param name="mappedUrl">
        /// The mapped url.
        /// </param>
        /// <param name="tagValue">
        /// The tag value.
        /// </param>
        /// <returns>
        /// The HTML tag with tooltip around its URL.
        /// </returns>
        private static string CreateLinkTagWithTooltip(string shortUrl, string mappedUrl, string tagValue)
        {
            const string simpleDivFormat =
                "<div class=\"tooltip\"><a href=\"{0}\" target=\"_blank\">{1}</a><span class=\"tooltiptext\">URL: {2}</span></div>";
            var result = string.Format(
                simpleDivFormat,
                EscapeAttributeQuotes(shortUrl),
                tagValue,
                WebUtility.HtmlEncode(mappedUrl));
            return result;
        }

        /// <summary>
        /// The create link tag with system tooltip.
        /// </summary>
        /// <param name="shortUrl">
        /// The short url.
        /// </param>
        /// <param name="mappedUrl">
        /// The mapped url.
        /// </param>
        /// <param name="tagValue">
        /// The tag value.
        /// </param>
        /// <returns>
        /// The HTML tag with tooltip around its URL.
        /// </returns>
        private static string CreateLinkTagWithSystemTooltip(string shortUrl, string mappedUrl, string tagValue)
        {
            // The original address goes in the title attribute, giving the browser's own hover
            // tooltip; it is HTML-encoded so quotes cannot end the attribute.
            const string hrefFormat = "<a href=\"{0}\" title=\"URL: {2}\" target=\"_blank\">{1}</a>";
            var result = string.Format(
                hrefFormat,
                EscapeAttributeQuotes(shortUrl),
                tagValue,
                WebUtility.HtmlEncode(mappedUrl));
            return result;
        }

        /// <summary>
        /// Escapes double quotes of a raw attribute value for use inside a double-quoted attribute.
        /// </summary>
        /// <param name="value">
        /// The raw attribute value.
        /// </param>
        /// <returns>
        /// The attribute value with its double quotes escaped.
        /// </returns>
        private static string EscapeAttributeQuotes(string value)
        {
            // Only double quotes are escaped; the value must go inside a double-quoted attribute.
            return value == null ? null : value.Replace("\"", "&quot;");
        }
    }
}

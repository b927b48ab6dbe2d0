/*
 * Reduces a URL to its scheme and authority, either by regex on a string or by Uri parts.
 */
using System;
using System.Text.RegularExpressions;

namespace Evrania.Services.Windows.CloudClient.Api.Discovery
{
    public class UrlAuthorityExtractor : IUrlAuthorityExtractor
    {
        private const string HttpsUrlRegex = "(?<newUrl>http(?:s{0,1})://[^/]*)";

        public string Extract(string fullUrl)
        {
            var match = Regex.Match(fullUrl, HttpsUrlRegex, RegexOptions.RightToLeft);
            if (match.Success)
            {
                return match.Groups["newUrl"].Value;
            }

            throw new ArgumentException(string.Format("Invalid url: {0}", fullUrl));
        }

        public Uri Extract(Uri fullUri)
        {
            if (fullUri == null)
            {
                throw new ArgumentException("Invalid Uri for authority extraction.");
            }

            // Authority keeps host and any non-default port and drops path, query and fragment.
            return new Uri(string.Format("{0}://{1}", fullUri.Scheme, fullUri.Authority));
        }
    }
}

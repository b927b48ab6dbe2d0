/*
 * Holds the link a paged response gives for its next page, and works out from it whether another
 * page exists and which token to send for it. HasNextPage is true only when Name equals "next",
 * ignoring case. NextPageToken reads Uri only while that holds, so Name must be set before any
 * token appears.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    public class NextPageMetadata : INextPageMetadata
    {
        private const string DefaultPageTokenKey = "pageToken=";
        private const string AltPageTokenKey = "nextpage=";
        private const string DefaultSearchPath = "/search/";
        private const int DefaultPageSize = 100;

        private string _nextPageToken;
        private bool _hasNextPage;

        [DataMember]
        public string Uri { get; set; }

        [DataMember]
        public string Method { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public int PageSize { get; set; }

        [DataMember]
        public string Fields { get; set; }

        [DataMember]
        public bool HasNextPage
        {
            get
            {
                if (string.IsNullOrWhiteSpace(Name))
                {
                    return false;
                }

                // This is recomputed from Name on every read, so when Name is non-blank it
                // replaces any value assigned through the setter.
                _hasNextPage = string.Compare(Name, "next", StringComparison.OrdinalIgnoreCase) == 0;

                return _hasNextPage;
            }
            set { _hasNextPage = value; }
        }

        /// <summary>
        /// Gets the page token to use for next page requests.
        /// </summary>
        /// <value>
        /// The page token to use for next page requests.
        /// </value>
        [DataMember]
        public string NextPageToken
        {
            get
            {
                if (string.IsNullOrWhiteSpace(Uri) || !HasNextPage)
                {
                    return null;
                }

                int index;

                // This check ignores case but the split below does not, so a path such as
                // "/Search/" passes here and then yields null. A Uri with exactly one "/search/"
                // returns everything after it.
                if (Uri.ToLowerInvariant().Contains(DefaultSearchPath))
                {
                    var list = Uri.Split(new[] { DefaultSearchPath }, StringSplitOptions.None);

                    return list.Count() != 2 ? null : list[1];
                }

                // Everything after the key is returned, later query parameters included:
                // "?pageToken=abc&x=1" gives "abc&x=1".
                index = Uri.IndexOf(DefaultPageTokenKey, StringComparison.Ordinal);
                
                if (index >= 0)
                {
                    _nextPageToken = Uri.Substring(index + DefaultPageTokenKey.Length);
                }
                else
                {
                    index = Uri.IndexOf(AltPageTokenKey, StringComparison.Ordinal);
                    _nextPageToken = index < 0 ? null : Uri.Substring(index + AltPageTokenKey.Length);
                }

                return _nextPageToken;
            }
            set { _nextPageToken = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NextPageMetadata"/> class.
        /// </summary>
        public NextPageMetadata()
        {
            PageSize = DefaultPageSize;
        }
    }
}

/*
 * One help article in a search result. Every member is a string, including the counts and the
 * publish date, so nothing here parses or checks them. Numeric or date use needs parsing by
 * whoever reads this object.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    public class HelpSearchResultItem
    {
        [DataMember]
        public string ArticleNumber { get; set; }

        [DataMember]
        public string DownVoteCount { get; set; }

        [DataMember]
        public string UpVoteCount { get; set; }

        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string LastPublishedDate { get; set; }

        [DataMember]
        public string Summary { get; set; }

        [DataMember]
        public string Title { get; set; }

        /// <summary>
        /// Url and AbsoluteUrl are separate members; this type does not derive one from the other.
        /// </summary>
        [DataMember]
        public string Url { get; set; }

        [DataMember]
        public string AbsoluteUrl { get; set; }

        [DataMember]
        public string UrlName { get; set; }

        [DataMember]
        public string ViewCount { get; set; }

        [DataMember]
        public string ViewScore { get; set; }
    }
}

/*
 * Help search request holding the text, the language and optional paging metadata.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    public class HelpSearchParameters
    {
        [DataMember]
        public string Text { get; set; }

        [DataMember]
        public string Language { get; set; }

        [DataMember]
        public HelpSearchNextPageMetadata NextPageMetadata { get; set; }

        /// <summary>
        /// Language defaults to en-US unless overwritten; NextPageMetadata starts null.
        /// </summary>
        public HelpSearchParameters()
        {
            Language = "en-US";
        }
    }
}

/*
 * Holds the author shown with a search hit: display name, status and thumbnail URL, all serialized
 * as strings.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    public class JiveSearchResultItemAuthor
    {
        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public string Status { get; set; }

        [DataMember]
        public string ThumbnailUrl { get; set; }
    }
}

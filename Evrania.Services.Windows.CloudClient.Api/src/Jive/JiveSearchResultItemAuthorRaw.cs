/*
 * Holds the author object of a result item; the converter copies it into a
 * JiveSearchResultItemAuthor.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Jive
{
    [DataContract]
    public class JiveSearchResultItemAuthorRaw
    {
        [DataMember(Name = "displayName")]
        public string DisplayName { get; set; }

        [DataMember(Name = "status")]
        public string Status { get; set; }

        [DataMember(Name = "thumbnailUrl")]
        public string ThumbnailUrl { get; set; }
    }
}

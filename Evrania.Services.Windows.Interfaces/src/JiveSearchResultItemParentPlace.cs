/*
 * Holds the place a search hit belongs to: its name, URI and HTML value, serialized as strings.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    public class JiveSearchResultItemParentPlace
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Uri { get; set; }

        [DataMember]
        public string Html { get; set; }
    }
}

/*
 * Branding entry whose members are serialized under the lowercase names key, link, size and name,
 * so the wire format uses those instead of the property names.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    public class BrandingItem
    {
        [DataMember(Name = "key")]
        public string Key { get; set; }

        [DataMember(Name = "link")]
        public string Link { get; set; }

        [DataMember(Name = "size")]
        public int Size { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }

        public BrandingItem()
        {
        }
    }
}

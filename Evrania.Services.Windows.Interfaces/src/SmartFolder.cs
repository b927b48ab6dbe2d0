/*
 * Serializable folder entry that links to its parent through ParentId. Wire names differ from
 * property names in case: ItemId is sent as "id" and HasChildren as "hasChildren", while Type
 * stays "Type".
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    public class SmartFolder
    {
        [DataMember(Name = "id")]
        public string ItemId { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "parentid")]
        public string ParentId { get; set; }

        [DataMember(Name = "hasChildren")]
        public bool HasChildren { get; set; }

        [DataMember(Name = "hashToken")]
        public string HashToken { get; set; }

        [DataMember(Name = "Type")]
        public string Type { get; set; }
    }
}

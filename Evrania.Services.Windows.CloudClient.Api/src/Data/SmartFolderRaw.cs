/*
 * Holds one smart folder entry, whose "id" key maps to ItemId.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    public class SmartFolderRaw
    {
        [DataMember(Name="hasChildren")]
        public bool HasChildren { get; set; }

        [DataMember(Name="hashToken")]
        public string HashToken { get; set; }

        [DataMember(Name="id")]
        public string ItemId { get; set; }

        [DataMember(Name="name")]
        public string Name { get; set; }

        /// <summary>
        /// This key starts with a capital T, unlike the others, and is matched exactly as written.
        /// </summary>
        [DataMember(Name="Type")]
        public string Type { get; set; }
    }
}

/*
 * Holds the content member of a GetContent response; its text becomes the converted item's
 * highlight body.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Jive
{
    [DataContract]
    public class JiveContentResultItem
    {
        [DataMember(Name="editable")]
        public bool Editable { get; set; }

        [DataMember(Name="text")]
        public string Text { get; set; }

        [DataMember(Name="type")]
        public string Type { get; set; }
    }
}

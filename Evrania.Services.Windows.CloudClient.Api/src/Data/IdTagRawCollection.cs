/*
 * Sends or reads a list of ids, each wrapped as its own object.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    internal class IdTagRawCollection
    {
        [DataMember(Name = "ids")]
        public IdTagRaw[] Ids { get; set; }
    }
}

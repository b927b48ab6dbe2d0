/*
 * Maps a policy reply's "policyId" and "description" keys, and SecureMessagePolicyRaw extends it.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    public class PolicyRaw
    {
        [DataMember(Name = "policyId")]
        public string Id { get; set; }

        [DataMember(Name = "description")]
        public string Description { get; set; }
    }
}

/*
 * Response to a feedback submission: a success flag and an id.
 */
using Evrania.Services.Windows.CloudClient.Api.Data.Mapping;
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    public class ApiV2FeedbackResponseRaw
    {
        [DataMember(Name = "success")]
        public bool Success { get; set; }

        [DataMember(Name = "id")]
        public string Id { get; set; }
    }
}

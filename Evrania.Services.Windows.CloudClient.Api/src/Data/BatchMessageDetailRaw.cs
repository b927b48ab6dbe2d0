/*
 * One entry of a batch message fetch, pairing a message id with its MessageDetailRaw and an
 * exception string, either of which may be null.
 */
namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "")]
	public class BatchMessageDetailRaw
	{
		[DataMember(Name = "id")]
        public string Id { get; set; }

		[DataMember(Name = "message")]
        public MessageDetailRaw MessageDetail { get; set; }

		[DataMember(Name = "exception")]
		public string Exception { get; set; }
    }
}

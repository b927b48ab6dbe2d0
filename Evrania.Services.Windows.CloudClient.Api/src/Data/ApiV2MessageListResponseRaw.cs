/*
 * Describes one message entry in a list response. The received time is kept as raw text, and the
 * sender and recipient are RcptRaw objects. Members missing from the input keep false, 0 or null.
 */
namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    using System.Runtime.Serialization;

    [DataContract(Namespace="")]
	public class ApiV2MessageListResponseRaw
	{
		[DataMember(Name = "read")] public bool Read;
		[DataMember(Name = "recalled")] public bool Recalled;
		[DataMember(Name = "subject")] public string Subject;
		[DataMember(Name = "received")] public string Received;
		[DataMember(Name = "ccm")] public bool Ccm;
		[DataMember(Name = "expired")] public bool Expired;
		[DataMember(Name = "size")] public int Size;
		[DataMember(Name = "from")] public RcptRaw From;
		[DataMember(Name = "attachmentCount")] public int AttachmentCount;
		[DataMember(Name = "id")] public string Id;
		[DataMember(Name = "to")] public RcptRaw To;
		[DataMember(Name = "smash")]
		public string Smash;

        [DataMember(Name = "status")]
        public string Status;

    }
}

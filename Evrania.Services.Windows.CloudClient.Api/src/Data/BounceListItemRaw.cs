/*
 * An internal record for one bounce-list entry, mapping the service's JSON names onto differently
 * named properties.
 */
namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    using System.Runtime.Serialization;

    [DataContract(Namespace="")]
	internal class BounceListItemRaw
	{
		/// <summary>
		/// The JSON name "archiveToken" is read into ArchiveId.
		/// </summary>
		[DataMember(Name = "archiveToken")]
		public string ArchiveId { get; set; }

		[DataMember(Name = "attach")]
		public bool HasAttachments { get; set; }
		
		[DataMember(Name = "date")]
		public string Date { get; set; }
		
		[DataMember(Name = "emailId")]
		public long EmailId { get; set; }
		
		[DataMember(Name = "fromAddr")]
		public string From { get; set; }
		
		/// <summary>
		/// The JSON "id" goes into Token, while "emailId" goes into the numeric EmailId, so the two
		/// identifiers must not be swapped when mapping.
		/// </summary>
		[DataMember(Name = "id")]
		public string Token { get; set; }
		
		[DataMember(Name = "info")]
		public string Info { get; set; }
		
		/// <summary>
		/// The queue description text and the numeric queue type id come in as separate fields.
		/// </summary>
		[DataMember(Name = "queueTypeDescription")]
		public string QueueDescription { get; set; }
		
		[DataMember(Name = "queueTypeId")]
		public long QueueType { get; set; }
		
		[DataMember(Name = "remoteIp")]
		public string RemoteIp { get; set; }
		
		[DataMember(Name = "remoteName")]
		public string RemoteName { get; set; }
		
		[DataMember(Name = "route")]
		public long Route { get; set; }
		
		[DataMember(Name = "size")]
		public long Size { get; set; }
		
		[DataMember(Name = "subject")]
		public string Subject { get; set; }
		
		/// <summary>
		/// Time is numeric and Date is text, and both are kept exactly as received.
		/// </summary>
		[DataMember(Name = "time")]
		public long Time { get; set; }
		
		[DataMember(Name = "toAddr")]
		public string To { get; set; }
		
		/// <summary>
		/// "typeDescription" maps to Description and "type" to Type.
		/// </summary>
		[DataMember(Name = "typeDescription")]
		public string Description { get; set; }
		
		[DataMember(Name = "type")]
		public long Type { get; set; }
	}
}

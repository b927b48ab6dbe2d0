/*
 * Describes an attachment by file name, size, file token and content id, under JSON names that
 * differ from the property names.
 */
namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    using System.Runtime.Serialization;

    [DataContract(Namespace="")]
	internal class AttachmentTokenRaw
	{
		[DataMember(Name = "fileName")]
		public string Name { get; set; }
		
		[DataMember(Name = "size")]
		public long Size { get; set; }
		
		[DataMember(Name = "fileToken")]
		public string Token { get; set; }

		[DataMember(Name = "contentId")]
		public string ContentId { get; set; }

		/// <summary>
		/// Leaves every property at its default, while the other constructor sets all four.
		/// </summary>
		public AttachmentTokenRaw() {}

		public AttachmentTokenRaw(string name, long size, string token, string contentId)
		{
			Name = name;
			Size = size;
			Token = token;
			ContentId = contentId;
		}
	}
}

/*
 * Describes the next page of a paged result: its URI, a name, and the request method to use.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
	[DataContract]
	public class NextPageMetadataRaw
	{
		[DataMember(Name = "uri")]
		public string Uri { get; set; }

		[DataMember(Name = "name")]
		public string Name { get; set; }

		[DataMember(Name = "method")]
		public string Method { get; set; }
	}
}

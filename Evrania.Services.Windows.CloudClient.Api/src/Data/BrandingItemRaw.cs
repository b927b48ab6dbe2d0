/*
 * A branding entry with a key, link, name and integer size as sent by the service. Missing values
 * stay null or 0.
 */
namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    using System.Runtime.Serialization;

    [DataContract(Namespace="")]
	public class BrandingItemRaw
	{
		[DataMember(Name = "key")]
		public string Key { get; set; }
		
		[DataMember(Name = "link")]
		public string Link { get; set; }
		
		[DataMember(Name = "size")]
		public int Size { get; set; }

		[DataMember(Name = "name")]
		public string Name { get; set; }
	}
}

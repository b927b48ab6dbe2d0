/*
 * Builds a search request body holding one query and one view type in the "data" array, serialized
 * at construction. The public Data class here is distinct from the private nested Data classes of
 * the login payloads.
 */
namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    using System.Runtime.Serialization;
    using Mapping;

    [DataContract(Namespace="")]
	public class ApiV2SearchPayloadRaw:ApiV2PayloadSerializer
	{
		public ApiV2SearchPayloadRaw(string museXmlQuery, string viewType)
		{
			Payload = new[]{new Data(museXmlQuery, viewType)};

			Serialize(this);
		}

		[DataMember(Name = "data")]
		public Data[] Payload;
	}

	[DataContract]
	public class Data
	{
		[DataMember(Name = "query")]
		public string MuseXmlQuery;

		[DataMember(Name = "viewType")]
		public string ViewType;

		public Data(string museXmlQuery, string viewType)
		{
			MuseXmlQuery = museXmlQuery;
			ViewType = viewType;
		}
	}
}

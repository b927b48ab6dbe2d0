/*
 * The search result envelope, holding the query duration and the matching messages as
 * ResultMessageRaw items.
 */
namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    using System.Runtime.Serialization;

    [DataContract(Namespace="")]
	public class ApiV2SearchResponseRaw
	{
		[DataMember(Name = "queryDuration")]
		public int QueryDuration;

		[DataMember(Name = "items")]
		public ResultMessageRaw[] Items;		
	}
}

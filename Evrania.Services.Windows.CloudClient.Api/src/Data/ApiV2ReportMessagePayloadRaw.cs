/*
 * Builds the body for reporting messages. Each entry holds either a "messageLookup" object built
 * from a MailXSmash or a plain "id". The single-item constructors wrap their argument in an array
 * and chain to the list constructors. Those drop null items, then serialize with an extra true
 * argument.
 */
namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Mapping;
    using Evrania.Services.Windows.Interfaces.Data;

	[DataContract(Namespace = "")]
	public class ApiV2ReportMessagePayloadRaw : ApiV2PayloadSerializer
	{
		public ApiV2ReportMessagePayloadRaw(MailXSmash smash) : this(new[] { smash })
		{
		}

		public ApiV2ReportMessagePayloadRaw(string id) : this(new[] { id })
		{
		}

		public ApiV2ReportMessagePayloadRaw(IEnumerable<MailXSmash> smashList)
		{
			// A null list returns before Serialize is called, leaving Payload null. An empty list
			// still serializes with an empty array.
			if (smashList == null)
			{
				return;
			}

			var payloadData = new List<ApiV2ReportMessageLookupRaw>();

			foreach (var smash in smashList)
			{
				// Null items are skipped, so passing a single null smash produces an empty data
				// array.
				if (smash != null)
				{
					payloadData.Add(new ApiV2ReportMessageLookupRaw(smash));
				}
			}

			Payload = payloadData.ToArray();

			Serialize(this, true);
		}

		public ApiV2ReportMessagePayloadRaw(IEnumerable<string> idList)
		{
			if (idList == null)
			{
				return;
			}

			var payloadData = new List<ApiV2ReportMessageLookupRaw>();

			foreach (var id in idList)
			{
				if (id != null)
				{
					payloadData.Add(new ApiV2ReportMessageLookupRaw(id));
				}
			}

			Payload = payloadData.ToArray();

			Serialize(this, true);
		}
		
		[DataMember(Name = "data")]
		public ApiV2ReportMessageLookupRaw[] Payload;
	}

    [DataContract(Namespace="")]
    public class ApiV2ReportMessageLookupRaw
    {
		public ApiV2ReportMessageLookupRaw(MailXSmash mailXSmash)
        {
			this.MailXSmashRaw = new MailXSmashRaw(mailXSmash);
        }

		public ApiV2ReportMessageLookupRaw(string id)
		{
			this.Id = id;
		}

		/// <summary>
		/// Each entry sets only one of these two members. The other stays null and is omitted.
		/// </summary>
		[DataMember(Name = "messageLookup", EmitDefaultValue = false)]
		public MailXSmashRaw MailXSmashRaw;

		[DataMember(Name = "id", EmitDefaultValue = false)]
		public string Id;
    }
}

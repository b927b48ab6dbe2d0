/*
 * Builds the JSON request body for analytics events. Each non-null AnalyticsData becomes one event
 * entry in a "data" array, and the whole object is serialized through the shared base serializer
 * as the last step of construction.
 */
using Evrania.Services.Windows.CloudClient.Api.Data.Mapping;
using Evrania.Services.Windows.Interfaces.Data;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    public class ApiV2AnalyticsDataPayloadRaw : ApiV2PayloadSerializer
    {
        [DataMember(Name = "data")]
        public ApiV2AnalyticsEventPayloadRaw[] Payload;
        
        /// <summary>
        /// Wraps the single item as a one-element sequence, so both constructors follow the same
        /// path.
        /// </summary>
        public ApiV2AnalyticsDataPayloadRaw(AnalyticsData analyticsData) : this((new [] {analyticsData}).AsEnumerable())
        {
        }

        public ApiV2AnalyticsDataPayloadRaw(IEnumerable<AnalyticsData> analyticsData)
        {
            // A null sequence leaves Payload null and skips serialization entirely.
            if (analyticsData == null)
            {
                return;
            }

            var wrapper = new List<ApiV2AnalyticsEventPayloadRaw>();

            foreach (var payload in analyticsData)
            {
                if (payload == null)
                {
                    continue;
                }

                wrapper.Add(new ApiV2AnalyticsEventPayloadRaw(payload));
            }

            Payload = wrapper.ToArray();

            // Runs last so the serialized form includes the filled array; an input with no
            // non-null items still produces an empty array.
            Serialize(this, true);
        }
    }
}

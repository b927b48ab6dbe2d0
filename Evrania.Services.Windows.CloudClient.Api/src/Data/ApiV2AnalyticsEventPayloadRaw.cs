/*
 * Maps one AnalyticsData record onto a single analytics event entry for the analytics request
 * body. The entry's kind is fixed to a track event and its time is formatted for the API.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ILog = Evrania.Logging.ILog;


using Evrania.Services.Windows.CloudClient.Api.Data.Mapping;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    public class ApiV2AnalyticsEventPayloadRaw
    {
        /// <summary>
        /// Type, event and timestamp are written even when null, while context and properties are
        /// left out of the output when null.
        /// </summary>
        [DataMember(Name = "type", EmitDefaultValue = true)]
        public string Type;

        [DataMember(Name = "event", EmitDefaultValue = true)]
        public string Event { get; set; }

        [DataMember(Name = "timestamp", EmitDefaultValue = true)]
        public string Timestamp { get; set; }

        [DataMember(Name = "context", EmitDefaultValue = false)]
        public Dictionary<string, string> Context { get; set; }

        [DataMember(Name = "properties", EmitDefaultValue = false)]
        public Dictionary<string, string> Properties { get; set; }

        public ApiV2AnalyticsEventPayloadRaw(AnalyticsData analyticsData)
        {
            // A null record yields an entry whose members are all null.
            if (analyticsData == null)
            {
                return;
            }


            Type = "track";
            Event = analyticsData.EventName.ToString();
            // Converted to UTC before formatting, so local times from the caller are sent in one
            // zone.
            Timestamp = analyticsData.Timestamp.ToUniversalTime().ToApiDateTime();
            // The dictionaries are assigned by reference, so later changes to the source record's
            // dictionaries are visible here.
            Context = analyticsData.Context;
            Properties = analyticsData.Properties;
        }
    }
}

/*
 * Data contract for one continuity event as the service sends it, with every time kept as its raw
 * payload string.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    public class ContinuityEventRaw
    {
        [DataMember(Name = "createtime")]
        public string CreateTime { get;set; }

        [DataMember(Name = "description")]
        public string Description { get;set; }

        [DataMember(Name = "endmessage")]
        public string EndMessage { get;set; }

        /// <summary>
        /// EventEnd, EventStart and CreateTime are not parsed here, so their format is whatever the
        /// payload carries and callers must convert them.
        /// </summary>
        [DataMember(Name = "eventend")]
        public string EventEnd { get;set; }

        [DataMember(Name = "eventstart")]
        public string EventStart { get;set; }

        [DataMember(Name = "groupid")]
        public string GroupId { get;set; }

        /// <summary>
        /// The JSON key "id" fills EventId, not a property named Id.
        /// </summary>
        [DataMember(Name = "id")]
        public string EventId { get;set; }

        [DataMember(Name = "mobile")]
        public bool Mobile { get;set; }

        [DataMember(Name = "mso")]
        public bool Mso { get;set; }

        [DataMember(Name = "notes")]
        public string Notes { get;set; }

        [DataMember(Name = "startmessage")]
        public string StartMessage { get;set; }
    }
}

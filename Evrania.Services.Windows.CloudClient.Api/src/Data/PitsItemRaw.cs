/*
 * Holds one item from a JSON reply as plain properties, where each DataMember name is the exact
 * wire key and the property name can differ from it. The object is a tree: SubFolders holds more
 * items of the same type, so a folder reply with nested folders maps in one pass. Dates and most
 * identifiers stay as raw strings here, and any parsing is left to the code that reads them.
 */
using System.Linq;
using System.Runtime.Serialization;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    internal class PitsItemRaw
    {
        /// <summary>
        /// The wire key "id" lands in Token, while the separate "itemId" key lands in ItemId, so
        /// the two must not be swapped.
        /// </summary>
        [DataMember(Name = "id")]
        public string Token { get; set; }

        [DataMember(Name = "itemId")]
        public string ItemId { get; set; }

        [DataMember(Name = "type")]
        public string Type { get; set; }

        [DataMember(Name = "parentId")]
        public string ParentId { get; set; }

        [DataMember(Name = "lastChangeId")]
        public string LastChangeId { get; set; }

        [DataMember(Name = "contentType")]
        public string ContentType { get; set; }

        [DataMember(Name = "lastChangeType")]
        public string ChangeType { get; set; }

        /// <summary>
        /// The wire key is spelled "wellKnowType" and must stay exactly so for the value to be
        /// read.
        /// </summary>
        [DataMember(Name = "wellKnowType")]
        public string WellKnownType { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "subject")]
        public string Subject { get; set; }

        [DataMember(Name = "dateReceived")]
        public string ReceivedDate { get; set; }

        [DataMember(Name = "from")]
        public RcptRaw2 From { get; set; }

        [DataMember(Name = "sender")]
        public RcptRaw2 Sender { get; set; }

        [DataMember(Name = "hasAttachments")]
        public bool HasAttachments { get; set; }

        [DataMember(Name = "smash")]
        public string LegacySmash { get; set; }

        [DataMember(Name = "internetMessageId")]
        public string InternetMessageId { get; set; }

        [DataMember(Name = "size")]
        public long Size { get; set; }

        /// <summary>
        /// The "to" key arrives as one string, not as a list of RcptRaw2 objects like From and
        /// Sender.
        /// </summary>
        [DataMember(Name = "to")]
        public string IndexedToString { get; set; }

        [DataMember(Name = "exchangeThreadId")]
        public string ConversationThreadId { get; set; }

        [DataMember(Name = "read")]
        public bool IsRead { get; set; }

        [DataMember(Name = "locatedInArchive")]
        public bool LocatedInArchive { get; set; }

        [DataMember(Name = "subfoldercount")]
        public long SubfolderCount { get; set; }

        /// <summary>
        /// Nesting is recursive, so each child can carry its own SubFolders down to any depth.
        /// </summary>
        [DataMember(Name = "subFolders")]
        public PitsItemRaw[] SubFolders { get; set; }
    }
}

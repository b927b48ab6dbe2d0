/*
 * Describes one message store of a profile, built by StoreAdmin.GetStores from native records;
 * ToString gives a one-line summary.
 */
using System;

namespace Evrania.Mapi.Utils
{
    public class MapiStore
    {
        public MapiStore()
        {
        }

        public MapiStore(string entryId, string displayName, bool isDefault, string mdbProvider, string serviceUid, string evraniaId)
        {
            EntryId = entryId;
            DisplayName = displayName;
            IsDefault = isDefault;

            // TryParse failures are not reported: a null or malformed provider or service id, such
            // as "abc", leaves the property as Guid.Empty.
            Guid mdbGuid;
            Guid.TryParse(mdbProvider, out mdbGuid);
            MdbProvider = mdbGuid;

            Guid srvGuid;
            Guid.TryParse(serviceUid, out srvGuid);
            ServiceUid = srvGuid;

            EvraniaId = evraniaId;
        }

        /// <summary>
        /// Set only through the parameterized constructor; the parameterless one leaves it null.
        /// </summary>
        public string EntryId { get; private set; }

        public string DisplayName { get; set; }

        public bool IsDefault { get; set; }

        public Guid MdbProvider { get; set; }

        public Guid ServiceUid { get; set; }

        public string EvraniaId { get; set; }

        public override string ToString()
        {
            return string.Format("name: [{0}], default: {1}, mdb provider: {2}, serviceuid: {3}, evrania id: [{4}], entryid: {5}",
                DisplayName,
                IsDefault,
                MdbProvider,
                ServiceUid,
                EvraniaId,
                EntryId);

        }

    }
}

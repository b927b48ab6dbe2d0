using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data.Mapping
{
    /// <summary>
    /// The advantage here to using Dictionary directly is that the ISerializable interface is implemented to help with
    /// JSON serialization. Without this, JSON ser/deserializer will fail as it doesn't understand how to set get and set 
    /// lower level values of this generic object. 
    /// </summary>
    [Serializable]
    public class RawJsonDictionary : ISerializable
    {
        /// <summary>
        /// Holds the JSON object's members by name; values stay as the deserializer produced them.
        /// </summary>
        private readonly Dictionary<string, object> _mEntries;

        public RawJsonDictionary()
        {
            _mEntries = new Dictionary<string, object>();
        }

        public IEnumerable<KeyValuePair<string, object>> Entries => _mEntries;

        /// <summary>
        /// Needed for deserialisation.
        /// </summary>
        protected RawJsonDictionary(SerializationInfo info, StreamingContext context)
        {
            _mEntries = new Dictionary<string, object>();

            SerializationInfoEnumerator enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                SerializationEntry item = enumerator.Current;
                // Keeps the first value when a name repeats and drops later duplicates without
                // error.
                if (!_mEntries.ContainsKey(item.Name))
                {
                    _mEntries.Add(item.Name, item.Value);
                }
            }
        }

        /// <summary>
        /// Needed for serialisation.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            foreach (KeyValuePair<string, object> pair in _mEntries)
            {
                // Each entry becomes one member of the JSON object, with the key as its name.
                info.AddValue(pair.Key, pair.Value);
            }
        }
    }
}

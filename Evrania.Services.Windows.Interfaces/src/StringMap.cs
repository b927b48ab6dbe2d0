/*
 * Wraps a string-to-string dictionary so it can travel through a data contract. Only
 * ContractValues is serialized: it is an array of key/value pairs that is rebuilt on every read
 * and loaded back into the dictionary on every write. Keys are case-sensitive inside the map.
 * ToDictionary can give a case-insensitive copy, and ToNameValueCollection gives a collection that
 * ignores case by default. Null keys are dropped on load, and later duplicates overwrite earlier
 * ones.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Linq;
using System;
using System.Text;
using System.Collections.Specialized;

namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    public class StringMap
    {
        /// <summary>
        /// DataContractSerializer does not run field initializers, so after deserialization this
        /// field can be null until the ContractValues setter recreates it. The null checks below
        /// exist for that case.
        /// </summary>
        private Dictionary<string, string> _map = new Dictionary<string, string>();

        public StringMap()
        {

        }

        public StringMap(IEnumerable<KeyValuePair<string, string>> dictionary)
            : this()
        {
            if (dictionary != null)
            {
                _map.Clear();
                foreach (var pair in dictionary)
                {
                    if (pair.Key != null)
                    {
                        // A repeated key keeps the last value, so ("a","1") followed by ("a","2")
                        // leaves a=2.
                        _map[pair.Key] = pair.Value;
                    }
                }
            }
        }

        public void AddRange(StringMap map)
        {
            if (map == null || _map == null)
            {
                return;
            }

            // This enumerates a snapshot array, so merging a map into itself does not alter the
            // dictionary being enumerated. Existing keys take the incoming value.
            foreach (var pair in map.ContractValues)
            {
                _map[pair.Key] = pair.Value;
            }
        }

        [DataContract]
        public class StringPair
        {
            [DataMember]
            public string Key { get; set; }

            [DataMember]
            public string Value { get; set; }

            public StringPair()
            { }

            public StringPair(string key, string value)
            {
                Key = key;
                Value = value;
            }
        }

        public void Remove(string key)
        {
            // key must not be null, because ContainsKey throws ArgumentNullException for null.
            if (_map.ContainsKey(key))
            {
                _map.Remove(key);
            }
        }

        [DataMember]
        public StringPair[] ContractValues
        {
            get
            {
                // Each read builds a new array, so editing one of its elements changes nothing in
                // the map.
                return _map.Select((pair) => new StringPair()
                {
                    Key = pair.Key,
                    Value = pair.Value
                }).ToArray();
            }

            set
            {
                if (_map == null)
                {
                    _map = new Dictionary<string, string>();
                }

                // The whole content is replaced, and a null value leaves the map empty.
                _map.Clear();
                if (value != null)
                {
                    foreach (var pair in value)
                    {
                        if (pair.Key != null)
                        {
                            _map[pair.Key] = pair.Value;
                        }
                    }
                }
            }
        }

        public string this[string key]
        {
            get
            {
                // A missing key and a key stored with a null value both read as null.
                if (_map.ContainsKey(key))
                {
                    return _map[key];
                }

                return null;
            }

            set
            {
                _map[key] = value;
            }
        }

        public NameValueCollection ToNameValueCollection()
        {
            NameValueCollection nonSerializableDictionary = new NameValueCollection();
            foreach (var pair in _map)
            {
                // NameValueCollection.Add appends to an existing key, and its default comparison
                // ignores case. So "To" with x and "to" with y end up as one entry whose value
                // reads "x,y".
                nonSerializableDictionary.Add(pair.Key, pair.Value);
            }

            return nonSerializableDictionary;
        }

        public Dictionary<string, string> ToDictionary(bool caseSensitive)
        {
            Dictionary<string, string> dictionary =
                new Dictionary<string, string>(caseSensitive ? StringComparer.Ordinal : StringComparer.OrdinalIgnoreCase);
            if (_map != null)
            {
                foreach (var pair in _map)
                {
                    // In the case-insensitive copy, keys that differ only in case collapse into
                    // one entry, and whichever pair is enumerated last wins.
                    dictionary[pair.Key] = pair.Value;
                }
            }

            return dictionary;
        }

        public bool IsEmpty
        {
            get
            {
                return _map == null || _map.Count == 0;
            }
        }

        public int Count
        {
            get
            {
                if (_map == null)
                {
                    return 0;
                }
                else
                {
                    return _map.Count;
                }
            }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // The output starts with a newline and numbers the pairs from 1, with one pair per
            // line, for example "1: Subject: [Hi]; ".
            sb.Append(Environment.NewLine);
            int counter = 0;
            foreach (var pair in _map)
            {
                counter++;
                sb.Append(counter.ToString());
                sb.Append(": ");
                sb.Append(pair.Key);
                sb.Append(": [");
                sb.Append(pair.Value);
                sb.Append("]; ");
                sb.Append(Environment.NewLine);
            }

            return sb.ToString();
        }
    }
}

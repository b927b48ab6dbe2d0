/*
 * Holds one string name and value pair, with Key carried on the wire under "name".
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    public class KeyValuePairRaw
    {
        /// <summary>
        /// The JSON key is "name" even though the property is Key.
        /// </summary>
        [DataMember(Name = "name")]
        public string Key { get; set; }

        [DataMember(Name = "value")]
        public string Value { get; set; }

        public KeyValuePairRaw(){}

        public KeyValuePairRaw(string name, string value)
        {
            Key = name;
            Value = value;
        }
    }
}

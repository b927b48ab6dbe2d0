/*
 * Holds one name with several string values, with Key carried on the wire under "name".
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    public class KeyValuesPairRaw
    {
        [DataMember(Name = "name")]
        public string Key { get; set; }

        [DataMember(Name = "values")]
        public string[] Values { get; set; }

        public KeyValuesPairRaw()
        {
        }

        /// <summary>
        /// The array is stored by reference, so later changes to it show through Values.
        /// </summary>
        public KeyValuesPairRaw(string name, string[] values)
        {
            Key = name;
            Values = values;
        }
    }
}

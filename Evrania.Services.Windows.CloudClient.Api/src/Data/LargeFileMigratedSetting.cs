/*
 * Holds a named setting whose value arrives as a string, with lenient readers that turn it into a
 * bool or an int.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    public class LargeFileMigratedSetting
    {
        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "value")]
        public string Value { get; set; }

        /// <summary>
        /// Null or blank gives false, and bool.TryParse ignores case, so "TRUE" gives true while
        /// "yes" or "1" gives false.
        /// </summary>
        public bool BoolValue
        {
            get
            {
                if (string.IsNullOrWhiteSpace(Value))
                {
                    return false;
                }

                bool boolValue;
                bool.TryParse(Value, out boolValue);

                return boolValue;
            }
        }

        /// <summary>
        /// Null, blank or unparsable text gives 0, so "42" gives 42 but "4.2" or "99999999999" (too
        /// large for int) gives 0.
        /// </summary>
        public int IntValue
        {
            get
            {
                if (string.IsNullOrWhiteSpace(Value))
                {
                    return 0;
                }

                int intValue;
                int.TryParse(Value, out intValue);

                return intValue;
            }
        }
    }
}

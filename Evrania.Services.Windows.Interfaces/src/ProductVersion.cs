/*
 * Serializable pair of texts naming a product version and its bitness. The two-argument
 * constructor sets both, and the parameterless one leaves them null.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    public class ProductVersion
    {
        [DataMember]
        public string VersionName { get; set; }

        [DataMember]
        public string BitnessName { get; set; }

        public ProductVersion()
        {
            // required for serialization
        }

        public ProductVersion(string versionName, string bitnessName)
        {
            VersionName = versionName;
            BitnessName = bitnessName;
        }
    }
}

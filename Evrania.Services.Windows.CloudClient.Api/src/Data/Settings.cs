/*
 * Binds two server settings whose JSON keys contain dots, under the contract name "settings".
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract(Name = "settings")]
    public class Settings
    {
        /// <summary>
        /// Nullable, so an absent key stays null and can be told apart from an explicit false.
        /// </summary>
        [DataMember(Name = "mso4.enablessearchbar")]
        public bool? EnableSmartSearchRegion { get; set; }

        [DataMember(Name = "branding.url.prefix")]
        public string BrandingUrlPrefix { get; set; }
    }
}

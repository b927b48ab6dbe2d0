/*
 * Data contract carrying a policy's numeric id and description, serialized under the member names
 * "id" and "description" instead of the property names.
 */
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    public class Policy
    {
        /// <summary>
        /// 'id'
        /// </summary>
        [DataMember(Name = "id")]
        public int ItemId { get; set; }

        /// <summary>
        /// 'description'
        /// </summary>
        [DataMember(Name = "description")]
        public string Description { get; set; }
    }

}

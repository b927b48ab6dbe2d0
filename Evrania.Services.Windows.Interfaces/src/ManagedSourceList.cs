using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data
{
    /// <summary>
    /// Only TotalCount and Entries exist here, and both are marked DataMember, so the contract
    /// serializes both members.
    /// </summary>
    [DataContract]
    public class ManagedSourceList
    {
        public ManagedSourceList()
        {
            // required for serialization
        }

        public ManagedSourceList(int totalCount)
        {
            TotalCount = totalCount;
        }

        [DataMember]
        public int TotalCount { get; set; }

        [DataMember]
        public ManagedSource[] Entries { get; set; }
    }
}

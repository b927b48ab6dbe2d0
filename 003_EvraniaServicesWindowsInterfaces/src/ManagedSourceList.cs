using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data
{
    /// <summary>
    /// Only TotalCount and Entries exist here, and neither is marked DataMember, so the contract
    /// serializes no members.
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

        public int TotalCount { get; set; }

        public ManagedSource[] Entries { get; set; }
    }
}

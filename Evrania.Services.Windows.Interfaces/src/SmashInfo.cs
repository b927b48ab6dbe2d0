/*
 * Holds two flags, Exists and IsContinuitySmash, set together by the two-argument constructor or
 * separately through their setters; nothing is derived from them.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    public class SmashInfo
    {
        [DataMember]
        public bool Exists { get; set; }

        [DataMember]
        public bool IsContinuitySmash { get; set; }

        public SmashInfo()
        {

        }

        public SmashInfo(bool exists, bool isContinuitySmash)
        {
            Exists = exists;
            IsContinuitySmash = isContinuitySmash;
        }
    }
}

/*
 * Base fault data contract holding only an optional message; the fault types here derive from it.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Faults
{
    [DataContract]
    public class MswFault
    {
        [DataMember]
        public string Message { get; set; }
        public MswFault()
        {
        }

        public MswFault(string message)
        {
            Message = message;
        }
    }
}

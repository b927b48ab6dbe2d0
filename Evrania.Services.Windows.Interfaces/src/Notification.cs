/*
 * Typed notification whose payload is an untyped object, plus an optional exception. The KnownType
 * attributes list the concrete payload types the data contract serializer accepts in Data. A
 * payload of any other type fails to serialize.
 */
using System;
using System.Runtime.Serialization;
using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;

namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    [KnownType(typeof(HoldQueueItem))]
    [KnownType(typeof(LfsEventArgs))]
    [KnownType(typeof(LfsEventType))]
    [KnownType(typeof(LfsMessageState))]
    [KnownType(typeof(LatestVersion))]
    public class Notification
    {
        [DataMember]
        public NotificationType Type { get; set; }

        [DataMember]
        public object Data { get; set; }

        [DataMember]
        public Exception Exception { get; set; }


        public Notification()
        {
        }

        public Notification(NotificationType type, object data)
        {
            this.Type = type;
            this.Data = data;
        }

        public Notification(NotificationType type, object data, Exception exception)
        {
            this.Type = type;
            this.Data = data;
            this.Exception = exception;
        }
    }
}

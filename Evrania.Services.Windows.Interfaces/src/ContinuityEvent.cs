/*
 * Serializable continuity event with an id, start, end and creation times, messages, group and
 * flags. Equality covers only EventId, StartTime and EndTime. CreateTime, the messages, Notes,
 * GroupId and the flags do not affect it.
 */
using System;
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    public class ContinuityEvent : IEquatable<ContinuityEvent>
    {
        [DataMember]
        public string EventId { get; set; }

        [DataMember]
        public DateTime StartTime { get; set; }

        [DataMember]
        public DateTime EndTime { get; set; }

        [DataMember]
        public DateTime CreateTime { get; set; }

        [DataMember]
        public string StartMessage { get; set; }

        [DataMember]
        public string EndMessage { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string Notes { get; set; }

        [DataMember]
        public string GroupId { get; set; }

        [DataMember]
        public bool IsMobile { get; set; }

        [DataMember]
        public bool IsMso { get; set; }

        public ContinuityEvent()
        {
        }

        /// <summary>
        /// Leaves the other members at their defaults, e.g. CreateTime is DateTime.MinValue and the
        /// strings are null.
        /// </summary>
        public ContinuityEvent(string eventId, DateTime startTime, DateTime endTime)
        {
            this.EventId = eventId;
            this.StartTime = startTime;
            this.EndTime = endTime;
        }

        public override bool Equals(object right)
        {
            if (right == null)
            {
                return false;
            }

            if (ReferenceEquals(right, this))
            {
                return true;
            }

            if (this.GetType() != right.GetType())
            {
                return false;
            }

            return Equals((ContinuityEvent)right);
        }

        /// <summary>
        /// Hashes EventId alone, which agrees with Equals because equal events share an id. A null
        /// EventId makes this throw, so events used as hash keys need an id.
        /// </summary>
        public override int GetHashCode()
        {
            return this.EventId.GetHashCode();
        }

        public bool Equals(ContinuityEvent other)
        {
            if (other == null)
            {
                return false;
            }

            // DateTime == compares ticks only, not Kind, so a local and a UTC value with the same
            // ticks count as equal.
            return this.EventId == other.EventId && this.StartTime == other.StartTime && this.EndTime == other.EndTime;
        }

        public override string ToString()
        {
            return string.Format("id: {0}, start: {1}, end: {2}", EventId, StartTime, EndTime);
        }
    }
}

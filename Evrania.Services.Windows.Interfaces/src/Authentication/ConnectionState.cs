using System;
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data.Authentication
{
    /// <summary>
    /// Connection State
    /// </summary>
    [DataContract]
    public class ConnectionState : EventArgs, IEquatable<ConnectionState>
    {
        /// <summary>
        /// Set once per construction. It is not a data member, so it does not travel with the
        /// serialized state.
        /// </summary>
        private readonly string _eventId;
        /// <summary>
        /// Every constructor that does not take alertUser ends up with AlertUser true.
        /// </summary>
        private const bool AlertUserDefault = true;

        /// <summary>
        /// Object instantiation date
        /// </summary>
        [DataMember]
        public DateTime TimeStamp { get; private set; }

        /// <summary>
        /// What this connection state even is
        /// </summary>
        [DataMember]
        public ConnectionStateEventType ConnectionStateEventType { get; set; }

        /// <summary>
        /// The cloud auth state for this event.
        /// </summary>
        [DataMember]
        public AuthState AuthState { get; set; }

        /// <summary>
        /// Is the cloud online?
        /// </summary>
        [DataMember]
        public bool IsCloudOnline { get; set; }

        /// <summary>
        /// Should we override the local policy and notify the user about changes in status?
        /// </summary>
        [DataMember]
        public bool AlertUser { get; set; }

        /// <summary>
        /// Convenience method for grabbing the overall auth state that is stored in the AuthState class.
        /// </summary>
        public bool IsAuthenticated
        {
            get
            {
                // A missing AuthState counts as not authenticated.
                return AuthState != null && AuthState.Succeeded;
            }
        }

        /// <summary>
        /// Identifier of this instance
        /// </summary>
        public string EventId
        {
            get { return _eventId; }
        }

        /// <summary>
        /// Construct a connection state
        /// </summary>
        public ConnectionState()
            : this(ConnectionStateEventType.AuthenticationStateChanged)
        {
        }

        /// <summary>
        /// Construct a connection state
        /// </summary>
        /// <param name="connectionStateEventType">The connection state event type</param>
        public ConnectionState(ConnectionStateEventType connectionStateEventType)
            : this(connectionStateEventType, null)
        {
        }

        /// <summary>
        /// Construct a connection state
        /// </summary>
        /// <param name="connectionStateEventType"></param>
        /// <param name="authState"></param>
        public ConnectionState(ConnectionStateEventType connectionStateEventType, AuthState authState)
            : this(connectionStateEventType, authState, false)
        {
        }

        /// <summary>
        /// Construct a connection state
        /// </summary>
        /// <param name="connectionStateEventType"></param>
        /// <param name="isCloudOnline"></param>
        public ConnectionState(ConnectionStateEventType connectionStateEventType, bool isCloudOnline)
            : this(connectionStateEventType, null, isCloudOnline)
        {

        }

        /// <summary>
        /// Construct a connection state
        /// </summary>
        /// <param name="connectionStateEventType"></param>
        /// <param name="authState"></param>
        /// <param name="isCloudOnline"></param>
        public ConnectionState(ConnectionStateEventType connectionStateEventType, AuthState authState, bool isCloudOnline)
            : this(connectionStateEventType, authState, isCloudOnline, AlertUserDefault)
        {
        }

        /// <summary>
        /// Construct a connection state
        /// </summary>
        /// <param name="connectionStateEventType"></param>
        /// <param name="authState"></param>
        /// <param name="isCloudOnline"></param>
        /// <param name="alertUser"></param>
        public ConnectionState(ConnectionStateEventType connectionStateEventType, AuthState authState, bool isCloudOnline, bool alertUser)
        {
            // Each instance gets a fresh GUID, so two states built from the same arguments still
            // have different event ids.
            _eventId = Guid.NewGuid().ToString();
            // This is local time at construction. DataContractSerializer does not run
            // constructors, so a received instance carries the sender's value.
            TimeStamp = DateTime.Now;
            // Example: new ConnectionState() yields AuthenticationStateChanged, AuthState null,
            // IsCloudOnline false and AlertUser true.
            AuthState = authState;
            ConnectionStateEventType = connectionStateEventType;
            IsCloudOnline = isCloudOnline;
            AlertUser = alertUser;
        }

        /// <summary>
        /// Are the two instances equal?
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(ConnectionState other)
        {
            if (other == null)
            {
                return false;
            }

            // This is a reference check, since the class defines no == operator.
            if (this == other)
            {
                return true;
            }

            // Only AuthState, IsCloudOnline and the event type are compared; TimeStamp, AlertUser
            // and EventId are ignored. AuthState goes through its own Equals, and two null states
            // count as equal.
            return Equals(AuthState, other.AuthState) && IsCloudOnline == other.IsCloudOnline && ConnectionStateEventType == other.ConnectionStateEventType;
        }

        /// <summary>
        /// Are the two instances equal?
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (this == obj)
            {
                return true;
            }
            // An exact type match is required, so a subclass instance never equals a
            // ConnectionState.
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((ConnectionState) obj);
        }

        /// <summary>
        /// Get the hashcode for this instance, based on the members compared in Equals.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = AuthState != null ? AuthState.GetHashCode() : 0;
                hash = (hash * 397) ^ IsCloudOnline.GetHashCode();
                hash = (hash * 397) ^ ConnectionStateEventType.GetHashCode();
                return hash;
            }
        }

        /// <summary>
        /// ToString
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // A null AuthState prints as an empty string here.
            return string.Format("Connection State Event Type: {0} IsCloudOnLine: {1} AuthState: {2}", ConnectionStateEventType, IsCloudOnline, AuthState);
        }
    }
}

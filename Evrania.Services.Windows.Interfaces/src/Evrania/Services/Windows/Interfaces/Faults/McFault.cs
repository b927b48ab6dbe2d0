using System.Runtime.Serialization;
using System.ServiceModel;

namespace Evrania.Services.Windows.Interfaces.Faults
{
    /// <summary>
    /// General service fault whose Reason lets callers branch without parsing the message.
    /// </summary>
    [DataContract]
    public class McFault: MswFault
    {
        [DataMember]
        public FaultReason Reason { get; set; }

        public McFault()
        {
        }

        public McFault(FaultReason reason, string message)
            : base(message)
        {
            Reason = reason;
        }

        /// <summary>
        /// The message goes both into the detail and into the FaultException text, so it reaches
        /// clients that read only the exception message.
        /// </summary>
        public static FaultException<McFault> CreateFault(FaultReason reason, string message)
        {
            return new FaultException<McFault>(new McFault(reason, message), message);
        }

        /// <summary>
        /// Values are serialized across the pipe; client and service must keep the same members in
        /// the same order.
        /// </summary>
        public enum FaultReason
        {
            Unknown,
            ServiceOffline,
            CriticalFailure,
            NotAuthorized,
            DataExpired,
            DateSkewed,
            DataNotFound,
            ThreadAbortedByLfsCancel,   // This thread was aborted by user pressing "Cancel" button in LFS UI.
            ThreadAbortedByLfsPause,    // This thread was aborted by user pressing "Pause/"Stop" button in LFS UI.
            BadPassword,
            InvalidSearchXml,
            // Names the callers in the other parts use; "A = B" names the existing value B.
            Forbidden,
            ClientConnectionTimeout,
            CommunicationError,
            GeneralError,
            Generic,
            IllegalStateError,
            MessagePastDate,
            NotEnoughPermissions,
            NotFoundInStorage,
            PasswordPolicyError,
            ServiceMessageExceptionFault,
            INVALID_UPLOADID,
            NO_PENDING_UPLOAD,
            MuseSearchCriticalFault,
            CriticalFault = CriticalFailure,
            Expired = DataExpired,
            NotFound = DataNotFound,
            NotFoundError = DataNotFound,
            MissingPassword = BadPassword,
            InvalidSearchCriteria = InvalidSearchXml,
            UserCancelled = ThreadAbortedByLfsCancel,
            AuthenticationError = NotAuthorized,
            NoNetwork = ServiceOffline
        }
    }
}

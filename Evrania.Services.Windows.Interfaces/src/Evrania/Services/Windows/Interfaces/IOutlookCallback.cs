/*
 * Declares a WCF service contract of operations, most of them one-way, through which the
 * implementing side receives state notifications and answers requests such as tunnelled
 * authentication steps, mail message creation and CMS decryption.
 */
namespace Evrania.Services.Windows.Interfaces
{
	using System;
	using System.ServiceModel;

	using Evrania.Services.Windows.Interfaces.Data;
	using Evrania.Services.Windows.Interfaces.Data.Authentication;
    using Evrania.Services.Windows.Interfaces.Data.Exceptions;
    using Evrania.Services.Windows.Interfaces.Faults;

	[ServiceContract]
	public interface IOutlookCallback
	{
		/// <summary>
		/// One-way operations return once the message is sent; the caller gets no result and no
		/// fault back.
		/// </summary>
		[OperationContract(IsOneWay = true)]
		void NotifyConnectionStateChanged(ConnectionState newConnectionState);

		[OperationContract(IsOneWay = true)]
		void NotifySqlOnline (bool isOnline);

		/// <summary>
		/// Request-reply with out parameters, so the caller waits for the response to the challenge
		/// and the completion flag.
		/// </summary>
		[OperationContract]
		void TunnelledIntegratedAuthStep(string challenge, string realm, out string rchallenge, out bool completed);

		[OperationContract]
		void TunnelledSsoAuth(SingleSignOnData ssoData, out string samlKey, out bool success);

		[OperationContract(IsOneWay = true)]
		void InitiateSmashCollection(DateTime backTrackDate, int maxStepIn);

        /// <summary>
        /// Failures reach the caller as an MswFault.
        /// </summary>
        [FaultContract(typeof(MswFault))]
		[OperationContract]
		string CreateMailMessage (FolderType targetFolder, MailMessage fullMessage, bool createAsRead);

		[OperationContract(IsOneWay = true)]
		void ToggleOutboxMonitor(bool monitor);

		[OperationContract(IsOneWay = true)]
		void ToggleOutlookOnlineStatus(bool isOnline);

		[OperationContract(IsOneWay = true)]
		void ToggleExchangeMonitor(bool monitor, long transientOnlinePeriod, long transientOfflinePeriod, long pingFrequency, long pingStart);

		[OperationContract(IsOneWay = true)]
		void ToggleMailboxDeduplicator(bool enable);

		[OperationContract(IsOneWay = true)]
		void NotifyContinuityChanged(ContinuityStage stage, ContinuityKind kind, DateTime eventTime, string comment, TimeSpan time);

		[OperationContract(IsOneWay = true)]
		void NotifyCapabilitiesChanged(ClientCapability[] newCapabilities);

        [FaultContract(typeof(MswFault))]
		[OperationContract]
		byte[] DecryptEnvelopedCms(byte[] encryptedMailMessageContent);

        [OperationContract(IsOneWay = true)]
        void NotifyExceptionEvent(ServiceExceptionEventArgsBase exEvent);

        [OperationContract(IsOneWay = true)]
        void NotificationEvent(Notification notification);

        /// <summary>
        /// Unlike the notifications, these two are request-reply, so each call waits until the
        /// other side has handled it.
        /// </summary>
        [OperationContract]
        void ServiceReporterIncrement();

        [OperationContract]
        void ServiceReporterDecrement();
	}
}

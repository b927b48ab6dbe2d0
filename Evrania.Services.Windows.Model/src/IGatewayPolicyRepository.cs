using System.Collections.Generic;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Windows.Model
{
    /// <summary>
    /// Reads Gateway Policy data.
    /// </summary>
    internal interface IGatewayPolicyRepository
    {
        /// <summary>
        /// Gets all stationery policies.
        /// </summary>
        /// <returns>All stationery policies.</returns>
        IEnumerable<Policy> GetStationeryPolicies();

        /// <summary>
        /// Gets all Document / Letterhead policies.
        /// </summary>
        /// <returns>All Document / Letterhead policies.</returns>
        IEnumerable<Policy> GetDocumentPolicies();

        /// <summary>
        /// Gets all Secure Message policies.
        /// </summary>
        /// <returns>All Secure Message policies.</returns>
        IEnumerable<SecureMessagePolicy> GetSecureMessagePolicies();

        /// <summary>
        /// Gets a Secure Message detail.
        /// </summary>
        /// <param name="mailXSmash">The mailXSmash header value of the Secure Message</param>
        /// <returns>The Secure Message detail with extended metadata.</returns>
        SecureMessageDetail GetSecureMessageDetail(MailXSmash mailXSmash);

        /// <summary>
        /// Gets a Secure Message detail.
        /// </summary>
        /// <param name="messageId">The id of the Secure Message</param>
        /// <returns>The Secure Message detail with extended metadata.</returns>
        SecureMessageDetail GetSecureMessageDetailFromId(string messageId);

        /// <summary>
        /// Extend a Secure Message's expiry date.
        /// </summary>
        /// <param name="clientProcessId">The client process id</param>
        /// <param name="messageId">The Secure Message id</param>
        /// <param name="days">The number of days to extend by</param>
        /// <returns>The Secure Message detail with extended metadata and updated expiry date.</returns>
        SecureMessageDetail ExtendSecureMessageExpiryDate(int clientProcessId, string messageId, string days);

        /// <summary>
        /// Sets a Secure Message's expiry date.
        /// </summary>
        /// <param name="clientProcessId">The client process id</param>
        /// <param name="messageId">The Secure Message id</param>
        /// <param name="dateInIso8601">The expire date</param>
        /// <returns>The Secure Message detail with extended metadata and updated expiry date.</returns>
        SecureMessageDetail SetSecureMessageExpiryDate(int clientProcessId, string messageId, string dateInIso8601);

        /// <summary>
        /// Recalls a Secure Message.
        /// </summary>
        /// <param name="clientProcessId">The client process id</param>
        /// <param name="messageId">The Secure Message id</param>
        /// <returns>The Secure Message detail with extended metadata and expired status.</returns>
        SecureMessageDetail RecallSecureMessage(int clientProcessId, string messageId);
    }
}

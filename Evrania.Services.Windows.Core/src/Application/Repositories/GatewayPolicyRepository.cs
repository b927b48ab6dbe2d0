/*
 * Serves gateway policies and secure-message details by forwarding reads straight to IMsoService.
 * Each of the three methods that change a secure message follows the same sequence. It sends the
 * change to the service and refetches the message detail by id. If that detail has a secure part,
 * it stores the detail in the serializable cache under the client process id and message id, then
 * returns the secure part. Otherwise it returns null and caches nothing.
 */
using System.Collections.Generic;
using Evrania.Services.Windows.Core.Application.StreamCache;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Model;

namespace Evrania.Services.Windows.Core.Application.Repositories
{
    internal class GatewayPolicyRepository : IGatewayPolicyRepository
    {
        private readonly IMsoService _msoService;

        public GatewayPolicyRepository(IMsoService msoService)
        {
            if (msoService == null) {
                // A null service is rejected at construction, so every later call can use
                // _msoService without a check.
                throw new System.ArgumentNullException("msoService");
            }
            _msoService = msoService;
        }

        public IEnumerable<Policy> GetStationeryPolicies()
        {
            return _msoService.GetStationeryPolicies();
        }

        public IEnumerable<Policy> GetDocumentPolicies()
        {
            return _msoService.GetDocumentPolicies();
        }

        public IEnumerable<SecureMessagePolicy> GetSecureMessagePolicies()
        {
            return _msoService.GetSecureMessagePolicies();
        }

        public SecureMessageDetail GetSecureMessageDetail(MailXSmash mailXSmash)
        {
            return _msoService.GetSecureMessageDetail(mailXSmash);
        }

        public SecureMessageDetail GetSecureMessageDetailFromId(string messageId)
        {
            return _msoService.GetSecureMessageDetailFromId(messageId);
        }

        public SecureMessageDetail ExtendSecureMessageExpiryDate(int clientProcessId, string messageId, string days)
        {
            // The day count is passed to the service as the string it was given. Unlike the other
            // two changes, the refetched detail is cached without any local marking.
            _msoService.ExtendSecureMessageExpiryDate(messageId, days);
            var original = _msoService.GetMessageDetail(null, messageId);
            // A missing detail or a detail without a secure part returns null and leaves the cache
            // untouched.
            if (original?.SecureMessageDetail == null)
            {
                return null;
            }

            CacheManager.Instance.SerializableCache.AddItem(clientProcessId, messageId, original);
            return original.SecureMessageDetail;
        }

        public SecureMessageDetail SetSecureMessageExpiryDate(int clientProcessId, string messageId, string dateInIso8601)
        {
            _msoService.SetSecureMessageExpiryDate(messageId, dateInIso8601);
            var original = _msoService.GetMessageDetail(null, messageId);
            if (original?.SecureMessageDetail == null)
            {
                return null;
            }

            // The given ISO 8601 string is applied to the refetched object before caching, so the
            // cached entry and the return value are the same marked object.
            original.SecureMessageDetail.MarkExpiryDate(dateInIso8601);
            CacheManager.Instance.SerializableCache.AddItem(clientProcessId, messageId, original);
            return original.SecureMessageDetail;
        }

        public SecureMessageDetail RecallSecureMessage(int clientProcessId, string messageId)
        {
            _msoService.RecallSecureMessage(messageId);
            var original = _msoService.GetMessageDetail(null, messageId);
            if (original?.SecureMessageDetail == null)
            {
                return null;
            }

            // The refetched detail is marked as recalled before it is cached, so the cache and the
            // caller share the marked object.
            original.SecureMessageDetail.MarkAsRecalled();
            CacheManager.Instance.SerializableCache.AddItem(clientProcessId, messageId, original);
            return original.SecureMessageDetail;
        }
    }
}

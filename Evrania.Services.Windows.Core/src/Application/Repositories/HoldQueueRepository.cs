/*
 * Implements IHoldQueueRepository as a thin layer over IMsoService. Every method forwards its
 * arguments unchanged and returns the service's result, with no caching, paging logic or error
 * handling of its own.
 */
using System;
using System.Collections.Generic;

using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Model;

namespace Evrania.Services.Windows.Core.Application.Repositories
{
    internal class HoldQueueRepository : IHoldQueueRepository
    {        
        private readonly IMsoService _msoService;
        
        public HoldQueueRepository(IMsoService msoService)
        {
            // Rejecting a null service here means none of the forwarding methods has to check it.
            if (msoService == null) throw new ArgumentNullException("msoService");
            _msoService = msoService;                                   
        }

        #region IHoldQueueRepository

        /// <summary>
        /// pageSize and nextPageToken go through as given, so any limits on them are enforced by
        /// the service.
        /// </summary>
        public HoldQueueItemResult GetPersonalOnHoldItems(string address, int pageSize, string nextPageToken)
        {
            return _msoService.GetPersonalOnHoldItems(address, pageSize, nextPageToken);
        }

        public HoldQueueItemResult GetModeratedOnHoldItems(string address, int pageSize, string nextPageToken)
        {
            return _msoService.GetModeratedOnHoldItems(address, pageSize, nextPageToken);
        }

        public void ReleaseHoldQueueItems(IEnumerable<string> tokens)
        {
            _msoService.ReleaseHoldQueueItems(tokens);
        }

        public void RejectHoldQueueItems(IEnumerable<string> tokens, bool notify)
        {
            _msoService.RejectHoldQueueItems(tokens, notify);
        }

        public void RejectHoldQueueItemsWithReason(IEnumerable<string> tokens, string reason, string narrative, bool notify)
        {
            _msoService.RejectHoldQueueItemsWithReason(tokens, reason, narrative, notify);
        }
        #endregion //IHoldQueueRepository
    }
}

using System;
using System.Collections.Generic;
using System.Linq;

using Evrania.Logging;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Model;

using LogFactory = Evrania.Services.Windows.Common.LogFactory;

namespace Evrania.Services.Windows.Core.Application.Repositories
{
    /// <summary>
    /// Allow-list calls go straight to the service with no local cache.
    /// </summary>
    internal class JunkEmailRepository : IJunkEmailRepository
    {        
        private readonly IMsoService _msoService;
        private ILog _log = LogFactory.GetLogger(typeof(JunkEmailRepository));

        public JunkEmailRepository(IMsoService msoService)
        {
            if (msoService == null) throw new ArgumentNullException("msoService");
            _msoService = msoService;                      
        }

        #region IJunkEmailRepository  

        /// <summary>
        /// Get the complete managed whitelist from MSO
        /// </summary>
        /// <param name="blockTypesFilter">Optional If omitted or not supplied entries with block level == BlockType.Senders (Senders whitelist) will be returned </param>
        /// <returns></returns>
        public IEnumerable<ManagedSource> GetAllWhiteList(string accountAddress, BlockType[] blockTypesFilter)
        {
            return _msoService.GetAllWhiteList(accountAddress, blockTypesFilter);
        }

        #region AddWhiteListEntries

        /// <summary>
        /// Add a collection of white list entries, duplicates are removed before sending. A null object returns a null object.
        /// </summary>
        /// <param name="entries"></param>
        /// <returns></returns>
        public IEnumerable<ManagedSource> AddWhiteListEntries(string accountAddress, IEnumerable<ManagedSource> entries)
        {
            // Distinct uses ManagedSource's own equality, so only entries that compare equal are
            // merged.
            if (entries == null) return null;
            return _msoService.AddWhiteListEntries(accountAddress, entries.Distinct());
        }

        /// <summary>
        /// Add a whitelist entry to the MSO server.
        /// </summary>
        /// <param name="accountAddress"></param>
        /// <param name="entry"></param>
        /// <returns></returns>
        public ManagedSource AddWhiteListEntry(string accountAddress, ManagedSource entry)
        {
            return _msoService.AddWhiteListEntry(accountAddress, entry);
        }

        #endregion //AddWhiteListEntries
      
        /// <summary>
        /// ids are passed as given, with no null or duplicate check.
        /// </summary>
        public void DeleteWhiteListEntries(string accountAddress, IEnumerable<string> entryIds)
        {
            _msoService.DeleteWhiteListEntries(accountAddress, entryIds);
        }

        public void DeleteWhiteListEntry(string accountAddress, string entryId)
        {
            _msoService.DeleteWhiteListEntry(accountAddress, entryId);
        }

        #endregion //IJunkEmailRepository  
    }
}

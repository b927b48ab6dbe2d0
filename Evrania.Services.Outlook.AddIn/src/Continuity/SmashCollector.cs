/*
 * Computes legacy smash values for recent messages in the profile's store and flags each matching
 * mail item as having a saved smash. GetSmashesFromDate fetches messages through the store
 * browser, calculates a LegacySmash value per entry ID, then calls SetSavedSmashTagForMailItem for
 * each collected entry ID. It returns the values. Cancellation ends either loop early but still
 * returns what was gathered. Per-item tagging errors are logged, not thrown.
 */
using Evrania.Services.Outlook.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Diagnostics;
using Evrania.Logging;
using Evrania.Mapi.Utils;
using Evrania.Services.Outlook.Framework.OOM;
using System.Threading;
using System.Globalization;

namespace Evrania.Services.Outlook.AddIn.Continuity
{
    public partial class SmashCollector
    {
        private readonly ILog _log;
        private readonly OutlookProfile _op;
        /// <summary>
        /// Created once in the constructor from the factory and reused for every call.
        /// </summary>
        private readonly IStoreBrowser _storeBrowser;

        public SmashCollector(OutlookProfile outlookProfile)
        {
            _log = Log.Default.GetLogger<SmashCollector>();
            if (outlookProfile == null)
                throw new ArgumentNullException("outlookProfile");

            _op = outlookProfile;
            _storeBrowser = MapiUtilsFactory.CreateStoreBrowser();
        }

        /// <summary>
        /// maxStepIn and the profile's MAPI profile name and store ID are passed straight to
        /// GetLastMessagesInAllFolders.
        /// </summary>
        public string[] GetSmashesFromDate(DateTime startDate, int maxStepIn, CancellationToken cancellationToken)
        {
            if (_log.IsDebugEnabled) 
                _log.Debug("{0}: Getting mapi messages in all folders, Start Date = {1}, Max Step in: {2} ",
                    "CONT", startDate.ToUniversalTime().ToString(CultureInfo.InvariantCulture),
                    maxStepIn);

            // ToList runs the query once, so the count can be logged and the list iterated without
            // fetching again.
            var messages = _storeBrowser
                .GetLastMessagesInAllFolders(_op.MapiProfileName, _op.PadeaStoreId, maxStepIn, true).ToList();
            if (_log.IsDebugEnabled)
                _log.Debug("{0}: Getting mapi messages in all folders completed. Found {1} messages.",
                    "CONT", messages.Count);

            var collection = new Dictionary<string, string>();
            if (_log.IsDebugEnabled)
                _log.Debug("{0}: Calculating Legacy Smashes.", "CONT");
            //Calculate the Legacy Smash
            foreach (var m in messages)
            {
                // Cancellation stops the calculation but keeps the results so far; those entries
                // are still tagged below unless cancellation also ends that loop.
                if (cancellationToken.IsCancellationRequested)
                {
                    break;
                }
                if (string.IsNullOrWhiteSpace(m.EntryId)) 
                    continue;

                var legacyId = LegacySmash.Calculate(m, cancellationToken);
                // Messages with a null result are skipped. A repeated entry ID keeps its first
                // value, so the dictionary holds at most one smash per item.
                if (legacyId != null && !collection.ContainsKey(m.EntryId))
                {
                    collection.Add(m.EntryId, legacyId);
                }
            }
            
            if (_log.IsDebugEnabled)
                _log.Debug("{0} Legacy Smash Calculation Completed. Smash Collection Count = {1}", 
                    "CONT", collection.Count);
            if (collection.Any())
            {
                if (_log.IsDebugEnabled)
                    _log.Debug("{0}: Setting Saved Smash Tags.", "CONT");
                // Tagging starts only after every calculation finishes, and only for entries that
                // produced a smash.
                foreach (var smash in collection)
                {
                    if (cancellationToken.IsCancellationRequested) 
                        break;
                    SetSavedSmashTagForMailItem(smash.Key);
                }

                if (_log.IsDebugEnabled)
                    _log.Debug("{0}: Set Smash Tag Process Completed.",
                        "CONT");
            }

            // Only the values are returned; entry IDs are dropped. The result is empty if nothing
            // was collected.
            return collection.Values.ToArray();
        }

        /// <summary>
        /// Sets SavedSmash only on an item that opens and reports IsValid. All errors are caught
        /// here, so one bad item does not stop the loop in GetSmashesFromDate.
        /// </summary>
        private void SetSavedSmashTagForMailItem(string entryId)
        {
            try
            {
                using (var mailItem = _op.OpenMailItem(entryId))
                {
                    if (mailItem != null && mailItem.IsValid)
                        mailItem.SavedSmash = true;
                }
            }
            catch (COMException ce)
            {
                var errorCode = (uint) ce.ErrorCode;
                // Shifting left by 12 drops the top 12 bits of the HRESULT, so this matches on the
                // low 20 bits only. The matching case is logged at debug level as the
                // missing-certificate case; all other COM errors are logged as errors.
                if ((errorCode << 12) == 2416050176u)
                {
                    if (_log.IsDebugEnabled)
                        _log.Debug("{0}: SetSavedSmashTag ignored because outlook cannot find the digital certificate for the mail item.", "CONT");
                }
                else
                {
                    if (_log.IsErrorEnabled)
                        _log.Error(
                            string.Format("Unable to set the SavedSmash tag for mail item, Entry Id = {0}", entryId), ce);
                }
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                    _log.Error("Unable to set the SavedSmash tag for mailitem, EntryId = " + entryId, e);
            }
        }
    }
}

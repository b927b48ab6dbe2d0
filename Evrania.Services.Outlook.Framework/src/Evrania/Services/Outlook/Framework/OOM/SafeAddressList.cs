using System;
using System.Collections.Generic;
using Microsoft.Office.Interop.Outlook;
using Evrania.Logging;
using Evrania.Services.Outlook.Framework.Mapi;
using Evrania.Services.Windows.Interfaces.Data;
using AddressEntries = Microsoft.Office.Interop.Outlook.AddressEntries;
using AddressList = Microsoft.Office.Interop.Outlook.AddressList;
using Exception = System.Exception;

namespace Evrania.Services.Outlook.Framework.OOM {
    /// <summary>
    /// Reads the cached contacts and the global address list for one profile; the profile is
    /// required.
    /// </summary>
    public class SafeAddressList {
        private readonly OutlookProfile _outlookProfile;
        private readonly ILog _log = Log.Default.GetLogger<SafeAddressList>();

        public SafeAddressList(OutlookProfile outlookProfile) {
            if (outlookProfile == null) {
                throw new ArgumentNullException(nameof(outlookProfile));
            }

            _outlookProfile = outlookProfile;
        }

        /// <summary>
        /// Returns the addresses from the local address cache.
        /// This cache is actually stored locally as well as online
        /// in the Exchange account.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<MailAddress> GetCachedAddressList() {
            return _outlookProfile.GetCachedContacts();
        }

        /// <summary>
        /// Returns a list of all recipients in the GAL.
        /// If the provided outlook profile is not on an EWS profile, GetGlobalAddressList will return null.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<MailAddress> GetGlobalAddressList() {
            // Returns null when the list cannot be opened, but a partial list if reading entries
            // fails partway.
            AddressList gal = null;
            AddressEntries ale = null;
            List<MailAddress> addresses = null;
            try {
                gal = _outlookProfile.GetGlobalAddressList();
                ale = gal.AddressEntries;
                var count = ale.Count;
                addresses = new List<MailAddress>(count);
                for (var i = 1; i <= count; i++) {
                    var entry = ale[i];

                    var mailAddress = AddressResolver.Resolve(entry);

                    if (mailAddress != null) {
                        addresses.Add(new MailAddress(mailAddress.DisplayName, mailAddress.Address));
                    }

                    // Each entry is released per iteration so references do not pile up over large
                    // lists.
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(entry);
                }
            } catch (Exception ex) {
                if (_log.IsErrorEnabled) {
                    _log.Error("GetGlobalAddressList: Failed to initialize global address list.", ex);
                }
            } finally {
                // Released without a forced collection.
                ComObj<AddressEntries>.SafeRelease(ale, false);
                ComObj<AddressList>.SafeRelease(gal, false);
            }

            return addresses;
        }
    }
}

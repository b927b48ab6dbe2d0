using System;
using System.Text;
using Evrania.Mapi.Utils;
using Evrania.Logging;
using System.Linq;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.Framework.Mapi
{
    /// <summary>
    /// Mapi Utils wrapper supports an easy access to native mapi library in managed code.
    /// </summary>
    /// <remarks>Should be singleton.</remarks>
    public class MapiUtils
    {
        /// <summary>
        /// Shared by all instances because it is static, so every MapiUtils logs under the same
        /// MapiUtils logger.
        /// </summary>
        private static readonly ILog _log = Log.Default.GetLogger<MapiUtils>();
        private readonly IStoreAdmin _storeAdmin;

        private const Int32 DefaultConcurrencyLevel = 4;
        private const Int32 MaxItems = 1000;
        /// <summary>
        /// Static, so the one-off entry cache is shared by every MapiUtils instance and lives for
        /// the whole process. The capacity only presizes the dictionary and does not limit it.
        /// </summary>
        private static readonly ConcurrentDictionary<MailAddress, byte[]> _entryIdList =
            new ConcurrentDictionary<MailAddress, byte[]>(DefaultConcurrencyLevel, MaxItems); // key is an smtp address

        /// <summary>
        /// Represents 12:00 hrs on 1 January 1601
        /// </summary>
        /// <remarks>
        /// http://blogs.msdn.com/b/oldnewthing/archive/2004/09/03/225343.aspx
        /// </remarks>
        public static DateTime MinimumRequiredFileTime = new DateTime(1601, 1, 1, 12, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Initialize a new instance of <see cref="MapiUtils"/>
        /// </summary>
        public MapiUtils()
        {
            _storeAdmin = new StoreAdmin();
        }

        /// <summary>
        ///  IStoreAdmin.SetProps can take only 32-bits ulTag, a message store entry identifier and a customized entry identifier. An example of setting properties
        ///  for mail message through an extended MAPI message store profile:
        /// 
        ///  extendStoreAdmin.SetProps(pbMapiProfileName, null, PadeaStoreEntryId, messageObjectEntryId, new[] {NativeMethods.PR_XMS_REGION_GUID, NativeMethods.PR_XMS_SOURCE_UID}, new[] {extractedRegionGuid, extractedSourceid}, 2);
        /// 
        /// </summary>
        /// <param name="outlookProfile">current Mapi profile</param>
        /// <param name="messageEntryId">EntryID of specific message object to modify</param>
        /// <param name="properties">A collection of mapi tags with associated values</param>
        public bool SetProperties(OutlookProfile outlookProfile, string messageEntryId, Dictionary<long, object> properties)
        {
            // A null profile, a blank entry id or a null property map returns false without
            // touching the store. An empty map still goes through and calls SetProps with a count
            // of zero.
            if (outlookProfile == null || string.IsNullOrWhiteSpace(messageEntryId) ||
                properties == null)
            {
                return false;
            }

            // Any failure while converting or writing is logged and turned into a false return, so
            // callers never see the exception.
            try
            {
                if (_log.IsDebugEnabled) _log.Debug("Setting properties using native mapi store admin");

                // Every value is sent as a string with a 32-bit tag, because the native SetProps
                // call takes only those two arrays.
                var tagsAndValuesPairs = new Dictionary<Int32, string>(properties.Count);

                foreach (var property in properties)
                {
                    // The tagsAndValuesPairs parameter type is string
                    // Convert the property type to String.
                    Int32 convertedKey = (Int32)(property.Key);
                    // Binary values become uppercase hex with no separators. For example, bytes
                    // 0x0A 0xFF become "0AFF".
                    if (property.Value is Byte[])
                    {
                        var textProp = BitConverter.ToString(property.Value as Byte[]);
                        tagsAndValuesPairs.Add(convertedKey, textProp.Replace("-", string.Empty));
                    }
                    else if (property.Value is DateTime)
                    {
                        var dt = (DateTime)property.Value;

                        // Dates earlier than the minimum are raised to it. Otherwise ToFileTime
                        // throws for values before the FILETIME epoch, and the whole call would
                        // fail.
                        if (DateTime.Compare(dt, MinimumRequiredFileTime) < 0)
                        {
                            dt = MinimumRequiredFileTime;
                        }

                        // The FILETIME tick count is written with the invariant culture, so the
                        // digits do not depend on the user's locale.
                        tagsAndValuesPairs.Add(convertedKey, dt.ToFileTime().ToString(System.Globalization.CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        // Convert to UTF8
                        var unicodeBytes = Encoding.Unicode.GetBytes(property.Value.ToString());
                        // The string is re-encoded as UTF-8 bytes and then read back through the
                        // ANSI code page, so the native side receives the UTF-8 byte sequence. A
                        // null value throws here, which ends in the catch block and a false
                        // return.
                        var utf8Bytes = Encoding.Convert(Encoding.Unicode, Encoding.UTF8, unicodeBytes);
                        //platform invoke will require ANSI conversion
                        var mimeHeader = Encoding.Default.GetString(utf8Bytes);
                        tagsAndValuesPairs.Add(convertedKey, mimeHeader);
                    }
                }

                //mapi properties
                _storeAdmin.SetProps(outlookProfile.MapiProfileName, null, outlookProfile.PadeaStoreId,
                    messageEntryId, tagsAndValuesPairs.Keys.ToArray(),
                    tagsAndValuesPairs.Values.ToArray(), tagsAndValuesPairs.Count);

                // Reaching this point only means SetProps returned without throwing.
                if (_log.IsDebugEnabled) _log.Debug("Properties have been set.");

                return true;
            }
            catch (Exception unhandledException)
            {
                if (_log.IsErrorEnabled) _log.Error("Failed to set mapi properties.", unhandledException);
            }
            return false;

        }

        /// <summary>
        /// Creates a one-off mapi entryId indicating who the message is to. This one-off entryId is an easy way to add a
        /// recipient that wont pollute people cache while still maintaining practically all of the gurantees a regular
        /// OutlookUser that was serialized would. Drawback is that it is NOT possibly to use the addressbook or send
        /// to distribution lists.
        /// </summary>
        /// <param name="address"><see cref="MailAddress"/> </param>
        public byte[] CreateOneOffAddress(MailAddress address)
        {

            try
            {
                byte[] ret;
                // ContainsKey followed by TryGetValue is not atomic. A concurrent Clear between
                // the two calls can leave ret null, and that null is then returned.
                if (_entryIdList.ContainsKey(address))
                {
                    _entryIdList.TryGetValue(address, out ret);
                    return ret;
                }
                if (_log.IsDebugEnabled) _log.Debug("Creating one-off email address.");

                // Only SMTP one-off entries are built, so the cache key is the SMTP address.
                ret = _storeAdmin.CreateOneOffAddress(address.Address, address.DisplayName, "SMTP", null, null);


                // When the cache reaches 1000 entries it is emptied completely rather than
                // trimmed, so the next lookups all go back to the native call.
                if (_entryIdList.Count >= MaxItems)
                {
                    _entryIdList.Clear();
                }

                // TryAdd keeps the first value if another thread already cached the same address.
                _entryIdList.TryAdd(address, ret);

                return ret;
            }
            catch (Exception unhandledException)
            {
                // A null address makes the name access throw, so the call logs and returns null.
                if (_log.IsErrorEnabled) _log.Error(string.Format("Failed to create one-off address entry for {0}", address), unhandledException);
            }

            return null;
        }

        /// <summary>
        /// Resolve EX user from an exchange distinguishName, Needed for OWA Backend.
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public MailAddress ResolveExAddress(string address)
        {
            // Resolves only the "EX" address type. Any exception from the native lookup is passed
            // to the caller, unlike the other methods here.
            return MailAddress.FromAddress(_storeAdmin.GetSmtpAddressFromLegacyDn(address, "EX", null, null));
        }
    }
}

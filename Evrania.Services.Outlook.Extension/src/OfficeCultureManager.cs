/*
 * Works out which culture Office is running in, applies it to threads, and keeps a copy of the
 * host thread's culture so it can be put back. GetOfficeCultureInfo reads the Office
 * LanguageResources registry key for the Outlook major version that OutlookHelper reports. When no
 * usable value is found it falls back to the OS default UI language, the process thread's locale
 * or the current culture, and caches the result in a static field. SetThreadCultureToOffice and
 * SetDefaultThreadCulture push that culture onto the calling thread or onto the defaults for other
 * threads. SaveThreadCulture must run before any switching so that RestoreThreadCulture and the
 * Windows-culture fallback have values to use.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Security.AccessControl;
using System.Threading;
using Microsoft.Win32;
using Evrania.Logging;
using Evrania.Services.Outlook.Extension.WindowsApi;

namespace Evrania.Services.Outlook.Extension
{
    public static class OfficeCultureManager
    {
        #region Private Members

        private static readonly ILog _log = Log.Default.GetLogger(typeof(OfficeCultureManager));

        private enum LanguageRegistryValueName
        {
            FollowSystemUi,
            UiLanguage,
            SkuLanguage,
        }

        /// <summary>
        /// Value names read under LanguageResources; the 2016 names are tried after the older ones,
        /// and FollowSystemUI may hold either an int or a string compared with ValueNameSystemUiOn.
        /// </summary>
        private const string ValueNameSystemUi = "FollowSystemUI";
        private const string ValueNameSystemUiOn = "on";
        private const string ValueNameSystemUi2016 = "FollowSystemUILanguage";
        private const string ValueNameUiLanguage = "UILanguage";
        private const string ValueNameUiLanguage2016 = "UILanguageTag";
        private const string ValueNameSku = "SKULanguage";

        // cached culture info
        private static CultureInfo _officeCultureInfo;   // currently active office/outlook culture
        /// <summary>
        /// Thread that was current when SaveThreadCulture ran; RestoreThreadCulture writes back to
        /// this thread, not to whichever thread calls it.
        /// </summary>
        private static Thread _originalOutlookThread;
        private static CultureInfo _originalOutlookCultureInfo;   // outlook culture info before any switching
        private static CultureInfo _originalOutlookCultureInfoUi; // outlook UI culture info before any switching
        /// <summary>
        /// Filled lazily by GetWindowsCultureInfo; a null result is not cached in effect, so the
        /// lookup runs again on the next call.
        /// </summary>
        private static CultureInfo _windowsCultureInfo;           // OS/Windows culture info

        /// <summary>
        /// Optional sink for failure messages from SetThreadCultureToOffice and GetOfficeLanguage;
        /// nothing is recorded unless a caller has assigned a list.
        /// </summary>
        public static List<string> InMemoryLog { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Computes the Office culture once and returns the cached instance afterwards, so registry
        /// changes made later are not picked up.
        /// </summary>
        public static CultureInfo GetOfficeCultureInfo()
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug($"OfficeCultureManager.GetOfficeCultureInfo(): _officeCultureInfo='{_officeCultureInfo}'");
            }

            if (_officeCultureInfo == null)
            {
                int? windowsLanguageId = GetOfficeLanguage();

                // A null id from GetOfficeLanguage means no usable value was found, so the current
                // culture is used. An LCID with no matching culture makes GetCultureInfo throw,
                // and nothing in this method catches it.
                _officeCultureInfo = windowsLanguageId.HasValue ? CultureInfo.GetCultureInfo(windowsLanguageId.Value) : CultureInfo.CurrentCulture;

                if (_log.IsDebugEnabled)
                {
                    _log.Debug($"OfficeCultureManager.GetOfficeCultureInfo(): Name='{_officeCultureInfo?.Name}', DisplayName='{_officeCultureInfo?.DisplayName}");
                }
            }

            return _officeCultureInfo;
        }

        public static CultureInfo GetOriginalOutlookCulture()
        {
            return _originalOutlookCultureInfo;
        }

        public static CultureInfo GetOriginalOutlookCultureUi()
        {
            return _originalOutlookCultureInfoUi;
        }

        /// <summary>
        /// Returns the OS culture from WindowsCultureInfo, or the saved Outlook UI culture when
        /// that lookup gives null. Before SaveThreadCulture has run that fallback is also null, so
        /// the method can return null and will retry the lookup next time.
        /// </summary>
        public static CultureInfo GetWindowsCultureInfo()
        {
            if (_windowsCultureInfo != null)
                return _windowsCultureInfo;

            _windowsCultureInfo = WindowsCultureInfo.GetWindowsCultureInfo();
            if (_windowsCultureInfo != null)
                return _windowsCultureInfo;

            // getting the windows culture failed
            // fall back to the saved outlook UI culture
            if (_log.IsErrorEnabled)
            { 
                _log.Error($"OfficeCultureManager.GetWindowsCultureInfo(): Failed to get windows culture. Falling back to ='{_originalOutlookCultureInfoUi}'");
            }
            _windowsCultureInfo = _originalOutlookCultureInfoUi;

            return _windowsCultureInfo;
        }

        /// <summary>
        /// Sets both culture properties of the calling thread to the Office culture. Any exception,
        /// including one from GetOfficeCultureInfo, is swallowed and only noted in InMemoryLog when
        /// that list is set.
        /// </summary>
        public static void SetThreadCultureToOffice()
        {
            try
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug($"OfficeCultureManager.SetThreadCultureToOffice(): BEFORE: Thread.CurrentThread.CurrentUICulture='{Thread.CurrentThread.CurrentUICulture}'");
                }
                Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture = GetOfficeCultureInfo();

                if (_log.IsDebugEnabled)
                {
                    _log.Debug($"OfficeCultureManager.SetThreadCultureToOffice(): AFTER: Thread.CurrentThread.CurrentUICulture='{Thread.CurrentThread.CurrentUICulture}'");
                }
            }
            catch (Exception exception)
            {
                if (InMemoryLog != null)
                {
                    InMemoryLog.Add("Unable to set the thread culture");
                    InMemoryLog.Add(exception.Message);
                }
            }
        }

        /// <summary>
        /// Makes the Office culture the default for threads in the app domain that have not set
        /// their own culture; unlike SetThreadCultureToOffice, exceptions are not caught here.
        /// </summary>
        public static void SetDefaultThreadCulture()
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug($"OfficeCultureManager.SetDefaultThreadCulture()");
            }

            var outlookCulture = GetOfficeCultureInfo();

            CultureInfo.DefaultThreadCurrentCulture   = outlookCulture;
            CultureInfo.DefaultThreadCurrentUICulture = outlookCulture;

            if (_log.IsDebugEnabled)
            { 
                _log.Debug($"OfficeCultureManager.SetDefaultThreadCulture() : CultureInfo.DefaultThreadCurrentCulture   = {CultureInfo.DefaultThreadCurrentCulture}");
                _log.Debug($"OfficeCultureManager.SetDefaultThreadCulture() : CultureInfo.DefaultThreadCurrentUICulture = {CultureInfo.DefaultThreadCurrentUICulture}");
            }
        }

        /// <summary>
        /// Call this before switching on the host thread; otherwise the Office culture is what gets
        /// saved and later restored. Each call overwrites the previous snapshot.
        /// </summary>
        public static void SaveThreadCulture()
        {
            _originalOutlookThread      = Thread.CurrentThread;

            _originalOutlookCultureInfo   = _originalOutlookThread.CurrentCulture;
            _originalOutlookCultureInfoUi = _originalOutlookThread.CurrentUICulture;

            if (_log.IsDebugEnabled)
            { 
                _log.Debug($"OfficeCultureManager.SaveThreadCulture(): Thread.CurrentThread={Thread.CurrentThread.ManagedThreadId}, _originalOutlookThread.CurrentCulture={_originalOutlookThread.CurrentCulture}, _originalOutlookThread.CurrentUICulture={_originalOutlookThread.CurrentUICulture}");
            }
        }

        /// <summary>
        /// Does nothing if SaveThreadCulture never ran, and skips whichever saved culture is null.
        /// </summary>
        public static void RestoreThreadCulture()
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug($"OfficeCultureManager.RestoreThreadCulture()");
            }

            if (_originalOutlookThread == null)
                return;

            if (_originalOutlookCultureInfo != null)
                _originalOutlookThread.CurrentCulture   = _originalOutlookCultureInfo;

            if (_originalOutlookCultureInfoUi != null)
                _originalOutlookThread.CurrentUICulture = _originalOutlookCultureInfoUi;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Looks in the current-user key first. FollowSystemUI set to 1 or "on" gives the OS
        /// default UI language. Otherwise a UILanguageTag string becomes an LCID, and with neither
        /// a follow value nor a language value set the OS language is used again. Only when the
        /// user key is missing is the machine key's SKU language read. Any exception falls back to
        /// the process thread's locale, and a null result means nothing usable was found.
        /// </summary>
        private static int? GetOfficeLanguage()
        {
            int? windowsLanguageId = null;
            string outlookRegistryLanguageKey = GetOutlookRegistryLanguageKey();
            RegistryKey registryKey = null;

            try
            {
                object lcidValueObject = null;

                registryKey = Registry.CurrentUser.OpenSubKey(outlookRegistryLanguageKey, RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.ExecuteKey);
                if (registryKey != null)
                {
                    // Tries the name chosen for Unspecified first, then the one chosen for
                    // Outlook2016, so either generation of the value is found.
                    var registryValueName = GetRegistryValueName(LanguageRegistryValueName.FollowSystemUi, OutlookVersion.Unspecified);
                    lcidValueObject = registryKey.GetValue(registryValueName);
                    if (lcidValueObject == null)
                    {
                        registryValueName = GetRegistryValueName(LanguageRegistryValueName.FollowSystemUi, OutlookVersion.Outlook2016);
                        lcidValueObject = registryKey.GetValue(registryValueName);
                    }

                    // Captured before lcidValueObject is reused for the language lookup; the final
                    // check needs it to tell an absent follow value from one set to something
                    // other than on.
                    var followSystemUiUnset = lcidValueObject == null;

                    // Only the int 1 or the string "on" in any case mean follow the system; any
                    // other int or string falls through to the language lookup, and a value of any
                    // other type throws at the string cast and ends in the catch block.
                    if (lcidValueObject is int keyValue)
                    {
                        if (keyValue == 1)
                            return WindowsCultureInfo.GetOsDefaultUiLanguageId();
                    }
                    else if (lcidValueObject != null)
                    {
                        var lcidString = (string)lcidValueObject;
                        if (string.Compare(lcidString, ValueNameSystemUiOn, StringComparison.InvariantCultureIgnoreCase) == 0)
                            return WindowsCultureInfo.GetOsDefaultUiLanguageId();
                    }
                        

                    registryValueName = GetRegistryValueName(LanguageRegistryValueName.UiLanguage, OutlookVersion.Unspecified);
                    lcidValueObject   = registryKey.GetValue(registryValueName);

                    // For Outlook 2016 and later the tag lookup replaces any UILanguage value
                    // found above, even when the tag is absent, which leaves lcidValueObject null.
                    if (lcidValueObject == null || (int)OutlookHelper.OutlookMajorVersion >= (int)OutlookVersion.Outlook2016)
                    {
                        registryValueName = GetRegistryValueName(LanguageRegistryValueName.UiLanguage, OutlookVersion.Outlook2016);
                        lcidValueObject = registryKey.GetValue(registryValueName);
                        if (lcidValueObject is string valueString)
                        {
                            // A tag such as "de-DE" becomes its LCID; an unknown tag throws
                            // CultureNotFoundException and lands in the catch block.
                            windowsLanguageId = CultureInfo.GetCultureInfo(lcidValueObject.ToString()).LCID;
                            return windowsLanguageId;
                        }
                    }

                    // With neither value set, Office follows the system UI.
                    if (lcidValueObject == null && followSystemUiUnset)
                        return WindowsCultureInfo.GetOsDefaultUiLanguageId();
                }
                else
                {
                    registryKey = Registry.LocalMachine.OpenSubKey(outlookRegistryLanguageKey, RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.ExecuteKey);
                    if (registryKey != null)
                    {
                        var registryValueName = GetRegistryValueName(LanguageRegistryValueName.SkuLanguage, OutlookVersion.Unspecified);
                        lcidValueObject = registryKey.GetValue(registryValueName);
                    }
                }

                // Only a positive int is kept; a value stored as any other type makes the unboxing
                // cast throw and sends control to the catch block. Reaching here with a null
                // object, as when FollowSystemUI holds a non-following value and no language is
                // set, returns null.
                if (lcidValueObject != null && (int)lcidValueObject > 0)
                    windowsLanguageId = (int)lcidValueObject;
            }
            catch (Exception exception)
            {
                if (InMemoryLog != null)
                {
                    InMemoryLog.Add(exception.Message);
                    InMemoryLog.Add("Getting outlook locale id from the outlook process");
                }
                // didn't work, try to get it from the process
                var pc = new ProcessCulture(Process.GetCurrentProcess());
                // Takes the locale read from a thread of this process, which is 1033 when that
                // read fails, so this path never returns null.
                windowsLanguageId = pc.GetProcessCulture();
            }
            finally
            {
                // At most one key is open here, because the machine key is opened only after the
                // user key came back null.
                if (registryKey != null)
                    registryKey.Close();
            }

            return windowsLanguageId;
        }

        /// <summary>
        /// Builds the path from the Outlook file major version; a major part of 16 gives
        /// Software\Microsoft\Office\16.0\Common\LanguageResources. If the version could not be
        /// read, the enum default gives 0.0 in the path.
        /// </summary>
        private static string GetOutlookRegistryLanguageKey()
        {
           OutlookVersion outlookMajorVersion =  OutlookHelper.OutlookMajorVersion; 
            var outlookRegistryLanguageKey =
                  string.Format(@"Software\Microsoft\Office\{0}.0\Common\LanguageResources", (int)outlookMajorVersion);
            return outlookRegistryLanguageKey;
        }

        /// <summary>
        /// Versions at or above Outlook2016 get the 2016 names for the follow and UI-language
        /// values, the SKU name is the same for every version, and an unmatched enum value yields
        /// an empty string.
        /// </summary>
        private static string GetRegistryValueName(LanguageRegistryValueName valueName, OutlookVersion outlookVersion)
        {
            var registryValueName = string.Empty;

            switch (valueName)
            {
                case LanguageRegistryValueName.FollowSystemUi:
                    registryValueName = (outlookVersion >= OutlookVersion.Outlook2016) ? ValueNameSystemUi2016 : ValueNameSystemUi;
                    break;
                case LanguageRegistryValueName.UiLanguage:
                    registryValueName = (outlookVersion >= OutlookVersion.Outlook2016) ? ValueNameUiLanguage2016 : ValueNameUiLanguage;
                    break;
                case LanguageRegistryValueName.SkuLanguage:
                    registryValueName = ValueNameSku;
                    break;
            }

            return registryValueName;
        }

        #endregion
    }
}

/*
 * Registers Outlook's form server cfg files through a store admin object, then maps two stub
 * message classes to IPM.Note under the per-user Custom Forms Preview key for several Office
 * versions. The internal routine finds Outlook's folder from the App Paths registry entry. It
 * picks the cfg files for the thread's UI culture, falling back to 1033, and installs only when
 * the file's creation time is more than a second later than the timestamp stored per profile in an
 * IsoCache, or when none is stored. The timestamp is written back only after a full install, so an
 * interrupted install is retried on the next call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;

using Evrania.Logging;
using Evrania.Mapi.Utils;
using Evrania.Services.Outlook.Extension.Cache;

using Microsoft.Win32;

namespace Evrania.Services.Outlook.Extension
{
    /// <summary>
    /// Form server installer class
    /// </summary>
    public static class FormServerInstaller
    {
        #region Variables

        /// <summary>
        /// The log object
        /// </summary>
        private static ILog log = Evrania.Logging.Log.Default.GetLogger(typeof(FormServerInstaller));

        /// <summary>
        /// The date-time configuration property key
        /// </summary>
        private const string ConfigKey = "CurrentFormServerDateTime";

        #endregion Variables

        #region Methods

        /// <summary>
        /// Installs form server
        /// </summary>
        /// <param name="profileName">The name of the profile</param>
        /// <returns>True if the installation is successful, false otherwise</returns>
        public static bool InstallFormServer(string profileName)
        {
            // Stays false only when the internal routine throws past its own catch.
            bool ret = false;

            try
            {
                ret = InstallFormServerInternal(profileName);
            }
            catch (Exception ex)
            {
                log.Error("waiting for refactoring", ex);
            }

            return ret;
        }

        /// <summary>
        /// Installs form server
        /// </summary>
        /// <param name="profileName">The profile name - optional</param>
        /// <returns>True if form server is installed successfully, false otherwise</returns>
        private static bool InstallFormServerInternal(string profileName = null)
        {
            IsoCache isoCache = new IsoCache(profileName);
            // Each profile keeps its own timestamp; a null profile name yields a key ending in the
            // dot.
            string configKey = ConfigKey + "." + profileName;
            // Null when nothing was stored, which forces an install below.
            string storedInstallerDate = isoCache.ReadValue(configKey, fallback: null);

            try
            {
                string dir = "";

                // The key is opened read-only; a missing key or a non-string Path value leaves dir
                // empty.
                RegistryKey subKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\OUTLOOK.EXE", RegistryKeyPermissionCheck.ReadSubTree);
                if (subKey != null)
                {
                    object pathValue = subKey.GetValue("Path");
                    if (pathValue is string path)
                    {
                        dir = path;
                    }
                }

                // Thrown into the outer catch, where it is only logged.
                if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir))
                {
                    throw new Exception("Cannot find the path to install the form server " + dir);
                }

                CultureInfo currentUICulture = Thread.CurrentThread.CurrentUICulture;
                // The LCID picks the subfolder, e.g. 1031 gives FORMS\1031\MsoFormServer.cfg under
                // Outlook's folder.
                int lcid = currentUICulture.LCID;

                string cfgLocalizedFileName = String.Format("FORMS\\{0}\\MsoFormServer.cfg", lcid);
                string cfgLocalizedOriginalFileName = String.Format("FORMS\\{0}\\MsoFormServer.Original.cfg", lcid);

                string cfgFileFullPath = Path.Combine(dir, cfgLocalizedFileName);
                string cfgOriginalFileFullPath = Path.Combine(dir, cfgLocalizedOriginalFileName);

                if (log.IsDebugEnabled) log.Debug("The cfg file paths are {0}, {1}", cfgFileFullPath, cfgOriginalFileFullPath);

                // Only the main cfg is checked here; the Original cfg is checked at install time.
                if (!File.Exists(cfgFileFullPath))
                {
                    log.Warn("The mso cfg files do not exist for the thread locale [{0}], so cannot install form server", lcid);

                    // fall back to 1033
                    cfgLocalizedFileName = String.Format("FORMS\\1033\\MsoFormServer.cfg");
                    cfgLocalizedOriginalFileName = String.Format("FORMS\\1033\\MsoFormServer.Original.cfg");
                    cfgFileFullPath = Path.Combine(dir, cfgLocalizedFileName);
                    cfgOriginalFileFullPath = Path.Combine(dir, cfgLocalizedOriginalFileName);

                    if (log.IsDebugEnabled) log.Debug("The NEW cfg file paths are {0}, {1}", cfgFileFullPath, cfgOriginalFileFullPath);

                    if (!File.Exists(cfgFileFullPath))
                    {
                        log.Warn("The mso cfg files do not exist even for the english locale, so cannot install form server");
                        return false;
                    }
                }

                // If the creation time can't be read, the current time stands in, so any earlier
                // stored date leads to an install.
                DateTime currentInstallerDate = DateTime.Now;
                try
                {
                    // Update if timestamps don't match...
                    currentInstallerDate = File.GetCreationTime(cfgFileFullPath);
                }
                catch (Exception ex)
                {
                    if (log.IsDebugEnabled) log.Debug("Cannot get creation time for {0}, due to {1}", cfgFileFullPath, ex);
                }
                bool install = false;
                if (!string.IsNullOrEmpty(storedInstallerDate))
                {
                    // Compare timestamps - important to use invariant culture!
                    try
                    {
                        DateTime storedDate = DateTime.Parse(storedInstallerDate, CultureInfo.InvariantCulture);
                        // Stored 10:00:00 and a file created at 10:00:05 give 5 seconds, so it
                        // installs; a file older than or equal to the stored date does not.
                        install = (currentInstallerDate - storedDate).TotalSeconds > 1;
                    }
                    catch (Exception) // nosemgrep
                    {
                        // Install stays false, so nothing is installed and the stored value is
                        // left as it is.
                        if (log.IsDebugEnabled) log.Debug("Cannot parse stored installer date [{0}] using invariant culture", storedInstallerDate);
                    }
                }
                else
                {
                    install = true;
                }
                if (install)
                {
                    // Both files are installed with the lenient option, main file first; if the
                    // Original file is missing, the main one is already installed but the preview
                    // keys and timestamp are skipped.
                    IStoreAdmin storeAdmin = new StoreAdmin();
                    if (File.Exists(cfgFileFullPath))
                    {
                        storeAdmin.InstallFormServer(cfgFileFullPath, FormOption.FORM_SERVER_OPTION_LENIENT);
                    }
                    else
                    {
                        throw new Exception("The cfg file: " + cfgFileFullPath + "doesn't exist, so cannot install form server");
                    }
                    if (File.Exists(cfgOriginalFileFullPath))
                    {
                        storeAdmin.InstallFormServer(cfgOriginalFileFullPath, FormOption.FORM_SERVER_OPTION_LENIENT);
                    }
                    else
                    {
                        throw new Exception("The cfg file: " + cfgOriginalFileFullPath + "doesn't exist, so cannot install form server");
                    }
                    // The timestamp is written only after both installs and the preview keys, so
                    // an exception before it means a retry on the next call.
                    log.Info("Finished installing form server");

                    //Create registry key for preview mode
                    CreateFormServerPreview();

                    // Store value so that next time we know if we need to update...
                    isoCache.WriteValue(configKey, currentInstallerDate.ToString(CultureInfo.InvariantCulture));
                }
            }
            catch (Exception ex)
            {
                log.Error("Cannot install form server, form server functionality will be missing", ex);
            }

            // Also reached after the catch, so logged failures still give true; only the
            // missing-cfg return gives false.
            return true;
        }

        /// <summary>
        /// Create a registry key for stubbed messages. It's required for preview messages
        /// </summary>
        private static void CreateFormServerPreview()
        {
            log.Info("Starting preview for stubbed messages creation");
            //List of preview registry keys
            string[] keys = new string[] {"Software\\Microsoft\\Office\\11.0\\Outlook\\Custom Forms\\Preview",
                                          "Software\\Microsoft\\Office\\12.0\\Outlook\\Custom Forms\\Preview",
                                          "Software\\Microsoft\\Office\\14.0\\Outlook\\Custom Forms\\Preview",
                                          "Software\\Microsoft\\Office\\15.0\\Outlook\\Custom Forms\\Preview",
                                          "Software\\Microsoft\\Office\\16.0\\Outlook\\Custom Forms\\Preview"};

            //List of pairs <MessageClass, BaseMessageClass>
            List<KeyValuePair<string, string>> messageClasses = new List<KeyValuePair<string, string>> {
                                new KeyValuePair<string, string>("IPM.Note.EvraniaStub", "IPM.Note"),
                                new KeyValuePair<string, string>("IPM.EvraniaStub.Note", "IPM.Note")
                        };

            // Each Office version key has its own try, so a failure on one still lets the others
            // be written.
            foreach (string key in keys)
            {
                try
                {
                    foreach (KeyValuePair<string, string> pair in messageClasses)
                    {
                        // Opened writable, or created when absent; each value maps a stub message
                        // class name to IPM.Note as its base class.
                        RegistryKey messagesSubkey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(key, true) ?? Microsoft.Win32.Registry.CurrentUser.CreateSubKey(key);
                        if (messagesSubkey != null)
                        {
                            messagesSubkey.SetValue(pair.Key, pair.Value, RegistryValueKind.String);
                        }
                    }
                }
                catch (Exception ex)
                {
                    log.Warn("Cannot create preview registry key {0}, exception: {1}", key, ex);
                }
            }
            log.Info("Ending preview for stubbed messages mapping creation");
        }

        #endregion Methods
    }
}

/*
 * Works out, creates and caches the per-user and shared folders where the service keeps its
 * database, cached files and logs. Per-user paths use the user's AppData plus an Evrania
 * subfolder. That AppData is read from the HKEY_USERS Shell Folders key by SID when the client
 * process id is -1, and from the environment otherwise. If that gives nothing, the code falls back
 * to an Evrania folder under CommonApplicationData, which it creates and opens to the built-in
 * Users group. A configured override folder, read once and kept, replaces the computed base for
 * both database and files folders. Database folders are cached per upper-cased user name, and
 * SetCustomDatabaseFolder can replace them.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using System.Security.AccessControl;
using System.Security.Principal;
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Model;
using Evrania.Services.Windows.Model.Configuration;
using Evrania.Services.Windows.Model.Utils;

namespace Evrania.Services.Windows.Core
{
    internal class UserDataLocations
    {
        private static readonly ILog _log = LogFactory.GetLogger<UserDataLocations>();
        /// <summary>
        /// Cached result of GetCommonAppDataFolder. An empty value means it has not been worked out
        /// yet, so creation and the Users grant run again on each call until one call gets through
        /// without throwing.
        /// </summary>
        private static string _commonAppDataFolder = string.Empty;
        /// <summary>
        /// Maps an upper-cased OS user name to that user's database folder. GetDatabaseFolder fills
        /// it on first lookup, and SetCustomDatabaseFolder replaces entries. Upper-casing makes
        /// "user" and "USER" share one entry.
        /// </summary>
        private static readonly ConcurrentDictionary<string, string> _dataFolders = new ConcurrentDictionary<string, string>();

        #region Constants

        /// <summary>
        /// Formatted with a SID string to give a subkey path under HKEY_USERS, for example
        /// "S-1-5-21-...\Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders".
        /// </summary>
        private const string ShellFoldersKeyPath = @"{0}\Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders";

        public const string DatabaseFilename = "msw.s3db";
        public const string EvraniaFolderName = "Evrania";
        public const string FilesFolderName = "Files";

        private const string AppdataFolderKeyName = "AppData";

        #endregion

        /// <summary>
        /// Null means the setting has not been read yet. After the first get it always holds either
        /// the configured value or the empty string, so the configuration is read once per process.
        /// </summary>
        private static string _overrideDataFolder;
        private static string OverriddenDataFolder
        {
            get
            {
                // Note: OverridFolderData once determined, will be used.
                if (_overrideDataFolder != null)
                {
                    return _overrideDataFolder;
                }

                try
                {
                    // A read failure is logged and treated as no override. The field stays null
                    // until the blank check below turns it into the empty string.
                    var configMgr = new ConfigMgr(null, null, MstToolFeed.Instance, null);
                    _overrideDataFolder = configMgr.Read<string>(KnownSetting.OverrideDataFolder);
                }
                catch (Exception e)
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("{0}: Unable to read known setting OverrideDataFolder. Ignoring Setting. {1}", "CFG", e.Message);
                    }
                }

                // Blank values become empty, so callers test with IsNullOrWhiteSpace and the
                // getter never reads the setting again.
                if (String.IsNullOrWhiteSpace(_overrideDataFolder))
                {
                    _overrideDataFolder = string.Empty;
                }

                return _overrideDataFolder;
            }
        }

        /// <summary>
        /// Chooses which pre-migration location GetLegacyDatabaseFolder returns: the "data" folder
        /// beside the running assembly, or the Evrania folder under CommonApplicationData.
        /// </summary>
        public enum LegacyDatabaseFolderLocation
        {
            ProgramFiles,
            ProgramData
        }

        /// <summary>
        /// Get the files folder for current windows user
        /// </summary>
        /// <returns>The files folder</returns>
        public static string GetFilesFolder(string username, int clientProcessId, string customBaseFolderPath = null)
        {
            string cacheFilesFolder;
            // impersonate user, so cache folder is correctly calculated.
            using (var impMgr = new ImpersonationManager(clientProcessId)) {
                // A non-blank customBaseFolderPath is the base. Otherwise the user's AppData
                // Evrania folder is used, and the common folder if that comes back empty.
                string baseFolder = customBaseFolderPath;
                if (string.IsNullOrWhiteSpace(baseFolder)) {
                    // fallback on ProgramData
                    baseFolder = GetAppDataFolder(username, clientProcessId);
                    if (string.IsNullOrEmpty(baseFolder)) {
                        if (_log.IsDebugEnabled) {
                            _log.Error("AppData folder for user '{0}' couldnt be get. Using ProgramData instead.", username);
                        }
                        baseFolder = GetCommonAppDataFolder();
                    }
                }

                // The override wins over every other source, including an explicit
                // customBaseFolderPath.
                if (!String.IsNullOrWhiteSpace(OverriddenDataFolder))
                {
                    baseFolder = OverriddenDataFolder;
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("{0}: Using overriden data folder for cached files: {1}", "CFG", baseFolder);
                    }
                }

                cacheFilesFolder = Path.Combine(baseFolder, FilesFolderName);
                if (Directory.Exists(cacheFilesFolder))
                {
                    return cacheFilesFolder;
                }

                if (_log.IsDebugEnabled)
                {
                    _log.Debug("{0}: Creating cached files directory {1}", "CACHE", cacheFilesFolder);
                }

                // The folder is created inside the ImpersonationManager scope; that scope is
                // disposed before the path is logged and returned.
                Directory.CreateDirectory(cacheFilesFolder);
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug("Files folder location : {0}", cacheFilesFolder);
            }
            return cacheFilesFolder;
        }

        /// <summary>
        /// Gets the database folder.
        /// <remarks>Folder is based on the user session</remarks>
        /// </summary>
        /// <returns>The database folder</returns>
        public static string GetDatabaseFolder()
        {
            // Without a thread-local MswContext, the process's own user name and process id -1 are
            // used. The -1 sends GetAppDataFolder to the registry lookup.
            string sessionUser = Environment.UserName.ToUpperInvariant();
            int processId = -1;
            if (TlsContext<MswContext>.Current != null)
            {
                sessionUser = TlsContext<MswContext>.Current.SessionId.OsUser.ToUpperInvariant();
                processId = TlsContext<MswContext>.Current.SessionId.ClientProcessId;
            }

            // Get the cached location if found
            if (_dataFolders.ContainsKey(sessionUser))
            {
                // Once a user has an entry, the override and the folder's existence are not
                // checked again; the cached path is returned as is.
                _dataFolders.TryGetValue(sessionUser, out var result);
                return result;
            }

            string applicationDataFolder;
            // impersonate user, so database folder is correctly calculated.
            using (var impMgr = new ImpersonationManager(processId))
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("{0}: Getting Application Data folder for current user.", "CFG");
                }

                // Unlike GetFilesFolder, no subfolder is added here, so the database sits directly
                // in the chosen Evrania or override folder.
                applicationDataFolder = GetAppDataFolder(sessionUser, processId);
                if (string.IsNullOrEmpty(applicationDataFolder))
                {
                    applicationDataFolder = GetCommonAppDataFolder();
                }

                if (_log.IsDebugEnabled)
                {
                    _log.Debug("{0}: Application Data folder for current user: {1}", "CFG", applicationDataFolder);
                }

                if (!String.IsNullOrWhiteSpace(OverriddenDataFolder))
                {
                    applicationDataFolder = OverriddenDataFolder;
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("{0}: Using overriden data folder for the database: {1}", "CFG", applicationDataFolder);
                    }
                }

                // The final folder, including an override, is created if it is missing. The common
                // fallback already exists, because GetCommonAppDataFolder creates it.
                if (!Directory.Exists(applicationDataFolder))
                {
                    Directory.CreateDirectory(applicationDataFolder);
                }
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug("{0}: Database folder location for user {1} : {2}", "DATA", sessionUser, applicationDataFolder);
            }

            // TryAdd keeps an entry that another thread added for the same user in the meantime.
            // This call still returns the path it worked out itself.
            _dataFolders.TryAdd(sessionUser, applicationDataFolder);

            return applicationDataFolder;
        }

        /// <summary>
        /// Gets the logs folder.
        /// <remarks>Log folder is common for all users</remarks>
        /// </summary>
        /// <returns>The database folder</returns>
        public static string GetLogsFolder()
        {
            // Logs are shared by all users: the path is the Logs folder under the common Evrania
            // folder, or under its environment fallback. The override setting plays no part.
            var commonAppDataFolder = GetCommonAppDataFolder();
            var logFolder = Path.Combine(commonAppDataFolder, "Logs");
            if (!Directory.Exists(logFolder))
            {
                Directory.CreateDirectory(logFolder);
            }
            // The Users grant runs on every call, not only after the folder is created, and its
            // failure propagates out of this method.
            GiveAccessToAllUsersForFolder(logFolder);
            // Note: Access is granted here for Users groups since MsgProcessor writes SwCrashPrc_.log to log folder.

            return logFolder;
        }

        /// <summary>
        /// Gets the legacy database folder.
        /// Do not use this in the current version, only for migration
        /// </summary>
        /// <returns>The database folder</returns>
        public static string GetLegacyDatabaseFolder(LegacyDatabaseFolderLocation legacyDatabaseFolderLocation)
        {
            // ProgramFiles gives the "data" subfolder beside the running assembly. ProgramData
            // gives the Evrania folder under CommonApplicationData, worked out without creating it
            // or touching the cache.
            if (legacyDatabaseFolderLocation == LegacyDatabaseFolderLocation.ProgramFiles)
            {
                return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "data");
            }
            else
            {
                var commonAppdataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                return Path.Combine(commonAppdataFolder, EvraniaFolderName);
            }
        }

        /// <summary>
        /// Gets CommonAppData folder path with EvraniaFolderName
        /// </summary>
        /// <returns></returns>
        private static string GetCommonAppDataFolder()
        {
            // Only a non-empty cached value short-circuits. A call that threw earlier left it
            // empty, so the whole sequence is retried.
            if (!string.IsNullOrEmpty(_commonAppDataFolder))
            {
                return _commonAppDataFolder;
            }

            var appdataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            var evraniaFolder = Path.Combine(appdataFolder, EvraniaFolderName);
            try
            {

                if (!Directory.Exists(evraniaFolder))
                {
                    Directory.CreateDirectory(evraniaFolder);
                }
            }
            catch (Exception)
            {
                // If the common folder cannot be checked or created, the current identity's
                // roaming AppData Evrania folder is used instead. An exception while creating that
                // one reaches the caller.
                evraniaFolder = GetAppDataFolderFromEnvironment();
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Error while creating Evrania folder. Using AppData from System.Environment. Local AppData: {0}", evraniaFolder);
                }
                // No need to try/catch here because if local AppData is not accessible and can't create Evrania folder under it, there must be a problem
                if (!Directory.Exists(evraniaFolder))
                {
                    Directory.CreateDirectory(evraniaFolder);
                }
            }

            // Users get FullControl that subfolders and files inherit. A failed grant throws
            // before the value is cached, so the next call tries again.
            GiveAccessToAllUsersForFolder(evraniaFolder);
            _commonAppDataFolder = evraniaFolder;
            return evraniaFolder;
        }

        private static string GetAppDataFolder(string userName, int clientProcessId)
        {
            // -1 means no client process is known, so the folder is found by the user's SID in the
            // registry. Any other id uses the environment's ApplicationData for the current
            // identity, which is why callers invoke this inside their ImpersonationManager block.
            if (clientProcessId == -1)
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("clientProcessId is -1. Using registry for AppData folder.");
                }

                return GetAppDataFolderFromRegistry(userName);
            }

            return GetAppDataFolderFromEnvironment();
        }

        private static string GetAppDataFolderFromRegistry(string username)
        {
            // An empty SID, a missing key, a missing AppData value or any exception all give the
            // empty string. Callers take that as the signal to use the common folder.
            var sid = GetSidForUserName(username);
            if (string.IsNullOrEmpty(sid))
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Error("empty sid returned for username : {0}", username);
                }

                return string.Empty;
            }

            try
            {
                var subKey = string.Format(ShellFoldersKeyPath, sid);
                using (RegistryKey key = Registry.Users.OpenSubKey(subKey, false))
                {
                    if (key == null)
                    {
                        if (_log.IsDebugEnabled)
                        {
                            _log.Error("registry key for username '{0}' is null. returning empty. registry location was : {1}", username, subKey);
                        }

                        return string.Empty;
                    }

                    var value = key.GetValue(AppdataFolderKeyName);
                    if (value != null)
                    {
                        // The registry value is cast to string and combined, so an AppData of
                        // C:\Users\x\AppData\Roaming becomes C:\Users\x\AppData\Roaming\Evrania.
                        var appdataFolder = (string)value;
                        return Path.Combine(appdataFolder, EvraniaFolderName);
                    }
                }
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Error occured while getting AppData folder path. Exception: {0}", e);
                }
            }

            return string.Empty;
        }

        private static string GetAppDataFolderFromEnvironment()
        {
            var folderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            return Path.Combine(folderPath, EvraniaFolderName);
        }

        private static string GetSidForUserName(string username)
        {
            try
            {
                // Translate resolves the account name to a SID string such as S-1-5-21-.... Names
                // that cannot be resolved throw, and the catch turns that into an empty string.
                NTAccount account = new NTAccount(username);
                SecurityIdentifier sid = (SecurityIdentifier)account.Translate(typeof(SecurityIdentifier));
                return sid.ToString();
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Error occurred while getting SID for username {0}. Exception: {1}", username, e);
                }

                return string.Empty;
            }
        }

        private static string GetUsersAccountName()
        {
            try
            {
                // Ref: https://docs.microsoft.com/en-us/windows/security/identity-protection/access-control/security-identifiers
                SecurityIdentifier identifier = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
                // Looking up the built-in Users group by its well-known SID returns the name as
                // the system calls it. If that fails, the fixed name "Users" is used instead.
                return identifier.Translate(typeof(NTAccount)).Value;
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Couldnt translate Users' account from Sid. Using default value 'Users'. Error: " + e);
                }
                return "Users";
            }
        }

        private static void GiveAccessToAllUsersForFolder(string folderPath)
        {
            // Null or empty paths are skipped without error or logging.
            if (string.IsNullOrEmpty(folderPath))
            {
                return;
            }
            var userAccountName = GetUsersAccountName();
            try
            {
                var directoryInfo = new DirectoryInfo(folderPath);
                var directorySecurity = directoryInfo.GetAccessControl(AccessControlSections.Access);
                // ContainerInherit with ObjectInherit makes the FullControl rule apply to the
                // folder, its subfolders and its files. The rule is added to the existing access
                // list rather than replacing it.
                directorySecurity.AddAccessRule(new FileSystemAccessRule(new NTAccount(userAccountName),
                    FileSystemRights.FullControl,
                    InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                    PropagationFlags.None, AccessControlType.Allow));
                directoryInfo.SetAccessControl(directorySecurity);

                if (_log.IsDebugEnabled)
                {
                    _log.Debug("Successfully granted FullControl permission to folder: {0}", folderPath);
                }
            }
            catch (PlatformNotSupportedException)
            {
                // No Windows access lists on this platform (Mono on Unix): the folder keeps the
                // file system's own permissions.
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("Access lists are not supported here; folder {0} keeps its permissions.", folderPath);
                }
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Failed to to grant FullControl permission to folder: {0}. Exception: {1}", folderPath, e);
                }
                // Other failures are logged and rethrown, so GetCommonAppDataFolder and
                // GetLogsFolder fail with them.
                throw;
            }
        }

        public static void GiveAccessToAllUsersForFile(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }

            var userAccountName = GetUsersAccountName();
            try
            {
                // Unlike the folder variant, this method has no separate handling for
                // PlatformNotSupportedException, so that exception is logged and rethrown like any
                // other.
                GrantExplorerLikeFullControlPermissionToFile(new NTAccount(userAccountName), filePath);
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("Successfully granted FullControl permission to file: {0}", filePath);
                }
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Failed to to grant FullControl permission to file: {0}. Exception: {1}", filePath, e);
                }
                throw;
            }
        }

        private static void GrantExplorerLikeFullControlPermissionToFile(NTAccount identityReference, string filePath)
        {
            var fileSecurity = System.IO.File.GetAccessControl(filePath);
            // No inheritance flags are needed for a file: the Allow FullControl rule covers this
            // single file and is added to its existing rules.
            fileSecurity.AddAccessRule(new FileSystemAccessRule(identityReference, FileSystemRights.FullControl, AccessControlType.Allow));
            System.IO.File.SetAccessControl(filePath, fileSecurity);
        }

        internal static void SetCustomDatabaseFolder(ClientSessionId sessionId, string newFolder)
        {
            // A null session leaves the cache untouched.
            if (sessionId == null)
            {
                return;
            }

            // Removing and then adding replaces this user's cached folder. The next
            // GetDatabaseFolder call for the user returns newFolder without creating it and
            // without applying the override.
            var sessionUser = sessionId.OsUser.ToUpperInvariant();
            if (_dataFolders.ContainsKey(sessionUser))
            {
                _dataFolders.TryRemove(sessionUser, out var removedFolder);
            }

            _dataFolders.TryAdd(sessionUser, newFolder);
        }
    }
}

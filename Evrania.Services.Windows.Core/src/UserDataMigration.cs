/*
 * Moves data from older install layouts into the current one. MigrateUserData first migrates the
 * database file. It looks in the legacy ProgramData location and, only when no file is found
 * there, in the "data" folder beside the assembly. It then moves the old logs folder, and deletes
 * the legacy program-folder data only if both steps report success. Whenever a database exists at
 * the new path, write access is probed through IPersistence; if the probe fails, FullControl is
 * granted to Users and the probe is repeated.
 */
using System;
using System.IO;
using System.Reflection;
using Ninject;
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Model;

namespace Evrania.Services.Windows.Core
{
    public class UserDataMigration
    {
        private static readonly ILog _log = LogFactory.GetLogger(typeof(UserDataMigration));

        /// <summary>
        /// Result of one MigrateDatabaseFile call. MigrateDatabase counts only FailedToMoveDatabase
        /// as a failure, and LegacyDatabaseNotFound makes it try the second legacy location.
        /// </summary>
        private enum DatabaseMigrationStatus
        {
            DatabaseMovedSuccessfully,
            LegacyDatabaseNotFound,
            FailedToMoveDatabase,
            DatabaseAlreadyMigrated
        }

        public static void MigrateUserData(IKernel injectionKernel)
        {
            // MigrateLogs runs whatever the database result is; only the folder deletion depends
            // on both results.
            bool isDatabaseMigrated = MigrateDatabase(injectionKernel);
            bool isLogsMigrated = MigrateLogs();

            if (!isDatabaseMigrated || !isLogsMigrated)
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("{0}: The data folder will not be deleted because data migration failed.", "MIGR");
                }

                return;
            }

            // Only the ProgramFiles legacy folder is deleted, and it contains the data\logs path
            // that MigrateLogs already moved. The ProgramData legacy folder stays in place.
            DeleteLegacyFolder(UserDataLocations.GetLegacyDatabaseFolder(UserDataLocations.LegacyDatabaseFolderLocation.ProgramFiles));
        }

        private static bool MigrateDatabase(IKernel injectionKernel)
        {
            var legacyDataFileFolder = UserDataLocations.GetLegacyDatabaseFolder(UserDataLocations.LegacyDatabaseFolderLocation.ProgramData);
            var oldFilePath = Path.Combine(legacyDataFileFolder, UserDataLocations.DatabaseFilename);

            // GetDatabaseFolder resolves and creates the target folder for the thread's session
            // user, or for the process user when there is no session context.
            var newDatabaseFolder = UserDataLocations.GetDatabaseFolder();
            var newFilePath = Path.Combine(newDatabaseFolder, UserDataLocations.DatabaseFilename);

            var status = MigrateDatabaseFile(injectionKernel, oldFilePath, newFilePath);
            // Example: a file in ProgramData that is moved or already migrated returns true
            // without a fallback. If it is not found, ProgramFiles is tried, and "not found" there
            // still returns true.
            if (status != DatabaseMigrationStatus.LegacyDatabaseNotFound)
            {
                return status != DatabaseMigrationStatus.FailedToMoveDatabase;
            }

            legacyDataFileFolder = UserDataLocations.GetLegacyDatabaseFolder(UserDataLocations.LegacyDatabaseFolderLocation.ProgramFiles);
            oldFilePath = Path.Combine(legacyDataFileFolder, UserDataLocations.DatabaseFilename);
            status = MigrateDatabaseFile(injectionKernel, oldFilePath, newFilePath);
            return status != DatabaseMigrationStatus.FailedToMoveDatabase;
        }

        private static DatabaseMigrationStatus MigrateDatabaseFile(IKernel injectionKernel, string oldPath, string newPath)
        {
            DatabaseMigrationStatus status = DatabaseMigrationStatus.FailedToMoveDatabase;

            try
            {
                if (File.Exists(oldPath))
                {
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("{0}: Detected legacy database file in {1}", "MIGR", oldPath);
                    }

                    // Check whether a new database file exists
                    if (File.Exists(newPath))
                    {
                        // An existing new database wins: the legacy file is left where it is and
                        // this counts as success.
                        status = DatabaseMigrationStatus.DatabaseAlreadyMigrated;

                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug("{0}: Ignoring legacy file move. A database file already exists in {1}", "MIGR", newPath);
                        }
                    }
                    else
                    {
                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug("{0}: Moving legacy database file from {1} to {2}", "MIGR", oldPath, newPath);
                        }
                        // File.Move throws when the destination exists; the check above rules that
                        // case out before the move.
                        File.Move(oldPath, newPath);
                        status = DatabaseMigrationStatus.DatabaseMovedSuccessfully;

                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug("{0}: Legacy database file moved successfully.", "MIGR");
                        }
                    }
                }
                else
                {
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("{0}: No legacy database file detected in {1}", "MIGR", oldPath);
                    }
                    status = DatabaseMigrationStatus.LegacyDatabaseNotFound;
                }

                if (File.Exists(newPath))
                {
                    // No matter which case, check whether the service has write permisison.
                    // If not, try to explicitly grant access for file
                    using (var persistence = injectionKernel.Get<IPersistence>())
                    {
                        // This probe also runs when no legacy file was found, so a database that
                        // is already in the new location is checked on every migration run.
                        var hasWriteAccess = CheckSqliteDbHasWritePermission(persistence);
                        if (hasWriteAccess)
                        {
                            if (_log.IsDebugEnabled)
                            {
                                _log.Debug("{0}: Service has write access to database at path {1}", "MIGR", newPath);
                            }
                        }
                        else
                        {
                            if (_log.IsDebugEnabled)
                            {
                                _log.Debug("{0}: Service doesnt have write access to database at path {1}. Explicitly trying to give FullControl.", "MIGR", newPath);
                            }

                            // The grant can throw, which the catch below turns into
                            // FailedToMoveDatabase. A second failed probe only logs and keeps the
                            // earlier status.
                            UserDataLocations.GiveAccessToAllUsersForFile(newPath);
                            hasWriteAccess = CheckSqliteDbHasWritePermission(persistence);
                            if (hasWriteAccess)
                            {
                                if (_log.IsDebugEnabled)
                                {
                                    _log.Debug("{0}: Explicit grant of FullControl to file '{1}' is successfull. Service has write access to database.", "MIGR", newPath);
                                }
                            }
                            else
                            {
                                if (_log.IsDebugEnabled)
                                {
                                    _log.Debug("{0}: Explicit grant of FullControl to file '{1}' has failed. Service doesnt have write access to database.", "MIGR", newPath);
                                }
                            }
                        }
                    }
                } 

            }
            catch (Exception e)
            {
                // Any exception, even one after File.Move has succeeded, reports
                // FailedToMoveDatabase, so MigrateUserData keeps the legacy folder.
                status = DatabaseMigrationStatus.FailedToMoveDatabase;
                if (_log.IsErrorEnabled)
                {
                    _log.Error("{0}: Unable to migrate legacy database file. {1}", "MIGR", e.Message);
                }
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug("{0}: Database file migration status: {1}", "MIGR", status.ToString());
            }

            return status;
        }

        private static bool CheckSqliteDbHasWritePermission(IPersistence persistence)
        {
            try
            {
                // Writing a global option serves as the write test. Any exception, not only a
                // permission error, counts as no write access.
                persistence.SetGlobalOption("write", "true");
                return true;
            }
            catch
            {
                return false;
            }
        }

        private static bool MigrateLogs()
        {
            // The legacy logs are looked for in data\logs beside the running assembly. If that
            // folder is absent, the step counts as success.
            var legacyLogsFolder = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "data\\logs");
            if (!Directory.Exists(legacyLogsFolder))
            {
                // no legacy log folder found. nothing to migrate.
                return true;
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug("{0}: Detected legacy log data folder {1}", "MIGR", legacyLogsFolder);
            }

            // Old logs end up in a logs-old subfolder of the shared Logs folder. Directory.Move
            // throws if that folder already exists, and the method then returns false.
            var newLogsFolder = Path.Combine(UserDataLocations.GetLogsFolder(), "logs-old");
           
            try
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("{0}: Moving old logs directory {1} to {2}", "MIGR", legacyLogsFolder, newLogsFolder);
                }

                // Note: There are cases where user has folder access but no file access means no write/read etc operation in folder.
                //       In this case, code can move data files successfully therefore returns TRUE. But database could be corrupt if it can not write into it.
                Directory.Move(legacyLogsFolder, newLogsFolder);
                return true;
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("{0}: Unable to move old logs directory. {1}", "MIGR", e.Message);
                }
            }

            return false;
        }

        private static void DeleteLegacyFolder(string legacyFolder)
        {
            try
            {
                if (!Directory.Exists(legacyFolder))
                {
                    return;
                }

                if (_log.IsDebugEnabled)
                {
                    _log.Debug("{0}: Deleting legacy data folder {1}", "MIGR", legacyFolder);
                }

                // Deletes recursively. Failures are only logged, since MigrateUserData does
                // nothing further with the result.
                Directory.Delete(legacyFolder, true);
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("{0}: Unable to delete legacy data folder. {1}", "MIGR", e.Message);
                }
            }
        }
    }
}

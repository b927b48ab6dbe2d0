namespace Evrania.Services.Windows.Core.Application.Persistence
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;

    using global::Evrania.Logging;

    using Evrania.Services.Windows.Common;
    using Evrania.Services.Windows.Model;

    /// <summary>
    /// manages the upgrade of the sqlite database
    /// </summary>
    internal class SqliteUpdater : IDisposable
    {
        /// <summary>
        /// Gets the log instance to use. 
        /// </summary>
        private readonly ILog log = LogFactory.GetLogger<SqliteUpdater>();

        /// <summary>
        /// this is as configured in code
        /// </summary>
        private readonly int _requiredDbVersion;

        /// <summary>
        /// true if we can go through with the update
        /// </summary>
        private bool _canUpgrade;

        /// <summary>
        /// prefix of all the upgrade scripts in resources
        /// </summary>
        private readonly string _upgradeScriptPrefix;

        /// <summary>
        /// scripts to apply to transition from the old version to the new one
        /// </summary>
        private readonly List<KeyValuePair<string, int>> _scriptsList = new List<KeyValuePair<string, int>>();

        /// <summary>
        /// the sqlite client to use for any needed queries
        /// </summary>
        private readonly SqliteHelper _sqlHelper;

        /// <summary>
        /// persistence backend, contains the latest scheme version of the database
        /// </summary>
        private readonly IVersionedPersistence _persistence;

        /// <summary>
        /// defines the current database version, as stored in related table
        /// </summary>
        private readonly int _currentDbVersion;

        /// <summary>
        /// Session whose stored schema version is read and written through the persistence, so
        /// every version change is scoped to this session.
        /// </summary>
        private readonly ClientSessionId _sessionId;

        /// <summary>
        /// Initializes a new instance of the <see cref="SqliteUpdater"/> class.
        /// </summary>
        /// <param name="sessionId">
        /// the IIS current session id
        /// </param>
        /// <param name="helper">
        /// The helper.
        /// </param>
        /// <param name="persistence">
        /// Persistence implementing <see cref="IVersionedPersistence"/> to enable storage of current DB version
        /// Note that this class does NOT need/assume knowledge about the underlying persistence storage layer.
        /// </param>
        /// <param name="requiredDbVersion">
        /// Required version of the database scheme.
        /// </param>
        /// <param name="upgradeScriptFolder">
        /// The upgrade script folder.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// </exception>
        public SqliteUpdater(ClientSessionId sessionId, SqliteHelper helper, IVersionedPersistence persistence, int requiredDbVersion, string upgradeScriptFolder)
        {
            if (helper == null)
            {
                throw new ArgumentNullException("helper");
            }

            if (persistence == null)
            {
                throw new ArgumentNullException("persistence");
            }

            if (upgradeScriptFolder == null)
            {
                throw new ArgumentNullException("upgradeScriptFolder");
            }

            this._requiredDbVersion = requiredDbVersion;
            this._sqlHelper = helper;
            this._persistence = persistence;

            this._sessionId = sessionId;
            // Read once here; Initialize and PrepareUpgradeSequence plan from this snapshot, not
            // from later writes made by Execute.
            this._currentDbVersion = this.CurrentVersion;

            // Script resource names follow "<namespace>.Upgrades.<folder>.NNNNN-MMMMM.sql"; the
            // trailing dot keeps folder "A" from matching folder "AB".
            this._upgradeScriptPrefix = string.Format(
                "{0}.Upgrades.{1}.",
                typeof(SqliteUpdater).Namespace,
                upgradeScriptFolder);

            if (this.log.IsDebugEnabled)
            {
                this.log.Debug("{0}: {1} => {2}", upgradeScriptFolder, this._currentDbVersion, this._requiredDbVersion);
            }

            // Must run last, since it needs the current version, the required version and the
            // prefix already set.
            this.Initialize();
        }

        /// <summary>
        /// Gets or sets the current version, reads from or writes to the persistence on demand
        /// </summary>
        private int CurrentVersion
        {
            get
            {
                return this._persistence.GetCurrentVersion(this._sessionId);
            }

            set
            {
                this._persistence.SetCurrentVersion(this._sessionId, value);
            }
        }

        /// <summary>
        /// check if upgrade is needed, and prepare the identified sequence
        /// </summary>
        private void Initialize()
        {
            try
            {
                // Equal versions leave nothing to do, and an empty script list makes Execute a
                // no-op.
                if (this._currentDbVersion == this._requiredDbVersion)
                {
                    this._canUpgrade = false;
                    return;
                }

                // A database newer than the code is never downgraded; it is left as is and
                // CanUpgrade stays false.
                if (this._currentDbVersion > this._requiredDbVersion)
                {
                    this._canUpgrade = false;

                    return;
                }

                var scriptPres = this.ReadAvailableScripts();
                this.PrepareUpgradeSequence(scriptPres);
                this._canUpgrade = true;
            }
            catch (Exception ex)
            {
                // Any failure while planning, including a missing script, is logged and rethrown,
                // so construction fails.
                this.log.Warn("critical upgrade failure", ex);

                throw;
            }
        }

        /// <summary>
        /// checks the embedded resources to read available scripts
        /// </summary>
        /// <returns> the list of scripts </returns>
        private HashSet<string> ReadAvailableScripts()
        {
            // A set gives a cheap Contains lookup for each step in PrepareUpgradeSequence.
            var uris = new HashSet<string>();
            var resources = Assembly.GetExecutingAssembly().GetManifestResourceNames();
            if (resources.Length == 0)
            {
                return uris;
            }

            foreach (var resource in resources)
            {
                // Ordinal-by-culture prefix match; only resources under this updater's folder are
                // collected.
                if (resource.StartsWith(this._upgradeScriptPrefix))
                {
                    if (this.log.IsDebugEnabled)
                    {
                        this.log.Debug("embedded upgrade script found: {0}", resource); 
                    }

                    uris.Add(resource);
                }
            }

            return uris;
        }

        /// <summary>
        /// Prepares upgrade sequence.
        /// </summary>
        /// <param name="scripts">
        /// The scripts.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="scripts"/> is null.
        /// </exception>
        /// <exception cref="ApplicationException">
        /// There is a gap in upgrade process (a needed script is not found)
        /// </exception>
        private void PrepareUpgradeSequence(HashSet<string> scripts)
        {
            if (scripts == null)
            {
                throw new ArgumentNullException("scripts");
            }

            // Each step must move the version up by exactly one, so going from 3 to 6 needs
            // 00003-00004, 00004-00005 and 00005-00006, with no skipping.
            var firstVersion = this._currentDbVersion;
            for (var upgradeVersion = firstVersion; upgradeVersion < this._requiredDbVersion; upgradeVersion++)
            {
                // D5 zero-pads to five digits, so version 7 becomes "00007" and the name is
                // "...00007-00008.sql".
                var neededScriptName = string.Format(
                    "{0}{1:D5}-{2:D5}.sql", 
                    this._upgradeScriptPrefix, 
                    upgradeVersion, 
                    upgradeVersion + 1);

                if (scripts.Contains(neededScriptName))
                {
                    // Stores the version reached after this script; Execute writes it once the
                    // script succeeds, so the order of this list is the order of execution.
                    this._scriptsList.Add(new KeyValuePair<string, int>(neededScriptName, upgradeVersion + 1));
                }
                else
                {
                    // cancel
                    this._canUpgrade = false;

                    var message = string.Format(
                        "Upgrade script {0} cannot be found between db version {1} and {2}, found a hole",
                        neededScriptName, 
                        this._currentDbVersion, 
                        this._requiredDbVersion);
                    
                    // A single missing step aborts the whole plan, because applying later scripts
                    // over a gap would leave the schema undefined.
                    throw new ApplicationException(message);
                }
            }

            this._canUpgrade = true;
        }

        public bool CanUpgrade
        {
            get
            {
                return this._canUpgrade;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether <see cref="SqliteUpdater"/> must skip re creations <see cref="SqliteHelper.Recreate"/>. This is a parameter for testing.
        /// When enabled, updated the version in db
        /// </summary>
        public bool SkipRecreate { get; set; }

        /// <summary>
        /// execute the upgrade sequence
        /// </summary>
        public void Execute()
        {
            var thisAssm = this.GetType().Assembly;

            var recreateDone = false;

            // Scripts run in ascending order, and the version is saved after each one, so a
            // failure part way resumes from the last script that completed.
            foreach (var kvp in this._scriptsList)
            {
                using (var stream = thisAssm.GetManifestResourceStream(kvp.Key))
                {
                    if (stream == null)
                    {
                        throw new FileNotFoundException(string.Format("could not find script {0} in resources", kvp));
                    }

                    using (var sr = new StreamReader(stream))
                    {
                        var script = sr.ReadToEnd();
                        // The trim is only used for the @recreate check; the untrimmed text is
                        // what gets executed.
                        var content = script.Trim();

                        // если скрипт целиком состоит из команды @recreate, то мы просто
                        // пересоздаем базу
                        if (content == "@recreate")
                        {
                            // In this mode the version is advanced without touching the database
                            // file.
                            if (this.SkipRecreate)
                            {
                                // this is an unit test
                                this.CurrentVersion = kvp.Value;
                                continue;
                            }

                            // Consecutive @recreate steps delete the file only once; a normal
                            // script in between resets the flag, so a later @recreate deletes it
                            // again.
                            if (!recreateDone)
                            {
                                this.log.Warn("upgrade script instructed to recreate the database");
                                this._sqlHelper.Recreate();
                                recreateDone = true;
                            }
                            else
                            {
                                if (this.log.IsDebugEnabled)
                                {
                                    this.log.Debug("database is already clean"); 
                                }
                            }

                            // The recreated file comes from the bundled empty copy, and the
                            // version is still set to this step's target.
                            this.CurrentVersion = kvp.Value;
                            continue;
                        }

                        // Foreign keys are forced on while the script runs, and the caller's
                        // setting is restored in finally even if the script throws.
                        var oldSetting = this._sqlHelper.EnforceForeignKeys;
                        this._sqlHelper.EnforceForeignKeys = true;
                        try
                        {
                            var p = new SqliteUdfProcessor(this._sqlHelper);
                            // The script is split into separate statements, which are run one by
                            // one in a single transaction.
                            var splitted = p.Process(script);

                            using (var transaction = this._sqlHelper.BeginTransaction())
                            {
                                foreach (var cmd in splitted)
                                {
                                    using (var command = this._sqlHelper.CreateCommand())
                                    {
                                        command.CommandText = cmd;

                                        try
                                        {
                                            if (this.log.IsDebugEnabled)
                                            {
                                                this.log.Debug("executing '{0}'...", kvp); 
                                            }

                                            command.ExecuteNonQuery();
                                        }
                                        catch (Exception ex)
                                        {
                                            // Any failing statement throws out of the using block,
                                            // so the transaction is disposed without Commit and
                                            // neither the statements nor the version write are
                                            // kept.
                                            throw new Exception("error in script", ex);
                                        }
                                    }
                                }

                                // The version is written inside the same transaction, so the
                                // schema change and its version number commit together.
                                this.CurrentVersion = kvp.Value;

                                transaction.Commit();
                            }
                        }
                        finally
                        {
                            this._sqlHelper.EnforceForeignKeys = oldSetting;
                        }

                        // A real script has changed the schema, so a later @recreate must delete
                        // the file again.
                        recreateDone = false;
                    }
                }
            }
        }

        /// <summary>
        /// nothing to clean up
        /// </summary>
        public void Dispose()
        {
        }
    }
}

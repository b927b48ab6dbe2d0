namespace Evrania.Services.Windows.Core.Application.Persistence
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Data.SQLite;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text;

    using Evrania.Logging;
    using Evrania.Services.Windows.Common;
    using Evrania.Services.Windows.Model;
    using Evrania.Services.Windows.Model.Utils;

    /// <summary>
    /// handles the use of sqlite as storage
    /// </summary>
    internal class SqliteHelper : SqlHelper, IDisposable
    {
        private static readonly ILog _log = LogFactory.GetLogger(typeof(SqliteHelper));

        /// <summary>
        /// Only DropDatabase uses this list, and it looks only directly under the data root, not in
        /// any subfolder.
        /// </summary>
        private static readonly string[] DbFileNames = { "msw.s3db" };

        private readonly string _dataRoot;

        private readonly string _dbResourceTag;

        private readonly string _dbFileTag;

        private readonly string _dbFolderName;

        private const int DriverVersion = 3;

        /// <summary>
        /// {0} is the file path and {1} the driver version; the 240-second timeout allows long
        /// waits on a locked file.
        /// </summary>
        private const string CleanConnectionString = "Data Source={0}; Version={1}; Connection Timeout=240";

        /// <summary>
        /// Appended to inserts so the same command also returns the rowid that was generated.
        /// </summary>
        private const string SelectId = ";select last_insert_rowid()";

        public const string DbFileExtension = ".s3db";

        private string _activeFilePath;

        private readonly int _clientSessionId;

        /// <summary>
        /// tries to decrypt the file
        /// </summary>
        /// <param name="sourceFile">
        /// The source file.
        /// </param>
        public static void DecryptFile(string sourceFile)
        {
            // This only opens and closes a plain connection; no password or key is set here.
            var conString = string.Format(CleanConnectionString, sourceFile, DriverVersion);
            using (var conn = new SQLiteConnection(conString, true))
            {
                conn.Open();
                conn.Close();
            }
        }

        /// <summary>
        /// tries to reads file with password, and remove the whole convoluted mess
        /// </summary>
        /// <param name="sourceFile">
        /// The source File.
        /// </param>
        public static void EncryptFile(string sourceFile)
        {
            var conString = string.Format(CleanConnectionString, sourceFile, DriverVersion);
            using (var conn = new SQLiteConnection(conString, true))
            {
                conn.Open();
                conn.Close();
            }
        }

        /// <summary>
        /// Static, so the VACUUM runs at most once per process across all instances.
        /// </summary>
        private static bool _vacuumExecuted = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="SqliteHelper"/> class.
        /// </summary>
        /// <param name="clientSessionId">the IIS session id, the other option to store it is Impersonation</param>
        /// <param name="dataRoot">
        /// The data Root.
        /// </param>
        public SqliteHelper(int clientSessionId, string dataRoot, string dbResourceTag = null, string dbFileTag = null, string dbFolderName = null, bool logExecutionMetrics = false)
            : base(logExecutionMetrics)
        {
            if (dataRoot == null)
            {
                throw new ArgumentNullException("dataRoot");
            }

            // The data root is checked under the session's identity, because the folder may only
            // be visible to that user.
            using (new ImpersonationManager(clientSessionId))
            {
                if (!Directory.Exists(dataRoot))
                {
                    throw new DirectoryNotFoundException("data root does not exist: " + dataRoot);
                }
            }

            if (dbResourceTag == null)
            {
                // With no tags given, the resource is "empty-msw.s3db" and the file is "msw.s3db".
                dbResourceTag = "msw";
            }

            if (dbFileTag == null)
            {
                dbFileTag =  dbResourceTag;
            }

            _clientSessionId = clientSessionId;
            this._dataRoot = dataRoot;
            this._dbResourceTag = dbResourceTag;
            this._dbFileTag = dbFileTag;
            this._dbFolderName = dbFolderName;
        }

        /// <summary>
        /// closes the connection, deletes the database file and opens a connection on a fresh one
        /// </summary>
        public void Recreate()
        {
            // The connection must be closed first, or the file stays open and deleting it fails.
            this.Dispose();

            using (new ImpersonationManager(this._clientSessionId))
            {
                bool isNew;
                // If the file is missing, this call creates it from the empty copy, which is then
                // deleted below; OpenConnection then copies a fresh one.
                var fileName = GetDbFullFileName(this._dataRoot, this._dbResourceTag, this._dbFileTag, forceCreateNew: false, dbSubfolderName: this._dbFolderName, createdNew: out isNew);
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
            }

            this.OpenConnection();
        }

        /// <summary>
        /// corrupts the header of the default database file.
        /// This is useful for testing scenarios only.
        /// </summary>
        /// <param name="dataRoot">
        /// The data Root.
        /// </param>
        public static void DamageDbFile(string dataRoot)
        {
            bool isNew;
            var fileName = GetDbFullFileName(dataRoot, "msw", "msw", forceCreateNew: false, dbSubfolderName: null, createdNew: out isNew);
            var bytes = File.ReadAllBytes(fileName);
            // Overwrites bytes inside the 16-byte SQLite header magic, so later opens fail their
            // header check.
            bytes[5] = 7;
            bytes[15] = 8;
            File.WriteAllBytes(fileName, bytes);
        }

        /// <summary>
        /// open or create a cleaned DB file (or get its sqlite variants)
        /// </summary>
        /// <returns>
        /// connection opened, ready to be used.
        /// </returns>
        protected override IDbConnection OpenConnection()
        {
            SQLiteConnection conn;
            
            using (new ImpersonationManager(this._clientSessionId))
            {
                bool isNew;
                this._activeFilePath = GetDbFullFileName(this._dataRoot, this._dbResourceTag, this._dbFileTag, forceCreateNew: false, dbSubfolderName: this._dbFolderName, createdNew: out isNew);
                // A file just copied from the bundled empty copy is opened without the health
                // check.
                if (isNew)
                {
                    var cs = string.Format(CleanConnectionString, this._activeFilePath, DriverVersion);
                    conn = new SQLiteConnection(cs, true);
                    conn.Open();

                    // no need to ensure the DB works fine: it's perfect
                }
                else
                {
                    var cs2 = string.Format(CleanConnectionString, this._activeFilePath, DriverVersion);
                    conn = new SQLiteConnection(cs2, true);
                    var canOpenCurrent = true;

                    try
                    {
                        conn.Open();
                        using (var cmd = conn.CreateCommand())
                        {
                            // Opening alone may succeed on a damaged file; reading sqlite_master
                            // forces SQLite to parse the header and schema.
                            cmd.CommandText = "select count(*) from sqlite_master";
                            cmd.ExecuteScalar();
                        }
                    }
                    catch (SQLiteException ex)
                    {
                        canOpenCurrent = false;
                        // Only SQLiteException leads to recreation; any other exception propagates
                        // and the damaged file is left in place.
                        _log.Warn("could not open connection ", ex.Message);
                    }

                    if (!canOpenCurrent)
                    {
                        if (conn != null)
                        {
                            conn.Close();
                            conn.Dispose();
                        }

                        // Forcing a new file deletes the damaged one and replaces it with the
                        // empty copy, so all of its data is lost.
                        this._activeFilePath = GetDbFullFileName(this._dataRoot, this._dbResourceTag, this._dbFileTag, forceCreateNew: true, dbSubfolderName: this._dbFolderName, createdNew: out isNew);
                        cs2 = string.Format(CleanConnectionString, this._activeFilePath, DriverVersion);
                        conn = new SQLiteConnection(cs2, true);
                        conn.Open();
                    }
                }
            }
            
            if (_log.IsDebugEnabled)
            {
                _log.Debug("{0}: Creating new sqlite connection. count : {1}", "DATA", ++ConnectionCount);
            }

            return conn;
        }

        /// <summary>
        /// this function sets up the connection pragmas
        /// </summary>
        private void ExecPragmas(SQLiteConnection conn)
        {
            using (var cmd = conn.CreateCommand())
            {
                // synchronous=OFF with an in-memory journal trades crash durability for speed; a
                // crash in the middle of a write can corrupt the file.
                cmd.CommandText = "PRAGMA synchronous=OFF;\r\nPRAGMA journal_mode=MEMORY;\r\nPRAGMA temp_store=MEMORY;\r\nPRAGMA cache_size=10";
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// this function will remove all unused space
        /// </summary>
        private void VacuumDb(SQLiteConnection conn)
        {
            if (_vacuumExecuted)
            {
                return;
            }

            using (var cmd = conn.CreateCommand())
            {
                cmd.CommandText = "VACUUM;";
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("performing DB shrinking...");
                }

                cmd.ExecuteNonQuery();
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("done.");
                }

            }

            _vacuumExecuted = true;
        }

        /// <summary>
        /// returns a list of all tables
        /// </summary>
        /// <param name="prefix">if null, the whiole list is returned. is defined, only the elements starting with the passed value are committed back </param>
        /// <returns>
        /// The list of all tables .
        /// </returns>
        public override IEnumerable<TableDescription> GetAllTables(string prefix = null)
        {
            var lst = new List<TableDescription>();
            using (new ImpersonationManager(this._clientSessionId))
            {

                using (var reader = this.ExecuteReader("sqlite_master", new[] { "name", "sql" }, new[] { "type='table'" }, null))
                {
                    while (reader.Read())
                    {
                        var tableName = reader.AsString("name");
                        // The prefix match ignores case; a null prefix returns every table.
                        if (prefix == null || (tableName != null && tableName.StartsWith(prefix, StringComparison.InvariantCultureIgnoreCase)))
                        {
                            var sql = reader.AsString("sql");
                            lst.Add(new TableDescription(tableName, sql));   
                        }
                    }
                }
            }

            return lst;
        }

        /// <summary>
        /// checks if the table exists (slow)
        /// </summary>
        /// <param name="name">
        /// table name
        /// </param>
        /// <returns>
        /// true of false
        /// </returns>
        public bool TableExists(string name)
        {
            using (new ImpersonationManager(this._clientSessionId))
            {
                // Both values are bound as parameters; any row found means the table exists.
                var result = this.ExecuteScalar<string>("sqlite_master", "name", new[] { "type=(?)", "name=(?)" }, new object[] { "table", name });

                // ignore the returned result, even with valueobj we don't know how to convert it.
                return result != null;
            }
        }

        /// <summary>
        /// drop a table
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        public void DropTable(string name)
        {
            using (new ImpersonationManager(this._clientSessionId))
            {
                // Inner double quotes are doubled to keep the name a single quoted identifier;
                // null becomes an empty name.
                this.Execute("drop table \"" + (name ?? string.Empty).Replace("\"", "\"\"") + "\"");
            }
        }

        /// <summary>
        /// returns the sqlite file to be opened
        /// path may vary if the main file is taken (due to problems) or altered otherwise
        /// </summary>
        /// <param name="dataRoot">
        /// The data Root.
        /// </param>
        /// <param name="resToken">
        /// any resource token to use when reading the target embedded database if needed,
        /// and to determine the right name of the database file.
        /// </param>
        /// <param name="fileToken">
        /// is added just ahead of the file extension (.s3d) to determine its name. This has not
        /// effect if there is no target sqlite DB file and we need to extract it from resources.
        /// </param>
        /// <param name="forceCreateNew">
        /// create a new file even if one already exists (then attempts to overlaps it)
        /// </param>
        /// <param name="dbSubfolderName">The database location</param>
        /// <param name="createdNew">
        /// The created New.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        /// <exception cref="FileNotFoundException">
        /// could not find sqlite database in resources
        /// </exception>
        private static string GetDbFullFileName(string dataRoot, string resToken, string fileToken, bool forceCreateNew, string dbSubfolderName, out bool createdNew)
        {
            // Missing folders are created, so this call can change the file system even when the
            // file already exists.
            var targetFolder = string.IsNullOrEmpty(dbSubfolderName) ? dataRoot : Path.Combine(dataRoot, dbSubfolderName);

            if (!Directory.Exists(targetFolder))
            {
                Directory.CreateDirectory(targetFolder);
            }

            var fileName = Path.Combine(targetFolder, fileToken + DbFileExtension);
            if (_log.IsDebugEnabled)
            {
                _log.Debug("Looking up database at " + fileName);
            }

            // A missing file or a forced rebuild always ends with a fresh copy of the bundled
            // empty database.
            if (!File.Exists(fileName) || forceCreateNew)
            {
                _log.Info("creating a new DB...");

                if (File.Exists(fileName))
                {
                    // sqlite doesn't delete the specified file if it's already there (like files object system)
                    // but it returns an error
                    File.Delete(fileName);
                }

                // target DB do not exist: copy an empty db
                var resourceName = typeof(SqlHelper).Namespace + ".empty-" + resToken + ".s3db";
                try
                {
                    using (var resStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
                    {
                        if (resStream == null)
                        {
                            throw new FileNotFoundException("could not find empty database in resources", resourceName);
                        }

                        using (var tgtStream = File.Create(fileName))
                        {
                            resStream.CopyTo(tgtStream);
                            tgtStream.Flush();
                            tgtStream.Close();
                        }

                        resStream.Flush();
                        resStream.Close();
                    }

                    createdNew = true;
                }
                catch
                {
                    _log.Fatal("could not copy empty db from resources");
                    // A missing resource is rethrown as FileNotFoundException; a partly written
                    // file may remain and will be treated as existing next time.
                    throw;
                }
            }
            else
            {
                createdNew = false;
            }

            return fileName;
        }


        /// <summary>
        /// deletes the database file(s).
        /// This is useful for testing scenarios only.
        /// This function is static and does not check anything or dispose any connection (please dispose this object of yours)
        /// </summary>
        /// <param name="dataRoot">
        /// The data Root.
        /// </param>
        public static void DropDatabase(string dataRoot)
        {
            foreach (var fileName in DbFileNames)
            {
                var fullPath = Path.Combine(dataRoot, fileName);
                if (File.Exists(fullPath))
                {
                    File.Delete(fullPath);
                }
            }
        }

        /// <summary>
        /// in sqlite the key is not the identity, and we must add a subsequent select to get its value;
        /// this field helps inserting this instruction correctly.
        /// </summary>
        protected override string SelectKey
        {
            get { return SelectId; }
        }

        /// <summary>
        /// adds a parameter to the current IDbCommand
        /// </summary>
        /// <param name="cmd">
        /// The cmd.
        /// </param>
        /// <param name="name">
        /// The param name.
        /// </param>
        /// <param name="value">
        /// The param value.
        /// </param>
        /// <exception cref="ArgumentException">
        /// type not supported
        /// </exception>
        protected override void Add(IDbCommand cmd, string name, object value)
        {
            if (value is string)
            {
                cmd.Parameters.Add(new SQLiteParameter(DbType.String, value));
            }
            else if (value is long || value is int)
            {
                // Values above int.MaxValue become Int64; smaller longs, including large negative
                // ones, are bound as Int32.
                var dbt = Convert.ToInt64(value) > int.MaxValue ? DbType.Int64 : DbType.Int32;
                cmd.Parameters.Add(new SQLiteParameter(dbt, value));
            }
            else if (value is bool)
            {
                cmd.Parameters.Add(new SQLiteParameter(DbType.Boolean, value));
            }
            else if (value is DateTime)
            {
                // 2014-09-17 - sqlite does not accept timezones, convert to UTC
                cmd.Parameters.Add(new SQLiteParameter(DbType.DateTime, ((DateTime)value).ToUniversalTime()));
            }
            else if (value == null)
            {
                // A parameter with no value binds SQL NULL.
                cmd.Parameters.Add(new SQLiteParameter());
            }
            else if (value is SQLiteParameter)
            {
                // this may already be done
                cmd.Parameters.Add(value);
            }
            else if (value is byte[])
            {
                // binary
                cmd.Parameters.Add(new SQLiteParameter(DbType.Binary, value));
            }
            else
            {
                // Any other type is rejected rather than converted silently.
                throw new ArgumentException("type " + (value.GetType().ToString() ?? string.Empty) + " not supported");
            }
        }

        /// <summary>
        /// Adds the value for a specific parameter to construct a query.
        /// </summary>
        /// <param name="b">
        /// The stringbuilder to append the parameter to.
        /// </param>
        /// <param name="name">
        /// The parameter name.
        /// </param>
        protected override void AddParam(StringBuilder b, string name)
        {
            // SQLite binds by position, so the name is ignored and parameters must be added in the
            // same order their placeholders appear.
            b.Append("(?)");
        }

        /// <summary>
        /// Begins a database transaction.
        /// </summary>
        /// <returns>
        /// An object representing the new transaction.
        /// </returns>
        public override IDbTransaction BeginTransaction()
        {
            // Locking on the file tag serializes transactions of every helper that shares the same
            // database file within the process.
            var t = new Transactions.LockedTransaction(
                this._dbFileTag,
                this.Connection,
                this,
                this.LogExecutionMetrics);
            return t;
        }

        /// <summary>
        /// performs a free form query
        /// </summary>
        /// <param name="freeFormCommand">
        /// The free Form Command.
        /// </param>
        /// <returns>
        /// The <see cref="IDataReader"/>.
        /// </returns>
        public IDataReader ExecuteReader(IDbCommand freeFormCommand)
        {
            using (new ImpersonationManager(this._clientSessionId))
            {
                // Impersonation covers only the call that opens the reader, not the later reads
                // from it.
                return freeFormCommand.ExecuteReader();
            }
        }

        /// <summary>
        /// closes the connection
        /// </summary>
        public override void Dispose()
        {
            if (this.Conn == null)
            {
                return;
            }

            using (new ImpersonationManager(this._clientSessionId))
            {
                this.Conn.Close();
                this.Conn.Dispose();
                this.Conn = null;
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug("{0}: Disposing sqlite connection. count : {1}, actual threadId: {2}", "DATA", --ConnectionCount, ConnectionThreadId);
            }

            // A full collection releases finalizable SQLite objects that may still hold the file
            // open, for example before Recreate deletes it.
            GC.Collect();
            GC.SuppressFinalize(this);
        }

        private static object GetPrivateFieldValue(object instance, string fieldName)
        {
            var type = instance.GetType();
            var field = type.GetField(fieldName, BindingFlags.NonPublic | BindingFlags.Instance);
            return field.GetValue(instance);
        }

        /// <summary>
        /// This function releases cached-but-unused memory used by a database connection,
        /// by calling sqlite3_db_release_memory on the native handle of the connection.
        /// Failures are logged and ignored.
        /// </summary>
        public void ClearMemory()
        {
            try
            {
                if (this.Connection != null)
                {
                    _log.Debug("clear memory start..., working set: {0}, sqlite memory: {1}", ByteFormat.ToString((ulong)Environment.WorkingSet), ByteFormat.ToString((ulong)GetCoreMemoryUsed()));

                    // get the protected fields
                    var sqliteConnectionPool = GetPrivateFieldValue(this.Connection, "_sql");
                    // Reflection over the library's private fields ("_sql" twice, then "handle");
                    // this breaks if those internal names change, and the failure is caught below.
                    var sqliteConnectionHandle = GetPrivateFieldValue(sqliteConnectionPool, "_sql");
                    var handle = (IntPtr)GetPrivateFieldValue(sqliteConnectionHandle, "handle");

                    // The return value is not checked; the memory before and after is only logged.
                    int result = UnsafeNativeMethods.sqlite3_db_release_memory(handle);

                    _log.Debug("clear memory end..., working set: {0}, sqlite memory: {1}", ByteFormat.ToString((ulong)Environment.WorkingSet), ByteFormat.ToString((ulong)GetCoreMemoryUsed()));
                }
            }
            catch (Exception ex)
            {
                _log.Debug("sqlite3_db_release_memory failed with exception", ex);
            }
        }

        public override long GetCoreMemoryUsed()
        {
            if (this.Conn != null)
            {
                var c = this.Conn as SQLiteConnection;
                if (c != null)
                {
                    return c.MemoryUsed;
                }
            }
            // Reports 0 when there is no open SQLite connection.
            return 0;
        }
    }

    internal class SqlitePersistenceHelper : SqliteHelper
    {
        public SqlitePersistenceHelper(int clientSessionId, bool logExecutionMetrics = false)
            :this(UserDataLocations.GetDatabaseFolder(), clientSessionId, logExecutionMetrics)
        {
        }

        public SqlitePersistenceHelper(string dataRoot, int clientSessionId, bool logExecutionMetrics = false)
            :base(clientSessionId, dataRoot, "msw", "msw", null, logExecutionMetrics)
        {
        }
    }
}

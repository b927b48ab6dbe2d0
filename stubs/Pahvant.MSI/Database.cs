// Stand-in for Pahvant.MSI's Database (Pahvant.MSI): an installer database opened from a file, read-only or for
// direct writing; Commit writes the changes back to the file (029 MsiDao). The file is the stand-in format
// described in StandInFile.cs.
namespace Pahvant.MSI
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class Database : IDisposable
    {
        public enum OpenMode
        {
            /// <summary>
            /// Reads only; statements that change the database fail.
            /// </summary>
            ReadOnly,

            /// <summary>
            /// Reads and writes; Commit saves the changes to the file.
            /// </summary>
            Direct
        }

        private readonly string _path;
        private readonly OpenMode _mode;
        private readonly List<Table> _tables;
        private bool _changed;

        public Database(string path, OpenMode mode)
        {
            if (path == null) throw new ArgumentNullException("path");

            _path = path;
            _mode = mode;
            _tables = StandInFile.Load(path);
        }

        internal Table GetTable(string name)
        {
            Table table = _tables.FirstOrDefault(t => t.Name == name);
            if (table == null)
            {
                throw new InvalidOperationException(string.Format("The database has no table `{0}`.", name));
            }
            return table;
        }

        /// <summary>
        /// Called before a statement changes a table.
        /// </summary>
        internal void BeginChange()
        {
            if (_mode == OpenMode.ReadOnly)
            {
                throw new InvalidOperationException("The database is open read-only.");
            }
            _changed = true;
        }

        /// <summary>
        /// Writes the changes made since opening (or since the last Commit) to the file.
        /// </summary>
        public void Commit()
        {
            if (_changed)
            {
                StandInFile.Save(_path, _tables);
                _changed = false;
            }
        }

        /// <summary>
        /// Closes the database; changes not committed are dropped.
        /// </summary>
        public void Dispose()
        {
        }
    }
}

// Stand-in for Pahvant.MSI's View (Pahvant.MSI): one SQL statement on a database, executed with or without a
// parameter record, its result rows fetched one by one (029 MsiDao: Execute, Execute(Record), Fetch, Close).
namespace Pahvant.MSI
{
    using System;
    using System.Collections.Generic;

    public class View : IDisposable
    {
        private readonly Database _database;
        private readonly SqlStatement _statement;
        private List<Record> _rows;
        private int _next;

        /// <summary>
        /// Parses the statement; SQL the stand-in does not understand fails here.
        /// </summary>
        public View(Database database, string sql)
        {
            if (database == null) throw new ArgumentNullException("database");

            _database = database;
            _statement = SqlStatement.Parse(sql);
        }

        public void Execute()
        {
            Execute(null);
        }

        /// <summary>
        /// Runs the statement; the `?` markers take the record's fields 1, 2, … in order.
        /// </summary>
        public void Execute(Record parameters)
        {
            _rows = _statement.Execute(_database, parameters);
            _next = 0;
        }

        /// <summary>
        /// The next result row, or null when there are no more.
        /// </summary>
        public Record Fetch()
        {
            if (_rows == null || _next >= _rows.Count)
            {
                return null;
            }
            return _rows[_next++];
        }

        public void Close()
        {
            _rows = null;
        }

        public void Dispose()
        {
            Close();
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using Evrania.Services.Windows.Model;

namespace Evrania.Services.Windows.Core.Application.Persistence
{
    /// <summary>
    /// This processes upgrade scripts to do specific tasks like foreach upgradeevent
    /// It transforms each upgrade script into a list of queries that should be run one after the 
    /// other to sucessfully upgrade that script
    /// The template specifically used with foreach is below
    /// @foreach_begin(param) block @foreach_end
    /// I.E @foreach_begin(table_prefix) alter table {0} add "newcol" int; @foreach_end
    /// Here the foreach param is the prefix of the table names to process
    /// the block between @foreach_begin and @foreach_end is the SQL, I.E ALTER TABLE {0} ADD NEWCOL int
    /// which is applied to each table with the required prefix that is found in the db
    /// </summary>
    internal class SqliteUdfProcessor
    {
        private readonly SqlHelper _sqlHelper;
        private const string LoopBegin = "@foreach_begin(";
        private const string LoopEnd = "@foreach_end";

        public SqliteUdfProcessor(SqlHelper helper)
        {
            _sqlHelper = helper;
        }

        /// <summary>
        /// Splits a script into plain statements and foreach blocks, keeping their order. Blank
        /// pieces are dropped, so an empty script gives an empty list.
        /// </summary>
        private IEnumerable<string> ProcessForEach(string query)
        {
            var final = query.Trim();
            var results = new List<string>();
            var curpos = 0;
            while (true)
            {
                var tempIndex = final.IndexOf(LoopBegin, curpos, StringComparison.InvariantCulture);
                if (tempIndex == -1)
                {
                    var temp = final.Substring(curpos);
                    temp = temp.Trim();
                    if (string.IsNullOrEmpty(temp))
                    {
                        break;
                    }
                    results.Add(temp);
                    break;
                }
                string query_temp;
                if (tempIndex > curpos)
                {
                    query_temp = final.Substring(curpos, tempIndex - curpos);
                    query_temp = query_temp.Trim();
                    if (!string.IsNullOrEmpty(query_temp))
                    {
                        results.Add(query_temp);
                    }
                }
                // The parameter runs to the first ')' after the marker, so a table prefix cannot
                // contain ')'.
                curpos = tempIndex + LoopBegin.Length;
                tempIndex = final.IndexOf(")", curpos, StringComparison.InvariantCulture);
                if (tempIndex == -1)
                {
                    throw new InvalidDataException("No parameter specified for foreach in upgrade script");
                }
                var param = final.Substring(curpos, tempIndex - curpos);
                if (string.IsNullOrEmpty(param))
                {
                    throw new InvalidDataException("No parameter specified for foreach in upgrade script");
                }
                curpos = tempIndex + 1;
                // Blocks do not nest: the first end marker closes the current block.
                tempIndex = final.IndexOf(LoopEnd, curpos, StringComparison.InvariantCulture);
                if (tempIndex == -1)
                {
                    throw new InvalidDataException(" Invalid foreach upgrade script without the foreach_end tag");
                }
                query_temp = final.Substring(curpos, tempIndex - curpos);
                query_temp = query_temp.Trim();
                if (!string.IsNullOrEmpty(query_temp))
                {
                    // One query per table whose name matches the prefix; if no table matches, the
                    // block yields nothing.
                    var tables = _sqlHelper.GetAllTables(param);
                    foreach (var table in tables)
                    {
                        try
                        {
                            // The table name fills {0}, so any literal brace in the block must be
                            // doubled or formatting fails.
                            var fquery = string.Format(query_temp, table.Name);
                            results.Add(fquery);
                        }
                        catch (Exception e)
                        {
                            throw new InvalidDataException("Cannot format the upgrade query",
                                e);
                        }
                    }
                }
                tempIndex += LoopEnd.Length;
                curpos = tempIndex;
            }
            return results;
        }

        public IEnumerable<string> Process(string query)
        {
            return ProcessForEach(query);
        }
    }
}

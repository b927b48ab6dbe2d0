// Stand-in for the Windows Installer database file that Pahvant.MSI opens. The real engine is not here, so the
// stand-in reads and writes its own plain text format instead of an .msi (compound) file:
//
//   # Pahvant.MSI stand-in database          <- required first line; other lines starting with '#' are comments
//   [Property]                               <- a table: its name in brackets,
//   Property<TAB>Value                       <- then its column names; the first column is the primary key,
//   EvraniaInstaller<TAB>Standard            <- then one row per line, fields separated by one TAB
//   MsiBitness<TAB>x64
//                                            <- a blank line ends the table
//   [Directory]
//   Directory<TAB>Directory_Parent<TAB>DefaultDir
//   TARGETDIR<TAB><TAB>SourceDir             <- an empty field is a null value, as in Windows Installer
//   INSTALLDIR<TAB>ProgramFilesFolder<TAB>Evrania
//
// In fields, a backslash is written \\, a tab \t, a line feed \n and a carriage return \r.
namespace Pahvant.MSI
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;

    internal class Table
    {
        public Table(string name, IList<string> columns)
        {
            Name = name;
            Columns = columns.ToList();
            Rows = new List<string[]>();
        }

        public string Name { get; private set; }

        /// <summary>
        /// Column names; the first is the primary key.
        /// </summary>
        public List<string> Columns { get; private set; }

        public List<string[]> Rows { get; private set; }

        public int ColumnIndex(string column)
        {
            int index = Columns.IndexOf(column);
            if (index < 0)
            {
                throw new InvalidOperationException(string.Format("Table `{0}` has no column `{1}`.", Name, column));
            }
            return index;
        }
    }

    internal static class StandInFile
    {
        public const string Signature = "# Pahvant.MSI stand-in database";

        public static List<Table> Load(string path)
        {
            var tables = new List<Table>();
            string[] lines = File.ReadAllLines(path, Encoding.UTF8);
            if (lines.Length == 0 || lines[0].TrimEnd() != Signature)
            {
                throw new InvalidDataException(string.Format("'{0}' is not an installer database.", path));
            }

            Table table = null;
            for (int i = 1; i < lines.Length; i++)
            {
                string line = lines[i].TrimEnd('\r');
                if (line.StartsWith("#", StringComparison.Ordinal))
                {
                    continue;
                }
                if (line.Length == 0)
                {
                    table = null;
                }
                else if (table == null)
                {
                    if (!line.StartsWith("[", StringComparison.Ordinal) || !line.EndsWith("]", StringComparison.Ordinal) || i + 1 >= lines.Length)
                    {
                        throw new InvalidDataException(string.Format("{0}, line {1}: a table name in brackets and its columns expected.", path, i + 1));
                    }
                    table = new Table(line.Substring(1, line.Length - 2), lines[++i].TrimEnd('\r').Split('\t'));
                    tables.Add(table);
                }
                else
                {
                    string[] fields = line.Split('\t').Select(Unescape).ToArray();
                    if (fields.Length != table.Columns.Count)
                    {
                        throw new InvalidDataException(string.Format("{0}, line {1}: {2} fields where table `{3}` has {4} columns.", path, i + 1, fields.Length, table.Name, table.Columns.Count));
                    }
                    table.Rows.Add(fields);
                }
            }
            return tables;
        }

        public static void Save(string path, IEnumerable<Table> tables)
        {
            var text = new StringBuilder();
            text.Append(Signature).Append('\n');
            foreach (Table table in tables)
            {
                text.Append('\n');
                text.Append('[').Append(table.Name).Append(']').Append('\n');
                text.Append(string.Join("\t", table.Columns)).Append('\n');
                foreach (string[] row in table.Rows)
                {
                    text.Append(string.Join("\t", row.Select(Escape))).Append('\n');
                }
            }
            File.WriteAllText(path, text.ToString(), new UTF8Encoding(false));
        }

        private static string Escape(string field)
        {
            if (field == null)
            {
                return string.Empty;
            }
            return field.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        private static string Unescape(string field)
        {
            if (field.Length == 0)
            {
                return null;
            }
            var value = new StringBuilder();
            for (int i = 0; i < field.Length; i++)
            {
                char c = field[i];
                if (c == '\\' && i + 1 < field.Length)
                {
                    c = field[++i];
                    value.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else
                {
                    value.Append(c);
                }
            }
            return value.ToString();
        }
    }
}

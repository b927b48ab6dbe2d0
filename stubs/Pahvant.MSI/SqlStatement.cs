// Stand-in for the Windows Installer SQL engine behind Pahvant.MSI's View: the statements 029 MsiDao runs —
//   SELECT * | `col`, … FROM `table` [WHERE `col`=value [AND …]]
//   UPDATE `table` SET `col`=value, … [WHERE …]
//   INSERT INTO `table` (`col`, …) VALUES (value, …)
//   DELETE FROM `table` [WHERE …]
// where a value is a 'string', a number, NULL or a `?` parameter. Names may be bare or in back quotes;
// keywords are case-insensitive, values compare case-sensitively.
namespace Pahvant.MSI
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    internal class SqlStatement
    {
        private enum Kind
        {
            Select,
            Update,
            Insert,
            Delete
        }

        private enum TokenType
        {
            Word,
            Name,
            Text,
            Parameter,
            Symbol
        }

        private class Token
        {
            public TokenType Type;
            public string Text;
        }

        /// <summary>
        /// A literal value, or the number (1-based) of a `?` parameter.
        /// </summary>
        private class Operand
        {
            public string Literal;
            public int Parameter;

            public string Value(Record parameters)
            {
                return Parameter > 0 ? parameters[Parameter] : Literal;
            }
        }

        private Kind _kind;
        private string _table;
        private List<string> _columns;
        private readonly List<Operand> _values = new List<Operand>();
        private readonly List<KeyValuePair<string, Operand>> _where = new List<KeyValuePair<string, Operand>>();
        private int _parameterCount;

        private List<Token> _tokens;
        private int _position;
        private string _sql;

        public static SqlStatement Parse(string sql)
        {
            if (sql == null) throw new ArgumentNullException("sql");

            var statement = new SqlStatement { _sql = sql, _tokens = Tokenize(sql) };
            statement.ParseStatement();
            statement._tokens = null;
            return statement;
        }

        public List<Record> Execute(Database database, Record parameters)
        {
            if (_parameterCount > 0 && (parameters == null || parameters.FieldCount < _parameterCount))
            {
                throw new InvalidOperationException(string.Format("The statement needs {0} parameters: {1}", _parameterCount, _sql));
            }

            Table table = database.GetTable(_table);
            var conditions = _where.Select(c => new KeyValuePair<int, string>(table.ColumnIndex(c.Key), c.Value.Value(parameters))).ToList();
            Func<string[], bool> matches = row => conditions.All(c => string.Equals(row[c.Key], c.Value, StringComparison.Ordinal));
            var result = new List<Record>();

            switch (_kind)
            {
                case Kind.Select:
                    int[] selected = _columns == null
                        ? Enumerable.Range(0, table.Columns.Count).ToArray()
                        : _columns.Select(table.ColumnIndex).ToArray();
                    foreach (string[] row in table.Rows.Where(matches))
                    {
                        var record = new Record(selected.Length);
                        for (int i = 0; i < selected.Length; i++)
                        {
                            record.SetString(i + 1, row[selected[i]]);
                        }
                        result.Add(record);
                    }
                    break;

                case Kind.Update:
                    int[] updated = _columns.Select(table.ColumnIndex).ToArray();
                    database.BeginChange();
                    foreach (string[] row in table.Rows.Where(matches))
                    {
                        for (int i = 0; i < updated.Length; i++)
                        {
                            row[updated[i]] = _values[i].Value(parameters);
                        }
                    }
                    break;

                case Kind.Insert:
                    var newRow = new string[table.Columns.Count];
                    for (int i = 0; i < _columns.Count; i++)
                    {
                        newRow[table.ColumnIndex(_columns[i])] = _values[i].Value(parameters);
                    }
                    if (table.Rows.Any(row => string.Equals(row[0], newRow[0], StringComparison.Ordinal)))
                    {
                        throw new InvalidOperationException(string.Format("Table `{0}` already has a row with key '{1}'.", table.Name, newRow[0]));
                    }
                    database.BeginChange();
                    table.Rows.Add(newRow);
                    break;

                case Kind.Delete:
                    database.BeginChange();
                    table.Rows.RemoveAll(row => matches(row));
                    break;
            }
            return result;
        }

        private void ParseStatement()
        {
            if (Keyword("SELECT"))
            {
                _kind = Kind.Select;
                if (!Symbol("*"))
                {
                    _columns = NameList();
                }
                ExpectKeyword("FROM");
                _table = Name();
                Where();
            }
            else if (Keyword("UPDATE"))
            {
                _kind = Kind.Update;
                _table = Name();
                ExpectKeyword("SET");
                _columns = new List<string>();
                do
                {
                    _columns.Add(Name());
                    ExpectSymbol("=");
                    _values.Add(Value());
                }
                while (Symbol(","));
                Where();
            }
            else if (Keyword("INSERT"))
            {
                _kind = Kind.Insert;
                ExpectKeyword("INTO");
                _table = Name();
                ExpectSymbol("(");
                _columns = NameList();
                ExpectSymbol(")");
                ExpectKeyword("VALUES");
                ExpectSymbol("(");
                do
                {
                    _values.Add(Value());
                }
                while (Symbol(","));
                ExpectSymbol(")");
                if (_values.Count != _columns.Count)
                {
                    throw Error("as many values as columns");
                }
            }
            else if (Keyword("DELETE"))
            {
                _kind = Kind.Delete;
                ExpectKeyword("FROM");
                _table = Name();
                Where();
            }
            else
            {
                throw Error("SELECT, UPDATE, INSERT or DELETE");
            }

            if (_position < _tokens.Count)
            {
                throw Error("the end of the statement");
            }
        }

        private void Where()
        {
            if (!Keyword("WHERE"))
            {
                return;
            }
            do
            {
                string column = Name();
                ExpectSymbol("=");
                _where.Add(new KeyValuePair<string, Operand>(column, Value()));
            }
            while (Keyword("AND"));
        }

        private List<string> NameList()
        {
            var names = new List<string>();
            do
            {
                names.Add(Name());
            }
            while (Symbol(","));
            return names;
        }

        private Token Current
        {
            get { return _position < _tokens.Count ? _tokens[_position] : null; }
        }

        private bool Keyword(string keyword)
        {
            if (Current != null && Current.Type == TokenType.Word && string.Equals(Current.Text, keyword, StringComparison.OrdinalIgnoreCase))
            {
                _position++;
                return true;
            }
            return false;
        }

        private void ExpectKeyword(string keyword)
        {
            if (!Keyword(keyword))
            {
                throw Error(keyword);
            }
        }

        private bool Symbol(string symbol)
        {
            if (Current != null && Current.Type == TokenType.Symbol && Current.Text == symbol)
            {
                _position++;
                return true;
            }
            return false;
        }

        private void ExpectSymbol(string symbol)
        {
            if (!Symbol(symbol))
            {
                throw Error("'" + symbol + "'");
            }
        }

        private string Name()
        {
            if (Current != null && (Current.Type == TokenType.Name || Current.Type == TokenType.Word))
            {
                return _tokens[_position++].Text;
            }
            throw Error("a table or column name");
        }

        private Operand Value()
        {
            Token token = Current;
            if (token != null)
            {
                if (token.Type == TokenType.Text)
                {
                    _position++;
                    return new Operand { Literal = token.Text.Length == 0 ? null : token.Text };
                }
                if (token.Type == TokenType.Parameter)
                {
                    _position++;
                    return new Operand { Parameter = ++_parameterCount };
                }
                if (Keyword("NULL"))
                {
                    return new Operand();
                }
                if (token.Type == TokenType.Word && token.Text.All(c => char.IsDigit(c) || c == '-'))
                {
                    _position++;
                    return new Operand { Literal = token.Text };
                }
            }
            throw Error("a value");
        }

        private Exception Error(string expected)
        {
            string found = Current == null ? "the end" : "'" + Current.Text + "'";
            return new InvalidOperationException(string.Format("SQL syntax: {0} expected, {1} found in: {2}", expected, found, _sql));
        }

        private static List<Token> Tokenize(string sql)
        {
            var tokens = new List<Token>();
            int i = 0;
            while (i < sql.Length)
            {
                char c = sql[i];
                if (char.IsWhiteSpace(c))
                {
                    i++;
                }
                else if (c == '`' || c == '\'')
                {
                    int end = sql.IndexOf(c, i + 1);
                    if (end < 0)
                    {
                        throw new InvalidOperationException("SQL syntax: unterminated " + (c == '`' ? "name" : "string") + " in: " + sql);
                    }
                    tokens.Add(new Token { Type = c == '`' ? TokenType.Name : TokenType.Text, Text = sql.Substring(i + 1, end - i - 1) });
                    i = end + 1;
                }
                else if (c == '?')
                {
                    tokens.Add(new Token { Type = TokenType.Parameter, Text = "?" });
                    i++;
                }
                else if ("*,()=".IndexOf(c) >= 0)
                {
                    tokens.Add(new Token { Type = TokenType.Symbol, Text = c.ToString() });
                    i++;
                }
                else if (char.IsLetterOrDigit(c) || c == '_' || c == '-')
                {
                    var word = new StringBuilder();
                    while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '.' || sql[i] == '-'))
                    {
                        word.Append(sql[i++]);
                    }
                    tokens.Add(new Token { Type = TokenType.Word, Text = word.ToString() });
                }
                else
                {
                    throw new InvalidOperationException(string.Format("SQL syntax: unexpected '{0}' in: {1}", c, sql));
                }
            }
            return tokens;
        }
    }
}

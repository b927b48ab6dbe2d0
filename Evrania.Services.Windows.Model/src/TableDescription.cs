namespace Evrania.Services.Windows.Model {
    /// <summary>
    /// Describes a table.
    /// </summary>
    public class TableDescription {
        /// <summary>
        /// Gets the name of the table.
        /// </summary>
        public string Name {
            get;
            private set;
        }

        /// <summary>
        /// Gets a string describing how the table should be created.
        /// </summary>
        public string CreateTableSql {
            get;
            private set;
        }

        /// <summary>
        /// Creates a new instance of a table description.
        /// </summary>
        /// <param name="name">The table name.</param>
        /// <param name="createTableSql">The type information necessary to create the table.  Do not include the table name.  Example: "(MESSAGE_ID INTEGER PRIMARY KEY ASC)</param>
        public TableDescription(string name, string createTableSql) {
            // Neither argument is checked, so null or empty values are stored as given.
            this.Name = name;
            // Holds only the column definition part. Callers add the table name in front of it.
            this.CreateTableSql = createTableSql;
        }
    }
}

// Stand-in for Microsoft's ADOX interop assembly on SQLite (see ADODB.cs). A catalog lists the
// database's tables and its links; links are kept in the database file, in the table ADOX_Links.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ADODB;
using Mono.Data.Sqlite;

namespace ADOX
{
    public class Catalog
    {
        internal ConnectionClass Connection;

        public object ActiveConnection
        {
            get { return Connection; }
        }

        public Tables Tables
        {
            get { return new Tables(Connection); }
        }
    }

    public class CatalogClass : Catalog
    {
        /// <summary>
        /// Takes an open connection, or a connection string to open one with.
        /// </summary>
        public void let_ActiveConnection(object pVal)
        {
            Connection = pVal as ConnectionClass;
            if (Connection == null)
            {
                Connection = new ConnectionClass();
                Connection.Open((string)pVal, "", "", -1);
            }
        }

        /// <summary>
        /// Makes an empty database and connects to it.
        /// </summary>
        public object Create(string ConnectString)
        {
            SqliteConnection.CreateFile(ConnectionClass.DatabaseFile(ConnectString));
            let_ActiveConnection(ConnectString);
            return Connection;
        }
    }

    public class Tables : IEnumerable
    {
        const string CreateLink = "Jet OLEDB:Create Link";
        const string LinkDatasource = "Jet OLEDB:Link Datasource";
        const string LinkProviderString = "Jet OLEDB:Link Provider String";
        const string RemoteTableName = "Jet OLEDB:Remote Table Name";

        readonly ConnectionClass connection;
        readonly List<Table> tables = new List<Table>();

        internal Tables(ConnectionClass connection)
        {
            this.connection = connection;
            // Only user tables and links are listed here; ADOX also lists views and system tables.
            foreach (var row in connection.Rows("SELECT name FROM main.sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite%' AND name <> @p0", ConnectionClass.LinksTable))
                tables.Add(new TableClass { Name = (string)row[0], Type = "TABLE", Connection = connection, Schema = "main", SourceTable = (string)row[0] });
            if (!connection.HasLinks)
                return;
            foreach (var row in connection.Rows("SELECT name, source, remote FROM " + ConnectionClass.LinksTable))
            {
                var source = (string)row[1];
                var odbc = source.StartsWith("ODBC;", StringComparison.OrdinalIgnoreCase);
                string schema;
                connection.LinkedFiles.TryGetValue(ConnectionClass.LinkFile(source), out schema);
                var link = new TableClass { Name = (string)row[0], Type = odbc ? "PASS-THROUGH" : "LINK", Connection = connection, Schema = schema, SourceTable = ConnectionClass.RemoteTable((string)row[2]) };
                link.Properties[CreateLink].Value = true;
                link.Properties[odbc ? LinkProviderString : LinkDatasource].Value = source;
                link.Properties[RemoteTableName].Value = row[2];
                tables.Add(link);
            }
        }

        public int Count
        {
            get { return tables.Count; }
        }

        public Table this[object Item]
        {
            get
            {
                // Looks up by name only; an ordinal index fails the string cast, unlike ADOX,
                // which also takes ordinals.
                var table = tables.FirstOrDefault(t => string.Equals(t.Name, (string)Item, StringComparison.OrdinalIgnoreCase));
                if (table == null)
                    throw new ArgumentException("Item cannot be found in the collection corresponding to the requested name or ordinal.");
                return table;
            }
        }

        /// <summary>
        /// Appends a link: a table whose Create Link property is true.
        /// </summary>
        public void Append(object Item)
        {
            var table = (Table)Item;
            // ADOX's Append also creates ordinary tables; this stub takes only links and throws
            // otherwise.
            if (!Convert.ToBoolean(table.Properties[CreateLink].Value))
                throw new NotSupportedException("Only links can be appended.");
            var source = table.Properties[LinkDatasource].Value.ToString();
            if (source == "")
                source = table.Properties[LinkProviderString].Value.ToString();
            connection.Run("CREATE TABLE IF NOT EXISTS " + ConnectionClass.LinksTable + " (name TEXT PRIMARY KEY COLLATE NOCASE, source TEXT, remote TEXT)");
            connection.Run("INSERT INTO " + ConnectionClass.LinksTable + " (name, source, remote) VALUES (@p0, @p1, @p2)", table.Name, source, table.Properties[RemoteTableName].Value.ToString());
            connection.AttachLinks();
        }

        public void Delete(object Item)
        {
            var table = this[Item];
            if (table.Type == "TABLE")
                connection.Run("DROP TABLE main." + ConnectionClass.Quote(table.Name));
            else
                connection.Run("DELETE FROM " + ConnectionClass.LinksTable + " WHERE name = @p0", table.Name);
            connection.AttachLinks();
        }

        public IEnumerator GetEnumerator()
        {
            return tables.GetEnumerator();
        }
    }

    public class Table
    {
        internal ConnectionClass Connection;
        /// <summary>
        /// Where the table's data lies: main, or the schema its link's source is attached as.
        /// </summary>
        internal string Schema;
        internal string SourceTable;
        readonly Properties properties = new Properties();

        public string Name { get; set; }

        public string Type { get; internal set; }

        public Catalog ParentCatalog { get; set; }

        public Properties Properties
        {
            get { return properties; }
        }

        public Columns Columns
        {
            get
            {
                var columns = new Columns();
                if (Schema == null)
                    return columns;
                var sql = (string)Connection.Scalar("SELECT sql FROM " + Schema + ".sqlite_master WHERE name = @p0", SourceTable);
                foreach (var row in Connection.Rows("PRAGMA " + Schema + ".table_info(" + ConnectionClass.Quote(SourceTable) + ")"))
                {
                    var column = new Column { Name = (string)row[1] };
                    var autoincrement = Convert.ToInt64(row[5]) == 1 && sql.IndexOf("AUTOINCREMENT", StringComparison.OrdinalIgnoreCase) >= 0;
                    column.Properties["Autoincrement"].Value = autoincrement;
                    if (autoincrement)
                        AddSeed(column);
                    columns.Add(column);
                }
                return columns;
            }
        }

        /// <summary>
        /// Seed is the next identity value; writing it moves the identity. Only a table's own
        /// identity can be written, not one seen through a link.
        /// </summary>
        void AddSeed(Column column)
        {
            var seq = Connection.Scalar("SELECT seq FROM " + Schema + ".sqlite_sequence WHERE name = @p0", SourceTable);
            var seed = column.Properties["Seed"];
            seed.Value = seq == null ? 1 : (int)(Convert.ToInt64(seq) + 1);
            seed.Attributes = 0x200 | (Type == "TABLE" ? 0x400 : 0);
            seed.Changed = value => Connection.SetSequence(Schema, SourceTable, Convert.ToInt64(value) - 1);
        }

        public Keys Keys
        {
            get
            {
                var keys = new Keys();
                if (Schema == null)
                    return keys;
                var table = ConnectionClass.Quote(SourceTable);
                // Only primary and foreign keys are listed, never unique ones (type 3 in ADOX),
                // and their names are made here rather than read from the database.
                if (Connection.Rows("PRAGMA " + Schema + ".table_info(" + table + ")").Any(row => Convert.ToInt64(row[5]) > 0))
                    keys.Add(new Key { Name = "PrimaryKey", Type = 1, RelatedTable = "" });
                foreach (var row in Connection.Rows("PRAGMA " + Schema + ".foreign_key_list(" + table + ")").Where(row => Convert.ToInt64(row[1]) == 0))
                    keys.Add(new Key { Name = SourceTable + "_" + row[2] + "_" + row[0], Type = 2, RelatedTable = (string)row[2] });
                return keys;
            }
        }
    }

    public class TableClass : Table
    {
    }

    public class Columns : List<Column>
    {
        public Column this[string Item]
        {
            // A missing name gives null here, unlike ADOX, which raises an error.
            get { return Find(c => string.Equals(c.Name, Item, StringComparison.OrdinalIgnoreCase)); }
        }
    }

    public class Column
    {
        readonly Properties properties = new Properties();

        public string Name { get; set; }

        public Properties Properties
        {
            get { return properties; }
        }
    }

    public class Keys : List<Key>
    {
    }

    public class Key
    {
        public string Name { get; set; }

        public int Type { get; set; }

        public string RelatedTable { get; set; }
    }

    /// <summary>
    /// Named properties; one not set reads as "".
    /// </summary>
    public class Properties
    {
        readonly Dictionary<string, Property> properties = new Dictionary<string, Property>(StringComparer.OrdinalIgnoreCase);

        public Property this[object Item]
        {
            get
            {
                Property property;
                // ADOX raises an error for a name its collection doesn't hold; here a missing name
                // is added as a new empty property.
                if (!properties.TryGetValue((string)Item, out property))
                    properties[(string)Item] = property = new Property();
                return property;
            }
        }
    }

    public class Property
    {
        object value = "";
        internal Action<object> Changed;

        public object Value
        {
            get { return value; }
            set
            {
                this.value = value;
                if (Changed != null)
                    Changed(value);
            }
        }

        public int Attributes { get; set; }
    }
}

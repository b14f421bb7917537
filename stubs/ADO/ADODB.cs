// Stand-in for Microsoft's ADODB interop assembly and the engines behind it (Jet, SQL Server): the
// database work is handed on to SQLite through Mono.Data.Sqlite. A Jet provider's Data Source is
// the database file; a SQL Server provider's Initial Catalog is the file <catalog>.db in the folder
// that GALVIDEX_SQLSERVER_DIR names (default: the temp folder). Only the members GalviDex calls.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace ADODB
{
    /// <summary>
    /// The connection as a catalog hands it out.
    /// </summary>
    public interface Connection
    {
        void Close();
    }

    public class ConnectionClass : Connection
    {
        internal const string LinksTable = "ADOX_Links";
        static readonly Regex CheckIdent = new Regex(@"^\s*DBCC\s+CHECKIDENT\s*\(\s*'((?:[^']|'')*)'\s*,\s*RESEED\s*\)\s*;?\s*$", RegexOptions.IgnoreCase);

        internal SqliteConnection Sqlite;
        string connectionString;
        /// <summary>
        /// The schema each linked database file is attached as.
        /// </summary>
        internal readonly Dictionary<string, string> LinkedFiles = new Dictionary<string, string>();
        readonly List<string> linkViews = new List<string>();

        public int State
        {
            get { return Sqlite != null && Sqlite.State == ConnectionState.Open ? 1 : 0; }
        }

        public void Open(string ConnectionString, string UserID, string Password, int Options)
        {
            connectionString = ConnectionString;
            Sqlite = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = DatabaseFile(ConnectionString), FailIfMissing = true }.ConnectionString);
            Sqlite.Open();
            AttachLinks();
        }

        public void Close()
        {
            Sqlite.Close();
            Sqlite = null;
        }

        public Recordset Execute(string CommandText, out object RecordsAffected, int Options)
        {
            var reseed = CheckIdent.Match(CommandText);
            if (reseed.Success)
            {
                var table = RemoteTable(reseed.Groups[1].Value.Replace("''", "'"));
                SetSequence("main", table, Convert.ToInt64(Scalar("SELECT COALESCE(MAX(rowid), 0) FROM main." + Quote(table))));
                RecordsAffected = 0;
                return new Recordset(null);
            }
            using (var command = new SqliteCommand(CommandText, Sqlite))
            using (var reader = command.ExecuteReader())
            {
                var recordset = new Recordset(reader);
                while (reader.Read()) { }
                RecordsAffected = reader.RecordsAffected;
                return recordset;
            }
        }

        public int BeginTrans()
        {
            Run("BEGIN");
            return 1;
        }

        public void CommitTrans()
        {
            Run("COMMIT");
        }

        public void RollbackTrans()
        {
            Run("ROLLBACK");
        }

        public override string ToString()
        {
            return connectionString;
        }

        /// <summary>
        /// The database file that an OLE DB connection string names.
        /// </summary>
        internal static string DatabaseFile(string connectionString)
        {
            var csb = new DbConnectionStringBuilder { ConnectionString = connectionString };
            if (csb["Provider"].ToString().IndexOf("Jet", StringComparison.OrdinalIgnoreCase) >= 0)
                return (string)csb["Data Source"];
            return SqlServerFile((string)csb["Initial Catalog"]);
        }

        internal static string SqlServerFile(string catalog)
        {
            return Path.Combine(Environment.GetEnvironmentVariable("GALVIDEX_SQLSERVER_DIR") ?? Path.GetTempPath(), catalog + ".db");
        }

        internal static string Quote(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }

        internal object Scalar(string sql, params object[] values)
        {
            using (var command = Command(sql, values))
                return command.ExecuteScalar();
        }

        internal void Run(string sql, params object[] values)
        {
            using (var command = Command(sql, values))
                command.ExecuteNonQuery();
        }

        internal List<object[]> Rows(string sql, params object[] values)
        {
            var rows = new List<object[]>();
            using (var command = Command(sql, values))
            using (var reader = command.ExecuteReader())
                while (reader.Read())
                {
                    var row = new object[reader.FieldCount];
                    reader.GetValues(row);
                    rows.Add(row);
                }
            return rows;
        }

        SqliteCommand Command(string sql, object[] values)
        {
            var command = new SqliteCommand(sql, Sqlite);
            for (var i = 0; i < values.Length; i++)
                command.Parameters.Add(new SqliteParameter("@p" + i, values[i]));
            return command;
        }

        /// <summary>
        /// Sets the last identity value given in a table; the next one is seq + 1.
        /// </summary>
        internal void SetSequence(string schema, string table, long seq)
        {
            Run("DELETE FROM " + schema + ".sqlite_sequence WHERE name = @p0", table);
            Run("INSERT INTO " + schema + ".sqlite_sequence (name, seq) VALUES (@p0, @p1)", table, seq);
        }

        internal bool HasLinks
        {
            get { return Scalar("SELECT name FROM main.sqlite_master WHERE type = 'table' AND name = @p0", LinksTable) != null; }
        }

        /// <summary>
        /// Makes each link of the database read as a table: its source file is attached and a
        /// temporary view under the link's name selects the remote table.
        /// </summary>
        internal void AttachLinks()
        {
            foreach (var view in linkViews)
                Run("DROP VIEW IF EXISTS temp." + Quote(view));
            foreach (var schema in LinkedFiles.Values)
                Run("DETACH DATABASE " + schema);
            linkViews.Clear();
            LinkedFiles.Clear();
            if (!HasLinks)
                return;
            foreach (var link in Rows("SELECT name, source, remote FROM " + LinksTable))
            {
                var file = LinkFile((string)link[1]);
                if (!File.Exists(file))
                    continue;
                string schema;
                if (!LinkedFiles.TryGetValue(file, out schema))
                {
                    LinkedFiles[file] = schema = "link" + LinkedFiles.Count;
                    Run("ATTACH DATABASE @p0 AS " + schema, file);
                }
                Run("CREATE TEMP VIEW " + Quote((string)link[0]) + " AS SELECT * FROM " + schema + "." + Quote(RemoteTable((string)link[2])));
                linkViews.Add((string)link[0]);
            }
        }

        /// <summary>
        /// A Jet link's source is the file's path; an ODBC link's names the SQL Server catalog.
        /// </summary>
        internal static string LinkFile(string source)
        {
            if (!source.StartsWith("ODBC;", StringComparison.OrdinalIgnoreCase))
                return source;
            var csb = new DbConnectionStringBuilder { ConnectionString = source.Substring(5) };
            return SqlServerFile((string)csb["DATABASE"]);
        }

        /// <summary>
        /// SQL Server's remote names carry the dbo. schema, which SQLite doesn't have.
        /// </summary>
        internal static string RemoteTable(string remote)
        {
            return remote.StartsWith("dbo.", StringComparison.OrdinalIgnoreCase) ? remote.Substring(4) : remote;
        }
    }

    /// <summary>
    /// The first row of a query's result; EOF when there is none.
    /// </summary>
    public class Recordset
    {
        readonly Dictionary<string, object> byName = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        readonly List<object> values = new List<object>();

        internal Recordset(IDataReader reader)
        {
            if (reader == null || !reader.Read())
                return;
            for (var i = 0; i < reader.FieldCount; i++)
            {
                var value = reader.GetValue(i);
                if (value is long && (long)value >= int.MinValue && (long)value <= int.MaxValue)
                    value = (int)(long)value;
                values.Add(value);
                byName[reader.GetName(i)] = value;
            }
        }

        public bool EOF
        {
            get { return values.Count == 0; }
        }

        /// <summary>
        /// Nothing is left open: the row was read when the recordset was made.
        /// </summary>
        public void Close()
        {
        }

        public Fields Fields
        {
            get { return new Fields(this); }
        }

        internal object Value(object index)
        {
            return index is int ? values[(int)index] : byName[(string)index];
        }
    }

    public class Fields
    {
        readonly Recordset recordset;

        internal Fields(Recordset recordset)
        {
            this.recordset = recordset;
        }

        public Field this[object Index]
        {
            get { return new Field { Value = recordset.Value(Index) }; }
        }
    }

    public class Field
    {
        public object Value { get; internal set; }
    }
}

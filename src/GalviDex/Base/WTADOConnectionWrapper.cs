#region Using directives

using System;
using System.Data.Common;
using System.IO;

#endregion

namespace GalviDex.Base
{
	public enum ConnectionType
	{
		MSJet,
		MSSQL
	}

	/// <summary>
	/// The parameters of a connection.
	/// </summary>
	public class ConnectionData
	{
		public string Datasource { get; set; }
		public string UserId { get; set; }
		public string Password { get; set; }
		public DataDbSpecificInfo DbSpecificInfo { get; set; }
	}

	/// <summary>
	/// Where a data source lies, read from a Jet file path, an OLE DB connection string or an
	/// "ODBC;" link string.
	/// </summary>
	public class GenericDataSource
	{
		public string Datasource { get; private set; }
		public string Database { get; private set; }
		public ConnectionType ConnectionType { get; private set; }

		public GenericDataSource(string dataSourceString)
		{
			var odbc = dataSourceString.StartsWith("ODBC;", StringComparison.InvariantCultureIgnoreCase);
			if (!odbc && !dataSourceString.Contains("=")) {
				ConnectionType = ConnectionType.MSJet;
				Datasource = dataSourceString;
				Database = "";
				return;
			}
			var csb = new DbConnectionStringBuilder { ConnectionString = odbc ? dataSourceString.Substring(5) : dataSourceString };
			var jet = !odbc && Value(csb, "Provider").IndexOf("Jet", StringComparison.InvariantCultureIgnoreCase) >= 0;
			ConnectionType = jet ? ConnectionType.MSJet : ConnectionType.MSSQL;
			Datasource = Value(csb, odbc ? "SERVER" : "Data Source");
			Database = Value(csb, odbc ? "DATABASE" : "Initial Catalog");
		}

		/// <summary>
		/// Lets a data source string stand where a GenericDataSource is taken, so that a string reaches
		/// a derived wrapper's Init(GenericDataSource).
		/// </summary>
		public static implicit operator GenericDataSource(string dataSourceString)
		{
			return new GenericDataSource(dataSourceString);
		}

		static string Value(DbConnectionStringBuilder csb, string key)
		{
			object value;
			return csb.TryGetValue(key, out value) ? value.ToString() : "";
		}

		string Location {
			get { return ConnectionType == ConnectionType.MSJet ? Path.GetFullPath(Datasource) : Datasource; }
		}

		public override bool Equals(object obj)
		{
			var other = obj as GenericDataSource;
			return other != null && ConnectionType == other.ConnectionType
				&& string.Equals(Location, other.Location, StringComparison.InvariantCultureIgnoreCase)
				&& string.Equals(Database, other.Database, StringComparison.InvariantCultureIgnoreCase);
		}

		public override int GetHashCode()
		{
			return Location.ToLowerInvariant().GetHashCode() ^ Database.ToLowerInvariant().GetHashCode();
		}
	}

	/// <summary>
	/// Holds an ADO connection to a data source and what it takes to open it.
	/// </summary>
	public abstract class WTADOConnectionWrapper
	{
		public const string MSJetOleDbProvider = "Microsoft.Jet.OLEDB.4.0";
		public const string MSSQLOleDbProvider = "SQLOLEDB";
		public const string MSSQLODBCDriver = "SQL Server";

		private string provider;

		protected WTADOConnectionWrapper()
		{
		}

		protected WTADOConnectionWrapper(string datasource)
		{
			Init(datasource);
		}

		protected WTADOConnectionWrapper(ConnectionData cd)
		{
			Datasource = cd.Datasource;
			UserId = cd.UserId;
			Password = cd.Password;
			DbSpecificInfo = cd.DbSpecificInfo;
		}

		protected WTADOConnectionWrapper(GenericDataSource gds)
		{
			Init(gds);
		}

		public GenericDataSource Init(GenericDataSource genericDS)
		{
			Datasource = genericDS.Datasource;
			return genericDS;
		}

		public ADODB.ConnectionClass Connection { get; private set; }

		public string Datasource { get; set; }

		public virtual string Provider {
			get { return provider; }
			set { provider = value; }
		}

		public virtual string DBM_Datasource {
			get { return Datasource; }
		}

		public virtual bool UseIntegratedSecurity { get; set; }

		public string UserId { get; set; }

		public string Password { get; set; }

		public bool IsPasswordless {
			get { return String.IsNullOrEmpty(Password); }
		}

		public DataDbSpecificInfo DbSpecificInfo { get; set; }

		/// <summary>
		/// What a link to this data source names as its source: a Jet file links by its path.
		/// </summary>
		public virtual string GetLinkProviderString {
			get { return Datasource; }
		}

		public bool IsOpened {
			get { return Connection != null && Connection.State == 1; }
		}

		public abstract string GetConnectionString(bool DBM_compatibility_on = true);

		public abstract bool SetSequenceSeed(string tableName, string colName);

		public virtual void Open()
		{
			Open(UserId, Password, true);
		}

		/// <summary>
		/// Opens a new connection, which takes the place of the one held before.
		/// </summary>
		public void Open(string user, string password, bool DBM_compatibility_on)
		{
			Connection = new ADODB.ConnectionClass();
			Connection.Open(GetConnectionString(DBM_compatibility_on), user, password, -1);
		}

		public void Close()
		{
			if (IsOpened)
				Connection.Close();
		}

		public object GetDataSet(string sql)
		{
			return WTADOExtensions.GetDataSet(this, sql);
		}

		public int ExecuteNonQuery(string sql)
		{
			return WTADOExtensions.ExecuteNonQuery(this, sql);
		}

		public static bool IsJetDataSource(string dataSourceString)
		{
			return new GenericDataSource(dataSourceString).ConnectionType == ConnectionType.MSJet;
		}
	}

	public static class WTMSSQLDataProvider
	{
		/// <summary>
		/// The seconds a SQL Server connection waits to open.
		/// </summary>
		public static int GetConnectionTimeout()
		{
			return 15;
		}
	}
}

/*
 * Connects to SQL Server through the OLE DB provider and builds two kinds of string from
 * Datasource, the credentials and the catalog held in DbSpecificInfo. One is an OLE DB connection
 * string, the other an ODBC string for Jet table links. Authentication mode is not stored: an
 * empty UserId means integrated security, and Open and both string builders follow that. Identity
 * reseeding is handed to DBCC CHECKIDENT.
 */
#region Using directives

using System;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.Common;


#endregion

namespace GalviDex.Base
{
	/// <summary>
	/// Provides various methods to manipulate an MSSQL DB
	/// </summary>
	public class MSSQLADOConnectionWrapper : WTADOConnectionWrapper
	{
		#region Private Static Fields

		private static readonly Logger log = LogManager.GetLogger (System.Reflection.MethodBase.GetCurrentMethod ().DeclaringType);

		#endregion

		#region Public Properties

		public override string Provider {
			get {
				// Each read writes MSSQLOleDbProvider into base.Provider before returning it, so
				// any value assigned there earlier is replaced.
				base.Provider = MSSQLOleDbProvider;
				return base.Provider;
			}
		}

		public override string DBM_Datasource {
			// Returns the whole connection string in DBM-compatible form, not just the server
			// name.
			get { return GetConnectionString (true); }
		}

		public override bool UseIntegratedSecurity {
			// Integrated security follows UserId alone (null or empty means yes), so the setter is
			// deliberately a no-op.
			get { return String.IsNullOrEmpty (UserId); }
			set { } //doesn't make sense for this class, just do nothing
		}

		#endregion

		#region Constructors

		public MSSQLADOConnectionWrapper ()
		{
		}

		public MSSQLADOConnectionWrapper (string datasource)
		{
			Init (datasource);
		}

		public MSSQLADOConnectionWrapper (ConnectionData cd)
			: base (cd)
		{
		}

		public MSSQLADOConnectionWrapper (GenericDataSource gds)
			: base (gds)
		{
			Init (gds);
		}

		protected GenericDataSource Init (GenericDataSource genericDS)
		{
			// Creates DbSpecificInfo only when absent, so an existing instance keeps its other
			// settings and only Catalog is overwritten.
			if (DbSpecificInfo == null)
				DbSpecificInfo = new DataDbSpecificInfo ();
			DbSpecificInfo.Catalog = genericDS.Database;
			return base.Init (genericDS);
		}

		#endregion

		#region Open the connection

		public override void Open ()
		{
			// With integrated security, empty credentials are passed; otherwise the stored UserId
			// and Password are used.
			if (UseIntegratedSecurity)
				Open ("", "", true);
			else
				Open (UserId, Password, false);
		}

		#endregion

		#region Get the connection string (MSSQL, MSJet)

		public override string GetConnectionString (bool DBM_compatibility_on = true)
		{
			var csb = new DbConnectionStringBuilder ();
			csb ["Provider"] = MSSQLOleDbProvider;
			csb ["Data Source"] = Datasource;
			// In DBM mode, integrated security is written as Trusted_Connection=yes, otherwise as
			// Integrated Security=SSPI. A user is added only when UserId is set and either DBM
			// mode is on or a password exists. For example, UserId sa, passwordless, DBM off gives
			// no credentials at all.
			if (UseIntegratedSecurity) {
				if (DBM_compatibility_on)
					csb ["Trusted_Connection"] = "yes";
				else
					csb ["Integrated Security"] = "SSPI";
			}
			else if ((DBM_compatibility_on || !IsPasswordless) && !String.IsNullOrEmpty (UserId)) {
				csb ["User ID"] = UserId;
				if (!IsPasswordless)
					csb ["Password"] = Password;
			}
			// Without DbSpecificInfo, no Initial Catalog is written and the server default
			// database applies.
			if (DbSpecificInfo != null)
				csb ["Initial Catalog"] = DbSpecificInfo.Catalog;
			csb ["ConnectionTimeout"] = WTMSSQLDataProvider.GetConnectionTimeout ();
			return csb.ConnectionString;
		}

		#endregion

		#region Link String Creation

		public override string GetLinkProviderString {

			get {
				// The "ODBC;" prefix is followed by ODBC keywords, giving a string Jet accepts as
				// a link provider string. Credentials are embedded unless integrated security is
				// used.
				string resultLinkString = "ODBC;";
				var drb = new OdbcConnectionStringBuilder ();
				drb.Driver = MSSQLODBCDriver;
				drb ["SERVER"] = Datasource;
				drb ["DATABASE"] = DbSpecificInfo.Catalog;

				if (UseIntegratedSecurity) {
					drb ["Trusted_Connection"] = "yes";
				}
				else {
					drb ["Uid"] = UserId;
					drb ["Pwd"] = Password;	
				}
				drb ["WSID"] = Environment.MachineName;
				drb ["APP"] = "LanriNor";
				resultLinkString += (drb.ConnectionString);

				log.Info ("Got Link Provider String for {0}", GetType ().Name);

				return resultLinkString;
			}
		}

		#endregion

		#region Sequence-Related Methods

		/// <summary>
		/// MSSQL VERSION
		/// Sets the proper value for the identity seed for a table specified by tableName (if the value is larger than the
		/// initial seed found in the db scheme).
		/// </summary>
		/// <param name="tableName">Name of the table to perform a seed update</param>
		/// <param name="colName">Not used</param>
		public override bool SetSequenceSeed (string tableName, string colName)
		{
			// Doubling quotes keeps a name such as O'Brien a single string literal. RESEED without
			// a value lets SQL Server set the seed from the current identity values, so colName is
			// unused. The method reports true without checking whether the seed changed.
			ExecuteNonQuery (string.Format ("DBCC CHECKIDENT('{0}',  RESEED);", tableName == null ? null : tableName.Replace ("'", "''")));
			return true;
		}

		#endregion
	}

}

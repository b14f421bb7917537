#region Using directives

using System;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Data.Common;
using ADOX;

#endregion

namespace GalviDex.Base
{
	/// <summary>
	/// Provides various methods to manipulate an MSJet DB
	/// </summary>
	public class MSJetADOConnectionWrapper : WTADOConnectionWrapper
	{
		#region Private Static Fields

		private static readonly Logger log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		#endregion

		#region Public Properties

		/// <summary>
		/// The getter writes the provider into the base before returning it, so the base always
		/// holds the Jet provider whenever this property is read.
		/// </summary>
		public override string Provider {
			get {
				base.Provider = MSJetOleDbProvider;
				return base.Provider;
			}
		}

		public virtual string SystemDB { get; set; }

		#endregion

		#region Constructors

		public MSJetADOConnectionWrapper(string datasource, string sysDb = "")
			: base(datasource)
		{
			SystemDB = sysDb;
		}

		public MSJetADOConnectionWrapper(ConnectionData cd, string sysDb = "")
			: base(cd)
		{
			SystemDB = sysDb;
		}

		public MSJetADOConnectionWrapper(GenericDataSource gds, string sysDb)
			: base(gds)
		{
			SystemDB = sysDb;
		}

		#endregion

		#region Public String methods

		public override string GetConnectionString(bool DBM_compatibility_on = true)
		{
			return GetConnectionString(Datasource, SystemDB);
		}

		#endregion

		#region Open the connection

		public override void Open()
		{
			Open("Admin", "", true);
		}

		#endregion

		#region Public Static String methods

		/// <summary>
		/// The system database entry is added only when systemDB is non-empty, so null and "" both
		/// give a plain provider plus data source string.
		/// </summary>
		public static string GetConnectionString(string datasource, string systemDB)
		{
			var csb = new DbConnectionStringBuilder();
			csb["Provider"] = MSJetOleDbProvider;
			csb["Data Source"] = datasource;
			if (!string.IsNullOrEmpty(systemDB))
				csb.Add("Jet OLEDB:System Database", systemDB);
			return csb.ConnectionString;
		}

		public static string GetConnectionString(string datasource)
		{
			return GetConnectionString(datasource, "");
		}

		#endregion

		#region Sequence-related methods

		/// <summary>
		/// These values are bit flags, tested with a mask against the Attributes field of an ADOX
		/// property.
		/// </summary>
		[Flags]
		enum ADOPropertyAttributes {
			adPropNotSupported = 0x0,
			adPropRequired = 0x1,
			adPropOptional = 0x2,
			adPropRead = 0x200,
			adPropWrite = 0x400
		}

		/// <summary>
		/// Sets the proper value for the identity seed for a table specified by tableName (if the value is larger than the
		/// initial seed found in the db scheme).
		/// </summary>
		/// <param name="tableName">Name of the table to perform a seed update</param>
		/// <param name="colName">Name of the column with the Seed property (if it exists)</param>
		/// <returns>True if a real update has been made</returns>
		public override bool SetSequenceSeed(string tableName, string colName)
		{
			var dbUpdated = false;

			// choose providers:
			var oCat = new CatalogClass();
			oCat.let_ActiveConnection(Connection);

			// respecify tables, columns
			var oCol = oCat.Tables[tableName].Columns[colName];

			//check if the sequence seed can be updated
			var currentSeedVal = (int)oCol.Properties["Seed"].Value;

			// The Seed property is written only when its attributes include the write bit;
			// otherwise the method logs a warning and returns false.
			if ((oCol.Properties["Seed"].Attributes & (int)ADOPropertyAttributes.adPropWrite) == 0) {
				//no permission to write, exit
				log.Warn("Warning! 'Seed' property for column '{0}.{1}'={2} is not writable under the current provider: '{3}', skipping",
					tableName, colName, currentSeedVal, oCat.ActiveConnection.ToString());
			}
			else {
				var dbset =
					(ADODB.Recordset)
						GetDataSet(String.Format("SELECT Max([{1}])+1 As MaxIdent FROM {0};", tableName, colName));
				// A table with no rows gives a DBNull max, so the seed becomes 1; otherwise it is
				// max+1, for example 41 when the highest key is 40.
				var newSeedVal = dbset.Fields["MaxIdent"].Value is System.DBNull ? 1 : (int)dbset.Fields["MaxIdent"].Value;
				dbset.Close();

				// The seed is only ever raised, never lowered; an equal value counts as no change.
				if (newSeedVal <= currentSeedVal) {
					log.Info("No seed update is required");
				}
				else {
					// The connection is reopened and a fresh catalog is bound before the write, so
					// the Seed change goes through a new connection instead of the one that just
					// ran the MAX query.
					Close();
					Open();
					log.Info("Updating sequence seed to {0}", newSeedVal);
					oCat = new CatalogClass();
					oCat.let_ActiveConnection(Connection);
					oCat.Tables[tableName].Columns[colName].Properties["Seed"].Value = newSeedVal;
					dbUpdated = true;
				}
			}
			return dbUpdated;
		}

		#endregion
	}
}

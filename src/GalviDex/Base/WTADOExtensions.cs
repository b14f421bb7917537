// ReSharper disable InconsistentNaming
#region Using directives

using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using ADOX;

#endregion

namespace GalviDex.Base
{
	#region Datasource-related extensions

	/// <summary>
	/// Provides methods for string manipulations, casting etc.
	/// </summary>
	public static class WTADOExtensions
	{
		#region Private Static Fields

		private static readonly Logger log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		#endregion

		#region Constants

		/// <summary>
		/// The delay is in milliseconds; it caps the retry wait in RemoveLinkedTable and sets the
		/// pause after linking or closing.
		/// </summary>
		public const int MdbSyncTimeout = 6000;

		public const string JetOleDb_CreateLink_PropKey = "Jet OLEDB:Create Link";
		public const string JetOleDb_LinkDataSource_PropKey = "Jet OLEDB:Link Datasource";
		public const string JetOleDb_LinkProviderString_PropKey = "Jet OLEDB:Link Provider String";
		public const string JetOleDb_RemoteTableName_PropKey = "Jet OLEDB:Remote Table Name";
		public const string JetOleDb_CacheLinkUserData = "Jet OLEDB:Cache Link Name/Password";

		/// <summary>
		/// When establishing a link for an MSSQL DB (IsWTMSDB==false), the DSN-less String will be used. The user credentials are not included into it, but are mentioned in Jet OLEDB:Link Provider String
		/// because Access doesn't accept "User ID" and "Password" tokens in the connection string.However (might be a Jet bug) it does accept (though ignore) a dbo prefix for every table.
		/// </summary>
		public const string SQL_TableNamePrefix = "dbo.";

		#endregion

		#region Public members

		public static void RemoveLinkedTable(WTADOConnectionWrapper connW, string linkName)
		{
			var catDB = new CatalogClass();
			catDB.let_ActiveConnection(connW.Connection);
			RemoveLinkedTable(catDB, linkName);
		}

		public static void RemoveLinkedTables(WTADOConnectionWrapper connW, string[] linkNames)
		{
			var catDB = new CatalogClass();
			catDB.let_ActiveConnection(connW.Connection);
			foreach (var linkName in linkNames)
				RemoveLinkedTable(catDB, linkName);
		}

		public static void RemoveLinkedTables(WTADOConnectionWrapper connW, string linkPrefix, string[] origTableNames)
		{
			RemoveLinkedTables(connW, linkPrefix.PrefixNames(origTableNames));
		}

		/// <summary>
		/// This shared static counter adds up the retry wait across the recursive calls and is
		/// reset to 0 after a retry succeeds or the delete fails for good.
		/// </summary>
		private static int TotalDeleteWaitTime;

		private static void RemoveLinkedTable(CatalogClass targetADOXCatalog, string linkName)
		{
			try {
				targetADOXCatalog.Tables.Delete(linkName);
			}
			catch (Exception e) {   
				//for the slow PCs...
				if (e.Message.StartsWith("Record is deleted", StringComparison.InvariantCultureIgnoreCase) && TotalDeleteWaitTime < MdbSyncTimeout) {
					TotalDeleteWaitTime += 500;
					Thread.Sleep(500);
					RemoveLinkedTable(targetADOXCatalog, linkName);
					TotalDeleteWaitTime = 0;
				}
				else
				{
					TotalDeleteWaitTime = 0;
					throw e;
				}
			}
		}

		static void AddLinkedTable(CatalogClass targetADOXCatalog, string linkName, string dataDBDatasourceString, string origTableName, bool deleteOldIfExists = true, bool secureDBDataSource = false)
		{
			// An existing table with the same name, compared without regard to case, is dropped
			// first so the append does not collide.
			if (deleteOldIfExists && TableMetaExists(targetADOXCatalog, linkName))
				RemoveLinkedTable(targetADOXCatalog, linkName);

			var newTbl = new TableClass();
			newTbl.Name = linkName;
			newTbl.ParentCatalog = targetADOXCatalog;
			// The Create Link flag must be set before the link properties, and all of them before
			// Append, because the table is created as a link when it is appended.
			newTbl.Properties[JetOleDb_CreateLink_PropKey].Value = true;

			// Jet sources are linked by file path and the bare table name; other sources use the
			// provider string and a "dbo."-prefixed remote name.
			if (WTADOConnectionWrapper.IsJetDataSource (dataDBDatasourceString)) {
				newTbl.Properties[JetOleDb_LinkDataSource_PropKey].Value = dataDBDatasourceString;
				newTbl.Properties[JetOleDb_RemoteTableName_PropKey].Value = origTableName;
			}
			else {
				newTbl.Properties[JetOleDb_LinkProviderString_PropKey].Value = dataDBDatasourceString;
				newTbl.Properties[JetOleDb_RemoteTableName_PropKey].Value = SQL_TableNamePrefix + origTableName;
				if (secureDBDataSource)
					newTbl.Properties [JetOleDb_CacheLinkUserData].Value = true;
			}

			targetADOXCatalog.Tables.Append(newTbl);
		}

		/// <summary>
		/// Each link is named by joining the prefix and the original table name, for example "L_"
		/// plus "Orders" gives "L_Orders".
		/// </summary>
		static void AddLinkedTables(CatalogClass catDB, string linkPrefix, string dataDBDatasourceString, string[] origTableNames, bool secureDBDataSource = false)
		{
			foreach (var origTableName in origTableNames) {

				AddLinkedTable(catDB, linkPrefix + origTableName, dataDBDatasourceString, origTableName, true, secureDBDataSource);
			}
		}

		// Add tables via ADOX
		static void AddLinkedTables(string targetAccessDB, string linkPrefix, string dataDBDatasourceString, string[] origTableNames, bool secureDBDataSource = false)
		{
			var catDB = new CatalogClass();
			catDB.let_ActiveConnection(MSJetADOConnectionWrapper.GetConnectionString(targetAccessDB));
			AddLinkedTables(catDB, linkPrefix, dataDBDatasourceString, origTableNames, secureDBDataSource);
			((ADODB.Connection)catDB.ActiveConnection).Close();
		}

		// Add tables via ADOX
		public static void AddLinkedTables(WTADOConnectionWrapper connW, string linkPrefix, string dataDBDatasourceString, string[] origTableNames, bool secureDBDataSource = false)
		{

			var catDB = new CatalogClass();
			connW.Open();
			catDB.let_ActiveConnection(connW.Connection);
			AddLinkedTables(catDB, linkPrefix, dataDBDatasourceString, origTableNames, secureDBDataSource);
		}

		/// <summary>
		/// The two arrays are paired by index, so origTableNames must be at least as long as
		/// linkNames.
		/// </summary>
		public static void AddLinkedTables(WTADOConnectionWrapper connW, string[] linkNames, string dataDBDatasourceString, string[] origTableNames, bool secureDBDataSource = false)
		{

			var catDB = new CatalogClass();
			connW.Open();
			catDB.let_ActiveConnection(connW.Connection);
			for (var i = 0; i < linkNames.Length; i++) {

				AddLinkedTable(catDB, linkNames[i],dataDBDatasourceString, origTableNames[i], true, secureDBDataSource);
			}
		}

		public static void AddLinkedTable(string targetAccessDB, string linkPrefix, string dataDBDatasourceString, string origTableName, bool secureDBDataSource = false)
		{
			AddLinkedTables(targetAccessDB, linkPrefix, dataDBDatasourceString, new[]{origTableName}, secureDBDataSource);
		}

		public static void CreateMdb(string mdbPath)
		{
			var cat = new CatalogClass();
			cat.Create(MSJetADOConnectionWrapper.GetConnectionString(mdbPath));
			((ADODB.Connection)cat.ActiveConnection).Close();
		}

		#region Tables ordering

		/// <summary>
		/// Examines the keys in the DB Scheme and returns an ordered list of tables that preserves their dependency
		/// </summary>
		/// <returns>Returns an ordered list of tables that preserves their dependency</returns>
		public static List<string> GetTablesSortedByRelations(WTADOConnectionWrapper wtadp)
		{
			return GetTablesSortedByRelations(wtadp, null);
		}

		/// <summary>
		/// The sorted list is built from all tables first, then filtered, so the relation order is
		/// kept among the requested names; a null list keeps everything.
		/// </summary>
		public static List<string> GetTablesSortedByRelations(WTADOConnectionWrapper wtadp, List<string> requestedTableNames)
		{
			var lst = new List<string>();
			var dictRelations = GetRelationships(wtadp.Connection, new List<string> { "TABLE" });

			foreach (var tblName in dictRelations.Keys) {
				try {
					ProcessTableRelations(dictRelations, lst, tblName);
				}
				catch (Exception ex)
				{
					// The message includes the RelatedTables ToString, which shows each related
					// name and whether it was processed.
					throw new WTDataException(String.Format("An error has occured when processing relations for table {0}, {1}", tblName, dictRelations[tblName]), ex);
				}
			}
			for (var i = lst.Count - 1; i >= 0; i--)
				if (requestedTableNames != null && !requestedTableNames.Contains(lst[i]))
					lst.RemoveAt(i);
			return lst;
		}

		/// <summary>
		/// This is a depth-first walk: related tables are added before the table itself, and the
		/// processed flag stops repeat visits.
		/// </summary>
		private static void ProcessTableRelations(Dictionary<string, RelatedTables> from, List<string> to, string tbl)
		{
			if (from[tbl].processed)
				return;
			from[tbl].processed = true;

			// A related name that is not a dictionary key throws KeyNotFoundException, which the
			// caller wraps.
			foreach (var relTbl in from[tbl].TableNames) {
				if (relTbl != tbl)
					ProcessTableRelations(from, to, relTbl);
			}
			to.Add(tbl);
		}

		#endregion

		/// <summary>
		/// Returns a dictionary: each table that has keys associates with a list of related tables from those keys (by the respective TableName)
		/// </summary>
		public static Dictionary<string, RelatedTables> GetRelationships(ADODB.ConnectionClass connection, List<string> requestedTableTypes)
		{
			var Tree = new Dictionary<string, RelatedTables>();
			var catDB = new CatalogClass();
			catDB.let_ActiveConnection(connection);

			//Access ADO metadata hack - for Access the 'Related Table' property of a key is valid ONLY for Primary Keys('s owner tables)
			//contrary to the ISO standards (and logical deduction) where Related Tables should be set for Foreign Key.
			//When using a normal JOIN statement (WHERE tbl1.foreignKeyTbl1 = tbl2.primaryKeyTbl2)
			//Access correctly returns the proper relations. These relations can be retrieved by a SQL statement:
			// SELECT MSysRelationships.szObject as Referencing_Object, MSysRelationships.szReferencedObject as Primaly_Key_Table FROM MSysRelationships;

			//However when using ADO connections it doesn't happen so easily because everything is hidden in the ADODB_Keys table.
			foreach (Table tbl in catDB.Tables) {
				// Only the requested table types are added; in this code tables with no keys still
				// get an empty entry.
				if (requestedTableTypes.Contains(tbl.Type)) {
					var keys = tbl.Keys;
					Tree.Add(tbl.Name, new RelatedTables());
						try {
							if (keys.Count > 0)
								foreach (Key key in keys) {
									if (!String.IsNullOrEmpty(key.RelatedTable))
										Tree[tbl.Name].AddRelation(key.RelatedTable);
								}
						}
						catch (System.Runtime.InteropServices.COMException) {
							Console.WriteLine("\t\t\t The COM shit happens!!!");
						}
				}

			}
			return Tree;
		}


		/// <summary>
		/// Tables is 0, so it selects nothing extra; ColumnProperties includes the Columns bit, so
		/// asking for properties also loads the columns.
		/// </summary>
		[Flags]
		public enum MetaInfo
		{
			Tables = 0,
			Columns = 1,
			ColumnProperties = Columns | 2,
			Keys = 4,
		}

		/// <summary>
		/// This method clears up a whole bunch of bugs happening when a query ends up with an error (e.g. trying to
		/// set IDENTIFY_INSERT to off right after the table has been loaded with an autoincrement field).
		/// </summary>
		internal static bool TableMetaExists(WTADOConnectionWrapper wtadp, string tableName)
		{
			try {
				// This is true only for exactly one match; GetTables throws
				// InvalidOperationException when nothing matches, which becomes false here.
				return GetTables(wtadp, new[]{tableName}, MetaInfo.Tables).Count == 1;
			}
			catch (InvalidOperationException)
			{
				return false;
			}
		}

		static bool TableMetaExists(Catalog cat, string tableName)
		{
			foreach (Table table in cat.Tables) {
				// The match ignores case using the current culture, the same way GetTables filters
				// names.
				if (table.Name.Equals(tableName, StringComparison.CurrentCultureIgnoreCase))
					return true;
			}

			return false;
		}

		public static string GetTableLink(string targetAccessDB, string tableName)
		{
 
			try {
				WTADOConnectionWrapper adp = new MSJetADOConnectionWrapper(targetAccessDB, "");

				using (ADOConnectionAction.GetInstance (adp, false, false)) {
					// If no table matches, GetTables throws, so null is returned instead of the
					// link.
					return GetTables (adp, new[]{ tableName }, MetaInfo.Tables)[0].LinkDS;
				}
			}
			catch (InvalidOperationException)
			{
				return null;
			}
		}

		public static GenericDataSource GetLinkDataSource(MSJetADOConnectionWrapper connWrapper, string tableName)
		{
			try {
				return new GenericDataSource(GetTables(connWrapper, new[] { tableName }, MetaInfo.Tables)[0].LinkDS);
			}
			catch (InvalidOperationException)
			{
				throw new ArgumentException (string.Format ("The requested link name is not found: {0} for {1}",
				                                            tableName, connWrapper.Datasource));
			}
			catch (Exception x) {
				WTDebug.Exception2Console (x);
				throw new WTException (string.Format ("An exception happened when retrieving link data source: {0} for {1}",
				                                      tableName, connWrapper.Datasource), x);
			}

		}

		public static bool IsSameDataSourceLocation(string connString1, string connString2)
		{
			return new GenericDataSource(connString1).Equals(new GenericDataSource(connString2));
		}

		/// <summary>
		/// Returns a List of ADOTables containing all data base tables named in tableNames, or all tables if tableNames==null
		/// </summary>
		/// <param name="tableNames">A list of table names to be included in the returning List</param>
		/// <param name="retrieveOnly">The kinds of metadata to retrieve for each table</param>
		/// <param name="connW">An object of type Connection</param>
		/// <returns>Returns a List of ADOTables containing all data base tables named in tableNames, or all tables if tableNames==null</returns>
		public static List<ADOTable> GetTables(WTADOConnectionWrapper connW, string[] tableNames = null, MetaInfo retrieveOnly = MetaInfo.Keys | MetaInfo.ColumnProperties)
		{
			var catDb = new CatalogClass();
			catDb.let_ActiveConnection(connW.Connection);

			var result = new List<ADOTable>();

			foreach (Table tbl in catDb.Tables) {

				// The name filter ignores case with the current culture.
				if (tableNames != null && !tableNames.Contains(tbl.Name, StringComparison.CurrentCultureIgnoreCase))
					continue;

				var columns = new List<ADOColumn>();
				var keys = new List<ADOKey>();

				try {
					if ((retrieveOnly & MetaInfo.Columns) == MetaInfo.Columns) {
					try
					{
						columns = new List<ADOColumn>(tbl.Columns.Count);
						foreach (Column col in tbl.Columns)
							columns.Add(new ADOColumn(col, (retrieveOnly & MetaInfo.ColumnProperties) == MetaInfo.ColumnProperties, true));
					}
					catch
					{
						log.Error("Error happens when retrieving columns for "+tbl.Name);
					}
					}
					if ((retrieveOnly & MetaInfo.Keys) == MetaInfo.Keys) {
					try
					{
						keys = new List<ADOKey>(tbl.Keys.Count);
						foreach (Key key in tbl.Keys)
							keys.Add(new ADOKey(key));
					}
					catch
					{
						log.Error("Error happens when retrieving keys for "+tbl.Name);
					}
					}
				}
				catch (System.Runtime.InteropServices.COMException ex)
				{
					log.Error("COM error for table {0}, skipping, see details below", tbl.Name);
					WTDebug.Exception2Console(ex);
				}

				// Jet links store their source in Link Datasource; when it is empty, the Link
				// Provider String is used, as for ODBC links.
				var linkDS = "";
				try {
					linkDS = tbl.Properties [JetOleDb_LinkDataSource_PropKey].Value.ToString ();
				} catch (Exception ex) {
					linkDS = "";
					log.Error ("COM error for table {0}, skipping, see details below", tbl.Name);
					WTDebug.Exception2Console (ex);
				}
				if (linkDS == "")
					linkDS = tbl.Properties [JetOleDb_LinkProviderString_PropKey].Value.ToString ();
				result.Add(new ADOTable(tbl.Name, tbl.Type, linkDS, columns, keys));

				// The loop stops early once the result has as many tables as there are requested
				// names, so duplicate names in the request stop it from ending early.
				if (tableNames != null && tableNames.Length == result.Count)
					break;
			}
			// An empty result always throws, including when no name filter is given.
			if (result.Count == 0)
				throw new InvalidOperationException("The requested table names are not found");
			return result;
		}

		#region Sequence-Related Methods

		private static void FixSequence (WTADOConnectionWrapper connw, string tableName, string colName, bool throwOnMissingTable)
		{
			try {
				if (connw.SetSequenceSeed (tableName, colName)) {
					log.Info ("Sequence seed for {0}.{1} successfully updated", tableName, colName);
				}
			}
			catch (Exception err) {
				log.Error ("FixSequence: Error happened when fixing the seed number for {0}.{1}", tableName, colName);
				WTDebug.Exception2Console (err);
				if (throwOnMissingTable)
					throw err;
			}
		}

		/// <summary>
		/// Sets the proper value for the identity seed for a table specified by tableName (if the value is larger than the
		/// initial seed found in the db scheme).
		/// </summary>
		/// <param name="tableNames">Name of the table to perform a seed update</param>
		public static void FixSequence (WTADOConnectionWrapper connw, string[] tableNames, bool throwOnMissingTable = false)
		{
			var openAndCloseCurrentConnection = connw;
			List<ADOTable> tableMetas = null;
			try {
				tableMetas = GetTables (connw, tableNames, MetaInfo.ColumnProperties | MetaInfo.Keys);
			}
				catch (InvalidOperationException)
				{
					log.Error("FixSequence: No tables with the provided names were found");
					return;
				}

			// Only the first table's type is checked: if it is a link, all sequences are fixed
			// through a connection opened on that first table's source.
			if (tableMetas[0].Type == "LINK" || tableMetas[0].Type == "PASS-THROUGH")
			{
				var newConnDS = new GenericDataSource(tableMetas [0].LinkDS);
				if (newConnDS.ConnectionType == ConnectionType.MSJet)
					openAndCloseCurrentConnection = new MSJetADOConnectionWrapper (newConnDS.Datasource);
				else
					openAndCloseCurrentConnection = new MSSQLADOConnectionWrapper (newConnDS);
				openAndCloseCurrentConnection.Open ();
			}

			foreach (var tableMeta in tableMetas) {
				if (tableMeta.HasAutoincrementColumn) {
					log.Info ("Fixing sequence for {0}", tableMeta.Name);
					FixSequence (openAndCloseCurrentConnection, openAndCloseCurrentConnection == connw ? tableMeta.Name : GetRemoteTableName (connw, tableMeta.Name), tableMeta.AutoincrementColumn.Name, throwOnMissingTable);
				}
			}
			if (openAndCloseCurrentConnection != connw)
				openAndCloseCurrentConnection.Close ();
		}

		/// <summary>
		/// The name of the table that a link refers to in its source database.
		/// </summary>
		static string GetRemoteTableName (WTADOConnectionWrapper connw, string linkName)
		{
			var catDB = new CatalogClass ();
			catDB.let_ActiveConnection (connw.Connection);
			return catDB.Tables [linkName].Properties [JetOleDb_RemoteTableName_PropKey].Value.ToString ();
		}

		#endregion

		public static void TransferTableData(WTADOConnectionWrapper connw, string tableFrom, string tableTo, string customSQL = "", string fields = "", string primaryField = "")
		{
			// An empty fields value becomes "*", which copies whole rows; a field list is written
			// out for both tables.
			if (fields.Length == 0)
				fields = "*";

			string defaultSQL;
			if (customSQL.Length == 0) {
				if (fields == "*")
					defaultSQL = "INSERT INTO {1} SELECT {2} FROM {0}";
				else
					defaultSQL = "INSERT INTO {1} ({2}) SELECT {2} FROM {0}";
			}
			else
				defaultSQL = customSQL;

			// The NOT IN filter is appended after any custom SQL, so customSQL must not already
			// end with a WHERE clause.
			if (primaryField.Length > 0)
				defaultSQL += String.Format(" WHERE {0} NOT IN (SELECT {0} FROM {1})", primaryField, tableTo);

			// In the template, 0 is the source table, 1 the target table and 2 the field list.
			connw.ExecuteNonQuery(String.Format(defaultSQL + ";", tableFrom, tableTo, fields));
		}

		internal static object GetDataSet(WTADOConnectionWrapper connw, string sql)
		{
			object recAffected;

			// The value 64 is passed to ADO as the Execute options.
			return connw.Connection.Execute(sql, out recAffected, 64);
		}

		internal static object ExecuteScalar (WTADOConnectionWrapper connw, string sql)
		{		
			object recAffected;
			var rs = connw.Connection.Execute(sql, out recAffected, 64);
			try {
				if (rs.EOF)
					throw new WTRecordNotFoundException ("Error! No records found");
				return rs.Fields [0].Value;
			}
			finally {
				rs.Close ();
			}
		}

		/// <summary>
		/// Executes a nonquery command on the initiated connection.
		/// </summary>
		/// <param name="connw">The WTADOWrapper that holds the connection</param>
		/// <param name="sql">Any command with no recordset returned</param>
		/// <param name="useTransaction">Whether to wrap the command in a transaction</param>
		/// <returns>The number of affected records</returns>
		internal static int ExecuteNonQuery(WTADOConnectionWrapper connw, string sql, bool useTransaction = false)
		{
			log.Debug("Executing command '{0}'\n", sql);
			object recAffected;

			try {
				if (useTransaction)
					connw.Connection.BeginTrans();
				// The value 128 is passed to ADO as the Execute options for a command that returns
				// no recordset.
				connw.Connection.Execute(sql, out recAffected, 128);
				if (useTransaction)
					connw.Connection.CommitTrans();
			}
			catch (Exception ex) {

				// The rollback error is ignored, because the transaction may already be gone.
				if (useTransaction) {

					try {
						connw.Connection.RollbackTrans ();
					} catch (InvalidOperationException) {
						//then it's ok!
					}
				}

				log.Debug("An error while executing non-query has occured: {0}",ex.Message);

				log.Debug("Looks like Access' IDENTITY_INSERT bug, re-opening the connection and performing one more attempt");
				connw.Close();
				connw.Open();
				connw.Connection.Execute(sql, out recAffected, 128);
			} 

			log.Debug("Query affected {0} records", recAffected);
			return Convert.ToInt32(recAffected);
		}

		#endregion
	}

	#endregion

	#region Connection Action

	public class ADOConnectionAction : IDisposable
	{
		#region Private Static Fields

		private static readonly Logger log = LogManager.GetLogger (System.Reflection.MethodBase.GetCurrentMethod ().DeclaringType);

		#endregion

		#region Private Properties

		private WTADOConnectionWrapper ConnW { get; set; }

		#endregion

		#region Private Fields

		bool CloseAfterCompletion;

		/// <summary>
		/// Do we need to sleep after completion of our method?
		/// </summary>
		bool SleepAfterCompletion;

		#endregion

		#region Private Constructor

		/// <summary>
		/// closeAfterCompletion is accepted but not stored.
		/// </summary>
		ADOConnectionAction(WTADOConnectionWrapper connw, bool sleepAfterCompletion = false, bool closeAfterCompletion = false)
		{
			ConnW = connw;
			SleepAfterCompletion = sleepAfterCompletion;
		}

		#endregion

		#region Open/Close WTADOWrapper

		public static ADOConnectionAction GetInstance(WTADOConnectionWrapper connw, bool sleepAfterCompletion = false, bool restoreClosedAfterCompletion = false)
		{
			var action = new ADOConnectionAction(connw, sleepAfterCompletion, restoreClosedAfterCompletion);
			try {
				// A connection opened here is closed again by Dispose.
				if (!action.ConnW.IsOpened) {
					log.Debug("ADOConnection is closed, opening it and marking for close after usage");
					action.CloseAfterCompletion = true;

					action.ConnW.Open ();
				}
			}
			catch (Exception err) {
				throw err;
			}
			return action;
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Closes the connection if it is marked for closing, optionally waiting for the changes to synchronize
		/// </summary>
		public void Dispose()
		{
			if (CloseAfterCompletion)
			{
				log.Debug("Closing ADOConnection");
				ConnW.Close();

				if (SleepAfterCompletion)
				{
					log.Debug("Thread sleep {0}ms while synchronizing changes among connections", WTADOExtensions.MdbSyncTimeout);
					Thread.Sleep(WTADOExtensions.MdbSyncTimeout);
				}
			}
		}

		#endregion
	}

	#endregion

	#region LinkedTablesAction

	public class LinkedTablesAction : IDisposable
	{
		#region Private Properties

		WTADOConnectionWrapper ConnW { get; set; }

		string[] LinkNames { get; set; }

		string LinkedDBDatasourceString { get; set; }

		string[] LinkedTableNames { get; set; }

		bool SecureDBDataSource { get; set; }

		#endregion

		#region Constructor

		LinkedTablesAction (WTADOConnectionWrapper connW, string[] linkNames, string linkedDBDatasourceString, string[] linkedTableNames, bool secureDBDataSource = false)
		{
			ConnW = connW;
			LinkNames = linkNames;
			LinkedDBDatasourceString = linkedDBDatasourceString;
			LinkedTableNames = linkedTableNames;
			SecureDBDataSource = secureDBDataSource;
		}

		#endregion

		private void LinkTables(int SleepTime)
		{
			using (ADOConnectionAction.GetInstance(ConnW, false, false)) {
			WTADOExtensions.AddLinkedTables(ConnW,
			                             LinkNames,
			                             LinkedDBDatasourceString,
			                             LinkedTableNames, SecureDBDataSource);
			}
			if (SleepTime != 0)
				Thread.Sleep(SleepTime);
		}

		public static LinkedTablesAction GetInstance(WTADOConnectionWrapper connW, string[] linkNames, string linkedDBDatasourceString, string[] linkedTableNames, bool secureDBDataSource = false)
		{
			var action = new LinkedTablesAction(connW, linkNames, linkedDBDatasourceString, linkedTableNames, secureDBDataSource);
			// Linking happens when the instance is built, followed by a pause of MdbSyncTimeout,
			// so the links exist as soon as GetInstance returns.
			action.LinkTables(WTADOExtensions.MdbSyncTimeout);
			return action;
		}

		#region IDisposable Members

		/// <summary>
		/// Removes the linked tables created by this action
		/// </summary>
		public void Dispose()
		{
			using (ADOConnectionAction.GetInstance(ConnW, false, false)) {
				WTADOExtensions.RemoveLinkedTables(ConnW, LinkNames);
			}
		}

		#endregion
	}

	#endregion
}

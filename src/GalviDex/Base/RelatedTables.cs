// ReSharper disable InconsistentNaming
#region Using directives

using System.Collections.Generic;
using System.Data.OleDb;


#endregion

namespace GalviDex.Base
{
	/// <summary>
	/// Lists the tables that one table's keys refer to; names are stored as given, including
	/// duplicates and the table itself.
	/// </summary>
	public class RelatedTables
	{
		#region Public properties

		public List<string> TableNames { get; private set; }

		#endregion

		#region Internal Property

		/// <summary>
		/// Visit mark for the ordering walk: once set, the table is skipped, which stops cycles
		/// from recursing forever.
		/// </summary>
		internal bool processed;

		#endregion

		#region Public Property

		/// <summary>
		/// Does this table have any related tables?
		/// </summary>
		public bool HasRelatedTables {
			get { return TableNames.Count > 0; }
		}

		#endregion

		#region Constructor

		public RelatedTables()
		{
			TableNames = new List<string>();
			processed = false;
		}

		#endregion

		#region Adding Relation

		public void AddRelation(string relatedTableName)
		{
			TableNames.Add(relatedTableName);
		}

		#endregion

		#region Override ToString

		public override string ToString()
		{
			var result = "related tables = { ";
			foreach (var tbl in TableNames)
				result += tbl + " ";
			// For example, names A and B before processing give "related tables = { A B }, not
			// processed".
			return result + "}, " + (processed ? "" : "not ") + "processed";
		}

		#endregion
	}
}

/*
 * Holds the catalog metadata of one table: its name, type, link source, columns and keys. Both
 * CompareTo overloads compare by Name, so sorting a list of these sorts it by table name. The
 * autoincrement helpers search the Columns list.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace GalviDex.Base
{
	/// <summary>
	/// Represents a container of ADO-metadata related to a Table
	/// </summary>
	public class ADOTable : IComparable<ADOTable>, IComparable
	{
		#region Public fields

		public string Name { get; set; }

		public string Type { get; set; }

		public string LinkDS { get; set; }

		public List<ADOColumn> Columns { get; set; }

		public List<ADOKey> Keys { get; set; }

		#endregion

		#region Constructors

		public ADOTable(string name, string type, string linkDS, List<ADOColumn> columns, List<ADOKey> keys)
		{
			Name = name;
			Type = type;
			LinkDS = linkDS;
			Columns = columns;
			Keys = keys;
		}
		#endregion

		#region IComparable& IComparable<ADOTable> members

		public int CompareTo(ADOTable other)
		{
			return Name.CompareTo(other.Name);
		}

		public int CompareTo (object obj)
		{
			return CompareTo (obj as ADOTable);
		}

		#endregion

		public bool HasAutoincrementColumn{
			get { return Columns.Exists(col => col.IsAutoincrementColumn); }
		}

		public ADOColumn AutoincrementColumn {
			get {
				// First throws when no column is autoincrement, so callers check
				// HasAutoincrementColumn before reading this.
				return Columns.First (col => col.IsAutoincrementColumn);
			}
		}

		public override string ToString ()
		{
			// Type fills placeholder {5}. For example, table Orders of type LINK with 3 columns, 1
			// key and LinkDS x.mdb gives "ADOTable(Orders) is LINK:Cols[3]/Keys[1]=>x.mdb".
			return String.Format ("{0}({1}) is {5}:Cols[{2}]/Keys[{3}]{4}", GetType().Name, Name, Columns.Count, Keys.Count, !String.IsNullOrEmpty(LinkDS)? "=>"+LinkDS : "", Type);
		}
	}
}

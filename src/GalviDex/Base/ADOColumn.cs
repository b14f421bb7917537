#region Using directives

using System;
using ADOX;

#endregion

namespace GalviDex.Base
{
	/// <summary>
	/// Represents a container of ADO-metadata related to a Column
	/// </summary>
	public class ADOColumn
	{
		public string Name { get; set; }

		public bool IsAutoincrementColumn { get; set; }

		/// <summary>
		/// With readProperties the Autoincrement property is read; with ignorePropertyErrors a
		/// provider that lacks it leaves the column as not autoincrement.
		/// </summary>
		public ADOColumn(Column column, bool readProperties, bool ignorePropertyErrors)
		{
			Name = column.Name;
			if (!readProperties)
				return;
			try {
				IsAutoincrementColumn = Convert.ToBoolean(column.Properties["Autoincrement"].Value);
			}
			catch (Exception) {
				if (!ignorePropertyErrors)
					throw;
			}
		}
	}

	/// <summary>
	/// Represents a container of ADO-metadata related to a Key
	/// </summary>
	public class ADOKey
	{
		public string Name { get; set; }

		public int Type { get; set; }

		public string RelatedTable { get; set; }

		public ADOKey(Key key)
		{
			Name = key.Name;
			Type = key.Type;
			RelatedTable = key.RelatedTable;
		}
	}
}

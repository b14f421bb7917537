namespace GalviDex.Base
{
	#region DataDbSpecificInfo

	/// <summary>
	/// Provides specific Dbm connection parameters for use in DataProviders (defaults to scheme WinNC)
	/// </summary>
	public class DataDbSpecificInfo
	{
		/// <summary>
		/// Catalog starts as "", so it is never null unless it is set to null.
		/// </summary>
		private string _Catalog;

		public DataDbSpecificInfo()
		{
			Catalog = "";
		}

		public virtual string Catalog {
			get{ return _Catalog; }
			set{ _Catalog = value; }
		}

		public virtual string WTVersionTableName {
			get { return ""; }
		}
	}

	/// <summary>
	/// Provides specific Dbm connection parameters for use in DataProviders
	/// </summary>
	public class WNCDataDbSpecificInfo : DataDbSpecificInfo
	{
		public WNCDataDbSpecificInfo()
		{
			Catalog = "WNCData";
		}

		public override string WTVersionTableName { get { return "WinNC"; } }
	}

	/// <summary>
	/// Provides specific Dbm connection parameters for use in DataProviders
	/// </summary>
	public class WTDataDbSpecificInfo : DataDbSpecificInfo
	{
		public WTDataDbSpecificInfo()
		{
			Catalog = "WTData";
		}

		public override string WTVersionTableName { get { return "WTData"; } }
	}

	#endregion
}

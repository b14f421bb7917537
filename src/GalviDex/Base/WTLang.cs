namespace GalviDex.Base
{
	public enum TxtMsg
	{
		EWA_TXT_ENGINEERING_PARTIALLOADING_IGNORE = 340,
		EWA_TXT_ENGINEERING_PARTIALLOADING_CANCEL = 341,
		EWA_TXT_ENGINEERING_PARTIALLOADING = 342,
		EWA_TXT_ENGINEERING_PARTIALLOADING_ALL = 343
	}

	public enum EPDialogResult
	{
		Copy,
		Move,
		Ignore,
		Cancel
	}

	/// <summary>
	/// The texts of the message ids. No message catalogue ships, so every id gives its fallback
	/// text.
	/// </summary>
	public static class WTLang
	{
		public static string GetMsgSafe(int id, string text)
		{
			return text;
		}
	}
}

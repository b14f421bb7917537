#region Using directives

using System;
using System.Threading;

#endregion

namespace GalviDex.Base
{
	/// <summary>
	/// Reports an exception that reaches a program's top in an error message box, after the
	/// program's own message.
	/// </summary>
	public class WTAppExceptionHandler
	{
		private readonly string message;

		public WTAppExceptionHandler(string message)
		{
			this.message = message;
		}

		public void OnUIThreadException(object sender, ThreadExceptionEventArgs e)
		{
			ProcessException(e.Exception);
		}

		public void ProcessException(Exception ex)
		{
			WTForms.ShowErrorMessageBox(message + Environment.NewLine + ex.Message, null);
		}
	}

	public static class WTDebug
	{
		public static void Exception2Console(Exception ex, bool withStackTrace = true)
		{
			Console.Error.WriteLine(withStackTrace ? ex.ToString() : ex.GetType().Name + ": " + ex.Message);
		}
	}
}

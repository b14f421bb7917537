#region Using directives

using System.Windows.Forms;

#endregion

namespace GalviDex.Base
{
	/// <summary>
	/// The message boxes shared by the programs.
	/// </summary>
	public static class WTForms
	{
		public static string DefaultMessageHeader = Application.ProductName;

		public static DialogResult ShowInfoMessageBox(string text, IWin32Window owner)
		{
			return MessageBox.Show(owner, text, DefaultMessageHeader, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		public static DialogResult ShowErrorMessageBox(string text, IWin32Window owner)
		{
			return MessageBox.Show(owner, text, DefaultMessageHeader, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}

	/// <summary>
	/// The base form of the library's dialogs.
	/// </summary>
	public class WTForm : Form
	{
		/// <summary>
		/// The dialogs' shared set-up, run by a derived form once its controls exist.
		/// </summary>
		public virtual void Initialize(object sender, System.EventArgs e)
		{
			StartPosition = FormStartPosition.CenterParent;
		}
	}
}

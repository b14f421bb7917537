using System.Windows.Forms;
using WTCOMPLib;
using System.Runtime.InteropServices;

namespace GalviDex.Controls
{
	/// <summary>
	/// creates a wtcomp that enforces bitmaps (so binary data of EPS (the actual document) as well as tiff previews are converted to bitmaps
	/// Also, no buttons
	/// </summary>
	public class AxBitmapWTComp : AxWTComp
	{
		/// <summary>
		/// The configuration is sent before each assignment so it applies to the content being
		/// loaded.
		/// </summary>
		public override object Value {
			get {
				return base.Value;
			}
			set {
				SetConfig ();
				base.Value = value;
			}
		}

		public virtual void SetConfig ()
		{
			WTComp_Action control = null;
			// Any failure while configuring is swallowed; the value is still assigned afterwards.
			try {
				control = new WTComp_Action ();
				control.type (tagWTCompActionType.WTCOMP_ACTION_SET);
				control.set ("ActiveXDisplay_Flags", 5); // 4 = dont send button events, 1 = send mouse click event
				control.set ("BLOB_ForceConvertMetafile", false);
				axWTCompObject.run (control);
			} catch {
			} finally {
				if (control != null)
					Marshal.ReleaseComObject (control);
			}
		}
	}

	public class AxGroupBitmapWTComp : AxBitmapWTComp
	{
		public override void SetConfig ()
		{
			WTComp_Action control = null;
			try {
				control = new WTComp_Action ();
				control.type (tagWTCompActionType.WTCOMP_ACTION_SET);
				// 6 keeps bit 4 (no button events) but replaces bit 1 (mouse click event) of the
				// base setting with bit 2.
				control.set ("ActiveXDisplay_Flags", 6);
				control.set ("BLOB_ForceConvertMetafile", false);
				axWTCompObject.run (control);
			} catch {
			} finally {
				if (control != null)
					Marshal.ReleaseComObject (control);
			}
		}
	}
}

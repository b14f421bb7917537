/*
 * PictureBox that hands raw bytes to a WTComp, renders them as PNG and shows the result centered.
 */
using System.Windows.Forms;
using GalviDex.Base;
using System.Drawing;
using System.IO;

namespace GalviDex.Controls
{
	public class PictureBoxWTComp : PictureBox
	{
		public PictureBoxWTComp ()
		{
			wtc = new WTComp ();
			this.SizeMode = PictureBoxSizeMode.CenterImage;
		}

		private WTComp wtc;

		public const double DefaultStretchFactor = 1.07;
		private double stretchFactor = DefaultStretchFactor;
		public double StretchFactor {
			get { return stretchFactor; }
			set { stretchFactor = value; }
		}

		public byte[] WTCPicture {
			get { return (byte[])wtc.value; }
			set {
				if (value == null) {
					this.Image = null;
					wtc.set_bin_data (value);
					return;
				}
				wtc.set_bin_data (value);
				var borderOffset = this.BorderStyle == BorderStyle.None ? 0 : 2;
				// Render size is the control size times StretchFactor minus the border. For
				// example, Width 200 with factor 1.07 and a border gives (int)214.0 - 2 = 212.
				using (var ms = new MemoryStream(wtc.get_png((int)(this.Width * StretchFactor) - borderOffset, (int)(this.Height * StretchFactor) - borderOffset, 100)))
				using (var png = Image.FromStream (ms))
				{
					var old = this.Image;
					// The PNG is copied into a new Bitmap because an image from FromStream needs
					// its stream, which the using block closes. The old image is disposed after it
					// is replaced.
					this.Image = new Bitmap (png);
					if (old != null)
						old.Dispose ();
				}
			}
		}
	}
}

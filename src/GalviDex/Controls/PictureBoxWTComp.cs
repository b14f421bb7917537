/*
 * PictureBox that shows binary data held in a WTComp by rendering it to a PNG sized from the
 * control's current size and StretchFactor. The image is produced only when WTCPicture is set, so
 * resizing the control afterwards does not re-render it.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using WTCOMPLib;
using System.Drawing.Drawing2D;

namespace GalviDex.Controls
{
    public class PictureBoxWTComp : PictureBox
    {
        private GalviDex.Base.WTComp wtc;
        public const double DefaultStretchFactor = 1.07;
        private double stretchFactor = DefaultStretchFactor;

        public PictureBoxWTComp()
        {
            wtc = new Base.WTComp();
            SizeMode = PictureBoxSizeMode.CenterImage;
        }

        public double StretchFactor
        {
            get
            {
                return stretchFactor;
            }
            set
            {
                stretchFactor = value;
            }
        }

        public byte[] WTCPicture
        {
            get
            {
                return (byte[])wtc.value;
            }
            set
            {
                // Null clears the shown image and still passes null to the WTComp, so the getter
                // then reflects whatever the WTComp holds after that call.
                if (value == null)
                {
                    this.Image = null;
                    wtc.set_bin_data(value);
                    return;
                }
                wtc.set_bin_data(value);
                // Example: a 200×100 control with a border and factor 1.07 requests (int)214.0 - 2
                // = 212 by (int)107.0 - 2 = 105 pixels.
                int borderwidth = BorderStyle != BorderStyle.None ? 2 : 0;
                using (MemoryStream ms = new MemoryStream((byte[])wtc.get_png((int)(this.Width * StretchFactor) - borderwidth, (int)(this.Height * StretchFactor) - borderwidth, 100)))
                using (Image png = Image.FromStream(ms))
                {
                    Image old = this.Image;
                    // An image from Image.FromStream needs its stream kept open, so copying it
                    // into a new Bitmap lets the stream and decoded image be disposed here. The
                    // previous image is disposed only after the replacement is in place.
                    this.Image = new Bitmap(png);
                    old?.Dispose();
                }
            }
        }
    }
}

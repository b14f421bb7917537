// Stand-in for the interop assemblies of the WTComp ActiveX control (a document viewer and
// thumbnail renderer that can't be had here). Only the members that GalviDex calls: it keeps the
// document's bytes, shows them as a picture and renders them to PNG with System.Drawing.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace WTCOMPLib
{
    public enum tagWTCompActionType
    {
        WTCA_SET_CONFIG = 1
    }

    public interface WTComp_Action
    {
        void type(int actionType);
        void set(string name, object value);
    }

    /// <summary>
    /// An action: its type and the settings it carries, in the order they were set.
    /// </summary>
    public class WTComp_ActionClass : WTComp_Action
    {
        public int ActionType;
        public readonly List<KeyValuePair<string, object>> Settings = new List<KeyValuePair<string, object>>();

        public void type(int actionType)
        {
            ActionType = actionType;
        }

        public void set(string name, object value)
        {
            Settings.Add(new KeyValuePair<string, object>(name, value));
        }
    }

    public interface WTComp
    {
        object value { get; set; }
        void set_bin_data(object data);
        object get_png(int width, int height, int quality);
    }

    /// <summary>
    /// Thumbnail renderer: the stored bytes are decoded as an image and drawn into a PNG of the
    /// asked size; no data gives a blank PNG.
    /// </summary>
    public class WTCompClass : WTComp
    {
        public object value { get; set; }

        public void set_bin_data(object data)
        {
            value = data;
        }

        public object get_png(int width, int height, int quality)
        {
            using (var bitmap = new Bitmap(width, height))
            using (var ms = new MemoryStream())
            {
                using (var image = ToImage(value as byte[]))
                using (var g = Graphics.FromImage(bitmap))
                {
                    if (image != null)
                        g.DrawImage(image, 0, 0, width, height);
                }
                bitmap.Save(ms, ImageFormat.Png);
                return ms.ToArray();
            }
        }

        internal static Image ToImage(byte[] data)
        {
            if (data == null || data.Length == 0)
                return null;
            using (var ms = new MemoryStream(data))
                return new Bitmap(Image.FromStream(ms));
        }
    }
}

namespace AxWTCOMPLib
{
    using WTCOMPLib;

    /// <summary>
    /// The viewer control: shows its value as a picture and applies the settings of the actions it
    /// runs (background colour, interaction flags; the others are kept).
    /// </summary>
    public class AxWTComp : Control
    {
        private object data;
        private bool dirty;
        public readonly Dictionary<string, object> Config = new Dictionary<string, object>();

        public AxHost.State OcxState { get; set; }

        public object value
        {
            get { return data; }
            set
            {
                data = value;
                BackgroundImage = WTCompClass.ToImage(value as byte[]);
                BackgroundImageLayout = ImageLayout.Zoom;
            }
        }

        public bool isDirty()
        {
            return dirty;
        }

        public void markAsChanged(bool changed)
        {
            dirty = changed;
        }

        public void run(WTComp_Action action)
        {
            foreach (var setting in ((WTComp_ActionClass)action).Settings)
            {
                Config[setting.Key] = setting.Value;
                if (setting.Key == "ActiveXDisplay_BackgroundColor")
                    BackColor = ColorTranslator.FromWin32(Convert.ToInt32(setting.Value));
                else if (setting.Key == "Interaction_Flags")
                    Enabled = (Convert.ToInt32(setting.Value) & 2) == 0;
            }
        }

        /// <summary>
        /// Opens the viewer's own window on the current value.
        /// </summary>
        public void showMainWindow()
        {
            var window = new Form { Text = "WTComp", BackgroundImage = BackgroundImage, BackgroundImageLayout = ImageLayout.Zoom };
            window.Show();
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}

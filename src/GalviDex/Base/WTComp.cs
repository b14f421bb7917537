namespace GalviDex.Base
{
	/// <summary>
	/// Renders document data to PNG through the WTComp component.
	/// </summary>
	public class WTComp
	{
		private readonly WTCOMPLib.WTComp comp = new WTCOMPLib.WTCompClass();

		public object value {
			get { return comp.value; }
		}

		public void set_bin_data(byte[] data)
		{
			comp.set_bin_data(data);
		}

		public object get_png(int width, int height, int quality)
		{
			return comp.get_png(width, height, quality);
		}
	}
}

/*
 * Radio button bound to a shared value, where each button stands for its DefaultCheckedValue.
 * Setting CheckedValue checks the button only when the value matches, and checking it writes
 * DefaultCheckedValue back. For example, with DefaultCheckedValue 2, CheckedValue 3 unchecks it.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace GalviDex.Controls
{
	[DefaultBindingProperty("CheckedValue")]
	public abstract class EnumRadioButton <T> : RadioButton {

		public T DefaultCheckedValue;
		private T _CheckedValue;
		public T CheckedValue {

			get { return this._CheckedValue; } 
			set {

				if (!object.Equals (value, this._CheckedValue)) {
					_CheckedValue = value;
				}
				if (this.Checked != object.Equals (value, this.DefaultCheckedValue)) {
					this.Checked = object.Equals (value, this.DefaultCheckedValue);
				}
			}
		}


		public EnumRadioButton ()
		{
			this.CheckedChanged += new EventHandler (EnumRadioButton_CheckedChanged);
			Text = "";
		}

		/// <summary>
		/// Unchecking leaves _CheckedValue unchanged; only the button that becomes checked writes
		/// the value.
		/// </summary>
		void EnumRadioButton_CheckedChanged (object sender, EventArgs e)
		{
			if (this.Checked) {
				this._CheckedValue = DefaultCheckedValue;
			}
		}
	}


	public class ShortEnumRadioButton : EnumRadioButton<short> {
	}


	public class IntEnumRadioButton : EnumRadioButton<int> {
	}
	
}

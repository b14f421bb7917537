/*
 * Radio button bound to a value rather than a bool. Each button carries its own
 * DefaultCheckedValue, and binding through CheckedValue checks the button exactly when the bound
 * value equals it. For example, with DefaultCheckedValue 2, setting CheckedValue to 2 checks the
 * button and setting it to 3 unchecks it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace GalviDex.Controls
{
    [DefaultBindingProperty("CheckedValue")]
    public abstract class EnumRadioButton<T> : RadioButton
    {
        public T DefaultCheckedValue;

        private T _CheckedValue;
        public T CheckedValue
        {
            get
            {
                return _CheckedValue;
            }
            // Setting Checked here raises CheckedChanged. For a checked button, that handler
            // writes DefaultCheckedValue back into _CheckedValue, which is the same value just
            // stored.
            set
            {
                if (!object.Equals(value, _CheckedValue))
                {
                    _CheckedValue = value;
                }

                if (this.Checked != object.Equals(value, DefaultCheckedValue))
                {
                    this.Checked = object.Equals(value, DefaultCheckedValue);
                }
            }
        }

        public EnumRadioButton()
        {
            this.CheckedChanged += new EventHandler(EnumRadioButton_CheckedChanged);
            this.Text = "";
        }

        /// <summary>
        /// Unchecking leaves _CheckedValue unchanged, so only the button that becomes checked
        /// reports a new value.
        /// </summary>
        private void EnumRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (this.Checked)
            {
                _CheckedValue = DefaultCheckedValue;
            }
        }
    }

    public class ShortEnumRadioButton : EnumRadioButton<short> { }
    public class IntEnumRadioButton : EnumRadioButton<int> { }
}

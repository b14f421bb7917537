/*
 * TextBox that raises EnterPressed whenever a KeyDown for the Return key reaches it, without
 * marking the key as handled.
 */
using System;
using System.Windows.Forms;

namespace GalviDex.Controls
{
    public class EnterTextBox : TextBox
    {
        public event EventHandler EnterPressed;

        public EnterTextBox()
        {
            this.KeyDown += new KeyEventHandler(EnterTextBox_KeyDown);
        }

        protected virtual void OnEnterPressed()
        {
            if (EnterPressed != null)
            {
                // Handlers receive null as the EventArgs, so they must not use their second
                // argument.
                EnterPressed(this, null);
            }
        }

        private void EnterTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.OnEnterPressed();
            }
        }
    }
}

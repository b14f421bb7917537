/*
 * TextBox that raises EnterPressed when Return is pressed, so a form can react to Enter the way it
 * reacts to a button click.
 */
using System;
using System.Windows.Forms;

namespace GalviDex.Controls
{
    //TextBox that behaves like a button when enter is pressed
    public class EnterTextBox:TextBox
    {
        public EnterTextBox()
            : base()
        {
            this.KeyDown += new KeyEventHandler(EnterTextBox_KeyDown);
        }

        void EnterTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
                OnEnterPressed();
        }





        public event System.EventHandler EnterPressed;


       protected virtual void OnEnterPressed()
        {
            // The event is raised with null EventArgs, so handlers must not read e.
            if (this.EnterPressed != null)
                EnterPressed(this, null);
        }
    }
}

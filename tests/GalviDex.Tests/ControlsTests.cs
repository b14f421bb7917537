/*
 * Tests the GalviDex controls by showing them in real forms. The message box tests run the dialog
 * through Dialogs.Answer, which hands each shown form to a callback that clicks a named button,
 * presses Cancel or closes the window. The box comes back through an out parameter so its controls
 * can still be read after it has closed. Other tests cover the viewer wrapper, the picture box's
 * rendered size, radio buttons bound to an integer, Enter handling and a progress form's layout.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GalviDex.Base;
using GalviDex.Controls;
using Xunit;

namespace GalviDex.Tests
{
    public class ControlsTests
    {
        /// <summary>
        /// Builds a box for a file in a nested folder; the result starts as Copy and is overwritten
        /// by whatever the show call returns once answer has acted on the dialog.
        /// </summary>
        static EPDialogResult Ask(int items, Func<EPMessageBox, EPDialogResult> show, Action<Form> answer, out EPMessageBox box)
        {
            var dialog = box = new EPMessageBox(Path.Combine("some", "folder", "drawing.dwg"), items);
            var result = EPDialogResult.Copy;
            Dialogs.Answer(() => result = show(dialog), answer);
            return result;
        }

        /// <summary>
        /// Looks the button up by its control name and clicks it, so a renamed button makes the
        /// test fail on the cast or a null reference.
        /// </summary>
        static Action<Form> Click(string button)
        {
            return form => ((Button)form.Controls[button]).PerformClick();
        }

        [Fact]
        public void EPMessageBoxReturnsTheChosenButton()
        {
            EPMessageBox box;
            // Both show calls share the btnIgnoreCancel button, whose caption and result switch
            // between Ignore and Cancel; Copy and Move are the same in both.
            Assert.Equal(EPDialogResult.Copy, Ask(1, b => b.ShowWithIgnore(), Click("btnCopy"), out box));
            Assert.Equal(EPDialogResult.Move, Ask(1, b => b.ShowWithCancel(), Click("btnMove"), out box));
            Assert.Equal(EPDialogResult.Ignore, Ask(1, b => b.ShowWithIgnore(), Click("btnIgnoreCancel"), out box));
            Assert.Equal("Ignore", box.Controls["btnIgnoreCancel"].Text);
            Assert.Equal(EPDialogResult.Cancel, Ask(1, b => b.ShowWithCancel(), Click("btnIgnoreCancel"), out box));
            Assert.Equal("Cancel", box.Controls["btnIgnoreCancel"].Text);
        }

        [Fact]
        public void EPMessageBoxEscapeOrClosingGivesIgnoreOrCancel()
        {
            EPMessageBox box;
            // Closing the window counts as Ignore under ShowWithIgnore, and the form's
            // CancelButton gives Cancel under ShowWithCancel.
            Assert.Equal(EPDialogResult.Ignore, Ask(1, b => b.ShowWithIgnore(), f => f.Close(), out box));
            Assert.Equal(EPDialogResult.Cancel, Ask(1, b => b.ShowWithCancel(), f => ((IButtonControl)f.CancelButton).PerformClick(), out box));
        }

        [Fact]
        public void EPMessageBoxOffersDoForAllOnlyForSeveralItems()
        {
            EPMessageBox box;
            var shown = true;
            // With one item the checkbox named lblDoForAll stays hidden, and the message names
            // only the file, not its folder.
            Ask(1, b => b.ShowWithIgnore(), f => { shown = f.Controls["lblDoForAll"].Visible; f.Close(); }, out box);
            Assert.False(shown);
            Assert.Contains("What do you want to do with the file drawing.dwg?", box.Controls["lblMsg"].Text);

            // With three items the checkbox is shown and its text gives the count; ticking it
            // before Move sets DoForAllItems.
            Ask(3, b => b.ShowWithIgnore(), f =>
            {
                shown = f.Controls["lblDoForAll"].Visible;
                ((CheckBox)f.Controls["lblDoForAll"]).Checked = true;
                Click("btnMove")(f);
            }, out box);
            Assert.True(shown);
            Assert.Equal("Do this for all 3 remaining items", box.Controls["lblDoForAll"].Text);
            Assert.True(box.DoForAllItems);
        }

        /// <summary>
        /// Hosts the control in a new visible form and pumps messages once, so handles and child
        /// controls exist before the test reads them.
        /// </summary>
        static Form Show(Control control)
        {
            var form = new Form();
            form.Controls.Add(control);
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// Returns a solid red PNG of the asked size, which the viewer can decode as a picture.
        /// </summary>
        static byte[] Picture(int width, int height)
        {
            using (var bitmap = new Bitmap(width, height))
            using (var ms = new MemoryStream())
            {
                using (var g = Graphics.FromImage(bitmap))
                    g.Clear(Color.Red);
                bitmap.Save(ms, ImageFormat.Png);
                return ms.ToArray();
            }
        }

        [Fact]
        public void AxWTCompPassesValueStateAndSettingsToTheViewer()
        {
            var comp = new GalviDex.Controls.AxWTComp();
            using (Show(comp))
            {
                // The wrapper holds the viewer as its first child control, whose Config records
                // every setting it was sent.
                var viewer = (AxWTCOMPLib.AxWTComp)comp.Controls[0];
                comp.isDirty = true;
                Assert.True(comp.isDirty);
                var data = Picture(4, 4);
                // Setting a value clears the dirty flag that was set just before.
                comp.Value = data;
                Assert.Same(data, comp.Value);
                Assert.False(comp.isDirty);

                // Disabling sends Interaction_Flags 2, and enabling sends 0.
                comp.Enabled = false;
                Assert.Equal(2, viewer.Config["Interaction_Flags"]);
                comp.Enabled = true;
                Assert.Equal(0, viewer.Config["Interaction_Flags"]);

                comp.SetBackgroundColor();
                Assert.Equal(0xC8D0D4, viewer.Config["ActiveXDisplay_BackgroundColor"]);

                // showMainWindow opens exactly one new form, which is then closed so it does not
                // stay open for later tests.
                var before = Application.OpenForms.Count;
                comp.showMainWindow();
                Assert.Equal(before + 1, Application.OpenForms.Count);
                Application.OpenForms[before].Close();
            }
        }

        [Fact]
        public void PictureBoxWTCompRendersAtTheStretchedSizeLessTheBorder()
        {
            var box = new PictureBoxWTComp { Size = new Size(200, 100) };
            box.WTCPicture = Picture(10, 10);
            // Without a border the picture renders at 1.07 times the box, so 200 by 100 gives 214
            // by 107, centred rather than stretched.
            Assert.Equal(new Size(214, 107), box.Image.Size);
            Assert.Equal(PictureBoxSizeMode.CenterImage, box.SizeMode);

            box.BorderStyle = BorderStyle.FixedSingle;
            box.StretchFactor = 1;
            box.WTCPicture = Picture(10, 10);
            // A FixedSingle border takes one pixel per side, so with StretchFactor 1 the 200 by
            // 100 box renders 198 by 98.
            Assert.Equal(new Size(198, 98), box.Image.Size);

            // Clearing the picture clears the image too.
            box.WTCPicture = null;
            Assert.Null(box.Image);
            Assert.Null(box.WTCPicture);
        }

        [Fact]
        public void EnumRadioButtonsFollowTheBoundValue()
        {
            // The source value 2 should check the button whose DefaultCheckedValue is 2.
            var source = new BindingSource { DataSource = new Choice { Value = 2 } };
            var buttons = new[] { new IntEnumRadioButton { DefaultCheckedValue = 1 }, new IntEnumRadioButton { DefaultCheckedValue = 2 } };
            var panel = new Panel();
            panel.Controls.AddRange(buttons);
            using (Show(panel))
            {
                foreach (var button in buttons)
                    button.DataBindings.Add("CheckedValue", source, "Value", false, DataSourceUpdateMode.OnPropertyChanged);
                Assert.Equal(new[] { false, true }, buttons.Select(b => b.Checked));

                // Checking the first button and writing its binding pushes 1 back to the source,
                // and the second button in the same panel unchecks.
                buttons[0].Checked = true;
                buttons[0].DataBindings[0].WriteValue();
                Assert.Equal(1, ((Choice)source.DataSource).Value);
                Assert.Equal(1, buttons[0].CheckedValue);
                Assert.False(buttons[1].Checked);

                // The short variant is checked exactly when CheckedValue equals its
                // DefaultCheckedValue.
                var shortButton = new ShortEnumRadioButton { DefaultCheckedValue = 5 };
                shortButton.CheckedValue = 5;
                Assert.True(shortButton.Checked);
                shortButton.CheckedValue = 4;
                Assert.False(shortButton.Checked);
            }
        }

        public class Choice
        {
            public int Value { get; set; }
        }

        /// <summary>
        /// Exposes the protected OnKeyDown so a test can send keys without focus or a message loop.
        /// </summary>
        class KeyedTextBox : EnterTextBox
        {
            public void Press(Keys key)
            {
                OnKeyDown(new KeyEventArgs(key));
            }
        }

        [Fact]
        public void EnterTextBoxRaisesEnterPressedOnEnterOnly()
        {
            var box = new KeyedTextBox();
            var pressed = 0;
            box.EnterPressed += (s, e) => pressed++;
            box.Press(Keys.A);
            box.Press(Keys.Tab);
            Assert.Equal(0, pressed);
            box.Press(Keys.Enter);
            Assert.Equal(1, pressed);
        }

        [Fact]
        public void DetailedProgressIndicatorFormShowsProcessAboveDetails()
        {
            using (var form = new DetailedProgressIndicatorForm())
            {
                form.Show();
                Application.DoEvents();
                Assert.True(form.prb_Process.Visible && form.prb_Details.Visible);
                // The process bar sits above the details bar, which spans the full client width.
                Assert.True(form.prb_Process.Bottom <= form.prb_Details.Top);
                Assert.Equal(form.ClientSize.Width, form.prb_Details.Width);
            }
        }
    }
}

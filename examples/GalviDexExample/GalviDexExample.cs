using System;
using System.IO;
using System.Windows.Forms;
using GalviDex.Base;
using GalviDex.Controls;

namespace GalviDexExample
{
    /// <summary>
    /// The library in use: an image file (first argument) in the viewer and as a thumbnail, a
    /// text box that asks about the file name typed into it, and the tables of a database file
    /// (second argument) in relation order.
    /// </summary>
    static class GalviDexExampleApp
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            var image = File.ReadAllBytes(args[0]);
            var form = new Form { Text = "GalviDex example", ClientSize = new System.Drawing.Size(460, 300) };

            var viewer = new AxWTComp { Location = new System.Drawing.Point(10, 10) };
            var thumbnail = new PictureBoxWTComp { Location = new System.Drawing.Point(185, 10), Size = new System.Drawing.Size(100, 100), BorderStyle = BorderStyle.FixedSingle };
            var tables = new ListBox { Location = new System.Drawing.Point(300, 10), Size = new System.Drawing.Size(150, 150) };
            var fileName = new EnterTextBox { Location = new System.Drawing.Point(10, 170), Width = 440 };
            var answer = new Label { Location = new System.Drawing.Point(10, 200), Width = 440 };
            form.Controls.AddRange(new Control[] { viewer, thumbnail, tables, fileName, answer });

            viewer.Value = image;
            thumbnail.WTCPicture = image;
            fileName.EnterPressed += (s, e) =>
            {
                using (var box = new EPMessageBox(fileName.Text, 1))
                    answer.Text = fileName.Text + ": " + box.ShowWithCancel();
            };

            var database = new MSJetADOConnectionWrapper(args[1]);
            using (ADOConnectionAction.GetInstance(database))
                tables.Items.AddRange(WTADOExtensions.GetTablesSortedByRelations(database).ToArray());

            Application.Run(form);
        }
    }
}

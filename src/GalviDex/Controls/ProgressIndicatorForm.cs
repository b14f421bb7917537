/*
 * A fixed tool window, 342 by 23 pixels, holding one progress bar docked to fill it; callers drive
 * the bar through the public prb_Process field.
 */
using System.Windows.Forms;

namespace GalviDex.Controls
{
    /// <summary>
    /// A small window with one progress bar, prb_Process, filling it.
    /// </summary>
    public class ProgressIndicatorForm : Form
    {
        public ProgressBar prb_Process;

        public ProgressIndicatorForm()
        {
            InitializeComponent();
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.prb_Process = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // prb_Process
            // 
            this.prb_Process.Dock = System.Windows.Forms.DockStyle.Fill;
            this.prb_Process.Location = new System.Drawing.Point(0, 0);
            this.prb_Process.Name = "prb_Process";
            this.prb_Process.Size = new System.Drawing.Size(342, 23);
            this.prb_Process.TabIndex = 0;
            // 
            // ProgressIndicatorForm
            // 
            this.ClientSize = new System.Drawing.Size(342, 23);
            this.Controls.Add(this.prb_Process);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "ProgressIndicatorForm";
            this.ResumeLayout(false);
        }
        #endregion
    }
}

/*
 * Progress form that adds a second bar, prb_Details, below the inherited prb_Process. The
 * inherited bar is undocked and anchored to the top, while the new bar sits at y 27 anchored to
 * the bottom. MaximumSize caps the window height at 85.
 */
using System.Windows.Forms;

namespace GalviDex.Controls
{
    public class DetailedProgressIndicatorForm : ProgressIndicatorForm
    {
        private System.ComponentModel.IContainer components;
        public ProgressBar prb_Details;

        public DetailedProgressIndicatorForm()
            : base()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.prb_Details = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // prb_Process
            // 
            this.prb_Process.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.prb_Process.Dock = System.Windows.Forms.DockStyle.None;
            this.prb_Process.Size = new System.Drawing.Size(342, 23);
            // 
            // prb_Details
            // 
            this.prb_Details.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.prb_Details.Location = new System.Drawing.Point(0, 27);
            this.prb_Details.Name = "prb_Details";
            this.prb_Details.Size = new System.Drawing.Size(342, 23);
            this.prb_Details.TabIndex = 1;
            this.prb_Details.UseWaitCursor = true;
            // 
            // DetailedProgressIndicatorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(342, 50);
            this.Controls.Add(this.prb_Details);
            this.MaximumSize = new System.Drawing.Size(600, 85);
            this.Name = "DetailedProgressIndicatorForm";
            this.Controls.SetChildIndex(this.prb_Process, 0);
            this.Controls.SetChildIndex(this.prb_Details, 0);
            this.ResumeLayout(false);

        }
        #endregion
    }
}

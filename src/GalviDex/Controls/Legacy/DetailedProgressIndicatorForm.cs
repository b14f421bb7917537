/*
 * Progress form that adds a second bar under the inherited prb_Process, so overall and detailed
 * progress can be shown together. InitializeComponent undocks prb_Process and anchors it to the
 * top at 342x23. It places prb_Details at y 27, anchored to the bottom, in a 342x50 client area.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using GalviDex.Controls;
using GalviDex.Base;

namespace GalviDex.Controls
{
	/// <summary>
	/// Summary description for DetailedProgressIndicatorForm.
	/// </summary>
	public class DetailedProgressIndicatorForm : ProgressIndicatorForm
	{

		#region Protected instance fields

		private System.ComponentModel.IContainer components; // not used
		public System.Windows.Forms.ProgressBar prb_Details;

		#endregion

		#region Class constructor and Form/Control event handlers
		/// <summary>
		/// base() builds the inherited controls first, so InitializeComponent can then adjust
		/// prb_Process.
		/// </summary>
		public DetailedProgressIndicatorForm(): base()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Component Designer generated code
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
			this.prb_Process.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.prb_Process.Dock = System.Windows.Forms.DockStyle.None;
			this.prb_Process.Size = new System.Drawing.Size(342, 23);
			// 
			// prb_Details
			// 
			this.prb_Details.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.prb_Details.Location = new System.Drawing.Point(0, 27);
			this.prb_Details.Name = "prb_Details";
			this.prb_Details.Size = new System.Drawing.Size(342, 23);
			this.prb_Details.TabIndex = 1;
			this.prb_Details.UseWaitCursor = true;
			// 
			// WTProgressIndicator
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

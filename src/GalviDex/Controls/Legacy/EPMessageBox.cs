/*
 * Modal dialog that asks what to do with a file lying outside the configured path and returns
 * Copy, Move, or the caller's Ignore or Cancel choice. The constructor stores the file name and
 * item count first, because Initialize builds the message and checkbox texts from them.
 * ShowWithIgnore and ShowWithCancel only choose the third button's caption, then map the form's
 * DialogResult to an EPDialogResult. The checkbox handler keeps DoForAllItems in step with the
 * checkbox, so callers read it after the dialog closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using GalviDex.Base;


namespace GalviDex.Controls
{
	/// <summary>
	/// Asks whether a file outside the configured path should be copied or moved. DoForAllItems
	/// tells the caller to reuse the answer for the remaining items.
	/// </summary>
	public class EPMessageBox : WTForm
	
	{

		#region Properties

		/// <summary>
		/// Stays false when only one item is pending, because the checkbox is then hidden and can't
		/// be ticked.
		/// </summary>
		public bool DoForAllItems;

		private int numberOfItems;

		private string filename;
		#endregion

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		protected System.Windows.Forms.Label lblMsg;
		protected System.Windows.Forms.CheckBox lblDoForAll;
		protected System.Windows.Forms.Button btnMove;
		protected System.Windows.Forms.Button btnCopy;
		protected System.Windows.Forms.Button btnIgnoreCancel;
		
		
		#region constructor
		//constructor
		public EPMessageBox(string Filename, int NumberOfItems)
		{
			//
			// Required for Windows Form Designer support
			//

			InitializeComponent();

			// Both fields must be set before Initialize runs, since the texts are formatted from
			// them.
			this.filename = Filename;
			this.numberOfItems = NumberOfItems;


			this.Initialize();



		}
		#endregion

		protected void Initialize(){
			Initialize(null, null);



			//set the texts
			lblMsg.Text = String.Format(WTLang.GetMsgSafe ((int)TxtMsg.EWA_TXT_ENGINEERING_PARTIALLOADING, "The file you are trying to link is not located within the configured path.\nWhat do you want to do with the file {0}?"), Path.GetFileName(this.filename));
			// The count is shown as passed in, e.g. NumberOfItems 5 gives "Do this for all 5
			// remaining items".
			lblDoForAll.Text = String.Format(WTLang.GetMsgSafe ((int)TxtMsg.EWA_TXT_ENGINEERING_PARTIALLOADING_ALL, "Do this for all {0} remaining items"), this.numberOfItems);
			// The checkbox only makes sense with more than one item.
			lblDoForAll.Visible = this.numberOfItems > 1;
			this.Text = WTForms.DefaultMessageHeader;
			
		}

		/// <summary>
		/// Yes and No carry Copy and Move. Ignore or Cancel, whether from the button, Esc or
		/// closing the window, all return the caller's CancelOrIgnore, so the mode only changes the
		/// button caption.
		/// </summary>
		private EPDialogResult ShowDialog(EPDialogResult CancelOrIgnore){

			if (EPDialogResult.Ignore == CancelOrIgnore){
				btnIgnoreCancel.Text = WTLang.GetMsgSafe ((int)TxtMsg.EWA_TXT_ENGINEERING_PARTIALLOADING_IGNORE, "Ignore");
			}else{
				btnIgnoreCancel.Text = WTLang.GetMsgSafe ((int)TxtMsg.EWA_TXT_ENGINEERING_PARTIALLOADING_CANCEL, "Cancel");
			}


			// Enter also lands on Yes, because btnCopy is the form's AcceptButton, so the default
			// answer is Copy.
			switch (ShowDialog()) {
				case DialogResult.Yes:
					return EPDialogResult.Copy;
				case DialogResult.No:
					return EPDialogResult.Move;
				case DialogResult.Ignore:
				case DialogResult.Cancel:
				default:
					return CancelOrIgnore;
			}
		}

		public EPDialogResult ShowWithIgnore(){
			return this.ShowDialog(EPDialogResult.Ignore);
		}

		public EPDialogResult ShowWithCancel(){
			return this.ShowDialog(EPDialogResult.Cancel);
		}

		
		private void btnCopy_Click(object sender, System.EventArgs e)
		{
			// Yes stands for Copy here, as mapped in ShowDialog.
			this.DialogResult = DialogResult.Yes;
		}

		/// <summary>
		/// No stands for Move, as mapped in ShowDialog.
		/// </summary>
		private void btnMove_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.No;
		}

		private void btnIgnoreCancel_Click(object sender, System.EventArgs e)
		{
			// The button's own DialogResult is Cancel, and this handler replaces it with Ignore.
			// Both map to the same caller value, so the difference has no effect.
			this.DialogResult = DialogResult.Ignore;
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void lblDoForAll_CheckedChanged(object sender, System.EventArgs e)
		{
			// Read by the caller after the dialog closes.
			this.DoForAllItems = lblDoForAll.Checked;
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblMsg = new System.Windows.Forms.Label();
			this.lblDoForAll = new System.Windows.Forms.CheckBox();
			this.btnMove = new System.Windows.Forms.Button();
			this.btnCopy = new System.Windows.Forms.Button();
			this.btnIgnoreCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblMsg
			// 
			this.lblMsg.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblMsg.Location = new System.Drawing.Point(12, 9);
			this.lblMsg.Name = "lblMsg";
			this.lblMsg.Size = new System.Drawing.Size(405, 69);
			this.lblMsg.TabIndex = 4;
			this.lblMsg.Tag = "";
			this.lblMsg.Text = "lblMsg";
			// 
			// lblDoForAll
			// 
			this.lblDoForAll.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblDoForAll.Location = new System.Drawing.Point(15, 91);
			this.lblDoForAll.Name = "lblDoForAll";
			this.lblDoForAll.Size = new System.Drawing.Size(402, 19);
			this.lblDoForAll.TabIndex = 3;
			this.lblDoForAll.Tag = "/T";
			this.lblDoForAll.Text = "lblDoForAll";
			this.lblDoForAll.UseVisualStyleBackColor = true;
			this.lblDoForAll.CheckedChanged += new System.EventHandler(this.lblDoForAll_CheckedChanged);
			// 
			// btnMove
			// 
			this.btnMove.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.btnMove.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnMove.Location = new System.Drawing.Point(177, 118);
			this.btnMove.Name = "btnMove";
			this.btnMove.Size = new System.Drawing.Size(75, 23);
			this.btnMove.TabIndex = 1;
			this.btnMove.Tag = "/T";
			this.btnMove.Text = "btnMove";
			this.btnMove.UseVisualStyleBackColor = true;
			this.btnMove.Click += new System.EventHandler(this.btnMove_Click);
			// 
			// btnCopy
			// 
			this.btnCopy.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.btnCopy.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnCopy.Location = new System.Drawing.Point(96, 118);
			this.btnCopy.Name = "btnCopy";
			this.btnCopy.Size = new System.Drawing.Size(75, 23);
			this.btnCopy.TabIndex = 0;
			this.btnCopy.Tag = "/T";
			this.btnCopy.Text = "btnCopy";
			this.btnCopy.UseVisualStyleBackColor = true;
			this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
			// 
			// btnIgnoreCancel
			// 
			this.btnIgnoreCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.btnIgnoreCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnIgnoreCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnIgnoreCancel.Location = new System.Drawing.Point(258, 118);
			this.btnIgnoreCancel.Name = "btnIgnoreCancel";
			this.btnIgnoreCancel.Size = new System.Drawing.Size(75, 23);
			this.btnIgnoreCancel.TabIndex = 2;
			this.btnIgnoreCancel.Text = "btnIgnoreCancel";
			this.btnIgnoreCancel.UseVisualStyleBackColor = true;
			this.btnIgnoreCancel.Click += new System.EventHandler(this.btnIgnoreCancel_Click);
			// 
			// EPMessageBox
			// 
			this.AcceptButton = this.btnCopy;
			this.CancelButton = this.btnIgnoreCancel;
			this.ClientSize = new System.Drawing.Size(427, 152);
			this.Controls.Add(this.btnIgnoreCancel);
			this.Controls.Add(this.btnCopy);
			this.Controls.Add(this.lblMsg);
			this.Controls.Add(this.lblDoForAll);
			this.Controls.Add(this.btnMove);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "EPMessageBox";
			this.Tag = "/T";
			this.ResumeLayout(false);

		}
		#endregion
	}
}

using System.Windows.Forms;
using WTCOMPLib;
using System.ComponentModel;
using GalviDex.Base;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace GalviDex.Controls
{
	// small wrapper around AxWTComp
	public class AxWTComp : UserControl
	{
		private System.ComponentModel.IContainer components;
		protected AxWTCOMPLib.AxWTComp axWTCompObject;
		protected bool _Enabled = true;

		/// <summary>
		/// At design time InitializeComponent is skipped, so axWTCompObject stays null and any
		/// member that uses it would throw.
		/// </summary>
		public AxWTComp ()
		{
			//Don't call InitializeComponent at designtime.Ths causes problems since the
			//Forms.Template dll has no own Variables storing, in the Form is the attribute
			//initializing missing (so the editor thinks the variables are null).
			if (LicenseManager.UsageMode == LicenseUsageMode.Designtime) {
				return;
			}
			
			InitializeComponent ();
			// Pushes the initial enabled state into the ActiveX control.
			this.Enabled = base.Enabled;
		}

		// when overriding Value, call SetConfig before setting the value (if needed)
		public virtual object Value {
			get { return axWTCompObject.value; }
			// Assigning a value clears the dirty flag, so freshly loaded content counts as
			// unchanged.
			set {axWTCompObject.value = value;
				this.isDirty = false;
			}
		}
		
		public void SetBackgroundColor(){
			var actionSet = new WTComp_Action();
			actionSet.type(tagWTCompActionType.WTCOMP_ACTION_SET);
			
			actionSet.set("ActiveXDisplay_BackgroundColor", 13947080);
			actionSet.set("ActiveXDisplay_BackgroundColor",13160660);
			axWTCompObject.run (actionSet);
		}
		
		public void showMainWindow(){
			axWTCompObject.showMainWindow();
		}

		public bool isDirty {
			get { return axWTCompObject.isDirty(); }
			set { axWTCompObject.markAsChanged (value); }
		}

		/// <summary>
		/// This hides Control.Enabled instead of overriding it; setting Enabled through a Control
		/// reference skips the view-only switch. The getter returns the cached flag, not the
		/// control's state.
		/// </summary>
		public bool Enabled {
			get { return _Enabled; }
			set { 
				_Enabled = value;
				var action = new WTComp_Action();
				action.type(tagWTCompActionType.WTCOMP_ACTION_SET);
				// Disabled means view-only; 0 clears all interaction flags.
				if (_Enabled) {
					action.set("Interaction_Flags", 0);
				} else {
					action.set("Interaction_Flags", tagWTCompConfig_DisplayFlags.WTCOMP_Interaction_ViewOnly); 
				}

				axWTCompObject.run(action); 
			}
		}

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
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AxWTComp));
            this.axWTCompObject = new AxWTCOMPLib.AxWTComp();
            ((System.ComponentModel.ISupportInitialize)(this.axWTCompObject)).BeginInit();
            this.SuspendLayout();
            // 
            // axWTCompObject
            // 
            this.axWTCompObject.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axWTCompObject.Location = new System.Drawing.Point(0, 0);
            this.axWTCompObject.Name = "axWTCompObject";
            this.axWTCompObject.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axWTCompObject.OcxState")));
            this.axWTCompObject.Size = new System.Drawing.Size(148, 148);
            this.axWTCompObject.TabIndex = 0;
            // 
            // WTComp
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.axWTCompObject);
            this.Name = "AxWTComp";
            this.Size = new System.Drawing.Size(148, 148);
            ((System.ComponentModel.ISupportInitialize)(this.axWTCompObject)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
	}
}

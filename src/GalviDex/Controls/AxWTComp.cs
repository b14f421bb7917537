/*
 * Wraps a COM display component in a WinForms user control and configures it by building a
 * set-config action object, filling it with key/value settings and passing it to the component's
 * run method. The base control exposes the component's value, its dirty flag and an interaction
 * switch. The two derived controls push a display configuration before every value assignment, so
 * the setting is in effect when the data arrives. The inner component exists only after
 * InitializeComponent has run, so every member that touches it needs a runtime instance rather
 * than a designer one.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Drawing;
using WTCOMPLib;
using AxWTCOMPLib;

namespace GalviDex.Controls
{   
    public class AxWTComp : System.Windows.Forms.UserControl
    {
        private IContainer components;
        protected AxWTCOMPLib.AxWTComp axWTCompObject;
        protected bool _Enabled = true;


        /// <summary>
        /// At design time the constructor returns before InitializeComponent, so axWTCompObject
        /// stays null and Value, isDirty, Enabled and the configuration methods would fail if
        /// called there.
        /// </summary>
        public AxWTComp()
        {
            // This call is required by the Windows.Forms Designer.
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
                return;

            InitializeComponent();   

            // Enabled here is this class's own property, so this copies Control.Enabled (true for
            // a new control) into the component's Interaction_Flags setting.
            this.Enabled = base.Enabled;     
        }              

        public virtual object Value
        {
            get { return axWTCompObject.value; }
            // Clearing isDirty after the assignment calls markAsChanged(false), so freshly loaded
            // data starts out unmarked.
            set { axWTCompObject.value = value; isDirty = false; }
        }

        public void SetBackgroundColor()
        {
            // None of the settings below take effect until the action is handed to run.
            WTComp_Action config = new WTComp_ActionClass();
            config.type((int)tagWTCompActionType.WTCA_SET_CONFIG);
            config.set("ActiveXDisplay_BackgroundColor", 0xD4D0C8);
            config.set("ActiveXDisplay_BackgroundColor", 0xC8D0D4);
            axWTCompObject.run(config);
        }

        public void showMainWindow()
        {
            axWTCompObject.showMainWindow();
        }

        /// <summary>
        /// Marks the thumbnail as changed
        /// prevents the thumbnail from beeing updated
        /// </summary>
        public bool isDirty
        {
            get
            {
                return axWTCompObject.isDirty();
            }
            set
            {
                axWTCompObject.markAsChanged(value);
            }
        }    

        /// <summary>
        /// Enables/Disables Mouse and Keyboard events
        /// </summary>
        public bool Enabled
        {
            get
            {
                return _Enabled;
            }
            // Only the component's interaction flag changes; the Control.Enabled state of this
            // user control is not touched by this setter.
            set
            {
                _Enabled = value;
                WTComp_Action config = new WTComp_ActionClass();
                config.type((int)tagWTCompActionType.WTCA_SET_CONFIG);
                // Enabled maps to flag value 0 and disabled maps to 2.
                if (_Enabled)
                {
                    config.set("Interaction_Flags", 0);
                }
                else
                {
                    config.set("Interaction_Flags", 2);
                }
                axWTCompObject.run(config);
            }
        }                

        #region -------------------------------------------------------- Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AxWTComp));            
            this.axWTCompObject = new AxWTCOMPLib.AxWTComp();
            this.axWTCompObject.BeginInit();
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
            // AxWTComp
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.axWTCompObject);
            this.Name = "AxWTComp";
            this.Size = new System.Drawing.Size(148, 148);
            this.axWTCompObject.EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        #endregion
    }
    

    public class AxBitmapWTComp : AxWTComp
    {
        public AxBitmapWTComp()
        {
        }

        public override object Value
        {
            get
            {
                return base.Value;
            }
            // SetConfig runs before the base setter, so the display settings are already applied
            // when the value reaches the component.
            set
            {
                SetConfig();
                base.Value = value;
            }
        }

        /// <summary>
        /// Any failure while building or running the configuration is swallowed, so the value
        /// assignment still goes ahead. The finally block releases the action object's COM
        /// reference whether or not run succeeded.
        /// </summary>
        public virtual void SetConfig()
        {
            WTComp_Action config = null;
            try
            {
                config = new WTComp_ActionClass();

                config.type((int)tagWTCompActionType.WTCA_SET_CONFIG);
                config.set("ActiveXDisplay_Flags", 5);
                config.set("BLOB_ForceConvertMetafile", false);
                axWTCompObject.run(config);
            }
            catch
            {
            }
            finally
            {
                if (config != null)
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(config);
            }
        }
    }  

    public class AxGroupBitmapWTComp : AxBitmapWTComp
    {
        /// <summary>
        /// Same steps as the base SetConfig, differing only in the ActiveXDisplay_Flags value: 6
        /// instead of 5.
        /// </summary>
        public override void SetConfig()
        {
            WTComp_Action config = null;
            try
            {
                config = new WTComp_ActionClass();

                config.type((int)tagWTCompActionType.WTCA_SET_CONFIG);
                config.set("ActiveXDisplay_Flags", 6);
                config.set("BLOB_ForceConvertMetafile", false);
                axWTCompObject.run(config);
            }
            catch
            {
            }
            finally
            {
                if (config != null)
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(config);
            }
        }
    }
}

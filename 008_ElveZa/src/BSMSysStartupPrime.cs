/*
 * Keeps the startup XML node for the ACQ-BSM instrument in step with four solvent-line prime
 * checkboxes, a seal-wash checkbox and a prime-duration field. Assigning SettingXml reads each
 * setting from that node into its control. The change handlers then write each control back into
 * the same node, so that XML node is the only state the page shares. Every read and write sits in
 * an empty catch, so a missing element or unparsable text leaves the XML or the remaining controls
 * as they were.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using ElveZa.CompactUtilities;

namespace ElveZa
{
    /// <summary>Displays a set of interactive components for editing PrimeChannels' Startup settings file.</summary>
    public class BSMSysStartupPrime : WizardPageControl
    {
        private IContainer components;
        private ControllerLabel cl_Title;
        private ControllerCheckBox ccb_PrimeA2;
        private ControllerCheckBox ccb_PrimeB1;
        private ControllerCheckBox ccb_PrimeB2;
        private ControllerCheckBox ccb_PrimeA1;
        private ControllerLabel cl_DurationPrime;
        private ControllerWritableLabel cwl_Duration;
        private ControllerLabel cl_DurationUnits;
        private ControllerCheckBox ccb_SealWash;
        /// <summary>
        /// Cleared on the first OnPageActivated call; in this class it is read only there.
        /// </summary>
        private Boolean firstTimeActivated = true; //<-- Remember that the page has not yet been displayed

        private string startupNodePath = string.Empty;

        /// <summary>Class constructor.</summary>
        public BSMSysStartupPrime()
        {
            //Set the instrument type and build the path to its startup settings
            this.InstrumentType = "ACQ-BSM";
            // InstrumentType is assigned first because the path is formatted from it, giving
            // "StartupSettings/ACQ-BSM/Startup".
            this.startupNodePath = string.Format("StartupSettings/{0}/Startup", this.InstrumentType);

            InitializeComponent();
            Initialize();
        }

        /// <summary>Handles the page activated event.</summary>
        /// <param name="e">A <see cref="System.EventArgs">EventArgs</see> object that contains the event data.</param>
        protected override void OnPageActivated(EventArgs e)
        {
            if (this.firstTimeActivated == true)
            {
                this.firstTimeActivated = false;
            }
            base.OnPageActivated(e);
        }

        /// <summary>Sets the page's setting file.</summary>
        public override System.Xml.XmlNode SettingXml
        {
            set
            {
                base.SettingXml = value;
                try
                {
                    // A missing element makes the indexer yield null, and bool.Parse throws on
                    // text other than true/false in any letter case, so the first failure skips
                    // every later line. Changing Checked raises CheckStateChanged, which writes
                    // the value straight back through ccb_CheckStateChanged.
                    ccb_PrimeA1.Checked = bool.Parse(SettingXml.SelectSingleNode(startupNodePath)["PrimeA1"].InnerText);
                    ccb_PrimeA2.Checked = bool.Parse(SettingXml.SelectSingleNode(startupNodePath)["PrimeA2"].InnerText);
                    ccb_PrimeB1.Checked = bool.Parse(SettingXml.SelectSingleNode(startupNodePath)["PrimeB1"].InnerText);
                    ccb_PrimeB2.Checked = bool.Parse(SettingXml.SelectSingleNode(startupNodePath)["PrimeB2"].InnerText);
                    ccb_SealWash.Checked = bool.Parse(SettingXml.SelectSingleNode(startupNodePath)["PrimeSealWash"].InnerText);
                    // Text is assigned rather than Value, so the stored string is shown as it is.
                    cwl_Duration.Text = SettingXml.SelectSingleNode(startupNodePath)["PrimeTime"].InnerText;
                }
                catch { }
            }
            get { return base.SettingXml; }
        }

        /// <summary>Event handler for when the user changes the Prime checkbox.</summary>
        /// <param name="sender">The information source of the event.</param>
        /// <param name="e">Not used.</param>
        private void ccb_CheckStateChanged(object sender, EventArgs e)
        {
            try
            {
                ControllerCheckBox ccb = (ControllerCheckBox)sender;
                // The element name comes from the control name, so "ccb_PrimeB1" maps to
                // "PrimeB1". Renaming a checkbox therefore changes which element it writes.
                string primeChannel = ccb.Name.Replace("ccb_", string.Empty);
                // A hidden box always stores false. ToLower turns Boolean's "True" or "False" into
                // the "true" or "false" that the setter parses.
                SettingXml.SelectSingleNode(startupNodePath)[primeChannel].InnerText = (ccb.Checked && ccb.Visible).ToString().ToLower();
            }
            catch { }
        }

        /// <summary>
        /// The seal wash box has its own handler because its name would map to "SealWash" rather
        /// than "PrimeSealWash". This handler also ignores the box's visibility.
        /// </summary>
        private void ccb_SealWash_CheckStateChanged(object sender, EventArgs e)
        {
            try
            {
                SettingXml.SelectSingleNode(startupNodePath)["PrimeSealWash"].InnerText = (ccb_SealWash.Checked).ToString().ToLower();
            }
            catch { }
        }

        /// <summary>Event handler for when the user changes the duration value.</summary>
        /// <param name="sender">The information source of the event.</param>
        /// <param name="e">Indicates the method takes two parameters; the sender and the second contains the event data.</param>
        private void cwl_Duration_ValueChanged(object sender, ControllerWritableLabel.ValueEventArgs e)
        {
            try
            {
                // The designer bounds this field to 0.1 through 60 with one decimal.
                SettingXml.SelectSingleNode(startupNodePath)["PrimeTime"].InnerText = cwl_Duration.Value.ToString();
            }
            catch { }
        }

        /// <summary>Releases the unmanaged resources used by the System.Windows.Forms.Control and its child controls and optionally releases the managed resources.</summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>Required method for Designer support - do not modify the contents of this method with the code editor.</summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BSMSysStartupPrime));
            this.cl_Title = new ElveZa.ControllerLabel(this.components);
            this.ccb_PrimeA2 = new ElveZa.ControllerCheckBox(this.components);
            this.ccb_PrimeB1 = new ElveZa.ControllerCheckBox(this.components);
            this.ccb_PrimeB2 = new ElveZa.ControllerCheckBox(this.components);
            this.ccb_PrimeA1 = new ElveZa.ControllerCheckBox(this.components);
            this.cl_DurationPrime = new ElveZa.ControllerLabel(this.components);
            this.cwl_Duration = new ElveZa.ControllerWritableLabel();
            this.cl_DurationUnits = new ElveZa.ControllerLabel(this.components);
            this.ccb_SealWash = new ElveZa.ControllerCheckBox(this.components);
            this.SuspendLayout();
            // 
            // cl_Title
            // 
            this.cl_Title.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.cl_Title.BackStyle = ElveZa.BackgroundStyleType.Opaque;
            resources.ApplyResources(this.cl_Title, "cl_Title");
            this.cl_Title.FontStyle = ElveZa.FontStyleType.Header;
            this.cl_Title.Name = "cl_Title";
            // 
            // ccb_PrimeA2
            // 
            this.ccb_PrimeA2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.ccb_PrimeA2.BackStyle = ElveZa.BackgroundStyleType.Opaque;
            this.ccb_PrimeA2.Checked = true;
            this.ccb_PrimeA2.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ccb_PrimeA2.ControlTabIndex = new System.Drawing.Point(0, 1);
            this.ccb_PrimeA2.Editing = false;
            resources.ApplyResources(this.ccb_PrimeA2, "ccb_PrimeA2");
            this.ccb_PrimeA2.FontStyle = ElveZa.FontStyleType.ReadingSolvent;
            this.ccb_PrimeA2.Name = "ccb_PrimeA2";
            this.ccb_PrimeA2.TabStop = false;
            this.ccb_PrimeA2.Value = "true";
            this.ccb_PrimeA2.CheckStateChanged += new System.EventHandler(this.ccb_CheckStateChanged);
            // 
            // ccb_PrimeB1
            // 
            this.ccb_PrimeB1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.ccb_PrimeB1.BackStyle = ElveZa.BackgroundStyleType.Opaque;
            this.ccb_PrimeB1.Checked = true;
            this.ccb_PrimeB1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ccb_PrimeB1.ControlTabIndex = new System.Drawing.Point(1, 0);
            this.ccb_PrimeB1.Editing = false;
            resources.ApplyResources(this.ccb_PrimeB1, "ccb_PrimeB1");
            this.ccb_PrimeB1.FontStyle = ElveZa.FontStyleType.ReadingSolvent;
            this.ccb_PrimeB1.Name = "ccb_PrimeB1";
            this.ccb_PrimeB1.TabStop = false;
            this.ccb_PrimeB1.Value = "true";
            this.ccb_PrimeB1.CheckStateChanged += new System.EventHandler(this.ccb_CheckStateChanged);
            // 
            // ccb_PrimeB2
            // 
            this.ccb_PrimeB2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.ccb_PrimeB2.BackStyle = ElveZa.BackgroundStyleType.Opaque;
            this.ccb_PrimeB2.Checked = true;
            this.ccb_PrimeB2.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ccb_PrimeB2.ControlTabIndex = new System.Drawing.Point(1, 1);
            this.ccb_PrimeB2.Editing = false;
            resources.ApplyResources(this.ccb_PrimeB2, "ccb_PrimeB2");
            this.ccb_PrimeB2.FontStyle = ElveZa.FontStyleType.ReadingSolvent;
            this.ccb_PrimeB2.Name = "ccb_PrimeB2";
            this.ccb_PrimeB2.TabStop = false;
            this.ccb_PrimeB2.Value = "true";
            this.ccb_PrimeB2.CheckStateChanged += new System.EventHandler(this.ccb_CheckStateChanged);
            // 
            // ccb_PrimeA1
            // 
            this.ccb_PrimeA1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.ccb_PrimeA1.BackStyle = ElveZa.BackgroundStyleType.Opaque;
            this.ccb_PrimeA1.Checked = true;
            this.ccb_PrimeA1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ccb_PrimeA1.ControlTabIndex = new System.Drawing.Point(0, 0);
            this.ccb_PrimeA1.Editing = false;
            resources.ApplyResources(this.ccb_PrimeA1, "ccb_PrimeA1");
            this.ccb_PrimeA1.FontStyle = ElveZa.FontStyleType.ReadingSolvent;
            this.ccb_PrimeA1.Name = "ccb_PrimeA1";
            this.ccb_PrimeA1.TabStop = false;
            this.ccb_PrimeA1.Value = "true";
            this.ccb_PrimeA1.CheckStateChanged += new System.EventHandler(this.ccb_CheckStateChanged);
            // 
            // cl_DurationPrime
            // 
            this.cl_DurationPrime.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.cl_DurationPrime.BackStyle = ElveZa.BackgroundStyleType.Opaque;
            resources.ApplyResources(this.cl_DurationPrime, "cl_DurationPrime");
            this.cl_DurationPrime.FontStyle = ElveZa.FontStyleType.ReadingSolvent;
            this.cl_DurationPrime.Name = "cl_DurationPrime";
            // 
            // cwl_Duration
            // 
            this.cwl_Duration.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.cwl_Duration.BackStyle = ElveZa.BackgroundStyleType.Opaque;
            this.cwl_Duration.ControlTabIndex = new System.Drawing.Point(1, 2);
            resources.ApplyResources(this.cwl_Duration, "cwl_Duration");
            this.cwl_Duration.FontStyle = ElveZa.FontStyleType.ReadingPressure;
            this.cwl_Duration.Maximum = 60;
            this.cwl_Duration.Minimum = 0.1;
            this.cwl_Duration.Name = "cwl_Duration";
            this.cwl_Duration.Precision = 1;
            this.cwl_Duration.RangeExceptionValue = System.Double.NaN;
            this.cwl_Duration.TabStop = false;
            this.cwl_Duration.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.cwl_Duration.UpdateText = true;
            this.cwl_Duration.ZeroIsOff = false;
            this.cwl_Duration.ValueChanged += new ElveZa.ControllerWritableLabel.ValueChangedEventHandler(this.cwl_Duration_ValueChanged);
            // 
            // cl_DurationUnits
            // 
            this.cl_DurationUnits.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.cl_DurationUnits.BackStyle = ElveZa.BackgroundStyleType.Opaque;
            resources.ApplyResources(this.cl_DurationUnits, "cl_DurationUnits");
            this.cl_DurationUnits.FontStyle = ElveZa.FontStyleType.ReadingSolvent;
            this.cl_DurationUnits.Name = "cl_DurationUnits";
            // 
            // ccb_SealWash
            // 
            this.ccb_SealWash.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.ccb_SealWash.BackStyle = ElveZa.BackgroundStyleType.Opaque;
            this.ccb_SealWash.Checked = true;
            this.ccb_SealWash.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ccb_SealWash.ControlTabIndex = new System.Drawing.Point(0, 2);
            this.ccb_SealWash.Editing = false;
            resources.ApplyResources(this.ccb_SealWash, "ccb_SealWash");
            this.ccb_SealWash.FontStyle = ElveZa.FontStyleType.ReadingSolvent;
            this.ccb_SealWash.ForeColor = System.Drawing.Color.Navy;
            this.ccb_SealWash.Name = "ccb_SealWash";
            this.ccb_SealWash.Value = "true";
            this.ccb_SealWash.CheckStateChanged += new System.EventHandler(this.ccb_SealWash_CheckStateChanged);
            // 
            // BSMSysStartupPrime
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.ccb_SealWash);
            this.Controls.Add(this.cl_DurationUnits);
            this.Controls.Add(this.cwl_Duration);
            this.Controls.Add(this.cl_DurationPrime);
            this.Controls.Add(this.ccb_PrimeA1);
            this.Controls.Add(this.ccb_PrimeB2);
            this.Controls.Add(this.ccb_PrimeB1);
            this.Controls.Add(this.ccb_PrimeA2);
            this.Controls.Add(this.cl_Title);
            this.Name = "BSMSysStartupPrime";
            resources.ApplyResources(this, "$this");
            this.Controls.SetChildIndex(this.cl_Title, 0);
            this.Controls.SetChildIndex(this.ccb_PrimeA2, 0);
            this.Controls.SetChildIndex(this.ccb_PrimeB1, 0);
            this.Controls.SetChildIndex(this.ccb_PrimeB2, 0);
            this.Controls.SetChildIndex(this.ccb_PrimeA1, 0);
            this.Controls.SetChildIndex(this.cl_DurationPrime, 0);
            this.Controls.SetChildIndex(this.cwl_Duration, 0);
            this.Controls.SetChildIndex(this.cl_DurationUnits, 0);
            this.Controls.SetChildIndex(this.ccb_SealWash, 0);
            this.ResumeLayout(false);

        }
        #endregion
    }
}

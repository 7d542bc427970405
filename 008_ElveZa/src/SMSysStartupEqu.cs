/*
 * Keeps the column and sample temperature set points in the ACQ-SM startup XML node in step with
 * two writable fields. On a SettingXml assignment, before the form has been configured, it first
 * loads the instrument's configuration XML. From it, the page hides the column temperature
 * controls when there is no column heater, or narrows their range when there is one. Only then are
 * the stored values copied into the fields, so the configured range is already in place. After
 * that, each field's ValueChanged handler writes its value back into the same node.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using ElveZa.CompactUtilities;

namespace ElveZa
{
    /// <summary>Displays a set of interactive components for editing Startup set point options.</summary>
    public class SMSysStartupEqu : WizardPageControl
    {
        private IContainer components;
        private ControllerLabel cl_Title;
        private ControllerWritableLabel cwl_SampleTempSetPoint;
        private ControllerReadbackLabel sampleTempDefaultLabel;
        private ControllerWritableLabel cwl_ColumnTempSetPoint;
        private ControllerReadbackLabel columnTempDefaultLabel;
        private ControllerLabel cl_ColumnTempUnits;
        private ControllerLabel cl_SampleTempUnits;
        private ControllerLabel cl_SampeTempName;
        private ControllerLabel cl_ColumnTempName;
        private Boolean firstTimeActivated = true; //<-- Remember that the page has not yet been displayed
        /// <summary>
        /// Becomes true only after the configuration XML has been parsed without error. Until then,
        /// every SettingXml assignment tries the configuration again.
        /// </summary>
        private Boolean formInitialized = false;

        private string startupNodePath = string.Empty;

        /// <summary>Class constructor.</summary>
        public SMSysStartupEqu()
        {
            //Set the instrument type and build the path to its startup settings
            this.InstrumentType = "ACQ-SM";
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

                // Runs before the values are loaded so that the visibility and the range are set
                // first.
                if(!formInitialized)
                    initializeFormControls();
                
                
                try
                {
                    // The column value is read first. A missing ColumnTemperature element
                    // therefore also leaves the sample field unchanged.
                    cwl_ColumnTempSetPoint.Value = SettingXml.SelectSingleNode(startupNodePath)["ColumnTemperature"].InnerText;
                    cwl_SampleTempSetPoint.Value = SettingXml.SelectSingleNode(startupNodePath)["SampleTemperature"].InnerText;
                }
                catch { }
            }
            get { return base.SettingXml; }
        }

        /// <summary>Event handler for when the column heater set point changes.</summary>
        /// <param name="sender">The information source of the event.</param>
        /// <param name="e">Indicates the method takes two parameters; the sender and the second contains the event data.</param>
        private void cwl_ColumnTempSetPoint_ValueChanged(object sender, ControllerWritableLabel.ValueEventArgs e)
        {
            try
            {
                // Writes the field's current Value into the ColumnTemperature element of the
                // shared node.
                SettingXml.SelectSingleNode(startupNodePath)["ColumnTemperature"].InnerText = cwl_ColumnTempSetPoint.Value.ToString();
            }
            catch { }
        }
        /// <summary>Event handler for when the sample manager set point changes.</summary>
        /// <param name="sender">The information source of the event.</param>
        /// <param name="e">Indicates the method takes two parameters; the sender and the second contains the event data.</param>
        private void cwl_SampleTempSetPoint_ValueChanged(object sender, ControllerWritableLabel.ValueEventArgs e)
        {
            try
            {
                // Writes the field's current Value into the SampleTemperature element of the same
                // node.
                SettingXml.SelectSingleNode(startupNodePath)["SampleTemperature"].InnerText = cwl_SampleTempSetPoint.Value.ToString();
            }
            catch { }
        }

        /// <summary>
        /// Reads the configuration XML of the first instrument of this type and adjusts the column
        /// heater controls to match it. It does nothing when no instrument control is available.
        /// </summary>
        private void initializeFormControls()
        {
            if (SystemInterface.InstrumentControl != null)
            {
                //Find the InstrumentID for our instrument type and initialize controls associated with this instrument only.
                string instrumentID = string.Empty;
                // The first ID with the prefix "ACQ-SM#" wins. "ACQ-SM#2" matches, but "ACQ-SMX#1"
                // does not, because the '#' must follow the type directly. When nothing matches,
                // instrumentID stays empty.
                foreach (string s in InstrumentPageInterface.InstrumentIDs)
                    if (s.StartsWith(this.InstrumentType + "#"))
                    {
                        instrumentID = s;
                        break;
                    }
                string instrumentConfigXml = SystemInterface.InstrumentControl.GetConfigXml(instrumentID);
                // An empty or null configuration leaves the designer defaults in place, which are
                // visible controls and a range of 10 to 90, and leaves formInitialized false.
                if (!string.IsNullOrEmpty(instrumentConfigXml))
                {
                    try
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.LoadXml(instrumentConfigXml);

                        Boolean hasColumnHeater = false;
                        // A missing ColumnHeater element throws into the empty catch. If the parse
                        // succeeds but a later line throws, the visibility has already changed
                        // while formInitialized stays false.
                        hasColumnHeater = bool.Parse(xmlDoc.DocumentElement["ColumnHeater"].InnerText);
                        cl_ColumnTempName.Visible = hasColumnHeater;
                        cl_ColumnTempUnits.Visible = hasColumnHeater;
                        cwl_ColumnTempSetPoint.Visible = hasColumnHeater;
                        // Without a heater the hidden field keeps its designer range of 10 to 90.
                        if (hasColumnHeater)
                        {
                            // double.Parse uses the current culture, so the decimal separator in
                            // the configuration must match it.
                            cwl_ColumnTempSetPoint.Minimum = double.Parse(xmlDoc.DocumentElement["MinColumnHeaterTemp"].InnerText);
                            cwl_ColumnTempSetPoint.Maximum = double.Parse(xmlDoc.DocumentElement["MaxColumnHeaterTemp"].InnerText);
                        }

                        // Reached only after every parse above has succeeded.
                        formInitialized = true;
                    }
                    catch
                    {
                    }
                }
            }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SMSysStartupEqu));
            this.cl_Title = new ElveZa.ControllerLabel(this.components);
            this.cwl_SampleTempSetPoint = new ElveZa.ControllerWritableLabel();
            this.sampleTempDefaultLabel = new ElveZa.ControllerReadbackLabel(this.components);
            this.cwl_ColumnTempSetPoint = new ElveZa.ControllerWritableLabel();
            this.columnTempDefaultLabel = new ElveZa.ControllerReadbackLabel(this.components);
            this.cl_ColumnTempUnits = new ElveZa.ControllerLabel(this.components);
            this.cl_SampleTempUnits = new ElveZa.ControllerLabel(this.components);
            this.cl_SampeTempName = new ElveZa.ControllerLabel(this.components);
            this.cl_ColumnTempName = new ElveZa.ControllerLabel(this.components);
            this.cwl_SampleTempSetPoint.SuspendLayout();
            this.cwl_ColumnTempSetPoint.SuspendLayout();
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
            // cwl_SampleTempSetPoint
            // 
            this.cwl_SampleTempSetPoint.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.cwl_SampleTempSetPoint.BackStyle = ElveZa.BackgroundStyleType.Opaque;
            this.cwl_SampleTempSetPoint.Controls.Add(this.sampleTempDefaultLabel);
            this.cwl_SampleTempSetPoint.ControlTabIndex = new System.Drawing.Point(0, 1);
            resources.ApplyResources(this.cwl_SampleTempSetPoint, "cwl_SampleTempSetPoint");
            this.cwl_SampleTempSetPoint.FontStyle = ElveZa.FontStyleType.ReadingPressure;
            this.cwl_SampleTempSetPoint.Maximum = 40;
            this.cwl_SampleTempSetPoint.Minimum = 4;
            this.cwl_SampleTempSetPoint.Name = "cwl_SampleTempSetPoint";
            this.cwl_SampleTempSetPoint.Precision = 1;
            this.cwl_SampleTempSetPoint.RangeExceptionValue = 0;
            this.cwl_SampleTempSetPoint.TabStop = false;
            this.cwl_SampleTempSetPoint.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cwl_SampleTempSetPoint.UpdateText = true;
            this.cwl_SampleTempSetPoint.ZeroIsOff = true;
            this.cwl_SampleTempSetPoint.ValueChanged += new ElveZa.ControllerWritableLabel.ValueChangedEventHandler(this.cwl_SampleTempSetPoint_ValueChanged);
            // 
            // sampleTempDefaultLabel
            // 
            resources.ApplyResources(this.sampleTempDefaultLabel, "sampleTempDefaultLabel");
            this.sampleTempDefaultLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.sampleTempDefaultLabel.BackStyle = ElveZa.BackgroundStyleType.Opaque;
            this.sampleTempDefaultLabel.FontStyle = ElveZa.FontStyleType.ReadingPressure;
            this.sampleTempDefaultLabel.ForeColor = System.Drawing.Color.Blue;
            this.sampleTempDefaultLabel.Name = "sampleTempDefaultLabel";
            this.sampleTempDefaultLabel.UpdateText = true;
            // 
            // cwl_ColumnTempSetPoint
            // 
            this.cwl_ColumnTempSetPoint.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.cwl_ColumnTempSetPoint.BackStyle = ElveZa.BackgroundStyleType.Opaque;
            this.cwl_ColumnTempSetPoint.Controls.Add(this.columnTempDefaultLabel);
            this.cwl_ColumnTempSetPoint.ControlTabIndex = new System.Drawing.Point(0, 0);
            resources.ApplyResources(this.cwl_ColumnTempSetPoint, "cwl_ColumnTempSetPoint");
            this.cwl_ColumnTempSetPoint.FontStyle = ElveZa.FontStyleType.ReadingPressure;
            this.cwl_ColumnTempSetPoint.Maximum = 90;
            this.cwl_ColumnTempSetPoint.Minimum = 10;
            this.cwl_ColumnTempSetPoint.Name = "cwl_ColumnTempSetPoint";
            this.cwl_ColumnTempSetPoint.Precision = 1;
            this.cwl_ColumnTempSetPoint.RangeExceptionValue = 0;
            this.cwl_ColumnTempSetPoint.TabStop = false;
            this.cwl_ColumnTempSetPoint.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cwl_ColumnTempSetPoint.UpdateText = true;
            this.cwl_ColumnTempSetPoint.ZeroIsOff = true;
            this.cwl_ColumnTempSetPoint.ValueChanged += new ElveZa.ControllerWritableLabel.ValueChangedEventHandler(this.cwl_ColumnTempSetPoint_ValueChanged);
            // 
            // columnTempDefaultLabel
            // 
            resources.ApplyResources(this.columnTempDefaultLabel, "columnTempDefaultLabel");
            this.columnTempDefaultLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.columnTempDefaultLabel.BackStyle = ElveZa.BackgroundStyleType.Opaque;
            this.columnTempDefaultLabel.FontStyle = ElveZa.FontStyleType.ReadingPressure;
            this.columnTempDefaultLabel.ForeColor = System.Drawing.Color.Blue;
            this.columnTempDefaultLabel.Name = "columnTempDefaultLabel";
            this.columnTempDefaultLabel.UpdateText = true;
            // 
            // cl_ColumnTempUnits
            // 
            this.cl_ColumnTempUnits.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.cl_ColumnTempUnits.BackStyle = ElveZa.BackgroundStyleType.Opaque;
            resources.ApplyResources(this.cl_ColumnTempUnits, "cl_ColumnTempUnits");
            this.cl_ColumnTempUnits.FontStyle = ElveZa.FontStyleType.SmallFontBold;
            this.cl_ColumnTempUnits.Name = "cl_ColumnTempUnits";
            // 
            // cl_SampleTempUnits
            // 
            this.cl_SampleTempUnits.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.cl_SampleTempUnits.BackStyle = ElveZa.BackgroundStyleType.Opaque;
            resources.ApplyResources(this.cl_SampleTempUnits, "cl_SampleTempUnits");
            this.cl_SampleTempUnits.FontStyle = ElveZa.FontStyleType.SmallFontBold;
            this.cl_SampleTempUnits.Name = "cl_SampleTempUnits";
            // 
            // cl_SampeTempName
            // 
            this.cl_SampeTempName.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.cl_SampeTempName.BackStyle = ElveZa.BackgroundStyleType.Opaque;
            resources.ApplyResources(this.cl_SampeTempName, "cl_SampeTempName");
            this.cl_SampeTempName.FontStyle = ElveZa.FontStyleType.SmallFontBold;
            this.cl_SampeTempName.Name = "cl_SampeTempName";
            // 
            // cl_ColumnTempName
            // 
            this.cl_ColumnTempName.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.cl_ColumnTempName.BackStyle = ElveZa.BackgroundStyleType.Opaque;
            resources.ApplyResources(this.cl_ColumnTempName, "cl_ColumnTempName");
            this.cl_ColumnTempName.FontStyle = ElveZa.FontStyleType.SmallFontBold;
            this.cl_ColumnTempName.Name = "cl_ColumnTempName";
            // 
            // SMSysStartupEqu
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.cwl_SampleTempSetPoint);
            this.Controls.Add(this.cwl_ColumnTempSetPoint);
            this.Controls.Add(this.cl_ColumnTempUnits);
            this.Controls.Add(this.cl_SampleTempUnits);
            this.Controls.Add(this.cl_SampeTempName);
            this.Controls.Add(this.cl_ColumnTempName);
            this.Controls.Add(this.cl_Title);
            this.Name = "SMSysStartupEqu";
            resources.ApplyResources(this, "$this");
            this.Controls.SetChildIndex(this.cl_Title, 0);
            this.Controls.SetChildIndex(this.cl_ColumnTempName, 0);
            this.Controls.SetChildIndex(this.cl_SampeTempName, 0);
            this.Controls.SetChildIndex(this.cl_SampleTempUnits, 0);
            this.Controls.SetChildIndex(this.cl_ColumnTempUnits, 0);
            this.Controls.SetChildIndex(this.cwl_ColumnTempSetPoint, 0);
            this.Controls.SetChildIndex(this.cwl_SampleTempSetPoint, 0);
            this.cwl_SampleTempSetPoint.ResumeLayout(false);
            this.cwl_ColumnTempSetPoint.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}

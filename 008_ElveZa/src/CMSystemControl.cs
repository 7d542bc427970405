/*
 * Shows a column heater's temperature set point and actual temperature, and lets the operator edit
 * the set point, sending each edit to the instrument control. The constructor builds the labels
 * and then calls the base class Initialize. InitializeDefaults reads the configuration XML and
 * replaces the wide default range of the editable label with the configured minimum and maximum.
 * instrumentSpecificUpdate fetches the base properties XML and the status XML. It hands the first
 * to setStatus1 for the exclusive and online flags, and the second to setStatus2 for the two
 * temperatures. Each XML reader method re-posts itself to the UI thread when called from another
 * thread, and missing or unreadable data marks the panel offline.
 */
using System;
using ElveZa.CompactUtilities;


namespace ElveZa
{
    /// <summary>
    /// User control that provides a user interface supporting column manager operation review and control.
    /// </summary>
    public class CMSystemControl : AColumnManagerComponent
    {
        /// <summary>
        /// Instance of Container provided with .Net tool box to contain the class visual components and related resources or components and related resources.
        /// </summary>
        private System.ComponentModel.IContainer components;  
        
        /// <summary>
        /// ControllerWritableLabel display that shows the read-write value of the CM column temperature set point.
        /// </summary>
        private ElveZa.ControllerWritableLabel cwl_ColumnTempSetPoint;
        
        /// <summary>
        /// ControllerReadbackLabel display that shows the read only value of the CM column temperature set point.
        /// </summary>
        private ElveZa.ControllerReadbackLabel columnTempDefaultLabel;
        
        /// <summary>
        /// ControllerReadbackLabel display that shows the value of the column temperature status.
        /// </summary>
        private ElveZa.ControllerReadbackLabel crl_ColumnTempStatus;

        /// <summary>
        /// ControllerLabel that shows the column temperature units.
        /// </summary>
        private ElveZa.ControllerLabel cl_ColumnTempUnits;

        /// <summary>
        /// ControllerLabel that shows the text string Column Temperature.
        /// </summary>
        private ElveZa.ControllerLabel cl_ColumnTempName;

        /// <summary>
        /// Clean up any resources  being used by this component.
        /// </summary>
        /// <param name="disposing">
        /// True if managed resources should be disposed; otherwise, false.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // delegate disposing to components container of the CMSystemControl instance
            if (disposing && (components != null))
            {
                // release instance of components container of the CMSystemControl instance
                components.Dispose();
            }
            
            //delegate disposing to base class
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            // initialize instance of class Container to be used the container for CMSystemControl instance resources
            this.components = new System.ComponentModel.Container();

            // initialized instance of class Container to be used the container for CMSystemControl instance resources
            this.components = new System.ComponentModel.Container();

            // initialize support for CMSystemControl instance ControllerWritableLabel component
            this.cwl_ColumnTempSetPoint = new ControllerWritableLabel();

            // initialize support for CMSystemControl instance ControllerReadbackLabel component
            this.columnTempDefaultLabel = new ControllerReadbackLabel(this.components);
            
            // initialize support for CMSystemControl instance ControllerReadbackLabel component
            this.crl_ColumnTempStatus = new ControllerReadbackLabel(this.components);

            // initialize support for CMSystemControl instance ControllerLabel component
            this.cl_ColumnTempUnits = new ControllerLabel(this.components);

            // initialize support for CMSystemControl instance ControllerLabel component
            this.cl_ColumnTempName = new ControllerLabel(this.components);

            // suspend CMSystemControl instance components from being displayed while drawing components
            this.cwl_ColumnTempSetPoint.SuspendLayout();

            // suspend CMSystemControl instance from being displayed while drawing components
            this.SuspendLayout();

            // set ARGB color that the CMSystemControl instance ControllerWritableLabel component uses to render its bounding rectangle
            this.cwl_ColumnTempSetPoint.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);
            
            // set background style that the CMSystemControl instance ControllerWritableLabel component uses to render its bounding rectangle
            this.cwl_ColumnTempSetPoint.BackStyle = ElveZa.BackgroundStyleType.Solid;
            
            // add control columnTempDefaultLabel to cwl_ColumnTempSetPoint instance
            this.cwl_ColumnTempSetPoint.Controls.Add(this.columnTempDefaultLabel);

            // value of tab index of the CMSystemControl instance ControllerWritableLabel component in its host control
            this.cwl_ColumnTempSetPoint.ControlTabIndex = new System.Drawing.Point(0, 2);

            // set font style text string CMSystemControl instance ControllerWritableLabel component
            this.cwl_ColumnTempSetPoint.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Bold);
            
            // set font style type of the CMSystemControl instance ControllerWritableLabel component
            this.cwl_ColumnTempSetPoint.FontStyle = ElveZa.FontStyleType.Heading;

            // offset of the CMSystemControl instance ControllerWritableLabel component's origin from the origin of its host control in pixels
            this.cwl_ColumnTempSetPoint.Location = new System.Drawing.Point(223, 7);
            
            // set maximum permissible value for the CMSystemControl instance ControllerWritableLabel component numeric value
            this.cwl_ColumnTempSetPoint.Maximum = 2147483647D;
            
            // set minimum permissible value for the CMSystemControl instance ControllerWritableLabel component numeric value
            this.cwl_ColumnTempSetPoint.Minimum = -2147483648D;
            
            // set value of instance name string of the CMSystemControl instance ControllerWritableLabel component in its host control
            this.cwl_ColumnTempSetPoint.Name = "cwl_ColumnTempSetPoint";
            
            // set decimal place precision to be used in rendering numeric values of the CMSystemControl instance ControllerWritableLabel component
            this.cwl_ColumnTempSetPoint.Precision = 1;
            
            // set the value that the CMSystemControl instance ControllerWritableLabel component reports for a value out of range
            this.cwl_ColumnTempSetPoint.RangeExceptionValue = 0D;
            
            // set the size of the CMSystemControl instance ControllerWritableLabel component
            this.cwl_ColumnTempSetPoint.Size = new System.Drawing.Size(35, 22);
            
            // set tab stop index value of CMSystemControl instance ControllerWritableLabel component
            this.cwl_ColumnTempSetPoint.TabIndex = 59;

            // exclude the CMSystemControl instance ControllerWritableLabel component from tab stops
            this.cwl_ColumnTempSetPoint.TabStop = false;

            // set the text to render string of the CMSystemControl instance ControllerWritableLabel component
            this.cwl_ColumnTempSetPoint.Text = "Off";

            // set alignment of the text within the CMSystemControl instance ControllerWritableLabel component
            this.cwl_ColumnTempSetPoint.TextAlign = System.Drawing.ContentAlignment.TopRight;
            
            // allow text updates of the CMSystemControl instance ControllerWritableLabel component
            this.cwl_ColumnTempSetPoint.UpdateText = true;

            // treat a zero value as Off for the CMSystemControl instance ControllerWritableLabel component
            this.cwl_ColumnTempSetPoint.ZeroIsOff = true;
            
            // add event handler to apply the change in value of CMSystemControl instance ControllerWritableLabel component
            this.cwl_ColumnTempSetPoint.ValueChanged += new ElveZa.ControllerWritableLabel.ValueChangedEventHandler(cwl_ColumnTempSetPoint_ValueChanged);
            
            // set ARGB color that the  the CMSystemControl instance ControllerReadbackLabel component uses to render its bounding rectangle
            this.columnTempDefaultLabel.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);
            
            // set background style that the CMSystemControl instance ControllerReadbackLabel component uses to render its bounding rectangle
            this.columnTempDefaultLabel.BackStyle = ElveZa.BackgroundStyleType.Solid;

            // set docking of the CMSystemControl instance ControllerReadbackLabel component in its host control
            this.columnTempDefaultLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            
            // set font style text string CMSystemControl instance ControllerReadbackLabel component
            this.columnTempDefaultLabel.Font = new System.Drawing.Font("Trebuchet MS", 10F, System.Drawing.FontStyle.Underline);
            
            // set font style type of the CMSystemControl instance ControllerReadbackLabel component
            this.columnTempDefaultLabel.FontStyle = ElveZa.FontStyleType.Heading;
            
            // set text color of CMSystemControl instance ControllerReadbackLabel component
            this.columnTempDefaultLabel.ForeColor = System.Drawing.Color.Blue;
            
            // offset of the CMSystemControl instance ControllerReadbackLabel component's origin from the origin of its host control in pixels
            this.columnTempDefaultLabel.Location = new System.Drawing.Point(0, 0);
            
            // set value of instance name string of the CMSystemControl instance ControllerReadbackLabel component in its host control
            this.columnTempDefaultLabel.Name = "columnTempDefaultLabel";
            
            // set the size of the CMSystemControl instance ControllerReadbackLabel component
            this.columnTempDefaultLabel.Size = new System.Drawing.Size(35, 22);

            // set the text to render string of the CMSystemControl instance ControllerReadbackLabel component
            this.columnTempDefaultLabel.Text = "0.0";

            // set alignment of the text within the CMSystemControl instance ControllerReadbackLabel component
            this.columnTempDefaultLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            
            // allow text updates of the CMSystemControl instance ControllerReadbackLabel component
            this.columnTempDefaultLabel.UpdateText = true;

            // set ARGB color that the CMSystemControl instance ControllerReadbackLabel component uses to render its bounding rectangle
            this.crl_ColumnTempStatus.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);

            // set background style that the CMSystemControl instance ControllerReadbackLabel component uses to render its bounding rectangle
            this.crl_ColumnTempStatus.BackStyle = ElveZa.BackgroundStyleType.Solid;

            // set font style text string CMSystemControl instance ControllerReadbackLabel component
            this.crl_ColumnTempStatus.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);

            // set font style type of the CMSystemControl instance ControllerReadbackLabel component
            this.crl_ColumnTempStatus.FontStyle = ElveZa.FontStyleType.GrayedOut;

            // offset of the CMSystemControl instance ControllerReadbackLabel component's origin from the origin of its host control in pixels
            this.crl_ColumnTempStatus.Location = new System.Drawing.Point(173, 7);

            // set value of instance name string of the CMSystemControl instance ControllerReadbackLabel component in its host control
            this.crl_ColumnTempStatus.Name = "crl_ColumnTempStatus";

            // set the size of the CMSystemControl instance ControllerReadbackLabel component
            this.crl_ColumnTempStatus.Size = new System.Drawing.Size(46, 18);
            
            // set the text to render string of the CMSystemControl instance ControllerReadbackLabel component
            this.crl_ColumnTempStatus.Text = "20.0";

            // allow text updates of the CMSystemControl instance ControllerReadbackLabel component
            this.crl_ColumnTempStatus.UpdateText = true;

            // set ARGB color that the CMSystemControl instance ControllerLabel component uses to render its bounding rectangle
            this.cl_ColumnTempUnits.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);

            // set background style that the CMSystemControl instance ControllerLabel component uses to render its bounding rectangle
            this.cl_ColumnTempUnits.BackStyle = ElveZa.BackgroundStyleType.Solid;

            // set font style text string CMSystemControl instance ControllerLabel component
            this.cl_ColumnTempUnits.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);

            // set font style type of the CMSystemControl instance ControllerLabel component
            this.cl_ColumnTempUnits.FontStyle = ElveZa.FontStyleType.AckDisabledString;
            
            // offset of the CMSystemControl instance ControllerLabel component's origin from the origin of its host control in pixels
            this.cl_ColumnTempUnits.Location = new System.Drawing.Point(264, 7);

            // set value of instance name string of the CMSystemControl instance ControllerLabel component in its host control
            this.cl_ColumnTempUnits.Name = "cl_ColumnTempUnits";

            // set the size of the CMSystemControl instance ControllerLabel component
            this.cl_ColumnTempUnits.Size = new System.Drawing.Size(32, 22);
            
            // set the text to render string of the CMSystemControl instance ControllerLabel component
            this.cl_ColumnTempUnits.Text = "° C";

            // set ARGB color that the CMSystemControl instance ControllerLabel component uses to render its bounding rectangle
            this.cl_ColumnTempName.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);

            // set background style that the CMSystemControl instance ControllerLabel component uses to render its bounding rectangle
            this.cl_ColumnTempName.BackStyle = ElveZa.BackgroundStyleType.Solid;

            // set font style text string CMSystemControl instance ControllerLabel component
            this.cl_ColumnTempName.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);

            // set font style type of the CMSystemControl instance ControllerLabel component
            this.cl_ColumnTempName.FontStyle = ElveZa.FontStyleType.AckEnabledString;

            // offset of the CMSystemControl instance ControllerLabel component's origin from the origin of its host control in pixels
            this.cl_ColumnTempName.Location = new System.Drawing.Point(3, 7);

            // set value of instance name string of the CMSystemControl instance ControllerLabel component in its host control
            this.cl_ColumnTempName.Name = "cl_ColumnTempName";

            // set the size of the CMSystemControl instance ControllerLabel component
            this.cl_ColumnTempName.Size = new System.Drawing.Size(166, 22);

            // set the text to render string of the CMSystemControl instance ControllerLabel component
            this.cl_ColumnTempName.Text = "Column Temperature:";

            // set DPI value that which the CMSystemControl instance surface is to be scaled in physical units
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            
            // set scaling mode that the CMSystemControl instance is to support on the underlying computing system
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;

            // add CMSystemControl instance ControllerWritableLabel component to host control
            this.Controls.Add(this.cwl_ColumnTempSetPoint);

            // add CMSystemControl instance ControllerReadbackLabel component to host control
            this.Controls.Add(this.crl_ColumnTempStatus);

            // add CMSystemControl instance ControllerLabel component to host control
            this.Controls.Add(this.cl_ColumnTempUnits);

            // add CMSystemControl instance ControllerLabel component to host control
            this.Controls.Add(this.cl_ColumnTempName);

            // value of instance name string of the CMSystemControl instance in its host control
            this.Name = "CMSystemControl";
            
            // set the size of the CMSystemControl instance
            this.Size = new System.Drawing.Size(293, 30);

            // resume drawing of the contained CMSystemControl instance ControllerWritableLabel component
            this.cwl_ColumnTempSetPoint.ResumeLayout(false);

            // resume drawing of the CMSystemControl instance
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Provide class instance initialization support.
        /// </summary>
        public CMSystemControl()
        {
            // call class instance graphics support initialization
            InitializeComponent(); 

            //call user defined class instance support initialization           
            this.Initialize();
        }

        /// <summary>
        /// Query whether the underlying instrument is offline or not.
        /// </summary>
        override public bool IsOffline
        {
            get
            {   //access the underlying class instance offline status property
                // Offline is written by setStatus1, setStatus2 and instrumentSpecificUpdate, so
                // this reflects the last status read or the last failed read.
                return Offline;
            }
        }

        /// <summary>
        /// Query whether the underlying class instance is exclusive or not.
        /// </summary>
        override public bool IsExclusive
        {
            get
            {    //access the underlying class instance exclusive status property
                // Exclusive is set from the IsExclusive element in setStatus1, and is forced to
                // false whenever a status read fails.
                return Exclusive;
            }
        }

        /// <summary>
        /// Get the subordinate control collection of controls embedded in the underlying class instance.
        /// </summary>
        override public System.Windows.Forms.Control.ControlCollection SubControls
        {
            // drill to the controls collection in the underlying class instance
            get { return this.Controls; }
        }

        /// <summary>
        /// Always reports "False"; setting a value has no effect.
        /// </summary>
        override public string Value
        {
            // A constant string, so callers reading Value never see the set point; the set point
            // travels only through the writable label and its ValueChanged handler.
            get { return "False"; }
            set
            {
            }
        }

        /// <summary>
        /// Update the column manager display with values of the underlying instrument configuration defaults.
        /// </summary>
        public override bool InitializeDefaults()
        {
            // Any exception, whether from fetching the configuration or from parsing the limits,
            // ends in a false result, because updateCMConfigDefaults uses Invoke and so its
            // exceptions come back to this thread.
            try
            {
                //access the underlying instrument configuration
                string xml = SystemInterface.InstrumentControl.GetConfigXml(InstrumentID);

                //check whether the configuration could be accessed
                if (!String.IsNullOrEmpty(xml))
                {
                    //update the display with updated column manager configuration defaults
                    updateCMConfigDefaults(xml);

                    //report that the configuration could be accessed
                    return true;
                }
                else
                {
                    //report that the configuration could not be accessed
                    return false;
                }
            }
            catch
            {
                //report that the configuration could not be accessed
                return false;
            }
        }

        /// <summary>
        /// Update the column manager display with the status values of the underlying instrument.
        /// </summary>
        public override void instrumentSpecificUpdate(ref System.Xml.XmlNode xn)
        {
            // Both strings must be non-empty before either is parsed, so a half-available
            // instrument shows as offline rather than partly updated.
            string xmlByIInstrumentBaseProperties;
            string xmlByInstrumentStatusXml;
            // Failures here only set Offline and leave Exclusive and both temperature labels
            // showing their last values.
            try
            {
                //access the underlying instrument base properties
                xmlByIInstrumentBaseProperties = SystemInterface.InstrumentControl.GetIInstrumentBaseProperties(UpdatingPageControl.SystemName, InstrumentID);
                
                //access the underlying instrument status
                xmlByInstrumentStatusXml = SystemInterface.InstrumentControl.GetInstrumentStatusXml(UpdatingPageControl.SystemName, InstrumentID);

                //check that the base properties and status could be accessed
                if ((!String.IsNullOrEmpty(xmlByIInstrumentBaseProperties)) &&  (!String.IsNullOrEmpty(xmlByInstrumentStatusXml)))
                {
                    //update the exclusive and online state of the column manager
                    setStatus1(xmlByIInstrumentBaseProperties);

                    //update the display with the column manager temperature status
                    setStatus2(xmlByInstrumentStatusXml);
                }
                else
                {
                    //supervise the underlying column manager to be offline
                    this.Offline = true;
                }
            }
            catch
            {
                //supervise the underlying column manager to be offline
                this.Offline = true;
            }
        }

        /// <summary>
        /// Not implemented
        /// </summary>
        public override void ApplyChanges(bool acknowledge)
        {
        }

        /// <summary>
        /// Matches the single string parameter of the three XML reader methods, so each can pass
        /// itself to Invoke or BeginInvoke.
        /// </summary>
        delegate void stringDelegate(string xml);

        /// <summary>
        /// Update the column manager set point limits with values of the underlying instrument configuration defaults.
        /// </summary>
        private void updateCMConfigDefaults(string xml)
        {

            // Invoke is synchronous, so InitializeDefaults reports true only after both limits are
            // applied on the UI thread.
            if (this.InvokeRequired)
            {
                stringDelegate del = new stringDelegate(updateCMConfigDefaults);
                this.Invoke(del, xml);
                return;
            }

            // The reader is forward-only, so the configuration must list the minimum before the
            // maximum. If an element is absent, ReadToFollowing leaves the reader at the end, and
            // reading its content throws.
            using (System.IO.StringReader sr = new System.IO.StringReader(xml))
            using (System.Xml.XmlReader r = System.Xml.XmlReader.Create(sr))
            {
                // A new reader is not yet on any element, so the first search always runs.
                if (r.Name != "minColumnManagerTempDegC")
                    r.ReadToFollowing("minColumnManagerTempDegC");
                this.cwl_ColumnTempSetPoint.Minimum = double.Parse(r.ReadElementContentAsString());

                // ReadElementContentAsString leaves the reader on the node after the end tag,
                // which may already be the maximum element. Calling ReadToFollowing there would
                // skip past it to a later match or to the end, so the name is checked first.
                if (r.Name != "maxColumnManagerTempDegC")
                    r.ReadToFollowing("maxColumnManagerTempDegC");
                // For example, 4 and 90 in the XML give an editable range of 4.0 to 90.0, shown
                // with one decimal place.
                this.cwl_ColumnTempSetPoint.Maximum = double.Parse(r.ReadElementContentAsString());
            }
        }

        /// <summary>
        /// Update the exclusive and online state of the column manager from the underlying instrument base properties.
        /// </summary>
        private void setStatus1(string xml)
        {
            if (this.InvokeRequired)
            {
                stringDelegate del = new stringDelegate(setStatus1);
                // BeginInvoke only queues the call, so instrumentSpecificUpdate returns before the
                // flags change. setStatus1 is queued before setStatus2 and runs before it.
                this.BeginInvoke(del, xml);
                return;
            }

            System.Xml.XmlReader r = null;

            try
            {
                // The same lookup pattern as updateCMConfigDefaults, so IsExclusive must come
                // before IsOnLine in the base properties XML.
                r = System.Xml.XmlReader.Create(new System.IO.StringReader(xml));
                if (r.Name != "IsExclusive")
                    r.ReadToFollowing("IsExclusive");
                // bool.Parse accepts only true or false in any letter case; any other text throws
                // and reaches the catch below.
                this.Exclusive = bool.Parse(r.ReadElementContentAsString());

                if (r.Name != "IsOnLine")
                    r.ReadToFollowing("IsOnLine");
                // Inverted because the XML reports being online. For example, IsExclusive true and
                // IsOnLine false give Exclusive true and Offline true.
                this.Offline = !bool.Parse(r.ReadElementContentAsString());
            }
            catch
            {
                // A failed read gives the most limiting state: not exclusive and offline.
                this.Exclusive = false;
                this.Offline = true;
            }
            finally
            {
                if (r != null)
                {
                    // Closing the reader also closes the StringReader it was created over.
                    r.Close();
                }
            }
        }

        /// <summary>
        /// Update the column manager display with the temperature values of the underlying instrument status.
        /// </summary>
        private void setStatus2(string xml)
        {
            if (this.InvokeRequired)
            {
                stringDelegate del = new stringDelegate(setStatus2);
                // Queued after setStatus1 by the same caller, so a failure here can still override
                // the flags that setStatus1 has just written.
                this.BeginInvoke(del, xml);
                return;
            }
            System.Xml.XmlReader r = null;

            try
            {
                r = System.Xml.XmlReader.Create(new System.IO.StringReader(xml));
                // ColumnTemperatureSetPoint must precede ColumnTemperature in the status XML for
                // both values to be found.
                if (r.Name != "ColumnTemperatureSetPoint")
                    r.ReadToFollowing("ColumnTemperatureSetPoint");
                // Passed as raw text to the writable label; ZeroIsOff was set in
                // InitializeComponent, and the label's initial text is Off.
                this.cwl_ColumnTempSetPoint.Value = r.ReadElementContentAsString();

                if (r.Name != "ColumnTemperature")
                    r.ReadToFollowing("ColumnTemperature");
                // The actual temperature is shown as text exactly as the instrument sends it, with
                // no parsing or rounding here.
                this.crl_ColumnTempStatus.Text = r.ReadElementContentAsString();
            }
            catch
            {
                // A missing or unreadable temperature element marks the whole instrument offline
                // and not exclusive, the same as a base properties failure.
                this.Exclusive = false;
                this.Offline = true;
            }
            finally
            {
                if (r != null)
                {
                    r.Close();
                }
            }
        }

        /// <summary>
        /// Send the column temperature set point entered by the user to the instrument control.
        /// </summary>
        private void cwl_ColumnTempSetPoint_ValueChanged(object sender, ElveZa.ControllerWritableLabel.ValueEventArgs e)
        {
            //send the column temperature set point entered by the user to the instrument control
            SystemInterface.InstrumentControl.SetColumnTemp(UpdatingPageControl.SystemName, (float)e.Value);
        }
    }
}

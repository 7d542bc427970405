/*
 * Shows the current and set column and sample temperatures and sends edited setpoints to the
 * instrument. InitializeDefaults fetches the configuration XML and passes it to
 * updateSMConfigDefaults, which runs on the UI thread. That method reads the column heater flag
 * and the column temperature limits; a missing heater sets ForceHideCM. On every status refresh,
 * instrumentSpecificUpdate fetches status XML, copies the SM-specific offline, exclusive and
 * run-time values into it, and prunes controls this panel does not own (plus the column controls
 * when ForceHideCM is set) before handing the document back through its ref parameter.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.IO;

using static ElveZa.SystemInterface;
using ElveZa.CompactUtilities;


namespace ElveZa
{
    public partial class SMSystemControl : AAutoSamplerComponent
    {
        // This inherits from AAutoSamplerComponent

        #region Declarations
        /// <summary>
        /// The needed delegates
        /// </summary>
        delegate void stringDelegate(string xml);
        /// <summary>
        /// Lets HideCM marshal itself onto the UI thread, as stringDelegate does for
        /// updateSMConfigDefaults.
        /// </summary>
        delegate void voidDelegate();

        #endregion


        public SMSystemControl()
        {
            InitializeComponent();
            Initialize();
        }

        /// <summary>
        /// Update controls based on the configuration settings of the hardware
        /// </summary>
        /// <returns></returns>
        public override bool InitializeDefaults()
        {
            // Returns true only after the defaults were applied; an empty configuration or any
            // exception (missing element, unparsable text) yields false.
            try
            {
                string xml = InstrumentControl.GetConfigXml(this.InstrumentID);
                if (!String.IsNullOrEmpty(xml))
                {
                    updateSMConfigDefaults(xml);
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        private void updateSMConfigDefaults(string xml)
        {
            // Invoke blocks until the UI thread has re-run this method with the same xml, and
            // rethrows its exceptions here, so failures still reach the catch in
            // InitializeDefaults.
            if (this.InvokeRequired)
            {
                stringDelegate method = new stringDelegate(updateSMConfigDefaults);
                this.Invoke(method,new object[]{xml});
                return;
            }
            if (String.IsNullOrEmpty(xml))
                return;
            // XmlReader only moves forward, so the configuration must list ColumnHeater,
            // MinColumnHeaterTemp and MaxColumnHeaterTemp in that order. Each Name check is needed
            // because ReadElementContentAsString can leave the reader already on the next wanted
            // element, and ReadToFollowing would skip past it.
            using (XmlReader reader = XmlReader.Create(new StringReader(xml)))
            {
                // Column Heater enabled
                if (reader.Name != "ColumnHeater")
                    reader.ReadToFollowing("ColumnHeater");
                // Boolean.Parse accepts "true" or "True" in any case; other text throws
                // FormatException.
                bool hasColumnHeater = Boolean.Parse(reader.ReadElementContentAsString());
                // ForceHideCM is only ever set to true here; a later configuration with a heater
                // does not clear it.
                if (!hasColumnHeater)
                    ForceHideCM = true;
                // Column Heater Min
                if (reader.Name != "MinColumnHeaterTemp")
                   reader.ReadToFollowing("MinColumnHeaterTemp");
                // These limits replace the designer's 10 to 90 range; Double.Parse uses the
                // current culture.
                cwl_ColumnTempSetPoint.Minimum = Double.Parse(reader.ReadElementContentAsString());
                // Column Heater Max
                if (reader.Name != "MaxColumnHeaterTemp")
                    reader.ReadToFollowing("MaxColumnHeaterTemp");
                cwl_ColumnTempSetPoint.Maximum = Double.Parse(reader.ReadElementContentAsString());
            }
            // Not needing to change the Range Exception behavior. 
            // Current Range Exception = zero value gives "Off" text
        }

        /// <summary>
        /// xn is replaced only when status XML is returned; otherwise the caller's node is left
        /// unchanged.
        /// </summary>
        public override void instrumentSpecificUpdate(ref XmlNode xn)
        {
            String update = InstrumentControl.GetControlStatusXml(UpdatingPageControl.SystemName);
            if (update != null)  // need this to avoid crashing
            {
                XmlDocument xmlupdate = new XmlDocument();
                // LoadXml throws on malformed text, and each element indexer returns null for a
                // missing element, so an absent Page, GeneralStatus or crt_RunTime node throws
                // NullReferenceException.
                xmlupdate.LoadXml(update);
                // The name tag has the name of the pane, however more than one autosampler will have
                // the same name. Therefore it is required to use the specific control name.
                // Similarly, the "offline" and "exclusive" properties at the top level are specific to
                // the SM.
                xmlupdate.DocumentElement["Page"]["Name"].InnerText = this.Name;
                // Copies the SM-specific flags into the generic Offline and Exclusive fields that
                // the rest of the page reads.
                xmlupdate.DocumentElement["Page"]["GeneralStatus"]["Offline"].InnerText = 
                    xmlupdate.DocumentElement["Page"]["GeneralStatus"]["SMOffline"].InnerText;
                xmlupdate.DocumentElement["Page"]["GeneralStatus"]["Exclusive"].InnerText = 
                    xmlupdate.DocumentElement["Page"]["GeneralStatus"]["SMExclusive"].InnerText;

                // Inject SM specific secondary run time ranges
                string temp = string.Empty;
                // Each run-time field is copied only when its text is non-empty, so a blank value
                // keeps the previous TheRuntimeInfo setting.
                temp = xmlupdate.DocumentElement["Page"]["ControlsState"]["crt_RunTime"]["MinimumValue"].InnerText;
                if (!string.IsNullOrEmpty(temp))
                {
                    TheRuntimeInfo.StartTime = double.Parse(temp);
                }
                temp = xmlupdate.DocumentElement["Page"]["ControlsState"]["crt_RunTime"]["MaximumValue"].InnerText;
                if (!string.IsNullOrEmpty(temp))
                {
                    TheRuntimeInfo.EndTime = double.Parse(temp);
                }
                temp = xmlupdate.DocumentElement["Page"]["ControlsState"]["crt_RunTime"]["Visible"].InnerText;
                if (!string.IsNullOrEmpty(temp))
                {
                    // The control's Visible flag drives the Enabled state.
                    TheRuntimeInfo.Enabled = bool.Parse(temp);
                }
                temp = xmlupdate.DocumentElement["Page"]["ControlsState"]["crt_RunTime"]["Unbounded"].InnerText;
                if (!string.IsNullOrEmpty(temp))
                {
                    TheRuntimeInfo.Unbounded = bool.Parse(temp);
                }
                temp = xmlupdate.DocumentElement["Page"]["ControlsState"]["crt_RunTime"]["CurrentValue"].InnerText;
                if (!string.IsNullOrEmpty(temp))
                {
                    TheRuntimeInfo.Value = double.Parse(temp);
                }


                // Now go through every control and remove the ones that are not
                // supposed to be updated. Also account for a single instance where
                // if we are supposed to hide a column, get rid of it as well
                List<XmlNode> nodesToDelete = new List<XmlNode>();
                // Nodes are gathered first and removed afterward, because removing children while
                // enumerating ChildNodes would disturb the iteration.
                foreach (XmlNode node in xmlupdate.DocumentElement["Page"]["ControlsState"].ChildNodes)
                {
                    // controlNames lists the controls this panel owns; every other control entry
                    // is dropped.
                    if (!controlNames.Contains(node.Name))
                        nodesToDelete.Add(node);
                    else if (ForceHideCM)
                    {
                        // These are the four column heater controls that HideCM also hides.
                        if (node.Name == "cl_ColumnTempName" ||
                            node.Name == "cl_ColumnTempUnits" ||
                            node.Name == "cwl_ColumnTempSetPoint" ||
                            node.Name == "crl_ColumnTempStatus")
                        {
                            nodesToDelete.Add(node);
                        }
                    }
                }
                foreach (XmlNode node in nodesToDelete)
                    xmlupdate.DocumentElement["Page"]["ControlsState"].RemoveChild(node);
                xn = xmlupdate;


            }
            // Runs on every update, even when no status XML came back, so the column controls stay
            // hidden.
            if (ForceHideCM)
            {
                HideCM();
            }
        }
        /// <summary>
        /// Hides the column name, units, setpoint and readback labels, marshalling to the UI thread
        /// first.
        /// </summary>
        private void HideCM()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new voidDelegate(HideCM));
                return;
            }
            cl_ColumnTempName.Visible = false;
            cl_ColumnTempUnits.Visible = false;
            cwl_ColumnTempSetPoint.Visible = false;
            crl_ColumnTempStatus.Visible = false;
        }

        /// <summary>
        /// This property always has the same value
        /// </summary>
        public override string Value
        {
            get
            {
                // The getter always returns "False" and the setter discards its input.
                return "False";
            }
            set
            {
            }
        }


        /// <summary>
        /// needed to adhere to an interface
        /// </summary>
        public override bool IsOffline { get { return Offline; } }
        /// <summary>
        /// needed to adhere to an interface
        /// </summary>
        public override bool IsExclusive { get { return Exclusive; } }

        /// <summary>
        /// needed to adhere to an interface
        /// </summary>
        public override  Control.ControlCollection SubControls { get { return this.Controls; } }

        /// <summary>
        /// Wired to cwl_SampleTempSetPoint; the edited value is cast to float and sent for this
        /// system.
        /// </summary>
        private void cwl_SampleTempSetPoint_ValueChanged(object sender, ControllerWritableLabel.ValueEventArgs e)
        {
            // Just send any wanted update to the instrument control
            InstrumentControl.SetSampleTemp(UpdatingPageControl.SystemName, (float)e.Value);

        }

        /// <summary>
        /// Wired to cwl_ColumnTempSetPoint; it forwards the new column setpoint the same way.
        /// </summary>
        private void cwl_ColumnTempSetPoint_ValueChanged(object sender, ControllerWritableLabel.ValueEventArgs e)
        {
            // Just send any wanted update to the instrument control
            InstrumentControl.SetColumnTemp(UpdatingPageControl.SystemName, (float)e.Value);

        }



    }
}

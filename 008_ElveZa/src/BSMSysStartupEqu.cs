/*
 * Keeps the final conditions of the ACQ-BSM startup XML node (flow rate, solvent lines A and B and
 * composition A) in step with the page's controls: assigning SettingXml reads them into the
 * controls, and each control's change handler writes its value back into the same node. The solvent
 * selectors show line 1 or 2 at selection 0 or 1. Every read and write sits in an empty catch, as on
 * the sibling pages.
 */
using System;
using System.ComponentModel;
using System.Xml;

using ElveZa.CompactUtilities;

namespace ElveZa
{
    /// <summary>Displays a set of interactive components for editing the binary solvent manager's equilibration settings.</summary>
    public class BSMSysStartupEqu : WizardPageControl
    {
        private IContainer components;
        private ControllerLabel cl_Title;
        private ControllerLabel cl_FlowRateName;
        private ControllerWritableLabel cwl_FlowRate;
        private ControllerLabel cl_FlowRateUnits;
        private ControllerLabel cl_SolventsName;
        private ControllerSelectorLabel csl_SolventA;
        private ControllerSelectorLabel csl_SolventB;
        private ControllerLabel cl_CompositionAName;
        private ControllerWritableLabel cwl_CompositionA;
        private ControllerLabel cl_CompositionAUnits;

        /// <summary>
        /// An XPath relative to the SettingXml node, used by the setter and by both change
        /// handlers.
        /// </summary>
        private string startupNodePath = string.Empty;

        /// <summary>Class constructor.</summary>
        public BSMSysStartupEqu()
        {
            //Set the instrument type and build the path to its startup settings
            this.InstrumentType = "ACQ-BSM";
            // For this page the path comes out as "StartupSettings/ACQ-BSM/Startup".
            this.startupNodePath = string.Format("StartupSettings/{0}/Startup", this.InstrumentType);

            InitializeComponent();
            Initialize();
        }

        /// <summary>Sets the page's setting file.</summary>
        public override System.Xml.XmlNode SettingXml
        {
            set
            {
                // The base setter runs first, because the lines below read the node back through
                // the SettingXml getter.
                base.SettingXml = value;
                try
                {
                    // A missing node, or a null SettingXml, throws inside the try, and the
                    // controls keep the values they had.
                    XmlNode startup = SettingXml.SelectSingleNode(startupNodePath);
                    cwl_FlowRate.Value = startup["FinalFlowRate"].InnerText;
                    // The stored line number is 1-based and the selector is 0-based, so a stored 2
                    // gives selection 1, which shows A2. A non-numeric value throws here, and
                    // because one try covers every read, the fields after it are left unread.
                    csl_SolventA.Selection = Convert.ToInt32(startup["FinalSolventA"].InnerText) - 1;
                    csl_SolventB.Selection = Convert.ToInt32(startup["FinalSolventB"].InnerText) - 1;
                    cwl_CompositionA.Value = startup["FinalCompositionA"].InnerText;
                }
                catch { }
            }
            get { return base.SettingXml; }
        }

        /// <summary>
        /// Writes a field's value into the element named after it: "cwl_FlowRate" writes
        /// FinalFlowRate.
        /// </summary>
        private void cwl_ValueChanged(object sender, ControllerWritableLabel.ValueEventArgs e)
        {
            try
            {
                ControllerWritableLabel cwl = (ControllerWritableLabel)sender;
                // The element name comes from the control's Name: cwl_CompositionA gives
                // FinalCompositionA. Renaming a control breaks the write silently, because the
                // catch swallows the missing element.
                SettingXml.SelectSingleNode(startupNodePath)["Final" + cwl.Name.Replace("cwl_", string.Empty)].InnerText = cwl.Value.ToString();
            }
            catch { }
        }

        /// <summary>
        /// Writes the chosen solvent line (selection + 1) into the element named after the selector:
        /// "csl_SolventB" writes FinalSolventB.
        /// </summary>
        private void csl_ValueChanged(object sender, ControllerSelectorLabel.ValueEventArgs e)
        {
            try
            {
                string element = "Final" + ((ControllerSelectorLabel)sender).Name.Replace("csl_", string.Empty);
                // This is the reverse of the -1 applied when reading: selection 0 stores "1" and
                // selection 1 stores "2".
                SettingXml.SelectSingleNode(startupNodePath)[element].InnerText = (e.Value + 1).ToString();
            }
            catch { }
        }

        /// <summary>Releases the unmanaged resources used by the System.Windows.Forms.Control and its child controls and optionally releases the managed resources.</summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container owns the labels built with it, so disposing it releases
            // them; it is null only if InitializeComponent never ran.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BSMSysStartupEqu));
            this.cl_Title = new ElveZa.ControllerLabel(this.components);
            this.cl_FlowRateName = new ElveZa.ControllerLabel(this.components);
            this.cwl_FlowRate = new ElveZa.ControllerWritableLabel();
            this.cl_FlowRateUnits = new ElveZa.ControllerLabel(this.components);
            this.cl_SolventsName = new ElveZa.ControllerLabel(this.components);
            this.csl_SolventA = new ElveZa.ControllerSelectorLabel(this.components);
            this.csl_SolventB = new ElveZa.ControllerSelectorLabel(this.components);
            this.cl_CompositionAName = new ElveZa.ControllerLabel(this.components);
            this.cwl_CompositionA = new ElveZa.ControllerWritableLabel();
            this.cl_CompositionAUnits = new ElveZa.ControllerLabel(this.components);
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
            // cl_FlowRateName
            // 
            this.cl_FlowRateName.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.cl_FlowRateName.BackStyle = ElveZa.BackgroundStyleType.Opaque;
            resources.ApplyResources(this.cl_FlowRateName, "cl_FlowRateName");
            this.cl_FlowRateName.FontStyle = ElveZa.FontStyleType.SmallFontBold;
            this.cl_FlowRateName.Name = "cl_FlowRateName";
            // 
            // cwl_FlowRate
            // 
            this.cwl_FlowRate.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.cwl_FlowRate.BackStyle = ElveZa.BackgroundStyleType.Opaque;
            this.cwl_FlowRate.ControlTabIndex = new System.Drawing.Point(0, 0);
            resources.ApplyResources(this.cwl_FlowRate, "cwl_FlowRate");
            this.cwl_FlowRate.FontStyle = ElveZa.FontStyleType.ReadingPressure;
            this.cwl_FlowRate.Maximum = 2;
            this.cwl_FlowRate.Minimum = 0;
            this.cwl_FlowRate.Name = "cwl_FlowRate";
            this.cwl_FlowRate.Precision = 3;
            this.cwl_FlowRate.RangeExceptionValue = System.Double.NaN;
            this.cwl_FlowRate.TabStop = false;
            this.cwl_FlowRate.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.cwl_FlowRate.UpdateText = true;
            this.cwl_FlowRate.ZeroIsOff = false;
            this.cwl_FlowRate.ValueChanged += new ElveZa.ControllerWritableLabel.ValueChangedEventHandler(this.cwl_ValueChanged);
            // 
            // cl_FlowRateUnits
            // 
            this.cl_FlowRateUnits.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.cl_FlowRateUnits.BackStyle = ElveZa.BackgroundStyleType.Opaque;
            resources.ApplyResources(this.cl_FlowRateUnits, "cl_FlowRateUnits");
            this.cl_FlowRateUnits.FontStyle = ElveZa.FontStyleType.SmallFontBold;
            this.cl_FlowRateUnits.Name = "cl_FlowRateUnits";
            // 
            // cl_SolventsName
            // 
            this.cl_SolventsName.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.cl_SolventsName.BackStyle = ElveZa.BackgroundStyleType.Opaque;
            resources.ApplyResources(this.cl_SolventsName, "cl_SolventsName");
            this.cl_SolventsName.FontStyle = ElveZa.FontStyleType.SmallFontBold;
            this.cl_SolventsName.Name = "cl_SolventsName";
            // 
            // csl_SolventA
            // 
            this.csl_SolventA.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.csl_SolventA.BackStyle = ElveZa.BackgroundStyleType.Opaque;
            this.csl_SolventA.ControlTabIndex = new System.Drawing.Point(0, 1);
            resources.ApplyResources(this.csl_SolventA, "csl_SolventA");
            this.csl_SolventA.FontStyle = ElveZa.FontStyleType.ReadingPressure;
            this.csl_SolventA.Items.Add("A1");
            this.csl_SolventA.Items.Add("A2");
            this.csl_SolventA.Name = "csl_SolventA";
            this.csl_SolventA.Selection = 0;
            this.csl_SolventA.UpdateText = true;
            this.csl_SolventA.ValueChanged += new ElveZa.ControllerSelectorLabel.ValueChangedEventHandler(this.csl_ValueChanged);
            // 
            // csl_SolventB
            // 
            this.csl_SolventB.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.csl_SolventB.BackStyle = ElveZa.BackgroundStyleType.Opaque;
            this.csl_SolventB.ControlTabIndex = new System.Drawing.Point(1, 1);
            resources.ApplyResources(this.csl_SolventB, "csl_SolventB");
            this.csl_SolventB.FontStyle = ElveZa.FontStyleType.ReadingPressure;
            this.csl_SolventB.Items.Add("B1");
            this.csl_SolventB.Items.Add("B2");
            this.csl_SolventB.Name = "csl_SolventB";
            this.csl_SolventB.Selection = 0;
            this.csl_SolventB.UpdateText = true;
            this.csl_SolventB.ValueChanged += new ElveZa.ControllerSelectorLabel.ValueChangedEventHandler(this.csl_ValueChanged);
            // 
            // cl_CompositionAName
            // 
            this.cl_CompositionAName.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.cl_CompositionAName.BackStyle = ElveZa.BackgroundStyleType.Opaque;
            resources.ApplyResources(this.cl_CompositionAName, "cl_CompositionAName");
            this.cl_CompositionAName.FontStyle = ElveZa.FontStyleType.SmallFontBold;
            this.cl_CompositionAName.Name = "cl_CompositionAName";
            // 
            // cwl_CompositionA
            // 
            this.cwl_CompositionA.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.cwl_CompositionA.BackStyle = ElveZa.BackgroundStyleType.Opaque;
            this.cwl_CompositionA.ControlTabIndex = new System.Drawing.Point(0, 2);
            resources.ApplyResources(this.cwl_CompositionA, "cwl_CompositionA");
            this.cwl_CompositionA.FontStyle = ElveZa.FontStyleType.ReadingPressure;
            this.cwl_CompositionA.Maximum = 100;
            this.cwl_CompositionA.Minimum = 0;
            this.cwl_CompositionA.Name = "cwl_CompositionA";
            this.cwl_CompositionA.Precision = 1;
            this.cwl_CompositionA.RangeExceptionValue = System.Double.NaN;
            this.cwl_CompositionA.TabStop = false;
            this.cwl_CompositionA.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.cwl_CompositionA.UpdateText = true;
            this.cwl_CompositionA.ZeroIsOff = false;
            this.cwl_CompositionA.ValueChanged += new ElveZa.ControllerWritableLabel.ValueChangedEventHandler(this.cwl_ValueChanged);
            // 
            // cl_CompositionAUnits
            // 
            this.cl_CompositionAUnits.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.cl_CompositionAUnits.BackStyle = ElveZa.BackgroundStyleType.Opaque;
            resources.ApplyResources(this.cl_CompositionAUnits, "cl_CompositionAUnits");
            this.cl_CompositionAUnits.FontStyle = ElveZa.FontStyleType.SmallFontBold;
            this.cl_CompositionAUnits.Name = "cl_CompositionAUnits";
            // 
            // BSMSysStartupEqu
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.cl_CompositionAUnits);
            this.Controls.Add(this.cwl_CompositionA);
            this.Controls.Add(this.cl_CompositionAName);
            this.Controls.Add(this.csl_SolventB);
            this.Controls.Add(this.csl_SolventA);
            this.Controls.Add(this.cl_SolventsName);
            this.Controls.Add(this.cl_FlowRateUnits);
            this.Controls.Add(this.cwl_FlowRate);
            this.Controls.Add(this.cl_FlowRateName);
            this.Controls.Add(this.cl_Title);
            this.Name = "BSMSysStartupEqu";
            resources.ApplyResources(this, "$this");
            this.Controls.SetChildIndex(this.cl_Title, 0);
            this.Controls.SetChildIndex(this.cl_FlowRateName, 0);
            this.Controls.SetChildIndex(this.cwl_FlowRate, 0);
            this.Controls.SetChildIndex(this.cl_FlowRateUnits, 0);
            this.Controls.SetChildIndex(this.cl_SolventsName, 0);
            this.Controls.SetChildIndex(this.csl_SolventA, 0);
            this.Controls.SetChildIndex(this.csl_SolventB, 0);
            this.Controls.SetChildIndex(this.cl_CompositionAName, 0);
            this.Controls.SetChildIndex(this.cwl_CompositionA, 0);
            this.Controls.SetChildIndex(this.cl_CompositionAUnits, 0);
            this.ResumeLayout(false);

        }

        #endregion
    }
}

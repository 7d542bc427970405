/*
 * Builds a start-up wizard: the constructor scans every loaded assembly for wizard page types
 * named with a module prefix plus "SysStartup" and sorts them into prime, characterization and
 * equilibration lists. Built-in pages fill any gaps, including the prime page defined here, which
 * edits four values under StartupSettings/ACQ-SM/Startup. Pages are ordered prime,
 * characterization, equilibration, then a detector page. XmlSettings hands one shared XmlNode to
 * every page, and each page writes its control changes straight back into that node. Reset loads
 * the first page's defaults on the calling thread and the rest on a background thread, and Finish
 * marks that start-up should begin.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace ElveZa
{
    /// <summary>
    /// Wizard page that edits the strong wash, weak wash and sample syringe prime flags and the
    /// strong wash cycle count, keeping its controls and the shared settings node in step in both
    /// directions.
    /// </summary>
    public class SMSysStartupPrime : CompactUtilities.WizardPageControl
    {
        private System.ComponentModel.IContainer components;
        private ControllerLabel cl_Title;
        private ControllerCheckBox ccb_StrongWash;
        private ControllerCheckBox ccb_WeakWash;
        private ControllerCheckBox ccb_SampleSyringe;
        private ControllerWritableLabel cwl_Cycles;
        private ControllerReadbackLabel DefaultLabel;
        private ControllerLabel cl_Cycles;
        private bool firstTimeActivated = true;
        string startupNodePath = string.Empty;

        public SMSysStartupPrime()
        {
            base.InstrumentType = "ACQ-SM";
            // InstrumentType must be set first, so the path becomes
            // "StartupSettings/ACQ-SM/Startup".
            startupNodePath = string.Format("StartupSettings/{0}/Startup", InstrumentType);
            InitializeComponent();
            Initialize();
        }

        protected override void OnPageActivated(EventArgs e)
        {
            if (firstTimeActivated)
            {
                firstTimeActivated = false;
            }
            base.OnPageActivated(e);
        }

        public override XmlNode SettingXml
        {
            get
            {
                return base.SettingXml;
            }
            set
            {
                // The base is assigned first because the reads below fetch the node back through
                // the SettingXml getter.
                base.SettingXml = value;

                // The reads run in order and share one try, so a missing element or text that
                // bool.Parse rejects stops the rest. For example, if PrimeStrongWash is absent,
                // the weak wash box is updated but the other three controls keep their previous
                // values.
                try
                {
                    ccb_WeakWash.Checked = bool.Parse(SettingXml.SelectSingleNode(startupNodePath)["PrimeWeakWash"].InnerText);
                    ccb_StrongWash.Checked = bool.Parse(SettingXml.SelectSingleNode(startupNodePath)["PrimeStrongWash"].InnerText);
                    ccb_SampleSyringe.Checked = bool.Parse(SettingXml.SelectSingleNode(startupNodePath)["PrimeSampleSyringe"].InnerText);
                    cwl_Cycles.Value = SettingXml.SelectSingleNode(startupNodePath)["PrimeStrongWashCycles"].InnerText;
                }
                catch { }
            }
        }


        /// <summary>
        /// Copies the cycle count into the node as text; the control limits it to whole numbers
        /// from 1 to 50.
        /// </summary>
        private void cwl_Cycles_ValueChanged(object sender, ControllerWritableLabel.ValueEventArgs e)
        {
            try
            {
                SettingXml.SelectSingleNode(startupNodePath)["PrimeStrongWashCycles"].InnerText = cwl_Cycles.Value.ToString();
            }
            catch { }
        }

        private void ccb_WeakWash_CheckStateChanged(object sender, EventArgs e)
        {
            try
            {
                // ToLower stores "true"/"false" rather than .NET's "True"/"False", matching the
                // form the other flags use.
                SettingXml.SelectSingleNode(startupNodePath)["PrimeWeakWash"].InnerText = ccb_WeakWash.Checked.ToString().ToLower();
            }
            catch { }
        }

        private void ccb_SampleSyringe_CheckStateChanged(object sender, EventArgs e)
        {
            try
            {
                SettingXml.SelectSingleNode(startupNodePath)["PrimeSampleSyringe"].InnerText = ccb_SampleSyringe.Checked.ToString().ToLower();
            }
            catch { }
        }


        private void ccb_StrongWash_CheckStateChanged(object sender, EventArgs e)
        {
            try
            {
                SettingXml.SelectSingleNode(startupNodePath)["PrimeStrongWash"].InnerText = ccb_StrongWash.Checked.ToString().ToLower();
            }
            catch { }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                if (components != null) components.Dispose();
            base.Dispose(disposing);
        }

        #region InitializeComponent
        /// <summary>
        /// Designer layout: all three prime boxes start checked, and the cycle field accepts 1 to
        /// 50 with no decimals and shows DefaultLabel inside it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SMSysStartupPrime));
            this.cl_Title = new ControllerLabel(this.components);
            this.ccb_StrongWash = new ControllerCheckBox(this.components);
            this.ccb_WeakWash = new ControllerCheckBox(this.components);
            this.ccb_SampleSyringe = new ControllerCheckBox(this.components);
            this.cwl_Cycles = new ControllerWritableLabel();
            this.DefaultLabel = new ControllerReadbackLabel(this.components);
            this.cl_Cycles = new ControllerLabel(this.components);
            this.cwl_Cycles.SuspendLayout();
            this.SuspendLayout();
            // 
            // cl_Title
            // 
            this.cl_Title.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.cl_Title.BackStyle = BackgroundStyleType.Rectangle;
            resources.ApplyResources(this.cl_Title, "cl_Title");
            this.cl_Title.FontStyle = FontStyleType.Bold;
            this.cl_Title.Name = "cl_Title";
            // 
            // ccb_StrongWash
            // 
            this.ccb_StrongWash.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.ccb_StrongWash.BackStyle = BackgroundStyleType.Rectangle;
            this.ccb_StrongWash.Checked = true;
            this.ccb_StrongWash.CheckState = System.Windows.Forms.CheckState.Checked;

            // Position Data
            ccb_StrongWash.ControlTabIndex = new System.Drawing.Point(0, 0);
            ccb_StrongWash.Editing = false;

            resources.ApplyResources(this.ccb_StrongWash, "ccb_StrongWash");
            this.ccb_StrongWash.FontStyle = FontStyleType.Underline;

            this.ccb_StrongWash.Name = "ccb_StrongWash";
            this.ccb_StrongWash.TabStop = false;
            this.ccb_StrongWash.Value = "true";
            this.ccb_StrongWash.CheckStateChanged += new System.EventHandler(this.ccb_StrongWash_CheckStateChanged);


            // 
            // ccb_WeakWash
            // 
            this.ccb_WeakWash.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.ccb_WeakWash.BackStyle = BackgroundStyleType.Rectangle;
            this.ccb_WeakWash.Checked = true;
            this.ccb_WeakWash.CheckState = System.Windows.Forms.CheckState.Checked;

            // Position Data
            ccb_WeakWash.ControlTabIndex = new System.Drawing.Point(1, 0);
            ccb_WeakWash.Editing = false;

            resources.ApplyResources(this.ccb_WeakWash, "ccb_WeakWash");
            this.ccb_WeakWash.FontStyle = FontStyleType.Underline;
            this.ccb_WeakWash.Name = "ccb_WeakWash";
            this.ccb_WeakWash.TabStop = false;
            this.ccb_WeakWash.Value = "true";
            this.ccb_WeakWash.CheckStateChanged += new System.EventHandler(this.ccb_WeakWash_CheckStateChanged);


            // 
            // ccb_SampleSyringe
            // 
            this.ccb_SampleSyringe.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.ccb_SampleSyringe.BackStyle = BackgroundStyleType.Rectangle;
            this.ccb_SampleSyringe.Checked = true;
            this.ccb_SampleSyringe.CheckState = System.Windows.Forms.CheckState.Checked;

            // Position Data
            ccb_SampleSyringe.ControlTabIndex = new System.Drawing.Point(1, 1);
            ccb_SampleSyringe.Editing = false;

            resources.ApplyResources(this.ccb_SampleSyringe, "ccb_SampleSyringe");
            this.ccb_SampleSyringe.FontStyle = FontStyleType.Underline;
            this.ccb_SampleSyringe.Name = "ccb_SampleSyringe";
            this.ccb_SampleSyringe.TabStop = false;
            this.ccb_SampleSyringe.Value = "true";
            this.ccb_SampleSyringe.CheckStateChanged += new System.EventHandler(this.ccb_SampleSyringe_CheckStateChanged);


            // 
            // cwl_Cycles
            // 
            this.cwl_Cycles.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.cwl_Cycles.BackStyle = BackgroundStyleType.Rectangle;
            this.cwl_Cycles.Controls.Add(this.DefaultLabel);

            // Position Data
            cwl_Cycles.ControlTabIndex = new System.Drawing.Point(0, 1);
            resources.ApplyResources(this.cwl_Cycles, "cwl_Cycles");

            this.cwl_Cycles.FontStyle = FontStyleType.Italic;

            // Limits Data
            cwl_Cycles.Maximum = 50D;
            cwl_Cycles.Minimum = 1D;

            this.cwl_Cycles.Name = "cwl_Cycles";
            cwl_Cycles.Precision = 0;
            cwl_Cycles.RangeExceptionValue = System.Double.NaN;
            this.cwl_Cycles.TabStop = false;
            this.cwl_Cycles.TextAlign = System.Drawing.ContentAlignment.TopRight;

            this.cwl_Cycles.UpdateText = true;
            cwl_Cycles.ZeroIsOff = false;
            this.cwl_Cycles.ValueChanged += new ControllerWritableLabel.ValueChangedEventHandler(this.cwl_Cycles_ValueChanged);
            // 
            // DefaultLabel
            // 
            resources.ApplyResources(this.DefaultLabel, "DefaultLabel");
            this.DefaultLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.DefaultLabel.BackStyle = BackgroundStyleType.Rectangle;
            this.DefaultLabel.FontStyle = FontStyleType.Italic;
            this.DefaultLabel.ForeColor = System.Drawing.Color.Blue;
            this.DefaultLabel.Name = "DefaultLabel";
            this.DefaultLabel.UpdateText = false;
            // 
            // cl_Cycles
            // 
            this.cl_Cycles.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.cl_Cycles.BackStyle = BackgroundStyleType.Rectangle;
            resources.ApplyResources(this.cl_Cycles, "cl_Cycles");
            this.cl_Cycles.FontStyle = FontStyleType.Underline;
            this.cl_Cycles.Name = "cl_Cycles";
            // 
            // SMSysStartupPrime
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.cl_Cycles);
            this.Controls.Add(this.cwl_Cycles);
            this.Controls.Add(this.ccb_SampleSyringe);
            this.Controls.Add(this.ccb_WeakWash);
            this.Controls.Add(this.ccb_StrongWash);
            this.Controls.Add(this.cl_Title);
            this.Name = "SMSysStartupPrime";
            resources.ApplyResources(this, "$this");
            this.Controls.SetChildIndex(this.cl_Title, 0);
            this.Controls.SetChildIndex(this.ccb_StrongWash, 0);
            this.Controls.SetChildIndex(this.ccb_WeakWash, 0);
            this.Controls.SetChildIndex(this.ccb_SampleSyringe, 0);
            this.Controls.SetChildIndex(this.cwl_Cycles, 0);
            this.Controls.SetChildIndex(this.cl_Cycles, 0);
            this.cwl_Cycles.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }

    /// <summary>
    /// Wizard form whose page list is assembled at construction from the installed modules, with
    /// standard pages added where a module supplies none.
    /// </summary>
    public class SysStartupWizardForm : CompactUtilities.WizardBaseForm
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// One node shared by reference with every page, so edits on any page land in the same
        /// document.
        /// </summary>
        private XmlNode _XmlSettings;
        /// <summary>
        /// False after Reset and true only after Finish, so callers can tell a completed wizard
        /// from a cancelled one.
        /// </summary>
        private bool _BeginSystemStartup;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                if (components != null) components.Dispose();
            base.Dispose(disposing);
        }

        #region InitializeComponent
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SysStartupWizardForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(320, 240);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SysStartupWizardForm";



            this.ResumeLayout(false);
        }
        #endregion
        /// <summary>
        /// Chains to the main constructor with no settings; pages get a node only when XmlSettings
        /// is assigned.
        /// </summary>
        public SysStartupWizardForm()
            : this(null)
        {
        }

        public SysStartupWizardForm(System.Xml.XmlNode xmlsettings)
        {
            InitializeComponent();
            Text = Resources.GetString("Wizard_SystemStartup");

            System.Collections.Generic.List<CompactUtilities.WizardPageControl> prime = new System.Collections.Generic.List<CompactUtilities.WizardPageControl>();
            System.Collections.Generic.List<CompactUtilities.WizardPageControl> equ = new System.Collections.Generic.List<CompactUtilities.WizardPageControl>();
            System.Collections.Generic.List<CompactUtilities.WizardPageControl> charVol = new System.Collections.Generic.List<CompactUtilities.WizardPageControl>();
            bool smSupport = false;
            bool smPrimeSupport = false;
            bool smEquSupport = false;
            bool smCharSup = false;
            bool bsmSupport = false;
            bool bsmPrimeSupport = false;
            bool bsmEquSupport = false;

            string prefix;
            IdentityInfo identity;
            string prefixClassType;
            Type[] types;
            string typeName;
            foreach (System.Reflection.Assembly asm in CompactUtilities.BaseForm.LoadedAssemblies.Values)
            {
                // The module prefix is the assembly name without "Control", e.g. "SMControl" gives
                // "SM", unless a valid identity supplies its own prefix.
                prefix = asm.GetName().Name.Replace("Control", string.Empty);
                identity = IdentityInfo.GetIdentity(asm);
                if (identity != null && identity.IsValid)
                {
                    prefixClassType = identity.LCCSysStartupClassPrefix;
                    if (!string.IsNullOrEmpty(prefixClassType))
                        prefix = prefixClassType;
                }
                if (prefix == "SM")
                    smSupport = true;
                else if (prefix == "BSM")
                    bsmSupport = true;

                types = asm.GetTypes();
                foreach (Type type in types)
                {
                    typeName = type.Name;
                    // A page qualifies if its name contains prefix + "SysStartup" and it derives
                    // from WizardPageControl. The later searches start at index 10, so for
                    // "SMSysStartupPrime" the match on "Prime" is at 12. Prime is tested before
                    // Equ and Char, so the first match wins, and a qualifying type matching none
                    // of them is skipped.
                    if (typeName.IndexOf(prefix + "SysStartup") >= 0 && type.IsSubclassOf(typeof(CompactUtilities.WizardPageControl)))
                    {
                        if (typeName.IndexOf("Prime", 10, StringComparison.InvariantCultureIgnoreCase) >= 0)
                        {
                            prime.Add((CompactUtilities.WizardPageControl)(asm.CreateInstance(type.FullName)));
                            if (prefix == "SM")
                                smPrimeSupport = true;
                            else if (prefix == "BSM")
                                bsmPrimeSupport = true;
                        }
                        else if (typeName.IndexOf("Equ", 10, StringComparison.InvariantCultureIgnoreCase) >= 0)
                        {
                            equ.Add((CompactUtilities.WizardPageControl)(asm.CreateInstance(type.FullName)));
                            if (prefix == "SM")
                                smEquSupport = true;
                            else if (prefix == "BSM")
                                bsmEquSupport = true;
                        }
                        else if (typeName.IndexOf("Char", 10, StringComparison.InvariantCultureIgnoreCase) >= 0)
                        {
                            charVol.Add((CompactUtilities.WizardPageControl)(asm.CreateInstance(type.FullName)));
                            if (prefix == "SM")
                                smCharSup = true;
                        }
                    }
                }
            }

            // A standard page is added only when a module is present but supplied no page of that
            // kind.
            if (smSupport == true && smPrimeSupport == false)
                Pages.Add(new SMSysStartupPrime());
            if (bsmSupport == true && bsmPrimeSupport == false)
                Pages.Add(new BSMSysStartupPrime());

            // Order in the wizard: fallback prime pages, module prime pages, characterization,
            // fallback equilibration, module equilibration.
            foreach (CompactUtilities.WizardPageControl wpc in prime)
                Pages.Add(wpc);

            foreach (CompactUtilities.WizardPageControl wpc in charVol)
                Pages.Add(wpc);
            if (smSupport == true && smCharSup == false)
                Pages.Add(new SMSysStartupCharVol());

            if (smSupport == true && smEquSupport == false)
                Pages.Add(new SMSysStartupEqu());
            if (bsmSupport == true && bsmEquSupport == false)
                Pages.Add(new BSMSysStartupEqu());

            foreach (CompactUtilities.WizardPageControl wpc in equ)
                Pages.Add(wpc);

            // Starts true so the detector page is still added when the query throws or its reply
            // cannot be parsed.
            bool hasDetectors = true;
            {
                try
                {
                    string detectorsInfo = SystemInterface.InstrumentControl.GetDetectorsInfo(CompactUtilities.InstrumentPageInterface.TheSystemName);
                    using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(new System.IO.StringReader(detectorsInfo)))
                    {
                        // Takes the text of the first HasDetectors element; text bool.Parse
                        // rejects goes to the catch and leaves the value true.
                        reader.ReadToFollowing("HasDetectors");
                        hasDetectors = bool.Parse(reader.ReadElementContentAsString());
                    }
                }
                catch { }
                if (hasDetectors)
                    Pages.Add(new MiscSysStartupEqu());
            }

            // Called only after the page list is complete.
            Initialize();
            // A node given here goes to the pages as XmlSettings hands it to them.
            if (xmlsettings != null)
                XmlSettings = xmlsettings;

            TopMost = true;
        }

        public System.Xml.XmlNode XmlSettings
        {
            get { return _XmlSettings; }
            set
            {
                _XmlSettings = value;
                // Every page receives the same node reference, not a copy.
                foreach (CompactUtilities.WizardPageControl wpc in Pages)
                    wpc.SettingXml = _XmlSettings;
            } //set
        }

        public bool BeginSystemStartup
        {
            get { return _BeginSystemStartup; }
        }

        public override void Reset()
        {
            // Needs at least one page. The first page's defaults are loaded before this method
            // returns.
            string vectorDefaults = SystemInterface.InstrumentControl.GetPageControlDefaultsXml(CompactUtilities.UpdatingPageControl.SystemName, this.Pages[0].Name);
            this.Pages[0].UpdateUserControls(vectorDefaults);
            // The remaining pages load on a background thread so the wizard does not wait for
            // them, and the thread does not keep the process alive.
            System.Threading.Thread updateVectors = new System.Threading.Thread(updateDefaultControlValues);
            updateVectors.IsBackground = true;
            updateVectors.Start();
            _BeginSystemStartup = false;
            base.Reset();
        }

        protected override void Finish()
        {
            _BeginSystemStartup = true;
            base.Finish();
        }

        #region updateDefaultControlValues
        /// <summary>
        /// Fetches each page's defaults on the worker thread; an exception ends the loop, so later
        /// pages keep their current values.
        /// </summary>
        private void updateDefaultControlValues()
        {
            try
            {
                for (int i = 1; i < this.Pages.Count; i++)  // start at 1 as we don't want to update the system vector control defaults a second time
                {
                    string defaults;
                    CompactUtilities.WizardPageControl wpc = Pages[i];
                    defaults = SystemInterface.InstrumentControl.GetPageControlDefaultsXml(CompactUtilities.UpdatingPageControl.SystemName, wpc.Name);
                    // BeginInvoke queues the update on the page's UI thread without waiting, so
                    // updates may apply after Reset returns.
                    if (wpc.InvokeRequired)
                        wpc.BeginInvoke(new StringDelegate(wpc.UpdateUserControls), new object[] { defaults });
                    else
                        wpc.UpdateUserControls(defaults);
                }
            }
            catch { }
        }
        /// <summary>
        /// Matches UpdateUserControls(string) so it can be passed to BeginInvoke.
        /// </summary>
        private delegate void StringDelegate(string value);
        #endregion
    }
}

namespace ElveZa
{
    public class SysStartupCharVol : ElveZa.CompactUtilities.WizardPageControl
    {
        #region Private Fields (16) 

        private System.ComponentModel.IContainer components = default(System.ComponentModel.IContainer);
        private ElveZa.ControllerLabel cl_Title;
        private ElveZa.ControllerCheckBox ccb_Needle;
        private ElveZa.ControllerCheckBox ccb_Seal;
        private System.Windows.Forms.Panel panel2;
        private ElveZa.ControllerReadbackLabel crl_SampleSyringeSize;
        private ElveZa.ControllerReadbackLabel crl_NeedleSize;
        private ElveZa.ControllerReadbackLabel crl_LoopSize;
        private ElveZa.ControllerLabel cl_SampleSyringeSizeUnits;
        private ElveZa.ControllerLabel cl_NeedleSizeUnits;
        private ElveZa.ControllerLabel cl_LoopSizeUnits;
        private ElveZa.ControllerLabel controllerLabel1;
        private ElveZa.ControllerLabel controllerLabel2;
        private ElveZa.ControllerLabel controllerLabel3;
        private ElveZa.ControllerLabel controllerLabel4;
        private bool firstTimeActivated = true;

        #endregion Private Fields 

        #region Public Constructors (1) 

        public SysStartupCharVol()
        {
            InitializeComponent();
            this.Initialize();
        }

        #endregion Public Constructors 

        #region Protected Overrides (1) 

        protected override void OnPageActivated(System.EventArgs e)
        {
            if (firstTimeActivated)
            {
                firstTimeActivated = false;
            }
            base.OnPageActivated(e);
        }

        #endregion Protected Overrides 

        #region Protected Overrides (1) 

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Protected Overrides 

        #region Private Methods (1) 

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ElveZa.SysStartupCharVol));
            this.cl_Title = new ElveZa.ControllerLabel(this.components);
            this.ccb_Needle = new ElveZa.ControllerCheckBox(this.components);
            this.ccb_Seal = new ElveZa.ControllerCheckBox(this.components);
            this.panel2 = new System.Windows.Forms.Panel();
            this.crl_SampleSyringeSize = new ElveZa.ControllerReadbackLabel(this.components);
            this.crl_NeedleSize = new ElveZa.ControllerReadbackLabel(this.components);
            this.crl_LoopSize = new ElveZa.ControllerReadbackLabel(this.components);
            this.cl_SampleSyringeSizeUnits = new ElveZa.ControllerLabel(this.components);
            this.cl_NeedleSizeUnits = new ElveZa.ControllerLabel(this.components);
            this.cl_LoopSizeUnits = new ElveZa.ControllerLabel(this.components);
            this.controllerLabel1 = new ElveZa.ControllerLabel(this.components);
            this.controllerLabel2 = new ElveZa.ControllerLabel(this.components);
            this.controllerLabel3 = new ElveZa.ControllerLabel(this.components);
            this.controllerLabel4 = new ElveZa.ControllerLabel(this.components);
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // cl_Title
            // 
            this.cl_Title.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);
            this.cl_Title.BackStyle = ElveZa.BackgroundStyleType.Transparent;
            resources.ApplyResources(this.cl_Title, "cl_Title");
            this.cl_Title.FontStyle = ElveZa.FontStyleType.Bold;
            this.cl_Title.Name = "cl_Title";
            // 
            // ccb_Needle
            // 
            this.ccb_Needle.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);
            this.ccb_Needle.BackStyle = ElveZa.BackgroundStyleType.Transparent;
            this.ccb_Needle.ControlTabIndex = new System.Drawing.Point(0, 1);
            this.ccb_Needle.Editing = false;
            resources.ApplyResources(this.ccb_Needle, "ccb_Needle");
            this.ccb_Needle.FontStyle = ElveZa.FontStyleType.Regular;
            this.ccb_Needle.Name = "ccb_Needle";
            this.ccb_Needle.TabStop = false;
            this.ccb_Needle.Value = "false";
            // 
            // ccb_Seal
            // 
            this.ccb_Seal.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);
            this.ccb_Seal.BackStyle = ElveZa.BackgroundStyleType.Transparent;
            this.ccb_Seal.ControlTabIndex = new System.Drawing.Point(0, 0);
            this.ccb_Seal.Editing = false;
            resources.ApplyResources(this.ccb_Seal, "ccb_Seal");
            this.ccb_Seal.FontStyle = ElveZa.FontStyleType.Regular;
            this.ccb_Seal.Name = "ccb_Seal";
            this.ccb_Seal.TabStop = false;
            this.ccb_Seal.Value = "false";
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.FromArgb(226, 234, 243);
            this.panel2.Controls.Add(this.crl_SampleSyringeSize);
            this.panel2.Controls.Add(this.crl_NeedleSize);
            this.panel2.Controls.Add(this.crl_LoopSize);
            this.panel2.Controls.Add(this.cl_SampleSyringeSizeUnits);
            this.panel2.Controls.Add(this.cl_NeedleSizeUnits);
            this.panel2.Controls.Add(this.cl_LoopSizeUnits);
            this.panel2.Controls.Add(this.controllerLabel1);
            this.panel2.Controls.Add(this.controllerLabel2);
            this.panel2.Controls.Add(this.controllerLabel3);
            this.panel2.Controls.Add(this.controllerLabel4);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // crl_SampleSyringeSize
            // 
            this.crl_SampleSyringeSize.BackColor = System.Drawing.Color.FromArgb(226, 234, 243);
            this.crl_SampleSyringeSize.BackStyle = ElveZa.BackgroundStyleType.Opaque;
            resources.ApplyResources(this.crl_SampleSyringeSize, "crl_SampleSyringeSize");
            this.crl_SampleSyringeSize.FontStyle = ElveZa.FontStyleType.Regular;
            this.crl_SampleSyringeSize.Name = "crl_SampleSyringeSize";
            this.crl_SampleSyringeSize.UpdateText = true;
            // 
            // crl_NeedleSize
            // 
            this.crl_NeedleSize.BackColor = System.Drawing.Color.FromArgb(226, 234, 243);
            this.crl_NeedleSize.BackStyle = ElveZa.BackgroundStyleType.Opaque;
            resources.ApplyResources(this.crl_NeedleSize, "crl_NeedleSize");
            this.crl_NeedleSize.FontStyle = ElveZa.FontStyleType.Regular;
            this.crl_NeedleSize.Name = "crl_NeedleSize";
            this.crl_NeedleSize.UpdateText = true;
            // 
            // crl_LoopSize
            // 
            this.crl_LoopSize.BackColor = System.Drawing.Color.FromArgb(226, 234, 243);
            this.crl_LoopSize.BackStyle = ElveZa.BackgroundStyleType.Opaque;
            resources.ApplyResources(this.crl_LoopSize, "crl_LoopSize");
            this.crl_LoopSize.FontStyle = ElveZa.FontStyleType.Regular;
            this.crl_LoopSize.Name = "crl_LoopSize";
            this.crl_LoopSize.UpdateText = true;
            // 
            // cl_SampleSyringeSizeUnits
            // 
            this.cl_SampleSyringeSizeUnits.BackColor = System.Drawing.Color.FromArgb(226, 234, 243);
            this.cl_SampleSyringeSizeUnits.BackStyle = ElveZa.BackgroundStyleType.Opaque;
            resources.ApplyResources(this.cl_SampleSyringeSizeUnits, "cl_SampleSyringeSizeUnits");
            this.cl_SampleSyringeSizeUnits.FontStyle = ElveZa.FontStyleType.Italic;
            this.cl_SampleSyringeSizeUnits.Name = "cl_SampleSyringeSizeUnits";
            // 
            // cl_NeedleSizeUnits
            // 
            this.cl_NeedleSizeUnits.BackColor = System.Drawing.Color.FromArgb(226, 234, 243);
            this.cl_NeedleSizeUnits.BackStyle = ElveZa.BackgroundStyleType.Opaque;
            resources.ApplyResources(this.cl_NeedleSizeUnits, "cl_NeedleSizeUnits");
            this.cl_NeedleSizeUnits.FontStyle = ElveZa.FontStyleType.Italic;
            this.cl_NeedleSizeUnits.Name = "cl_NeedleSizeUnits";
            // 
            // cl_LoopSizeUnits
            // 
            this.cl_LoopSizeUnits.BackColor = System.Drawing.Color.FromArgb(226, 234, 243);
            this.cl_LoopSizeUnits.BackStyle = ElveZa.BackgroundStyleType.Opaque;
            resources.ApplyResources(this.cl_LoopSizeUnits, "cl_LoopSizeUnits");
            this.cl_LoopSizeUnits.FontStyle = ElveZa.FontStyleType.Italic;
            this.cl_LoopSizeUnits.Name = "cl_LoopSizeUnits";
            // 
            // controllerLabel1
            // 
            this.controllerLabel1.BackColor = System.Drawing.Color.FromArgb(226, 234, 243);
            this.controllerLabel1.BackStyle = ElveZa.BackgroundStyleType.Opaque;
            resources.ApplyResources(this.controllerLabel1, "controllerLabel1");
            this.controllerLabel1.FontStyle = ElveZa.FontStyleType.Italic;
            this.controllerLabel1.Name = "controllerLabel1";
            // 
            // controllerLabel2
            // 
            this.controllerLabel2.BackColor = System.Drawing.Color.FromArgb(226, 234, 243);
            this.controllerLabel2.BackStyle = ElveZa.BackgroundStyleType.Opaque;
            resources.ApplyResources(this.controllerLabel2, "controllerLabel2");
            this.controllerLabel2.FontStyle = ElveZa.FontStyleType.Italic;
            this.controllerLabel2.Name = "controllerLabel2";
            // 
            // controllerLabel3
            // 
            this.controllerLabel3.BackColor = System.Drawing.Color.FromArgb(226, 234, 243);
            this.controllerLabel3.BackStyle = ElveZa.BackgroundStyleType.Opaque;
            resources.ApplyResources(this.controllerLabel3, "controllerLabel3");
            this.controllerLabel3.FontStyle = ElveZa.FontStyleType.Italic;
            this.controllerLabel3.Name = "controllerLabel3";
            // 
            // controllerLabel4
            // 
            this.controllerLabel4.BackColor = System.Drawing.Color.FromArgb(226, 234, 243);
            this.controllerLabel4.BackStyle = ElveZa.BackgroundStyleType.Opaque;
            resources.ApplyResources(this.controllerLabel4, "controllerLabel4");
            this.controllerLabel4.FontStyle = ElveZa.FontStyleType.Italic;
            this.controllerLabel4.Name = "controllerLabel4";
            // 
            // SysStartupCharVol
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.ccb_Needle);
            this.Controls.Add(this.ccb_Seal);
            this.Controls.Add(this.cl_Title);
            this.Name = "SysStartupCharVol";
            resources.ApplyResources(this, "$this");
            this.Controls.SetChildIndex(this.cl_Title, 0);
            this.Controls.SetChildIndex(this.ccb_Seal, 0);
            this.Controls.SetChildIndex(this.ccb_Needle, 0);
            this.Controls.SetChildIndex(this.panel2, 0);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion Private Methods 
    }
}

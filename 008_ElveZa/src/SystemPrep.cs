namespace ElveZa
{
    public class SystemPrep : ElveZa.CompactUtilities.ActionPageControl
    {
        #region Private Fields (6) 

        private System.ComponentModel.IContainer components = default(System.ComponentModel.IContainer);
        private ElveZa.ControllerRadioButton crb_A;
        private ElveZa.ControllerRadioButton crb_B;
        private ElveZa.ControllerRadioButton crb_Both;
        private ElveZa.ControllerLabel cl_SolventLines;
        private ElveZa.ControllerLabel cl_Title;

        #endregion Private Fields 

        #region Public Constructors (1) 

        public SystemPrep()
        {
            InitializeComponent();
            this.Initialize();
        }

        #endregion Public Constructors 

        #region Public Overrides (1) 

        public override void ApplyChanges()
        {
            int lines = 0;
            if (this.crb_A.Checked)
            {
                lines = 1;
            }
            else if (this.crb_B.Checked)
            {
                lines = 2;
            }
            else if (this.crb_Both.Checked)
            {
                lines = 3;
            }
            else
            {
                lines = 0;
            }

            ElveZa.SystemInterface.InstrumentControl.SystemPrep(ElveZa.CompactUtilities.UpdatingPageControl.SystemName, lines);
            base.ApplyChanges();
        }

        #endregion Public Overrides 

        #region Methods (3) 

        private void Control_GotFocus(object sender, System.EventArgs e)
        {
            IWritableControl control = (IWritableControl)sender;
            control.SetControlValue(-1);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ElveZa.SystemPrep));
            this.crb_A = new ElveZa.ControllerRadioButton(this.components);
            this.crb_B = new ElveZa.ControllerRadioButton(this.components);
            this.crb_Both = new ElveZa.ControllerRadioButton(this.components);
            this.cl_SolventLines = new ElveZa.ControllerLabel(this.components);
            this.cl_Title = new ElveZa.ControllerLabel(this.components);
            this.SuspendLayout();
            // 
            // crb_A
            // 
            this.crb_A.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);
            this.crb_A.BackStyle = ElveZa.BackgroundStyleType.Transparent;
            this.crb_A.Checked = true;
            this.crb_A.ControlTabIndex = new System.Drawing.Point(0, 0);
            this.crb_A.Editing = false;
            resources.ApplyResources(this.crb_A, "crb_A");
            this.crb_A.FontStyle = ElveZa.FontStyleType.Regular;
            this.crb_A.Name = "crb_A";
            this.crb_A.Value = "true";
            this.crb_A.GotFocus += new System.EventHandler(this.Control_GotFocus);
            // 
            // crb_B
            // 
            this.crb_B.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);
            this.crb_B.BackStyle = ElveZa.BackgroundStyleType.Transparent;
            this.crb_B.ControlTabIndex = new System.Drawing.Point(0, 1);
            this.crb_B.Editing = false;
            resources.ApplyResources(this.crb_B, "crb_B");
            this.crb_B.FontStyle = ElveZa.FontStyleType.Regular;
            this.crb_B.Name = "crb_B";
            this.crb_B.TabStop = false;
            this.crb_B.Value = "false";
            this.crb_B.GotFocus += new System.EventHandler(this.Control_GotFocus);
            // 
            // crb_Both
            // 
            this.crb_Both.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);
            this.crb_Both.BackStyle = ElveZa.BackgroundStyleType.Transparent;
            this.crb_Both.ControlTabIndex = new System.Drawing.Point(0, 2);
            this.crb_Both.Editing = false;
            resources.ApplyResources(this.crb_Both, "crb_Both");
            this.crb_Both.FontStyle = ElveZa.FontStyleType.Regular;
            this.crb_Both.Name = "crb_Both";
            this.crb_Both.TabStop = false;
            this.crb_Both.Value = "false";
            this.crb_Both.GotFocus += new System.EventHandler(this.Control_GotFocus);
            // 
            // cl_SolventLines
            // 
            this.cl_SolventLines.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);
            this.cl_SolventLines.BackStyle = ElveZa.BackgroundStyleType.Transparent;
            resources.ApplyResources(this.cl_SolventLines, "cl_SolventLines");
            this.cl_SolventLines.FontStyle = ElveZa.FontStyleType.Bold;
            this.cl_SolventLines.Name = "cl_SolventLines";
            // 
            // cl_Title
            // 
            this.cl_Title.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);
            this.cl_Title.BackStyle = ElveZa.BackgroundStyleType.Transparent;
            resources.ApplyResources(this.cl_Title, "cl_Title");
            this.cl_Title.FontStyle = ElveZa.FontStyleType.Bold;
            this.cl_Title.Name = "cl_Title";
            // 
            // SystemPrep
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.cl_Title);
            this.Controls.Add(this.cl_SolventLines);
            this.Controls.Add(this.crb_Both);
            this.Controls.Add(this.crb_B);
            this.Controls.Add(this.crb_A);
            this.Name = "SystemPrep";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);

        }

        #endregion Methods 
    }
}

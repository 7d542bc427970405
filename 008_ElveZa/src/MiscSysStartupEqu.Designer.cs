namespace ElveZa
{
    partial class MiscSysStartupEqu
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MiscSysStartupEqu));
            this.cl_Title = new ControllerLabel(this.components);
            this.cl_LampState = new ControllerLabel(this.components);
            this.csl_LampState = new ControllerSelectorLabel(this.components);
            this.SuspendLayout();
            // 
            // cl_Title
            // 
            this.cl_Title.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.cl_Title.BackStyle = ElveZa.BackgroundStyleType.Solid;
            resources.ApplyResources(this.cl_Title, "cl_Title");
            this.cl_Title.FontStyle = ElveZa.FontStyleType.TitleBar;
            this.cl_Title.Name = "cl_Title";
            // 
            // cl_LampState
            // 
            this.cl_LampState.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.cl_LampState.BackStyle = ElveZa.BackgroundStyleType.Solid;
            resources.ApplyResources(this.cl_LampState, "cl_LampState");
            this.cl_LampState.FontStyle = ElveZa.FontStyleType.Y84;
            this.cl_LampState.Name = "cl_LampState";
            // 
            // csl_LampState
            // 
            this.csl_LampState.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.csl_LampState.BackStyle = ElveZa.BackgroundStyleType.Solid;
            this.csl_LampState.ControlTabIndex = new System.Drawing.Point(0, 0);
            resources.ApplyResources(this.csl_LampState, "csl_LampState");
            this.csl_LampState.FontStyle = ElveZa.FontStyleType.Y68;
            this.csl_LampState.Items.Add(resources.GetString("csl_LampState.Items"));
            this.csl_LampState.Items.Add(resources.GetString("csl_LampState.Items1"));
            this.csl_LampState.Name = "csl_LampState";
            this.csl_LampState.Selection = 0;
            this.csl_LampState.UpdateText = true;
            this.csl_LampState.ValueChanged += new ControllerSelectorLabel.ValueChangedEventHandler(this.csl_LampState_ValueChanged);
            // 
            // MiscSysStartupEqu
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.csl_LampState);
            this.Controls.Add(this.cl_LampState);
            this.Controls.Add(this.cl_Title);
            this.Name = "MiscSysStartupEqu";
            resources.ApplyResources(this, "$this");
            this.Controls.SetChildIndex(this.cl_Title, 0);
            this.Controls.SetChildIndex(this.cl_LampState, 0);
            this.Controls.SetChildIndex(this.csl_LampState, 0);
            this.ResumeLayout(false);

        }

        #endregion

        private ControllerLabel cl_Title;
        private ControllerLabel cl_LampState;
        private ControllerSelectorLabel csl_LampState;

    }
}

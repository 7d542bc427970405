namespace ElveZa
{
    partial class SMSystemControl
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
            this.components = new System.ComponentModel.Container();
            this.cwl_SampleTempSetPoint = new ControllerWritableLabel();
            this.DefaultLabel = new ControllerReadbackLabel(this.components);
            this.cwl_ColumnTempSetPoint = new ControllerWritableLabel();
            this.columnTempDefaultLabel = new ControllerReadbackLabel(this.components);
            this.crl_SampleTempStatus = new ControllerReadbackLabel(this.components);
            this.crl_ColumnTempStatus = new ControllerReadbackLabel(this.components);
            this.cl_SampleTempUnits = new ControllerLabel(this.components);
            this.cl_ColumnTempUnits = new ControllerLabel(this.components);
            this.cl_SampleTempName = new ControllerLabel(this.components);
            this.cl_ColumnTempName = new ControllerLabel(this.components);
            this.cwl_SampleTempSetPoint.SuspendLayout();
            this.cwl_ColumnTempSetPoint.SuspendLayout();
            this.SuspendLayout();
            // 
            // cwl_SampleTempSetPoint
            // 
            this.cwl_SampleTempSetPoint.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);
            this.cwl_SampleTempSetPoint.BackStyle = ElveZa.BackgroundStyleType.Solid;
            this.cwl_SampleTempSetPoint.Controls.Add(this.DefaultLabel);
            this.cwl_SampleTempSetPoint.ControlTabIndex = new System.Drawing.Point(0, 3);
            this.cwl_SampleTempSetPoint.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cwl_SampleTempSetPoint.FontStyle = ElveZa.FontStyleType.Y68;
            this.cwl_SampleTempSetPoint.Location = new System.Drawing.Point(223, 34);
            this.cwl_SampleTempSetPoint.Maximum = 40D;
            this.cwl_SampleTempSetPoint.Minimum = 4D;
            this.cwl_SampleTempSetPoint.Name = "cwl_SampleTempSetPoint";
            this.cwl_SampleTempSetPoint.Precision = 1;
            this.cwl_SampleTempSetPoint.RangeExceptionValue = 0D;
            this.cwl_SampleTempSetPoint.Size = new System.Drawing.Size(35, 22);
            this.cwl_SampleTempSetPoint.TabIndex = 60;
            this.cwl_SampleTempSetPoint.TabStop = false;
            this.cwl_SampleTempSetPoint.Text = "Off";
            this.cwl_SampleTempSetPoint.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.cwl_SampleTempSetPoint.UpdateText = true;
            this.cwl_SampleTempSetPoint.ZeroIsOff = true;
            this.cwl_SampleTempSetPoint.ValueChanged += new ControllerWritableLabel.ValueChangedEventHandler(this.cwl_SampleTempSetPoint_ValueChanged);
            // 
            // DefaultLabel
            // 
            this.DefaultLabel.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);
            this.DefaultLabel.BackStyle = ElveZa.BackgroundStyleType.Solid;
            this.DefaultLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DefaultLabel.Font = new System.Drawing.Font("Trebuchet MS", 10F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DefaultLabel.FontStyle = ElveZa.FontStyleType.Y68;
            this.DefaultLabel.ForeColor = System.Drawing.Color.Blue;
            this.DefaultLabel.Location = new System.Drawing.Point(0, 0);
            this.DefaultLabel.Name = "DefaultLabel";
            this.DefaultLabel.Size = new System.Drawing.Size(35, 22);
            this.DefaultLabel.Text = "0.0";
            this.DefaultLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.DefaultLabel.UpdateText = true;
            // 
            // cwl_ColumnTempSetPoint
            // 
            this.cwl_ColumnTempSetPoint.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);
            this.cwl_ColumnTempSetPoint.BackStyle = ElveZa.BackgroundStyleType.Solid;
            this.cwl_ColumnTempSetPoint.Controls.Add(this.columnTempDefaultLabel);
            this.cwl_ColumnTempSetPoint.ControlTabIndex = new System.Drawing.Point(0, 2);
            this.cwl_ColumnTempSetPoint.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cwl_ColumnTempSetPoint.FontStyle = ElveZa.FontStyleType.Y68;
            this.cwl_ColumnTempSetPoint.Location = new System.Drawing.Point(223, 7);
            this.cwl_ColumnTempSetPoint.Maximum = 90D;
            this.cwl_ColumnTempSetPoint.Minimum = 10D;
            this.cwl_ColumnTempSetPoint.Name = "cwl_ColumnTempSetPoint";
            this.cwl_ColumnTempSetPoint.Precision = 1;
            this.cwl_ColumnTempSetPoint.RangeExceptionValue = 0D;
            this.cwl_ColumnTempSetPoint.Size = new System.Drawing.Size(35, 22);
            this.cwl_ColumnTempSetPoint.TabIndex = 59;
            this.cwl_ColumnTempSetPoint.TabStop = false;
            this.cwl_ColumnTempSetPoint.Text = "Off";
            this.cwl_ColumnTempSetPoint.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.cwl_ColumnTempSetPoint.UpdateText = true;
            this.cwl_ColumnTempSetPoint.ZeroIsOff = true;
            this.cwl_ColumnTempSetPoint.ValueChanged += new ControllerWritableLabel.ValueChangedEventHandler(this.cwl_ColumnTempSetPoint_ValueChanged);
            // 
            // columnTempDefaultLabel
            // 
            this.columnTempDefaultLabel.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);
            this.columnTempDefaultLabel.BackStyle = ElveZa.BackgroundStyleType.Solid;
            this.columnTempDefaultLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.columnTempDefaultLabel.Font = new System.Drawing.Font("Trebuchet MS", 10F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.columnTempDefaultLabel.FontStyle = ElveZa.FontStyleType.Y68;
            this.columnTempDefaultLabel.ForeColor = System.Drawing.Color.Blue;
            this.columnTempDefaultLabel.Location = new System.Drawing.Point(0, 0);
            this.columnTempDefaultLabel.Name = "columnTempDefaultLabel";
            this.columnTempDefaultLabel.Size = new System.Drawing.Size(35, 22);
            this.columnTempDefaultLabel.Text = "0.0";
            this.columnTempDefaultLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.columnTempDefaultLabel.UpdateText = true;
            // 
            // crl_SampleTempStatus
            // 
            this.crl_SampleTempStatus.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);
            this.crl_SampleTempStatus.BackStyle = ElveZa.BackgroundStyleType.Solid;
            this.crl_SampleTempStatus.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.crl_SampleTempStatus.FontStyle = ElveZa.FontStyleType.Y48;
            this.crl_SampleTempStatus.Location = new System.Drawing.Point(173, 34);
            this.crl_SampleTempStatus.Name = "crl_SampleTempStatus";
            this.crl_SampleTempStatus.Size = new System.Drawing.Size(46, 18);
            this.crl_SampleTempStatus.Text = "20.0";
            this.crl_SampleTempStatus.UpdateText = true;
            // 
            // crl_ColumnTempStatus
            // 
            this.crl_ColumnTempStatus.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);
            this.crl_ColumnTempStatus.BackStyle = ElveZa.BackgroundStyleType.Solid;
            this.crl_ColumnTempStatus.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.crl_ColumnTempStatus.FontStyle = ElveZa.FontStyleType.Y48;
            this.crl_ColumnTempStatus.Location = new System.Drawing.Point(173, 7);
            this.crl_ColumnTempStatus.Name = "crl_ColumnTempStatus";
            this.crl_ColumnTempStatus.Size = new System.Drawing.Size(46, 18);
            this.crl_ColumnTempStatus.Text = "20.0";
            this.crl_ColumnTempStatus.UpdateText = true;
            // 
            // cl_SampleTempUnits
            // 
            this.cl_SampleTempUnits.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);
            this.cl_SampleTempUnits.BackStyle = ElveZa.BackgroundStyleType.Solid;
            this.cl_SampleTempUnits.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cl_SampleTempUnits.FontStyle = ElveZa.FontStyleType.NotBound;
            this.cl_SampleTempUnits.Location = new System.Drawing.Point(264, 34);
            this.cl_SampleTempUnits.Name = "cl_SampleTempUnits";
            this.cl_SampleTempUnits.Size = new System.Drawing.Size(32, 22);
            this.cl_SampleTempUnits.Text = "° C";
            // 
            // cl_ColumnTempUnits
            // 
            this.cl_ColumnTempUnits.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);
            this.cl_ColumnTempUnits.BackStyle = ElveZa.BackgroundStyleType.Solid;
            this.cl_ColumnTempUnits.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cl_ColumnTempUnits.FontStyle = ElveZa.FontStyleType.NotBound;
            this.cl_ColumnTempUnits.Location = new System.Drawing.Point(264, 7);
            this.cl_ColumnTempUnits.Name = "cl_ColumnTempUnits";
            this.cl_ColumnTempUnits.Size = new System.Drawing.Size(32, 22);
            this.cl_ColumnTempUnits.Text = "° C";
            // 
            // cl_SampleTempName
            // 
            this.cl_SampleTempName.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);
            this.cl_SampleTempName.BackStyle = ElveZa.BackgroundStyleType.Solid;
            this.cl_SampleTempName.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cl_SampleTempName.FontStyle = ElveZa.FontStyleType.Y84;
            this.cl_SampleTempName.Location = new System.Drawing.Point(3, 34);
            this.cl_SampleTempName.Name = "cl_SampleTempName";
            this.cl_SampleTempName.Size = new System.Drawing.Size(166, 22);
            this.cl_SampleTempName.Text = "Sample Temperature:";
            // 
            // cl_ColumnTempName
            // 
            this.cl_ColumnTempName.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);
            this.cl_ColumnTempName.BackStyle = ElveZa.BackgroundStyleType.Solid;
            this.cl_ColumnTempName.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cl_ColumnTempName.FontStyle = ElveZa.FontStyleType.Y84;
            this.cl_ColumnTempName.Location = new System.Drawing.Point(3, 7);
            this.cl_ColumnTempName.Name = "cl_ColumnTempName";
            this.cl_ColumnTempName.Size = new System.Drawing.Size(166, 22);
            this.cl_ColumnTempName.Text = "Column Temperature:";
            // 
            // SMSystemControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.cwl_SampleTempSetPoint);
            this.Controls.Add(this.cwl_ColumnTempSetPoint);
            this.Controls.Add(this.crl_SampleTempStatus);
            this.Controls.Add(this.crl_ColumnTempStatus);
            this.Controls.Add(this.cl_SampleTempUnits);
            this.Controls.Add(this.cl_ColumnTempUnits);
            this.Controls.Add(this.cl_SampleTempName);
            this.Controls.Add(this.cl_ColumnTempName);
            this.Name = "SMSystemControl";
            this.Size = new System.Drawing.Size(293, 61);
            this.cwl_SampleTempSetPoint.ResumeLayout(false);
            this.cwl_ColumnTempSetPoint.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private ControllerWritableLabel cwl_SampleTempSetPoint;
        private ControllerReadbackLabel DefaultLabel;
        private ControllerWritableLabel cwl_ColumnTempSetPoint;
        private ControllerReadbackLabel columnTempDefaultLabel;
        private ControllerReadbackLabel crl_SampleTempStatus;
        private ControllerReadbackLabel crl_ColumnTempStatus;
        private ControllerLabel cl_SampleTempUnits;
        private ControllerLabel cl_ColumnTempUnits;
        private ControllerLabel cl_SampleTempName;
        private ControllerLabel cl_ColumnTempName;

    }
}

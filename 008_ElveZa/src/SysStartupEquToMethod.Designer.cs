namespace ElveZa
{
	partial class SysStartupEquToMethod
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SysStartupEquToMethod));
            this.cl_Title = new ElveZa.ControllerLabel(this.components);
            this.cwl_CompB = new ElveZa.ControllerWritableLabel();
            this.DefaultLabel = new ElveZa.ControllerReadbackLabel(this.components);
            this.cwl_CompA = new ElveZa.ControllerWritableLabel();
            this.compADefaultLabel = new ElveZa.ControllerReadbackLabel(this.components);
            this.csl_PumpBStatus = new ElveZa.ControllerSelectorLabel(this.components);
            this.csl_PumpAStatus = new ElveZa.ControllerSelectorLabel(this.components);
            this.cwl_FlowStatus = new ElveZa.ControllerWritableLabel();
            this.flowStatusDefaultLabel = new ElveZa.ControllerReadbackLabel(this.components);
            this.cl_SymPercentB = new ElveZa.ControllerLabel(this.components);
            this.cl_SymPercentA = new ElveZa.ControllerLabel(this.components);
            this.cl_FlowUnits = new ElveZa.ControllerLabel(this.components);
            this.cwl_SampleTempSetPoint = new ElveZa.ControllerWritableLabel();
            this.sampleTempDefaultLabel = new ElveZa.ControllerReadbackLabel(this.components);
            this.cwl_ColumnTempSetPoint = new ElveZa.ControllerWritableLabel();
            this.columnTempDefaultLabel = new ElveZa.ControllerReadbackLabel(this.components);
            this.cl_ColumnTempUnits = new ElveZa.ControllerLabel(this.components);
            this.cl_SampleTempUnits = new ElveZa.ControllerLabel(this.components);
            this.cl_SampeTempName = new ElveZa.ControllerLabel(this.components);
            this.cl_ColumnTempName = new ElveZa.ControllerLabel(this.components);
            this.cl_LampState = new ElveZa.ControllerLabel(this.components);
            this.csl_LampState = new ElveZa.ControllerSelectorLabel(this.components);
            this.cwl_CompB.SuspendLayout();
            this.cwl_CompA.SuspendLayout();
            this.cwl_FlowStatus.SuspendLayout();
            this.cwl_SampleTempSetPoint.SuspendLayout();
            this.cwl_ColumnTempSetPoint.SuspendLayout();
            this.SuspendLayout();
            // 
            // cl_Title
            // 
            this.cl_Title.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.cl_Title.BackStyle = ElveZa.BackgroundStyleType.Color;
            resources.ApplyResources(this.cl_Title, "cl_Title");
            this.cl_Title.FontStyle = ElveZa.FontStyleType.Header;
            this.cl_Title.Name = "cl_Title";
            // 
            // cwl_CompB
            // 
            this.cwl_CompB.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.cwl_CompB.BackStyle = ElveZa.BackgroundStyleType.Color;
            this.cwl_CompB.Controls.Add(this.DefaultLabel);
            this.cwl_CompB.ControlTabIndex = new System.Drawing.Point(2, 1);
            resources.ApplyResources(this.cwl_CompB, "cwl_CompB");
            this.cwl_CompB.FontStyle = ElveZa.FontStyleType.Data;
            this.cwl_CompB.Maximum = 2147483647D;
            this.cwl_CompB.Minimum = -2147483648F;
            this.cwl_CompB.Name = "cwl_CompB";
            this.cwl_CompB.Precision = 1;
            this.cwl_CompB.RangeExceptionValue = double.NaN;
            this.cwl_CompB.TabStop = false;
            this.cwl_CompB.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cwl_CompB.UpdateText = true;
            this.cwl_CompB.ZeroIsOff = false;
            this.cwl_CompB.ValueChanged += new ElveZa.ControllerWritableLabel.ValueChangedEventHandler(this.cwl_CompB_ValueChanged);
            // 
            // DefaultLabel
            // 
            resources.ApplyResources(this.DefaultLabel, "DefaultLabel");
            this.DefaultLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.DefaultLabel.BackStyle = ElveZa.BackgroundStyleType.Color;
            this.DefaultLabel.FontStyle = ElveZa.FontStyleType.Data;
            this.DefaultLabel.ForeColor = System.Drawing.Color.Blue;
            this.DefaultLabel.Name = "DefaultLabel";
            this.DefaultLabel.UpdateText = true;
            // 
            // cwl_CompA
            // 
            this.cwl_CompA.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.cwl_CompA.BackStyle = ElveZa.BackgroundStyleType.Color;
            this.cwl_CompA.Controls.Add(this.compADefaultLabel);
            this.cwl_CompA.ControlTabIndex = new System.Drawing.Point(2, 0);
            resources.ApplyResources(this.cwl_CompA, "cwl_CompA");
            this.cwl_CompA.FontStyle = ElveZa.FontStyleType.Data;
            this.cwl_CompA.Maximum = 2147483647D;
            this.cwl_CompA.Minimum = -2147483648F;
            this.cwl_CompA.Name = "cwl_CompA";
            this.cwl_CompA.Precision = 1;
            this.cwl_CompA.RangeExceptionValue = double.NaN;
            this.cwl_CompA.TabStop = false;
            this.cwl_CompA.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cwl_CompA.UpdateText = true;
            this.cwl_CompA.ZeroIsOff = false;
            this.cwl_CompA.ValueChanged += new ElveZa.ControllerWritableLabel.ValueChangedEventHandler(this.cwl_CompA_ValueChanged);
            // 
            // compADefaultLabel
            // 
            resources.ApplyResources(this.compADefaultLabel, "compADefaultLabel");
            this.compADefaultLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.compADefaultLabel.BackStyle = ElveZa.BackgroundStyleType.Color;
            this.compADefaultLabel.FontStyle = ElveZa.FontStyleType.Data;
            this.compADefaultLabel.ForeColor = System.Drawing.Color.Blue;
            this.compADefaultLabel.Name = "compADefaultLabel";
            this.compADefaultLabel.UpdateText = true;
            // 
            // csl_PumpBStatus
            // 
            this.csl_PumpBStatus.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.csl_PumpBStatus.BackStyle = ElveZa.BackgroundStyleType.Color;
            this.csl_PumpBStatus.ControlTabIndex = new System.Drawing.Point(1, 1);
            resources.ApplyResources(this.csl_PumpBStatus, "csl_PumpBStatus");
            this.csl_PumpBStatus.FontStyle = ElveZa.FontStyleType.Data;
            this.csl_PumpBStatus.Items.Add(resources.GetString("csl_PumpBStatus.Items"));
            this.csl_PumpBStatus.Items.Add(resources.GetString("csl_PumpBStatus.Items1"));
            this.csl_PumpBStatus.Name = "csl_PumpBStatus";
            this.csl_PumpBStatus.Selection = 0;
            this.csl_PumpBStatus.UpdateText = true;
            // 
            // csl_PumpAStatus
            // 
            this.csl_PumpAStatus.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.csl_PumpAStatus.BackStyle = ElveZa.BackgroundStyleType.Color;
            this.csl_PumpAStatus.ControlTabIndex = new System.Drawing.Point(1, 0);
            resources.ApplyResources(this.csl_PumpAStatus, "csl_PumpAStatus");
            this.csl_PumpAStatus.FontStyle = ElveZa.FontStyleType.Data;
            this.csl_PumpAStatus.Items.Add(resources.GetString("csl_PumpAStatus.Items"));
            this.csl_PumpAStatus.Items.Add(resources.GetString("csl_PumpAStatus.Items1"));
            this.csl_PumpAStatus.Name = "csl_PumpAStatus";
            this.csl_PumpAStatus.Selection = 0;
            this.csl_PumpAStatus.UpdateText = true;
            // 
            // cwl_FlowStatus
            // 
            this.cwl_FlowStatus.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.cwl_FlowStatus.BackStyle = ElveZa.BackgroundStyleType.Color;
            this.cwl_FlowStatus.Controls.Add(this.flowStatusDefaultLabel);
            this.cwl_FlowStatus.ControlTabIndex = new System.Drawing.Point(0, 1);
            resources.ApplyResources(this.cwl_FlowStatus, "cwl_FlowStatus");
            this.cwl_FlowStatus.FontStyle = ElveZa.FontStyleType.Data;
            this.cwl_FlowStatus.Maximum = 2147483647D;
            this.cwl_FlowStatus.Minimum = -2147483648F;
            this.cwl_FlowStatus.Name = "cwl_FlowStatus";
            this.cwl_FlowStatus.Precision = 3;
            this.cwl_FlowStatus.RangeExceptionValue = double.NaN;
            this.cwl_FlowStatus.TabStop = false;
            this.cwl_FlowStatus.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cwl_FlowStatus.UpdateText = true;
            this.cwl_FlowStatus.ZeroIsOff = false;
            // 
            // flowStatusDefaultLabel
            // 
            resources.ApplyResources(this.flowStatusDefaultLabel, "flowStatusDefaultLabel");
            this.flowStatusDefaultLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.flowStatusDefaultLabel.BackStyle = ElveZa.BackgroundStyleType.Color;
            this.flowStatusDefaultLabel.FontStyle = ElveZa.FontStyleType.Data;
            this.flowStatusDefaultLabel.ForeColor = System.Drawing.Color.Blue;
            this.flowStatusDefaultLabel.Name = "flowStatusDefaultLabel";
            this.flowStatusDefaultLabel.UpdateText = true;
            // 
            // cl_SymPercentB
            // 
            this.cl_SymPercentB.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.cl_SymPercentB.BackStyle = ElveZa.BackgroundStyleType.Color;
            resources.ApplyResources(this.cl_SymPercentB, "cl_SymPercentB");
            this.cl_SymPercentB.FontStyle = ElveZa.FontStyleType.Subheader;
            this.cl_SymPercentB.Name = "cl_SymPercentB";
            // 
            // cl_SymPercentA
            // 
            this.cl_SymPercentA.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.cl_SymPercentA.BackStyle = ElveZa.BackgroundStyleType.Color;
            resources.ApplyResources(this.cl_SymPercentA, "cl_SymPercentA");
            this.cl_SymPercentA.FontStyle = ElveZa.FontStyleType.Subheader;
            this.cl_SymPercentA.Name = "cl_SymPercentA";
            // 
            // cl_FlowUnits
            // 
            this.cl_FlowUnits.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.cl_FlowUnits.BackStyle = ElveZa.BackgroundStyleType.Color;
            resources.ApplyResources(this.cl_FlowUnits, "cl_FlowUnits");
            this.cl_FlowUnits.FontStyle = ElveZa.FontStyleType.Subheader;
            this.cl_FlowUnits.Name = "cl_FlowUnits";
            // 
            // cwl_SampleTempSetPoint
            // 
            this.cwl_SampleTempSetPoint.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.cwl_SampleTempSetPoint.BackStyle = ElveZa.BackgroundStyleType.Color;
            this.cwl_SampleTempSetPoint.Controls.Add(this.sampleTempDefaultLabel);
            this.cwl_SampleTempSetPoint.ControlTabIndex = new System.Drawing.Point(2, 3);
            resources.ApplyResources(this.cwl_SampleTempSetPoint, "cwl_SampleTempSetPoint");
            this.cwl_SampleTempSetPoint.FontStyle = ElveZa.FontStyleType.Data;
            this.cwl_SampleTempSetPoint.Maximum = 100F;
            this.cwl_SampleTempSetPoint.Minimum = 4F;
            this.cwl_SampleTempSetPoint.Name = "cwl_SampleTempSetPoint";
            this.cwl_SampleTempSetPoint.Precision = 1;
            this.cwl_SampleTempSetPoint.RangeExceptionValue = 0F;
            this.cwl_SampleTempSetPoint.TabStop = false;
            this.cwl_SampleTempSetPoint.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cwl_SampleTempSetPoint.UpdateText = true;
            this.cwl_SampleTempSetPoint.ZeroIsOff = true;
            // 
            // sampleTempDefaultLabel
            // 
            resources.ApplyResources(this.sampleTempDefaultLabel, "sampleTempDefaultLabel");
            this.sampleTempDefaultLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.sampleTempDefaultLabel.BackStyle = ElveZa.BackgroundStyleType.Color;
            this.sampleTempDefaultLabel.FontStyle = ElveZa.FontStyleType.Data;
            this.sampleTempDefaultLabel.ForeColor = System.Drawing.Color.Blue;
            this.sampleTempDefaultLabel.Name = "sampleTempDefaultLabel";
            this.sampleTempDefaultLabel.UpdateText = true;
            // 
            // cwl_ColumnTempSetPoint
            // 
            this.cwl_ColumnTempSetPoint.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.cwl_ColumnTempSetPoint.BackStyle = ElveZa.BackgroundStyleType.Color;
            this.cwl_ColumnTempSetPoint.Controls.Add(this.columnTempDefaultLabel);
            this.cwl_ColumnTempSetPoint.ControlTabIndex = new System.Drawing.Point(2, 2);
            resources.ApplyResources(this.cwl_ColumnTempSetPoint, "cwl_ColumnTempSetPoint");
            this.cwl_ColumnTempSetPoint.FontStyle = ElveZa.FontStyleType.Data;
            this.cwl_ColumnTempSetPoint.Maximum = 100F;
            this.cwl_ColumnTempSetPoint.Minimum = 4F;
            this.cwl_ColumnTempSetPoint.Name = "cwl_ColumnTempSetPoint";
            this.cwl_ColumnTempSetPoint.Precision = 1;
            this.cwl_ColumnTempSetPoint.RangeExceptionValue = 0F;
            this.cwl_ColumnTempSetPoint.TabStop = false;
            this.cwl_ColumnTempSetPoint.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cwl_ColumnTempSetPoint.UpdateText = true;
            this.cwl_ColumnTempSetPoint.ZeroIsOff = true;
            // 
            // columnTempDefaultLabel
            // 
            resources.ApplyResources(this.columnTempDefaultLabel, "columnTempDefaultLabel");
            this.columnTempDefaultLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.columnTempDefaultLabel.BackStyle = ElveZa.BackgroundStyleType.Color;
            this.columnTempDefaultLabel.FontStyle = ElveZa.FontStyleType.Data;
            this.columnTempDefaultLabel.ForeColor = System.Drawing.Color.Blue;
            this.columnTempDefaultLabel.Name = "columnTempDefaultLabel";
            this.columnTempDefaultLabel.UpdateText = true;
            // 
            // cl_ColumnTempUnits
            // 
            this.cl_ColumnTempUnits.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.cl_ColumnTempUnits.BackStyle = ElveZa.BackgroundStyleType.Color;
            resources.ApplyResources(this.cl_ColumnTempUnits, "cl_ColumnTempUnits");
            this.cl_ColumnTempUnits.FontStyle = ElveZa.FontStyleType.Heading;
            this.cl_ColumnTempUnits.Name = "cl_ColumnTempUnits";
            // 
            // cl_SampleTempUnits
            // 
            this.cl_SampleTempUnits.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.cl_SampleTempUnits.BackStyle = ElveZa.BackgroundStyleType.Color;
            resources.ApplyResources(this.cl_SampleTempUnits, "cl_SampleTempUnits");
            this.cl_SampleTempUnits.FontStyle = ElveZa.FontStyleType.Heading;
            this.cl_SampleTempUnits.Name = "cl_SampleTempUnits";
            // 
            // cl_SampeTempName
            // 
            this.cl_SampeTempName.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.cl_SampeTempName.BackStyle = ElveZa.BackgroundStyleType.Color;
            resources.ApplyResources(this.cl_SampeTempName, "cl_SampeTempName");
            this.cl_SampeTempName.FontStyle = ElveZa.FontStyleType.Heading;
            this.cl_SampeTempName.Name = "cl_SampeTempName";
            // 
            // cl_ColumnTempName
            // 
            this.cl_ColumnTempName.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.cl_ColumnTempName.BackStyle = ElveZa.BackgroundStyleType.Color;
            resources.ApplyResources(this.cl_ColumnTempName, "cl_ColumnTempName");
            this.cl_ColumnTempName.FontStyle = ElveZa.FontStyleType.Heading;
            this.cl_ColumnTempName.Name = "cl_ColumnTempName";
            // 
            // cl_LampState
            // 
            this.cl_LampState.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.cl_LampState.BackStyle = ElveZa.BackgroundStyleType.Color;
            resources.ApplyResources(this.cl_LampState, "cl_LampState");
            this.cl_LampState.FontStyle = ElveZa.FontStyleType.Heading;
            this.cl_LampState.Name = "cl_LampState";
            // 
            // csl_LampState
            // 
            this.csl_LampState.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.csl_LampState.BackStyle = ElveZa.BackgroundStyleType.Color;
            this.csl_LampState.ControlTabIndex = new System.Drawing.Point(2, 4);
            resources.ApplyResources(this.csl_LampState, "csl_LampState");
            this.csl_LampState.FontStyle = ElveZa.FontStyleType.Data;
            this.csl_LampState.Items.Add(resources.GetString("csl_LampState.Items"));
            this.csl_LampState.Items.Add(resources.GetString("csl_LampState.Items1"));
            this.csl_LampState.Name = "csl_LampState";
            this.csl_LampState.Selection = 0;
            this.csl_LampState.UpdateText = true;
            // 
            // SysStartupEquToMethod
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.csl_LampState);
            this.Controls.Add(this.cl_LampState);
            this.Controls.Add(this.cwl_SampleTempSetPoint);
            this.Controls.Add(this.cwl_ColumnTempSetPoint);
            this.Controls.Add(this.cl_ColumnTempUnits);
            this.Controls.Add(this.cl_SampleTempUnits);
            this.Controls.Add(this.cl_SampeTempName);
            this.Controls.Add(this.cl_ColumnTempName);
            this.Controls.Add(this.cwl_CompB);
            this.Controls.Add(this.cwl_CompA);
            this.Controls.Add(this.csl_PumpBStatus);
            this.Controls.Add(this.csl_PumpAStatus);
            this.Controls.Add(this.cwl_FlowStatus);
            this.Controls.Add(this.cl_SymPercentB);
            this.Controls.Add(this.cl_SymPercentA);
            this.Controls.Add(this.cl_FlowUnits);
            this.Controls.Add(this.cl_Title);
            this.Name = "SysStartupEquToMethod";
            resources.ApplyResources(this, "$this");
            this.Controls.SetChildIndex(this.cl_Title, 0);
            this.Controls.SetChildIndex(this.cl_FlowUnits, 0);
            this.Controls.SetChildIndex(this.cl_SymPercentA, 0);
            this.Controls.SetChildIndex(this.cl_SymPercentB, 0);
            this.Controls.SetChildIndex(this.cwl_FlowStatus, 0);
            this.Controls.SetChildIndex(this.csl_PumpAStatus, 0);
            this.Controls.SetChildIndex(this.csl_PumpBStatus, 0);
            this.Controls.SetChildIndex(this.cwl_CompA, 0);
            this.Controls.SetChildIndex(this.cwl_CompB, 0);
            this.Controls.SetChildIndex(this.cl_ColumnTempName, 0);
            this.Controls.SetChildIndex(this.cl_SampeTempName, 0);
            this.Controls.SetChildIndex(this.cl_SampleTempUnits, 0);
            this.Controls.SetChildIndex(this.cl_ColumnTempUnits, 0);
            this.Controls.SetChildIndex(this.cwl_ColumnTempSetPoint, 0);
            this.Controls.SetChildIndex(this.cwl_SampleTempSetPoint, 0);
            this.Controls.SetChildIndex(this.cl_LampState, 0);
            this.Controls.SetChildIndex(this.csl_LampState, 0);
            this.cwl_CompB.ResumeLayout(false);
            this.cwl_CompA.ResumeLayout(false);
            this.cwl_FlowStatus.ResumeLayout(false);
            this.cwl_SampleTempSetPoint.ResumeLayout(false);
            this.cwl_ColumnTempSetPoint.ResumeLayout(false);
            this.ResumeLayout(false);

		}

		#endregion

		#region SMARTControls
		private ControllerLabel cl_Title;
		private ControllerWritableLabel cwl_CompB;
		private ControllerReadbackLabel DefaultLabel;
		private ControllerWritableLabel cwl_CompA;
		private ControllerReadbackLabel compADefaultLabel;
		private ControllerSelectorLabel csl_PumpBStatus;
		private ControllerSelectorLabel csl_PumpAStatus;
		private ControllerWritableLabel cwl_FlowStatus;
		private ControllerReadbackLabel flowStatusDefaultLabel;
		private ControllerLabel cl_SymPercentB;
		private ControllerLabel cl_SymPercentA;
		private ControllerLabel cl_FlowUnits;
		private ControllerWritableLabel cwl_SampleTempSetPoint;
		private ControllerReadbackLabel sampleTempDefaultLabel;
		private ControllerWritableLabel cwl_ColumnTempSetPoint;
		private ControllerReadbackLabel columnTempDefaultLabel;
		private ControllerLabel cl_ColumnTempUnits;
		private ControllerLabel cl_SampleTempUnits;
		private ControllerLabel cl_SampeTempName;
		private ControllerLabel cl_ColumnTempName;
		private ControllerLabel cl_LampState;
		private ControllerSelectorLabel csl_LampState;
		#endregion
	}
}

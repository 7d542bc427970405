/*
 * A compact pump strip that shows a pressure readback and lets the operator edit flow rate, the A
 * and B percentages and which solvent line each pump draws from. InitializeComponent puts every
 * label inside entryPanel, and the base class reaches them through SubControls. ApplyChanges reads
 * the edited label texts and sends them together in one SetFlowParameters call. StopFlow,
 * ApplyChanges and instrumentSpecificUpdate all go through SystemInterface.InstrumentControl,
 * keyed by the system name of the page that is updating.
 */
using System;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Web;
using System.Xml;

namespace ElveZa
{
	public class BSMSystemControl : ElveZa.APumpComponent
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private ControlPanel entryPanel;
		private ControllerSelectorLabel csl_PumpBStatus;
		private ControllerLabel cl_FlowUnits;
		private ControllerLabel cl_CompBPer;
		private ControllerWritableLabel cwl_FlowStatus;
		private ControllerReadbackLabel DefaultLabel;
		private ControllerWritableLabel cwl_CompB;
		private ControllerReadbackLabel compBDefaultLabel;
		private ControllerSelectorLabel csl_PumpAStatus;
		private ControllerWritableLabel cwl_CompA;
		private ControllerReadbackLabel compADefaultLabel;
		private ControllerLabel cl_PressureUnits;
		private ControllerLabel cl_CompAPer;
		private ControllerReadbackLabel crl_PressureStatus;

		#region Construction and Destruction

		public BSMSystemControl()
		{
			InitializeComponent();
			// Runs after InitializeComponent, so entryPanel and its labels already exist when the
			// base setup runs.
			base.Initialize();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		#endregion Construction and Destruction

		#region Component Designer generated code

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			entryPanel = new ControlPanel(components);
			csl_PumpBStatus = new ControllerSelectorLabel(components);
			cl_FlowUnits = new ControllerLabel(components);
			cl_CompBPer = new ControllerLabel(components);
			cwl_FlowStatus = new ControllerWritableLabel();
			DefaultLabel = new ControllerReadbackLabel(components);
			cwl_CompB = new ControllerWritableLabel();
			compBDefaultLabel = new ControllerReadbackLabel(components);
			csl_PumpAStatus = new ControllerSelectorLabel(components);
			cwl_CompA = new ControllerWritableLabel();
			compADefaultLabel = new ControllerReadbackLabel(components);
			cl_PressureUnits = new ControllerLabel(components);
			cl_CompAPer = new ControllerLabel(components);
			crl_PressureStatus = new ControllerReadbackLabel(components);
			((System.ComponentModel.ISupportInitialize)entryPanel).BeginInit();
			entryPanel.SuspendLayout();
			cwl_FlowStatus.SuspendLayout();
			cwl_CompB.SuspendLayout();
			cwl_CompA.SuspendLayout();
			SuspendLayout();
			// 
			// entryPanel
			// 
			entryPanel.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);
			entryPanel.BackStyle = BackgroundStyleType.Panel;
			entryPanel.BorderColor = System.Drawing.Color.Blue;
			entryPanel.ColorChanged = System.Drawing.Color.White;
			entryPanel.Controls.Add(csl_PumpBStatus);
			entryPanel.Controls.Add(cl_FlowUnits);
			entryPanel.Controls.Add(cl_CompBPer);
			entryPanel.Controls.Add(cwl_FlowStatus);
			entryPanel.Controls.Add(cwl_CompB);
			entryPanel.Controls.Add(csl_PumpAStatus);
			entryPanel.Controls.Add(cwl_CompA);
			entryPanel.Controls.Add(cl_PressureUnits);
			entryPanel.Controls.Add(cl_CompAPer);
			entryPanel.Controls.Add(crl_PressureStatus);
			entryPanel.CurrentValue = null;
			entryPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			entryPanel.FontStyle = FontStyleType.Panel;
			entryPanel.Location = new System.Drawing.Point(0, 0);
			entryPanel.Name = "entryPanel";
			entryPanel.Size = new System.Drawing.Size(208, 60);
			// 
			// csl_PumpBStatus
			// 
			csl_PumpBStatus.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);
			csl_PumpBStatus.BackStyle = BackgroundStyleType.Transparent;
			csl_PumpBStatus.ControlTabIndex = new System.Drawing.Point(1, 1);
			csl_PumpBStatus.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Bold);
			csl_PumpBStatus.FontStyle = FontStyleType.EditableValue;
			csl_PumpBStatus.Items.Add("B1");
			csl_PumpBStatus.Items.Add("B2");
			csl_PumpBStatus.Location = new System.Drawing.Point(116, 28);
			csl_PumpBStatus.Name = "csl_PumpBStatus";
			csl_PumpBStatus.Selection = 0;
			csl_PumpBStatus.Size = new System.Drawing.Size(22, 22);
			csl_PumpBStatus.UpdateText = true;
			// 
			// cl_FlowUnits
			// 
			cl_FlowUnits.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);
			cl_FlowUnits.BackStyle = BackgroundStyleType.Transparent;
			cl_FlowUnits.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			cl_FlowUnits.FontStyle = FontStyleType.Units;
			cl_FlowUnits.Location = new System.Drawing.Point(51, 28);
			cl_FlowUnits.Name = "cl_FlowUnits";
			cl_FlowUnits.Size = new System.Drawing.Size(56, 22);
			cl_FlowUnits.Text = "mL/min";
			// 
			// cl_CompBPer
			// 
			cl_CompBPer.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);
			cl_CompBPer.BackStyle = BackgroundStyleType.Transparent;
			cl_CompBPer.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			cl_CompBPer.FontStyle = FontStyleType.Units;
			cl_CompBPer.Location = new System.Drawing.Point(181, 28);
			cl_CompBPer.Name = "cl_CompBPer";
			cl_CompBPer.Size = new System.Drawing.Size(22, 22);
			cl_CompBPer.Text = "%";
			// 
			// cwl_FlowStatus
			// 
			cwl_FlowStatus.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);
			cwl_FlowStatus.BackStyle = BackgroundStyleType.Transparent;
			cwl_FlowStatus.Controls.Add(DefaultLabel);
			cwl_FlowStatus.ControlTabIndex = new System.Drawing.Point(0, 1);
			cwl_FlowStatus.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Bold);
			cwl_FlowStatus.FontStyle = FontStyleType.EditableValue;
			cwl_FlowStatus.Location = new System.Drawing.Point(7, 28);
			cwl_FlowStatus.Maximum = 2D;
			cwl_FlowStatus.Minimum = 0D;
			cwl_FlowStatus.Name = "cwl_FlowStatus";
			cwl_FlowStatus.Precision = 3;
			cwl_FlowStatus.RangeExceptionValue = double.NaN;
			cwl_FlowStatus.Size = new System.Drawing.Size(38, 22);
			cwl_FlowStatus.TabIndex = 48;
			cwl_FlowStatus.TabStop = false;
			cwl_FlowStatus.Text = "1.000";
			cwl_FlowStatus.TextAlign = System.Drawing.ContentAlignment.TopRight;
			cwl_FlowStatus.UpdateText = true;
			cwl_FlowStatus.ZeroIsOff = false;
			// 
			// DefaultLabel
			// 
			DefaultLabel.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);
			DefaultLabel.BackStyle = BackgroundStyleType.Transparent;
			DefaultLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			DefaultLabel.Font = new System.Drawing.Font("Trebuchet MS", 10F, System.Drawing.FontStyle.Underline);
			DefaultLabel.FontStyle = FontStyleType.EditableValue;
			DefaultLabel.ForeColor = System.Drawing.Color.Blue;
			DefaultLabel.Location = new System.Drawing.Point(0, 0);
			DefaultLabel.Name = "DefaultLabel";
			DefaultLabel.Size = new System.Drawing.Size(38, 22);
			DefaultLabel.Text = "1.000";
			DefaultLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
			DefaultLabel.UpdateText = true;
			// 
			// cwl_CompB
			// 
			cwl_CompB.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);
			cwl_CompB.BackStyle = BackgroundStyleType.Transparent;
			cwl_CompB.Controls.Add(compBDefaultLabel);
			cwl_CompB.ControlTabIndex = new System.Drawing.Point(2, 1);
			cwl_CompB.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Bold);
			cwl_CompB.FontStyle = FontStyleType.EditableValue;
			cwl_CompB.Location = new System.Drawing.Point(144, 28);
			cwl_CompB.Maximum = 100D;
			cwl_CompB.Minimum = 0D;
			cwl_CompB.Name = "cwl_CompB";
			cwl_CompB.Precision = 1;
			cwl_CompB.RangeExceptionValue = double.NaN;
			cwl_CompB.Size = new System.Drawing.Size(37, 22);
			cwl_CompB.TabIndex = 50;
			cwl_CompB.TabStop = false;
			cwl_CompB.Text = "0.0";
			cwl_CompB.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			cwl_CompB.UpdateText = true;
			cwl_CompB.ZeroIsOff = false;
			cwl_CompB.ValueChanged += new ControllerWritableLabel.ValueChangedEventHandler(lbl_CompB_ValueChanged);
			// 
			// compBDefaultLabel
			// 
			compBDefaultLabel.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);
			compBDefaultLabel.BackStyle = BackgroundStyleType.Transparent;
			compBDefaultLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			compBDefaultLabel.Font = new System.Drawing.Font("Trebuchet MS", 10F, System.Drawing.FontStyle.Underline);
			compBDefaultLabel.FontStyle = FontStyleType.EditableValue;
			compBDefaultLabel.ForeColor = System.Drawing.Color.Blue;
			compBDefaultLabel.Location = new System.Drawing.Point(0, 0);
			compBDefaultLabel.Name = "compBDefaultLabel";
			compBDefaultLabel.Size = new System.Drawing.Size(37, 22);
			compBDefaultLabel.Text = "0.0";
			compBDefaultLabel.UpdateText = true;
			// 
			// csl_PumpAStatus
			// 
			csl_PumpAStatus.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);
			csl_PumpAStatus.BackStyle = BackgroundStyleType.Transparent;
			csl_PumpAStatus.ControlTabIndex = new System.Drawing.Point(1, 0);
			csl_PumpAStatus.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Bold);
			csl_PumpAStatus.FontStyle = FontStyleType.EditableValue;
			csl_PumpAStatus.Items.Add("A1");
			csl_PumpAStatus.Items.Add("A2");
			csl_PumpAStatus.Location = new System.Drawing.Point(116, 8);
			csl_PumpAStatus.Name = "csl_PumpAStatus";
			csl_PumpAStatus.Selection = 0;
			csl_PumpAStatus.Size = new System.Drawing.Size(22, 22);
			csl_PumpAStatus.UpdateText = true;
			// 
			// cwl_CompA
			// 
			cwl_CompA.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);
			cwl_CompA.BackStyle = BackgroundStyleType.Transparent;
			cwl_CompA.Controls.Add(compADefaultLabel);
			cwl_CompA.ControlTabIndex = new System.Drawing.Point(2, 0);
			cwl_CompA.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Bold);
			cwl_CompA.FontStyle = FontStyleType.EditableValue;
			cwl_CompA.Location = new System.Drawing.Point(144, 8);
			cwl_CompA.Maximum = 100D;
			cwl_CompA.Minimum = 0D;
			cwl_CompA.Name = "cwl_CompA";
			cwl_CompA.Precision = 1;
			cwl_CompA.RangeExceptionValue = double.NaN;
			cwl_CompA.Size = new System.Drawing.Size(37, 22);
			cwl_CompA.TabIndex = 49;
			cwl_CompA.TabStop = false;
			cwl_CompA.Text = "100.0";
			cwl_CompA.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			cwl_CompA.UpdateText = true;
			cwl_CompA.ZeroIsOff = false;
			cwl_CompA.ValueChanged += new ControllerWritableLabel.ValueChangedEventHandler(lbl_CompA_ValueChanged);
			// 
			// compADefaultLabel
			// 
			compADefaultLabel.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);
			compADefaultLabel.BackStyle = BackgroundStyleType.Transparent;
			compADefaultLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			compADefaultLabel.Font = new System.Drawing.Font("Trebuchet MS", 10F, System.Drawing.FontStyle.Underline);
			compADefaultLabel.FontStyle = FontStyleType.EditableValue;
			compADefaultLabel.ForeColor = System.Drawing.Color.Blue;
			compADefaultLabel.Location = new System.Drawing.Point(0, 0);
			compADefaultLabel.Name = "compADefaultLabel";
			compADefaultLabel.Size = new System.Drawing.Size(37, 22);
			compADefaultLabel.Text = "100.0";
			compADefaultLabel.UpdateText = true;
			// 
			// cl_PressureUnits
			// 
			cl_PressureUnits.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);
			cl_PressureUnits.BackStyle = BackgroundStyleType.Transparent;
			cl_PressureUnits.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			cl_PressureUnits.FontStyle = FontStyleType.Units;
			cl_PressureUnits.Location = new System.Drawing.Point(51, 8);
			cl_PressureUnits.Name = "cl_PressureUnits";
			cl_PressureUnits.Size = new System.Drawing.Size(56, 22);
			cl_PressureUnits.Text = "psi";
			// 
			// cl_CompAPer
			// 
			cl_CompAPer.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);
			cl_CompAPer.BackStyle = BackgroundStyleType.Transparent;
			cl_CompAPer.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			cl_CompAPer.FontStyle = FontStyleType.Units;
			cl_CompAPer.Location = new System.Drawing.Point(181, 8);
			cl_CompAPer.Name = "cl_CompAPer";
			cl_CompAPer.Size = new System.Drawing.Size(22, 22);
			cl_CompAPer.Text = "%";
			// 
			// crl_PressureStatus
			// 
			crl_PressureStatus.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);
			crl_PressureStatus.BackStyle = BackgroundStyleType.Transparent;
			crl_PressureStatus.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular);
			crl_PressureStatus.FontStyle = FontStyleType.ReadbackValue;
			crl_PressureStatus.Location = new System.Drawing.Point(7, 8);
			crl_PressureStatus.Name = "crl_PressureStatus";
			crl_PressureStatus.Size = new System.Drawing.Size(38, 22);
			crl_PressureStatus.Text = "9";
			crl_PressureStatus.TextAlign = System.Drawing.ContentAlignment.TopRight;
			crl_PressureStatus.UpdateText = true;
			// 
			// BSMSystemControl
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			Controls.Add(entryPanel);
			Name = "BSMSystemControl";
			Size = new System.Drawing.Size(208, 60);
			((System.ComponentModel.ISupportInitialize)entryPanel).EndInit();
			entryPanel.ResumeLayout(false);
			cwl_FlowStatus.ResumeLayout(false);
			cwl_CompB.ResumeLayout(false);
			cwl_CompA.ResumeLayout(false);
			ResumeLayout(false);
		}

		#endregion

		#region Overriden Implementation

		public override bool IsOffline
		{
			get
			{
				return Offline;
			}
		}

		public override bool IsExclusive
		{
			get
			{
				return Exclusive;
			}
		}

		/// <summary>
		/// Returns the panel's children, not this control's own collection, which holds only
		/// entryPanel.
		/// </summary>
		public override System.Windows.Forms.Control.ControlCollection SubControls
		{
			get
			{
				return entryPanel.Controls;
			}
		}

		/// <summary>
		/// Stops the pump for whichever system the updating page currently names, not one stored in
		/// this control.
		/// </summary>
		public override void StopFlow()
		{
			SystemInterface.InstrumentControl.StopPump( CompactUtilities.UpdatingPageControl.SystemName );
		}

		/// <summary>
		/// There are no defaults to set, so this always reports success.
		/// </summary>
		public override bool InitializeDefaults()
		{
			try
			{
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Fetches the saved control state XML, renames its page to this control's Name and drops
		/// entries this strip cannot use; on a null reply xn keeps what the caller passed.
		/// </summary>
		public override void instrumentSpecificUpdate(ref XmlNode xn)
		{
			//get xml
			string strUpdatedXml = SystemInterface.InstrumentControl.GetControlStatusXml(CompactUtilities.UpdatingPageControl.SystemName);

			//if empty, then none at this time
			if (strUpdatedXml != null)
			{
				XmlDocument newStateXml = new XmlDocument();

				newStateXml.LoadXml(strUpdatedXml);

				//add new name
				newStateXml.DocumentElement["Page"]["Name"].InnerText = Name;

				// Nodes are collected first and removed afterwards, because removing from
				// ChildNodes while enumerating it would break the foreach.
				System.Collections.Generic.List<XmlNode> remList = new System.Collections.Generic.List<XmlNode>();
				//remove xml for controls that no longer exist in this version
				foreach (XmlNode nd in newStateXml.DocumentElement["Page"]["ControlsState"].ChildNodes)
				{
					// A node stays only if its element name is in controlNames.
					if (!controlNames.Contains(nd.Name))
						remList.Add(nd);
				}
                foreach (XmlNode nd in remList)
                {
                    newStateXml.DocumentElement["Page"]["ControlsState"].RemoveChild(nd);
                }

				//set return to this xml
				xn = newStateXml;
			}
		}

		public override void ApplyChanges(bool acknowledge)
		{
			// With acknowledge set, a No answer sends nothing; in both branches nothing is sent
			// unless the panel reports a changed value.
			if(acknowledge) {
			
				if (DialogResult.Yes == ControllerMessageBox.Show(Resources.GetString("MsgBox_SetFlow"),
                    ControllerMessageBoxButtons.YesNo))
				{
					if(entryPanel.ControlValueChanged)
					{
						// The line number is the selector text's last character, so "A2" sends 2
						// and "B1" sends 1.
						SystemInterface.InstrumentControl.SetFlowParameters(
							CompactUtilities.UpdatingPageControl.SystemName, 
							Convert.ToSingle(cwl_FlowStatus.Text),
							Convert.ToSingle(cwl_CompA.Text), 
							Convert.ToSingle(cwl_CompB.Text),
							Convert.ToInt32(csl_PumpAStatus.Text.Substring(csl_PumpAStatus.Text.Length -1)), 
							Convert.ToInt32(csl_PumpBStatus.Text.Substring(csl_PumpBStatus.Text.Length -1)));
					}
				} 
			}				
			else if(entryPanel.ControlValueChanged)
			{
				SystemInterface.InstrumentControl.SetFlowParameters(
					CompactUtilities.UpdatingPageControl.SystemName, 
					Convert.ToSingle(cwl_FlowStatus.Text),
					Convert.ToSingle(cwl_CompA.Text), 
					Convert.ToSingle(cwl_CompB.Text),
					Convert.ToInt32(csl_PumpAStatus.Text.Substring(csl_PumpAStatus.Text.Length -1)), 
					Convert.ToInt32(csl_PumpBStatus.Text.Substring(csl_PumpBStatus.Text.Length -1)));
			}
		
		}

		#endregion Overriden Implementation

		#region Properties
		
		#endregion Properties

		#region Events

		/// <summary>
		/// Keeps the two percentages summing to 100: B set to 30 forces A to show 70.
		/// </summary>
		private void lbl_CompB_ValueChanged(object sender, ControllerWritableLabel.ValueEventArgs e)
		{
			cwl_CompA.ForceText((100-e.Value).ToString());
		}

		private void lbl_CompA_ValueChanged(object sender, ControllerWritableLabel.ValueEventArgs e)
		{
			cwl_CompB.ForceText((100-e.Value).ToString());
		}

		#endregion Events

		#region NUMF Support

        /// <summary>
        /// Reports "True" or "False" for whether any panel value changed; assignments are ignored.
        /// </summary>
        public override string Value
		{
			get
			{
				return (entryPanel.ControlValueChanged).ToString();
			}
			set
			{
			}
		}

		#endregion
	}
}

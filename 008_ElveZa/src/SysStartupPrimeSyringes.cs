/*
 * A wizard page whose designer-built layout holds a title, eight check boxes that all start
 * checked, and two writable values: a duration starting at 1.0 with one decimal place and a cycle
 * count starting at 10 with none. The constructor builds that layout and then calls Initialize.
 * Focus moves on through SelectNextXControl, and the first page activation only clears a flag
 * before the base handler runs.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Web.Services;
using System.Xml.Serialization;
using ElveZa.CompactUtilities;

namespace ElveZa
{
  /// <summary>
  /// Controller/software page to gather data from the user for syringe and line priming.
  /// </summary>
  public class SysStartupPrimeSyringes : WizardPageControl
  {    
    #region Designer generated code

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;

    private ControllerLabel cl_Title;
    private ControllerCheckBox ccb_PrimeA2;
    private ControllerCheckBox ccb_PrimeB1;
    private ControllerCheckBox ccb_PrimeB2;
    private ControllerCheckBox ccb_SealWash;
    private ControllerCheckBox ccb_StrongWash;
    private ControllerCheckBox ccb_WeakWash;
    private ControllerCheckBox ccb_SampleSyringe;
    private ControllerCheckBox ccb_PrimeA1;
    private ControllerLabel cl_DurationPrime;
    private ControllerWritableLabel cwl_Duration;
    private ControllerLabel cl_DurationUnits;
    private ControllerWritableLabel cwl_Cycles;
    /// <summary>
    /// Hosted inside cwl_Cycles, not on the page itself, and drawn in blue.
    /// </summary>
    private ControllerReadbackLabel DefaultLabel;
    private ControllerLabel cl_Cycles;

    #region Dispose
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      // Disposes the container and the controls created with it; the two writable labels were
      // created without it.
      if( disposing && (components != null) )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }
    #endregion


    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SysStartupPrimeSyringes));
      this.cl_Title = new ElveZa.ControllerLabel(this.components);
      this.ccb_PrimeA2 = new ElveZa.ControllerCheckBox(this.components);
      this.ccb_PrimeB1 = new ElveZa.ControllerCheckBox(this.components);
      this.ccb_PrimeB2 = new ElveZa.ControllerCheckBox(this.components);
      this.ccb_SealWash = new ElveZa.ControllerCheckBox(this.components);
      this.ccb_StrongWash = new ElveZa.ControllerCheckBox(this.components);
      this.ccb_WeakWash = new ElveZa.ControllerCheckBox(this.components);
      this.ccb_SampleSyringe = new ElveZa.ControllerCheckBox(this.components);
      this.ccb_PrimeA1 = new ElveZa.ControllerCheckBox(this.components);
      this.cl_DurationPrime = new ElveZa.ControllerLabel(this.components);
      this.cwl_Duration = new ElveZa.ControllerWritableLabel();
      this.cl_DurationUnits = new ElveZa.ControllerLabel(this.components);
      this.cwl_Cycles = new ElveZa.ControllerWritableLabel();
      this.DefaultLabel = new ElveZa.ControllerReadbackLabel(this.components);
      this.cl_Cycles = new ElveZa.ControllerLabel(this.components);
      this.cwl_Cycles.SuspendLayout();
      this.SuspendLayout();
      // 
      // cl_Title
      // 
      this.cl_Title.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(213)), ((System.Byte)(223)), ((System.Byte)(238)));
      this.cl_Title.BackStyle = ElveZa.BackgroundStyleType.Transparent;
      resources.ApplyResources(this.cl_Title, "cl_Title");
      this.cl_Title.FontStyle = ElveZa.FontStyleType.TitleText;
      this.cl_Title.Name = "cl_Title";
      // 
      // ccb_PrimeA2
      // 
      this.ccb_PrimeA2.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(213)), ((System.Byte)(223)), ((System.Byte)(238)));
      this.ccb_PrimeA2.BackStyle = ElveZa.BackgroundStyleType.Transparent;
      this.ccb_PrimeA2.Checked = true;
      this.ccb_PrimeA2.CheckState = System.Windows.Forms.CheckState.Checked;
      this.ccb_PrimeA2.ControlTabIndex = new System.Drawing.Point(0, 1);
      this.ccb_PrimeA2.Editing = false;
      resources.ApplyResources(this.ccb_PrimeA2, "ccb_PrimeA2");
      this.ccb_PrimeA2.FontStyle = ElveZa.FontStyleType.NormalText;
      this.ccb_PrimeA2.Name = "ccb_PrimeA2";
      this.ccb_PrimeA2.TabStop = false;
      this.ccb_PrimeA2.Value = "true";
      // 
      // ccb_PrimeB1
      // 
      this.ccb_PrimeB1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(213)), ((System.Byte)(223)), ((System.Byte)(238)));
      this.ccb_PrimeB1.BackStyle = ElveZa.BackgroundStyleType.Transparent;
      this.ccb_PrimeB1.Checked = true;
      this.ccb_PrimeB1.CheckState = System.Windows.Forms.CheckState.Checked;
      this.ccb_PrimeB1.ControlTabIndex = new System.Drawing.Point(1, 0);
      this.ccb_PrimeB1.Editing = false;
      resources.ApplyResources(this.ccb_PrimeB1, "ccb_PrimeB1");
      this.ccb_PrimeB1.FontStyle = ElveZa.FontStyleType.NormalText;
      this.ccb_PrimeB1.Name = "ccb_PrimeB1";
      this.ccb_PrimeB1.TabStop = false;
      this.ccb_PrimeB1.Value = "true";
      // 
      // ccb_PrimeB2
      // 
      this.ccb_PrimeB2.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(213)), ((System.Byte)(223)), ((System.Byte)(238)));
      this.ccb_PrimeB2.BackStyle = ElveZa.BackgroundStyleType.Transparent;
      this.ccb_PrimeB2.Checked = true;
      this.ccb_PrimeB2.CheckState = System.Windows.Forms.CheckState.Checked;
      this.ccb_PrimeB2.ControlTabIndex = new System.Drawing.Point(1, 1);
      this.ccb_PrimeB2.Editing = false;
      resources.ApplyResources(this.ccb_PrimeB2, "ccb_PrimeB2");
      this.ccb_PrimeB2.FontStyle = ElveZa.FontStyleType.NormalText;
      this.ccb_PrimeB2.Name = "ccb_PrimeB2";
      this.ccb_PrimeB2.TabStop = false;
      this.ccb_PrimeB2.Value = "true";
      // 
      // ccb_SealWash
      // 
      this.ccb_SealWash.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(213)), ((System.Byte)(223)), ((System.Byte)(238)));
      this.ccb_SealWash.BackStyle = ElveZa.BackgroundStyleType.Transparent;
      this.ccb_SealWash.Checked = true;
      this.ccb_SealWash.CheckState = System.Windows.Forms.CheckState.Checked;
      this.ccb_SealWash.ControlTabIndex = new System.Drawing.Point(2, 0);
      this.ccb_SealWash.Editing = false;
      resources.ApplyResources(this.ccb_SealWash, "ccb_SealWash");
      this.ccb_SealWash.FontStyle = ElveZa.FontStyleType.NormalText;
      this.ccb_SealWash.Name = "ccb_SealWash";
      this.ccb_SealWash.TabStop = false;
      this.ccb_SealWash.Value = "true";
      // 
      // ccb_StrongWash
      // 
      this.ccb_StrongWash.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(213)), ((System.Byte)(223)), ((System.Byte)(238)));
      this.ccb_StrongWash.BackStyle = ElveZa.BackgroundStyleType.Transparent;
      this.ccb_StrongWash.Checked = true;
      this.ccb_StrongWash.CheckState = System.Windows.Forms.CheckState.Checked;
      this.ccb_StrongWash.ControlTabIndex = new System.Drawing.Point(2, 1);
      this.ccb_StrongWash.Editing = false;
      resources.ApplyResources(this.ccb_StrongWash, "ccb_StrongWash");
      this.ccb_StrongWash.FontStyle = ElveZa.FontStyleType.NormalText;
      this.ccb_StrongWash.Name = "ccb_StrongWash";
      this.ccb_StrongWash.TabStop = false;
      this.ccb_StrongWash.Value = "true";
      // 
      // ccb_WeakWash
      // 
      this.ccb_WeakWash.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(213)), ((System.Byte)(223)), ((System.Byte)(238)));
      this.ccb_WeakWash.BackStyle = ElveZa.BackgroundStyleType.Transparent;
      this.ccb_WeakWash.Checked = true;
      this.ccb_WeakWash.CheckState = System.Windows.Forms.CheckState.Checked;
      this.ccb_WeakWash.ControlTabIndex = new System.Drawing.Point(2, 3);
      this.ccb_WeakWash.Editing = false;
      resources.ApplyResources(this.ccb_WeakWash, "ccb_WeakWash");
      this.ccb_WeakWash.FontStyle = ElveZa.FontStyleType.NormalText;
      this.ccb_WeakWash.Name = "ccb_WeakWash";
      this.ccb_WeakWash.TabStop = false;
      this.ccb_WeakWash.Value = "true";
      // 
      // ccb_SampleSyringe
      // 
      this.ccb_SampleSyringe.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(213)), ((System.Byte)(223)), ((System.Byte)(238)));
      this.ccb_SampleSyringe.BackStyle = ElveZa.BackgroundStyleType.Transparent;
      this.ccb_SampleSyringe.Checked = true;
      this.ccb_SampleSyringe.CheckState = System.Windows.Forms.CheckState.Checked;
      this.ccb_SampleSyringe.ControlTabIndex = new System.Drawing.Point(2, 4);
      this.ccb_SampleSyringe.Editing = false;
      resources.ApplyResources(this.ccb_SampleSyringe, "ccb_SampleSyringe");
      this.ccb_SampleSyringe.FontStyle = ElveZa.FontStyleType.NormalText;
      this.ccb_SampleSyringe.Name = "ccb_SampleSyringe";
      this.ccb_SampleSyringe.TabStop = false;
      this.ccb_SampleSyringe.Value = "true";
      // 
      // ccb_PrimeA1
      // 
      this.ccb_PrimeA1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(213)), ((System.Byte)(223)), ((System.Byte)(238)));
      this.ccb_PrimeA1.BackStyle = ElveZa.BackgroundStyleType.Transparent;
      this.ccb_PrimeA1.Checked = true;
      this.ccb_PrimeA1.CheckState = System.Windows.Forms.CheckState.Checked;
      this.ccb_PrimeA1.ControlTabIndex = new System.Drawing.Point(0, 0);
      this.ccb_PrimeA1.Editing = false;
      resources.ApplyResources(this.ccb_PrimeA1, "ccb_PrimeA1");
      this.ccb_PrimeA1.FontStyle = ElveZa.FontStyleType.NormalText;
      this.ccb_PrimeA1.Name = "ccb_PrimeA1";
      this.ccb_PrimeA1.TabStop = false;
      this.ccb_PrimeA1.Value = "true";
      // 
      // cl_DurationPrime
      // 
      this.cl_DurationPrime.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(213)), ((System.Byte)(223)), ((System.Byte)(238)));
      this.cl_DurationPrime.BackStyle = ElveZa.BackgroundStyleType.Transparent;
      resources.ApplyResources(this.cl_DurationPrime, "cl_DurationPrime");
      this.cl_DurationPrime.FontStyle = ElveZa.FontStyleType.NormalText;
      this.cl_DurationPrime.Name = "cl_DurationPrime";
      // 
      // cwl_Duration
      // 
      this.cwl_Duration.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(213)), ((System.Byte)(223)), ((System.Byte)(238)));
      this.cwl_Duration.BackStyle = ElveZa.BackgroundStyleType.Transparent;
      this.cwl_Duration.ControlTabIndex = new System.Drawing.Point(0, 3);
      this.cwl_Duration.CurrentValue = 1;
      this.cwl_Duration.Editing = false;
      this.cwl_Duration.Exclusive = false;
      resources.ApplyResources(this.cwl_Duration, "cwl_Duration");
      this.cwl_Duration.FontStyle = ElveZa.FontStyleType.TextBoxText;
      this.cwl_Duration.Maximum = 2147483647D;
      this.cwl_Duration.Minimum = -2147483648F;
      this.cwl_Duration.Name = "cwl_Duration";
      this.cwl_Duration.Offline = false;
      this.cwl_Duration.Precision = 1;
      this.cwl_Duration.RangeExceptionValue = double.NaN;
      this.cwl_Duration.TabStop = false;
      this.cwl_Duration.TextAlign = System.Drawing.ContentAlignment.TopRight;
      this.cwl_Duration.UpdateText = true;
      this.cwl_Duration.Value = "1.0";
      this.cwl_Duration.ZeroIsOff = false;
      // 
      // cl_DurationUnits
      // 
      this.cl_DurationUnits.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(213)), ((System.Byte)(223)), ((System.Byte)(238)));
      this.cl_DurationUnits.BackStyle = ElveZa.BackgroundStyleType.Transparent;
      resources.ApplyResources(this.cl_DurationUnits, "cl_DurationUnits");
      this.cl_DurationUnits.FontStyle = ElveZa.FontStyleType.NormalText;
      this.cl_DurationUnits.Name = "cl_DurationUnits";
      // 
      // cwl_Cycles
      // 
      this.cwl_Cycles.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(213)), ((System.Byte)(223)), ((System.Byte)(238)));
      this.cwl_Cycles.BackStyle = ElveZa.BackgroundStyleType.Transparent;
      this.cwl_Cycles.Controls.Add(this.DefaultLabel);
      this.cwl_Cycles.ControlTabIndex = new System.Drawing.Point(2, 2);
      this.cwl_Cycles.CurrentValue = 10;
      this.cwl_Cycles.Editing = false;
      this.cwl_Cycles.Exclusive = false;
      resources.ApplyResources(this.cwl_Cycles, "cwl_Cycles");
      this.cwl_Cycles.FontStyle = ElveZa.FontStyleType.TextBoxText;
      this.cwl_Cycles.Maximum = 2147483647D;
      this.cwl_Cycles.Minimum = -2147483648F;
      this.cwl_Cycles.Name = "cwl_Cycles";
      this.cwl_Cycles.Offline = false;
      this.cwl_Cycles.Precision = 0;
      this.cwl_Cycles.RangeExceptionValue = double.NaN;
      this.cwl_Cycles.TabStop = false;
      this.cwl_Cycles.TextAlign = System.Drawing.ContentAlignment.TopRight;
      this.cwl_Cycles.UpdateText = true;
      this.cwl_Cycles.Value = "10";
      this.cwl_Cycles.ZeroIsOff = false;
      // 
      // DefaultLabel
      // 
      resources.ApplyResources(this.DefaultLabel, "DefaultLabel");
      this.DefaultLabel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(213)), ((System.Byte)(223)), ((System.Byte)(238)));
      this.DefaultLabel.BackStyle = ElveZa.BackgroundStyleType.Transparent;
      this.DefaultLabel.Exclusive = false;
      this.DefaultLabel.FontStyle = ElveZa.FontStyleType.TextBoxText;
      this.DefaultLabel.ForeColor = System.Drawing.Color.Blue;
      this.DefaultLabel.Name = "DefaultLabel";
      this.DefaultLabel.Offline = false;
      this.DefaultLabel.UpdateText = false;
      // 
      // cl_Cycles
      // 
      this.cl_Cycles.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(213)), ((System.Byte)(223)), ((System.Byte)(238)));
      this.cl_Cycles.BackStyle = ElveZa.BackgroundStyleType.Transparent;
      resources.ApplyResources(this.cl_Cycles, "cl_Cycles");
      this.cl_Cycles.FontStyle = ElveZa.FontStyleType.NormalText;
      this.cl_Cycles.Name = "cl_Cycles";
      // 
      // SysStartupPrimeSyringes
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.Controls.Add(this.cl_Cycles);
      this.Controls.Add(this.cwl_Cycles);
      this.Controls.Add(this.cl_DurationUnits);
      this.Controls.Add(this.cwl_Duration);
      this.Controls.Add(this.cl_DurationPrime);
      this.Controls.Add(this.ccb_PrimeA1);
      this.Controls.Add(this.ccb_SampleSyringe);
      this.Controls.Add(this.ccb_WeakWash);
      this.Controls.Add(this.ccb_StrongWash);
      this.Controls.Add(this.ccb_SealWash);
      this.Controls.Add(this.ccb_PrimeB2);
      this.Controls.Add(this.ccb_PrimeB1);
      this.Controls.Add(this.ccb_PrimeA2);
      this.Controls.Add(this.cl_Title);
      this.Name = "SysStartupPrimeSyringes";
      resources.ApplyResources(this, "$this");
      this.Controls.SetChildIndex(this.cl_Title, 0);
      this.Controls.SetChildIndex(this.ccb_PrimeA2, 0);
      this.Controls.SetChildIndex(this.ccb_PrimeB1, 0);
      this.Controls.SetChildIndex(this.ccb_PrimeB2, 0);
      this.Controls.SetChildIndex(this.ccb_SealWash, 0);
      this.Controls.SetChildIndex(this.ccb_StrongWash, 0);
      this.Controls.SetChildIndex(this.ccb_WeakWash, 0);
      this.Controls.SetChildIndex(this.ccb_SampleSyringe, 0);
      this.Controls.SetChildIndex(this.ccb_PrimeA1, 0);
      this.Controls.SetChildIndex(this.cl_DurationPrime, 0);
      this.Controls.SetChildIndex(this.cwl_Duration, 0);
      this.Controls.SetChildIndex(this.cl_DurationUnits, 0);
      this.Controls.SetChildIndex(this.cwl_Cycles, 0);
      this.Controls.SetChildIndex(this.cl_Cycles, 0);
      this.cwl_Cycles.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion
    #endregion

    /// <summary>
    /// Cleared by the first OnPageActivated and stays false for later activations.
    /// </summary>
    private bool firstTimeActivated = true;

    /// <summary>
    /// Constructor
    /// </summary>
    public SysStartupPrimeSyringes()
    {
      // Runs before Initialize so every control already exists.
      InitializeComponent();
      Initialize();
    }

    /// <summary>
    /// This is the magic method that will automatically setup the tab order and
    /// focus based on the screen layout.
    /// </summary>
    protected override void OnGotFocus( System.EventArgs e )
    {
      // Moves focus before the base call raises GotFocus.
      SelectNextXControl();
      base.OnGotFocus(e);
    }

    protected override void OnPageActivated(EventArgs e)
    {
      if (firstTimeActivated)
      {
        firstTimeActivated = false;
      }
      base.OnPageActivated(e);
    }
    
  }
}

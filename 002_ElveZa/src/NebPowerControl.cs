/*
 * Shows heating, off or cooling, and changes the mode through a popup menu instead of the numeric
 * editor. Codes -1 and -2 written through Text are shown as the off and cooling strings; any other
 * text goes to the base label as usual. SetControlValue builds the menu if needed, preselects an
 * option and places the popup relative to the grandparent container. Choosing heating opens the
 * base numeric editor, while off or cooling store -1 or -2 as the current value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ElveZa;
using ElveZa.CompactUtilities;

namespace ElveZa
{
	/// <summary>
	/// Summary description for NebPowerControl.
	/// </summary>
	public class NebPowerControl : ElveZa.ControllerWritableLabel
	{
		#region Constructor & Dispose

    private System.ComponentModel.IContainer components;
    private PopUpMenu pum = new PopUpMenu();
    /// <summary>
    /// The starting value compared against the list's hash, so that the first InitializeMenu call
    /// builds the menu.
    /// </summary>
    private int menuHash = -123456789;

    private string offString = StandardResources.GetString("NebTemp_Off");
    private string heatingString = StandardResources.GetString("NebTemp_Heating");
    private string coolingString = StandardResources.GetString("NebTemp_Cooling");

    private List<string> _MenuOptions = new List<string>();

    public NebPowerControl() {
      InitializeComponent();

      // The order fixes the menu indexes that SetControlValue tests: 0 is heating, 1 is off and 2
      // is cooling.
      MenuOptions.Add(heatingString);
      MenuOptions.Add(offString);
      MenuOptions.Add(coolingString);

      InitializeMenu();
    }
		#endregion

		private List<string> MenuOptions
    {
      get { return _MenuOptions; }
      set { _MenuOptions = value; }
    }

    public void InitializeMenu()
    {
      // List<T> uses a reference-based hash, so the menu is rebuilt only when MenuOptions is
      // replaced by another list, not when items are added to it.
      int newHash = _MenuOptions.GetHashCode();
      if ( menuHash != newHash )
      {
        menuHash = newHash;
        BaseMenuItem menu = new BaseMenuItem();

        foreach ( string option in MenuOptions )
        {
          BaseMenuItem item = new BaseMenuItem();
          item.Text = option;
          menu.MenuItems.Add(item);
        }

        pum.BottomBorder = true;
        pum.Text = "HandheldPopUpMenu";
        pum.FormBorderStyle = FormBorderStyle.None;
        pum.MenuItems = menu;
      }
    }

    public override string Text
    {
      get
      {
        return base.Text;
      }
      set
      {
        try
        {
          int v = Int32.Parse(value);
          if ( v == -2 )
          {
            base.Text = coolingString;
          }
          else if ( v == -1 )
          {
            base.Text = offString;
          }
          else
          {
            base.Text = value;
          }
        }
        catch {base.Text = value;}
    }
    }

    public override void SetControlValue(int value)
    {
      InitializeMenu();

      // A code from 1 to the option count preselects option value - 1; for example, 3 preselects
      // cooling. Any other code preselects the first option.
      if ( value <= _MenuOptions.Count && value >= 1 )
      {
        pum.Selection = value - 1;
      }
      else
      {
        pum.Selection = 0;
      }

     
		// Places the popup so that its bottom sits 45 pixels above the grandparent's bottom edge,
		// centred across 240 pixels. For a grandparent at screen Y 0 with height 320 and a menu
		// 200 wide and 100 high, this gives Y 175 and an X offset of 20. Requires the control to
		// have both a parent and a grandparent.
		Point p = Parent.Parent.PointToScreen(new Point(0,0));
		p.Y += Parent.Parent.Height;

		p.Y = p.Y - pum.Size.Height;
		p.Y = p.Y - 45;
		p.X = p.X + Convert.ToInt32(0.5*(240 - pum.Size.Width));
		pum.Location = p;	
      if ( pum.ShowDialog() == DialogResult.OK )
      {
		  if(pum.Selection == 0)
		  {
          // Heating opens the numeric editor on the shown value instead of storing a code.
          base.SetControlValue(-1);
		  }
        if ( pum.Selection == 1 )  // Off
        {
          
          base.Value = this.MenuOptions[1];
          OnValueChanged(-1);
          // The double literal matters, because the CurrentValue setter turns any non-double into
          // NaN without raising an event.
          this.CurrentValue = -1d;
          this.Parent.Refresh();          
        }
        if ( pum.Selection == 2 )
        {

          base.Value = this.MenuOptions[2];
          OnValueChanged(-2);
          this.CurrentValue = -2d;
          this.Parent.Refresh();

        }
      }
    }

		#region Clean up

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
				pum.Dispose();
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
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
		}
		#endregion
	}
}

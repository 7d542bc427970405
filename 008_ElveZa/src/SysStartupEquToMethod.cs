/*
 * Wizard page that keeps the two composition fields summing to 100: when either writable label
 * raises ValueChanged, the other is forced to display 100 minus the entered value.
 */
using System;
using ElveZa.CompactUtilities;

namespace ElveZa
{
	public partial class SysStartupEquToMethod : WizardPageControl
	{
		bool firstTimeActivated = true;
		public SysStartupEquToMethod()
		{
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

		private void cwl_CompA_ValueChanged(object sender, ControllerWritableLabel.ValueEventArgs e)
		{
			// For example, entering 30 in A makes B show "70".
			cwl_CompB.ForceText((100f - e.Value).ToString());
		}

		private void cwl_CompB_ValueChanged(object sender, ControllerWritableLabel.ValueEventArgs e)
		{
			cwl_CompA.ForceText((100f - e.Value).ToString());
		}
	}
}

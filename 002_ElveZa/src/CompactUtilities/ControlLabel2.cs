/*
 * A read-only, multiline-capable text box used as a label, styled from the ControllerStyles tables
 * like ControllerLabel; a wizard page shows its status message in one.
 */
using System.Windows.Forms;

namespace ElveZa.CompactUtilities
{
	public class ControlLabel2 : System.Windows.Forms.TextBox, IBaseStyle
	{
		private FontStyleType _FontStyle;
		private BackgroundStyleType _BackStyle;

		public ControlLabel2()
		{
			this.ReadOnly = true;
			this.TabStop = false;
		}

		public FontStyleType FontStyle
		{
			get { return _FontStyle; }
			set
			{
				_FontStyle = value;
				ControllerStyles.ChangeFont(this, _FontStyle);
			}
		}

		public BackgroundStyleType BackStyle
		{
			get { return _BackStyle; }
			set
			{
				_BackStyle = value;
				ControllerStyles.ChangeBackStyle(this, _BackStyle);
			}
		}
	}
}

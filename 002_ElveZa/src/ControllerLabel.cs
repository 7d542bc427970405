/*
 * A label styled from the ControllerStyles tables: FontStyle sets its font and text colour from the
 * style's font entry, and BackStyle its background from the colour table, except CustomColor, which
 * keeps the BackColor given directly.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace ElveZa
{
	public class ControllerLabel : System.Windows.Forms.Label, IBaseStyle
	{
		private FontStyleType _FontStyle;
		private BackgroundStyleType _BackStyle;

		public ControllerLabel()
		{
		}

		public ControllerLabel(IContainer container)
		{
			container.Add(this);
		}

		public FontStyleType FontStyle
		{
			get { return _FontStyle; }
			set
			{
				_FontStyle = value;
				UpdateStyles();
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

		/// <summary>
		/// Applies the font entry of FontStyle again, for example after a highlight changed the
		/// colours.
		/// </summary>
		public new void UpdateStyles()
		{
			ControllerStyles.ChangeFont(this, _FontStyle);
		}
	}
}

/*
 * A borderless backdrop window. With BackGroundFormType Checkered it paints every other pixel in
 * gray over its BackColor, which shades whatever it covers; ControllerBasePopupControl shows one
 * behind each popup.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ElveZa
{
	public class ControllerView : System.Windows.Forms.Form
	{
		private BackGroundType _BackGroundType;

		public ControllerView()
		{
			this.ControlBox = false;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.Manual;
		}

		public BackGroundType BackGroundFormType
		{
			get { return _BackGroundType; }
			set
			{
				_BackGroundType = value;
				Invalidate();
			}
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			if ( _BackGroundType == BackGroundType.Checkered )
			{
				using (Brush b = new HatchBrush(HatchStyle.Percent50, Color.Gray, BackColor))
				{
					e.Graphics.FillRectangle(b, ClientRectangle);
				}
				return;
			}
			base.OnPaintBackground(e);
		}
	}
}

/*
 * The main menu strip: SetupPanel gives the entry texts, which are drawn side by side in equal
 * cells across the panel, and Selection marks one of them in white on navy. Next and previous
 * selections wrap around.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ElveZa.CompactUtilities
{
	public class DefaultMenuPanel : BaseMenuPanel
	{
		private object[] _Labels = new object[0];
		private int _Selection = 0;

		public DefaultMenuPanel()
		{
			this.BackColor = Color.FromArgb(180, 200, 222);
			this.Dock = DockStyle.Fill;
			this.DoubleBuffered = true;
		}

		public override int Count
		{
			get { return _Labels.Length; }
			set { }
		}

		public override void SetupPanel(object[] o, object[] fullName)
		{
			_Labels = o;
			UpdatePanel();
		}

		public override void UpdatePanel()
		{
			Invalidate();
		}

		public override int Selection
		{
			get { return _Selection; }
			set
			{
				_Selection = value;
				UpdatePanel();
			}
		}

		public override int NextSelection
		{
			get { return Count == 0 ? -1 : (_Selection + 1) % Count; }
		}

		public override int PreviousSelection
		{
			get { return Count == 0 ? -1 : (_Selection + Count - 1) % Count; }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if ( Count > 0 )
			{
				int cellWidth = Width / Count;
				StringFormat sf = new StringFormat();
				sf.Alignment = StringAlignment.Center;
				sf.LineAlignment = StringAlignment.Center;
				for ( int i = 0; i < Count; i++ )
				{
					Rectangle cell = new Rectangle(i * cellWidth + 2, 2, cellWidth - 4, Height - 4);
					Color text = Color.Navy;
					if ( i == _Selection )
					{
						e.Graphics.FillRectangle(Brushes.Navy, cell);
						text = Color.White;
					}
					using (Brush b = new SolidBrush(text))
					{
						e.Graphics.DrawString(System.Convert.ToString(_Labels[i]), Font, b, cell, sf);
					}
				}
			}
			base.OnPaint(e);
		}
	}
}

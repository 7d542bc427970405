/*
 * Shows how far a run has got: a bar filled with FrontFillColor over BackFillColor in proportion
 * of CurrentValue between MinimumValue and MaximumValue, with the current value and Units written
 * over it and, with ShowExtents, the minimum and maximum at its ends. A Completed run shows the bar
 * full, and an Unbounded one, whose end is not known, shows only the current value. The page sets
 * these properties from the instrument status, so every change repaints.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ElveZa
{
	public class ControlRunTime : System.Windows.Forms.Control, IBaseStyle
	{
		private double _CurrentValue = 0;
		private double _MinimumValue = 0;
		private double _MaximumValue = 1;
		private int _DecimalPlaces = 0;
		private string _Units = "";
		private bool _ShowExtents = false;
		private bool _Unbounded = false;
		private bool _Completed = false;
		private Color _BackFillColor = Color.White;
		private Color _FrontFillColor = Color.Silver;
		private FontStyleType _FontStyle;
		private BackgroundStyleType _BackStyle;

		public ControlRunTime()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
		}

		#region Properties

		public double CurrentValue
		{
			get { return _CurrentValue; }
			set { _CurrentValue = value; Invalidate(); }
		}

		public double MinimumValue
		{
			get { return _MinimumValue; }
			set { _MinimumValue = value; Invalidate(); }
		}

		public double MaximumValue
		{
			get { return _MaximumValue; }
			set { _MaximumValue = value; Invalidate(); }
		}

		public int DecimalPlaces
		{
			get { return _DecimalPlaces; }
			set { _DecimalPlaces = value; Invalidate(); }
		}

		public string Units
		{
			get { return _Units; }
			set { _Units = value; Invalidate(); }
		}

		public bool ShowExtents
		{
			get { return _ShowExtents; }
			set { _ShowExtents = value; Invalidate(); }
		}

		public bool Unbounded
		{
			get { return _Unbounded; }
			set { _Unbounded = value; Invalidate(); }
		}

		public bool Completed
		{
			get { return _Completed; }
			set { _Completed = value; Invalidate(); }
		}

		public Color BackFillColor
		{
			get { return _BackFillColor; }
			set { _BackFillColor = value; Invalidate(); }
		}

		public Color FrontFillColor
		{
			get { return _FrontFillColor; }
			set { _FrontFillColor = value; Invalidate(); }
		}

		public FontStyleType FontStyle
		{
			get { return _FontStyle; }
			set
			{
				_FontStyle = value;
				ControllerStyles.ChangeFont(this, _FontStyle);
				Invalidate();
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
		/// The filled share of the bar, from 0 to 1. For example, 3 between 0 and 12 gives 0.25.
		/// </summary>
		private double Fraction
		{
			get
			{
				if ( _Completed )
				{
					return 1;
				}
				if ( _Unbounded || _MaximumValue <= _MinimumValue )
				{
					return 0;
				}
				return Math.Max(0, Math.Min(1, (_CurrentValue - _MinimumValue) / (_MaximumValue - _MinimumValue)));
			}
		}

		#endregion

		private string Format(double value)
		{
			return value.ToString("F" + Math.Max(0, _DecimalPlaces));
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.Clear(BackColor);

			Rectangle bar = new Rectangle(0, 0, Width - 1, Height - 1);
			using (Brush back = new SolidBrush(_BackFillColor))
			{
				g.FillRectangle(back, bar);
			}
			int filled = (int)(bar.Width * Fraction);
			if ( filled > 0 )
			{
				using (Brush front = new SolidBrush(_FrontFillColor))
				{
					g.FillRectangle(front, bar.X, bar.Y, filled, bar.Height);
				}
			}
			using (Pen border = new Pen(ForeColor))
			{
				g.DrawRectangle(border, bar);
			}

			using (Brush text = new SolidBrush(ForeColor))
			{
				StringFormat sf = new StringFormat();
				sf.LineAlignment = StringAlignment.Center;
				sf.Alignment = StringAlignment.Center;
				string current = (Format(_CurrentValue) + " " + _Units).Trim();
				g.DrawString(current, Font, text, bar, sf);
				if ( _ShowExtents && !_Unbounded )
				{
					sf.Alignment = StringAlignment.Near;
					g.DrawString(Format(_MinimumValue), Font, text, bar, sf);
					sf.Alignment = StringAlignment.Far;
					g.DrawString(Format(_MaximumValue), Font, text, bar, sf);
				}
			}
			base.OnPaint(e);
		}
	}
}

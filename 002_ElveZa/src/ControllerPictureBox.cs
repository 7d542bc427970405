/*
 * A PictureBox that can leave out one colour of its image, so round LEDs and logos sit on any
 * background, and that keeps the images it is given by number: SetImage(n, image) stores and shows
 * an image, SetImage(n) shows the stored one again, and ReferenceValueExists(n) tells whether one
 * is stored.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace ElveZa
{
	public class ControllerPictureBox : System.Windows.Forms.PictureBox, ISupportInitialize
	{
		private Color _TransparencyColor = Color.White;
		private bool _TransparencyEnabled = false;
		private Dictionary<int, Image> _Images = new Dictionary<int, Image>();

		public ControllerPictureBox()
		{
		}

		public ControllerPictureBox(IContainer container)
		{
			container.Add(this);
		}

		public Color TransparencyColor
		{
			get { return _TransparencyColor; }
			set
			{
				_TransparencyColor = value;
				Invalidate();
			}
		}

		public bool TransparencyEnabled
		{
			get { return _TransparencyEnabled; }
			set
			{
				_TransparencyEnabled = value;
				Invalidate();
			}
		}

		public bool ReferenceValueExists(int reference)
		{
			return _Images.ContainsKey(reference);
		}

		public void SetImage(int reference)
		{
			Image = _Images[reference];
		}

		public void SetImage(int reference, Image image)
		{
			_Images[reference] = image;
			Image = image;
		}

		/// <summary>
		/// Draws the image itself, with TransparencyColor left out, in the Normal, AutoSize,
		/// StretchImage and CenterImage modes; other cases are painted by the PictureBox.
		/// </summary>
		protected override void OnPaint(PaintEventArgs pe)
		{
			if ( !_TransparencyEnabled || Image == null || SizeMode == PictureBoxSizeMode.Zoom )
			{
				base.OnPaint(pe);
				return;
			}
			Rectangle r = new Rectangle(0, 0, Image.Width, Image.Height);
			if ( SizeMode == PictureBoxSizeMode.StretchImage )
			{
				r = ClientRectangle;
			}
			else if ( SizeMode == PictureBoxSizeMode.CenterImage )
			{
				r.Offset((Width - Image.Width) / 2, (Height - Image.Height) / 2);
			}
			ImageAnimator.UpdateFrames(Image);
			using (ImageAttributes attributes = new ImageAttributes())
			{
				attributes.SetColorKey(_TransparencyColor, _TransparencyColor);
				pe.Graphics.DrawImage(Image, r, 0, 0, Image.Width, Image.Height, GraphicsUnit.Pixel, attributes);
			}
		}
	}
}

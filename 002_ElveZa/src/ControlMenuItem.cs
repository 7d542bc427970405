/*
 * Paints a single menu entry: its text in the top-left corner and, when HasSubmenu is set, a
 * filled right-pointing triangle near the right edge to mark a submenu. The background is cleared
 * to BackColor before the text is drawn, and disabled items use gray instead of ForeColor for both
 * text and arrow.
 */
using System.Windows.Forms;
using System.Drawing;

namespace ElveZa
{
    public class ControlMenuItem : Control
    {
        const int LEFT_MARGIN = 1;
        const int RIGHT_MARGIN = 5;
        const int TOP_MARGIN = 1;
        const int BOTTOM_MARGIN = 1;

        private bool m_hasSubmenu;

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #endregion

        public ControlMenuItem()
        {
            // This call is required by the Windows Forms Designer.
            InitializeComponent();
        }

        #region Properties

        public bool HasSubmenu
        {
            get { return m_hasSubmenu; }
            // The setter does not invalidate, so a change shows on the next repaint.
            set { m_hasSubmenu = value; }
        }

        #endregion

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            e.Graphics.Clear(BackColor);
            base.OnPaintBackground(e);
        }

        /// <summary>
        /// OnPaint method is overridden to paint the MenuItem.
        /// </summary>
        /// <param name="pe"></param>
        protected override void OnPaint(PaintEventArgs pe)
        {
            Graphics g = pe.Graphics;

            Brush brush;
            int w = 6; // half of base of arrow
            int h = 5; // height of arrow

            if (Enabled)
            {
                brush = new SolidBrush(ForeColor);
            }
            else
            {
                brush = new SolidBrush(Color.Gray);
            }

            g.DrawString(Text, Font, brush, LEFT_MARGIN, TOP_MARGIN);
            if (HasSubmenu)
            {
                // Half the text height, which puts the arrow tip level with the middle of the
                // first text line.
                int halfTextHeight = (int)(g.MeasureString(Text, Font).Height / 2);
                Point[] points = new Point[3];
                // The tip sits RIGHT_MARGIN in from the right edge, with the base w pixels to its
                // left and h above and below. For Width 100 and a 14-pixel text height,
                // halfTextHeight is 7, so the points are (95,8), (89,3) and (89,13).
                points[0] = new Point(Width - RIGHT_MARGIN, TOP_MARGIN + halfTextHeight);
                points[1] = new Point(points[0].X - w, points[0].Y - h);
                points[2] = new Point(points[0].X - w, points[0].Y + h);
                // Uses the same brush as the text, so a disabled item's arrow is gray too.
                g.FillPolygon(brush, points);
            }
            brush.Dispose();

            base.OnPaint(pe);
       }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
    }
}

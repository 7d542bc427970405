/*
 * Draws a one-line accept/cancel prompt strip. The strip is a bordered box with the accept text
 * and a green circle on the left, and the cancel text right-aligned beside a red square on the
 * right. The constructors set both strings, either from StandardResources or from the caller. They
 * then assign the enabled and disabled font styles, whose setters build the fonts, brushes and
 * pens that OnPaint reads, so those setters must run before the first paint. Changing a string or
 * the selection, or resetting to defaults, only invalidates the panel, and OnPaint redraws
 * everything from the current fields.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;

namespace ElveZa
{
    public class AcknowledgeMenuPanel : ElveZa.CompactUtilities.BaseMenuPanel
    {
        /// <summary>
        /// Holds whatever the menu area assigns through Count; drawing here never reads it.
        /// </summary>
        private int _Count;
        private int _Selection = 0;

        /// <summary>
        /// The default strings are fixed at construction and are what ResetToDefaults restores. The
        /// current strings are what OnPaint draws, and an empty current string hides that half of
        /// the strip, its text and indicator together.
        /// </summary>
        private string _DefaultAcceptString;
        private string _AcceptString;
        private string _DefaultCancelString;
        private string _CancelString;
        /// <summary>
        /// Border box drawn on every paint; at (5,5) with size 310x30 its right edge is at x 315,
        /// inside the 320-pixel width the cancel layout assumes.
        /// </summary>
        private Rectangle _Border;
        private Pen _PenSelected = null;
        private Pen _PenNotSelected = null;
        private Font _FontSelected;
        private Font _FontNotSelected;
        private Brush _BrushSelected;
        private Brush _BrushNotSelected;
        private FontStyleType _FontStyleEnabled;
        private FontStyleType _FontStyleDisabled;

        /// <summary>
        /// Looks both strings up by key in StandardResources and keeps them as the defaults as well
        /// as the current text.
        /// </summary>
        public AcknowledgeMenuPanel()
            : base()
        {
            // Runs first so the back colour and resources are applied before the drawing fields
            // are filled in.
            InitializeComponent();

            // Set default text strings.
            _DefaultAcceptString = StandardResources.GetString("AckMenu_Accept");
            _DefaultCancelString = StandardResources.GetString("AckMenu_Cancel");
            _AcceptString = _DefaultAcceptString;
            _CancelString = _DefaultCancelString;

            // Set the location and size for the border box to draw around the text.
            _Border = new Rectangle(5,5,310,30);
         
            // Set the enumerations for the fonts we are going to use so that they change based on current style.
            this.FontStyleEnabled = FontStyleType.AckEnabledString;
            // Both style setters must run here, because OnPaint uses the pen, font and brush they
            // create.
            this.FontStyleDisabled = FontStyleType.AckDisabledString;
 
        }

        /// <summary>
        /// Uses the caller's strings as both current and default text, so ResetToDefaults returns
        /// to these rather than to the resource strings.
        /// </summary>
        public AcknowledgeMenuPanel(string acceptstring, string cancelstring)
            : base()
        {
            InitializeComponent();

            _DefaultAcceptString = acceptstring;
            _DefaultCancelString = cancelstring;
            _AcceptString = acceptstring;
            _CancelString = cancelstring;

            // Set the location and size for the border box to draw around the text.
            _Border = new Rectangle(5, 5, 310, 30);

            // Set the enumerations for the fonts we are going to use so that they change based on current style.
            this.FontStyleEnabled = FontStyleType.AckEnabledString;
            this.FontStyleDisabled = FontStyleType.AckDisabledString;

        }

        #region properties

        /// <summary>
        /// Each set looks up the style's entry in ControllerStyles.Fonts by the enum's integer
        /// value and builds a new Font, a SolidBrush and a 4-pixel Pen from it. OnPaint draws the
        /// border with this pen and both strings with this brush.
        /// </summary>
        public FontStyleType FontStyleEnabled
        {
            get { return _FontStyleEnabled; }
            set
            {
                _FontStyleEnabled = value;
                _FontSelected = new Font(ControllerStyles.Fonts[(int)_FontStyleEnabled].fontFamily,
                    ControllerStyles.Fonts[(int)_FontStyleEnabled].fontSize, ControllerStyles.Fonts[(int)_FontStyleEnabled].fontStyle);
                _BrushSelected = new SolidBrush(ControllerStyles.Fonts[(int)_FontStyleEnabled].color);
                _PenSelected = new Pen(ControllerStyles.Fonts[(int)_FontStyleEnabled].color, 4);
            }
        }
        /// <summary>
        /// Builds the not-selected font, brush and a 3-pixel pen from the style entry, the same way
        /// FontStyleEnabled does.
        /// </summary>
        public FontStyleType FontStyleDisabled
        {
            get { return _FontStyleDisabled; }
            set
            {
                _FontStyleDisabled = value;
                _FontNotSelected = new Font(ControllerStyles.Fonts[(int)_FontStyleDisabled].fontFamily,
                    ControllerStyles.Fonts[(int)_FontStyleDisabled].fontSize, ControllerStyles.Fonts[(int)_FontStyleDisabled].fontStyle);
                _BrushNotSelected = new SolidBrush(ControllerStyles.Fonts[(int)_FontStyleDisabled].color);
                _PenNotSelected = new Pen(ControllerStyles.Fonts[(int)_FontStyleDisabled].color, 3);
            }
        }


        /// <summary>
        /// The string of the button.
        /// </summary>
        public string AcceptString
        {
            get { return _AcceptString; }
            set
            {
                // Invalidates so the new text appears on the next paint; an empty string removes
                // the accept text and the green indicator.
                _AcceptString = value;
                UpdatePanel();
            }
        }

        /// <summary>
        /// The string of the button.
        /// </summary>
        public string CancelString
        {
            get { return _CancelString; }
            set
            {
                // An empty string removes the cancel text and the red indicator on the next paint.
                _CancelString = value;
                UpdatePanel();
            }
        }

        /// <summary>
        /// Resets all items.
        /// </summary>
        public void ResetToDefaults() 
        {
            // Each setter already invalidates, and pending invalidations merge into one repaint,
            // so the strip is redrawn once.
            AcceptString = _DefaultAcceptString;
            CancelString = _DefaultCancelString;
            UpdatePanel();
        }

        #endregion

        #region BaseMenuPanel overrides

        /// <summary>
        /// Gets/sets the count to tell this panel how many widgets
        /// are in its subset of the menuarea.
        /// </summary>
        public override int Count
        {
            get
            {
                return _Count;
            }

            set
            {
                _Count = value;
            }
        }

        /// <summary>
        /// Redraws the panel.
        /// </summary>
        public override void UpdatePanel()
        {
            // Only marks the control for repaint; all drawing happens in OnPaint.
            this.Invalidate();
        }

        #region properties

        /// <summary>
        /// Gets/sets the current touch button selection.
        /// </summary>
        public override int Selection
        {
            set
            {
                // The stored selection does not change what OnPaint draws, but setting it still
                // triggers a repaint.
                _Selection = value;
                UpdatePanel();
            }

            get
            {
                return _Selection;
            }
        }

        /// <summary>
        /// Always returns -1.
        /// </summary>
        public override int NextSelection
        {
            get
            {
                return -1;
            }
        }

        /// <summary>
        /// Always returns -1.
        /// </summary>
        public override int PreviousSelection
        {
            get
            {
                return -1;
            }
        }
        #endregion

        /// <summary>
        /// Paint the panel.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            //////////////////////////////////////////////
            // Draw the border.
            e.Graphics.DrawRectangle(_PenSelected, _Border);

            //////////////////////////////////////////////
            // Write the accept string.
            if (_AcceptString != String.Empty)
            {
                // The accept text starts at x 40, to the right of the 12x12 green circle at
                // (20,17), and is drawn with _BrushSelected like the cancel text.
                Font LocalFont;
                if (AcceptString != "" )
                {
                    LocalFont = _FontSelected;
                }
                else
                {
                    LocalFont = _FontNotSelected;
                }
                e.Graphics.DrawString(_AcceptString, LocalFont, _BrushSelected, 40, 13);
                // Accept (green) state light drawing.
                using (Brush b = new SolidBrush(Color.FromArgb(33, 217, 33)))
                {
                    e.Graphics.FillEllipse(b, 20, 17, 12, 12);
                }
            }


            //////////////////////////////////////////////
            // Right Justify the cancel string write.
            if (_CancelString != String.Empty)
            {
                Font LocalFont;
                if (CancelString != "" )
                {
                    LocalFont = _FontSelected;
                }
                else
                {
                    LocalFont = _FontNotSelected;
                }
                // Right justify the text.
                float x = e.Graphics.MeasureString(_CancelString, LocalFont).Width;
                // Right-aligns the cancel text 40 pixels in from the 320-pixel edge. For a
                // measured width of 50.4, (int)(50.4 + 1) is 51, so x is 320 - 51 - 40 = 229, and
                // the text ends near 280, just left of the red square at x 285.
                e.Graphics.DrawString(_CancelString, LocalFont, _BrushSelected, CompactUtilities.Constants.SCREEN_SIZE.Width - ((int) (x + 1)) - 40, 13);
                // Cancel (red) state light drawing.
                using (Brush b = new SolidBrush(Color.FromArgb(217, 33, 33)))
                {
                    e.Graphics.FillRectangle(b, 285, 17, 12, 12);
                }
            }

            //////////////////////////////////////////////
            base.OnPaint(e);
        }
        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AcknowledgeMenuPanel));
            this.SuspendLayout();
            // 
            // AcknowledgeMenuPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.Name = "AcknowledgeMenuPanel";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
    }
}

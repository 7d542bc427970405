/*
 * A CheckBox that takes its font, text colour and background from the shared ControllerStyles
 * tables and can be driven from keypad code through IWritableControl. Selection highlighting comes
 * from the Focused setter, which paints white on navy and, when cleared, re-applies the stored
 * font and background styles. Keypad edits go through SetControlValue or Editing, and both only
 * toggle the check state. Value exposes that state as the strings "true" and "false".
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace ElveZa
{
    public class ControllerCheckBox : CheckBox, IBaseStyle, IWritableControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private FontStyleType _FontStyle;
        private BackgroundStyleType _BackStyle;
        private bool _Editing;
        private bool _Focused;
        /// <summary>
        /// The BackColor the highlight replaced, given back on unfocus when BackStyle is CustomColor.
        /// </summary>
        private Color _UnfocusedBackColor;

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

        /// <summary>
        /// Stays (-1,-1) until a ControlTabIndex is assigned.
        /// </summary>
        private System.Drawing.Point _ControlTabIndex = new Point(-1,-1);

        public ControllerCheckBox()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Registers with the given container before initialising.
        /// </summary>
        public ControllerCheckBox(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }

        #region IBaseStyle Members

        /// <summary>
        /// Rebuilds Font and ForeColor from the ControllerStyles.Fonts entry at the enum's integer
        /// value; Focused reuses this setter to undo its highlight.
        /// </summary>
        public FontStyleType FontStyle
        {
            get { return _FontStyle; }
            set
            {
                _FontStyle = value;

                // Change back ColorStyle of the control based on the enumeration value for the control.
                this.Font = new System.Drawing.Font(ControllerStyles.Fonts[(int)_FontStyle].fontFamily,
                    ControllerStyles.Fonts[(int)_FontStyle].fontSize, ControllerStyles.Fonts[(int)_FontStyle].fontStyle);
                this.ForeColor = ControllerStyles.Fonts[(int)_FontStyle].color;
            }
        }
        public BackgroundStyleType BackStyle
        {
            get { return _BackStyle; }
            set
            {
                _BackStyle = value;
                // CustomColor leaves BackColor as last set, so a colour assigned directly is not
                // overwritten from the style table.
                if (_BackStyle != BackgroundStyleType.CustomColor)
                {             
                    // Change back ColorStyle of the control based on the enumeration value for the control.
                    this.BackColor = ControllerStyles.GetColor(_BackStyle);
                }
            }
        }

        #endregion

        #region IWritableControl Members

        public bool Editing
        {
            get { return _Editing; }
            set
            {
                // Any assignment, true or false, flips the check state, and Editing reads false
                // afterwards, so there is no lasting edit mode. CheckState is set, as Mono raises
                // only CheckedChanged for Checked, and the startup pages listen to CheckStateChanged.
                CheckState = Checked ? CheckState.Unchecked : CheckState.Checked;
                _Editing = false;             
            }
        }
        public bool Focused
        {
            get { return _Focused; }
            set
            {
                if (value == true)
                {
                    if (!_Focused)
                    {
                        _UnfocusedBackColor = this.BackColor;
                    }
                    this.ForeColor = Color.White;
                    this.BackColor = Color.Navy;
                }
                else
                {
                    // Self-assignment re-runs the style setters. This restores Font and ForeColor
                    // and, unless BackStyle is CustomColor, BackColor; a CustomColor box gets back
                    // the colour it had before the highlight.
                    FontStyle = FontStyle;
                    BackStyle = BackStyle;
                    if (_Focused && _BackStyle == BackgroundStyleType.CustomColor)
                    {
                        this.BackColor = _UnfocusedBackColor;
                    }
                }
                _Focused = value;
            }
        }
        public Point ControlTabIndex
        {
            get { return _ControlTabIndex; }
            set { _ControlTabIndex = value; }
        }
        public string Value
        {
            get 
            {
                if (Checked == false)
                {
                    return "false";
                }
                return "true";
            }
            // Only the exact lowercase "true" checks the box; "True", null or any other text
            // clears it.
            set { Checked = (value == "true"? true:false); }
        }

        /// <summary>
        /// This method is called by command/response throught a combiner.
        /// </summary>
        /// <param name="value"></param>
        public void SetControlValue(int value)
        {
            // Ignores the value argument; each call toggles the box once through the Editing
            // setter.
            Editing = true;
        }
        public void AcceptControlValueChange()
        {
            // nothing special to do.
        }
        #endregion

        #region IWritableControl Members

        /// <summary>
        /// Explicit interface member that forwards to Control.Visible.
        /// </summary>
        bool IWritableControl.Visible
        {
            get { return this.Visible; }
            set { this.Visible = value; }
        }

        #endregion
    }
}

/*
 * Wraps a Windows Forms radio button in the controller's shared styling and its writable-control
 * contract. Font and colors come from the ControllerStyles tables through FontStyle and BackStyle.
 * The Focused setter swaps them for white on navy, then restores them by re-running those two
 * setters. Checked state travels as the text "true" or "false" through Value, and Editing and
 * SetControlValue both end by setting Checked.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ElveZa
{
    /// <summary>
    /// Summary description for ControllerRadioButton.
    /// </summary>
    public class ControllerRadioButton : RadioButton,IBaseStyle,IWritableControl
    {
        /// <summary>
        /// Index into ControllerStyles.Fonts; the setter casts it to int, so every enum value needs
        /// a matching entry.
        /// </summary>
        private FontStyleType _FontStyle;
        private BackgroundStyleType _BackStyle;
        private Point _ControlTabIndex = new Point(-1, -1);
        private bool _Editing = false;
        private bool _Focused;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        public ControllerRadioButton()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

        }

        public ControllerRadioButton(System.ComponentModel.IContainer container)
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);
            InitializeComponent();
        }

        public FontStyleType FontStyle
        {
            get { return _FontStyle; }
            set
            {
                _FontStyle = value;
                // Family, size, style and fore color all come from one table entry, so a single
                // assignment fully restyles the text.
                this.Font = new Font(ControllerStyles.Fonts[(int)_FontStyle].fontFamily,
                        ControllerStyles.Fonts[(int)_FontStyle].fontSize,
                        ControllerStyles.Fonts[(int)_FontStyle].fontStyle);
                this.ForeColor = ControllerStyles.Fonts[(int)_FontStyle].color;
            }
        }

        public BackgroundStyleType BackStyle
        {
            get { return _BackStyle; }
            set
            {
                _BackStyle = value;
                // CustomColor leaves BackColor untouched, so a color set directly on the control
                // survives.
                if (_BackStyle != BackgroundStyleType.CustomColor)
                {
                    this.BackColor = ControllerStyles.GetColor(_BackStyle);
                }
            }
        }

        public bool Editing
        {
            get { return _Editing; }
            set
            {
                // Checked takes the value, while the stored flag is always reset to false, so the
                // getter reports false.
                this.Checked = value;
                _Editing = false;
            }
        }

        public bool Focused
        {
            get { return _Focused; }
            set
            {
                // Only a change from unfocused to focused paints the highlight and raises
                // GotFocus; true while focused changes nothing, and false takes the restore branch.
                if (value && _Focused != value)
                {
                    this.ForeColor = Color.White;
                    this.BackColor = Color.Navy;
                    _Focused = true;
                    this.OnGotFocus(new EventArgs());
                }
                else if (!value)
                {
                    // Assigning each style to itself re-runs its setter, which repaints font, fore
                    // color and, unless CustomColor, the background.
                    FontStyle = FontStyle;
                    BackStyle = BackStyle;
                    _Focused = false;
                }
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
                if (this.Checked == true)
                    return "true";
                else
                    return "false";
            }
            set
            {
                try
                {
                    // Boolean.Parse accepts "true" or "false" in any letter case with surrounding
                    // white space; other text or null throws, the catch swallows it, and Checked
                    // keeps its old value.
                    this.Checked = Boolean.Parse(value);
                }
                catch
                {
                    return;
                }
            }
        }

        /// <summary>
        /// The number is ignored; the call always checks the button through Editing.
        /// </summary>
        public void SetControlValue(int value)
        {
            Editing = true;
        }

        public void AcceptControlValueChange()
        {
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        #endregion

        /// <summary>
        /// Explicit implementation forwards the interface's Visible straight to the control's own
        /// Visible.
        /// </summary>
        bool IWritableControl.Visible
        {
            get { return Visible; }
            set { Visible = value; }
        }
    }
}

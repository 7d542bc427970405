/*
 * Base screen for the keypad display: a borderless, top-most 320x240 form that previews every key
 * before its child controls get it. On key release, it turns the key into one of the virtual
 * keypad calls that derived screens override. Setting InterceptKeys to false switches that mapping
 * off so keys pass through unmapped, and a later Return or Escape release switches it back on. Two
 * static members are shared by all forms: a serial-number string and a dictionary of assemblies
 * that have already been loaded.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing;
using System.Collections.Generic;
using System.Reflection;

namespace ElveZa.CompactUtilities
{
    public class BaseForm : Form, IKeyPadControl
    {
        private int _TopBorderHeight;
        private int _BottomBorderHeight;
        /// <summary>
        /// Starts true, so new forms translate keys immediately.
        /// </summary>
        private bool _InterceptKeys = true;
        /// <summary>
        /// Static, so every form reads and writes one shared value, which starts as an empty
        /// string.
        /// </summary>
        public static String LCCSerialNumber
        {
            set { _LCCSerialNumber = value; }
            get { return _LCCSerialNumber; }
        }
        private static String _LCCSerialNumber = "";

        /// <summary>
        /// Holds all loaded assemblies for use accross the app. This is because Load
        /// Context asseblies cannot be unloaded.
        /// </summary>
        public static System.Collections.Generic.Dictionary<String,Assembly>
            LoadedAssemblies = new Dictionary<String, Assembly>();

        public BaseForm()
            : base()
        {
            InitializeComponent();
        }

        #region Properties

        protected int TopBoarderHeight
        {
            get { return _TopBorderHeight; }
            set { _TopBorderHeight = value; }
        }
        protected int BottomBorderHeight
        {
            get { return _BottomBorderHeight; }
            set { _BottomBorderHeight = value; }
        }
        public bool InterceptKeys
        {
            get { return _InterceptKeys; }
            set { _InterceptKeys = value; }
        }

        #endregion

        #region Form overrides

        /// <summary>
        /// When the key is up check the settings for key interception first.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyUp(KeyEventArgs e)
        {

            //////////////////////////////////////////////
            if (InterceptKeys)
            {
                // A key value of 190 calls KeyPressDecimal and returns at once, so none of the
                // other mappings run and base.OnKeyUp, with its KeyUp event, is skipped for that
                // key.
                if(e.KeyValue == 190)
                {
                    KeyPressDecimal();
                    return;
                }
                // KeyData includes modifier bits, so a key released with Shift, Ctrl or Alt held
                // matches none of these comparisons. The arrow, confirm/cancel and digit chains
                // are separate if statements, but one KeyData value can match in only one of them.
                if( e.KeyData ==Keys.Right)
                    KeyPressRight();
                else if( e.KeyData ==Keys.Left)
                    KeyPressLeft();
                else if( e.KeyData ==Keys.Up)
                    KeyPressUp();
                else if( e.KeyData ==Keys.Down)
                    KeyPressDown();

                // Return maps to the green-circle action and Escape to the red-square action.
                if( e.KeyData ==Keys.Return)
                    KeyPressGreenCircle();
                else if( e.KeyData ==Keys.Escape)
                    KeyPressRedSquare();

                //Numeric pad 0 - 9 handling
                if( e.KeyData ==Keys.D0 || e.KeyData ==Keys.NumPad0)
                    KeyPressNumber(0);
                else if( e.KeyData ==Keys.D1 || e.KeyData ==Keys.NumPad1)
                    KeyPressNumber(1);
                else if( e.KeyData ==Keys.D2 || e.KeyData ==Keys.NumPad2)
                    KeyPressNumber(2);
                else if( e.KeyData ==Keys.D3 || e.KeyData ==Keys.NumPad3)
                    KeyPressNumber(3);
                else if( e.KeyData ==Keys.D4 || e.KeyData ==Keys.NumPad4)
                    KeyPressNumber(4);
                else if( e.KeyData ==Keys.D5 || e.KeyData ==Keys.NumPad5)
                    KeyPressNumber(5);
                else if( e.KeyData ==Keys.D6 || e.KeyData ==Keys.NumPad6)
                    KeyPressNumber(6);
                else if( e.KeyData ==Keys.D7 || e.KeyData ==Keys.NumPad7)
                    KeyPressNumber(7);
                else if( e.KeyData ==Keys.D8 || e.KeyData ==Keys.NumPad8)
                    KeyPressNumber(8);
                else if( e.KeyData ==Keys.D9 || e.KeyData ==Keys.NumPad9)
                    KeyPressNumber(9);
                else if( e.KeyData ==Keys.Decimal )
                    KeyPressDecimal();
            }
            else
            {
                //has a key been pressed that should take it back?
                if (e.KeyData == Keys.Return)
                    InterceptKeys = true;
                else if (e.KeyData == Keys.Escape)
                    InterceptKeys = true;
            }
            // Runs in both modes after any mapping. When interception is off, the Return or Escape
            // release that re-enables it reaches only here and is not mapped to a keypad call.
            base.OnKeyUp(e);
        }

        #endregion

        #region IKeyPadControl Members

        /// <summary>
        /// Empty defaults: a derived form overrides only the keys it handles, and the rest do
        /// nothing.
        /// </summary>
        public virtual void KeyPressUp() { } 
        public virtual void KeyPressDown() { }
        public virtual void KeyPressLeft() { }
        public virtual void KeyPressRight() { }
        public virtual void KeyPressGreenCircle() { }
        public virtual void KeyPressRedSquare() { }
        public virtual void KeyPressDecimal() { }
        public virtual void KeyPressBlank() { }
        /// <summary>
        /// Receives 0 to 9 from either the top-row digit keys or the numeric pad.
        /// </summary>
        public virtual void KeyPressNumber(int number) { }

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
            if (disposing && components != null)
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
            this.SuspendLayout();
            // 
            // BaseForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.ClientSize = new System.Drawing.Size(320, 240);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BaseForm";
            this.Text = "HandheldBaseForm";
            this.TopMost = true;
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
    }
}

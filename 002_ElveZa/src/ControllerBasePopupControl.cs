/*
 * Borderless, top-most form without control box that brings its own backdrop: the constructor
 * creates a white, checkered, top-most ControllerView of 320 by 240 at the origin, Show displays
 * and paints that backdrop before the popup itself, and OnClosed closes it again, so the two
 * windows appear and disappear together.
 */
using System.Windows.Forms;

namespace ElveZa
{
    ///<summary>
    /// Base class for a Controller popup control.
    ///</summary>
    public class ControllerBasePopupControl : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;

        private MainMenu mainMenu1;
        /// <summary>
        /// Backdrop window owned by this popup, created once in the constructor and closed in
        /// OnClosed.
        /// </summary>
        private ControllerView cv;
        private BackGroundType _BackGroundType;
        private bool _TitleBar;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ControllerBasePopupControl));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.SuspendLayout();
            // 
            // ControllerBasePopupControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ControllerBasePopupControl";
            this.TopMost = true;
            this.ResumeLayout(false);

        }
        #endregion

        public ControllerBasePopupControl() : base()
        {
            InitializeComponent();
            cv = new ControllerView();
            cv.Location = new System.Drawing.Point(0,0);
            cv.Size = new System.Drawing.Size(320,240);
            cv.BackColor = System.Drawing.Color.White;
            cv.TopMost = true;
            cv.BackGroundFormType = BackGroundType.Checkered;
            
        }
        public BackGroundType BackGroundFormType 
        {
            get
            {
                return _BackGroundType;
            }
            set
            {
                _BackGroundType = value;
            }
        }
        public bool TitleBar 
        {
            get
            {
                return _TitleBar;
            }
            set
            {
                _TitleBar = value;
            }
        }

        protected override void OnClosed(System.EventArgs e)
        {
            // Closing the backdrop here keeps it from staying on screen after the popup is gone.
            cv.Close();
            base.OnClosed(e);
        }
        /// <summary>
        /// Update forces the backdrop to paint at once, before base.Show displays the popup.
        /// Because this hides rather than overrides Form.Show, a call through a Form-typed
        /// reference skips the backdrop.
        /// </summary>
        public new void Show()
        {
            cv.Show();
            cv.Update();
            base.Show();
        }
    }
}

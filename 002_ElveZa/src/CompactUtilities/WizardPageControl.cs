/*
 * A wizard page control that keeps an in-memory XML copy of the values in its writable child
 * controls, shows a status message label, and raises events for page activation and navigation.
 * The constructor creates a document with a WritableControls root. UpdateControlsXML copies each
 * IWritableControl child's Value into an element named after the page. The ControlsXML setter
 * finds this page's element in supplied XML and pushes its values back into the controls. Changing
 * Editing raises PageActivated or PageDeactivated. InstrumentType and LCCDisplayShortName are read
 * once from IdentityInfo and then cached.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.ComponentModel;

namespace ElveZa.CompactUtilities
{
    public class WizardPageControl : BasePageControl
    {
        #region Constructors

        /// <summary>
        /// Sets up the message label and an empty root before anything else, because both
        /// Initialize and the ControlsXML accessors use _ControlsXML.
        /// </summary>
        public WizardPageControl(bool initialize)
        {
            this.InitializeComponent();
            this.xd = new XmlDocument();
            this.xd.LoadXml("<WritableControls></WritableControls>");
            // The document element is kept as the shared root; every page element is appended
            // under it, and UpdateControlsValue later looks values up in this same tree.
            this._ControlsXML = this.xd.DocumentElement;

            // The parameterless constructor passes false, so no snapshot is taken at construction
            // and Initialize must run later.
            if (initialize == true)
            {
                this.Initialize();
            }
        }

        public WizardPageControl() : this(false)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Captures the child controls' values first, so this page's element and one element per
        /// writable control exist before base initialization runs.
        /// </summary>
        protected override void Initialize()
        {
            this.UpdateControlsXML();
            base.Initialize();
        }

        public string InstrumentType
        {
            get
            {
                // Null or empty means not yet resolved. If the identity is not valid the field
                // stays empty, so the lookup repeats on every read until it succeeds. Setting a
                // non-empty value through the setter skips the lookup; setting an empty one turns
                // it back on.
                if (string.IsNullOrEmpty(this._InstrumentType) == true)
                {
                    IdentityInfo identity = IdentityInfo.GetIdentity(this);

                    if (identity.IsValid == true)
                    {
                        this._InstrumentType = identity.InstrumentType;
                    }
                }

                return this._InstrumentType;
            }
            set
            {
                this._InstrumentType = value;
            }
        }

        public string LCCDisplayShortName
        {
            get
            {
                // Same lazy lookup and caching as InstrumentType, using the short display name
                // instead.
                if (string.IsNullOrEmpty(this._LCCDisplayShortName) == true)
                {
                    IdentityInfo identity = IdentityInfo.GetIdentity(this);

                    if (identity.IsValid == true)
                    {
                        this._LCCDisplayShortName = identity.LCCDisplayShortName;
                    }
                }

                return this._LCCDisplayShortName;
            }
            set
            {
                this._LCCDisplayShortName = value;
            }
        }

        /// <summary>
        /// EnabledBack and EnabledNext both default to true. This class only stores them and never
        /// reads them itself.
        /// </summary>
        public bool EnabledBack
        {
            get
            {
                return this._EnabledBack;
            }
            set
            {
                this._EnabledBack = value;
            }
        }

        public bool EnabledNext
        {
            get
            {
                return this._EnabledNext;
            }
            set
            {
                this._EnabledNext = value;
            }
        }

        /// <summary>
        /// When true, do not set the default action strings.
        /// If true, also look at the BackString and NextString 
        /// properties to set custom, context-specific action strings.
        /// </summary>
        public bool UseCustomActionStrings
        {
            get
            {
                return this._UseCustomActionStrings;
            }
            set
            {
                this._UseCustomActionStrings = value;
            }
        }

        /// <summary>
        /// Description of action for the Back button.  
        /// Used when UseCustomActionStrings is true.
        /// If UseCustomActionStrings is false (as is default and usually the case), 
        /// then BackString is ignored.
        /// </summary>
        public string BackString
        {
            get
            {
                return this._BackString;
            }
            set
            {
                this._BackString = value;
            }
        }

        /// <summary>
        /// Description of action for the Next button.  
        /// Used when UseCustomActionStrings is true.
        /// If UseCustomActionStrings is false (as is default and usually the case), 
        /// then NextString is ignored.
        /// </summary>
        public string NextString
        {
            get
            {
                return this._NextString;
            }
            set
            {
                this._NextString = value;
            }
        }

        public virtual XmlNode ControlsXML
        {
            get
            {
                // Refreshes the snapshot on every read, so the returned node holds the controls'
                // current values. It is the shared root itself, not a copy, so changing it changes
                // this page's stored state.
                this.UpdateControlsXML();
                return this._ControlsXML;
            }
            set
            {
                // Accepts three shapes: the page element itself, a node with one child that either
                // is the page element or holds it one level down, or a node whose direct children
                // include it. For example, with Name "PageA" and input
                // <Root><Wiz><PageA/></Wiz></Root>: Root has one child, Wiz is not PageA, so Wiz's
                // children are searched and PageA is found.
                XmlNode settings = null;
                if (value.Name == this.Name)
                {
                    settings = value;
                }
                else if (value.ChildNodes.Count == 1)
                {
                    if (value.FirstChild.Name == this.Name)
                    {
                        settings = value.FirstChild;
                    }
                    else
                    {
                        // The loop does not stop at a match, so when names repeat, the last
                        // matching node wins.
                        foreach (XmlNode node in value.FirstChild.ChildNodes)
                        {
                            if (node.Name == this.Name)
                            {
                                settings = node;
                            }
                        }
                    }
                }
                else
                {
                    foreach (XmlNode node in value.ChildNodes)
                    {
                        if (node.Name == this.Name)
                        {
                            settings = node;
                        }
                    }
                }
                // If no element matches this.Name, the controls and the snapshot are left
                // unchanged.
                if (settings != null)
                {
                    this.UpdateControlsValue(settings);
                }
            }
        }

        public virtual XmlNode SettingXml
        {
            get
            {
                return this._SettingXml;
            }
            set
            {
                this._SettingXml = value;
            }
        }

        public string DefaultMessage
        {
            get
            {
                return cl_Message.Text;
            }
            set
            {
                // Only the empty string hides and disables the label. Null counts as text here, so
                // the label stays shown.
                bool showText = value != "";
                this.cl_Message.Enabled = showText;
                this.cl_Message.Visible = showText;
                this.cl_Message.Text = value;
            }
        }

        #endregion                

        #region Events

        public delegate void PageActivatingEventHandler(object sender, PageActivatingEventArgs e);

        /// <summary>
        /// Handlers can set Cancel, inherited from CancelEventArgs, or ShouldAbortWizard, which
        /// defaults to false. The caller reads both back from the same instance after the event
        /// returns.
        /// </summary>
        public class PageActivatingEventArgs : CancelEventArgs
        {
            private bool _ShouldAbortWizard;

            public PageActivatingEventArgs(bool directionforward)
            {
                // This overrides the field initializer's true, so GoingForward always reflects the
                // argument.
                this._GoingForward = directionforward;
            }

            private bool _GoingForward = true;

            public bool GoingForward
            {
                get
                {
                    return this._GoingForward;
                }
            }

            public bool ShouldAbortWizard
            {
                get
                {
                    return this._ShouldAbortWizard;
                }
                set
                {
                    this._ShouldAbortWizard = value;
                }
            }
        }


        /// <summary>
        /// Lets code elsewhere in the assembly raise the protected OnPageActivating. Activating and
        /// deactivating share one args type and one delegate.
        /// </summary>
        internal void TriggerPageActivating(PageActivatingEventArgs e)
        {
            this.OnPageActivating(e);
        }
        public event        PageActivatingEventHandler PageActivating;
        protected virtual void OnPageActivating(PageActivatingEventArgs e)
        {
            // The event field is null when there are no subscribers, so it must be checked before
            // invoking.
            if (this.PageActivating != null)
            {
                this.PageActivating(this, e);
            }
        }

        internal void TriggerPageDeactivating(PageActivatingEventArgs e)
        {
            this.OnPageDeactivating(e);
        }
        public event        PageActivatingEventHandler PageDeactivating;
        protected virtual void OnPageDeactivating(PageActivatingEventArgs e)
        {
            if (this.PageDeactivating != null)
            {
                this.PageDeactivating(this, e);
            }
        }

        public event        EventHandler RequestingNextPage;
        /// <summary>
        /// Nothing in this class calls OnRequestingNextPage or OnRequestingPreviousPage; only
        /// derived pages raise these requests.
        /// </summary>
        protected virtual void OnRequestingNextPage(EventArgs e)
        {
            if (this.RequestingNextPage != null)
            {
                this.RequestingNextPage(this, e);
            }
        }

        public event        EventHandler RequestingPreviousPage;
        protected virtual void OnRequestingPreviousPage(EventArgs e)
        {
            if (this.RequestingPreviousPage != null)
            {
                this.RequestingPreviousPage(this, e);
            }
        }

        public event        EventHandler PageActivated;
        protected virtual void OnPageActivated(EventArgs e)
        {
            // At startup, with only nonselected input controls on the current page,
            // set the focused control to something.
            if (this.CurrentFocusedControl == null && this.Visible)
            {
                // Runs before subscribers are notified, so handlers see the page with a control
                // already chosen.
                this.SelectNextXControl();
            }

            if (this.PageActivated != null)
            {
                this.PageActivated(this, e);
            }
        }

        public event        EventHandler PageDeactivated;
        protected virtual void OnPageDeactivated(EventArgs e)
        {
            if (this.PageDeactivated != null)
            {
                this.PageDeactivated(this, e);
            }
        }

        #endregion

        #region Overriden Methods

        public override bool Editing 
        {
            get
            {
                return base.Editing;
            }
            set
            {
                // Events fire only on a real change, and before base.Editing is updated, so
                // handlers still read the old value. Assigning the same value raises nothing but
                // is still written to base.
                if (base.Editing != value)
                {
                    if (value == true)
                    {
                        this.OnPageActivated(new EventArgs());
                    }
                    else
                    {
                        this.OnPageDeactivated(new EventArgs());
                    }
                }

                base.Editing = value;
            }
        }

        #endregion

        #region Private Methods

        // Disposes the underlying components.
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The message label fills most of the 320x240 page below a 31-pixel top margin and is left
        /// out of tab order.
        /// </summary>
        private void InitializeComponent()
        {
            this.cl_Message = new ElveZa.CompactUtilities.ControlLabel2();
            this.SuspendLayout();
            // 
            // cl_Message
            // 
            this.cl_Message.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.cl_Message.BackStyle = BackgroundStyleType.PanelColor;
            this.cl_Message.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.cl_Message.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cl_Message.FontStyle = FontStyleType.StatusMessage;
            this.cl_Message.Location = new System.Drawing.Point(3, 31);
            this.cl_Message.Multiline = true;
            this.cl_Message.Name = "cl_Message";
            this.cl_Message.Size = new System.Drawing.Size(317, 209);
            this.cl_Message.TabIndex = 0;
            this.cl_Message.TabStop = false;
            // 
            // WizardPageControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.cl_Message);
            this.Name = "WizardPageControl";
            this.Size = new System.Drawing.Size(320, 240);
            this.ResumeLayout(false);

        }

        // Updates the Controls XmlNode with the values of all the controls that are defined in the PageControl.
        private void UpdateControlsXML()
        {
            // The element is looked up by the page's current Name and created on first use. After
            // a rename, a new element is added beside the old one.
            if (this._ControlsXML[this.Name] == null)
            {
                this._ControlsXML.AppendChild(this.xd.CreateElement(this.Name));
            }
            XmlNode settings = this._ControlsXML[this.Name];
            // Only direct children are visited, so writable controls nested inside containers are
            // not captured.
            foreach (Control ctrl in this.Controls)
            {
                if (ctrl is IWritableControl)
                {
                    if (settings[ctrl.Name] == null)
                    {
                        settings.AppendChild(this.xd.CreateElement(ctrl.Name));
                    }
                    // Overwrites the stored text on every call, so the snapshot always matches the
                    // controls' current values.
                    settings[ctrl.Name].InnerText = ((IWritableControl)ctrl).Value;
                }
            }
        }

        // Updates the control values with one XmlNode.
        private void UpdateControlsValue(XmlNode value)
        {
            // The write into settings below needs this page's element and each matched control's
            // element to exist already. UpdateControlsXML must therefore have run since the
            // controls were added.
            XmlNode settings = this._ControlsXML[this.Name];
            foreach (Control ctrl in this.Controls)
            {
                if (ctrl is IWritableControl)
                {
                    // Controls with no matching element in the input keep their current value.
                    // Matched ones update both the snapshot and the control, so the two stay the
                    // same.
                    if (value[ctrl.Name] != null)
                    {
                        string tempString = value[ctrl.Name].InnerText;
                        settings[ctrl.Name].InnerText = tempString;
                        ((IWritableControl)ctrl).Value = tempString;
                    }
                }
            }
        }

        #endregion

        #region Private Variables

        private System.ComponentModel.IContainer components;

        private ControlLabel2 cl_Message;

        /// <summary>
        /// The constructor replaces this instance, and the root it creates becomes _ControlsXML.
        /// </summary>
        private XmlDocument xd = new XmlDocument();
        private XmlNode _ControlsXML;
        
        private string _InstrumentType = string.Empty;
        private string _LCCDisplayShortName = string.Empty;
        private bool _EnabledBack = true;
        private bool _EnabledNext = true;

        private bool _UseCustomActionStrings;
        private string _BackString = string.Empty;
        private string _NextString = string.Empty;

        /// <summary>
        /// Only stored and returned through SettingXml; nothing in this class reads it otherwise.
        /// </summary>
        XmlNode _SettingXml;

        #endregion
    }
}

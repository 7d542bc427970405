/*
 * Drives a key-operated menu tree: Setup is given a root item, and from then on one current item
 * is kept, whose MenuDisplay is the only child control shown. Each Nav method first checks whether
 * the current item is editing and whether its main control is activated. If both hold, the key
 * commits the pending value and moves focus between fields; otherwise the key goes to the current
 * item or becomes a selection or a step back. Selecting an item either descends into a child menu
 * or opens the child's pop-up menu as a modal dialog and navigates by its result. UpdateMenu must
 * follow every change of the current item so that the shown panel matches it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using ElveZa.CompactUtilities;

namespace ElveZa
{
    public interface IBaseMenu
    {
        /// <summary>
        /// Gets or sets the Editing flag for the menu.
        /// </summary>
        bool Editing { get; set; }

        /// <summary>
        /// Navigate back to the parent menu.
        /// </summary>
        void GoBack();

        /// <summary>
        /// Navigate the menu down one element.
        /// </summary>
        void NavDown();

        /// <summary>
        /// Navigate the menu out of a menu or out of editing.
        /// </summary>
        void NavEscape();

        /// <summary>
        /// Navigate the menu left one element.
        /// </summary>
        void NavLeft();

        /// <summary>
        /// Navigate the menu into a numeral key value input.
        /// </summary>
        /// <param name="value">The numeral value that corresponds to a number key.</param>
        void NavNumeral(int value);

        /// <summary>
        /// Navigate the menu right one element.
        /// </summary>
        void NavRight();

        /// <summary>
        /// Navigate the menu into editing or deeper in the menu structure.
        /// </summary>
        void NavSelect();

        /// <summary>
        /// Navigate the menu up one element.
        /// </summary>
        void NavUp();

        /// <summary>
        /// Navigation selection handler, part of the navigation process above.
        /// </summary>
        void SelectItem();

        /// <summary>
        /// Navigation selection handler, part of the navigation process above.
        ///	Used for quick menu access, jumping to a specifice item on the current menu.
        /// </summary>
        /// <param name="value">The numeral value that corresponds to a number key that the user
        /// pressed to use the quick menu access.</param>
        void SelectItem(int value);

        /// <summary>
        /// Set the current menu item, to navigate to that menu.
        /// </summary>
        /// <param name="bmi">Menu item that is set to the current menu, BaseMenuItem.</param>
        void SetCurrentMenuItem(BaseMenuItem bmi);

        /// <summary>
        /// Tasks to perform on setup of the underlying menu system.
        /// </summary>
        /// <param name="bmi">The top node for the menu, in most cases a BaseMenuItem</param>
        void Setup(BaseMenuItem bmi);

        /// <summary>
        /// Force the menu view to update based on the following display rules:
        ///		- either the menu is isn't displaying
        ///		- or the menu is displaying the wrong panel
        ///	In both cases clear the menu of controls and add the current panel to the BaseMenu
        /// </summary>
        void UpdateMenu();

        /// <summary>
        /// Sets the focus to the Menu
        /// </summary>
        /// <returns>true if successful</returns>
        bool Focus();
    }

    /// <summary>
    /// BaseMenu - A class inherited from UserControl (the generic control class for Windows Forms)
    ///		that provides support for event handling in the Panel (UserControl) for Client
    /// </summary>
    public class BaseMenu : System.Windows.Forms.UserControl, IBaseMenu
    {
        /// <summary>
        /// Only stored and returned by Editing; the Nav methods test the current item's own Editing
        /// flag, not this field.
        /// </summary>
        private bool _Editing;
        /// <summary>
        /// Root of the tree, set by Setup. GoBack and UpdateMenu fall back to it, and SelectItem
        /// compares its Text to detect pop-ups opened from the top level.
        /// </summary>
        private BaseMenuItem _MainMenuItem;
        /// <summary>
        /// The item whose display is shown. Setup must run before any navigation call, since every
        /// Nav method reads this field without a null check.
        /// </summary>
        private BaseMenuItem _CurrentMenuItem;

        /// <summary>
        /// Read when the control is constructed, which also initializes Resources on its first use.
        /// </summary>
        private string resAcceptForm = Resources.GetString("NavBar_AcceptForm");
        private string resLeave = Resources.GetString("NavBar_Leave");


        /// <summary>
        /// This indicates whether the editing flag is set or not.
        /// </summary>
        public bool Editing
        {
            get{ return _Editing; }
            set{ _Editing = value; }
        }

        #region IBaseMenu methods
        public void Setup(BaseMenuItem bmi)
        {
            _MainMenuItem = bmi;

            // do some setup
            _MainMenuItem.SetupMenuDisplay();

            _CurrentMenuItem = _MainMenuItem;
            // This Add must come before UpdateMenu, because UpdateMenu reads Controls[0] to decide
            // whether to swap the panel.
            this.Controls.Add(_CurrentMenuItem.MenuDisplay);
            UpdateMenu();
        
            // setup menus to be popup format and populate them with their respective panels
            foreach (BaseMenuItem bm in _CurrentMenuItem.MenuItems)
            {
                if (bm.PopupMenu != null)
                {
                    PopUpMenu m = bm.PopupMenu;

                    // A null MenuItems marks a pop-up that has not been prepared yet. Setting it
                    // below means each pop-up is positioned only once, so a later move of this
                    // control does not move an already prepared pop-up.
                    if (m.MenuItems == null)
                    {
                        m.Text = "HandheldPopUpMenu";
                        m.MenuItems = bm;
                        m.FormBorderStyle = FormBorderStyle.None;

                        // PointToScreen treats Location as a client point, so subtracting
                        // Location.Y afterwards leaves Y at the screen top of this control's
                        // client area. Subtracting the pop-up height puts the pop-up's bottom edge
                        // there: for a client top at screen Y 400 and a pop-up 150 high, Y becomes
                        // 250.
                        Point p = this.PointToScreen(this.Location);
                        p.Y = p.Y - m.Size.Height;
                        p.Y = p.Y - this.Location.Y;
                        // The X shift is half of 320 minus the pop-up width; for example, a pop-up
                        // 200 wide moves 60 pixels right.
                        p.X = p.X + Convert.ToInt32(0.5 * (320 - m.Size.Width));

                        m.Location = p;
                    }
                }
            }
        }

        public void UpdateMenu()
        {
            // The panel is swapped only when the shown one differs from the current item's
            // display, so repeated calls leave the controls untouched.
            if (this.Controls == null || this.Controls[0] != _CurrentMenuItem.MenuDisplay)
            {
                this.Controls.Clear();
                // A current item without a display is replaced by the root, so the root's display
                // is shown instead of nothing.
                if (_CurrentMenuItem.MenuDisplay == null)
                {
                    _CurrentMenuItem = _MainMenuItem;
                }
                this.Controls.Add(_CurrentMenuItem.MenuDisplay);
                // Mono leaves the keyboard focus on a removed panel, where the form's key preview
                // no longer sees it: the menu takes the focus back.
                base.Focus();
            }
        }

        /// <summary>
        /// The item is taken as given and shown at once; later GoBack calls walk up from its Parent
        /// chain.
        /// </summary>
        public void SetCurrentMenuItem(BaseMenuItem bmi)
        {
            _CurrentMenuItem = bmi;
            UpdateMenu();
        }

        /// <summary>
        /// Hides Control.Focus for callers that use this type or IBaseMenu. The &amp;&amp; chain
        /// short-circuits, so base.Focus is called only when a current item and its main control
        /// exist and the main control is not activated; an open value edit therefore keeps the key
        /// input.
        /// </summary>
        public bool Focus()
        {
			return (_CurrentMenuItem != null)
				&& (_CurrentMenuItem.MainControl != null)
                && !_CurrentMenuItem.MainControl.ControlActivated
				&& base.Focus();
        }

        // Navigation method for right, when no mouse scroll wheel or arrow keys are available
        public void NavRight()
        {
            // The editing branch first commits the activated field through
            // AcceptControlValueChange, then moves only if the focused field has left editing. A
            // field outside a ControlPanel that is not a page control lets the item move right. A
            // page control steps to its next X control unless it is already rightmost, and a field
            // inside a ControlPanel does not move.
            if (_CurrentMenuItem.Editing && this._CurrentMenuItem.MainControl.ControlActivated)
            {
                this._CurrentMenuItem.MainControl.AcceptControlValueChange();
                if (!this._CurrentMenuItem.MainControl.CurrentFocusedControl.Editing)
                {
                    if (!((this._CurrentMenuItem.MainControl.CurrentFocusedControl as Control).Parent
                            is ControlPanel) && !(_CurrentMenuItem.MainControl.CurrentFocusedControl is UpdatingPageControl))
                    {
                        this._CurrentMenuItem.NavRight();
                    }
                    else if (_CurrentMenuItem.MainControl.CurrentFocusedControl is UpdatingPageControl)
                    {
                        UpdatingPageControl PageControl = (UpdatingPageControl) _CurrentMenuItem.MainControl.CurrentFocusedControl;
                        if (!PageControl.RightMostControlFocused)
                        {
                            PageControl.SelectNextXControl();
                        }
                    }
                }
				// Any key handled in the editing branch resets the accept/cancel prompt, which
				// NavNumeral may have changed.
				if (this._CurrentMenuItem.MenuDisplay is AcknowledgeMenuPanel)
                {
                    AcknowledgeMenuPanel _AckPanel = (AcknowledgeMenuPanel)this._CurrentMenuItem.MenuDisplay;
                    _AckPanel.ResetToDefaults();
                }
            }
            else
            {
                // When not editing, or when editing with no activated control, the key goes
                // straight to the current item.
                this._CurrentMenuItem.NavRight();
            }
		}

        // Navigation method for left, when no mouse scroll wheel or arrow keys are available
        public void NavLeft()
        {
            // Follows NavRight's pattern. In the page-control branch, the step to the previous X
            // control is taken unless LeftMostControlFocused reports true.
            if (this._CurrentMenuItem.Editing && this._CurrentMenuItem.MainControl.ControlActivated)
            {
                this._CurrentMenuItem.MainControl.AcceptControlValueChange();
                if (!this._CurrentMenuItem.MainControl.CurrentFocusedControl.Editing)
                {
                    if (!((this._CurrentMenuItem.MainControl.CurrentFocusedControl as Control).Parent
                            is ControlPanel) && !(_CurrentMenuItem.MainControl.CurrentFocusedControl is UpdatingPageControl))
                    {
                        this._CurrentMenuItem.NavLeft();
                    }
                    else if (_CurrentMenuItem.MainControl.CurrentFocusedControl is UpdatingPageControl)
                    {
                        UpdatingPageControl PageControl = (UpdatingPageControl) _CurrentMenuItem.MainControl.CurrentFocusedControl;
                        if (!PageControl.LeftMostControlFocused)
                        {
                            PageControl.SelectPreviousXControl();
                        }
                    }
                }
                if (this._CurrentMenuItem.MenuDisplay is AcknowledgeMenuPanel)
                {
                    AcknowledgeMenuPanel _AckPanel = (AcknowledgeMenuPanel)this._CurrentMenuItem.MenuDisplay;
                    _AckPanel.ResetToDefaults();
                }
            }
            else
            {
                this._CurrentMenuItem.NavLeft();
            }
        }

        // Navigation method for up, when no mouse scroll wheel or arrow keys are available
        public void NavUp()
        {
            // Unlike the other arrows, Up outside editing performs a selection through SelectItem.
            // While editing with no activated control, the key goes to the item's own NavUp.
            if (this._CurrentMenuItem.Editing)
            {
                if (this._CurrentMenuItem.MainControl.ControlActivated)
                {
                    this._CurrentMenuItem.MainControl.AcceptControlValueChange();
                    if (!this._CurrentMenuItem.MainControl.CurrentFocusedControl.Editing)
                    {
                        if (!((this._CurrentMenuItem.MainControl.CurrentFocusedControl as Control).Parent
                            is ControlPanel) && !(_CurrentMenuItem.MainControl.CurrentFocusedControl is UpdatingPageControl))
                        {
                            this._CurrentMenuItem.NavUp();
                        }
                        else if (_CurrentMenuItem.MainControl.CurrentFocusedControl is UpdatingPageControl)
                        {
                            UpdatingPageControl PageControl = (UpdatingPageControl) _CurrentMenuItem.MainControl.CurrentFocusedControl;
                            // A Y tab index of 0 is the top row, so there the field stays put;
                            // from row 2, for example, SelectPreviousYControl moves focus to row
                            // 1.
                            if (PageControl.CurrentFocusedControl.ControlTabIndex.Y != 0)
                            {
                                PageControl.SelectPreviousYControl();
                            }
                        }
                    }
                    if (this._CurrentMenuItem.MenuDisplay is AcknowledgeMenuPanel)
                    {
                        AcknowledgeMenuPanel _AckPanel = (AcknowledgeMenuPanel)this._CurrentMenuItem.MenuDisplay;
                        _AckPanel.ResetToDefaults();
                    }
                }
                else
                {
                    this._CurrentMenuItem.NavUp();
                }
            }
            else
            {
                SelectItem();
            }
        }

        // Navigation method for down, when no mouse scroll wheel or arrow keys are available
        public void NavDown()
        {
            // Follows NavRight's pattern on the Y axis: a page control advances to its next Y
            // control unless LastYControlFocused is true.
            if (this._CurrentMenuItem.Editing && this._CurrentMenuItem.MainControl.ControlActivated)
            {
                this._CurrentMenuItem.MainControl.AcceptControlValueChange();
                if (!this._CurrentMenuItem.MainControl.CurrentFocusedControl.Editing)
                {
                    if (!((this._CurrentMenuItem.MainControl.CurrentFocusedControl as Control).Parent
                        is ControlPanel) && !(_CurrentMenuItem.MainControl.CurrentFocusedControl is UpdatingPageControl))
                    {
                        this._CurrentMenuItem.NavDown();
                    }
                    else if (_CurrentMenuItem.MainControl.CurrentFocusedControl is UpdatingPageControl)
                    {
                        UpdatingPageControl PageControl = (UpdatingPageControl) _CurrentMenuItem.MainControl.CurrentFocusedControl;
                        if (!PageControl.LastYControlFocused)
                        {
                            PageControl.SelectNextYControl();
                        }
                    }
                }
                if (this._CurrentMenuItem.MenuDisplay is AcknowledgeMenuPanel)
                {
                    AcknowledgeMenuPanel _AckPanel = (AcknowledgeMenuPanel)this._CurrentMenuItem.MenuDisplay;
                    _AckPanel.ResetToDefaults();
                }
            }
            else
            {
                this._CurrentMenuItem.NavDown();
            }
        }

        // Navigation method for selection (spacebar), when no mouse scroll wheel or arrow keys are available
        public void NavSelect()
        {
            // Select has three outcomes. Outside editing it opens the selected item. With an
            // activated control it commits the value. Editing with no activated control applies
            // the pending changes of the page or panel.
            if (_CurrentMenuItem.Editing)
            {
                if (_CurrentMenuItem.MainControl.ControlActivated)
                {
                    _CurrentMenuItem.MainControl.AcceptControlValueChange();
                    if (this._CurrentMenuItem.MenuDisplay is AcknowledgeMenuPanel)
                    {
                        AcknowledgeMenuPanel _AckPanel = (AcknowledgeMenuPanel)this._CurrentMenuItem.MenuDisplay;
                        _AckPanel.ResetToDefaults();
                    }
                }
                else
                {
                    // If control panel, then have control panel save itself, and then de-edit
                    if (_CurrentMenuItem.MainControl is ActionPageControl)
                    {
                        // The whole action page is applied, and every ControlPanel directly inside
                        // it is baselined. Then the page is deselected and the menu steps back, so
                        // Select leaves editing here.
                        _CurrentMenuItem.MainControl.ApplyChanges();
                        foreach (Control c in _CurrentMenuItem.MainControl.Controls)
                        {
                            if (c is ControlPanel)
                            {
                                (c as ControlPanel).Baseline(null);
                            }
                        }
                        _CurrentMenuItem.MainControl.AllControlsUpdating(true);
                        _CurrentMenuItem.MainControl.Deselect();
                        GoBack();
                    }
                    else if (_CurrentMenuItem.MainControl is UpdatingPageControl)
                    {
                        // Only the ControlPanel holding the focused field is applied, and only
                        // when HasChanged is true. An unchanged panel makes Select do nothing.
                        if ((_CurrentMenuItem.MainControl.CurrentFocusedControl as Control).Parent is ControlPanel)
                        {
                            ControlPanel _Panel = (ControlPanel)(_CurrentMenuItem.MainControl.CurrentFocusedControl as Control).Parent;
                            if (_Panel.HasChanged)
                            {
                                _CurrentMenuItem.MainControl.ApplyChanges(false);
                                _Panel.Baseline(null);
                                _Panel.AllControlsUpdating(true);
                                _Panel.Refresh();
                                // Only the main controls named "BSMControl" and "CoreQSMControl"
                                // leave editing after applying; other page controls stay in
                                // editing on the same panel.
                                if (_CurrentMenuItem.MainControl.Name == "BSMControl" 
                                    || _CurrentMenuItem.MainControl.Name == "CoreQSMControl")
                                {
                                    _CurrentMenuItem.MainControl.Deselect();
                                    GoBack();
                                }
                            }
                        }
                        else if (_CurrentMenuItem.MainControl.CurrentFocusedControl is APumpComponent)
                        {
                            APumpComponent pump = (APumpComponent)_CurrentMenuItem.MainControl.CurrentFocusedControl;
                            if ( pump.ControlActivated )
                            {
                                _CurrentMenuItem.MainControl.AcceptControlValueChange();
                            }
                            else
                            {
                                // Only the pump's first ControlPanel child is considered, because
                                // the break runs whether or not that panel had changed.
                                foreach (Control c in pump.Controls)
                                {
                                    if (c is ControlPanel)
                                    {
                                        ControlPanel _Panel = (ControlPanel)c;
                                        if (_Panel.HasChanged)
                                        {
                                            pump.ApplyChanges(false);
                                            _Panel.Baseline(null);
                                            _Panel.AllControlsUpdating(true);
                                            _Panel.Refresh();
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                        else if (_CurrentMenuItem.MainControl.CurrentFocusedControl is UpdatingPageControl)
                        {
                            _CurrentMenuItem.MainControl.AcceptControlValueChange();
                        }
                    }
                }
            }
            else
            {
                this.SelectItem();
            }
        }

        // Navigation method for escape, when no mouse scroll wheel or arrow keys are available
        public void NavEscape()
        {
            // The first Escape in an edit drops the pending value by clearing ControlActivated
            // without calling AcceptControlValueChange, and stays in editing. A second Escape
            // deselects the control and steps back, and outside editing Escape only steps back.
            if (_CurrentMenuItem.Editing)
            {
                if (_CurrentMenuItem.MainControl.ControlActivated)
                {
                    _CurrentMenuItem.MainControl.ControlActivated = false;
                    if (this._CurrentMenuItem.MenuDisplay is AcknowledgeMenuPanel)
                    {
                        AcknowledgeMenuPanel _AckPanel = (AcknowledgeMenuPanel)this._CurrentMenuItem.MenuDisplay;
                        _AckPanel.ResetToDefaults();
                    }
                }
                else
                {
                    _CurrentMenuItem.MainControl.Deselect();
                    _CurrentMenuItem.MainControl.AllControlsUpdating(true);
                    GoBack();
                }
            }
            else
            {
                GoBack();
            }
        }

        // Navigation method for numeral values, when no mouse scroll wheel or arrow keys are available
        public void NavNumeral(int value)
        {
            // While editing, the digit is passed to the item's NavSelect overload. The prompt then
            // shows the accept and cancel texts only if that call left the main control activated.
            if (_CurrentMenuItem.Editing)
            {
                // pass numeral to _CurrentMenuItem to navigate quickly
                _CurrentMenuItem.NavSelect(value);

                // set text for ok button
                if (this._CurrentMenuItem.MenuDisplay is AcknowledgeMenuPanel)
                {
                    AcknowledgeMenuPanel _AckPanel = (AcknowledgeMenuPanel)this._CurrentMenuItem.MenuDisplay;

                    if (_CurrentMenuItem.MainControl.ControlActivated)
                    {
                        // These texts come from StandardResources, not from this project's
                        // Resources class.
                        _AckPanel.AcceptString = StandardResources.GetString("AckMenu_Accept");
						_AckPanel.CancelString = StandardResources.GetString("AckMenu_Cancel");
                    }
                    else
                    {
                        _AckPanel.ResetToDefaults();
                    }

                }
            }
            else
            {
                // if not editing then go to quick selection mode
                SelectItem(value);
            }
        }

        // Navigation handler to perform the selection funciton.
        public void SelectItem()
        {
            // Passing -1 makes SelectItem set a pop-up's Selection to -2, because it subtracts 1
            // from the value.
            SelectItem(-1);
        }


        // Navigation handler to perform the selection funciton.
        public void SelectItem(int value)
        {
            // Selection must be a valid index into the current item's MenuItems. The item is
            // always clicked first, before the code checks whether it is a menu or a pop-up.
            BaseMenuItem selectedMenuItem = _CurrentMenuItem.MenuItems[_CurrentMenuItem.Selection];

            selectedMenuItem.CallClick();

            // A child menu becomes current and its display replaces the shown panel; no dialog is
            // involved.
            if (selectedMenuItem.IsBaseMenu)
            {
                _CurrentMenuItem = selectedMenuItem;
                UpdateMenu();
            }
            else
            {
                // check for popup menu (special case for select and go back)
                // handle show dialog in this object rather than the popup itself
                if (selectedMenuItem.PopupMenu != null)
                {
                    PopUpMenu pum = selectedMenuItem.PopupMenu;

                    // Prepares a pop-up reached below the top level with the same steps and
                    // geometry as Setup, and only once per pop-up.
                    if (pum.MenuItems == null)
                    {
                        pum.Text = "HandheldPopUpMenu";
                        pum.MenuItems = selectedMenuItem;
                        pum.FormBorderStyle = FormBorderStyle.None;

                        Point p = this.PointToScreen(this.Location);
                        p.Y = p.Y - pum.Size.Height;
                        p.Y = p.Y - this.Location.Y;
                        p.X = p.X + Convert.ToInt32(0.5 * (320 - pum.Size.Width));

                        pum.Location = p;
                    }

                    if (selectedMenuItem.MainControl != null)
                    {
                        // The pop-up takes the offline and exclusive modes from the item's main
                        // control before RefreshEnabledState, so its enabled entries match that
                        // control's state.
                        pum.OfflineMode = selectedMenuItem.MainControl.Offline;
                        pum.ExclusiveMode = selectedMenuItem.MainControl.Exclusive;
                    }

                    pum.RefreshEnabledState();

                    // Number keys are 1-based and pop-up selections 0-based: key 3 preselects
                    // entry 2.
                    pum.Selection = value - 1;

                    if (pum.ShowDialog() == DialogResult.OK)
                    {
                        pum.SelectedItem.Selected = true;

                        // A current Selection of -1 skips navigation and reaches Debugger.Break
                        // instead.
                        if (!(_CurrentMenuItem.Selection == -1))
                        {
                            // navigate to result
                            if (pum.SelectedItem.IsBaseMenu)
                            {
                                _CurrentMenuItem = pum.SelectedItem;

                                // An unpopulated base menu gets an empty display.
								if (_CurrentMenuItem.MenuDisplay == null)
                                {
                                    // A chosen menu without a display gets an empty
                                    // AcknowledgeMenuPanel, so UpdateMenu does not fall back to
                                    // the root. Its Selection is then set to -1, leaving no entry
                                    // selected.
                                    _CurrentMenuItem.MenuDisplay = new AcknowledgeMenuPanel();
                                }
                                _CurrentMenuItem.MenuDisplay.Selection = -1;
                                UpdateMenu();
                            }
                            else if (pum.SelectedItem.PopupMenu != null)
                            {
                                // For a pop-up entry that has its own pop-up, the item that opened
                                // the dialog becomes current, and SelectItem recurses from its
                                // Selection to open the next dialog. Afterwards, if that item's
                                // parent has the root's Text, the current item steps up to the
                                // parent.
                                _CurrentMenuItem = selectedMenuItem;
                                SelectItem();
                                if (_CurrentMenuItem.Parent.Text == this._MainMenuItem.Text)
                                {
                                    _CurrentMenuItem = _CurrentMenuItem.Parent;
                                }
                            }
                        }
                        else
                        {
                            System.Diagnostics.Debugger.Break();
                        }
                    }


                    // After the modal dialog closes, the MainForm host is activated and the menu
                    // takes the focus (under Mono, Activate alone leaves it nowhere), so that key
                    // input returns to the main window.
                    if (this.Parent != null && this.Parent is MainForm)
                    {
                        ((MainForm)this.Parent).Activate();
                    }
                    base.Focus();
                }
                else
                {
                    // Items that are neither menus nor pop-up owners only act through CallClick
                    // above, after which the menu steps back.
                    GoBack();
                }
            }
        }


        public void GoBack()
        {
            // Without a parent, the menu returns to the root with its first entry selected.
            if (_CurrentMenuItem.Parent == null)
            {
                _CurrentMenuItem = _MainMenuItem;
                _CurrentMenuItem.Selection = 0;
            }
            else if (!_CurrentMenuItem.Parent.IsBaseMenu)
            {
                // When the parent is not a menu (a pop-up chain), the menu returns to the root and
                // reselects the root entry that led here. It uses the grandparent's Text if the
                // grandparent is a non-menu item with text, otherwise the parent's Text. For
                // example, a grandparent titled "Flow" selects the root entry titled "Flow". If no
                // entry matches, the root's Selection stays as it was.
                String selectedText;
                if (_CurrentMenuItem.Parent.Parent != null
                    && !_CurrentMenuItem.Parent.Parent.IsBaseMenu
                    && _CurrentMenuItem.Parent.Parent.Text != "")
                {
                    selectedText = _CurrentMenuItem.Parent.Parent.Text;
                }
                else
                {
                    selectedText = _CurrentMenuItem.Parent.Text;
                }
                _CurrentMenuItem = _MainMenuItem;
                for (int x = 0; x < this._CurrentMenuItem.MenuItems.Count; x++)
                {
                    if (_CurrentMenuItem.MenuItems[x].Text == selectedText)
                    {
                        _CurrentMenuItem.Selection = x;
                        break;
                    }
                }
            }
            else
            {
                // A menu parent simply becomes current, keeping the selection it already had.
                _CurrentMenuItem = _CurrentMenuItem.Parent;
                _CurrentMenuItem.Selection = _CurrentMenuItem.Selection;
            }

            // Runs in every case, so the shown panel always follows the new current item.
            UpdateMenu();
        }
        #endregion

        private System.ComponentModel.IContainer components = null;

        #region Dispose
        /// <summary>
        /// Disposes the designer container, if one was created, before the base control's own
        /// disposal.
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
        #endregion

        #region Designer generated code

        /// <summary>
        /// Designer layout: a transparent 192 by 64 control scaled by DPI, with layout suspended
        /// while the properties are set.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // BaseMenu
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Name = "BaseMenu";
            this.Size = new System.Drawing.Size(192, 64);
            this.ResumeLayout(false);
        }
        #endregion

        public BaseMenu()
        {
            // No menu exists yet after construction; Setup must be called before any navigation.
            InitializeComponent();
        }
    }

}

/*
 * Routes keypad input (arrows, select, escape, digits) through a tree of BaseMenuItem entries, in
 * either menu mode, where keys move the selection of the current menu, or page mode, where they go
 * to the current item's MainControl. Setup must run first, because it stores the root item that
 * every return path falls back to and hosts its display. Each Nav method branches on MenuSelected,
 * then on whether MainControl is an UpdatingPageControl or an ActionPageControl, and any other
 * case stops in the debugger. SelectItem and GoBack change the current item and call UpdateMenu so
 * the hosted display follows it.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;

using ElveZa.CompactUtilities;

namespace ElveZa
{
	public partial class BaseMenu2 : UserControl, IBaseMenu
	{
        /// <summary>
        /// True while keys drive the menu rather than a page; the control starts in menu mode.
        /// </summary>
        private bool _MenuSelected = true;
        private bool _Editing = false;

        /// <summary>
        /// Root item set by Setup; GoBack, UpdateMenu and the MenuSelected setter all fall back to
        /// it.
        /// </summary>
        private BaseMenuItem _MainMenuItem;
        /// <summary>
        /// Item whose menu or page receives keys; its MenuDisplay is the control hosted here.
        /// </summary>
        private BaseMenuItem _CurrentMenuItem;      

        private string resAcceptForm = 
            Resources.GetString("NavBar_AcceptForm");
        private string resLeave = 
            Resources.GetString("NavBar_Leave");

        public BaseMenu2()
        {
            InitializeComponent();
        }

        public bool Editing
        {
            get { return _Editing; }
            set { _Editing = value; }
        }

        /// <summary>
        /// Switching to true takes the current page out of editing, deselects it and calls
        /// AllControlsUpdating(true), then resets the current item to the root, so a following
        /// SelectNext or SelectPrevious acts on the main menu. Switching to false only stores the
        /// flag, and setting the current value does nothing.
        /// </summary>
        public bool MenuSelected
        {
            get { return _MenuSelected; }
            set 
            {
                if ( _MenuSelected != value )
                {
                    if( value )
                    {
                        if ( _CurrentMenuItem.MainControl !=  null )
                        {
                            _CurrentMenuItem.MainControl.Editing = false;
                            _CurrentMenuItem.MainControl.Deselect();
                            _CurrentMenuItem.MainControl.AllControlsUpdating( true );
                        }
                        _CurrentMenuItem = _MainMenuItem;
                    }
                    
                    _MenuSelected = value; 
                }
           
            }
        }

        /// <summary>
        /// Prepares and hosts the root's display, then pre-builds the pop-ups of the root's direct
        /// children.
        /// </summary>
        public void Setup(BaseMenuItem bmi)
        {
            _MainMenuItem = bmi;
            _MainMenuItem.SetupMenuDisplay();

            _CurrentMenuItem = _MainMenuItem;
            

            this.Controls.Add(_CurrentMenuItem.MenuDisplay);
            
             
            UpdateMenu();
             

            //need to initialize all poper up menu items 
            PopUpMenu pu;
            Point location;
            foreach (BaseMenuItem item in _CurrentMenuItem.MenuItems)
            {
                if (item.PopupMenu != null)
                {
                    pu = item.PopupMenu;
                    // A null MenuItems marks a pop-up not yet set up, so each one is linked and
                    // positioned only once.
                    if (pu.MenuItems == null)
                    {
                        pu.Text = "HandheldPopUpMenu";
                        pu.MenuItems = item;
                        pu.FormBorderStyle = FormBorderStyle.None;
                        // The second Y subtraction cancels the Location offset that
                        // PointToScreen(this.Location) adds, so the pop-up ends just above this
                        // control. X moves by half the room left in a 320-pixel width: a 200-pixel
                        // pop-up shifts by 0.5*(320-200) = 60.
                        location = PointToScreen(this.Location);
                        location.Y -= pu.Size.Height;
                        location.Y -= this.Location.Y ;
                        location.X += Convert.ToInt32(0.5*(320-pu.Size.Width));
                        pu.Location = location;

                    }
                }
            }
             
        }

        /// <summary>
        /// Swaps the hosted display only when the first hosted control is not the current item's
        /// MenuDisplay, so repeated calls leave it alone; a current item without a display is
        /// replaced by the root.
        /// </summary>
        public void UpdateMenu()
		{
			if ( this.Controls == null  || (this.Controls[0] != _CurrentMenuItem.MenuDisplay ) )
			{
				this.Controls.Clear();
				if ( _CurrentMenuItem.MenuDisplay == null )
				{
					_CurrentMenuItem = _MainMenuItem;
				}
				this.Controls.Add(_CurrentMenuItem.MenuDisplay);
				// Mono leaves the keyboard focus on a removed panel, where the form's key preview
				// no longer sees it: the menu takes the focus back.
				base.Focus();
			}
        }

        public void SetCurrentMenuItem(BaseMenuItem bmi )
        {
            _CurrentMenuItem = bmi;
            UpdateMenu();
        }

        /// <summary>
        /// Hides the base Focus: thanks to the short-circuit &amp;&amp;, base.Focus runs only when
        /// a current page exists and its control is not activated.
        /// </summary>
        public new bool Focus()
        {
             
            return (_CurrentMenuItem != null  &&
                _CurrentMenuItem.MainControl != null &&
                !_CurrentMenuItem.MainControl.ControlActivated &&
                base.Focus() );
        }

        #region Navigation
        /// <summary>
        /// An activated control on an updating page is accepted first. Leaving its rightmost
        /// control sets MenuSelected before SelectNext, so the main menu, not the page's item,
        /// advances.
        /// </summary>
        public void NavRight()
        {
            if (this.MenuSelected)
            {
                _CurrentMenuItem.SelectNext();
                return;
            }
            else if (_CurrentMenuItem.MainControl is UpdatingPageControl)
            {
                if (_CurrentMenuItem.MainControl.ControlActivated )
                {
                    _CurrentMenuItem.MainControl.AcceptControlValueChange();
                    //if control value change is not succesful, try other controls to the right
                    if (!(_CurrentMenuItem.MainControl.CurrentFocusedControl.Parent is ControlPanel))
                    {
                        // Repeats the move while focus is not inside a ControlPanel after the
                        // accept.
                        this.NavRight();
                    }
                }
                else if (_CurrentMenuItem.MainControl.RightMostControlFocused)
                {
                    this.MenuSelected = true;
                    this._CurrentMenuItem.SelectNext();
                }
                else
                {
                    _CurrentMenuItem.MainControl.SelectNextXControl();
                }
                return;
            }
            else if (_CurrentMenuItem.MainControl is ActionPageControl)
            {
                if (_CurrentMenuItem.MainControl.ControlActivated)
                {
                    _CurrentMenuItem.MainControl.AcceptControlValueChange();
                    // Re-enters unconditionally: if the accept cleared ControlActivated, the
                    // second pass moves focus to the next control.
                    this.NavRight();
                }
                else
                {
                    _CurrentMenuItem.MainControl.SelectNextXControl();
                }
                return;
            }
            // Neither page type matched, so an attached debugger stops and the key has no effect.
            Debugger.Break();

        }

        /// <summary>
        /// Unlike NavRight, an activated control is accepted before the page type is checked, so
        /// this holds for any MainControl.
        /// </summary>
        public void NavLeft()
        {
            if (this.MenuSelected)
            {
                this._CurrentMenuItem.SelectPrevious();
                return;
            }
            if (_CurrentMenuItem.MainControl.ControlActivated)
            {
                _CurrentMenuItem.MainControl.AcceptControlValueChange();
                //if control value change is not succesful, try other controls to the left
                if (!(_CurrentMenuItem.MainControl.CurrentFocusedControl.Parent is ControlPanel))
                {
                    NavLeft();
                }
                return;
            }
            else if (_CurrentMenuItem.MainControl is UpdatingPageControl)
            {
                if (_CurrentMenuItem.MainControl.LeftMostControlFocused)
                {
                    this.MenuSelected = true;
                    this._CurrentMenuItem.SelectPrevious();
                }
                else
                {
                    _CurrentMenuItem.MainControl.SelectPreviousXControl();
                }
                return;
            }
            else if (_CurrentMenuItem.MainControl is ActionPageControl)
            {
                _CurrentMenuItem.MainControl.SelectPreviousXControl();
                return;
            }

            Debugger.Break();
        }

        /// <summary>
        /// In menu mode, up enters the highlighted entry: that child becomes current, is clicked so
        /// its page is shown (as select shows it), its page is put into editing and focus steps
        /// back one control.
        /// </summary>
        public void NavUp()
        {
            if (this.MenuSelected)
            {
                this._CurrentMenuItem = this._CurrentMenuItem.MenuItems[this._CurrentMenuItem.Selection];
                this._CurrentMenuItem.CallClick();
                this._CurrentMenuItem.MainControl.Editing = true;
                this._CurrentMenuItem.MainControl.SelectPreviousXControl();
                //if it did not bounce back acceptance the control, and it is the bottom most control, step out of the menu
                //if it did bounce back, editing is false, and we want to step out as well.
                if (this._CurrentMenuItem.MainControl.Editing && 
                    this._CurrentMenuItem.MainControl.BottomMostControlFocused)
                {
                    // Page mode starts only if the page kept Editing and focus sits on the
                    // bottom-most control; otherwise menu mode stays on with the child current.
                    this.MenuSelected = false;
                    return;
                }
                else
                {
                    return;
                }
            }
            else if (_CurrentMenuItem.MainControl.ControlActivated)
            {
                _CurrentMenuItem.MainControl.AcceptControlValueChange();
                //if control value change is not succesful, try other controls to the top
                if (!(_CurrentMenuItem.MainControl.CurrentFocusedControl.Parent is ControlPanel))
                {
                    NavUp();
                }
                return;
            }
            else if (_CurrentMenuItem.MainControl is UpdatingPageControl)
            {
                if (_CurrentMenuItem.MainControl.TopMostControlFocused)
                {
                    this.MenuSelected = true;
                    return;
                }
                _CurrentMenuItem.MainControl.SelectPreviousYControl();
                return;
            }
            else if (_CurrentMenuItem.MainControl is ActionPageControl)
            {
                _CurrentMenuItem.MainControl.SelectPreviousYControl();
                return;
            }

            Debugger.Break();
        }

        /// <summary>
        /// Mirrors NavUp, but enters with SelectNextXControl and needs the top-most control focused
        /// to start page mode.
        /// </summary>
        public void NavDown()
        {
            if (this.MenuSelected)
            {
                this._CurrentMenuItem = this._CurrentMenuItem.MenuItems[this._CurrentMenuItem.Selection];
                this._CurrentMenuItem.CallClick();
                this._CurrentMenuItem.MainControl.Editing = true;
                this._CurrentMenuItem.MainControl.SelectNextXControl();
                //if it did not bounce back acceptance the control, and it is the bottom most control, step out of the menu
                //if it did bounce back, editing is false, and we want to step out as well.
                if (this._CurrentMenuItem.MainControl.Editing &&
                    this._CurrentMenuItem.MainControl.TopMostControlFocused)
                {
                    this.MenuSelected = false;
                    return;
                }
                else
                {
                    return;
                }
            }
            else if (_CurrentMenuItem.MainControl.ControlActivated)
            {
                _CurrentMenuItem.MainControl.AcceptControlValueChange();
                //if control value change is not succesful, try other controls to the bottom
                if (!(_CurrentMenuItem.MainControl.CurrentFocusedControl.Parent is ControlPanel))
                {
                   NavDown();
                }
                return;
            }
            else if (_CurrentMenuItem.MainControl is UpdatingPageControl)
            {
                if ( _CurrentMenuItem.MainControl.BottomMostControlFocused )
                {
                    this.MenuSelected = true;
                    return;
                }
                _CurrentMenuItem.MainControl.SelectNextYControl();
                return;
            }
            else if (_CurrentMenuItem.MainControl is ActionPageControl)
            {
                _CurrentMenuItem.MainControl.SelectNextYControl();
                return;
            }

            Debugger.Break();
        }

        /// <summary>
        /// On an updating page, select only accepts an activated control; arriving with neither
        /// activation nor editing is treated as unexpected.
        /// </summary>
        public void NavSelect()
        {
            if ( MenuSelected )    
            {
                SelectItem();
                return;
            }
            else if (_CurrentMenuItem.MainControl is UpdatingPageControl)
            {
                if (_CurrentMenuItem.MainControl.ControlActivated)
                {
                    _CurrentMenuItem.MainControl.AcceptControlValueChange();
                }
                else if (!_CurrentMenuItem.MainControl.Editing)
                {
                    Debugger.Break();
                }
                return;
            }
            else if ( _CurrentMenuItem.MainControl is ActionPageControl )
            {
                if (_CurrentMenuItem.MainControl.ControlActivated)
                {
                    _CurrentMenuItem.MainControl.AcceptControlValueChange();
                    _CurrentMenuItem.MainControl.SelectNextXControl();
                }
                else
                {
                    // With nothing activated, select commits the whole action page, then leaves
                    // it.
                    _CurrentMenuItem.MainControl.ApplyChanges();
                    GoBack();
                }
                return;
            }
            Debugger.Break();
        }
        
        /// <summary>
        /// Escape first deactivates an activated control without accepting it; only a second press
        /// leaves the page.
        /// </summary>
        public void NavEscape()
        {
            if (this.MenuSelected)
            {
                GoBack();
                return;
            }
            else if (_CurrentMenuItem.MainControl is UpdatingPageControl)
            {
                if (_CurrentMenuItem.MainControl.ControlActivated)
                {
                    _CurrentMenuItem.MainControl.ControlActivated = false;
                }
                else
                {
                    this.MenuSelected = true;
                }
                return;
            }
            else if ( _CurrentMenuItem.MainControl is ActionPageControl )
            {
                if (_CurrentMenuItem.MainControl.ControlActivated)
                {
                    _CurrentMenuItem.MainControl.ControlActivated = false;
                }
                else
                {
                    // This leaves an action page without calling ApplyChanges.
                    GoBack();
                }
                return;
            }
            Debugger.Break();
        }

        /// <summary>
        /// In menu mode the digit preselects a pop-up entry through SelectItem; on either page type
        /// it goes to SetControlValue, but is ignored while a control is activated.
        /// </summary>
        public void NavNumeral(int value)
        {
            if ( this.MenuSelected )
            {
                this.SelectItem(value);
                return;
            }
            else if (_CurrentMenuItem.MainControl is UpdatingPageControl)
            {
                if (_CurrentMenuItem.MainControl.ControlActivated)
                {
                    return;
                }
                _CurrentMenuItem.MainControl.SetControlValue(value);
                return;
            }
            else if ( _CurrentMenuItem.MainControl is ActionPageControl )
            {
                if (_CurrentMenuItem.MainControl.ControlActivated)
                {
                    return;
                }
                _CurrentMenuItem.MainControl.SetControlValue(value);
                return;
            }
            Debugger.Break();
        }

        
        #endregion Navigation


        public void SelectItem()
        {
            SelectItem(-1);
        }

        /// <summary>
        /// Clicks the highlighted entry, then acts on its kind: a base menu becomes current and
        /// shown, an entry with a pop-up opens it modally, and any other entry returns through
        /// GoBack.
        /// </summary>
        public void SelectItem(int value)
        {
            BaseMenuItem item;

            item = _CurrentMenuItem.MenuItems[_CurrentMenuItem.Selection];

            item.CallClick();

            if (item.IsBaseMenu)
            {
                _CurrentMenuItem = item;
                UpdateMenu();
            }
            else if (item.PopupMenu != null)
            {
                PopUpMenu pu;
                Point location;
                pu = item.PopupMenu;

                // Pop-ups below the main menu, which Setup does not reach, are linked and
                // positioned here on first use.
                if (pu.MenuItems == null)
                {
                    pu.Text = "HandheldPopUpMenu";
                    pu.MenuItems = item;
                    pu.FormBorderStyle = FormBorderStyle.None;
                    location = PointToScreen(this.Location);
                    location.Y -= pu.Size.Height;
                    location.Y -= this.Location.Y;
                    location.X += Convert.ToInt32(0.5*(320-pu.Size.Width));
                    pu.Location = location;
                }
                // Offline and exclusive modes are copied before RefreshEnabledState, so the
                // enabled entries follow the entry's page.
                if (item.MainControl != null)
                {
                    pu.OfflineMode = item.MainControl.Offline;
                    pu.ExclusiveMode = item.MainControl.Exclusive;
                }

                pu.RefreshEnabledState();

                // The digit is one-based: pressing 3 preselects index 2, and the parameterless
                // SelectItem gives -2.
                pu.Selection = value - 1;
                if (pu.ShowDialog() == DialogResult.OK)
                {
                    // When the chosen entry is itself a base menu, such as an acknowledgement box,
                    // it replaces the current item in page mode with no highlighted entry. It gets
                    // an AcknowledgeMenuPanel if it has no display.
                    pu.SelectedItem.Selected = true;
                    if (_CurrentMenuItem.Selection != -1)
                    {
                        //if the selected item is an accknowledgement box
                        //we want to pop out to the parent page because 
                        //then acknowledgement is clicked, you dont want to return to that page
                        if (pu.SelectedItem.IsBaseMenu)
                        {
                            // Clearing MenuSelected does not reset the current item; the setter
                            // does that only when switching to true.
                            this.MenuSelected = false;
                            _CurrentMenuItem = pu.SelectedItem;
                            if (_CurrentMenuItem.MenuDisplay == null)
                            {
                                _CurrentMenuItem.MenuDisplay = new AcknowledgeMenuPanel();
                            }
                            _CurrentMenuItem.MenuDisplay.Selection = -1;
                            this.UpdateMenu();
                        }
                    }
                    else // _CurrentMenuItem.Selection == -1
                    {
                        Debugger.Break();
                    }
                }

                // Reactivates the main form after the modal pop-up closes, whatever the result,
                // and the menu takes the focus (under Mono, Activate alone leaves it nowhere).
                if ( this.Parent != null && this.Parent is MainForm )
                {
                                        ((MainForm)this.Parent).Activate();
                }
                base.Focus();
            }
            else
            {
                this.GoBack();
            }
        }

        /// <summary>
        /// An item without a parent returns to the root's first entry. One whose parent is not a
        /// base menu returns to the root, reselecting the entry named by the grandparent's text, or
        /// the parent's when the grandparent is missing, a base menu or has empty text. Otherwise
        /// it climbs one level.
        /// </summary>
        public void GoBack()
        {
            string selected;
            if (_CurrentMenuItem.Parent == null)
            {
                _CurrentMenuItem = _MainMenuItem;
                _CurrentMenuItem.Selection = 0;
            }
            else if (!_CurrentMenuItem.Parent.IsBaseMenu)
            {
                if (_CurrentMenuItem.Parent.Parent != null &&
                    !_CurrentMenuItem.Parent.Parent.IsBaseMenu &&
                    _CurrentMenuItem.Parent.Parent.Text != "")
                {
                    selected = _CurrentMenuItem.Parent.Parent.Text;
                }
                else
                {
                    selected = _CurrentMenuItem.Parent.Text;
                }
                // If page mode was on, the setter also takes the page being left out of editing and
                // deselects it.
                this.MenuSelected = true;
                _CurrentMenuItem = _MainMenuItem;
                // Takes the first entry whose Text matches: with entries "A", "B" and selected
                // "B", Selection becomes 1; with no match the root keeps its old Selection.
                for (int i = 0; i < _CurrentMenuItem.MenuItems.Count; i++)
                {
                    if (_CurrentMenuItem.MenuItems[i].Text == selected)
                    {
                        _CurrentMenuItem.Selection = i;
                        break;
                    }
                }
            }
            else 
            {
                _CurrentMenuItem = _CurrentMenuItem.Parent;
                _CurrentMenuItem.Selection = _CurrentMenuItem.Selection;
            }

            this.UpdateMenu();
        }

        
    }
}

/*
 * Acts as a menu node that owns child BaseMenuItem objects, each given this node as Parent when
 * added. It tracks the selected child as an index and copies that index into an attached
 * BaseMenuPanel. Outside editing mode, left and right presses cycle the index through the
 * children. In editing mode, indices 0 and 1 are two menu positions and -1 routes input to the
 * controls of MainControl, between which the Nav methods move focus and apply or cancel values.
 * Set MenuDisplay before choosing a child index or building the display, and set MainControl
 * before any editing-mode navigation.
 */
using System;
using System.Collections;

using System.Windows;
using System.Windows.Forms;

namespace ElveZa.CompactUtilities
{
  public class BaseMenuItem : MenuItem
  {
    private BaseMenuPanel _MenuDisplay;
    /// <summary>
    /// Index of the selected child, where -1 means focus sits on MainControl's controls. It starts
    /// at 0 without that child being marked Selected.
    /// </summary>
    private int _Selection;
    private bool _IsBaseMenu;
    private PopUpMenu _PopupMenu;
    private bool _ExclusiveEnabled;
    private bool _OfflineEnabled;
    private object _MenuInfo;
    private bool _IsSelected;
    private BaseMenuItem _Parent;
    private bool _Editing;
    private BasePageControl _MainControl;
    private MenuItemCollection mic;

    public BaseMenuItem()
    { 
      mic = new MenuItemCollection();
      // Wiring the handler here gives every child added through MenuItems.Add this node as Parent
      // before it is stored.
      mic.ItemAdded += new MenuItemCollection.ItemAddedEventHandler(mic_ItemAdded);
    }

    private string _ReferenceText = "";

    /// <summary>
    ///Use this property for comparison against what the control's text would
    ///normally be. Sometimes, punctuation will be removed from the control's
    ///text, for display. ReferenceText preserves the punctuation, so it is still
    ///available for comparison.
    ///</summary>
    public string ReferenceText
    {
      get
      {
        return _ReferenceText;
      }
      set
      {
        _ReferenceText = value;
      }
    }

    public bool Editing
    {
      get
      {
        return _Editing;
      }
      set
      {
        _Editing = value;
      }
    }

    public BasePageControl MainControl
    {
      get
      {
        return _MainControl;
      }
      set
      {
        _MainControl = value;
      }
    }

    public BaseMenuPanel MenuDisplay
    {
      get
      {
        return _MenuDisplay;
      }
      set
      {
        _MenuDisplay = value;
      }
    }

    public object MenuInfo
    {
      get
      {
        return _MenuInfo;
      }
      set
      {
        _MenuInfo = value;
      }
    }

    public bool IsBaseMenu
    {
      get
      {
        return _IsBaseMenu;
      }
      set
      {
        _IsBaseMenu = value;
      }
    }

    public bool HasPopupMenu
    {
      get
      {
        return PopupMenu != null;
      }
    }

    public PopUpMenu PopupMenu
    {
      get
      {
        return _PopupMenu;
      }
      set
      {
        _PopupMenu = value;
      }
    }

    public bool ExclusiveEnabled
    {
      get
      {
        return _ExclusiveEnabled;
      }
      set
      {
        _ExclusiveEnabled = value;
      }
    }
    public bool OfflineEnabled
    {
      get
      {
        return _OfflineEnabled;
      }
      set
      {
        _OfflineEnabled = value;
      }
    }
    public bool Selected
    {
      get
      {
        return _IsSelected;
      }
      set
      {
        _IsSelected = value;        
        // Only a true value raises Select, so clearing the flag never notifies subscribers.
        if (value)
          OnSelect(this, new EventArgs());
      }
    }

    public int Selection
    {
      get
      {
        return _Selection;
      }
      set
      {
        // Setting -1 skips the display and leaves the previously selected child's Selected flag at
        // true.
        if (value == -1)
        {
          _Selection = value;
          return;
        }
        // A value at or above Count is ignored. For example, with 3 children and Selection 1,
        // setting 2 clears child 1, stores 2, updates the panel and marks child 2, which raises
        // its Select event.
        if (value < this.MenuItems.Count)
        {
          // The getter still returns the old index here, so this clears the previously selected
          // child.
          if (this.Selection != -1)
            this.MenuItems[this.Selection].Selected = false;
          _Selection = value;
          _MenuDisplay.Selection = _Selection;
          if (Selection != -1)
            this.MenuItems[this.Selection].Selected = true;
        }

      }
    }

    /// <summary>
    /// This hides MenuItem.Text, so TextChanged fires only for assignments made through a
    /// BaseMenuItem reference and only when the text actually changes.
    /// </summary>
    public new string Text
    {
      get
      {
        return base.Text;
      }
      set
      {
        if (base.Text != value)
        {
          base.Text = value;
          OnTextChanged(new EventArgs());
        }
      }
    }

    private bool _ForceDisabled;

    public bool ForceDisabled
    {
      get
      {
        return _ForceDisabled;
      }
      set
      {
        _ForceDisabled = value;
      }
    }

    private void mic_ItemAdded(object sender, BaseMenuItem e)
    {
      e.Parent = this;
    }


    /// <summary>
    /// Use this for navigating through the menu, when using automated testing suites.
    /// </summary>
    public void CallClick()
    {
      OnClick(new EventArgs());
    }

    #region Events

    #region MenuItem Events
    public delegate void ClickEventHandler(object sender, EventArgs e);
    private event ClickEventHandler _Click;
    /// <summary>
    /// This is a separate event that hides MenuItem.Click. OnClick raises these handlers first and
    /// then the base Click.
    /// </summary>
    public event ClickEventHandler Click
    {
      add
      {
        _Click += value;
      }
      remove
      {
        _Click -= value;
      }
    }
    protected override void OnClick(System.EventArgs e)
    {
      if (_Click != null)
        _Click(this, e);
      base.OnClick(e);
    }
    #endregion

    #region My Events

    public delegate void SelectEventHandler(object sender, EventArgs e);
    private event SelectEventHandler _Select;
    public event SelectEventHandler Select
    {
      add
      {
        _Select += value;
      }
      remove
      {
        _Select -= value;
      }
    }
    protected void OnSelect(object sender, EventArgs e)        
    {
     
     if (_Select != null)
       _Select(this, e);
    }
   #endregion

    #region Navigation
    public delegate void TextChangedEventhandler(object sender, EventArgs e);

    private event TextChangedEventhandler _TextChanged;
    public event TextChangedEventhandler TextChanged
    {
      add
      {
        _TextChanged += value;
      }
      remove
      {
        _TextChanged -= value;
      }
    }
    protected void OnTextChanged(EventArgs e)
    {

      if (_TextChanged != null)
        _TextChanged(this, e);
    }

    /// <summary>
    /// Wraps at the end: with 3 children, index 2 moves to 0. Selection must be a valid child
    /// index, and the panel must be attached.
    /// </summary>
    public void SelectNext()
    {
      MenuItems[Selection].Selected = false;
      if (_Selection < this.MenuItems.Count - 1)
      {
        _Selection++;
      }
      else
        _Selection = 0;
      MenuItems[Selection].Selected = true;

      _MenuDisplay.Selection = _Selection;
    }

    /// <summary>
    /// Wraps at the start: index 0 moves to Count - 1, for example 2 when there are 3 children.
    /// </summary>
    public void SelectPrevious()
    {
      MenuItems[Selection].Selected = false;
      if (_Selection > 0)
      {
        _Selection--;
      }
      else
        _Selection = this.MenuItems.Count - 1;
      MenuItems[Selection].Selected = true;
      _MenuDisplay.Selection = _Selection;
    }
    #endregion

    /// <summary>
    /// Builds parallel label and logo arrays in child order. A child whose MenuInfo is not a string
    /// contributes a null logo.
    /// </summary>
    public void SetupMenuDisplay()
    {
      string[] labels;
      string[] logos;
      int i = 0;
      labels = new string[MenuItems.Count];
      logos = new string[MenuItems.Count];
      foreach (BaseMenuItem bmi in MenuItems)
      {
        labels[i] = bmi.Text;
        logos[i] = bmi.MenuInfo as string;
        i++;
      }
      _MenuDisplay.SetupPanel(labels, logos);
    }

    /// <summary>
    /// Empty hook that subclasses can override to fill the display.
    /// </summary>
    public virtual void InitializeMenuDisplay()
    {

    }

    #region NavEvent handlers
    /// <summary>
    /// Outside editing this only cycles the children. In editing mode it walks the positions 1,
    /// then 0, then the previous control, and Selection values above 1 fall through with no effect.
    /// </summary>
    public void NavLeft()
    {
      if (!_Editing)
      {
        this.SelectPrevious();
        return;
      }
      // Checked first so that an activated control keeps the press instead of losing focus.
      if (Selection == -1 && MainControl.ControlActivated)
      {
        return;
      }
      if (Selection == 0)
      {
        ControllerMessageBox.Show("BaseMenuItem -> NavLeft - Selection==0");
        MainControl.SelectPreviousXControl();
        // The value -1 does not clear child 0's Selected flag or update the panel, as the setter
        // returns early for it.
        Selection = -1;
        return;
      }
      if (Selection == 1)
      {
        ControllerMessageBox.Show("BaseMenuItem -> NavLeft - Selection==1");
        Selection = 0;
        return;
      }
      // Together with the next branch, every remaining -1 case goes to SelectPreviousXControl
      // whatever FirstControlFocused says.
      if (Selection == -1 && !MainControl.FirstControlFocused)
      {
        MainControl.SelectPreviousXControl();
        return;
      }
      if (Selection == -1 && MainControl.FirstControlFocused)
      {
        MainControl.SelectPreviousXControl();
        return;
      }
    }
    /// <summary>
    /// Mirrors NavLeft: position 0 goes to 1, then position 1 hands focus to the next control with
    /// Selection -1.
    /// </summary>
    public void NavRight()
    {
      if (!_Editing)
      {
        this.SelectNext();
        return;
      }
      if (Selection == -1 && MainControl.ControlActivated)
      {
        return;
      }
      if (Selection == 0)
      {
        ControllerMessageBox.Show("BaseMenuItem -> NavRight - Selection==0");
        Selection = 1;
        return;
      }

      if (Selection == 1)
      {
        ControllerMessageBox.Show("BaseMenuItem -> NavRight - Selection==1");
        Selection = -1;
        MainControl.SelectNextXControl();
        return;
      }
      if (Selection == -1 && !MainControl.LastControlFocused)
      {
        MainControl.SelectNextXControl();
        return;
      }
      if (Selection == -1 && MainControl.LastControlFocused)
      {
        MainControl.SelectNextXControl();
        return;
      }
    }
    /// <summary>
    /// Vertical moves do nothing outside editing. From either menu position they move focus into
    /// the controls.
    /// </summary>
    public void NavUp()
    {
      if (!_Editing)
      {
        return;
      }
      if (Selection == -1 && MainControl.ControlActivated)
      {
        return;
      }
      if (Selection == 0 || Selection == 1)
      {
        Selection = -1;
        MainControl.SelectPreviousYControl();
        return;
      }
      if (Selection == -1 && !MainControl.FirstYControlFocused)
      {
        MainControl.SelectPreviousYControl();
        return;
      }
      if (Selection == -1 && MainControl.FirstYControlFocused)
      {
        MainControl.SelectPreviousYControl();
        return;
      }
    }
    /// <summary>
    /// Mirrors NavUp, moving to the next control vertically.
    /// </summary>
    public void NavDown()
    {
      if (!_Editing)
      {
        return;
      }
      if (Selection == -1 && MainControl.ControlActivated)
      {
        return;
      }
      if (Selection == 0 || Selection == 1)
      {
        Selection = -1;
        MainControl.SelectNextYControl();
        return;
      }
      if (Selection == -1 && !MainControl.LastYControlFocused)
      {
        MainControl.SelectNextYControl();
        return;
      }
      if (Selection == -1 && MainControl.LastYControlFocused)
      {
        MainControl.SelectNextYControl();
        return;
      }
    }

    /// <summary>
    /// On a focused control that is not yet activated, the value is passed to SetControlValue. On
    /// an activated control, only -1 accepts the change and then advances as a right press would.
    /// From a menu position, changes are applied and all controls are refreshed.
    /// </summary>
    public void NavSelect(int value)
    {
      if (!_Editing)
      {
        return;
      }

      if (Selection == -1)
      {
        if ((!MainControl.ControlActivated))
        {
          MainControl.SetControlValue(value);
          return;
        }
        if (value == -1)
        {
          MainControl.AcceptControlValueChange();
          this.NavRight();
          return;
        }
      }
      else
      {
        MainControl.ApplyChanges();
        MainControl.AllControlsUpdating(true);
      }
    }

    /// <summary>
    /// Forwards -1, so a plain select press on an inactive focused control calls
    /// SetControlValue(-1).
    /// </summary>
    public void NavSelect()
    {
      NavSelect(-1);
      return;
    }
    /// <summary>
    /// First deactivates an active control, then on a second press leaves the controls and returns
    /// to menu position 0. From a menu position it only refreshes the controls.
    /// </summary>
    public void NavEscape()
    {
      if (!_Editing)
      {
        return;
      }
      if (Selection == -1)
      {
        if (MainControl.ControlActivated)
        {
          MainControl.ControlActivated = false;

          return;
        }
        MainControl.Deselect();
        // The old index is -1 here, so the setter clears nothing, updates the panel and marks
        // child 0 as selected.
        Selection = 0;
        return;
      }

      MainControl.AllControlsUpdating(true);
    }
    #endregion 
    #endregion
    #region Navigation Heirarchy

    public BaseMenuItem Parent
    {
      get
      {
        return _Parent;
      }
      set
      {
        _Parent = value;
      }
    }

   

    public MenuItemCollection MenuItems
    {
      get
      {
        return mic;
      }
    }
    /// <summary>
    /// Array-backed child list in which only Add raises ItemAdded.
    /// </summary>
    public class MenuItemCollection : ArrayList
    {

      public delegate void ItemAddedEventHandler(object sender, BaseMenuItem e);

      private event ItemAddedEventHandler _ItemAdded;
      public event ItemAddedEventHandler ItemAdded
      {
        add
        {
          _ItemAdded += value;
        }
        remove
        {
          _ItemAdded -= value;
        }
      }

      protected void OnItemAdded(BaseMenuItem e)
      {
        if (_ItemAdded != null)
          _ItemAdded(this, e);
      }

      /// <summary>
      /// Get-only typed view that returns null for an index at or above Count or for an element
      /// that is not a BaseMenuItem.
      /// </summary>
      public BaseMenuItem this[int index]
      {
        get
        {
          if (Count > index)
            return base[index] as BaseMenuItem;
          return null;
        }
      }
      public override int Add(object value)
      {

        // The cast throws for a value that is not a BaseMenuItem before anything is stored.
        // Handlers run before the item is in the list.
        OnItemAdded((BaseMenuItem)value);
        return base.Add(value);
      }
    }

    #endregion
  }
}

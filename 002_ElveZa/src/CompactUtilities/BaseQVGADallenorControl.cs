/*
 * Lays out editable fields on a touch panel as a grid keyed by each field's ControlTabIndex, with
 * X as the column and Y as the row. Keypad focus moves through that grid. Initialize builds the
 * lookup from direct children and from children of ControlPanel children, and records the grid
 * bounds and the first and last cells. The four Select methods search that lookup for the next
 * cell that can take focus, and wrap around when they run out. A focused cell that is itself a
 * panel of this type gets the move first, so navigation runs through nested panels. Edits and
 * accepts go to whichever cell currentFocusedControl names, and AllControlsUpdating switches
 * UpdateText on or off across the whole control tree.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ElveZa.CompactUtilities
{
    /// <summary>
    /// Subclasses add their child controls and must then call Initialize; until then _ControlLookup
    /// is null and every navigation, edit and accept call returns without doing anything.
    /// </summary>
    public class BaseQVGADallenorControl : UserControl, ITalrelorCFControl
    {
        /// <summary>
        /// Static, so one value is shared by every panel instance in the process.
        /// </summary>
        private static string _LCCSerialNumber = "";
        public static string LCCSerialNumber
        {
            get
            {
                return _LCCSerialNumber;
            }
            set
            {
                _LCCSerialNumber = value;
            }
        }
        /// <summary>
        /// Cell with the highest rank Y*10+X seen by Initialize, which LastControlFocused compares
        /// against.
        /// </summary>
        private Point lastControlIndex;
        /// <summary>
        /// Grid cell with the lowest rank Y*10+X seen by Initialize, which FirstControlFocused
        /// compares against.
        /// </summary>
        private Point firstControlIndex;
        /// <summary>
        /// Largest row and column indexes found; they start at -1, so every grid scan loop does
        /// nothing before Initialize. Initialize only raises them and never resets them.
        /// </summary>
        int yTabIndexMax = -1;
        int xTabIndexMax = -1;
        /// <summary>
        /// Maps a grid cell to its field. Fields whose ControlTabIndex is (-1,-1) are left out, so
        /// they can never be focused through this panel.
        /// </summary>
        private Dictionary<Point, IWritableControl> _ControlLookup;
        /// <summary>
        /// The cell that holds keypad focus; (-1,-1) means nothing in this panel is focused, and
        /// the Select methods then start from a grid corner.
        /// </summary>
        private Point currentFocusedControl;
        /// <summary>
        /// The cell that was focused before the latest move, so its Focused flag can be cleared
        /// once the new cell takes focus.
        /// </summary>
        private Point lastFocusedControl;
        /// <summary>
        /// Backing flag for the Focused property; storing it has no effect on any child control.
        /// </summary>
        private bool _Focused;
        private bool _Initialized;

        /// <summary>
        /// The default Point is (0,0), which is a real grid cell, so the constructor sets the
        /// explicit (-1,-1) value meaning no focus.
        /// </summary>
        public BaseQVGADallenorControl()
        {
            this.InitializeComponent();
            currentFocusedControl = new Point(-1, -1);
        }

        /// <summary>
        /// Scans direct children and the children of ControlPanel children, so fields nested more
        /// deeply are never registered. If two fields share a ControlTabIndex, Dictionary.Add
        /// throws and the empty catch swallows it; _Initialized then stays false and the lookup
        /// keeps only the cells added before the duplicate.
        /// </summary>
        protected virtual void Initialize()
        {
            try
            {
                // Replaces any earlier lookup, so calling this again registers the current
                // children from scratch.
                _ControlLookup = new Dictionary<Point, IWritableControl>();

                int maxValue = 0;
                // Rank formula: row times ten plus column. For example, cell (3,2) ranks 23 and
                // cell (9,1) ranks 19, so rows are compared before columns.
                int minValue = int.MaxValue;

                foreach (Control c in this.Controls)
                {
                    // A ControlPanel is treated as a container, and its writable children are
                    // registered into this panel's own grid.
                    if (c is ControlPanel)
                    {
                        foreach (Control grandChild in c.Controls)
                        {
                            if (grandChild is IWritableControl)
                            {
                                IWritableControl writableControl = (IWritableControl)grandChild;
                                // The grid bounds also count fields with index (-1,-1), but those
                                // can only ever leave the bounds at their starting value of -1.
                                if (writableControl.ControlTabIndex.X > xTabIndexMax)
                                    xTabIndexMax = writableControl.ControlTabIndex.X;

                                if (writableControl.ControlTabIndex.Y > yTabIndexMax)
                                    yTabIndexMax = writableControl.ControlTabIndex.Y;

                                if(writableControl.ControlTabIndex != new Point(-1,-1)){
                                    _ControlLookup.Add(writableControl.ControlTabIndex, writableControl);
                                }

                                // Cells that rank higher replace lastControlIndex. Because
                                // maxValue starts at 0, a grid whose only cell is (0,0) leaves
                                // lastControlIndex at its default value of (0,0).
                                if (maxValue < (writableControl.ControlTabIndex.Y * 10 + writableControl.ControlTabIndex.X))
                                {
                                    maxValue = writableControl.ControlTabIndex.Y * 10 + writableControl.ControlTabIndex.X;
                                    lastControlIndex = new Point(writableControl.ControlTabIndex.X, writableControl.ControlTabIndex.Y);
                                }

                                if (minValue > (10 * writableControl.ControlTabIndex.Y + writableControl.ControlTabIndex.X) && writableControl.ControlTabIndex != new Point(-1, -1))
                                {
                                    minValue = 10 * writableControl.ControlTabIndex.Y + writableControl.ControlTabIndex.X;
                                    firstControlIndex = new Point(writableControl.ControlTabIndex.X, writableControl.ControlTabIndex.Y);
                                }
                            }
                        }
                    }

                    // A control can be both a ControlPanel and an IWritableControl; the two checks
                    // are separate, so such a control registers its children as well as itself.
                    if (c is IWritableControl)
                    {
                        IWritableControl writableControl = (IWritableControl)c;
                        if (writableControl.ControlTabIndex.X > xTabIndexMax)
                            xTabIndexMax = writableControl.ControlTabIndex.X;

                        if (writableControl.ControlTabIndex.Y > yTabIndexMax)
                            yTabIndexMax = writableControl.ControlTabIndex.Y;

                        if (writableControl.ControlTabIndex != new Point(-1, -1))
                        {
                            _ControlLookup.Add(writableControl.ControlTabIndex, writableControl);
                        }

                        if (maxValue < (writableControl.ControlTabIndex.Y * 10 + writableControl.ControlTabIndex.X))
                        {
                            maxValue = writableControl.ControlTabIndex.Y * 10 + writableControl.ControlTabIndex.X;
                            lastControlIndex = new Point(writableControl.ControlTabIndex.X, writableControl.ControlTabIndex.Y);
                        }

                        if (minValue > (10 * writableControl.ControlTabIndex.Y + writableControl.ControlTabIndex.X) && writableControl.ControlTabIndex != new Point(-1, -1))
                        {
                            minValue = 10 * writableControl.ControlTabIndex.Y + writableControl.ControlTabIndex.X;
                            firstControlIndex = new Point(writableControl.ControlTabIndex.X, writableControl.ControlTabIndex.Y);
                        }
                    }
                }

                // Set only when the whole scan finishes without throwing.
                _Initialized = true;
            }
            catch (Exception)
            {
            }
        }

        public bool Initialized
        {
            get
            {
                return _Initialized;
            }
        }

        /// <summary>
        /// Compares both coordinates with the highest-ranked cell; returns false while nothing is
        /// focused, because (-1,-1) never equals a registered cell.
        /// </summary>
        public bool LastControlFocused
        {
            get
            {
                return this.currentFocusedControl.Equals(this.lastControlIndex);
            }
        }

        public bool FirstControlFocused
        {
            get
            {
                return this.currentFocusedControl.Equals(this.firstControlIndex);
            }
        }

        /// <summary>
        /// Compares only the row, so this is true for any cell in the last registered row.
        /// </summary>
        public bool LastYControlFocused
        {
            get
            {
                return this.currentFocusedControl.Y == this.lastControlIndex.Y;
            }
        }

        public bool FirstYControlFocused
        {
            get
            {
                return this.currentFocusedControl.Y == this.firstControlIndex.Y;
            }
        }

        /// <summary>
        /// True when no cell to the right in the same row could take focus. Each cell is judged on
        /// its own Visible, Enabled, Exclusive and Offline flags rather than through CanTakeFocus,
        /// so a nested panel counts as usable even when all of its children are hidden.
        /// </summary>
        public bool RightMostControlFocused
        {
            get
            {
                int x = currentFocusedControl.X;
                int y = currentFocusedControl.Y;

                // A cell in the widest column is at the edge by definition. With xTabIndexMax
                // still -1 before Initialize, a focus of (-1,-1) also ends here and reports true.
                if (x == this.xTabIndexMax)
                    return true;

                Point temp = new Point(-1, y);

                // Every cell found here is cast to IStatusControl, so every field registered in a
                // row this scan reaches must implement it.
                for (int i = x + 1; i <= this.xTabIndexMax; i++)
                {
                    temp.X = i;
                    if (this._ControlLookup != null && this._ControlLookup.ContainsKey(temp))
                    {
                        IWritableControl c = this._ControlLookup[temp];
                        IStatusControl s = (IStatusControl)c;

                        if (c.Visible && ((Control)c).Enabled && !s.Exclusive && !s.Offline)
                            return false;
                    }
                }
                // Reached when the row has no usable cell to the right, or when the lookup is
                // still null.
                return true;
            }
        }

        /// <summary>
        /// Mirror of RightMostControlFocused: scans the same row leftward down to column 0 for a
        /// usable cell.
        /// </summary>
        public bool LeftMostControlFocused
        {
            get
            {
                int x = currentFocusedControl.X;
                int y = currentFocusedControl.Y;

                if (x == 0)
                    return true;

                Point temp = new Point(-1, y);

                for (int i = x - 1; i >= 0; i--)
                {
                    temp.X = i;

                    if (this._ControlLookup != null && this._ControlLookup.ContainsKey(new Point(i, y)))
                    {
                        IWritableControl c = this._ControlLookup[temp];
                        IStatusControl s = (IStatusControl)c;
                        if (c.Visible && ((Control)c).Enabled && !s.Exclusive && !s.Offline)
                            return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// True when no row above the focused one holds a usable cell in any column; the focused
        /// column plays no part in this check. A cell that is no status control, such as an instrument
        /// strip of the System page, is judged on Visible and Enabled alone, and a focused strip
        /// must also be on its own top row.
        /// </summary>
        public bool TopMostControlFocused
        {
            get
            {
                int y = currentFocusedControl.Y;

                BaseQVGADallenorControl nested = CurrentFocusedControl as BaseQVGADallenorControl;
                if (nested != null && !nested.TopMostControlFocused)
                    return false;

                // Row 0 has nothing above it, so the scan is skipped.
                if (y == 0)
                    return true;

                Point temp = new Point(-1, -1);

                for (int j = y - 1; j >= 0; j--)
                {
                    temp.Y = j;
                    // The scan covers whole rows, so a usable cell in any column above makes this
                    // false.
                    for (int i = 0; i <= this.xTabIndexMax; i++)
                    {
                        temp.X = i;

                        if (this._ControlLookup != null && this._ControlLookup.ContainsKey(temp))
                        {
                            IWritableControl c = this._ControlLookup[temp];
                            IStatusControl s = c as IStatusControl;
                            if (c.Visible && ((Control)c).Enabled && (s == null || !s.Exclusive && !s.Offline))
                                return false;
                        }
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// True when no row below the focused one holds a usable cell in any column, using the same
        /// rules as TopMostControlFocused.
        /// </summary>
        public bool BottomMostControlFocused
        {
            get
            {
                int y = currentFocusedControl.Y;

                BaseQVGADallenorControl nested = CurrentFocusedControl as BaseQVGADallenorControl;
                if (nested != null && !nested.BottomMostControlFocused)
                    return false;

                // The last row has nothing below it. Before Initialize, a focus of (-1,-1) matches
                // yTabIndexMax of -1 and also returns true.
                if (y == this.yTabIndexMax)
                    return true;

                Point temp = new Point(-1, -1);

                for (int j = y + 1; j <= this.yTabIndexMax; j++)
                {
                    temp.Y = j;
                    for (int i = 0; i <= this.xTabIndexMax; i++)
                    {
                        temp.X = i;

                        if (this._ControlLookup != null && this._ControlLookup.ContainsKey(temp))
                        {
                            IWritableControl c = this._ControlLookup[temp];
                            IStatusControl s = c as IStatusControl;
                            if (c.Visible && ((Control)c).Enabled && (s == null || !s.Exclusive && !s.Offline))
                                return false;
                        }
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Returns null when nothing is focused, when the lookup is not built, or when the focused
        /// cell is not registered.
        /// </summary>
        public IWritableControl CurrentFocusedControl
        {
            get
            {
                if (this._ControlLookup != null)
                {
                    if (this._ControlLookup.ContainsKey(this.currentFocusedControl))
                        return this._ControlLookup[this.currentFocusedControl];
                }
                return null;
            }
        }

        /// <summary>
        /// Clears the Focused flag on both the current cell and the remembered one, then marks the
        /// panel as having no focus. The cell it remembers is cleared again by the next Select call
        /// on this panel.
        /// </summary>
        public void Deselect()
        {
            // The current cell is saved only when one is set, so calling Deselect twice does not
            // overwrite the remembered cell with (-1,-1).
            if (currentFocusedControl != new Point(-1, -1))
                this.lastFocusedControl = currentFocusedControl;

            if (this._ControlLookup != null)
            {
                if (_ControlLookup.ContainsKey(this.lastFocusedControl))
                    this._ControlLookup[this.lastFocusedControl].Focused = false;
                if (_ControlLookup.ContainsKey(this.currentFocusedControl))
                    this._ControlLookup[this.currentFocusedControl].Focused = false;
            }
            this.currentFocusedControl = new Point(-1, -1);
        }

        /// <summary>
        /// Moves focus up one row in the same column when that cell is usable. Otherwise it scans
        /// earlier rows from right to left, starting with the row directly above. For example, with
        /// focus at (2,1) and only (0,0) usable in row 0, (2,0) is checked first, then row 0 from
        /// xTabIndexMax down to 0, and (0,0) gets focus. From row 0 the call does nothing; with no
        /// focus it starts at the bottom-right cell.
        /// </summary>
        public void SelectPreviousYControl()
        {
            //Proceed only if the dictionary in initialized
            if (this._ControlLookup != null)
            {
                //
                //Check to see if the current control is a BaseQVGAControl
                //if it is then check to see if the top most has the focus
                //if it doesn't then ask it to move to the previous child control
                //otherwise move to the top-most control or if this control is the
                //top most then the focus moves to the previous X
                if (_ControlLookup.ContainsKey(this.currentFocusedControl) && _ControlLookup[this.currentFocusedControl] is BaseQVGADallenorControl)
                {
                    // A nested panel keeps the move while it still has a usable row above its own
                    // focused cell, so focus leaves it only from its top row.
                    BaseQVGADallenorControl control = (BaseQVGADallenorControl)_ControlLookup[this.currentFocusedControl];

                    if (!control.TopMostControlFocused)
                    {
                        control.SelectPreviousYControl();
                        return;
                    }
                }

                // The search start is taken from currentFocusedControl, so calls on the same panel
                // must not overlap.
                IWritableControl target = null;
                //The temp tab index where the search begins
                Point indexTemp = this.currentFocusedControl;

                //Start the search from the bottom right most control on the very first run
                if (indexTemp == new Point(-1, -1))
                    indexTemp = new Point(this.xTabIndexMax, this.yTabIndexMax);

                else if (indexTemp.Y == 0)
                    return;

                else
                {
                    this.lastFocusedControl = this.currentFocusedControl;

                    indexTemp.Y = indexTemp.Y - 1;
                }

                // The cell straight above is tried first, so an upward move keeps the column
                // whenever it can.
                if (_ControlLookup.ContainsKey(indexTemp) && this.CanTakeFocus(_ControlLookup[indexTemp]))
                {
                    target = _ControlLookup[indexTemp];
                    this.currentFocusedControl = indexTemp;
                }
                else
                {
                    // The first row scanned is the row directly above, but scanned from the widest
                    // column, so the cell just checked is visited a second time.
                    indexTemp.X = this.xTabIndexMax;

                    for (int j = indexTemp.Y; j >= 0; j--)
                    {
                        for (int i = indexTemp.X; i >= 0; i--)
                        {
                            Point current = new Point(i, j);
                            if (_ControlLookup.ContainsKey(current) && this.CanTakeFocus(_ControlLookup[current]))
                            {
                                target = _ControlLookup[current];
                                this.currentFocusedControl = current;
                                break;
                            }
                        }
                        if (target != null)
                            break;
                        else
                            indexTemp.X = this.xTabIndexMax;
                    }
                }

                // No usable cell was found above. Focus is cleared, and if any child can still
                // take focus the move hands over to SelectPreviousXControl, which starts again
                // from the bottom-right cell because focus is now (-1,-1).
                if (target == null)
                {
                    this.currentFocusedControl = new Point(-1, -1);
                    if (this.CanAnyTakeFocus())
                    {
                        this.SelectPreviousXControl();
                        return;
                    }
                }
                else if (!this.CanTakeFocus(target))
                {
                    if (this.CanAnyTakeFocus())
                    {
                        this.SelectPreviousYControl();
                        return;
                    }
                }
                else
                {
                    // The new cell is marked before the old one is cleared. When nothing was
                    // focused before, lastFocusedControl still holds the cell Deselect stored, so
                    // that cell is cleared again.
                    Enter(target, false);
                    if (this.currentFocusedControl != this.lastFocusedControl)
                    {
                        if (_ControlLookup.ContainsKey(lastFocusedControl))
                            this._ControlLookup[this.lastFocusedControl].Focused = false;
                    }
                }
            }
        }

        /// <summary>
        /// Moves focus one cell to the left in the same row. When the row runs out, it goes on
        /// through earlier rows. For example, from (0,2) the start column becomes -1, so row 2
        /// yields nothing, and row 1 is then scanned from xTabIndexMax down to column 0. When
        /// nothing is left, focus is cleared and the search wraps to the bottom-right cell, as long
        /// as some child can take focus.
        /// </summary>
        public void SelectPreviousXControl()
        {

            //Proceed only if the dictionary in initialized
            if (this._ControlLookup != null)
            {

                //
                //Check to see if the current control is a BaseQVGAControl
                //if it is then check to see if the left most has the focus
                //if it doesn't then ask it to move to the previous child control
                //otherwise move to the right-most control or if this control is the
                //left most then the focus moves to the previous Y
                if (_ControlLookup.ContainsKey(this.currentFocusedControl) && _ControlLookup[this.currentFocusedControl] is BaseQVGADallenorControl)
                {
                    BaseQVGADallenorControl control = (BaseQVGADallenorControl)_ControlLookup[this.currentFocusedControl];

                    // The nested panel keeps the move while it is not at its left edge, or while
                    // its focused cell sits past column 0. The second test reads the nested
                    // panel's focused cell, so that cell must be registered.
                    if (!control.LeftMostControlFocused || control.CurrentFocusedControl.ControlTabIndex.X > 0)
                    {
                        control.SelectPreviousXControl();
                        return;
                    }
                }

                // A first call with no focus searches from the bottom-right cell itself, so that
                // cell is the first candidate.
                IWritableControl target = null;

                //The temp tab index where the search begins
                Point indexTemp = this.currentFocusedControl;

                //Start the search from the bottom right most control on the very first run
                if (indexTemp == new Point(-1, -1))
                    indexTemp = new Point(this.xTabIndexMax, this.yTabIndexMax);

                else
                {
                    this.lastFocusedControl = this.currentFocusedControl;

                    indexTemp.X = indexTemp.X - 1;
                }

                for (int j = indexTemp.Y; j >= 0; j--)
                {
                    // The starting row is scanned from right to left from the start column.
                    // Earlier rows are scanned from xTabIndexMax down to column 0, so on those
                    // rows the rightmost usable cell is chosen.
                    if (j == indexTemp.Y)
                    {
                        for (int i = indexTemp.X; i >= 0; i--)
                        {
                            Point current = new Point(i, j);
                            if (_ControlLookup.ContainsKey(current) && this.CanTakeFocus(_ControlLookup[current]))
                            {
                                target = _ControlLookup[current];
                                this.currentFocusedControl = current;
                                break;
                            }
                        }
                    }
                    else
                    {
                        for (int i = indexTemp.X; i >= 0; i--)
                        {
                            Point current = new Point(i, j);
                            if (_ControlLookup.ContainsKey(current) && this.CanTakeFocus(_ControlLookup[current]))
                            {
                                target = _ControlLookup[current];
                                this.currentFocusedControl = current;
                                break;
                            }
                        }
                    }

                    // The start column is set back to the widest column, so each earlier row after
                    // the first is scanned across its full width.
                    if (target != null)
                        break;
                    else
                        indexTemp.X = this.xTabIndexMax;
                }

                // Running off the top clears focus and calls this method again, which starts from
                // the bottom-right cell.
                if (target == null)
                {
                    this.currentFocusedControl = new Point(-1, -1);
                    if (this.CanAnyTakeFocus())
                    {
                        this.SelectPreviousXControl();
                        return;
                    }
                }
                else if (!this.CanTakeFocus(target))
                {
                    if (this.CanAnyTakeFocus())
                    {
                        this.SelectPreviousXControl();
                        return;
                    }
                }
                else
                {
                    // Marks the chosen cell, then clears the previous one if focus actually moved.
                    Enter(target, false);
                    if (this.currentFocusedControl != this.lastFocusedControl)
                    {
                        if (_ControlLookup.ContainsKey(lastFocusedControl))
                            this._ControlLookup[this.lastFocusedControl].Focused = false;
                    }
                }
            }
        }

        /// <summary>
        /// Moves focus down one row in the same column when that cell is usable. Otherwise it scans
        /// later rows from left to right, starting with the row directly below. From the last row
        /// the call does nothing. With no focus it first tries (0,0), then scans from row 0. When
        /// nothing below can take focus, the move hands over to SelectNextXControl.
        /// </summary>
        public void SelectNextYControl()
        {
            //Proceed only if the dictionary in initialized
            if (this._ControlLookup != null)
            {
                //
                //Check to see if the current control is a BaseQVGAControl
                //if it is then check to see if the bottom most has the focus
                //if it doesn't then ask it to move to the next child control
                //otherwise if the control is Invalid then ask the children to take focus
                //otherwise move to the bottom-most control or if this control is the
                //bottom most then the focus moves to the next X
                if (_ControlLookup.ContainsKey(this.currentFocusedControl) && _ControlLookup[this.currentFocusedControl] is BaseQVGADallenorControl)
                {
                    // This cast requires a nested panel registered in the grid to also be an
                    // UpdatingPageControl, otherwise it throws.
                    UpdatingPageControl control = (UpdatingPageControl)_ControlLookup[this.currentFocusedControl];

                    // The nested panel keeps the move while it still has a usable row below its
                    // own focused cell.
                    if (!control.BottomMostControlFocused)
                    {
                        control.SelectNextYControl();
                        return;
                    }
                    else if (bool.Parse(_ControlLookup[this.currentFocusedControl].Value))
                    {
                        // BP valid, need to get into child control.
                        ((IWritableControl)control).Focused = false;
                        // The nested panel's Value must parse with bool.Parse, so it has to read
                        // True or False, or a FormatException is thrown. After its Focused flag is
                        // cleared, Value is read again; if it still reads true, the method returns
                        // without moving focus.
                        if (bool.Parse(_ControlLookup[this.currentFocusedControl].Value))
                        // wasn't able to take focus, restore.
                            return;
                    }
                }

                // On a first call the search starts at (0,0), and the last-row check that follows
                // does not apply to it.
                IWritableControl target = null;
                //The temp tab index where the search begins
                Point indexTemp = this.currentFocusedControl;

                //Start the search from the top left most control on the very first run
                if (indexTemp == new Point(-1, -1))
                    indexTemp = new Point(0,0);

                else if (indexTemp.Y == yTabIndexMax)
                    return;

                else
                {
                    this.lastFocusedControl = this.currentFocusedControl;

                    indexTemp.Y = indexTemp.Y + 1;
                }

                // The cell straight below is tried first, so a downward move keeps the column
                // whenever it can.
                if (_ControlLookup.ContainsKey(indexTemp) && this.CanTakeFocus(_ControlLookup[indexTemp]))
                {
                    target = _ControlLookup[indexTemp];
                    this.currentFocusedControl = indexTemp;
                }
                else
                {
                    // From here on, every row, including the one directly below, is scanned from
                    // column 0 across to xTabIndexMax.
                    indexTemp.X = 0;
                    // Can't just break right away.  Also, don't need to enumerate per column,
                    // just per row.
                    for (int j = indexTemp.Y; j <= yTabIndexMax; j++)
                    {
                        for (int i = indexTemp.X; i <= xTabIndexMax; i++)
                        {
                            Point current = new Point(i, j);
                            if (_ControlLookup.ContainsKey(current) && this.CanTakeFocus(_ControlLookup[current]))
                            {
                                target = _ControlLookup[current];
                                this.currentFocusedControl = current;
                                break;
                            }
                        }
                        if (target != null)
                            break;
                        else
                            indexTemp.X = 0;
                    }
                }

                // No usable cell was found below. Focus is cleared and the move goes to
                // SelectNextXControl, which then starts from the top-left cell because focus is
                // (-1,-1).
                if (target == null)
                {
                    this.currentFocusedControl = new Point(-1, -1);
                    if (this.CanAnyTakeFocus())
                    {
                        this.SelectNextXControl();
                        return;
                    }
                }
                else if (!this.CanTakeFocus(target))
                {
                    if (this.CanAnyTakeFocus())
                    {
                        this.SelectNextYControl();
                        return;
                    }
                }
                else
                {
                    // Marks the chosen cell, then clears the cell focused before this move if it
                    // is a different one.
                    Enter(target, true);
                    if (this.currentFocusedControl != this.lastFocusedControl)
                    {
                        if (_ControlLookup.ContainsKey(lastFocusedControl))
                            this._ControlLookup[this.lastFocusedControl].Focused = false;
                    }
                }
            }
        }

        /// <summary>
        /// Moves focus one cell to the right, and continues on later rows from column 0 when the
        /// current row runs out. For example, from the last cell (xTabIndexMax, yTabIndexMax) the
        /// start column is past the grid and no rows remain, so focus is cleared and the method
        /// calls itself. That call finds the first usable cell in row order, so focus wraps around.
        /// </summary>
        public void SelectNextXControl()
        {
            //Proceed only if the dictionary in initialized
            if (this._ControlLookup != null)
            {
                //
                //Check to see if the current control is a BaseQVGAControl
                //if it is then check to see if the right most has the focus
                //if it doesn't then ask it to move to the next child control
                //otherwise move to the right-most control or if this control is the
                //right most then the focus moves to the next Y
                if (_ControlLookup.ContainsKey(this.currentFocusedControl) && _ControlLookup[this.currentFocusedControl] is BaseQVGADallenorControl)
                {
                    BaseQVGADallenorControl control = (BaseQVGADallenorControl)_ControlLookup[this.currentFocusedControl];

                    // The nested panel keeps the move while it still has a usable cell to the
                    // right in its own focused row.
                    if (!control.RightMostControlFocused)
                    {
                        control.SelectNextXControl();
                        return;
                    }
                }

                IWritableControl target = null;

                // With no focus, every row is scanned in order from the top-left, so a disabled or
                // hidden first cell is skipped.
                if(this.currentFocusedControl == new Point(-1,-1)){
                    //cycle through all rows, since may not start with 1st control being enabled.
                    for (int j = 0; j <= yTabIndexMax; j++)
                    {
                        for (int i = 0; i <= xTabIndexMax; i++)
                        {
                            Point current = new Point(i, j);
                            if (_ControlLookup.ContainsKey(current) && this.CanTakeFocus(_ControlLookup[current]))
                            {
                                target = _ControlLookup[current];
                                this.currentFocusedControl = current;
                                break;
                            }
                        }
                        if (target != null)
                            break;
                    }
                } else {
                    //The temp tab index where the search begins
                    Point indexTemp = this.currentFocusedControl;

                    // The search starts one column to the right of the current cell; the Point is
                    // a copy, so currentFocusedControl changes only when a target is found.
                    indexTemp.X = indexTemp.X + 1;

                    this.lastFocusedControl = this.currentFocusedControl;

                    // After the starting row, indexTemp.X is set back to 0, so later rows are
                    // scanned from their first column.
                    for (int j = indexTemp.Y; j <= yTabIndexMax; j++)
                    {
                        for (int i = indexTemp.X; i <= xTabIndexMax; i++)
                        {
                            Point current = new Point(i, j);
                            if (_ControlLookup.ContainsKey(current) && this.CanTakeFocus(_ControlLookup[current]))
                            {
                                target = _ControlLookup[current];
                                this.currentFocusedControl = current;
                                break;
                            }
                        }
                        if (target != null)
                            break;
                        else
                            indexTemp.X = 0;
                    }
                }

                // The no-focus branch scans the whole grid, and CanAnyTakeFocus counts only
                // children with a grid cell, so a repeated scan finds the usable cell.
                if (target == null)
                {
                    this.currentFocusedControl = new Point(-1, -1);
                    if (this.CanAnyTakeFocus())
                    {
                        this.SelectNextXControl();
                        return;
                    }
                }
                else if (!this.CanTakeFocus(target))
                {
                    if (this.CanAnyTakeFocus())
                    {
                        this.SelectNextXControl();
                        return;
                    }
                }
                else
                {
                    // Marks the chosen cell, then clears the cell focused before this move if
                    // focus really changed.
                    Enter(target, true);
                    if (this.currentFocusedControl != this.lastFocusedControl)
                    {
                        if (_ControlLookup.ContainsKey(lastFocusedControl))
                            this._ControlLookup[this.lastFocusedControl].Focused = false;
                    }
                }
            }
        }

        /// <summary>
        /// Passes the keypad value to the focused cell only; nothing happens when no cell is
        /// focused.
        /// </summary>
        public void SetControlValue(int value)
        {
            if (this._ControlLookup == null)
                return;

            if (_ControlLookup.ContainsKey(this.currentFocusedControl))
                this._ControlLookup[this.currentFocusedControl].SetControlValue(value);
        }

        /// <summary>
        /// Reads or sets the Editing flag of the focused cell. A missing lookup or an unregistered
        /// cell, including (-1,-1), throws inside the try; the getter then returns false and the
        /// setter does nothing.
        /// </summary>
        public bool ControlActivated
        {
            get
            {
                try
                {
                    return _ControlLookup[this.currentFocusedControl].Editing;
                }
                catch
                {
                    return false;
                }
            }
            set
            {
                try
                {
                    this._ControlLookup[this.currentFocusedControl].Editing = value;
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Covers every IStatusControl in the whole child tree, including controls that have no
        /// grid cell.
        /// </summary>
        public void AllControlsUpdating(bool enabled)
        {
            foreach (Control c in this.Controls)
            {
                SetChildrenUpdateText(c, null, enabled);
            }
        }

        /// <summary>
        /// Commits the pending value of the focused cell and does nothing when no cell is focused.
        /// </summary>
        public void AcceptControlValueChange()
        {
            if (this._ControlLookup == null)
                return;

            if (_ControlLookup.ContainsKey(this.currentFocusedControl))
                this._ControlLookup[this.currentFocusedControl].AcceptControlValueChange();
        }

        /// <summary>
        /// Setting true with no registered focused cell gives focus to the first visible, enabled
        /// cell in row order. Unlike CanTakeFocus, this check does not test the Exclusive or
        /// Offline flags. Setting false only stores the flag.
        /// </summary>
        public bool Focused
        {
            get
            {
                return _Focused;
            }
            set
            {
                _Focused = value;
                if (value)
                {
                    if (this._ControlLookup == null)
                        return;

                    // A panel that already has a focused cell keeps it; that cell's own Focused
                    // flag is not set again here.
                    if (!_ControlLookup.ContainsKey(this.currentFocusedControl))
                    {
                        IWritableControl target = null;
                        for (int j = 0; j <= yTabIndexMax; j++)
                        {
                            for (int i = 0; i <= xTabIndexMax; i++)
                            {
                                Point current = new Point(i, j);
                                // currentFocusedControl follows every registered cell visited, so
                                // if none is visible and enabled it is left on the last registered
                                // cell scanned.
                                if (_ControlLookup.ContainsKey(current))
                                {
                                    target = _ControlLookup[current];
                                    this.currentFocusedControl = current;
                                }
                                if (target != null && target.Visible && ((Control)target).Enabled)
                                    break;
                            }
                            if (target != null && target.Visible && ((Control)target).Enabled)
                                break;
                        }
                        // The final check stops a hidden or disabled cell from getting focus when
                        // the scan ends without a match.
                        if (target != null && target.Visible && ((Control)target).Enabled)
                            target.Focused = true;
                    }
                }
            }
        }

        /// <summary>
        /// Focuses the cell a move has chosen. A nested panel is entered afresh: on a forward move
        /// (down or right) on its first cell, on a backward move on its last, so its own top and
        /// bottom checks tell where the focus stands.
        /// </summary>
        private static void Enter(IWritableControl target, bool forward)
        {
            BaseQVGADallenorControl nested = target as BaseQVGADallenorControl;
            if (nested != null)
            {
                nested.Deselect();
                if (forward)
                    nested.SelectNextXControl();
                else
                    nested.SelectPreviousXControl();
            }
            target.Focused = true;
        }

        /// <summary>
        /// A recursive function to shut down updating ability for all status controls.
        /// </summary>
        /// <param name="node">Current node to iterate through</param>
        /// <param name="sw">Whether or not to turn on or off</param>
        void SetChildrenUpdateText(Control node, string module, bool sw)
        {
            // Acts only when module is null, and every call in this class passes null, so every
            // status control in the tree is switched and then repainted.
            if (node is IStatusControl && module == null)
            {
                ((IStatusControl)node).UpdateText = sw;
                node.Invalidate();
            }
            foreach (System.Windows.Forms.Control child in node.Controls)
            {
                SetChildrenUpdateText(child, module, sw);
            }
        }

        /// <summary>
        /// A nested panel of this type can take focus when any of its own children can, whatever
        /// its own visibility. Any other field needs to be visible and enabled, and, if it is a
        /// status control, neither exclusive nor offline.
        /// </summary>
        public bool CanTakeFocus(IWritableControl iwc)
        {
            if (iwc is BaseQVGADallenorControl)
            {
                BaseQVGADallenorControl bqac = (BaseQVGADallenorControl) iwc;
                return bqac.CanAnyTakeFocus();
            }

            // A field that is not an IStatusControl passes once it is visible and enabled.
            if (!iwc.Visible)
                return false;

            else if (iwc is Control && !((Control)iwc).Enabled)
                return false;

            else if (iwc is IStatusControl)
            {
                IStatusControl sc = (IStatusControl)iwc;
                if (sc.Exclusive || sc.Offline)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Checks the same children that Initialize scans, direct ones and those inside
        /// ControlPanel children, leaving out fields with index (-1,-1), which have no grid cell
        /// and so can't take focus through this panel. Returns false for a panel with no such
        /// children.
        /// </summary>
        public bool CanAnyTakeFocus()
        {
            foreach (Control c in this.Controls)
            {
                if (c is ControlPanel)
                {
                    foreach (Control grandChild in c.Controls)
                    {
                        if (grandChild is IWritableControl && ((IWritableControl)grandChild).ControlTabIndex != new Point(-1, -1))
                        {
                            if (this.CanTakeFocus((IWritableControl)grandChild))
                                return true;
                        }
                    }
                }

                if (c is IWritableControl && ((IWritableControl)c).ControlTabIndex != new Point(-1, -1))
                {
                    if (this.CanTakeFocus((IWritableControl)c))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Disposes the designer container only when called from Dispose rather than from a
        /// finalizer, then lets the base class release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer container for components; InitializeComponent never assigns it, so it stays
        /// null and Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // BaseQVGADallenorControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);
            this.Name = "BaseQVGADallenorControl";
            this.Size = new System.Drawing.Size(240, 320);
            this.ResumeLayout(false);

        }

        #endregion
    }
}

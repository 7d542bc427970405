/*
 * Provides a base page component that works on its child controls through the virtual SubControls
 * collection. The base getter for that collection throws, so Initialize, Editing and the Focused
 * setter work only when a subclass supplies it. Initialize records the name of each child. Editing
 * reports and propagates the edit state of children that implement IWritableControl, and the
 * explicit IWritableControl members forward focus and visibility. Each read of Editing brings the
 * base flag in step with the children.
 */
using System;
using System.Collections.Generic;
using ElveZa;
using System.Windows.Forms;
using System.Drawing;

namespace ElveZa
{
    public class ASystemComponent : ElveZa.CompactUtilities.UpdatingPageControl, IWritableControl
    {
        /// <summary>
        /// Call the base level to obtain the property & config info, then parse the sub-controls to gather and store
        /// the control names.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            foreach (Control ctrl in this.SubControls)
            {
                controlNames.Add(ctrl.Name);
            }
        }

        /// <summary>
        /// Filled only by Initialize, which appends without clearing or checking for duplicates, so
        /// a second Initialize call lists every name twice.
        /// </summary>
        public List<string> controlNames = new List<string>();

        #region public IWritableControl members
        public virtual bool IsOffline
        {
            get { throw new NotImplementedException(); }
        }

        public virtual bool IsExclusive
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Generic access to all sub-control containers
        /// </summary>
        public virtual Control.ControlCollection SubControls
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Indicates whether any writable sub-control is being edited.
        /// </summary>
        /// <returns>True if any writable sub-control is editing, False = no changes</returns>
        public override bool Editing
        {
            get
            {
                // Stops at the first editing writable child and skips children that do not
                // implement IWritableControl; with children A idle and B editing, B sets
                // base.Editing true and the getter returns true.
                foreach (Control ctrl in this.SubControls)
                {
                    if (ctrl is IWritableControl)
                    {
                        IWritableControl writable = (IWritableControl)ctrl;
                        if (writable.Editing)
                        {
                            if (!base.Editing)
                            {
                                base.Editing = true;
                            }
                            return true;
                        }
                    }
                }
                // Reached only when no writable child is editing, so reading the property also
                // clears a stale base flag.
                if (base.Editing)
                {
                    base.Editing = false;
                }
                return false;
            }
            set
            {
                // Clearing ends editing on every writable child before releasing the base flag;
                // setting true marks only the base flag and leaves the children unchanged.
                if (!value)
                {
                    foreach (Control ctrl in this.SubControls)
                    {
                        if (ctrl is IWritableControl)
                        {
                            IWritableControl writable = (IWritableControl)ctrl;
                            if (writable.Editing)
                            {
                                writable.Editing = false;
                            }
                        }
                    }
                    //release base
                    base.Editing = false;
                    return;
                }
                else
                {
                    base.Editing = true;
                }
            }
        }

		// Lock/Unlock UI
		bool IWritableControl.Focused
		{
            get { return this.Focused; }
			set
			{
				// Losing focus sets Focused false on every writable child, editing or not; gaining
				// focus refocuses CurrentFocusedControl only when it is set and not already
				// focused.
				if (!value)
				{
					foreach (Control ctrl in this.SubControls)
					{
						if (ctrl is IWritableControl)
						{
							IWritableControl writable = (IWritableControl)ctrl;
							writable.Focused = false;
						}
					}
				}
				else
				{
					if (CurrentFocusedControl != null && !CurrentFocusedControl.Focused)
					{
						CurrentFocusedControl.Focused = true;
					}
				}
                this.Focused = value;
			}
		}

        bool IWritableControl.Visible
        {
            get { return this.Visible; }
            set { this.Visible = value; }
        }
        #endregion public IWritableControl members

        /// <summary>
        /// Defaults to (-1, -1) and is a plain stored value that nothing here reads.
        /// </summary>
        private Point _ControlTabIndex = new Point(-1, -1);
        public Point ControlTabIndex { get { return _ControlTabIndex; } set { _ControlTabIndex = value; } }
        //for intialization through interface as string
        public virtual string Value { get { throw new NotImplementedException(); } set { new NotImplementedException(); } }
    }
}

/*
 * Runs a wizard on a fixed 320×240 borderless form, with a header label that shows the title and
 * step and a bottom panel that paints the key prompts. Pages are kept in WizardPageCollection,
 * which tracks the current index and sizes each page to fit between the two borders. Next and
 * Previous first ask the current page and then the target page whether to go on. Only after both
 * agree do they move the index and raise PageChanging, which can undo the move. ActivatePage then
 * shows the page and repaints both borders. Hardware key overrides either edit a control on the
 * current page or drive this navigation.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;

namespace ElveZa.CompactUtilities
{
	/// <summary>
	/// Form that is the foundation for all wizards
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
	  Justification="Wizards have sophisticated UIs and so need lots of code")]
	public class WizardBaseForm : BaseForm
	{
		/// <summary>
		/// Header and prompt bar heights. Pages get the screen height minus their sum (26 + 40 =
		/// 66) and start 26 pixels down.
		/// </summary>
		public const int TOP_BORDER_HEIGHT = 26;
		public const int BOTTOM_BORDER_HEIGHT = 40;

		/// <summary>
		/// Default prompt texts. The string properties below return a page's own strings instead
		/// when that page sets UseCustomActionStrings.
		/// </summary>
		private string _NextString = StandardResources.GetString("Wizard_Next");
		private string _PreviousString = StandardResources.GetString("Wizard_Back");
		private string _FinishString = StandardResources.GetString("Wizard_Finish");
		/// <summary>
		/// Drawing objects used by panel2_Paint, rebuilt by the FontStyleEnabled and
		/// FontStyleDisabled setters whenever those properties are assigned.
		/// </summary>
		private Font _FontSelected;
		private Font _FontNotSelected;
		private Brush _BrushSelected;
		private Brush _BrushNotSelected;
		private Pen _PenSelected;
		private Pen _PenNotSelected;
		private FontStyleType _FontStyleEnabled;
		private FontStyleType _FontStyleDisabled;

		private WizardPageCollection _Pages = new WizardPageCollection();
		private bool _Initialized = false;
		/// <summary>
		/// Format string used with three arguments: the title, the 1-based step and the page count.
		/// </summary>
		private string resName = StandardResources.GetString("Wizard_Name");
		private string resCancel = StandardResources.GetString("AckMenu_Cancel");

		/// <summary>
		/// True only between OnLoad and OnClosed, so focus events outside that span don't activate
		/// pages.
		/// </summary>
		private bool loaded;
		private string _CancelString = StandardResources.GetString("AckMenu_Cancel");

		// Required designer variable.
		private IContainer components = null;
		private Panel panel1;
		private Label lbl_WizardName;
		private Panel panel2;


		/// <summary>
		/// Default constructor
		/// </summary>
		public WizardBaseForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// ControlStyle
			FontStyleEnabled = FontStyleType.AckEnabledString;
			// These assignments create the fonts and brushes that panel2_Paint needs, so they must
			// run before the first paint.
			FontStyleDisabled = FontStyleType.AckDisabledString;

			TopBoarderHeight = TOP_BORDER_HEIGHT;
			BottomBorderHeight = BOTTOM_BORDER_HEIGHT;

			//Hack!!!---------------------------------------------- IN
			//--------------------------------------------------------
			//Need to fix the label font becasue the ock length is cute. BL8 wizard name and cute shows up in the other lange no problem
			if (CultureInfo.CurrentCulture.Name.StartsWith("ko"))
			{
				// Keeps the label's size and style but swaps its family, only for cultures whose
				// name starts with "ko".
				lbl_WizardName.Font = new Font(FontFamily.GenericSansSerif, lbl_WizardName.Font.Size, lbl_WizardName.Font.Style);
			}
			//--------------------------------------------------------
			//--------------------------------------------------------
		}


		/// <summary>
		/// Hooks every page's request events to Next and Previous. Call it once, after all pages
		/// are added: pages added later are not hooked, and a second call subscribes twice, so one
		/// request would move two steps. If subscribing throws, _Initialized stays false.
		/// </summary>
		public void Initialize()
		{

			try
			{

				foreach (WizardPageControl pg in this.Pages)
				{
					pg.RequestingNextPage += new EventHandler(wpc_RequestingNextPage);
					pg.RequestingPreviousPage += new EventHandler(wpc_RequestingPreviousPage);
				}

				_Initialized = true;
			}
			catch (Exception)
			{
				_Initialized = false;
			}
		}

		private void wpc_RequestingPreviousPage(object sender, System.EventArgs e)
		{
			Previous();
		}

		private void wpc_RequestingNextPage(object sender, System.EventArgs e)
		{
			Next();
		}


		/// <summary>
		/// The setter also rewrites the header label. For example, with index 0 and 4 pages it
		/// formats (value, 1, 4). The null check covers assignments made before InitializeComponent
		/// creates the label.
		/// </summary>
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				if (lbl_WizardName != null)
				{
					lbl_WizardName.Text = string.Format(resName, value, Pages.CurrentPageIndex + 1, Pages.Count);
				}
				base.Text = value;
			}
		}

		/// <summary>
		/// Every prompt getter reads CurrentPage, so it needs at least one page in the collection.
		/// </summary>
		public virtual string PreviousString
		{
			get
			{
				if (Pages.CurrentPage.UseCustomActionStrings)
				{
					//ie special efd pages
					return Pages.CurrentPage.BackString;
				}

				return _PreviousString;
			}
			set
			{
				_PreviousString = value;
			}
		}

		public virtual string NextString
		{
			get
			{
				if (Pages.CurrentPage.UseCustomActionStrings)
				{
					//ie special efd pages
					return Pages.CurrentPage.NextString;
				}

				return _NextString;
			}
			set
			{
				_NextString = value;
			}
		}

		/// <summary>
		/// With custom strings, the finish prompt takes the page's NextString, so the same
		/// left-hand text serves both roles.
		/// </summary>
		public virtual string FinishString
		{
			get
			{
				if (Pages.CurrentPage.UseCustomActionStrings)
				{
					//ie special efd pages
					return Pages.CurrentPage.NextString;
				}

				return _FinishString;
			}
			set
			{
				_FinishString = value;
			}
		}


		/// <summary>
		/// With custom strings, the page's BackString serves both the cancel and the back prompt.
		/// </summary>
		public virtual string CancelString
		{
			get
			{
				if (Pages.CurrentPage.UseCustomActionStrings)
				{
					//ie special efd pages
					return Pages.CurrentPage.BackString;
				}

				return _CancelString;
			}
			set
			{
				_CancelString = value;
			}
		}




		public FontStyleType FontStyleEnabled
		{
			get
			{
				return this._FontStyleEnabled;
			}
			set
			{
				this._FontStyleEnabled = value;
				// ControllerStyles.Fonts is indexed by the enum's integer value. Each assignment
				// creates a new Font, brush and 4-pixel pen for the enabled look.
				this._FontSelected = new Font(ControllerStyles.Fonts[(int)this._FontStyleEnabled].fontFamily, ControllerStyles.Fonts[(int)this._FontStyleEnabled].fontSize, ControllerStyles.Fonts[(int)this._FontStyleEnabled].fontStyle);
				this._BrushSelected = new SolidBrush(ControllerStyles.Fonts[(int)this._FontStyleEnabled].color);
				this._PenSelected = new Pen(ControllerStyles.Fonts[(int)this._FontStyleEnabled].color, 4);
			}
		}

		public FontStyleType FontStyleDisabled
		{
			get
			{
				return this._FontStyleDisabled;
			}
			set
			{
				this._FontStyleDisabled = value;
				this._FontNotSelected = new Font(ControllerStyles.Fonts[(int)this._FontStyleDisabled].fontFamily, ControllerStyles.Fonts[(int)this._FontStyleDisabled].fontSize, ControllerStyles.Fonts[(int)this._FontStyleDisabled].fontStyle);
				this._BrushNotSelected = new SolidBrush(ControllerStyles.Fonts[(int)this._FontStyleDisabled].color);
				// Same as the enabled setter, but with a 3-pixel pen.
				this._PenNotSelected = new Pen(ControllerStyles.Fonts[(int)this._FontStyleDisabled].color, 3);
			}
		}

		/// <summary>
		/// Property containing the collection of pages.
		/// </summary>
		public WizardPageCollection Pages
		{
			get
			{
				return this._Pages;
			}
		}
		/// <summary>
		/// Always scales by 1,1, so DPI auto-scaling never resizes the fixed 320×240 layout.
		/// </summary>
		protected override void ScaleControl(System.Drawing.SizeF factor, System.Windows.Forms.BoundsSpecified specified)
		{
			base.ScaleControl(new System.Drawing.SizeF(1, 1), specified);
		}



		/// <summary>
		/// Restart the wizard from the first page
		/// </summary>
		public virtual void Reset()
		{
			foreach (WizardPageControl pg in this.Pages)
			{
				pg.Deselect();
			}

			Pages.CurrentPageIndex = 0;
			Pages.CurrentPage.TriggerPageActivating(new WizardPageControl.PageActivatingEventArgs(true));
		}
		/// <summary>
		/// One args object, built with true (Previous uses false), goes first to the current page's
		/// deactivating trigger and then to the next page's activating trigger. ShouldAbortWizard
		/// closes the form with Abort, and Cancel stops the move. Either flag checked between the
		/// two triggers prevents the second one from firing.
		/// </summary>
		public void Next()
		{
			WizardPageControl.PageActivatingEventArgs cancelargs = new WizardPageControl.PageActivatingEventArgs(true);
			this.Pages.CurrentPage.TriggerPageDeactivating(cancelargs);
			// Handle the cancel request that was just 
			if (cancelargs.ShouldAbortWizard)
			{
				this.DialogResult = DialogResult.Abort;
				this.Close();
				return;
			}
			//if this is true the next page will call cancel as well so we need to return prior 
			//to this 
			if (cancelargs.Cancel)
			{

				return;
			}
			// Skipped on the last page. Then NextPage returns null and the wizard finishes. For
			// example, with 3 pages at index 2, 2 < 2 is false.
			if (this.Pages.CurrentPageIndex < this.Pages.Count - 1)
			{
				this.Pages[this.Pages.CurrentPageIndex + 1].TriggerPageActivating(cancelargs);

				// Handle the cancel request that was just 
				if (cancelargs.ShouldAbortWizard)
				{
					this.DialogResult = DialogResult.Abort;
					this.Close();
					return;
				}
				if (cancelargs.Cancel)
				{
					return;
				}
			}
			// NextPage has already advanced the index, so the index reported below subtracts 1 to
			// name the page being left. For example, moving from 1 to 2 reports 1.
			if (this.Pages.NextPage() == null)
			{
				this.Finish();
				return;
			}
			WizardBaseForm.PageChangingEventArgs cea = new WizardBaseForm.PageChangingEventArgs(WizardBaseForm.PageChangingAction.NextPage);
			cea.CurrentPageIndex = this.Pages.CurrentPageIndex - 1;
			this.OnPageChanging(cea);
			// A handler that sets Handled vetoes the move, and the index is stepped back. The
			// deactivating and activating triggers already fired are not reversed.
			if (cea.Handled)
			{
				this.Pages.PreviousPage();
				return;
			}

			ActivatePage(this.Pages.CurrentPage);
		}

		/// <summary>
		/// When the current page disables back, the key does nothing at all, not even cancel.
		/// </summary>
		public void Previous()
		{
			if (!Pages.CurrentPage.EnabledBack)
			{
				return;
			}

			WizardPageControl.PageActivatingEventArgs cancelargs = new WizardPageControl.PageActivatingEventArgs(false);

			this.Pages.CurrentPage.TriggerPageDeactivating(cancelargs);

			// Handle the cancel request that was just 
			if (cancelargs.ShouldAbortWizard)
			{
				this.DialogResult = DialogResult.Abort;
				this.Close();
				return;
			}

			//if this is true the next page will call cancel as well so we need to return prior 
			//to this 
			if (cancelargs.Cancel) return;

			if (this.Pages.CurrentPageIndex > 0)
			{
				this.Pages[this.Pages.CurrentPageIndex - 1].TriggerPageActivating(cancelargs);

				// Handle the cancel request that was just 
				if (cancelargs.ShouldAbortWizard)
				{
					this.DialogResult = DialogResult.Abort;
					this.Close();
					return;
				}
				if (cancelargs.Cancel)
				{
					return;
				}
			}

			// On the first page there is no earlier page, so back becomes Cancel, which the
			// PageChanging handlers can still veto.
			if (this.Pages.PreviousPage() == null)
			{
				this.Cancel();
				return;
			}

			WizardBaseForm.PageChangingEventArgs cea = new WizardBaseForm.PageChangingEventArgs(WizardBaseForm.PageChangingAction.PreviousPage);
			// The index has already dropped, so +1 names the page being left.
			cea.CurrentPageIndex = this.Pages.CurrentPageIndex + 1;
			this.OnPageChanging(cea);
			if (cea.Handled)
			{
				this.Pages.NextPage();
				return;
			}

			ActivatePage(this.Pages.CurrentPage);
		}

		public delegate void ActivatePageDelegate(WizardPageControl thepage);

		/// <summary>
		/// Marshals itself onto the form's thread with Invoke. It matches pages to child controls
		/// by Name, so page names must be unique. It shows the match, hides and disables all other
		/// pages, and adds the page to Controls the first time it is shown. The page becomes the
		/// active control, so the keys don't stay with a page now hidden. It then refreshes the
		/// step label and invalidates panel2 so the prompts repaint for the new index.
		/// </summary>
		protected void ActivatePage(WizardPageControl thepage)
		{

			bool foundmatch;

			if (this.InvokeRequired)
			{
				this.Invoke(new ActivatePageDelegate(ActivatePage), new object[] { thepage });
				return;
			}

			if (thepage != null)
			{
				foundmatch = false;

				foreach (Control c in Controls)
				{
					if (c is WizardPageControl)
					{
						if (c.Name == thepage.Name)
						{
							c.Enabled = true;
							c.Visible = true;
							((WizardPageControl)c).Editing = true;
							((WizardPageControl)c).Focused = true;
							foundmatch = true;
						}
						else
						{
							((WizardPageControl)c).Editing = false;
							((WizardPageControl)c).Focused = false;
							c.Visible = false;
							c.Enabled = false;
						}
					}
				}
				if (!foundmatch)
				{
					Controls.Add(thepage);
					thepage.Enabled = true;
					thepage.Visible = true;
					thepage.Editing = true;
					thepage.Focused = true;
					foundmatch = true;
				}
				ActiveControl = thepage;
				lbl_WizardName.Text = string.Format(resName, Text, Pages.CurrentPageIndex + 1, Pages.Count);
				panel2.Invalidate();
				Activate();
			}


		}


		/// <summary>
		/// End wizard with a successful conclusion
		/// </summary>
		protected virtual void Finish()
		{
			// A handler that sets Handled keeps the form open. Otherwise the form closes with OK.
			WizardBaseForm.PageChangingEventArgs cea = new WizardBaseForm.PageChangingEventArgs(WizardBaseForm.PageChangingAction.Finish);
			cea.CurrentPageIndex = this.Pages.CurrentPageIndex;
			this.OnPageChanging(cea);
			if (cea.Handled)
			{
				return;
			}
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		/// <summary>
		/// End wizard with a cancelled conclusion
		/// </summary>
		protected virtual void Cancel()
		{
			// Same pattern as Finish, but the result is Cancel.
			WizardBaseForm.PageChangingEventArgs cea = new WizardBaseForm.PageChangingEventArgs(WizardBaseForm.PageChangingAction.Cancel);
			cea.CurrentPageIndex = this.Pages.CurrentPageIndex;
			this.OnPageChanging(cea);
			if (cea.Handled)
			{
				return;
			}
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		#region controller methods
		/// <summary>
		/// While a control is being edited, the key commits the value, and focus moves on only if
		/// the commit ended editing. Otherwise the key advances the wizard.
		/// </summary>
		public override void KeyPressGreenCircle()
		{
			if (this.Pages.CurrentPage.ControlActivated)
			{
				this.Pages.CurrentPage.AcceptControlValueChange();
				if (!this.Pages.CurrentPage.ControlActivated)
					// If select wasnt used to commit a new value 
					this.Pages.CurrentPage.SelectNextXControl();
			}
			else
			{
				this.Next();
			}
		}

		/// <summary>
		/// Leaves edit mode if a control is being edited. Otherwise the key goes back, which on the
		/// first page cancels.
		/// </summary>
		public override void KeyPressRedSquare()
		{
			if (this.Pages.CurrentPage.ControlActivated)
			{
				this.Pages.CurrentPage.ControlActivated = false;
			}
			else
			{
				this.Previous();
			}
		}

		/// <summary>
		/// The arrow keys follow one rule: commit any edit in progress, then move focus only when
		/// no control remains in edit mode.
		/// </summary>
		public override void KeyPressUp()
		{
			if (this.Pages.CurrentPage.ControlActivated)
			{
				this.Pages.CurrentPage.AcceptControlValueChange();
			}
			if (!this.Pages.CurrentPage.ControlActivated)
				//If select wasnt used to commit a new value 
				this.Pages.CurrentPage.SelectPreviousYControl();
		}

		public override void KeyPressDown()
		{
			if (this.Pages.CurrentPage.ControlActivated)
			{
				this.Pages.CurrentPage.AcceptControlValueChange();
			}
			if (!this.Pages.CurrentPage.ControlActivated)
				//If select wasnt used to commit a new value 
				this.Pages.CurrentPage.SelectNextYControl();
		}

		public override void KeyPressLeft()
		{
			if (this.Pages.CurrentPage.ControlActivated)
			{
				this.Pages.CurrentPage.AcceptControlValueChange();
			}
			if (!this.Pages.CurrentPage.ControlActivated)
				//If select wasnt used to commit a new value 
				this.Pages.CurrentPage.SelectPreviousXControl();
		}

		public override void KeyPressRight()
		{
			if (this.Pages.CurrentPage.ControlActivated)
			{
				this.Pages.CurrentPage.AcceptControlValueChange();
			}
			if (!this.Pages.CurrentPage.ControlActivated)
				//If select wasnt used to commit a new value 
				this.Pages.CurrentPage.SelectNextXControl();
		}

		/// <summary>
		/// The page applies the digit to whichever control it is editing.
		/// </summary>
		public override void KeyPressNumber(int number)
		{
			//Edit the current numeric value.
			this.Pages.CurrentPage.SetControlValue(number);
		}

		public override void KeyPressDecimal()
		{
			// Sends the decimal key through the same page call as the digits, with -10. The page
			// decides what that value means.
			Pages.CurrentPage.SetControlValue(-10);
		}

		#endregion

		/// <summary>
		/// loaded is set before base.OnLoad. The current page is then shown at every opening, as
		/// the focus may stay with a page of the last opening and not come to the form.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			loaded = true;
			base.OnLoad(e);
			ActivatePage(Pages.CurrentPage);
		}

		protected override void OnClosed(EventArgs e)
		{
			loaded = false;
			base.OnClosed(e);
		}

		/// <summary>
		/// Every focus gain after load re-activates the current page.
		/// </summary>
		protected override void OnGotFocus(EventArgs e)
		{
			if (loaded)
			{
				ActivatePage(Pages.CurrentPage);
			}
			base.OnGotFocus(e);
		}



		/// <summary>
		/// Passed to PageChanging handlers. Setting Handled vetoes the pending action. The index
		/// fields default to -1 until OnPageChanging fills them.
		/// </summary>
		public class PageChangingEventArgs : EventArgs
		{
			private WizardBaseForm.PageChangingAction _Action;
			private bool _Handled = false;

			public PageChangingEventArgs()
				: this(WizardBaseForm.PageChangingAction.None)
			{
			}

			private int _CurrentPageIndex = -1;
			private int _PreviousPageIndex = -1;
			private int _NextPageIndex = -1;

			public PageChangingEventArgs(WizardBaseForm.PageChangingAction action)
			{
				this._Action = action;
			}

			public WizardBaseForm.PageChangingAction Action
			{
				get
				{
					return this._Action;
				}
				set
				{
					this._Action = value;
				}
			}

			public bool Handled
			{
				get
				{
					return this._Handled;
				}
				set
				{
					this._Handled = value;
				}
			}

			/// <summary>
			/// The page (index) that will be/is active
			/// </summary>
			public int CurrentPageIndex
			{
				get
				{
					return this._CurrentPageIndex;
				}
				set
				{
					this._CurrentPageIndex = value;
				}
			}

			/// <summary>
			/// The page (index) that was)/will be previous (-1 is there is none)
			/// </summary>
			public int PreviousPageIndex
			{
				get
				{
					return this._PreviousPageIndex;
				}
				set
				{
					this._PreviousPageIndex = value;
				}
			}

			/// <summary>
			/// The page (index) that is/will be the next page (-1 if there is none)
			/// </summary>
			public int NextPageIndex
			{
				get
				{
					return this._NextPageIndex;
				}
				set
				{
					this._NextPageIndex = value;
				}
			}

		}//end class PageChangingEventArgs


		#region PageChanging Event

		/// <summary>
		/// Signature of the PageChanging event. Handlers receive the form and the args they can
		/// mark Handled.
		/// </summary>
		public delegate void PageChangingDelegate(object sender, WizardBaseForm.PageChangingEventArgs e);

		/// <summary>
		/// Flags the reason for the page changing
		/// </summary>
		public enum PageChangingAction
		{
			NextPage,
			PreviousPage,
			Cancel,
			Finish,
			BackDisabled,
			None
		}//end enum PageChangingAction

		public event PageChangingDelegate PageChanging;

		/// <summary>
		/// Computes the neighbours from the index at call time, which is already the new page
		/// during Next and Previous. For example, with 4 pages at index 3, NextPageIndex is -1 and
		/// PreviousPageIndex is 2. At index 0 the previous index is -1. Handlers run synchronously,
		/// so callers read Handled right after this returns.
		/// </summary>
		protected virtual void OnPageChanging(WizardBaseForm.PageChangingEventArgs e)
		{
			e.NextPageIndex = (this.Pages.CurrentPageIndex + 1 < this.Pages.Count) ? this.Pages.CurrentPageIndex + 1 : -1;
			e.PreviousPageIndex = this.Pages.CurrentPageIndex - 1;

			WizardBaseForm.PageChangingDelegate doPageChanging = this.PageChanging;
			if (doPageChanging != null)
			{
				doPageChanging(this, e);
			}
		}

		#endregion

		/// <summary>
		/// Subclass of collection for storing the wizard pages.
		/// This collection hides the required functionality of an Add and has its own method,
		/// so all adds must call Add instead of base.Add.
		/// </summary>
		public class WizardPageCollection : Collection<WizardPageControl>
		{

			private Point pageLocation;
			private Size pageSize;

			/// <summary>
			/// Default Constructor.
			/// </summary>
			public WizardPageCollection()
			{
				// Places pages directly under the header and sizes them to fill the space between
				// the borders.
				this.pageLocation = new Point(0, TOP_BORDER_HEIGHT);
				this.pageSize = new Size(Constants.SCREEN_SIZE.Width, (Constants.SCREEN_SIZE.Height - (TOP_BORDER_HEIGHT + BOTTOM_BORDER_HEIGHT)));
			}

			/// <summary>
			/// Returns the current page, if there is one, else returns null.
			/// </summary>
			public WizardPageControl CurrentPage
			{
				get
				{
					// Returns null when the collection is empty. The index itself is not
					// range-checked, so an index past the end makes the base indexer throw.
					if (base.Count > 0)
					{
						return base[this._CurrentPageIndex];
					}
					else
					{
						return null;
					}
				}
			}

			/// <summary>
			/// Starts at 0 and changes only through the setter, NextPage and PreviousPage.
			/// </summary>
			private int _CurrentPageIndex;

			/// <summary>
			/// Gets or sets the index of the current page.
			/// </summary>
			public int CurrentPageIndex
			{
				get
				{
					return this._CurrentPageIndex;
				}
				// Not bounds-checked. Reset uses it to return to index 0.
				set
				{
					this._CurrentPageIndex = value;
				}
			}

			/// <summary>
			/// Goes to the next wizard page, or returns null if no more pages exist.
			/// </summary>
			public WizardPageControl NextPage()
			{
				// Either advances and returns the new page, or leaves the index unchanged and
				// returns null. For example, with Count 3, index 2 gives null.
				if ((this._CurrentPageIndex + 1) < base.Count)
				{
					this._CurrentPageIndex++;
					return base[this._CurrentPageIndex];
				}
				else
				{
					return null;
				}
			}

			/// <summary>
			/// Goes to the previous wizard page, or returns null if no more pages exist.
			/// </summary>
			public WizardPageControl PreviousPage()
			{
				// Mirror of NextPage: index 0 stays 0 and returns null.
				if (this._CurrentPageIndex > 0)
				{
					this._CurrentPageIndex--;
					return base[this._CurrentPageIndex];
				}
				else
				{
					return null;
				}
			}

			/// <summary>
			/// Sets each added item's Location and Size before adding it.
			/// </summary>
			public void Add(WizardPageControl item)
			{
				// The location and size must be set before storing, so every page fits the area
				// between the borders.
				item.Location = this.pageLocation;
				item.Size = this.pageSize;
				base.Add(item);
			}

		}//end class WizardPageCollection

		/// <summary>
		/// Paints the back or cancel prompt on the right and the next or finish prompt on the left.
		/// The first page shows CancelString and later pages show PreviousString. When back is
		/// enabled, the prompt uses the selected style plus the red square. Otherwise it uses the
		/// unselected style with no square.
		/// </summary>
		private void panel2_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (this.Pages.CurrentPageIndex <= 0)
			{
				if (this.Pages.CurrentPage.EnabledBack)
				{
					//selected
					if (CancelString != string.Empty)
					{
						Font selectedfont = this._FontSelected;
						float fntLength = e.Graphics.MeasureString(CancelString, selectedfont).Width;
						// Right-aligns the text against the key marker. For example, a width of 50
						// gives 320 - 51 - 40 = 229, so the text ends just before the square at x
						// 285.
						e.Graphics.DrawString(this.CancelString, selectedfont, this._BrushSelected, Constants.SCREEN_SIZE.Width - (int)(fntLength + 1) - WizardBaseForm.BOTTOM_BORDER_HEIGHT, 13);
						using (SolidBrush keyBrush = new SolidBrush(Color.FromArgb(217, 33, 33)))
							e.Graphics.FillRectangle(keyBrush, 285, 17, 12, 12);
					}
				}
				else
				{
					//not selected
					if (CancelString != string.Empty)
					{
						Font notselectedfont = this._FontNotSelected;
						float fntLength = e.Graphics.MeasureString(CancelString, notselectedfont).Width;

						e.Graphics.DrawString(this.CancelString, notselectedfont, this._BrushNotSelected, Constants.SCREEN_SIZE.Width - (int)(fntLength + 1) - WizardBaseForm.BOTTOM_BORDER_HEIGHT, 13);
					}
				}
			}
			else//if index > 0 
			{
				if (this.Pages.CurrentPage.EnabledBack)
				{
					//selected
					if (this.PreviousString != string.Empty)
					{
						Font selectedfont = this._FontSelected;
						float fntLength = e.Graphics.MeasureString(PreviousString, selectedfont).Width;

						e.Graphics.DrawString(this.PreviousString, selectedfont, this._BrushSelected, Constants.SCREEN_SIZE.Width - (int)(fntLength + 1) - WizardBaseForm.BOTTOM_BORDER_HEIGHT, 13);
				   
						using (SolidBrush keyBrush = new SolidBrush(Color.FromArgb(217, 33, 33)))
							e.Graphics.FillRectangle(keyBrush, 285, 17, 12, 12);
					}
				}
				else
					if (PreviousString != string.Empty)
					{
						Font notselectedfont = this._FontNotSelected;
						float fntLength = e.Graphics.MeasureString(PreviousString, notselectedfont).Width;
						e.Graphics.DrawString(this.PreviousString, notselectedfont, this._BrushNotSelected, Constants.SCREEN_SIZE.Width - (int)(fntLength + 1) - WizardBaseForm.BOTTOM_BORDER_HEIGHT, 13);
					}
			}

			// The last page, or any index at or past Count - 1, shows the finish prompt instead of
			// the next prompt, beside the green circle at x 20.
			if (Pages.CurrentPageIndex >= (Pages.Count - 1))//if on last page
			{
				//last Page
				if (FinishString != string.Empty)
				{
					Font selectedfont = this._FontSelected;

					e.Graphics.DrawString(this.FinishString, selectedfont, this._BrushSelected, 40, 13);

					using (SolidBrush keyBrush = new SolidBrush(Color.FromArgb(33, 217, 33)))
						e.Graphics.FillEllipse(keyBrush, 20, 17, 12, 12);
				}
			}
			else// on page other than last
				if (NextString != string.Empty)
				{
					Font selectedfont = this._FontSelected;

					e.Graphics.DrawString(this.NextString, selectedfont, this._BrushSelected, 40, 13);

					using (SolidBrush keyBrush = new SolidBrush(Color.FromArgb(33, 217, 33)))
						e.Graphics.FillEllipse(keyBrush, 20, 17, 12, 12);
				}

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Disposes the designer container only when called from Dispose, not from a finalizer.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}


		/// <summary>
		/// Builds a navy header from y 0 to 26 and a prompt panel from y 200 to 240, hooked to
		/// panel2_Paint. Text is set last, through the overridden setter, once the label exists.
		/// </summary>
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.lbl_WizardName = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.Navy;
			this.panel1.Controls.Add(this.lbl_WizardName);
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(320, TOP_BORDER_HEIGHT);
			// 
			// lbl_WizardName
			// 
			this.lbl_WizardName.Font = new System.Drawing.Font("Tahoma", 12F, FontStyle.Bold);
			this.lbl_WizardName.ForeColor = System.Drawing.Color.LightGray;
			this.lbl_WizardName.Location = new System.Drawing.Point(4, 4);
			this.lbl_WizardName.Name = "lbl_WizardName";
			this.lbl_WizardName.Size = new System.Drawing.Size(316, 20);
			this.lbl_WizardName.Text = "Wizard Name";
			// 
			// panel2
			// 
			this.panel2.BackColor = Color.FromArgb(180, 200, 222);
			this.panel2.Location = new System.Drawing.Point(0, 200);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(320, BOTTOM_BORDER_HEIGHT);
			this.panel2.Paint += new System.Windows.Forms.PaintEventHandler(this.panel2_Paint);
			// 
			// WizardBaseForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = Color.FromArgb(213, 223, 238);
			this.ClientSize = new System.Drawing.Size(320, 240);
			this.Controls.Add(panel2);
			this.Controls.Add(panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "WizardBaseForm";
			this.Text = "WizardBaseForm";
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}
}

/*
 * Groups value controls on one panel and paints the panel in one of two colours, depending on
 * whether any child differs from its saved baseline. EndInit subscribes to each baseline child's
 * value-change and lost-focus events and makes styled children follow the panel colour; the first
 * background paint runs EndInit if nothing has yet. A child value change makes the next HasChanged
 * read rescan the children. When focus leaves every writable child while a change is pending, the
 * panel asks a BasePageControl parent to apply changes, rebaselines all children and turns their
 * status updating back on. Each paint pushes the panel colour into every child except a focused
 * writable one.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ElveZa.CompactUtilities;

namespace ElveZa
{
	/// <summary>
	/// Usually takes the place of a groupbox.  It is used to cluster similar controllers together and set colors on
	/// multiple controllers all at once.  It will highlight in an orange to
	/// red color scale depending on the controllers inside it and how elements compare to their baselines.
	/// </summary>
	public class ControlPanel : System.Windows.Forms.Panel, IBaseStyle, ITalrelorCFControl, ISupportInitialize, IBaselineControl
	{
		/// <summary>
		/// Inset of the changed-state border from the panel edge; the pen is twice this wide. For a
		/// 100 x 50 panel the border rectangle is (2, 2, 95, 45), drawn with a 4-pixel pen.
		/// </summary>
		const int BORDERWIDTH = 2;

		private Color _ColorChanged;
		private Color _ColorNormal;

		/// <summary>
		/// Lets OnPaintBackground run EndInit itself when nothing else has called it.
		/// </summary>
		private bool endInitHasExecuted = false;

		private bool _HasChanged = false;
		private BackgroundStyleType _BackStyle;
		private System.ComponentModel.IContainer components;

		public ControlPanel() : this(null)
		{
		}

		private Color _BorderColor = Color.Blue;
		/// <summary>
		/// Set on every child value change so that HasChanged rescans the children.
		/// </summary>
		private bool _HasChanged_MustCheckChildren = true;	// Determines if we need to loop thru children

		public ControlPanel(System.ComponentModel.IContainer container)
		{
			if (container != null)
			{
				container.Add(this);
			}
			InitializeComponent();
		}

		// Invalidate when a child control status changes
		private void ControlPanel_CurrentValueChanged(object sender, CurrentValueChangedEventArgs e)
		{
            // When the sending child still had status updating on, every child is rebaselined and
            // live updating is switched off for all of them. While updating is off, the labels
            // ignore incoming readback text, so the entered value stays on screen.
            _HasChanged_MustCheckChildren = true;

			if ( e.StatusUpdating )
			{
				// Erase all the baseline values for all the children
				Baseline(null);
				AllControlsUpdating(false);
			}
		}

		/// <summary>
		/// The 8-point generic serif font that every panel shows.
		/// </summary>
		private static readonly Font PanelFont = new System.Drawing.Font(FontFamily.GenericSerif, 8, System.Drawing.FontStyle.Regular);

		/// <summary>
		/// The getter always returns the same 8-point generic serif font, and the setter discards
		/// assignments.
		/// </summary>
		public override System.Drawing.Font Font {
			get {
				return PanelFont;
			}
			set { }
		}

		private void ctr_LostFocus(object sender, EventArgs e)
		{
			// Runs for each subscribed child's LostFocus, and does nothing when no child differs
			// from its baseline.
			if ( !HasChanged ) return;
			
			// Check if we still have a child focused.  If yes abort.
			// This allows Lost-focus on child controls to count as lost-focus for panel controls if appropriate
			foreach ( Control ctr in Controls )
			{
				// Uses the IWritableControl.Focused flag, not Windows Forms focus, so moving
				// between writable children of this panel does not commit anything.
				if ( ctr is IWritableControl && ((IWritableControl)ctr).Focused )
				{
					return;
				}
			}
  
			// Changes are applied before the children are rebaselined and updating resumes.
			if ( Parent is BasePageControl )
			{
				( (BasePageControl)Parent ).ApplyChanges();
			}
			
			// Erase all the baseline values for all the children
			Baseline(null);
			// After rebaselining with updating on, the labels report no change, so the Refresh
			// repaints the panel with ColorNormal.
			AllControlsUpdating(true);
            Refresh();
		}

		public System.Drawing.Color BorderColor 
		{
			get 
			{
				return _BorderColor;
			}
			set 
			{
				_BorderColor = value;
			}
		}
		
		public Color ColorChanged 
		{
			get 
			{
				return _ColorChanged;
			}
			set 
			{
				_ColorChanged = value;
			}
		}

		public Color ColorNormal 
		{
			get 
			{
				return _ColorNormal;
			}
			set 
			{
				_ColorNormal = value;
			}
		}

		/// <summary>
		/// Mirrors HasChanged; assignments are ignored.
		/// </summary>
		public bool ControlValueChanged
		{
			get
			{
				return HasChanged;
			}
			set {}
		}

		// Turns status updating on/off for each control individually
		public void AllControlsUpdating(bool enabled)
		{
			// Walks every descendant, not only direct children.
			foreach ( Control ctr in Controls )
			{
				SetChildrenUpdateText(ctr, null, enabled);
			}
		}

		// Checks each child
		private void SetChildrenUpdateText(Control node, string module, bool enabled)
		{	
			// This class always passes a null module, so every IStatusControl at any depth
			// receives the flag, and the walk still continues into its own children.
			if ( node is IStatusControl && module == null )  // Use IStatusControl because readbacklabel is a child of writegroup control
			{
				((IStatusControl)node).UpdateText = enabled;
				node.Invalidate();
			}
			
			// Check grandchildren, great grandchildren, ....
			foreach ( Control ctr in node.Controls )
			{
				SetChildrenUpdateText(ctr, module, enabled);
			}
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// Fallback initialisation for panels that were never sent EndInit.
			if ( !endInitHasExecuted )
			{
				EndInit();
			}

			Rectangle r;
			// Wipe out background if not focused, otherwise leave alone
			if ( HasChanged )
			{
				// The changed branch fills the whole area itself and never calls the base painter.
				r = new Rectangle(0,0,Width, Height);
				BackColor = ColorChanged;
					
				using ( Brush brush = new SolidBrush(BackColor) )
				{
					e.Graphics.FillRectangle(brush, r);
				}

				foreach ( Control c in Controls )
				{
					if ( c is IWritableControl )
					{
						IWritableControl wc = (IWritableControl)c;
						// A focused writable child keeps its own highlight colour rather than
						// taking the panel colour.
						if ( ! wc.Focused )
						{
							c.BackColor = BackColor;
						}
					}
					else
					{
						c.BackColor = BackColor;
					}
				}

				// Re-draw border if we decrement it
				r = new Rectangle(BORDERWIDTH, BORDERWIDTH, Width- 1 - 2*BORDERWIDTH, Height - 1 - 2*BORDERWIDTH);
				// The pen is centred on the rectangle outline, so with BORDERWIDTH 2 the 4-pixel
				// stroke covers roughly pixels 0 to 4 from each edge.
				using ( Pen pen = new Pen(BorderColor, 2*BORDERWIDTH) )
				{
					e.Graphics.DrawRectangle(pen, r);
				}

			}
			else
			{
				// For non-status columns, paint the background default colors
				BackColor = ColorNormal;

				foreach ( Control c in Controls )
				{
					if ( c is IWritableControl )
					{
						IWritableControl wc = (IWritableControl)c;
						if ( ! wc.Focused )
						{
							c.BackColor = BackColor;
						}
					}
					else
					{
						c.BackColor = BackColor;
					}
				}

				base.OnPaintBackground(e);
			}
		}

		// Required method for ISupportInitialize interface
		public void BeginInit()
		{
		}

		// Required method for ISupportInitialize interface
		public void EndInit()
		{
			// This may well not work if added later (not sure).
			endInitHasExecuted = true;
			// Replaces any ColorNormal set earlier with the current BackColor. Only children
			// present at this moment are subscribed.
			_ColorNormal = BackColor;

			foreach ( Control ctr in Controls )
			{
				if ( ctr is IBaselineControl )
				{
					((IBaselineControl)ctr).CurrentValueChanged += new CurrentValueChangedEventHandler(ControlPanel_CurrentValueChanged);
					ctr.LostFocus += new EventHandler(ctr_LostFocus);
				}
				// Styled children are told to take their colour from the panel.
				if ( ctr is IBaseStyle )
				{
					((IBaseStyle)ctr).BackStyle = BackgroundStyleType.ParentColor;
				}
			}
		}

		// Required method for IBaselineControl interface (overridden)
		public object CurrentValue
		{
			get
			{
				return null;
			}
			set {}
		}

		// Required method for IBaselineControl interface (overridden)
		public object BaselineValue
		{
			get { return null; }
		}

		// Required method for IBaselineControl interface (overridden)
		public bool HasChanged
		{
			get
			{
				// Returns true at the first child that reports a change. A nested ControlPanel is
				// itself an IBaselineControl, so nesting is checked recursively through its own
				// HasChanged.
				if ( _HasChanged_MustCheckChildren )
				{
					_HasChanged_MustCheckChildren = true;
					foreach ( Control ctr in Controls )
					{
						if ( ctr is IBaselineControl )
						{
							if ( ((IBaselineControl)ctr).HasChanged )
							{
								_HasChanged = true;
								return true;
							}
						}
					}
					
					_HasChanged = false;
					return false;
				}
				else
				{
					return _HasChanged;
				}
			}
		}

		// Required method for IBaselineControl interface (overridden)
		public void Baseline(object value)
		{
			// The argument is ignored; each direct child is baselined with null, which for the
			// writable labels copies its current value into its baseline.
			foreach ( Control ctr in Controls )
			{
				if ( ctr is IBaselineControl )
				{
					((IBaselineControl)ctr).Baseline(null);
				}
			}
		}

		// Event trigger
		public event CurrentValueChangedEventHandler CurrentValueChanged;
		
		// Event trigger
		protected void OnCurrentValueChanged(double newValue)
		{
			// The panel's own CurrentValue and BaselineValue are always null, so the arguments
			// carry null for both.
			if (CurrentValueChanged != null)
			{
				CurrentValueChangedEventArgs e = new CurrentValueChangedEventArgs(newValue);
				e.BaselineValue = BaselineValue;
				e.LastValue = CurrentValue;
				CurrentValueChanged(this, e);
			}
		}

		// Required property.  This is useless, but necessary to provide in the interface
		public FontStyleType FontStyle
		{
			get { return FontStyleType.CustomFont; }
			set {}
		}

		// Required property
		public ElveZa.BackgroundStyleType BackStyle
		{
			get	{ return _BackStyle; }
			set
			{
				_BackStyle = value;

				// CustomColor leaves BackColor untouched; every other style looks up its colour in
				// ControllerStyles.
				if ( _BackStyle != BackgroundStyleType.CustomColor )
				{
					BackColor = ControllerStyles.GetColor(_BackStyle);
				}
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion
	}
}

/*
 * Shows a keypad-driven modal menu of numbered items. The items are the children of a
 * BaseMenuItem, with one ControlMenuItem label per child, each sized to the widest text. Assigning
 * MenuItems builds the labels and runs RefreshEnabledState, which enables each label by offline
 * mode, exclusive mode or the item's force-disabled flag and records whether any label is enabled.
 * The Select methods and UpdateMenu then move and paint the highlight over enabled rows only.
 * Accepting an item either closes with OK or hides this form and shows that item's own PopUpMenu
 * modally, handing the chosen leaf item back through SelectedItem. BottomBorder must be set before
 * MenuItems, and Location before the form loads.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ElveZa.CompactUtilities
{
	public class PopUpMenu : BaseForm, IMenuPanel
	{
		#region Import

		private const int ITEMHEIGHT = 25;
		private const int ITEMBORDERSPACE = 6;

		#endregion Import

		#region Fields

		BaseMenuItem _SelectedItem;
		private int _Selection;
		private int _Count;
		private BaseMenuItem _bmi;
		private Point _Location;
		/// <summary>
		/// One label per child of _bmi, at the same index; RefreshEnabledState, the Select methods
		/// and the TextChanged handler all rely on that index matching _bmi.MenuItems.
		/// </summary>
		private ControlMenuItem[] ItemLabels;
		private bool _ExclusiveMode;
		private bool _OfflineMode;
		private bool _BottomBorder;
		private bool _AnyItemEnabled;
		private System.ComponentModel.IContainer components;
		private String resItemFormat = StandardResources.GetString("PopUpMenu_ItemFormat");

		#endregion Fields

		#region InitializeComponent

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			SuspendLayout();

			AutoScaleDimensions	= new System.Drawing.SizeF( 96.0F, 96.0F );
			AutoScaleMode		= System.Windows.Forms.AutoScaleMode.Dpi;
			BackColor			= System.Drawing.Color.FromArgb(180,200,222);
			ClientSize			= new System.Drawing.Size( 180, ITEMHEIGHT );
			ControlBox			= false;
			FormBorderStyle		= System.Windows.Forms.FormBorderStyle.None;
			KeyPreview			= true;
			MaximizeBox			= false;
			MinimizeBox			= false;
			Name				= "PopUpMenu";
			Text				= "PopUpMenu";
			TopMost				= true;
			
			this.Load += new System.EventHandler(this.PopUpMenu_Load);
			ResumeLayout( false );
		}
		#endregion InitializeComponent

		#region Constructor

		public PopUpMenu()
		{
			InitializeComponent();
		}
		#endregion Constructor

		#region Drawing

		protected void InitializeMenu()
		{
			SuspendLayout();
			_Count = _bmi.MenuItems.Count;
			_Selection = 0;
			
			// --- use Graphics object to determine length of longest label
			Graphics	g		= CreateGraphics();
			Font		measureFont	= new Font( "Arial", 11, FontStyle.Bold );
			float		width	= 0;
			for( int i = 0 ; i < _Count ; i++ )
			{
				// The width is measured with the "(n) " prefix in 11-point bold Arial, while the
				// labels are drawn in 10-point regular Arial.
				float newWidth = g.MeasureString( "(" + (i+1) + ") " + _bmi.MenuItems[i].Text, measureFont ).Width;
				if( width < newWidth ) width = newWidth;
			}
			measureFont.Dispose();
			g.Dispose();
			
			// create and initialize labels
			ItemLabels = new ControlMenuItem[_Count];
			for(int i = 0 ; i < _Count ; i++)
			{
				ItemLabels[i] = new ControlMenuItem();
				ItemLabels[i].Location 	= new Point( ITEMBORDERSPACE, ITEMHEIGHT * i + ITEMBORDERSPACE );
				ItemLabels[i].Text		= String.Format(resItemFormat, i+1, _bmi.MenuItems[i].Text);
				ItemLabels[i].Font 		= new Font( "Arial", 10, FontStyle.Regular );
				ItemLabels[i].ForeColor = Color.Navy;
				ItemLabels[i].BackColor = Color.AliceBlue;
				// (int)(width + 3.99) rounds the measured width up with up to three spare pixels,
				// so 120.4 becomes 124.
				ItemLabels[i].Size 		= new System.Drawing.Size( (int)( width + 3.99 ), ITEMHEIGHT );
				ItemLabels[i].HasSubmenu = _bmi.MenuItems[i].HasPopupMenu;

				Controls.Add( ItemLabels[i] );
				// The subscription lets a renamed item relabel its row while this menu exists.
				_bmi.MenuItems[i].TextChanged += new BaseMenuItem.TextChangedEventhandler( PopUpMenu_TextChanged );
			}
			int borderAdd = _BottomBorder ? 2 : 1;
			// Example: three items measuring 120.4 give 124-pixel labels and a client area of 124
			// + 2×6 = 136 by 3×25 + 6 = 81, or 87 when BottomBorder adds a second gap below the
			// last row.
			ClientSize = new System.Drawing.Size( (int)( width + 3.99 ) + ( 2 * ITEMBORDERSPACE ), ( ITEMHEIGHT * _Count ) + ( borderAdd * ITEMBORDERSPACE ) );
			// ---
			Selection = 0;
			// This must follow label creation because it sets each label's Enabled and
			// AnyItemEnabled; OnLoad later moves the highlight off a disabled first row.
			RefreshEnabledState();
			ResumeLayout();
		}
		#endregion Drawing

		#region Properties

		public BaseMenuItem SelectedItem
		{
			get
			{
				return _SelectedItem;
			}
		}

		public bool ExclusiveMode
		{
			get { return _ExclusiveMode; }
			set
			{
				if( _ExclusiveMode != value )
				{
					_ExclusiveMode = value;
					RefreshEnabledState();
				}
			}
		}

		public bool OfflineMode
		{
			get { return _OfflineMode; }
			set
			{
				if( _OfflineMode != value )
				{
					_OfflineMode = value;
					RefreshEnabledState();
				}
			}
		}

		public bool BottomBorder
		{
			get { return _BottomBorder; }
			set { _BottomBorder = value; }
		}

		public Point Location
		{
			get { return _Location; }
			set { _Location = value; }
		}
		public int Selection
		{
			set
			{
				// Only an in-range index whose BaseMenuItem is Enabled is kept; anything else,
				// including -1, falls back to row 0, and both paths repaint.
				if( value >= 0 && value < _Count && _bmi.MenuItems[value].Enabled )
				{
					_Selection = value;
					UpdateMenu();
				}
				else
				{
					_Selection = 0;
					UpdateMenu();
				}
			}
			get
			{
				return _Selection;
			}
		}

		/// <summary>
		/// Returns the selected MenuItem's text.
		/// </summary>
		public String SelectionText
		{
			get
			{
				// The returned text includes the numbering prefix added through resItemFormat.
				if ( _Selection >= 0 && _Selection < ItemLabels.Length )
					return ItemLabels[_Selection].Text;
				else
					return "";
			}
		}

		public int Count
		{
			get { return _Count; }
			set { _Count = value; }
		}

		public BaseMenuItem MenuItems
		{
			set
			{
				_bmi = value;
				InitializeMenu();
			}

			get { return _bmi; }
		}

		public bool AnyItemEnabled
		{
			get { return _AnyItemEnabled; }
		}
		#endregion Properties

		#region Functions
		/// <summary>
		/// Calls the Update method on the pop-up menu.
		/// </summary>
		public void UpdateMenu()
		{
			for( int i = 0 ; i < _Count ; i++ )
			{
				ItemLabels[i].BackColor = Color.AliceBlue;
				ItemLabels[i].ForeColor = Color.Navy;
			}
			// A selection of -1 leaves every row unhighlighted.
			if( _Selection >= 0 && _Selection < ItemLabels.Length )
			{
				ItemLabels[_Selection].BackColor = Color.Navy;
				ItemLabels[_Selection].ForeColor = Color.AliceBlue;
			}

			Update();
		}

        /// <summary>
        /// Selects the 'next' item that is enabled.
        /// </summary>
		public void SelectNext()
		{
			if ( AnyItemEnabled )
			{
				// The selection advances with wraparound: from the last row or from -1 it goes to
				// row 0. On a disabled row the method recurses to the next one, and AnyItemEnabled
				// guarantees an enabled row exists to stop it. With no enabled rows the selection
				// becomes -1.
				if ( _Selection < ( Count - 1 ) && _Selection >= 0 )
				{
					_Selection += 1;
				}
				else
				{
					_Selection = 0;
				}

				if ( ItemLabels[_Selection].Enabled == false )
					SelectNext();
			}
			else _Selection = -1;

			UpdateMenu();
		}

        /// <summary>
        /// Selects the 'previous' item that is enabled.
        /// </summary>
		public void SelectPrevious()
		{
			if ( AnyItemEnabled )
			{
				// From row 0 or from -1 the selection wraps to the last row, Count - 1.
				if ( _Selection <= 0 )
				{
					_Selection = Count - 1;
				}
				else
				{
					_Selection -= 1;
				}

				if ( ItemLabels[_Selection].Enabled == false )
					SelectPrevious();
			}
			else _Selection = -1;

			UpdateMenu();
		}

        /// <summary>
        /// Update the enabled state of each item.
        /// In offline mode an item is enabled if it is enabled offline; otherwise in
        /// exclusive mode if it is enabled in exclusive mode; otherwise if it is not
        /// force disabled.
        /// </summary>
		public void RefreshEnabledState()
		{
			// ItemLabels must already exist, so the OfflineMode and ExclusiveMode setters, which
			// call this method, need MenuItems assigned first.
			bool anyEnabled = false;
			for ( int i = 0 ; i < ItemLabels.Length ; ++i )
			{
				// Offline mode takes precedence over exclusive mode, and the force-disabled flag
				// applies only when neither mode is on.
				if ( OfflineMode )
					ItemLabels[i].Enabled = _bmi.MenuItems[i].OfflineEnabled;
				else if ( ExclusiveMode )
					ItemLabels[i].Enabled = _bmi.MenuItems[i].ExclusiveEnabled;
				else
					ItemLabels[i].Enabled = !_bmi.MenuItems[i].ForceDisabled;

				if ( !anyEnabled )
					anyEnabled = ItemLabels[i].Enabled;
			}
			_AnyItemEnabled = anyEnabled;
		}
		#endregion Functions

		#region Event Methods

		private void PopUpMenu_TextChanged(object sender, System.EventArgs e)
		{
			BaseMenuItem senderBmi	= (BaseMenuItem)sender;
			BaseMenuItem parentBmi	= senderBmi.Parent;
			// The item's position in its parent's list is its row index, because the labels were
			// created in that same order.
			int			 index		= parentBmi.MenuItems.IndexOf( senderBmi );

			ItemLabels[index].Text = String.Format(resItemFormat, index+1, senderBmi.Text);
		}

		private void PopUpMenu_Load(object sender, System.EventArgs e)
		{
			// Location here is this class's own property, which hides Form.Location, so the stored
			// point reaches the real form position only when the form loads.
			base.Location = _Location;
		}

		/// <summary>
		/// A submenu opened with Selection = -1 starts on row 0; if that row's label is disabled,
		/// the highlight moves to the next enabled row before the form appears.
		/// </summary>
		protected override void OnLoad( EventArgs e )
		{
			// if the pop-up starts with an invalid selection, try to make sure that the current selection is valid
			if ( ( Selection >= 0 ) && ( Selection < ItemLabels.Length ) && !ItemLabels[Selection].Enabled )
				SelectNext();

			base.OnLoad( e );
		}
		#endregion Event Methods

		#region Key Input

		public override void KeyPressGreenCircle()
		{
			AcceptDialog();
		}

		public override void KeyPressRedSquare()
		{
			// A None result makes the parent's AcceptDialog show the parent menu again instead of
			// closing it.
			DialogResult = DialogResult.None;
			Close();
		}

		public override void KeyPressUp()
		{
			SelectPrevious();
		}

		public override void KeyPressDown()
		{
			SelectNext();
		}

		public override void KeyPressLeft()
		{
			// Left closes the menu only when the item it lists has a parent with a pop-up, which
			// returns control to the menu that opened this one.
			if ( _bmi.Parent != null )
			{
				if ( _bmi.Parent.HasPopupMenu )
				{
					DialogResult = DialogResult.None;
					Close();
				}
			}
		}

		public override void KeyPressRight()
		{
			// Right only opens a submenu; pressing it on a leaf item does nothing.
			if ( ( Selection >= 0 ) && ( Selection < _bmi.MenuItems.Count ) )
			{
				if ( _bmi.MenuItems[Selection].HasPopupMenu )
					AcceptDialog();
			}
		}

		public override void KeyPressNumber( int number )
		{
			// Key 3 selects index 2; a number that is out of range or points to a disabled row is
			// ignored.
			selectAndClose( number - 1 );
		}

		private void selectAndClose( int selection )
		{
			if ( ( selection >= 0 ) && ( selection < Count ) && ItemLabels[selection].Enabled )
			{
				Selection = selection;
				AcceptDialog();
			}
		}

		/// <summary>
		/// This is called when the user attempts to "accept" the selection, either
		/// by a key press or by clicking on the selection item.  If the accepted selection
		/// has no sub-menu, then the dialog result is OK and the dialog closes.
		/// Otherwise the item's sub-menu is set up if needed and displayed, and this menu is
		/// hidden.  If the sub-menu returns with a result of OK, then the dialog is
		/// accepted, otherwise the dialog returns here to operate again.
		/// </summary>
		void AcceptDialog()
		{
			if( Selection >= 0 && Selection < MenuItems.MenuItems.Count)
			{
				_SelectedItem = MenuItems.MenuItems[Selection];
				if( _SelectedItem.HasPopupMenu == false )
				{
					// if no sub-menu, we are done.
					DialogResult = DialogResult.OK;
					Close();
				}
				else
				{
					// The parent form stays hidden while the submenu is modal.
					Visible = false;
					PopUpMenu p = _SelectedItem.PopupMenu;
					// A submenu is set up only the first time it opens; later openings reuse its
					// items and position.
					if (p.MenuItems == null)
					{
						p.Text				= Text;
						p.MenuItems			= _SelectedItem;
						p.FormBorderStyle		= FormBorderStyle.None;
						Point loc = new Point( 0, Location.Y + this.Height);
						loc.Y = loc.Y - p.Size.Height;
						// p.Size is read after its MenuItems are assigned, so it reflects the
						// submenu's rows. Example: a parent at Y 100 with height 81 and a submenu
						// 56 high and 200 wide gives Y = 125, bottom edges aligned, and X = 60,
						// centred across 320 pixels.
						loc.X = loc.X + Convert.ToInt32( 0.5 * ( Constants.SCREEN_SIZE.Width - p.Size.Width ) );
						p.Location = loc;
					}
					if( p.MenuItems.MainControl != null)
					{
						// The modes are re-read from the main control every time the submenu
						// opens.
						p.OfflineMode = p.MenuItems.MainControl.Offline;
						p.ExclusiveMode = p.MenuItems.MainControl.Exclusive;
					}
					p.RefreshEnabledState();
					// -1 makes the submenu's Selection setter fall back to row 0.
					p.Selection = -1;
					if (p.ShowDialog() == DialogResult.OK)
					{
						DialogResult = DialogResult.OK;
						// The leaf item chosen at the deepest level passes up through each menu's
						// SelectedItem.
						_SelectedItem = p.SelectedItem;
						Close();
					}
					else
					{
						// On cancel this menu reappears with its previous selection intact.
						Visible = true;
						Activate();
						Update();
					}
				}
			}
		}
		#endregion Key Input

		#region Dispose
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
		#endregion Dispose
	}
}

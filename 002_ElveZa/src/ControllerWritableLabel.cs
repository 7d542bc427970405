/*
 * Shows a numeric value in a ControllerReadbackLabel and swaps it for a TextBox while editing.
 * Editing is started through SetControlValue, with -1 to edit the shown value, -10 to start from
 * zero, or a first digit. AcceptControlValueChange then parses the entry, checks it against
 * Minimum and Maximum or RangeExceptionValue, displays it, raises ValueChanged and stores it as
 * CurrentValue. Text written through the Text property reaches the label only while UpdateText is
 * on, whereas ForceText and Value always write it. CurrentValue and the baseline together drive
 * HasChanged, which a containing ControlPanel reads to highlight itself.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ElveZa
{
	/// <summary>
	/// Usability wrapper for the ControllerReadbackLabel control.  Adds clicking capability and textbox
	/// </summary>
  
	public class ControllerWritableLabel : System.Windows.Forms.UserControl, ITalrelorCFControl, IBaseStyle, IStatusControl, IWritableControl, IBaselineControl 
	{
		#region Events
		/// <summary>
		/// Carries the accepted number to ValueChanged subscribers.
		/// </summary>
		public class ValueEventArgs : EventArgs
		{
			public ValueEventArgs(double value)
			{
				_Value = value;
			}

			private double _Value = double.NaN;

			public double Value
			{
				get
				{
					return _Value;
				}
				set
				{
					_Value = value;
				}
			}
		}

		public delegate void ValueChangedEventHandler(object sender, ValueEventArgs e);
		#endregion

		#region Declarations
		/// <summary>
		/// While true, text written through Text reaches the label, and HasChanged always reports
		/// false.
		/// </summary>
		private bool _UpdateText = true;
		private bool _Offline = false;
		private bool _Exclusive = false;
		private bool _Editing = false;
		private bool _Focused = false;
		private bool _ZeroIsOff = false;
		private FontStyleType _FontStyle;
		private BackgroundStyleType _BackStyle;
		/// <summary>
		/// (-1, -1) means no tab position has been assigned.
		/// </summary>
		private Point _ControlTabIndex = new Point(-1,-1);
		/// <summary>
		/// A negative precision means setText shows text exactly as given, with no numeric
		/// formatting.
		/// </summary>
		private int _Precision = -1;
		private string _PrecisionString = "#.#";
		private string _DefaultPrecisionString = "#.#";
		/// <summary>
		/// The full double range by default, so no entry is rejected as out of range until limits
		/// are set.
		/// </summary>
		private double _Maximum = double.MaxValue;
		private double _Minimum = double.MinValue;
		/// <summary>
		/// A comparison with NaN is never equal, so by default no out-of-range entry is excepted.
		/// </summary>
		private double _RangeExceptionValue = double.NaN;

		private string offText = StandardResources.GetString("Off");
		/// <summary>
		/// NaN means unknown; HasChanged reports false while either this or the baseline is NaN.
		/// </summary>
		private double _CurrentValue = double.NaN;
		private double _BaselineValue = double.NaN;
		#endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		public ControllerWritableLabel()
		{
			InitializeComponent();

			try
			{
				// When the label text does not parse, the exception is swallowed and both values
				// stay NaN.
				Baseline(Double.Parse(DefaultLabel.Text));
			}
			catch {}
		}

		#region Public Properties

		/// <summary>
		/// Gets or sets the number of decimals that are displayed when reporting a value
		/// </summary>
		public int Precision
		{
			get
			{
				return _Precision;
			}
			set
			{
				// Don't truncate the digits seen by the instrument module.  This is just a display
				if ( value < 0 )
				{
					_PrecisionString = _DefaultPrecisionString;
				}
				else
				{
					// Builds a fixed-decimals format. For example, Precision 2 gives "0.00", so
					// 3.14159 shows as 3.14 and 0.5 shows as 0.50.
					string precFormat = "0.";
					for (int i = 0; i < value; i++)
					{
						precFormat += "0";
					}
					_PrecisionString = precFormat;
				}
				_Precision = value;
			}
		}

		/// <summary>
		/// Gets or sets an exception value.  Values outside the range are rejected unless they are equal to this value.
		/// </summary>
		public double RangeExceptionValue
		{
			get
			{
				return _RangeExceptionValue;
			}
			set
			{
				_RangeExceptionValue = value;
			}
		}

		/// <summary>
		/// Gets or sets the lower limit for input validation
		/// </summary>
		public double Minimum
		{
			get
			{
				return _Minimum;
			}
			set
			{
				_Minimum = value;
			}
		}

		/// <summary>
		/// Gets or sets the maximum limit for input validation
		/// </summary>
		public double Maximum
		{
			get
			{
				return _Maximum;
			}
			set
			{
				_Maximum = value;
			}
		}

		/// <summary>
		/// Gets or sets the enum textAlign of the displayed string text
		/// </summary>
		public ContentAlignment TextAlign
		{
			get 
			{
				return DefaultLabel.TextAlign;
			}
			set 
			{
				DefaultLabel.TextAlign = value;
			}
		}

		/// <summary>
		/// Gets or sets the text displayed in the Controller
		/// </summary>
		public override string Text
		{
			get
			{
				return DefaultLabel.Text;
			}
			set
			{
				// The value is re-read from the formatted label rather than from the argument. For
				// example, with Precision 1, setting "2.46" shows "2.5" and stores 2.5. The off
				// text maps to 0, and unparseable text also stores 0. This path never raises
				// CurrentValueChanged.
				setText(value, false);
				if ( _UpdateText )
				{
					try
					{
						_CurrentValue = Double.Parse(Value);
					}
					catch 
					{
						_CurrentValue = 0d;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the size of the control
		/// </summary>
		public new System.Drawing.Size Size
		{
			get {return base.Size;}
			set 
			{
				base.Size = value;
				// The new Size only takes effect through a reference typed as this class; it keeps
				// both children the same size as the control.
				DefaultLabel.Size = value;
				DefaultTextBox.Size = value;
			}
		}

		/// <summary>
		/// Gets or sets whether or not a zero (zero -> offText, offText -> zero).  
		/// Only works if user clicks or enters via modpad
		/// </summary>
		public bool ZeroIsOff
		{
			get
			{
				return _ZeroIsOff;
			}
			// Used only by setText and only when Precision is 0 or more.
			set { _ZeroIsOff = value; }
		}
		#endregion

		#region Events
		
		public event ValueChangedEventHandler ValueChanged;

		protected void OnValueChanged(double newValue)
		{
			if (ValueChanged != null)
			{
				ValueEventArgs e = new ValueEventArgs(newValue);
				ValueChanged(this, e);
			}
		}

		#endregion
		

		/// <summary>
		/// Forces text display, regardless of UpdateText logic.  Written to support the virtual keyboard which pushes
		/// a delete when closed sometimes; It happens so fast the label doesn't ever see the update for UpdateText=false
		/// without the forced text.
		/// </summary>
		/// <param name="text">Text to use in timer.</param>
		public void ForceText(string text)
		{
			// Bypasses UpdateText, so the text is shown even while live updating is off.
			setText(text, true);
		}


		#region Override Indirection

		

		/// <summary>
		/// Gets or sets text the background color.
		/// </summary>
		public override System.Drawing.Color BackColor
		{
			get
			{
				return DefaultLabel.BackColor;
			}
			set
			{
				// Reads and writes only the label's colour, which is what a ControlPanel sets when
				// it paints.
				DefaultLabel.BackColor = value;
			}
		}
		#endregion

		/// <summary>
		/// Gets or sets the font type for the display label.  Looks like the Button/LED font by default.
		/// </summary>
		public FontStyleType FontStyle
		{
			get
			{
				return _FontStyle;
			}
			set
			{
				_FontStyle = value;

				// Forward this call indirectly to child
				DefaultLabel.FontStyle = value;
				// Font and ForeColor are then copied from the label so that the control's own
				// appearance matches it.
				DefaultLabel.UpdateStyles();
				
				// Fudging to get handheld display to show correctly
				this.Font = DefaultLabel.Font;
				this.ForeColor = DefaultLabel.ForeColor;
			}
		}

		/// <summary>
		/// Gets or sets the background style for this control.  Uses ControllerStyles defaults
		/// </summary>
		public BackgroundStyleType BackStyle
		{
			get
			{
				return _BackStyle;
			}
			set
			{
				_BackStyle = value;

				// The parent colour is copied only when the parent is an ITalrelorCFControl; the
				// label receives the style in either case.
				if ( _BackStyle == BackgroundStyleType.ParentColor && ( Parent is ITalrelorCFControl ))
				{
					BackColor = Parent.BackColor;
				}


				DefaultLabel.BackStyle = _BackStyle;
			}
		}

		#region IStatusControl Implementation

		/// <summary>
		/// Gets or sets whether or not the label is read back.  Indirect wrapper for DefaultLabel.
		/// </summary>
		public bool Offline
		{
			get
			{
				return _Offline;
			}
			set
			{
				_Offline = value;
				// Forward this call indirectly to child
				DefaultLabel.Offline = value;
			}
		}

		/// <summary>
		/// Gets or sets whether or not the control should control(have priority etc.).  Indirect wrapper for DefaultLabel.
		/// </summary>
		public bool Exclusive
		{
			get
			{
			
				return _Exclusive;
			}
			set
			{
				_Exclusive = value;
				// Forward this call indirectly to child
				DefaultLabel.Exclusive = value;
			}
		}

		/// <summary>
		/// Gets or sets whether or not the control auto-updates its text.  Typically used when a handheld moves to
		/// a new page and the user hasn't saved entering a new controller value.  Indirect wrapper for DefaultLabel.
		/// </summary>
		public bool UpdateText
		{
			get
			{
				return _UpdateText;
			}
			set
			{
				_UpdateText = value;
				// Forward this call indirectly to child
				DefaultLabel.UpdateText = value;
			}
		}

		#endregion

		#region IWritableControl Member

		/// <summary>
		/// Gets or sets the editing state.
		/// </summary>
		public virtual bool Editing 
		{
			get
			{
				return _Editing;
			}
			set
			{
				// Exactly one of the label and the text box is visible and enabled at a time.
				DefaultLabel.Enabled = !value;
				DefaultLabel.Visible = !value;
				DefaultTextBox.Enabled = value;
				DefaultTextBox.Visible = value;

				// Don't allow the textbox to be out of control
				try
				{
					// Shrinks the text box font one point at a time until the box is at most 5
					// pixels taller than the control. For a 22-pixel control, it stops at a height
					// of 27 or less. A font size that reaches zero throws, and the catch ends the
					// loop.
					while ( DefaultTextBox.Height > Size.Height + 5 )
					{
						Font newFont = new Font(DefaultTextBox.Font.Name, DefaultTextBox.Font.Size - 1, DefaultTextBox.Font.Style);
						DefaultTextBox.Font = newFont;
					}
				}
				catch {}
				_Editing = value;
				if ( value )
				{
					// Focus is moved into the text box only when editing starts.
					DefaultTextBox.Focus();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not the control has focus.  Toggling it causes an OnGotFocus or
		/// OnLostFocus event to occur.  Also changes controller the controller's appearance
		/// </summary>
		public bool Focused 
		{
			get
			{
				return _Focused;
			}
			set
			{
				// Focusing shows white text on navy. OnGotFocus is raised only on a change from
				// unfocused to focused.
				if ( value == true )
				{
					DefaultLabel.ForeColor = Color.White;
					DefaultLabel.BackColor = Color.Navy;

					if ( !_Focused )
					{
						_Focused = true;
						OnGotFocus(new EventArgs());
					}
				}
				else
				{
					// Re-applies the label's current FontStyle and BackStyle through their
					// setters; with ParentColor, the parent's colour is copied instead.
					DefaultLabel.FontStyle = DefaultLabel.FontStyle;
					if ( DefaultLabel.BackStyle == BackgroundStyleType.ParentColor )
					{
						if ( Parent is ITalrelorCFControl )
						{
							DefaultLabel.BackColor = Parent.BackColor;
						}
					}
					else
					{
						DefaultLabel.BackStyle = DefaultLabel.BackStyle;
					}
					
					if ( _Focused )
					{
						_Focused = false;
						// When a ControlPanel's ctr_LostFocus handler runs, this flag already
						// reads false.
						OnLostFocus(new EventArgs());
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets an x,y coordinate for tab key-checking related stuff.
		/// </summary>
		public System.Drawing.Point ControlTabIndex
		{
			get { return _ControlTabIndex; }
			set
			{
				_ControlTabIndex = value;
			}
		}

		/// <summary>
		/// Pass thru for Text property.
		/// </summary>
		public virtual string Value
		{
			get
			{
				// Maps the off text back to "0" so that callers parsing Value get a number.
				if ( Text == offText)
				{
					return "0";
				}
				return Text;
			}
			set
			{
				// Always displays the text, whatever UpdateText is set to.
				ForceText(value);
			}
		}

		/// <summary>
		/// When the tab key is hit first, -1 is received as the value.  Following that, the first character to be
		/// appended to the control is the integer value.  The ControlTabIndex is turned on and off in the Tab_KeyDown
		/// routine.
		/// </summary>
		/// <param name="value">Number of tab or first letter of control</param>
		public virtual void SetControlValue(int value)
		{
			// Opens the editor on the shown value. Text that does not parse as a number, such as
			// the off text, is replaced with "0".
			if ( value == -1 )
			{
				// Show what is already in the control
				DefaultTextBox.Text = DefaultLabel.Text;
				try
				{
					float f = Single.Parse(DefaultTextBox.Text);
				}
				catch
				{
					DefaultTextBox.Text = "0";
				}
				DefaultTextBox.SelectAll();
				Editing = true;
				return;
			}

			// The box starts as "0" and the current culture's decimal separator, the one
			// AcceptControlValueChange parses, with the cursor after it.
			if (! Editing && value == -10)
			{
				// Set it to zero
				System.Globalization.NumberFormatInfo info = System.Globalization.NumberFormatInfo.CurrentInfo;
				DefaultTextBox.Text = "0" + info.NumberDecimalSeparator;
				DefaultTextBox.Select(DefaultTextBox.Text.Length, 0);
				Editing = true;
				return;
			}

			// Any other code becomes the first character typed, with the cursor at the end. While
			// already editing, the code is ignored.
			if (! Editing )
			{
				DefaultTextBox.Text = Convert.ToString(value);
				DefaultTextBox.Select(DefaultTextBox.Text.Length, 0);
				Editing = true;
			}
		}

		/// <summary>
        /// This is called when the enter button is pressed..
		/// </summary>
		public virtual void AcceptControlValueChange()
		{
			// Either text that fails to parse becomes NaN.
			double value = double.NaN;
			double textValue = double.NaN;
			try
			{
				textValue = Double.Parse(DefaultTextBox.Text);
			}
			catch (Exception)
			{
				textValue = double.NaN;
			}

			try
			{
				value = Double.Parse(DefaultLabel.Text);
			}
			catch (Exception)
			{
				value = double.NaN;
			}
			// An entry that is unchanged, as text or as a number, closes the editor without
			// raising any event. Because NaN never equals NaN, two different unparseable texts do
			// not match here.
			if ( DefaultTextBox.Text == DefaultLabel.Text || textValue == value )   // If same, no need to retransmit 
			{
				Editing = false;
				return;
			}
			// Double.Equals treats NaN as equal to NaN, so this catches unparseable input, and the
			// editor stays open with the text selected.
			if ( textValue.Equals(double.NaN) ) // Then invalid input
			{
				ControllerMessageBox.Show(StandardResources.GetString("Message_InvalidInput"));
				DefaultTextBox.SelectAll();
				return;
			}
			// For example, with Minimum 0, Maximum 100 and RangeExceptionValue -1, an entry of -1
			// is accepted and -2 is rejected.
			if ( textValue < Minimum || textValue > Maximum ) // Then setpoint not within limits
			{
				if ( textValue != RangeExceptionValue )
				{
					ControllerMessageBox.Show(string.Format(StandardResources.GetString("Message_OutOfRange"), Minimum, Maximum));
					DefaultTextBox.SelectAll();
					return;
				}
			}

			// Accept and send back
			Value = textValue.ToString();		// This triggers the update too Updated from string.Format ToString()

			// ValueChanged fires before CurrentValue changes. The CurrentValue setter then raises
			// CurrentValueChanged with the previous value as LastValue, but only if the value
			// differs.
			OnValueChanged(textValue);	// Fire off a sign to the issuer
			CurrentValue = textValue;
			Editing = false;
			// Repaints the parent so that a ControlPanel can update its highlight.
			this.Parent.Refresh();
		}

		/// <summary>
		/// Thread safe version of defaultLabel.Text.
		/// </summary>
		/// <param name="text">String that we want displayed in the label.</param>
		/// <param name="overrideUpdatingLogic">Should normal updating logic be followed, or should we force the display to show text?</param>
		private void setText(string text, bool overrideUpdatingLogic)
		{
			// Skips the label while updating is off, unless forced. Text that does not parse is
			// shown unchanged.
			if ( _UpdateText || overrideUpdatingLogic )
			{
				if ( Precision < 0 )
				{
					DefaultLabel.Text = text;
				}
				else
				{
					try
					{
						double d = Double.Parse(text);
						if ( ZeroIsOff && d == 0.0 )
						{
							DefaultLabel.Text = offText;
						}
						else
						{
							DefaultLabel.Text = d.ToString(_PrecisionString);	// Adjusts DefaultLabelLabel Text
						}
					}
					catch (Exception)
					{
                        DefaultLabel.Text = text;
					}
				}
			}
		}

		#endregion




		#region IBaselineControl Members

		/// <summary>
		/// Required method for IBaselineControl Members.  Gets or sets the current value 
		/// of the control.
		/// </summary>
		public object CurrentValue
		{
			get
			{
				return _CurrentValue;
			}
			set
			{
				// A value that is not a boxed double, including a boxed int or null, sets NaN
				// without raising the event. The event is raised before the field is updated, so
				// the handler sees the old value.
				if ( value is double )
				{
					double newValue = (double)value;
					if ( _CurrentValue != newValue )
					{
						OnCurrentValueChanged(newValue);
						_CurrentValue = newValue;
					}
				}
				else
				{
					_CurrentValue = double.NaN;
				}
			}
		}

		/// <summary>
		/// Required method for IBaselineControl Members.  Gets or sets the baseline value 
		/// of the control.
		/// </summary>
		public object BaselineValue
		{
			get
			{
				return _BaselineValue;
			}
		}

		/// <summary>
		/// Required method for IBaselineControl Members.  Gets or sets whether or not the control
		/// has changed since it was last baselined.
		/// </summary>
		public bool HasChanged
		{
			get
			{
				// For example, with updating off, a baseline of 20 and a current value of 25
				// report a change.
				if ( UpdateText ) return false;
				if ( double.IsNaN(_BaselineValue) || double.IsNaN(_CurrentValue) ) return false;
				return (double)BaselineValue != (double)CurrentValue;
			}
		}

		/// <summary>
		/// Required method for IBaselineControl Members.  Changes the BaselineValue to
		/// the CurrentValue
		/// </summary>
		public void Baseline(object value)
		{
			// A double argument first overwrites the current value without raising an event. With
			// null or any other type, the current value simply becomes the baseline.
			if ( value != null && value is double )
			{
				_CurrentValue = (double)value;
			}

			_BaselineValue = _CurrentValue;
		}

		#endregion

		#region BaselineValue Current Value Changed Event

		public event CurrentValueChangedEventHandler CurrentValueChanged;

		protected void OnCurrentValueChanged(double newValue)
		{
			if (CurrentValueChanged != null)
			{
				CurrentValueChangedEventArgs e = new CurrentValueChangedEventArgs(newValue);
				e.BaselineValue = BaselineValue;
				e.LastValue = CurrentValue;
				// Lets a ControlPanel know that the change arrived while live updating was still
				// on.
				e.StatusUpdating = UpdateText;
				CurrentValueChanged(this, e);
			}
		}

		#endregion
		#region IWritableControl Member


		bool IWritableControl.Visible
		{
			get
			{
				return this.Visible;
			}
			set
			{
				this.Visible = value;
			}
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private ElveZa.ControllerReadbackLabel DefaultLabel;
		private System.Windows.Forms.TextBox DefaultTextBox;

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

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.DefaultLabel = new ElveZa.ControllerReadbackLabel(this.components);
			this.DefaultTextBox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// DefaultLabel
			// 
			this.DefaultLabel.BackColor = System.Drawing.Color.GreenYellow;
			this.DefaultLabel.BackStyle = ElveZa.BackgroundStyleType.ColorNotSet;
			this.DefaultLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.DefaultLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.DefaultLabel.FontStyle = ElveZa.FontStyleType.FontNotSet;
			this.DefaultLabel.Location = new System.Drawing.Point(0, 0);
			this.DefaultLabel.Name = "DefaultLabel";
			this.DefaultLabel.Size = new System.Drawing.Size(155, 22);
			this.DefaultLabel.UpdateText = false;
			// 
			// DefaultTextBox
			// 
			this.DefaultTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.DefaultTextBox.Location = new System.Drawing.Point(0, 0);
			this.DefaultTextBox.Name = "DefaultTextBox";
			this.DefaultTextBox.Size = new System.Drawing.Size(155, 23);
			this.DefaultTextBox.TabIndex = 1;
			this.DefaultTextBox.Visible = false;
			// 
			// ControllerWritableLabel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.DefaultLabel);
			this.Controls.Add(this.DefaultTextBox);
			this.Name = "ControllerWritableLabel";
			this.Size = new System.Drawing.Size(155, 22);
			this.ResumeLayout(false);

		}
		#endregion
	}
}

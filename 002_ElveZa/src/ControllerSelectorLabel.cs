/*
 * A label that shows one of its Items and lets the keypad pick another. Selection is the index of
 * the shown item, counted from 0, and Value is the same index as text. SetControlValue starts
 * editing: a number from 1 to the item count picks that item, any other code steps to the next
 * item. AcceptControlValueChange makes the picked item the selection and raises ValueChanged with
 * its index; leaving editing without it shows the selection again. Status writes to Selection and
 * Text reach the label only while UpdateText is on, whereas Value always does. The status flags
 * come from ControllerReadbackLabel. As a baseline control the selection is its current value, so
 * a ControlPanel holding the label follows an accepted pick as it follows the writable labels, and
 * losing the focus raises LostFocus for the panel to apply its changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace ElveZa
{
	public class ControllerSelectorLabel : ControllerReadbackLabel, IWritableControl, IBaselineControl
	{
		#region Events
		/// <summary>
		/// Carries the index of the accepted item.
		/// </summary>
		public class ValueEventArgs : EventArgs
		{
			private int _Value;

			public ValueEventArgs(int value)
			{
				_Value = value;
			}

			public int Value
			{
				get { return _Value; }
				set { _Value = value; }
			}
		}

		public delegate void ValueChangedEventHandler(object sender, ValueEventArgs e);

		public event ValueChangedEventHandler ValueChanged;

		protected void OnValueChanged(int newValue)
		{
			if (ValueChanged != null)
			{
				ValueChanged(this, new ValueEventArgs(newValue));
			}
		}
		#endregion

		private List<string> _Items = new List<string>();
		private int _Selection = 0;
		private int _BaselineSelection = 0;
		/// <summary>
		/// The item shown while editing, made the selection by AcceptControlValueChange.
		/// </summary>
		private int _PendingSelection = 0;
		private bool _Editing = false;
		private bool _Focused = false;
		private Point _ControlTabIndex = new Point(-1, -1);

		public ControllerSelectorLabel() : base()
		{
		}

		public ControllerSelectorLabel(IContainer container) : base(container)
		{
		}

		public List<string> Items
		{
			get { return _Items; }
		}

		public int Selection
		{
			get { return _Selection; }
			set
			{
				if ( UpdateText )
				{
					ShowSelection(value);
				}
			}
		}

		/// <summary>
		/// Shows the given text; when it is one of the items, that item becomes the selection.
		/// </summary>
		public override string Text
		{
			get { return base.Text; }
			set
			{
				if ( UpdateText )
				{
					int index = _Items.IndexOf(value);
					if ( index >= 0 )
					{
						_Selection = index;
					}
					base.Text = value;
				}
			}
		}

		/// <summary>
		/// Selects and shows the item; an index outside the items leaves the selection as it was.
		/// </summary>
		private void ShowSelection(int selection)
		{
			if ( selection >= 0 && selection < _Items.Count )
			{
				_Selection = selection;
				ShowItem(selection);
			}
		}

		private void ShowItem(int index)
		{
			if ( index >= 0 && index < _Items.Count )
			{
				base.Text = _Items[index];
			}
		}

		#region IWritableControl Members

		public bool Editing
		{
			get { return _Editing; }
			set
			{
				_Editing = value;
				_PendingSelection = _Selection;
				ShowItem(_Selection);
			}
		}

		/// <summary>
		/// Focusing shows white text on navy; clearing it applies the styles again.
		/// </summary>
		public new bool Focused
		{
			get { return _Focused; }
			set
			{
				bool wasFocused = _Focused;
				_Focused = value;
				if ( !value )
				{
					UpdateStyles();
					BackStyle = BackStyle;
					if ( wasFocused )
					{
						OnLostFocus(EventArgs.Empty);
					}
					return;
				}
				ForeColor = Color.White;
				BackColor = Color.Navy;
			}
		}

		public Point ControlTabIndex
		{
			get { return _ControlTabIndex; }
			set { _ControlTabIndex = value; }
		}

		public string Value
		{
			get { return _Selection.ToString(); }
			set
			{
				int selection;
				if ( Int32.TryParse(value, out selection) )
				{
					ShowSelection(selection);
				}
			}
		}

		public void SetControlValue(int value)
		{
			if ( _Items.Count == 0 )
			{
				return;
			}
			if ( !_Editing )
			{
				Editing = true;
			}
			else
			{
				_PendingSelection = (_PendingSelection + 1) % _Items.Count;
			}
			if ( value >= 1 && value <= _Items.Count )
			{
				_PendingSelection = value - 1;
			}
			ShowItem(_PendingSelection);
		}

		public void AcceptControlValueChange()
		{
			if ( !_Editing )
			{
				return;
			}
			int picked = _PendingSelection;
			_Editing = false;
			if ( picked != _Selection )
			{
				CurrentValue = picked;
				OnValueChanged(picked);
			}
		}

		#endregion

		#region IBaselineControl Members

		/// <summary>
		/// The selection; a new one raises CurrentValueChanged before it is shown, so the handler
		/// still sees the previous selection.
		/// </summary>
		public object CurrentValue
		{
			get { return _Selection; }
			set
			{
				if ( value is int && (int)value != _Selection )
				{
					OnCurrentValueChanged((int)value);
					ShowSelection((int)value);
				}
			}
		}

		public object BaselineValue
		{
			get { return _BaselineSelection; }
		}

		/// <summary>
		/// A selection that differs from the baseline counts only while status updating is off.
		/// </summary>
		public bool HasChanged
		{
			get { return !UpdateText && _BaselineSelection != _Selection; }
		}

		/// <summary>
		/// Makes the current selection the baseline; the argument is not used.
		/// </summary>
		public void Baseline(object value)
		{
			_BaselineSelection = _Selection;
		}

		public event CurrentValueChangedEventHandler CurrentValueChanged;

		protected void OnCurrentValueChanged(int newValue)
		{
			if ( CurrentValueChanged != null )
			{
				CurrentValueChangedEventArgs e = new CurrentValueChangedEventArgs(newValue);
				e.BaselineValue = BaselineValue;
				e.LastValue = CurrentValue;
				e.StatusUpdating = UpdateText;
				CurrentValueChanged(this, e);
			}
		}

		#endregion
	}
}

using System.Drawing;
using System.Windows.Forms;

namespace ElveZa
{
	/// <summary>
	/// A control that the keypad can focus and edit; BaseQVGADallenorControl places it in its focus
	/// grid at ControlTabIndex (X column, Y row).
	/// </summary>
	public interface IWritableControl
	{
		bool Visible { get; set; }
		bool Focused { get; set; }
		bool Editing { get; set; }
		Point ControlTabIndex { get; set; }
		/// <summary>
		/// The value as text, as the wizard pages store it.
		/// </summary>
		string Value { get; set; }
		Control Parent { get; }
		void SetControlValue(int value);
		void AcceptControlValueChange();
	}

	/// <summary>
	/// A control styled from the ControllerStyles tables.
	/// </summary>
	public interface IBaseStyle
	{
		FontStyleType FontStyle { get; set; }
		BackgroundStyleType BackStyle { get; set; }
	}

	/// <summary>
	/// Marks the controller's own containers, whose colour styled children may take.
	/// </summary>
	public interface ITalrelorCFControl
	{
	}

	/// <summary>
	/// A control that shows instrument status: the page switches these flags on every status control
	/// in its tree.
	/// </summary>
	public interface IStatusControl
	{
		bool Offline { get; set; }
		bool Exclusive { get; set; }
		bool UpdateText { get; set; }
	}

	public delegate void CurrentValueChangedEventHandler(object sender, CurrentValueChangedEventArgs e);

	/// <summary>
	/// A control whose value is compared with a saved baseline, so a ControlPanel can show a pending
	/// change.
	/// </summary>
	public interface IBaselineControl
	{
		object CurrentValue { get; set; }
		object BaselineValue { get; }
		bool HasChanged { get; }
		void Baseline(object value);
		event CurrentValueChangedEventHandler CurrentValueChanged;
	}
}

namespace ElveZa.CompactUtilities
{
	/// <summary>
	/// The keys of the front panel, as BaseForm maps them.
	/// </summary>
	public interface IKeyPadControl
	{
		void KeyPressUp();
		void KeyPressDown();
		void KeyPressLeft();
		void KeyPressRight();
		void KeyPressGreenCircle();
		void KeyPressRedSquare();
		void KeyPressDecimal();
		void KeyPressBlank();
		void KeyPressNumber(int number);
	}

	/// <summary>
	/// A list of menu entries with one selected.
	/// </summary>
	public interface IMenuPanel
	{
		int Count { get; set; }
		int Selection { get; set; }
	}

	/// <summary>
	/// A menu panel that a BaseMenuItem fills and drives.
	/// </summary>
	public interface IBaseMenuPanel
	{
		void SetupPanel(object[] o, object[] fullName);
		void UpdatePanel();
		int NextSelection { get; }
		int PreviousSelection { get; }
	}

	/// <summary>
	/// A control that polls for status while Updating is true.
	/// </summary>
	public interface IUpdatingControl
	{
		bool Updating { get; set; }
	}

	/// <summary>
	/// A page whose status carries a lamp state.
	/// </summary>
	public interface ILamp
	{
		bool LampOn { get; set; }
	}

	/// <summary>
	/// Short status of an instrument: the lower a nonzero Priority, the more urgent; 0 means nothing
	/// to report.
	/// </summary>
	public struct CurrentStatus
	{
		public int Priority;
		public string Message;
	}

	/// <summary>
	/// States of a status LED.
	/// </summary>
	public enum LEDState
	{
		Off,
		Green,
		FlashingGreen,
		Red,
		FlashingRed
	}
}

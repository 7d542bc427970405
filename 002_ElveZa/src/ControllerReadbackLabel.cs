/*
 * A ControllerLabel that shows a value read back from an instrument. It carries the status flags
 * that a page switches across its controls; Text is always shown, whatever UpdateText says, since
 * the controls that own one (ControllerWritableLabel) decide themselves what reaches it.
 */
using System.ComponentModel;

namespace ElveZa
{
	public class ControllerReadbackLabel : ControllerLabel, IStatusControl
	{
		private bool _Offline = false;
		private bool _Exclusive = false;
		private bool _UpdateText = true;

		public ControllerReadbackLabel() : base()
		{
		}

		public ControllerReadbackLabel(IContainer container) : base(container)
		{
		}

		#region IStatusControl Members

		public bool Offline { get { return _Offline; } set { _Offline = value; } }
		public bool Exclusive { get { return _Exclusive; } set { _Exclusive = value; } }
		public bool UpdateText { get { return _UpdateText; } set { _UpdateText = value; } }
		#endregion
	}
}

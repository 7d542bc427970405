/*
 * What the console knows of an instrument plug-in. MainForm constructs the plug-in's interface
 * class with the server address, gives it the instrument ID and the system, adds its MainMenuItem to
 * the main menu and shows the page control handed over by ControlChange. The base class keeps the
 * web-service address of the plug-in's service (http://{ServiceIPAddress}/ICSWebServices/
 * {ServiceFilename}) on GenericInstrumentControl, lists the sub-items of MainMenuItem in its pop-up
 * menu, and raises ControlChange with PageControlInstance when MainMenuItem is chosen.
 */
using System.Collections.Generic;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using System.Xml;

namespace ElveZa.CompactUtilities
{
	public delegate void ControlChangeEventHandler(object sender, Control c);

	public interface IInstrumentPageInterface
	{
		CurrentStatus ShortStatus { get; }
		void SetInstrumentID(string id);
		event ControlChangeEventHandler ControlChange;
		void InitializeSystem(XmlNode system);
		BaseMenuItem MainMenuItem { get; }
	}

	public class InstrumentPageInterface : IInstrumentPageInterface
	{
		private const string URI_SERVICE = @"http://{0}/ICSWebServices/{1}";

		private static string _LCCSerialNumber = "";
		private static List<string> _InstrumentIDs = new List<string>();
		private static string _TheSystemName = "";

		private string _SystemName = "";
		private string _ServiceFilename = "";
		private string _ServiceIPAddress = "";
		private SoapHttpClientProtocol _GenericInstrumentControl;
		private Control _PageControlInstance;
		private BaseMenuItem _MainMenuItem;

		public InstrumentPageInterface(string ipaddress)
		{
			_ServiceIPAddress = ipaddress;
			_MainMenuItem = new BaseMenuItem();
			_MainMenuItem.PopupMenu = new PopUpMenu();
			_MainMenuItem.Click += new BaseMenuItem.ClickEventHandler(MainMenuItem_Click);
		}

		#region Static Properties

		public static string LCCSerialNumber
		{
			get { return _LCCSerialNumber; }
			set { _LCCSerialNumber = value; }
		}

		/// <summary>
		/// The IDs of every instrument given to SetInstrumentID, once each, in that order.
		/// </summary>
		public static List<string> InstrumentIDs
		{
			get { return _InstrumentIDs; }
		}

		/// <summary>
		/// Name of the system given to the last InitializeSystem.
		/// </summary>
		public static string TheSystemName
		{
			get { return _TheSystemName; }
		}

		#endregion

		public string SystemName
		{
			get { return _SystemName; }
		}

		public BaseMenuItem MainMenuItem
		{
			get { return _MainMenuItem; }
		}

		protected string ServiceFilename
		{
			get { return _ServiceFilename; }
			set
			{
				_ServiceFilename = value;
				UpdateServiceUrl();
			}
		}

		protected string ServiceIPAddress
		{
			get { return _ServiceIPAddress; }
			set
			{
				_ServiceIPAddress = value;
				UpdateServiceUrl();
			}
		}

		/// <summary>
		/// The plug-in's web-service proxy; its Url follows ServiceIPAddress and ServiceFilename.
		/// </summary>
		protected SoapHttpClientProtocol GenericInstrumentControl
		{
			get { return _GenericInstrumentControl; }
			set
			{
				_GenericInstrumentControl = value;
				UpdateServiceUrl();
			}
		}

		protected Control PageControlInstance
		{
			get { return _PageControlInstance; }
			set { _PageControlInstance = value; }
		}

		private void UpdateServiceUrl()
		{
			if ( _GenericInstrumentControl != null )
			{
				_GenericInstrumentControl.Url = string.Format(URI_SERVICE, _ServiceIPAddress, _ServiceFilename);
			}
		}

		public void SetInstrumentID(string id)
		{
			if ( !_InstrumentIDs.Contains(id) )
			{
				_InstrumentIDs.Add(id);
			}
		}

		public virtual void InitializeSystem(XmlNode system)
		{
			_SystemName = system["SystemName"].InnerText;
			_TheSystemName = _SystemName;
		}

		/// <summary>
		/// Nothing to report by default; plug-ins override it with their instrument's state.
		/// </summary>
		public virtual CurrentStatus ShortStatus
		{
			get { return default(CurrentStatus); }
		}

		public event ControlChangeEventHandler ControlChange;

		protected void OnControlChange(Control c)
		{
			if ( ControlChange != null )
			{
				ControlChange(this, c);
			}
		}

		private void MainMenuItem_Click(object sender, System.EventArgs e)
		{
			OnControlChange(_PageControlInstance);
		}
	}
}

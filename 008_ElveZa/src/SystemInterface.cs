/*
 * Builds the top-level system page: it points a System.asmx web service proxy at the given address
 * and shares it through a static field and the base class. It also hangs edit, stop-flow, startup,
 * prep, about and exit items under the main menu entry. Each click on the main entry re-checks the
 * autosampler, pump and column manager components of the page control to decide which items can be
 * used. Startup gathers per-instrument XML from the service, runs it through a wizard and sends
 * the result back. The wizard is created only in InitializeSystem, so startup does nothing until
 * that call has succeeded.
 */
using System;
using System.Text;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using System.Xml;
using System.Reflection;

using ElveZa.CompactUtilities;
using ElveZa.CompactUtilities2;
using ElveZa.SystemWebReference;

namespace ElveZa
{
	public class SystemInterface : InstrumentPageInterface
	{
		private BaseMenuItem mi_Exit;
		private BaseMenuItem mi_Edit;
		private BaseMenuItem mi_Device;
		private BaseMenuItem mi_SystemStartup;
		private BaseMenuItem mi_AboutBox;
		private BaseMenuItem mi_StopFlow;
		private BaseMenuItem mi_SystemPrep;

		private SysStartupWizardForm sysStartupWizard = null;

		/// <summary>
		/// Static, so each new SystemInterface replaces the proxy that every instance uses,
		/// including mi_SystemStartup_Select; the last constructed instance wins.
		/// </summary>
		public static SystemService InstrumentControl = null;

		public SystemInterface():this("192.168.0.1")
		{
		}

		public SystemInterface( string ipaddress ) : base(ipaddress)
		{
			ServiceFilename = "System.asmx";
			InstrumentControl = new SystemService();
			// The base class gets the same proxy object, so its calls and this class's calls reach
			// one service.
			GenericInstrumentControl = InstrumentControl;
			ServiceIPAddress = ipaddress;


			PageControlInstance = new SystemControl();

			// The main entry and the edit item both drive this one SystemControl instance.
			MainMenuItem.MainControl = (BasePageControl)PageControlInstance;
				
			MainMenuItem.Text = Resources.GetString("DefaultShortName");
			MainMenuItem.MenuInfo = Resources.GetString("DefaultShortName");
			MainMenuItem.Click += new ElveZa.CompactUtilities.BaseMenuItem.ClickEventHandler(MainMenuItem_Click);

			// Edit menu item
			mi_Edit = new ElveZa.CompactUtilities.BaseMenuItem();
			mi_Edit.Text = StandardResources.GetString("MenuItem_ParamEntry");
			mi_Edit.ReferenceText = "Edit";
			mi_Edit.IsBaseMenu = true;
			mi_Edit.Select += new ElveZa.CompactUtilities.BaseMenuItem.SelectEventHandler(mi_Edit_Click);
			mi_Edit.MenuDisplay = new AcknowledgeMenuPanel(string.Empty, StandardResources.GetString("AckMenu_LeaveParam"));
			mi_Edit.MainControl = (BasePageControl)PageControlInstance;
			mi_Edit.Editing = true;
			mi_Edit.SetupMenuDisplay();
			MainMenuItem.MenuItems.Add(mi_Edit);
			
			// set flow to zero option
			mi_StopFlow = new BaseMenuItem();
			mi_StopFlow.ExclusiveEnabled = true;
			mi_StopFlow.Text = Resources.GetString("MenuItem_StopFlow");
			mi_StopFlow.Select += new BaseMenuItem.SelectEventHandler(mi_StopFlow_Select);
			MainMenuItem.MenuItems.Add(mi_StopFlow);

			//System Startup
			mi_SystemStartup = new BaseMenuItem();
			mi_SystemStartup.Text = Resources.GetString("MenuItem_StartUpSystem");
			mi_SystemStartup.Select += new BaseMenuItem.SelectEventHandler(mi_SystemStartup_Select);
			MainMenuItem.MenuItems.Add(mi_SystemStartup);

			// System prep page
			mi_SystemPrep = new BaseMenuItem();
			mi_SystemPrep.Text = Resources.GetString("MenuItem_SystemPrep");
			mi_SystemPrep.IsBaseMenu = true;
			mi_SystemPrep.Select += new BaseMenuItem.SelectEventHandler(mi_SystemPrep_Select);
			mi_SystemPrep.MenuDisplay = new AcknowledgeMenuPanel();
			// The prep item owns a separate SystemPrep control, which mi_SystemPrep_Select later
			// hands to OnControlChange.
			mi_SystemPrep.MainControl = new SystemPrep();
			mi_SystemPrep.Editing = true;
			mi_SystemPrep.SetupMenuDisplay();
			MainMenuItem.MenuItems.Add(mi_SystemPrep);

			// About menu item
			mi_AboutBox = new BaseMenuItem();
			mi_AboutBox.ExclusiveEnabled = true;
			mi_AboutBox.OfflineEnabled = true;
			mi_AboutBox.Text = Resources.GetString("MenuItem_About");
			mi_AboutBox.Select += new BaseMenuItem.SelectEventHandler(mi_AboutBox_Select);
			MainMenuItem.MenuItems.Add(mi_AboutBox);

			// Exit menu item
			mi_Exit = new BaseMenuItem();
			mi_Exit.ExclusiveEnabled = true;
			mi_Exit.OfflineEnabled = true;
			mi_Exit.Text = Resources.GetString("MenuItem_Exit");
			mi_Exit.Select += new BaseMenuItem.SelectEventHandler(mi_Exit_Click);
			MainMenuItem.MenuItems.Add(mi_Exit);
		}

		private void MainMenuItem_Click(object sender, EventArgs e)
		{
			SystemControl s = (SystemControl)PageControlInstance;
			// Startup stays enabled only if each of the three components is absent or neither
			// exclusive nor offline; for example, a present but offline pump disables it even when
			// the other two are idle.
			if (((s.autosamplerComponent == null) || (!s.autosamplerComponent.IsExclusive && !s.autosamplerComponent.IsOffline))
				&& ((s.pumpComponent == null) || (!s.pumpComponent.IsExclusive && !s.pumpComponent.IsOffline))
				&& ((s.columnmanagerComponent == null) || (!s.columnmanagerComponent.IsExclusive && !s.columnmanagerComponent.IsOffline)))
			{
				mi_SystemStartup.ForceDisabled = false;
			}
			else
			{
				mi_SystemStartup.ForceDisabled = true;
			}

			// With no pump, the stop-flow item is removed rather than disabled, and this handler
			// never adds it back.
			if (s.pumpComponent == null)
			{
				if (MainMenuItem.MenuItems.Contains(mi_StopFlow))
				{
					MainMenuItem.MenuItems.Remove(mi_StopFlow);
				}
				return;
			}
			else if (s.pumpComponent.IsOffline)
			{
				mi_StopFlow.ForceDisabled = true;
				return;
			}
			else
				mi_StopFlow.ForceDisabled = false;			
		}

		private void mi_AboutBox_Select(Object sender, EventArgs e)
		{
			// Any failure while building or showing the text is swallowed, so the item then shows
			// nothing.
			try
			{
				string name = Resources.GetString("About_Name");
				string ver = Resources.GetString("About_Version");
				string serial = Resources.GetString("About_SerialNumber");

				StringBuilder sb = new StringBuilder(name);
				sb.Append("\n");
				System.Version currentVersion = Assembly.GetCallingAssembly().GetName().Version;
				sb.Append(string.Format(ver, currentVersion.Major.ToString() + "." + currentVersion.Minor.ToString()));
				sb.Append("\n");
				sb.Append(string.Format(serial, GDIWrapper.GetSerialNumber()));
				ControllerMessageBox.Show(sb.ToString());
			}
			catch{}
		}

		private void mi_StopFlow_Select(object sender, EventArgs e)
		{
			// A null pumpComponent also throws here and lands in the catch, so it shows the same
			// connection message.
			try
			{
				((SystemControl)PageControlInstance).pumpComponent.StopFlow();
		}
			catch
			{
				// The flow goes on: the user is told so.
				ControllerMessageBox.Show(StandardResources.GetString("StatusMsg_ConnectionError"));
			}
		}

		private void mi_SystemStartup_Select(object sender, EventArgs e)
		{			
			// The wizard is still null if InitializeSystem failed to create it, and then the item
			// is a no-op.
			if(sysStartupWizard == null)
				return;

			XmlDocument doc = new XmlDocument();
			doc.AppendChild(doc.CreateElement("StartupSettings"));

			foreach (string instr in InstrumentPageInterface.InstrumentIDs)
			{
				string tempXML = InstrumentControl.GetStartupXml(SystemName, instr);
				// Only the text before '#' names the element, so "Pump#2" becomes <Pump>. Take a
				// second ID "Pump#3": it appends another <Pump>, but the indexer returns the first
				// <Pump>, so the first one's content is overwritten and the new one stays empty.
				string name = instr.Split('#')[0];
				if(!string.IsNullOrEmpty(tempXML))
				{
					doc["StartupSettings"].AppendChild(doc.CreateElement(name));
					doc["StartupSettings"][name].InnerXml = tempXML;
				}
			}
			
			// The same form is reused on every selection, so it is reset before the fresh settings
			// are given to it.
			sysStartupWizard.Reset();

			sysStartupWizard.XmlSettings = doc;

			sysStartupWizard.ShowDialog();

			// Settings go back only when the wizard reports that the user chose to start. The
			// target is UpdatingPageControl.SystemName, while the fetch above used SystemName.
			if(sysStartupWizard.BeginSystemStartup)
			{
				InstrumentControl.SystemStartup(UpdatingPageControl.SystemName, sysStartupWizard.XmlSettings.OuterXml);
			}
		}

		private void mi_SystemConfig_Select(Object sender, EventArgs e)
		{
		}

		/// <summary>
		/// The second cast needs PageControlInstance to be a BaseQVGADallenorControl as well;
		/// otherwise it throws InvalidCastException.
		/// </summary>
		private void mi_Edit_Click(Object sender, EventArgs e)
		{
			((BasePageControl)PageControlInstance).Editing = true;
			mi_Edit.Selection = -1;
			((BaseQVGADallenorControl)PageControlInstance).Focused = true;
		}

		private void mi_SystemPrep_Select(Object sender, EventArgs e)
		{
			// The displayed control is switched first, and editing and focus are then set on the
			// prep control itself.
			OnControlChange(mi_SystemPrep.MainControl);
			mi_SystemPrep.MainControl.Editing = true;
			mi_SystemPrep.Selection = -1;
			mi_SystemPrep.MainControl.Focused = true;
		}

		private void mi_Exit_Click(Object sender, EventArgs e)
		{
			// The application closes only on Yes; No leaves everything running.
			if (ControllerMessageBox.Show(
				Resources.GetString("MsgBox_ExitConfirm"),
				ControllerMessageBoxButtons.YesNo) ==
				DialogResult.Yes)
			{				
				Application.Exit();
			}
		}


		public override void InitializeSystem(XmlNode system)
		{
			base.InitializeSystem(system);

			try
			{
				// A failed construction is swallowed and leaves the wizard null, which turns the
				// startup item into a no-op.
				sysStartupWizard = new SysStartupWizardForm();
			}
			catch(Exception){}
		}

		override public CurrentStatus ShortStatus
		{
			get
			{
				// The value is always the default, never queried from the service.
				return default(CurrentStatus);
			}
		}	
	}
}

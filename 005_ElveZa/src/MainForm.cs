/*
 * Runs the controller's startup and then its keypad input. The constructor reads the device serial
 * number, the application directory and the host address from the registry, and points the
 * system-utility web service at that host. It then builds the menu, asks the service which systems
 * this device may control and, once one is chosen, loads one plugin assembly per instrument and
 * hands their menu items to the menu. Static properties expose the directory, host, system name
 * and plugin list to other classes, such as the status bar, which read them after this setup. A
 * five-second timer keeps every updating child control running, and the key overrides forward each
 * press to the menu.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Xml;
namespace ElveZa
{
	public class MainForm : ElveZa.CompactUtilities.BaseForm
	{
		public const string REGPATH_CONFIG = @"DALLENOR\Configuration";
		public const string REGVALUE_HOSTIPADDRESS = "HostIPAddress";
		/// <summary>
		/// The {0} placeholder is filled with the host address read from the registry, giving the
		/// URL used for every SS call.
		/// </summary>
		public const string URI_SYSTEMUTILITIES = @"http://{0}/ICSWebServices/SystemUtility.asmx";

		private static string _Language = "en";
		private static string _HostIPAddress = "192.168.0.1";
		/// <summary>
		/// Overwritten by the constructor argument; the parameterless constructor passes true.
		/// </summary>
		private static bool _IsWindowsCE = true;
		private static string _CurrentDirectory = "";
		private static string _SystemName = "";

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Timer timer_Status;
		private SystemStatusBar systemStatusBar1;
		
		/// <summary>
		/// Filled by GetInstrumentInterfaces with only the plugins whose setup finished. The status
		/// bar keeps this same list reference, so the list must exist before the status bar is
		/// initialised.
		/// </summary>
		public static ArrayList _InstrumentInterfaces;
		private LoadingScreen ls;
		private ElveZa.SystemUtilityWebReference.SystemUtilityService SS;
		private SystemInstruments si;
		private XmlNode SystemXML;
		/// <summary>
		/// Either BaseMenu or BaseMenu2, chosen from settings.txt; every key press is routed to it.
		/// </summary>
		private IBaseMenu BaseMenu1;
		bool alternateNavigation = false;
		#region Other
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion
		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.timer_Status = new System.Windows.Forms.Timer();
            this.systemStatusBar1 = new ElveZa.SystemStatusBar();
            this.SuspendLayout();
            // 
            // timer_Status
            // 
            this.timer_Status.Interval = 5000;
            this.timer_Status.Tick += new System.EventHandler(this.timer_Status_Tick);
            // 
            // systemStatusBar1
            // 
            this.systemStatusBar1.BackColor = System.Drawing.Color.Navy;
            this.systemStatusBar1.ForeColor = System.Drawing.SystemColors.ControlLight;
            resources.ApplyResources(this.systemStatusBar1, "systemStatusBar1");
            this.systemStatusBar1.Name = "systemStatusBar1";
            this.systemStatusBar1.Updating = false;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.systemStatusBar1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "MainForm";
            this.ResumeLayout(false);

		}
		#endregion
		#region Properties
		public static bool IsWindowsCE
		{
			get
			{
				return _IsWindowsCE;
			}
		}

		public static string CurrentDirectory
		{
			get
			{
				return _CurrentDirectory;
			}
		}

		public static string Language
		{
			get
			{
				return _Language;
			}
		}

		public static string ServerIPAddress
		{
			get
			{
				return _HostIPAddress;
			}
		}

		public static string SystemName
		{
			get
			{
				return _SystemName;
			}
			set
			{
				_SystemName = value;
			}
		}
		public static ArrayList InstrumentInterfaces
		{
			get
			{
				return _InstrumentInterfaces;
			}
		}
		#endregion
		#region Main Public
		public MainForm( bool iswindowsce)
		{
			_IsWindowsCE = iswindowsce;
            // If reading the serial number throws, an empty string is shared instead, and the web
            // service calls below send that.
            string lccSerialNumber = string.Empty;
            try
            {
                lccSerialNumber = CompactUtilities2.GDIWrapper.GetSerialNumber(); 
            }
            catch (Exception e) { }
            // The same serial number is copied into three static fields so that forms, controls
            // and plugin pages can all read it.
            CompactUtilities.BaseForm.LCCSerialNumber = lccSerialNumber;
            CompactUtilities.BaseQVGADallenorControl.LCCSerialNumber = lccSerialNumber;
            CompactUtilities.InstrumentPageInterface.LCCSerialNumber = lccSerialNumber;
            try
			{
				#region Determine current directory
				// CodeBase is a file URI, so it is turned into a local path before its directory
				// is taken.
				_CurrentDirectory = System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase;
				FileInfo fi = new FileInfo(new Uri(_CurrentDirectory).LocalPath);
				_CurrentDirectory = fi.DirectoryName;

				// Registry.GetValue returns the third argument when the value is absent from an
				// existing key, which leaves an empty host in the URL.
				_HostIPAddress = (string)Registry.GetValue(Registry.LocalMachine.Name + @"\" + MainForm.REGPATH_CONFIG, MainForm.REGVALUE_HOSTIPADDRESS, string.Empty);
				#endregion
				#region Web Services
				this.SS = new SystemUtilityWebReference.SystemUtilityService();
				this.SS.Url = string.Format(MainForm.URI_SYSTEMUTILITIES, _HostIPAddress);
				#endregion
                // Must come after the directory is resolved: the status bar created here loads
                // CompactUtilities.dll from MainForm.CurrentDirectory in its constructor.
                this.InitializeComponent();
				ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm));
				#region Loading Form
				// The loading screen stays up through the slow steps below, and each step replaces
				// its text.
				this.ls = new LoadingScreen();
				this.ls.Show();
				this.ls.Refresh();
				#endregion
				#region Build Menu
                try
                {
                    // Any occurrence of alternate_navigation=true anywhere in settings.txt turns
                    // on the alternate menu. A missing or unreadable file falls back to the
                    // standard menu.
                    StreamReader rdr = File.OpenText(Path.Combine(CurrentDirectory, "settings.txt"));

                    string s = rdr.ReadToEnd();
                    rdr.Close();
                    if (s.IndexOf("alternate_navigation=true") >= 0)
                    {
                        this.alternateNavigation = true;
                    }
                }
                catch
                {
                    this.alternateNavigation = false;
                }

                if (this.alternateNavigation)
                {
                    BaseMenu1 = new BaseMenu2();
                }
                else
                {
                    BaseMenu1 = new BaseMenu();
                }
				this.SuspendLayout();

				// 
				// BaseMenu1
				// 
                ((UserControl)BaseMenu1).BackColor = Color.Transparent;
                // BaseMenu1 is used both through IBaseMenu and as a UserControl, so any menu class
                // chosen above must be both.
                BaseMenu1.Editing = false;
                resources.ApplyResources(BaseMenu1, "BaseMenu1");
                ((UserControl)BaseMenu1).ForeColor = System.Drawing.Color.Navy;
                ((UserControl)BaseMenu1).Name = "BaseMenu1";
                ((UserControl)BaseMenu1).Location = new System.Drawing.Point(0, 200);
                this.Controls.Add(((UserControl)BaseMenu1));

				// 
				// MainForm
				// 
                this.TopBoarderHeight = this.systemStatusBar1.Size.Height;
                // TopBoarderHeight is taken from the status bar so that page controls added in
                // tIIC_ControlChange sit directly below it.
                this.BottomBorderHeight = 50;
				this.ResumeLayout(false);
				#endregion
				#region Select System and SS.InitializeSystem
				this.ls.SetLoadingText(Resources.GetString("LoadingScreen_SystemSelection"));
				// Order matters: SelectSystem sets SystemXML and the system name, which
				// PostSystemSelectionSetup and every plugin initialisation then read.
				SelectSystem();
				#endregion
				#region SystemInstruments, InstrumentInterfaces, and PageMenus - SetupPageMenu
				PostSystemSelectionSetup();
				#endregion
				// Navigate
				this.BaseMenu1.NavEscape();

				// Calling the tick handler directly starts status updates at once instead of five
				// seconds later at the first tick.
				this.timer_Status_Tick(this,new EventArgs());
				this.timer_Status.Enabled = true;
				ls.Close();
				ls.Dispose();
			}
			catch (Exception ex)
			{
				// Any failure during startup closes the form rather than leaving a half-built menu
				// on screen.
				if (this.ls != null)
					this.ls.Close();
				this.ExitApplication();
			}
		}

		public MainForm() : this(true)
		{
		}
		#endregion

		#region Main Private
		/// <summary>
		/// Asks the service for the systems available to this serial number and sets SystemXML and
		/// _SystemName. With no systems it shows a message and exits, and with one it takes that
		/// one. With several it shows SystemSetupForm, and if the dialog ends with an empty
		/// selection it uses the LastSystem element of the same reply. The choice is then reported
		/// to the service.
		/// </summary>
		private void SelectSystem()
		{
			try
			{
				XmlDocument xdoc = new XmlDocument();
				xdoc.LoadXml(SS.GetAvailableSystems(CompactUtilities.BaseForm.LCCSerialNumber));
				XmlNodeList xnl = xdoc.DocumentElement.GetElementsByTagName("System");
				string[] systems = new string[xnl.Count];
				for (int i = 0; i < xnl.Count; i++)
					systems[i] = xnl.Item(i)["SystemName"].InnerText;

				if (systems.Length < 1)
				{
                    ControllerMessageBox.Show(Resources.GetString("Message_ConfigSystem"));
					throw new InvalidOperationException(Resources.GetString("Message_ConfigSystem"));
				}
				else if (systems.Length == 1)
				{
					// This is the only system configured
					SystemXML = xdoc.DocumentElement["System"];
					_SystemName = SystemXML["SystemName"].InnerText;
				}
				else
				{
					// This system is not known - ask which one
					SystemSetupForm ssf = new SystemSetupForm();
					ssf.Systems = systems;
					ssf.ShowDialog();
					this.ls.Refresh();
					if (ssf.SelectedSystem == string.Empty )
					{
                        ssf.SelectedSystem = xdoc.DocumentElement["LastSystem"].InnerText;
					}

					// If the chosen name matches no System element, SystemXML and _SystemName keep
					// their earlier values.
					foreach (XmlElement xe in xnl)
					{
						if (xe["SystemName"].InnerText == ssf.SelectedSystem)
						{
							SystemXML = xe;
							_SystemName = SystemXML["SystemName"].InnerText;
							break;
						}
					}
				}
                SS.InitializeSystem(CompactUtilities.BaseForm.LCCSerialNumber, MainForm._SystemName);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// The order is required: GetInstrumentInterfaces iterates si, and the status bar copies
		/// the finished interface list, so each step depends on the one before it.
		/// </summary>
		private void PostSystemSelectionSetup()
		{
			this.si = new SystemInstruments();
			this.si.LoadSystemXML(this.SystemXML);

			this.ls.SetLoadingText(Resources.GetString("LoadingScreen_GetInstInterfaces"));
			this.GetInstrumentInterfaces();

			this.ls.SetLoadingText(Resources.GetString("LoadingScreen_InitStatusBar"));
			this.systemStatusBar1.InitializeSystem(this.SystemXML);
		}

		/// <summary>
		/// Builds one menu item per instrument in two passes over si. For example, type "ACQ-Pump"
		/// becomes "Pump", which maps to PumpControl.dll in the application directory and to the
		/// type ElveZa.PumpInterface. Instruments with an empty type, a missing assembly
		/// or any setup error are skipped without stopping the rest.
		/// </summary>
		private void GetInstrumentInterfaces()
		{
			string LoadingInstrumentString = Resources.GetString("LoadingScreen_LoadingInstr");            
			_InstrumentInterfaces = new ArrayList();
            
			// First instrument interface are loaded, then they are retrieved
            // This is to enforce loading order as the the most common assembly
            // used is contained in the first InstrumentInterface
            
			CompactUtilities.BaseMenuItem mainMenuItem = new CompactUtilities.BaseMenuItem();
			mainMenuItem.MenuDisplay = new CompactUtilities.DefaultMenuPanel();
            
            
			for (int i = 0; i < this.si.Count; i++)
			{
				string instType = this.si[i].Type;
				if (!String.IsNullOrEmpty(instType))
				{
					try
					{
						// Dynamically load this through reflection
						instType = instType.Replace("ACQ-", "");
						string assmPath = instType + "Control.dll";
						string interfaceName = "ElveZa." + instType + "Interface";

						// Skips a type whose file name would contain a directory part, so only
						// files directly in the application directory are loaded.
						if (Path.GetFileName(assmPath) != assmPath)
							continue;

						Assembly assmInst = Assembly.LoadFrom(Path.Combine(MainForm.CurrentDirectory, assmPath));
						// Assemblies are stored under the stripped type name, which the second
						// pass uses to find them.
						CompactUtilities.BaseForm.LoadedAssemblies.Add(instType, assmInst);
					}
                    catch (FileNotFoundException fnfe)
                    {
                        continue;
                    }
                    catch (Exception ex)
                    {
                        continue;
                    }
				}
			}
            for (int i = 0; i < this.si.Count; i++)
            {
                string instType = this.si[i].Type;
                if (!String.IsNullOrEmpty(instType))
                {
                    try
                    {
                        instType = instType.Replace("ACQ-", "");
                        string assmPath = instType + "Control.dll";
                        string interfaceName = "ElveZa." + instType + "Interface";
                        this.ls.SetLoadingText(string.Format(LoadingInstrumentString, this.si[i].Name));

                        Assembly assmInst = null;
                        // A type whose assembly failed to load in the first pass is absent here
                        // and is skipped.
                        if (CompactUtilities.BaseForm.LoadedAssemblies.ContainsKey(instType))
                        {
                            assmInst = CompactUtilities.BaseForm.LoadedAssemblies[instType];
                        }
                        else
                            continue;
                        
                        Type objType = assmInst.GetType(interfaceName);
                        // Each plugin type needs a public constructor taking one string, which
                        // receives the host address.
                        ConstructorInfo constructor = objType.GetConstructor(new Type[] { typeof(string) });
                        CompactUtilities.IInstrumentPageInterface tIIC = (CompactUtilities.IInstrumentPageInterface)constructor.Invoke(new object[] { MainForm.ServerIPAddress });
                        tIIC.SetInstrumentID(this.si[i].ID);
                        tIIC.ControlChange += new CompactUtilities.ControlChangeEventHandler(tIIC_ControlChange);
                        tIIC.InitializeSystem(this.SystemXML);
                        CompactUtilities.BaseMenuItem tMenuItem = tIIC.MainMenuItem;
                        tMenuItem.MenuDisplay = new CompactUtilities.DefaultMenuPanel();
                        ((CompactUtilities.UpdatingPageControl)tMenuItem.MainControl).InitializeSystem(SystemXML);
                        ((CompactUtilities.UpdatingPageControl)tMenuItem.MainControl).InstrumentID = this.si[i].ID;
                        // An interface reaches both lists only after every setup step above has
                        // succeeded.
                        _InstrumentInterfaces.Add(tIIC);
                        mainMenuItem.MenuItems.Add(tMenuItem);
                    }
                    catch (FileNotFoundException fnfe)
                    {
                        continue;
                    }
                    catch (Exception ex)
                    {
                        continue;
                    }
                }
            }

			this.ls.SetLoadingText(Resources.GetString("LoadingScreen_InitPageMenus"));
			// The root item holds one child per loaded instrument; with none loaded, the menu is
			// set up with an empty root.
			this.BaseMenu1.Setup(mainMenuItem);
		}

		/// <summary>
		/// Shows the page control a plugin asks for. A page control already on the form with the
		/// same Name counts as that page, and every other visible page control is hidden. A page
		/// whose name is new is added below the status bar. Controls that are not BasePageControl
		/// are ignored.
		/// </summary>
		void tIIC_ControlChange(object sender, System.Windows.Forms.Control c)
		{            
            if (c is CompactUtilities.BasePageControl)
            {
                bool foundControl = false;
                foreach (Control tc in this.Controls)
                {
                    if (tc is CompactUtilities.BasePageControl)
                    {
                        if (tc.Name == c.Name )
                        {
                            foundControl = true;
                            tc.Visible = true;
                        }
                        else if (tc.Visible)
                            tc.Visible = false;
                    }
                };

                
                if (!foundControl)
                {
                    // Cannot change location of the control
                    // Hence we create a new instance of control.
                    CompactUtilities.BasePageControl newc =c as CompactUtilities.BasePageControl;
                    if (newc ==null)
                        newc = new CompactUtilities.BasePageControl();
                    

                    newc.Visible = true;
                    newc.Location = new Point(0, this.TopBoarderHeight);

                    this.Controls.Add(newc);
                }
            }            
		}
		#endregion
		#region Updating - Thread
		private void timer_Status_Tick(object sender,EventArgs e)
		{
			this.UpdateStatus();
		}

		/// <summary>
		/// Runs on every timer tick and sets Updating on each updating child, such as the status
		/// bar. SystemStatusBar acts only when the value changes, so repeated ticks do nothing
		/// while its thread runs. They start it again once the thread has ended and cleared its
		/// flag.
		/// </summary>
		private void UpdateStatus()
		{
			try
			{
				foreach(Control c in this.Controls)
				{
					if (c is CompactUtilities.IUpdatingControl)
					{
						((CompactUtilities.IUpdatingControl)c).Updating = true;
					}
				}
			}
			catch(Exception ex)
			{

			}
		}
		#endregion
		#region Button/SIP methods
		private void ExitApplication()
		{
			this.Close();
			// Disposing after Close also disposes the components container that holds the status
			// timer.
			this.Dispose(true);
		}

        public override void KeyPressUp()
        {
            this.BaseMenu1.NavUp();
        }

        public override void KeyPressDown()
        {
            this.BaseMenu1.NavDown();
        }

        public override void KeyPressLeft()
        {
            this.BaseMenu1.NavLeft();
        }

        public override void KeyPressRight()
        {
            this.BaseMenu1.NavRight();
        }

        public override void KeyPressGreenCircle()
        {
            this.BaseMenu1.NavSelect();
        }

        public override void KeyPressRedSquare()
        {
            this.BaseMenu1.NavEscape();
        }

        /// <summary>
        /// The decimal and blank keys reuse NavNumeral with the fixed codes -10 and -20, alongside
        /// the digit values that KeyPressNumber passes.
        /// </summary>
        public override void KeyPressDecimal()
        {
            this.BaseMenu1.NavNumeral(-10);
        }

        public override void KeyPressBlank()
        {
            this.BaseMenu1.NavNumeral(-20);
        }

        public override void KeyPressNumber( int number)
        {
            this.BaseMenu1.NavNumeral(number);
        }
		#endregion
	}
}

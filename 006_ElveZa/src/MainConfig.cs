/*
 * Runs a configuration window with two jobs: editing per-controller login credentials stored under
 * the Configurations registry key, and building custom instrument systems from instruments
 * reported by the instrument server. The constructor seeds the registry with default credentials
 * if needed, loads credentials and systems, starts the server process, and asks it for the
 * instrument list. Edits to systems go into theSystems and are written back to iss only when Save
 * is clicked. Two methods keep the screen in step with that dictionary: UpdateTreeList redraws the
 * tree and SetSaveEnabledState decides whether there are unsaved changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using ElveZa;
using ElveZa.Remote;
using System.IO;

namespace ElveZa
{
	public class MainConfig : System.Windows.Forms.Form
	{
		private const string KEYVALUE_DATABASE = "Database";
		private const string KEYVALUE_USERNAME = "UserName";
		private const string KEYVALUE_PASSWORD = "Password";
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.TabPage tp_EmpowerLogin;
		private System.Windows.Forms.Button bt_Modify;
		private System.Windows.Forms.Button bt_Remove;
		private System.Windows.Forms.Button bt_Add;
		private System.Windows.Forms.ListView lv_Login;
		private System.Windows.Forms.ColumnHeader ch_LCCSerialNumber;
		private System.Windows.Forms.ColumnHeader ch_Database;
		private System.Windows.Forms.ColumnHeader ch_UserName;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TabControl tc_Configuration;
		private System.Windows.Forms.GroupBox gb_Instruments;
		private System.Windows.Forms.CheckBox cb_CustomSystemsOnly;
		private System.Windows.Forms.TreeView tv_Systems;
		private System.Windows.Forms.CheckBox cb_UnusedInstrumentsOnly;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox cb_InstrumentType;
		private System.Windows.Forms.ListBox lb_Instruments;
		private System.Windows.Forms.ComboBox cb_SystemName;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Button bt_RemoveInstrument;
		private System.Windows.Forms.Button bt_AddInstrument;
		private System.Windows.Forms.Button bt_Save;
		private System.Windows.Forms.ComboBox cb_SerialNumber;
		/// <summary>
		/// Credentials keyed by controller serial number, which is also the Name of each row in
		/// lv_Login; bt_Modify_Click relies on this to look up the selected row.
		/// </summary>
		private Dictionary<string, LCCEmpowerCredentials> LCCDeviceCredentials;
		private bool useEmpowerLogin;

		/// <summary>
		/// Persisted systems as last loaded or saved; SetSaveEnabledState compares theSystems
		/// against it to detect unsaved edits.
		/// </summary>
		private InstrumentSystems iss = new InstrumentSystems();
		/// <summary>
		/// Working copy of the systems, keyed by system name; the tree view, the Add/Remove
		/// handlers and Save all go through this dictionary.
		/// </summary>
		private Dictionary<string, LCCSystem> theSystems = new Dictionary<string, LCCSystem>(4);
		/// <summary>
		/// Every instrument ID seen, whether reported by the server or already used in a saved
		/// system, with no duplicates; the source for lb_Instruments.
		/// </summary>
		private List<string> totalAvailableInstruments = new List<string>(10);
		
		public MainConfig()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//
			// Make sure the Configurations key exists and holds the default credentials
			//
			using (RegistryKey regkey_acqlcc = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Talrelor\Instruments\ACQ-LCC", true))
			{
				// Check for existance of the Configurations subkey.
				bool has_config_key = false;
				// The ACQ-LCC key must already exist, since OpenSubKey returns null for a missing
				// key and GetSubKeyNames would then throw.
				foreach (string subkey in regkey_acqlcc.GetSubKeyNames())
				{
					// Key names compare without case (Mono gives them in lower case).
					if (String.Compare(subkey, "Configurations", true) == 0)
					{
						has_config_key = true;
						break;
					}
				}
				
				// Only when no Configurations subkey was found, create it and write the default
				// "Generic" credentials so at least one entry always exists.
				if ( !has_config_key )
				{
					// Save the default credentials so that they can always be found
					GetDefaultCredentials().SaveToRegistry();
				}
			}
			
			// Populate the Login page from the registry
			SetupCredentialsFromRegistry();
		
			//
			// Load data from registry
			//
			iss.LoadFromRegistry();
			// Any existing entry is removed first so the Add below cannot throw on a repeated
			// name; the dictionary stores the result of Clone() rather than the object held by
			// iss.
			foreach (string name in iss.SystemNames)
			{
				if(theSystems.ContainsKey(name))
					theSystems.Remove(name);
				theSystems.Add(name, (LCCSystem)iss.Get(name).Clone());
			}

			//
			// Load stuff onto form
			//
			UpdateTreeList();
			tv_Systems.ExpandAll();

			//
			// Determine Empower Login security
			// 
			using (RegistryKey regkey_settings = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Talrelor\Instruments\ACQ-LCC\Settings"))
			{
				// The Settings key must exist; a missing value reads as 0 (off), and only the
				// value 1 turns a flag on.
				cb_CustomSystemsOnly.Checked =			(((int)regkey_settings.GetValue("UseCustomDefinedSystems", 0)) == 1) ? true : false;
				useEmpowerLogin = 									 (((int)regkey_settings.GetValue("UseEmpowerLogin", 0)) == 1) ? true : false;
			}
			
			// Without the login setting the credentials tab is removed from the tab control, so
			// users see only the systems tab.
			if ( !useEmpowerLogin )
				tc_Configuration.Controls.Remove(tp_EmpowerLogin);
				
			// Start the Dallenor Server if it is not already running.
			if ( Process.GetProcessesByName("DallenorServer").Length == 0 )
				Process.Start(Path.Combine(LCCCommon.InstrumentBinDirectory, @"DallenorServer.exe"));
				
			// The instrument list is requested only after the server process has been started if
			// it was missing.
			Connection conn = new Connection();
			conn.CreateRemoteSystem(String.Empty);
					
			string xmlstring = conn.Broker.GetEthernetInstrumentXml();
			if (!String.IsNullOrEmpty(xmlstring))
			{
				XmlDocument xDoc = new XmlDocument();
				xDoc.LoadXml(xmlstring);
				
				// Only child elements named "Instrument" are read, taking the text of their "ID"
				// element; repeated IDs are skipped.
				foreach(XmlNode n in xDoc.DocumentElement.ChildNodes)
				{
					if(n.Name == "Instrument")
					{
						string newInstrument = n["ID"].InnerText;
						if(!this.totalAvailableInstruments.Contains(newInstrument))
							this.totalAvailableInstruments.Add(newInstrument);
					}
				}
			}

			// Instruments already assigned to saved systems are added too, so they stay listed
			// even if the server did not report them.
			foreach(LCCSystem system in this.theSystems.Values)
			{
				foreach (InstrumentID instrument in system.InstrumentIDs)
				{
					if (!this.totalAvailableInstruments.Contains(instrument.ID))
						this.totalAvailableInstruments.Add(instrument.ID);
				}

			}
					
			UpdateAvailableInstrumentList();
			// Invoked directly to apply the initial enabled states of the group box and buttons;
			// the handler does not use sender or e, so nulls are accepted.
			cb_CustomSystemsOnly_CheckedChanged(null, null);
		}

		#region Cleanup
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainConfig));
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.bt_Save = new System.Windows.Forms.Button();
			this.tv_Systems = new System.Windows.Forms.TreeView();
			this.gb_Instruments = new System.Windows.Forms.GroupBox();
			this.cb_SerialNumber = new System.Windows.Forms.ComboBox();
			this.bt_RemoveInstrument = new System.Windows.Forms.Button();
			this.bt_AddInstrument = new System.Windows.Forms.Button();
			this.lb_Instruments = new System.Windows.Forms.ListBox();
			this.cb_SystemName = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.cb_InstrumentType = new System.Windows.Forms.ComboBox();
			this.cb_UnusedInstrumentsOnly = new System.Windows.Forms.CheckBox();
			this.cb_CustomSystemsOnly = new System.Windows.Forms.CheckBox();
			this.tp_EmpowerLogin = new System.Windows.Forms.TabPage();
			this.bt_Modify = new System.Windows.Forms.Button();
			this.bt_Remove = new System.Windows.Forms.Button();
			this.bt_Add = new System.Windows.Forms.Button();
			this.lv_Login = new System.Windows.Forms.ListView();
			this.ch_LCCSerialNumber = new System.Windows.Forms.ColumnHeader();
			this.ch_Database = new System.Windows.Forms.ColumnHeader();
			this.ch_UserName = new System.Windows.Forms.ColumnHeader();
			this.label1 = new System.Windows.Forms.Label();
			this.tc_Configuration = new System.Windows.Forms.TabControl();
			this.tabPage2.SuspendLayout();
			this.gb_Instruments.SuspendLayout();
			this.tp_EmpowerLogin.SuspendLayout();
			this.tc_Configuration.SuspendLayout();
			this.SuspendLayout();
			//
			// tabPage2
			//
			this.tabPage2.Controls.Add(this.bt_Save);
			this.tabPage2.Controls.Add(this.tv_Systems);
			this.tabPage2.Controls.Add(this.gb_Instruments);
			this.tabPage2.Controls.Add(this.cb_CustomSystemsOnly);
			resources.ApplyResources(this.tabPage2, "tabPage2");
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.UseVisualStyleBackColor = true;
			//
			// bt_Save
			//
			resources.ApplyResources(this.bt_Save, "bt_Save");
			this.bt_Save.Name = "bt_Save";
			this.bt_Save.UseVisualStyleBackColor = true;
			this.bt_Save.Click += new System.EventHandler(this.bt_Save_Click);
			//
			// tv_Systems
			//
			this.tv_Systems.HideSelection = false;
			resources.ApplyResources(this.tv_Systems, "tv_Systems");
			this.tv_Systems.Name = "tv_Systems";
			this.tv_Systems.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tv_Systems_AfterSelect);
			//
			// gb_Instruments
			//
			this.gb_Instruments.Controls.Add(this.cb_SerialNumber);
			this.gb_Instruments.Controls.Add(this.bt_RemoveInstrument);
			this.gb_Instruments.Controls.Add(this.bt_AddInstrument);
			this.gb_Instruments.Controls.Add(this.lb_Instruments);
			this.gb_Instruments.Controls.Add(this.cb_SystemName);
			this.gb_Instruments.Controls.Add(this.label4);
			this.gb_Instruments.Controls.Add(this.label3);
			this.gb_Instruments.Controls.Add(this.label2);
			this.gb_Instruments.Controls.Add(this.cb_InstrumentType);
			this.gb_Instruments.Controls.Add(this.cb_UnusedInstrumentsOnly);
			resources.ApplyResources(this.gb_Instruments, "gb_Instruments");
			this.gb_Instruments.Name = "gb_Instruments";
			this.gb_Instruments.TabStop = false;
			//
			// cb_SerialNumber
			//
			this.cb_SerialNumber.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.cb_SerialNumber.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.cb_SerialNumber.FormattingEnabled = true;
			resources.ApplyResources(this.cb_SerialNumber, "cb_SerialNumber");
			this.cb_SerialNumber.Name = "cb_SerialNumber";
			this.cb_SerialNumber.Leave += new System.EventHandler(this.cb_SerialNumber_Leave);
			this.cb_SerialNumber.Enter += new System.EventHandler(this.cb_SerialNumber_Enter);
			this.cb_SerialNumber.TextChanged += new System.EventHandler(this.cb_SerialNumber_TextChanged);
			//
			// bt_RemoveInstrument
			//
			resources.ApplyResources(this.bt_RemoveInstrument, "bt_RemoveInstrument");
			this.bt_RemoveInstrument.Name = "bt_RemoveInstrument";
			this.bt_RemoveInstrument.UseVisualStyleBackColor = true;
			this.bt_RemoveInstrument.Click += new System.EventHandler(this.bt_RemoveInstrument_Click);
			//
			// bt_AddInstrument
			//
			resources.ApplyResources(this.bt_AddInstrument, "bt_AddInstrument");
			this.bt_AddInstrument.Name = "bt_AddInstrument";
			this.bt_AddInstrument.UseVisualStyleBackColor = true;
			this.bt_AddInstrument.Click += new System.EventHandler(this.bt_AddInstrument_Click);
			//
			// lb_Instruments
			//
			this.lb_Instruments.FormattingEnabled = true;
			resources.ApplyResources(this.lb_Instruments, "lb_Instruments");
			this.lb_Instruments.Name = "lb_Instruments";
			this.lb_Instruments.SelectedIndexChanged += new System.EventHandler(this.lb_Instruments_SelectedIndexChanged);
			//
			// cb_SystemName
			//
			this.cb_SystemName.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.cb_SystemName.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.cb_SystemName.FormattingEnabled = true;
			resources.ApplyResources(this.cb_SystemName, "cb_SystemName");
			this.cb_SystemName.Name = "cb_SystemName";
			this.cb_SystemName.Leave += new System.EventHandler(this.cb_SystemName_Leave);
			this.cb_SystemName.Enter += new System.EventHandler(this.cb_SystemName_Enter);
			this.cb_SystemName.TextChanged += new System.EventHandler(this.cb_SystemName_TextChanged);
			//
			// label4
			//
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			//
			// label3
			//
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			//
			// label2
			//
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			//
			// cb_InstrumentType
			//
			this.cb_InstrumentType.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
			this.cb_InstrumentType.FormattingEnabled = true;
			this.cb_InstrumentType.Items.AddRange(new object[] {
            resources.GetString("cb_InstrumentType.Items"),
            resources.GetString("cb_InstrumentType.Items1"),
            resources.GetString("cb_InstrumentType.Items2"),
            resources.GetString("cb_InstrumentType.Items3"),
            resources.GetString("cb_InstrumentType.Items4"),
            resources.GetString("cb_InstrumentType.Items5"),
            resources.GetString("cb_InstrumentType.Items6")});
			resources.ApplyResources(this.cb_InstrumentType, "cb_InstrumentType");
			this.cb_InstrumentType.Name = "cb_InstrumentType";
			this.cb_InstrumentType.Leave += new System.EventHandler(this.cb_InstrumentType_Leave);
			//
			// cb_UnusedInstrumentsOnly
			//
			resources.ApplyResources(this.cb_UnusedInstrumentsOnly, "cb_UnusedInstrumentsOnly");
			this.cb_UnusedInstrumentsOnly.Checked = true;
			this.cb_UnusedInstrumentsOnly.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cb_UnusedInstrumentsOnly.Name = "cb_UnusedInstrumentsOnly";
			this.cb_UnusedInstrumentsOnly.UseVisualStyleBackColor = true;
			this.cb_UnusedInstrumentsOnly.CheckedChanged += new System.EventHandler(this.cb_UnusedInstrumentsOnly_CheckedChanged);
			//
			// cb_CustomSystemsOnly
			//
			resources.ApplyResources(this.cb_CustomSystemsOnly, "cb_CustomSystemsOnly");
			this.cb_CustomSystemsOnly.Name = "cb_CustomSystemsOnly";
			this.cb_CustomSystemsOnly.UseVisualStyleBackColor = true;
			this.cb_CustomSystemsOnly.CheckedChanged += new System.EventHandler(this.cb_CustomSystemsOnly_CheckedChanged);
			//
			// tp_EmpowerLogin
			//
			this.tp_EmpowerLogin.Controls.Add(this.bt_Modify);
			this.tp_EmpowerLogin.Controls.Add(this.bt_Remove);
			this.tp_EmpowerLogin.Controls.Add(this.bt_Add);
			this.tp_EmpowerLogin.Controls.Add(this.lv_Login);
			this.tp_EmpowerLogin.Controls.Add(this.label1);
			resources.ApplyResources(this.tp_EmpowerLogin, "tp_EmpowerLogin");
			this.tp_EmpowerLogin.Name = "tp_EmpowerLogin";
			this.tp_EmpowerLogin.UseVisualStyleBackColor = true;
			//
			// bt_Modify
			//
			resources.ApplyResources(this.bt_Modify, "bt_Modify");
			this.bt_Modify.Name = "bt_Modify";
			this.bt_Modify.UseVisualStyleBackColor = true;
			this.bt_Modify.Click += new System.EventHandler(this.bt_Modify_Click);
			//
			// bt_Remove
			//
			resources.ApplyResources(this.bt_Remove, "bt_Remove");
			this.bt_Remove.Name = "bt_Remove";
			this.bt_Remove.UseVisualStyleBackColor = true;
			this.bt_Remove.Click += new System.EventHandler(this.bt_Remove_Click);
			//
			// bt_Add
			//
			resources.ApplyResources(this.bt_Add, "bt_Add");
			this.bt_Add.Name = "bt_Add";
			this.bt_Add.UseVisualStyleBackColor = true;
			this.bt_Add.Click += new System.EventHandler(this.bt_Add_Click);
			//
			// lv_Login
			//
			this.lv_Login.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ch_LCCSerialNumber,
            this.ch_Database,
            this.ch_UserName});
			this.lv_Login.FullRowSelect = true;
			this.lv_Login.GridLines = true;
			this.lv_Login.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lv_Login.HideSelection = false;
			resources.ApplyResources(this.lv_Login, "lv_Login");
			this.lv_Login.MultiSelect = false;
			this.lv_Login.Name = "lv_Login";
			this.lv_Login.UseCompatibleStateImageBehavior = false;
			this.lv_Login.View = System.Windows.Forms.View.Details;
			this.lv_Login.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lv_Login_ItemSelectionChanged);
			//
			// ch_LCCSerialNumber
			//
			resources.ApplyResources(this.ch_LCCSerialNumber, "ch_LCCSerialNumber");
			//
			// ch_Database
			//
			resources.ApplyResources(this.ch_Database, "ch_Database");
			//
			// ch_UserName
			//
			resources.ApplyResources(this.ch_UserName, "ch_UserName");
			//
			// label1
			//
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			//
			// tc_Configuration
			//
			this.tc_Configuration.Controls.Add(this.tp_EmpowerLogin);
			this.tc_Configuration.Controls.Add(this.tabPage2);
			resources.ApplyResources(this.tc_Configuration, "tc_Configuration");
			this.tc_Configuration.Name = "tc_Configuration";
			this.tc_Configuration.SelectedIndex = 0;
			//
			// MainConfig
			//
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tc_Configuration);
			this.Name = "MainConfig";
			this.tabPage2.ResumeLayout(false);
			this.tabPage2.PerformLayout();
			this.gb_Instruments.ResumeLayout(false);
			this.gb_Instruments.PerformLayout();
			this.tp_EmpowerLogin.ResumeLayout(false);
			this.tc_Configuration.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Opens the dialog with empty credentials; on OK, UpdateCredentials writes them to the
		/// registry, the dictionary and the list.
		/// </summary>
		private void bt_Add_Click(object sender, System.EventArgs e)
		{
			AddModifyForm addmodify_form = new AddModifyForm();
			addmodify_form.ModifyOnly = false;
			addmodify_form.Credentials = new LCCEmpowerCredentials();
			
			DialogResult result = addmodify_form.ShowDialog();
			
			if (result == DialogResult.OK)
			{
				UpdateCredentials(addmodify_form.Credentials);
			}
			addmodify_form.Dispose();
		}

		private void bt_Modify_Click(object sender, System.EventArgs e)
		{
			if ( lv_Login.SelectedItems.Count > 0 )
			{
				AddModifyForm addmodify_form = new AddModifyForm();
				addmodify_form.ModifyOnly = true;
				
				// The selected row's Name is the serial number; if it is not in the dictionary,
				// the dialog opens with empty credentials instead.
				if(LCCDeviceCredentials.ContainsKey(lv_Login.SelectedItems[0].Name))
				{
					addmodify_form.Credentials = LCCDeviceCredentials[lv_Login.SelectedItems[0].Name];
				}
				else
				{
					addmodify_form.Credentials = new LCCEmpowerCredentials();
				}
				
				DialogResult result = addmodify_form.ShowDialog();
			
				if (result == DialogResult.OK)
				{
					UpdateCredentials(addmodify_form.Credentials);
				}
				addmodify_form.Dispose();
			}
		}

		private void bt_Remove_Click(object sender, System.EventArgs e)
		{
			if ( lv_Login.SelectedItems.Count > 0 )
			{
				string serial = lv_Login.SelectedItems[0].Name;
				Registry.LocalMachine.DeleteSubKey(@"SOFTWARE\Talrelor\Instruments\ACQ-LCC\Configurations\" + "ACQ-LCC#" + serial, false);
				LCCDeviceCredentials.Remove(serial);
				UpdateListViewFromDeviceCredentials();
			}
		}

		private void lv_Login_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
		{
			UpdateButtonsEnabled();
		}

		private void bt_Save_Click(object sender, System.EventArgs e)
		{
			// All persisted systems are cleared and every working system is re-added, so systems
			// deleted in the tree disappear from storage as well.
			iss.DeleteAll();
			foreach (LCCSystem s in theSystems.Values)
				iss.Add((LCCSystem)s.Clone());

			using (RegistryKey regkey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Talrelor\Instruments\ACQ-LCC\Settings", true))
			{
				regkey.SetValue("UseCustomDefinedSystems", cb_CustomSystemsOnly.Checked ? 1 : 0);
			}
		}

		private void tv_Systems_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// Clears any highlight on the system nodes before the parent of the new selection is
			// shaded gray.
			foreach(TreeNode tn in tv_Systems.Nodes)
				tn.BackColor = tv_Systems.BackColor;
				
			if(e.Node.Parent != null)
			{
				e.Node.Parent.BackColor = Color.LightGray;
				cb_SystemName.Text = e.Node.Parent.Text;
				// A selected instrument node fills the three fields by splitting its text with the
				// InstrumentID helpers; a selected system node fills only the system name.
				cb_InstrumentType.Text = InstrumentID.GetInstrumentType(e.Node.Text);
				cb_SerialNumber.Text = InstrumentID.GetSerialNumber(e.Node.Text);
			}
			else
			{
				cb_SystemName.Text = e.Node.Text;
				cb_InstrumentType.Text = String.Empty;
				cb_SerialNumber.Text = String.Empty;
			}

			SetAddRemoveEnabledState();
		}

		private void bt_AddInstrument_Click(object sender, System.EventArgs e)
		{
			TreeNode node = null;
			// The typed system name is matched against the tree's system nodes ignoring case; for
			// example, typing "system1" adds to an existing "System1".
			foreach(TreeNode tn in tv_Systems.Nodes)
			{
				if(tn.Text.ToLower() == cb_SystemName.Text.ToLower())
				{
					node = tn;
					break;
				}
			}

			if(node != null && theSystems.ContainsKey(node.Text))
			{
				theSystems[node.Text].DefinedByEmpower = false;

				// With nothing selected in the list box, a single instrument is built from the
				// type and serial fields; otherwise each selected list entry is parsed, and
				// entries the system already contains are skipped.
				if(lb_Instruments.SelectedItems.Count == 0)
				{
					InstrumentID n = new InstrumentID();
					n.InstrumentType = cb_InstrumentType.Text;
					n.SerialNumber = cb_SerialNumber.Text;
					theSystems[node.Text].InstrumentIDs.Add(n);
				}
				else
				{
					foreach(string sItem in lb_Instruments.SelectedItems)
					{
						InstrumentID item = new InstrumentID(sItem);
						if(!theSystems[node.Text].InstrumentIDs.Contains(item))
							theSystems[node.Text].InstrumentIDs.Add(item);
					}
				}
			}
			else
			{
				// No matching system exists, so a new one is created on this machine with the
				// typed name and the given instrument(s).
				LCCSystem newSystem = new LCCSystem();
				newSystem.MachineName = Environment.MachineName;
				newSystem.SystemName = cb_SystemName.Text;
				newSystem.SystemPageName = "System";
				newSystem.DefinedByEmpower = false;
				
				if(lb_Instruments.SelectedItems.Count == 0)
				{
					InstrumentID n = new InstrumentID();
					n.InstrumentType = cb_InstrumentType.Text;
					n.SerialNumber = cb_SerialNumber.Text;
					newSystem.InstrumentIDs.Add(n);
				}
				else
				{
					foreach(string sItem in lb_Instruments.SelectedItems)
					{
						InstrumentID item = new InstrumentID(sItem);
						if(!newSystem.InstrumentIDs.Contains(item))
							newSystem.InstrumentIDs.Add(item);
					}
				}

				theSystems.Add(newSystem.SystemName, newSystem);
			}

			UpdateTreeList();
			SetSaveEnabledState();
		}

		private void bt_RemoveInstrument_Click(object sender, System.EventArgs e)
		{
			TreeNode node = tv_Systems.SelectedNode;
			if(node == null)
				return;
		
			// Selecting a system node removes the whole system; selecting an instrument node
			// removes just that instrument from its parent system.
			if(node.Parent == null)
			{
				if(theSystems.ContainsKey(node.Text))
					theSystems.Remove(node.Text);
			}
			else
			{
				if(theSystems.ContainsKey(node.Parent.Text))
				{
					InstrumentID instrumentID = new InstrumentID(node.Text);
					if(theSystems[node.Parent.Text].InstrumentIDs.Contains(instrumentID))
						theSystems[node.Parent.Text].InstrumentIDs.Remove(instrumentID);
				}
			}

			UpdateTreeList();
			SetSaveEnabledState();
		}

		private void cb_SystemName_Enter(object sender, System.EventArgs e)
		{
			// Adds current system names to the dropdown; names of removed systems are not taken
			// out.
			foreach(TreeNode parentNode in tv_Systems.Nodes)
			{
				if(!cb_SystemName.Items.Contains(parentNode.Text))
					cb_SystemName.Items.Add(parentNode.Text);
			}
		}

		private void cb_SystemName_TextChanged(object sender, System.EventArgs e)
		{
			SetAddRemoveEnabledState();
		}

		private void cb_SystemName_Leave(object sender, System.EventArgs e)
		{
			// Clears the text selection left behind by append-style autocomplete when focus moves
			// away.
			cb_SystemName.Select(0, 0);
		}

		private void cb_InstrumentType_Leave(object sender, System.EventArgs e)
		{
			cb_InstrumentType.Select(0, 0);
		}

		private void cb_SerialNumber_Enter(object sender, System.EventArgs e)
		{
			// Suggests serial numbers of tree instruments whose text contains the current type. An
			// empty type matches every instrument, because Contains("") is always true.
			string instrumentType = cb_InstrumentType.Text;
			cb_SerialNumber.Items.Clear();

			foreach(TreeNode parentNode in tv_Systems.Nodes)
			{
				foreach(TreeNode childNode in parentNode.Nodes)
				{
					if(childNode.Text.Contains(instrumentType) && !cb_SerialNumber.Items.Contains(InstrumentID.GetSerialNumber(childNode.Text)))
						cb_SerialNumber.Items.Add(InstrumentID.GetSerialNumber(childNode.Text));
				}
			}

			SetAddRemoveEnabledState();
		}

		private void cb_SerialNumber_TextChanged(object sender, System.EventArgs e)
		{
			SetAddRemoveEnabledState();
		}

		private void cb_SerialNumber_Leave(object sender, System.EventArgs e)
		{
			cb_SerialNumber.Select(0, 0);
		}

		private void lb_Instruments_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(lb_Instruments.SelectedItems.Count == 0)
				return;

			// When several entries are selected, the most recently indexed one fills the type and
			// serial fields.
			InstrumentID lastID = new InstrumentID((string)lb_Instruments.SelectedItems[lb_Instruments.SelectedItems.Count-1]);
			cb_InstrumentType.Text = lastID.InstrumentType;
			cb_SerialNumber.Text = lastID.SerialNumber;
			SetAddRemoveEnabledState();
		}

		private void cb_UnusedInstrumentsOnly_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateAvailableInstrumentList();
			SetAddRemoveEnabledState();
		}

		private void cb_CustomSystemsOnly_CheckedChanged(object sender, System.EventArgs e)
		{
			// Instrument editing and saving are available only while custom systems are switched
			// on.
			gb_Instruments.Enabled = cb_CustomSystemsOnly.Checked;
			SetSaveEnabledState();
			SetAddRemoveEnabledState();
		}

		/// <summary>
		/// Credentials under serial "Generic" with an empty database; the constructor writes them
		/// when it creates the Configurations key.
		/// </summary>
		private LCCEmpowerCredentials GetDefaultCredentials()
		{
			LCCEmpowerCredentials default_creds = new LCCEmpowerCredentials();
			default_creds.LoadDefaults();
			
			return default_creds;
		}
		
		private void UpdateCredentials(LCCEmpowerCredentials credentialstoupdate)
		{
			// Write credentials to the Registry
			WriteCredentialsToRegistry(credentialstoupdate);
			
			// Add the credentials to the in memory Dictionary
			if ( LCCDeviceCredentials.ContainsKey(credentialstoupdate.LCCSerialNumber) )
				LCCDeviceCredentials.Remove(credentialstoupdate.LCCSerialNumber);
			LCCDeviceCredentials.Add(credentialstoupdate.LCCSerialNumber, credentialstoupdate);
		
			// Update the List View
			UpdateListViewFromDeviceCredentials();
		}
		
		private void SetupCredentialsFromRegistry()
		{
			using (RegistryKey regkey_configs = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Talrelor\Instruments\ACQ-LCC\Configurations"))
			{
				LCCDeviceCredentials = new Dictionary<string, LCCEmpowerCredentials>(regkey_configs.SubKeyCount);
				foreach (string subkey in regkey_configs.GetSubKeyNames())
				{
					try
					{
						LCCEmpowerCredentials creds = new LCCEmpowerCredentials();
						// The serial is the text after the first '#', so "ACQ-LCC#Generic" gives
						// "Generic"; a name with no '#' gives IndexOf -1 + 1 = 0 and keeps the
						// whole name.
						creds.LCCSerialNumber = subkey.Substring(subkey.IndexOf('#') + 1);
						using (RegistryKey regkey_config = regkey_configs.OpenSubKey(subkey))
						{
							creds.Database = (string)regkey_config.GetValue(KEYVALUE_DATABASE, String.Empty);
							creds.UserName = (string)regkey_config.GetValue(KEYVALUE_USERNAME, String.Empty);
						}
						// Passwords are not read back; entries loaded here carry an empty
						// password.
						creds.Password = String.Empty;
						
						// If two subkeys give the same serial, the later one wins.
						if(LCCDeviceCredentials.ContainsKey(creds.LCCSerialNumber))
							LCCDeviceCredentials.Remove(creds.LCCSerialNumber);
						LCCDeviceCredentials.Add(creds.LCCSerialNumber, creds);
					}
					catch 
					{
						// A subkey whose values cannot be read or cast to string is skipped, so it
						// does not stop the rest from loading.
						continue;
					}
				}
			}
			
			UpdateListViewFromDeviceCredentials();
		}
		
		private void WriteCredentialsToRegistry(LCCEmpowerCredentials credentials)
		{
			// Covers both add and modify; the password is stored as binary from EncryptedPassword.
			credentials.SaveToRegistry();
		}
		
		private void UpdateListViewFromDeviceCredentials()
		{
			// Empty the List View
			lv_Login.Items.Clear();
			
			foreach (LCCEmpowerCredentials creds in LCCDeviceCredentials.Values)
			{
				ListViewItem lv_item = new ListViewItem(new string[] {creds.LCCSerialNumber, creds.Database, creds.UserName});
				// The row Name is set to the serial number so bt_Modify_Click can find the
				// credentials from the selected row.
				lv_item.Name = creds.LCCSerialNumber;
				lv_Login.Items.Add(lv_item);
			}
		}

		private void UpdateButtonsEnabled()
		{
			if ( lv_Login.SelectedItems.Count > 0 )
			{
				bt_Modify.Enabled = true;
				bt_Remove.Enabled = true;
			}
			else
			{
				bt_Modify.Enabled = false;
				bt_Remove.Enabled = false;
			}
		}

		private void UpdateTreeList()
		{
			// First pass prunes the tree: system nodes missing from theSystems are removed, and i
			// advances only when nothing was removed at that index.
			int i = 0;
			while(i < tv_Systems.Nodes.Count)
			{
				if(!theSystems.ContainsKey(tv_Systems.Nodes[i].Text))
				{
					tv_Systems.Nodes.RemoveAt(i);
				}
				else
				{
					string key = tv_Systems.Nodes[i].Text;

					int j = 0;
					while(j < tv_Systems.Nodes[i].Nodes.Count)
					{
						TreeNode child = tv_Systems.Nodes[i].Nodes[j];
						if(!theSystems[key].InstrumentIDs.Contains(new InstrumentID(child.Text)))
							tv_Systems.Nodes[i].Nodes.Remove(child);
						else
							j++;
					}
					i++;
				}
			}

			// Second pass adds missing nodes; system nodes are keyed by SystemName and instrument
			// nodes by ID, and ContainsKey uses those keys to avoid duplicates.
			foreach(LCCSystem sys in theSystems.Values)
			{
				if(!tv_Systems.Nodes.ContainsKey(sys.SystemName))
					tv_Systems.Nodes.Add(sys.SystemName, sys.SystemName);

				foreach(InstrumentID sInstrumentID in sys.InstrumentIDs)
				{
					if(!tv_Systems.Nodes[sys.SystemName].Nodes.ContainsKey(sInstrumentID.ID))
						tv_Systems.Nodes[sys.SystemName].Nodes.Add(sInstrumentID.ID, sInstrumentID.ID);
				}
			}

			tv_Systems.ExpandAll();
			tv_Systems.Refresh();
		}
		
		private void UpdateAvailableInstrumentList()
		{
			// Unchecked: every known instrument is shown. Checked: IDs used by any system are
			// removed from a copy of the known list and from the list box. Either way, the IDs
			// left are added, only those not already in the list.
			List<string> list = new List<string>(this.totalAvailableInstruments.ToArray());
			if(cb_UnusedInstrumentsOnly.Checked)
			{
				foreach(LCCSystem system in this.theSystems.Values)
				{
					foreach(InstrumentID instrument in system.InstrumentIDs)
					{
						if(list.Contains(instrument.ID))
							list.Remove(instrument.ID);
						if(lb_Instruments.Items.Contains(instrument.ID))
							lb_Instruments.Items.Remove(instrument.ID);
					}
				}
			}

			foreach(string instrument in list)
			{
				if(!lb_Instruments.Items.Contains(instrument))
					lb_Instruments.Items.Add(instrument);
			}
		}

		private void SetSaveEnabledState()
		{
			// Save stays disabled while custom systems are off, whatever has changed.
			if(!cb_CustomSystemsOnly.Checked)
			{
				bt_Save.Enabled = false;
				return;
			}

			// A different count means a system was added or removed. Otherwise each working system
			// is checked for a missing name in iss or for an entry that compares unequal with !=.
			if(theSystems.Count != iss.Count)
			{
				bt_Save.Enabled = true;
				return;
			}

			if(theSystems.Count == iss.Count)
			{
				foreach(LCCSystem system in theSystems.Values)
				{
					if(!iss.Contains(system.SystemName))
					{
						bt_Save.Enabled = true;
						return;
					}

					if(iss[system.SystemName] != system)
					{
						bt_Save.Enabled = true;
						return;
					}
				}
			}

			bt_Save.Enabled = false;
		}

		private void SetAddRemoveEnabledState()
		{
			// Add needs a system name and a serial number; the instrument type may be left empty.
			if(cb_SystemName.Text == String.Empty || cb_SerialNumber.Text == String.Empty)
				bt_AddInstrument.Enabled = false;
			else
				bt_AddInstrument.Enabled = true;

			// Remove is enabled whenever a node is selected: a system node removes the whole
			// system, an instrument node that instrument.
			if(tv_Systems.SelectedNode != null)
				bt_RemoveInstrument.Enabled = true;
			else
				bt_RemoveInstrument.Enabled = false;
		}
	}
}

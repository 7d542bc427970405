/*
 * UI tests of the MainConfig form that drive it the way a user would, reaching its private
 * controls by reflection. Each test builds an installation with Install, opens the form on a tab
 * with Open, sets control values and presses buttons with PerformClick. It then checks the form,
 * the registry under the ACQ-LCC key, and what SystemUtilityCom reports for the saved systems.
 * Dialog answers the AddModifyForm login dialog from a timer tick so the click that opens it can
 * return. The form field holds the form last opened, and Dispose closes it.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using Xunit;

namespace ElveZa.Tests
{
    public class Config006Tests : IDisposable
    {
        private const string LCC = @"SOFTWARE\Talrelor\Instruments\ACQ-LCC";
        private MainConfig form;

        /// <summary>
        /// An installation with the instrument server program in its bin folder and the given keys
        /// under ACQ-LCC (with Configurations, so no default login is written).
        /// </summary>
        private static void Install(params string[] keys)
        {
            TestInstall install = new TestInstall();
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DallenorServer.exe"), Path.Combine(install.Root, "bin", "DallenorServer.exe"));
            Registry.LocalMachine.CreateSubKey(LCC + @"\Configurations").Close();
            // Each key is appended to the ACQ-LCC path as it stands, so callers pass it with a
            // leading backslash, as in "\Configurations\ACQ-LCC#SN0".
            foreach (string key in keys)
                Registry.LocalMachine.CreateSubKey(LCC + key).Close();
        }

        /// <summary>Opens MainConfig as its user does, on the tab given.</summary>
        private void Open(string tab)
        {
            form = new MainConfig();
            form.Show();
            // The tab is chosen after Show, on the form's own TabControl, so the tab's controls
            // are the ones the test then works with.
            Get<TabControl>("tc_Configuration").SelectedTab = Get<TabPage>(tab);
        }

        private T Get<T>(string name)
        {
            // Reads a private instance field of MainConfig by name; GetField returns null for a
            // name that is not there, so a mistyped name fails here with a NullReferenceException.
            return (T)typeof(MainConfig).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        /// <summary>Opens the systems tab of a new installation with custom systems ticked.</summary>
        private void OpenSystems()
        {
            Install();
            Open("tabPage2");
            Get<CheckBox>("cb_CustomSystemsOnly").Checked = true;
        }

        private void AddInstrument(string system, string id)
        {
            Get<ComboBox>("cb_SystemName").Text = system;
            // The ID has to be one of the list's items; an ID that is not listed leaves the
            // selection unchanged.
            Get<ListBox>("lb_Instruments").SelectedItem = id;
            Get<Button>("bt_AddInstrument").PerformClick();
        }

        /// <summary>Clicks the button that opens the login dialog, fills it and clicks OK.</summary>
        private void Dialog(string button, Action<Control.ControlCollection> fill)
        {
            // A Windows Forms timer, so its ticks run on the UI thread's message loop, including a
            // loop that shows a dialog.
            Timer timer = new Timer();
            timer.Tick += delegate
            {
                foreach (Form open in Application.OpenForms)
                {
                    if (open is AddModifyForm)
                    {
                        // Stopped before filling, so the dialog is filled and confirmed only once
                        // even if another tick comes.
                        timer.Stop();
                        fill(open.Controls);
                        ((Button)open.Controls["bt_OK"]).PerformClick();
                        return;
                    }
                }
            };
            // Started before the click: if the button shows the dialog modally, PerformClick does
            // not return until bt_OK closes it, and the ticks that do this still arrive inside the
            // dialog's loop.
            timer.Start();
            Get<Button>(button).PerformClick();
        }

        public void Dispose()
        {
            form.Close();
        }

        [Fact]
        public void SystemsAddedAndRemovedAreSavedListedByTheServerAndReopened()
        {
            OpenSystems();
            AddInstrument("LC1", "ACQ-BSM#B10001");
            AddInstrument("LC1", "ACQ-SM#S20001");
            AddInstrument("LC1", "ACQ-CM#C30001");
            AddInstrument("LC2", "ACQ-TUV#T40001");
            TreeView tv = Get<TreeView>("tv_Systems");
            // Nodes are keyed by system name and, below that, by instrument ID.
            tv.SelectedNode = tv.Nodes["LC1"].Nodes["ACQ-CM#C30001"];
            Get<Button>("bt_RemoveInstrument").PerformClick();
            Get<Button>("bt_Save").PerformClick();
            form.Close();

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(new SystemUtilityCom().GetAvailableSystems("SN1"));
            // LC1 and LC2, the latter with only the detector.
            Assert.Equal(2, doc.SelectNodes("/*/System").Count);
            // The server's listing has one more instrument in LC1 than the two nodes the tree
            // shows, which puts ACQ-SM#S20001 third.
            Assert.Equal("ACQ-SM#S20001", doc.SelectSingleNode("/*/System[SystemName='LC1']/Instruments/Instrument[3]/ID").InnerText);
            Assert.Equal(3, doc.SelectNodes("/*/System[SystemName='LC1']/Instruments/Instrument").Count);
            // Ticking cb_CustomSystemsOnly is saved as UseCustomDefinedSystems = 1 under Settings.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(LCC + @"\Settings"))
                Assert.Equal(1, key.GetValue("UseCustomDefinedSystems"));

            // A new form reads the saved systems and the ticked box back.
            Open("tabPage2");
            tv = Get<TreeView>("tv_Systems");
            Assert.Equal(2, tv.Nodes.Count);
            Assert.Equal(2, tv.Nodes["LC1"].Nodes.Count);
            Assert.True(Get<CheckBox>("cb_CustomSystemsOnly").Checked);
        }

        [Fact]
        public void ASelectedSystemIsRemovedWhole()
        {
            OpenSystems();
            AddInstrument("LC1", "ACQ-BSM#B10001");
            AddInstrument("LC2", "ACQ-TUV#T40001");
            TreeView tv = Get<TreeView>("tv_Systems");
            tv.SelectedNode = tv.Nodes["LC2"];
            // With a system node selected rather than an instrument, the same button removes the
            // whole system.
            Get<Button>("bt_RemoveInstrument").PerformClick();
            Assert.Equal(new[] { "LC1" }, tv.Nodes.Cast<TreeNode>().Select(n => n.Text));
        }

        [Fact]
        public void SaveIsEnabledAgainByAChangeAfterASave()
        {
            OpenSystems();
            AddInstrument("LC1", "ACQ-BSM#B10001");
            // After saving, the next change has to enable Save again.
            Get<Button>("bt_Save").PerformClick();
            AddInstrument("LC1", "ACQ-SM#S20001");
            Assert.True(Get<Button>("bt_Save").Enabled);
        }

        [Fact]
        public void AddInstrumentNeedsSystemNameAndSerial()
        {
            OpenSystems();
            Get<ComboBox>("cb_SystemName").Text = "LC1";
            // A system name alone is not enough; the button needs a serial number too, and
            // clearing the name disables it again.
            Assert.False(Get<Button>("bt_AddInstrument").Enabled);
            Get<ComboBox>("cb_SerialNumber").Text = "S1";
            Assert.True(Get<Button>("bt_AddInstrument").Enabled);
            Get<ComboBox>("cb_SystemName").Text = "";
            Assert.False(Get<Button>("bt_AddInstrument").Enabled);
        }

        [Fact]
        public void UnusedInstrumentsAreListedOnceAfterTogglingTheFilter()
        {
            OpenSystems();
            AddInstrument("LC1", "ACQ-BSM#B10001");
            CheckBox unused = Get<CheckBox>("cb_UnusedInstrumentsOnly");
            // Toggling twice rebuilds the list more than once, so a rebuild that appended without
            // clearing would list the detector twice.
            for (int i = 0; i < 2; i++)
            {
                unused.Checked = false;
                unused.Checked = true;
            }
            string[] items = Get<ListBox>("lb_Instruments").Items.Cast<string>().ToArray();
            Assert.Single(items, id => id == "ACQ-TUV#T40001");
            // ACQ-BSM#B10001 is already in LC1, so the unused filter leaves it out.
            Assert.DoesNotContain("ACQ-BSM#B10001", items);
        }

        [Fact]
        public void LoginsAreAddedModifiedAndRemovedInTheRegistry()
        {
            // The pre-existing SN0 configuration is the one login listed when the tab opens.
            Install(@"\Configurations\ACQ-LCC#SN0");
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(LCC + @"\Settings", true))
                key.SetValue("UseEmpowerLogin", 1);
            Open("tp_EmpowerLogin");
            ListView lv = Get<ListView>("lv_Login");
            // The Configurations key exists, so no default login is added to it.
            Assert.Equal(1, lv.Items.Count);

            Dialog("bt_Add", c => { c["tb_SerialNumber"].Text = "SN1"; c["tb_Database"].Text = "DB1"; c["tb_UserName"].Text = "Analyst"; });
            // Modify acts on the selected item, so SN1 is selected first.
            lv.Items["SN1"].Selected = true;
            Dialog("bt_Modify", c => c["tb_Database"].Text = "DB2");
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(LCC + @"\Configurations\ACQ-LCC#SN1"))
                Assert.Equal("DB2", key.GetValue("Database"));
            // Column 1 of the list holds the database.
            Assert.Equal("DB2", lv.Items["SN1"].SubItems[1].Text);

            lv.Items["SN1"].Selected = true;
            Get<Button>("bt_Remove").PerformClick();
            // Removing deletes the login's registry key as well as its list item, leaving SN0
            // alone.
            Assert.Null(Registry.LocalMachine.OpenSubKey(LCC + @"\Configurations\ACQ-LCC#SN1"));
            Assert.Equal(1, lv.Items.Count);
        }
    }
}

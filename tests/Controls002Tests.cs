/*
 * Exercises the compact console controls inside test forms: writable and selector labels, the grid
 * that moves keyboard focus between fields, page defaults read from XML, identity and system
 * documents, resource lookup, the plug-in interface and a polling status page. Small subclasses
 * expose what the tests drive: GridPage calls the protected Initialize that builds the focus grid,
 * TestInterface wires a page and an empty SOAP client into InstrumentPageInterface, and PolledPage
 * answers each poll from a script keyed by call number. Field places a writable label at a grid
 * cell, and AnswerMessageBox answers the dialog an action opens and returns its text. Tests that
 * change the thread culture put it back in a finally block.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using ElveZa.CompactUtilities;
using Xunit;

namespace ElveZa.Tests
{
    public class Controls002Tests
    {
        /// <summary>A page whose focus grid is built as a plug-in page builds it.</summary>
        private class GridPage : BaseQVGADallenorControl
        {
            /// <summary>
            /// Exposes the protected Initialize. Each test calls it only after adding its fields
            /// and showing the form, so the grid is built from the final set of controls.
            /// </summary>
            public void Build()
            {
                Initialize();
            }
        }

        private class StatusPage : UpdatingPageControl
        {
        }

        /// <summary>
        /// An empty SOAP client. TestInterface stores it as GenericInstrumentControl so the test
        /// can read back the Url that the base class gives it.
        /// </summary>
        [System.Web.Services.WebServiceBinding(Name = "TestService", Namespace = "http://tempuri.org/")]
        public class TestService : System.Web.Services.Protocols.SoapHttpClientProtocol
        {
        }

        private class TestInterface : InstrumentPageInterface
        {
            /// <summary>
            /// The test expects the client's Url to join the address passed to the base
            /// constructor, the ICSWebServices path and ServiceFilename. ServiceFilename is set
            /// here before the client is assigned.
            /// </summary>
            public TestInterface(string ip, Control page) : base(ip)
            {
                ServiceFilename = "System.asmx";
                GenericInstrumentControl = new TestService();
                PageControlInstance = page;
            }

            public string Url
            {
                get { return GenericInstrumentControl.Url; }
            }
        }

        /// <summary>
        /// Builds a writable label at a focus-grid cell. In the navigation tests next-X visits
        /// (0,0), then (1,0), then (0,1), so x orders cells along a row and y picks the row.
        /// </summary>
        private static ControllerWritableLabel Field(string name, int x, int y)
        {
            ControllerWritableLabel field = new ControllerWritableLabel();
            field.Name = name;
            field.ControlTabIndex = new Point(x, y);
            return field;
        }

        /// <summary>
        /// Runs action while a message box is open, answers it with the green key and returns its
        /// text, or null when none opened.
        /// </summary>
        private static string AnswerMessageBox(Action action)
        {
            string shown = null;
            // A forms timer ticks through this thread's message loop, so the handler only runs
            // while action is itself pumping messages, for example while its message box waits for
            // a key.
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += (s, e) =>
            {
                ControllerMessageBox box = Application.OpenForms.OfType<ControllerMessageBox>().FirstOrDefault();
                if (box != null)
                {
                    // Stops before answering, so a box is read and closed only once even if
                    // another tick is already queued.
                    timer.Stop();
                    shown = box.Controls.OfType<Label>().First().Text;
                    box.KeyPressGreenCircle();
                }
            };
            timer.Start();
            action();
            // When action returns without having opened a box, the timer is stopped here and shown
            // stays null.
            timer.Stop();
            return shown;
        }

        /// <summary>
        /// With Minimum 2, Maximum 8 and Precision 1, an edit to 5 is accepted without a message,
        /// while an edit to 9 is refused with the out-of-range message.
        /// </summary>
        [Fact]
        public void WritableLabelAcceptsInRangeAndRefusesOutOfRange()
        {
            using (Form form = new Form())
            {
                ControllerWritableLabel field = Field("cwl_Flow", 0, 0);
                field.Minimum = 2;
                field.Maximum = 8;
                field.Precision = 1;
                form.Controls.Add(field);
                double changed = double.NaN;
                field.ValueChanged += (s, e) => changed = e.Value;

                field.SetControlValue(5);
                Assert.True(field.Editing);
                Assert.Null(AnswerMessageBox(field.AcceptControlValueChange));
                Assert.False(field.Editing);
                Assert.Equal(5d, changed);
                // Precision 1 shows one decimal place, so 5 is displayed as 5.0.
                Assert.Equal("5.0", field.Text);
                Assert.Equal(5d, field.CurrentValue);

                changed = double.NaN;
                // 9 lies above Maximum 8. The expected message is Message_OutOfRange formatted
                // with the limits 2 and 8, the field stays in edit, ValueChanged is not raised and
                // the text keeps the last accepted 5.0.
                field.SetControlValue(9);
                string message = AnswerMessageBox(field.AcceptControlValueChange);
                Assert.Equal(string.Format(StandardResources.GetString("Message_OutOfRange"), 2d, 8d), message);
                Assert.True(field.Editing);
                Assert.True(double.IsNaN(changed));
                Assert.Equal("5.0", field.Text);
            }
        }

        /// <summary>
        /// de-DE writes decimals with a comma. The test expects a field with no prior value to read
        /// the decimal key followed by a 5 as 0.5 under that culture.
        /// </summary>
        [Fact]
        public void WritableLabelStartedFromZeroTakesAFractionInACommaCulture()
        {
            CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            try
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                using (Form form = new Form())
                {
                    ControllerWritableLabel field = Field("cwl_Flow", 0, 0);
                    field.Maximum = 8;
                    form.Controls.Add(field);
                    double changed = double.NaN;
                    field.ValueChanged += (s, e) => changed = e.Value;

                    // The decimal key, then the digit typed into the editor.
                    field.SetControlValue(-10);
                    // The digit goes straight into the editor's TextBox, after whatever text the
                    // decimal key left there.
                    field.Controls.OfType<TextBox>().First().AppendText("5");
                    Assert.Null(AnswerMessageBox(field.AcceptControlValueChange));
                    Assert.Equal(0.5d, changed);
                }
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// A custom back colour must survive focus changes: the box turns Navy while it has the
        /// focus and goes back to Orange, not to a default, once the focus moves to the next cell.
        /// </summary>
        [Fact]
        public void CheckBoxKeepsItsCustomColourWhenTheFocusMovesOn()
        {
            using (Form form = new Form())
            {
                GridPage page = new GridPage();
                ControllerCheckBox box = new ControllerCheckBox();
                box.ControlTabIndex = new Point(0, 0);
                box.BackStyle = BackgroundStyleType.CustomColor;
                box.BackColor = Color.Orange;
                page.Controls.Add(box);
                page.Controls.Add(Field("b", 1, 0));
                form.Controls.Add(page);
                form.Show();
                page.Build();

                page.SelectNextXControl();
                Assert.Equal(Color.Navy, box.BackColor);
                page.SelectNextXControl();
                Assert.Equal(Color.Orange, box.BackColor);
            }
        }

        /// <summary>
        /// Lays out two rows with one empty cell: a and b on row 0, and c on row 1 inside a
        /// ControlPanel, so cells nested in a panel are part of the grid.
        /// </summary>
        [Fact]
        public void FocusGridMovesThroughUsableCellsAndWraps()
        {
            using (Form form = new Form())
            {
                GridPage page = new GridPage();
                ControllerWritableLabel a = Field("a", 0, 0);
                ControllerWritableLabel b = Field("b", 1, 0);
                ControllerWritableLabel c = Field("c", 0, 1);
                ControlPanel panel = new ControlPanel();
                panel.Controls.Add(c);
                page.Controls.Add(a);
                page.Controls.Add(b);
                page.Controls.Add(panel);
                form.Controls.Add(page);
                form.Show();
                page.Build();

                // From no focus, next-X starts at the first cell, runs along the row, moves on to
                // the next row and wraps from c back to a. Previous-X from a wraps back to c.
                page.SelectNextXControl();
                Assert.Same(a, page.CurrentFocusedControl);
                page.SelectNextXControl();
                Assert.Same(b, page.CurrentFocusedControl);
                // Moving the focus also takes it off the cell left behind.
                Assert.False(a.Focused);
                page.SelectNextXControl();
                Assert.Same(c, page.CurrentFocusedControl);
                page.SelectNextXControl();
                Assert.Same(a, page.CurrentFocusedControl);
                page.SelectPreviousXControl();
                Assert.Same(c, page.CurrentFocusedControl);

                // An offline cell is passed over.
                b.Offline = true;
                // Previous-Y from c at (0,1) goes up one row in the same column, to a.
                page.SelectPreviousYControl();
                Assert.Same(a, page.CurrentFocusedControl);
                // Next-X from a would reach b, but b is offline, so the focus goes on to c.
                page.SelectNextXControl();
                Assert.Same(c, page.CurrentFocusedControl);
                Assert.True(c.Focused);
            }
        }

        /// <summary>
        /// Each Control entry is matched to a control by name, including cwl_Flow inside a
        /// ControlPanel, and each Property sets that member. Value 1 on the selector picks its
        /// second item.
        /// </summary>
        [Fact]
        public void UpdateUserControlsAppliesDefaultsToItsOwnPage()
        {
            StatusPage page = new StatusPage();
            page.Name = "SystemControl";
            ControlPanel panel = new ControlPanel();
            ControllerWritableLabel flow = Field("cwl_Flow", 0, 0);
            panel.Controls.Add(flow);
            ControllerSelectorLabel lamp = new ControllerSelectorLabel();
            lamp.Name = "csl_LampState";
            lamp.Items.Add("Off");
            lamp.Items.Add("On");
            ControllerCheckBox wash = new ControllerCheckBox();
            wash.Name = "ccb_Wash";
            page.Controls.Add(panel);
            page.Controls.Add(lamp);
            page.Controls.Add(wash);

            page.UpdateUserControls("<PageControl name=\"SystemControl\">"
                + "<Control name=\"cwl_Flow\"><Property name=\"Text\">1.5</Property><Property name=\"Maximum\">9</Property></Control>"
                + "<Control name=\"csl_LampState\"><Property name=\"Value\">1</Property></Control>"
                + "<Control name=\"ccb_Wash\"><Property name=\"Checked\">True</Property></Control>"
                + "</PageControl>");
            Assert.Equal("1.5", flow.Text);
            Assert.Equal(9d, flow.Maximum);
            Assert.Equal(1, lamp.Selection);
            Assert.Equal("On", lamp.Text);
            Assert.True(wash.Checked);

            // This document names OtherPage rather than the page's SystemControl, and the test
            // expects it to leave the flow text at 1.5.
            page.UpdateUserControls("<PageControl name=\"OtherPage\"><Control name=\"cwl_Flow\"><Property name=\"Text\">7</Property></Control></PageControl>");
            Assert.Equal("1.5", flow.Text);
        }

        /// <summary>
        /// Items are numbered from 0 (Off 0, On 1, Standby 2), and Selection, Value and the
        /// ValueChanged event all use that index.
        /// </summary>
        [Fact]
        public void SelectorCountsItemsFromZeroForSelectionValueAndEvent()
        {
            ControllerSelectorLabel lamp = new ControllerSelectorLabel();
            lamp.Items.Add("Off");
            lamp.Items.Add("On");
            lamp.Items.Add("Standby");
            int changed = -1;
            lamp.ValueChanged += (s, e) => changed = e.Value;

            lamp.SetControlValue(-1);
            lamp.SetControlValue(-10);
            // After the two SetControlValue calls the field shows On. Accepting raises
            // ValueChanged with its index 1 and sets Value to the text 1.
            Assert.Equal("On", lamp.Text);
            lamp.AcceptControlValueChange();
            Assert.Equal(1, changed);
            Assert.Equal("1", lamp.Value);
            // 3 is past the last index, 2, so the selection stays at 1.
            lamp.Selection = 3;
            Assert.Equal(1, lamp.Selection);

            lamp.SetControlValue(3);
            // Ending the edit without AcceptControlValueChange drops the pending value and shows
            // the accepted On again.
            lamp.Editing = false;
            Assert.Equal("On", lamp.Text);

            // Status writes wait while updating is off; the wizard's Value does not.
            lamp.UpdateText = false;
            // With UpdateText off, Selection is left at 1, while the Value write below shows
            // Standby at once.
            lamp.Selection = 0;
            Assert.Equal(1, lamp.Selection);
            lamp.Value = "2";
            Assert.Equal("Standby", lamp.Text);
        }

        /// <summary>
        /// Identity is read from the document embedded in the assembly of the type given, after the
        /// registry is reset. A missing identity string gives null, and an IdentityInfo built on
        /// the core library's assembly is expected to be invalid.
        /// </summary>
        [Fact]
        public void IdentityIsReadFromTheEmbeddedDocument()
        {
            TestRegistry.Reset();
            IdentityInfo identity = IdentityInfo.GetIdentity(typeof(Controls002Tests));
            Assert.True(identity.IsValid);
            Assert.Equal("ACQ-SYS", identity.InstrumentType);
            Assert.Equal("SystemControl", identity.ConsoleAssy);
            Assert.True(identity.HasLeakDetector);
            Assert.Equal("SystemStatus", identity.RootElement("Status"));
            Assert.Null(identity.GetIdentityString("Missing"));
            Assert.False(new IdentityInfo(typeof(object).Assembly).IsValid);
        }

        /// <summary>
        /// An ID splits at its first # into Type and SerialNumber, so ACQ-SM#F12#3 gives ACQ-SM and
        /// F12#3. With an empty ID, the test expects Type to be the entry's Name, ACQ-TUV, and the
        /// serial to be empty.
        /// </summary>
        [Fact]
        public void SystemXmlGivesTypesAndSerialNumbers()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<System><SystemName>LC1</SystemName><Instruments>"
                + "<Instrument><Name>Separations Module</Name><Abbv>SM</Abbv><ID>ACQ-SM#F12#3</ID></Instrument>"
                + "<Instrument><Name>ACQ-TUV</Name><Abbv>TUV</Abbv><ID></ID></Instrument>"
                + "</Instruments></System>");
            SystemInstruments si = new SystemInstruments();
            si.LoadSystemXML(doc.DocumentElement);
            Assert.Equal("LC1", si.SystemName);
            Assert.Equal(2, si.Count);
            Assert.Equal("ACQ-SM", si[0].Type);
            Assert.Equal("F12#3", si[0].SerialNumber);
            Assert.Equal("ACQ-TUV", si[1].Type);
            Assert.Equal("", si[1].SerialNumber);
        }

        /// <summary>
        /// GetString falls back to the key itself when no resource exists, so a result that differs
        /// from its key proves the resource is there. Each FontStyleType except CustomFont must
        /// have a Style…_Family entry.
        /// </summary>
        [Fact]
        public void ResourcesFallBackToTheKeyAndReadIcsEnumerations()
        {
            Assert.Equal("Off", StandardResources.GetString("Off"));
            Assert.Equal("No_Such_Key", StandardResources.GetString("No_Such_Key"));
            foreach (FontStyleType style in Enum.GetValues(typeof(FontStyleType)))
            {
                if (style != FontStyleType.CustomFont)
                {
                    Assert.NotEqual("Style" + style + "_Family", StandardResources.GetString("Style" + style + "_Family"));
                }
            }

            // A new .resx file in the temp folder, named with a fresh Guid so that separate runs
            // don't share a file.
            string file = Path.Combine(Path.GetTempPath(), "elveza-ics-" + Guid.NewGuid() + ".resx");
            using (System.Resources.ResXResourceWriter writer = new System.Resources.ResXResourceWriter(file))
            {
                // ICS enumeration keys have the form type.member. The writer is disposed before
                // the file is read, so the resource has been written out.
                writer.AddResource("tLampState.LampOn_3", "On");
            }
            try
            {
                // Registers the file under the instrument type and its abbreviation. Lookups go by
                // abbreviation, enumeration type and member, and give null for an unknown member
                // or for an abbreviation with no file.
                DallenorResources.AddICSResources("ACQ-TUV", "TUV", file);
                Assert.Equal("On", DallenorResources.GetICSEnumeration("TUV", "tLampState", "LampOn_3"));
                Assert.Null(DallenorResources.GetICSEnumeration("TUV", "tLampState", "LampOff_0"));
                Assert.Null(DallenorResources.GetICSEnumeration("PDA", "tLampState", "LampOn_3"));
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// The plug-in hands its page to the console through ControlChange when its main menu item
        /// is clicked. Its instrument IDs and system name are static, so every
        /// InstrumentPageInterface shares them.
        /// </summary>
        [Fact]
        public void PlugInHandsItsPageOverWhenItsMenuItemIsChosen()
        {
            BasePageControl page = new BasePageControl();
            TestInterface plugIn = new TestInterface("127.0.0.1", page);
            Assert.Equal("http://127.0.0.1/ICSWebServices/System.asmx", plugIn.Url);

            Control shown = null;
            plugIn.ControlChange += (s, c) => shown = c;
            plugIn.MainMenuItem.CallClick();
            Assert.Same(page, shown);

            plugIn.SetInstrumentID("ACQ-SYS#1");
            plugIn.SetInstrumentID("ACQ-SYS#1");
            // The same ID set twice is kept once: Assert.Single with a value needs exactly one
            // matching entry.
            Assert.Single(InstrumentPageInterface.InstrumentIDs, "ACQ-SYS#1");
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<System><SystemName>LC7</SystemName></System>");
            plugIn.InitializeSystem(doc.DocumentElement);
            Assert.Equal("LC7", InstrumentPageInterface.TheSystemName);
        }

        [Fact]
        public void FocusGridGoesBackToTheRowEndAndStopsWhenNoCellCanTakeFocus()
        {
            using (Form form = new Form())
            {
                GridPage page = new GridPage();
                ControllerWritableLabel a = Field("a", 0, 0);
                ControllerWritableLabel b = Field("b", 1, 0);
                ControllerWritableLabel c = Field("c", 0, 1);
                page.Controls.Add(a);
                page.Controls.Add(b);
                page.Controls.Add(c);
                page.Controls.Add(Field("noCell", -1, -1));
                form.Controls.Add(page);
                form.Show();
                page.Build();

                // From no focus, previous-X starts at the last cell, c on row 1, and then goes
                // back to the end of row 0, which is b.
                page.SelectPreviousXControl();
                Assert.Same(c, page.CurrentFocusedControl);
                page.SelectPreviousXControl();
                Assert.Same(b, page.CurrentFocusedControl);

                // A field without a grid cell can't take the focus: the moves find no cell.
                a.Enabled = b.Enabled = c.Enabled = false;
                // With every grid cell disabled, neither direction finds a cell, and the page is
                // left with no focused control instead of settling on noCell at (-1,-1).
                page.SelectNextXControl();
                Assert.Null(page.CurrentFocusedControl);
                page.SelectPreviousXControl();
                Assert.Null(page.CurrentFocusedControl);
            }
        }

        /// <summary>
        /// cwl_Deep sits two plain Panels below the page. The test expects its entry not to stop
        /// the update, so cwl_Flow after it still gets 1.5.
        /// </summary>
        [Fact]
        public void PageDefaultsSkipAControlThatIsNotOnThePage()
        {
            BasePageControl page = new BasePageControl();
            Panel outer = new Panel();
            Panel inner = new Panel();
            inner.Controls.Add(Field("cwl_Deep", 0, 0));
            outer.Controls.Add(inner);
            ControllerWritableLabel flow = Field("cwl_Flow", 0, 1);
            page.Controls.Add(outer);
            page.Controls.Add(flow);

            page.UpdateUserControls("<PageControl name=\"SystemControl\">"
                + "<Control name=\"cwl_Deep\"><Property name=\"Text\">7</Property></Control>"
                + "<Control name=\"cwl_Flow\"><Property name=\"Text\">1.5</Property></Control>"
                + "</PageControl>");
            Assert.Equal("1.5", flow.Text);
        }

        /// <summary>A status page whose poll gives the answer for the call with that number.</summary>
        private class PolledPage : UpdatingPageControl
        {
            /// <summary>
            /// Maps the number of the call, counted from 1, to the node the poll returns. It may
            /// throw to make that poll fail.
            /// </summary>
            public Func<int, XmlNode> Answer;
            public int Calls;
            /// <summary>
            /// Set after each answer so a test can block until the first poll has run. An Answer
            /// that throws skips the Set.
            /// </summary>
            public System.Threading.ManualResetEvent Polled = new System.Threading.ManualResetEvent(false);

            public override void instrumentSpecificUpdate(ref XmlNode xn)
            {
                xn = Answer(++Calls);
                Polled.Set();
            }
        }

        /// <summary>
        /// A status document for a page that is online, not exclusive and without error, with the
        /// message ok and no control states.
        /// </summary>
        private static XmlNode OnlineStatus()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<SystemStatus><Page><GeneralStatus><Offline>false</Offline><Exclusive>false</Exclusive>"
                + "<Error>false</Error><StatusMessage>ok</StatusMessage></GeneralStatus><ControlsState /></Page></SystemStatus>");
            return doc;
        }

        /// <summary>
        /// Turning Updating off while a poll's status is on its way must return within 2.5 s, and
        /// the status already fetched must still reach the page.
        /// </summary>
        [Fact]
        public void StoppingThePollWhileItHandsAStatusOverEndsItAtOnce()
        {
            using (Form form = new Form())
            {
                PolledPage page = new PolledPage();
                page.Answer = n => OnlineStatus();
                form.Controls.Add(page);
                form.Show();
                page.Updating = true;
                Assert.True(page.Polled.WaitOne(5000));

                System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
                page.Updating = false;
                Assert.InRange(watch.ElapsedMilliseconds, 0, 2500);
                // Pumps pending messages before the test checks that the page shows the fetched
                // status.
                Application.DoEvents();
                Assert.False(page.Offline);
                Assert.Equal("ok", page.StatusMessage);
            }
        }

        /// <summary>
        /// Calls 1 to 4 throw, call 5 returns null and breaks the run, then calls 6 to 10 throw.
        /// That makes five failures in a row, so polling is expected to stop after exactly 10 calls
        /// and report the connection error.
        /// </summary>
        [Fact]
        public void PollingEndsOnlyAfterFiveFailuresInARowAndReportsIt()
        {
            using (Form form = new Form())
            {
                PolledPage page = new PolledPage();
                page.Answer = n =>
                {
                    if (n == 5)
                        return null;
                    throw new InvalidOperationException("no answer");
                };
                form.Controls.Add(page);
                form.Show();
                page.Updating = true;
                // Pumps messages for up to 30 s until the page reports itself offline.
                DateTime end = DateTime.Now.AddSeconds(30);
                while (!page.Offline && DateTime.Now < end)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(50);
                }
                Assert.Equal(10, page.Calls);
                Assert.True(page.Offline);
                Assert.Equal(StandardResources.GetString("StatusMsg_ConnectionError"), page.StatusMessage);
            }
        }
    }
}

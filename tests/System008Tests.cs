/*
 * Drives the System page plug-in end to end over SOAP. Each test makes a SoapStandIn on a free
 * loopback port, fills its Answers, builds the plug-in with Plugin and checks the calls the server
 * recorded. LoadPlugins decides, through BaseForm.LoadedAssemblies, which instrument plug-in
 * assemblies the startup wizard sees. PumpUntil and WhileOpen keep the message loop running, so
 * polled status reaches the page and dialogs opened by menu actions get answered. The constructor
 * resets the test registry, and xUnit makes a new instance for each test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using ElveZa.CompactUtilities;
using Xunit;

namespace ElveZa.Tests
{
    /// <summary>
    /// The System page plug-in (008) against a SOAP stand-in of System.asmx on loopback: it answers
    /// each method with the text the test gives and records every call with its parameters.
    /// </summary>
    public class System008Tests
    {
        private class SoapStandIn : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();
            /// <summary>
            /// host:port without a scheme. Plugin hands it to SystemInterface as the instrument
            /// address.
            /// </summary>
            public readonly string Address;
            /// <summary>
            /// Keyed by method name, or by method name, a slash and the text of the request's last
            /// parameter.
            /// </summary>
            public readonly Dictionary<string, string> Answers = new Dictionary<string, string>();
            /// <summary>
            /// Each request in arrival order, as the method name and its element. Serve writes it
            /// on its own thread, so every access is locked.
            /// </summary>
            public readonly List<KeyValuePair<string, XmlElement>> Calls = new List<KeyValuePair<string, XmlElement>>();

            public SoapStandIn()
            {
                // Binding port 0 makes the system choose an unused port, which is read and then
                // released for the HttpListener prefix.
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                Address = "127.0.0.1:" + port;
                listener.Prefixes.Add("http://" + Address + "/");
                listener.Start();
                // A background thread, so a server still waiting in GetContext does not keep the
                // test process alive.
                new Thread(Serve) { IsBackground = true }.Start();
            }

            private void Serve()
            {
                try
                {
                    while (true)
                    {
                        // Blocks until a request arrives. Once Dispose closes the listener it
                        // throws, and the empty catch ends the loop.
                        HttpListenerContext context = listener.GetContext();
                        XmlDocument request = new XmlDocument();
                        request.Load(context.Request.InputStream);
                        // Takes the Envelope's first child (the Body, when there is no Header) and
                        // then that child's first element, the method, whose children are the
                        // parameters.
                        XmlElement call = (XmlElement)request.DocumentElement.FirstChild.FirstChild;
                        string answer;
                        lock (this)
                        {
                            Calls.Add(new KeyValuePair<string, XmlElement>(call.LocalName, call));
                            // An answer for "Method/last parameter" comes before one for the method.
                            if (!Answers.TryGetValue(call.LocalName + "/" + call.LastChild.InnerText, out answer))
                                Answers.TryGetValue(call.LocalName, out answer);
                        }
                        // The answer is XML-escaped into the Result element, so an XML answer
                        // arrives as the string the client reads. With no answer, the result is
                        // empty.
                        string body = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                            + string.Format("<{0}Response xmlns=\"http://tempuri.org/\"><{0}Result>{1}</{0}Result></{0}Response>", call.LocalName, SecurityElement.Escape(answer ?? ""))
                            + "</soap:Body></soap:Envelope>";
                        byte[] bytes = Encoding.UTF8.GetBytes(body);
                        context.Response.ContentType = "text/xml; charset=utf-8";
                        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                        context.Response.Close();
                    }
                }
                catch (Exception)
                {
                }
            }

            /// <summary>The parameters of each call of that method, in order.</summary>
            public List<XmlElement> CallsOf(string method)
            {
                // Copies the matching calls under the lock, so the caller gets a list that Serve
                // won't change.
                lock (this)
                    return Calls.Where(c => c.Key == method).Select(c => c.Value).ToList();
            }

            public void Dispose()
            {
                // Closing the listener makes the blocked GetContext throw, which ends Serve.
                listener.Close();
            }
        }

        public System008Tests()
        {
            TestRegistry.Reset();
        }

        /// <summary>
        /// The system the plug-in is given: a System entry with no ID, then the BSM and the SM,
        /// whose IDs are the ones Plugin sets and the ones the wizard's GetStartupXml answers are
        /// keyed by.
        /// </summary>
        private const string SystemXml = "<System><SystemName>LC1</SystemName><Instruments>"
            + "<Instrument><Name>System</Name><Abbv>System</Abbv><ID></ID></Instrument>"
            + "<Instrument><Name>ACQ-BSM</Name><Abbv>ACQ-BSM</Abbv><ID>ACQ-BSM#B10001</ID></Instrument>"
            + "<Instrument><Name>ACQ-SM</Name><Abbv>ACQ-SM</Abbv><ID>ACQ-SM#S20001</ID></Instrument>"
            + "</Instruments></System>";

        private const string DetectorsOn = "<Detectors><HasDetectors>True</HasDetectors><AllOn>True</AllOn><State>3</State>"
            + "<LightingState>On</LightingState><Offline>False</Offline><Exclusive>False</Exclusive></Detectors>";

        /// <summary>The status SystemCom builds for the System page, with the values given.</summary>
        private static string Status(string smExclusive, string flow)
        {
            // Only SMExclusive and the flow text vary. The lamp entry is empty, and the page test
            // expects the detectors' On state to stay on the lamp selector.
            return "<?xml version=\"1.0\" encoding=\"UTF-8\"?><InstrumentPageState><Page><Name>SystemControl</Name><GeneralStatus>"
                + "<Offline>False</Offline><Exclusive>False</Exclusive><Error /><StatusMessage />"
                + "<BSMOffline>false</BSMOffline><SMOffline>false</SMOffline><CMOffline>false</CMOffline><DetectorsOffline />"
                + "<BSMExclusive>false</BSMExclusive><SMExclusive>" + smExclusive + "</SMExclusive><CMExclusive>false</CMExclusive><DetectorsExclusive />"
                + "</GeneralStatus><ControlsState>"
                + "<crl_PressureStatus><Text>1234</Text></crl_PressureStatus><cl_PressureUnits><Text>psi</Text></cl_PressureUnits>"
                + "<cwl_FlowStatus><Text>" + flow + "</Text></cwl_FlowStatus><cl_FlowUnits><Text>mL/min</Text></cl_FlowUnits>"
                + "<csl_PumpAStatus><Selection>1</Selection></csl_PumpAStatus><cwl_CompA><Text>95.0</Text></cwl_CompA>"
                + "<csl_PumpBStatus><Selection>0</Selection></csl_PumpBStatus><cwl_CompB><Text>5.0</Text></cwl_CompB>"
                + "<cl_ColumnTempName><Visible>True</Visible></cl_ColumnTempName><cwl_ColumnTempSetPoint><Text>30.0</Text><Visible>True</Visible></cwl_ColumnTempSetPoint>"
                + "<crl_ColumnTempStatus><Text>29.5</Text><Visible>True</Visible></crl_ColumnTempStatus><cl_ColumnTempUnits><Visible>True</Visible></cl_ColumnTempUnits>"
                + "<crl_SampleTempStatus><Text>10.2</Text></crl_SampleTempStatus><cwl_SampleTempSetPoint><Text>10.0</Text></cwl_SampleTempSetPoint>"
                + "<csl_LampState><Selection /><Text /></csl_LampState>"
                + "<cl_InjectsRemaining><Visible>True</Visible></cl_InjectsRemaining><crl_InjectsRemaining><Text>3</Text><Visible>True</Visible></crl_InjectsRemaining>"
                + "<crt_RunTime><CurrentValue>1.5</CurrentValue><MinimumValue>0</MinimumValue><MaximumValue>10</MaximumValue><Unbounded>False</Unbounded><Visible>True</Visible></crt_RunTime>"
                + "<controllerPictureBox1><Visible>False</Visible></controllerPictureBox1>"
                + "</ControlsState></Page></InstrumentPageState>";
        }

        /// <summary>The plug-in as the console makes it: interface, instrument IDs, system, page.</summary>
        private static SystemInterface Plugin(SoapStandIn service)
        {
            XmlDocument system = new XmlDocument();
            system.LoadXml(SystemXml);
            SystemInterface plugin = new SystemInterface(service.Address);
            // Instrument IDs are registered first. The plug-in and its main page are then each
            // given the system document.
            plugin.SetInstrumentID("ACQ-BSM#B10001");
            plugin.SetInstrumentID("ACQ-SM#S20001");
            plugin.InitializeSystem(system.DocumentElement);
            ((UpdatingPageControl)plugin.MainMenuItem.MainControl).InitializeSystem(system.DocumentElement);
            return plugin;
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches all descendants by name and takes the first of type T. First throws when
            // none matches.
            return parent.Controls.Find(name, true).OfType<T>().First();
        }

        /// <summary>Pumps the message loop until the condition holds or 10 s pass.</summary>
        private static bool PumpUntil(Func<bool> condition)
        {
            // Each round pumps messages and sleeps 20 ms. The condition is checked once more at
            // the end, so a change in the last round still counts.
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return condition();
        }

        /// <summary>Runs action; whenever a form of type T is open, answer acts on it once.</summary>
        private static void WhileOpen<T>(Action<T> answer, Action action) where T : Form
        {
            // A forms timer, so ticks only run while action's dialog or a nested loop pumps this
            // thread's messages. Hidden forms are passed over.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 100;
            timer.Tick += (s, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form != null)
                {
                    // Stopped before answering, so later ticks don't act on the same form or a
                    // following one.
                    timer.Stop();
                    answer(form);
                }
            };
            timer.Start();
            action();
            timer.Stop();
        }

        private static void LoadPlugins(params string[] names)
        {
            // Within this method, System is added under the name System. Each name n adds the
            // assembly nControl, so SM loads SMControl.
            BaseForm.LoadedAssemblies.Clear();
            BaseForm.LoadedAssemblies.Add("System", typeof(SystemInterface).Assembly);
            foreach (string name in names)
                BaseForm.LoadedAssemblies.Add(name, Assembly.Load(name + "Control"));
        }

        [Fact]
        public void SystemPageShowsTheStatusOnItsStrips()
        {
            using (SoapStandIn service = new SoapStandIn())
            {
                // Both the page's status and the detectors come from the server: flow 0.500 and a
                // sample manager that isn't exclusive.
                service.Answers["GetControlStatusXml"] = Status("false", "0.500");
                service.Answers["GetDetectorsInfo"] = DetectorsOn;
                LoadPlugins();
                SystemInterface plugin = Plugin(service);
                SystemControl page = (SystemControl)plugin.MainMenuItem.MainControl;
                using (Form form = new Form())
                {
                    form.ClientSize = new System.Drawing.Size(320, 240);
                    form.Controls.Add(page);
                    form.Show();
                    page.Updating = true;
                    try
                    {
                        // Waits for values from several strips to appear. Selection 1 on line A is
                        // expected to read A2.
                        Assert.True(PumpUntil(() => Find<ControllerReadbackLabel>(page, "crl_InjectsRemaining").Text == "3"
                            && Find<ControllerWritableLabel>(page, "cwl_FlowStatus").Text == "0.500"
                            && Find<ControllerReadbackLabel>(page, "crl_SampleTempStatus").Text == "10.2"));
                        Assert.Equal("1234", Find<ControllerReadbackLabel>(page, "crl_PressureStatus").Text);
                        Assert.Equal("95.0", Find<ControllerWritableLabel>(page, "cwl_CompA").Text);
                        Assert.Equal("A2", Find<ControllerSelectorLabel>(page, "csl_PumpAStatus").Text);
                        Assert.Equal("30.0", Find<ControllerWritableLabel>(page, "cwl_ColumnTempSetPoint").Text);
                        ControlRunTime runTime = Find<ControlRunTime>(page, "crt_RunTime");
                        Assert.True(runTime.Visible);
                        Assert.Equal(1.5, runTime.CurrentValue);
                        Assert.Equal(10, runTime.MaximumValue);
                        Assert.False(Find<ControllerPictureBox>(page, "controllerPictureBox1").Visible);

                        // Up and Down of the alternate navigation walk the page's rows, the
                        // strips' own rows among them, to its bottom edge and back to its top edge.
                        Func<string> cell = () =>
                        {
                            // When the page's focus is on a strip, the cell is the strip's own
                            // focused field.
                            BaseQVGADallenorControl strip = page.CurrentFocusedControl as BaseQVGADallenorControl;
                            return strip == null ? ((Control)page.CurrentFocusedControl).Name : ((Control)strip.CurrentFocusedControl).Name;
                        };
                        // With editing on, next-X puts the focus on the first field, line A.
                        page.Editing = true;
                        page.SelectNextXControl();
                        List<string> rows = new List<string> { cell() };
                        // At most five Down presses, stopping once the bottom row has the focus.
                        for (int i = 0; i < 5 && !page.BottomMostControlFocused; i++)
                        {
                            page.SelectNextYControl();
                            rows.Add(cell());
                        }
                        // Entered again from the menu, Down starts on the top row, Up on the bottom row.
                        page.Deselect();
                        page.SelectNextXControl();
                        Assert.True(page.TopMostControlFocused);
                        page.Deselect();
                        page.SelectPreviousXControl();
                        rows.Add(cell());
                        for (int i = 0; i < 5 && !page.TopMostControlFocused; i++)
                        {
                            page.SelectPreviousYControl();
                            rows.Add(cell());
                        }
                        // Down runs line A, line B, the column and sample set points, then the
                        // lamp. Up comes back from the lamp through the set points but ends on %B
                        // and %A rather than on the pump lines.
                        Assert.Equal(new[] { "csl_PumpAStatus", "csl_PumpBStatus", "cwl_ColumnTempSetPoint", "cwl_SampleTempSetPoint", "csl_LampState",
                            "csl_LampState", "cwl_SampleTempSetPoint", "cwl_ColumnTempSetPoint", "cwl_CompB", "cwl_CompA" }, rows);
                        page.Editing = false;
                        // The lamp selector keeps the detectors' state, which the status's empty
                        // lamp entry must not blank.
                        Assert.Equal("On", Find<ControllerSelectorLabel>(page, "csl_LampState").Text);

                        // Choosing Off, then On, on the lamp selector switches the lamps.
                        ControllerSelectorLabel lamps = Find<ControllerSelectorLabel>(page, "csl_LampState");
                        // Two accepted choices send two SetLamps calls, with on false and then
                        // true.
                        lamps.SetControlValue(1);
                        lamps.AcceptControlValueChange();
                        lamps.SetControlValue(2);
                        lamps.AcceptControlValueChange();
                        Assert.True(PumpUntil(() => service.CallsOf("SetLamps").Count == 2));
                        Assert.Equal(new[] { "false", "true" }, service.CallsOf("SetLamps").Select(c => c["on"].InnerText));

                        // An exclusive sample manager takes System startup out of reach.
                        service.Answers["GetControlStatusXml"] = Status("true", "0.500");
                        // Waits until a poll with the new status marks the sample manager
                        // exclusive. Opening the menu then shows System startup force-disabled.
                        Assert.True(PumpUntil(() => page.autosamplerComponent.IsExclusive));
                        plugin.MainMenuItem.CallClick();
                        Assert.True(plugin.MainMenuItem.MenuItems.Cast<BaseMenuItem>().Single(i => i.Text == "System startup").ForceDisabled);
                    }
                    finally
                    {
                        // Stops the polling of the page and of its strips, so no thread keeps
                        // calling the server after it is disposed.
                        page.Updating = false;
                        page.pumpComponent.Updating = false;
                        page.autosamplerComponent.Updating = false;
                    }
                }
            }
        }

        /// <summary>
        /// Each message box raised on the way is dismissed with the red key. The test expects the
        /// focus back on line A and %A to keep 5.0.
        /// </summary>
        [Fact]
        public void LeftAfterAValueOnAStripMovesToItsPreviousField()
        {
            using (SoapStandIn service = new SoapStandIn())
            {
                service.Answers["GetDetectorsInfo"] = DetectorsOn;
                LoadPlugins();
                SystemInterface plugin = Plugin(service);
                SystemControl page = (SystemControl)plugin.MainMenuItem.MainControl;
                // The console's standard menu: Edit (on line A), Right to %A, a digit, then Left.
                BaseMenuItem root = new BaseMenuItem { MenuDisplay = new DefaultMenuPanel() };
                root.MenuItems.Add(plugin.MainMenuItem);
                BaseMenu menu = new BaseMenu();
                menu.Setup(root);
                BaseMenuItem edit = plugin.MainMenuItem.MenuItems.Cast<BaseMenuItem>().Single(i => i.ReferenceText == "Edit");
                // Edit is selected and made current, as if it had been chosen from the plug-in's
                // menu.
                edit.Selected = true;
                menu.SetCurrentMenuItem(edit);
                WhileOpen<ControllerMessageBox>(box => box.KeyPressRedSquare(), () =>
                {
                    menu.NavRight();
                    menu.NavNumeral(5);
                    menu.NavLeft();
                });
                Assert.Equal("csl_PumpAStatus", ((Control)((BaseQVGADallenorControl)page.CurrentFocusedControl).CurrentFocusedControl).Name);
                Assert.Equal("5.0", Find<ControllerWritableLabel>(page, "cwl_CompA").Text);
            }
        }

        [Fact]
        public void StopFlowThatCannotReachTheServerSaysSo()
        {
            // The server is closed right after the plug-in is built, so the Stop flow call has
            // nothing to reach.
            SoapStandIn service = new SoapStandIn();
            LoadPlugins();
            SystemInterface plugin = Plugin(service);
            service.Dispose();
            string message = null;
            // The first label of the box that opens holds its text, and the green key closes the
            // box.
            WhileOpen<ControllerMessageBox>(box =>
            {
                message = box.Controls.OfType<Label>().First().Text;
                box.KeyPressGreenCircle();
            }, () => plugin.MainMenuItem.MenuItems.Cast<BaseMenuItem>().Single(i => i.Text == "Stop flow").Selected = true);
            Assert.Equal("Connection error", message);
        }

        [Fact]
        public void AConnectionErrorReportedAfterThePageHasGoneIsDropped()
        {
            // As the console exits: its window goes, then Mono aborts the polling thread, which
            // reports a connection error from its catch.
            using (SoapStandIn service = new SoapStandIn())
            {
                LoadPlugins();
                SystemControl page = (SystemControl)Plugin(service).MainMenuItem.MainControl;
                using (Form form = new Form())
                {
                    // Disposing the form at the end of this block takes the page's window with it.
                    form.Controls.Add(page);
                    form.Show();
                }
                Exception error = null;
                // HandleConnectionError is not public, so it is invoked by reflection from a
                // thread of its own. Reflection wraps a thrown exception, and any exception caught
                // here fails the test.
                Thread polling = new Thread(() =>
                {
                    try
                    {
                        typeof(UpdatingPageControl).GetMethod("HandleConnectionError", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new object[] { "Connection error" });
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                });
                polling.Start();
                polling.Join();
                Assert.Null(error);
            }
        }

        [Fact]
        public void StartupWizardTakesItsPagesFromThePluginsAndSendsTheEditedSettings()
        {
            using (SoapStandIn service = new SoapStandIn())
            {
                service.Answers["GetDetectorsInfo"] = DetectorsOn;
                LoadPlugins();
                // With only the System assembly loaded, the wizard has just its own
                // MiscSysStartupEqu page.
                Assert.Equal(new[] { "MiscSysStartupEqu" }, new SysStartupWizardForm().Pages.Select(p => p.Name));

                LoadPlugins("SM", "BSM");
                // Answers are keyed by instrument ID, so GetStartupXml returns each instrument's
                // own settings.
                service.Answers["GetStartupXml/ACQ-SM#S20001"] = "<Startup><PrimeWeakWash>false</PrimeWeakWash><PrimeStrongWash>false</PrimeStrongWash><SampleTemperature>10.0</SampleTemperature><LampOn>true</LampOn></Startup>";
                service.Answers["GetStartupXml/ACQ-BSM#B10001"] = "<Startup><PrimeA1>true</PrimeA1><PrimeTime>1.0</PrimeTime><FinalFlowRate>0.5</FinalFlowRate>"
                    + "<FinalSolventA>1</FinalSolventA><FinalSolventB>1</FinalSolventB><FinalCompositionA>95.0</FinalCompositionA></Startup>";
                service.Answers["SystemStartup"] = "true";
                SystemInterface plugin = Plugin(service);
                BaseMenuItem startup = plugin.MainMenuItem.MenuItems.Cast<BaseMenuItem>().Single(i => i.Text == "System startup");

                string[] pages = null;
                WhileOpen<SysStartupWizardForm>(wizard =>
                {
                    pages = wizard.Pages.Select(p => p.Name).ToArray();
                    // Strong wash, the first page's first field, ticked with a key.
                    wizard.KeyPressNumber(1);
                    // Moves page by page with the green key until the BSM equilibration page is
                    // shown.
                    while (wizard.Pages.CurrentPage.Name != "BSMSysStartupEqu")
                        wizard.KeyPressGreenCircle();
                    // Flow rate, the page's first field: 2 mL/min.
                    wizard.KeyPressNumber(2);
                    wizard.KeyPressGreenCircle();
                    // Further green keys go through the remaining pages until Finish closes the
                    // wizard.
                    while (wizard.Visible)
                        wizard.KeyPressGreenCircle();
                }, () => startup.Selected = true);

                // The pages come from the plug-ins in this order, with System's own page last.
                Assert.Equal(new[] { "SMSysStartupPrime", "BSMSysStartupPrime", "SMSysStartupCharVol", "SMSysStartupEqu", "BSMSysStartupEqu", "MiscSysStartupEqu" }, pages);
                // Exactly one SystemStartup call, carrying the system name and the edited settings
                // as an XML string with one section per instrument type.
                XmlElement sent = service.CallsOf("SystemStartup").Single();
                Assert.Equal("LC1", sent["systemname"].InnerText);
                XmlDocument settings = new XmlDocument();
                settings.LoadXml(sent["controlsxml"].InnerText);
                // Key 2 on the flow field gives 2.000, the SM's sample temperature keeps the
                // server's 10.0, and key 1 ticked strong wash.
                Assert.Equal("2.000", settings.SelectSingleNode("StartupSettings/ACQ-BSM/Startup/FinalFlowRate").InnerText);
                Assert.Equal("10.0", settings.SelectSingleNode("StartupSettings/ACQ-SM/Startup/SampleTemperature").InnerText);
                Assert.Equal("true", settings.SelectSingleNode("StartupSettings/ACQ-SM/Startup/PrimeStrongWash").InnerText);

                // The next opening starts on the first page, shown and with the keys, with the
                // server's settings of that opening, and Finish sends them.
                service.Answers["GetStartupXml/ACQ-BSM#B10001"] = service.Answers["GetStartupXml/ACQ-BSM#B10001"].Replace("0.5", "0.7");
                string[] shown = null;
                bool ticked = true;
                WhileOpen<SysStartupWizardForm>(wizard =>
                {
                    // The page shown, the header, and the page that has the keys.
                    shown = wizard.Controls.OfType<WizardPageControl>().Where(p => p.Visible).Select(p => p.Name)
                        .Concat(wizard.Controls.Find("lbl_WizardName", true).Select(l => l.Text)).Concat(new[] { wizard.ActiveControl.Name }).ToArray();
                    // The box ticked in the first opening must be unticked again, because the
                    // settings are read anew from the server.
                    ticked = Find<ControllerCheckBox>(wizard, "ccb_StrongWash").Checked;
                    while (wizard.Visible)
                        wizard.KeyPressGreenCircle();
                }, () => startup.Selected = true);
                Assert.Equal(new[] { "SMSysStartupPrime", "System startup (1 of 6)", "SMSysStartupPrime" }, shown);
                Assert.False(ticked);
                settings.LoadXml(service.CallsOf("SystemStartup").Last()["controlsxml"].InnerText);
                // The second Finish sends the server's new 0.7 untouched and strong wash as false.
                Assert.Equal("0.7", settings.SelectSingleNode("StartupSettings/ACQ-BSM/Startup/FinalFlowRate").InnerText);
                Assert.Equal("false", settings.SelectSingleNode("StartupSettings/ACQ-SM/Startup/PrimeStrongWash").InnerText);

                // Cancel (the red key on the first page) sends nothing.
                WhileOpen<SysStartupWizardForm>(wizard => wizard.KeyPressRedSquare(), () => startup.Selected = true);
                // Still two calls, because cancelling sent no third one.
                Assert.Equal(2, service.CallsOf("SystemStartup").Count);
            }
        }

        [Fact]
        public void FlowEditSendsTheEnteredValuesOnlyWhenConfirmed()
        {
            using (SoapStandIn service = new SoapStandIn())
            {
                service.Answers["GetDetectorsInfo"] = DetectorsOn;
                LoadPlugins();
                Plugin(service);
                XmlDocument system = new XmlDocument();
                system.LoadXml(SystemXml);
                // A BSM strip on its own, given the same system document.
                BSMSystemControl strip = new BSMSystemControl();
                strip.InitializeSystem(system.DocumentElement);

                // A line chosen alone is a change: the status doesn't take it back while it is
                // pending, and leaving the strip asks and sends it.
                ControllerSelectorLabel lineA = Find<ControllerSelectorLabel>(strip, "csl_PumpAStatus");
                ((IWritableControl)lineA).Focused = true;
                lineA.SetControlValue(2);
                lineA.AcceptControlValueChange();
                lineA.Selection = 0;
                Assert.Equal("A2", lineA.Text);
                // Taking the focus off the strip asks to send the change. The green key confirms,
                // and SetFlowParameters goes out with solventA 2.
                WhileOpen<ControllerMessageBox>(box => box.KeyPressGreenCircle(), () => ((IWritableControl)strip).Focused = false);
                Assert.True(PumpUntil(() => service.CallsOf("SetFlowParameters").Count == 1));
                Assert.Equal("2", service.CallsOf("SetFlowParameters").Single()["solventA"].InnerText);

                ControllerWritableLabel flow = Find<ControllerWritableLabel>(strip, "cwl_FlowStatus");
                flow.SetControlValue(2);
                flow.AcceptControlValueChange();
                // %A 9 makes %B 91.
                ControllerWritableLabel compositionA = Find<ControllerWritableLabel>(strip, "cwl_CompA");
                // %B is 100 minus %A, so %A 9 gives %B 91.
                compositionA.SetControlValue(9);
                compositionA.AcceptControlValueChange();
                ControllerSelectorLabel lineB = Find<ControllerSelectorLabel>(strip, "csl_PumpBStatus");
                lineB.SetControlValue(2);
                lineB.AcceptControlValueChange();

                // ApplyChanges asks first. The red key declines and nothing more is sent, while
                // the green key sends every pending value in one call.
                WhileOpen<ControllerMessageBox>(box => box.KeyPressRedSquare(), () => strip.ApplyChanges(true));
                Assert.Single(service.CallsOf("SetFlowParameters"));

                WhileOpen<ControllerMessageBox>(box => box.KeyPressGreenCircle(), () => strip.ApplyChanges(true));
                Assert.True(PumpUntil(() => service.CallsOf("SetFlowParameters").Count == 2));
                XmlElement sent = service.CallsOf("SetFlowParameters").Last();
                // The parameters in order: system name, flow 2, %A 9, %B 91, line A 2, line B 2.
                Assert.Equal(new[] { "LC1", "2", "9", "91", "2", "2" },
                    new[] { "systemname", "flowRate", "compositionA", "compositionB", "solventA", "solventB" }.Select(p => sent[p].InnerText));
            }
        }
    }
}

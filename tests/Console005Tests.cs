/*
 * End-to-end tests of the console program. TUVInterface stands in the place of the detector's page
 * plug-in. A SOAP listener on loopback answers SystemUtility.asmx calls through a real
 * SystemUtilityCom. Start runs the console's entry point while a Windows Forms timer plays a list
 * of Steps on forms as they become ready. The constructor finds a free port, writes it as
 * HostIPAddress, starts the listener and its background Serve thread, registers this assembly as
 * the loaded "TUV" assembly and resets TUVInterface's static counters. Serve records every call in
 * calls, which tests compare with the expected sequence once the console has closed. Press sends
 * key messages straight to a control's WndProc.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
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
using Microsoft.Win32;
using Xunit;

namespace ElveZa
{
    /// <summary>
    /// The plug-in of a detector (type ACQ-TUV) as the console finds it: ElveZa.TUVInterface, built
    /// with the host address. Each new one reports the next of Statuses.
    /// </summary>
    public class TUVInterface : InstrumentPageInterface
    {
        /// <summary>
        /// Statuses and Created are static and shared by all tests, so the test constructor clears
        /// them; Created is the index of the next interface to be built.
        /// </summary>
        public static List<CurrentStatus> Statuses = new List<CurrentStatus>();
        public static int Created;
        private CurrentStatus status;

        public TUVInterface(string ipaddress) : base(ipaddress)
        {
            // An interface built after the list runs out gets a default CurrentStatus; with two
            // statuses, the third interface built would get the default.
            status = Created < Statuses.Count ? Statuses[Created] : default(CurrentStatus);
            Created++;
            // Created is raised first, so the first interface is named TUVPage1 and TUV1, which is
            // what the menu assertions expect.
            PageControlInstance = new UpdatingPageControl { Name = "TUVPage" + Created };
            MainMenuItem.MainControl = (BasePageControl)PageControlInstance;
            MainMenuItem.Text = "TUV" + Created;
            MainMenuItem.MenuItems.Add(new BaseMenuItem { Text = "Lamp" });
        }

        public override CurrentStatus ShortStatus
        {
            get { return status; }
        }
    }
}

namespace ElveZa.Tests
{
    public class Console005Tests : IDisposable
    {
        /// <summary>
        /// Both namespaces are used to find the Body element and the call's argument elements;
        /// tempuri.org is the default namespace of an ASMX service.
        /// </summary>
        private const string SoapNamespace = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string ServiceNamespace = "http://tempuri.org/";

        private TestInstall install = new TestInstall("SystemUtility");
        private HttpListener listener = new HttpListener();
        private SystemUtilityCom com = new SystemUtilityCom();
        /// <summary>
        /// Written by the Serve thread under a lock and read by the tests only after Start returns.
        /// </summary>
        private List<string> calls = new List<string>();

        /// <summary>The settings file beside the console program.</summary>
        private static readonly string Settings = Path.Combine(Path.GetDirectoryName(new Uri(typeof(MainForm).Assembly.CodeBase).LocalPath), "settings.txt");

        /// <summary>
        /// Serves SystemUtility.asmx on loopback, the port given by HostIPAddress, by SOAP over the
        /// SystemUtilityCom the service calls (other services are not found: a System page
        /// plug-in beside the console stays offline).
        /// </summary>
        public Console005Tests()
        {
            // Port 0 lets the system choose a free port; the socket is stopped at once so
            // HttpListener can take that port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string host = "127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            // Mono keeps the key that the console's Registry.GetValue opened, and with it the key's
            // folder, which TestRegistry.Reset has removed: it is made again before writing.
            Directory.CreateDirectory(Path.Combine(TestRegistry.Root, "LocalMachine", "dallenor", "configuration"));
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"DALLENOR\Configuration"))
                key.SetValue("HostIPAddress", host);
            // Only paths under ICSWebServices reach Serve, and there every service but
            // SystemUtility.asmx gets a 404.
            listener.Prefixes.Add("http://" + host + "/ICSWebServices/");
            listener.Start();
            // A background thread, so a listener still waiting does not keep the test process
            // alive.
            new Thread(Serve) { IsBackground = true }.Start();
            // The detector's plug-in is this assembly, as if the console had loaded TUVControl.dll.
            BaseForm.LoadedAssemblies["TUV"] = typeof(TUVInterface).Assembly;
            TUVInterface.Statuses.Clear();
            TUVInterface.Created = 0;
        }

        public void Dispose()
        {
            // Closing the listener ends Serve: the waiting GetContext throws HttpListenerException
            // and the loop returns.
            listener.Close();
            // Removes alternate_navigation so the next test starts with the default menu.
            File.Delete(Settings);
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                if (!context.Request.Url.AbsolutePath.EndsWith("/SystemUtility.asmx"))
                {
                    context.Response.StatusCode = 404;
                    context.Response.Close();
                    continue;
                }
                XmlDocument request = new XmlDocument();
                request.Load(context.Request.InputStream);
                // The first child of the SOAP Body is the call, whose local name is the web
                // method's name.
                XmlElement call = (XmlElement)request.GetElementsByTagName("Body", SoapNamespace)[0].FirstChild;
                // Arguments are child elements of the call in the service namespace; a missing one
                // throws here.
                Func<string, string> arg = name => call[name, ServiceNamespace].InnerText;
                string result = null;
                // Only these two methods reach SystemUtilityCom; any other call is answered with
                // an empty response.
                if (call.LocalName == "GetAvailableSystems")
                    result = com.GetAvailableSystems(arg("lccserialnumber"));
                else if (call.LocalName == "InitializeSystem")
                    com.InitializeSystem(arg("lccserialnumber"), arg("systemname"));
                lock (calls)
                    calls.Add(call.LocalName + (call.LocalName == "InitializeSystem" ? " " + arg("systemname") : ""));
                // A null result, as from InitializeSystem, gives an empty response element;
                // otherwise the result string is escaped into <NameResult> text, so its XML
                // reaches the client as a string.
                string body = result == null ? "" : "<" + call.LocalName + "Result>" + SecurityElement.Escape(result) + "</" + call.LocalName + "Result>";
                byte[] response = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"" + SoapNamespace
                    + "\"><soap:Body><" + call.LocalName + "Response xmlns=\"" + ServiceNamespace + "\">" + body + "</" + call.LocalName + "Response></soap:Body></soap:Envelope>");
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.OutputStream.Write(response, 0, response.Length);
                context.Response.Close();
            }
        }

        /// <summary>A key as the keypad sends it: pressed and released on the focused control.</summary>
        private static void Press(Form form, Keys key)
        {
            Control target = form.ActiveControl ?? form;
            // WndProc is protected and takes the message by reference, so it is looked up on the
            // control's runtime type with a by-ref Message parameter.
            MethodInfo wndProc = target.GetType().GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(Message).MakeByRefType() }, null);
            // 0x100 and 0x101 are WM_KEYDOWN and WM_KEYUP, each with the key code as wParam.
            foreach (int message in new[] { 0x100, 0x101 })
                wndProc.Invoke(target, new object[] { Message.Create(target.Handle, message, (IntPtr)key, IntPtr.Zero) });
        }

        /// <summary>What the user does once a form is open and ready.</summary>
        private class Step
        {
            public Func<Form, bool> Ready;
            public Action<Form> Act;
        }

        private static Step On<T>(Action<T> act, Func<T, bool> ready = null) where T : Form
        {
            // A step is ready only for a form of type T that also passes ready, when one is given.
            return new Step { Ready = f => f is T && (ready == null || ready((T)f)), Act = f => act((T)f) };
        }

        /// <summary>
        /// Starts the console as its users do (its entry point) and takes the steps in turn. A step
        /// runs after the timer's tick, so a dialog it opens does not hold back the ones after it;
        /// after 30 s every form is closed.
        /// </summary>
        private static void Start(params Step[] steps)
        {
            int step = 0;
            DateTime end = DateTime.Now.AddSeconds(30);
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 100;
            timer.Tick += (s, e) =>
            {
                // Only visible forms count, so a form built but not shown cannot take a step.
                Form[] forms = Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToArray();
                // At the deadline the open forms are closed newest first, so dialogs go before the
                // forms under them.
                if (DateTime.Now > end)
                    foreach (Form form in Enumerable.Reverse(forms))
                        form.Close();
                else if (step < steps.Length && forms.Any(steps[step].Ready))
                {
                    // One step per tick: with a 100 ms interval, a step never runs in the same
                    // tick as the one before it.
                    Form form = forms.First(steps[step].Ready);
                    Action<Form> act = steps[step++].Act;
                    // BeginInvoke lets the tick return before the step runs; a step that opens a
                    // modal dialog then blocks only itself, and the timer keeps ticking inside the
                    // dialog's loop.
                    form.BeginInvoke((Action)(() => act(form)));
                }
            };
            timer.Start();
            // The entry point takes no arguments and returns when the console's last form closes;
            // the timer was started on this thread, so its ticks run in the console's message
            // loop.
            typeof(MainForm).Assembly.EntryPoint.Invoke(null, null);
            timer.Dispose();
            // Fails if any step's form never became ready before the console closed.
            Assert.Equal(steps.Length, step);
        }

        private static IBaseMenu Menu(MainForm form)
        {
            return form.Controls.OfType<IBaseMenu>().Single();
        }

        private static int MenuSelection(MainForm form)
        {
            // The selection is read from the BaseMenuPanel that is the menu's first child control.
            return ((BaseMenuPanel)((Control)Menu(form)).Controls[0]).Selection;
        }

        private static Control VisiblePage(MainForm form)
        {
            // Null when no page is visible.
            return form.Controls.OfType<BasePageControl>().SingleOrDefault(c => c.Visible);
        }

        private static void Close(Form form)
        {
            form.Close();
        }

        [Fact]
        public void StartsWithTheOnlySystemAndShowsTheMostUrgentStatus()
        {
            TestInstall.AddSystem("System=LC1 Machine=PC 1=ACQ-TUV#T1 2=ACQ-TUV#T2");
            // Priority 40 is taken as more urgent than 250: the status bar shows the second
            // interface's message, in red, with the LED flashing red.
            TUVInterface.Statuses.Add(new CurrentStatus { Priority = 250, Message = "Lamp warming up" });
            TUVInterface.Statuses.Add(new CurrentStatus { Priority = 40, Message = "Lamp failed" });
            string[] menu = null;
            Label status = null;
            ControllerPictureBox led = null;

            Start(On<MainForm>(form =>
            {
                SystemStatusBar bar = form.Controls.OfType<SystemStatusBar>().Single();
                status = bar.Controls.OfType<Label>().Single();
                led = bar.Controls.OfType<ControllerPictureBox>().Single();
                menu = MainForm.InstrumentInterfaces.Cast<IInstrumentPageInterface>().Select(i => i.MainMenuItem.Text).ToArray();
                form.Close();
            }, form => form.Controls.OfType<SystemStatusBar>().Single().Controls.OfType<Label>().Single().Text != ""));

            Assert.Equal("LC1", MainForm.SystemName);
            // With only one system the console asks nothing and joins LC1 straight after listing
            // the systems.
            Assert.Equal(new[] { "GetAvailableSystems", "InitializeSystem LC1" }, calls);
            Assert.True(InstrCom.SystemRemote.ContainsKey("LC1"));
            // Filtered to TUV because the menu also holds items that are not detector pages.
            Assert.Equal(new[] { "TUV1", "TUV2" }, menu.Where(text => text.StartsWith("TUV")));
            Assert.Equal("Lamp failed", status.Text);
            Assert.Equal(Color.Red, status.ForeColor);
            Assert.True(led.ReferenceValueExists((int)LEDState.FlashingRed));
        }

        [Fact]
        public void AsksWhichOfSeveralSystemsAndTakesTheLastOneWhenTheTimeRunsOut()
        {
            TestInstall.AddSystem("System=LCA Machine=PC 1=ACQ-TUV#T1");
            TestInstall.AddSystem("System=LCB Machine=PC 1=ACQ-TUV#T2");
            string[] listed = null;

            Start(On<SystemSetupForm>(choice =>
            {
                listed = choice.Controls.OfType<ListBox>().Single().Items.Cast<string>().ToArray();
                // Down then Return picks the second listed system.
                Press(choice, Keys.Down);
                Press(choice, Keys.Return);
            }), On<MainForm>(Close));
            // Compared after sorting, since the order the form lists the systems in is not fixed.
            Assert.Equal(new[] { "LCA", "LCB" }, listed.OrderBy(name => name));
            Assert.Equal(listed[1], MainForm.SystemName);

            Start(On<SystemSetupForm>(choice =>
            {
                // With the countdown at 1 the form times out on its own, and the system chosen in
                // the first run, listed[1], is taken and joined again.
                choice.Countdown = 1;
            }), On<MainForm>(Close));
            Assert.Equal(listed[1], MainForm.SystemName);
            Assert.Equal("InitializeSystem " + listed[1], calls.Last());
        }

        [Fact]
        public void WithoutASystemAsksToConfigureOneAndCloses()
        {
            string message = null;

            Start(On<ControllerMessageBox>(box =>
            {
                message = box.Controls.OfType<Label>().First().Text;
                Press(box, Keys.Return);
            }));

            Assert.Contains("Configure a system", message);
            // Without a system, InitializeSystem is never called and no MainForm is left open.
            Assert.Equal(new[] { "GetAvailableSystems" }, calls);
            Assert.Empty(Application.OpenForms.OfType<MainForm>());
        }

        [Fact]
        public void KeysMoveThroughTheMenuAndOpenAPage()
        {
            TestInstall.AddSystem("System=LC1 Machine=PC 1=ACQ-TUV#T1 2=ACQ-TUV#T2");
            List<object> seen = new List<object>();
            MainForm main = null;
            string secondPage = null;

            Start(On<MainForm>(form =>
            {
                main = form;
                seen.Add(Menu(form).GetType());
                seen.Add(MenuSelection(form));
                // Right moves the menu from item 0 to item 1, the second TUV page.
                Press(form, Keys.Right);
                seen.Add(MenuSelection(form));
                secondPage = ((IInstrumentPageInterface)MainForm.InstrumentInterfaces[1]).MainMenuItem.MainControl.Name;
                // Return shows the selected page and opens its pop-up menu.
                Press(form, Keys.Return);
            }), On<PopUpMenu>(popup =>
            {
                seen.Add(VisiblePage(main).Name);
                Press(popup, Keys.Escape);
            }), On<MainForm>(form =>
            {
                // A second Return after the pop-up closed must open it again, which shows the keys
                // are back on the menu.
                Press(form, Keys.Return);
            }), On<PopUpMenu>(popup =>
            {
                Press(popup, Keys.Escape);
            }), On<MainForm>(form =>
            {
                // The keys come back to the menu each time a pop-up closes.
                seen.Add(((Control)Menu(form)).ContainsFocus);
                Press(form, Keys.Left);
                seen.Add(MenuSelection(form));
                form.Close();
            }));

            // Expected: the plain BaseMenu, selection 0 then 1, the second page visible under the
            // pop-up, focus back on the menu, and selection 0 after Left.
            Assert.Equal(new object[] { typeof(BaseMenu), 0, 1, secondPage, true, 0 }, seen);
            Assert.StartsWith("TUVPage", secondPage);
        }

        [Fact]
        public void AlternateNavigationShowsEntersAndLeavesAPageWithTheArrows()
        {
            TestInstall.AddSystem("System=LC1 Machine=PC 1=ACQ-TUV#T1 2=ACQ-TUV#T2");
            List<object> seen = new List<object>();

            // alternate_navigation=true makes the console build BaseMenu2 instead of BaseMenu.
            File.WriteAllText(Settings, "alternate_navigation=true");
            Start(On<MainForm>(form =>
            {
                BaseMenu2 menu = (BaseMenu2)Menu(form);
                Press(form, Keys.Right);
                seen.Add(MenuSelection(form));
                Press(form, Keys.Down);
                // Down enters the page: MenuSelected turns false and the selected page is shown.
                seen.Add(menu.MenuSelected);
                seen.Add(VisiblePage(form).Name);
                // Escape leaves the page and gives the keys back to the menu.
                Press(form, Keys.Escape);
                seen.Add(menu.MenuSelected);
                Press(form, Keys.Left);
                seen.Add(MenuSelection(form));
                form.Close();
            }));

            Assert.Equal(new object[] { 1, false, ((IInstrumentPageInterface)MainForm.InstrumentInterfaces[1]).MainMenuItem.MainControl.Name, true, 0 }, seen);
        }
    }
}

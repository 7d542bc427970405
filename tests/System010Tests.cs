/*
 * xUnit tests that each join a fresh system to the server through Join and then drive it only
 * through the SystemCom methods a console would call. The tests check results by parsing the
 * returned XML strings: control pages, SM and instrument status, detector info, defaults and
 * startup settings. InstrCom.SystemRemote is static and shared by all tests. Join and Dispose both
 * reset it, and each test uses its own system name, so tests don't see each other's systems.
 * Startup and prep run in the background, so those tests poll with WaitFor instead of asserting at
 * once.
 */
using System;
using System.IO;
using System.Threading;
using System.Xml;
using ElveZa.Remote;
using Xunit;

namespace ElveZa.Tests
{
    public class System010Tests : IDisposable
    {
        /// <summary>
        /// An installation with the System device's data files and a detector type among the web
        /// services, the system saved and joined to a server that has joined no other (the same
        /// instrument IDs are in the systems of other tests), and its SystemCom. Each test uses its
        /// own system name, as the InstrCom systems stay for the process.
        /// </summary>
        private static SystemCom Join(string consoleArgs)
        {
            InstrCom.SystemRemote = null;
            TestInstall install = new TestInstall("System", "SystemUtility", "ACQ-TUV");
            string data = AppDomain.CurrentDomain.BaseDirectory;
            foreach (string file in new[] { "DallenorSystem-LCCConfig.xml", "DallenorSystem-LCCDefaults.xml" })
                install.WriteHtml(file, File.ReadAllText(Path.Combine(data, file)));
            File.Copy(Path.Combine(data, "DallenorComponents.xml"), Path.Combine(install.Root, "bin", "DallenorComponents.xml"));
            // The server reads its supported types once; read this installation's.
            InstrCom.SupportedInstrumentTypes.Clear();
            TestInstall.AddSystem(consoleArgs);
            // The system name is taken from the first console argument after the "System=" prefix.
            // For example, "System=S-STATUS Machine=PC ..." gives "S-STATUS". The arguments must
            // therefore start with that prefix.
            new SystemUtilityCom().InitializeSystem("SN1", consoleArgs.Split(' ')[0].Substring("System=".Length));
            return new SystemCom();
        }

        /// <summary>
        /// xUnit disposes the class instance after each test, so every test leaves the shared
        /// server reference unset even if it fails.
        /// </summary>
        public void Dispose()
        {
            InstrCom.SystemRemote = null;
        }

        /// <summary>
        /// Parses a returned string and hands back its root element. An empty or malformed string
        /// throws, which is why empty results are compared as raw strings instead.
        /// </summary>
        private static XmlElement Xml(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            return doc.DocumentElement;
        }

        /// <summary>
        /// The path is relative to the root element from Xml, so the root must hold a Page child.
        /// For example, Control(page, "cwl_FlowStatus", "Text") reads
        /// Page/ControlsState/cwl_FlowStatus/Text. A missing node makes InnerText throw, which
        /// fails the test.
        /// </summary>
        private static string Control(XmlElement page, string control, string property)
        {
            return page.SelectSingleNode("Page/ControlsState/" + control + "/" + property).InnerText;
        }

        /// <summary>
        /// Polls every 200 ms until the condition holds or the deadline passes, so 15 seconds
        /// allows about 75 polls. The condition is checked once more in the assert, so it must be
        /// fine to evaluate repeatedly.
        /// </summary>
        private static void WaitFor(Func<bool> condition, int seconds)
        {
            for (DateTime end = DateTime.Now.AddSeconds(seconds); !condition() && DateTime.Now < end; )
                Thread.Sleep(200);
            Assert.True(condition());
        }

        [Fact]
        public void StatusShowsInstrumentValuesAndRunTimeWhileInjecting()
        {
            SystemCom com = Join("System=S-STATUS Machine=PC 1=ACQ-BSM#B10001 2=ACQ-SM#S20001 3=ACQ-TUV#T40001");
            IRemote remote = InstrCom.SystemRemote["S-STATUS"];
            ((IRemoteBSM)remote.GetRemoteInterface("ACQ-BSM")).SetFlow(0.5f, 80f, 20f, Solvents.Line1, Solvents.Line2);

            XmlElement page = Xml(com.GetControlStatusXml("S-STATUS"));
            Assert.Equal("0.500", Control(page, "cwl_FlowStatus", "Text"));
            Assert.Equal("20.0", Control(page, "cwl_CompB", "Text"));
            Assert.Equal("1", Control(page, "csl_PumpBStatus", "Selection"));
            Assert.Equal("900", Control(page, "crl_PressureStatus", "Text"));
            Assert.Equal("psi", Control(page, "cl_PressureUnits", "Text"));
            Assert.Equal("22.0", Control(page, "crl_ColumnTempStatus", "Text"));
            Assert.Equal("True", Control(page, "crl_ColumnTempStatus", "Visible"));
            Assert.Equal("22.0", Control(page, "crl_SampleTempStatus", "Text"));
            // Before any injection the run-time control is hidden.
            Assert.Equal("False", Control(page, "crt_RunTime", "Visible"));
            Assert.Equal("false", page.SelectSingleNode("Page/GeneralStatus/SMOffline").InnerText);

            // An injection of 3 with RunTime 10 makes the run-time control visible with maximum
            // 10, leaves 2 injections remaining, and puts the SM in the Running state.
            remote.GetRemoteInterface("ACQ-SM").DoCommand("<Inject><Injections>3</Injections><RunTime>10</RunTime></Inject>");
            page = Xml(com.GetControlStatusXml("S-STATUS"));
            Assert.Equal("True", Control(page, "crt_RunTime", "Visible"));
            Assert.Equal("10", Control(page, "crt_RunTime", "MaximumValue"));
            Assert.Equal("2", Control(page, "crl_InjectsRemaining", "Text"));
            Assert.Equal("Running", Xml(com.GetSMStatusXml("S-STATUS"))["State"].InnerText);

            XmlElement detectors = Xml(com.GetDetectorsInfo("S-STATUS"));
            Assert.Equal("True", detectors["HasDetectors"].InnerText);
            // A TUV is present, so HasDetectors is True, but no lamp was switched on, so AllOn
            // stays False.
            Assert.Equal("False", detectors["AllOn"].InnerText);
        }

        [Fact]
        public void SetpointsShowInTheNextStatusAndExclusiveModulesAreLeftAlone()
        {
            SystemCom com = Join("System=S-SET Machine=PC 1=ACQ-BSM#B10001 2=ACQ-SM#S20001 3=ACQ-TUV#T40001");
            // Sets flow 1.2 with A at 60 and B at 40. The next status must show these values with
            // two decimal formats: flow to three places, composition to one.
            com.SetFlowParameters("S-SET", 1.2f, 60f, 40f, 2, 1);
            com.SetColumnTemp("S-SET", 35f);
            com.SetSampleTemp("S-SET", 8f);
            com.SetLamps("S-SET", true);

            XmlElement page = Xml(com.GetControlStatusXml("S-SET"));
            Assert.Equal("1.200", Control(page, "cwl_FlowStatus", "Text"));
            Assert.Equal("60.0", Control(page, "cwl_CompA", "Text"));
            Assert.Equal("1", Control(page, "csl_PumpAStatus", "Selection"));
            Assert.Equal("35.0", Control(page, "cwl_ColumnTempSetPoint", "Text"));
            Assert.Equal("8.0", Control(page, "cwl_SampleTempSetPoint", "Text"));
            XmlElement detectors = Xml(com.GetDetectorsInfo("S-SET"));
            Assert.Equal("True", detectors["AllOn"].InnerText);
            Assert.Equal("On", detectors["LightingState"].InnerText);

            // Stopping the pump drops the shown flow to 0.000. A sample setpoint of 0 is shown as
            // 0.0, not ignored.
            com.StopPump("S-SET");
            com.SetSampleTemp("S-SET", 0f);
            page = Xml(com.GetControlStatusXml("S-SET"));
            Assert.Equal("0.000", Control(page, "cwl_FlowStatus", "Text"));
            Assert.Equal("0.0", Control(page, "cwl_SampleTempSetPoint", "Text"));

            // Once the system is held exclusively, the following setpoints must have no effect.
            // Flow stays 0.000, the column setpoint stays 35.0 and the lamps stay on.
            InstrCom.SystemRemote["S-SET"].RemoteSystem.RequestExclusive();
            com.SetFlowParameters("S-SET", 0.9f, 50f, 50f, 1, 1);
            com.SetColumnTemp("S-SET", 50f);
            com.SetLamps("S-SET", false);
            page = Xml(com.GetControlStatusXml("S-SET"));
            Assert.Equal("0.000", Control(page, "cwl_FlowStatus", "Text"));
            Assert.Equal("35.0", Control(page, "cwl_ColumnTempSetPoint", "Text"));
            // The two exclusive flags differ in case, "true" for the BSM and "True" for the
            // system, and are compared exactly.
            Assert.Equal("true", page.SelectSingleNode("Page/GeneralStatus/BSMExclusive").InnerText);
            Assert.Equal("True", page.SelectSingleNode("Page/GeneralStatus/Exclusive").InnerText);
            Assert.Equal("True", Xml(com.GetDetectorsInfo("S-SET"))["AllOn"].InnerText);
        }

        [Fact]
        public void ColumnManagerTakesTheColumnTemperatureFromTheSM()
        {
            SystemCom com = Join("System=S-CM Machine=PC 1=ACQ-BSM#B10001 2=ACQ-SM#S20001 3=ACQ-CM#C30001");
            // With a column manager in the system, the column setpoint goes to the CM. The SM's
            // own setpoint stays 0.0 and its column-temperature status is hidden.
            com.SetColumnTemp("S-CM", 45f);

            Assert.Equal("45.0", Xml(com.GetInstrumentStatusXml("S-CM", "ACQ-CM#C30001"))["ColumnTemperatureSetPoint"].InnerText);
            XmlElement page = Xml(com.GetControlStatusXml("S-CM"));
            Assert.Equal("False", Control(page, "crl_ColumnTempStatus", "Visible"));
            Assert.Equal("0.0", Xml(com.GetSMStatusXml("S-CM"))["ColumnTempSetPointDegC"].InnerText);
            XmlElement range = Xml(com.GetPageControlDefaultsXml("S-CM", "SystemControl"));
            // The page's column range minimum is 4 here, against 20 in the system without a CM
            // checked in the page-defaults test.
            Assert.Equal("4", range.SelectSingleNode("Control[@name='cwl_ColumnTempSetPoint']/Property[@name='Minimum']").InnerText);
        }

        [Fact]
        public void SystemPrepHoldsTheSystemUntilTheModulesAreIdle()
        {
            SystemCom com = Join("System=S-PREP Machine=PC 1=ACQ-BSM#B10001 2=ACQ-SM#S20001");
            IRemote remote = InstrCom.SystemRemote["S-PREP"];
            // Right after the call the system is exclusive and both modules are busy. The test
            // then waits up to 15 seconds for the hold to end and expects the BSM idle.
            com.SystemPrep("S-PREP", 3);

            Assert.True(remote.RemoteSystem.IsExclusive);
            Assert.False(remote.GetRemoteInterface("ACQ-BSM").IsIdle);
            Assert.False(remote.GetRemoteInterface("ACQ-SM").IsIdle);
            WaitFor(() => !remote.RemoteSystem.IsExclusive, 15);
            Assert.True(remote.GetRemoteInterface("ACQ-BSM").IsIdle);
        }

        [Fact]
        public void StartupRunsOnTheModulesWithTheGivenSettings()
        {
            SystemCom com = Join("System=S-START Machine=PC 1=ACQ-BSM#B10001 2=ACQ-SM#S20001 3=ACQ-TUV#T40001");
            // As in a server where no form manager was loaded yet: the console asks for the
            // startup settings, then starts.
            ElveZa.CommonForms.Globals.Remote = null;
            // Each module's startup settings are fetched, edited, and sent back inside an element
            // named after the module type.
            XmlElement sm = Xml(com.GetStartupXml("S-START", "ACQ-SM#S20001"));
            XmlElement bsm = Xml(com.GetStartupXml("S-START", "ACQ-BSM#B10001"));
            sm["ColumnTemperature"].InnerText = "40.0";
            bsm["FinalFlowRate"].InnerText = "0.8";
            Assert.True(com.SystemStartup("S-START", "<StartupSettings><ACQ-SM>" + sm.OuterXml + "</ACQ-SM><ACQ-BSM>" + bsm.OuterXml + "</ACQ-BSM></StartupSettings>"));

            IRemote remote = InstrCom.SystemRemote["S-START"];
            // Startup runs in the background, so the test waits up to 30 seconds for the edited
            // final flow 0.8 to show as 0.800.
            WaitFor(() => Xml(com.GetControlStatusXml("S-START")).SelectSingleNode("Page/ControlsState/cwl_FlowStatus/Text").InnerText == "0.800", 30);
            Assert.Equal("40.0", Xml(com.GetSMStatusXml("S-START"))["ColumnTempSetPointDegC"].InnerText);
            Assert.Equal("On", Xml(com.GetInstrumentStatusXml("S-START", "ACQ-TUV#T40001"))["Lamp"].InnerText);
            // The system is still in its startup operation when the final flow is reached.
            Assert.Equal(ExclusiveOperationState.Startup, remote.RemoteSystem.ExclusiveOperation);

            XmlElement controls = Xml(com.GetDefaultControlsXml("S-START"));
            Assert.Equal("10", controls["SysStartupPrimeSyringes"]["cwl_Cycles"].InnerText);
            Assert.Equal("95", controls["SysStartupEquToMethod"]["cwl_CompA"].InnerText);
            // The default controls follow the edited column temperature of 40, while the other
            // startup pages keep their own defaults.
            Assert.Equal("40", controls["SysStartupEquToMethod"]["cwl_ColumnTempSetPoint"].InnerText);
            Assert.Equal("15", controls["SysStartupCharVol"]["crl_NeedleSize"].InnerText);
        }

        [Fact]
        public void StartupOfAnSMCountingPrimesSetsOnlyItsSystemAndShowsThoseCycles()
        {
            SystemCom com = Join("System=S-PRIMES Machine=PC 1=ACQ-BSM#B10001 2=ACQ-SM#S20001");
            // A second system with other serial numbers is joined under SN2 so that it can be
            // checked as untouched.
            TestInstall.AddSystem("System=S-OTHER Machine=PC 1=ACQ-BSM#B10002 2=ACQ-SM#S20002");
            new SystemUtilityCom().InitializeSystem("SN2", "S-OTHER");
            ElveZa.CommonForms.Globals.Remote = null;
            XmlElement sm = Xml(com.GetStartupXml("S-PRIMES", "ACQ-SM#S20001"));
            XmlElement primes = sm.OwnerDocument.CreateElement("Primes");
            primes.InnerText = "3";
            // The prime-cycle element is replaced by a Primes element holding 3. That count must
            // reappear as the prime page's cycle default.
            sm.ReplaceChild(primes, sm["PrimeStrongWashCycles"]);
            // The wrapper root is Startups here, StartupSettings in the earlier test, and both are
            // expected to succeed.
            Assert.True(com.SystemStartup("S-PRIMES", "<Startups><ACQ-SM>" + sm.OuterXml + "</ACQ-SM></Startups>"));
            // Meanwhile another console asks for the other system's startup settings.
            com.GetStartupXml("S-OTHER", "ACQ-SM#S20002");

            WaitFor(() => Control(Xml(com.GetControlStatusXml("S-PRIMES")), "cwl_FlowStatus", "Text") == "0.500", 30);
            // Asking for the other system's settings during the startup must not put that system
            // into an exclusive operation.
            Assert.Equal(ExclusiveOperationState.None, InstrCom.SystemRemote["S-OTHER"].RemoteSystem.ExclusiveOperation);
            Assert.Equal("3", Xml(com.GetDefaultControlsXml("S-PRIMES"))["SysStartupPrimeSyringes"]["cwl_Cycles"].InnerText);
        }

        [Fact]
        public void StartupGivenOnlyTheBSMsSettingsStartsTheSMWithItsSavedOnes()
        {
            SystemCom com = Join("System=S-BSMONLY Machine=PC 1=ACQ-BSM#B10001 2=ACQ-SM#S20001 3=ACQ-TUV#T40001");
            ElveZa.CommonForms.Globals.Remote = null;
            XmlElement bsm = Xml(com.GetStartupXml("S-BSMONLY", "ACQ-BSM#B10001"));
            bsm["FinalFlowRate"].InnerText = "0.9";
            bsm["FinalCompositionA"].InnerText = "85.0";
            // Only the BSM's settings are sent. Its edited flow 0.9 and A 85.0 must show, while
            // the SM uses its saved column setpoint of 30.0 and the detector lamp is still turned
            // on.
            Assert.True(com.SystemStartup("S-BSMONLY", "<Startups><ACQ-BSM>" + bsm.OuterXml + "</ACQ-BSM></Startups>"));

            WaitFor(() => Control(Xml(com.GetControlStatusXml("S-BSMONLY")), "cwl_FlowStatus", "Text") == "0.900", 30);
            Assert.Equal("85.0", Control(Xml(com.GetControlStatusXml("S-BSMONLY")), "cwl_CompA", "Text"));
            Assert.Equal("30.0", Xml(com.GetSMStatusXml("S-BSMONLY"))["ColumnTempSetPointDegC"].InnerText);
            Assert.Equal("On", Xml(com.GetInstrumentStatusXml("S-BSMONLY", "ACQ-TUV#T40001"))["Lamp"].InnerText);
        }

        [Fact]
        public void PageDefaultsComeFromTheDefaultsFileAndTheInstruments()
        {
            SystemCom com = Join("System=S-PAGE Machine=PC 1=ACQ-BSM#B10001 2=ACQ-SM#S20001");
            XmlElement range = Xml(com.GetPageControlDefaultsXml("S-PAGE", "SystemControl"));
            // Without a column manager the column range is 20 to 90.
            Assert.Equal("20", range.SelectSingleNode("Control[@name='cwl_ColumnTempSetPoint']/Property[@name='Minimum']").InnerText);
            Assert.Equal("90", range.SelectSingleNode("Control[@name='cwl_ColumnTempSetPoint']/Property[@name='Maximum']").InnerText);

            XmlElement prime = Xml(com.GetPageControlDefaultsXml("S-PAGE", "SysStartupPrimeSyringes"));
            Assert.Equal("10", prime.SelectSingleNode("Control[@name='cwl_Cycles']/Property[@name='Value']").InnerText);
            Assert.Equal("true", prime.SelectSingleNode("Control[@name='ccb_PrimeA1']/Property[@name='Value']").InnerText);
            XmlElement equ = Xml(com.GetPageControlDefaultsXml("S-PAGE", "SysStartupEquToMethod"));
            Assert.Equal("1", equ.SelectSingleNode("Control[@name='csl_LampState']/Property[@name='Value']").InnerText);
            XmlElement charVol = Xml(com.GetPageControlDefaultsXml("S-PAGE", "SysStartupCharVol"));
            Assert.Equal("100", charVol.SelectSingleNode("Control[@name='crl_SampleSyringeSize']/Property[@name='Text']").InnerText);
            // An unknown page name returns an empty string rather than XML.
            Assert.Equal("", com.GetPageControlDefaultsXml("S-PAGE", "NoSuchPage"));

            // GetConfigXml answers for an instrument ID and returns an empty string for a system
            // name.
            Assert.Contains("<ColumnHeater>true</ColumnHeater>", com.GetConfigXml("ACQ-SM#S20001"));
            Assert.Equal("", com.GetConfigXml("S-PAGE"));
        }
    }
}

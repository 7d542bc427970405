/*
 * These tests build a device object derived from InstrCom against a test installation and check
 * what the base class makes from it. The installation holds a page configuration and a parameter
 * defaults document. The checks cover the page XML, resource lookup, status and property documents
 * of a simulated system, defaults editing and the supported types. The constructor writes both XML
 * files, adds system LC1 with three instruments, and clears the static SystemRemote and Systems so
 * every test starts from a server joined to no system. TestCom makes protected InstrCom members
 * readable (XD, XD_ParameterDefaults, Resources, PageControlType), and tests that need LC1 joined
 * call InitializeSystem first.
 */
using System.Collections.Generic;
using System.Xml;
using Xunit;

namespace ElveZa.Tests
{
    /// <summary>A device object as a plug-in derives it from InstrCom.</summary>
    public class TestCom : InstrCom
    {
        /// <summary>
        /// Names the file the test constructor writes; building a TestCom relies on InstrCom
        /// finding it, which is why the test that resets the installation expects construction to
        /// fail.
        /// </summary>
        protected override string PageConfigFilename
        {
            get { return "Test-LCCConfig.xml"; }
        }

        public string PageXml
        {
            get { return XD.OuterXml; }
        }

        /// <summary>
        /// Hides the base member with new only to make it public; the value is the base one, which
        /// the first test expects to be the &lt;Type&gt; of the page configuration, ACQ-SM.
        /// </summary>
        public new string PageControlType
        {
            get { return base.PageControlType; }
        }

        public XmlDocument Defaults
        {
            get { return XD_ParameterDefaults; }
        }

        public string Text(string name)
        {
            return Resources.GetString(name);
        }
    }

    public class Common004Tests
    {
        /// <summary>
        /// SupportedInstrumentTypesComeFromWebServicesFolder expects exactly these two names back,
        /// so they must stay in step with that test.
        /// </summary>
        private TestInstall install = new TestInstall("System", "SystemUtility");

        public Common004Tests()
        {
            // One element a line, as the forward-only reads of InstrCom need.
            install.WriteHtml("Test-LCCConfig.xml", "<LCCConfig>\n<Name>Test</Name>\n<Type>ACQ-SM</Type>\n<IcsToken/>\n<IcsResourceFilename/>\n<AssemblyName/>\n"
                + "<ParameterDefaultsFilename>Test-Defaults.xml</ParameterDefaultsFilename>\n</LCCConfig>");
            // Minimum carries override="true" and Maximum does not;
            // PageDefaultsAreReadAndOverriddenPropertiesKept relies on that difference, expecting
            // Maximum to change to 5 while Minimum stays 0 when asked for 1.
            install.WriteHtml("Test-Defaults.xml", "<ParameterDefaults><PageControl name=\"SystemControl\"><Control name=\"cwl_FlowStatus\">"
                + "<Property name=\"Maximum\">2</Property><Property name=\"Minimum\" override=\"true\">0</Property></Control></PageControl></ParameterDefaults>");
            // T49999 is the instrument that the status test expects to report IsOnLine False,
            // while B10001 reports True.
            TestInstall.AddSystem("System=LC1 Machine=PC 1=ACQ-SM#S20001 2=ACQ-BSM#B10001 3=ACQ-TUV#T49999");
            // A server that has joined no system yet (other tests join their own LC1).
            InstrCom.SystemRemote = null;
            // An empty InstrumentSystems, so no system added by another test is still known to the
            // server.
            InstrCom.Systems = new InstrumentSystems();
        }

        [Fact]
        public void ConstructorBuildsPageXmlFromPageConfiguration()
        {
            TestCom com = new TestCom();
            Assert.Equal("ACQ-SM", com.PageControlType);
            XmlDocument page = new XmlDocument();
            page.LoadXml(com.PageXml);
            XmlNode status = page.SelectSingleNode("/InstrumentPageState/Page/GeneralStatus");
            // The order matters: Assert.Equal compares the child names of GeneralStatus in
            // document order.
            Assert.Equal(new[] { "Offline", "Exclusive", "Error", "StatusMessage" }, Names(status));
            Assert.NotNull(page.SelectSingleNode("/InstrumentPageState/Page/ControlsState"));
            // The page configuration names no resource assembly: a string reads back as its key.
            Assert.Equal("Title", com.Text("Title"));
        }

        [Fact]
        public void MissingPageConfigurationFailsTheDevice()
        {
            // After the reset the page configuration written by the constructor is no longer
            // found, and the FileNotFoundException comes out of the TestCom constructor.
            TestRegistry.Reset();
            Assert.Throws<System.IO.FileNotFoundException>(() => new TestCom());
        }

        [Fact]
        public void InstrumentStatusAndPropertiesOfSimulatedSystem()
        {
            // LC1 must be joined before any of the status or property calls below can answer for
            // its instruments.
            new SystemUtilityCom().InitializeSystem("SN1", "LC1");
            TestCom com = new TestCom();

            XmlDocument status = new XmlDocument();
            status.LoadXml(com.GetInstrumentStatusXml("LC1", "ACQ-BSM#B10001"));
            Assert.Equal("0.000", status.DocumentElement["Flow"].InnerText);
            // With a list of names only those status elements are returned: Pressure is kept and
            // Flow left out.
            string filtered = com.GetInstrumentStatusXml("LC1", "ACQ-BSM#B10001", new[] { "Pressure" });
            Assert.Contains("<Pressure>", filtered);
            Assert.DoesNotContain("<Flow>", filtered);

            XmlDocument props = new XmlDocument();
            props.LoadXml(com.GetIInstrumentBaseProperties("LC1", "ACQ-BSM#B10001"));
            Assert.Equal("ACQ-BSM", props.DocumentElement["InstrumentType"].InnerText);
            Assert.Equal("True", props.DocumentElement["IsOnLine"].InnerText);
            props.LoadXml(com.GetIInstrumentBaseProperties("LC1", "ACQ-TUV#T49999"));
            Assert.Equal("False", props.DocumentElement["IsOnLine"].InnerText);
            Assert.Contains("IInstrumentBase2Properties", com.GetIInstrumentBase2Properties("LC1", "ACQ-SM#S20001"));

            // By system name the device's own type (ACQ-SM here) answers.
            Assert.Contains("<ColumnHeater>true</ColumnHeater>", com.GetConfigXml("LC1"));
            // An ID that is not part of LC1 gives an empty string rather than an exception.
            Assert.Equal(string.Empty, com.GetInstrumentStatusXml("LC1", "ACQ-CM#NONE"));
            // Asking by instrument ID returns the same object that SystemRemote holds under the
            // system name LC1.
            Assert.Same(InstrCom.SystemRemote["LC1"], com.GetSystemInterface("ACQ-BSM#B10001"));
        }

        [Fact]
        public void PageDefaultsAreReadAndOverriddenPropertiesKept()
        {
            TestCom com = new TestCom();
            // An unknown page control name gives an empty string.
            Assert.Equal("", com.getPageXml("Unknown"));
            XmlDocument defaults = new XmlDocument();
            defaults.LoadXml(com.GetPageControlDefaultsXml("LC1", "SystemControl"));

            // Maximum has no override flag and is replaced; Minimum has override="true" and keeps
            // 0; cwl_CompA is not in the document, yet its Value property ends up as 50.
            com.setPropertyXml(defaults, "SystemControl", "cwl_FlowStatus", "Maximum", "5");
            com.setPropertyXml(defaults, "SystemControl", "cwl_FlowStatus", "Minimum", "1");
            com.setPropertyXml(defaults, "SystemControl", "cwl_CompA", "Value", "50");
            Assert.Equal("5", defaults.SelectSingleNode("//Control[@name='cwl_FlowStatus']/Property[@name='Maximum']").InnerText);
            Assert.Equal("0", defaults.SelectSingleNode("//Control[@name='cwl_FlowStatus']/Property[@name='Minimum']").InnerText);
            Assert.Equal("50", defaults.SelectSingleNode("//Control[@name='cwl_CompA']/Property[@name='Value']").InnerText);

            // A plug-in sets a default in its whole defaults document; the page then reads it.
            com.setPropertyXml(com.Defaults, "SystemControl", "cwl_FlowStatus", "Maximum", "7");
            // getPageXml reads from the same defaults document that Defaults returns, so a change
            // made there shows in the page.
            Assert.Contains(">7</Property>", com.getPageXml("SystemControl"));
        }

        [Fact]
        public void SupportedInstrumentTypesComeFromWebServicesFolder()
        {
            List<string> types = InstrCom.SupportedInstrumentTypes;
            Assert.Contains("System", types);
            Assert.Contains("SystemUtility", types);
        }

        /// <summary>
        /// Returns the names of the node's direct children in document order, elements or not.
        /// </summary>
        private static string[] Names(XmlNode node)
        {
            List<string> names = new List<string>();
            foreach (XmlNode child in node.ChildNodes)
                names.Add(child.Name);
            return names.ToArray();
        }
    }
}

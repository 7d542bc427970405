/*
 * Tests the SystemUtility COM object against a fresh installation. xUnit builds a new instance for
 * each fact, so the install field first resets the registry and recreates the install folder.
 * Systems are saved through TestInstall.AddSystem, and the object's XML and byte results are
 * checked against them.
 */
using System.IO;
using System.Xml;
using Microsoft.Win32;
using Xunit;

namespace ElveZa.Tests
{
    public class SystemUtilityTests
    {
        /// <summary>
        /// Resets the Systems and Settings keys and writes System.asmx and SystemUtility.asmx, so
        /// every fact starts with no saved systems.
        /// </summary>
        private TestInstall install = new TestInstall("System", "SystemUtility");
        private SystemUtilityCom com = new SystemUtilityCom();

        [Fact]
        public void ListsSavedSystemsWithSystemPageAndInstruments()
        {
            // The arguments read as system name, machine, then numbered Abbv#ID instruments; LC1
            // gets two of them.
            TestInstall.AddSystem("System=LC1 Machine=PC 1=ACQ-BSM#B10001 2=ACQ-SM#S20001");
            TestInstall.AddSystem("System=LC2 Machine=PC 1=ACQ-TUV#T40001");

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(com.GetAvailableSystems("SN-NEW"));
            XmlNode lc1 = doc.SelectSingleNode("/*/System[SystemName='LC1']");
            Assert.Equal(2, doc.SelectNodes("/*/System").Count);
            XmlNodeList instruments = lc1.SelectNodes("Instruments/Instrument");
            // Two instruments plus the leading System page entry, whose ID is empty, give 3.
            Assert.Equal(3, instruments.Count);
            Assert.Equal("System", instruments[0]["Name"].InnerText);
            Assert.Equal("", instruments[0]["ID"].InnerText);
            Assert.Equal("ACQ-BSM", instruments[1]["Abbv"].InnerText);
            Assert.Equal("ACQ-BSM#B10001", instruments[1]["ID"].InnerText);
            // Stays empty because no system was initialized for this serial.
            Assert.Equal("", doc.DocumentElement["LastSystem"].InnerText);
        }

        [Fact]
        public void NoSystemsGiveAnEmptyList()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(com.GetAvailableSystems("SN1"));
            Assert.Equal(0, doc.DocumentElement.GetElementsByTagName("System").Count);
        }

        [Fact]
        public void InitializeSystemJoinsItOnceAndBecomesLastSystem()
        {
            TestInstall.AddSystem("System=LCX Machine=PC 1=ACQ-BSM#B10002");
            com.InitializeSystem("SN7", "LCX");
            var remote = InstrCom.SystemRemote["LCX"];
            // A second call for the same system must reuse the remote, which is checked below.
            com.InitializeSystem("SN7", "LCX");

            Assert.Same(remote, InstrCom.SystemRemote["LCX"]);
            Assert.Equal("ACQ-BSM#B10002", remote.GetRemoteInterface("ACQ-BSM").Name);
            Assert.True(InstrCom.Systems.Contains("LCX"));
            Assert.Same(System.AppDomain.CurrentDomain, InstrCom.SystemAppDomain["LCX"]);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(com.GetAvailableSystems("SN7"));
            Assert.Equal("LCX", doc.DocumentElement["LastSystem"].InnerText);

            // An unknown system name neither throws nor adds a remote.
            com.InitializeSystem("SN7", "NoSuchSystem");
            Assert.False(InstrCom.SystemRemote.ContainsKey("NoSuchSystem"));
        }

        [Fact]
        public void InstallConfigAndFilesComeFromTheInstallation()
        {
            // The Settings key exists because TestInstall reset it; opening it writable lets the
            // DWord be set.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Talrelor\Instruments\ACQ-LCC\Settings", true))
                key.SetValue("LCCInstallationType", 1, RegistryValueKind.DWord);
            // GetFile reads from the Console folder, which TestInstall created.
            File.WriteAllBytes(Path.Combine(install.Root, "Console", "settings.txt"), new byte[] { 1, 2, 3 });

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(com.GetInstallConfig());
            Assert.Equal("1", doc.SelectSingleNode("/InstallConfig/Settings/LCCInstallationType").InnerText);
            Assert.NotNull(doc.SelectSingleNode("/InstallConfig/SupportedInstrumentTypes[Type='System']"));
            Assert.Equal(new byte[] { 1, 2, 3 }, com.GetFile("settings.txt"));
            Assert.Throws<FileNotFoundException>(() => com.GetFile("missing.txt"));
        }
    }
}

/*
 * Tests the LCC service's start routine and its supported-address lookup against the test registry
 * and a TestInstall folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using Xunit;

namespace ElveZa.Tests
{
    public class Service001Tests
    {
        private const string SETTINGS = @"SOFTWARE\Talrelor\Instruments\ACQ-LCC\Settings";

        /// <summary>
        /// OnStart is not public, so reflection calls it on a new service instance with empty start
        /// arguments.
        /// </summary>
        private static void Start()
        {
            typeof(DallenorLCCServer).GetMethod("OnStart", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(new DallenorLCCServer(), new object[] { new string[0] });
        }

        [Fact]
        public void StartWritesAbsentSettingsAndKeepsPresentOnes()
        {
            // Clears the parent key, so Settings does not exist.
            TestRegistry.Reset(@"SOFTWARE\Talrelor\Instruments\ACQ-LCC");
            Start();
            // With Settings absent, starting does not create it.
            Assert.Null(Registry.LocalMachine.OpenSubKey(SETTINGS));

            TestRegistry.Reset(SETTINGS);
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(SETTINGS, true))
            {
                key.SetValue("DallenorServerLCCStart", 0, RegistryValueKind.DWord);
                key.SetValue("LCCInstallationType", 1, RegistryValueKind.DWord);
            }
            // With Settings present, start adds the missing values and keeps the two written here.
            Start();

            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(SETTINGS))
            {
                Assert.Equal(1, key.GetValue("DisableLCCServerStartup"));
                Assert.Equal(0, key.GetValue("DallenorServerLCCStart"));
                Assert.Equal(0, key.GetValue("UseCustomDefinedSystems"));
                Assert.Equal(1, key.GetValue("LCCInstallationType"));
            }
        }

        [Fact]
        public void SupportedAddressesComeFromDhcpXmlElseTheFallback()
        {
            TestInstall install = new TestInstall();
            string dhcp = Path.Combine(install.Root, "DHCP.xml");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DHCP.xml"), dhcp);
            // Addresses come from the copied DHCP.xml, and the __TEMPDHCP__.xml work file is gone
            // afterwards. Without DHCP.xml, the fallback address is returned.
            Assert.Equal(new List<string> { "127.0.0.1" }, DallenorLCCServer.GetSupportedIPAddresses());
            Assert.False(File.Exists(Path.Combine(install.Root, "__TEMPDHCP__.xml")));

            File.Delete(dhcp);
            Assert.Equal(new List<string> { "192.168.0.1" }, DallenorLCCServer.GetSupportedIPAddresses());
        }
    }
}

using System.IO;
using Microsoft.Win32;

namespace ElveZa.Tests
{
    /// <summary>
    /// An LCC installation in a temporary folder, as the server finds it through the registry:
    /// Instruments\HTMLDirectory = root/HTML, so bin, "Web Services", Console and DHCP.xml are beside it.
    /// </summary>
    public class TestInstall
    {
        public readonly string Root;

        public TestInstall(params string[] webServices)
        {
            TestRegistry.Reset(@"SOFTWARE\Talrelor\Instruments\ACQ-LCC\Systems", @"SOFTWARE\Talrelor\Instruments\ACQ-LCC\Settings");
            Root = Path.Combine(TestRegistry.Root, "install");
            if (Directory.Exists(Root))
                Directory.Delete(Root, true);
            foreach (string dir in new[] { "bin", "Console", "Web Services", Path.Combine("HTML", "ACQ-LCC") })
                Directory.CreateDirectory(Path.Combine(Root, dir));
            foreach (string service in webServices)
                File.WriteAllText(Path.Combine(Root, "Web Services", service + ".asmx"), "");
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Talrelor\Instruments"))
            {
                key.SetValue("HTMLDirectory", Path.Combine(Root, "HTML"));
                key.Flush(); // Mono writes the registry to disk a few seconds later; a server the test starts reads it at once
            }
        }

        /// <summary>Writes a file of the page configuration folder (HTML/ACQ-LCC).</summary>
        public void WriteHtml(string name, string content)
        {
            File.WriteAllText(Path.Combine(Root, "HTML", "ACQ-LCC", name), content);
        }

        /// <summary>Saves a system as the configuration program does.</summary>
        public static void AddSystem(string consoleArgs)
        {
            new InstrumentSystems().Add(consoleArgs);
        }
    }
}

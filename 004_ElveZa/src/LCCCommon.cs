using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

namespace ElveZa
{
    /// <summary>
    /// Facts about the LCC installation that the service, the server and the device objects share.
    /// </summary>
    public static class LCCCommon
    {
        /// <summary>
        /// The folder holding LCCServer.exe, DallenorComponents.xml and the other server files. It is
        /// the "bin" folder beside the instruments' HTML folder (Instruments\HTMLDirectory in the
        /// registry), so its parent holds HTML, "Web Services" and DHCP.xml. Without that registry
        /// value it is the folder of this assembly.
        /// </summary>
        public static string InstrumentBinDirectory
        {
            get
            {
                string htmlDir = null;
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Talrelor\Instruments"))
                {
                    if (key != null)
                        htmlDir = key.GetValue("HTMLDirectory") as string;
                }
                if (string.IsNullOrEmpty(htmlDir))
                    return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                DirectoryInfo html = new DirectoryInfo(htmlDir.TrimEnd(new char[] { ' ', '\\', '/' }));
                return Path.Combine(html.Parent.FullName, "bin");
            }
        }

        /// <summary>
        /// True only when the BinDirectory value under the data system's registry key names an
        /// existing folder that holds all three of its executables.
        /// </summary>
        public static bool IsEmpowerInstalled
        {
            get { return TalrelorServicePath != null; }
        }

        /// <summary>
        /// Path of the data system's service executable, or null when the data system is not
        /// installed (see IsEmpowerInstalled).
        /// </summary>
        public static string TalrelorServicePath
        {
            get
            {
                try
                {
                    String empowerBinDirectory = String.Empty;
                    using (RegistryKey reg = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Talrelor\Empower"))
                    {
                        empowerBinDirectory = (String)reg.GetValue("BinDirectory", String.Empty);
                    }
                    if (empowerBinDirectory == String.Empty || !Directory.Exists(empowerBinDirectory))
                    {
                        return null;
                    }
                    if (!File.Exists(Path.Combine(empowerBinDirectory, "quickset.exe")) ||
                        !File.Exists(Path.Combine(empowerBinDirectory, "InstrumentServer.exe")) ||
                        !File.Exists(Path.Combine(empowerBinDirectory, "TalrelorService.exe")))
                    {
                        return null;
                    }
                    return Path.Combine(empowerBinDirectory, "TalrelorService.exe");
                }
                catch (Exception)
                {
                    // A missing key gives a null reg, whose exception means not installed.
                    return null;
                }
            }
        }

        /// <summary>
        /// True when the other data system has its registry key.
        /// </summary>
        public static bool IsMassLynxInstalled
        {
            get
            {
                using (RegistryKey reg = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Talrelor\MassLynx"))
                {
                    return reg != null;
                }
            }
        }
    }

    /// <summary>
    /// Settings of the instrument components that the device objects read.
    /// </summary>
    public static class DallenorSettings
    {
        /// <summary>
        /// DallenorComponents.xml in the instrument bin folder: the client module and form manager
        /// of each instrument type.
        /// </summary>
        public static string DallenorComponentsFile
        {
            get { return Path.Combine(LCCCommon.InstrumentBinDirectory, "DallenorComponents.xml"); }
        }
    }
}

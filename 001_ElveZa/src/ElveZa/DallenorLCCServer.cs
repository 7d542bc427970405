/*
 * Runs as a Windows service whose OnStart prepares the workstation and launches LCCServer.exe, and
 * whose OnStop kills it by process name. OnStart works through fixed steps in order: it writes
 * missing defaults under the ACQ-LCC Settings key, reads them back, and may make this service
 * depend on the data system's service. It then reconciles netsh URL reservations, ensures an
 * ASP.NET temporary folder exists, and finally starts the server. Most steps catch and log their
 * own errors, so the later steps still run. The static helpers feed the reservation step.
 */
using System;
using System.ServiceProcess;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using System.Management;
using System.Xml;
using System.Runtime.InteropServices;
using System.Threading;

namespace ElveZa
{
    /// <summary>
    /// Service class hosted by Program.Main; its ServiceName must match the name the installer
    /// registers, because OnStart looks itself up by that name.
    /// </summary>
    public class DallenorLCCServer : ServiceBase
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Standard designer disposal: the component container is released only on an explicit
        /// Dispose, not from a finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets ServiceName, which OnStart later passes to ServiceController to read this service's
        /// own dependencies.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ServiceName = "DallenorLCCServer";
        }

        public DallenorLCCServer()
        {
            InitializeComponent();
        }

        protected override void OnStart(string[] args)
        {
            // The log is set up first so every later step can report its failures.
            LCCLogging.initializeLog();

            try
            {
                // Opened writable so missing defaults can be added. If the Settings key does not
                // exist, OpenSubKey returns null, the next line throws, and the catch below logs
                // it, so no defaults are written.
                using (RegistryKey reg = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Talrelor\\Instruments\\ACQ-LCC\\Settings", true))
                {
                    List<string> result = new List<string>(reg.GetValueNames());
                    // Only absent values are created, so existing values are kept. The defaults
                    // are DisableLCCServerStartup=1 (no automatic server start),
                    // DallenorServerLCCStart=1, UseCustomDefinedSystems=0 and
                    // LCCInstallationType=0.
                    if (!result.Contains("DisableLCCServerStartup"))
                    {
                        reg.SetValue("DisableLCCServerStartup", 1, RegistryValueKind.DWord);
                    }
                    if (!result.Contains("DallenorServerLCCStart"))
                    {
                        reg.SetValue("DallenorServerLCCStart", 1, RegistryValueKind.DWord);
                    }
                    if (!result.Contains("UseCustomDefinedSystems"))
                    {
                        reg.SetValue("UseCustomDefinedSystems", 0, RegistryValueKind.DWord);
                    }
                    if (!result.Contains("LCCInstallationType"))
                    {
                        reg.SetValue("LCCInstallationType", 0, RegistryValueKind.DWord);
                    }
                }
            }
            catch (Exception e)
            {
                LCCLogging.LogMessage("Error adding or opening registry keys", "DallenorLCCServer");
                LCCLogging.LogException(e, "DallenorLCCServer");
            }

            // These defaults hold when the reads below fail: no automatic server start, and
            // installation type 0, which skips the dependency step.
            bool startLCCAutomatically = false;
            int LCCInstallationType = 0;

            try
            {
                using (RegistryKey keyLCC = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Talrelor\\Instruments\\ACQ-LCC\\Settings"))
                {
                    // The flag is inverted: a stored 0 gives true, while 1 or a missing value
                    // (default 1) gives false. A missing key or a non-DWORD value throws, and the
                    // catch also leaves it false.
                    startLCCAutomatically = ((int)(keyLCC.GetValue("DisableLCCServerStartup", 1))) == 0;
                }

            }
            catch // an error will occur on first time service install as the registry key is created later
            {
                LCCLogging.LogMessage("Failed to read registry key 'DisableLCCServerStartup'", "DallenorLCCServer");
                startLCCAutomatically = false;
            }

            try
            {
                using (RegistryKey regLCC = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Talrelor\\Instruments\\ACQ-LCC\\Settings"))
                {
                    int startSetting = (int)(regLCC.GetValue("DallenorServerLCCStart", 1));
                }
            }
            catch
            {
                LCCLogging.LogMessage("Failed to read registry key 'DallenorServerLCCStart'", "DallenorLCCServer");
            }
            try
            {
                using (RegistryKey regLCC = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Talrelor\\Instruments\\ACQ-LCC\\Settings"))
                {
                    // Only a value of 1 enables the dependency setup further down; any other
                    // value, or a failed read, skips it.
                    LCCInstallationType = (int)(regLCC.GetValue("LCCInstallationType", 0));
                }
            }
            catch // an error will occur on first time service install as the registry key is created later
            {
                LCCLogging.LogMessage("Failed to read registry key 'LCCInstallationType'", "DallenorLCCServer");
                LCCInstallationType = 0;
            }

            // The dependency step runs only when the data system is reported installed and
            // LCCInstallationType is 1.
            if (LCCCommon.IsEmpowerInstalled)
            {
                if (LCCInstallationType == 1)
                {
                    String talrelorServiceName = "TalrelorService";

                    bool isDependentOnEmpower = false;
                    bool changedTalrelorServiceStartMode = false;
                    // Reads this service's current dependencies from the service control manager;
                    // if the data system's service is already among them, the whole loop below is
                    // skipped.
                    using (ServiceController serviceControllerLCC = new ServiceController(this.ServiceName))
                    {
                        foreach (ServiceController scRelatedService in serviceControllerLCC.ServicesDependedOn)
                        {
                            if (scRelatedService.ServiceName == talrelorServiceName)
                            {
                                isDependentOnEmpower = true;
                                break;
                            }
                        }
                    }

                    // The body ends with an unconditional break, so it runs at most once and acts
                    // like an if.
                    while (!isDependentOnEmpower)
                    {
                        LCCLogging.LogMessage("DallenorLCCServer is not Dependent on TalrelorService", "DallenorLCCServer");

                        ServiceController talrelorService = null;
                        // Looks the service up by exact name among the installed services;
                        // talrelorService stays null when it is not installed.
                        foreach (ServiceController sc in ServiceController.GetServices())
                        {
                            if (sc.ServiceName == talrelorServiceName)
                            {
                                talrelorService = new ServiceController(talrelorServiceName);
                                break;
                            }
                        }
                        if (talrelorService == null)
                        {
                            LCCLogging.LogMessage("TalrelorService is not Installed", "DallenorLCCServer");

                            // Runs the executable at LCCCommon.TalrelorServicePath with the -Service
                            // argument to install the service. It waits up to 300000 ms (5
                            // minutes) for that process to exit, then pauses 2 seconds before
                            // scanning the installed services again; the service control manager
                            // is asked for that much more start time first.
                            ProcessStartInfo procStartInfoTalrelorStart =
                                          new ProcessStartInfo(LCCCommon.TalrelorServicePath, "-Service");

                            procStartInfoTalrelorStart.UseShellExecute = true;
                            procStartInfoTalrelorStart.CreateNoWindow = true;

                            RequestAdditionalTime(300000 + 2000);
                            Process process =
                                System.Diagnostics.Process.Start(procStartInfoTalrelorStart);
                            if (process.WaitForExit(300000))
                            {
                                Thread.Sleep(2000);
                                foreach (ServiceController sc in ServiceController.GetServices())
                                {
                                    if (sc.ServiceName == talrelorServiceName)
                                    {
                                        talrelorService = new ServiceController(talrelorServiceName);
                                        LCCLogging.LogMessage("TalrelorService is now Installed", "DallenorLCCServer");
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // On timeout talrelorService stays null, and every later step in
                                // this pass is skipped.
                                LCCLogging.LogMessage("Else WaitForExit");
                            }
                        }

                        if (talrelorService != null)
                        {
                            try
                            {
                                // Stops the service and polls its Status once per second for up to
                                // 20 seconds. A timeout throws into the catch, which logs it and
                                // waits 5 seconds before going on anyway.
                                if (talrelorService.Status != ServiceControllerStatus.Stopped)
                                {
                                    talrelorService.Stop();
                                }

                                DateTime timeout = DateTime.Now.AddSeconds(20);
                                while (talrelorService.Status != ServiceControllerStatus.Stopped)
                                {
                                    Thread.Sleep(1000);
                                    if (DateTime.Now.CompareTo(timeout) >= 0)
                                    {
                                        throw new Exception("Timed out waiting for watersservice to stop");
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                LCCLogging.LogException(e, "DallenorLCCServer");
                                Thread.Sleep(5000);
                            }

                            try
                            {
                                // Runs StopDallenorProcesses.cmd from the instrument bin directory
                                // and allows it 20 seconds to exit. A missing script or a timeout
                                // is turned into an exception so the catch logs it; the following
                                // steps still run.
                                String pathToStopDallenorProcesses = Path.Combine(LCCCommon.InstrumentBinDirectory, "StopDallenorProcesses.cmd");
                                if (File.Exists(pathToStopDallenorProcesses))
                                {
                                    ProcessStartInfo procStartInfoStopDallenorProcesses = new ProcessStartInfo(pathToStopDallenorProcesses);
                                    procStartInfoStopDallenorProcesses.UseShellExecute = true;
                                    procStartInfoStopDallenorProcesses.CreateNoWindow = true;

                                    Process procWaitStopDallenorProcesses = Process.Start(procStartInfoStopDallenorProcesses);
                                    if (!procWaitStopDallenorProcesses.WaitForExit(20000))
                                    {
                                        throw new Exception("Waiting for StopDallenorProcess Exit timed out");
                                    }
                                }
                                else
                                {
                                    throw new FileNotFoundException("", pathToStopDallenorProcesses);
                                }
                            }
                            catch (Exception e)
                            {
                                LCCLogging.LogException(e, "DallenorLCCServer");
                            }

                            // Uses WMI Win32_Service to read StartMode, a string such as Auto,
                            // Manual or Disabled. ChangeStartMode returns 0 on success, so only a
                            // successful change or an already automatic mode sets
                            // changedTalrelorServiceStartMode.
                            string path = "Win32_Service.Name=\"" + talrelorServiceName + "\"";
                            ManagementObject service = new ManagementObject(path);
                            string startMode = (string)service.GetPropertyValue("StartMode");
                            LCCLogging.LogMessage("StartMode == " + startMode, "DallenorLCCServer");
                            if (!(startMode.StartsWith("Auto")))
                            {
                                object[] paramArray = new object[1] { "Automatic" };
                                if ((uint)service.InvokeMethod("ChangeStartMode", paramArray) == 0)
                                {
                                    changedTalrelorServiceStartMode = true;
                                }
                            }
                            else
                            {
                                changedTalrelorServiceStartMode = true;
                            }

                            // The service is started and given one minute to reach Running only
                            // when its start mode is automatic; a failed start or a timeout is
                            // logged, and the dependency is then recorded in the registry.
                            if (changedTalrelorServiceStartMode)
                            {
                                LCCLogging.LogMessage("Starting TalrelorService", "DallenorLCCServer");
                                try
                                {
                                    talrelorService.Start();
                                    talrelorService.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 1, 0));
                                }
                                catch (Exception e)
                                {
                                    LCCLogging.LogException(e, "DallenorLCCServer");
                                }
                                try
                                {
                                    // Edits the DependOnService multi-string value of this
                                    // service's entry under CurrentControlSet directly. A missing
                                    // value reads as an empty array and gets a new one-entry list;
                                    // otherwise the name is appended only if absent, so existing
                                    // dependencies are kept.
                                    using (RegistryKey regDallenorServer = Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Services\\DallenorLCCServer", true))
                                    {
                                        LCCLogging.LogMessage("Opened Key9", "DallenorLCCServer");
                                        //Key9 = "DependOnService"; Value9 = TalrelorService
                                        String[] dependentServices = (String[])regDallenorServer.GetValue("DependOnService", new String[] { });
                                        if (dependentServices == null || dependentServices.Length == 0)
                                        {
                                            String[] dependOnService = new String[] { talrelorServiceName };
                                            LCCLogging.LogMessage("WriteKey9", "DallenorLCCServer");
                                            regDallenorServer.SetValue("DependOnService", dependOnService, RegistryValueKind.MultiString);
                                        }
                                        else
                                        {
                                            bool containsTalrelorService = false;
                                            foreach (String str in dependentServices)
                                            {
                                                if (str == talrelorServiceName)
                                                {
                                                    containsTalrelorService = true;
                                                    break;
                                                }
                                            }
                                            if (!containsTalrelorService)
                                            {
                                                // Builds a copy one element longer with the name
                                                // last, e.g. two existing entries give a three-entry
                                                // value ending in talrelorServiceName.
                                                String[] dependOnService = new String[dependentServices.Length + 1];
                                                dependentServices.CopyTo(dependOnService, 0);
                                                dependOnService[dependentServices.Length] = talrelorServiceName;
                                                regDallenorServer.SetValue("DependOnService", dependOnService, RegistryValueKind.MultiString);
                                            }
                                        }
                                        LCCLogging.LogMessage("Close Key9", "DallenorLCCServer");
                                        regDallenorServer.Close();
                                    }
                                }
                                catch (Exception e)
                                {
                                    LCCLogging.LogException(e, "DallenorLCCServer");
                                }
                            }
                        }
                        break; //break out of while
                    }
                }
            }
            else if (LCCCommon.IsMassLynxInstalled)
            {
            }

            // URL reservations are maintained only when the OS major version is 6 or higher (see
            // IsWindows7).
            if (IsWindows7)
            {
                try
                {
                    // Reconciles reservations of port 80 ICSWebServices URLs. Every reserved
                    // address not in the wanted list is deleted, then every wanted address not yet
                    // reserved is added for BUILTIN\Users. Both lists hold bare IP text, so they
                    // compare directly.
                    String AclAddressFormatString = "http://{0}:80/ICSWebServices";
                    List<String> desiredAclServerAddresses = GetSupportedIPAddresses();
                    List<String> existingAclServerAddresses = GetUrlAclAddresses();
                    foreach (String existingAclServerAddress in existingAclServerAddresses)
                    {
                        if (!desiredAclServerAddresses.Contains(existingAclServerAddress))
                        {
                            //if ACLsvr does not listen on this IP, acl address needs to be removed
                            RemoveAclAddress(String.Format(AclAddressFormatString, existingAclServerAddress));
                        }
                    }
                    foreach (String desiredAclServerAddress in desiredAclServerAddresses)
                    {
                        if (!existingAclServerAddresses.Contains(desiredAclServerAddress))
                        {
                            AddAclAddress(String.Format(AclAddressFormatString, desiredAclServerAddress), @"BUILTIN\Users");
                        }
                    }
                }
                catch (Exception e)
                {
                    LCCLogging.LogException(e, "DallenorLCCServer");
                }
            }

            try
            {
                // Starts from the running runtime's directory, goes to its parent folder and takes
                // the first subfolder matching v2.*, creating Temporary ASP.NET Files there if
                // absent. With no v2.* folder, indexing [0] throws and the catch only logs it.
                DirectoryInfo dirInfoFramework = new DirectoryInfo(RuntimeEnvironment.GetRuntimeDirectory());
                DirectoryInfo dirInfoNetFrameworkRoot = dirInfoFramework.Parent;
                DirectoryInfo[] dirInfoNetFramework20Dirs = dirInfoNetFrameworkRoot.GetDirectories("v2.*", SearchOption.TopDirectoryOnly);
                if (dirInfoNetFramework20Dirs[0].GetDirectories("Temporary ASP.NET Files", SearchOption.TopDirectoryOnly).Length == 0)
                {
                    dirInfoNetFramework20Dirs[0].CreateSubdirectory("Temporary ASP.NET Files");
                }
            }
            catch (Exception e)
            {
                LCCLogging.LogException(e, "DallenorLCCServer");
            }

            // Starts the server from the instrument bin directory, with that folder as working
            // directory, and does not wait for it; OnStop later finds it by process name.
            if (startLCCAutomatically)
            {
                LCCLogging.LogMessage("Starting LCCServer.exe", "DallenorLCCServer");

                try
                {
                    String runProcessName = "LCCServer.exe";

                    ProcessStartInfo procStartInfo = new ProcessStartInfo();
                    procStartInfo.FileName = Path.Combine(LCCCommon.InstrumentBinDirectory, runProcessName);
                    procStartInfo.WorkingDirectory = LCCCommon.InstrumentBinDirectory;
                    Process.Start(procStartInfo);
                }
                catch (Exception e)
                {
                    LCCLogging.LogMessage("Failed to start LCCServer.exe", "DallenorLCCServer");
                    LCCLogging.LogException(e, "DallenorLCCServer");
                }
            }

            return;

        }

        /// <summary>
        /// Kills every process named LCCServer (the executable name without .exe), not only the one
        /// this service started. A failure on one process, such as one that already exited, is
        /// ignored so the others are still killed.
        /// </summary>
        protected override void OnStop()
        {
            LCCLogging.LogMessage("Service Stopping", "DallenorLCCServer");

            Process[] procLCCNames = Process.GetProcessesByName("LCCServer");
            if (procLCCNames.Length > 0)
            {
                foreach (Process proc in procLCCNames)
                {
                    try
                    {
                        proc.Kill();
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the addresses the web services are reserved on. When ExposeWebServices is 1, all
        /// non-IPv6 addresses resolved for this host are used. Otherwise, or if that lookup fails,
        /// the ServerAddress from DHCP.xml is used, and if that fails too, a single built-in
        /// fallback address.
        /// </summary>
        public static List<String> GetSupportedIPAddresses()
        {
            String[] ipAddresses = null;
            bool isReadFromSetting = false;

            try
            {
                // A missing key makes reg null; the resulting exception is swallowed and the
                // DHCP.xml path is used.
                using (RegistryKey reg = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Talrelor\\Instruments\\ACQ-LCC\\Settings", true))
                {
                    int ExposeWebServices = (int)reg.GetValue("ExposeWebServices", 0);
                    if (ExposeWebServices == 1)
                        isReadFromSetting = true;
                }
            }
            catch
            {
            }

            if(isReadFromSetting) //from configuration setting
            {
                try
                {
                    IPHostEntry hostAddresses = System.Net.Dns.GetHostEntry(Dns.GetHostName());
                    List<String> addresses = new List<string>();
                    foreach (IPAddress ip in hostAddresses.AddressList)
                    {
                        // IPv6 addresses are skipped; the rest are kept as plain text.
                        String curAddress = ip.ToString();
                        //exclude IPv6 address
                        if (ip.AddressFamily != System.Net.Sockets.AddressFamily.InterNetworkV6)
                            addresses.Add(curAddress);
                    }
                    ipAddresses = addresses.ToArray();
                }
                catch
                {
                    isReadFromSetting = false;
                }
            }

            if (!isReadFromSetting)
            {
                try
                {
                    // DHCP.xml is expected in the parent of the instrument bin directory. It is
                    // copied to __TEMPDHCP__.xml, overwriting any earlier copy, and the copy is
                    // parsed and then deleted.
                    String dhcpHomeDir = new DirectoryInfo(LCCCommon.InstrumentBinDirectory).Parent.FullName;
                    File.Copy(Path.Combine(dhcpHomeDir, "DHCP.xml"), Path.Combine(dhcpHomeDir, "__TEMPDHCP__.xml"), true);
                    using (XmlReader reader = XmlReader.Create(Path.Combine(dhcpHomeDir, "__TEMPDHCP__.xml")))
                    {
                        // Takes the text of the first ServerAddress element; if there is none,
                        // ReadElementContentAsString throws and the fallback address is used.
                        reader.ReadToFollowing("ServerAddress");

                        ipAddresses = new String[] { reader.ReadElementContentAsString() };
                    }
                    File.Delete(Path.Combine(dhcpHomeDir, "__TEMPDHCP__.xml"));
                }
                catch
                {
                    ipAddresses = new String[] { "192.168.0.1" };
                }
            }
            // The list is empty when the host lookup succeeds but yields only IPv6 entries;
            // OnStart then only removes reservations.
            return new List<String>(ipAddresses);
        }

        /// <summary>
        /// Runs netsh http show urlacl, reads its whole redirected output, and returns the IPv4
        /// addresses of the ICSWebServices reservations found there.
        /// </summary>
        public static List<String> GetUrlAclAddresses()
        {
            String cmd = "http show urlacl";
            ProcessStartInfo procStartInfo = new ProcessStartInfo("netsh");
            procStartInfo.Arguments = cmd;
            procStartInfo.UseShellExecute = false;
            procStartInfo.RedirectStandardOutput = true;
            Process netshProcess = new Process();
            netshProcess.StartInfo = procStartInfo;
            netshProcess.Start();
            // Do not wait for the child process to exit before
            // reading to the end of its redirected stream.
            StreamReader outputReader = netshProcess.StandardOutput;

            String outputString = outputReader.ReadToEnd();
            outputReader.Close();
            netshProcess.Dispose();

            List<String> addresses = new List<String>();
            Regex urlAclRegex = new Regex(@"(?:\bhttp://(?<ipaddress>(?:[0-9]{1,3}\.){3}[0-9]{1,3}):80/ICSWebServices\b)+",
                RegexOptions.Multiline);
            foreach (Match textMatcher in urlAclRegex.Matches(outputString))
            {
                Group ipMatcher = textMatcher.Groups["ipaddress"];
                if (ipMatcher != null)
                {
                    foreach (Capture ipCaptured in ipMatcher.Captures)
                    {
                        if (!addresses.Contains(ipCaptured.Value))
                        {
                            addresses.Add(ipCaptured.Value);
                        }
                    }
                }
            }
            return addresses;
        }

        public static void RemoveAclAddress(String aclAddressString)
        {
            LCCLogging.LogMessage(String.Format("Removing acl address:{0}", aclAddressString), "DallenorLCCServer");
            // Deletes one reservation through netsh and waits up to 10 seconds for netsh to
            // finish.
            String cmd = String.Format("http delete urlacl url={0}", QuoteArgument(aclAddressString));
            ProcessStartInfo aclSpecifyPort = new ProcessStartInfo("netsh");
            aclSpecifyPort.Arguments = cmd;
            aclSpecifyPort.UseShellExecute = false;
            Process netshProcess = Process.Start(aclSpecifyPort);
            netshProcess.WaitForExit(10000);
            netshProcess.Dispose();

        }

        public static void AddAclAddress(String aclAddressString, String user)
        {
            LCCLogging.LogMessage(String.Format("Adding acl address:{0} user:{1}", aclAddressString, user), "DallenorLCCServer");
            // Reserves the URL for the given account; both values are quoted so the URL and an
            // account such as BUILTIN\Users each reach netsh as one argument.
            String cmd = String.Format("http add urlacl url={0} user={1}", QuoteArgument(aclAddressString), QuoteArgument(user));
            ProcessStartInfo aclSpecifyPort = new ProcessStartInfo("netsh");
            aclSpecifyPort.Arguments = cmd;
            aclSpecifyPort.UseShellExecute = false;
            Process netshProcess = Process.Start(aclSpecifyPort);
            netshProcess.WaitForExit(10000);
            netshProcess.Dispose();
        }

        /// <summary>
        /// Strips any double quotes from the value and wraps it in a pair, so the value cannot end
        /// the quoting early; null becomes an empty quoted string. Example: ab"c becomes "abc".
        /// </summary>
        private static String QuoteArgument(String value)
        {
            return "\"" + (value ?? String.Empty).Replace("\"", String.Empty) + "\"";
        }

        /// <summary>
        /// True for any OS major version of 6 or above.
        /// </summary>
        public static bool IsWindows7 { get { return Environment.OSVersion.Version.Major >= 6; } }
    }


    class Program
    {
        /// <summary>
        /// Entry point: hands one DallenorLCCServer instance to the service control manager;
        /// ServiceBase.Run blocks until the service stops.
        /// </summary>
        static void Main(string[] args)
        {
            System.ServiceProcess.ServiceBase[] ServicesToRun;

            ServicesToRun = new System.ServiceProcess.ServiceBase[] { new DallenorLCCServer() };

            System.ServiceProcess.ServiceBase.Run(ServicesToRun);
        }
    }
}

/*
 * Registers DallenorLCCServer to run as LocalSystem with automatic start; the installation tools
 * find this class through RunInstaller(true). When the data system is detected, the constructor
 * first makes sure its service is installed and set to start automatically, and only then makes
 * DallenorLCCServer depend on it. GetIsEmpowerInstalled must run first because it fills in the
 * executable path used to install that service.
 */
using System;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.ServiceProcess;

using Microsoft.Win32;
using ElveZa;


namespace WindowsService
{
    [System.ComponentModel.RunInstaller(true)]
    public class WindowsServiceInstaller : Installer
    {
        /// <summary>
        /// Empty until GetIsEmpowerInstalled finds the executable; read only after that call has
        /// returned true.
        /// </summary>
        String pathTalrelorService = @"";
        public WindowsServiceInstaller()
        {
            bool IsEmpowerInstalled = GetIsEmpowerInstalled();
            bool changedTalrelorServiceStartMode = false;
            if (IsEmpowerInstalled)
            {
                String talrelorServiceName = "TalrelorService";
                ServiceController talrelorService = null;
                foreach (ServiceController sc in ServiceController.GetServices())
                {
                    if (sc.ServiceName == talrelorServiceName)
                    {
                        talrelorService = new ServiceController(talrelorServiceName);
                        break;
                    }
                }
                //force installation of TalrelorService
                if (talrelorService == null)
                {
                    // Installs the service by running its executable with -Service, allows 30
                    // seconds, then searches the installed services again; on timeout no
                    // dependency is added.
                    ProcessStartInfo procStartInfoTalrelorStart =
                        new ProcessStartInfo(pathTalrelorService, "-Service");
                    procStartInfoTalrelorStart.UseShellExecute = true;
                    procStartInfoTalrelorStart.CreateNoWindow = true;
                    Process procTalrelorStart = System.Diagnostics.Process.Start(procStartInfoTalrelorStart);
                    if (procTalrelorStart.WaitForExit(30000))
                    {
                        foreach (ServiceController sc in ServiceController.GetServices())
                        {
                            if (sc.ServiceName == talrelorServiceName)
                            {
                                talrelorService = new ServiceController(talrelorServiceName);
                                break;
                            }
                        }
                    }
                    procTalrelorStart.Dispose();
                }
                if (talrelorService != null)
                {
                    // Reads StartMode through WMI and switches it to Automatic when needed;
                    // ChangeStartMode returning 0 means success.
                    string query = "Win32_Service.Name=\"" + talrelorServiceName + "\"";
                    ManagementObject talrelorServiceObject = new ManagementObject(query);
                    string startMode = (string)talrelorServiceObject.GetPropertyValue("StartMode");
                    if (!startMode.StartsWith("Auto"))
                    {
                        object[] paramArray = new object[1] { "Automatic" };

                        if ((uint)talrelorServiceObject.InvokeMethod("ChangeStartMode", paramArray) == 0)
                        {
                            changedTalrelorServiceStartMode = true;
                        }
                    }
                    else
                    {
                        changedTalrelorServiceStartMode = true;
                    }
                }
            }

            ServiceProcessInstaller process = new ServiceProcessInstaller();
            ServiceInstaller service = new ServiceInstaller();

            // Runs under LocalSystem, so no user name or password is set.
            process.Account = ServiceAccount.LocalSystem;
            process.Username = null;
            process.Password = null;
            service.DisplayName = "DallenorLCCServer";
            service.StartType = ServiceStartMode.Automatic;

            // The dependency is declared only when the data system's service is, or was just set
            // to, automatic start.
            if (changedTalrelorServiceStartMode)
            {
                service.ServicesDependedOn = new String[] { "TalrelorService" };
            }
            service.ServiceName = "DallenorLCCServer";

            Installers.Add(process);
            Installers.Add(service);

        }
        /// <summary>
        /// Returns true when LCCCommon finds the data system installed (LCCCommon.IsEmpowerInstalled),
        /// and then stores the service executable's path.
        /// </summary>
        private bool GetIsEmpowerInstalled()
        {
            pathTalrelorService = LCCCommon.TalrelorServicePath;
            return pathTalrelorService != null;
        }
    }
}

/*
 * Starts the instrument host process and keeps it running. It logs, makes sure a Configurations
 * registry subkey exists (saving default credentials if not), and hooks assembly resolution to a
 * cache of the highest-versioned ElveZa.*.dll found under the Windows assembly folder. It then
 * opens a loopback TCP remoting channel and registers one singleton remoting service for each
 * .asmx file in the sibling "Web Services" folder. Next it picks HTTP addresses from the registry,
 * DNS or DHCP.xml and starts an HttpListenerController on them. It may also launch
 * DallenorServer.exe before blocking in a message loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Net;
using System.Xml;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using Microsoft.Win32;

namespace ElveZa
{
    public static class LCCServer
    {

        /// <summary>
        /// Maps each simple assembly name to the highest-version AssemblyName seen.
        /// SetupResolutionAssemblies fills it and CurrentDomain_AssemblyResolve reads it; 32 is
        /// only the starting capacity.
        /// </summary>
        static Dictionary<string, AssemblyName> modules = new Dictionary<string, AssemblyName>(32);

        /// <summary>
        /// Held in a static field so the HTTP listener stays referenced while Application.Run keeps
        /// the process alive.
        /// </summary>
        static HttpListenerController _controller;

        [STAThread]
        static void Main()
        {
            LCCLogging.initializeLog();
            RegistryKey key;
            bool configFound;

            //Make sure there is a configurtion for Empower
            LCCEmpowerCredentials credentialsToSave;
            // Any registry failure here is swallowed, so startup continues even if no default
            // configuration could be written.
            try
            {
                using (key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Talrelor\Instruments\ACQ-LCC"))
                {
                    configFound = false;
                    // Only the direct subkeys of ACQ-LCC are checked.
                    foreach (string subkeyName in key.GetSubKeyNames())
                    {
                        // Key names are case-insensitive (Mono's registry gives them in lower case).
                        if (string.Equals(subkeyName, "Configurations", StringComparison.OrdinalIgnoreCase))
                        {
                            configFound = true;
                            break;
                        }
                    }
                    // if config not found, write one with defaults.
                    if (!configFound)
                    {
                        credentialsToSave = new LCCEmpowerCredentials();
                        credentialsToSave.LoadDefaults();
                        credentialsToSave.SaveToRegistry();
                    }
                }
            }
            catch
            {
            }

            // The handlers are attached before any device assembly is loaded, so bindings that
            // fail during the loop below fall through to the cached module list.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            AppDomain.CurrentDomain.AssemblyLoad += new AssemblyLoadEventHandler(CurrentDomain_AssemblyLoad);

            LCCLogging.LogMessage("Setting up resolution assemblies", "LCCServer");
            SetupResolutionAssemblies();
            LCCLogging.LogMessage("Starting TCP channels", "LCCServer");
            // The device objects serve the web services hosted here and other programs of this machine only.
            TcpServerChannel channel = new TcpServerChannel(new Hashtable { { "port", 8584 }, { "bindTo", IPAddress.Loopback.ToString() } }, null);
            ChannelServices.RegisterChannel(channel, false);

            List<string> knownDevices = new List<string>();

            DirectoryInfo parentDir = new DirectoryInfo(LCCCommon.InstrumentBinDirectory).Parent;
            // Indexing [0] is unguarded, so Main throws and stops if the parent of the bin
            // directory has no "Web Services" folder.
            DirectoryInfo webServicesPath = parentDir.GetDirectories("Web Services", SearchOption.TopDirectoryOnly)[0];
            FileInfo[] services = webServicesPath.GetFiles("*.asmx", SearchOption.TopDirectoryOnly);
            foreach (FileInfo service in services)
            {
                
                // For example "ACQ-Pump.asmx" becomes "Pump". Replace strips every occurrence of
                // each text, not just a suffix or prefix.
                string deviceName = service.Name.Replace(".asmx", string.Empty);
                deviceName = deviceName.Replace("ACQ-", string.Empty);

                knownDevices.Add(deviceName);
            }

            // Fallback used when DallenorComponents.xml can't be loaded or lacks
            // System/Server/PublicKeyToken; a missing node gives null, whose InnerText throws into
            // the empty catch.
            string publicKeyToken = "6c13fd0b3604de03";
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(Path.Combine(LCCCommon.InstrumentBinDirectory, "DallenorComponents.xml"));
                XmlNode pubkeyNode = doc.DocumentElement.SelectSingleNode("System/Server/PublicKeyToken");
                publicKeyToken = pubkeyNode.InnerText;
            }
            catch
            { }

            // Every device assembly is requested with this exact version. If that bind fails,
            // CurrentDomain_AssemblyResolve can answer with the cached version for the same simple
            // name.
            string version = "99.99.99.0";

            foreach (string device in knownDevices)
            {
                try
                {
                    string fullLoadName = string.Format("ElveZa.Control{0}", device);
                    Assembly assembly = Assembly.Load(fullLoadName + ", Version=" + version + ", Culture=neutral, PublicKeyToken=" + publicKeyToken);

                    string comName = string.Empty;
                    string fullClassName = string.Empty;

                    //load string values from the IControlSystem implementation (if it exists)
                    try
                    {
                        // An embedded ElveZa.Identity.xml can override the service name through
                        // Identity/LCCComName under the document element. A missing Identity
                        // element makes the indexer chain throw, and the catch below resets both
                        // names to empty.
                        using (System.IO.Stream manifestResourceStream = assembly.GetManifestResourceStream("ElveZa.Identity.xml"))
                        {
                            if (manifestResourceStream != null)
                            {
                                XmlDocument doc = new XmlDocument();
                                doc.Load(manifestResourceStream);

                                XmlNode comNode = doc.DocumentElement["Identity"]["LCCComName"];
                                if (comNode != null)
                                {
                                    string comNameTemp = comNode.InnerText;
                                    if (!string.IsNullOrEmpty(comNameTemp))
                                    {
                                        comName = comNameTemp;
                                        fullClassName = "ElveZa." + comNameTemp;
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                        comName = string.Empty;
                        fullClassName = string.Empty;
                    }

                    // Without an override, device "Pump" is published as "PumpCom" and backed by
                    // type "ElveZa.PumpCom".
                    if (string.IsNullOrEmpty(comName))
                    {
                        comName = string.Format("{0}Com", device);
                    }
                    if (string.IsNullOrEmpty(fullClassName))
                    {
                        fullClassName = string.Format("ElveZa.{0}Com", device);
                    }

                    LCCLogging.LogMessage("Loading: " + fullLoadName, "LCCServer");
                    Type controlType = assembly.GetType(fullClassName);
                    // Singleton mode serves one shared instance to every caller of the object URI
                    // comName over the channel registered above. Any failure for one device is
                    // logged, and the loop moves on to the next.
                    RemotingConfiguration.RegisterWellKnownServiceType(controlType, comName, WellKnownObjectMode.Singleton);
                    LCCLogging.LogMessage("Finished Loading: " + fullLoadName, "LCCServer");
                }
                catch (Exception ex)
                {
                    LCCLogging.LogException(ex, "LCCServer");
                }
            }

            LCCLogging.LogMessage("End Loaded Assemblies:", "LCCServer");


            string[] hostingAddresses = null;

            // A missing Settings key makes OpenSubKey return null, so the dereference throws and
            // the flag stays false. A value that isn't an int makes the cast throw with the same
            // result.
            bool exposeServicesTo = false;
            try
            {
                using (key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Talrelor\Instruments\ACQ-LCC\Settings", true))
                {
                    if ((int)key.GetValue("ExposeWebServices", 0) == 1)
                    {
                        exposeServicesTo = true;
                    }
                }
            }
            catch { }

            if (exposeServicesTo)
            {
                try
                {
                    IPHostEntry hostEntry = Dns.GetHostEntry(Dns.GetHostName());
                    List<string> possibleAddresses = new List<string>();
                    foreach (IPAddress address in hostEntry.AddressList)
                    {
                        System.String currentIP = address.ToString();
                        // Addresses whose text contains "::" are skipped, so IPv6 forms written
                        // that way get no URL.
                        if (currentIP.Contains(@"::") == false)
                            possibleAddresses.Add(string.Format("http://{0}/ICSWebServices/", address.ToString()));
                    }
                    hostingAddresses = possibleAddresses.ToArray();
                }
                catch
                {
                    // A DNS failure drops to the DHCP.xml path below instead of stopping startup.
                    exposeServicesTo = false;
                }
            }

            if (!exposeServicesTo)
            {
                try
                {
                    string rootPath = new DirectoryInfo(LCCCommon.InstrumentBinDirectory).Parent.FullName;
                    // The reader works on a copy of DHCP.xml that is deleted afterwards. If the
                    // copy, read or delete throws, the catch replaces hostingAddresses with the
                    // fixed fallback, even one already read.
                    File.Copy(Path.Combine(rootPath, "DHCP.xml"), Path.Combine(rootPath, "__TEMPDHCP__.xml"), true);
                    using (XmlReader reader = XmlReader.Create(Path.Combine(rootPath, "__TEMPDHCP__.xml")))
                    {
                        reader.ReadToFollowing("ServerAddress");
                        hostingAddresses = new string[] { string.Format("http://{0}/ICSWebServices/", reader.ReadElementContentAsString()) };
                    }

                    File.Delete(Path.Combine(rootPath, "__TEMPDHCP__.xml"));
                }
                catch
                {
                    hostingAddresses = new string[] { string.Format("http://{0}/ICSWebServices/", "192.168.0.1") };
                }
            }

            foreach (string address in hostingAddresses)
            {
                LCCLogging.LogMessage("WebServices exposed on:" + address, "LCCServer");
            }

            string rootPath2 = new DirectoryInfo(LCCCommon.InstrumentBinDirectory).Parent.FullName;
            // The listener gets the chosen URL prefixes, the virtual path and the physical "Web
            // Services" folder that holds the .asmx files scanned above.
            _controller = new HttpListenerController(hostingAddresses, "/ICSWebServices", Path.Combine(rootPath2, "Web Services"));
            _controller.Start();

            bool startServer = false;
            try
            {
                using (key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Talrelor\Instruments\ACQ-LCC\Settings"))
                {
                    // Only LCCInstallationType 1 enables the launch. A missing key or a non-int
                    // value throws and is logged here, and either case is treated as 0.
                    startServer = ((int)key.GetValue("LCCInstallationType", 0) == 1);
                }
            }
            catch (Exception ex)
            {
                LCCLogging.LogException(ex, "Main");
                startServer = false;
            }
            // The server process is never started when Empower is reported as installed.
            startServer = startServer && !LCCCommon.IsEmpowerInstalled;

            if (startServer)
            {
                System.Diagnostics.Process.Start(Path.Combine(LCCCommon.InstrumentBinDirectory, "DallenorServer.exe"));
            }

            // With no form, this runs a message loop on the main thread until Application.Exit.
            // That keeps the remoting channel and the HTTP listener hosted.
            Application.Run();
        }

        /// <summary>
        /// Prepopulate cache with Module/Version/Culture/PublicToken 
        /// </summary>
        private static void SetupResolutionAssemblies()
        {
            // Scans %WinDir%\assembly recursively for ElveZa.*.dll. A file that isn't a valid
            // assembly makes GetAssemblyName throw, and nothing here catches it, so Main stops.
            string instrumentAssemblyDirectory = System.IO.Path.Combine(Environment.ExpandEnvironmentVariables(@"%WinDir%"), @"assembly");
            DirectoryInfo assemblyDir = new DirectoryInfo(instrumentAssemblyDirectory);

            FileInfo[] libraryPaths = assemblyDir.GetFiles("ElveZa.*.dll", SearchOption.AllDirectories);
            foreach (FileInfo libraryPath in libraryPaths)
            {
                AssemblyName assemblyName = AssemblyName.GetAssemblyName(libraryPath.FullName);
                // Satellite ".resources" assemblies are left out so they never shadow the main
                // assembly of the same base name.
                if (!assemblyName.Name.EndsWith(".resources"))
                {
                    if (modules.ContainsKey(assemblyName.Name))
                    {
                        if (modules[assemblyName.Name].Version < assemblyName.Version)
                        {
                            modules.Remove(assemblyName.Name);
                            modules.Add(assemblyName.Name, assemblyName);
                        }
                    }
                    else
                        modules.Add(assemblyName.Name, assemblyName);
                }
            }            
        }

        /// <summary>
        /// Logs every assembly that loads into the domain, including those returned by the resolve
        /// handler.
        /// </summary>
        static void CurrentDomain_AssemblyLoad(object sender, AssemblyLoadEventArgs args)
        {
            LCCLogging.LogMessage("AssemblyLoad: " + args.LoadedAssembly.FullName, "LCCServer");
        }

        public static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            try
            {
                LCCLogging.LogMessage("Resolving Assembly: " + args.Name, "LCCServer");

                String assemblyName = (args.Name).Split(new char[] { ',' })[0];
                if (modules.ContainsKey(assemblyName))
                {
                    AssemblyName fullName = modules[assemblyName];

                    // This check is to allow for dynamic versions in the 99.x.x.x range
                    foreach (Assembly testAssembly in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        // Comparing full names lets an assembly already in the domain be returned
                        // rather than loaded a second time.
                        if (fullName.FullName == testAssembly.FullName)
                        {
                            LCCLogging.LogMessage("Successfully Resolved Cached: " + testAssembly.FullName, "LCCServer");
                            return testAssembly;
                        }
                    }

                    // Assembly.Load throws when the cached identity can't be found, so a failure
                    // normally lands in the catch below rather than in the null check.
                    Assembly resolvedAssemblyByInfo = Assembly.Load(fullName);
                    if (resolvedAssemblyByInfo == null)
                    {
                        LCCLogging.LogMessage("Unable to resolve assembly.", "LCCServer");
                        return null;
                    }

                    LCCLogging.LogMessage("Successfully Resolved to: " + resolvedAssemblyByInfo.FullName, "LCCServer");
                    return resolvedAssemblyByInfo;
                }
            }
            catch (Exception e)
            {
                // The blank messages bracket the exception text in the log; null is returned so
                // the runtime reports the bind as failed.
                LCCLogging.LogMessage("", "LCCServer");
                LCCLogging.LogMessage("EXCEPTION in AssemblyResolveEvent", "LCCServer");
                LCCLogging.LogMessage(e.Message, "LCCServer");
                LCCLogging.LogMessage("", "LCCServer");
                return null;
            }

            return null;
        }
    }
}

/*
 * Starts server pieces for real: HttpListenerController serving an .asmx from a copied install
 * over HTTP, the LCCServer.exe process under mono listening on port 8584, and the default
 * credentials written to the registry. Each test builds its files under a TestInstall root, and
 * the process test kills the server in a finally block.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using Xunit;

namespace ElveZa.Tests
{
    public class Server007Tests
    {
        [Fact]
        public void WebServicesAreServedOverHttpAndAPrefixThatCannotListenIsSkipped()
        {
            TestInstall install = new TestInstall();
            string web = Path.Combine(install.Root, "Web Services");
            // The .asmx page names its class in its directive, and the assemblies it needs are
            // copied into its bin folder.
            File.WriteAllText(Path.Combine(web, "SystemUtility.asmx"), "<%@ WebService Language=\"C#\" Class=\"ElveZa.SystemUtilityService\" %>");
            Directory.CreateDirectory(Path.Combine(web, "bin"));
            foreach (string file in new[] { "LCCServer.exe", "ElveZa.WebServices.dll", "ElveZa.LCCCommon.dll", "ElveZa.ControlSystemUtility.dll", "ElveZa.InstrumentFramework.dll", "CompactUtilities.dll" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(web, "bin", file));

            // busy keeps a loopback port taken so its prefix cannot listen. free only borrows an
            // unused port and then releases it for the controller.
            TcpListener busy = new TcpListener(IPAddress.Loopback, 0);
            busy.Start();
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string prefix = string.Format("http://127.0.0.1:{0}/ICSWebServices/", ((IPEndPoint)free.LocalEndpoint).Port);
            free.Stop();
            string busyPrefix = string.Format("http://127.0.0.1:{0}/ICSWebServices/", ((IPEndPoint)busy.LocalEndpoint).Port);

            // The busy prefix comes first, so the test expects Start to pass over it and still
            // serve the free one. busy is released only after Start has run.
            new HttpListenerController(new[] { busyPrefix, prefix }, "/ICSWebServices", web).Start();
            busy.Stop();

            using (WebClient client = new WebClient())
            {
                // No proxy, so requests go straight to loopback.
                client.Proxy = null;
                Assert.Contains("<wsdl:operation name=\"GetAvailableSystems\">", client.DownloadString(prefix + "SystemUtility.asmx?WSDL"));

                // SOAP request headers: the XML content type and the quoted SOAPAction naming the
                // operation.
                client.Headers["Content-Type"] = "text/xml; charset=utf-8";
                client.Headers["SOAPAction"] = "\"http://tempuri.org/GetInstallConfig\"";
                string response = client.UploadString(prefix + "SystemUtility.asmx", "<?xml version=\"1.0\" encoding=\"utf-8\"?>"
                    + "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><GetInstallConfig xmlns=\"http://tempuri.org/\" /></soap:Body></soap:Envelope>");
                Assert.Contains("<GetInstallConfigResponse xmlns=\"http://tempuri.org/\"><GetInstallConfigResult>", response);
            }
        }

        [Fact]
        public void TheServersDeviceObjectsAreReachedFromThisMachineOnly()
        {
            TestInstall install = new TestInstall();
            Directory.CreateDirectory(Path.Combine(install.Root, "assembly"));
            Directory.CreateDirectory(Path.Combine(install.Root, "Web Services", "bin"));
            // The web services the server hosts load the device objects' assemblies from here.
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll").Concat(new[] { Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LCCServer.exe") }))
                File.Copy(file, Path.Combine(install.Root, "Web Services", "bin", Path.GetFileName(file)));
            // The first non-loopback IPv4 address of this machine, used to show that the server
            // refuses connections that don't come through loopback.
            IPAddress other = NetworkInterface.GetAllNetworkInterfaces().SelectMany(n => n.GetIPProperties().UnicastAddresses).Select(u => u.Address)
                .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a))
                ?? IPAddress.Parse("127.0.0.2"); // a machine with no network address still has this one, not the served one
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LCCServer.exe") + "\"") { UseShellExecute = false };
            // The child process gets the test install root as its WinDir instead of the machine's.
            start.EnvironmentVariables["WinDir"] = install.Root;

            using (Process server = Process.Start(start))
            {
                try
                {
                    // Retries every 500 ms for up to 30 s while the server starts up.
                    for (DateTime end = DateTime.Now.AddSeconds(30); !Connects(IPAddress.Loopback) && DateTime.Now < end; )
                        Thread.Sleep(500);
                    Assert.True(Connects(IPAddress.Loopback));
                    Assert.False(Connects(other));
                    Assert.False(server.HasExited);
                }
                finally
                {
                    // Kills the server even when an assertion fails, so no process outlives the
                    // test.
                    server.Kill();
                }
            }
        }

        /// <summary>
        /// True when a TCP connection to port 8584 on the address opens. A SocketException, such as
        /// a refusal, gives false.
        /// </summary>
        private static bool Connects(IPAddress address)
        {
            using (TcpClient client = new TcpClient())
            {
                try
                {
                    client.Connect(address, 8584);
                    return true;
                }
                catch (SocketException)
                {
                    return false;
                }
            }
        }

        [Fact]
        public void DefaultCredentialsAreSavedWithTheProtectedPassword()
        {
            TestRegistry.Reset();
            LCCEmpowerCredentials credentials = new LCCEmpowerCredentials();
            credentials.LoadDefaults();
            credentials.SaveToRegistry();

            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Talrelor\Instruments\ACQ-LCC\Configurations\ACQ-LCC#Generic"))
            {
                Assert.Equal("", key.GetValue("Database"));
                Assert.Equal("System", key.GetValue("UserName"));
                byte[] password = (byte[])key.GetValue("Password");
                // The password is stored as bytes protected with the machine-scope data protection
                // API and no extra entropy. Unprotecting them and decoding as UTF-8 gives the
                // default.
                Assert.Equal("manager", Encoding.UTF8.GetString(ProtectedData.Unprotect(password, null, DataProtectionScope.LocalMachine)));
            }
        }
    }
}

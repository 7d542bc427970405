using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;
using Microsoft.Win32;
using ElveZa.Remote;

namespace ElveZa
{
    /// <summary>
    /// The SystemUtility device object: it lists the instrument systems the LCC knows to a console and
    /// joins the system the console chose to the server. LCCServer registers it as a singleton in its
    /// own domain, beside SystemCom, so the InstrCom statics it fills are the ones SystemCom reads.
    /// </summary>
    public class SystemUtilityCom : MarshalByRefObject
    {
        /// <summary>
        /// The system each console serial number last initialised.
        /// </summary>
        private static Dictionary<string, string> lastSystems = new Dictionary<string, string>();

        public override object InitializeLifetimeService()
        {
            // The singleton lives as long as the server.
            return null;
        }

        /// <summary>
        /// The systems of ACQ-LCC\Systems, each with its System page (an instrument named after the
        /// system's SystemPageName, without an ID) and its instruments, then the system this serial
        /// number last initialised:
        /// &lt;AvailableSystems&gt;&lt;System&gt;&lt;SystemName/&gt;&lt;Instruments&gt;&lt;Instrument&gt;&lt;Name/&gt;&lt;Abbv/&gt;&lt;ID/&gt;...&lt;LastSystem/&gt;
        /// </summary>
        public string GetAvailableSystems(string lccserialnumber)
        {
            InstrumentSystems systems = new InstrumentSystems();
            systems.LoadFromRegistry();

            StringBuilder sb = new StringBuilder();
            using (XmlWriter xw = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                xw.WriteStartElement("AvailableSystems");
                foreach (string name in systems.SystemNames)
                {
                    LCCSystem system = systems[name];
                    xw.WriteStartElement("System");
                    xw.WriteElementString("SystemName", system.SystemName);
                    xw.WriteStartElement("Instruments");
                    WriteInstrument(xw, system.SystemPageName, system.SystemPageName, string.Empty);
                    foreach (InstrumentID id in system.InstrumentIDs)
                    {
                        WriteInstrument(xw, id.InstrumentType, id.InstrumentType, id.ID);
                    }
                    xw.WriteEndElement();
                    xw.WriteEndElement();
                }
                string last;
                lock (lastSystems)
                {
                    lastSystems.TryGetValue(lccserialnumber ?? string.Empty, out last);
                }
                xw.WriteElementString("LastSystem", last ?? string.Empty);
                xw.WriteEndElement();
            }
            return sb.ToString();
        }

        private static void WriteInstrument(XmlWriter xw, string name, string abbv, string id)
        {
            xw.WriteStartElement("Instrument");
            xw.WriteElementString("Name", name);
            xw.WriteElementString("Abbv", abbv);
            xw.WriteElementString("ID", id);
            xw.WriteEndElement();
        }

        /// <summary>
        /// Joins the chosen system to the server: its LCCSystem goes into InstrCom.Systems, and its
        /// instrument system (from the instrument framework's Connection), domain and context into
        /// the InstrCom statics that the device objects read. A system already joined is kept as it is.
        /// </summary>
        public void InitializeSystem(string lccserialnumber, string systemname)
        {
            LCCLogging.LogMessage(string.Format("InitializeSystem(lccserialnumber={0}, systemname={1})", lccserialnumber, systemname), "SystemUtilityCom");
            InstrumentSystems systems = new InstrumentSystems();
            systems.LoadFromRegistry();
            if (!systems.Contains(systemname))
            {
                LCCLogging.LogMessage("Unknown system: " + systemname, "SystemUtilityCom");
                return;
            }

            lock (typeof(InstrCom))
            {
                if (InstrCom.SystemRemote == null)
                {
                    InstrCom.SystemRemote = new Dictionary<string, IRemote>();
                    InstrCom.SystemAppDomain = new Dictionary<string, AppDomain>();
                    InstrCom.SystemNames = new Dictionary<string, string>();
                    InstrCom.Contexts = new Dictionary<string, System.Runtime.Remoting.Contexts.Context>();
                }
                if (!InstrCom.SystemRemote.ContainsKey(systemname))
                {
                    InstrCom.SystemRemote.Add(systemname, new Connection().CreateRemoteSystem(systemname));
                    InstrCom.SystemAppDomain.Add(systemname, AppDomain.CurrentDomain);
                    InstrCom.SystemNames.Add(systemname, systemname);
                    InstrCom.Contexts.Add(systemname, Thread.CurrentContext);
                }
                if (!InstrCom.Systems.Contains(systemname))
                {
                    InstrCom.Systems.Add(systems[systemname]);
                }
            }
            lock (lastSystems)
            {
                lastSystems[lccserialnumber ?? string.Empty] = systemname;
            }
        }

        /// <summary>
        /// The LCC's installation settings (the values under ACQ-LCC\Settings) and the instrument
        /// types it supports:
        /// &lt;InstallConfig&gt;&lt;Settings&gt;&lt;LCCInstallationType&gt;0&lt;/LCCInstallationType&gt;...&lt;/Settings&gt;&lt;SupportedInstrumentTypes&gt;&lt;Type&gt;System&lt;/Type&gt;...
        /// </summary>
        public string GetInstallConfig()
        {
            StringBuilder sb = new StringBuilder();
            using (XmlWriter xw = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                xw.WriteStartElement("InstallConfig");
                xw.WriteStartElement("Settings");
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Talrelor\Instruments\ACQ-LCC\Settings"))
                {
                    if (key != null)
                    {
                        foreach (string name in key.GetValueNames())
                        {
                            xw.WriteElementString(name, Convert.ToString(key.GetValue(name)));
                        }
                    }
                }
                xw.WriteEndElement();
                xw.WriteStartElement("SupportedInstrumentTypes");
                foreach (string type in InstrCom.SupportedInstrumentTypes)
                {
                    xw.WriteElementString("Type", type);
                }
                xw.WriteEndElement();
                xw.WriteEndElement();
            }
            return sb.ToString();
        }

        /// <summary>
        /// The bytes of a file of the console's installation, by name: the files the LCC serves to
        /// consoles are in the "Console" folder beside the instrument bin folder.
        /// </summary>
        public byte[] GetFile(string filename)
        {
            string consoleDir = Path.Combine(new DirectoryInfo(LCCCommon.InstrumentBinDirectory).Parent.FullName, "Console");
            return File.ReadAllBytes(Path.Combine(consoleDir, Path.GetFileName(filename)));
        }
    }
}

/*
 * STAND-IN (stubs/): the instrument-control framework and the instruments of an LC system, which
 * can't be had here. The project's code reaches them through the namespaces ElveZa.Remote (this
 * file) and ElveZa.CommonForms (CommonForms.cs). Only the members the project calls are here. The
 * instruments are simulated: a sample manager (ACQ-SM, with a column heater unless its system has a
 * column manager), a binary solvent manager (ACQ-BSM), a column manager (ACQ-CM) and detectors (any
 * other type, e.g. ACQ-TUV). Their status is computed from the setpoints and commands they were
 * given. The instruments "on the instrument network" are listed in InstrumentNetwork.xml beside
 * this assembly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using Microsoft.Win32;

namespace ElveZa.Remote
{
    public enum ExclusiveOperationState { None, Startup, Running }

    public enum SystemRole { None, Pump, AutoSampler, Column_Temperature_Control, Detector }

    /// <summary>Solvent line of a pump channel, numbered from 1.</summary>
    public enum Solvents { Line1 = 1, Line2 = 2 }

    public enum InstrumentLampBank { LampOff = 0, LampLighting = 1, LampWarmup = 2, LampOn = 3 }

    public class LED
    {
        public enum Mode { Off, Green, GreenFlashing, Red, RedFlashing, VisualIdentify, Yellow, Mask }
    }

    public interface IInstrumentBase
    {
        string ConfigurationXml { get; }
        string StatusXml { get; }
        string InstrumentType { get; }
        bool IsAvailable { get; }
        bool IsExclusive { get; }
        bool IsIdle { get; }
        bool IsInjectionRunning { get; }
        bool IsOnLine { get; }
        /// <summary>The instrument ID, "TYPE#SERIAL".</summary>
        string Name { get; }
        string ProductName { get; }
        int Rank { get; }
        SystemRole Role { get; }
        string SerialNumber { get; }
        string SoftwareVersion { get; }
        void DoCommand(string xml);
    }

    public interface IInstrumentBase2
    {
        int RoleCount { get; }
        string RoleID { get; }
        int RoleIndex { get; }
        string RoleName { get; }
        string RoleRoot { get; }
    }

    public interface IRemoteSM : IInstrumentBase
    {
        bool HasColumnHeater { get; }
        float MinColumnHeaterTemp { get; }
        float MaxColumnHeaterTemp { get; }
        void SetSampleTemp(bool on, float setpoint);
        void SetColumnTemp(bool on, float setpoint);
    }

    public interface IRemoteBSM : IInstrumentBase
    {
        bool IsNanoPump { get; }
        void SetFlow(float flow, float compositionA, float compositionB, Solvents solventA, Solvents solventB);
        void StopPump();
    }

    public interface IRemote
    {
        /// <summary>The instrument of this system with the given ID, or the first of the given type.</summary>
        IInstrumentBase GetRemoteInterface(string typeOrId);
        RemoteSystem RemoteSystem { get; }
        IInstrumentBase[] RemoteInterfaces { get; }
    }

    /// <summary>
    /// Opens instrument systems and the instrument server's broker.
    /// </summary>
    public class Connection
    {
        private Broker broker = new Broker();

        public Broker Broker
        {
            get { return broker; }
        }

        /// <summary>
        /// The system of that name as the LCC defines it (ACQ-LCC\Systems\name\ConsoleArgs in the
        /// registry), with one simulated instrument for each of its instrument IDs. An instrument
        /// that is not on the instrument network is offline. An unknown name gives an empty system.
        /// </summary>
        public IRemote CreateRemoteSystem(string systemname)
        {
            List<string> ids = new List<string>();
            if (!string.IsNullOrEmpty(systemname))
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Talrelor\Instruments\ACQ-LCC\Systems\" + systemname))
                {
                    string args = key == null ? string.Empty : (string)key.GetValue("ConsoleArgs", string.Empty);
                    foreach (string token in args.Split(' '))
                    {
                        int eq = token.IndexOf('=');
                        int number;
                        if (eq > 0 && int.TryParse(token.Substring(0, eq), out number))
                            ids.Add(token.Substring(eq + 1));
                    }
                }
            }
            List<string> network = broker.NetworkInstrumentIDs();
            SimulatedSystem system = new SimulatedSystem(systemname);
            foreach (string id in ids)
                system.Add(SimulatedInstrument.Create(id, network.Contains(id), system));
            return system;
        }
    }

    /// <summary>
    /// The instrument server's view of the instrument network.
    /// </summary>
    public class Broker
    {
        /// <summary>File listing the instruments on the instrument network, beside this assembly.</summary>
        public static string NetworkFile
        {
            get { return Path.Combine(Path.GetDirectoryName(new Uri(typeof(Broker).Assembly.CodeBase).LocalPath), "InstrumentNetwork.xml"); }
        }

        /// <summary>The instruments on the network: &lt;Instruments&gt;&lt;Instrument&gt;&lt;ID&gt;TYPE#SERIAL&lt;/ID&gt;...</summary>
        public string GetEthernetInstrumentXml()
        {
            StringBuilder sb = new StringBuilder("<Instruments>");
            foreach (string id in NetworkInstrumentIDs())
                sb.AppendFormat("<Instrument><ID>{0}</ID></Instrument>", System.Security.SecurityElement.Escape(id));
            return sb.Append("</Instruments>").ToString();
        }

        internal List<string> NetworkInstrumentIDs()
        {
            List<string> ids = new List<string>();
            if (File.Exists(NetworkFile))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(NetworkFile);
                foreach (XmlNode id in doc.SelectNodes("/Instruments/Instrument/ID"))
                    ids.Add(id.InnerText.Trim());
            }
            return ids;
        }
    }

    /// <summary>
    /// The system-wide state of an instrument system: its exclusive lock and its instruments by role.
    /// </summary>
    public class RemoteSystem
    {
        private ExclusiveOperationState exclusiveOperation = ExclusiveOperationState.None;
        private bool isExclusive;
        private SimulatedSystem system;

        internal RemoteSystem(SimulatedSystem system)
        {
            this.system = system;
        }

        public ExclusiveOperationState ExclusiveOperation
        {
            get { return exclusiveOperation; }
            set { exclusiveOperation = value; }
        }

        /// <summary>True while the LCC holds the system's exclusive lock.</summary>
        public bool IsExclusive
        {
            get { return isExclusive; }
        }

        /// <summary>Takes the exclusive lock; refused while another holder has it.</summary>
        public bool RequestExclusive()
        {
            lock (this)
            {
                if (isExclusive)
                    return false;
                isExclusive = true;
                return true;
            }
        }

        public void ReleaseExclusive()
        {
            isExclusive = false;
        }

        public bool HasInstrument(string instrumentid)
        {
            return system.Find(instrumentid) != null;
        }

        public IInstrumentBase[] SimilarModules(SystemRole role)
        {
            List<IInstrumentBase> found = new List<IInstrumentBase>();
            foreach (IInstrumentBase instrument in system.RemoteInterfaces)
            {
                if (instrument.Role == role)
                    found.Add(instrument);
            }
            return found.ToArray();
        }

        /// <summary>The index-th autosampler of the system, or null.</summary>
        public IInstrumentBase Autosampler(int index)
        {
            IInstrumentBase[] samplers = SimilarModules(SystemRole.AutoSampler);
            return index < samplers.Length ? samplers[index] : null;
        }

        /// <summary>The system's instruments: &lt;System&gt;&lt;Instrument&gt;&lt;ID&gt;TYPE#SERIAL&lt;/ID&gt;...</summary>
        public string SystemConfigXml
        {
            get
            {
                StringBuilder sb = new StringBuilder("<System>");
                foreach (IInstrumentBase instrument in system.RemoteInterfaces)
                    sb.AppendFormat("<Instrument><ID>{0}</ID></Instrument>", System.Security.SecurityElement.Escape(instrument.Name));
                return sb.Append("</System>").ToString();
            }
        }
    }

    internal class SimulatedSystem : IRemote
    {
        private List<SimulatedInstrument> instruments = new List<SimulatedInstrument>();
        private RemoteSystem remoteSystem;

        public SimulatedSystem(string name)
        {
            remoteSystem = new RemoteSystem(this);
        }

        public void Add(SimulatedInstrument instrument)
        {
            instruments.Add(instrument);
        }

        public SimulatedInstrument Find(string typeOrId)
        {
            foreach (SimulatedInstrument instrument in instruments)
            {
                if (instrument.Name == typeOrId || instrument.InstrumentType == typeOrId)
                    return instrument;
            }
            return null;
        }

        public IInstrumentBase GetRemoteInterface(string typeOrId)
        {
            return Find(typeOrId);
        }

        public RemoteSystem RemoteSystem
        {
            get { return remoteSystem; }
        }

        public IInstrumentBase[] RemoteInterfaces
        {
            get { return instruments.ToArray(); }
        }
    }
}

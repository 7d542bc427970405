/*
 * STAND-IN (stubs/): the simulated LC instruments behind the instrument-control framework stand-in
 * (see Remote.cs). Each status is computed on reading from what the instrument was told: heaters
 * move towards their setpoint at 1 degC a second, pressure follows flow and composition, an
 * injection sequence counts its runs down, and SysPrep keeps a module busy for a few seconds.
 */
using System;
using System.Globalization;
using System.Text;
using System.Xml;

namespace ElveZa.Remote
{
    /// <summary>
    /// Simulates instrument modules behind the framework's interfaces: Create picks the class from
    /// the text before the first '#', and any type it does not recognise becomes a Detector, while
    /// the constructor splits the ID once into type and serial. Nothing runs in the background;
    /// StatusXml writes a Status element holding IsExclusive and then each subclass's WriteStatus
    /// output, and heater temperatures, the current injection run and idleness are all worked out
    /// from DateTime.Now each time they are read. DoCommand parses the XML and handles SysPrep
    /// itself, setting a busy-until time from the number of bits set in the Solvents value (5 has
    /// two bits, so the module is busy for 4 s); every other command goes to OnCommand, which only
    /// the sample manager and the detector override. ApplyStartup is how a finished startup's final
    /// settings reach the sample manager's heaters and the solvent manager's flow and composition.
    /// </summary>
    internal abstract class SimulatedInstrument : IInstrumentBase, IInstrumentBase2
    {
        protected static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        private string type;
        private string serial;
        private bool online;
        protected SimulatedSystem system;
        private DateTime busyUntil = DateTime.MinValue;

        /// <summary>The startup settings the instrument keeps (&lt;Startup&gt;...), null when it has no startup.</summary>
        internal string StartupSettings;

        protected SimulatedInstrument(string id, bool online, SimulatedSystem system)
        {
            string[] parts = id.Split(new char[] { '#' }, 2);
            this.type = parts[0];
            this.serial = parts.Length > 1 ? parts[1] : string.Empty;
            this.online = online;
            this.system = system;
        }

        internal static SimulatedInstrument Create(string id, bool online, SimulatedSystem system)
        {
            switch (id.Split('#')[0])
            {
                case "ACQ-SM": return new SampleManager(id, online, system);
                case "ACQ-BSM": return new SolventManager(id, online, system);
                case "ACQ-CM": return new ColumnManager(id, online, system);
                default: return new Detector(id, online, system);
            }
        }

        public string InstrumentType { get { return type; } }
        public string SerialNumber { get { return serial; } }
        public string Name { get { return type + "#" + serial; } }
        public string ProductName { get { return type; } }
        public string SoftwareVersion { get { return "1.0"; } }
        public int Rank { get { return 0; } }
        public abstract SystemRole Role { get; }
        public bool IsOnLine { get { return online; } }
        public bool IsAvailable { get { return online; } }
        /// <summary>An instrument is exclusive while its system's exclusive lock is held.</summary>
        public bool IsExclusive { get { return system.RemoteSystem.IsExclusive; } }
        public virtual bool IsInjectionRunning { get { return false; } }
        public bool IsIdle { get { return DateTime.Now >= busyUntil && !IsInjectionRunning; } }

        public int RoleCount { get { return 1; } }
        public string RoleID { get { return Name; } }
        public int RoleIndex { get { return 0; } }
        public string RoleName { get { return Role.ToString(); } }
        public string RoleRoot { get { return type; } }

        public virtual string ConfigurationXml
        {
            get { return "<Configuration/>"; }
        }

        public string StatusXml
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                using (XmlWriter w = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true }))
                {
                    w.WriteStartElement("Status");
                    w.WriteElementString("IsExclusive", IsExclusive.ToString().ToLower());
                    WriteStatus(w);
                    w.WriteEndElement();
                }
                return sb.ToString();
            }
        }

        protected abstract void WriteStatus(XmlWriter w);

        /// <summary>
        /// &lt;SysPrep&gt; keeps the instrument busy (not idle) for 2 s per solvent line it is
        /// given, or 2 s; other commands go to the instrument's own handler.
        /// </summary>
        public void DoCommand(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            XmlElement command = doc.DocumentElement;
            if (command.Name == "SysPrep")
            {
                int lines = 1;
                XmlElement solvents = command["Solvents"];
                if (solvents != null)
                    lines = Math.Max(1, CountBits(int.Parse(solvents.InnerText, Invariant)));
                busyUntil = DateTime.Now.AddSeconds(2 * lines);
            }
            else
            {
                OnCommand(command);
            }
        }

        private static int CountBits(int value)
        {
            int count = 0;
            for (; value > 0; value >>= 1)
                count += value & 1;
            return count;
        }

        protected virtual void OnCommand(XmlElement command)
        {
        }

        /// <summary>Takes the final conditions of a finished startup.</summary>
        internal virtual void ApplyStartup(XmlElement settings)
        {
        }

        protected static string Format(double value, string format)
        {
            return value.ToString(format, Invariant);
        }

        protected static double Read(XmlElement settings, string name)
        {
            return double.Parse(settings[name].InnerText, Invariant);
        }
    }

    /// <summary>A heater that moves from where it was towards its setpoint (or ambient when off) at 1 degC a second.</summary>
    internal class Heater
    {
        private const double Ambient = 22.0;
        private const double DegreesPerSecond = 1.0;
        private bool on;
        private double setpoint;
        private double startTemperature = Ambient;
        private DateTime changed = DateTime.Now;

        public void Set(bool on, double setpoint)
        {
            startTemperature = Temperature;
            changed = DateTime.Now;
            this.on = on;
            this.setpoint = on ? setpoint : 0.0;
        }

        /// <summary>0 when the heater is off.</summary>
        public double SetPoint
        {
            get { return setpoint; }
        }

        public double Temperature
        {
            get
            {
                double target = on ? setpoint : Ambient;
                double moved = (DateTime.Now - changed).TotalSeconds * DegreesPerSecond;
                if (Math.Abs(target - startTemperature) <= moved)
                    return target;
                return startTemperature + Math.Sign(target - startTemperature) * moved;
            }
        }
    }

    internal class SampleManager : SimulatedInstrument, IRemoteSM
    {
        private Heater sample = new Heater();
        private Heater column = new Heater();
        private DateTime sequenceStart;
        private int injections;
        private double runMinutes;

        public SampleManager(string id, bool online, SimulatedSystem system)
            : base(id, online, system)
        {
            StartupSettings = "<Startup><PrimeWeakWash>false</PrimeWeakWash><PrimeStrongWash>true</PrimeStrongWash>"
                + "<PrimeSampleSyringe>true</PrimeSampleSyringe><PrimeStrongWashCycles>10</PrimeStrongWashCycles>"
                + "<CharacterizeSeal>true</CharacterizeSeal><CharacterizeNeedleAndLoop>false</CharacterizeNeedleAndLoop>"
                + "<SampleTemperature>10.0</SampleTemperature><ColumnTemperature>30.0</ColumnTemperature><LampOn>true</LampOn></Startup>";
        }

        public override SystemRole Role { get { return SystemRole.AutoSampler; } }
        /// <summary>The SM heats the column unless its system has a column manager for that.</summary>
        public bool HasColumnHeater { get { return system.Find("ACQ-CM") == null; } }
        public float MinColumnHeaterTemp { get { return 20f; } }
        public float MaxColumnHeaterTemp { get { return 90f; } }

        public override string ConfigurationXml
        {
            get
            {
                return string.Format("<Configuration><ColumnHeater>{0}</ColumnHeater><MinColumnHeaterTemp>{1}</MinColumnHeaterTemp><MaxColumnHeaterTemp>{2}</MaxColumnHeaterTemp></Configuration>",
                    HasColumnHeater.ToString().ToLower(), Format(MinColumnHeaterTemp, "0.0"), Format(MaxColumnHeaterTemp, "0.0"));
            }
        }

        public void SetSampleTemp(bool on, float setpoint)
        {
            sample.Set(on, setpoint);
        }

        public void SetColumnTemp(bool on, float setpoint)
        {
            column.Set(on, setpoint);
        }

        /// <summary>Minutes since the injection sequence started.</summary>
        private double SequenceMinutes
        {
            get { return (DateTime.Now - sequenceStart).TotalMinutes; }
        }

        private int CurrentRun
        {
            get { return runMinutes > 0 ? (int)(SequenceMinutes / runMinutes) : injections; }
        }

        public override bool IsInjectionRunning
        {
            get { return CurrentRun < injections; }
        }

        /// <summary>&lt;Inject&gt;&lt;Injections&gt;n&lt;/Injections&gt;&lt;RunTime&gt;minutes&lt;/RunTime&gt;&lt;/Inject&gt; starts a sequence of n runs.</summary>
        protected override void OnCommand(XmlElement command)
        {
            if (command.Name == "Inject")
            {
                injections = int.Parse(command["Injections"].InnerText, Invariant);
                runMinutes = Read(command, "RunTime");
                sequenceStart = DateTime.Now;
            }
        }

        internal override void ApplyStartup(XmlElement settings)
        {
            double sampleTemp = Read(settings, "SampleTemperature");
            double columnTemp = Read(settings, "ColumnTemperature");
            SetSampleTemp(sampleTemp > 0, (float)sampleTemp);
            SetColumnTemp(columnTemp > 0, (float)columnTemp);
        }

        protected override void WriteStatus(XmlWriter w)
        {
            bool running = IsInjectionRunning;
            int run = CurrentRun;
            w.WriteElementString("State", running ? "Running" : "Idle");
            w.WriteElementString("SampleTemperatureDegC", Format(sample.Temperature, "0.0"));
            w.WriteElementString("SampleTempSetPointDegC", Format(sample.SetPoint, "0.0"));
            w.WriteElementString("ColumnTemperatureDegC", Format(column.Temperature, "0.0"));
            w.WriteElementString("ColumnTempSetPointDegC", Format(column.SetPoint, "0.0"));
            w.WriteElementString("InjectionsRemaining", (running ? injections - run - 1 : 0).ToString(Invariant));
            w.WriteElementString("RunTime", Format(running ? SequenceMinutes - run * runMinutes : 0, "0.00"));
            w.WriteElementString("TotalRunTime", Format(running ? runMinutes : 0, "0.00"));
            w.WriteElementString("NeedleSizeUl", "15");
            w.WriteElementString("LoopSizeUl", "10");
            w.WriteElementString("SampleSyrSizeUl", "100");
        }
    }

    internal class SolventManager : SimulatedInstrument, IRemoteBSM
    {
        private float flow;
        private float compositionA = 100f;
        private float compositionB;
        private Solvents solventA = Solvents.Line1;
        private Solvents solventB = Solvents.Line1;

        public SolventManager(string id, bool online, SimulatedSystem system)
            : base(id, online, system)
        {
            StartupSettings = "<Startup><PrimeA1>true</PrimeA1><PrimeA2>false</PrimeA2><PrimeB1>true</PrimeB1><PrimeB2>false</PrimeB2>"
                + "<PrimeTime>1.0</PrimeTime><PrimeSealWash>true</PrimeSealWash><FinalFlowRate>0.5</FinalFlowRate>"
                + "<FinalSolventA>1</FinalSolventA><FinalSolventB>1</FinalSolventB><FinalCompositionA>95.0</FinalCompositionA></Startup>";
        }

        public override SystemRole Role { get { return SystemRole.Pump; } }
        public bool IsNanoPump { get { return false; } }

        public void SetFlow(float flow, float compositionA, float compositionB, Solvents solventA, Solvents solventB)
        {
            this.flow = flow;
            this.compositionA = compositionA;
            this.compositionB = compositionB;
            this.solventA = solventA;
            this.solventB = solventB;
        }

        public void StopPump()
        {
            flow = 0f;
        }

        internal override void ApplyStartup(XmlElement settings)
        {
            float a = (float)Read(settings, "FinalCompositionA");
            SetFlow((float)Read(settings, "FinalFlowRate"), a, 100f - a,
                (Solvents)int.Parse(settings["FinalSolventA"].InnerText, Invariant), (Solvents)int.Parse(settings["FinalSolventB"].InnerText, Invariant));
        }

        /// <summary>Back pressure in psi grows with flow and with the share of solvent B.</summary>
        protected override void WriteStatus(XmlWriter w)
        {
            w.WriteElementString("FlowUnits", "mL/min");
            w.WriteElementString("SolventSelectA", ((int)solventA).ToString(Invariant));
            w.WriteElementString("SolventSelectB", ((int)solventB).ToString(Invariant));
            w.WriteElementString("Flow", Format(flow, "0.000"));
            w.WriteElementString("CompositionA", Format(compositionA, "0.0"));
            w.WriteElementString("CompositionB", Format(compositionB, "0.0"));
            w.WriteElementString("Pressure", Format(flow * (1500.0 + 15.0 * compositionB), "0"));
        }
    }

    internal class ColumnManager : SimulatedInstrument
    {
        private Heater column = new Heater();

        public ColumnManager(string id, bool online, SimulatedSystem system)
            : base(id, online, system)
        {
        }

        public override SystemRole Role { get { return SystemRole.Column_Temperature_Control; } }

        public override string ConfigurationXml
        {
            get { return "<Configuration><minColumnManagerTempDegC>4.0</minColumnManagerTempDegC><maxColumnManagerTempDegC>90.0</maxColumnManagerTempDegC></Configuration>"; }
        }

        public void SetColumnTemp(bool on, float setpoint)
        {
            column.Set(on, setpoint);
        }

        protected override void WriteStatus(XmlWriter w)
        {
            w.WriteElementString("ColumnTemperatureSetPoint", Format(column.SetPoint, "0.0"));
            w.WriteElementString("ColumnTemperature", Format(column.Temperature, "0.0"));
        }
    }

    internal class Detector : SimulatedInstrument
    {
        private bool lampOn;

        public Detector(string id, bool online, SimulatedSystem system)
            : base(id, online, system)
        {
        }

        public override SystemRole Role { get { return SystemRole.Detector; } }

        /// <summary>&lt;Lamp&gt;true|false&lt;/Lamp&gt; switches the lamp.</summary>
        protected override void OnCommand(XmlElement command)
        {
            if (command.Name == "Lamp")
                lampOn = bool.Parse(command.InnerText);
        }

        protected override void WriteStatus(XmlWriter w)
        {
            w.WriteElementString("Lamp", lampOn ? "On" : "Off");
        }
    }
}

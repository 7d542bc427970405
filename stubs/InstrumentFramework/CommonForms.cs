/*
 * STAND-IN (stubs/): the instrument-control framework's client forms layer (namespace
 * ElveZa.CommonForms), which can't be had here: the startup interfaces and the startup form
 * manager that DallenorComponents.xml names for each instrument type, the shared globals and the
 * message and trace logs. Only the members the project calls are here. A startup runs against the
 * simulated instruments of Remote.cs/Instruments.cs: RunStartup primes (Running, then Waiting after
 * a second), AdvanceStartup equilibrates (Running, then the instrument takes the final conditions
 * of the settings and the startup is Idle again).
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Xml;
using ElveZa.Remote;

namespace ElveZa.CommonForms
{
    public enum StState { Idle, Running, Waiting, Exception }

    public interface IStartup
    {
        /// <summary>Loads the settings the instrument keeps into Settings.</summary>
        void RestoreSettings();
        /// <summary>The startup settings, &lt;Startup&gt;...&lt;/Startup&gt;.</summary>
        string Settings { get; set; }
        bool RunStartup();
        bool AdvanceStartup();
        void InterruptStartup();
        StState StartupState { get; }
    }

    public interface IFormManager
    {
        void Initialize(string instrumentid, object owner, object parameters, object options);
        IInstrumentBase Instrument { get; }
    }

    public interface IStartupFormManager
    {
        MessageLog Log { get; set; }
        string Get(string name);
        void Set(string name, string value);
    }

    /// <summary>
    /// The startup form manager of an instrument: it keeps the instrument's startup settings and runs
    /// its startup.
    /// </summary>
    public class StartupFormManager : IFormManager, IStartupFormManager, IStartup
    {
        private const int StepMilliseconds = 1000;
        private SimulatedInstrument instrument;
        private MessageLog log = new MessageLog();
        private string settings;
        private StState state = StState.Idle;
        private Timer step;

        /// <summary>Takes the instrument of that ID from the system in Globals.Remote, with its saved startup settings.</summary>
        public void Initialize(string instrumentid, object owner, object parameters, object options)
        {
            instrument = (SimulatedInstrument)Globals.Remote.GetRemoteInterface(instrumentid);
            RestoreSettings();
            Globals.InstrumentFormList[new FormKey(instrumentid)] = this;
        }

        public IInstrumentBase Instrument
        {
            get { return instrument; }
        }

        public MessageLog Log
        {
            get { return log; }
            set { log = value; }
        }

        /// <summary>The text of the settings element of that name (or of name + "On", e.g. Lamp -> LampOn).</summary>
        public string Get(string name)
        {
            XmlElement element = Element(name);
            return element == null ? null : element.InnerText;
        }

        public void Set(string name, string value)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(settings);
            XmlElement element = doc.DocumentElement[name] ?? doc.DocumentElement[name + "On"];
            if (element != null)
            {
                element.InnerText = value;
                settings = doc.OuterXml;
            }
        }

        private XmlElement Element(string name)
        {
            if (string.IsNullOrEmpty(settings))
                return null;
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(settings);
            return doc.DocumentElement[name] ?? doc.DocumentElement[name + "On"];
        }

        public void RestoreSettings()
        {
            settings = instrument.StartupSettings;
        }

        public string Settings
        {
            get { return settings; }
            set { settings = value; }
        }

        public StState StartupState
        {
            get { return state; }
        }

        /// <summary>Starts priming; refused without settings, while a startup runs or when the instrument is offline.</summary>
        public bool RunStartup()
        {
            if (string.IsNullOrEmpty(settings) || state == StState.Running || !instrument.IsOnLine)
                return false;
            instrument.StartupSettings = settings;
            log.Post(this, instrument.Name + ": startup running");
            Step(StState.Waiting, null);
            return true;
        }

        /// <summary>Equilibrates to the final conditions; only a startup that is Waiting advances.</summary>
        public bool AdvanceStartup()
        {
            if (state != StState.Waiting)
                return false;
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(settings);
            Step(StState.Idle, doc.DocumentElement);
            return true;
        }

        public void InterruptStartup()
        {
            lock (this)
            {
                if (step != null)
                    step.Dispose();
                step = null;
                if (state != StState.Idle)
                    log.Post(this, instrument.Name + ": startup interrupted");
                state = StState.Idle;
            }
        }

        /// <summary>Running now, then the next state (taking the final conditions, if given) after a step.</summary>
        private void Step(StState next, XmlElement finalConditions)
        {
            lock (this)
            {
                state = StState.Running;
                step = new Timer(delegate
                {
                    lock (this)
                    {
                        if (state != StState.Running)
                            return;
                        try
                        {
                            if (finalConditions != null)
                                instrument.ApplyStartup(finalConditions);
                            state = next;
                        }
                        catch (Exception e)
                        {
                            TraceLog.WriteException(e);
                            state = StState.Exception;
                        }
                    }
                }, null, StepMilliseconds, Timeout.Infinite);
            }
        }
    }

    /// <summary>Messages of a startup, kept in order and written to the trace.</summary>
    public class MessageLog
    {
        private List<string> messages = new List<string>();

        public void Post(object sender, string message)
        {
            lock (messages)
                messages.Add(message);
            System.Diagnostics.Trace.WriteLine(message);
        }
    }

    public class FormKey
    {
        private string key;

        public FormKey(string key)
        {
            this.key = key;
        }

        public string Key
        {
            get { return key; }
        }

        public override bool Equals(object obj)
        {
            return obj is FormKey && ((FormKey)obj).key == key;
        }

        public override int GetHashCode()
        {
            return key.GetHashCode();
        }
    }

    public static class Globals
    {
        private static string pressureUnits = "psi";

        /// <summary>The instrument system the forms work on (one value under two names).</summary>
        public static IRemote s_IRemote;

        public static IRemote Remote
        {
            get { return s_IRemote; }
            set { s_IRemote = value; }
        }

        /// <summary>The form manager of each instrument, by instrument ID.</summary>
        public static Dictionary<FormKey, object> InstrumentFormList = new Dictionary<FormKey, object>();

        public static string PressureUnits
        {
            get { return pressureUnits; }
        }

        /// <summary>Pressures are shown in psi, the unit the instruments report.</summary>
        public static void ResetPressureUnits()
        {
            pressureUnits = "psi";
        }

        /// <summary>A reported pressure (psi, invariant text) in the current culture's format.</summary>
        public static string LocalizePressure(string pressure)
        {
            return double.Parse(pressure, CultureInfo.InvariantCulture).ToString("0", CultureInfo.CurrentCulture);
        }
    }

    /// <summary>Values the forms share for the running system.</summary>
    public static class SystemParameters
    {
        private static Dictionary<string, object> values = new Dictionary<string, object>();

        public static void SetValue(string name, object value)
        {
            lock (values)
                values[name] = value;
        }
    }

    /// <summary>The system prep settings of a solvent manager and sample manager pair, kept for the session.</summary>
    public class SysPrepSettings
    {
        public const string SolventsName = "Solvents";
        private static Dictionary<string, int> stored = new Dictionary<string, int>();
        private string key;

        /// <summary>The solvent lines to prep (bit 0 line A, bit 1 line B).</summary>
        public int solvents = 3;

        public SysPrepSettings(string bsmName, string smName)
        {
            key = bsmName + "|" + smName;
        }

        public void Restore()
        {
            lock (stored)
            {
                if (stored.ContainsKey(key))
                    solvents = stored[key];
            }
        }

        public void Store()
        {
            lock (stored)
                stored[key] = solvents;
        }
    }

    public static class TraceLog
    {
        public static void WriteException(Exception e)
        {
            System.Diagnostics.Trace.WriteLine(e.ToString());
        }
    }
}

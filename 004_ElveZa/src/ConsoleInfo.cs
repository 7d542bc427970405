using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting;


namespace ElveZa
{
    /// <summary>
    /// Contains information about the LCCS Console instruments
    /// </summary>
    public class ConsoleArgs
    {
        private string consoleArgs;

        private string _SystemName = "";
        private string _MachineName = "";
        private List<InstrumentID> _InstrumentIDs = new List<InstrumentID>();

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public ConsoleArgs() { }

        /// <summary>
        /// Constructor which generates the ConsoleInfo from the specified arguments
        /// </summary>
        /// <param name="consoleargs">argument list used by the LCCS ConsoleHost</param>
        public ConsoleArgs(string consoleargs)
        {
            Args = consoleargs;
        }

        public ConsoleArgs(string systemname, string ethernetxml)
        {
        }

        #endregion

        /// <summary>
        /// Number of instruments enumerated in this ConsoleArgs
        /// </summary>
        public int Count
        {
            get
            {
                return _InstrumentIDs.Count;
            }
        }

        /// <summary>
        /// Arguments used when LCCS ConsoleHost was started
        /// </summary>
        public string Args
        {
            get
            {
                // Rebuilds the argument line in the same layout the setter parses. Instruments are
                // numbered from 1 in list order, so calling Sort changes the text.
                string Value = String.Format("System={0} Machine={1}", _SystemName, _MachineName);
                for (int i = 0; i < _InstrumentIDs.Count; i++)
                {
                    Value += String.Format(" {0}={1}", i + 1, _InstrumentIDs[i].ID);
                }
                return Value;
            }
            set
            {
                consoleArgs = value;
                _InstrumentIDs.Clear();
                // Assumes the layout "System=<name> Machine=<machine> 1=<id> 2=<id> ...". IndexOf
                // returns -1 when a key is missing, so the +7 and +8 offsets then point at
                // position 6 or 7 rather than failing.
                int LocPos = consoleArgs.IndexOf("System=") + 7;
                int endLocPos = consoleArgs.IndexOf("Machine=") + 8;
                // Subtracting 9 (the leading space plus "Machine=") from the position after
                // "Machine=" gives the end of the system name. For "System=A Machine=B", endLocPos
                // is 17 and firstStop is 8, so the name is "A".
                int firstStop = endLocPos - 9;
                int LocEndPos;
                if (consoleArgs.Contains("1="))
                {
                    // The - 1 drops the space before "1=", so the machine name stops at that
                    // space.
                    LocEndPos = consoleArgs.IndexOf("1=") - 1;
                }
                else
                {
                    // With no instruments, the machine name runs to the end of the line.
                    LocEndPos = consoleArgs.Length;
                }
                _SystemName = consoleArgs.Substring(LocPos, firstStop - LocPos);
                _MachineName = consoleArgs.Substring(endLocPos, LocEndPos - endLocPos);
                int numInst = 0;
                // Counts the keys 1=, 2=, ... and stops at the first one that is missing. At most
                // 19 instruments are read, and any key after a gap is ignored. Contains also
                // matches the text inside other tokens, so "1=" is found inside "11=".
                for (int i = 1; i < 20; i++)
                {
                    if (!consoleArgs.Contains(Convert.ToString(i) + "="))
                    {
                        break;
                    }
                    numInst = i;
                }
                for (int i = 1; i <= numInst; i++)
                {
                    LocPos = consoleArgs.IndexOf(Convert.ToString(i) + "=") + (Convert.ToString(i) + "=").Length;
                    // The next '=' belongs to the following key. Stepping back from it to the
                    // previous space ends this ID at that space, which works because the IDs
                    // themselves contain no '=' or space.
                    LocEndPos = consoleArgs.IndexOf('=', LocPos);
                    if (LocEndPos == -1)
                    {
                        LocEndPos = consoleArgs.Length;
                    }
                    else
                    {
                        // Walks left from the next key's '=' until it reaches the space in front
                        // of that key.
                        while (consoleArgs[LocEndPos] != ' ')
                            LocEndPos--;
                    }
                    // The IDs held before were cleared above, so setting Args again replaces them.
                    _InstrumentIDs.Add(new InstrumentID(consoleArgs.Substring(LocPos, LocEndPos - LocPos)));
                }
            }
        }

        /// <summary>
        /// The name of the system this ConsoleArgs represents, ex TalrelorLCSystem
        /// </summary>
        public string SystemName
        {
            get
            {
                return _SystemName;
            }
            set
            {
                _SystemName = value;
            }
        }

        /// <summary>
        /// The MachineName as it is known in the LCCS.  No dots, cna be FQDN, can be Computer Names, can be IP address
        /// </summary>
        public string MachineName
        {
            get
            {
                return _MachineName;
            }
            set
            {
                _MachineName = value;
            }
        }

        /// <summary>
        /// A list of InstrumentID strings
        /// </summary>
        public List<InstrumentID> InstrumentIDs
        {
            get
            {
                return _InstrumentIDs;
            }
        }

        #region overrides

        public override string ToString()
        {
            return this.Args;
        }

        public override bool Equals(object obj)
        {
            if (obj is string)
            {
                // A string is parsed into a ConsoleArgs and compared field by field, so any string
                // that parses to the same system counts as equal. One without the System= and
                // Machine= keys does not parse, and is not equal.
                try
                {
                    return this.Equals(new ConsoleArgs((string)obj));
                }
                catch (ArgumentOutOfRangeException)
                {
                    return false;
                }
            }
            if (obj is ConsoleArgs)
            {
                ConsoleArgs other = (ConsoleArgs)obj;
                if (this.MachineName != other.MachineName) return false;
                if (this.SystemName != other.SystemName) return false;
                if (this.InstrumentIDs.Count != other.InstrumentIDs.Count) return false;
                foreach (InstrumentID id in other.InstrumentIDs)
                {
                    // Compares membership only, so duplicates are not counted per ID. The Args
                    // comparison below also requires the same order.
                    if (!this.InstrumentIDs.Contains(id)) return false;
                }
                return this.Args == other.Args;
            }
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // Hashes the rebuilt Args, so two objects that are equal share the same hash. Changing
            // the names or the IDs changes the hash, so do not mutate an object while it is a
            // dictionary key.
            return this.Args.GetHashCode();
        }

        public static explicit operator string(ConsoleArgs ca)
        {
            return ca.ToString();
        }
        #endregion

        #region Sorting

        /// <summary>
        /// Sorts the list of ID's based on the locations set in Empower instrument enumeration
        /// </summary>
        public void Sort()
        {
            _InstrumentIDs.Sort(new InstrumentComparer());
        }

        /// <summary>
        /// Orders instruments by fixed type ranks. Unknown types get rank 1000 and go last.
        /// List.Sort is not stable, so instruments of equal rank may be reordered.
        /// </summary>
        public class InstrumentComparer : Comparer<InstrumentID>
        {
            public override int Compare(InstrumentID x, InstrumentID y)
            {
                int vx = getOrderValue(x);
                int vy = getOrderValue(y);
                if (vx < vy)
                    return -1;
                else if (vx > vy)
                    return 1;
                return 0;
            }

            private int getOrderValue(InstrumentID id)
            {
                // The ranks are spaced apart so new types can be placed in between. The matches
                // are exact and case-sensitive.
                if (id.InstrumentType == "ACQ-BSM")
                    return 10;
                else if (id.InstrumentType == "ACQ-QSM")
                    return 15;
                else if (id.InstrumentType == "ACQ-SM")
                    return 20;
                else if (id.InstrumentType == "ACQ-SMDI")
                    return 25;
                else if (id.InstrumentType == "ACQ-CM")
                    return 30;
                else if (id.InstrumentType == "ACQ-PDA")
                    return 40;
                else if (id.InstrumentType == "ACQ-TUV")
                    return 50;
                else if (id.InstrumentType == "ACQ-FLR")
                    return 60;
                else if (id.InstrumentType == "ACQ-ELSD")
                    return 70;
                else
                    return 1000;
            }

        }

        #endregion
    }

    /// <summary>
    /// Contains information about the Talrelor system created by the Console
    /// </summary>
    public class LCCSystem : ConsoleArgs, ICloneable
    {
        private bool _DefinedByEmpower;
        private string _SystemPageName = "System";

        private bool _Online = true;

        public LCCSystem()
            : base()
        {
        }

        public LCCSystem(string consoleargs)
            : base(consoleargs)
        {
        }

        /// <summary>
        /// Name of the SystemPage in Empower the instrument is mapped to
        /// </summary>
        public string SystemPageName
        {
            get
            {
                return _SystemPageName;
            }
            set
            {
                _SystemPageName = value;
            }
        }

        /// <summary>
        /// True if the Instrument is mapped to a SystemPage in Empower
        /// </summary>
        public bool DefinedByEmpower
        {
            get
            {
                return _DefinedByEmpower;
            }
            set
            {
                _DefinedByEmpower = value;
            }
        }

        /// <summary>
        /// Is the instrument online and ready for connections?
        /// </summary>
        public bool Online
        {
            get
            {
                return _Online;
            }
            set
            {
                _Online = value;
            }
        }

        #region Comparison Overrides
        public static bool operator ==(LCCSystem a, LCCSystem b)
        {
            // Object.Equals takes nulls on either side, then calls Equals on a.
            return Object.Equals(a, b);
        }

        public static bool operator !=(LCCSystem a, LCCSystem b)
        {
            return !Object.Equals(a, b);
        }
        public override bool Equals(object obj)
        {
            if (obj is LCCSystem)
            {
                LCCSystem sys = (LCCSystem)obj;
                if (this.SystemPageName != sys.SystemPageName) return false;
                if (this.DefinedByEmpower != sys.DefinedByEmpower) return false;
                // Online is not part of equality or the hash.
                return base.Equals(sys);
            }
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            string hashable = SystemPageName + DefinedByEmpower.ToString() + Args;
            return hashable.GetHashCode();
        }
        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // Rebuilding from Args gives the clone its own InstrumentIDs list with new
            // InstrumentID objects.
            LCCSystem ret = new LCCSystem(Args);
            ret.DefinedByEmpower = DefinedByEmpower;
            ret.MachineName = MachineName;
            ret.SystemPageName = SystemPageName;
            ret.Online = Online;
            return ret;
        }

        #endregion
    }

    /// <summary>
    /// Encapsulates an LCCS InstrumentID and provides parsing methods
    /// </summary>
    public class InstrumentID
    {
        private string _InstrumentType = "";
        private string _SerialNumber = "";

        public InstrumentID()
        {
        }

        public InstrumentID(string instrumentid)
        {
            ID = instrumentid;
        }

        /// <summary>
        /// The instrumentID value should be in the form InstrumentType#SerialNumber i.e. ACQ-PDA#SN123456. Setting ID will parse the given string into InstrumentType and SerialNumber.
        /// </summary>
        public string ID
        {
            get
            {
                // Always contains '#', even when both parts are empty.
                return String.Format("{0}#{1}", _InstrumentType, _SerialNumber);
            }
            set
            {
                try
                {
                    // Splits only at the first '#', so the serial number may contain '#'.
                    string[] split = value.Split(new char[] { '#' }, 2);
                    _InstrumentType = split[0];
                    // Without a '#', split[1] throws. The catch then clears both parts, and ID
                    // reads back as "#". A null value is cleared the same way.
                    _SerialNumber = split[1];
                }
                catch
                {  // if anything is thrown, just set the ID to ""
                    _InstrumentType = "";
                    _SerialNumber = "";
                }

            }
        }

        public string InstrumentType
        {
            get
            {
                return _InstrumentType;
            }
            set
            {
                _InstrumentType = value;
            }
        }

        public string SerialNumber
        {
            get
            {
                return _SerialNumber;
            }
            set
            {
                _SerialNumber = value;
            }
        }



        #region Overrides

        public override string ToString()
        {
            return ID;
        }

        public override bool Equals(object obj)
        {
            if (obj is string)
            {
                // Compares against the rebuilt "type#serial" text, so "X" does not equal an
                // InstrumentID parsed from "X" (which reads back as "#").
                return ID == (string)obj;
            }
            else if (obj is InstrumentID)
            {
                return ID == ((InstrumentID)obj).ID;
            }
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }

        public static explicit operator string(InstrumentID iid)
        {
            return iid.ToString();
        }

        #endregion

        #region Static Members

        /// <summary>
        /// Gets the serial number from a specified InstrumentID
        /// </summary>
        /// <param name="instrumentid">Id to parse the serial number from</param>
        /// <returns>Serial number of an InstrumentID or "" if it is an invalid InstrumentID</returns>
        public static string GetSerialNumber(string instrumentid)
        {
            try
            {
                // Returns "" when there is no '#' or the argument is null.
                return instrumentid.Split(new char[] { '#' }, 2)[1];
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Gets the instrument type from a specified InstrumentID
        /// </summary>
        /// <param name="instrumentid">Id to parse the InstrumentType from</param>
        /// <returns>Instrument Type or "" if it is an invalid InstrumentID </returns>
        public static string GetInstrumentType(string instrumentid)
        {
            try
            {
                // Without a '#', the whole string comes back as the type. Only a null argument
                // gives "".
                return instrumentid.Split(new char[] { '#' }, 2)[0];
            }
            catch
            {
                return "";
            }
        }

        #endregion
    }

    public interface IInstrumentCom
    {
        void Identify(string configurationName, int desiredOptions);
        string GetStatus();
        /// <summary>
        /// Returns a websafe string representing the composite state of each instrument in the LCSystem
        /// </summary>
        string StatusState { get; }

        /// <summary>
        /// True if any instruments in the system are in "Error" state.  State of Alarm should be set to Off when not Error state.
        /// </summary>
        bool HasErrors { get; }

        /// <summary>
        /// True if any instruments in the system are in a "Connected" state.  State of connected is when Empower has created a control method and is actively communicating with the instrument.
        /// </summary>
        bool IsOnline { get; }

        void ResetInstrument();
    }

    /// <summary>
    /// Defines Text for all controls in AIDLCSS to use as key for GetXControlText get/set
    /// </summary>
    public struct Prop
    {
        public const string Text = "Text";
        public const string Value = "Value";
        public const string Visible = "Visible";
        public const string Selection = "Selection";
        public const string Error = "Error";
    }
}

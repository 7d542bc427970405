/*
 * Keeps the instrument systems in a dictionary keyed by system name and mirrors each one as a
 * subkey under ACQ-LCC\Systems in the local machine registry. LoadFromRegistry rebuilds the
 * entries from those subkeys. Add, Delete and DeleteAll change the dictionary and the registry
 * together, so the two stay in step. Name lookups return null for unknown systems instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace ElveZa
{
    /// <summary>
    /// Collection of the instrument systems known to the LCC, kept in step with the registry.
    /// </summary>
    public class InstrumentSystems
    {
        /// <summary>
        /// Keyed by LCCSystem.SystemName, which is also the name Add gives the registry subkey.
        /// </summary>
        private Dictionary<string, LCCSystem> systems;

        public InstrumentSystems()
        {
            this.systems = new Dictionary<string, LCCSystem>(4);
        }

        public string[] SystemNames
        {
            get
            {
                string[] names = null;
                // If the copy throws, names stays null and null is returned.
                try
                {
                    names = new string[this.systems.Keys.Count];
                    this.systems.Keys.CopyTo(names, 0);
                }
                catch (Exception)
                {
                }
                return names;
            }
        }

        public string[] SystemNamesOnline
        {
            get
            {
                List<string> onlineNames = new List<string>(this.SystemNames.Length);
                foreach (string name in this.SystemNames)
                {
                    if (this.Get(name).Online)
                        onlineNames.Add(name);
                }
                return onlineNames.ToArray();
            }
        }

        public int Count
        {
            get { return this.systems.Count; }
        }

        public void LoadFromRegistry()
        {
            // Opened read-only. Missing values fall back to an empty argument string, the page
            // name "System" and 0.
            using (RegistryKey rkey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Talrelor\\Instruments\\ACQ-LCC\\Systems"))
            {
                foreach (string name in rkey.GetSubKeyNames())
                {
                    using (RegistryKey systemKey = rkey.OpenSubKey(name))
                    {
                        // The dictionary key comes from instsys.SystemName in Add, not from the
                        // subkey name being read.
                        LCCSystem instsys = new LCCSystem((string)systemKey.GetValue("ConsoleArgs", string.Empty));
                        instsys.SystemPageName = (string)systemKey.GetValue("SystemPageName", "System");
                        // The DWord is cast to int. Only 1 gives true; any other value gives
                        // false.
                        instsys.DefinedByEmpower = (int)systemKey.GetValue("DefinedByEmpower", 0) == 1;
                        // Add reopens the key writable and recreates this subkey, so loading also
                        // rewrites every entry it reads.
                        this.Add(instsys);
                    }
                }
            }
        }

        public void Delete(string systemname)
        {
            if (this.systems.ContainsKey(systemname))
                this.systems.Remove(systemname);

            using (RegistryKey rkey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Talrelor\\Instruments\\ACQ-LCC\\Systems", true))
            {
                // Removes the system's subkey together with everything beneath it.
                rkey.DeleteSubKeyTree(systemname);
            }
        }

        public void DeleteAll()
        {
            // The names are copied first because removing entries while enumerating Keys would
            // invalidate the enumerator.
            string[] names = new string[this.systems.Count];
            this.systems.Keys.CopyTo(names, 0);
            foreach (string name in names)
            {
                if (this.systems.ContainsKey(name))
                    this.systems.Remove(name);
            }

            using (RegistryKey rkey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Talrelor\\Instruments\\ACQ-LCC\\Systems", true))
            {
                // Deletes every subkey under Systems, including any that were never loaded into
                // the dictionary.
                foreach (string subKeyName in rkey.GetSubKeyNames())
                {
                    rkey.DeleteSubKeyTree(subKeyName);
                }
            }
        }

        public bool Contains(string systemname)
        {
            return this.systems.ContainsKey(systemname);
        }

        public LCCSystem Get(string systemname)
        {
            try
            {
                // An unknown name gives null rather than a KeyNotFoundException. The indexer at
                // the end relies on this.
                if (this.systems.ContainsKey(systemname))
                    return this.systems[systemname];
            }
            catch (Exception)
            {
            }
            return null;
        }

        public void Add(LCCSystem instsys)
        {
            // Together with the registry loop below, this makes Add an add-or-replace: an existing
            // system of the same name is dropped from both places first.
            if (this.systems.ContainsKey(instsys.SystemName))
                this.systems.Remove(instsys.SystemName);

            using (RegistryKey rkey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Talrelor\\Instruments\\ACQ-LCC\\Systems", true))
            {
                foreach (string subKeyName in rkey.GetSubKeyNames())
                {
                    if (subKeyName == instsys.SystemName)
                    {
                        rkey.DeleteSubKeyTree(instsys.SystemName);
                        break;
                    }
                }

                using (RegistryKey systemKey = rkey.CreateSubKey(instsys.SystemName))
                {
                    // These three values are the ones LoadFromRegistry reads back.
                    // DefinedByEmpower is stored as 1 or 0.
                    systemKey.SetValue("ConsoleArgs", instsys.Args, RegistryValueKind.String);
                    systemKey.SetValue("SystemPageName", instsys.SystemPageName, RegistryValueKind.String);
                    systemKey.SetValue("DefinedByEmpower", instsys.DefinedByEmpower ? 1 : 0, RegistryValueKind.DWord);
                }
            }

            // The entry is added only after the registry write succeeds. If that write throws, the
            // dictionary has already lost any old entry of this name.
            this.systems.Add(instsys.SystemName, instsys);
        }

        public void Add(string consoleArgs)
        {
            this.Add(new LCCSystem(consoleArgs));
        }

        public LCCSystem this[string systemname]
        {
            get { return this.Get(systemname); }
        }
    }
}

/*
 * Wizard page that maps the LampOn flag in the startup settings XML to a two-item selector.
 * Assigning SettingXml finds the first ACQ-FTN or ACQ-SM entry under StartupSettings, remembers
 * its name in autosamplerType, and selects "1" or "0". When the user changes the selector, the
 * handler writes the choice back into that same entry.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using ElveZa.CompactUtilities;

namespace ElveZa
{
    public partial class MiscSysStartupEqu : WizardPageControl
    {
        private bool firstTimeActivated = true;
        /// <summary>
        /// Holds the matched entry name; the ValueChanged handler uses it to find the node it
        /// writes to.
        /// </summary>
        private string autosamplerType = String.Empty;

        public MiscSysStartupEqu()
        {
            InitializeComponent();
            Initialize();
        }

        protected override void OnPageActivated(EventArgs e)
        {
            if (firstTimeActivated)
            {
                firstTimeActivated = false;
            }
            base.OnPageActivated(e);
        }

        public override XmlNode SettingXml
        {
            get
            {
                return base.SettingXml;
            }
            set
            {
                base.SettingXml = value;

                try
                {
                    // The break makes the first ACQ-FTN or ACQ-SM child win; any parse or lookup
                    // failure is swallowed and leaves the selector unchanged.
                    foreach (XmlNode xmlNode in SettingXml["StartupSettings"].ChildNodes)
                    {
                        if (xmlNode.Name == "ACQ-FTN")
                        {
                            autosamplerType = xmlNode.Name;
                            XmlNode startupNode = xmlNode["Startup"];
                            bool lampState = bool.Parse(startupNode["LampOn"].InnerText);
                            // "1" is written for true and "0" for false.
                            csl_LampState.Value = lampState ? "1" : "0";
                            break;
                        }
                        else if (xmlNode.Name == "ACQ-SM")
                        {
                            autosamplerType = xmlNode.Name;
                            XmlNode startupNode = xmlNode["Startup"];
                            bool lampState = bool.Parse(startupNode["LampOn"].InnerText);
                            csl_LampState.Value = lampState ? "1" : "0";
                            break;
                        }
                    }
                }
                catch
                {
                }
            }
        }


        void csl_LampState_ValueChanged(object sender, ControllerSelectorLabel.ValueEventArgs e)
        {
            try
            {
                bool lampState = csl_LampState.Value == "1";
                // Writes "true" or "false" in lower case; if the settings or the matched entry are
                // missing, the exception is swallowed and nothing is stored.
                SettingXml["StartupSettings"][autosamplerType]["Startup"]["LampOn"].InnerText = lampState.ToString().ToLower();
            }
            catch { }
        }
    }
}

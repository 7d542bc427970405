using System;
using System.Collections.Generic;
using System.Web.Services;
using System.Xml;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Diagnostics;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Contexts;
using ElveZa.Remote;
using System.Text;
using System.Threading;
using System.Timers;
using System.Reflection.Emit;

namespace ElveZa
{
    /// <summary>
    /// Provides components and functions shared by all LCC plugins.
    /// </summary>
    /// <remarks>
    /// Derive a class header from this class that contains complete collection of methods and properties for a specific LCC plugins.
    /// </remarks>
    public abstract class InstrCom : MarshalByRefObject
    {
        /// <summary>
        /// Instrument system messaging remote interface. 
        /// </summary>
        /// <remarks>By default, the index on this read-only Dictionary collection is the system name (see LCCSystem constructor).
        /// Unfortunately, it is also possible to index on IInstrumentBase2.RoleID by simply calling GetSystemInterface.
        /// For some messaging operations (i.e. calling GetInstrumentInterface), it is necessary to 
        /// retrieve the IRemote object before calling GetRemoteInterface.</remarks>
        public static Dictionary<string, IRemote> SystemRemote = null;

        /// <summary>
        /// Instrument system's AppDomains
        /// </summary>
        public static Dictionary<string, AppDomain> SystemAppDomain = null;
        /// <summary>
        /// Names of the instrument systems
        /// </summary>
        public static Dictionary<string, string> SystemNames = null;
        /// <summary>
        /// Contexts of the instrument systems
        /// </summary>
        public static Dictionary<string, Context> Contexts = null;

        private static string _LCCLogPrefix = "LCC: ";
        private static List<string> _SupportedInstrumentTypes = new List<string>();
        
        //Values are accumulated from LCCSystem constructors that are fed Console Application arguments.
         public static InstrumentSystems Systems = new InstrumentSystems();

         /// <summary>
         /// Text to prepend on all log messages from the LCC.
         /// </summary>
         public static string LCCLogPrefix
         {
             get { return InstrCom._LCCLogPrefix; }
         }


        /// <summary>
        /// Instrument types supported by the deployment package.
        /// </summary>
        /// <remarks>Determination of supported instrument types depends upon the value returned by LCCCommon.InstrumentBinDirectory.</remarks>
        public static List<string> SupportedInstrumentTypes
        {
            get
            {
                // Requests of the web services come in parallel: one fills the list, the others wait for it.
                lock (typeof(InstrCom))
                {
                    if (InstrCom._SupportedInstrumentTypes.Count == 0)
                    {
                        try
                        {
                            DirectoryInfo diParent = new DirectoryInfo(LCCCommon.InstrumentBinDirectory).Parent.GetDirectories("Web Services", SearchOption.TopDirectoryOnly)[0];
                                foreach (FileInfo file in diParent.GetFiles("*.asmx", SearchOption.TopDirectoryOnly))
                                {
                                InstrCom._SupportedInstrumentTypes.Add(file.Name.Replace(".asmx", ""));
                                }

                                StringBuilder sbLogMsg = new StringBuilder("Supported Instruments: ");
                                foreach (string type in InstrCom._SupportedInstrumentTypes)
                                {
                                    sbLogMsg.AppendFormat("{0} ", type);
                                }
                            LCCLogging.LogMessage(sbLogMsg.ToString(), "InstrCom::get_SupportedInstrumentTypes");
                        }
                        catch (Exception exc)
                        {
                            InstrCom._SupportedInstrumentTypes = new List<string>();
                            LCCLogging.LogException(exc, "InstrCom::get_SupportedInstrumentTypes");
                        }
                    }
                }
                return InstrCom._SupportedInstrumentTypes;
            }
        }

        /// <summary>
        /// This resource stuff was originally written only for InstrS (back when LCC was implemented only for LCT)
        /// It is basically the LCT versions of ICSResources
        /// </summary>
        static Dictionary<string, InstrResources> loadedResources = new Dictionary<string, InstrResources>(8);
        static Dictionary<string, string> loadedResourceKey = new Dictionary<string, string>(8);

        /// <summary>
        /// Try to get the appropriate resource class
        /// </summary>
        /// <param name="instrumenttype"></param>
        /// <returns></returns>
        protected static InstrResources GetResource(string instrumenttype)
        {
            if (InstrCom.loadedResourceKey.ContainsKey(instrumenttype) && InstrCom.loadedResources.ContainsKey(InstrCom.loadedResourceKey[instrumenttype]))
                return InstrCom.loadedResources[InstrCom.loadedResourceKey[instrumenttype]];
            else
                return new InstrResources();
        }


        /// <summary>
        /// This nested class just provides a way to get the localized strings etc. It can't make everyone derive from it as this has been previously implemented in 10 different
        /// ways already, but it could be used by anyone who is interested (or optionally used by anyone starting on implementing a new LCC plugin).
        /// INSTRUCTIONS: Developers should derive from this class and instantiate this class within their implementations of LCC plugins
        /// to gain access to localized strings and enumerations from their resource files.
        /// </summary>
        protected class InstrResources : DallenorResources
        {
            private string _Name = "";
            private string _Type = "";
            private string _IcsToken = "";
            private string _IcsResourceFileName = "";
            System.Globalization.CultureInfo dallenorCulture;
            System.Globalization.CultureInfo dallenorNeutralCulture;
            private System.Resources.ResourceManager rm;
            private Assembly assy;

            public void Initialize(Assembly a)
            {
                // added test for initialized
                if (this.rm == null)
                {
                    this.assy = a;
                    this.rm = DallenorResources.Initialize(this._Name,this.assy);
                    DallenorResources.AddICSResources(this._Type, this._IcsToken, this._IcsResourceFileName);
                    this.dallenorCulture = new System.Globalization.CultureInfo(DallenorResources.Culture, true);
                    this.dallenorNeutralCulture = new System.Globalization.CultureInfo(DallenorResources.NeutralCulture, true);
                }
            }
            
            /// <summary>
            /// This is the resource name the LCC uses to identify the application.
            /// In most cases, it will be the same as the assembly name.
            /// This is the first entry in the properties list for the page type in the LCC ComponentsToLoad.xml file
            /// </summary>
            public string Name
            {
                get { return _Name; }
                set { _Name = value; }
            }

            /// <summary>
            /// This is value of the Type entry in the page type in the LCC ComponentsToLoad.xml file
            /// </summary>
            public string Type
            {
                get { return _Type; }
                set { _Type = value; }
            }

            /// <summary>
            /// This is the ICS token in enumerations
            /// </summary>
            /// <remarks>Often, this is the same as Type (i.e. getting Enumerations from DallenorComponents.ics.  BUT... NOT ALWAYS (e.g. ChromSIM, PDA NanoBlend)</remarks>
            public string IcsToken
            {
                get { return _IcsToken; }
                set { _IcsToken = value; }
            }


            /// <summary>
            /// This is file name for the ICS for Enumerations implemented by the ICS
            /// </summary>
            public string IcsResourceFileName
            {

                //Changed to IcsResourcefile from IcsEnumerations to maintain uniformity between
                //Firmware and Client Resx Files
                get { return this._IcsResourceFileName; }
                set { this._IcsResourceFileName = value; }
            }


            public string GetString(string resourceName)
            {
                // Never initialized (no resources registered for the page): as for a missing table, the key comes back.
                if (this.rm == null)
                    return resourceName;
                if (this.dallenorCulture.Name.Equals("zh-CHS"))
                    System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");
                else if (this.dallenorCulture.Name.Equals("zh-CHT"))
                    System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-TW");
                else System.Threading.Thread.CurrentThread.CurrentCulture = this.dallenorCulture;
                System.Threading.Thread.CurrentThread.CurrentUICulture = this.dallenorNeutralCulture;
                string locStr = DallenorResources.GetString(resourceName, this._Name, this.assy, ref rm);
                if (String.IsNullOrEmpty(locStr))
                {
                    try
                    {
                        LCCLogging.LogMessage(string.Format("GetString({0}, {1}, {2}, rm) failed to load string", resourceName, this._Name, this.assy.GetName().Name), this.GetType().Assembly.GetName().Name);
                    }
                    catch { }
                }
                return locStr;
            }



            public string GetICSEnumeration(string typeName, string id)
            {
                string locStr = DallenorResources.GetICSEnumeration(this._IcsToken, typeName, id);
                if (String.IsNullOrEmpty(locStr))
                {
                    try
                    {
                        LCCLogging.LogMessage(string.Format("GetICSEnumeration({0}, {1}, {2}, rm) failed to load string", this._IcsToken, typeName, id), this.GetType().Assembly.GetName().Name);
                    }
                    catch { }
                }
                return locStr;
            }
        }


        protected InstrResources Resources
        {
            get
            {
                if (InstrCom.loadedResources.ContainsKey(this.PageConfigFilename))
                {
                    return InstrCom.loadedResources[this.PageConfigFilename];
                }
                else
                    return new InstrResources();
            }
        }


        private string _ParameterDefaultsFilename = "";
        private XmlDocument _XD;
        private XmlNode _PageRoot;        //Contains Page root element
        private XmlNode _PageGeneralStatus;   //Contains Status information root element
        private XmlNode _PageControlsState;    //Contains Information about the controls State root element
        private string _PageControlType = "";
        private XmlDocument _XD_ParameterDefaults;
        private IdentityInfo _Identity;
        private string pageConfigFilepath = "";
        private string[] leds = { "Off", "Green", "Green Flashing", "Red", "Red Flashing", "Visual Identify", "Yellow", "Mask" };

        /// <summary>
        /// File name of the LCC page configuration of the plugin.
        /// </summary>
        protected abstract string PageConfigFilename
        {
            get;
        }

        /// <summary>
        /// Constructor that creates the XML dom element.
        /// </summary>
        public InstrCom()
        {

            this.XD = new XmlDocument();
            this.XD.AppendChild(this.XD.CreateXmlDeclaration("1.0", "UTF-8", string.Empty));
            this.XD.AppendChild(this.XD.CreateElement("InstrumentPageState"));
            this.XD.DocumentElement.AppendChild(this.XD.CreateElement("Page"));
            this.PageRoot = this.XD.DocumentElement.FirstChild;
            this.PageRoot.AppendChild(this.XD.CreateElement("Name"));
            this.PageRoot.AppendChild(this.XD.CreateElement("GeneralStatus"));
            this.PageRoot.AppendChild(this.XD.CreateElement("ControlsState"));
            this.PageGeneralStatus = this.PageRoot["GeneralStatus"];
            this.PageControlsState = this.PageRoot["ControlsState"];

            this.PageGeneralStatus.AppendChild(this.XD.CreateElement("Offline"));
            this.PageGeneralStatus.AppendChild(this.XD.CreateElement("Exclusive"));
            this.PageGeneralStatus.AppendChild(this.XD.CreateElement("Error"));
            this.PageGeneralStatus.AppendChild(this.XD.CreateElement("StatusMessage"));

            Initialize();
        }

        private void Initialize()
        {
            Assembly deviceAssembly = Assembly.GetAssembly(this.GetType());
            _Identity = new IdentityInfo(deviceAssembly);
            if (this.IdentityExists)
            {
                // LCC Identity
                // the part of the identity.xml file that we are using looks like this:
                // New page filename and Type are expected now to be in the identity.xml file.  All previous info is still in the ComponentsToLoad.xml file
                //<xml version="1.0" encoding="utf-8">  
                //<Identity xmlns="identity">
                //  <PageConfigFilename>SYNAPT_G2-S_TOF_lcc_page.xml</PageConfigFilename>
                //  <Type>SYNAPT_G2-S_TOF</Type>
                //  <LCC>
                //    <ControlsToUpdate>
                //      <PageControl name="System">
                //        <Control name="AcquireSystemPreferences">
                //          <Property name="IinstrumentExclusive" >true</Property>
                //          <Property name="Masterlog" >true</Property>
                //          <Property name="Userlog" >true</Property>
                //          <Property name="ErrorMessages" >true</Property>
                //        </Control>
                //      </PageControl>
                //    </ControlsToUpdate>
                //  </LCC> 
                //</Identity>

                try
                {
                    this._PageControlType = this.Identity.InstrumentType;
                    XmlNode lccNode = this._Identity.IdentityXML.DocumentElement.SelectSingleNode("LCC");
                    if (lccNode != null)
                    {
                        XmlNode ControlsToUpdateNode = lccNode.SelectSingleNode("ControlsToUpdate");
                        if (ControlsToUpdateNode != null)
                        {
                            // This is just safety check in case of malformed xml in the inner xml
                            this.XD_ParameterDefaults = new XmlDocument();
                            this.XD_ParameterDefaults.LoadXml(ControlsToUpdateNode.OuterXml);
                        }
                    }
                    else
                        this._Identity = null;
                }
                catch (Exception)
                {
                    this._Identity = null;
                }
            }
            
            if (!this.IdentityExists)
            {
                // the way the code is currently structured... this is all or nothing I think.
                // there is no partial defaulting in case of partially corrupted identity.xml
                // The Type node and the PageConfigFilename node are in the identity.xml file now as of 5/6/2014 (see above commented out example)
                // so instantiate via the old ComponentsToLoad.xml file for now.
                string actualPageConfigPath = "";
                try
                {
                    // if it's installed just the html folder
                    using (RegistryKey rkey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Talrelor\\Instruments"))
                    {
                        actualPageConfigPath = (string)rkey.GetValue("HTMLDirectory");
                        // There is no website, just acq-lcc under htmldirectory.
                        actualPageConfigPath = Path.Combine(actualPageConfigPath, "ACQ-LCC");
                        actualPageConfigPath = Path.Combine(actualPageConfigPath, this.PageConfigFilename);
                        if (!File.Exists(actualPageConfigPath))
                            throw new System.IO.FileNotFoundException(actualPageConfigPath + " does not exist.");
                    }
                }
                catch
                {
                    //don't worry if the gui not installed...
                    //this assumes a few thing about the development build structure... mainly that it exists and is the size and arrangement I am expecting.  
                    // should only effect developr builds, not production builds.
                    // alternatively, we should decide whether AF Servers completely integrate with the gui.  
                    // It would work great in development.  And there is a half integrated solution that would mostly work in actual production (but can't account for certain fucn things in gui registry
                    // server folder arrangement or pageconfig file names)
                    actualPageConfigPath = @"C:\Embedded\Dallenor2005\DALLENORHandheld\HostApp\Server\Bin\Debug\" + this.PageConfigFilename;
                }

                if (!File.Exists(actualPageConfigPath))
                    throw new System.IO.FileNotFoundException(actualPageConfigPath + " does not exist.");
                
                this.pageConfigFilepath = actualPageConfigPath;

                using (XmlReader xr = XmlReader.Create(System.IO.File.OpenRead(this.pageConfigFilepath), new XmlReaderSettings { CloseInput = true }))
                {
                    // get the actual page control type string as it appears in the registry. it should equal the type passed in.
                    xr.ReadToFollowing("Type");
                    this._PageControlType = xr.ReadElementContentAsString();

                    xr.ReadToFollowing("ParameterDefaultsFilename");
                    this.ParameterDefaultsFilename = xr.ReadElementContentAsString();
                    
                    // NOTE!! _XD_ParameterDefaults was initiailzied in  the ParameterDefaultsFilename setter
                }
            }
            
            // This is where all of the resources are initialized from.  Overrides can be implemented as needed.
            this.ResourceInitialization();
            this.XmlInitialization();
        }

        protected virtual void ResourceInitialization()
        {
            InstrResources res = new InstrResources();

            // If LCC Identity.xml version
            if (this.IdentityExists)
            {
                res.Name = Identity.ConsoleAssy;
                res.Type = Identity.InstrumentType;
                // look up the right ICS in DallenorComponents.xml
                // Generalized ICS in DallenorComponents.ICS for example
                // <Instrument name="TOF">
                //    <Instrument name="G2-XS_HighPerformance">
                //    <Instrument name="G2-S_QuadTof">

                // ICS not mentioned as these are not currently used.
                //  <Instrument name="SYNAPT_G2-S">
                //  <Instrument name="SYNAPT_G2-S_HDMS">
                //  <Instrument name="SYNAPT_G2-S_Dual">
                //  <Instrument name="XevoQToF_IMS">
                //  <Instrument name="G1-XSm_Quadrupole">
                res.IcsToken = Identity.FilenameRoot;
                res.IcsResourceFileName = Identity.Resources;

                XmlDocument acqdoc = new XmlDocument();
                acqdoc.Load(Path.Combine(LCCCommon.InstrumentBinDirectory, "DallenorComponents.xml"));
                XmlNode instrumentConfig = acqdoc.DocumentElement.SelectSingleNode("InstrumentConfig");

                // <Instrument name="Talrelor.Instrument.HPLC.PumpModule">
                foreach (XmlNode instrumentType in instrumentConfig.ChildNodes)
                {
                    if (instrumentType.Name == Identity.InstrumentType)
                    {
                        XmlNode clientNode = instrumentType["Client"];

                        String assyString = String.Format("{0}, Version={1}, Culture={2}, PublicKeyToken={3}", clientNode["Module"].InnerText, clientNode["Version"].InnerText, "neutral", clientNode["PublicKeyToken"].InnerText);

                        if (!String.IsNullOrEmpty(assyString))
                        {
                            Assembly assy = Assembly.Load(assyString);
                            res.Initialize(assy);
                            if (InstrCom.loadedResources.ContainsKey(this.PageConfigFilename))
                                InstrCom.loadedResources.Remove(this.PageConfigFilename);
                            InstrCom.loadedResources.Add(this.PageConfigFilename, res);
                            if (InstrCom.loadedResourceKey.ContainsKey(res.Type))
                                InstrCom.loadedResourceKey.Remove(res.Type);
                            InstrCom.loadedResourceKey.Add(res.Type, this.PageConfigFilename);
                        }
                    }
                }


            }
            else // This is supposed to be temporary.  The Identity file pathway is expected to completely replace this one all of these components have a 2010 - or newer  Firmware and Client binaries.
            {
                using (XmlReader xr = XmlReader.Create(System.IO.File.OpenRead(this.pageConfigFilepath), new XmlReaderSettings { CloseInput = true }))
                {
                    // ICS/Name/Type/filename/assemblyname

                    // Name shouldn't usually have a "pagename" prefix, but there is nothing saying we can't obtain the full URI in strings with embedded HTML.
                    // The resource URIs (not described in LCC docs) actually follow VS's resource convention of directory structures as well.
                    // So the URI that will be looked up on Firmware for e.g.  QDa_lcc_page.xml will always be QDa_lcc_page.ControlName

                    xr.ReadToFollowing("Name");
                    res.Name = xr.ReadElementContentAsString();

                    xr.ReadToFollowing("Type");
                    res.Type = xr.ReadElementContentAsString();

                    xr.ReadToFollowing("IcsToken");
                    res.IcsToken = xr.ReadElementContentAsString();

                    xr.ReadToFollowing("IcsResourceFilename");
                    res.IcsResourceFileName = xr.ReadElementContentAsString();

                    xr.ReadToFollowing("AssemblyName");
                    string tempassystr = xr.ReadElementContentAsString();
                    if (tempassystr != "")
                    {

                        Assembly tempassy = System.Reflection.Assembly.Load(tempassystr);
                        res.Initialize(tempassy);
                        if (InstrCom.loadedResources.ContainsKey(this.PageConfigFilename))
                            InstrCom.loadedResources.Remove(this.PageConfigFilename);
                        InstrCom.loadedResources.Add(this.PageConfigFilename, res);
                        if (InstrCom.loadedResourceKey.ContainsKey(res.Type))
                            InstrCom.loadedResourceKey.Remove(res.Type);
                        InstrCom.loadedResourceKey.Add(res.Type, this.PageConfigFilename);
                    }
                }
            }
        }
        protected virtual void XmlInitialization()
        {
            // Do Nothing - after InstrCom.Identity has been initialized (and after InstrCom.Resources), this method may be overriden int the plugin to override values at that stage in LCC.
        }

        /// <summary>
        /// Always called prior to enabling a site in the LCC, returns defaults via single XmlNode associated with pagecontrol.
        /// asssumes XD_ParameterDefaults already loaded or created (by web user).
        /// It is perfectly valid to return an empty string; indicating no change to the page defaults.
        /// </summary>
        /// <param name="systemname"></param>
        /// <param name="pagecontrolname"></param>
        /// <returns></returns>
        /// <remarks>By default this method only aggregates information contained in the an XML file containing all defaults of page
        /// controls on the page (defined by the LCC Page creation process).</remarks>
        public virtual string GetPageControlDefaultsXml(string systemname, string pagecontrolname)
        {
            return getPageXml(pagecontrolname);
        }


        protected XmlDocument XD
        {
            get { return _XD; }
            set { _XD = value; }
        }

        protected XmlNode PageRoot
        {
            get { return _PageRoot; }
            set { _PageRoot = value; }
        }

        protected XmlNode PageGeneralStatus
        {
            get { return _PageGeneralStatus; }
            set { _PageGeneralStatus = value; }
        }

        protected XmlNode PageControlsState
        {
            get { return _PageControlsState; }
            set { _PageControlsState = value; }
        }

        protected string ParameterDefaultsFilename
        {
            get { return _ParameterDefaultsFilename; }
            set
            {
                _ParameterDefaultsFilename = value;
                this.XD_ParameterDefaults = new XmlDocument();          //Load all controllable parameters in the document object

                try
                {
                    using (RegistryKey rkey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Talrelor\\Instruments"))
                    {
                        string htmlDir = (string)rkey.GetValue("HTMLDirectory");
                        // There is no website, just acq-lcc under htmldirectory.
                        htmlDir = Path.Combine(htmlDir, "ACQ-LCC");
                        this.XD_ParameterDefaults.Load(Path.Combine(htmlDir, _ParameterDefaultsFilename));
                    }
                }
                catch
                {
                    //don't worry if the gui not installed...
                    //this assumes a few thing about the development build structure... mainly that it exists and is the size and arrangement I am expecting.  
                    // should only effect developr builds, not production builds.
                    // alternatively, we should decide whether AF Servers completely integrate with the gui.  
                    // It would work great in development.  And there is a half integrated solution that would mostly work in actual production (but can't account for certain fucn things in gui registry
                    // server folder arrangement or pageconfig file names)
                    try
                    {
                        this.XD_ParameterDefaults.Load(@"C:\Embedded\Dallenor2005\DALLENORHandheld\HostApp\Server\bin\Debug\" + _ParameterDefaultsFilename);
                    }
                    catch
                    {
                        this.XD_ParameterDefaults = null;	//Just to make sure we handle "file not found" situations in development mode.
                        this._ParameterDefaultsFilename = "";
                    }
                }
                
                
            }
        }
        protected XmlDocument XD_ParameterDefaults
        {
            get { return _XD_ParameterDefaults; }
            set { _XD_ParameterDefaults = value; }
        }

        protected string PageControlType
        {
            get { return _PageControlType; }
        }

        public IdentityInfo Identity
        {
            get
            {
                return this._Identity;
            }
        }

        public bool IdentityExists
        {
            get
            {
                if (this._Identity == null)
                    return false;
                if (this._Identity.IdentityXML == null)
                    return false;
                if (!this._Identity.IsValid)
                    return false;
                return true;
            }
        }        
        
        //Returns assocated link to instrumentid.SystemInterface 
        public IInstrumentBase GetInstrumentInterface(string instrumentidORsystemname)
        {
            try
            {
                if (InstrCom.SystemRemote == null)
                    return null;
                if (InstrCom.SystemRemote.ContainsKey(instrumentidORsystemname))
                    return InstrCom.SystemRemote[instrumentidORsystemname].GetRemoteInterface(this.PageControlType);
                if (instrumentidORsystemname.Contains("#"))
                {
                    foreach (IRemote remote in InstrCom.SystemRemote.Values)
                    {
                        try
                        {
                            IInstrumentBase rInterface = remote.GetRemoteInterface(instrumentidORsystemname);
                            if (rInterface != null)
                                return rInterface;
                        }
                        catch { }
                    }
                }
            }
            catch { }

            return null;
        }

        // Returns systeminterface that has man instrument with same RoleID as instrumentid
        public IRemote GetSystemInterface(string systemnameORinstrumentid)
        {
            try
            {
                if (InstrCom.SystemRemote == null)
                    return null;
                if (InstrCom.SystemRemote.ContainsKey(systemnameORinstrumentid))
                    return InstrCom.SystemRemote[systemnameORinstrumentid];
                foreach (IRemote remote in InstrCom.SystemRemote.Values)
                {
                    if (remote.RemoteSystem.HasInstrument(systemnameORinstrumentid))
                        return remote;
                }
            }
            catch 
            {
            }

            return null;
        }

        public Context GetContext(string instrumentidORsystemname)
        {
            try
            {
                if (InstrCom.Contexts.ContainsKey(instrumentidORsystemname))
                    return InstrCom.Contexts[instrumentidORsystemname];
                foreach (string name in InstrCom.SystemNames.Keys)
                {
                    if (InstrCom.SystemNames[name] == instrumentidORsystemname)
                    {
                        if (InstrCom.Contexts.ContainsKey(name))
                            return InstrCom.Contexts[name];
                    }
                }
            }
            catch { }
            return new Context();
        }

        public string GetConfigXml(string systemname)
        {
            try
            {
                return GetInstrumentInterface(systemname).ConfigurationXml;
            }
            catch  {}
            return string.Empty;
        }

        public string GetInstrumentStatusXml(string systemname, string instrumentid)
        {
            try
            {
                return GetInstrumentInterface(instrumentid).StatusXml;
            }
            catch  {}
            return string.Empty;
        }

        public string GetInstrumentStatusXml(string systemname, string instrumentid, string[] nodes)
        {
            try
            {
                string statusXml = GetInstrumentInterface(instrumentid).StatusXml;
                if (string.IsNullOrEmpty(statusXml))
                    return string.Empty;

                XmlDocument xDom = new XmlDocument();
                xDom.LoadXml(statusXml);

                StringBuilder sbNewStatusXml = new StringBuilder();
                XmlWriter xwStatusXml = XmlWriter.Create(sbNewStatusXml);
                xwStatusXml.WriteStartElement(xDom.DocumentElement.Name);
                foreach (string node in nodes)
                {
                    foreach (XmlNode xnStatusChild in xDom.DocumentElement.SelectNodes(node))
                        xwStatusXml.WriteRaw(xnStatusChild.OuterXml);
                }
                xwStatusXml.WriteEndElement();
                xwStatusXml.Flush();
                return sbNewStatusXml.ToString();
            }
            catch { }
            return string.Empty;
        }

        public string GetIInstrumentBaseProperties(string systemname, string instrumentid)
        {
            IInstrumentBase ibInterface;
            try
            {
                ibInterface = GetInstrumentInterface(instrumentid);
                if (ibInterface != null)
                {
                    StringBuilder sb = new StringBuilder();
                    XmlWriter xw = XmlWriter.Create(sb);
                    xw.WriteStartElement("IInstrumentBaseProperties");
                    if (ibInterface.InstrumentType != null)
                        xw.WriteElementString("InstrumentType", ibInterface.InstrumentType);
                    xw.WriteElementString("IsAvailable", ibInterface.IsAvailable.ToString());
                    xw.WriteElementString("IsExclusive", ibInterface.IsExclusive.ToString());
                    xw.WriteElementString("IsIdle", ibInterface.IsIdle.ToString());
                    xw.WriteElementString("IsInjectionRunning", ibInterface.IsInjectionRunning.ToString());
                    xw.WriteElementString("IsOnLine", ibInterface.IsOnLine.ToString());
                    if (ibInterface.Name != null)
                        xw.WriteElementString("Name", ibInterface.Name);
                    if (ibInterface.ProductName != null)
                        xw.WriteElementString("ProductName", ibInterface.ProductName);
                    xw.WriteElementString("Rank", ibInterface.Rank.ToString());
                    xw.WriteElementString("Role", ibInterface.Role.ToString());
                    if (ibInterface.SerialNumber != null)
                        xw.WriteElementString("SerialNumber", ibInterface.SerialNumber);
                    if (ibInterface.SoftwareVersion != null)
                        xw.WriteElementString("SoftwareVersion", ibInterface.SoftwareVersion);
                    xw.WriteEndElement();
                    xw.Flush();
                    return sb.ToString();
                }
            }
            catch { }
            return string.Empty;
        }

        public string GetIInstrumentBase2Properties(string systemname, string instrumentid)
        {
            IInstrumentBase2 ibInterface;
            try
            {
                ibInterface = GetInstrumentInterface(instrumentid) as IInstrumentBase2;
                if (ibInterface != null)
                {
                    StringBuilder sb = new StringBuilder();
                    XmlWriter xw = XmlWriter.Create(sb);
                    xw.WriteStartElement("IInstrumentBase2Properties");
                    xw.WriteElementString("RoleCount", ibInterface.RoleCount.ToString());
                    if (ibInterface.RoleID != null)
                        xw.WriteElementString("RoleID", ibInterface.RoleID.ToString());
                    xw.WriteElementString("RoleIndex", ibInterface.RoleIndex.ToString());
                    if (ibInterface.RoleName != null)
                        xw.WriteElementString("RoleName", ibInterface.RoleName.ToString());
                    if (ibInterface.RoleRoot != null)
                        xw.WriteElementString("RoleRoot", ibInterface.RoleRoot.ToString());
                    xw.WriteEndElement();
                    xw.Flush();
                    return sb.ToString();
                }
            }
            catch { }
            return string.Empty;
        }

        public string LEDHelper(string ledstate)
        {
            for (int i = 0; i < leds.Length; i++)
            {
                if (ledstate == leds[i])
                {
                    return i.ToString();
                }
            }
            return 0.ToString();
        }

        public string LEDHelper(LED.Mode mode)
        {
            return ((int)mode).ToString();
        }

        public string getPageXml(string pagename)
        {
            try
            {
                foreach (XmlNode pageXML in this._XD_ParameterDefaults.DocumentElement)
                {
                    if (pageXML.Attributes != null && pageXML.Attributes["name"] != null && pageXML.Attributes["name"].InnerText == pagename)
                    {
                        return pageXML.OuterXml;
                    }
                }
            }
            catch
            {
            }
            return "";
        }
        public void setPropertyXml(XmlDocument xd, string pagecontrolname, string controlname, string propertyname, string value)
        {
            // The page control is the root of one page's defaults (getPageXml) or a child of the root of all.
            string pagecontrolxpath = "//PageControl[@name='" + pagecontrolname + "']";
            XmlNode xmlnpagecontrol = xd.SelectSingleNode(pagecontrolxpath);
            if (xmlnpagecontrol == null)
            {
                xd.DocumentElement.AppendChild(xd.CreateElement("PageControl"));
                xd.DocumentElement.LastChild.Attributes.Append(xd.CreateAttribute("name"));
                xd.DocumentElement.LastChild.Attributes.GetNamedItem("name").InnerText = pagecontrolname;
                xmlnpagecontrol = xd.DocumentElement.LastChild;
            }

            string controlxpath = "Control[@name='" + controlname + "']";
            XmlNode xmlncontrol = xmlnpagecontrol.SelectSingleNode(controlxpath);
            if (xmlncontrol == null)
            {
                xmlnpagecontrol.AppendChild(xd.CreateElement("Control"));
                xmlnpagecontrol.LastChild.Attributes.Append(xd.CreateAttribute("name"));
                xmlnpagecontrol.LastChild.Attributes.GetNamedItem("name").InnerText = controlname;
                xmlncontrol = xmlnpagecontrol.LastChild;
            }

            string propertyxpath = "Property[@name='" + propertyname + "']";
            xmlnpagecontrol = xmlncontrol.SelectSingleNode(propertyxpath);
            if (xmlnpagecontrol == null)
            {
                xmlncontrol.AppendChild(xd.CreateElement("Property"));
                xmlncontrol.LastChild.Attributes.Append(xd.CreateAttribute("name"));
                xmlncontrol.LastChild.Attributes.GetNamedItem("name").InnerText = propertyname;
                xmlnpagecontrol = xmlncontrol.LastChild;
            }

            XmlNode overrideNode = xmlnpagecontrol.Attributes.GetNamedItem("override");
            if (overrideNode == null || !bool.Parse(overrideNode.InnerText))		//check for override="true", overriding the setting
                xmlnpagecontrol.InnerText = value;
       }
    }

}

/*
 * Serves the system control and startup pages of a multi-instrument system. It reaches each
 * instrument through the remote interface that GetSystemInterface returns, choosing instruments by
 * type strings such as ACQ-SM, ACQ-BSM and ACQ-CM or by the detector role. GetControlStatusXml
 * polls the SM and BSM and rewrites elements of the shared XD page document that XmlInitialization
 * created, while the Set methods send user setpoints only when the target instrument is not held
 * exclusively. The default getters merge stored instrument startup settings into either the base
 * page defaults or the controlsXml template. Startup objects are loaded from the assemblies listed
 * in the components file and cached in two places: in iStartups for this SystemCom, and in one
 * LCCSysStartup per system. GetStartupXml must run for a system before SystemStartup, which hands
 * the page values to that system's LCCSysStartup and starts its startup thread.
 */
using System;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.Remoting;
using System.Security;
using System.Threading;
using System.Text;
using System.Windows.Forms;
using System.Xml.XPath;
using ElveZa;
using ElveZa.CommonForms;
using ElveZa.Remote;

namespace ElveZa
{
    /// <summary>
    /// System-level controller that builds the system control page status,
    /// provides the startup page defaults and drives the system startup.
    /// </summary>
    public class SystemCom : InstrCom
    {
        // path to transition page control XML file
        const string pageConfigFilename = @"DallenorSystem-LCCConfig.xml";

        /// <summary>
        /// Set by SystemPrep to the thread that waits for the BSM and SM to go idle and then
        /// releases the exclusive lock. A later SystemPrep replaces the reference without waiting
        /// for the earlier thread.
        /// </summary>
        System.Threading.Thread statusPollingThread = null;
        /// <summary>
        /// Created lazily by getIStartup and keyed by system name followed by the full instrument
        /// id, so system "Sys1" and id "ACQ-SM#2" give the key "Sys1ACQ-SM#2". Each call that loads
        /// fills it for every configured instrument whose client class implements IStartup, not
        /// only the one asked for.
        /// </summary>
        Dictionary<string, IStartup> iStartups = null;
        Thread startupThread = null;

        /// <summary>
        /// Holds one LCCSysStartup per system name, added on the first GetStartupXml call for that
        /// name. SystemStartup reads this with the indexer, so for a system that never went through
        /// GetStartupXml it throws, and SystemStartup catches that and returns false.
        /// </summary>
        Dictionary<string, LCCSysStartup> systemStartups = new Dictionary<string, LCCSysStartup>();

        /// <summary>
        /// Template of writable startup-page values, built once in the constructor.
        /// GetDefaultControlsXml overwrites its inner text in place on every call, so values from
        /// one call stay in the template for the next, whichever system asked.
        /// </summary>
        System.Xml.XmlDocument controlsXml = new System.Xml.XmlDocument();

        double[] loopSizeSM = new double[] { 1, 2, 5, 10, 20, 50 };
        double[] needleSizeSM = new double[] { 5, 15, 30 };
        double[] sampleSyringSizeSM = new double[] { 50, 100, 250 };


        #region COMPONENT AND BOARD DATA SECTION

        /// <summary>
        /// The startup template is built before anything else. A malformed template is only written
        /// to the console, which leaves controlsXml without a document element; the element lookups
        /// in GetDefaultControlsXml then throw into that method's catch.
        /// </summary>
        public SystemCom()
            : base()
        {
            try
            {
                initializeSystemStartupXml();
            }
            catch (Exception e)
            {
                Console.WriteLine("EXCEPTION SystemCom(): " + e.Message);
            }
        }

        /// <summary>
        /// Overrides the base property so that the InstrCom base gets this page's configuration
        /// file name from the constant above.
        /// </summary>
        protected override string PageConfigFilename
        {
            get { return pageConfigFilename; }
        }

        /// <summary>
        /// Builds three sections, one per startup page control: SysStartupPrimeSyringes,
        /// SysStartupEquToMethod and SysStartupCharVol. Each child is named after a page control
        /// and holds its starting value as text. GetDefaultControlsXml looks these children up by
        /// name and replaces their values whenever stored instrument startup settings exist, so
        /// these literals are only what the page shows when no settings are found.
        /// </summary>
        private void initializeSystemStartupXml()
        {
            StringBuilder xmlbuf = new StringBuilder(@"<?xml version='1.0' encoding='UTF-8' ?>");
            xmlbuf.Append(@"<WritableControls>");
            xmlbuf.Append(@"<SysStartupPrimeSyringes>");
            xmlbuf.Append(@"<cwl_Cycles>10</cwl_Cycles>");
            xmlbuf.Append(@"<cwl_Duration>1.0</cwl_Duration>");
            xmlbuf.Append(@"<ccb_PrimeA1>true</ccb_PrimeA1>");
            xmlbuf.Append(@"<ccb_SampleSyringe>true</ccb_SampleSyringe>");
            xmlbuf.Append(@"<ccb_WeakWash>false</ccb_WeakWash>");
            xmlbuf.Append(@"<ccb_StrongWash>true</ccb_StrongWash>");
            xmlbuf.Append(@"<ccb_SealWash>true</ccb_SealWash>");
            xmlbuf.Append(@"<ccb_PrimeB2>false</ccb_PrimeB2>");
            xmlbuf.Append(@"<ccb_PrimeB1>false</ccb_PrimeB1>");
            xmlbuf.Append(@"<ccb_PrimeA2>true</ccb_PrimeA2>");
            xmlbuf.Append(@"</SysStartupPrimeSyringes>");
            xmlbuf.Append(@"<SysStartupEquToMethod>");
            xmlbuf.Append(@"<csl_LampState>1</csl_LampState>");
            xmlbuf.Append(@"<cwl_SampleTempSetPoint>0.0</cwl_SampleTempSetPoint>");
            xmlbuf.Append(@"<cwl_ColumnTempSetPoint>0.0</cwl_ColumnTempSetPoint>");
            xmlbuf.Append(@"<cwl_CompB>0.0</cwl_CompB>");
            xmlbuf.Append(@"<cwl_CompA>100.0</cwl_CompA>");
            xmlbuf.Append(@"<csl_PumpBStatus>0</csl_PumpBStatus>");
            xmlbuf.Append(@"<csl_PumpAStatus>1</csl_PumpAStatus>");
            xmlbuf.Append(@"<cwl_FlowStatus>1.000</cwl_FlowStatus>");
            xmlbuf.Append(@"</SysStartupEquToMethod>");
            xmlbuf.Append(@"<SysStartupCharVol>");
            // The three size elements start empty. GetDefaultControlsXml fills them from the
            // NeedleSizeUl, LoopSizeUl and SampleSyrSizeUl values in the SM status, but only when
            // the SM has stored startup settings.
            xmlbuf.Append(@"<crl_SampleSyringeSize></crl_SampleSyringeSize>");
            xmlbuf.Append(@"<crl_NeedleSize></crl_NeedleSize>");
            xmlbuf.Append(@"<crl_LoopSize></crl_LoopSize>");
            xmlbuf.Append(@"<ccb_Needle>false</ccb_Needle>");
            xmlbuf.Append(@"<ccb_Seal>true</ccb_Seal>");
            xmlbuf.Append(@"</SysStartupCharVol>");
            xmlbuf.Append(@"</WritableControls>");

            // LoadXml throws on malformed text, and the constructor's catch reports that.
            controlsXml.LoadXml(xmlbuf.ToString());
        }

        /// <summary>
        /// Appends this page's status and control elements to the shared XD document under
        /// PageGeneralStatus and PageControlsState. getControlStatusXml later indexes these
        /// elements by name without null checks, so every element and child property it writes has
        /// to be created here first.
        /// </summary>
        private void xmlInitialization()
        {
            // General Info
            PageRoot["Name"].InnerText = "SystemControl";

            // General Status Section
            PageGeneralStatus.AppendChild(XD.CreateElement("BSMOffline"));
            PageGeneralStatus.AppendChild(XD.CreateElement("SMOffline"));
            PageGeneralStatus.AppendChild(XD.CreateElement("CMOffline"));
            PageGeneralStatus.AppendChild(XD.CreateElement("DetectorsOffline"));
            PageGeneralStatus.AppendChild(XD.CreateElement("BSMExclusive"));
            PageGeneralStatus.AppendChild(XD.CreateElement("SMExclusive"));
            PageGeneralStatus.AppendChild(XD.CreateElement("CMExclusive"));
            PageGeneralStatus.AppendChild(XD.CreateElement("DetectorsExclusive"));

            //SystemControl PageAttributes Section
            PageControlsState.AppendChild(XD.CreateElement("crl_PressureStatus"));
            PageControlsState.AppendChild(XD.CreateElement("cl_PressureUnits"));
            PageControlsState.AppendChild(XD.CreateElement("cwl_FlowStatus"));
            PageControlsState.AppendChild(XD.CreateElement("cl_FlowUnits"));
            PageControlsState.AppendChild(XD.CreateElement("csl_PumpAStatus"));
            PageControlsState.AppendChild(XD.CreateElement("cwl_CompA"));
            PageControlsState.AppendChild(XD.CreateElement("csl_PumpBStatus"));
            PageControlsState.AppendChild(XD.CreateElement("cwl_CompB"));
            PageControlsState.AppendChild(XD.CreateElement("cl_ColumnTempName"));
            PageControlsState.AppendChild(XD.CreateElement("cwl_ColumnTempSetPoint"));
            PageControlsState.AppendChild(XD.CreateElement("crl_ColumnTempStatus"));
            PageControlsState.AppendChild(XD.CreateElement("cl_ColumnTempUnits"));
            PageControlsState.AppendChild(XD.CreateElement("crl_SampleTempStatus"));
            PageControlsState.AppendChild(XD.CreateElement("cwl_SampleTempSetPoint"));
            PageControlsState.AppendChild(XD.CreateElement("csl_LampState"));
            PageControlsState.AppendChild(XD.CreateElement("cl_InjectsRemaining"));
            PageControlsState.AppendChild(XD.CreateElement("crl_InjectsRemaining"));
            PageControlsState.AppendChild(XD.CreateElement("crt_RunTime"));
            // clear controller picture
            PageControlsState.AppendChild(XD.CreateElement("controllerPictureBox1"));

            // The child elements are the properties the page sets: Text for displayed values,
            // Selection for list indexes, Visible for showing or hiding a control, and four range
            // children for the run-time progress control.
            PageControlsState["crl_PressureStatus"].AppendChild(XD.CreateElement("Text"));
            PageControlsState["cl_PressureUnits"].AppendChild(XD.CreateElement("Text"));
            PageControlsState["cwl_FlowStatus"].AppendChild(XD.CreateElement("Text"));
            PageControlsState["cl_FlowUnits"].AppendChild(XD.CreateElement("Text"));
            PageControlsState["cwl_ColumnTempSetPoint"].AppendChild(XD.CreateElement("Text"));
            PageControlsState["crl_ColumnTempStatus"].AppendChild(XD.CreateElement("Text"));
            PageControlsState["crl_SampleTempStatus"].AppendChild(XD.CreateElement("Text"));
            PageControlsState["cwl_SampleTempSetPoint"].AppendChild(XD.CreateElement("Text"));
            PageControlsState["cwl_CompA"].AppendChild(XD.CreateElement("Text"));
            PageControlsState["cwl_CompB"].AppendChild(XD.CreateElement("Text"));
            PageControlsState["crl_InjectsRemaining"].AppendChild(XD.CreateElement("Text"));
            // CurrentValue, MinimumValue, MaximumValue and Unbounded describe run progress. The
            // status update sets MinimumValue to 0, copies TotalRunTime into MaximumValue, and
            // uses 1.0 with Unbounded True when the total is not positive.
            PageControlsState["crt_RunTime"].AppendChild(XD.CreateElement("CurrentValue"));
            PageControlsState["crt_RunTime"].AppendChild(XD.CreateElement("MinimumValue"));
            PageControlsState["crt_RunTime"].AppendChild(XD.CreateElement("MaximumValue"));
            PageControlsState["crt_RunTime"].AppendChild(XD.CreateElement("Unbounded"));

            PageControlsState["csl_PumpAStatus"].AppendChild(XD.CreateElement("Selection"));
            PageControlsState["csl_PumpBStatus"].AppendChild(XD.CreateElement("Selection"));

            PageControlsState["csl_LampState"].AppendChild(XD.CreateElement("Selection"));
            PageControlsState["csl_LampState"].AppendChild(XD.CreateElement("Text"));

            // The column temperature controls get a Visible child because the status update shows
            // them only when the system has a column manager or an SM column heater.
            PageControlsState["cl_ColumnTempName"].AppendChild(XD.CreateElement("Visible"));
            PageControlsState["crl_ColumnTempStatus"].AppendChild(XD.CreateElement("Visible"));
            PageControlsState["cwl_ColumnTempSetPoint"].AppendChild(XD.CreateElement("Visible"));
            PageControlsState["cl_ColumnTempUnits"].AppendChild(XD.CreateElement("Visible"));
            PageControlsState["cl_InjectsRemaining"].AppendChild(XD.CreateElement("Visible"));
            PageControlsState["crl_InjectsRemaining"].AppendChild(XD.CreateElement("Visible"));
            PageControlsState["crt_RunTime"].AppendChild(XD.CreateElement("Visible"));

            // The controller picture is shown while the SM is not in its running state and hidden
            // while a run is in progress.
            PageControlsState["controllerPictureBox1"].AppendChild(XD.CreateElement("Visible"));
        }

        /// <summary>
        /// Creates the page-specific elements first and then calls the base XmlInitialization on
        /// the same XD document.
        /// </summary>
        protected override void XmlInitialization()
        {
            xmlInitialization();
            base.XmlInitialization();
        }
        #endregion

        #region GET STATUS VALUES

        /// <summary>
        /// Gets the statues of the components on the system board
        /// </summary>
        /// <remarks>
        /// For the system board this method gets the status from the system registry.
        /// Because there are no system boards, the generic status message must be decoded
        /// to get the status of the connected components. Further all values must be wrapped
        /// or turned into text so they can fit into a generic status wrapper.
        /// </remarks>
        /// <returns> String encoded with current status of the component wrapped
        ///  in generic status footers.</returns>
        // This method calls the GetSystemStatus() which calls the iremote object
        // then the process IRemoteStatus list is called to call the iremote
        // object from each instrument to get the interface information.
        // DALLENOR Startup - but not really - all we are doing is getting the status
        public string GetControlStatusXml(string systemname)
        {
            // Any exception from the worker is swallowed and an empty string is returned. Callers
            // therefore get the same result for a system that is not yet initialized as for a
            // system that has no remote interface.
            string Status = string.Empty;

            try
            {
                Status = getControlStatusXml(systemname);
            }
            catch (Exception)
            {
                // This can happen if the GetStatus() routine is being called before the
                // system has been initialized
            }
            return Status;
        }

        /// <summary>
        /// Works in three steps. First it syncs the system's exclusive state with whether any
        /// member instrument is injecting. Then it runs the SM section and the BSM section, each in
        /// its own try, so a failure in one still lets the other update the page. foundCM stays
        /// false throughout, so column temperature visibility follows only the SM heater flag. The
        /// result is the whole XD document serialized.
        /// </summary>
        private string getControlStatusXml(string systemname)
        {
            bool foundCM = false;
            bool hasColumnHeater = false;
            bool foundSM = false;
            bool foundBSM = false;

            // this is how we offline systemcontrol
            bool BSMOffline = false;
            bool SMOffline = false;
            bool CMOffline = false;

            // BSMExclusive, SMExclusive, CMExclusive
            bool BSMExclusive = false;
            bool SMExclusive = false;
            bool CMExclusive = false;

            // Null means the name has no remote interface. The method returns an empty string
            // before touching any page element, so the XD document keeps the values from the
            // previous poll.
            IRemote iremoteObject = GetSystemInterface(systemname);
            if (iremoteObject == null)
            {
                return "";
            }

            bool injrunning = false;
            // Only instruments listed in this system's InstrumentIDs count, matched by building an
            // InstrumentID from the instrument name. The first one with an injection running is
            // enough to stop the scan.
            foreach (IInstrumentBase instrument in iremoteObject.RemoteInterfaces)
            {
                if (Systems[systemname].InstrumentIDs.Contains(new InstrumentID(instrument.Name)))
                {
                    if (instrument.IsInjectionRunning)
                    {
                        injrunning = true;
                        break;
                    }
                }
            }
            // see which instruments are running - if any of them are running
            // then set the system control page to offline.
            if (injrunning)
            {
                // set the control page to be offline
                if (iremoteObject.RemoteSystem.ExclusiveOperation == ExclusiveOperationState.Startup)
                {
                    // The Startup to Running change marks that this method took the lock because
                    // an injection started. The release branch below only undoes a lock recorded
                    // as Running, so a lock held for another reason is not released here.
                    iremoteObject.RemoteSystem.ExclusiveOperation = ExclusiveOperationState.Running;
                    iremoteObject.RemoteSystem.RequestExclusive();
                }
            }
            else
            {
                // if the control page is running, then it means that we ran an exclusive
                // command that put the control page offline. Now we are going to take it
                // back online.
                if (iremoteObject.RemoteSystem.ExclusiveOperation == ExclusiveOperationState.Running)
                {
                    // Runs only when nothing is injecting and the state is Running. It releases
                    // the lock and goes back to None; states Startup and None are left as they
                    // are.
                    iremoteObject.RemoteSystem.ReleaseExclusive();
                    iremoteObject.RemoteSystem.ExclusiveOperation = ExclusiveOperationState.None;
                }
            }

            #region SM UPDATE
            //////////////////////////////////////
            // Update the controls for the SM
            //      only if we are connected to
            //      an SM
            try
            {
                // Looks for an SM among the configured instrument ids by type. Without one, the
                // whole SM block is skipped and none of its page elements are rewritten.
                foreach (InstrumentID instrumentid in Systems[systemname].InstrumentIDs)
                {
                    if (instrumentid.InstrumentType == "ACQ-SM")
                    {
                        foundSM = true;
                        break;
                    }
                }

                if (foundSM)
                {
                    // The SM counts as offline until the remote reports otherwise, and it stays
                    // offline when the interface lookup returns null.
                    SMOffline = true;

                    GetResource("ACQ-SM").GetICSEnumeration("gBoolean", "BooleanOff_0B");
                    // The cast throws if the registered interface is not an IRemoteSM. The catch
                    // below logs that, and the BSM section still runs.
                    IRemoteSM iRemoteObject = (IRemoteSM)GetSystemInterface(systemname).GetRemoteInterface("ACQ-SM");
                    if (iRemoteObject != null)
                    {
                        String currentStatusXmlString = iRemoteObject.StatusXml;
                        XmlDocument doc = new XmlDocument();
                        doc.LoadXml(currentStatusXmlString);
                        XmlNode StatusElement = doc.DocumentElement;
                        SMOffline = !iRemoteObject.IsOnLine;
                        // bool.Parse accepts True or False in any letter case. A missing
                        // IsExclusive element throws and aborts the rest of the SM update for this
                        // poll.
                        SMExclusive = bool.Parse(StatusElement["IsExclusive"].InnerText);
                        // Unbounded is reset to False on every poll with an SM present. It goes
                        // back to True below only when a run reports a total run time that is not
                        // positive.
                        PageControlsState["crt_RunTime"]["Unbounded"].InnerText = bool.FalseString;

                        hasColumnHeater = iRemoteObject.HasColumnHeater;

                        if (!foundCM)
                        {
                            if (hasColumnHeater == true)
                            {
                                // The system can either have a CM defined, or it can have an SM
                                // configured to control the column temp - here the SM controls it,
                                // so the column state follows the SM state.
                                CMOffline = SMOffline;
                                CMExclusive = SMExclusive;

                                // The page flags in PageGeneralStatus are written as lowercase
                                // true or false. The Visible properties use bool.ToString, which
                                // gives True or False.
                                PageGeneralStatus["CMOffline"].InnerText = CMOffline ? "true" : "false";
                                PageGeneralStatus["CMExclusive"].InnerText = CMExclusive ? "true" : "false";
                                PageControlsState["crl_ColumnTempStatus"]["Text"].InnerText = StatusElement["ColumnTemperatureDegC"].InnerText;
                                PageControlsState["cwl_ColumnTempSetPoint"]["Text"].InnerText = StatusElement["ColumnTempSetPointDegC"].InnerText;
                            }
                        }

                        // The SM temperatures are copied as text with no parsing, so the page
                        // shows exactly what the SM status holds.
                        PageControlsState["crl_SampleTempStatus"]["Text"].InnerText = StatusElement["SampleTemperatureDegC"].InnerText;
                        PageControlsState["cwl_SampleTempSetPoint"]["Text"].InnerText = StatusElement["SampleTempSetPointDegC"].InnerText;

                        // The running-state label comes from the SM resource enumeration so that
                        // it matches the text the SM writes into State. When the enumeration has
                        // no entry, the literal Running is compared instead.
                        string running = GetResource("ACQ-SM").GetICSEnumeration("tSystemState", "ComRmtStatus_Running_4");
                        // Need a reasonable default
                        if (running == null)
                        {
                            running = "Running";
                        }
                        // In the running state the controller picture is hidden and the
                        // run-progress controls are shown.
                        if (StatusElement["State"].InnerText == running)
                        {
                            PageControlsState["controllerPictureBox1"]["Visible"].InnerText = bool.FalseString;
                            // Convert.ToInt32 throws on non-numeric text. The injection count
                            // labels are made visible only when at least one injection remains: 3
                            // shows them, while 0 leaves their Visible value as it was last
                            // written.
                            int injectsRemaining = Convert.ToInt32(StatusElement["InjectionsRemaining"].InnerText);
                            if (injectsRemaining > 0)
                            {
                                PageControlsState["cl_InjectsRemaining"]["Visible"].InnerText = bool.TrueString;
                                PageControlsState["crl_InjectsRemaining"]["Visible"].InnerText = bool.TrueString;
                            }
                            PageControlsState["crt_RunTime"]["Visible"].InnerText = bool.TrueString;
                            PageControlsState["crt_RunTime"]["CurrentValue"].InnerText = StatusElement["RunTime"].InnerText;
                            // double.Parse uses the current thread culture. The BSM section of an
                            // earlier poll may have changed that culture on this thread.
                            double maxRunTime = double.Parse(StatusElement["TotalRunTime"].InnerText);
                            // For example, a TotalRunTime of 12.5 sets MaximumValue to 12.5. A
                            // TotalRunTime of 0 sets it to 1.0 and marks the control Unbounded, as
                            // the inline note explains.
                            if (maxRunTime > 0)
                            {
                                PageControlsState["crt_RunTime"]["MaximumValue"].InnerText = maxRunTime.ToString();
                            }
                            else
                            {
                                PageControlsState["crt_RunTime"]["MaximumValue"].InnerText = "1.0"; // meaningless value, we just need to avoid a divide-by-zero
                                PageControlsState["crt_RunTime"]["Unbounded"].InnerText = bool.TrueString;
                            }
                            PageControlsState["crt_RunTime"]["MinimumValue"].InnerText = "0";
                            PageControlsState["crl_InjectsRemaining"]["Text"].InnerText = StatusElement["InjectionsRemaining"].InnerText;
                        }
                        else
                        {
                            // When the SM is not running, the controller picture is shown and
                            // every run-progress control is hidden.
                            PageControlsState["controllerPictureBox1"]["Visible"].InnerText = bool.TrueString;
                            PageControlsState["cl_InjectsRemaining"]["Visible"].InnerText = bool.FalseString;
                            PageControlsState["crl_InjectsRemaining"]["Visible"].InnerText = bool.FalseString;
                            PageControlsState["crt_RunTime"]["Visible"].InnerText = bool.FalseString;
                        }
                    }
                    else
                    {
                        SMOffline = true;
                    }
            
                    PageGeneralStatus["SMOffline"].InnerText = SMOffline ? "true" : "false";
                    PageGeneralStatus["SMExclusive"].InnerText = SMExclusive ? "true" : "false";

                    // Because foundCM is never set in this method, showCC equals the SM's
                    // HasColumnHeater flag. The four column temperature controls are shown or
                    // hidden together.
                    bool showCC = foundCM || hasColumnHeater;
                    PageControlsState["crl_ColumnTempStatus"]["Visible"].InnerText = showCC.ToString();
                    PageControlsState["cwl_ColumnTempSetPoint"]["Visible"].InnerText = showCC.ToString();
                    PageControlsState["cl_ColumnTempName"]["Visible"].InnerText = showCC.ToString();
                    PageControlsState["cl_ColumnTempUnits"]["Visible"].InnerText = showCC.ToString();
                }
            }
            catch (Exception e)
            {
                // SM failures are written both to the console and to the trace log. The method
                // still goes on to the BSM section.
                Console.WriteLine("EXCEPTION SM GetControlStatusXml(): " + e.Message);
                TraceLog.WriteException(e);
            }
            #endregion
            #region BSM UPDATE
            //////////////////////////////////////
            // Update the controls for the BSM
            //      only if we are connected to 
            //      a BSM
            try
            {
                // Looks for a BSM among the configured instrument ids by type. The flow, solvent
                // and pressure elements are only rewritten when one is configured.
                foreach (InstrumentID instrumentid in Systems[systemname].InstrumentIDs)
                {
                    if (instrumentid.InstrumentType == "ACQ-BSM")
                    {
                        foundBSM = true;
                        break;
                    }
                }

                if (foundBSM)
                {
                    BSMOffline = true;

                    // Like the SM cast, this throws for a wrong interface type. That exception
                    // aborts the BSM section, including the overall Exclusive and Offline flags
                    // below.
                    IRemoteBSM iRemoteObject = (IRemoteBSM)GetSystemInterface(systemname).GetRemoteInterface("ACQ-BSM");
                    if (iRemoteObject != null)
                    {
                        String currentStatusXmlString = iRemoteObject.StatusXml;
                        XmlDocument doc = new XmlDocument();
                        doc.LoadXml(currentStatusXmlString);
                        XmlNode StatusElement = doc.DocumentElement;
                        // The pump's nano flag is stored in SystemParameters under IsNano on every
                        // poll that reaches a BSM.
                        SystemParameters.SetValue("IsNano", iRemoteObject.IsNanoPump);
                        BSMOffline = !iRemoteObject.IsOnLine;
                        BSMExclusive = bool.Parse(StatusElement["IsExclusive"].InnerText);

                        PageControlsState["cl_FlowUnits"]["Text"].InnerText = StatusElement["FlowUnits"].InnerText;
                        // Solvent numbers from the BSM are one-based, while the list Selection is
                        // zero-based. So SolventSelectA 2 becomes Selection 1, and int.Parse
                        // throws on text that is not a number.
                        PageControlsState["csl_PumpAStatus"]["Selection"].InnerText = (int.Parse(StatusElement["SolventSelectA"].InnerText) - 1).ToString();
                        PageControlsState["csl_PumpBStatus"]["Selection"].InnerText = (int.Parse(StatusElement["SolventSelectB"].InnerText) - 1).ToString();
                        PageControlsState["cwl_FlowStatus"]["Text"].InnerText = StatusElement["Flow"].InnerText;
                        PageControlsState["cwl_CompA"]["Text"].InnerText = StatusElement["CompositionA"].InnerText;
                        PageControlsState["cwl_CompB"]["Text"].InnerText = StatusElement["CompositionB"].InnerText;

                        // Sets this thread's culture from DallenorResources before the pressure is
                        // localized. The neutral names zh-CHS and zh-CHT are turned into the
                        // specific cultures zh-CN and zh-TW; any other name is used as given, and
                        // new CultureInfo throws on an unknown name, which the catch below logs.
                        if (DallenorResources.Culture == "zh-CHS")
                        {
                            Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");
                        }
                        else if (DallenorResources.Culture == "zh-CHT")
                        {
                            Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-TW");
                        }
                        else
                        {
                            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(DallenorResources.Culture);
                        }
                        Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(DallenorResources.NeutralCulture);
                        // Pressure units are reset after the culture switch and before the
                        // pressure value is localized. The units label is read afterwards from
                        // Globals.PressureUnits.
                        Globals.ResetPressureUnits();
                        PageControlsState["crl_PressureStatus"]["Text"].InnerText = Globals.LocalizePressure(StatusElement["Pressure"].InnerText);

                        PageControlsState["cl_PressureUnits"]["Text"].InnerText = Globals.PressureUnits;
                    }
                    else
                    {
                        BSMOffline = true;
                    }

                    PageGeneralStatus["BSMOffline"].InnerText = BSMOffline ? "true" : "false";
                    PageGeneralStatus["BSMExclusive"].InnerText = BSMExclusive ? "true" : "false";
                }
                
                // These two flags are written even when no BSM is configured, as long as nothing
                // earlier in this try threw. The page counts as Offline only when both SM and BSM
                // are offline. A system with neither gives False, because both flags keep their
                // initial false.
                PageGeneralStatus["Exclusive"].InnerText = iremoteObject.RemoteSystem.IsExclusive.ToString();
                PageGeneralStatus["Offline"].InnerText = (SMOffline && BSMOffline).ToString();
            }
            catch (Exception e)
            {
                LCCLogging.LogException(e, "SystemCom");
            }
            #endregion
            // Returns the whole page document, including any elements this call did not touch,
            // which keep their values from earlier polls.
            return XD.OuterXml;

        }

        #endregion

        #region DEFAULTS
        /// <summary>
        /// Gets the remembered xml from the system board page control.
        /// </summary>
        /// <remarks>
        /// Gets the current values of the system board page control. 
        /// These values are stored in the DALLENOR ICS Registry Server and will remember between sessions of the DALLENOR application.
        /// </remarks> 
        /// <returns> String containing defaults wrapped in generic footers.</returns>
        public override string GetPageControlDefaultsXml(string systemname, string pagecontrolname)
        {
            // Starts from the base defaults. An empty base result short-circuits everything, so no
            // instrument is queried.
            string defaultsXmlStr = base.GetPageControlDefaultsXml(systemname, pagecontrolname);

            if (defaultsXmlStr == "")
            {
                return "";
            }

            // For the SystemControl page only the column temperature setpoint range is changed.
            // The range comes from the CM configuration when a CM exists, otherwise from the SM
            // heater limits.
            if (pagecontrolname == "SystemControl")
            {
                // The fallback range of 10 to 90 is used when neither a CM nor an SM interface is
                // found.
                float maxTemp = 90f;
                float minTemp = 10f;

                // The CM takes priority over the SM. When the CM exists, its configuration XML
                // must contain both temperature elements, or the reader throws out of this method.
                IInstrumentBase cm = GetSystemInterface(systemname).GetRemoteInterface("ACQ-CM");
                if (cm != null)
                {
                    string cmConfigurationXml = cm.ConfigurationXml;
                    System.Xml.XmlReader xmlreader = System.Xml.XmlReader.Create(new StringReader(cmConfigurationXml));
                    // The CM configuration must list the minimum element before the maximum,
                    // because the reader only moves forward. Reading the minimum may already have
                    // left the reader on the maximum.
                    xmlreader.ReadToFollowing("minColumnManagerTempDegC");
                    // ReadElementContentAsFloat parses with XML number rules, not the thread
                    // culture, so the CM configuration must use a dot as the decimal separator.
                    minTemp = xmlreader.ReadElementContentAsFloat();
                    if (!xmlreader.IsStartElement("maxColumnManagerTempDegC"))
                    {
                        xmlreader.ReadToFollowing("maxColumnManagerTempDegC");
                    }
                    maxTemp = xmlreader.ReadElementContentAsFloat();
                }
                else
                {
                    IRemoteSM sm = (IRemoteSM)GetSystemInterface(systemname).GetRemoteInterface("ACQ-SM");
                    if (sm != null)
                    {
                        minTemp = sm.MinColumnHeaterTemp;
                        maxTemp = sm.MaxColumnHeaterTemp;
                    }
                }

                XmlDocument xmlDefaults = new XmlDocument();
                xmlDefaults.LoadXml(defaultsXmlStr);
                // Both limits are formatted with the current thread culture before setPropertyXml
                // writes them into the defaults.
                setPropertyXml(xmlDefaults, "SystemControl", "cwl_ColumnTempSetPoint", "Maximum", maxTemp.ToString());
                setPropertyXml(xmlDefaults, "SystemControl", "cwl_ColumnTempSetPoint", "Minimum", minTemp.ToString());
                return xmlDefaults.OuterXml;
            }
            else if (pagecontrolname == "SysStartupCharVol")
            {
                // For SysStartupCharVol, the size labels come from the live SM status and the two
                // checkboxes from the SM's stored startup settings. Any exception returns the
                // unmodified base defaults.
                try
                {
                    XmlDocument xmlDefaults = new XmlDocument();
                    xmlDefaults.LoadXml(defaultsXmlStr);

                    IRemoteSM iRemoteObject = (IRemoteSM)GetSystemInterface(systemname).GetRemoteInterface("ACQ-SM");

                    XmlDocument statusXml = new XmlDocument();
                    // LoadXml throws when the SM interface is missing or its status is empty. The
                    // catch then returns the base defaults unchanged.
                    statusXml.LoadXml(iRemoteObject.StatusXml);
                    XmlElement rootNode = statusXml.DocumentElement;
                    if (rootNode != null)
                    {
                        setPropertyXml(xmlDefaults, pagecontrolname, "crl_NeedleSize", "Text", rootNode["NeedleSizeUl"].InnerText);
                        setPropertyXml(xmlDefaults, pagecontrolname, "crl_LoopSize", "Text", rootNode["LoopSizeUl"].InnerText);
                        setPropertyXml(xmlDefaults, pagecontrolname, "crl_SampleSyringeSize", "Text", rootNode["SampleSyrSizeUl"].InnerText);
                    }

                    // Prefers the remote SM object itself when it implements IStartup. Otherwise
                    // it uses the startup object that getIStartup loads or takes from its cache.
                    IStartup iStartup = iRemoteObject as IStartup;
                    if (iStartup == null)
                    {
                        iStartup = getIStartup(systemname, "ACQ-SM");
                    }
                    if (iStartup != null)
                    {
                        // The stored startup settings are restored before Settings is read below.
                        iStartup.RestoreSettings();
                    }

                    string sxml = iStartup.Settings;
                    // Null or empty settings leave the seal and needle checkboxes at their base
                    // default values.
                    if (sxml != null && sxml.Length > 0)
                    {
                        XmlDocument configdefs = new XmlDocument();
                        configdefs.LoadXml(sxml);
                        XmlNode defaults = configdefs.DocumentElement;
                        setPropertyXml(xmlDefaults, pagecontrolname, "ccb_Seal", "Value", defaults["CharacterizeSeal"].InnerText);
                        setPropertyXml(xmlDefaults, pagecontrolname, "ccb_Needle", "Value", defaults["CharacterizeNeedleAndLoop"].InnerText);
                    }
                    return xmlDefaults.OuterXml;
                }
                catch (Exception e)
                {
                    LCCLogging.LogException(e, "SystemCom");
                }
                return defaultsXmlStr;
            }
            else if (pagecontrolname == "SysStartupEquToMethod")
            {
                // For SysStartupEquToMethod, the temperatures and lamp state come from the SM
                // startup settings, and the flow, solvents and composition come from the BSM
                // startup settings.
                try
                {
                    XmlDocument xmlDefaults = new XmlDocument();
                    xmlDefaults.LoadXml(defaultsXmlStr);

                    // Resolves the SM startup object the same way as the CharVol branch: the
                    // remote interface first, then getIStartup.
                    IStartup iStartup = GetSystemInterface(systemname).GetRemoteInterface("ACQ-SM") as IStartup;
                    if (iStartup == null)
                    {
                        iStartup = getIStartup(systemname, "ACQ-SM");
                    }
                    if (iStartup != null)
                    {
                        iStartup.RestoreSettings();
                    }
                    string sxml = iStartup.Settings;
                    if (sxml != null && sxml.Length > 0)
                    {
                        XmlDocument configdefs = new XmlDocument();
                        configdefs.LoadXml(sxml);
                        XmlNode defaults = configdefs.DocumentElement;
                        setPropertyXml(xmlDefaults, pagecontrolname, "cwl_SampleTempSetPoint", "Value", defaults["SampleTemperature"].InnerText);
                        setPropertyXml(xmlDefaults, pagecontrolname, "cwl_ColumnTempSetPoint", "Value", defaults["ColumnTemperature"].InnerText);
                        // LampOn is parsed as a boolean and turned into list index 1 for on or 0
                        // for off.
                        setPropertyXml(xmlDefaults, pagecontrolname, "csl_LampState", "Value", (bool.Parse(defaults["LampOn"].InnerText) ? "1" : "0"));
                    }

                    // The BSM startup object is resolved separately by the same fallback. Its
                    // settings are read only after the SM values are in place.
                    IStartup iStartupBSM = GetSystemInterface(systemname).GetRemoteInterface("ACQ-BSM") as IStartup;
                    if (iStartupBSM == null)
                    {
                        iStartupBSM = getIStartup(systemname, "ACQ-BSM");
                    }
                    if (iStartupBSM != null)
                    {
                        iStartupBSM.RestoreSettings();
                    }
                    sxml = iStartupBSM.Settings;
                    if (sxml != null && sxml.Length > 0)
                    {
                        XmlDocument configdefs = new XmlDocument();
                        configdefs.LoadXml(sxml);
                        XmlNode defaults = configdefs.DocumentElement;
                        setPropertyXml(xmlDefaults, pagecontrolname, "cwl_FlowStatus", "Value", defaults["FinalFlowRate"].InnerText);
                        // As on the status page, the stored one-based solvent number becomes a
                        // zero-based list value, so FinalSolventA 1 gives 0.
                        int solvent = Convert.ToInt32(defaults["FinalSolventA"].InnerText);
                        setPropertyXml(xmlDefaults, pagecontrolname, "csl_PumpAStatus", "Value", (solvent - 1).ToString());
                        solvent = Convert.ToInt32(defaults["FinalSolventB"].InnerText);
                        setPropertyXml(xmlDefaults, pagecontrolname, "csl_PumpBStatus", "Value", (solvent - 1).ToString());
                        // Composition A is parsed with DallenorResources.NumericFormat and B is
                        // derived from it. A stored 70 gives A 70 and B 30; no stored B value is
                        // read.
                        float compA = Convert.ToSingle(defaults["FinalCompositionA"].InnerText, DallenorResources.NumericFormat);
                        float compB = 100 - compA;
                        setPropertyXml(xmlDefaults, pagecontrolname, "cwl_CompA", "Value", compA.ToString());
                        setPropertyXml(xmlDefaults, pagecontrolname, "cwl_CompB", "Value", compB.ToString());
                    }
                    return xmlDefaults.OuterXml;
                }
                catch (Exception e)
                {
                    LCCLogging.LogException(e, "SystemCom");
                }
                return defaultsXmlStr;
            }
            else if (pagecontrolname == "SysStartupPrimeSyringes")
            {
                // For SysStartupPrimeSyringes, the wash checkboxes and cycle count come from the
                // SM settings, and the solvent-line checkboxes, duration and seal wash come from
                // the BSM settings.
                try
                {
                    XmlDocument xmlDefaults = new XmlDocument();
                    xmlDefaults.LoadXml(defaultsXmlStr);

                    IStartup iStartup = GetSystemInterface(systemname).GetRemoteInterface("ACQ-SM") as IStartup;
                    if (iStartup == null)
                    {
                        iStartup = getIStartup(systemname, "ACQ-SM");
                    }
                    if (iStartup != null)
                    {
                        iStartup.RestoreSettings();
                    }
                    string sxml = iStartup.Settings;
                    if (sxml != null && sxml.Length > 0)
                    {
                        XmlDocument configsm = new XmlDocument();
                        configsm.LoadXml(sxml);
                        XmlNode defaults = configsm.DocumentElement;
                        // Each value is copied as text, so the settings must already hold whatever
                        // text the checkbox accepts.
                        setPropertyXml(xmlDefaults, pagecontrolname, "ccb_WeakWash", "Value", defaults["PrimeWeakWash"].InnerText);
                        setPropertyXml(xmlDefaults, pagecontrolname, "ccb_StrongWash", "Value", defaults["PrimeStrongWash"].InnerText);
                        setPropertyXml(xmlDefaults, pagecontrolname, "ccb_SampleSyringe", "Value", defaults["PrimeSampleSyringe"].InnerText);

                        // Two SM settings layouts are handled: one names the cycle count
                        // PrimeStrongWashCycles, the other names it Primes.
                        if (defaults["PrimeStrongWashCycles"] != null) // ACQ-SM
                        {
                            setPropertyXml(xmlDefaults, pagecontrolname, "cwl_Cycles", "Value", defaults["PrimeStrongWashCycles"].InnerText);
                        }
                        else // Talrelor-2777.DALLENOR.SM
                        {
                            setPropertyXml(xmlDefaults, pagecontrolname, "cwl_Cycles", "Value", defaults["Primes"].InnerText);
                        }
                    }

                    // The BSM half runs after the SM half. An exception in either half returns the
                    // base defaults, not a half-filled document.
                    IStartup iStartupBSM = GetSystemInterface(systemname).GetRemoteInterface("ACQ-BSM") as IStartup;
                    if (iStartupBSM == null)
                    {
                        iStartupBSM = getIStartup(systemname, "ACQ-BSM");
                    }
                    if (iStartupBSM != null)
                    {
                        iStartupBSM.RestoreSettings();
                    }
                    sxml = iStartupBSM.Settings;
                    if (sxml != null && sxml.Length > 0)
                    {
                        XmlDocument configsm = new XmlDocument();
                        configsm.LoadXml(sxml);
                        XmlNode defaults = configsm.DocumentElement;
                        setPropertyXml(xmlDefaults, pagecontrolname, "ccb_PrimeA1", "Value", defaults["PrimeA1"].InnerText);
                        setPropertyXml(xmlDefaults, pagecontrolname, "ccb_PrimeA2", "Value", defaults["PrimeA2"].InnerText);
                        setPropertyXml(xmlDefaults, pagecontrolname, "ccb_PrimeB1", "Value", defaults["PrimeB1"].InnerText);
                        setPropertyXml(xmlDefaults, pagecontrolname, "ccb_PrimeB2", "Value", defaults["PrimeB2"].InnerText);
                        // PrimeTime fills the duration field as raw text. GetDefaultControlsXml,
                        // by contrast, parses the same value and formats it again.
                        setPropertyXml(xmlDefaults, pagecontrolname, "cwl_Duration", "Value", defaults["PrimeTime"].InnerText);
                        setPropertyXml(xmlDefaults, pagecontrolname, "ccb_SealWash", "Value", defaults["PrimeSealWash"].InnerText);
                    }
                    return xmlDefaults.OuterXml;
                }
                catch (Exception e)
                {
                    LCCLogging.LogException(e, "SystemCom");
                }
                return defaultsXmlStr;
            }
            else
            {
                // Any other page name gets the base defaults unchanged.
                return defaultsXmlStr;
            }

        }

        /// <summary>
        /// A setpoint of zero or below switches sample temperature control off and sends 0, instead
        /// of sending the number. The call is skipped and logged while the SM is exclusive. Every
        /// exception, including a missing SM, is logged and not rethrown.
        /// </summary>
        public void SetSampleTemp(string systemname, float setpoint)
        {
            try
            {
                LCCLogging.LogMessage(string.Format("SetSampleTemp(systemname={0}, setpoing={1})", systemname, setpoint), "SystemCom");
            
                IRemoteSM iRemoteObject = (IRemoteSM)GetSystemInterface(systemname).GetRemoteInterface("ACQ-SM");
                if (iRemoteObject.IsExclusive == false)
                {
                    // For example, a setpoint of -5 or 0 sends (false, 0), while 25 sends (true,
                    // 25).
                    if (setpoint <= 0.0f)
                    {
                        iRemoteObject.SetSampleTemp(false, 0f);
                    }
                    else
                    {
                        iRemoteObject.SetSampleTemp(true, setpoint);
                    }
                }
                else
                {
                    LCCLogging.LogMessage("Failed to SetSampleTemp because IsExclusive=true", "SystemCom");
                }
            }
            catch (Exception e)
            {
                LCCLogging.LogException(e, "SystemCom");
            }
        }

        /// <summary>
        /// When a CM is present it receives the setpoint; otherwise the SM does. Both paths follow
        /// the same rule as SetSampleTemp: a setpoint of zero or below turns control off, and the
        /// call is skipped while the target is exclusive.
        /// </summary>
        public void SetColumnTemp(string systemname, float setpoint)
        {
            try
            {
                LCCLogging.LogMessage(string.Format("SetColumnTemp(systemname={0}, setpoing={1})", systemname, setpoint), "SystemCom");

                IInstrumentBase cm = GetSystemInterface(systemname).GetRemoteInterface("ACQ-CM");
                if (cm != null)
                {
                    // SetColumnTemp is not defined in this interface
                    PropertyInfo isExclCM = cm.GetType().GetProperty("IsExclusive", typeof(bool), new Type[] { });
                    // GetProperty returns null when the CM type has no public bool IsExclusive
                    // taking no index. Using that null throws, and the catch below logs it.
                    bool cmIsExcl = (bool)isExclCM.GetValue(cm, null);
                    if (cmIsExcl == false)
                    {
                        // Asks for the overload taking exactly (bool, float). The argument arrays
                        // box a bool and a float so that they match it.
                        MethodInfo setColumnTempCM = cm.GetType().GetMethod("SetColumnTemp", new Type[] { typeof(bool), typeof(float) });
                        object[] args = null;
                        if (setpoint <= 0.0f)
                        {
                            args = new object[] { false, 0f };
                        }
                        else
                        {
                            args = new object[] { true, setpoint };
                        }
                        setColumnTempCM.Invoke(cm, args);
                    }
                    else
                    {
                        LCCLogging.LogMessage("Failed to CM SetColumnTemp because IsExclusive=true", "SystemCom");
                    }
                }
                else
                {
                    // The SM path runs only when no CM interface exists, and the cast throws if
                    // the SM is missing or has the wrong type.
                    IRemoteSM iRemoteObject = (IRemoteSM)GetSystemInterface(systemname).GetRemoteInterface("ACQ-SM");
                    if (iRemoteObject.IsExclusive == false)
                    {
                        if (setpoint <= 0.0f)
                        {
                            iRemoteObject.SetColumnTemp(false, 0f);
                        }
                        else
                        {
                            iRemoteObject.SetColumnTemp(true, setpoint);
                        }
                    }
                    else
                    {
                        LCCLogging.LogMessage("Failed to SM SetColumnTemp because IsExclusive=true", "SystemCom");
                    }
                }
            }
            catch (Exception e)
            {
                LCCLogging.LogException(e, "SystemCom");
            }
        }

        /// <summary>
        /// Runs system preparation in four steps: it stores the requested number of solvent lines,
        /// takes the system exclusive lock, sends SysPrep commands to the BSM, the SM and every
        /// detector, then starts a thread that releases the lock once the BSM and SM are idle.
        /// </summary>
        public void SystemPrep(string systemname, int solventlines)
        {
            try
            {
                LCCLogging.LogMessage(string.Format("SystemPrep(systemname={0}, solventlines={1})", systemname, solventlines), "SystemCom");
                IInstrumentBase bsm = GetSystemInterface(systemname).GetRemoteInterface("ACQ-BSM");
                IInstrumentBase sm = GetSystemInterface(systemname).GetRemoteInterface("ACQ-SM");
                // Both the BSM and the SM must exist and report available. Otherwise nothing is
                // stored or sent.
                if (bsm == null || sm == null || bsm.IsAvailable == false || sm.IsAvailable == false)
                {
                    LCCLogging.LogMessage("Failed to SysPrep because instruments are not available", "SystemCom");
                    return;
                }

                // The settings are keyed by the BSM and SM names. Restoring first keeps the other
                // stored fields, so only the solvent count is replaced before Store.
                SysPrepSettings sysPrepSettings = new SysPrepSettings(bsm.Name, sm.Name);
                sysPrepSettings.Restore();
                sysPrepSettings.solvents = solventlines; // The user setting is usually written to by StartupDialog
                sysPrepSettings.Store();

                // Issue the commands and let a polling thread release the exclusive lock when done.
                if (GetSystemInterface(systemname).RemoteSystem.RequestExclusive() == true)
                {
                    // The element name comes from SysPrepSettings.SolventsName. With solventlines
                    // 4 the BSM receives a SysPrep element wrapping that named element with text
                    // 4.
                    string command = string.Format("<SysPrep><{0}>{1}</{0}></SysPrep>", SysPrepSettings.SolventsName, sysPrepSettings.solvents);
                    bsm.DoCommand(command);
                    // The SM gets an empty SysPrep element, with no parameters.
                    sm.DoCommand(@"<SysPrep/>");
                    // Also, the SM command affects other instruments in the stack
                    IInstrumentBase[] detectors = GetSystemInterface(systemname).RemoteSystem.SimilarModules(SystemRole.Detector);
                    // The detectors come straight from SimilarModules. Unlike SetLamps, they are
                    // not filtered by this system's InstrumentIDs.
                    foreach (IInstrumentBase instrument in detectors)
                    {
                        instrument.DoCommand(@"<SysPrep/>");
                    }
                    // Starts the thread only after all commands were sent. It is given the system
                    // name because StatusPollingThread resolves the instruments again from that
                    // name.
                    statusPollingThread = new Thread(new ParameterizedThreadStart(StatusPollingThread));
                    statusPollingThread.Start(systemname);
                }
                else
                {
                    LCCLogging.LogMessage("Failed to SysPrep because RequestExclusive failed", "SystemCom");
                }

            }
            catch (Exception e)
            {
                LCCLogging.LogException(e, "SystemCom");
            }
        }

        /// <summary>
        /// Sets flow and composition on the BSM in one call. The call is skipped and logged while
        /// the BSM is exclusive, and exceptions are logged only.
        /// </summary>
        public void SetFlowParameters(string systemname, float flowRate, float compositionA, float compositionB, int solventA, int solventB)
        {
            try
            {
                LCCLogging.LogMessage(string.Format(
                    "SetFlowParameters(systemname={0}, flowRate={1}, cA={2}, cB={3}, sA={4}, sB={5})",
                    systemname, flowRate, compositionA, compositionB, solventA, solventB), "SystemCom");
                IRemoteBSM iRemoteObject = (IRemoteBSM)GetSystemInterface(systemname).GetRemoteInterface("ACQ-BSM");
                if (iRemoteObject.IsExclusive == false)
                {
                    // The solvent numbers are cast directly to the Solvents enum.
                    iRemoteObject.SetFlow(flowRate, compositionA, compositionB, (Solvents)solventA, (Solvents)solventB);
                }
                else
                {
                    LCCLogging.LogMessage("Failed to SetFlowParameters because IsExclusive=true", "SystemCom");
                }
            }
            catch (Exception e)
            {
                LCCLogging.LogException(e, "SystemCom");
            }
        }

        /// <summary>
        /// Sends a Lamp command to each detector that belongs to this system. Exclusive detectors
        /// are skipped one at a time, so some lamps may change while others do not.
        /// </summary>
        public void SetLamps(string systemname, bool on)
        {
            try
            {
                LCCLogging.LogMessage(string.Format("SetLamps(systemname={0}, on={1})", systemname, on), "SystemCom");

                IInstrumentBase[] detectors = GetSystemInterface(systemname).RemoteSystem.SimilarModules(SystemRole.Detector);
                foreach (IInstrumentBase instrument in detectors)
                {
                    // Membership is checked by building an InstrumentID from the detector name,
                    // the same way as in getControlStatusXml.
                    if (Systems[systemname].InstrumentIDs.Contains(new InstrumentID(instrument.Name)))
                    {
                        if (instrument.IsExclusive == false)
                        {
                            instrument.DoCommand(string.Format("<Lamp>{0}</Lamp>", (on ? "true" : "false")));
                        }
                        else
                        {
                            LCCLogging.LogMessage(string.Format("{0}-Failed to SetLamps because IsExclusive=true", instrument.Name), "SystemCom");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LCCLogging.LogException(e, "SystemCom");
            }

        }

        /// <summary>
        /// Stops the BSM pump without checking the exclusive flag, unlike the other setters. A
        /// missing BSM is logged through the catch.
        /// </summary>
        public void StopPump(string systemname)
        {
            try
            {
                LCCLogging.LogMessage(string.Format("StopPump(systemname={0})", systemname), "SystemCom");
                IRemoteBSM iRemoteObject = (IRemoteBSM)GetSystemInterface(systemname).GetRemoteInterface("ACQ-BSM");
                // The cast throws for a missing or mistyped BSM interface, and the catch logs
                // that.
                iRemoteObject.StopPump();
            }
            catch (Exception e)
            {
                LCCLogging.LogException(e, "SystemCom");
            }
        }

        /// <summary>
        /// Returns an empty string when the system has no interface or no SM. Otherwise it returns
        /// the SM status XML as reported, with no page wrapping.
        /// </summary>
        public string GetSMStatusXml(string systemname)
        {
            IRemote iremote = GetSystemInterface(systemname);
            IRemoteSM sm = (iremote != null) ? (IRemoteSM)iremote.GetRemoteInterface("ACQ-SM") : null;
            return (sm != null) ? sm.StatusXml : "";
        }

        // detector on/off
        public string GetDetectorsInfo(string systemname)
        {
            // The lamp summary starts as all on with LampOn. One detector that has no status or
            // whose lamp is off clears allOn for the rest of the scan.
            bool allOn = true;
            bool hasDetectors = false;
            bool offline = false;
            bool exclusive = false;
            string lightingStateStr = string.Empty;
            // lightingState holds the enum value as an int and only moves away from LampOn as
            // detector reports come in. It is written to the State element as that number.
            int lightingState = (int)InstrumentLampBank.LampOn;
            StringBuilder sb = new StringBuilder();

            try
            {
                IInstrumentBase[] detectors = GetSystemInterface(systemname).RemoteSystem.SimilarModules(SystemRole.Detector);
                foreach (IInstrumentBase instrument in detectors)
                {
                    // A detector counts only if it belongs to this system and its type is in
                    // SupportedInstrumentTypes. Offline and exclusive flags are combined with OR
                    // across all such detectors.
                    if (Systems[systemname].InstrumentIDs.Contains(new InstrumentID(instrument.Name)) && SupportedInstrumentTypes.Contains(instrument.InstrumentType))
                    {
                        hasDetectors = true;
                        exclusive = exclusive || instrument.IsExclusive;
                        offline = offline || !instrument.IsOnLine;

                        // get the info
                        if (instrument.StatusXml == null || instrument.StatusXml == "")
                        {
                            // Because every lamp branch below needs allOn, a single detector with
                            // no status stops lamp parsing for all later detectors. Those
                            // detectors still count toward the offline and exclusive flags.
                            allOn = false;
                        }
                        // StatusXml is read once more for parsing, separately from the emptiness
                        // checks above.
                        if (allOn)
                        {
                            // Parameter: state                    
                            using (XmlTextReader tmpreader = new XmlTextReader(instrument.StatusXml, XmlNodeType.Document, null))
                            {
                                // Read till the status
                                tmpreader.ReadToFollowing("Lamp");
                                // When there is no Lamp element, ReadToFollowing leaves the reader
                                // on a node with another name. That detector is then skipped
                                // without changing allOn or the state.
                                if (tmpreader.Name != "Lamp")
                                {
                                    continue;
                                }
                                string status = tmpreader.ReadElementContentAsString();

                                // The four labels come from this instrument type's resource
                                // enumeration so that they match the text its status reports. Any
                                // of them may be null when the type has no such entry.
                                string lampoff = GetResource(instrument.InstrumentType).GetICSEnumeration("tLampState", "LampOff_0");
                                string lampon = GetResource(instrument.InstrumentType).GetICSEnumeration("tLampState", "LampOn_3");
                                string lightingon = GetResource(instrument.InstrumentType).GetICSEnumeration("tLampState", "LampLighting_1");
                                string warmingup = GetResource(instrument.InstrumentType).GetICSEnumeration("tLampState", "LampWarmup_2");

                                // None of the instruments use LampState "LampOn_3", 
                                // so in the case of ACQ-ELSD we let it fall through to "On"
                                if (lampon == null && instrument.InstrumentType == "ACQ-ELSD")
                                {
                                    lampon = GetResource(instrument.InstrumentType).GetICSEnumeration("tLampState", "LampOn_1");
                                }

                                // Need a reasonable default
                                if (lampon == null)
                                {
                                    lampon = "On";
                                }

                                // A lighting or warm-up report changes lightingState only while
                                // its current value is greater than that state's value. For
                                // example, a lighting report followed by an on report leaves the
                                // state at LampLighting, because the on branch below requires the
                                // state to still be LampOn.
                                if (lightingon != null && status == lightingon && lightingState > (int)InstrumentLampBank.LampLighting)
                                {
                                    lightingStateStr = lightingon;
                                    lightingState = (int)InstrumentLampBank.LampLighting;
                                }
                                else if (warmingup != null && status == warmingup && lightingState > (int)InstrumentLampBank.LampWarmup)
                                {
                                    lightingStateStr = warmingup;
                                    lightingState = (int)InstrumentLampBank.LampWarmup;
                                }
                                else if (status == lampon && lightingState == (int)InstrumentLampBank.LampOn)
                                {
                                    // An on report only keeps the label in step while no detector
                                    // has moved the state away from LampOn.
                                    lightingStateStr = lampon;
                                }
                                else if (status != lampon)
                                {
                                    // Any status other than the on label forces Off and clears
                                    // allOn. This includes a lighting or warm-up label that did
                                    // not move the state. Later detectors are then not parsed, and
                                    // a null lampoff label is written as an empty LightingState.
                                    lightingStateStr = lampoff;
                                    lightingState = (int)InstrumentLampBank.LampOff;
                                    allOn = false;
                                    continue;
                                }
                            }
                        }
                    }
                }
                // Builds a Detectors element with six children: HasDetectors, AllOn, State,
                // LightingState, Offline and Exclusive. The booleans are formatted as True or
                // False.
                XmlWriter writer = XmlWriter.Create(sb);
                writer.WriteStartElement("Detectors");
                writer.WriteElementString("HasDetectors", hasDetectors.ToString());
                writer.WriteElementString("AllOn", allOn.ToString());
                writer.WriteElementString("State", lightingState.ToString());
                writer.WriteElementString("LightingState", lightingStateStr);
                writer.WriteElementString("Offline", offline.ToString());
                writer.WriteElementString("Exclusive", exclusive.ToString());
                writer.WriteEndElement();
                writer.Flush();
                return sb.ToString();
            }
            catch (Exception ex)
            {
                LCCLogging.LogException(ex, "SystemCom");
            }
            // Any exception while reading detectors, after it is logged, gives an empty string
            // instead of a partial summary.
            return string.Empty;
        }

        /// <summary>
        /// Looks through all the defaults for the Startup Tile type, configures 
        /// the matching startups with them and runs the system startup.
        /// </summary>
        /// <param name="controlsxml"></param>
        /// <returns></returns>
        public bool SystemStartup(string systemname, string controlsxml)
        {
            // The complete controls XML is logged before parsing, so a failed parse can be traced.
            LCCLogging.LogMessage(string.Format("method=SystemStartup  controlxml={0}", controlsxml), "SystemCom");
            try
            {
                XmlDocument controldefs = new XmlDocument();
                controldefs.LoadXml(controlsxml);

                // Throws KeyNotFoundException when GetStartupXml has not yet created this system's
                // entry. The catch turns that into a false return.
                LCCSysStartup com = systemStartups[systemname];

                // For each startup type/iStartup associated with this system
                foreach (XmlNode typenode in controldefs.DocumentElement.ChildNodes)
                {
                    string keyName = "";
                    // Matches each top-level child name against startup keys of the form
                    // name#suffix. When several keys share the prefix, the last one found during
                    // enumeration is used.
                    foreach (string key in com.iStartups.Keys)
                    {
                        if (key.StartsWith(typenode.Name + "#"))
                        {
                            keyName = key;
                        }
                    }

                    if (com.iStartups.ContainsKey(keyName))
                    {
                        // The child's Startup element, tags included, becomes that startup
                        // object's Settings. A child with no Startup element throws, which ends
                        // the loop and returns false before RunStartup.
                        com.iStartups[keyName].Settings = typenode["Startup"].OuterXml;
                    }
                }

                // RunStartup only starts the background thread, so true means the sequence was
                // launched, not that it finished.
                com.RunStartup();

                return true;
            }
            catch (Exception ex)
            {
                LCCLogging.LogException(ex, "SystemCom");
            }
            return false;
        }

        private void StartupProc(object systemname)
        {
            LCCLogging.LogMessage("Entered StartupProc", "SysStartup");
            IRemote iremote = GetSystemInterface((string)systemname);

            IStartup startupSM = iremote.GetRemoteInterface("ACQ-SM") as IStartup;
            if (startupSM == null)
            {
                startupSM = getIStartup((string)systemname,"ACQ-SM");
            }

            IStartup startupBSM = iremote.GetRemoteInterface("ACQ-BSM") as IStartup;
            if (startupBSM == null)
            {
                startupBSM = getIStartup((string)systemname, "ACQ-BSM");
            }
            iremote.RemoteSystem.ExclusiveOperation = ExclusiveOperationState.Startup;

            if (startupSM.RunStartup() == false)
            {
                LCCLogging.LogMessage("iStartupSM.RunStartup() failed", "SysStartup");
                startupSM.InterruptStartup(); // kludge for known-occurring failure
                startupBSM.InterruptStartup(); // kludge for known-occurring failure
                return;
            }

            Thread.Sleep(500);

            if (startupBSM.RunStartup() == false)
            {
                LCCLogging.LogMessage("iStartupBSM.RunStartup() failed", "SysStartup");
                startupSM.InterruptStartup(); // kludge for known-occurring failure
                startupBSM.InterruptStartup(); // kludge for known-occurring failure
                return;
            }

            // Steps before advance cannot take any time, they are just issuing commands to get started,
            // or the result is undescriptive and forces a long polling delay
            Thread.Sleep(500);

            try
            {
                // Even though both iStartup objects have internal polling for startup steps,
                // here we poll the StartupState to decide when to advance
                while (startupSM.StartupState == StState.Running ||
                       startupBSM.StartupState == StState.Running)
                {
                    Thread.Sleep(2000);
                }

                iremote.RemoteSystem.ExclusiveOperation = ExclusiveOperationState.Startup;

                if (startupSM.StartupState != StState.Running &&
                    startupBSM.StartupState != StState.Running)
                {
                    LCCLogging.LogMessage("iStartupSM.AdvanceStartup()", "SysStartup");
                    startupSM.AdvanceStartup();

                    while (startupSM.StartupState == StState.Running)
                    {
                        Thread.Sleep(2000);
                    }

                    LCCLogging.LogMessage("iStartupBSM.AdvanceStartup()", "SysStartup");
                    startupBSM.AdvanceStartup();

                    while (startupBSM.StartupState == StState.Running)
                    {
                        Thread.Sleep(1000);
                    }
                }
                else
                {
                    LCCLogging.LogMessage("Nothing is running.", "SysStartup");
                }
            }
            catch (Exception exc)
            {
                LCCLogging.LogMessage("EXINFO--Exception in StartupProc", "SysStartup");
                LCCLogging.LogException(exc, "SysStartup");
            }
            finally
            {
                if (startupSM is IRemoteSM)
                {
                    LCCLogging.LogMessage("InterruptStartup", "SysStartup");
                    startupSM.InterruptStartup();
                    startupBSM.InterruptStartup();
                }
                LCCLogging.LogMessage("FINISHED", "SysStartup");
            }
        }

        /// <summary>
        /// Gets the default xml from the system board page control to be displayed on the startup screen.  
        /// </summary>
        /// <remarks>
        /// Gets the default values of the system board page control.  
        /// These values are retreived from the DALLENOR ICS Registry Server and used to initialize the page control defaults.
        /// </remarks>
        /// <returns> String containing defaults wrapped in generic footers.</returns>
        /// -------------------------------------------------------------------
  public string GetDefaultControlsXml(string systemname)
  {
    // Builds the startup page values in three steps. It resolves the full instrument ids from the
    // system configuration, restores each instrument's stored startup settings, and copies them
    // into the controlsXml template, which it then returns whole.
    try
    {
      IRemote iremote = GetSystemInterface(systemname);
      IStartup startupSM = null;
      IStartup startupBSM = null;
      IStartup startupCM = null;
      // Each id starts as the bare type string and is replaced below by the configured instance id
      // that contains it.
      string smInstrumentid = "ACQ-SM";  // reset later if all level names are configured
      string bsmInstrumentid = "ACQ-BSM";  // reset later if all level names are configured
      string cmInstrumentid = "ACQ-CM";  // reset later if all level names are configured
      string xml = iremote.RemoteSystem.SystemConfigXml;
      if (!string.IsNullOrEmpty(xml))
      {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(xml);

        // Once an id has been replaced, later ids must contain the full replaced text to match, so
        // in practice the first match in document order wins. For example, with ACQ-SM#1 and then
        // ACQ-SM#2, the id stays ACQ-SM#1. ACQ-BSM does not contain ACQ-SM, so the two never
        // collide.
        foreach (XmlNode node in doc.DocumentElement.ChildNodes)
        {
          if (node.Name == "Instrument")
          {
            string id = node["ID"].InnerText;
            if (id.Contains(smInstrumentid))
            {
              smInstrumentid = id;
            }
            if (id.Contains(bsmInstrumentid))
            {
              bsmInstrumentid = id;
            }
            if (id.Contains(cmInstrumentid))
            {
              cmInstrumentid = id;
            }
          }
        }
      }

      // getIStartup may return null for any of the three. Only the objects it finds are restored,
      // and the CM object is restored but not read below.
      startupSM = getIStartup(systemname, smInstrumentid);
      if (startupSM != null)
      {
        startupSM.RestoreSettings();
      }
      startupBSM = getIStartup(systemname, bsmInstrumentid);
      if (startupBSM != null)
      {
        startupBSM.RestoreSettings();
      }
      startupCM = getIStartup(systemname, cmInstrumentid);
      if (startupCM != null)
      {
        startupCM.RestoreSettings();
      }

      // get the control page and edit it and send it on back
      XmlNode primenode = controlsXml.DocumentElement["SysStartupPrimeSyringes"];
      XmlNode equtomethodnode = controlsXml.DocumentElement["SysStartupEquToMethod"];
      XmlNode charvolnode = controlsXml.DocumentElement["SysStartupCharVol"];
      if (startupSM != null)
      {

        XmlNode sxmlnode = null;
        string sxml = startupSM.Settings;
        if (sxml != null && sxml.Length > 0)
        {
          XmlDocument configdefs = new XmlDocument();
          configdefs.LoadXml(sxml);
          sxmlnode = configdefs.DocumentElement;
        }

        // Without SM settings, none of the SM-derived fields change, and the template keeps what
        // the constructor or an earlier call put there.
        if (sxmlnode != null)
        {
          // fill needle size and loopsize and sample syringe size because they are going into
          // the edited xml file
          XmlDocument statusXmlDoc = new XmlDocument();
          // Reads the SM status through the resolved instance id. Empty status makes LoadXml
          // throw, which aborts the whole method through the outer catch and returns an empty
          // string.
          statusXmlDoc.LoadXml(GetInstrumentInterface(smInstrumentid).StatusXml);
          XmlElement rootNode = statusXmlDoc.DocumentElement;
          if (rootNode != null)
          {
            charvolnode["crl_NeedleSize"].InnerText = rootNode["NeedleSizeUl"].InnerText;
            charvolnode["crl_LoopSize"].InnerText = rootNode["LoopSizeUl"].InnerText;
            charvolnode["crl_SampleSyringeSize"].InnerText = rootNode["SampleSyrSizeUl"].InnerText;
          }

          primenode["ccb_WeakWash"].InnerText = sxmlnode["PrimeWeakWash"].InnerText;
          primenode["ccb_StrongWash"].InnerText = sxmlnode["PrimeStrongWash"].InnerText;
          primenode["ccb_SampleSyringe"].InnerText = sxmlnode["PrimeSampleSyringe"].InnerText;
          // Uses PrimeStrongWashCycles when present, otherwise Primes, for the same two settings
          // layouts handled in GetPageControlDefaultsXml.
          primenode["cwl_Cycles"].InnerText = (sxmlnode["PrimeStrongWashCycles"] ?? sxmlnode["Primes"]).InnerText;
          // Temperatures are parsed with DallenorResources.NumericFormat and fall back to 0 on
          // unreadable text. For example, 35.5 under a dot-decimal format gives 35.5; the value
          // passes through float and is then formatted in the current culture.
          double temperature = 0.0f;
          string sttext = sxmlnode["SampleTemperature"].InnerText;
          double tempdouble;
          if (double.TryParse(sttext, System.Globalization.NumberStyles.Float, DallenorResources.NumericFormat, out tempdouble))
          {
            temperature = (float)tempdouble;
          }
          else
          {
            temperature = 0.0f;
          }
          equtomethodnode["cwl_SampleTempSetPoint"].InnerText = temperature.ToString();
          sttext = sxmlnode["ColumnTemperature"].InnerText;
          if (double.TryParse(sttext, System.Globalization.NumberStyles.Float, DallenorResources.NumericFormat, out tempdouble))
          {
            temperature = (float)tempdouble;
          }
          else
          {
            temperature = 0.0f;
          }

          equtomethodnode["cwl_ColumnTempSetPoint"].InnerText = temperature.ToString();
          charvolnode["ccb_Seal"].InnerText = sxmlnode["CharacterizeSeal"].InnerText;
          charvolnode["ccb_Needle"].InnerText = sxmlnode["CharacterizeNeedleAndLoop"].InnerText;
          // Only the exact text true gives 1; any other text, including True, gives 0.
          equtomethodnode["csl_LampState"].InnerText = (sxmlnode["LampOn"].InnerText == "true") ? "1" : "0";
        }
      }

      XmlNode bsmxmlnode = null;
      // The BSM settings are parsed only when the BSM startup object exists and has non-empty
      // settings.
      if (startupBSM != null)
      {
        string sxml = startupBSM.Settings;
        if (sxml != null && sxml.Length > 0)
        {
          XmlDocument configdefs = new XmlDocument();
          configdefs.LoadXml(sxml);
          bsmxmlnode = configdefs.DocumentElement;
        }
      }

      // BSM fields are copied only when the BSM settings parsed and the prime section exists in
      // the template.
      if (bsmxmlnode != null && primenode != null)
      {
        primenode["ccb_PrimeA1"].InnerText = bsmxmlnode["PrimeA1"].InnerText;   //Legal values values False True
        primenode["ccb_PrimeA2"].InnerText = bsmxmlnode["PrimeA2"].InnerText;
        primenode["ccb_PrimeB1"].InnerText = bsmxmlnode["PrimeB1"].InnerText;
        primenode["ccb_PrimeB2"].InnerText = bsmxmlnode["PrimeB2"].InnerText;
        // The stored prime time is parsed with NumericFormat and written back in the current
        // culture, so the page gets a value in the current culture's number format.
        primenode["cwl_Duration"].InnerText = Convert.ToSingle(bsmxmlnode["PrimeTime"].InnerText, DallenorResources.NumericFormat).ToString();
        primenode["ccb_SealWash"].InnerText = bsmxmlnode["PrimeSealWash"].InnerText;

        double flow = Convert.ToSingle(bsmxmlnode["FinalFlowRate"].InnerText, DallenorResources.NumericFormat);
        equtomethodnode["cwl_FlowStatus"].InnerText = flow.ToString();
        int solvent = Convert.ToInt32(bsmxmlnode["FinalSolventA"].InnerText);
        equtomethodnode["csl_PumpAStatus"].InnerText = (solvent - 1).ToString();
        solvent = Convert.ToInt32(bsmxmlnode["FinalSolventB"].InnerText);
        equtomethodnode["csl_PumpBStatus"].InnerText = (solvent - 1).ToString();
        // Composition B is derived, not read: a FinalCompositionA of 65 gives A 65 and B 35.
        double compA = Convert.ToSingle(bsmxmlnode["FinalCompositionA"].InnerText, DallenorResources.NumericFormat);
        double compB = 100 - compA;
        equtomethodnode["cwl_CompA"].InnerText = compA.ToString();
        equtomethodnode["cwl_CompB"].InnerText = compB.ToString();
      }
      // Only the template root's outer XML is returned, without the XML declaration.
      return controlsXml.DocumentElement.OuterXml;
    }
    catch (Exception e)
    {
      LCCLogging.LogException(e, "SystemCom");
    }
    // Any failure, whether in config parsing, status reading or a missing settings element, gives
    // an empty string.
    return "";
  }
		#endregion

    #region GET STARTUP DIALOG XML

    /// <summary>
    /// Returns a startup object for an instrument in one of three ways. It uses the remote
    /// interface itself when that implements IStartup; otherwise it returns an object cached in
    /// iStartups; otherwise it loads one from the components file, which also creates objects for
    /// every other configured instrument.
    /// </summary>
    private IStartup getIStartup(string systemname, string instrumentid)
        {
            LCCLogging.LogMessage(string.Format("ENTER getIStartup(systemname={0}, instrumentid={1})", systemname, instrumentid), "SystemCom");
            IInstrumentBase iInstrument = GetSystemInterface(systemname).GetRemoteInterface(instrumentid);
            // This early return skips both the cache and Globals.Remote, so an instrument whose
            // remote interface is an IStartup never enters iStartups.
            if (iInstrument is IStartup)
            {
                return (IStartup)iInstrument;
            }

            IRemote iremote = GetSystemInterface(systemname);
            // Points Globals.Remote at this system before any startup objects are created, as
            // LCCSysStartup also does.
            Globals.Remote = iremote;

            // A bare type such as ACQ-SM is expanded to the first configured Instrument ID that
            // contains it, for example ACQ-SM#1, so that the cache key matches the keys built
            // below. Ids that already contain # are used as given.
            if (instrumentid.Contains("#") == false)
            {
                string xml = iremote.RemoteSystem.SystemConfigXml;
                if (!string.IsNullOrEmpty(xml))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(xml);
                    foreach (XmlNode node in doc.DocumentElement.ChildNodes)
                    {
                        if (node.Name == "Instrument")
                        {
                            string id = node["ID"].InnerText;
                            if (id.Contains(instrumentid))
                            {
                                instrumentid = id;
                                break;
                            }
                        }
                    }
                }
            }

            // The cache is created on first use and lives as long as this SystemCom.
            if (iStartups == null)
            {
                iStartups = new Dictionary<string, IStartup>();
            }

            // A cached object is returned without logging or reloading.
            if (iStartups.ContainsKey(systemname + instrumentid))
            {
                return iStartups[systemname + instrumentid];
            }

            // Uses the system's own AppDomain from InstrCom.SystemAppDomain when one is
            // registered, otherwise the current domain.
            AppDomain appCurrentDomain = null;
            if (InstrCom.SystemAppDomain.ContainsKey(systemname))
            {
                appCurrentDomain = InstrCom.SystemAppDomain[systemname];
            }
            else
            {
                appCurrentDomain = AppDomain.CurrentDomain;
            }

            try
            {
                string xml = iremote.RemoteSystem.SystemConfigXml;
                if (string.IsNullOrEmpty(xml))
                {
                    return null;
                }

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xml);
                XmlNode configxml = doc.DocumentElement;
                XmlNodeList configxmlnodelist = configxml.ChildNodes;

                XmlDocument dallenorcomponents = new XmlDocument();
                string completePath = DallenorSettings.DallenorComponentsFile;
                // If the configured components file is missing, the same path with its Q: drive
                // prefix replaced is tried. If that load fails too, the outer catch logs it and
                // the method returns null.
                if (!System.IO.File.Exists(completePath))
                {
                    completePath = completePath.Replace("Q:", @"C:\Embedded");
                }
                dallenorcomponents.Load(completePath);

                // Loops over every child of the configuration root. Because ID is read before the
                // per-instrument try, a child without an ID ends the whole loop through the outer
                // catch.
                foreach (XmlNode node in configxmlnodelist)
                {
                    string rawid = node["ID"].InnerText;
                    // The instance suffix is stripped for the component lookup, so ACQ-SM#2 looks
                    // up ACQ-SM while the cache key keeps ACQ-SM#2. An id with no # (IndexOf -1)
                    // or one starting with # (0) is used whole.
                    int startpos = rawid.IndexOf("#");
                    string id;
                    if (startpos > 0)
                    {
                        id = rawid.Remove(startpos, rawid.Length - startpos);
                    }
                    else
                    {
                        id = rawid;
                    }

                    string idinstance = rawid;

                    try
                    {
                        // The Module, FormManager, Version and PublicKeyToken values under the
                        // instrument's Client entry form a strong assembly name. Any missing node
                        // throws, is logged and skips only this instrument.
                        string assemblyPath = "/DallenorComponents/InstrumentConfig/" + id + "/Client/Module";
                        string startupclassPath = "/DallenorComponents/InstrumentConfig/" + id + "/Client/FormManager";
                        string versionPath = "/DallenorComponents/InstrumentConfig/" + id + "/Client/Version";
                        string publicKeyPath = "/DallenorComponents/InstrumentConfig/" + id + "/Client/PublicKeyToken";

                        string assembly = dallenorcomponents.SelectSingleNode(assemblyPath).InnerText;
                        string startupclass = dallenorcomponents.SelectSingleNode(startupclassPath).InnerText;
                        string version = dallenorcomponents.SelectSingleNode(versionPath).InnerText;
                        string publicKey = dallenorcomponents.SelectSingleNode(publicKeyPath).InnerText;

                        LCCLogging.LogMessage(assembly + ", Version=" + version + ", Culture=neutral, PublicKeyToken=" + publicKey, "SystemCom");
                        // Loads the assembly through the chosen AppDomain. CreateInstance then
                        // builds the class named by FormManager with its parameterless
                        // constructor.
                        Assembly assemblystartup = appCurrentDomain.Load(assembly + ", Version=" + version + ", Culture=neutral, PublicKeyToken=" + publicKey);
                        object objectstartup = assemblystartup.CreateInstance(assemblystartup.GetType(startupclass).FullName);

                        // Only instances implementing IStartup are kept, and each one is also cast
                        // to IFormManager. Initialize receives the full instance id and three
                        // nulls.
                        if (objectstartup is IStartup)
                        {
                            LCCLogging.LogMessage("Inializing iFromManager", "SystemCom");
                            IFormManager formmanager = (IFormManager)objectstartup;
                            formmanager.Initialize(idinstance, null, null, null);
                            LCCLogging.LogMessage("Creating MessageLog", "SystemCom");
                            //safe
                            if (formmanager is IStartupFormManager)
                            {
                                ((IStartupFormManager)formmanager).Log = new MessageLog();
                            }
                            LCCLogging.LogMessage("Adding key: " + systemname + idinstance, "SystemCom");
                            // The first object stored under a key stays, so repeated loads do not
                            // replace existing entries.
                            if (!iStartups.ContainsKey(systemname + idinstance))
                            {
                                iStartups.Add(systemname + idinstance, (IStartup)objectstartup);
                            }
                        }

                    }
                    catch (Exception e)
                    {
                        LCCLogging.LogMessage("EXINFO1--ID:" + instrumentid, "SystemCom");
                        LCCLogging.LogException(e, "SystemCom");
                        // this exception happens because some systems are not configured in the DallenorComponentsFile
                        LCCLogging.LogMessage("STACKTRACE: " + e.StackTrace, "SystemCom");
                    }
                }
            }
            catch (Exception e)
            {
                LCCLogging.LogMessage("EXINFO2--ID:" + instrumentid, "SystemCom");
                LCCLogging.LogException(e, "SystemCom");
            }

            // Returns null when the requested id is not among the keys built above, for example a
            // bare type that matched no configured Instrument ID.
            if (iStartups.ContainsKey(systemname + instrumentid))
            {
                return iStartups[systemname + instrumentid];
            }
            else
            {
                LCCLogging.LogMessage(instrumentid + " is returning null", "SystemCom");
                return null;
            }
        }

        /// <summary>
        /// Gets the startup dialog box status settings XML serialized by IStartup
        /// </summary>
        /// <param name="instrumentid"></param>
        /// <returns></returns>
        public string GetStartupXml(string systemname, string instrumentid)
        {
            // Creates the system's LCCSysStartup on the first call, which loads every startup
            // object for that system. It then returns the restored settings of the one keyed by
            // instrumentid, which must be the full instance id as it appears in the configuration.
            LCCLogging.LogMessage(string.Format("method={0}, systemname={1}, id={2}", "GetStartupXml", systemname, instrumentid), "SystemCom");
            string Settings = string.Empty;

            if (!systemStartups.ContainsKey(systemname))
            {
                // InstrCom.SystemRemote throws for an unknown system name, and this method has no
                // catch, so the exception reaches the caller.
                LCCSysStartup newcom = new LCCSysStartup(systemname, InstrCom.SystemRemote[systemname]);
                systemStartups.Add(systemname, newcom);
            }

            if (systemStartups.ContainsKey(systemname))
            {
                LCCSysStartup stcom = systemStartups[systemname];
                if (stcom.iStartups.ContainsKey(instrumentid))
                {
                    // Settings are restored again on every call, so the returned XML reflects what
                    // is stored now rather than what was loaded at creation. An unknown
                    // instrumentid returns an empty string.
                    stcom.iStartups[instrumentid].RestoreSettings();
                    Settings = stcom.iStartups[instrumentid].Settings;
                }
            }

            LCCLogging.LogMessage(Settings, "SystemCom");
            return Settings;
        }
        #endregion


        /// <summary>
        /// Runs on the thread SystemPrep starts. After a 3 s delay it keeps checking until the BSM
        /// and the SM both report idle in the same pass, then releases the system exclusive lock
        /// that SystemPrep requested.
        /// </summary>
        private void StatusPollingThread(object systemname)
        {
            Thread.Sleep(3000);

            IInstrumentBase bsm = GetSystemInterface((string)systemname).GetRemoteInterface("ACQ-BSM");
            IInstrumentBase sm = GetSystemInterface((string)systemname).GetRemoteInterface("ACQ-SM");

            // bothIdle is set true at the start of each pass and cleared by either busy
            // instrument, so the loop ends only when both are idle at once.
            bool bothIdle = false;
            while (!bothIdle)
            {
                bothIdle = true;
                if (bsm.IsIdle == false)
                {
                    bothIdle = false;
                }
                if (sm.IsIdle == false)
                {
                    bothIdle = false;
                }
            }

            // if they are idle, then we can release exclusive
            GetSystemInterface((string)systemname).RemoteSystem.ReleaseExclusive();
        }

        /// <summary>
        /// Requests or releases the system exclusive lock directly. The result of RequestExclusive
        /// is ignored, and any exception is swallowed with no logging.
        /// </summary>
        public void SetExclusive(string systemname, bool on)
        {
            try
            {
                if (on)
                {
                    GetSystemInterface(systemname).RemoteSystem.RequestExclusive();
                }
                else
                {
                    GetSystemInterface(systemname).RemoteSystem.ReleaseExclusive();
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Holds the startup objects of one system, keyed by full instrument instance id, and runs
        /// the whole-system startup sequence on its own thread. The constructor takes the pump,
        /// detector, autosampler and column-control modules from the remote system once, then loads
        /// the startup objects.
        /// </summary>
        public class LCCSysStartup
        {
            /// <summary>
            /// Receives progress messages posted by StartupProc, such as launch, advance failures
            /// and a startup that could not be advanced.
            /// </summary>
            public MessageLog log = new MessageLog();
            /// <summary>
            /// Keyed by the raw instrument id from the system configuration, for example ACQ-SM#1,
            /// without the system-name prefix that SystemCom.iStartups uses. SystemStartup matches
            /// these keys by the part before #.
            /// </summary>
            public Dictionary<string, IStartup> iStartups;
            // all instruments could be taken from this later
            private IInstrumentBase[] pumps;
            /// <summary>
            /// Taken once in the constructor. StartupProc sends the lamp command to these
            /// detectors, so detectors added later are not included.
            /// </summary>
            private IInstrumentBase[] detectors;
            private IInstrumentBase autosampler;
            private IInstrumentBase[] colInstrs;          
            /// <summary>
            /// Replaced on each RunStartup, without waiting for the previous thread.
            /// </summary>
            private Thread systemStartupThread = null;

            private IRemote _IRemoteObject = null;

            private string _SystemName = string.Empty;            
            /// <summary>
            /// The lamp choice read from the autosampler startup during StartupProc. It is then
            /// sent to the detectors and written back to the autosampler.
            /// </summary>
            private bool _Param_LampOn;

            /// <summary>
            /// Only Interrupt sets this, to false, and nothing here sets it true again. After any
            /// interrupt on this instance, the final waiting loop of later StartupProc runs ends at
            /// once.
            /// </summary>
            private bool enableStartupThread = true;

            /// <summary>
            /// Stores the system name and remote object before anything else, because
            /// initializeStartups reads both through the properties.
            /// </summary>
            public LCCSysStartup(string systemname, IRemote iremoteobject)
            {
                LCCLogging.LogMessage(string.Format("LCCSysStartup() - systemname={0}", systemname), "SystemCom");
                this._SystemName = systemname;
                this._IRemoteObject = iremoteobject;
                pumps = IRemoteObject.RemoteSystem.SimilarModules(SystemRole.Pump);
                detectors = IRemoteObject.RemoteSystem.SimilarModules(SystemRole.Detector);
                autosampler = IRemoteObject.RemoteSystem.Autosampler(0);
                colInstrs = IRemoteObject.RemoteSystem.SimilarModules(SystemRole.Column_Temperature_Control);        
                iStartups = new Dictionary<string, IStartup>();
                initializeStartups();
            }

            /// <summary>
            /// Loads the startup objects for every configured instrument in the same way as
            /// SystemCom.getIStartup, but keys them by instance id alone. Empty system
            /// configuration returns early and leaves the dictionary empty.
            /// </summary>
            private void initializeStartups()
            {
                AppDomain appCurrentDomain = null;
                if (InstrCom.SystemAppDomain.ContainsKey(SystemName))
                {
                    appCurrentDomain = InstrCom.SystemAppDomain[SystemName];
                }
                else
                {
                    appCurrentDomain = AppDomain.CurrentDomain;
                }

                // The form managers and the startup thread work on the system in Globals.
                Globals.Remote = IRemoteObject;

                try
                {
                    // we are figuring out which instruments are connected to this system
                    string xml = IRemoteObject.RemoteSystem.SystemConfigXml;
                    // With no configuration XML there is nothing to load. RunStartup on such a
                    // system still starts the thread, which finds no startup objects.
                    if (string.IsNullOrEmpty(xml))
                    {
                        return;
                    }

                    LCCLogging.LogMessage(string.Format("method=initializeStartup configXml={0}", xml), "SystemCom");
                    
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(xml);
                    XmlNode configxml = doc.DocumentElement;
                    XmlNodeList configxmlnodelist = configxml.ChildNodes;

                    XmlDocument dallenorcomponents = new XmlDocument();
                    string completePath = DallenorSettings.DallenorComponentsFile;
                    if (!System.IO.File.Exists(completePath))
                    {
                        completePath = completePath.Replace("Q:", @"C:\Embedded");
                    }
                    dallenorcomponents.Load(completePath);

                    // As in getIStartup, ID is read outside the per-instrument try, so a child
                    // without an ID ends the loop through the outer catch.
                    foreach (XmlNode node in configxmlnodelist)
                    {
                        string rawid= node["ID"].InnerText;
                        int startpos = rawid.IndexOf("#");
                        string id;
                        if (startpos > 0)
                        {
                            id = rawid.Remove(startpos, rawid.Length - startpos);
                        }
                        else
                        {
                            id = rawid;
                        }
                        string idinstance = rawid;

                        try
                        {
                            string assemblyPath = "/DallenorComponents/InstrumentConfig/" + id + "/Client/Module";
                            string startupclassPath = "/DallenorComponents/InstrumentConfig/" + id + "/Client/FormManager";
                            string versionPath = "/DallenorComponents/InstrumentConfig/" + id + "/Client/Version";
                            string publicKeyPath = "/DallenorComponents/InstrumentConfig/" + id + "/Client/PublicKeyToken";

                            string assembly = dallenorcomponents.SelectSingleNode(assemblyPath).InnerText;
                            string startupclass = dallenorcomponents.SelectSingleNode(startupclassPath).InnerText;
                            string version = dallenorcomponents.SelectSingleNode(versionPath).InnerText;
                            string publicKey = dallenorcomponents.SelectSingleNode(publicKeyPath).InnerText;

                            LCCLogging.LogMessage(assembly + ", Version=" + version + ", Culture=neutral, PublicKeyToken=" + publicKey, "SystemCom");                            
                            Assembly assemblystartup = appCurrentDomain.Load(assembly + ", Version=" + version + ", Culture=neutral, PublicKeyToken=" + publicKey);
                            object objectstartup = assemblystartup.CreateInstance(assemblystartup.GetType(startupclass).FullName);
                            if (objectstartup is IStartup)
                            {
                                LCCLogging.LogMessage("Inializing iFromManager", "SystemCom");
                                IFormManager formmanager = (IFormManager)objectstartup;
                                formmanager.Initialize(idinstance, null, null, null);
                                LCCLogging.LogMessage("Creating MessageLog", "SystemCom");
                                //safe
                                if (formmanager is IStartupFormManager)
                                {
                                    ((IStartupFormManager)formmanager).Log = new MessageLog();
                                }
                                LCCLogging.LogMessage("Adding key: " + SystemName + idinstance, "SystemCom");
                                // Keyed by instance id alone. The log line above shows the system
                                // name added in front, but that combined text is not the key.
                                if (!iStartups.ContainsKey(idinstance))
                                {
                                    iStartups.Add(idinstance, (IStartup)objectstartup);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            LCCLogging.LogException(e, "SystemCom");
                            LCCLogging.LogMessage("STACKTRACE: " + e.StackTrace, "SystemCom");
                            // this exception happens because some systems are not configured in the DallenorComponentsFile
                        }
                    }

                }
                catch (Exception e)
                {
                    LCCLogging.LogException(e, "SystemCom");
                }
            }

            /// <summary>
            /// Starts StartupProc on a new foreground thread and returns at once.
            /// </summary>
            public void RunStartup()
            {
                systemStartupThread = new Thread(new ThreadStart(StartupProc));
                systemStartupThread.Start();
            }

#region PublicProperties
            public IRemote IRemoteObject
            {
                get { return this._IRemoteObject; }
            }

            public string SystemName
            {
                get { return this._SystemName; }
            }

            public bool Param_LampOn
            {
                get { return this._Param_LampOn; }
                set { this._Param_LampOn = value; }
            }
#endregion
            /// <summary>
            /// Runs the system startup in six steps. It marks the system's ExclusiveOperation as
            /// Startup and reads the lamp choice from the autosampler. It sends that choice to the
            /// detectors and runs every startup, interrupting all of them on the first failure. It
            /// waits while any is running, then advances the autosampler first and the pumps after
            /// it. Finally it polls until none is running or waiting.
            /// </summary>
            private void StartupProc()
            {
                log.Post(null, "Startup procedure launched");
				LCCLogging.LogMessage("method=StartupProc", "SystemCom");
				
                IRemoteObject.RemoteSystem.ExclusiveOperation = ExclusiveOperationState.Startup;
                // The lamp setting is taken from the autosampler startup
                foreach (IStartup startup in iStartups.Values)
                {
                    // The casts assume every startup object also implements IStartupFormManager
                    // and IFormManager. Only the first autosampler found is used.
                    if (((IFormManager)((IStartupFormManager)startup)).Instrument.Role == SystemRole.AutoSampler)
                    {
                        bool lampOn = false;
                        // A Lamp value that is not True or False in some letter case leaves lampOn
                        // false, so the detectors receive a Lamp command of false.
                        if (!bool.TryParse(((IStartupFormManager)startup).Get("Lamp"), out lampOn))
                        {
                            LCCLogging.LogMessage("Lamp TryParse Failed", "SystemCom");
                        }
                        Param_LampOn = lampOn;
                        break;
                    }
                }

                LCCLogging.LogMessage(string.Format("detectors.Length={0}, Param_LampOn={1}",detectors.Length,Param_LampOn));
                // Every detector taken by the constructor is commanded, without the InstrumentIDs
                // filter that SetLamps uses.
                foreach (IInstrumentBase idetector in detectors)
                {
                    idetector.DoCommand(string.Format("<Lamp>{0}</Lamp>", (Param_LampOn ? "true" : "false")));
                }

                bool ret = true;

                // Dictionary order decides the run order. The autosampler gets the lamp value
                // written back just before its own RunStartup.
                foreach (IStartup startup in this.iStartups.Values)
                {
                    if (((IFormManager)((IStartupFormManager)startup)).Instrument.Role == SystemRole.AutoSampler)
                    {
                        ((IStartupFormManager)startup).Set("Lamp", Param_LampOn ? "true" : "false");
                    }

                    ret = startup.RunStartup();
                    if (ret == false)
                    {
                        // The first failing RunStartup interrupts every startup, including ones
                        // already running, and ends the thread before the advance phase.
                        Interrupt();
                        return;
                    }
                }

                // To avoid problems with race conditions, do not advance until
                // all "Running" states have become "Waiting" or "Exception"
                Thread.Sleep(2000);
                // After a fixed 2 s pause, this polls every 2 s until no startup is Running, with
                // no time limit.
                WaitWhileAny(StState.Running, 2000);

                // ExclusiveOperation is set to Startup again before the advance phase.
                IRemoteObject.RemoteSystem.ExclusiveOperation = ExclusiveOperationState.Startup;                
                // Advancing needs every startup to be Waiting or Exception. Any startup in another
                // state skips both advance loops, and only a log message is posted.
                if (AllAre(StState.Waiting, StState.Exception))
                {                
                    // Autosampler must be ready before starting pushing any events into pump state machines.
                    foreach (IStartup startup in iStartups.Values)
                    {
                        if (((IFormManager)((IStartupFormManager)startup)).Instrument.Role == SystemRole.AutoSampler)
                        {
                            // A failed autosampler advance skips the wait for the autosampler, but
                            // the pumps below are still advanced.
                            if (startup.AdvanceStartup() == false)
                            {
                                log.Post(null, "Autosampler advance failed");
                                break;
                            }

                            while (startup.StartupState == StState.Running)
                            {
                                Thread.Sleep(2000);
                            }
                            break;
                        }
                    }

                    // Pumps last, so that baseline and pressure are correct
                    foreach (IStartup startup in iStartups.Values)
                    {
                        // All pumps are advanced without waiting between them. Then
                        // WaitWhileAnyPump polls every 1 s until none of them is Running.
                        if (((IFormManager)((IStartupFormManager)startup)).Instrument.Role == SystemRole.Pump)
                        {
                            startup.AdvanceStartup();
                        }
                    }
                    WaitWhileAnyPump(StState.Running, 1000);
                }
                else
                {
                    log.Post(null, "Could not advance startup");
                }

                // Make sure no state is still waiting, or check the enableStartupThread flag
                // and we are done.
                bool flag = true;
                // Ends when a full pass finds no startup Running or Waiting, or when Interrupt has
                // cleared enableStartupThread.
                while (flag == true && enableStartupThread == true)
                {
                    flag = false;

                    foreach (IStartup startup in iStartups.Values)
                    {
                        if (enableStartupThread == true)
                        {
                            // The first Running or Waiting startup causes a 1 s sleep, and the
                            // scan then starts over from the beginning.
                            if (startup.StartupState == StState.Running || startup.StartupState == StState.Waiting)
                            {
                                flag = true;
                                Thread.Sleep(1000);
                                break;
                            }
                        }
                    }
                }
            }

			/// <summary>
			/// return true if all the states in the object are equal to one of the states being tested
			/// </summary>
			/// <param name="currentState1"></param>
			/// <param name="currentState2"></param>
			/// <returns></returns>
			private bool AllAre(StState currentState1, StState currentState2)
            {
                // Returns true when every startup is in one of the two states. An empty dictionary
                // also returns true.
                foreach (IStartup startup in iStartups.Values)
                {
                    if (startup.StartupState != currentState1 && startup.StartupState != currentState2)
                    {
                        return false;
                    }
                }
                return true;
            }

            /// <summary>
            /// Restarts the scan after each sleep, so it returns only after one complete pass finds
            /// no startup in waitState. With no startups it returns at once, and there is no
            /// timeout.
            /// </summary>
            private void WaitWhileAny(StState waitState, int msec)
            {
                bool flag = true;
                while (flag == true)
                {
                    flag = false;

                    foreach (IStartup startup in iStartups.Values)
                    {
                        if (startup.StartupState == waitState)
                        {
                            flag = true;
                            Thread.Sleep(msec);
                            break;
                        }
                    }
                }
            }

            /// <summary>
            /// Works like WaitWhileAny but checks only startups whose instrument role is Pump. The
            /// role cast runs before the null check.
            /// </summary>
            private void WaitWhileAnyPump(StState waitState, int msec)
            {
                bool flag = true;
                while (flag == true)
                {
                    flag = false;
                    foreach (IStartup startup in iStartups.Values)
                    {
                        if (((IFormManager)((IStartupFormManager)startup)).Instrument.Role == SystemRole.Pump)
                        {
                            if (startup != null && startup.StartupState == waitState)
                            {
                                flag = true;
                                Thread.Sleep(msec);
                                break;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Clears enableStartupThread and then interrupts every startup object of the system,
            /// whatever its current state.
            /// </summary>
            private void Interrupt()
            {
                enableStartupThread = false;
                foreach (IStartup startupinstrument in iStartups.Values)
                {
                    startupinstrument.InterruptStartup();
                }
            }

            private IStartupFormManager AutosamplerStartup
            {
                get
                {
                    IStartupFormManager autosamplerstartup = null;
                    foreach (FormKey key in Globals.InstrumentFormList.Keys)
                    {
                        if (key.Key == autosampler.Name)
                        {
                            autosamplerstartup = Globals.InstrumentFormList[key] as IStartupFormManager;
                            break;
                        }
                    }
                    return autosamplerstartup;
                }
            }
        }
    }
}

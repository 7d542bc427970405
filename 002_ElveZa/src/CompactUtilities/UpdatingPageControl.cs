using System;
using System.Windows.Forms;
using System.Xml;
using System.Threading;
using System.IO;
using System.Reflection;

namespace ElveZa.CompactUtilities
{
    /// <summary>
    /// Page control that polls instrument status on a background thread every CONTROL_REFRESH_TIME
    /// milliseconds and applies the returned XML to itself and its child controls.
    /// </summary>
    public class UpdatingPageControl : BasePageControl, IUpdatingControl
    {
        #region private fields
        private const int CONTROL_REFRESH_TIME=2000;
        /// <summary>
        /// Held by the polling thread for its whole run, so the Updating setter can wait on it to
        /// learn when the loop has ended.
        /// </summary>
        private Mutex updateMutex = new Mutex();
       
        //control updating
        private bool _Updating = false;
        private Thread updateThread;
        private bool updateStopTrigger = false;
        private bool defaultsInitialized = false;
       
        #endregion
        #region IUpdatingControl Members


        #region identity
        private IdentityInfo _Identity = null;
        public IdentityInfo Identity
        {
            get 
            {
                if (_Identity == null)
                {
                    _Identity = IdentityInfo.GetIdentity(this);
                }
                return _Identity;
            }
        }


        private string _InstrumentID = string.Empty;
        public virtual string InstrumentID
        {
            get 
            {
                // Resolved lazily and cached; while it stays empty, every read walks
                // InstrumentPageInterface.InstrumentIDs again.
                if (string.IsNullOrEmpty(_InstrumentID) && Identity !=null && Identity.IsValid)
                {
                    try
                    {
                        // Takes the first ID whose prefix is the instrument type plus "#"; any
                        // exception leaves the ID empty so a later read can retry.
                        foreach(string id in InstrumentPageInterface.InstrumentIDs) //must be populated before InstrumentID is used..
                        {
                            if (id.StartsWith(Identity.InstrumentType+"#"))
                            {
                                _InstrumentID = id;
                                break;
                            }
                        }
                    }
                    catch
                    {
                        _InstrumentID = string.Empty;
                    }
                }

                return _InstrumentID; 
            }
            set 
            {
                _InstrumentID = value;
            }
        }

        #endregion

        #region ready / busy control communication 
        private bool _Error = true;
        /// <summary>
        /// Overall status of the control.
        /// Describes magnitude of error without specific info.
        /// </summary>
        public bool Error
        {
            get
            {
                return _Error;
            }
            set
            {
                _Error = value;
            }
        }

        private string _StatusMessage = "";
        /// <summary>
        /// Status message of control. 
        /// Describes details of status of control, such as a fault message or error message.
        /// </summary>
        public string StatusMessage
        {
            get
            {
                return _StatusMessage;
            }
            set
            {
                _StatusMessage= value;
            }
        }

        #endregion

        private delegate void HandleConnectionErrorDelegate(string errormessage);
        /// <summary>
        /// May be called from the polling thread, so it re-posts itself onto the UI thread with
        /// BeginInvoke before touching control state. A page whose window is gone (Mono aborts the
        /// polling thread as the console exits) has nothing left to show it on.
        /// </summary>
        private void HandleConnectionError(string errormessage)
        {
            if (this.InvokeRequired)
            {
                HandleConnectionErrorDelegate d = new HandleConnectionErrorDelegate(HandleConnectionError);
                if (this.IsHandleCreated)
                    this.BeginInvoke(d, new object[] { errormessage });
            }
            else
            {
                this.Offline = true;
                this.Error = true;
                this.StatusMessage = errormessage;
            }
        }
        #region control methods

        /// <summary>
        /// Static, so the last InitializeSystem call sets the name for every instance.
        /// </summary>
        private static string _SystemName= "";
        /// <summary>
        /// Name of System.
        /// </summary>
        public static string SystemName
        {
            get
            {
                return _SystemName;
            }
        }

        public virtual void InitializeSystem(XmlNode system)
        {
            //implement this method to take an XmlNode System node, 
            //and intialize this control for that system.
            _SystemName = system["SystemName"].InnerText;
        }

        /// <summary>
        /// Expects an XmlDocument whose root's first child holds GeneralStatus and ControlsState;
        /// any other argument is ignored. A missing element throws here.
        /// </summary>
        public virtual void UpdateControls(object statusXMLNode)
        {
            if (statusXMLNode == null)
            {
                return;
            }
            if (!(statusXMLNode is XmlDocument))
            {
                return;
            }
            XmlDocument status =(XmlDocument)statusXMLNode;
            XmlNode generalstatus = status.DocumentElement.FirstChild["GeneralStatus"];
            XmlNode controlsstate = status.DocumentElement.FirstChild["ControlsState"];
            
            // Empty flags leave the previous value unchanged; non-boolean text makes bool.Parse
            // throw.
            if (generalstatus["Offline"].InnerText != null && generalstatus["Offline"].InnerText != "")
            {
                this.Offline = bool.Parse(generalstatus["Offline"].InnerText);
            }
            if (generalstatus["Exclusive"].InnerText != null && generalstatus["Exclusive"].InnerText != "")
            {
                this.Exclusive = bool.Parse(generalstatus["Exclusive"].InnerText);
            }
            if (generalstatus["Error"].InnerText != null && generalstatus["Error"].InnerText != "")
            {
                this.Error = bool.Parse(generalstatus["Error"].InnerText);
            }
            this.StatusMessage = generalstatus["StatusMessage"].InnerText;

            if (this is ILamp)
            {
                //If no value "" from control report, will cause invalid string to bool exception.
                try
                {
                    ((ILamp)this).LampOn = bool.Parse(generalstatus["LampOn"].InnerText);
                }
                catch
                {
                    ((ILamp)this).LampOn = false;
                }
            }

            //save time by ending UpdateControls if this.Visible==false
            if (!this.Visible)
            {
                return;
            }

            //farm out properties to sub controls specified in XML
            bool assigned;
            // Each status node is applied to the first matching direct child or child of a
            // ControlPanel, then the search moves on to the next node.
            foreach (XmlNode controlnode in controlsstate.ChildNodes)
            {
                foreach (Control c in this.Controls)
                {
                    assigned = false;
                    if (c is ControlPanel)
                    {
                        foreach (Control c2 in c.Controls)
                        {
                            assigned = setProperty(c2, controlnode);
                            if (assigned)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        assigned = setProperty(c, controlnode);
                    }
                    if (assigned)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the name matches, even if no property could be set, so the caller
        /// stops searching. Properties that are missing, have no static Parse(string), or fail to
        /// parse are skipped silently.
        /// </summary>
        private bool setProperty(Control c, XmlNode controlnode)
        {
            if (c.Name == controlnode.Name)
            {
                foreach (XmlNode prop in controlnode.ChildNodes)
                {
                    try
                    {
                        PropertyInfo pi = c.GetType().GetProperty(prop.Name);
                        
                        // InnerText is always a string, so this branch catches string properties;
                        // others are converted with the type's Parse, e.g. "42" into an int.
                        if (pi.PropertyType == prop.InnerText.GetType())
                        {
                            pi.SetValue(c, prop.InnerText, null);
                        }
                        else
                        {
                            if (pi.PropertyType.GetMethod("Parse", new Type[] { typeof(string) }) != null)
                            {
                                MethodInfo mi = pi.PropertyType.GetMethod("Parse", new Type[] { typeof(string) });
                                object o = mi.Invoke(null, new object[] { prop.InnerText });
                                pi.SetValue(c, o, null);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Messages are ignored unless the PageControl name attribute equals this.Name.
        /// </summary>
        protected delegate void UpdateUserControlsDelegate(string defaultsxml);

        //The UI elements within the current concrete control can call this method via 
        //their relevant events (like a click on a clear solvents button) in the most 
        //appropriate way for the control - this method is therefore flexible enough to be 
        //the receiver of messages from all feasible natures of interaction with the user.
        public void UpdateUserControls(string controlsxml)
        {
            if (string.IsNullOrEmpty(controlsxml))
            {
                return;
            }
            //farm out properties to child controls specified in XML
            string currentcontrolname = ""; 

            // Load TextReader with xml Panel Message to Parse.
            System.IO.TextReader tr = new System.IO.StringReader(controlsxml) ;

            //load reader from messagestring
            XmlReader messagereader = XmlReader.Create(tr);  

            // Jump to the <PageControl> element.
            messagereader.ReadToFollowing("PageControl");

            //check attribute
            currentcontrolname = messagereader.GetAttribute("name");
            
            //Exit if controlname doesn't match this one
            if (currentcontrolname != this.Name)
            {
                //release and exit for the sake of neatness
                messagereader.Close(); 
                return;
            }

            //     <PageControl name="name">
            //        <Control name="ctrlname">
            //            <Property name="name">value</Property>
            //                ..
            messagereader.Read(); //start element PageControl
            // Relies on the XML having no whitespace between elements; a whitespace node ends the
            // loop early.
            while (messagereader.Name == "Control")
            {
                string controlname = messagereader.GetAttribute("name");
                // If no child matches, c stays null and every property throws inside the try and
                // is skipped, but the reader still advances.
                Control c = null;
                //see if this propertyname matches any controlname
                for (int i = 0; i < this.Controls.Count; i++)
                {
                    if (this.Controls[i] is ControlPanel)
                    {
                        for (int j = 0; j < this.Controls[i].Controls.Count; j++)
                        {
                            if (controlname == this.Controls[i].Controls[j].Name)
                            {
                                c = this.Controls[i].Controls[j];
                                break;
                            }
                        }
                    }
                    else
                    {
                        if (controlname == this.Controls[i].Name)
                        {
                            c = this.Controls[i];
                        }
                    }
                    if (c != null)
                    {
                        break;
                    }
                }
                messagereader.Read(); //first in control element instance child
                while (messagereader.Name == "Property")
                {
                    string propname = "";
                    string value = "";
                    propname = messagereader.GetAttribute("name");
                    // ReadElementContentAsString moves the reader past the Property element, which
                    // is what advances this loop.
                    value = messagereader.ReadElementContentAsString();
                    try
                    {
                        PropertyInfo pi = c.GetType().GetProperty(propname);
                        
                        if (pi.PropertyType == typeof(string))
                        {
                            pi.SetValue(c, value, null);
                        }
                        else
                        {
                            if (pi.PropertyType.GetMethod("Parse", new Type[] { typeof(string) }) != null)
                            {
                                MethodInfo mi = pi.PropertyType.GetMethod("Parse", new Type[] { typeof(string) });
                                object o = mi.Invoke(null, new object[] { value });
                                pi.SetValue(c, o, null);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                messagereader.ReadEndElement(); //end element
            }
            messagereader.Close();
        }
        #endregion

        public virtual bool InitializeDefaults()
        {
            return true; //assume nothing to do
        }
        #region polling updates

        private delegate void UpdateControlsDelegate(object statusXMLNode);
        /// <summary>
        /// Subclasses must override; the base throws, which the polling loop counts as an error, so
        /// polling stops after five tries and reports a connection error.
        /// </summary>
        public virtual void instrumentSpecificUpdate(ref XmlNode xn)
        {
            throw new NotImplementedException();
        }

        public bool Updating
        {
            get 
            {
                return _Updating;
            }
            set
            {
                // Starting only when not already updating keeps a second thread from being created
                // for the same control.
                if (value)
                {
                    if (!_Updating)
                    {
                        updateStopTrigger = false;
                        updateThread = new Thread(UpdateThreadMethod);
                        updateThread.Priority = ThreadPriority.Lowest;
                        updateThread.IsBackground = true;
                        updateThread.Start();
                    }
                }
                else
                {
                    // Asks the loop to stop, then waits up to 3 s for the thread to release the
                    // mutex before aborting it.
                    updateStopTrigger = true;
                    Thread.Sleep(100);
                    if(!updateMutex.WaitOne(3000, false))
                    {
                        updateThread.Abort();
                        updateThread = null;
                    }
                    else
                    {
                        updateMutex.ReleaseMutex();
                    }
                }
                _Updating = value;
            }
        }

        private void UpdateThreadMethod()
        {
            try
            {
                 // A zero timeout makes a second thread quit at once if another already holds the
                 // mutex.
                 if(updateMutex.WaitOne(0, false))
                {
                    int errortimes = 0;
                    // Five failures in a row end polling and are reported as a connection error;
                    // a successful pass sets errortimes back to 0.
                    while (!updateStopTrigger && errortimes < 5)
                    {
                        try
                        {
                            if (!defaultsInitialized)
                            {
                                try
                                {
                                    // Retried on every pass until InitializeDefaults returns true.
                                    defaultsInitialized = InitializeDefaults();
                                }
                                catch
                                {
                                    defaultsInitialized = false;
                                }

                            }
                            //instrumentSpecificUpdate returns the XmlDocumentElement that is a node 
                            //from <SystemStatus> and its children.

                            //added XmlNode reference parameter to instrumentSpecificUpdate so that 
                            //xn can be assigned from the returned SystemStatus and child nodes 
                            //in case status is insufficient.
                            XmlNode xn = null;
                            instrumentSpecificUpdate(ref xn);

                            //control update
                            if (xn != null)
                            {
                                if (this.InvokeRequired)
                                {
                                    // Waits until the UI thread has applied the status, so updates
                                    // never overlap, but no longer once a stop is asked for: the
                                    // UI thread may then be in the Updating setter, waiting for
                                    // this loop to end.
                                    IAsyncResult update = this.BeginInvoke(new UpdateControlsDelegate(UpdateControls), new object[] { xn });
                                    while (!update.AsyncWaitHandle.WaitOne(100, false) && !updateStopTrigger) { }
                                    if (update.IsCompleted)
                                        this.EndInvoke(update);
                                }
                                else
                                {
                                    UpdateControls(xn);
                                }
                            }

                            errortimes = 0;
                            Thread.Sleep(CONTROL_REFRESH_TIME);
                        }
                        catch (Exception)
                        {
                            Thread.Sleep(CONTROL_REFRESH_TIME);
                            errortimes++;
                        }
                    }
                    if (errortimes == 5)
                        HandleConnectionError(StandardResources.GetString("StatusMsg_ConnectionError"));
                    _Updating = false;
                    updateMutex.ReleaseMutex();
                }
            }
            catch (Exception)
            {
                _Updating = false;
                updateMutex.ReleaseMutex();
                HandleConnectionError(StandardResources.GetString("StatusMsg_ConnectionError"));
            }
        }


        #endregion
        #endregion
    }
}

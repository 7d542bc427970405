/*
 * Status strip with an LED image and a message for the most urgent instrument condition.
 * InitializeSystem takes the instrument IDs and the plugin list built by MainForm. Setting
 * Updating to true starts a low-priority background thread that polls each plugin's ShortStatus,
 * picks the lowest nonzero priority and refreshes the LED, text and colour every UpdateInterval
 * milliseconds. The thread never touches controls directly: each setter re-queues itself on the UI
 * thread, and a mutex marks the running loop so that a stop can wait for it and a duplicate thread
 * exits.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Reflection;
using System.Threading;
using System.Globalization;
using System.IO;
namespace ElveZa
{
    public class SystemStatusBar : System.Windows.Forms.UserControl, CompactUtilities.IUpdatingControl
    {
        /// <summary>
        /// One delegate per setter signature, so BeginInvoke can call the same setter again on the
        /// UI thread.
        /// </summary>
        private delegate void ColorParameterDelegate(Color value);

        private delegate void CSParameterDelegate(CompactUtilities.IInstrumentPageInterface value);

        private delegate void StringParameterDelegate(string value);

        private delegate void LEDStateParameterDelegate(CompactUtilities.LEDState value);

        private string[] systemInstruments;

        private Assembly assmCompactUtilities;

        private Stream imgStream;

        /// <summary>
        /// Set by the Updating setter; the loop checks it once per pass and ends after the current
        /// pass.
        /// </summary>
        private bool updateStopTrigger;

        private Thread updateThread;

        // Mutex for completion of updating
        private Mutex updateMutex = new Mutex();

        private CompactUtilities.CurrentStatus lastCurrentStatus;

        private string resSystemOK = Resources.GetString("SysStatusBar_SystemOK");

        private ArrayList instrumentInterfaces;


        private bool _Updating;

        /// <summary>
        /// Pause in milliseconds between update passes. The default of 2000 fits inside the 3000 ms
        /// the stop path waits.
        /// </summary>
        private int _UpdateInterval = 2000;

        private IContainer components;

        private ControllerPictureBox pbox_SystemLED;

        private Label lbl_SystemStatus;

        public int UpdateInterval
        {
            get
            {
                return this._UpdateInterval;
            }
            set
            {
                this._UpdateInterval = value;
            }
        }

        /// <summary>
        /// Reads the ID of each Instrument under the system's Instruments element and keeps a
        /// reference to MainForm.InstrumentInterfaces. It must run after that list is built and
        /// before Updating is set, because the update thread enumerates the list.
        /// </summary>
        public void InitializeSystem(XmlNode systemnode)
        {
            try
            {
                XmlNodeList tXNL = systemnode["Instruments"].GetElementsByTagName("Instrument");
                this.systemInstruments = new string[tXNL.Count];
                for (int i = 0; i < this.systemInstruments.Length; i++)
                {
                    this.systemInstruments[i] = tXNL.Item(i)["ID"].InnerText;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            this.instrumentInterfaces = MainForm.InstrumentInterfaces;
        }

        public SystemStatusBar()
        {
            try
            {
                this.InitializeComponent();
                // The LED images are embedded resources of this assembly, loaded from the
                // directory MainForm resolved before this control was created.
                this.assmCompactUtilities = Assembly.LoadFrom(Path.Combine(MainForm.CurrentDirectory, "CompactUtilities.dll"));
                this.SetSystemLED(CompactUtilities.LEDState.Off);
                // Starts with the Off LED and empty text until the first update pass.
                this.StatusChange(string.Empty);

                // hack for Korean fonts
                if (CultureInfo.CurrentCulture.Name.StartsWith("ko"))
                    this.lbl_SystemStatus.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 10F, System.Drawing.FontStyle.Bold);
            }
            catch (Exception e)
            {
            }
        }

        private void UpdateThreadMethod()
        {
            try
            {
                // A zero timeout lets only one loop run: a second thread that cannot take the
                // mutex returns at once.
                if (this.updateMutex.WaitOne(0, false))
                {
                    CompactUtilities.CurrentStatus tPriorityCS = default(CompactUtilities.CurrentStatus);

                    // Only reads every plugin once; the value kept here is overwritten below.
                    foreach (CompactUtilities.IInstrumentPageInterface tii in this.instrumentInterfaces)
                    {
                        tPriorityCS = tii.ShortStatus;
                    }

                    // Startup wait: for up to 15 seconds, while any plugin reports a priority from
                    // 1 to 99 with a message ending in a colon, the thread sleeps one second and
                    // polls again.
                    DateTime waitTime = DateTime.Now.AddSeconds(15);
                    bool triggered = false;
                    do
                    {
                        triggered = true;
                        foreach (CompactUtilities.IInstrumentPageInterface tii in instrumentInterfaces)
                        {
                            tPriorityCS = tii.ShortStatus;
                            if ((tPriorityCS.Priority != 0) && (tPriorityCS.Message != null) &&
                                    (tPriorityCS.Priority < 100) && tPriorityCS.Message.EndsWith(":"))
                            {
                                // 100 is the highest priority level for InstrumentOperable
                                Thread.Sleep(1000);
                                triggered = false;
                                break;
                            }
                        }
                        if (waitTime.CompareTo(DateTime.Now) < 0)
                        {
                            break;
                        }
                    }
                    while (!triggered);

                    // Lower nonzero numbers are more urgent, and 0 is ignored. For example,
                    // statuses 250, 40 and 0 give 40, which is below 100, so the LED flashes red
                    // with red text. A best of 250 gives a green LED with navy text. If every
                    // status is 0, the 1000000000 start value remains and the localized OK text
                    // shows in white.
                    while (!this.updateStopTrigger)
                    {
                        // Determine which priority to display (loop)
                        // Get latest CurrentStatus
                        tPriorityCS.Message = string.Empty;
                        tPriorityCS.Priority = 1000000000;
                        foreach (CompactUtilities.IInstrumentPageInterface tii in this.instrumentInterfaces)
                        {
                            Thread.Sleep(0);  // This enables this thread to do context switching
                            CompactUtilities.CurrentStatus tCS = tii.ShortStatus;
                            if (tCS.Priority < tPriorityCS.Priority && (tCS.Priority != 0))
                            {
                                tPriorityCS = tCS;
                            }
                        }

                        // Determine LED status
                        if (tPriorityCS.Priority < 100)
                        {
                            this.SetSystemLED(CompactUtilities.LEDState.FlashingRed);
                            this.ColorChange(Color.Red);
                            this.StatusChange(tPriorityCS.Message);
                        }
                        else if (tPriorityCS.Priority < 1000)
                        {
                            this.SetSystemLED(CompactUtilities.LEDState.Green);
                            this.ColorChange(Color.Navy);
                            this.StatusChange(tPriorityCS.Message);
                        }
                        else
                        {
                            this.SetSystemLED(CompactUtilities.LEDState.Green);
                            this.ColorChange(Color.White);
                            this.StatusChange(this.resSystemOK);
                        }

                        System.Threading.Thread.Sleep(this._UpdateInterval);
                    }

                    // Clearing _Updating lets the next MainForm tick start a new thread.
                    this._Updating = false;
                    this.updateMutex.ReleaseMutex();
                }
            }
            catch (Exception ex)
            {
                // The same cleanup runs on any exception, so a failed pass also ends the loop and
                // frees the mutex.
                this._Updating = false;
                this.updateMutex.ReleaseMutex();
            }
        }

        public bool Updating
        {
            get
            {
                return this._Updating;
            }
            set
            {
                try
                {
                    // Setting the same value again does nothing, so only a change starts or stops
                    // the thread.
                    if (this._Updating != value)
                    {
                        if (value)
                        {
                            this._Updating = true;
                            this.updateStopTrigger = false;
                            this.updateThread = new Thread(new ThreadStart(this.UpdateThreadMethod));
                            // Lowest priority keeps polling from slowing the UI, and as a
                            // background thread it does not keep the process alive.
                            this.updateThread.Priority = ThreadPriority.Lowest;
                            this.updateThread.IsBackground = true;
                            this.updateThread.Start();
                        }
                        else
                        {
                            this.updateStopTrigger = true;
                            System.Threading.Thread.Sleep(100);
                            // Waits up to three seconds for the loop to finish its pass and
                            // release the mutex, and aborts the thread if it does not.
                            if (this.updateMutex.WaitOne(3000, false))
                            {
                                this.updateMutex.ReleaseMutex();
                            }
                            else
                            {
                                this.updateThread.Abort();
                                this.updateThread = null;
                            }
                        }
                        this._Updating = value;
                    }
                }
                catch (Exception ex)
                {
                    // On failure the stop trigger is cleared and _Updating keeps its old value.
                    this.updateStopTrigger = false;
                }
            }
        }

        private void StatusChange(string text)
        {
            // When called from the update thread, it queues itself on the UI thread and returns,
            // so the text changes later, in order with the other queued setters.
            if (this.lbl_SystemStatus.InvokeRequired)
            {
                this.BeginInvoke(new SystemStatusBar.StringParameterDelegate(this.StatusChange), new object[]
				{
					text
				});
                return;
            }
            this.lbl_SystemStatus.Text = text;
        }

        private void ColorChange(Color c)
        {
            if (this.lbl_SystemStatus.InvokeRequired)
            {
                this.BeginInvoke(new SystemStatusBar.ColorParameterDelegate(this.ColorChange), new object[]
				{
					c
				});
                return;
            }
            this.lbl_SystemStatus.ForeColor = c;
        }

        private void SetSystemLED(CompactUtilities.LEDState ls)
        {
            try
            {
                if (this.pbox_SystemLED.InvokeRequired)
                {
                    this.BeginInvoke(new SystemStatusBar.LEDStateParameterDelegate(this.SetSystemLED), new object[]
					{
						ls
					});
                    return;
                }
                // Images are cached in the picture box under the LEDState value, so each GIF is
                // read from resources only once; any unlisted state falls back to the Off image.
                if (this.pbox_SystemLED.ReferenceValueExists((int)ls))
                {
                    this.pbox_SystemLED.SetImage((int)ls);
                }
                else
                {
                    string fileName = "";
                    switch (ls)
                    {
                        case CompactUtilities.LEDState.Off:
                            fileName = "HH_BigOffLED.gif";
                            break;

                        case CompactUtilities.LEDState.Green:
                            fileName = "HH_BigGreenLED.gif";
                            break;

                        case CompactUtilities.LEDState.FlashingGreen:
                            fileName = "HH_BigGreenFlashingLED.gif";
                            break;

                        case CompactUtilities.LEDState.Red:
                            fileName = "HH_BigRedLED.gif";
                            break;

                        case CompactUtilities.LEDState.FlashingRed:
                            fileName = "HH_BigRedFlashingLED.gif";
                            break;

                        default:
                            fileName = "HH_BigOffLED.gif";
                            break;
                    }
                    // The resource name is the images namespace followed by the file name chosen
                    // above.
                    this.imgStream = this.assmCompactUtilities.GetManifestResourceStream("ElveZa.Images." + fileName);
                    Image tImage = new Bitmap(this.imgStream);
                    this.pbox_SystemLED.SetImage((int)ls, tImage);
                }                
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SystemStatusBar));
            this.lbl_SystemStatus = new System.Windows.Forms.Label();
            this.pbox_SystemLED = new ElveZa.ControllerPictureBox(this.components);
            this.SuspendLayout();
            // 
            // lbl_SystemStatus
            // 
            resources.ApplyResources(this.lbl_SystemStatus, "lbl_SystemStatus");
            this.lbl_SystemStatus.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(180)))), ((int)(((byte)(200)))), ((int)(((byte)(222)))));
            this.lbl_SystemStatus.ForeColor = System.Drawing.Color.Red;
            this.lbl_SystemStatus.Name = "lbl_SystemStatus";
            // 
            // pbox_SystemLED
            // 
            this.pbox_SystemLED.BackColor = System.Drawing.Color.Navy;
            resources.ApplyResources(this.pbox_SystemLED, "pbox_SystemLED");
            this.pbox_SystemLED.Name = "pbox_SystemLED";
            this.pbox_SystemLED.TransparencyColor = System.Drawing.Color.White;
            this.pbox_SystemLED.TransparencyEnabled = true;
            // 
            // SystemStatusBar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Navy;
            this.Controls.Add(this.lbl_SystemStatus);
            this.Controls.Add(this.pbox_SystemLED);
            this.ForeColor = System.Drawing.Color.Black;
            this.Name = "SystemStatusBar";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);

        }
    }

}

/*
 * Shows one chromatography system's status page and hosts the pump, autosampler and column manager
 * panels that match its configured instruments. InitializeSystem must run first: it reads the
 * instrument list, picks panel types from the other loaded assemblies (or falls back to the
 * built-in panels), puts them into the placeholder slots and wires the autosampler's run-time
 * events. After that, UpdateControls and instrumentSpecificUpdate bring in status and detector
 * data, and the UI-thread helpers redraw run progress, injections remaining and the lamp selector.
 * Offline and exclusive flags are kept in static fields, so every instance and every reader shares
 * one set.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using System.Xml;
using System.Drawing;

namespace ElveZa
{
	public class SystemControl : CompactUtilities.UpdatingPageControl 
	{
		/// <summary>
		/// Abbreviations of the configured instruments, filled by InitializeSystem; the entry at
		/// each index pairs with the same index in systemInstrumentIDs.
		/// </summary>
		List<String> systemInstruments = new List<string>();
		/// <summary>
		/// Instrument IDs in the same order as systemInstruments, so IndexOf on the abbreviation
		/// finds the matching ID.
		/// </summary>
		List<String> systemInstrumentIDs = new List<string>();
	    private const string SYSTEM_INSTRUMENT_NAME = "DALLENOR System";  

		/// <summary>
		/// Panels chosen by InitializeSystem; each stays null when no loaded type matches and no
		/// fallback applies.
		/// </summary>
		public APumpComponent pumpComponent;
		public AAutoSamplerComponent autosamplerComponent;
		public AColumnManagerComponent columnmanagerComponent;

		private System.ComponentModel.IContainer components;
		private ControllerReadbackLabel cl_InjectsRemaining;
		private ControllerPictureBox controllerPictureBox1;
		private ControllerSelectorLabel csl_LampState;
		private ControllerLabel cl_Title;
		private ControllerLabel cl_LampState;
		private ControllerReadbackLabel crl_InjectsRemaining;
		private ControlRunTime crt_RunTime;
		/// <summary>
		/// Layout slots only: InitializeSystem copies their size, location and tab position onto
		/// the real panels and then removes them from Controls.
		/// </summary>
		private SMSystemControl bsmSystemControl1;
		private SMSystemControl smSystemControl1;

		/// <summary>
		/// Constructor
		/// </summary>
		public SystemControl()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Static, so one page's UpdateControls call sets the values every instance and every
		/// caller of the getters sees; only UpdateControls writes them.
		/// </summary>
		private static bool _IsSMOffline;
		private static bool _IsBSMOffline;
		private static bool _IsCMOffline;
		private static bool _IsDetectorsOffline;
		private static bool _IsSMExclusive;
		private static bool _IsBSMExclusive;
		private static bool _IsCMExclusive;
		private static bool _IsDetectorsExclusive;

		public static bool IsSMOffline
		{
			get { return _IsSMOffline; }
		}

		public static bool IsBSMOffline
		{
			get { return _IsBSMOffline; }
		}

		public static bool IsCMOffline
		{
			get { return _IsCMOffline; }
		}

		public static bool IsDetectorsOffline
		{
			get { return _IsDetectorsOffline; }
		}

		public static bool IsSMExclusive
		{
			get { return _IsSMExclusive; }
		}

		public static bool IsBSMExclusive
		{
			get { return _IsBSMExclusive; }
		}

		public static bool IsCMExclusive
		{
			get { return _IsCMExclusive; }
		}

		public static bool IsDetectorsExclusive
		{
			get { return _IsDetectorsExclusive; }
		}

		/// <summary>
        /// Event handler for LampState value being changes.
        /// </summary>
		private void csl_LampState_ValueChanged(object sender, ControllerSelectorLabel.ValueEventArgs e)
        {
            bool lampState;

            // The selector's second item (value 1) switches the lamps on; the first switches
            // them off.
            lampState = e.Value == 1;

            SystemInterface.InstrumentControl.SetLamps(SystemName, lampState);
        }

        private void cl_Title_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Measures the title in trial fonts until it fits in 95% of the label width,
                // trying first to drop bold at the same size and then shrinking by half a point at
                // a time. For example, a 200 px label allows 190 px: bold text at 210 px becomes
                // regular, and if it still measures 195 px the next try is 0.5 pt smaller, and the
                // first try that fits is assigned.
                Graphics titleGraphics = CreateGraphics();
                float delta = 0;
                while (cl_Title.Font.Size - delta > 3)
                {
                    Font fitFont = new Font(cl_Title.Font.Name, cl_Title.Font.Size - delta, cl_Title.Font.Style);
                    if (titleGraphics.MeasureString(cl_Title.Text, fitFont).Width > cl_Title.Width*0.95)
                    {
                        fitFont.Dispose();
                        if (cl_Title.Font.Style == FontStyle.Bold)
                        {
                            cl_Title.Font = new System.Drawing.Font(cl_Title.Font.Name
                                , cl_Title.Font.Size
                                , FontStyle.Regular);
                        }
                        else
                        {
                            delta += 0.5f;
                        }
                    }
                    else
                    {
                        cl_Title.Font = fitFont;
                        break;
                    }
                }
                titleGraphics.Dispose();
            }
            catch { }
        }

		/// <summary>
		/// Provides an Autosampler Core (SM or BSM or CM) model specific instance of a pump
		/// and autosampler compoment for use by the general system component to display pump and
		/// autosampler information/controls.
		/// </summary>
		/// <param name="systemnode"></param>
		public override void InitializeSystem(XmlNode systemnode)
		{
			// The base call comes first; the method then reads the instrument list and SystemName,
			// which the base call provides.
			base.InitializeSystem(systemnode);

			// Only Instrument children count, and each must hold Abbv and ID elements, or the
			// lookup throws.
			foreach (XmlNode node in systemnode["Instruments"].ChildNodes)
			{
				if (node.Name == "Instrument")
				{
					systemInstruments.Add(node["Abbv"].InnerText);
					systemInstrumentIDs.Add(node["ID"].InnerText);
				}
			}
			this.cl_Title.Text = SystemName;
			
            APumpComponent pComponent = null;
			IdentityInfo pcDallenorInfo = null;
			AAutoSamplerComponent aComponent = null;
            IdentityInfo aDallenorInfo = null;
			AColumnManagerComponent cmComponent = null;
			IdentityInfo cmDallenorInfo = null;
			// Scans every type in the other loaded assemblies, creating an instance of each
			// subclass of the three panel bases; a candidate is taken only when its assembly's
			// IdentityInfo is valid and names one of this system's instruments.
			foreach (var item in CompactUtilities.BaseForm.LoadedAssemblies.Values)
			{
				AssemblyName aName = item.GetName();
				if (aName.Name != this.GetType().Assembly.GetName().Name)
				{
					Type[] types = item.GetTypes();
					foreach (Type type in types)
					{
						if (type.IsSubclassOf(typeof(APumpComponent)))
						{
							pComponent = Activator.CreateInstance(type) as APumpComponent;

							pcDallenorInfo = new IdentityInfo(item);

							if (pComponent != null && pcDallenorInfo != null && pcDallenorInfo.IsValid && systemInstruments.Contains(pcDallenorInfo.InstrumentType))
							{
								//if pumpComponent want it to be a core bsm or sm (not including a cm integration
								if (pumpComponent == null || pumpComponent.Name.IndexOf("Core") >= 0)
								{
									pumpComponent = pComponent;
									if (pumpComponent.Name.IndexOf("Core") < 0)
									{
										break;
									}
								}
							}
						}

						//if type is AUTOSAMPLERCOMPONENT
						else if (type.IsSubclassOf(typeof(AAutoSamplerComponent)))
						{
							aComponent = Activator.CreateInstance(type) as AAutoSamplerComponent;

							aDallenorInfo = new IdentityInfo(item);

							if (aComponent != null && aDallenorInfo != null && aDallenorInfo.IsValid && systemInstruments.Contains(aDallenorInfo.InstrumentType))
							{
                                if (autosamplerComponent == null || autosamplerComponent.Name.IndexOf("Core") >= 0)
								{
									//this is the primary for SM
									autosamplerComponent = aComponent;

									if (autosamplerComponent.Name.IndexOf("Core") < 0)
									{
										break;
									}
								}
							}
						}

						else if (type.IsSubclassOf(typeof(AColumnManagerComponent)))
						{
							cmComponent = Activator.CreateInstance(type) as AColumnManagerComponent;
							cmDallenorInfo = new IdentityInfo(item);
							if (cmComponent != null && cmDallenorInfo != null && cmDallenorInfo.IsValid && systemInstruments.Contains(cmDallenorInfo.InstrumentType))
							{
								if (this.columnmanagerComponent == null || this.columnmanagerComponent.Name.IndexOf("Core") >= 0)
								{
									columnmanagerComponent = cmComponent;
									if (this.columnmanagerComponent.Name.IndexOf("Core") < 0)
									{
										break;
									}
								}
							}
						}
					}
				}
			}
			// The placeholders are taken out here, but their size, location and tab index are
			// still read below.
			Controls.Remove(this.bsmSystemControl1);
			Controls.Remove(this.smSystemControl1);
			// No loaded pump type matched, so a BSM in the instrument list gets the built-in
			// BSMSystemControl with the ID found at the same index.
			if (this.pumpComponent == null)//has no bsm model (core or otherwise)
			{
				if (this.systemInstruments.Contains("ACQ-BSM"))//this system has a BSM
				{
					//has to use the Core BSM as primary pump
					pumpComponent = new BSMSystemControl();
					pumpComponent.InstrumentID = this.systemInstrumentIDs[this.systemInstruments.IndexOf("ACQ-BSM")];
				}

			}
			if (pumpComponent != null)
			{
				pumpComponent.Name = "pumpControl";
				pumpComponent.Size = this.bsmSystemControl1.Size;
				pumpComponent.Location = this.bsmSystemControl1.Location;
				pumpComponent.ControlTabIndex = this.bsmSystemControl1.ControlTabIndex;
				this.Controls.Add(pumpComponent);
			}
			// Same fallback for the autosampler, using the ACQ-SM entry.
			if (this.autosamplerComponent == null)
			{
				if (this.systemInstruments.Contains("ACQ-SM"))
				{
					autosamplerComponent = new SMSystemControl();
					autosamplerComponent.InstrumentID = this.systemInstrumentIDs[this.systemInstruments.IndexOf("ACQ-SM")];
				}
			}
			if (autosamplerComponent != null)
			{
				autosamplerComponent.Name = "autosamplerControl";
				autosamplerComponent.Size = this.smSystemControl1.Size;
				autosamplerComponent.Location = this.smSystemControl1.Location;
				autosamplerComponent.ControlTabIndex = this.smSystemControl1.ControlTabIndex;

				// The run-time and injection displays are driven only through these subscriptions,
				// so without an autosampler panel they are never updated.
				this.autosamplerComponent.TheRuntimeInfo.EnabledChanged += new EventHandler(TheRuntimeInfo_EnabledChanged);
				this.autosamplerComponent.TheRuntimeInfo.ValueChanged += new EventHandler(TheRuntimeInfo_ValueChanged);
				this.autosamplerComponent.TheRuntimeInfo.InjectionsRemainingChanged += new EventHandler(TheRuntimeInfo_InjectionsRemainingChanged);
				this.Controls.Add(autosamplerComponent);
			}
			// The column manager fallback is a CMSystemControl sized to the autosampler width and
			// only 25 px high, placed in the autosampler slot and brought to the front.
			if (this.columnmanagerComponent == null)
			{
				//from controller we know if there is a column manager (we don't know what type, e.g. which fluidics
				if (this.systemInstruments.Contains("ACQ-CM"))
				{
					//set a dummy column manager control up and the fluidics information below will set the real one appropriately later
					this.columnmanagerComponent = new CMSystemControl();
					this.columnmanagerComponent.InstrumentID = this.systemInstrumentIDs[this.systemInstruments.IndexOf("ACQ-CM")];
				}
			}
			if (this.columnmanagerComponent != null)
			{
				//This is just a placeholder approximate size until we get the official fluidics information
				this.columnmanagerComponent.Name = "columnmanagerControl";
				this.columnmanagerComponent.Size = new System.Drawing.Size(this.smSystemControl1.Size.Width, 25);
				this.columnmanagerComponent.Location = this.smSystemControl1.Location;
				this.columnmanagerComponent.ControlTabIndex = this.smSystemControl1.ControlTabIndex;

				// The column manager takes the autosampler's tab row, so the autosampler and the
				// lamp selector each move down one row.
				this.csl_LampState.ControlTabIndex = new Point(this.csl_LampState.ControlTabIndex.X, this.csl_LampState.ControlTabIndex.Y + 1);
				if (this.autosamplerComponent != null)
				{
					this.autosamplerComponent.ControlTabIndex = new Point(this.autosamplerComponent.ControlTabIndex.X, this.autosamplerComponent.ControlTabIndex.Y + 1);
					// ForceHideCM is set on the autosampler panel because the separate column
					// manager panel is shown above it.
					this.autosamplerComponent.ForceHideCM = true;
				}
				this.Controls.Add(this.columnmanagerComponent);
				this.columnmanagerComponent.BringToFront();
			}
			// Updating is switched on only after every panel has been added and the base has
			// initialized.
			base.Initialize();
			if (pumpComponent != null) pumpComponent.Updating = true;
			if (autosamplerComponent != null) autosamplerComponent.Updating = true;
			if (this.columnmanagerComponent != null) columnmanagerComponent.Updating = true;
		}

		void TheRuntimeInfo_InjectionsRemainingChanged(object sender, EventArgs e)
		{
			this.setInjectsRemaining();
		}

		private void setInjectsRemaining()
		{
			// Called from the runtime-info event on any thread, so the call is posted to the UI
			// thread and the same method runs again there.
			if (crl_InjectsRemaining.InvokeRequired)
			{
				this.crl_InjectsRemaining.BeginInvoke(new voidDelegate(setInjectsRemaining));
			}
			else
			{
				// A count of 3 shows both labels with the text 3; zero or less hides them both.
				if (autosamplerComponent.TheRuntimeInfo.InjectionsRemaining > 0)
				{
					cl_InjectsRemaining.Visible = true;
					crl_InjectsRemaining.Visible = true;
					crl_InjectsRemaining.Text = autosamplerComponent.TheRuntimeInfo.InjectionsRemaining.ToString();
				}
				else
				{
					cl_InjectsRemaining.Visible = false;
					crl_InjectsRemaining.Visible = false;
				}
			}
		}

		void TheRuntimeInfo_ValueChanged(object sender, EventArgs e)
		{
			this.setRuntime();
		}

		private void setRuntime()
		{
			if (crt_RunTime.InvokeRequired)
			{
				this.crt_RunTime.BeginInvoke(new voidDelegate(setRuntime));
			}
			else
			{
				// Values are copied only while the bar is visible, so a hidden bar keeps its last
				// values until the next ValueChanged after it is shown.
				if (crt_RunTime.Visible)
				{
					crt_RunTime.CurrentValue = autosamplerComponent.TheRuntimeInfo.Value;
					crt_RunTime.MinimumValue = autosamplerComponent.TheRuntimeInfo.StartTime;
					crt_RunTime.MaximumValue = autosamplerComponent.TheRuntimeInfo.EndTime;
				}
			}
		}

		void TheRuntimeInfo_EnabledChanged(object sender, EventArgs e)
		{
			this.setRuntimeEnabled();
		}

		private void setRuntimeEnabled()
		{
			if (crt_RunTime.InvokeRequired)
			{
				this.crt_RunTime.BeginInvoke(new voidDelegate(setRuntimeEnabled));
			}
			else
			{
				// The run-time bar and the picture box are always shown in turn, one visible while
				// the other is hidden.
				crt_RunTime.Visible = autosamplerComponent.TheRuntimeInfo.Enabled;
				controllerPictureBox1.Visible = !autosamplerComponent.TheRuntimeInfo.Enabled;
			}
		}

		/// <summary>
		/// Initializes the controls on this page to the default values returned from the 
		/// controller.
		/// </summary>
		/// <returns>True if successful, otherwise false.</returns>
		public override bool InitializeDefaults()
		{
			string s;
			bool rt_val;

			//note system name is static in CompactUtilities so will be same for every page in this form 
			try
			{
				// gets the XML defaults from the controller
				s = SystemInterface.InstrumentControl.GetPageControlDefaultsXml(SystemName, "SystemControl");
				// Invoke waits for the update to finish, so an exception from the controller call
				// or from UpdateUserControls makes the method return false.
				if (this.InvokeRequired) this.Invoke(new UpdateUserControlsDelegate(this.UpdateUserControls), new object[] { s });
				else this.UpdateUserControls(s);

				rt_val = true;
			}
			catch
			{
				rt_val = false;
			}
			return rt_val;
		}

		/// <summary>
		/// Method to update pump/autosampler specific controls that do not fit into the
		/// standard status XML either because the information cannot be put into XML or the
		/// information has not been put into XML.
		/// </summary>
		/// <param name="xn">Status XML</param>
		public override void instrumentSpecificUpdate(ref System.Xml.XmlNode xn)
		{
			// Detector data comes from a separate controller call, and a null or empty reply
			// leaves the detector controls unchanged.
			string detectorInfo = SystemInterface.InstrumentControl.GetDetectorsInfo(SystemName);
			if (!string.IsNullOrEmpty(detectorInfo))
			{
				updateDetectors(detectorInfo);
			}

			// The page status goes back through xn to UpdateControls; the lamp selector follows
			// the detector data above, so its empty entry in the status is dropped.
			string status = SystemInterface.InstrumentControl.GetControlStatusXml(SystemName);
			if (!string.IsNullOrEmpty(status))
			{
				XmlDocument statusXml = new XmlDocument();
				statusXml.LoadXml(status);
				XmlNode lampNode = statusXml.DocumentElement["Page"]["ControlsState"]["csl_LampState"];
				if (lampNode != null)
				{
					lampNode.ParentNode.RemoveChild(lampNode);
				}
				xn = statusXml;
			}
		}

		delegate void stringDelegate(string xml);
		delegate void voidDelegate();
		/// <summary>
		/// Invokable method called to update detectors associated controls with
		/// timestamps that have no other representation in any other xml.
		/// </summary>
		/// <param name="xml"></param>
		private void updateDetectors(string xml)
		{

			// If this is called from another thread then too bad.. it's going to throw, so invoke the delegate
			if(this.InvokeRequired)
			{
				BeginInvoke(new stringDelegate(this.updateDetectors),new object[] {xml});
				return;
			}

			try
			{
				using (XmlReader reader = XmlReader.Create(new System.IO.StringReader(xml)))
				{
					// After HasDetectors, each ReadElementContentAsString takes the next element
					// whatever its name, so the controller must send the six values in exactly
					// this order.
					reader.ReadToFollowing("HasDetectors");
					bool hasDetectors = Boolean.Parse(reader.ReadElementContentAsString());
					if (!hasDetectors)
					{
						// No Detectors here... Hide the lamp controls readbacks etc.
						cl_LampState.Visible = false;
						csl_LampState.Visible = false;
						return;
					}

					bool backLightOn = Boolean.Parse(reader.ReadElementContentAsString());
					int lampState = Int32.Parse(reader.ReadElementContentAsString());
					string lampStateName = reader.ReadElementContentAsString();
					bool isOffline = Boolean.Parse(reader.ReadElementContentAsString());
					bool isExclusive = Boolean.Parse(reader.ReadElementContentAsString());

					// Every value is parsed before any control changes, so a bad value is only
					// logged and the selector keeps its previous state.
					cl_LampState.Visible = true;
					csl_LampState.Visible = true;
					csl_LampState.Exclusive = isExclusive;
					csl_LampState.Offline = isOffline;
					// State 0 is off; lighting, warming up and on (1-3) show the On item.
					csl_LampState.Selection = (lampState == 0) ? 0 : 1;
					if (!string.IsNullOrEmpty(lampStateName))
					{
						csl_LampState.Text = lampStateName;
					}
				}
			}
			catch (System.Exception ex)
			{
				System.Diagnostics.Debug.WriteLine("SystemControl Error,: not an XML type: " + ex.ToString());
				return;
			}
		}

		/// <summary>
		/// Method to update general status controls for both pump and autosampler.
		/// of the pump.
		/// </summary>
		/// <param name="statusXMLNode">The status XML Node from which the GeneralStatus can be queried.</param>
		public override void UpdateControls(Object statusXMLNode)
		{
			// Only XmlDocument input whose first child names this control is handled; anything
			// else is ignored.
			XmlDocument statusXmlNode = statusXMLNode as XmlDocument;
			if (statusXmlNode == null)
			{
				return;
			}
			if (statusXmlNode.DocumentElement.FirstChild["Name"].InnerText != this.Name)
			{
				return;
			}
			XmlNode genStatus = statusXmlNode.DocumentElement.FirstChild["GeneralStatus"];
			bool offline = false;
			bool exclusive = false;
			// An empty Offline or Exclusive element counts as false; a value other than true or
			// false makes Boolean.Parse throw.
			if (genStatus["Offline"].InnerText != null && genStatus["Offline"].InnerText != "")
			{
				offline = Boolean.Parse(genStatus["Offline"].InnerText);
			}
			if (genStatus["Exclusive"].InnerText != null && genStatus["Exclusive"].InnerText != "")
			{
				exclusive = Boolean.Parse(genStatus["Exclusive"].InnerText);
			}

			// The system-wide values are copied to the CM, SM and BSM flags before the base
			// update. The detector flags are not reset here and keep whatever was last parsed.
			_IsCMOffline = _IsSMOffline = _IsBSMOffline = offline;
			_IsCMExclusive = _IsSMExclusive = _IsBSMExclusive = exclusive;

			//this takes care of setting the xml based status controls
			base.UpdateControls(statusXMLNode);

			// Per-module elements are read only when the system is neither offline nor exclusive;
			// each one is optional and overrides the flag set above.
			if (!offline && !exclusive)
			{
				if (genStatus["SMExclusive"] != null && genStatus["SMExclusive"].InnerText != "")
				{
					_IsSMExclusive = Boolean.Parse(genStatus["SMExclusive"].InnerText);
				}
				if (genStatus["BSMExclusive"] != null && genStatus["BSMExclusive"].InnerText != "")
				{
					_IsBSMExclusive = Boolean.Parse(genStatus["BSMExclusive"].InnerText);
				}

				if (genStatus["CMExclusive"] != null && genStatus["CMExclusive"].InnerText != "")
				{
					_IsCMExclusive = Boolean.Parse(genStatus["CMExclusive"].InnerText);
				}

				if (genStatus["DetectorsExclusive"] != null && genStatus["DetectorsExclusive"].InnerText != "")
				{
					_IsDetectorsExclusive = Boolean.Parse(genStatus["DetectorsExclusive"].InnerText);
				}

				if (genStatus["SMOffline"] != null && genStatus["SMOffline"].InnerText != "")
				{
					_IsSMOffline = Boolean.Parse(genStatus["SMOffline"].InnerText);
				}
				if (genStatus["BSMOffline"] != null && genStatus["BSMOffline"].InnerText != "")
				{
					_IsBSMOffline = Boolean.Parse(genStatus["BSMOffline"].InnerText);
				}
				if (genStatus["CMOffline"] != null && genStatus["CMOffline"].InnerText != "")
				{
					_IsCMOffline = Boolean.Parse(genStatus["CMOffline"].InnerText);
				}
				if (genStatus["DetectorsOffline"] != null && genStatus["DetectorsOffline"].InnerText != "")
				{
					_IsDetectorsOffline = Boolean.Parse(genStatus["DetectorsOffline"].InnerText);
				}

				if (this.Visible)
				{
					// Exclusive takes precedence over offline. In those two branches the other
					// selector flag is left as it was, and both are cleared only when neither
					// applies.
					if (_IsDetectorsExclusive)
					{
						csl_LampState.Exclusive = true;
					}
					else if (_IsDetectorsOffline)
					{
						csl_LampState.Offline = true;
					}
					else
					{
						csl_LampState.Exclusive = false;
						csl_LampState.Offline = false;
					}
				}
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the child controls and wires the lamp selector's ValueChanged and the title's
		/// TextChanged. The lamp selector gets its two entries from resources and starts at
		/// selection 0, and the two SMSystemControl instances serve only as layout slots for
		/// InitializeSystem.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SystemControl));
			this.cl_InjectsRemaining = new ControllerReadbackLabel(this.components);
			this.controllerPictureBox1 = new ControllerPictureBox(this.components);
			this.csl_LampState = new ControllerSelectorLabel(this.components);
			this.cl_Title = new ControllerLabel(this.components);
			this.cl_LampState = new ControllerLabel(this.components);
			this.crl_InjectsRemaining = new ControllerReadbackLabel(this.components);
			this.crt_RunTime = new ControlRunTime();
			this.bsmSystemControl1 = new SMSystemControl();
			this.smSystemControl1 = new SMSystemControl();
			((System.ComponentModel.ISupportInitialize)(this.controllerPictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// cl_InjectsRemaining
			// 
			this.cl_InjectsRemaining.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);
			this.cl_InjectsRemaining.BackStyle = BackgroundStyleType.Solid;
			resources.ApplyResources(this.cl_InjectsRemaining, "cl_InjectsRemaining");
			this.cl_InjectsRemaining.FontStyle = FontStyleType.Label;
			this.cl_InjectsRemaining.Name = "cl_InjectsRemaining";
			this.cl_InjectsRemaining.UpdateText = true;
			// 
			// controllerPictureBox1
			// 
			resources.ApplyResources(this.controllerPictureBox1, "controllerPictureBox1");
			this.controllerPictureBox1.Name = "controllerPictureBox1";
			this.controllerPictureBox1.TransparencyColor = System.Drawing.Color.White;
			this.controllerPictureBox1.TransparencyEnabled = true;
			// 
			// csl_LampState
			// 
			this.csl_LampState.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);
			this.csl_LampState.BackStyle = BackgroundStyleType.Solid;
			this.csl_LampState.ControlTabIndex = new System.Drawing.Point(0, 2);
			resources.ApplyResources(this.csl_LampState, "csl_LampState");
			this.csl_LampState.FontStyle = FontStyleType.Selector;
			this.csl_LampState.Items.Add(resources.GetString("csl_LampState.Items"));
			this.csl_LampState.Items.Add(resources.GetString("csl_LampState.Items1"));
			this.csl_LampState.Name = "csl_LampState";
			this.csl_LampState.Selection = 0;
			this.csl_LampState.UpdateText = true;
			this.csl_LampState.ValueChanged += new ControllerSelectorLabel.ValueChangedEventHandler(this.csl_LampState_ValueChanged);
			// 
			// cl_Title
			// 
			this.cl_Title.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);
			this.cl_Title.BackStyle = BackgroundStyleType.Solid;
			resources.ApplyResources(this.cl_Title, "cl_Title");
			this.cl_Title.FontStyle = FontStyleType.Title;
			this.cl_Title.Name = "cl_Title";
			this.cl_Title.TextChanged += new System.EventHandler(this.cl_Title_TextChanged);
			// 
			// cl_LampState
			// 
			this.cl_LampState.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);
			this.cl_LampState.BackStyle = BackgroundStyleType.Solid;
			resources.ApplyResources(this.cl_LampState, "cl_LampState");
			this.cl_LampState.FontStyle = FontStyleType.Label;
			this.cl_LampState.Name = "cl_LampState";
			// 
			// crl_InjectsRemaining
			// 
			this.crl_InjectsRemaining.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);
			this.crl_InjectsRemaining.BackStyle = BackgroundStyleType.Solid;
			resources.ApplyResources(this.crl_InjectsRemaining, "crl_InjectsRemaining");
			this.crl_InjectsRemaining.FontStyle = FontStyleType.Readback;
			this.crl_InjectsRemaining.Name = "crl_InjectsRemaining";
			this.crl_InjectsRemaining.UpdateText = true;
			// 
			// crt_RunTime
			// 
			this.crt_RunTime.BackFillColor = System.Drawing.Color.FromArgb(213, 223, 238);
			this.crt_RunTime.BackStyle = BackgroundStyleType.Solid;
			this.crt_RunTime.Completed = false;
			this.crt_RunTime.CurrentValue = 0.5;
			this.crt_RunTime.DecimalPlaces = 1;
			resources.ApplyResources(this.crt_RunTime, "crt_RunTime");
			this.crt_RunTime.FontStyle = FontStyleType.Readback;
			this.crt_RunTime.FrontFillColor = System.Drawing.Color.Silver;
			this.crt_RunTime.MaximumValue = 1D;
			this.crt_RunTime.MinimumValue = 0D;
			this.crt_RunTime.Name = "crt_RunTime";
			this.crt_RunTime.ShowExtents = true;
			this.crt_RunTime.TabStop = false;
			this.crt_RunTime.Unbounded = false;
			this.crt_RunTime.Units = "";
			// 
			// bsmSystemControl1
			// 
			this.bsmSystemControl1.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);
			this.bsmSystemControl1.ControlTabIndex = new System.Drawing.Point(0, 0);
			this.bsmSystemControl1.Editing = false;
			this.bsmSystemControl1.Error = true;
			this.bsmSystemControl1.Exclusive = false;
			this.bsmSystemControl1.ForceHideCM = false;
			this.bsmSystemControl1.InstrumentID = "";
			this.bsmSystemControl1.IsLastActionEscape = false;
			resources.ApplyResources(this.bsmSystemControl1, "bsmSystemControl1");
			this.bsmSystemControl1.Name = "bsmSystemControl1";
			this.bsmSystemControl1.Offline = false;
			this.bsmSystemControl1.StatusMessage = "";
			this.bsmSystemControl1.Updating = false;
			this.bsmSystemControl1.Value = "False";
			// 
			// smSystemControl1
			// 
			this.smSystemControl1.BackColor = System.Drawing.Color.FromArgb(213, 223, 238);
			this.smSystemControl1.ControlTabIndex = new System.Drawing.Point(0, 1);
			this.smSystemControl1.Editing = false;
			this.smSystemControl1.Error = true;
			this.smSystemControl1.Exclusive = false;
			this.smSystemControl1.ForceHideCM = false;
			this.smSystemControl1.InstrumentID = "";
			this.smSystemControl1.IsLastActionEscape = false;
			resources.ApplyResources(this.smSystemControl1, "smSystemControl1");
			this.smSystemControl1.Name = "smSystemControl1";
			this.smSystemControl1.Offline = false;
			this.smSystemControl1.StatusMessage = "";
			this.smSystemControl1.Updating = false;
			this.smSystemControl1.Value = "False";
			// 
			// SystemControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.smSystemControl1);
			this.Controls.Add(this.bsmSystemControl1);
			this.Controls.Add(this.crt_RunTime);
			this.Controls.Add(this.crl_InjectsRemaining);
			this.Controls.Add(this.cl_LampState);
			this.Controls.Add(this.cl_Title);
			this.Controls.Add(this.csl_LampState);
			this.Controls.Add(this.controllerPictureBox1);
			this.Controls.Add(this.cl_InjectsRemaining);
			this.Name = "SystemControl";
			resources.ApplyResources(this, "$this");
			((System.ComponentModel.ISupportInitialize)(this.controllerPictureBox1)).EndInit();
			this.ResumeLayout(false);
		}
	}
}

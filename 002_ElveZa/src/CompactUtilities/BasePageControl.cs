using System;
using System.Windows.Forms;
using System.Xml;
using System.Reflection;


namespace ElveZa.CompactUtilities
{
    /// <summary>
    /// This is the base derived from the UserControl to the following function: 
    /// provides the ability to switch between active and passive states and handles access to controls 
    /// as appropriate to the state of the component
    /// </summary>
    public class BasePageControl : BaseQVGADallenorControl
    {
        private bool _Offline = false;
        private bool _Exclusive = false;
        private bool _Editing = false;
        private bool _IsLastActionEscape = false;

        /// <summary>
        /// Offline mode determines whether the user can interact with the user interface of the Intelli-Tune client
        /// </summary>
        public bool Offline
        {
            get { return this._Offline; }
            set
            {
                if (this._Offline != value)
                {
                    this._Offline = value;

                    // Called only when the value really changes, so setting the same value again
                    // does not walk the control tree.
                    setOffline(this._Offline);
                }
            }
        }

        private delegate void boolDelegate(bool offline);

        private void setOffline(bool offline)
        {
            // Child controls must be changed on the UI thread; a call from another thread is
            // marshalled there synchronously and re-enters this method.
            if (InvokeRequired)
            {
                boolDelegate s = new boolDelegate(setOffline);
                object[] o = new object[] { offline };
                Invoke(s, o);
            }
            else
            {
                foreach (Control cc in Controls)
                {
                    //if the child is a SQVGADallenorControl then it handles its own offline state
                    if (!(cc is BaseQVGADallenorControl))
                    {
                        // The field is read rather than the parameter; after Invoke both hold the
                        // same value.
                        SetChildrenOffline(cc, null, _Offline);
                    }
                }
            }
        }
        
        /// <summary>
        /// Exclusive mode determines whether the user can interact with the user interface of the Intelli-Tune client
        /// </summary>
        public bool Exclusive
        {
            get { return this._Exclusive; }
            set
            {
                if (this._Exclusive != value)
                {
                    this._Exclusive = value;
                    
                    // Unlike Offline, Exclusive recurses into every child, including
                    // BaseQVGADallenorControl ones.
                    foreach (Control cc in Controls)
                    {
                        SetChildrenExclusive(cc, null, _Exclusive);
                    }
                }
            }
        }

        /// <summary>
        /// Editing mode determines whether the user can interact with the user interface of the Intelli-Tune client
        /// </summary>
        public virtual bool Editing
        {
            get { return this._Editing; }
            set
            {
                // Stores the flag only; no child control is updated here.
                this._Editing = value;
            }
        }

        public bool IsLastActionEscape
        {
            get { return _IsLastActionEscape; }
            set { _IsLastActionEscape = value; }
        }

        public virtual void ApplyChanges() {
            // The parameterless overload always passes true for acknowledge.
            ApplyChanges(true);
        }

        public virtual void ApplyChanges(bool acknowledge)
        {
        }

        /// <summary>
        /// Update the values in the user controls on this page using the values in the specified xml
        /// </summary>
        /// <param name="controlsxml">Xml containing the control values to update to</param>
        public void UpdateUserControls(string controlsxml)
        {
            // Create an Xml reader settings instance with conformance set to allow multiple 'roots'
            XmlReaderSettings readersettings = new XmlReaderSettings();
            // Fragment conformance lets the reader accept a string with several top-level
            // elements, such as more than one PageControl, without throwing.
            readersettings.ConformanceLevel = ConformanceLevel.Fragment;

            // Create an Xml reader from the string and reader settings
            XmlReader reader = XmlReader.Create(new System.IO.StringReader(controlsxml), readersettings);

            // Move onto name attribute of the pagecontrol element
            reader.ReadToFollowing("PageControl");
            string pageName = reader.GetAttribute("name");
            // Move onto first child node - control element or eof element
            reader.Read();
            // Look for control elements until the end of the pagecontrol element 
            while (reader.Name == "Control")
            {
                string name = reader.GetAttribute("name");
                
                // Find the specified Control on this page
                Control ctrl = null;
                // The search goes only one level into Panel children; a control nested deeper, or
                // inside a non-Panel container, is not found, ctrl stays null and its properties
                // are read past without being set.
                for (int c=0; c<Controls.Count; c++)
                {
                    if (Controls[c] is Panel)
                    {
                        for (int p = 0; p < Controls[c].Controls.Count; p++)
                        {
                            // Inside a Panel the first match wins and the outer loop stops; when
                            // two controls share a name, the earlier one in Controls order is
                            // used.
                            if (name == Controls[c].Controls[p].Name)
                            {
                                ctrl = Controls[c].Controls[p];
                                break;
                            }
                        }
                    }
                    else
                        if (name == Controls[c].Name)
                            ctrl = Controls[c];

                    if (ctrl != null)
                        break;
                }

                reader.Read(); // Read onto next child element - property element
                // ReadElementContentAsString moves the reader past the Property end tag, so this
                // loop advances without an explicit Read.
                while (reader.Name == "Property")
                {
                    string propertyName = "";
                    string propertyValue = "";

                    propertyName = reader.GetAttribute("name");
                    // Move to next descendent node
                    propertyValue = reader.ReadElementContentAsString();
                    if (ctrl == null)
                        continue;

                    // Set property on control
                    PropertyInfo property = ctrl.GetType().GetProperty(propertyName);
                    // String properties take the text as is; other types need a public static
                    // Parse(string), e.g. "True" through bool.Parse or "12" through int.Parse.
                    if (property.PropertyType == typeof(string))
                    {
                        property.SetValue(ctrl, propertyValue, null);
                    }
                    else
                    {
                        // A property type with no Parse(string) is skipped silently and keeps its
                        // current value.
                        if(property.PropertyType.GetMethod("Parse", new Type[] {typeof(string)}) != null)
                        {
                            //  Assume static parse method exists
                            MethodInfo methodParse = property.PropertyType.GetMethod("Parse", new Type[] { typeof(string) });
                            object parsedValue = methodParse.Invoke(null, new object[] { propertyValue });
                            property.SetValue(ctrl, parsedValue, null);
                        }
                    }
                }
                // This consumes the Control end tag, leaving the reader on the next sibling for
                // the outer loop test.
                reader.ReadEndElement(); // Read onto the end control element
            }
             
            reader.Close();           
        }

        /// <summary>
        /// Sets the children editing.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="module">The module.</param>
        /// <param name="sw">if set to <c>true</c> [sw].</param>
        protected void SetChildrenEditing(Control node, string module, bool sw)
        {
            // Only a null module applies the state; any non-null module still recurses but changes
            // nothing.
            if (node is IWritableControl && module == null)
            {
                ((IWritableControl)node).Editing = sw;
                // Invalidate makes the control repaint to show the new state.
                node.Invalidate();
            }

            foreach (Control cc in node.Controls)
            {
                SetChildrenEditing(cc, module, sw);
            }
        }
        /// <summary>
        /// Sets the children offline.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="module">The module.</param>
        /// <param name="sw">if set to <c>true</c> [sw].</param>
        protected void SetChildrenOffline(Control node, string module, bool sw)
        {
            if (node is IStatusControl && module == null)
            {
                ((IStatusControl)node).Offline = sw;
                node.Invalidate();
            }


            foreach (Control cc in node.Controls)
            {
                //Ignore those that are SQVGADallenorControls as they are handling their own offline state
                //this is to prevent recursion.
                if (!(cc is BaseQVGADallenorControl))
                {
                    SetChildrenOffline(cc, module, sw);
                }
            }
        }

        /// <summary>
        /// Sets the children exclusive.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="module">The module.</param>
        /// <param name="sw">if set to <c>true</c> [sw].</param>
        protected void SetChildrenExclusive(Control node, string module, bool sw)
        {
            if (node is IStatusControl && module == null)
            {
                ((IStatusControl)node).Exclusive = sw;
                node.Invalidate();
            }

            foreach (Control cc in node.Controls)
            {
                SetChildrenExclusive(cc, module, sw);
            }
        }
        
    }

    
}

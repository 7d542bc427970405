/*
 * Exposes instrument-system operations as ASMX web methods. Each method passes its arguments
 * unchanged to a remoted SystemCom object and returns that object's result. The proxy comes from
 * the BaseInstrCom override, which also stores it in the com field that every web method reads. No
 * method here checks or changes its inputs.
 */
using System.Web.Services;
using System.Web.Services.Protocols;

namespace ElveZa
{

    // ******************************************************************************************
    // *	class SystemService
    // *
    // ******************************************************************************************

    public class SystemService : InstrWebControl
    {
        public SystemService()
        {
        }
	
        /// <summary>
        /// The XML string is built by the remote object and returned exactly as received.
        /// </summary>
        [WebMethod]
        public string GetControlStatusXml( string systemname )
        {
            return com.GetControlStatusXml(systemname);
        }

        [WebMethod]
        public string GetDefaultControlsXml( string systemname )
        {
            return com.GetDefaultControlsXml(systemname);
        }

        [WebMethod]
        public string GetStartupXml( string systemname, string instrumentID)
        {
            return com.GetStartupXml(systemname, instrumentID);
        }

        [WebMethod]
        public string GetDetectorsInfo( string systemname )
        {
            return com.GetDetectorsInfo(systemname);
        }

        /// <summary>
        /// The setters run on the server before the reply goes back (a one-way method would never
        /// run there under Mono); a client proxy may still send them one-way and not wait. The
        /// device object logs failures in the instrument service and reports none to the caller.
        /// </summary>
        [WebMethod]
        public void SetLamps( string systemname, bool on )
        {
            com.SetLamps(systemname, on);
        }

        [WebMethod]
        public void StopPump( string systemname )
        {
            com.StopPump(systemname);
        }

        [WebMethod]
        public void SetColumnTemp( string systemname, float setpoint )
        {
            // The setpoint goes through with no range check on this side.
            com.SetColumnTemp(systemname, setpoint);			
        }

        [WebMethod]
        public void SetSampleTemp( string systemname, float setpoint )
        {
            com.SetSampleTemp(systemname, setpoint);
        }

        [WebMethod]
        public void SetFlowParameters( string systemname, float flowRate, float compositionA, float compositionB, int solventA, int solventB)
        {
            // All six values are passed positionally, so their order must match the SystemCom
            // method's parameter order.
            com.SetFlowParameters(systemname, flowRate, compositionA, compositionB, solventA, solventB);
        }

        [WebMethod]
        public void SystemPrep( string systemname, int solventlines )
        {
            com.SystemPrep(systemname, solventlines);
        }

        [WebMethod]
        public string GetSMStatusXml( string systemname )
        {
            return com.GetSMStatusXml(systemname);
        }

        [WebMethod]
        public bool SystemStartup( string systemname, string controlsxml )
        {
            // The bool comes straight from the remote call.
            return com.SystemStartup(systemname, controlsxml);
        }

        protected override InstrCom BaseInstrCom
        {
            get
            {
                // Activator.GetObject builds a client proxy for the SystemCom object published
                // over TCP on the local machine without contacting it yet. Each read of this
                // property makes a new proxy and replaces the one held in com.
                com = (SystemCom)System.Activator.GetObject
                    (typeof (SystemCom), "Tcp://localhost:8584/SystemCom");
                return com;
            }
        }

        /// <summary>
        /// This stays null until BaseInstrCom is read, so the web methods depend on that getter
        /// having run first in this instance.
        /// </summary>
        private SystemCom com;
    }
}

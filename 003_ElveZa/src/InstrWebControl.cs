using System.Web.Services;

namespace ElveZa
{
    /// <summary>
    /// Web-service base of a device: the device web service names its device object in BaseInstrCom,
    /// and the InstrCom methods every device has are put on SOAP here, over that object. An ASMX
    /// object is made anew for each request, so the device object is read when it is made.
    /// </summary>
    public abstract class InstrWebControl : BaseWebControl
    {
        private InstrCom instrCom;

        protected InstrWebControl()
        {
            instrCom = BaseInstrCom;
        }

        protected abstract InstrCom BaseInstrCom
        {
            get;
        }

        [WebMethod]
        public string GetPageControlDefaultsXml(string systemname, string pagecontrolname)
        {
            return instrCom.GetPageControlDefaultsXml(systemname, pagecontrolname);
        }

        [WebMethod]
        public string GetConfigXml(string id)
        {
            return instrCom.GetConfigXml(id);
        }

        [WebMethod]
        public string GetIInstrumentBaseProperties(string systemname, string instrumentid)
        {
            return instrCom.GetIInstrumentBaseProperties(systemname, instrumentid);
        }

        [WebMethod]
        public string GetInstrumentStatusXml(string systemname, string instrumentid)
        {
            return instrCom.GetInstrumentStatusXml(systemname, instrumentid);
        }
    }
}

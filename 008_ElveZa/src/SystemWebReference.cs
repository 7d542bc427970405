/*
 * SOAP client proxy of the System web service (System.asmx, 009 SystemService with the methods of
 * its base InstrWebControl), in the form the framework's wsdl tool writes one. The service declares
 * no namespace, so its messages use http://tempuri.org/. SystemInterface sets Url to the host the
 * console was given. The setters (SetLamps, StopPump, SetColumnTemp, SetSampleTemp,
 * SetFlowParameters, SystemPrep) are sent one-way: the console doesn't wait for them.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;

namespace ElveZa.SystemWebReference
{
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "SystemServiceSoap", Namespace = "http://tempuri.org/")]
    public partial class SystemService : SoapHttpClientProtocol
    {
        /// <summary>
        /// A SOAP client for the System web service. Each method calls the service's operation of
        /// the same name through SoapHttpClientProtocol.Invoke, passing its arguments in an object
        /// array in the order they are declared. The request-response methods read the first
        /// element of the returned array and cast it to their return type. The one-way methods
        /// (marked OneWay = true) send the request and read no reply. Any caller that does not set
        /// Url uses the local default address.
        /// </summary>
        public SystemService()
        {
            // This is only a default. Until Url is replaced, every call goes to the local web
            // server.
            this.Url = "http://localhost/ICSWebServices/System.asmx";
        }

        [SoapDocumentMethod("http://tempuri.org/GetControlStatusXml", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string GetControlStatusXml(string systemname)
        {
            // Invoke finds the attributes of the method that has this name and pairs the values in
            // the array with that method's parameters by position. results[0] is the single value
            // unwrapped from the response element.
            object[] results = this.Invoke("GetControlStatusXml", new object[] { systemname });
            return ((string)(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/GetStartupXml", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string GetStartupXml(string systemname, string instrumentID)
        {
            // The order must match the parameter list, system name first and instrument ID second.
            // Two strings that are swapped are still valid, so the server would look up the wrong
            // names and give no error.
            object[] results = this.Invoke("GetStartupXml", new object[] { systemname, instrumentID });
            return ((string)(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/GetDetectorsInfo", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string GetDetectorsInfo(string systemname)
        {
            // This is the same pattern with only the system name. The returned string is whatever
            // text the service gives, unchanged.
            object[] results = this.Invoke("GetDetectorsInfo", new object[] { systemname });
            return ((string)(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/SetLamps", RequestNamespace = "http://tempuri.org/", OneWay = true, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void SetLamps(string systemname, bool on)
        {
            // Because of OneWay, Invoke returns once the request has been accepted. It gives no
            // return value, and the caller is not told of an error the server raises while it
            // handles the call.
            this.Invoke("SetLamps", new object[] { systemname, on });
        }

        [SoapDocumentMethod("http://tempuri.org/StopPump", RequestNamespace = "http://tempuri.org/", OneWay = true, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void StopPump(string systemname)
        {
            // This is a one-way call with only the system name, so the console cannot confirm that
            // the pump stopped.
            this.Invoke("StopPump", new object[] { systemname });
        }

        [SoapDocumentMethod("http://tempuri.org/SetColumnTemp", RequestNamespace = "http://tempuri.org/", OneWay = true, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void SetColumnTemp(string systemname, float setpoint)
        {
            // The setpoint is written as an xsd:float. The proxy checks no range and leaves any
            // range check to the service.
            this.Invoke("SetColumnTemp", new object[] { systemname, setpoint });
        }

        [SoapDocumentMethod("http://tempuri.org/SetSampleTemp", RequestNamespace = "http://tempuri.org/", OneWay = true, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void SetSampleTemp(string systemname, float setpoint)
        {
            // This is a one-way call like SetColumnTemp, and the server handles the sample
            // setpoint in the same way.
            this.Invoke("SetSampleTemp", new object[] { systemname, setpoint });
        }

        [SoapDocumentMethod("http://tempuri.org/SetFlowParameters", RequestNamespace = "http://tempuri.org/", OneWay = true, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void SetFlowParameters(string systemname, float flowRate, float compositionA, float compositionB, int solventA, int solventB)
        {
            // The six values are matched to the parameters by position. If compositionA and
            // compositionB are swapped, or solventA and solventB, the request is still valid, but
            // the server gets the wrong values.
            this.Invoke("SetFlowParameters", new object[] { systemname, flowRate, compositionA, compositionB, solventA, solventB });
        }

        [SoapDocumentMethod("http://tempuri.org/SystemPrep", RequestNamespace = "http://tempuri.org/", OneWay = true, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void SystemPrep(string systemname, int solventlines)
        {
            // solventlines is sent as a plain int, one-way. The proxy leaves its meaning to the
            // service.
            this.Invoke("SystemPrep", new object[] { systemname, solventlines });
        }

        [SoapDocumentMethod("http://tempuri.org/SystemStartup", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool SystemStartup(string systemname, string controlsxml)
        {
            // The single result is unboxed to bool. This call is not one-way, so the caller waits
            // for the server's answer to the startup request.
            object[] results = this.Invoke("SystemStartup", new object[] { systemname, controlsxml });
            return ((bool)(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/GetPageControlDefaultsXml", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string GetPageControlDefaultsXml(string systemname, string pagecontrolname)
        {
            // The page control name goes second, after the system name, to select which defaults
            // the service returns.
            object[] results = this.Invoke("GetPageControlDefaultsXml", new object[] { systemname, pagecontrolname });
            return ((string)(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/GetConfigXml", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string GetConfigXml(string id)
        {
            // This is the only call that takes just an id and no system name.
            object[] results = this.Invoke("GetConfigXml", new object[] { id });
            return ((string)(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/GetIInstrumentBaseProperties", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string GetIInstrumentBaseProperties(string systemname, string instrumentid)
        {
            // The call takes the system name and the instrument ID, and returns the service's
            // string unchanged.
            object[] results = this.Invoke("GetIInstrumentBaseProperties", new object[] { systemname, instrumentid });
            return ((string)(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/GetInstrumentStatusXml", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string GetInstrumentStatusXml(string systemname, string instrumentid)
        {
            // This has the same arguments as GetIInstrumentBaseProperties. It asks for the
            // instrument's status XML rather than its properties.
            object[] results = this.Invoke("GetInstrumentStatusXml", new object[] { systemname, instrumentid });
            return ((string)(results[0]));
        }
    }
}

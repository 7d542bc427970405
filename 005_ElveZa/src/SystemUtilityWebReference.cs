/*
 * SOAP client proxy of the SystemUtility web service (SystemUtility.asmx), in the form the
 * framework's wsdl tool writes one. The service declares no namespace, so its messages use
 * http://tempuri.org/. MainForm sets Url to the host read from the registry.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace ElveZa.SystemUtilityWebReference
{
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "SystemUtilityServiceSoap", Namespace = "http://tempuri.org/")]
    public partial class SystemUtilityService : SoapHttpClientProtocol
    {
        /// <summary>
        /// The address set here is only a default; each call goes to whatever Url holds when Invoke
        /// runs, so a caller can point the proxy at another host after construction.
        /// </summary>
        public SystemUtilityService()
        {
            this.Url = "http://localhost/ICSWebServices/SystemUtility.asmx";
        }

        /// <summary>
        /// The action and the wrapped, literal message style must match the service's description,
        /// and the first argument given to Invoke must be the operation name, since the framework
        /// finds this attribute by that name.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/GetInstallConfig", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string GetInstallConfig()
        {
            // The returned array holds the return value at index 0; a SOAP fault from the service
            // is thrown from Invoke as a SoapException.
            object[] results = this.Invoke("GetInstallConfig", new object[0]);
            return ((string)(results[0]));
        }

        /// <summary>
        /// The base64Binary mapping makes the byte array travel as base64 text inside the XML
        /// element and decode back into bytes on return.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/GetFile", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(DataType = "base64Binary")]
        public byte[] GetFile(string filename)
        {
            // The arguments in the array are matched by position to the method's parameters, here
            // just filename.
            object[] results = this.Invoke("GetFile", new object[] { filename });
            return ((byte[])(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/GetAvailableSystems", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string GetAvailableSystems(string lccserialnumber)
        {
            object[] results = this.Invoke("GetAvailableSystems", new object[] { lccserialnumber });
            return ((string)(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/InitializeSystem", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void InitializeSystem(string lccserialnumber, string systemname)
        {
            // The operation returns nothing, so the result array from Invoke is ignored, but a
            // fault still throws.
            this.Invoke("InitializeSystem", new object[] { lccserialnumber, systemname });
        }
    }
}

/*
 * Exposes SOAP web methods that pass each call straight to a SystemUtilityCom object on the local
 * machine, reached through .NET Remoting over TCP.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace ElveZa
{
    public class SystemUtilityService : BaseWebControl
    {
        SystemUtilityCom com;

        public SystemUtilityService()
        {
            // Activator.GetObject only builds a proxy here; the remote server is first contacted
            // when a method is called.
            com = (SystemUtilityCom)Activator.GetObject(
                    typeof(SystemUtilityCom), 
    	                  "Tcp://localhost:8584/SystemUtilityCom");
        }

        [WebMethod]
        public string GetInstallConfig()
        {
            try
            {
                return com.GetInstallConfig();
            }
            catch (Exception ex)
            {
                // Failures come back as the message text, which callers cannot tell apart from
                // real config text.
                return ex.Message;
            }
        }
        
        [WebMethod]
        public byte[] GetFile(string filename)
        {
            return com.GetFile(filename);
        }

        [WebMethod]
        public string GetAvailableSystems(string lccserialnumber)
        {
            return com.GetAvailableSystems(lccserialnumber);
        }

        [WebMethod]
        [SoapDocumentMethod(OneWay = false)]
        public void InitializeSystem(string lccserialnumber, string systemname)
        {
            com.InitializeSystem(lccserialnumber, systemname);
        }
    }
}

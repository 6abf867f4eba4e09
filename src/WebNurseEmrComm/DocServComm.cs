// SOAP client proxy for the hospital server's DocServComm service.
// Operations use namespace http://tempuri.org/ and SOAPAction "http://tempuri.org/<operation>";
// the stand-in server in stubs/HospitalServer uses the same.
using System.Configuration;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;

namespace NurEmrMaintain.WebNurseEmrComm
{
    [WebServiceBinding(Name = "DocServCommSoap", Namespace = DocServComm.Ns)]
    public class DocServComm : SoapHttpClientProtocol
    {
        public const string Ns = "http://tempuri.org/";

        public DocServComm()
        {
            // No network here: this runs inside Comm's static initialiser.
            string url = ConfigurationManager.AppSettings["WebServiceUrl"];
            if (!string.IsNullOrEmpty(url))
            {
                this.Url = url;
            }
        }

        /// <summary>
        /// Calls "Class:Method" on the server with positional arguments; each argument travels as
        /// its own array element, so ^ | : and the like inside a value are kept.
        /// </summary>
        [SoapDocumentMethod(Ns + "CallMethod", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string CallMethod(string clsMth, string[] args)
        {
            object[] results = this.Invoke("CallMethod", new object[] { clsMth, args });
            return (string)results[0];
        }

        /// <summary>
        /// parr = "parr:" + each argument followed by sep. Never returns null; CommString null =
        /// no such record.
        /// </summary>
        [SoapDocumentMethod(Ns + "GetEmrData", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public LANDARENTranStream GetEmrData(string clsMth, string parr, string sep)
        {
            object[] results = this.Invoke("GetEmrData", new object[] { clsMth, parr, sep });
            LANDARENTranStream ret = (LANDARENTranStream)results[0];
            if (ret == null)
            {
                ret = new LANDARENTranStream();
            }
            return ret;
        }

        /// <summary>Saves a sub-record; parr = "code#*^#*^#*^desc#*^relname#*^comflag". "0" = ok.</summary>
        [SoapDocumentMethod(Ns + "SaveMBData", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string SaveMBData(string parr, string xml)
        {
            object[] results = this.Invoke("SaveMBData", new object[] { parr, xml });
            return (string)results[0];
        }

        /// <summary>Saves a main tree (WinTmp, PrnReport, KnowledgeStock).</summary>
        [SoapDocumentMethod(Ns + "SaveEmrMian", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string SaveEmrMian(string code, string xml)
        {
            object[] results = this.Invoke("SaveEmrMian", new object[] { code, xml });
            return (string)results[0];
        }

        /// <summary>Saves a knowledge item.</summary>
        [SoapDocumentMethod(Ns + "SaveEmrItm", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string SaveEmrItm(string code, string desc, string xml)
        {
            object[] results = this.Invoke("SaveEmrItm", new object[] { code, desc, xml });
            return (string)results[0];
        }

        /// <summary>Locations as "locid|locdesc^locid|locdesc^".</summary>
        [SoapDocumentMethod(Ns + "GetLoc", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string GetLoc()
        {
            object[] results = this.Invoke("GetLoc", new object[0]);
            return (string)results[0];
        }
    }

    /// <summary>
    /// A stream reply; CommString null = the record does not exist.
    /// </summary>
    [System.Xml.Serialization.XmlType(Namespace = DocServComm.Ns)]
    public class LANDARENTranStream
    {
        public string CommString { get; set; }
    }
}

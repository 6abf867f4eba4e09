// Stands in for the hospital server: the SOAP operations of DocServComm. Every operation hands the
// call to Methods, which looks the "class:method" name up in its table.
using System.ServiceModel;

namespace HospitalServer
{
    // Namespace and SOAPAction ("http://tempuri.org/" + operation) must match the client proxy
    // (src/WebNurseEmrComm/DocServComm.cs).
    [ServiceContract(Namespace = Ns)]
    public interface IDocServComm
    {
        public const string Ns = "http://tempuri.org/";

        // The generic call: clsMth = "Class:Method", args = the positional arguments.
        [OperationContract(Action = Ns + "CallMethod")]
        string CallMethod(string clsMth, string[] args);

        // parr = "parr:" + each argument followed by sep (the "parr:" prefix is optional).
        [OperationContract(Action = Ns + "GetEmrData")]
        LANDARENTranStream GetEmrData(string clsMth, string parr, string sep);

        [OperationContract(Action = Ns + "SaveMBData")]
        string SaveMBData(string parr, string xml);

        [OperationContract(Action = Ns + "SaveEmrMian")]
        string SaveEmrMian(string code, string xml);

        [OperationContract(Action = Ns + "SaveEmrItm")]
        string SaveEmrItm(string code, string desc, string xml);

        [OperationContract(Action = Ns + "GetLoc")]
        string GetLoc();
    }

    public class DocServCommService : IDocServComm
    {
        private const string MainComm = "web.LANDARENNurEmrMainComm:";
        private readonly Methods methods;

        public DocServCommService(Methods methods)
        {
            this.methods = methods;
        }

        public string CallMethod(string clsMth, string[] args)
        {
            return methods.Call(clsMth, args ?? new string[0]);
        }

        public LANDARENTranStream GetEmrData(string clsMth, string parr, string sep)
        {
            parr = parr ?? "";
            if (parr.StartsWith("parr:"))
            {
                parr = parr.Substring(5);
            }
            string[] args;
            if (string.IsNullOrEmpty(sep))
            {
                args = new string[] { parr };
            }
            else
            {
                if (parr.EndsWith(sep))
                {
                    parr = parr.Substring(0, parr.Length - sep.Length);
                }
                args = parr.Split(sep);
            }
            LANDARENTranStream ret = new LANDARENTranStream();
            ret.CommString = methods.Call(clsMth, args);
            return ret;
        }

        public string SaveMBData(string parr, string xml)
        {
            return methods.Call(MainComm + "SaveEmrSub", new string[] { parr, xml });
        }

        public string SaveEmrMian(string code, string xml)
        {
            return methods.Call(MainComm + "SaveEmrMian", new string[] { code, xml });
        }

        public string SaveEmrItm(string code, string desc, string xml)
        {
            return methods.Call(MainComm + "SaveEmrItm", new string[] { code, desc, xml });
        }

        public string GetLoc()
        {
            return methods.Call(MainComm + "GetLoc", new string[0]);
        }
    }

    // A stream reply; CommString null = no such record.
    public class LANDARENTranStream
    {
        public string CommString { get; set; }
    }
}

/*
 * Wraps calls to server-side classes for this maintenance tool. Most methods put their arguments
 * by position into a string array and pass it, with a server class name and method name, to
 * DataComm.getData or DataComm.getDataComm, then return the reply string unparsed. A few methods
 * hand off to Comm.DocServComm instead, and GetHospData turns its reply into a DataSet. The only
 * shared state is the static datastream, which GetZSKStream replaces on each call.
 */
using System.Data.Odbc;

namespace NurEmrMaintain.DAO
{
    /// <summary>
    /// Every member is static except GetHospData, so only that call needs an instance, which the
    /// default constructor provides.
    /// </summary>
    class NurEmrMaintainDAO
    {

        /// <summary>
        /// Holds the stream from the latest GetZSKStream call; the instance created here is
        /// replaced by the first such call.
        /// </summary>
        public static WebNurseEmrComm.LANDARENTranStream datastream = new WebNurseEmrComm.LANDARENTranStream();
        ///<summary>
        ///保存关联诊疗病种
        ///</summary>
        public static string SaveKnowLink(string locs, string kcode, string usercode)
        {
            // This method and the next four, through logon, call DataComm.getDataComm. Every other
            // DataComm call in this class uses DataComm.getData, with the same class name, method
            // name and argument array. Here the array order is locs, kcode, usercode.
            string crs = "web.LANDARENNurEmrMainComm";
            string mth = "SaveKnowLink";
            string[] strs = new string[3];
            strs[0] = locs;
            strs[1] = kcode;
            strs[2] = usercode;
            return DataComm.getDataComm(crs, mth, strs);
        }
        /// <summary>
        /// 获取科室
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string GetWard(string type)
        {
            // GetWard and GetWardComm send the same single type argument to the same server class
            // and differ only in the server method name.
            string crs = "web.LANDARENNurEmrMainComm";
            string mth = "GetWard";
            string[] strs = new string[1];
            strs[0] = type;
            return DataComm.getDataComm(crs, mth, strs);
        }
        public static string GetWardComm(string type)
        {
            string crs = "web.LANDARENNurEmrMainComm";
            string mth = "GetWardComm";
            string[] strs = new string[1];
            strs[0] = type;
            return DataComm.getDataComm(crs, mth, strs);
        }
        ///<summary>
        ///获取密码
        ///</summary>
        ///<returns></returns>
        public static string getadminpass(string type)
        {
            // Sends only the type, and the returned string is passed back as received, with no
            // parsing here.
            string crs = "web.LANDARENNurEmrMainComm";
            string mth = "getadminpass";
            string[] strs = new string[1];
            strs[0] = type;
            return DataComm.getDataComm(crs, mth, strs);
        }
        ///<summary>
        ///登录
        ///</summary>
        public static string logon(string userName, string password, string type)
        {
            // userName and password go in slots 0 and 1 and type in slot 2; swapping these
            // assignments changes which value arrives in each position.
            string crs = "web.LANDARENNurEmrMainComm";
            string mth = "logon";
            string[] strs = new string[3];
            strs[0] = userName;
            strs[1] = password;
            strs[2] = type;
            return DataComm.getDataComm(crs, mth, strs);
        }
        ///<summary>
        ///获取医院列表: Tables[0] with columns Code and Description
        ///</summary>
        public System.Data.DataSet GetHospData()
        {
            string crs = "web.LANDARENNurEmrMainComm";
            string mth = "GetHospData";
            string[] strs = new string[0];
            string ret = DataComm.getData(crs, mth, strs);
            System.Data.DataSet ds = new System.Data.DataSet();
            // The reply is the DataSet text that Comm.SplitStr reads, e.g.
            // "Hosp&Code&Description&$H01^市第一人民医院^&".
            if (ret.IndexOf('$') != -1)
            {
                // Parsing runs only when the reply contains '$', so a reply without it leaves ds
                // with no tables.
                Comm.SplitStr(ds, ret);
            }
            // Falls back to an empty Hosp table with the two expected columns, so callers can read
            // Tables[0] with Code and Description even when the reply is empty or was not parsed.
            // For example, a reply of "" gives one table with 2 columns and 0 rows. If SplitStr
            // did add tables, they are returned as built.
            if (ds.Tables.Count == 0)
            {
                System.Data.DataTable table = ds.Tables.Add("Hosp");
                table.Columns.Add("Code");
                table.Columns.Add("Description");
            }
            return ds;
        }
        /// <summary>
        /// getlockstate sends only the type, and LockNurEmr sends the type plus a state string.
        /// Both go to web.LANDARENNurEmrMainComm.
        /// </summary>
        public static string getlockstate(string type)
        {
            string crs = "web.LANDARENNurEmrMainComm";
            string mth = "getlockstate";
            string[] strs = new string[1];
            strs[0] = type;
            return DataComm.getData(crs, mth, strs);
        }
        public static string LockNurEmr(string type, string state)
        {
            string crs = "web.LANDARENNurEmrMainComm";
            string mth = "LockNurEmr";
            string[] strs = new string[2];
            strs[0] = type;
            strs[1] = state;
            return DataComm.getData(crs, mth, strs);
        }

        ///<summary>
        ///查询是否锁定编辑
        ///</summary>
        public static string isLockEmrSub(string code)
        {
            // The three edit-lock calls below all go to web.LANDARENNurEmrSubLock and are keyed by
            // the same code; only LockEmrSub also sends ip and hander.
            string crs = "web.LANDARENNurEmrSubLock";
            string mth = "isLockEmrSub";
            string[] strs = new string[1];
            strs[0] = code;
            return DataComm.getData(crs, mth, strs);
        }
        ///<summary>
        ///锁定编辑
        ///</summary>
        public static string LockEmrSub(string code, string ip, string hander)
        {
            // The array order is code, ip, hander; unLockEmrSub sends only the code, so the
            // release request carries no ip or hander.
            string crs = "web.LANDARENNurEmrSubLock";
            string mth = "LockEmrSub";
            string[] strs = new string[3];
            strs[0] = code;
            strs[1] = ip;
            strs[2] = hander;
            return DataComm.getData(crs, mth, strs);
        }
        ///<summary>
        ///释放编辑
        ///</summary>
        public static string unLockEmrSub(string code)
        {
            string crs = "web.LANDARENNurEmrSubLock";
            string mth = "unLockEmrSub";
            string[] strs = new string[1];
            strs[0] = code;
            return DataComm.getData(crs, mth, strs);
        }

        ///<summary>
        ///查询结点名称
        ///</summary>
        public static string iffoldbacked(string code)
        {
            // iffoldbacked sends only code, while getbackfoldname below adds type as its second
            // argument.
            string crs = "web.LANDARENNurEmrMainComm";
            string mth = "iffoldbacked";
            string[] strs = new string[1];
            strs[0] = code;
            return DataComm.getData(crs, mth, strs);
        }
        public static string getbackfoldname(string code, string type)
        {
            string crs = "web.LANDARENNurEmrMainComm";
            string mth = "getbackfoldname";
            string[] strs = new string[2];
            strs[0] = code;
            strs[1] = type;
            return DataComm.getData(crs, mth, strs);
        }
        ///<summary>
        ///查询
        ///</summary>
        public static string getDatabytype(string type)
        {
            string crs = "web.LANDARENNurEmrMainComm";
            string mth = "getDatabytype";
            string[] strs = new string[1];
            strs[0] = type;
            return DataComm.getData(crs, mth, strs);
        }
        /// <summary>
        /// 获取关联文本
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string GetRelPrnCode(string code)
        {
            // GetRelPrnCode and GetLableRec both call Nur.LANDARENNurChangeLableRec; GetLableRec
            // adds dep as its second argument.
            string crs = "Nur.LANDARENNurChangeLableRec";
            string mth = "GetRelPrnCode";
            string[] strs = new string[1];
            strs[0] = code;
            return DataComm.getData(crs, mth, strs);
        }
        /// <summary>
        /// 获取标签记录
        /// </summary>
        /// <param name="code"></param>
        /// <param name="dep"></param>
        /// <returns></returns>
        public static string GetLableRec(string code, string dep)
        {
            string crs = "Nur.LANDARENNurChangeLableRec";
            string mth = "GetLableRec";
            string[] strs = new string[2];
            strs[0] = code;
            strs[1] = dep;
            return DataComm.getData(crs, mth, strs);
        }
        /// <summary>
        /// SaveKn, DelKn and GetListLoc all target NurEmr.KnowledgeLoc. SaveKn sends dep, code and
        /// flag in that order, while DelKn takes a single id.
        /// </summary>
        public static string SaveKn(string dep, string code, string flag)
        {
            string crs = "NurEmr.KnowledgeLoc";
            string mth = "SaveKn";
            string[] strs = new string[3];
            strs[0] = dep;
            strs[1] = code;
            strs[2] = flag;
            return DataComm.getData(crs, mth, strs);
        }
        public static string DelKn(string id)
        {
            string crs = "NurEmr.KnowledgeLoc";
            string mth = "DelKn";
            string[] strs = new string[1];
            strs[0] = id;
            return DataComm.getData(crs, mth, strs);
        }
        //Nur.LANDARENNurseRecSet
        public static string getSet1(string KCode)
        {
            // getSet1 and RecSetSave share the server class Nur.LANDARENNurseRecSet, and each
            // sends one argument.
            string crs = "Nur.LANDARENNurseRecSet";
            string mth = "getSet1";
            string[] strs = new string[1];
            strs[0] = KCode;
            return DataComm.getData(crs, mth, strs);
        }       
        public static string RecSetSave(string parr)
        {
            string crs = "Nur.LANDARENNurseRecSet";
            // The C# name differs from the server method: this calls Save on
            // Nur.LANDARENNurseRecSet.
            string mth = "Save";
            string[] strs = new string[1];
            strs[0] = parr;
            return DataComm.getData(crs, mth, strs);
        }
        /// <summary>
        /// The only call to web.DHCNUREMR in this class; it sends one code and returns the reply
        /// string.
        /// </summary>
        public static string generatorJs(string code) {
            string crs = "web.DHCNUREMR";
            string mth = "generatorJs";
            string[] strs = new string[1];
            strs[0] = code;
            return DataComm.getData(crs, mth, strs);
        
        }
        //NurEmr.KnowledgeLoc
        /// <summary>
        /// 获取关联科室
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string GetListLoc(string code)
        {
            string crs = "NurEmr.KnowledgeLoc";
            string mth = "GetListLoc";
            string[] strs = new string[1];
            strs[0] = code;
            return DataComm.getData(crs, mth, strs);
        }
        ///<summary>
        ///获取科室
        ///</summary>
        public static string GetLoc()
        {
            // Bypasses DataComm and returns Comm.DocServComm.GetLoc's result, passing no
            // arguments.
            return Comm.DocServComm.GetLoc();
        }
        //get stream
        public static string GetGenStream(string type)
        {
            // GetGenStream and GetKStream send the same type argument to
            // web.LANDARENNurEmrMainComm and differ only in the method name.
            string crs = "web.LANDARENNurEmrMainComm";
            string mth = "GetGenStream";
            string[] strs = new string[1];
            strs[0] = type;
            return DataComm.getData(crs, mth, strs);
        }
        /// <summary>
        /// getdatastreamList
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string GetKStream(string type)
        {
            string crs = "web.LANDARENNurEmrMainComm";
            string mth = "GetKStream";
            string[] strs = new string[1];
            strs[0] = type;
            return DataComm.getData(crs, mth, strs);
        }
        public static string GetZSKStream(string treename)
        {
            // Overwrites the shared static field. A caller reading datastream afterwards sees this
            // call's result until a later call replaces it.
            datastream = null;

            // Unlike the DataComm calls, the class and method are joined as "class:method", and
            // the argument goes as one "name:value!" string with "!" as the third argument. For
            // treename "T1" the string is "parr:T1!". The server method is GetZSKKStream, spelled
            // differently from this C# name.
            datastream = Comm.DocServComm.GetEmrData("web.LANDARENNurEmrMainComm:GetZSKKStream", "parr:" + treename + "!", "!");
            // Only the CommString text is returned; the whole stream object stays reachable
            // through datastream.
            return datastream.CommString;
        }
        /// <summary>
        /// 保存病历子节点
        /// </summary>
        ///<param name="parr"> 病历子节点代码</param>
        ///<param name="xmlstr"> 病历节点信息</param>
        public static string SaveEmrSub(string parr, string xmlstr)
        {
            // The three save methods below hand their code and XML text straight to
            // Comm.DocServComm and return its value unchanged. SaveEmrSub calls SaveMBData.
            string value = Comm.DocServComm.SaveMBData(parr, xmlstr);
            return value;
        }
        public static string SaveEmrMian(string code, string xmlstr)
        {
            string value = Comm.DocServComm.SaveEmrMian(code, xmlstr);
            return value;
        }        
        /// <summary>
        /// desc sits between code and xmlstr, in the same order as the Comm.DocServComm call.
        /// </summary>
        public static string SaveEmrItm(string code,string desc, string xmlstr)
        {
            string value = Comm.DocServComm.SaveEmrItm(code,desc, xmlstr);
            return value;
        }
        /// <summary>
        /// 获取知识库id
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string Getzskid(string code)
        {
            string crs = "web.LANDARENNurEmrMainComm";
            // The server method is named getZSKId, cased differently from Getzskid.
            string mth = "getZSKId";
            string[] strs = new string[1];
            strs[0] = code;
            return DataComm.getData(crs, mth, strs);
        }
        ///<summary>
        ///查询编号是否已存在
        ///</summary>
        public static string ifcodeexist(string parr)
        {
            string crs = "NurEmr.NurEmrSub";
            // The check goes through the server method GetKCode on NurEmr.NurEmrSub. The reply is
            // returned raw, so the caller decides what it means.
            string mth = "GetKCode";
            string[] strs = new string[1];
            strs[0] = parr;
            return DataComm.getData(crs, mth, strs);
        }

        ///<summary>
        /// 查询关联名称
        ///</summary>
        public static string GetRelName(string parr)
        {
            string crs = "NurEmr.NurEmrSub";
            string mth = "GetRelName";
            string[] strs = new string[1];
            strs[0] = parr;
            return DataComm.getData(crs, mth, strs);
        }

        /// <summary>
        /// 查询链接病种
        /// </summary>
        /// <param name="parr"></param>
        /// <returns></returns>
        public static string GetQueryHead(string parr)
        {
            string crs = "web.LANDARENNurEmrMainComm";
            string mth = "GetQueryHead";
            string[] strs = new string[1];
            strs[0] = parr;
            return DataComm.getData(crs, mth, strs);
        }
        /// <summary>
        /// Generic form of the one-argument calls above: the caller picks any server class and
        /// method, and parr becomes the only argument. For example, getdata1("NurEmr.NurEmrSub",
        /// "GetRelName", p) sends the same request as GetRelName(p).
        /// </summary>
        public static string getdata1(string cls,string mth, string parr)
        {
            string crs = cls;         
            string[] strs = new string[1];
            strs[0] = parr;
            return DataComm.getData(crs, mth, strs);
        }
        ///<summary>
        /// 保存 关联病种
        ///</summary>
        public static string SaveLink(string parr, string id)
        {
            string crs = "web.LANDARENNurEmrComm";
            // Calls Save on web.LANDARENNurEmrComm, a different class from the
            // web.LANDARENNurEmrMainComm used by most calls here.
            string mth = "Save";
            string[] strs = new string[2];
            strs[0] = parr;
            strs[1] = id;
            return DataComm.getData(crs, mth, strs);
        }
        ///<summary>
        /// 查询链接病种
        ///</summary>
        public static string getlinkcode(string code)
        {
            // Uses the same web.LANDARENNurEmrComm class that SaveLink calls, and sends a single
            // code.
            string crs = "web.LANDARENNurEmrComm";
            string mth = "getlinkcode";
            string[] strs = new string[1];
            strs[0] = code;
            return DataComm.getData(crs, mth, strs);
        }
        ///<summary>
        /// 设置删除标记
        ///</summary>
        public static string Setdeleteflag(string code)
        {
            // Like ifcodeexist and GetRelName, this uses NurEmr.NurEmrSub and sends only the code.
            string crs = "NurEmr.NurEmrSub";
            string mth = "Setdeleteflag";
            string[] strs = new string[1];
            strs[0] = code;
            return DataComm.getData(crs, mth, strs);
        } 
        
    }
}

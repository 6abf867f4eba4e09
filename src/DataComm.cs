using System;

namespace NurEmrMaintain
{
    /// <summary>
    /// The calls to the hospital server, all through Comm.DocServComm. Replies are never null
    /// except GetstreamData, where null means "no such record".
    /// </summary>
    static class DataComm
    {
        /// <summary>
        /// Calls method mth of server class cls; each argument is sent on its own.
        /// </summary>
        public static string getData(string cls, string mth, params string[] args)
        {
            string[] arr = new string[args == null ? 0 : args.Length];
            for (int i = 0; i < arr.Length; i++)
            {
                arr[i] = args[i] ?? "";
            }
            string ret = Comm.DocServComm.CallMethod(cls + ":" + mth, arr);
            return ret ?? "";
        }

        /// <summary>
        /// Same call as getData; kept apart because the DAO routes some methods this way.
        /// </summary>
        public static string getDataComm(string cls, string mth, params string[] args)
        {
            return getData(cls, mth, args);
        }

        /// <summary>
        /// clsMth = "Class:Method"; parr = the arguments joined with sep.
        /// </summary>
        public static string GetData(string clsMth, string parr, string sep)
        {
            string[] args;
            if (string.IsNullOrEmpty(sep))
            {
                args = new string[] { parr ?? "" };
            }
            else
            {
                args = (parr ?? "").Split(new string[] { sep }, StringSplitOptions.None);
            }
            string ret = Comm.DocServComm.CallMethod(clsMth, args);
            return ret ?? "";
        }

        /// <summary>
        /// Reads one stored stream by code; null = no such record.
        /// </summary>
        public static string GetstreamData(string code, string clsMth)
        {
            return Comm.DocServComm.GetEmrData(clsMth, "parr:" + code + "!", "!").CommString;
        }

        /// <summary>
        /// parr = "code#*^#*^#*^desc#*^relname#*^comflag". "0" = saved.
        /// </summary>
        public static string SaveEmrSub(string parr, string xml)
        {
            return Comm.DocServComm.SaveMBData(parr, xml) ?? "";
        }

        public static string SaveEmrMian(string code, string xml)
        {
            return Comm.DocServComm.SaveEmrMian(code, xml) ?? "";
        }

        /// <summary>
        /// kind = "NAME" or "DATE"; list = "|key^value|key^value".
        /// </summary>
        public static string SaveMainName(string code, string kind, string list)
        {
            return getData("web.LANDARENNurEmrMainComm", "SaveMainName", code, kind, list);
        }
    }
}

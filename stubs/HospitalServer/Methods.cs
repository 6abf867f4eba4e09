// Stands in for the hospital server: every "class:method" the client calls, in one table. Each reply
// is computed from the Store; an unknown name answers an error text.
namespace HospitalServer
{
    public class Methods
    {
        private const string Main = "web.LANDARENNurEmrMainComm:";
        private const string SubLock = "web.LANDARENNurEmrSubLock:";
        private const string Sub = "NurEmr.NurEmrSub:";
        private const string LinkArc = "NurEmr.NurEmrSubItmLinkArc:";

        private readonly Store store;
        private readonly object sync = new object();
        private readonly Dictionary<string, Func<string[], string>> table;
        // Tree name -> "1" (held) / "0"; kept in memory only.
        private readonly Dictionary<string, string> treeLocks = new Dictionary<string, string>();
        // Code -> "ip^handle" of the client editing it; kept in memory only.
        private readonly Dictionary<string, string> editLocks = new Dictionary<string, string>();

        public Methods(Store store)
        {
            this.store = store;
            table = new Dictionary<string, Func<string[], string>>
            {
                { Main + "GetGenStream", GetGenStream },
                { Main + "SaveEmrMian", SaveEmrMian },
                { Main + "iffoldbacked", IfFoldBacked },
                { Main + "getbackfoldname", GetBackFoldName },
                { Main + "SaveMainName", SaveMainName },
                { Main + "GetKStream", GetKStream },
                { Main + "SaveEmrSub", SaveEmrSub },
                { Main + "SaveMBData", SaveEmrSub },
                { Main + "getDatabytype", GetDataByType },
                { Main + "GetZSKKStream", GetZSKKStream },
                { Main + "SaveEmrItm", SaveEmrItm },
                { Main + "getZSKId", GetZSKId },
                { Main + "getlockstate", GetLockState },
                { Main + "LockNurEmr", LockNurEmr },
                { Main + "GetLoc", GetLoc },
                { Main + "SaveKnowLink", SaveKnowLink },
                { Main + "GetQueryHead", GetQueryHead },
                { Main + "GetHospData", GetHospData },
                { Main + "logon", Logon },
                { SubLock + "isLockEmrSub", IsLockEmrSub },
                { SubLock + "LockEmrSub", LockEmrSub },
                { SubLock + "unLockEmrSub", UnLockEmrSub },
                { Sub + "GetKCode", GetKCode },
                { Sub + "GetRelName", GetRelName },
                { Sub + "setWinKCode", SetWinKCode },
                { LinkArc + "NewWinKCode", NewWinKCode },
                { LinkArc + "getZSKId", GetZSKId },
                { LinkArc + "FindArc", FindArc },
                { LinkArc + "GetLinks", GetLinks },
                { LinkArc + "Save", SaveArcLink },
                { LinkArc + "Delete", DeleteArcLink },
                { "NurEmr.KnowledgeLoc:GetListLoc", GetListLoc },
                { "NurEmr.KnowledgeLoc:GetKn", GetKn },
                { "NurEmr.KnowledgeLoc:SaveKn", SaveKn },
                { "NurEmr.KnowledgeLoc:DelKn", DelKn },
                { "web.LANDARENNurEmrComm:Save", SavePrintLink },
                { "web.LANDARENNurEmrComm:getlinkcode", GetLinkCode },
                { "web.DHCMGPrintComm:GetData", GetPrintData }
            };
        }

        public string Call(string clsMth, string[] args)
        {
            Func<string[], string> f;
            if (clsMth == null || !table.TryGetValue(clsMth, out f))
            {
                return "方法不存在:" + clsMth;
            }
            lock (sync)
            {
                return f(args);
            }
        }

        private static string Arg(string[] a, int i)
        {
            return i < a.Length && a[i] != null ? a[i] : "";
        }

        // --- the three catalogues and their backups ---

        private string GetGenStream(string[] a)
        {
            string xml;
            return store.MainTrees.TryGetValue(Arg(a, 0), out xml) ? xml : "";
        }

        private string SaveEmrMian(string[] a)
        {
            store.MainTrees[Arg(a, 0)] = Arg(a, 1);
            store.Save("maintrees", store.MainTrees);
            return "0";
        }

        // "0" = the folder names of this tree are not backed up yet.
        private string IfFoldBacked(string[] a)
        {
            Dictionary<string, Dictionary<string, string>> kinds;
            if (store.Backups.TryGetValue(Arg(a, 0), out kinds) && kinds.ContainsKey("NAME"))
            {
                return "1";
            }
            return "0";
        }

        // "|key^value|key^value..."
        private string GetBackFoldName(string[] a)
        {
            Dictionary<string, Dictionary<string, string>> kinds;
            Dictionary<string, string> map;
            if (!store.Backups.TryGetValue(Arg(a, 0), out kinds) || !kinds.TryGetValue(Arg(a, 1), out map))
            {
                return "";
            }
            string ret = "";
            foreach (KeyValuePair<string, string> kv in map)
            {
                ret = ret + "|" + kv.Key + "^" + kv.Value;
            }
            return ret;
        }

        // list = "|key^value|key^value"; merged by key into what is stored.
        private string SaveMainName(string[] a)
        {
            Dictionary<string, Dictionary<string, string>> kinds;
            if (!store.Backups.TryGetValue(Arg(a, 0), out kinds))
            {
                kinds = new Dictionary<string, Dictionary<string, string>>();
                store.Backups[Arg(a, 0)] = kinds;
            }
            Dictionary<string, string> map;
            if (!kinds.TryGetValue(Arg(a, 1), out map))
            {
                map = new Dictionary<string, string>();
                kinds[Arg(a, 1)] = map;
            }
            foreach (string pair in Arg(a, 2).Split('|'))
            {
                int p = pair.IndexOf('^');
                if (p > 0)
                {
                    map[pair.Substring(0, p)] = pair.Substring(p + 1);
                }
            }
            store.Save("backups", store.Backups);
            return "0";
        }

        // --- sub-records: template versions and knowledge sub-trees ---

        private SubRecord FindSub(string code)
        {
            SubRecord r = store.SubRecords.Find(x => x.Code == code);
            if (r == null)
            {
                r = store.SubRecords.Find(x => string.Equals(x.Code, code, StringComparison.OrdinalIgnoreCase));
            }
            return r;
        }

        // null = no such record.
        private string GetKStream(string[] a)
        {
            string code = Arg(a, 0);
            SubRecord r = FindSub(code);
            if (r == null && code != "")
            {
                r = store.SubRecords.Find(x => x.RelName == code);
            }
            return r == null ? null : r.Xml;
        }

        // a[0] = "code#*^#*^#*^desc#*^relname#*^comflag", a[1] = the XML.
        private string SaveEmrSub(string[] a)
        {
            string[] f = Arg(a, 0).Split("#*^");
            if (f.Length < 5 || f[0] == "")
            {
                return "保存失败:参数格式不对";
            }
            SubRecord r = store.SubRecords.Find(x => x.Code == f[0]);
            if (r == null)
            {
                r = new SubRecord();
                r.Code = f[0];
                r.RelName = "";
                store.SubRecords.Add(r);
            }
            r.Desc = f[3];
            // Several structural saves send an empty keyword: keep the stored one then.
            if (f[4] != "")
            {
                r.RelName = f[4];
            }
            r.ComFlag = f.Length > 5 ? f[5] : "N";
            r.Xml = Arg(a, 1);
            store.Save("subrecords", store.SubRecords);
            return "0";
        }

        private static string TypeOf(string code)
        {
            if (code.StartsWith("WinTmp", StringComparison.OrdinalIgnoreCase))
            {
                return "WinTmp";
            }
            if (code.StartsWith("PrnReport"))
            {
                return "PrnReport";
            }
            return "Kn";
        }

        // "code^desc|code^desc|..."; template codes only when they hold ver, itm and fold parts.
        private string GetDataByType(string[] a)
        {
            string type = Arg(a, 0);
            List<string> parts = new List<string>();
            foreach (SubRecord r in store.SubRecords)
            {
                if (TypeOf(r.Code) != type)
                {
                    continue;
                }
                if (type != "Kn" && (r.Code.IndexOf("ver") == -1 || r.Code.IndexOf("itm") == -1 || r.Code.IndexOf("fold") == -1))
                {
                    continue;
                }
                parts.Add(r.Code + "^" + r.Desc);
            }
            return string.Join("|", parts);
        }

        // The code of the record whose keyword is exactly relname, or "".
        private string GetKCode(string[] a)
        {
            string rel = Arg(a, 0);
            SubRecord r = rel == "" ? null : store.SubRecords.Find(x => x.RelName == rel);
            return r == null ? "" : r.Code;
        }

        private string GetRelName(string[] a)
        {
            SubRecord r = FindSub(Arg(a, 0));
            return r == null || r.RelName == null ? "" : r.RelName;
        }

        // After a drag: the record with keyword relname takes the new code.
        private string SetWinKCode(string[] a)
        {
            string rel = Arg(a, 0);
            string code = Arg(a, 1);
            SubRecord r = rel == "" ? null : store.SubRecords.Find(x => x.RelName == rel);
            if (r == null || code == "")
            {
                return "关键字不存在:" + rel;
            }
            store.SubRecords.RemoveAll(x => x != r && x.Code == code);
            r.Code = code;
            store.Save("subrecords", store.SubRecords);
            return "0";
        }

        // --- knowledge items ---

        // null = no such item; a catalogue name answers the whole catalogue.
        private string GetZSKKStream(string[] a)
        {
            string code = Arg(a, 0);
            KnowledgeItem it = store.Items.Find(x => x.Code == code);
            if (it != null)
            {
                return it.Xml;
            }
            string xml;
            if (store.MainTrees.TryGetValue(code, out xml) && xml != "")
            {
                return xml;
            }
            return null;
        }

        private string SaveEmrItm(string[] a)
        {
            string code = Arg(a, 0);
            if (code == "")
            {
                return "保存失败:代码为空";
            }
            KnowledgeItem it = store.Items.Find(x => x.Code == code);
            if (it == null)
            {
                it = new KnowledgeItem();
                it.Code = code;
                it.Id = store.Items.Count == 0 ? 1 : store.Items.Max(x => x.Id) + 1;
                store.Items.Add(it);
            }
            it.Desc = Arg(a, 1);
            it.Xml = Arg(a, 2);
            store.Save("items", store.Items);
            return "0";
        }

        // "" = code free, otherwise the id of the item holding it.
        private string GetZSKId(string[] a)
        {
            string code = Arg(a, 0);
            KnowledgeItem it = store.Items.Find(x => x.Code == code);
            return it == null ? "" : it.Id.ToString();
        }

        // Links are keyed by item path; a drag moves every link under the old path to the new one.
        private string NewWinKCode(string[] a)
        {
            string from = Arg(a, 0);
            string to = Arg(a, 1);
            if (from == "" || to == "")
            {
                return "路径为空";
            }
            foreach (string key in store.ItemLinks.Keys.ToList())
            {
                if (key.EndsWith(from))
                {
                    List<string> value = store.ItemLinks[key];
                    store.ItemLinks.Remove(key);
                    store.ItemLinks[key.Substring(0, key.Length - from.Length) + to] = value;
                }
            }
            store.Save("itemlinks", store.ItemLinks);
            return "0";
        }

        // (typ, text) -> "code^desc|code^desc" of the order items (ARC) or diagnoses (ICD) whose code
        // or description contains text.
        private string FindArc(string[] a)
        {
            string text = Arg(a, 1);
            List<string> found = new List<string>();
            foreach (ArcItem x in store.ArcItems)
            {
                if (x.Typ == Arg(a, 0) && (x.Code.Contains(text) || x.Desc.Contains(text)))
                {
                    found.Add(x.Code + "^" + x.Desc);
                }
            }
            return string.Join("|", found);
        }

        // element code -> "typ^code^desc|..." of its links, in the order they were made.
        private string GetLinks(string[] a)
        {
            List<string> links;
            if (!store.ItemLinks.TryGetValue(Arg(a, 0), out links))
            {
                return "";
            }
            List<string> found = new List<string>();
            foreach (string link in links)
            {
                string[] p = link.Split('^');
                ArcItem x = store.ArcItems.Find(y => y.Typ == p[0] && y.Code == p[1]);
                found.Add(link + "^" + (x == null ? "" : x.Desc));
            }
            return string.Join("|", found);
        }

        // (element code, typ, code): "0" = linked.
        private string SaveArcLink(string[] a)
        {
            string code = Arg(a, 0);
            string link = Arg(a, 1) + "^" + Arg(a, 2);
            if (code == "" || !store.ArcItems.Exists(x => x.Typ == Arg(a, 1) && x.Code == Arg(a, 2)))
            {
                return "没有此项目:" + link;
            }
            List<string> links;
            if (!store.ItemLinks.TryGetValue(code, out links))
            {
                links = new List<string>();
                store.ItemLinks[code] = links;
            }
            if (links.Contains(link))
            {
                return "已经关联过此项目";
            }
            links.Add(link);
            store.Save("itemlinks", store.ItemLinks);
            return "0";
        }

        // (element code, typ, code): "0" = the link is gone.
        private string DeleteArcLink(string[] a)
        {
            List<string> links;
            if (!store.ItemLinks.TryGetValue(Arg(a, 0), out links) || !links.Remove(Arg(a, 1) + "^" + Arg(a, 2)))
            {
                return "没有此关联";
            }
            if (links.Count == 0)
            {
                store.ItemLinks.Remove(Arg(a, 0));
            }
            store.Save("itemlinks", store.ItemLinks);
            return "0";
        }

        // --- locks ---

        private string GetLockState(string[] a)
        {
            string s;
            return treeLocks.TryGetValue(Arg(a, 0), out s) ? s : "0";
        }

        private string LockNurEmr(string[] a)
        {
            treeLocks[Arg(a, 0)] = Arg(a, 1) == "1" ? "1" : "0";
            return "0";
        }

        // "" = free, otherwise "ip^handle" of the holder.
        private string IsLockEmrSub(string[] a)
        {
            string s;
            return editLocks.TryGetValue(Arg(a, 0), out s) ? s : "";
        }

        private string LockEmrSub(string[] a)
        {
            if (Arg(a, 0) != "")
            {
                editLocks[Arg(a, 0)] = Arg(a, 1) + "^" + Arg(a, 2);
            }
            return "0";
        }

        private string UnLockEmrSub(string[] a)
        {
            editLocks.Remove(Arg(a, 0));
            return "0";
        }

        // --- locations and knowledge-to-location links ---

        // "id|desc^id|desc^"
        private string GetLoc(string[] a)
        {
            string ret = "";
            foreach (Location l in store.Locations)
            {
                ret = ret + l.Id + "|" + l.Desc + "^";
            }
            return ret;
        }

        // a = locs ("3^7^" or ""), kcode, user code: kcode is then linked to exactly these locations.
        private string SaveKnowLink(string[] a)
        {
            string kcode = Arg(a, 1);
            if (kcode == "")
            {
                return "知识库代码为空";
            }
            List<string> locs = Arg(a, 0).Split('^', StringSplitOptions.RemoveEmptyEntries).ToList();
            store.KnowLocs.RemoveAll(x => x.Code == kcode && !locs.Contains(x.Loc));
            foreach (string loc in locs)
            {
                if (!store.KnowLocs.Exists(x => x.Code == kcode && x.Loc == loc))
                {
                    AddKnowLoc(loc, kcode, "", Arg(a, 2));
                }
            }
            store.Save("knowlocs", store.KnowLocs);
            return "0";
        }

        private KnowLoc AddKnowLoc(string loc, string code, string flag, string user)
        {
            KnowLoc k = new KnowLoc();
            k.Id = store.KnowLocs.Count == 0 ? 1 : store.KnowLocs.Max(x => x.Id) + 1;
            k.Loc = loc;
            k.Code = code;
            k.Flag = flag;
            k.User = user;
            store.KnowLocs.Add(k);
            return k;
        }

        // The locations linked to a knowledge code: "id^id^"
        private string GetListLoc(string[] a)
        {
            string ret = "";
            foreach (KnowLoc k in store.KnowLocs.FindAll(x => x.Code == Arg(a, 0)))
            {
                ret = ret + k.Loc + "^";
            }
            return ret;
        }

        // The knowledge bases of a location, each with its link id: "id|code^id|code^"
        private string GetKn(string[] a)
        {
            string ret = "";
            foreach (KnowLoc k in store.KnowLocs.FindAll(x => x.Loc == Arg(a, 0)))
            {
                ret = ret + k.Id + "|" + k.Code + "^";
            }
            return ret;
        }

        // a = location, knowledge code, flag: links them (an existing link only takes the flag).
        private string SaveKn(string[] a)
        {
            string loc = Arg(a, 0);
            string code = Arg(a, 1);
            if (loc == "" || code == "")
            {
                return "科室或知识库代码为空";
            }
            KnowLoc k = store.KnowLocs.Find(x => x.Loc == loc && x.Code == code);
            if (k == null)
            {
                k = AddKnowLoc(loc, code, "", "");
            }
            k.Flag = Arg(a, 2);
            store.Save("knowlocs", store.KnowLocs);
            return "0";
        }

        // a = link id (from GetKn).
        private string DelKn(string[] a)
        {
            if (store.KnowLocs.RemoveAll(x => x.Id.ToString() == Arg(a, 0)) == 0)
            {
                return "记录不存在:" + Arg(a, 0);
            }
            store.Save("knowlocs", store.KnowLocs);
            return "0";
        }

        // --- print-template to screen-template links ---

        // a[0] = "Code|..^PrintCode|..^typ|..^Name|..".
        private string SavePrintLink(string[] a)
        {
            Dictionary<string, string> f = new Dictionary<string, string>();
            foreach (string pair in Arg(a, 0).Split('^'))
            {
                int p = pair.IndexOf('|');
                if (p > 0)
                {
                    f[pair.Substring(0, p)] = pair.Substring(p + 1);
                }
            }
            string printCode;
            if (!f.TryGetValue("PrintCode", out printCode) || printCode == "")
            {
                return "打印模板关键字为空";
            }
            PrintLink link = new PrintLink();
            link.Code = f.GetValueOrDefault("Code", "");
            link.Typ = f.GetValueOrDefault("typ", "");
            link.Name = f.GetValueOrDefault("Name", "");
            store.PrintLinks[printCode] = link;
            store.Save("printlinks", store.PrintLinks);
            return "0";
        }

        // "Name^Code^typ" or "".
        private string GetLinkCode(string[] a)
        {
            PrintLink link;
            if (!store.PrintLinks.TryGetValue(Arg(a, 0), out link))
            {
                return "";
            }
            return link.Name + "^" + link.Code + "^" + link.Typ;
        }

        // --- query definitions ---

        // "f1&f2&..." or "0" when the query is unknown.
        private string GetQueryHead(string[] a)
        {
            QueryDef q = store.Queries.Find(x => x.ClsMth == Arg(a, 0));
            if (q == null || q.Fields.Count == 0)
            {
                return "0";
            }
            return string.Join("&", q.Fields) + "&";
        }

        // a[0] = "Class:method", the rest its parameters; answers the fields "f1^f2^..." or "".
        private string GetPrintData(string[] a)
        {
            QueryDef q = store.Queries.Find(x => x.ClsMth == Arg(a, 0));
            if (q == null)
            {
                return "";
            }
            return string.Join("^", q.Fields);
        }

        // --- hospitals and users ---

        // A DataSet in the text form Comm.SplitStr reads: "Name&Col&Col&$v^v^&v^v^&".
        private string GetHospData(string[] a)
        {
            string ret = "Hosp&Code&Description&$";
            foreach (Hospital h in store.Hospitals)
            {
                ret = ret + h.Code + "^" + h.Description + "^&";
            }
            return ret;
        }

        // a = user code, password, hospital code. "0^locid^locdesc^grpdesc^name" or an error text.
        private string Logon(string[] a)
        {
            string hosp = Arg(a, 2);
            if (hosp != "" && !store.Hospitals.Exists(x => x.Code == hosp))
            {
                return "医院不存在";
            }
            User u = store.Users.Find(x => x.Code == Arg(a, 0));
            if (u == null)
            {
                return "用户不存在";
            }
            if (u.Password != Arg(a, 1))
            {
                return "密码错误";
            }
            if (!string.IsNullOrEmpty(u.Hospital) && u.Hospital != hosp)
            {
                return "用户不属于所选医院";
            }
            Location loc = store.Locations.Find(x => x.Id == u.LocId);
            return "0^" + u.LocId + "^" + (loc == null ? "" : loc.Desc) + "^" + u.Group + "^" + u.Name;
        }
    }
}

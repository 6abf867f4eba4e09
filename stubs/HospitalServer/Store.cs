// Stands in for the hospital server: the data it holds, kept as one readable JSON file per kind in
// the data folder. An empty data folder is first filled from the seed folder shipped beside the server.
using System.Text.Encodings.Web;
using System.Text.Json;

namespace HospitalServer
{
    public class Hospital
    {
        public string Code { get; set; }
        public string Description { get; set; }
    }

    public class Location
    {
        public string Id { get; set; }
        public string Desc { get; set; }
    }

    public class User
    {
        public string Code { get; set; }
        public string Password { get; set; }
        public string Name { get; set; }
        public string Group { get; set; }
        public string LocId { get; set; }
        // Hospital code the user belongs to; "" = any hospital.
        public string Hospital { get; set; }
    }

    // A template version or a knowledge sub-tree (NurEmr.NurEmrSub).
    public class SubRecord
    {
        public string Code { get; set; }
        public string Desc { get; set; }
        public string RelName { get; set; }
        public string ComFlag { get; set; }
        public string Xml { get; set; }
    }

    // The content of one knowledge element.
    public class KnowledgeItem
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Desc { get; set; }
        public string Xml { get; set; }
    }

    // A hospital order item (Typ "ARC") or diagnosis (Typ "ICD") an element can be linked to.
    public class ArcItem
    {
        public string Typ { get; set; }
        public string Code { get; set; }
        public string Desc { get; set; }
    }

    // One knowledge base used by one location (NurEmr.KnowledgeLoc): written by SaveKnowLink (per
    // knowledge base) and by SaveKn/DelKn (per location).
    public class KnowLoc
    {
        public int Id { get; set; }
        public string Loc { get; set; }
        public string Code { get; set; }
        public string Flag { get; set; }
        public string User { get; set; }
    }

    public class PrintLink
    {
        public string Code { get; set; }
        public string Typ { get; set; }
        public string Name { get; set; }
    }

    // A query ("Class:method") and the fields its result has.
    public class QueryDef
    {
        public string ClsMth { get; set; }
        public List<string> Fields { get; set; } = new List<string>();
    }

    public class Store
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            WriteIndented = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        private string folder;

        public List<Hospital> Hospitals;
        public List<Location> Locations;
        public List<User> Users;
        // Catalogue name (WinTmp, PrnReport, KnowledgeStock) -> tree XML.
        public Dictionary<string, string> MainTrees;
        // Catalogue name -> kind (NAME, DATE) -> key -> text.
        public Dictionary<string, Dictionary<string, Dictionary<string, string>>> Backups;
        public List<SubRecord> SubRecords;
        public List<KnowledgeItem> Items;
        // Element code (item path) -> its linked order items and diagnoses, each "typ^code"
        // (NurEmr.NurEmrSubItmLinkArc).
        public Dictionary<string, List<string>> ItemLinks;
        public List<ArcItem> ArcItems;
        // Location <-> knowledge code links.
        public List<KnowLoc> KnowLocs;
        // Print keyword -> linked screen template.
        public Dictionary<string, PrintLink> PrintLinks;
        public List<QueryDef> Queries;

        public static Store Open(string folder, string seedFolder)
        {
            Directory.CreateDirectory(folder);
            if (Directory.GetFiles(folder, "*.json").Length == 0 && Directory.Exists(seedFolder))
            {
                foreach (string f in Directory.GetFiles(seedFolder, "*.json"))
                {
                    File.Copy(f, Path.Combine(folder, Path.GetFileName(f)));
                }
            }
            Store s = new Store();
            s.folder = folder;
            s.Hospitals = s.Load<List<Hospital>>("hospitals");
            s.Locations = s.Load<List<Location>>("locations");
            s.Users = s.Load<List<User>>("users");
            s.MainTrees = s.Load<Dictionary<string, string>>("maintrees");
            s.Backups = s.Load<Dictionary<string, Dictionary<string, Dictionary<string, string>>>>("backups");
            s.SubRecords = s.Load<List<SubRecord>>("subrecords");
            s.Items = s.Load<List<KnowledgeItem>>("items");
            s.ItemLinks = s.Load<Dictionary<string, List<string>>>("itemlinks");
            s.ArcItems = s.Load<List<ArcItem>>("arcitems");
            s.KnowLocs = s.Load<List<KnowLoc>>("knowlocs");
            s.PrintLinks = s.Load<Dictionary<string, PrintLink>>("printlinks");
            s.Queries = s.Load<List<QueryDef>>("queries");
            return s;
        }

        private T Load<T>(string name) where T : new()
        {
            string path = Path.Combine(folder, name + ".json");
            if (!File.Exists(path))
            {
                return new T();
            }
            return JsonSerializer.Deserialize<T>(File.ReadAllText(path), Options) ?? new T();
        }

        // Writes one kind back to its file (callers hold the Methods lock).
        public void Save(string name, object value)
        {
            string path = Path.Combine(folder, name + ".json");
            string tmp = path + ".tmp";
            File.WriteAllText(tmp, JsonSerializer.Serialize(value, value.GetType(), Options));
            File.Move(tmp, path, true);
        }
    }
}

using System.Xml;

namespace NurEmrMaintain
{
    public partial class frmMain
    {
        /// <summary>
        /// Shared between frmMain and its dialogs: the current item's name or key path, its code
        /// (RelName), a folder's description, type and category, and a print template made from a
        /// screen template.
        /// </summary>
        public static string ItemName = "";
        public static string ItemCode = "";
        public static string ItemDesc = "";
        public static string foldtyp = "";
        public static string foldcat = "";
        public static XmlDocument prndoc;
    }
}

using System.Windows.Forms;

namespace NurEmrMaintain
{
    /// <summary>
    /// 增加知识库条目
    /// </summary>
    public class frmknowitm : Form
    {
        public string username = "";
        public string locid = "";
        public string focname = "";
        public string locdesc = "";
        public string ItemCode = "";
        public string ItemName = "";
    }
}

using System.Windows.Forms;

namespace NurEmrMaintain
{
    /// <summary>
    /// 选择界面模版
    /// </summary>
    public class frmwindtmpdata : Form
    {
        public string codename = "";
        public string codetext = "";
        public string PrnCode = "";
    }
}

using System.Windows.Forms;
using System.Xml;

namespace NurEmrMaintain
{
    /// <summary>
    /// 打印表头设置: 编辑传入文档的Root/THEAD
    /// </summary>
    public class frmSetPrintTitle : Form
    {
        public XmlDocument xmlprndoc;
        public string PrnCode = "";
    }
}

using System.Windows.Forms;
using System.Xml;

namespace NurEmrMaintain
{
    /// <summary>
    /// 知识库元素关联医嘱及诊断
    /// </summary>
    public class LinkARCItmast : Form
    {
        public XmlDocument rootnod;
        public string foccode = "";
        public string focname = "";
        public string ItemName = "";
        public string ItemText = "";
    }
}

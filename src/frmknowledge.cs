using System.Windows.Forms;

namespace NurEmrMaintain
{
    /// <summary>
    /// 知识库元素内容编辑
    /// </summary>
    public class frmknowledge : Form
    {
        public string CodeName = "";
        public string CodeText = "";
        public int X;
        public int Y;
    }
}

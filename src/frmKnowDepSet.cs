using System.Windows.Forms;

namespace NurEmrMaintain
{
    /// <summary>
    /// 科室知识库设置
    /// </summary>
    public class frmKnowDepSet : Form
    {
    }
}

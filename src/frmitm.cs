/*
 * A form with no controls that only carries two public strings.
 */
using System.Windows.Forms;

namespace NurEmrMaintain
{
    /// <summary>
    /// 知识库条目: 只带着条目的代码和名称交给frmknowledge
    /// </summary>
    public class frmitm : Form
    {
        public string ItmName = "";
        public string ItmText = "";
    }
}

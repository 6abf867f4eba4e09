/*
 * Creates a knowledge base entry. On load it fills the read-only department box and proposes a
 * code and a name. On OK both must be non-blank and the code must not already exist; only then are
 * ItemCode and ItemName set and the dialog closed with OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using NurEmrMaintain.DAO;

namespace NurEmrMaintain
{
    /// <summary>
    /// 增加知识库条目: 调用者给出username、locid、focname(焦点目录)、locdesc,
    /// 确定时返回ItemCode(知识库代码, 默认科室id+"Kn")和ItemName(名称)
    /// </summary>
    public class frmknowitm : Form
    {
        public string username = "";
        public string locid = "";
        public string focname = "";
        public string locdesc = "";
        public string ItemCode = "";
        public string ItemName = "";

        private TextBox txtLoc;
        private TextBox txtCode;
        private TextBox txtName;
        private Button butOK;
        private Button butCancel;

        public frmknowitm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs on Load, so the caller must set locid and locdesc before the form is shown; for
        /// example, locid "12" proposes the code "12Kn".
        /// </summary>
        private void frmknowitm_Load(object sender, EventArgs e)
        {
            txtLoc.Text = locdesc;
            txtCode.Text = locid + "Kn";
            txtName.Text = locdesc + "知识库";
        }

        private void butOK_Click(object sender, EventArgs e)
        {
            if (txtCode.Text.Trim() == "")
            {
                MessageBox.Show("代码不能为空！");
                return;
            }
            if (txtName.Text.Trim() == "")
            {
                MessageBox.Show("名称不能为空！");
                return;
            }
            string exist = NurEmrMaintainDAO.ifcodeexist(txtCode.Text.Trim());
            // Any non-empty return means the code is taken; null and empty both count as free.
            if (exist != null && exist != "")
            {
                MessageBox.Show("该代码已经存在,请修改！");
                return;
            }
            ItemCode = txtCode.Text.Trim();
            ItemName = txtName.Text.Trim();
            this.DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            string[] captions = { "科室", "知识库代码", "知识库名称" };
            this.txtLoc = new TextBox();
            this.txtCode = new TextBox();
            this.txtName = new TextBox();
            this.butOK = new Button();
            this.butCancel = new Button();
            TextBox[] boxes = { this.txtLoc, this.txtCode, this.txtName };
            for (int i = 0; i < boxes.Length; i++)
            {
                Label label = new Label();
                label.Text = captions[i];
                label.Location = new Point(20, 23 + i * 30);
                label.AutoSize = true;
                boxes[i].Location = new Point(100, 20 + i * 30);
                boxes[i].Size = new Size(170, 21);
                this.Controls.Add(label);
                this.Controls.Add(boxes[i]);
            }
            this.txtLoc.Name = "txtLoc";
            this.txtLoc.ReadOnly = true;
            this.txtCode.Name = "txtCode";
            this.txtName.Name = "txtName";
            this.butOK.Text = "确定";
            this.butOK.Location = new Point(60, 115);
            this.butOK.Click += new EventHandler(this.butOK_Click);
            this.butCancel.Text = "取消";
            this.butCancel.Location = new Point(160, 115);
            this.butCancel.DialogResult = DialogResult.Cancel;
            this.AcceptButton = this.butOK;
            this.CancelButton = this.butCancel;
            this.ClientSize = new Size(300, 155);
            this.Controls.Add(this.butOK);
            this.Controls.Add(this.butCancel);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "增加知识库";
            this.Load += new EventHandler(this.frmknowitm_Load);
        }
    }
}

/*
 * Asks for one group name and on OK stores the trimmed text in the static frmGroupHead.NodDes,
 * then closes with DialogResult.OK; a blank name is refused and the dialog stays open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NurEmrMaintain
{
    /// <summary>
    /// 表头分组名称: 确定时写入frmGroupHead.NodDes
    /// </summary>
    public class frmgrpnod : Form
    {
        private TextBox txtName;
        private Button butOK;
        private Button butCancel;

        public frmgrpnod()
        {
            InitializeComponent();
        }

        private void butOK_Click(object sender, EventArgs e)
        {
            if (txtName.Text.Trim() == "")
            {
                MessageBox.Show("名称不能为空!");
                return;
            }
            frmGroupHead.NodDes = txtName.Text.Trim();
            this.DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            Label label1 = new Label();
            this.txtName = new TextBox();
            this.butOK = new Button();
            this.butCancel = new Button();
            label1.Text = "名称";
            label1.Location = new Point(20, 23);
            label1.AutoSize = true;
            this.txtName.Location = new Point(70, 20);
            this.txtName.Size = new Size(180, 21);
            this.txtName.Name = "txtName";
            this.butOK.Text = "确定";
            this.butOK.Location = new Point(50, 60);
            this.butOK.Click += new EventHandler(this.butOK_Click);
            this.butCancel.Text = "取消";
            this.butCancel.Location = new Point(150, 60);
            this.butCancel.DialogResult = DialogResult.Cancel;
            this.AcceptButton = this.butOK;
            this.CancelButton = this.butCancel;
            this.ClientSize = new Size(280, 100);
            this.Controls.AddRange(new Control[] { label1, this.txtName, this.butOK, this.butCancel });
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "分组名称";
        }
    }
}

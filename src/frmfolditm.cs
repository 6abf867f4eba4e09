/*
 * Collects a folder's name, description, type and category, and on OK writes the trimmed values
 * into static fields of frmMain and closes with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NurEmrMaintain
{
    /// <summary>
    /// 目录属性: 名称、描述、类型、类别, 确定时写入frmMain.ItemName/ItemDesc/foldtyp/foldcat
    /// </summary>
    public class frmfolditm : Form
    {
        private TextBox txtTitle;
        private TextBox txtDesc;
        private TextBox txtTyp;
        private TextBox txtCat;
        private Button butOK;
        private Button butCancel;

        public frmfolditm()
        {
            InitializeComponent();
        }

        private void butOK_Click(object sender, EventArgs e)
        {
            // Only the name is required; a blank or all-space name keeps the dialog open and
            // leaves frmMain's fields unchanged.
            if (txtTitle.Text.Trim() == "")
            {
                MessageBox.Show("目录名称不能为空!");
                return;
            }
            frmMain.ItemName = txtTitle.Text.Trim();
            frmMain.ItemDesc = txtDesc.Text.Trim();
            frmMain.foldtyp = txtTyp.Text.Trim();
            frmMain.foldcat = txtCat.Text.Trim();
            this.DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            string[] captions = { "目录名称", "描述", "类型", "类别" };
            this.txtTitle = new TextBox();
            this.txtDesc = new TextBox();
            this.txtTyp = new TextBox();
            this.txtCat = new TextBox();
            this.butOK = new Button();
            this.butCancel = new Button();
            TextBox[] boxes = { this.txtTitle, this.txtDesc, this.txtTyp, this.txtCat };
            for (int i = 0; i < boxes.Length; i++)
            {
                Label label = new Label();
                label.Text = captions[i];
                label.Location = new Point(20, 23 + i * 30);
                label.AutoSize = true;
                boxes[i].Location = new Point(90, 20 + i * 30);
                boxes[i].Size = new Size(180, 21);
                this.Controls.Add(label);
                this.Controls.Add(boxes[i]);
            }
            this.txtTitle.Name = "txtTitle";
            this.txtDesc.Name = "txtDesc";
            this.txtTyp.Name = "txtTyp";
            this.txtCat.Name = "txtCat";
            this.butOK.Text = "确定";
            this.butOK.Location = new Point(60, 145);
            this.butOK.Click += new EventHandler(this.butOK_Click);
            this.butCancel.Text = "取消";
            this.butCancel.Location = new Point(160, 145);
            this.butCancel.DialogResult = DialogResult.Cancel;
            this.AcceptButton = this.butOK;
            this.CancelButton = this.butCancel;
            this.ClientSize = new Size(300, 185);
            this.Controls.Add(this.butOK);
            this.Controls.Add(this.butCancel);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "目录";
        }
    }
}

/*
 * Shows and edits the order-item and diagnosis links of one knowledge-base element; the host sets
 * foccode and the display names before showing the form. Every server call passes Cls, a method
 * name and arguments to DataComm.getData and gets back a string. Lists arrive as records split by
 * '|' with fields split by '^', and Save and Delete return "0" on success, with any other text
 * shown as the message. Search results fill lvArc, and linking or deleting reloads lvLink through
 * GetLinks.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace NurEmrMaintain
{
    /// <summary>
    /// 知识库元素关联医嘱及诊断: 元素foccode的医嘱项/诊断关联, 经服务器类NurEmr.NurEmrSubItmLinkArc
    /// 查询(FindArc)、列出(GetLinks)、关联(Save)、删除(Delete)
    /// </summary>
    public class LinkARCItmast : Form
    {
        public XmlDocument rootnod;
        public string foccode = "";
        public string focname = "";
        public string ItemName = "";
        public string ItemText = "";

        private const string Cls = "NurEmr.NurEmrSubItmLinkArc";
        // Kinds of link: order items (ARC_ItmMast) and diagnoses.
        private static readonly string[] TypText = { "医嘱", "诊断" };
        /// <summary>
        /// Parallel to TypText: the combo shows the text, and the server receives the code at the
        /// same index.
        /// </summary>
        private static readonly string[] TypCode = { "ARC", "ICD" };

        private Label lblItm;
        private ComboBox cmbTyp;
        private TextBox txtAlias;
        private Button butFind;
        private ListView lvArc;
        private Button butLink;
        private ListView lvLink;
        private Button butDel;
        private Button butCancel;

        public LinkARCItmast()
        {
            InitializeComponent();
        }

        private void LinkARCItmast_Load(object sender, EventArgs e)
        {
            lblItm.Text = "知识库：" + ItemText + "(" + ItemName + ")    元素：" + focname + "(" + foccode + ")";
            cmbTyp.SelectedIndex = cmbTyp.Items.IndexOf(TypText[0]);
            FillLinks();
        }

        private void FillLinks()
        {
            lvLink.Items.Clear();
            string ret = DataComm.getData(Cls, "GetLinks", foccode);
            foreach (string link in ret.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] p = link.Split('^');
                // Each link record is kind code ^ code ^ name; the kind code is mapped back to its
                // display text and also kept in Tag for Delete.
                ListViewItem li = new ListViewItem(TypText[Array.IndexOf(TypCode, p[0])]);
                li.SubItems.Add(p[1]);
                li.SubItems.Add(p[2]);
                li.Tag = p[0];
                lvLink.Items.Add(li);
            }
        }

        private void butFind_Click(object sender, EventArgs e)
        {
            lvArc.Items.Clear();
            // FindArc records are code ^ name; each result's Tag keeps the kind searched, which
            // Save sends along with the code.
            string typ = TypCode[Array.IndexOf(TypText, cmbTyp.Text)];
            string ret = DataComm.getData(Cls, "FindArc", typ, txtAlias.Text.Trim());
            foreach (string arc in ret.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] p = arc.Split('^');
                ListViewItem li = new ListViewItem(p[0]);
                li.SubItems.Add(p[1]);
                li.Tag = typ;
                lvArc.Items.Add(li);
            }
        }

        private void butLink_Click(object sender, EventArgs e)
        {
            if (lvArc.SelectedItems.Count == 0)
            {
                MessageBox.Show("请选择要关联的项目！");
                return;
            }
            ListViewItem li = lvArc.SelectedItems[0];
            string ret = DataComm.getData(Cls, "Save", foccode, (string)li.Tag, li.Text);
            if (ret != "0")
            {
                MessageBox.Show(ret);
                return;
            }
            FillLinks();
        }

        private void butDel_Click(object sender, EventArgs e)
        {
            if (lvLink.SelectedItems.Count == 0)
            {
                MessageBox.Show("请选择要删除的关联！");
                return;
            }
            ListViewItem li = lvLink.SelectedItems[0];
            // Deletes by the kind code from Tag and the code column; the list is reloaded even
            // after a failure so it shows the server's current state.
            string ret = DataComm.getData(Cls, "Delete", foccode, (string)li.Tag, li.SubItems[1].Text);
            if (ret != "0")
            {
                MessageBox.Show(ret);
            }
            FillLinks();
        }

        private static ListView NewList(Point at, Size size, params string[] columns)
        {
            ListView lv = new ListView();
            lv.Location = at;
            lv.Size = size;
            lv.View = View.Details;
            lv.FullRowSelect = true;
            lv.MultiSelect = false;
            lv.HideSelection = false;
            foreach (string c in columns)
            {
                // The name column is 150 wide and every other column 70.
                lv.Columns.Add(c, c == "名称" ? 150 : 70);
            }
            return lv;
        }

        private void InitializeComponent()
        {
            this.lblItm = new Label();
            this.cmbTyp = new ComboBox();
            this.txtAlias = new TextBox();
            this.butFind = new Button();
            this.butLink = new Button();
            this.butDel = new Button();
            this.butCancel = new Button();
            this.lvArc = NewList(new Point(10, 70), new Size(250, 250), "代码", "名称");
            this.lvLink = NewList(new Point(350, 70), new Size(300, 250), "类型", "代码", "名称");

            this.lblItm.Location = new Point(10, 12);
            this.lblItm.AutoSize = true;
            this.cmbTyp.Location = new Point(10, 40);
            this.cmbTyp.Size = new Size(70, 21);
            this.cmbTyp.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbTyp.Items.AddRange(TypText);
            this.txtAlias.Location = new Point(90, 40);
            this.txtAlias.Size = new Size(100, 21);
            this.butFind.Text = "查询";
            this.butFind.Location = new Point(200, 38);
            this.butFind.Size = new Size(60, 25);
            this.butFind.Click += new EventHandler(this.butFind_Click);
            this.butLink.Text = "关联>>";
            this.butLink.Location = new Point(270, 150);
            this.butLink.Size = new Size(70, 25);
            this.butLink.Click += new EventHandler(this.butLink_Click);
            Label lblLink = new Label();
            lblLink.Text = "已关联的医嘱及诊断";
            lblLink.Location = new Point(350, 45);
            lblLink.AutoSize = true;
            this.butDel.Text = "删除关联";
            this.butDel.Location = new Point(350, 330);
            this.butDel.Size = new Size(80, 25);
            this.butDel.Click += new EventHandler(this.butDel_Click);
            this.butCancel.Text = "取消";
            this.butCancel.Location = new Point(570, 330);
            this.butCancel.Size = new Size(80, 25);
            this.butCancel.Click += delegate { this.Close(); };
            this.Controls.AddRange(new Control[] { this.lblItm, this.cmbTyp, this.txtAlias, this.butFind, this.lvArc, this.butLink, lblLink, this.lvLink, this.butDel, this.butCancel });
            this.ClientSize = new Size(660, 365);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "关联医嘱及诊断";
            this.Load += new EventHandler(this.LinkARCItmast_Load);
        }
    }
}

/*
 * A dialog that edits which knowledge stocks each department uses. On load it fills the department
 * list from GetLoc and the catalogue list from the KnowledgeStock stream; kntitle keeps each
 * catalogue code's title. Choosing a department calls ShowKn, which lists that department's stocks
 * from GetKn. Add and delete call the server, show any reply other than 0, and then always call
 * ShowKn, so the list shows what the server now holds.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using NurEmrMaintain.DAO;

namespace NurEmrMaintain
{
    /// <summary>
    /// 科室知识库设置: 选科室, 列出它所用的知识库; 从知识库目录添加一个, 或删除一个
    /// (NurEmr.KnowledgeLoc: GetKn, SaveKn, DelKn)
    /// </summary>
    public class frmKnowDepSet : Form
    {
        private Label labLoc;
        private ComboBox cmbLoc;
        private ListBox lstKn;
        private Label labKn;
        private ComboBox cmbKn;
        private Button butAdd;
        private Button butDel;
        private Button butCancel;
        // 知识库代码 -> 名称, from the knowledge catalogue.
        private Hashtable kntitle = new Hashtable();

        public frmKnowDepSet()
        {
            InitializeComponent();
        }

        private void frmKnowDepSet_Load(object sender, EventArgs e)
        {
            // 科室: "id|desc^id|desc^"
            foreach (string s in NurEmrMaintainDAO.GetLoc().Split('^'))
            {
                // The trailing ^ leaves an empty last element, which this test skips; "1|A^2|B^"
                // gives two departments. Each non-empty record must contain a |, because f[1] is
                // read.
                if (s != "")
                {
                    string[] f = s.Split('|');
                    ComboBoxItem it = new ComboBoxItem();
                    it.Value = f[0];
                    it.Text = f[1];
                    cmbLoc.Items.Add(it);
                }
            }
            // 知识库目录: every item not deleted; its code is RelName, or its key without one
            // (as 知识库关联科室 takes it).
            string strgen = NurEmrMaintainDAO.GetGenStream("KnowledgeStock");
            // With no catalogue stream the method stops here: departments are still listed, but
            // cmbKn stays empty and kntitle has no entries.
            if (string.IsNullOrEmpty(strgen))
            {
                return;
            }
            XmlDocument xmdoc = new XmlDocument();
            xmdoc.LoadXml(strgen);
            // Takes every element whose name contains itm, unless the element itself or any
            // ancestor has Delflag="Y". A deleted folder therefore hides everything beneath it.
            foreach (XmlNode nod in xmdoc.SelectNodes("//*[contains(name(),'itm') and not(ancestor-or-self::*[@Delflag='Y'])]"))
            {
                ComboBoxItem it = new ComboBoxItem();
                // For an element itm3 with RelName="" the code is itm3; with RelName="K1" it is
                // K1.
                it.Value = nod.Attributes["RelName"] != null && nod.Attributes["RelName"].Value != "" ? nod.Attributes["RelName"].Value : nod.Name;
                it.Text = nod.Attributes["Title"] != null ? nod.Attributes["Title"].Value : nod.Name;
                // If two items share a code, the later title replaces the earlier one in kntitle,
                // while both still appear in cmbKn.
                kntitle[it.Value] = it.Text;
                cmbKn.Items.Add(it);
            }
        }

        // 科室的知识库: "id|code^id|code^"
        private void ShowKn()
        {
            // The list is cleared before the department check, so clearing the department
            // selection also empties the list.
            lstKn.Items.Clear();
            ComboBoxItem loc = (ComboBoxItem)cmbLoc.SelectedItem;
            if (loc == null)
            {
                return;
            }
            string ret = DataComm.getData("NurEmr.KnowledgeLoc", "GetKn", (string)loc.Value);
            foreach (string s in ret.Split('^'))
            {
                if (s != "")
                {
                    string[] f = s.Split('|');
                    ComboBoxItem it = new ComboBoxItem();
                    it.Value = f[0];
                    // f[0] is the link's record id, which butDel passes to DelKn. f[1] is the
                    // stock code, shown by its title, or raw when the catalogue does not contain
                    // it.
                    it.Text = kntitle.Contains(f[1]) ? (string)kntitle[f[1]] : f[1];
                    lstKn.Items.Add(it);
                }
            }
        }

        private void cmbLoc_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShowKn();
        }

        private void butAdd_Click(object sender, EventArgs e)
        {
            ComboBoxItem loc = (ComboBoxItem)cmbLoc.SelectedItem;
            ComboBoxItem kn = (ComboBoxItem)cmbKn.SelectedItem;
            if (loc == null)
            {
                MessageBox.Show("请选择科室!");
                return;
            }
            if (kn == null)
            {
                MessageBox.Show("请选择知识库!");
                return;
            }
            try
            {
                string ret = NurEmrMaintainDAO.SaveKn((string)loc.Value, (string)kn.Value, "Y");
                // A reply of 0 means success; any other reply is shown to the user as it comes.
                if (ret != "0")
                {
                    MessageBox.Show(ret);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "NurEmr.KnowledgeLoc:SaveKn保存失败");
            }
            // The list is refreshed after success, failure or an exception.
            ShowKn();
        }

        private void butDel_Click(object sender, EventArgs e)
        {
            // Deletion works on the selected list entry, whose Value is the link record id, not
            // the stock code.
            ComboBoxItem kn = (ComboBoxItem)lstKn.SelectedItem;
            if (kn == null)
            {
                MessageBox.Show("请选择要删除的知识库!");
                return;
            }
            try
            {
                string ret = NurEmrMaintainDAO.DelKn((string)kn.Value);
                if (ret != "0")
                {
                    MessageBox.Show(ret);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "NurEmr.KnowledgeLoc:DelKn删除失败");
            }
            ShowKn();
        }

        private void butCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void InitializeComponent()
        {
            this.labLoc = new Label();
            this.cmbLoc = new ComboBox();
            this.lstKn = new ListBox();
            this.labKn = new Label();
            this.cmbKn = new ComboBox();
            this.butAdd = new Button();
            this.butDel = new Button();
            this.butCancel = new Button();
            this.labLoc.Text = "科室：";
            this.labLoc.AutoSize = true;
            this.labLoc.Location = new Point(12, 15);
            this.cmbLoc.Name = "cmbLoc";
            this.cmbLoc.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbLoc.Location = new Point(70, 12);
            this.cmbLoc.Size = new Size(220, 20);
            this.cmbLoc.SelectedIndexChanged += new EventHandler(this.cmbLoc_SelectedIndexChanged);
            this.lstKn.Name = "lstKn";
            this.lstKn.Location = new Point(12, 42);
            this.lstKn.Size = new Size(278, 220);
            this.labKn.Text = "知识库：";
            this.labKn.AutoSize = true;
            this.labKn.Location = new Point(12, 275);
            this.cmbKn.Name = "cmbKn";
            this.cmbKn.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbKn.Location = new Point(70, 272);
            this.cmbKn.Size = new Size(220, 20);
            this.butAdd.Text = "添加";
            this.butAdd.Location = new Point(50, 305);
            this.butAdd.Size = new Size(70, 24);
            this.butAdd.Click += new EventHandler(this.butAdd_Click);
            this.butDel.Text = "删除";
            this.butDel.Location = new Point(130, 305);
            this.butDel.Size = new Size(70, 24);
            this.butDel.Click += new EventHandler(this.butDel_Click);
            this.butCancel.Text = "取消";
            this.butCancel.Location = new Point(210, 305);
            this.butCancel.Size = new Size(70, 24);
            this.butCancel.Click += new EventHandler(this.butCancel_Click);
            this.ClientSize = new Size(302, 340);
            this.Controls.AddRange(new Control[] { this.labLoc, this.cmbLoc, this.lstKn, this.labKn, this.cmbKn, this.butAdd, this.butDel, this.butCancel });
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Name = "frmKnowDepSet";
            this.Text = "科室知识库设置";
            this.Load += new EventHandler(this.frmKnowDepSet_Load);
        }
    }
}

/*
 * Hosts a layout designer for a screen template. The template XML is fetched by ItmName; its
 * Root/MetaData fields are listed on the left, and the ConDesign canvas on the right is built from
 * Root/InstanceData. Clicking a field hands it to the canvas for placement, while the buttons
 * attach a knowledge code (the Link attribute) or a grouped table header to the selected field
 * inside the same document. LoadTemplate runs once and is the only place xmldoc is set, so
 * SaveForm calls it first, then rebuilds InstanceData from the canvas and sends the whole document
 * back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace NurEmrMaintain
{
    /// <summary>
    /// 界面模版设计: 模版字段(Root/MetaData)放到画布conDesign2上, 保存时写回Root/InstanceData
    /// </summary>
    public class frmdesign : Form
    {
        /// <summary>
        /// Static and cleared before each knowledge dialog, so a code left from an earlier pick is
        /// never reused; butKnow_Click reads it after the dialog closes.
        /// </summary>
        public static string KnowledgeCode = "";    //frmjmcode(知识库)选中的知识库代码
        public static string KnowledgeText = "";
        public string KCode = "";                   //模版代码 Root/MetaData@RelName
        public string ItmName = "";                 //"WinTmp"+版本节点路径
        public string ItmText = "";
        public DesignForm.ConDesign conDesign2;

        /// <summary>
        /// Null until LoadTemplate has parsed the template; it stays null if the fetch or parse
        /// fails, which turns SaveForm into a no-op.
        /// </summary>
        private XmlDocument xmldoc;
        /// <summary>
        /// Set before any work in LoadTemplate, so a failed load is not retried by SaveForm or by a
        /// later Load.
        /// </summary>
        private bool loaded;
        private SplitContainer splitContainer1;
        private TabControl tabLeft;
        private TabPage tabField;
        private TabPage tabProp;
        private ListBox lstField;
        private Panel panelButtons;
        private Button butKnow;
        private Button butHead;
        private Label lbInfo;
        private PropertyGrid propertyGrid1;

        public frmdesign()
        {
            InitializeComponent();
        }

        private void frmdesign_Load(object sender, EventArgs e)
        {
            LoadTemplate();
            // Any failure reading the config, such as a missing file, a missing attribute or a
            // non-numeric value, is swallowed and the canvas keeps SystemColors.Window.
            try
            {
                XmlDocument cfg = new XmlDocument();
                cfg.Load(Comm.CurrPath + "\\NurEmrapp.xml");
                XmlNodeList xlist = cfg.GetElementsByTagName("BackColor");
                // val only acts as a switch; the color itself comes from the A, R, G and B
                // attributes, each of which must be 0 to 255, otherwise FromArgb throws into the
                // catch.
                if (xlist.Count > 0 && xlist[0].Attributes["val"].Value != "")
                {
                    conDesign2.BackColor = Color.FromArgb(Convert.ToInt32(xlist[0].Attributes["A"].Value), Convert.ToInt32(xlist[0].Attributes["R"].Value),
                        Convert.ToInt32(xlist[0].Attributes["G"].Value), Convert.ToInt32(xlist[0].Attributes["B"].Value));
                }
            }
            catch (Exception)
            {
            }
        }

        #region 读取与保存
        /// <summary>
        /// 取模版并重建画布; SaveForm在窗体显示前被调用时也先走这里
        /// </summary>
        private void LoadTemplate()
        {
            if (loaded)
            {
                return;
            }
            loaded = true;
            if (ItmText != "")
            {
                this.Text = ItmText;
            }
            string ss;
            try
            {
                // A failed fetch returns with xmldoc still null; because loaded is already true, a
                // later save does nothing.
                ss = DataComm.GetstreamData(ItmName, "web.LANDARENNurEmrMainComm:GetKStream");
            }
            catch (Exception err)
            {
                MessageBox.Show("读取界面模版出错: " + err.Message);
                return;
            }
            XmlDocument doc = new XmlDocument();
            // A null or empty stream is treated as a new template: doc stays empty and gets Root
            // and MetaData below.
            if (ss != null && ss != "")
            {
                try
                {
                    doc.LoadXml(ss);
                }
                catch (Exception err)
                {
                    // 模版无法解析时不允许保存, 以免覆盖服务器上的数据
                    MessageBox.Show("界面模版格式错误: " + err.Message);
                    return;
                }
            }
            // After these steps Root and MetaData always exist, which SaveForm, FillFields and
            // SelectedField rely on.
            if (doc["Root"] == null)
            {
                doc.AppendChild(doc.CreateElement("Root"));
            }
            if (doc["Root"]["MetaData"] == null)
            {
                doc["Root"].AppendChild(doc.CreateElement("MetaData"));
            }
            XmlElement meta = doc["Root"]["MetaData"];
            // A stored RelName wins over the caller's KCode; KCode is written only into a template
            // that has no RelName yet.
            if (meta.GetAttribute("RelName") != "")
            {
                KCode = meta.GetAttribute("RelName");
            }
            else if (KCode != "")
            {
                meta.SetAttribute("RelName", KCode);
            }
            XmlElement inst = doc["Root"]["InstanceData"];
            int id;
            // The canvas counter starts at the saved IDNO, or at 100 when there is no InstanceData
            // or IDNO is not an integer.
            if (inst == null || !int.TryParse(inst.GetAttribute("IDNO"), out id))
            {
                id = 100;
            }
            conDesign2.connum = id;
            // inst is null here for a new template.
            conDesign2.InitWindow(inst);
            // xmldoc is assigned only after the canvas is initialised, so every earlier return
            // keeps SaveForm from sending a half-loaded document.
            xmldoc = doc;
            FillFields();
        }

        /// <summary>
        /// 保存界面模版: Root/InstanceData由画布重建, 其余(MetaData, 表头)原样写回
        /// </summary>
        public void SaveForm()
        {
            LoadTemplate();
            if (xmldoc == null)
            {
                return;
            }
            XmlElement root = xmldoc["Root"];
            XmlElement meta = root["MetaData"];
            if (KCode != "")
            {
                meta.SetAttribute("RelName", KCode);
            }
            // ComFlag defaults to N when absent; it is sent in the save key and is not written
            // into MetaData.
            string comflag = meta.GetAttribute("ComFlag");
            if (comflag == "")
            {
                comflag = "N";
            }
            // ImportNode copies the canvas XML into xmldoc so it can be inserted there; the copy
            // is then stamped with the canvas's current connum.
            XmlElement inst = (XmlElement)xmldoc.ImportNode(conDesign2.GetConXml(), true);
            int idno = conDesign2.connum;
            inst.SetAttribute("IDNO", idno.ToString());
            // Replacing keeps InstanceData at its old position; only a template without one gets
            // it appended at the end of Root.
            if (root["InstanceData"] != null)
            {
                root.ReplaceChild(inst, root["InstanceData"]);
            }
            else
            {
                root.AppendChild(inst);
            }
            try
            {
                // The key joins ItmName, ItmText, KCode and comflag with fixed separator strings;
                // a reply of "0" means success, and any other text is shown as the error.
                string ret = DataComm.SaveEmrSub(ItmName + "#*^#*^#*^" + ItmText + "#*^" + KCode + "#*^" + comflag, xmldoc.OuterXml);
                if (ret != "0")
                {
                    MessageBox.Show(ret);
                    return;
                }
                // Success is reported only in the status label, without a dialog.
                lbInfo.Text = "已保存 " + DateTime.Now.ToString("HH:mm:ss");
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }
        #endregion

        #region 字段
        private void FillFields()
        {
            lstField.Items.Clear();
            foreach (XmlNode nd in xmldoc["Root"]["MetaData"].ChildNodes)
            {
                // Only element children become list items; Value holds the element name that
                // SelectedField uses to find the node again.
                if (nd.NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                ComboBoxItem item = new ComboBoxItem();
                item.Value = nd.Name;
                item.Text = FieldTitle(nd) + "(" + nd.Name + ")";
                lstField.Items.Add(item);
            }
        }

        /// <summary>
        /// Falls back to the element name when Title is missing, so list items read "Title(name)"
        /// or "name(name)".
        /// </summary>
        private static string FieldTitle(XmlNode nd)
        {
            return nd.Attributes["Title"] == null ? nd.Name : nd.Attributes["Title"].Value;
        }

        private XmlElement SelectedField()
        {
            ComboBoxItem item = lstField.SelectedItem as ComboBoxItem;
            if (item == null || xmldoc == null)
            {
                return null;
            }
            // Looks the field up by name under MetaData on every call, so it returns null when the
            // item no longer matches an element.
            return xmldoc["Root"]["MetaData"][item.Value.ToString()];
        }

        /// <summary>
        /// 点击字段: 画布准备好, 下一次点击放置该字段
        /// </summary>
        private void lstField_MouseClick(object sender, MouseEventArgs e)
        {
            // Clicks on empty space below the last item are ignored, because SelectedItem would
            // still hold the previous item.
            if (lstField.IndexFromPoint(e.Location) < 0)
            {
                return;
            }
            XmlElement field = SelectedField();
            if (field == null)
            {
                return;
            }
            // A canvas control already named after the field means it is placed; the cursor goes
            // back to the arrow and nothing is handed to the canvas.
            if (conDesign2.Controls.Find(field.Name, false).Length > 0)
            {
                lbInfo.Text = FieldTitle(field) + " 已在界面上";
                conDesign2.Cursor = Cursors.Arrow;
                return;
            }
            // The field node, the document, the name, the caption and control type B are all
            // handed to the canvas before the placement click.
            conDesign2.Cursor = Cursors.Cross;
            conDesign2.ConXmlNd = field;
            conDesign2.xmdoc = xmldoc;
            conDesign2.lbname = field.Name;
            conDesign2.lbtext = FieldTitle(field);
            conDesign2.ControlTyp = "B";
            lbInfo.Text = "在界面上点击放置: " + FieldTitle(field);
        }

        /// <summary>
        /// 字段关联知识库元素(Link)
        /// </summary>
        private void butKnow_Click(object sender, EventArgs e)
        {
            XmlElement field = SelectedField();
            if (field == null)
            {
                MessageBox.Show("请先选择字段!");
                return;
            }
            KnowledgeCode = "";
            KnowledgeText = "";
            frmjmcode frm = new frmjmcode();
            frm.codename = "KnowledgeStock";
            frm.codetext = "知识库";
            // Link is set only when the dialog returns OK and a code was actually chosen;
            // cancelling keeps any existing Link.
            if (frm.ShowDialog() == DialogResult.OK && KnowledgeCode != "")
            {
                field.SetAttribute("Link", KnowledgeCode);
                lbInfo.Text = FieldTitle(field) + " 关联 " + KnowledgeText;
            }
        }

        /// <summary>
        /// 表格字段的表头分组: 结果写入Root/字段@Head, 分组结构写成Root/字段的子节点
        /// </summary>
        private void butHead_Click(object sender, EventArgs e)
        {
            XmlElement field = SelectedField();
            // Only fields whose element name starts with T are treated as tables.
            if (field == null || !field.Name.StartsWith("T"))
            {
                MessageBox.Show("请先选择表格字段!");
                return;
            }
            string cols = "";
            // Columns are the field's element children that have a Title, passed as "name|title^"
            // pairs; e.g. columns C1 (Name) and C2 (Age) give "C1|Name^C2|Age^".
            foreach (XmlNode col in field.ChildNodes)
            {
                if (col.NodeType == XmlNodeType.Element && col.Attributes["Title"] != null)
                {
                    cols += col.Name + "|" + col.Attributes["Title"].Value + "^";
                }
            }
            frmGroupHead frm = new frmGroupHead();
            frm.root = field.Name;
            frm.roothead = FieldTitle(field);
            frm.xmdoc = xmldoc;
            // The previous group tree at Root/<field name>, possibly null, is passed so the dialog
            // can start from it.
            frm.TreeXmlNod = xmldoc["Root"][field.Name];
            frm.NodeStr = cols;
            Comm.formset(frm);
            if (frm.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            // The group tree lives directly under Root, beside MetaData, and not inside the
            // field's MetaData element.
            XmlElement head = xmldoc["Root"][field.Name];
            if (head == null)
            {
                head = xmldoc.CreateElement(field.Name);
                // A new tree is inserted before MetaData.
                xmldoc["Root"].InsertBefore(head, xmldoc["Root"]["MetaData"]);
            }
            // Old groups and attributes are cleared, so the tree is rebuilt entirely from
            // GroupHead.
            head.RemoveAll();
            head.SetAttribute("Head", frm.GroupHead);
            BuildHeadTree(head, frm.GroupHead);
            lbInfo.Text = FieldTitle(field) + " 表头已设置";
        }

        /// <summary>
        /// 把frmGroupHead的结果("键|文字^"按深度优先排列)还原成分组树, 供下次打开时显示.
        /// 分组的键以表格字段名开头; "键|键"表示下一列的父分组; 没有它时列属于最近的分组.
        /// </summary>
        private void BuildHeadTree(XmlElement head, string headstr)
        {
            // groups maps each group key to its element, starting with the table field itself;
            // last is the most recently created group, and mark is a one-shot parent override.
            string root = head.Name;
            Dictionary<string, XmlElement> groups = new Dictionary<string, XmlElement>();
            groups[root] = head;
            XmlElement last = head;
            XmlElement mark = null;
            // Example for table T1: "T11|G1^T12|G2^C1|A^T11|T11^C2|B^" puts T11 and T12 under T1
            // and C1 under T12, the latest group; the marker then sends C2 to T11.
            foreach (string pair in headstr.Split('^'))
            {
                string[] kv = pair.Split('|');
                // The empty piece after the final "^" and pairs without "|" are skipped.
                if (kv.Length < 2 || kv[0] == "")
                {
                    continue;
                }
                string key = kv[0], text = kv[1];
                // A marker counts only when its key names a group already created; otherwise the
                // pair is added as an ordinary element with that text as Title.
                if (key == text && groups.ContainsKey(key))
                {
                    mark = groups[key];
                    continue;
                }
                XmlElement el = xmldoc.CreateElement(key);
                el.SetAttribute("Title", text);
                // A key that starts with the table name and is longer than it becomes a group
                // under the longest existing group key that prefixes it, e.g. T111 goes under T11
                // rather than T1.
                if (key.StartsWith(root) && key != root)
                {
                    string pkey = root;
                    foreach (string k in groups.Keys)
                    {
                        if (key.StartsWith(k) && k.Length > pkey.Length && k != key)
                        {
                            pkey = k;
                        }
                    }
                    groups[pkey].AppendChild(el);
                    groups[key] = el;
                    last = el;
                }
                else
                {
                    (mark != null ? mark : last).AppendChild(el);
                }
                // The marker applies to one element only, and creating a group also clears it.
                mark = null;
            }
        }
        #endregion

        #region 画布
        /// <summary>
        /// 选中的控件显示到属性框, 并选中对应字段
        /// </summary>
        private void conDesign2_Paint(object sender, PaintEventArgs e)
        {
            // The work below runs only while ProperFlag is false and then sets the flag, so
            // repeated paints do nothing until something clears it again.
            if (conDesign2.ProperFlag)
            {
                return;
            }
            conDesign2.ProperFlag = true;
            Control cur = conDesign2.currentControl;
            if (cur == null)
            {
                propertyGrid1.SelectedObject = null;
                return;
            }
            // For a control that contains children, the property grid shows its first child;
            // otherwise it shows the control itself.
            propertyGrid1.SelectedObject = cur.Controls.Count > 0 ? cur.Controls[0] : cur;
            // Selecting the list item whose value equals the control name keeps the field list in
            // step with the canvas; with no match the selection stays as it was.
            for (int i = 0; i < lstField.Items.Count; i++)
            {
                if (((ComboBoxItem)lstField.Items[i]).Value.ToString() == cur.Name)
                {
                    lstField.SelectedIndex = i;
                }
            }
        }

        private void conDesign2_KeyDown(object sender, KeyEventArgs e)
        {
            // SelFlag is true only while Ctrl is the sole modifier and is refreshed on every key
            // press, so Ctrl+Shift sets it to false.
            conDesign2.SelFlag = e.Modifiers == Keys.Control;
        }
        #endregion

        /// <summary>
        /// Panel2 scrolls, so the fixed 800x600 canvas stays reachable in a smaller window, and
        /// FixedPanel keeps the left panel at 200 pixels when the form is resized.
        /// </summary>
        private void InitializeComponent()
        {
            this.splitContainer1 = new SplitContainer();
            this.tabLeft = new TabControl();
            this.tabField = new TabPage();
            this.tabProp = new TabPage();
            this.lstField = new ListBox();
            this.panelButtons = new Panel();
            this.butKnow = new Button();
            this.butHead = new Button();
            this.lbInfo = new Label();
            this.propertyGrid1 = new PropertyGrid();
            this.conDesign2 = new DesignForm.ConDesign();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // lstField
            this.lstField.Dock = DockStyle.Fill;
            this.lstField.Name = "lstField";
            this.lstField.MouseClick += new MouseEventHandler(this.lstField_MouseClick);
            // butKnow
            this.butKnow.Location = new Point(3, 3);
            this.butKnow.Size = new Size(80, 25);
            this.butKnow.Text = "关联知识库";
            this.butKnow.Click += new EventHandler(this.butKnow_Click);
            // butHead
            this.butHead.Location = new Point(88, 3);
            this.butHead.Size = new Size(80, 25);
            this.butHead.Text = "表头分组";
            this.butHead.Click += new EventHandler(this.butHead_Click);
            // lbInfo
            this.lbInfo.Location = new Point(3, 32);
            this.lbInfo.Size = new Size(180, 36);
            this.lbInfo.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            // panelButtons
            this.panelButtons.Controls.Add(this.butKnow);
            this.panelButtons.Controls.Add(this.butHead);
            this.panelButtons.Controls.Add(this.lbInfo);
            this.panelButtons.Dock = DockStyle.Bottom;
            this.panelButtons.Height = 70;
            // tabField
            this.tabField.Controls.Add(this.lstField);
            this.tabField.Controls.Add(this.panelButtons);
            this.tabField.Text = "字段";
            // propertyGrid1
            this.propertyGrid1.Dock = DockStyle.Fill;
            this.propertyGrid1.Name = "propertyGrid1";
            // tabProp
            this.tabProp.Controls.Add(this.propertyGrid1);
            this.tabProp.Text = "属性";
            // tabLeft
            this.tabLeft.Controls.Add(this.tabField);
            this.tabLeft.Controls.Add(this.tabProp);
            this.tabLeft.Dock = DockStyle.Fill;
            // conDesign2
            this.conDesign2.BackColor = SystemColors.Window;
            this.conDesign2.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.World);
            this.conDesign2.Location = new Point(4, 3);
            this.conDesign2.Name = "conDesign2";
            this.conDesign2.Size = new Size(800, 600);
            this.conDesign2.Paint += new PaintEventHandler(this.conDesign2_Paint);
            this.conDesign2.KeyDown += new KeyEventHandler(this.conDesign2_KeyDown);
            // splitContainer1
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Size = new Size(1000, 650);
            this.splitContainer1.FixedPanel = FixedPanel.Panel1;
            this.splitContainer1.Panel1.Controls.Add(this.tabLeft);
            this.splitContainer1.Panel2.AutoScroll = true;
            this.splitContainer1.Panel2.Controls.Add(this.conDesign2);
            this.splitContainer1.SplitterDistance = 200;
            // frmdesign
            this.ClientSize = new Size(1000, 650);
            this.ForeColor = SystemColors.ControlText;      //不随停靠容器的浅绿前景色, 否则画布上的文字看不清
            this.Controls.Add(this.splitContainer1);
            this.Name = "frmdesign";
            this.Text = "界面模版设计";
            this.Load += new EventHandler(this.frmdesign_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}

/*
 * Edits one knowledge base element, whose XML keeps field definitions under Root/MetaData and the
 * text with its field instances under Root/InstanceData. On load the XML is fetched by CodeName,
 * the definitions fill the item list, and ClsXml renders the document into the rich text box. Each
 * edit is passed to ClsXml calls that change the XmlDocument, and the text is then redrawn from
 * that document. After every change or caret move, ShowField finds the field under the caret and
 * offers its values. Save writes the whole document back through NurEmrMaintainDAO.SaveEmrItm.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using NurEmrMaintain.DAO;

namespace NurEmrMaintain
{
    /// <summary>
    /// 知识库元素内容编辑: 记录CodeName(Root/MetaData中的项目定义, Root/InstanceData中的文字与项目),
    /// 编辑由ClsXml完成, 保存用SaveEmrItm(CodeName, CodeText, xml)
    /// </summary>
    public class frmknowledge : Form
    {
        /// <summary>
        /// The record code: it is used to load the XML and to save it, and it is stamped on Root as
        /// RelName when saving.
        /// </summary>
        public string CodeName = "";
        /// <summary>
        /// The display name, used only in the window title, in the load error and in the save call.
        /// </summary>
        public string CodeText = "";
        /// <summary>
        /// The screen position applied on load; because StartPosition is Manual, the form opens
        /// exactly there.
        /// </summary>
        public int X;
        public int Y;

        /// <summary>
        /// Created in the load handler; the MetaData and InstanceData getters need Root with both
        /// children to exist, otherwise they throw.
        /// </summary>
        private XmlDocument xmdoc;
        // The field instance under the caret, whose value the list on the right offers.
        private XmlNode curField;
        private RichTextBox richTextBox1;
        private ListBox lstItm;
        private TextBox txtTitle;
        private ComboBox cmbTyp;
        private TextBox txtItms;
        private Button butAdd;
        private Button butUpdate;
        private Button butInsert;
        private GroupBox grpValue;
        private ListBox lstVal;
        private Button butSetValue;
        private Button butDel;
        private Button butSave;
        private Button butCancel;

        // Field kinds and the letter their element names start with (ClsXml treats M, O and D
        // values as whole; a D field gets DateFlag/TimeFlag).
        private static readonly string[] TypText = { "单选", "多选", "日期", "文本" };
        /// <summary>
        /// Kept in the same order as TypText, so one index maps a combo box caption to its letter;
        /// for example, 日期 at index 2 gives D.
        /// </summary>
        private static readonly string[] TypName = { "O", "M", "D", "T" };

        public frmknowledge()
        {
            InitializeComponent();
        }

        private XmlNode MetaData
        {
            get { return xmdoc["Root"]["MetaData"]; }
        }

        private XmlNode InstanceData
        {
            get { return xmdoc["Root"]["InstanceData"]; }
        }

        private void frmknowledge_Load(object sender, EventArgs e)
        {
            this.Text = "知识库元素：" + CodeText + "(" + CodeName + ")";
            this.Location = new Point(X, Y);
            xmdoc = new XmlDocument();
            string xml = "";
            // A failed fetch is only reported: xml stays empty, nothing is loaded into the
            // document, and the form still opens.
            try
            {
                xml = ClsStock.GetTreeData(CodeName, "NurEmr.NurEmrSubItm");
            }
            catch (Exception ex)
            {
                MessageBox.Show("获取：" + CodeText + "(" + CodeName + ")内容出错：" + ex.Message);
            }
            if (!string.IsNullOrEmpty(xml))
            {
                xmdoc.LoadXml(xml);
            }
            ClsXml.AddItmNod(xmdoc, "", "");
            FillItmList();
            // Renders the whole document with no current node and the caret at 0.
            ClsXml.GetXmlTxt(xmdoc, null, 0, richTextBox1);
            ShowField();
        }

        /// <summary>
        /// List order follows the order of the MetaData children, and definitions without a Title
        /// are skipped; later code relies on the newest definition being the last entry.
        /// </summary>
        private void FillItmList()
        {
            lstItm.Items.Clear();
            foreach (XmlNode xn in MetaData.ChildNodes)
            {
                if (xn.Attributes["Title"] != null)
                {
                    lstItm.Items.Add(xn.Attributes["Title"].Value);
                }
            }
        }

        /// <summary>
        /// Maps the first letter of a definition's element name back to its caption; for example,
        /// element M3 gives 多选.
        /// </summary>
        private string TypOf(XmlNode def)
        {
            return TypText[Array.IndexOf(TypName, def.Name.Substring(0, 1))];
        }

        // Rebuilds the text from the XML with the caret at start, and shows the field there.
        private void ShowText(XmlNode currnod, int start)
        {
            ClsXml.GetXmlTxt(xmdoc, currnod, start, richTextBox1);
            ShowField();
        }

        // After typing at start: the caret moves on by what the text grew, which is nothing where
        // ClsXml does not take the key.
        private void ShowTyped(int start, int before)
        {
            ClsXml.GetXmlTxt(xmdoc, null, start, richTextBox1);
            // Example: with 10 characters of text, typing one character at 4 gives 11 characters
            // and the caret moves to 5; if ClsXml ignored the key, the length stays 10 and the
            // caret stays at 4.
            richTextBox1.SelectionStart = start + Math.Max(0, richTextBox1.Text.Length - before);
            ShowField();
        }

        /// <summary>
        /// Shows the values the field under the caret can take: its items, or for a date field the
        /// current time.
        /// </summary>
        private void ShowField()
        {
            string title = ClsXml.GetString(InstanceData, richTextBox1.SelectionStart);
            // GetString leaves the matching node in the static ClsXml.CurrNod, so that value must
            // be read right after the call.
            curField = ClsXml.CurrNod;
            lstVal.Items.Clear();
            // Clearing curField here makes 填入 refuse to act while the caret is in plain text.
            if (title == "" || curField == null)
            {
                curField = null;
                grpValue.Text = "项目值";
                return;
            }
            grpValue.Text = "项目值：" + title;
            XmlNode def = ClsXml.findItmNode(title, MetaData);
            if (def == null)
            {
                return;
            }
            // Only M fields allow several values to be picked; butSetValue joins them into one
            // value.
            lstVal.SelectionMode = def.Name.StartsWith("M") ? SelectionMode.MultiSimple : SelectionMode.One;
            if (def.Name.StartsWith("D"))
            {
                // A date field offers a single value, the current time to the minute.
                lstVal.Items.Add(DateTime.Now.ToString("yyyy-MM-dd HH:mm"));
            }
            else if (def["Itms"] != null)
            {
                foreach (XmlNode itm in def["Itms"].ChildNodes)
                {
                    lstVal.Items.Add(itm.InnerText);
                }
            }
        }

        /// <summary>
        /// Backspace, Delete and Enter never reach the control itself; each becomes a document
        /// edit, and the text is then redrawn.
        /// </summary>
        private void richTextBox1_KeyDown(object sender, KeyEventArgs e)
        {
            int start = richTextBox1.SelectionStart;
            if (e.KeyCode == Keys.Back || e.KeyCode == Keys.Delete)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                if (richTextBox1.SelectionLength > 0)
                {
                    RemoveSelection();
                    return;
                }
                // One character before (Backspace) or after (Delete) the caret; a field goes as a
                // whole when its last character is removed.
                if (e.KeyCode == Keys.Back)
                {
                    start--;
                }
                // Backspace at position 0, or Delete at the end of the text, has no character to
                // remove.
                if (start < 0 || start >= richTextBox1.Text.Length)
                {
                    return;
                }
                ClsXml.RemoveSel(xmdoc, start, richTextBox1.Text.Substring(start, 1));
                ShowText(null, start);
                return;
            }
            if (e.KeyCode == Keys.Enter)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                // The length before the edit lets ShowTyped move the caret past the line break
                // only if one was actually added.
                int before = richTextBox1.Text.Length;
                try
                {
                    ClsXml.SaveXml(xmdoc, start, "KeyEnter", richTextBox1, null, start, start);
                }
                catch (ArgumentOutOfRangeException)
                {
                    // SaveXml takes a line break only in free text; before or inside a field it
                    // fails before changing the document, so the key is simply not taken.
                }
                ShowTyped(start, before);
            }
        }

        /// <summary>
        /// Every printable key is handled here instead of by the control. Plain text and text-field
        /// values are inserted and saved through SaveXml, while choice and date fields refuse
        /// typing.
        /// </summary>
        private void richTextBox1_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = true;
            // Control characters are dropped; Backspace, Delete and Enter are already handled in
            // KeyDown.
            if (e.KeyChar < ' ')
            {
                return;
            }
            // A selection is replaced: it is removed from the document first, and the caret
            // position is read only after that.
            if (richTextBox1.SelectionLength > 0)
            {
                RemoveSelection();
            }
            int start = richTextBox1.SelectionStart;
            string title = ClsXml.GetString(InstanceData, start);
            XmlNode field = ClsXml.CurrNod;
            string changetyp = "keydown";
            if (title != "" && field != null)
            {
                // IndexOf finds the letter anywhere in the instance's element name, not only in
                // the first character as TypOf does.
                bool whole = field.Name.IndexOf("M") != -1 || field.Name.IndexOf("O") != -1 || field.Name.IndexOf("D") != -1;
                if (field.Attributes["Value"] == null)
                {
                    // Typing into an empty text field gives it its first character.
                    if (!whole)
                    {
                        ClsXml.SetNodValue(xmdoc, field, e.KeyChar.ToString());
                        ClsXml.GetXmlStr(xmdoc, richTextBox1, field);
                        ShowField();
                    }
                    return;
                }
                if (whole)
                {
                    return;
                }
                // Typing inside a text field that already has a value is saved as a change to its
                // Value, not as new free text.
                changetyp = "Value";
            }
            int before = richTextBox1.Text.Length;
            // The character goes into the control's text before SaveXml gets the range from start
            // to start + 1, the span of the new character.
            richTextBox1.Text = richTextBox1.Text.Insert(start, e.KeyChar.ToString());
            ClsXml.SaveXml(xmdoc, start, changetyp, richTextBox1, null, start, start + 1);
            ShowTyped(start, before);
        }

        /// <summary>
        /// Shared by Backspace or Delete over a selection, by typing over one, and by 删除选中; after
        /// the redraw the caret returns to where the selection started.
        /// </summary>
        private void RemoveSelection()
        {
            int start = richTextBox1.SelectionStart;
            ClsXml.RemoveSel(xmdoc, start, richTextBox1.SelectedText);
            ShowText(null, start);
        }

        /// <summary>
        /// Clicks and arrow keys move the caret without editing anything, so the value list is
        /// refreshed on every mouse release and key release.
        /// </summary>
        private void richTextBox1_MouseUp(object sender, MouseEventArgs e)
        {
            ShowField();
        }

        private void richTextBox1_KeyUp(object sender, KeyEventArgs e)
        {
            ShowField();
        }

        /// <summary>
        /// Loads the chosen definition's title, kind and options into the editing boxes, where 修改项目
        /// and 插入 use them.
        /// </summary>
        private void lstItm_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lstItm.SelectedIndex < 0)
            {
                return;
            }
            XmlNode def = ClsXml.findItmNode(lstItm.SelectedItem.ToString(), MetaData);
            txtTitle.Text = def.Attributes["Title"].Value;
            cmbTyp.Text = TypOf(def);
            txtItms.Text = "";
            ClsXml.SetItmStr(txtItms, def["Itms"]);
        }

        private void butAdd_Click(object sender, EventArgs e)
        {
            string title = txtTitle.Text.Trim();
            int k = Array.IndexOf(TypText, cmbTyp.Text);
            if (title == "" || k < 0)
            {
                MessageBox.Show("项目名称及类型不能为空！");
                return;
            }
            // Titles must be unique, because definitions are found by title through findItmNode.
            if (ClsXml.findItmNode(title, MetaData) != null)
            {
                MessageBox.Show("项目名称重复！");
                return;
            }
            // Element names are the kind letter and a number not used yet.
            int n = MetaData.ChildNodes.Count + 1;
            // Example: with 3 definitions and a new single-choice field, the search starts at O4
            // and moves on to O5 if O4 is taken.
            while (MetaData[TypName[k] + n] != null)
            {
                n++;
            }
            txtTitle.Text = title;
            ClsXml.AddItmNod(xmdoc, TypName[k] + n, title);
            // Only choice fields take options from txtItms; date and text fields get none.
            if (TypName[k] == "O" || TypName[k] == "M")
            {
                ClsXml.AddItm(txtItms, MetaData.LastChild, xmdoc, txtTitle);
            }
            FillItmList();
            // The new definition was appended last, so selecting the last entry shows it.
            lstItm.SelectedIndex = lstItm.Items.Count - 1;
        }

        private void butUpdate_Click(object sender, EventArgs e)
        {
            if (lstItm.SelectedIndex < 0)
            {
                MessageBox.Show("请选择项目！");
                return;
            }
            XmlNode def = ClsXml.findItmNode(lstItm.SelectedItem.ToString(), MetaData);
            string title = txtTitle.Text.Trim();
            XmlNode same = ClsXml.findItmNode(title, MetaData);
            // Keeping the current title is allowed; only a different definition that already has
            // the new title is refused.
            if (title == "" || (same != null && same != def))
            {
                MessageBox.Show("项目名称不能为空或重复！");
                return;
            }
            txtTitle.Text = title;
            // For choice fields, the title goes through txtTitle into AddItm together with the
            // options; other kinds just have their Title attribute set.
            if (def.Name.StartsWith("O") || def.Name.StartsWith("M"))
            {
                ClsXml.AddItm(txtItms, def, xmdoc, txtTitle);
            }
            else
            {
                def.Attributes["Title"].Value = title;
            }
            // The field's places in the text carry its title too.
            foreach (XmlNode xn in InstanceData.ChildNodes)
            {
                if (xn.Name == def.Name)
                {
                    xn.Attributes["Title"].Value = title;
                }
            }
            // Refilling the list clears the selection, so the index is restored; an update does
            // not change the list order.
            int sel = lstItm.SelectedIndex;
            FillItmList();
            lstItm.SelectedIndex = sel;
            // Redraws so every instance of the renamed field shows its new title, keeping the
            // caret where it was.
            ShowText(null, richTextBox1.SelectionStart);
        }

        /// <summary>
        /// Puts the chosen field at the caret, as an empty field showing {Title}.
        /// </summary>
        private void butInsert_Click(object sender, EventArgs e)
        {
            // Also runs on a double click in the item list.
            if (lstItm.SelectedIndex < 0)
            {
                MessageBox.Show("请选择项目！");
                return;
            }
            int start = richTextBox1.SelectionStart;
            // Fields cannot nest, so inserting is refused while the caret is inside one.
            if (ClsXml.GetString(InstanceData, start) != "")
            {
                MessageBox.Show("光标在项目中，不能插入！");
                return;
            }
            XmlNode def = ClsXml.findItmNode(lstItm.SelectedItem.ToString(), MetaData);
            ClsXml.SaveXml(xmdoc, start, "drag", richTextBox1, def, start, start);
            ShowText(def, start);
            richTextBox1.Focus();
        }

        private void butSetValue_Click(object sender, EventArgs e)
        {
            if (curField == null || lstVal.SelectedItems.Count == 0)
            {
                MessageBox.Show("请选择项目值！");
                return;
            }
            string value = "";
            foreach (object o in lstVal.SelectedItems)
            {
                // Several picked values are joined with a full-width comma; for example, A and B
                // give A，B.
                value = value + (value == "" ? "" : "，") + o.ToString();
            }
            XmlNode field = curField;
            ClsXml.SetNodValue(xmdoc, field, value);
            ClsXml.GetXmlStr(xmdoc, richTextBox1, field);
            ShowField();
            richTextBox1.Focus();
        }

        private void butDel_Click(object sender, EventArgs e)
        {
            if (richTextBox1.SelectionLength == 0)
            {
                MessageBox.Show("请选择要删除的内容！");
                return;
            }
            RemoveSelection();
        }

        private void butSave_Click(object sender, EventArgs e)
        {
            // The record carries its own code, as import and export expect.
            XmlElement root = xmdoc["Root"];
            root.SetAttribute("RelName", CodeName);
            string ret = NurEmrMaintainDAO.SaveEmrItm(CodeName, CodeText, xmdoc.OuterXml);
            // SaveEmrItm signals success with the string "0"; anything else is shown as the error,
            // and the form stays open.
            if (ret != "0")
            {
                MessageBox.Show("保存失败：" + ret);
                return;
            }
            MessageBox.Show("保存成功！");
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Places the text editor on the left and the definition and value groups on the right.
        /// HideSelection is off, so the selection stays visible while focus is elsewhere and 删除选中
        /// shows what it will remove.
        /// </summary>
        private void InitializeComponent()
        {
            this.richTextBox1 = new RichTextBox();
            this.lstItm = new ListBox();
            this.txtTitle = new TextBox();
            this.cmbTyp = new ComboBox();
            this.txtItms = new TextBox();
            this.butAdd = new Button();
            this.butUpdate = new Button();
            this.butInsert = new Button();
            this.grpValue = new GroupBox();
            this.lstVal = new ListBox();
            this.butSetValue = new Button();
            this.butDel = new Button();
            this.butSave = new Button();
            this.butCancel = new Button();
            GroupBox grpItm = new GroupBox();

            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Location = new Point(10, 10);
            this.richTextBox1.Size = new Size(420, 440);
            this.richTextBox1.HideSelection = false;
            this.richTextBox1.KeyDown += new KeyEventHandler(this.richTextBox1_KeyDown);
            this.richTextBox1.KeyPress += new KeyPressEventHandler(this.richTextBox1_KeyPress);
            this.richTextBox1.KeyUp += new KeyEventHandler(this.richTextBox1_KeyUp);
            this.richTextBox1.MouseUp += new MouseEventHandler(this.richTextBox1_MouseUp);

            grpItm.Text = "项目";
            grpItm.Location = new Point(440, 5);
            grpItm.Size = new Size(250, 300);
            this.lstItm.Location = new Point(10, 20);
            this.lstItm.Size = new Size(230, 80);
            this.lstItm.SelectedIndexChanged += new EventHandler(this.lstItm_SelectedIndexChanged);
            this.lstItm.DoubleClick += new EventHandler(this.butInsert_Click);
            Label lblTitle = new Label();
            lblTitle.Text = "名称";
            lblTitle.Location = new Point(10, 113);
            lblTitle.AutoSize = true;
            this.txtTitle.Location = new Point(50, 110);
            this.txtTitle.Size = new Size(190, 21);
            Label lblTyp = new Label();
            lblTyp.Text = "类型";
            lblTyp.Location = new Point(10, 141);
            lblTyp.AutoSize = true;
            this.cmbTyp.Location = new Point(50, 138);
            this.cmbTyp.Size = new Size(190, 21);
            this.cmbTyp.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbTyp.Items.AddRange(TypText);
            Label lblItms = new Label();
            lblItms.Text = "选项";
            lblItms.Location = new Point(10, 168);
            lblItms.AutoSize = true;
            this.txtItms.Location = new Point(50, 166);
            this.txtItms.Size = new Size(190, 90);
            this.txtItms.Multiline = true;
            this.txtItms.ScrollBars = ScrollBars.Vertical;
            this.butAdd.Text = "新增项目";
            this.butAdd.Location = new Point(10, 265);
            this.butAdd.Size = new Size(70, 25);
            this.butAdd.Click += new EventHandler(this.butAdd_Click);
            this.butUpdate.Text = "修改项目";
            this.butUpdate.Location = new Point(90, 265);
            this.butUpdate.Size = new Size(70, 25);
            this.butUpdate.Click += new EventHandler(this.butUpdate_Click);
            this.butInsert.Text = "插入";
            this.butInsert.Location = new Point(170, 265);
            this.butInsert.Size = new Size(70, 25);
            this.butInsert.Click += new EventHandler(this.butInsert_Click);
            grpItm.Controls.AddRange(new Control[] { this.lstItm, lblTitle, this.txtTitle, lblTyp, this.cmbTyp, lblItms, this.txtItms, this.butAdd, this.butUpdate, this.butInsert });

            this.grpValue.Text = "项目值";
            this.grpValue.Location = new Point(440, 310);
            this.grpValue.Size = new Size(250, 140);
            this.lstVal.Location = new Point(10, 20);
            this.lstVal.Size = new Size(150, 110);
            this.butSetValue.Text = "填入";
            this.butSetValue.Location = new Point(170, 20);
            this.butSetValue.Size = new Size(70, 25);
            this.butSetValue.Click += new EventHandler(this.butSetValue_Click);
            this.grpValue.Controls.AddRange(new Control[] { this.lstVal, this.butSetValue });

            this.butDel.Text = "删除选中";
            this.butDel.Location = new Point(10, 460);
            this.butDel.Size = new Size(75, 25);
            this.butDel.Click += new EventHandler(this.butDel_Click);
            this.butSave.Text = "保存";
            this.butSave.Location = new Point(530, 460);
            this.butSave.Size = new Size(75, 25);
            this.butSave.Click += new EventHandler(this.butSave_Click);
            this.butCancel.Text = "取消";
            this.butCancel.Location = new Point(615, 460);
            this.butCancel.Size = new Size(75, 25);
            this.butCancel.DialogResult = DialogResult.Cancel;
            this.CancelButton = this.butCancel;

            this.Controls.AddRange(new Control[] { this.richTextBox1, grpItm, this.grpValue, this.butDel, this.butSave, this.butCancel });
            this.ClientSize = new Size(700, 495);
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "知识库元素";
            this.Load += new EventHandler(this.frmknowledge_Load);
        }
    }
}

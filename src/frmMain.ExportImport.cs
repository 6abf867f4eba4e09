/*
 * Handles the main window's menu and toolbar actions: saving the template trees, editing folder
 * properties, exporting and importing template and knowledge XML, and forwarding resize and colour
 * commands to the active designer. Tree actions start from the focused node of the tree in wc's
 * current content. They pick the matching in-memory XmlDocument by tree name: WinTmp uses xmdoc,
 * PrnReport uses xmprndoc and KnowledgeStock uses doc. Record codes are built from the tree name
 * and the shared ItemName field as it stands after getParentStr has run on a node, so ItemName is
 * reset to "" just before each such call and read right after it. Exports fetch stored XML with
 * GetTreeData or ClsStock.GetTreeData and write it to files. Imports send file XML through
 * DataComm.SaveEmrSub and then store the tree again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Docking;
using Crownwood.DotNetMagic.Forms;
using System.Collections;
using System.Xml;
using Crownwood.DotNetMagic.Controls;
using System.Data.SqlClient;
using System.Drawing.Printing;
namespace NurEmrMaintain
{
    public partial class frmMain : DotNetMagicForm
    {
        #region 菜单操作与按钮操作
        /// <summary>
        /// 保存无需提示
        /// </summary>
        private void SaveNoText()
        {
            // handledTrees records each tree name once it has been handled, so a tree is never
            // sent twice in the same pass.
            Hashtable handledTrees = new Hashtable();
            // When wc is null nothing is saved and no message is shown. Only the tree shown in
            // wc's current content is saved; the loop over all contents just finds the Content
            // whose control has that name, so its Control.Name and Text identify the stored tree.
            if (wc != null)
            {
                foreach (Content ct in wc.Contents)
                {
                    TreeControl tc = (TreeControl)ct.Control;
                    if (wc.CurrentContent.Control.Name == tc.Name)
                    {
                        // treeDoc starts as a fresh document and is replaced by the shared
                        // document matching the tree name. For any other tree name the rebuilt XML
                        // goes only into this throwaway document.
                        XmlDocument treeDoc = new XmlDocument();
                        if (!handledTrees.Contains(tc.Name))
                        {
                            if (tc.Name == "WinTmp")
                            {
                                treeDoc = xmdoc;
                            }
                            if (tc.Name == "PrnReport")
                            {
                                treeDoc = xmprndoc;
                            }
                            if (tc.Name == "KnowledgeStock")
                            {
                                treeDoc = doc;
                            }
                            handledTrees.Add(tc.Name, "1");
                            // strxml is empty at this point, so the block below always runs and
                            // the tree is always rebuilt from the control before it is sent.
                            string strxml = "";
                            if (strxml == "")
                            {
                                // Both tables are emptied before getStockXml runs and are read
                                // after it, so only entries present after this rebuild reach the
                                // NAME and DATE saves below.
                                foldnameha.Clear();
                                verdateha.Clear();
                                strxml = getStockXml(tc, "");
                                // LoadXml replaces the shared document's contents with the rebuilt
                                // XML, keeping the in-memory copy in step with what is sent. If
                                // the string is not well-formed XML, LoadXml throws and nothing is
                                // saved.
                                treeDoc.LoadXml(strxml);
                            }
                            if (strxml != "")
                            {
                                // A tree whose XML contains none of the substrings "fold", "ver"
                                // or "itm" counts as empty and is refused with a message showing
                                // the XML. This is a plain substring search, so those letters
                                // anywhere in the text let it pass.
                                if (strxml.IndexOf("fold") == -1 && strxml.IndexOf("ver") == -1 && strxml.IndexOf("itm") == -1)
                                {
                                    MessageBox.Show("空白目录不允许保存：" + strxml);
                                }
                                else
                                {
                                    try
                                    {
                                        // A failed SaveEmrMian is reported but not rethrown, and
                                        // the name and date saves below still run.
                                        DataComm.SaveEmrMian(ct.Control.Name, strxml);
                                    }
                                    catch
                                    {
                                        MessageBox.Show("保存目录" + ct.Control.Text + "失败!");
                                    }
                                    string strname = "";
                                    // Each entry adds "|key^value", so entries A→x and B→y give
                                    // "|A^x|B^y", with a leading separator. Hashtable enumeration
                                    // order is not defined, so the order of the pairs can vary
                                    // between runs.
                                    foreach (DictionaryEntry d in foldnameha)
                                    {
                                        string key = d.Key.ToString();
                                        string val = d.Value.ToString();
                                        strname = strname + "|" + key + "^" + val;
                                    }
                                    // An empty table produces an empty string, and then nothing is
                                    // sent.
                                    if (strname != "")
                                    {
                                        DataComm.SaveMainName(ct.Control.Name, "NAME", strname);
                                    }
                                    // Dates are joined in the same "|key^value" form and stored
                                    // under "DATE" rather than "NAME".
                                    string strdate = "";
                                    foreach (DictionaryEntry d in verdateha)
                                    {
                                        string key = d.Key.ToString();
                                        string val = d.Value.ToString();
                                        strdate = strdate + "|" + key + "^" + val;
                                    }
                                    if (strdate != "")
                                    {
                                        DataComm.SaveMainName(ct.Control.Name, "DATE", strdate);
                                    }
                                }

                            }
                        }

                    }
                }
            }
        }
        /// <summary>
        /// The toolbar button calls Save, not SaveNoText.
        /// </summary>
        private void ToolStripSave_Click(object sender, EventArgs e)
        {
            Save();
        }

        /// <summary>
        /// Saves every open designer in wform whose control is a frmdesign; contents holding any
        /// other control type are skipped.
        /// </summary>
        private void MenuSaveForm_Click(object sender, EventArgs e)
        {
            if (wform == null)
                return;
            foreach (Content con in wform.Contents)
            {
                frmdesign frm = con.Control as frmdesign;
                if (frm != null)
                {
                    frm.SaveForm();
                }
            }
        }
        private void toolStripContainer1_ContentPanel_Load(object sender, EventArgs e)
        {
        }

        private void menuaddnewver_Click(object sender, EventArgs e)
        {
            TreeControl tc = (TreeControl)wc.CurrentContent.Control;
            // The local doc hides the field of the same name, which is why the knowledge tree's
            // document is reached through this.doc.
            XmlDocument doc = new XmlDocument();
            if (tc.Name == "WinTmp")
            {
                doc = xmdoc;
            }
            if (tc.Name == "PrnReport")
            {
                doc = xmprndoc;
            }
            if (tc.Name == "KnowledgeStock")
            {
                doc = this.doc;
            }
            // ItemName is preset to "Ver" before newItem is asked to add a "ver" node to the
            // focused tree and its document.
            ItemName = "Ver";
            newItem("ver", tc, 0, doc);
        }

        private void menufoldproperty_Click(object sender, EventArgs e)
        {
            TreeControl tc = (TreeControl)wc.CurrentContent.Control;
            XmlDocument doc = new XmlDocument();
            if (tc.Name == "WinTmp")
            {
                doc = xmdoc;
            }
            if (tc.Name == "PrnReport")
            {
                doc = xmprndoc;
            }
            if (tc.Name == "KnowledgeStock")
            {
                doc = this.doc;
            }
            // The XML element is found by the focused node's key beneath the ROOT element of the
            // document that belongs to this tree.
            XmlNode node = findNode(tc.FocusNode.Key.ToString(), doc["ROOT"]);
            frmfolditm frm = new frmfolditm();
            // Title must exist on the node. Desc, foldtyp and foldcat are read only when present.
            // They are read before the dialog, so on OK the values it sets are the ones written.
            ItemName = node.Attributes["Title"].Value ;
            if (node.Attributes["Desc"] != null)
            {
                ItemDesc = node.Attributes["Desc"].Value;
            }
            if (node.Attributes["foldtyp"] != null)
            {
                foldtyp = node.Attributes["foldtyp"].Value;
            }
            if (node.Attributes["foldcat"] != null)
            {
                foldcat = node.Attributes["foldcat"].Value;
            }
            DialogResult dr=frm.ShowDialog();
            if(dr==DialogResult.OK)
            {
            // On OK all four attributes are written back in place on the tree's document, those
            // the node lacked being added. The tree is sent to the server only by a later save.
            node.Attributes["Title"].Value = ItemName;
            ((XmlElement)node).SetAttribute("Desc", ItemDesc);
            ((XmlElement)node).SetAttribute("foldtyp", foldtyp);
            ((XmlElement)node).SetAttribute("foldcat", foldcat);
            }
        }

        private void menuexport_Click(object sender, EventArgs e)
        {
            SaveFileDialog loSaveFile = new SaveFileDialog();
            loSaveFile.Filter = "xml文件(*.xml)|*.xml";
            loSaveFile.Title = "保存xml文档";
            TreeControl tc = (TreeControl)wc.CurrentContent.Control;
            // In the knowledge tree, any node except the root "NOD" is handed to ExportKnowledge
            // with the NurEmr.NurEmrSub class; the root falls through to the whole-tree export
            // further down.
            if (tc.Name == "KnowledgeStock" && tc.FocusNode.Key.ToString() != "NOD")
            {
                ExportKnowledge(wc, "NurEmr.NurEmrSub");
                return;

            }
            // A key containing "fold" marks a folder. Here each child of the folder is expected to
            // hold versions, and one file is written per child, taken from the version under it.
            if (tc.FocusNode.Key.ToString().IndexOf("fold") != -1)
            {               
                Node nd = tc.FocusNode;
                // A folder is exported only if its first child's first child is a version node.
                // An empty folder, or one whose first child is empty, exports nothing.
                if (nd.Nodes.Count == 0 || nd.Nodes[0].Nodes.Count == 0 || nd.Nodes[0].Nodes[0].Key.ToString().Substring(0, 3) != "ver")
                {
                    return;
                }
                if (loSaveFile.ShowDialog() == DialogResult.OK)
                {
                    // The path before the last separator is the chosen directory. A subfolder
                    // named after the folder text is created there, and one file per child goes
                    // into it.
                    int index = loSaveFile.FileName.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
                    string path = loSaveFile.FileName.Substring(0, index);
                    path = CreateFileOrFolder.CreatFold(path, nd.Text);
                    foreach (Node n in nd.Nodes)
                    {
                        // A child with nothing under it, such as an empty subfolder, has no file.
                        if (n.Nodes.Count == 0)
                        {
                            continue;
                        }
                        ItemName = "";
                        // The record code is the tree name followed by ItemName as getParentStr
                        // leaves it for the child's first version; for example, "WinTmp" and
                        // "0101" give "WinTmp0101".
                        getParentStr(n.Nodes[0]);
                        string code = tc.Name + ItemName;
                        // n.Nodes[0].Parent is n itself, so each file is named "<code>-<child
                        // text>.xml" inside the new subfolder.
                        loSaveFile.FileName = System.IO.Path.Combine(path, code + "-" + n.Nodes[0].Parent.Text + ".xml");
                        string loNewPath = loSaveFile.FileName;
                        // An empty reply writes no file. A load or save error is shown for that
                        // child only, and the loop goes on with the next child.
                        String strxml = GetTreeData(code, "NurEmr.NurEmrSub");
                        XmlDocument doc = new XmlDocument();
                        if (strxml != "")
                        {
                            try
                            {
                                doc.LoadXml(strxml);
                                doc.Save(loNewPath);
                            }
                            catch (Exception ee)
                            {
                                MessageBox.Show(ee.Message);
                            }
                        }

                    }
                }
            }
            else
            {
                // The root node "NOD" exports the whole tree: its main record, fetched under the
                // tree's name with the NurEmr.NurEmrMain class, goes into the single chosen file.
                if (tc.FocusNode.Key.ToString() == "NOD")
                {
                    loSaveFile.FileName = tc.Name;
                    if (loSaveFile.ShowDialog() == DialogResult.OK)
                    {
                        string lsNewPath = loSaveFile.FileName;
                        string strData = ClsStock.GetTreeData(tc.Name, "NurEmr.NurEmrMain");
                        XmlDocument doc = new XmlDocument();
                        // A null or empty reply writes nothing and shows no message.
                        if (strData != "" && strData != null)
                        {
                            doc.LoadXml(strData);
                            doc.Save(lsNewPath);
                        }
                    }
                }
                else
                {
                    // Apart from folders and the root, only version nodes, whose keys start with
                    // "ver", can be exported; any other node returns without a message.
                    if (tc.FocusNode.Key.ToString().Substring(0, 3) != "ver")
                    {
                        return;
                    }
                    ItemName = "";
                    getParentStr(tc.FocusNode);
                    string code = tc.Name + ItemName;
                    // The suggested file name is "<code>-<text of the version's parent>", matching
                    // the name the folder export gives the same version.
                    loSaveFile.FileName = code + "-" + tc.FocusNode.Parent.Text;
                    if (loSaveFile.ShowDialog() == DialogResult.OK)
                    {
                        string loNewPath = loSaveFile.FileName;
                        string strData = GetTreeData(code, "NurEmr.NurEmrSub");

                        XmlDocument doc = new XmlDocument();
                        if (strData != "")
                        {
                            try
                            {
                                doc.LoadXml(strData);
                                doc.Save(loNewPath);
                            }
                            catch (Exception)
                            {
                                // If the XML does not parse, it is patched and parsed again. The
                                // text is split at each '<', empty pieces are dropped, and a piece
                                // that starts with the digit 0 gets "aa" in place of that digit,
                                // because an XML name cannot begin with a digit. For example,
                                // "<0x/>" becomes "<aax/>".
                                string[] fragments = strData.Split('<');
                                string nodestr = "";
                                for (int k = 0; k < fragments.Length; k++)
                                {
                                    string errstr = fragments[k];
                                    if (errstr != "")
                                    {
                                        if (errstr.Substring(0, 1) == "0")
                                        {
                                            errstr = "aa" + errstr.Substring(1, errstr.Length - 1);
                                        }
                                        nodestr = nodestr + "<" + errstr;
                                    }
                                }
                                strData = nodestr;
                                doc.LoadXml(strData);
                                doc.Save(loNewPath);
                            }
                        }
                    }
                }
            }
        }

        private void menuimport_Click(object sender, EventArgs e)
        {
            TreeControl tc = (TreeControl)wc.CurrentContent.Control;
            // The knowledge tree has its own import path in KnowImport; nothing below runs for it.
            if (tc.Name == "KnowledgeStock")
            {
                KnowImport(tc);
                return;

            }
            // Other trees accept an import only on a version node. The code is built exactly as on
            // export, so an exported file maps back to the same version record.
            if (tc.FocusNode.Key.ToString().Substring(0, 3) != "ver")
            {
                return;
            }
            ItemName = "";
            getParentStr(tc.FocusNode);
            string code = tc.Name + ItemName;
            // 获取/使用OpenFiledialog
            OpenFileDialog loOpenFile = new OpenFileDialog();
            XmlDocument doc = new XmlDocument();
            // With no resolver, loading does not fetch external resources such as DTDs referenced
            // by the file.
            doc.XmlResolver = null;
            loOpenFile.InitialDirectory = "c:\\";
            loOpenFile.Filter = "txt files (*.xml)|";
            loOpenFile.FilterIndex = 2;
            loOpenFile.RestoreDirectory = true;
            i = 0;
            if (loOpenFile.ShowDialog() == DialogResult.OK)
            {
                // The type check looks for ".xml" anywhere in the path, not only at its end.
                if (loOpenFile.FileName.IndexOf(".xml") == -1)
                {
                    MessageBox.Show("只能导入xml类型文件！");
                    return;
                }
                try
                {
                    doc.Load(loOpenFile.FileName);
                }
                catch (Exception ee)
                {
                    MessageBox.Show(ee.Message);
                    return;
                }
                // Print and screen templates are told apart by a ShapePrn attribute on the Root
                // element. The print tree requires it and the screen tree rejects it, so a file
                // cannot be imported into the wrong tree.
                if (tc.Name == "PrnReport" && doc["Root"].Attributes["ShapePrn"] == null)
                {
                    MessageBox.Show("请导入打印模板xml!");
                    return;
                }
                if (tc.Name == "WinTmp" && doc["Root"].Attributes["ShapePrn"] != null)
                {
                    MessageBox.Show("请导入界面模板xml!");
                    return;
                }
                string strxml = doc.OuterXml;
                string relname = code;
                string comfllag = "N";
                // RelName and ComFlag on Root/MetaData, when present, replace the defaults, which
                // are the version code and "N".
                if (doc["Root"]["MetaData"].Attributes["RelName"] != null)
                {
                    relname = doc["Root"]["MetaData"].Attributes["RelName"].Value;
                }
                if (doc["Root"]["MetaData"].Attributes["ComFlag"] != null)
                {
                    comfllag = doc["Root"]["MetaData"].Attributes["ComFlag"].Value;
                }
                try
                {
                    // The request joins its fields with "#*^": code, two empty fields, parent
                    // text, relname and flag. For example, "WinTmp01", "Admit", "WinTmp01" and "N"
                    // give "WinTmp01#*^#*^#*^Admit#*^WinTmp01#*^N".
                    string reqstr = code + "#*^#*^#*^" + tc.FocusNode.Parent.Text + "#*^" + relname + "#*^" + comfllag;
                    string result = DataComm.SaveEmrSub(reqstr, strxml);
                    // Any reply other than "0" is shown as the error text. On "0", the node text
                    // is stamped with its key and today's date, and SaveNoText rebuilds and stores
                    // the tree so the new text is kept.
                    if (result != "0")
                    {
                        MessageBox.Show(result);
                    }
                    else
                    {
                        tc.FocusNode.Text = tc.FocusNode.Key + "-" + DateTime.Today.ToLongDateString();
                        SaveNoText();
                        MessageBox.Show("导入成功！");
                    }
                }
                catch (Exception ee)
                {
                    
                    MessageBox.Show(ee.Message);
                    
                }
            }

        }
        /// <summary>
        /// 导入目录
        /// </summary>
        /// <param name="myfold"></param>
        /// <param name="tc"></param>
        private void ImprotFoldFile(MyFolder myfold, TreeControl tc)
        {
            // Walks a directory read from disk. Each file becomes an "itm" node under the focused
            // node and is sent with SaveEmrSub; then each subfolder gets a "fold" node and, if it
            // is not empty, is walked the same way.
            for (int i = 0; i < myfold.files.Length; i++)
            {
                string filepath = myfold.files[i]; string path = myfold.path;
                // The directory and the file name are joined with a backslash.
                filepath = path + "\\" + filepath;
                // The item name comes from the file name after its first hyphen, up to the next
                // dot: "K01-Pain.xml" gives "Pain", and "Pain.xml", with no hyphen, also "Pain".
                string[] nameparts = myfold.files[i].Split(new char[] { '-' }, 2);
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(filepath);
                string code, strxml, lsRelName, comfllag;
                strxml = doc.OuterXml;
                // The fallback relname is ItemName as earlier steps left it, because this file's
                // title is only assigned to ItemName further down.
                code = ItemName;
                comfllag = "N";
                lsRelName = code;
                // When the file's ROOT carries a RelName, the loop index is appended to it; for
                // example, "K01" on the file at index 2 becomes "K012". The new value is written
                // back into the loaded document.
                if (doc["ROOT"].Attributes["RelName"] != null)
                {
                    lsRelName = doc["ROOT"].Attributes["RelName"].Value+i.ToString();
                    doc["ROOT"].Attributes["RelName"].Value=lsRelName;
                }
                string[] titleparts = nameparts[nameparts.Length - 1].Split('.');
                ItemName = titleparts[0];
                // ItemName and ItemCode carry the title and relname into newItem, which adds the
                // item node to the knowledge document this.doc.
                ItemCode = lsRelName;
                // The focused node is remembered here and restored at the end of each pass, so
                // every file's node is added under the same parent even if newItem moves the
                // focus.
                Node nowNode = tc.FocusNode;
                newItem("itm", tc, 6, this.doc);
                try
                {
                    // Here lsRelName serves as both the record code and the relname, and the text
                    // is read from whatever node has the focus after newItem.
                    string reqstr=lsRelName + "#*^#*^#*^"+tc.FocusNode.Text+"#*^"+lsRelName+"#*^"+comfllag;
                    string result = DataComm.SaveEmrSub(reqstr, strxml);
                    if (result != "0")
                    {
                        MessageBox.Show(result);
                    }
                }
                catch (Exception ee)
                {

                    MessageBox.Show(ee.Message);

                }
                tc.FocusNode = nowNode;
            }
            // Subfolders that hold files or subfolders are descended into.
            for (int i = 0; i < myfold.folders.Length; i++)
            {
                // The local document from the loop above is out of scope here, so doc is the
                // knowledge document field. A folder node is added even for a subfolder that is
                // empty.
                newItem("fold", tc, 3, doc);
                if (myfold.folders[i].files.Length > 0 || myfold.folders[i].folders.Length > 0)
                {
                    ImprotFoldFile(myfold.folders[i], tc);
                }
            }
        }
        /// <summary>
        /// 知识库导入
        /// </summary>
        /// <param name="tc"></param>
        private void KnowImport(TreeControl tc)
        {
            // On a folder node the user picks a directory instead of a file. GetFile.GetList reads
            // it into a MyFolder tree, and ImprotFoldFile imports that tree under the focused
            // folder; cancelling the dialog returns without doing anything.
            if (tc.FocusNode.Key.ToString().IndexOf("fold") != -1)
            {
                FolderBrowserDialog folderDlg = new FolderBrowserDialog();//创建一个打开文件夹对话框对象folderDlg。
                if (folderDlg.ShowDialog() == DialogResult.OK)
                {
                    string mypath = folderDlg.SelectedPath;
                    MyFolder folder = default(MyFolder);
                    GetFile filelist = new GetFile();
                    folder = filelist.GetList(mypath);
                    ImprotFoldFile(folder,tc);
                }
                return;
            }
            // 获取/使用OpenFiledialog
            OpenFileDialog loOpenFile = new OpenFileDialog();
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            loOpenFile.InitialDirectory = "c:\\";
            loOpenFile.Filter = "txt files (*.xml)|";
            loOpenFile.FilterIndex = 2;
            loOpenFile.RestoreDirectory = true;
            ItemName = "";
            getParentStr(tc.FocusNode);
            // The code built from the tree name and ItemName is used only when the file's ROOT has
            // no RelName.
            string code = tc.Name + ItemName;
            if (loOpenFile.ShowDialog() == DialogResult.OK)
            {
                doc.Load(loOpenFile.FileName);
                string strxml = doc.OuterXml;
                string relcode = code;
                string comfllag = "N";
                if (doc["ROOT"].Attributes["RelName"] != null)
                {
                    relcode = doc["ROOT"].Attributes["RelName"].Value;
                }
                // The keyword check runs only when relcode differs from the node's Tooltip, which
                // holds the code of the last import into that node, so importing the same record
                // again into the same node is allowed.
                if (relcode != tc.FocusNode.Tooltip)
                {
                    string catstr=NurEmrMaintain.DAO.NurEmrMaintainDAO.GetGenStream("KnowledgeStock");

                    if (strxml != null)
                    {
                        XmlDocument catdoc = new XmlDocument();
                        catdoc.LoadXml(catstr);
                        string knowtitle = "";
                        // The keyword looked up is relcode without its last two characters; for
                        // example, "KN0103" gives "KN01".
                        string treecode = relcode.Substring(0, relcode.Length - 2);
                        // Both values are passed by ref. A non-empty title afterwards means the
                        // keyword already exists in the catalog, and the import is refused.
                        ifhaveknow(catdoc, ref treecode, ref knowtitle);
                        if (knowtitle != "")//关键字存在
                        {
                            MessageBox.Show("关键字存在，不允许导入");
                            return;
                        }
                    }
                }
                // The Tooltip is updated before the server save, so it keeps the new code even if
                // the save reply is an error.
                tc.FocusNode.Tooltip = relcode;
                try
                {
                    string reqstr = relcode + "#*^#*^#*^" + tc.FocusNode.Text + "#*^" + relcode + "#*^" + comfllag;
                    string result = DataComm.SaveEmrSub(reqstr, strxml);
                    if (result != "0")
                    {
                        MessageBox.Show(result);
                    }
                    // Only a successful save registers the node's text and code through creatknow.
                    if (result == "0")
                    {
                        creatknow(tc.FocusNode.Text, relcode);
                    }
                }
                catch (Exception ee)
                {
                    
                    MessageBox.Show(ee.Message);
                    
                }
            }
        }
        /// <summary>
        /// 导入知识库目录
        /// </summary>
        private void ImportFoldKnow()
        {
            FolderBrowserDialog folderDlg = new FolderBrowserDialog();//创建一个打开文件夹对话框对象folderDlg。
            if (folderDlg.ShowDialog() == DialogResult.OK)
            {
                string mypath = folderDlg.SelectedPath;
                MyFolder folder = default(MyFolder);
                GetFile filelist = new GetFile();
                folder = filelist.GetList(mypath);
                int content = folder.folders.Length;


            }
        }

        private void menuRelWin_Click(object sender, EventArgs e)
        {
            TreeControl tc = (TreeControl)wc.CurrentContent.Control;
            // Linking starts only from a version node; any other node returns without a message.
            if (tc.FocusNode.Key.ToString().Substring(0, 3) != "ver")
            {
                return;
            }
            ItemName = "";
            getParentStr(tc.FocusNode);
            //打印图形数据文件
            string prncode = "PrnReport" + ItemName;
            // The dialog is placed at the screen's top-left. It is given the screen tree's code
            // and caption together with the print template code, and choosing OK is what triggers
            // the link.
            frmwindtmpdata frm = new frmwindtmpdata();
            frm.codename = "WinTmp";
            frm.codetext = "界面模版";
            frm.PrnCode = prncode;
            frm.Location = new Point(0, 0);
            if (frm.ShowDialog() == DialogResult.OK)
            {
                frmdesignRep repform = new frmdesignRep();
                // The print template is read into a designer that is not shown, the chosen screen
                // template is added to its links, and it is saved.
                repform.ItmName = prncode;
                // The print template code is "PrnReport" plus ItemName, whichever tree holds the
                // focused node.
                repform.ItmText = tc.FocusNode.Text;
                repform.LinkWinTmp();
            }
        }

        private void toolStripContainer1_BottomToolStripPanel_Click(object sender, EventArgs e)
        {

        }

        private void frmMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Every EMR code recorded in OpenedEmrCodes is unlocked before the application exits,
            // so the records are released. Application.Exit then closes any forms that are still
            // open.
            for (int i = 0; i < OpenedEmrCodes.Count; i++)
            {
                string code = OpenedEmrCodes[i].ToString();
                NurEmrMaintain.DAO.NurEmrMaintainDAO.unLockEmrSub(code);
            }
            Application.Exit();
        }

        /// <summary>
        /// The four resize handlers forward to the active frmdesign's conDesign2. When wform is
        /// null, has no current content, or shows a print designer, they do nothing.
        /// </summary>
        private void toolStripButton2_Click(object sender, EventArgs e)
        {
            if (wform == null || wform.CurrentContent == null)
            {
                return;
            }
            frmdesign frm = wform.CurrentContent.Control as frmdesign;
            if (frm != null)
            {
                DesignForm.ConDesign cd = frm.conDesign2;
                cd.menuaddheight_Click();
            }
         }

        /// <summary>
        /// Same guards as above; widens the active screen designer.
        /// </summary>
        private void menuaddwidth_Click(object sender, EventArgs e)
        {
            if (wform == null || wform.CurrentContent == null)
            {
                return;
            }
            frmdesign frm = wform.CurrentContent.Control as frmdesign;
            if (frm != null)
            {
                DesignForm.ConDesign cd = frm.conDesign2;
                cd.menuaddwidth_Click();
            }
        }

        /// <summary>
        /// Same guards; reduces the height of the active screen designer.
        /// </summary>
        private void menusubheight_Click(object sender, EventArgs e)
        {
            if (wform == null || wform.CurrentContent == null)
            {
                return;
            }
            frmdesign frm = wform.CurrentContent.Control as frmdesign;
            if (frm != null)
            {
                DesignForm.ConDesign cd = frm.conDesign2;
                cd.menusubheight_Click();
            }
        }

        /// <summary>
        /// Same guards; reduces the width of the active screen designer.
        /// </summary>
        private void menusubwidth_Click(object sender, EventArgs e)
        {
            if (wform == null || wform.CurrentContent == null)
            {
                return;
            }
            frmdesign frm = wform.CurrentContent.Control as frmdesign;
            if (frm != null)
            {
                DesignForm.ConDesign cd = frm.conDesign2;
                cd.menusubwidth_Click();
            }
        }

        private void testToolStripMenuItem_Click(object sender, EventArgs e)
        {
           
        }

        private void menusetSize_Click(object sender, EventArgs e)
        {
            if (wform == null)
            {
                return;
            }
            if (wform.CurrentContent == null)
            {
                return;
            }
            frmdesign frm = wform.CurrentContent.Control as frmdesign;
            if (frm == null)
            {
                return;
            }
            DesignForm.ConDesign cd = frm.conDesign2;
            frmSetSize sizeform = new frmSetSize();
            // W and H are static fields on frmSetSize. They pass the designer's current size into
            // the dialog and carry the new size back out.
            frmSetSize.W = cd.Width;
            frmSetSize.H = cd.Height;
            Comm.formset(sizeform);
            if (sizeform.ShowDialog() == DialogResult.OK)
            {
                // The size is applied only on OK; cancelling leaves the designer unchanged.
                cd.Size = new Size(frmSetSize.W, frmSetSize.H);
            }
        }

        /// <summary>
        /// 颜色配置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            if (colorDialog1.ShowDialog() == DialogResult.OK)
            {
                Color c = colorDialog1.Color;
                // The colour goes to the active screen designer's conDesign2 or the print
                // designer's conDesign1, whichever is shown.
                if (wform != null && wform.CurrentContent != null)
                {
                    frmdesign f = wform.CurrentContent.Control as frmdesign;
                    if (f != null)
                    {
                        f.conDesign2.BackColor = c;
                    }
                    frmdesignRep fr = wform.CurrentContent.Control as frmdesignRep;
                    if (fr != null)
                    {
                        fr.conDesign1.BackColor = c;
                    }
                }

                // The colour is also stored in NurEmrapp.xml in Comm.CurrPath. The name and the A,
                // R, G and B components are kept as attributes of a BackColor element.
                XmlDocument doc = new XmlDocument();
                doc.Load(Comm.CurrPath + "\\NurEmrapp.xml");
                XmlNodeList nodelist = doc.GetElementsByTagName("BackColor");
                XmlNode node = doc.SelectSingleNode("configuration");
                // With no BackColor element yet, one is created under the configuration element
                // and the file is saved at once. Otherwise every existing BackColor element is
                // overwritten.
                if (nodelist.Count == 0)
                {
                    XmlElement colornode = doc.CreateElement("BackColor");
                    colornode.SetAttribute("val", c.Name);
                    colornode.SetAttribute("R", c.R.ToString());
                    colornode.SetAttribute("A", c.A.ToString());
                    colornode.SetAttribute("G", c.G.ToString());
                    colornode.SetAttribute("B", c.B.ToString());
                    node.AppendChild(colornode);
                    doc.Save(Comm.CurrPath + "\\NurEmrapp.xml");
                    return;
                }
                for (int i = 0; i < nodelist.Count; i++)
                {
                    nodelist[i].Attributes["val"].Value = c.Name;
                    nodelist[i].Attributes["R"].Value = c.R.ToString();
                    nodelist[i].Attributes["A"].Value = c.A.ToString();
                    nodelist[i].Attributes["G"].Value = c.G.ToString();
                    nodelist[i].Attributes["B"].Value = c.B.ToString();
                }
                doc.Save(Comm.CurrPath + "\\NurEmrapp.xml");
            }
        }

        /// <summary>
        /// 根据版本导出知识库
        /// </summary>
        /// <param name="wc"></param>
        /// <param name="ClsName"></param>
        private void ExportKnowledge(WindowContent wc, string ClsName)
        {
            SaveFileDialog loSaveFile = new SaveFileDialog();
            loSaveFile.Filter = "xml文件(*.xml)|*.xml";
            loSaveFile.Title = "保存xml文档";
            TreeControl tc = (TreeControl)wc.CurrentContent.Control;
            // The suggested file name defaults to the focused node's text.
            loSaveFile.FileName = tc.FocusNode.Text;
            if (tc.FocusNode.Key.ToString().IndexOf("fold") != -1)
            {
                Node nd = tc.FocusNode;
                // A folder is exported only if its first child is an item node; an empty folder
                // exports nothing.
                if (nd.Nodes.Count == 0 || nd.Nodes[0].Key.ToString().Substring(0, 3) != "itm")
                {
                    return;
                }
                if (loSaveFile.ShowDialog() == DialogResult.OK)
                {
                    int index = loSaveFile.FileName.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
                    string path = loSaveFile.FileName.Substring(0, index);
                    path = CreateFileOrFolder.CreatFold(path, nd.Text);

                    // Every direct child is written as one flat file; subfolders are not descended
                    // into here, unlike in ExportFold.
                    foreach (Node n in nd.Nodes)
                    {
                        ItemName = "";
                        getParentStr(n);
                        string code = ItemName;
                        loSaveFile.FileName = System.IO.Path.Combine(path, code + "-" + n.Text + ".xml");
                        string loNewPath = loSaveFile.FileName;
                        // A non-empty Tooltip holds the record code stored at import and replaces
                        // ItemName for the lookup. The file name still uses the code from
                        // getParentStr.
                        if (n.Tooltip != "")
                        {
                            ItemName = n.Tooltip;
                        }
                        String strxml = "";
                        // For the NurEmr.NurEmrSubItm class the record is looked up first as
                        // "<tree>.<code>", then as the bare code if that returns null. For
                        // example, tree "KnowledgeStock" and code "K01" try "KnowledgeStock.K01"
                        // first.
                        if (ClsName == "NurEmr.NurEmrSubItm")
                        {
                            strxml = ClsStock.GetTreeData(tc.Name + "." + ItemName, ClsName);
                            if (strxml == null)
                            {
                                strxml = ClsStock.GetTreeData(ItemName, ClsName);
                            }
                        }
                        else
                        {
                            strxml = GetTreeData(ItemName, ClsName);
                        }
                        XmlDocument doc = new XmlDocument();
                        if (strxml != "" && strxml != null)
                        {
                            doc.LoadXml(strxml);
                            doc.Save(loNewPath);
                        }

                    }
                    // Success is reported once the loop ends, including when some children
                    // returned no data and wrote nothing.
                    MessageBox.Show("成功！");
                }
            }
            else
            {
                // The root node exports the whole tree into a new directory, which CreatFold
                // builds from the chosen location and name. ExportFold fills it, and any error
                // inside is shown as one message.
                if (tc.FocusNode.Key.ToString() == "NOD")
                {
                    Node nd = tc.FocusNode;
                    loSaveFile.Filter = "文件(*.*)|*.*";
                    loSaveFile.Title = "保存文档";
                    if (loSaveFile.ShowDialog() == DialogResult.OK)
                    {
                        int index = loSaveFile.FileName.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
                        string path = loSaveFile.FileName.Substring(0, index);
                        string pathname = nd.Text;
                        if (loSaveFile.FileName != pathname)
                        {
                            pathname = loSaveFile.FileName;
                        }
                        path = CreateFileOrFolder.CreatFold(path, pathname);
                        try
                        {
                            ExportFold(nd, path, loSaveFile, tc.Name, ClsName);
                            MessageBox.Show("成功！");
                        }
                        catch (Exception e2)
                        {
                            MessageBox.Show(e2.Message);
                        }
                    }

                }
                else
                {
                    // A single item node, whose key contains "itm", is written to one file.
                    if (tc.FocusNode.Key.ToString().IndexOf("itm") != -1)
                    {
                        ItemName = "";
                        Node nd = tc.FocusNode;
                        getParentStr(nd);
                        string code = ItemName;
                        loSaveFile.FileName = code + "-" + nd.Text + ".xml";
                        if (loSaveFile.ShowDialog() == DialogResult.OK)
                        {
                            int index = loSaveFile.FileName.LastIndexOf("\\");
                            string loNewPath = loSaveFile.FileName;
                            if (nd.Tooltip != "")
                            {
                                ItemName = nd.Tooltip;
                            }
                            String strxml = "";
                            if (ClsName == "NurEmr.NurEmrSubItm")
                            {
                                // For a single item there is only the bare-code lookup, with no
                                // tree-prefixed attempt first.
                                strxml = ClsStock.GetTreeData(ItemName, ClsName);
                            }
                            else
                            {
                                strxml = GetTreeData(ItemName, ClsName);
                            }
                            XmlDocument doc = new XmlDocument();
                            if (strxml != "" && strxml != null)
                            {
                                try
                                {
                                    doc.LoadXml(strxml);
                                    doc.Save(loNewPath);
                                    MessageBox.Show("成功！");
                                }
                                catch (Exception e2)
                                {
                                    MessageBox.Show(e2.Message);
                                }
                            }

                        }
                    }
                }
            }
        }
        /// <summary>
        /// 导出目录
        /// </summary>
        private void ExportFold(Node foldnode, string path, SaveFileDialog loSaveFile, string tcname, string ClsName)
        {
            Node nd = foldnode;
            string pathnew = "";
            if (path != "")
            {
                pathnew = path;
            }
            // FileHt maps each folder key to its directory and stays filled across calls. Since
            // n.Parent is this folder, the lookup below gives back the path stored here, so each
            // subfolder is created inside this folder's directory.
            FileHt[foldnode.Key.ToString()] = path;
            foreach (Node n in nd.Nodes)
            {
                // Folders recurse with their own directory. Everything else is written as
                // "<code>-<text>.xml" into this folder's directory.
                if (n.Key.ToString().IndexOf("fold") != -1)
                {
                    if (FileHt.Contains(n.Parent.Key.ToString()))
                    {
                        pathnew = FileHt[n.Parent.Key.ToString()].ToString();
                    }
                    pathnew = CreateFileOrFolder.CreatFold(pathnew, n.Text);
                    ExportFold(n, pathnew, loSaveFile, tcname, ClsName);
                }
                else
                {
                    ItemName = "";
                    getParentStr(n);
                    string code = ItemName;
                    // Non-folder children are written as "<code>-<text>.xml" into this folder's
                    // own directory.
                    loSaveFile.FileName = System.IO.Path.Combine(path, code + "-" + n.Text + ".xml");
                    string loNewPath = loSaveFile.FileName;
                    if (n.Tooltip != "")
                    {
                        ItemName = n.Tooltip;
                    }
                    String strxml = "";
                    // The NurEmr.NurEmrSubItm class again uses only the bare code here, with no
                    // tree-prefixed attempt.
                    if (ClsName == "NurEmr.NurEmrSubItm")
                    {
                        strxml = ClsStock.GetTreeData(ItemName, ClsName);
                    }
                    else
                    {
                        strxml = GetTreeData(ItemName, ClsName);
                    }
                    XmlDocument doc = new XmlDocument();
                    if (strxml != "" && strxml != null)
                    {
                        doc.LoadXml(strxml);
                        doc.Save(loNewPath);
                    }

                }
            }

        }

        private void MenuExportKn_Click(object sender, EventArgs e)
        {
            try
            {
                // The knowledge export from this menu uses the wcsub window and the
                // NurEmr.NurEmrSubItm class, and any exception is shown rather than thrown.
                ExportKnowledge(wcsub, "NurEmr.NurEmrSubItm");
            }
            catch (Exception e1)
            {
                MessageBox.Show(e1.Message);
            }
        }
        #endregion
    }
}

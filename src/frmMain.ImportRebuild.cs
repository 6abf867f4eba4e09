/*
 * Imports XML templates from disk into the maintenance trees, and rebuilds a template tree from
 * flat server records. Folder import walks a MyFolder listing recursively. Each file other than
 * one named exactly ".xml" becomes an item node with a server-unique code, and its XML is saved.
 * Each subfolder becomes a folder node. The static ItemName and ItemCode fields carry the next
 * node's title and code between steps. Template import adds item nodes under a focused folder,
 * then saves each file and the whole tree XML. Restore turns code^title records into
 * ROOT/NOD/fold/itm/ver XML with makexml, uploads it and reloads the tree from the server.
 */
namespace NurEmrMaintain
{
    using Crownwood.DotNetMagic.Common;
    using Crownwood.DotNetMagic.Controls;
    using Crownwood.DotNetMagic.Docking;
    using Crownwood.DotNetMagic.Forms;
    using NurEmrMaintain.DAO;
    using System;
    using System.Drawing;
    using System.Web.Services;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.Serialization;

    public partial class frmMain : DotNetMagicForm
    {
        //导入某一个文件加下的所有文件
        private void ImprotFoldSubFile(MyFolder myfold, Crownwood.DotNetMagic.Controls.TreeControl tc, string root)
        {
            // Handles one folder level: first its files, each added as an item node under the node
            // focused on entry, then its subfolders, each added as a folder node and recursed
            // into. The Random only supplies suffixes when a code is already taken on the server.
            Random rd = new Random();
            // The code of the tree shown in wcsub prefixes rebased codes and keys the server
            // stream that is read for every subfolder.
            string treecode = wcsub.CurrentContent.Control.Name;
            string treetext = wcsub.CurrentContent.Control.Text;
            for (int i = 0; i < myfold.files.Length; i++)
            {
                string filepath = myfold.files[i];
                // An entry named exactly ".xml" is skipped. Every other entry is loaded as XML,
                // and a file that is not well-formed makes Load throw out of the whole import.
                if (filepath == ".xml")
                {
                    continue;
                }
                string ppath = myfold.path;
                // Entries are joined to myfold.path with a backslash, so they are treated as names
                // inside that folder.
                filepath = ppath + "\\" + filepath;
                string[] hyphenparts = filepath.Split('-');
                XmlDocument filedoc = new XmlDocument();
                filedoc.Load(filepath);
                // Without a RelName attribute on Root, the code starts as whatever title the
                // static ItemName holds at this point.
                string relcode = frmMain.ItemName;
                if (filedoc["Root"].Attributes["RelName"] != null)
                {
                    // The file index is appended, so two files in one folder that share a RelName
                    // get different codes, and the new value is written back into the document.
                    // For example, RelName "Old.Care" on the file at i = 2 becomes "Old.Care2".
                    relcode = filedoc["Root"].Attributes["RelName"].Value + i;
                    filedoc["Root"].Attributes["RelName"].Value = relcode;
                }
                string[] codeparts = relcode.Split('.');
                // A dotted code is rebased onto the current tree and keeps only its second
                // segment, so "Old.Care2" under tree code "Know" becomes "Know.Care2". Any further
                // segments are dropped.
                if (codeparts.Length > 1)
                {
                    relcode = treecode + "." + codeparts[1];
                }
                if (relcode != "")
                {
                    try
                    {
                        // getZSKId returns a non-empty value while the code already exists on the
                        // server. Each retry appends the file index and a random number from 0 to
                        // 99 and asks again, so the code grows until it is free. A failed call
                        // ends the check silently, and the code as it stands is used.
                        string isopened = DataComm.getData("NurEmr.NurEmrSubItmLinkArc", "getZSKId", relcode);
                        while (isopened != "")
                        {

                            relcode = relcode + i + rd.Next(100);
                            isopened = DataComm.getData("NurEmr.NurEmrSubItmLinkArc", "getZSKId", relcode);

                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                // The final code is stored in Root's RelName, and the attribute is added when the
                // file had none, so the saved XML carries the same code as its record.
                if (filedoc["Root"] != null)
                {
                    if (filedoc["Root"].Attributes["RelName"] != null)
                    {
                        filedoc["Root"].Attributes["RelName"].Value = relcode;
                    }
                    else
                    {
                        XmlAttribute xml = filedoc.CreateAttribute("RelName");
                        xml.Value = relcode;
                        filedoc["Root"].Attributes.Append(xml);
                    }
                }
                string stream = filedoc.OuterXml;
                // The node title is the file name up to its first dot: "Care.v2.xml" gives "Care".
                string filename = filepath.Substring(filepath.LastIndexOf("\\") + 1);
                string[] dotparts = filename.Split('.');
                string nodetitle = dotparts[0];
                if (dotparts[0].IndexOf("\\") > -1)
                {
                    int index = dotparts[0].LastIndexOf("\\") + 1;
                    nodetitle = dotparts[0].Substring(index);
                }
                // The title and code are left in the static fields for the node-creation call that
                // follows. Both are cleared once every file of this level is done.
                frmMain.ItemName = nodetitle;
                frmMain.ItemCode = relcode;
                // The record is saved with the text of the node focused after newItem1. Focus is
                // then put back to currNode, so every file of this folder is added under the same
                // parent.
                Crownwood.DotNetMagic.Controls.Node currNode = tc.FocusNode;
                newItem1("itm", tc, 6, false);
                try
                {
                    // A save failure is shown, and the loop goes on with the next file. The node
                    // already added stays in the tree.
                    NurEmrMaintainDAO.SaveEmrItm(relcode, tc.FocusNode.Text, stream);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
                tc.FocusNode = currNode;
            }
            // With ItemCode empty, the folder nodes created below get no tooltip, because
            // newItem1import sets one only for a non-empty code.
            frmMain.ItemName = "";
            frmMain.ItemCode = "";
            for (int i = 0; i < myfold.folders.Length; i++)
            {
                // NodH maps a folder's path to the tree node it was imported under. The first visit
                // records the current focus, and later visits jump back to it so that sibling
                // subfolders attach to the same parent. The full path keeps two folders of the
                // same name under different parents apart.
                string folderpath = myfold.path;
                if (this.NodH.Contains(folderpath))
                {
                    tc.FocusNode = (Crownwood.DotNetMagic.Controls.Node)this.NodH[folderpath];
                }
                else
                {
                    this.NodH[folderpath] = tc.FocusNode;
                }
                // The subfolder's own name, its last path segment, becomes the folder node's
                // title.
                frmMain.ItemName = this.getitmname(myfold.folders[i].path);
                XmlDocument subdoc = new XmlDocument();
                // The server stream for the tree code is read again for every subfolder, so new
                // keys are checked against the latest saved tree. An empty or null stream leaves
                // subdoc with no ROOT element.
                string subrstream = NurEmrMaintainDAO.GetKStream(treecode);
                if (subrstream != "" && subrstream != null)
                {
                    subdoc.LoadXml(subrstream);
                }
                // A subfolder whose name equals the name of the folder chosen for import gets no
                // node of its own. Its contents then go under the node that already has focus.
                if (frmMain.ItemName != root)
                {
                    this.newItem1import("fold", tc, 3, false, subdoc);
                }
                // The recursive call imports the subfolder's files and folders beneath whichever
                // node has focus after the step above.
                this.ImprotFoldSubFile(myfold.folders[i], tc, root);
            }
            // Both saves run at the end of every recursion level, not once for the top folder, so
            // the tree is saved again each time a subfolder finishes.
            this.SaveNoText();
            savesubnotext();
        }
        /// <summary>
        /// Creates a child of the focused node and selects it. Its key extends the focused key with
        /// a child number, and numbers already used in subdoc are skipped. For an item, the word
        /// fold in the prefix becomes itm. For example, focus "fold1" with two children gives an
        /// item key "itm13".
        /// </summary>
        private void newItem1import(string typ, Crownwood.DotNetMagic.Controls.TreeControl tc, int imgindex, bool withTreeName, XmlDocument subdoc)
        {
            Crownwood.DotNetMagic.Controls.Node newNode = new Crownwood.DotNetMagic.Controls.Node();
            string keyprefix = "";
            // The root node keyed NOD adds no prefix, so top-level keys start with the type word
            // alone.
            if (tc.FocusNode.Key.ToString() == "NOD")
            {
                keyprefix = typ;
            }
            else
            {
                keyprefix = tc.FocusNode.Key.ToString();
            }
            if (typ == "itm")
            {
                keyprefix = keyprefix.Replace("fold", "itm");
            }
            // The child number is one past the current child count: focus key "fold1" with two
            // children gives a folder the key "fold13".
            string childno = Convert.ToString(tc.FocusNode.Nodes.Count + 1);

            string newKey = keyprefix + childno;
            //判断key是否存在 存在+1
            XmlNode existing = findNode(keyprefix + childno, subdoc["ROOT"]);
            // On a clash the number goes up one at a time until findNode finds no match. If
            // "fold13" exists, "fold14" is tried next. Only subdoc is searched, not the sibling
            // nodes in the tree.
            if (existing != null)
            {
                XmlNode clash = null;
                int nextno = Convert.ToInt32(childno);
                do
                {
                    nextno++;
                    newKey = keyprefix + nextno;
                    clash = findNode(newKey, subdoc["ROOT"]);
                }
                while (clash != null);
            }
            newNode.Key = newKey;
            newNode.Text = frmMain.ItemName;
            // The tooltip holds the record code. When withTreeName is set, it is prefixed with the
            // tree name to link the node to a knowledge base.
            if (ItemCode != "")
            {
                newNode.Tooltip = ItemCode;
                //绑定知识库时 树名+知识库名
                if (withTreeName == true)
                {
                    newNode.Tooltip = tc.Name + "." + ItemCode;
                }
            }
            // imgindex picks both the icon from the form's imageList and the stored index, so it
            // must lie within that list.
            newNode.Image = this.imageList.Images[imgindex];
            newNode.ImageIndex = imgindex;
            tc.FocusNode.Nodes.Add(newNode);
            newNode.Select();
        }
        /// <summary>
        /// Returns the last path segment. A string with no separator is returned whole.
        /// </summary>
        private string getitmname(string path)
        {
            int index = path.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
            string name = path.Substring(index + 1);
            return name;
        }
        /// <summary>
        /// Starts a folder import into the tree shown in wcsub. NodH is emptied first, so
        /// folder-to-node entries from an earlier import cannot move the focus during this one.
        /// </summary>
        private void toolStripMenuItem4_Click(object sender, EventArgs e)
        {
            this.NodH.Clear();
            TreeControl treeSub = (TreeControl)this.wcsub.CurrentContent.Control;
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            if (fbd.ShowDialog() == DialogResult.OK)
            {
                string path = fbd.SelectedPath;
                MyFolder myfold = new MyFolder();
                GetFile fs = new GetFile();
                myfold = fs.GetList(path);
                // The chosen folder's own name is passed as root, so a subfolder with that name
                // gets no node of its own. A folder ending in \Care gives "Care".
                int index = path.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
                string rootname = path.Substring(index + 1);
                ImprotFoldSubFile(myfold, treeSub, rootname);
            }
        }
        /// <summary>
        /// Imports one XML file as the content of the focused node of the wcsub tree, and sets that
        /// node's tooltip to the code used for the save.
        /// </summary>
        private void toolStripMenuItem1_Click_1(object sender, EventArgs e)
        {
            Crownwood.DotNetMagic.Controls.TreeControl tc = (Crownwood.DotNetMagic.Controls.TreeControl)this.wcsub.CurrentContent.Control;
            OpenFileDialog openFileDialog = new OpenFileDialog();
            XmlDocument xmldoc = new XmlDocument();

            openFileDialog.InitialDirectory = "c:\\";
            openFileDialog.Filter = "txt files (*.xml)|";
            openFileDialog.FilterIndex = 2;
            openFileDialog.RestoreDirectory = true;
            // relname is built from the tree name and the static ItemName as they stand after
            // getParentStr has run on the focused node. It is only the fallback code.
            this.getParentStr(tc.FocusNode);
                string relname = tc.Name + ItemName;
           
        
            if ( openFileDialog.ShowDialog() == DialogResult.OK)
            {
                xmldoc.Load(openFileDialog.FileName);
                string stream = xmldoc.OuterXml;
                string relcode = relname;
                // A RelName attribute on the file's Root replaces the fallback as it is, with no
                // server lookup for an existing code.
                if (xmldoc["Root"].Attributes["RelName"] != null)
                {
                    relcode = xmldoc["Root"].Attributes["RelName"].Value;
                }
                //更新节点id
                tc.FocusNode.Tooltip = relcode;
                //保存数据
                try
                {
                    // The save uses the node's current text as the title. The tooltip has already
                    // changed even when the save fails.
                    NurEmrMaintainDAO.SaveEmrItm(relcode, tc.FocusNode.Text, stream);
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Opens the knowledge-link dialog for the focused node of the wc tree, passing the node's
        /// text as the title and its tooltip as the code.
        /// </summary>
        private void menuRelLoc_Click(object sender, EventArgs e)
        {
            frmLocKnow frm = new frmLocKnow();
            Crownwood.DotNetMagic.Controls.TreeControl tc = (Crownwood.DotNetMagic.Controls.TreeControl)this.wc.CurrentContent.Control;
            frm.title = tc.FocusNode.Text;
            frm.KCode = tc.FocusNode.Tooltip;
            //非系统管理员只能绑定本科室知识库
            if (frmLog.LogoUser != "admin")
            {
                // A user other than admin may go on only from a node whose tooltip is their login
                // location followed by "Kn". This check comes before the fallback below, so such a
                // user on a node with an empty tooltip is always refused.
                if (tc.FocusNode.Tooltip != frmLog.LogoLoc+"Kn")
                {
                   
                    MessageBox.Show("只能关联本科室知识库");
                    return;
                }
                
             }
            // With no tooltip, the node key is used as the code. Only the admin user can reach
            // this line with an empty tooltip.
            if (frm.KCode == "")
            {
                frm.KCode = tc.FocusNode.Key.ToString();
            
            }
            Comm.formset(frm);
            frm.ShowDialog();
        }
        /// <summary>
        /// Opens the department knowledge settings window without blocking, after Comm.formset has
        /// prepared it.
        /// </summary>
        private void menuknowdepSet_Click(object sender, EventArgs e)
        {
            frmKnowDepSet fkdp = new frmKnowDepSet();
            Comm.formset(fkdp);
            fkdp.Show();
        }
        private void erToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }
        //导入
        private void importfiles(MyFolder myfold, Crownwood.DotNetMagic.Controls.TreeControl tc)
        {
            //选择界面模板和打印模板两种
            XmlDocument xmldocR = new XmlDocument();
            // Imports every file of a folder listing as item nodes under the focused folder. For
            // WinTmp or PrnReport, xmldocR refers to the form's shared document for that tree, so
            // loading into it replaces that document's contents. For any other tree it stays a
            // separate new document.
            if (tc.Name == "WinTmp")
            {
                xmldocR = xmdoc;
            }
            if (tc.Name == "PrnReport")
            {
                xmldocR = xmprndoc;
            }
            // The shared document goes stale when 增加目录 or 增加子项 save a fresh server copy, so
            // it is taken from the tree first; otherwise newItem finds no folder and adds no version.
            xmldocR.LoadXml(this.getStockXml(tc, ""));
            for (int i = 0; i < myfold.files.Length; i++)
            {
                string filepath = myfold.files[i];
                string ppath = myfold.path;
                filepath = ppath + "\\" + filepath;
                // The title is taken from the file name after its first hyphen, up to a dot. For
                // example, "a-Care.xml" gives "Care", and "Care.xml", with no hyphen, also "Care".
                string[] hyphenparts = myfold.files[i].Split(new char[] { '-' }, 2);
                XmlDocument filedoc = new XmlDocument();
                filedoc.Load(filepath);
                // Focus is saved and put back at the end of each pass, so each file becomes a
                // sibling under the same folder.
                Crownwood.DotNetMagic.Controls.Node currNode = tc.FocusNode;
                string[] dotparts = hyphenparts[hyphenparts.Length - 1].Split('.');
                frmMain.ItemName = dotparts[0];
                // ItemName is cleared after newItem, so relcode becomes the tree name followed by
                // whatever getParentStr leaves in ItemName for the newly focused node.
                newItem("itm", tc, 6, xmldocR);
                frmMain.ItemName = "";
                this.getParentStr(tc.FocusNode);
                string relcode = tc.Name + frmMain.ItemName;
                string stream = filedoc.OuterXml;
                //保存 

                string relname = relcode;
                string comflag = "N";
                // RelName and ComFlag are read from the MetaData element under Root. They default
                // to relcode and "N" when the attribute is absent.
                if (filedoc["Root"]["MetaData"].Attributes["RelName"] != null)
                {
                    relname = filedoc["Root"]["MetaData"].Attributes["RelName"].Value;
                }
                if (filedoc["Root"]["MetaData"].Attributes["ComFlag"] != null)
                {
                    comflag = filedoc["Root"]["MetaData"].Attributes["ComFlag"].Value;
                }
                try
                {

                    // The parameter is one string joined by the "#*^" separator. Its fields are
                    // relcode, two empty fields, the parent node's title, relname and comflag. Any
                    // result other than "0" is shown as a message.
                    string para = relcode + "#*^#*^#*^" + tc.FocusNode.Parent.Text + "#*^" + relname + "#*^" + comflag;
                    string result = DataComm.SaveEmrSub(para, stream);
                    if (result != "0")
                    {
                        MessageBox.Show(result);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
                tc.FocusNode = currNode;
            }
            // After the files, the tree XML is taken again from the tree and loaded into xmldocR,
            // so the shared document matches the new nodes. It is then saved under the tree's name
            // when it is not empty.
            if (wc != null)
            {

                string treexml = "";
                if (treexml == "")
                {
                    treexml = this.getStockXml(tc, "");
                    xmldocR.LoadXml(treexml);
                }
                //保存模板
                if (treexml != "")
                {
                    NurEmrMaintainDAO.SaveEmrMian(tc.Name, treexml);
                }
            }

        }
        //导入目录
        private void toolimportDir_Click(object sender, EventArgs e)
        {
            //导入界面模板和打印模板
            Crownwood.DotNetMagic.Controls.TreeControl tree = (Crownwood.DotNetMagic.Controls.TreeControl)this.wc.CurrentContent.Control;
            // The import starts only from a node whose key contains "fold". On any other node the
            // command does nothing.
            if (tree.FocusNode.Key.ToString().IndexOf("fold") != -1)
            {
                FolderBrowserDialog fbd = new FolderBrowserDialog();
                if (fbd.ShowDialog() == DialogResult.OK)
                {
                    string path = fbd.SelectedPath;
                    MyFolder myfold = new MyFolder();
                    GetFile fs = new GetFile();
                    myfold = fs.GetList(path);
                    importfiles(myfold, tree);
                }
            }
        }

        private void toolStripMenuItem5_Click(object sender, EventArgs e)
        {
         
        }

        private void 评估单修改已经拖过元素标题自动更新ToolStripMenuItem_Click(object sender, EventArgs e)
        {
          
        }

        private void cyf150qqcomToolStripMenuItem_Click(object sender, EventArgs e)
        {
         
          
        }

        private void 版本201403ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            
        }

        private void AddMenuItem_Click(object sender, EventArgs e)
        {
          
        }

        private void toolStripContainer1_BottomToolStripPanel_ControlAdded(object sender, ControlEventArgs e)
        {
            MessageBox.Show("233");
        }

        private void toolStripMenuItem7_Click(object sender, EventArgs e)
        {
          
        }

        private void menuStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {

        }

        private void toolStripMenuItem2_Click_1(object sender, EventArgs e)
        {
        }
        


        private void 恢复目录ToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Adds one flat record to a ROOT/NOD tree, creating any missing elements on its path. The
        /// code is read from its end. The last "fold" segment is the top folder, the next "fold" to
        /// its left is the second level, then an optional third, then "itm", then "ver". For
        /// example, "ver2itm3fold2fold1" yields fold1, fold2 under it, itm3 under fold2 and ver2
        /// under itm3.
        /// </summary>
        private void makexml(string code, string desc, XmlDocument xmldocR)
        {

            if (xmldocR["ROOT"] == null)
            {
                XmlNode xmlroot = xmldocR.CreateElement("", "ROOT", "");
                xmldocR.AppendChild(xmlroot);
            }
            // The NOD title is set by checking for "Win" and then "Prn", so a code containing both
            // gets the print title, and a code with neither gets an empty title.
            if (xmldocR["ROOT"]["NOD"] == null)
            {
                XmlNode xmlnode = xmldocR.CreateElement("", "NOD", "");
                XmlAttribute xmltitle = xmldocR.CreateAttribute("Title");

                string roottitle = "";
                if (code.IndexOf("Win") > -1)
                {
                    roottitle = "界面模板";
                }
                if (code.IndexOf("Prn") > -1)
                {
                    roottitle = "打印模板";
                }
                xmltitle.Value = roottitle;
                xmlnode.Attributes.Append(xmltitle);
                xmldocR["ROOT"].AppendChild(xmlnode);
            }
            // Removing "NOD" leaves only the fold, itm and ver segments, which the steps below cut
            // off from the right.
            code = code.Replace("NOD", "");
            int pos = code.LastIndexOf("fold");
            string fold1key = code.Substring(pos);
            XmlNode fold1node = ClsXml.findNode(fold1key, xmldocR["ROOT"]["NOD"]);

            if (fold1node == null)
            {
                XmlNode newfold1 = xmldocR.CreateElement("", fold1key, "");
                XmlAttribute fold1title = xmldocR.CreateAttribute("Title");
                string title1 = fold1key;
                // Folder titles come from foldnameha, which the restore handlers fill. A missing
                // or empty name falls back to the key itself.
                if (foldnameha.Contains(fold1key))
                {
                    title1 = foldnameha[fold1key].ToString();
                }
                if (title1 == "")
                {
                    title1 = fold1key;
                }
                fold1title.Value = title1;
                newfold1.Attributes.Append(fold1title);
                xmldocR["ROOT"]["NOD"].AppendChild(newfold1);


            }
            // Cutting the code at the match leaves only the text to its left for the next, deeper
            // level.
            code = code.Substring(0, pos);

            pos = code.LastIndexOf("fold");
            if (pos > -1)
            {
                string fold2key = code.Substring(pos);
                // Each lookup searches only under the parent found or created above, so the same
                // key can appear under different parents.
                XmlNode fold2node = ClsXml.findNode(fold2key, xmldocR["ROOT"]["NOD"][fold1key]);

                if (fold2node == null)
                {
                    XmlNode newfold2 = xmldocR.CreateElement("", fold2key, "");
                    XmlAttribute fold2title = xmldocR.CreateAttribute("Title");
                    string title2 = fold2key;
                    if (foldnameha.Contains(fold2key))
                    {
                        title2 = foldnameha[fold2key].ToString();
                    }
                    if (title2 == "")
                    {
                        title2 = fold2key;
                    }
                    fold2title.Value = title2;
                    newfold2.Attributes.Append(fold2title);
                    xmldocR["ROOT"]["NOD"][fold1key].AppendChild(newfold2);


                }
                code = code.Substring(0, pos);
                pos = code.LastIndexOf("fold");
                if (pos > -1)
                {
                    string fold3key = code.Substring(pos);
                    XmlNode fold3node = ClsXml.findNode(fold3key, xmldocR["ROOT"]["NOD"][fold1key][fold2key]);
                    if (fold3node == null)
                    {
                        XmlNode newfold3 = xmldocR.CreateElement("", fold3key, "");
                        XmlAttribute fold3title = xmldocR.CreateAttribute("Title");
                        string title3 = fold3key;
                        if (foldnameha.Contains(fold3key))
                        {
                            title3 = foldnameha[fold3key].ToString();
                        }
                        if (title3 == "")
                        {
                            title3 = fold3key;
                        }
                        fold3title.Value = title3;
                        newfold3.Attributes.Append(fold3title);
                        xmldocR["ROOT"]["NOD"][fold1key][fold2key].AppendChild(newfold3);
                    }
                    //元素
                    code = code.Substring(0, pos);
                    pos = code.LastIndexOf("itm");
                    if (pos > -1)
                    {
                        string itmkey = code.Substring(pos);
                        // An item that already exists is left as it is, so its title keeps the
                        // first description seen for that key.
                        XmlNode itmnode = ClsXml.findNode(itmkey, xmldocR["ROOT"]["NOD"][fold1key][fold2key][fold3key]);
                        if (itmnode == null)
                        {
                            XmlNode newitm = xmldocR.CreateElement("", itmkey, "");
                            XmlAttribute itmtitle = xmldocR.CreateAttribute("Title");
                            itmtitle.Value = desc;
                            newitm.Attributes.Append(itmtitle);
                            XmlAttribute itmrel = xmldocR.CreateAttribute("RelName");
                            itmrel.Value = itmkey;
                            newitm.Attributes.Append(itmrel);
                            xmldocR["ROOT"]["NOD"][fold1key][fold2key][fold3key].AppendChild(newitm);

                        }
                        code = code.Substring(0, pos);
                        //版本
                        pos = code.LastIndexOf("ver");
                        // A version element is appended for each record that carries one, with no
                        // lookup first. Its Date comes from verdateha, or is empty when the
                        // version is not listed there.
                        if (pos > -1)
                        {
                            string verkey = code.Substring(pos);
                            XmlNode newver = xmldocR.CreateElement("", verkey, "");
                            XmlAttribute vertitle = xmldocR.CreateAttribute("Title");
                            vertitle.Value = desc;
                            newver.Attributes.Append(vertitle);
                            XmlAttribute verdat = xmldocR.CreateAttribute("Date");
                            string datestr = "";
                            if (verdateha.Contains(verkey))
                            {
                                datestr = verdateha[verkey].ToString();
                            }
                            verdat.Value = datestr;
                            newver.Attributes.Append(verdat);
                            xmldocR["ROOT"]["NOD"][fold1key][fold2key][fold3key][itmkey].AppendChild(newver);
                        }
                    }
                }
                else
                {
                    //元素
                    pos = code.LastIndexOf("itm");
                    if (pos > -1)
                    {
                        string itmkey = code.Substring(pos);
                        XmlNode itmnode = ClsXml.findNode(itmkey, xmldocR["ROOT"]["NOD"][fold1key][fold2key]);
                        if (itmnode == null)
                        {
                            XmlNode newitm = xmldocR.CreateElement("", itmkey, "");
                            XmlAttribute itmtitle = xmldocR.CreateAttribute("Title");
                            itmtitle.Value = desc;
                            newitm.Attributes.Append(itmtitle);
                            XmlAttribute itmrel = xmldocR.CreateAttribute("RelName");
                            itmrel.Value = itmkey;
                            newitm.Attributes.Append(itmrel);
                            xmldocR["ROOT"]["NOD"][fold1key][fold2key].AppendChild(newitm);

                        }
                        code = code.Substring(0, pos);
                        //版本
                        pos = code.LastIndexOf("ver");
                        if (pos > -1)
                        {
                            string verkey = code.Substring(pos);
                            XmlNode newver = xmldocR.CreateElement("", verkey, "");
                            XmlAttribute vertitle = xmldocR.CreateAttribute("Title");
                            vertitle.Value = desc;
                            newver.Attributes.Append(vertitle);
                            XmlAttribute verdat = xmldocR.CreateAttribute("Date");
                            string datestr = "";
                            if (verdateha.Contains(verkey))
                            {
                                datestr = verdateha[verkey].ToString();
                            }
                            verdat.Value = datestr;
                            newver.Attributes.Append(verdat);
                            xmldocR["ROOT"]["NOD"][fold1key][fold2key][itmkey].AppendChild(newver);
                        }
                    }
                }
            }
            else
            {
                // Only one folder level: the item goes directly under the top folder.
                pos = code.LastIndexOf("itm");
                if (pos > -1)
                {
                    string itmkey = code.Substring(pos);
                    XmlNode itmnode = ClsXml.findNode(itmkey, xmldocR["ROOT"]["NOD"][fold1key]);
                    if (itmnode == null)
                    {
                        XmlNode newitm = xmldocR.CreateElement("", itmkey, "");
                        XmlAttribute itmtitle = xmldocR.CreateAttribute("Title");
                        itmtitle.Value = desc;
                        newitm.Attributes.Append(itmtitle);

                        XmlAttribute itmrel = xmldocR.CreateAttribute("RelName");
                        itmrel.Value = itmkey;
                        newitm.Attributes.Append(itmrel);
                        xmldocR["ROOT"]["NOD"][fold1key].AppendChild(newitm);
                    }

                    code = code.Substring(0, pos);
                    //版本
                    pos = code.LastIndexOf("ver");
                    if (pos > -1)
                    {
                        string verkey = code.Substring(pos);
                        XmlNode newver = xmldocR.CreateElement("", verkey, "");
                        XmlAttribute vertitle = xmldocR.CreateAttribute("Title");
                        vertitle.Value = desc;
                        newver.Attributes.Append(vertitle);
                        XmlAttribute verdat = xmldocR.CreateAttribute("Date");
                        string datestr = "";
                        if (verdateha.Contains(verkey))
                        {
                            datestr = verdateha[verkey].ToString();
                        }
                        verdat.Value = datestr;
                        newver.Attributes.Append(verdat);
                        xmldocR["ROOT"]["NOD"][fold1key][itmkey].AppendChild(newver);
                    }
                }
            }
        }

        /// <summary>
        /// Restores the WinTmp tree from the server's flat records, uploads the rebuilt XML, then
        /// reloads the tree control from the server. It works only while the WinTmp tab is active.
        /// </summary>
        private void 界面模板ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.wc.CurrentContent.Control.Name != "WinTmp")
            {
                MessageBox.Show("请切换到界面模板恢复！");
                return;
            }
            // CurrNode is a bare NOD root. It is added only when the server later returns an empty
            // tree to a tree control with no nodes.
            this.CurrNode = new Crownwood.DotNetMagic.Controls.Node();
            this.CurrNode.Key = "NOD";
            this.CurrNode.Text = "界面模版";
            this.CurrNode.Image = this.imageList.Images[3];
            this.CurrNode.ImageIndex = 3;
            //重新建树，不能在原来的模板文件里做字段调整
            XmlDocument xmldocR = new XmlDocument();

            // The NAME response is a list of code^title pairs separated by "|". The first title
            // for a code is kept, and entries that are empty or have no "^" are skipped. The map
            // is cleared only when the response is non-empty, so an empty response keeps titles
            // from an earlier restore.
            string foldnamestr = NurEmrMaintainDAO.getbackfoldname("WinTmp", "NAME");
            if (foldnamestr != "" && foldnamestr != null)
            {
                foldnameha.Clear();
                string[] foldnamearr = foldnamestr.Split('|');
                for (int i = 0; i < foldnamearr.Length; i++)
                {
                    if (foldnamearr[i] == "")
                    {
                        continue;
                    }
                    string[] pair = foldnamearr[i].Split('^');
                    if (pair.Length > 1)
                    {
                        string treecode = pair[0];
                        string treetext = pair[1];
                        if (!foldnameha.Contains(treecode))
                        {
                            foldnameha.Add(treecode, treetext);
                        }
                    }

                }
            }
            // Version dates are read the same way into verdateha, keyed by version code.
            string verdatestr = NurEmrMaintainDAO.getbackfoldname("WinTmp", "DATE");
            if (verdatestr != "" && verdatestr != null)
            {
                verdateha.Clear();
                string[] verdatearr = verdatestr.Split('|');
                for (int i = 0; i < verdatearr.Length; i++)
                {
                    if (verdatearr[i] == "")
                    {
                        continue;
                    }
                    string[] pair = verdatearr[i].Split('^');
                    if (pair.Length > 1)
                    {
                        string version = pair[0];
                        string vdate = pair[1];
                        if (!verdateha.Contains(version))
                        {
                            verdateha.Add(version, vdate);
                        }
                    }
                }
            }
            // Each code^description record is merged into xmldocR by makexml. Records with no
            // description part are skipped.
            string all = NurEmrMaintainDAO.getDatabytype("WinTmp");
            string[] arr = all.Split('|');
            for (int i = 0; i < arr.Length; i++)
            {
                if (arr[i] == "")
                {
                    continue;
                }
                string[] rec = arr[i].Split('^');
                if (rec.Length > 1)
                {
                    string reccode = rec[0];
                    string recdesc = rec[1];
                    makexml(reccode, recdesc, xmldocR);
                }
            }
            try
            {
                // The rebuilt tree is uploaded first, and the menu entry is disabled. It is
                // enabled again only when the reload returns an empty string.
                DataComm.SaveEmrMian("WinTmp", xmldocR.OuterXml);
                界面模板ToolStripMenuItem.Enabled = false;
                string xmlstr = "";
                try
                {
                   
                    xmlstr=NurEmrMaintainDAO.GetGenStream("WinTmp");
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message + "\n1 是否导入“更新类”中的类?\n2 是否安装.net framwork3.5?\n3 ip地址是否正确（请输入web地址）？");
                    return;
                }
                // A null stream ends the handler with the tree control untouched and the menu
                // entry still disabled.
                if (xmlstr == null)
                {
                    return;
                }
                if (xmlstr == "")
                {
                    界面模板ToolStripMenuItem.Enabled = true;
                }
                Crownwood.DotNetMagic.Controls.TreeControl tree = (Crownwood.DotNetMagic.Controls.TreeControl)this.wc.CurrentContent.Control;
                if (xmlstr == "")
                {
                    if (tree.Nodes.Count == 0)
                    {
                        tree.Nodes.Add(this.CurrNode);
                    }

                    return;
                }
                try
                {
                    tree.Nodes.Clear();
                    // The form-level field i is reset to zero before addnod rebuilds the nodes
                    // from the shared xmdoc.
                    i = 0;
                    xmdoc.LoadXml(xmlstr);
                    this.addnod(this.xmdoc["ROOT"]["NOD"], tree);
                    tree.Expand();
                    if (xmdoc["ROOT"]["NOD"].ChildNodes.Count > 0)
                    {
                        try
                        {
                            //存在无父类ID的分类，自动替换分类
                            string rst = NurEmrMaintainDAO.iffoldbacked("WinTmp");
                            // Save runs only when iffoldbacked answers "0". A failed call is
                            // reported, and the loaded tree stays as it is.
                            if (rst == "0")
                            {
                                Save();
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("web.LANDARENNurEmrMainComm.iffoldbacked方法是否存在？" + ex.Message);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // If loading or rebuilding fails, errorflag is set and the save button is
                    // disabled. The message includes the XML that was received.
                    errorflag = 1;
                    ToolStripSave.Enabled = false;
                    MessageBox.Show(ex.Message + " xmlstr:" + xmlstr);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        private void setxml(XmlDataDocument xmld)
        {
            XmlElement nod = xmld["ROOT"]["NOD"];
        }

        /// <summary>
        /// Does the same restore as the WinTmp handler, but for the PrnReport tree. It reloads into
        /// the shared xmprndoc document and toggles its own menu entry. It works only while the
        /// PrnReport tab is active.
        /// </summary>
        private void 打印模板ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.wc.CurrentContent.Control.Name != "PrnReport")
            {
                MessageBox.Show("请切换到打印模板恢复！");
                return;
            }
            this.CurrNode = new Crownwood.DotNetMagic.Controls.Node();
            this.CurrNode.Key = "NOD";
            this.CurrNode.Text = "打印模版";
            this.CurrNode.Image = this.imageList.Images[3];
            this.CurrNode.ImageIndex = 3;
            //重新建树，不能在原来的模板文件里做字段调整
            XmlDocument xmldocR = new XmlDocument();

            // Folder titles and version dates are read from the PrnReport backup. They replace the
            // shared maps only when the response is non-empty.
            string foldnamestr = NurEmrMaintainDAO.getbackfoldname("PrnReport", "NAME");
            if (foldnamestr != "" && foldnamestr != null)
            {
                foldnameha.Clear();
                string[] foldnamearr = foldnamestr.Split('|');
                for (int i = 0; i < foldnamearr.Length; i++)
                {
                    if (foldnamearr[i] == "")
                    {
                        continue;
                    }
                    string[] pair = foldnamearr[i].Split('^');
                    if (pair.Length > 1)
                    {
                        string treecode = pair[0];
                        string treetext = pair[1];
                        if (!foldnameha.Contains(treecode))
                        {
                            foldnameha.Add(treecode, treetext);
                        }
                    }

                }
            }
            string verdatestr = NurEmrMaintainDAO.getbackfoldname("PrnReport", "DATE");
            if (verdatestr != "" && verdatestr != null)
            {
                verdateha.Clear();
                string[] verdatearr = verdatestr.Split('|');
                for (int i = 0; i < verdatearr.Length; i++)
                {
                    if (verdatearr[i] == "")
                    {
                        continue;
                    }
                    string[] pair = verdatearr[i].Split('^');
                    if (pair.Length > 1)
                    {
                        string version = pair[0];
                        string vdate = pair[1];
                        if (!verdateha.Contains(version))
                        {
                            verdateha.Add(version, vdate);
                        }
                    }
                }
            }
            string all = NurEmrMaintainDAO.getDatabytype("PrnReport");
            string[] arr = all.Split('|');
            for (int i = 0; i < arr.Length; i++)
            {
                if (arr[i] == "")
                {
                    continue;
                }
                string[] rec = arr[i].Split('^');
                if (rec.Length > 1)
                {
                    string reccode = rec[0];
                    string recdesc = rec[1];
                    makexml(reccode, recdesc, xmldocR);
                }
            }
            try
            {
                // The upload, disable, reload and re-enable steps follow the same order as the
                // WinTmp restore.
                DataComm.SaveEmrMian("PrnReport", xmldocR.OuterXml);
                打印模板ToolStripMenuItem.Enabled = false;
                string xmlstr = "";
                try
                {
                    xmlstr = NurEmrMaintainDAO.GetGenStream("PrnReport");
                    
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message + "\n1 是否导入“更新类”中的类?\n2 是否安装.net framwork3.5?\n3 ip地址是否正确（请输入web地址）？");
                    return;
                }
                if (xmlstr == null)
                {
                    return;
                }
                if (xmlstr == "")
                {
                    打印模板ToolStripMenuItem.Enabled = true;
                }
                Crownwood.DotNetMagic.Controls.TreeControl tree = (Crownwood.DotNetMagic.Controls.TreeControl)this.wc.CurrentContent.Control;
                if (xmlstr == "")
                {
                    if (tree.Nodes.Count == 0)
                    {
                        tree.Nodes.Add(this.CurrNode);
                    }

                    return;
                }
                try
                {
                    tree.Nodes.Clear();
                    i = 0;
                    xmprndoc.LoadXml(xmlstr);
                    this.addnod(this.xmprndoc["ROOT"]["NOD"], tree);
                    tree.Expand();
                    if (xmprndoc["ROOT"]["NOD"].ChildNodes.Count > 0)
                    {
                        try
                        {
                            //存在无父类ID的分类，自动替换分类
                            string rst = NurEmrMaintainDAO.iffoldbacked("PrnReport");
                            if (rst == "0")
                            {
                                Save();
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("web.LANDARENNurEmrMainComm.iffoldbacked方法是否存在？" + ex.Message);
                        }
                    }
                }
                catch (Exception ex)
                {
                    errorflag = 1;
                    ToolStripSave.Enabled = false;
                    MessageBox.Show(ex.Message + " xmlstr:" + xmlstr);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }
    }
}

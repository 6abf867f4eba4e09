/*
 * Builds the knowledge stock and print template catalogue trees as tabs in the right-docked window
 * wc, and handles their context menu and double clicks. The menu handlers load a catalogue's XML
 * stream and fill a TreeControl. They leave a tab alone if it already has nodes, and show a
 * one-node placeholder when the catalogue is empty. menuopen enables context-menu items from the
 * focused node's key substrings, its children and its background colour. A double click is routed
 * by the tree's Name. It opens a print or window designer docked at the top, a modal knowledge
 * dialog, or a knowledge item tree docked left, after a server lock check and a lockcode call. The
 * form fields ItemName, ItemCode, wc, wcsub, wform and _ifexist carry state between these steps,
 * so the order of calls matters.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Docking;
using Crownwood.DotNetMagic.Forms;
using NurEmrMaintain.DAO;

namespace NurEmrMaintain
{
	public partial class frmMain : DotNetMagicForm
	{
        private void StockMenuItem_Click(object sender, System.EventArgs e)
        {

            // CurrNode is a lone root keyed NOD that is added only when the stored catalogue is
            // empty. menuopen enables adding under a NOD key, so an empty catalogue can still grow
            // from this root.
            CreateTree("KnowledgeStock", "知识库");
            this.i = 0;
            this.CurrNode = new Node();
            this.CurrNode.Key = "NOD";
            this.CurrNode.Text = "知识库";
            this.CurrNode.Image = this.imageList.Images[3];
            this.CurrNode.ImageIndex = 3;
            string data = NurEmrMaintainDAO.GetGenStream("KnowledgeStock");
            // A null stream stops the handler before any tree is touched. An empty string means
            // there is no catalogue yet and leads to the placeholder.
            if (data == null)
            {
                return;
            }
            // The menu item is enabled only while the catalogue is empty, and disabled once it has
            // content.
            if (data == "")
            {
                this.知识库ToolStripMenuItem.Enabled = true;
            }
            else
            {
                this.知识库ToolStripMenuItem.Enabled = false;
            }
            int treeShown = 0;
            //Cashe界面有多个顶级节点，可能会有重复，遍历后，添加
            if (this.wc.Contents.Count > 0)
            {
                foreach (Content ct in this.wc.Contents)
                {

                    if (ct.FullTitle.IndexOf("知识库") > -1)
                    {
                        TreeControl tcc = (TreeControl)ct.Control;
                        // A tab with nodes counts as already shown. Breaking out with treeShown
                        // set skips the rebuild, so a repeated menu click does not reload an open
                        // tree.
                        if (tcc.Nodes.Count > 0)
                        {
                            treeShown = 1;
                            break;
                        }
                        tcc.ContextMenuStrip = this.contextMenuStrip1;
                        if (data == "")
                        {
                            // The tree is known to be empty at this point, so the placeholder root
                            // is always added.
                            if (tcc.Nodes.Count == 0)
                            {
                                tcc.Nodes.Add(this.CurrNode);
                            }
                            return;
                        }
                        else
                        {
                            // doc is a form-level XmlDocument that is reused and reloaded on each
                            // call. The stream must have a ROOT element; without one, the second
                            // indexer runs on null and throws.
                            doc.LoadXml(data);
                            // Users other than admin get addnodknow, limited by their login
                            // department LogoLoc. admin gets the whole catalogue through addnod.
                            if (frmLog.LogoUser != "admin")
                                this.addnodknow(doc["ROOT"]["NOD"], tcc, frmLog.LogoLoc);
                            else
                                this.addnod(doc["ROOT"]["NOD"], tcc);
                            tcc.Expand();
                            return;
                        }
                    }
                }
                // No knowledge tab was found among wc's contents, so a new one is created and
                // joined to wc as another tab.
                if (treeShown == 0)
                {
                    this._existformbycode.Remove("KnowledgeStock");
                    Content ct = CreateTreeControlContent("KnowledgeStock", "知识库");
                    this.dockingManager.AddContentToWindowContent(ct, this.wc);
                    TreeControl tcc = (TreeControl)ct.Control;
                    tcc.Nodes.Clear();
                    tcc.ContextMenuStrip = this.contextMenuStrip1;
                    if (data == "")
                    {
                        if (tcc.Nodes.Count == 0)
                        {
                            tcc.Nodes.Add(this.CurrNode);
                        }
                        return;
                    }
                    else
                    {
                        doc.LoadXml(data);
                        if (frmLog.LogoUser != "admin")
                            this.addnodknow(doc["ROOT"]["NOD"], tcc, frmLog.LogoLoc);
                        else
                            this.addnod(doc["ROOT"]["NOD"], tcc);
                        tcc.Expand();
                    }
                }
                return;
            }

            // Reached only when wc has no contents. If nothing is current, a new content is docked
            // right and becomes wc, so later clicks find it in wc.Contents.
            if (this.wc.CurrentContent == null)
            {
                this._existformbycode.Remove("KnowledgeStock");
                Content ct = CreateTreeControlContent("KnowledgeStock", "知识库");
                this.wc = this.dockingManager.AddContentWithState(ct, State.DockRight);
                ct.BringToFront();
            }
            TreeControl tc = (TreeControl)this.wc.CurrentContent.Control;

            // Clearing first makes a repeated click rebuild the tree instead of adding a second
            // copy of the catalogue.
            tc.Nodes.Clear();
            tc.ContextMenuStrip = this.contextMenuStrip1;
            if (data == "")
            {
                if (tc.Nodes.Count == 0)
                {
                    tc.Nodes.Add(this.CurrNode);
                }
            }
            else
            {
                doc.LoadXml(data);
                if (frmLog.LogoUser != "admin")
                {
                    //根据科室登录用户的科室绑定Once登录种树
                    addnodknow(doc["ROOT"]["NOD"], tc, frmLog.LogoLoc);
                }
                else
                {
                    addnod(doc["ROOT"]["NOD"], tc);
                }
                tc.Expand();

            }
        }
        /// <summary>
        /// Follows the same flow as the knowledge handler for the PrnReport catalogue, with three
        /// differences. The menu item is only enabled here, never disabled. Every user gets the
        /// full tree through addnod. A freshly built tree with content may also trigger a save.
        /// </summary>
        private void MenuDesignRep_Click(object sender, System.EventArgs e)
        {
            CreateTree("PrnReport", "打印模版");
            this.i = 0;
            this.CurrNode = new Node();
            this.CurrNode.Key = "NOD";
            this.CurrNode.Text = "打印模版";
            this.CurrNode.Image = this.imageList.Images[3];
            this.CurrNode.ImageIndex = 3;
            string data = NurEmrMaintainDAO.GetGenStream("PrnReport");

            if (data == null)
            {
                return;
            }
            if (data == "")
            {
                this.打印模板ToolStripMenuItem.Enabled = true;
            }
            int treeShown = 0;
            // The same three outcomes as the knowledge handler, matched on the 打印模版 title.
            if (this.wc.Contents.Count > 0)
            {
                foreach (Content ct in this.wc.Contents)
                {

                    if (ct.FullTitle.IndexOf("打印模版") > -1)
                    {
                        TreeControl tcc = (TreeControl)ct.Control;
                        if (tcc.Nodes.Count > 0)
                        {
                            treeShown = 1;
                            break;
                        }
                        tcc.ContextMenuStrip = this.contextMenuStrip1;
                        if (data == "")
                        {
                            if (tcc.Nodes.Count == 0)
                            {
                                tcc.Nodes.Add(this.CurrNode);
                            }
                            return;
                        }
                        else
                        {
                            // Print templates use their own document, xmprndoc, so loading them
                            // does not replace the knowledge stock data held in doc.
                            xmprndoc.LoadXml(data);
                            this.addnod(xmprndoc["ROOT"]["NOD"], tcc);
                            tcc.Expand();
                            return;
                        }
                    }
                }
                if (treeShown == 0)
                {
                    this._existformbycode.Remove("PrnReport");
                    Content ct = CreateTreeControlContent("PrnReport", "打印模版");
                    this.dockingManager.AddContentToWindowContent(ct, this.wc);
                    TreeControl tcc = (TreeControl)ct.Control;
                    tcc.Nodes.Clear();
                    tcc.ContextMenuStrip = this.contextMenuStrip1;
                    if (data == "")
                    {
                        if (tcc.Nodes.Count == 0)
                        {
                            tcc.Nodes.Add(this.CurrNode);
                        }
                        return;
                    }
                    else
                    {
                        xmprndoc.LoadXml(data);
                        this.addnod(xmprndoc["ROOT"]["NOD"], tcc);
                        tcc.Expand();
                    }
                }
                return;
            }
            // Reached only when wc has no contents; the new print template tab docks right and
            // becomes wc.
            if (this.wc.CurrentContent == null)
            {
                this._existformbycode.Remove("PrnReport");
                Content ct = CreateTreeControlContent("PrnReport", "打印模版");
                this.wc = this.dockingManager.AddContentWithState(ct, State.DockRight);
                ct.BringToFront();
            }
            TreeControl tc = (TreeControl)this.wc.CurrentContent.Control;

            tc.Nodes.Clear();
            tc.ContextMenuStrip = this.contextMenuStrip1;
            if (data == "")
            {
                if (tc.Nodes.Count == 0)
                {
                    tc.Nodes.Add(this.CurrNode);
                }
            }
            else
            {
                xmprndoc.LoadXml(data);
                this.addnod(xmprndoc["ROOT"]["NOD"], tc);
                tc.Expand();
                // Only this path, a rebuild in the current tab with a root that has children, asks
                // the server iffoldbacked for PrnReport. A reply of 0 leads to Save(). Any
                // exception is shown with the server method name, and the tree stays as built.
                if (this.xmprndoc["ROOT"]["NOD"].ChildNodes.Count > 0)
                {
                    //保存程序XML数据
                    try
                    {
                        string retflag = NurEmrMaintainDAO.iffoldbacked("PrnReport");
                        if (retflag == "0")
                        {
                            Save();
                        }
                    }
                    catch (Exception error)
                    {
                        MessageBox.Show("web.LANDARENNurEmrMainComm.iffoldbacked方法是否存在？" + error.Message);
                    }                    
                }
            }
        }
        private void contextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {

            // The menu is set up for the tree in wc's current tab, which need not be the control
            // that raised the event. wc must have a current content here.
            TreeControl tc = (TreeControl)this.wc.CurrentContent.Control;

           

            menuopen(tc);
        }

        /// <summary>
        /// Sets Enabled on the context-menu items from the focused node. Keys are tested by
        /// substring for NOD, fol, ver and itm, and one key can match several of them. The blocks
        /// run top to bottom and later assignments win, so their order decides the final state of
        /// each item.
        /// </summary>
        private void menuopen(TreeControl tc)
        {
            if (tc.FocusNode != null)
            {
                string fullmenuname = tc.FocusNode.FullPath;
                // These four start disabled on every opening. menuaddnewver and menufoldproperty
                // are never enabled again anywhere in this method.
                menuaddnewver.Enabled = false;
                menufoldproperty.Enabled = false;
                  canceldel.Enabled = false;
                  menudelnod.Enabled = false;
                // menuRelLoc follows whether the focused node's path contains 知识库. menuRelWin is
                // on only in the tree named PrnReport.
                if (fullmenuname.IndexOf("知识库") == -1)
                {
                    this.menuRelLoc.Enabled = false;
                }
                else
                {
                    this.menuRelLoc.Enabled = true;
                }
                if (tc.Name != "PrnReport")
                {
                    this.menuRelWin.Enabled = false;
                }
                else
                {
                    this.menuRelWin.Enabled = true;
                }


                // Leaf nodes.
                if (tc.FocusNode.Nodes.Count == 0)
                {

                    if (tc.FocusNode.Key.ToString().IndexOf("fol") != -1 || tc.FocusNode.Key.ToString().IndexOf("NOD") != -1)
                    {
                        menuaddnod.Enabled = true;
                        this.toolimportDir.Enabled = true;
                        // An OrangeRed background turns delete off and canceldel on, and any other
                        // colour does the reverse. The same pairing recurs below for each kind of
                        // node.
                        if (tc.FocusNode.BackColor ==  Color.OrangeRed)
                        {
                            this.canceldel.Enabled = true;
                            menudelnod.Enabled = false;
                        }
                        else
                        {
                            this.canceldel.Enabled = false;
                            menudelnod.Enabled = true;
                        }
                    }
                    else
                    {
                        menuaddnod.Enabled = false;
                    }
                    // A ver leaf whose path contains 年 gets export and import and loses delete. A
                    // ver leaf without 年 keeps export, import and delete as earlier steps or the
                    // last opening left them. Every non-ver leaf has export and import turned off.
                    if (tc.FocusNode.Key.ToString().IndexOf("ver") != -1)
                    {
                        if (tc.FocusNode.FullPath.IndexOf("年") > -1)
                        {
                            this.menuexport.Enabled = true;
                            this.menuimport.Enabled = true;
                            this.menudelnod.Enabled = false;

                        }
                    }
                    else
                    {
                        this.menuexport.Enabled = false;
                        this.menuimport.Enabled = false;
                        if (tc.FocusNode.BackColor == Color.OrangeRed)
                        {
                            menudelnod.Enabled = false;
                        }
                        else
                        {
                            menudelnod.Enabled = true;
                        }
                    }
                    // Example: an itmver leaf in the knowledge tree, with 年 in its path,
                    // showdelflag 0 and normal colour. The ver block sets menudelnod false, then
                    // this block sets it true again, and menuexport ends true.
                    if (tc.FocusNode.Key.ToString().IndexOf("itm") != -1)
                    {
                        if (fullmenuname.IndexOf("知识库") == -1)
                        {
                            this.menusubnod.Enabled = false;
                            this.menuaddnod.Enabled = false;
                            this.menuRelLoc.Enabled = false;
                        }
                        else
                        {
                            this.menusubnod.Enabled = false;
                            this.menuaddnod.Enabled = false;
                            this.menuexport.Enabled = true;
                            this.menuRelLoc.Enabled = true;
                            this.toolimportDir.Enabled = false;
                        }
                        // When showdelflag is anything but 0, canceldel is forced off and
                        // menudelnod keeps whatever value the blocks above gave it.
                        if (this.showdelflag == "0")
                        {
                            if (tc.FocusNode.BackColor ==  Color.OrangeRed)
                            {
                                this.canceldel.Enabled = true;
                                this.menudelnod.Enabled = false;
                            }
                            else
                            {
                                this.canceldel.Enabled = false;
                                this.menudelnod.Enabled = true;
                            }
                        }
                        else
                        {
                            this.canceldel.Enabled = false;
                        }
                    }
                    else
                    {
                        this.toolimportDir.Enabled = false;
                    }
                    // This runs after the itm block, so a leaf key that contains both fol and itm
                    // still ends with toolimportDir on.
                    if (tc.FocusNode.Key.ToString().IndexOf("fol") != -1)
                    {
                        this.toolimportDir.Enabled = true;
                    }
                }
                else
                {
                    // Nodes with children. menuimport is set true and then false two lines later,
                    // so a fol node ends with import off unless the ver block below turns it on.
                    if (tc.FocusNode.Key.ToString().IndexOf("fol") != -1)
                    {
                        menuaddnod.Enabled = true;
                        menuimport.Enabled = true;
                        this.toolimportDir.Enabled = true;
                        this.menuexport.Enabled = false;
                        this.menuimport.Enabled = false;
                        // Here the tree's Text decides menuRelLoc, not the node's path.
                        if (tc.Text == "知识库")
                        {
                            this.menuRelLoc.Enabled = false;
                        }
                        if (tc.FocusNode.BackColor ==  Color.OrangeRed)
                        {
                            this.canceldel.Enabled = true;
                            this.menudelnod.Enabled = false;
                        }
                        else
                        {
                            this.canceldel.Enabled = false;
                            this.menudelnod.Enabled = true;
                        }
                    }
                    else
                    {
                        this.toolimportDir.Enabled = false;
                        this.menusubnod.Enabled = true;
                        if (tc.Text == "知识库")
                        {
                            this.menuRelLoc.Enabled = true;
                        }
                    }
                    if (tc.FocusNode.Key.ToString().IndexOf("ver") != -1)
                    {
                        if (tc.FocusNode.FullPath.IndexOf("年") > -1)
                        {
                            menuimport.Enabled = true;
                            menuexport.Enabled = true;
                            menudelnod.Enabled = false;
                        }
                    }
                    else
                    {
                        menuexport.Enabled = false;
                        menuimport.Enabled = false;
                        if (tc.FocusNode.BackColor == Color.OrangeRed)
                        {
                            menudelnod.Enabled = false;
                        }
                        else
                        {
                            menudelnod.Enabled = true;
                        }
                    }
                    // A key of exactly NOD, the placeholder root's key, always ends with add on
                    // and delete off, whatever the earlier blocks set.
                    if (tc.FocusNode.Key == "NOD")
                    {
                        menuaddnod.Enabled = true;
                        menudelnod.Enabled = false;
                    }
                    if (tc.FocusNode.Key.ToString().IndexOf("fol") != -1)
                    {
                        this.menuexport.Enabled = true;
                    }
                    // Nodes[0] exists because this branch only runs for a node with children.
                    if (tc.FocusNode.Nodes[0].Key.ToString().IndexOf("itm") != -1)
                        //文件的Key可能为itm或itmver，故用itm做判断
                    {
                        this.menusubnod.Enabled = true;
                        this.toolimportDir.Enabled = true;
                    }
                    // A node whose own key has itm loses menusubnod and menuaddnod, even if the
                    // child test just above turned menusubnod on.
                    if (tc.FocusNode.Key.ToString().IndexOf("itm") != -1)
                    {
                        this.menusubnod.Enabled = false;
                        this.menuaddnod.Enabled = false;
                        if (this.showdelflag == "0")
                        {
                            if (tc.FocusNode.BackColor == Color.OrangeRed)
                            {
                                this.canceldel.Enabled = true;
                                this.menudelnod.Enabled = false;
                            }
                            else
                            {
                                this.canceldel.Enabled = false;
                                this.menudelnod.Enabled = true;
                            }
                        }
                        else
                        {
                            this.canceldel.Enabled = false;
                        }
                    }

                }
            }
            else
            {
                // Without a focused node only these five items are turned off. menuaddnod,
                // menudelnod, canceldel, menuexport and menuimport keep their state from the
                // previous opening.
                this.menusubnod.Enabled = false;
                this.menufoldproperty.Enabled = false;
                this.menuRelWin.Enabled = false;
                this.menuRelLoc.Enabled = false;
                this.toolimportDir.Enabled = false;
            }
            //与其它科室不能通过上传通信的方式共享目录
            if (tc.Text == "知识库" && frmLog.LogoUser != "admin")
            {
                // This test runs last, so it overrides every earlier toolimportDir setting for
                // non-admin users in a tree whose Text is 知识库.
                this.toolimportDir.Enabled = false;
            }
        }
        private void treeC_DoubleClick(object sender, System.EventArgs e)
        {
            // Any exception from createNew is shown in a message box instead of leaving the event
            // handler. This includes a key shorter than three characters failing Substring.
            try
            {
                TreeControl trecon = (TreeControl)sender;
                createNew(trecon);
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }
        /// <summary>
        /// Routes a double click by the tree's Name. PrnReport and WinTmp open a designer for a
        /// node whose key starts with ver. Any other tree except KnowledgeStock shows a modal
        /// knowledge dialog for an itm node. KnowledgeStock opens the item's own tree docked left.
        /// Nodes that match none of these return without effect.
        /// </summary>
        private void createNew(TreeControl trecon)
        {

            if (trecon.Name == "PrnReport")
            {
                frmdesignRep frm = new frmdesignRep();
                // ItemName is shared form state. It is cleared before getParentStr and read
                // afterwards, and PrnReport is put in front of it to form frm.ItmName.
                ItemName = "";
                if (trecon.FocusNode.Key.ToString().Substring(0, 3) != "ver")
                {
                    return;
                }
                getParentStr(trecon.FocusNode);
                        frm.ItmName = "PrnReport" + ItemName;
                        frm.ItmText = trecon.FocusNode.Text;
                        // _ifexist must exist before CreateDesignFormCSPrn runs, because that
                        // method calls Contains and Remove on it without a null check.
                        if (this._ifexist == null)
                        {
                            this._ifexist = new ArrayList();
                        }

                        Comm.formset1(frm);
                        string RelName = "";
                        // The RelName under Root/MetaData of the stored stream is the code that is
                        // checked for a lock. A non-empty reply from isLockEmrSub means the
                        // template is open elsewhere, and the reply is shown as the IP address and
                        // process id. Any parse or lookup error is swallowed, and the designer
                        // then opens without that check.
                        string xmlstr = DataComm.GetstreamData(frm.ItmName, "web.LANDARENNurEmrMainComm:GetKStream");
                        if (xmlstr == null) xmlstr = "";
                        if (xmlstr != "")
                        {
                            try
                            {
                                System.Xml.XmlDocument metadoc = new System.Xml.XmlDocument();
                                metadoc.LoadXml(xmlstr);
                                if (metadoc["Root"]["MetaData"].Attributes["RelName"] != null)
                                {
                                    RelName = metadoc["Root"]["MetaData"].Attributes["RelName"].Value;
                                    //判断是否被打开
                                    string retip = NurEmrMaintainDAO.isLockEmrSub(RelName);
                                    if (retip != "")
                                    {
                                        System.Windows.Forms.MessageBox.Show("提示：该模板已经被打开了,ip地址及进程号为：" + retip);
                                        return;
                                    }
                                }
                            }
                            catch { }
                        }

                        // The designer is docked before lockcode runs. When no RelName was found,
                        // lockcode receives an empty string.
                        this.CreateDesignFormCSPrn(frm, trecon.FocusNode.Text, ItemName);
                    

                        lockcode(RelName);
                        // _ifexist holds at most one Prn marker, and CreateDesignFormCSPrn has
                        // already removed any Win marker.
                        if (!this._ifexist.Contains("Prn"))
                        {
                            this._ifexist.Add("Prn");
                        }
                        return;
            }
            if (trecon.Name == "WinTmp")
            {

                frmdesign frm = new frmdesign();
                ItemName = "";
                if (trecon.FocusNode.Key.ToString().Substring(0, 3) != "ver")
                {
                    return;
                }
                getParentStr(trecon.FocusNode);

                // KCode takes ItemCode as it stands before the metadata read. A RelName found
                // below replaces ItemCode for the lock check and lockcode, but not KCode.
                frm.KCode = ItemCode;
                frm.ItmName = "WinTmp" + ItemName;
                // The window designer takes its title from the parent of the ver node.
                frm.ItmText = trecon.FocusNode.Parent.Text;
                string xmlstr = DataComm.GetstreamData(frm.ItmName, "web.LANDARENNurEmrMainComm:GetKStream");
                if (xmlstr == null) xmlstr = "";
                if (xmlstr != "")
                {
                    try
                    {
                        System.Xml.XmlDocument metadoc = new System.Xml.XmlDocument();
                        metadoc.LoadXml(xmlstr);
                        if (metadoc["Root"]["MetaData"].Attributes["RelName"] != null)
                        {
                            ItemCode = metadoc["Root"]["MetaData"].Attributes["RelName"].Value;
                            //判断是否被打开
                            string retip = NurEmrMaintainDAO.isLockEmrSub(ItemCode);
                            if (retip != "")
                            {
                                System.Windows.Forms.MessageBox.Show("提示：该模板已经被打开了,ip地址及进程号为：" + retip);
                                return;
                            }
                        }
                    }
                    catch { }
                }
                //锁代码
                this.CreateDesignFormCS(frm, trecon.FocusNode.Parent.Text, ItemName);

               lockcode(ItemCode);

                if (this._ifexist == null)
                {
                    this._ifexist = new ArrayList();
                }
                if (!this._ifexist.Contains("Win"))
                {
                    this._ifexist.Add("Win");
                }
                return;
            }

            // In other non-knowledge trees a non-empty Tooltip takes the place of the path-built
            // ItemName as the code. The dialog is modal, so this call blocks until the dialog
            // closes.
            if (trecon.Name != "KnowledgeStock")
            {
                if (trecon.FocusNode.Key.ToString().Substring(0, 3) != "itm")
                {
                    return;
                }
                frmitm frms = new frmitm();

                    ItemName = "";
                    getParentStr(trecon.FocusNode);
                    if (trecon.FocusNode.Tooltip != "")
                    {
                        frms.ItmName = trecon.FocusNode.Tooltip;
                    }
                    else
                    {
                        frms.ItmName = ItemName;
                    }
                    frms.ItmText = trecon.FocusNode.Text;
                    frms.Text = trecon.FocusNode.Text;
                    if (this._existformbycode == null)
                    {
                        this._existformbycode = new ArrayList();
                    }

                    frmknowledge frmn = new frmknowledge();
                    frmn.CodeName = frms.ItmName;
                    frmn.CodeText = trecon.FocusNode.Text;
                    // formset runs first, and then X and Y are set to 305 and 90 before the dialog
                    // is shown.
                    Comm.formset(frmn);
                    frmn.X = 305;
                    frmn.Y = 90;
                    frmn.ShowDialog(); 
                return;
            }
            // In the knowledge stock tree, a null key, a key containing NOD and a key containing
            // fold all end the double click without opening anything.
            if (trecon.FocusNode.Key == null)
            {
                return;

            }
            if (trecon.FocusNode.Key.ToString().IndexOf("NOD") != -1)
            {
                return;
            }
            if (trecon.FocusNode.Key.ToString().IndexOf("fold") != -1)
            {
                return;
            }
            ItemName = "";
            getParentStr(trecon.FocusNode);
            // A non-empty Tooltip replaces ItemName and also sets ItemDesc to the node's text.
            if (trecon.FocusNode.Tooltip != "")
            {
                ItemName = trecon.FocusNode.Tooltip;
                ItemDesc = trecon.FocusNode.Text;
            }
            if (ItemName == "")
            {
                MessageBox.Show("Error");
                return;
            }
            // Non-admin users may open only their own department's entry, whose code is LogoLoc
            // followed by Kn; with LogoLoc 12, only 12Kn passes.
            if (ItemName != frmLog.LogoLoc + "Kn" && frmLog.LogoUser != "admin")
            {
                MessageBox.Show("只能查看本科室的");
                return;
            }
            // If a left-docked tree for this code is already open, SearchTree brings it forward
            // and nothing new is created.
            if (wcsub != null)
            {
                bool isin = this.SearchTree(ItemName);
                if (isin)
                {
                    return;
                }
            }

             // Clearing wform makes the next print designer dock as a new top window instead of
             // joining the previous one.
             if (wform != null)
             {
                 wform = null;
             }
            //如果已经被打开则不再让其打开
             if (ItemName != "")
             {
                 // The lock check is skipped without a message if it throws.
                 try
                 {
                     string retip = NurEmrMaintainDAO.isLockEmrSub(ItemName);
                     if (retip != "")
                     {
                         System.Windows.Forms.MessageBox.Show("提示：该模板已经被打开了,ip地址及进程号为：" + retip);
                         return;
                     }
                 }
                 catch { }
             }

            // lockcode is called only after the content exists and its handlers are attached.
            Content ct = CreateTreeControlContentknow(ItemName, trecon.FocusNode.Text);

            // Taken off first: the docking manager is shared, so each handler stays subscribed once.
            ct.DockingManager.ContentAutoHideClosed -= new DockingManager.ContentHandler(this.DockingManager_ContentAutoHideClosed);
            ct.DockingManager.ContentHidden -= new DockingManager.ContentHandler(this.DockingManager_ContentHidden);
            ct.DockingManager.ContentAutoHideClosed += new DockingManager.ContentHandler(this.DockingManager_ContentAutoHideClosed);
            ct.DockingManager.ContentHidden += new DockingManager.ContentHandler(this.DockingManager_ContentHidden);
            lockcode(ItemName);

            // The tab is 300 pixels wide at the form's full height.
            ct.DisplaySize = new Size(300, this.Height);

            // The tab joins the existing left window while it still shows a content. Otherwise a
            // new left window is docked and becomes wcsub for later items.
            if (this.wcsub != null && wcsub.CurrentContent != null)
            {
                this.dockingManager.AddContentToWindowContent(ct, this.wcsub);
                ct.BringToFront();
            }
            else
            {
                this.wcsub = this.dockingManager.AddContentWithState(ct, State.DockLeft);
            }
            this.InitiTree(ItemName, trecon.FocusNode.Text);
            ct.BringToFront();

        }
        /// <summary>
        /// Follows createNew but saves straight after opening: the print designer calls
        /// SaveReport(1) and the window designer calls SaveForm. NOD is appended to ItemName when
        /// missing, so abc becomes abcNOD and the form name PrnReportabcNOD. The item code and the
        /// tree's Name are both passed to lockcode before the designer opens.
        /// </summary>
        private void createNewAndSave(TreeControl trecon)
        {

            if (trecon.Name == "PrnReport")
            {
                frmdesignRep frm = new frmdesignRep();
                ItemName = "";
                if (trecon.FocusNode.Key.ToString().Substring(0, 3) != "ver")
                {
                    return;
                }
                getParentStr(trecon.FocusNode);
                if (ItemName.IndexOf("NOD") == -1)
                {
                    ItemName = ItemName + "NOD";
                }
                // Unlike createNew, the print path here also sets KCode from ItemCode.
                frm.KCode = ItemCode;
                frm.ItmName = "PrnReport" + ItemName;
                frm.ItmText = trecon.FocusNode.Text;
                if (this._ifexist == null)
                {
                    this._ifexist = new ArrayList();
                }

                Comm.formset1(frm);

                string RelName = "";
                string xmlstr = DataComm.GetstreamData(frm.ItmName, "web.LANDARENNurEmrMainComm:GetKStream");
                if (xmlstr == null) xmlstr = "";
                if (xmlstr != "")
                {
                    try
                    {
                        System.Xml.XmlDocument metadoc = new System.Xml.XmlDocument();
                        metadoc.LoadXml(xmlstr);
                        if (metadoc["Root"]["MetaData"].Attributes["RelName"] != null)
                        {
                            RelName = metadoc["Root"]["MetaData"].Attributes["RelName"].Value;
                            //判断是否被打开
                            string retip = NurEmrMaintainDAO.isLockEmrSub(RelName);
                            if (retip != "")
                            {
                                System.Windows.Forms.MessageBox.Show("提示：该模板已经被打开了,ip地址及进程号为：" + retip);
                                return;
                            }
                        }
                    }
                    catch { }
                }

                // Both locks are taken even if RelName stayed empty.
                lockcode(RelName);//锁代码
                lockcode(trecon.Name);
                this.CreateDesignFormCSPrn(frm, trecon.FocusNode.Text, ItemName);
                if (!this._ifexist.Contains("Prn"))
                {
                    this._ifexist.Add("Prn");
                }
              

                // The save runs after the designer is docked, so it works on the form just shown.
                frm.SaveReport(1);
                return;
            }
            if (trecon.Name == "WinTmp")
            {

                frmdesign frm = new frmdesign();
                ItemName = "";
                if (trecon.FocusNode.Key.ToString().Substring(0, 3) != "ver")
                {
                    return;
                }
                getParentStr(trecon.FocusNode);

                frm.KCode = ItemCode;
                // In the window path the locks are taken before the NOD suffix is added and before
                // the designer is created.
                lockcode(ItemCode);//锁代码
                lockcode(trecon.Name);
                if (ItemName.IndexOf("NOD") == -1)
                {
                    ItemName = ItemName + "NOD";
                }
                frm.ItmName = "WinTmp" + ItemName;
                frm.ItmText = trecon.FocusNode.Parent.Text;
                this.CreateDesignFormCS(frm, trecon.FocusNode.Parent.Text, ItemName);
                if (this._ifexist == null)
                {
                    this._ifexist = new ArrayList();
                }
                if (!this._ifexist.Contains("Win"))
                {
                    this._ifexist.Add("Win");
                }
                // SaveForm runs right after CreateDesignFormCS has docked the form.
                frm.SaveForm();
                return;
            }

            // The same modal knowledge dialog as in createNew; nothing is saved on this path.
            if (trecon.Name != "KnowledgeStock")
            {
                if (trecon.FocusNode.Key.ToString().Substring(0, 3) != "itm")
                {
                    return;
                }
                frmitm frms = new frmitm();

                    ItemName = "";
                    getParentStr(trecon.FocusNode);
                    if (trecon.FocusNode.Tooltip != "")
                    {
                        frms.ItmName = trecon.FocusNode.Tooltip;
                    }
                    else
                    {
                        frms.ItmName = ItemName;
                    }
                    frms.ItmText = trecon.FocusNode.Text;
                    frms.Text = trecon.FocusNode.Text;
                    if (this._existformbycode == null)
                    {
                        this._existformbycode = new ArrayList();
                    }

                    frmknowledge frmn = new frmknowledge();
                    frmn.CodeName = frms.ItmName;
                    frmn.CodeText = trecon.FocusNode.Text;
                    Comm.formset(frmn);
                    frmn.X = 305;
                    frmn.Y = 90;
                    frmn.ShowDialog();
                return;
            }
            if (trecon.FocusNode.Key == null)
            {
                return;

            }
            if (trecon.FocusNode.Key.ToString().IndexOf("NOD") != -1)
            {
                return;
            }
            if (trecon.FocusNode.Key.ToString().IndexOf("fold") != -1)
            {
                return;
            }
            // This knowledge branch has no department restriction and no isLockEmrSub check.
            ItemName = "";
            getParentStr(trecon.FocusNode);
            if (trecon.FocusNode.Tooltip != "")
            {
                ItemName = trecon.FocusNode.Tooltip;
            }
            if (ItemName == "")
            {
                MessageBox.Show("Error");
                return;
            }

            lockcode(ItemName);//锁代码
            // Both locks are taken before SearchTree, so they are claimed even when an open tab is
            // only brought forward.
            lockcode(trecon.Name);
            if (wcsub != null)
            {
                bool isin = this.SearchTree(ItemName);
                if (isin)
                {
                    return;
                }
            }

            // Unlike createNew, no docking-manager handlers are attached to this content.
            Content ct = CreateTreeControlContentknow(ItemName, trecon.FocusNode.Text);

            ct.DisplaySize = new Size(300, this.Height);

            if (this.wcsub != null && wcsub.CurrentContent != null)
            {
                this.dockingManager.AddContentToWindowContent(ct, this.wcsub);
                ct.BringToFront();
            }
            else
            {
                this.wcsub = this.dockingManager.AddContentWithState(ct, State.DockLeft);
            }
            this.InitiTree(ItemName, trecon.FocusNode.Text);
            ct.BringToFront();

        }
        /// <summary>
        /// Searches the left window wcsub, which both callers check for null first, for a content
        /// whose control Name equals the code. The first match is brought to the front and true is
        /// returned.
        /// </summary>
        private bool SearchTree(string treename)
        {
            foreach (Content ct in this.wcsub.Contents)
            {

                TreeControl tcc = (TreeControl)ct.Control;
                if (ct.Control.Name == treename)
                {

                    ct.BringToFront();
                    return true;

                }
            }
            return false;
        }
         /// <summary>
         /// Returns the stored stream for treename from GetKStream.
         /// </summary>
         private string GetTreeData(string treename, string clsstr)
        {
           
            string strxml = NurEmrMaintainDAO.GetKStream(treename);
            return strxml;
        }
         /// <summary>
         /// Docks a print designer form as a content. _ifexist must be non-null, and its Win marker
         /// is removed before the form is added.
         /// </summary>
         private void CreateDesignFormCSPrn(Form frm, string title, string name)
                 {
                     if (this._exampleForms == null)
                     {
                         this._exampleForms = new ArrayList();
                     }
                     if (this._existformbycode == null)
                     {
                         this._existformbycode = new ArrayList();
                     }
                     if (this._ifexist.Contains("Win"))
                     {
                         this._ifexist.Remove("Win");
                     }
                     // frm is kept in _exampleForms. ControlAdded and FormClosed are attached to
                     // this new form, so each is subscribed once per form.
                     this._exampleForms.Add(frm);
                     frm.AutoScroll = true;

                     frm.ControlAdded += new ControlEventHandler(this.frm_ControlAdded);
                     frm.FormClosed += new FormClosedEventHandler(this.frm_FormClosed);
                     // title + count reads count before the post-increment in the next argument.
                     // With count 3 the title is X3, the image index is 3 % 1 = 0 and count
                     // becomes 4; the index is 0 for every count.
                     Content ct = this.dockingManager.Contents.Add(frm, title + count, this.imageList, (count++) % 1);

                     // Taken off first: the docking manager is shared, so each handler stays subscribed once.
                     ((CollectionWithEvents)ct.DockingManager.Contents).Inserted -= new CollectionChange(this.Contents_Inserted);
                     ct.DockingManager.ContentAutoHideClosed -= new DockingManager.ContentHandler(this.DockingManager_ContentAutoHideClosed);
                     ct.DockingManager.ContentHidden -= new DockingManager.ContentHandler(this.DockingManager_ContentHidden);
                     this.dockingManager.TabControlCreated -= new DockingManager.TabControlCreatedHandler(this.dockingManager_TabControlCreated);
                     ((CollectionWithEvents)ct.DockingManager.Contents).Inserted += new CollectionChange(this.Contents_Inserted);

                     ct.DockingManager.ContentAutoHideClosed += new DockingManager.ContentHandler(this.DockingManager_ContentAutoHideClosed);
                     ct.DockingManager.ContentHidden += new DockingManager.ContentHandler(this.DockingManager_ContentHidden);
                     this.dockingManager.TabControlCreated += new DockingManager.TabControlCreatedHandler(this.dockingManager_TabControlCreated);


                     // The width is the form's width minus 300; a form 1024 wide gives 724.
                     ct.DisplaySize = new Size(this.Width - 300, this.Height);

                     // The content is docked left first, then moved into the current top window
                     // wform, or docked top to start a new wform. name is added to
                     // _existformbycode in both cases.
                     this.dockingManager.AddContentWithState(ct, State.DockLeft);
                     if (this.wform != null && wform.CurrentContent != null)
                     {
                         this.dockingManager.AddContentToWindowContent(ct, this.wform);
                         this._existformbycode.Add(name);
                     }
                     else
                     {
                         this.wform = this.dockingManager.AddContentWithState(ct, State.DockTop);
                         this._existformbycode.Add(name);
                     }
                     ct.BringToFront();
                 }
	}
}

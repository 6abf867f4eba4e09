/*
 * Lets the main form search, restore and link entries in an XML template tree. The search buttons
 * poll the server lock state for the chosen tree, take the lock, load its XML, release it, and
 * rebuild the tree control in two recursive passes. One pass collects names of nodes to expand or
 * highlight into form fields. The other adds a tree node per XML element and climbs back to the
 * right parent after each subtree. The restore handler holds the same lock while it clears a
 * Delflag through Delsubxml and saves. Callers zero i before the first build call so its setup
 * block runs.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Docking;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Forms;
using System.Xml;
using NurEmrMaintain.DAO;

using System.Collections.Generic;
using System.Web;
using Newtonsoft.Json.Linq;

namespace NurEmrMaintain
{
    public partial class frmMain : DotNetMagicForm
    {
        /// <summary>
        /// Sets the Delflag attribute of one element to flag, creating the attribute if it is
        /// absent; the restore handler passes "N". The element is located by its parent's name.
        /// Under the top-level NOD it is found through ifhavenod. Under a name containing "fold" it
        /// takes two findNode lookups: the parent from ROOT first, then the child inside it. An
        /// empty fcpar or any other parent name leaves the document unchanged, and so does a target
        /// that is not found.
        /// </summary>
        private void Delsubxml(string fcpar, string fcname, XmlDocument xmldoc, string flag)
        {
            if (fcpar != "")
            {
                // The ROOT and ROOT/NOD checks keep ifhavenod from running on a document that has
                // no top-level NOD element, such as an empty one.
                if (fcpar == "NOD" && xmldoc["ROOT"] != null && xmldoc["ROOT"]["NOD"] != null)
                {
                    XmlNode fcnode = ifhavenod(xmldoc, fcpar, fcname);
                    if (fcnode != null)
                    {
                        if (fcnode.Attributes["Delflag"] == null)
                        {
                            XmlAttribute newAttribute;
                            newAttribute = xmldoc.CreateAttribute("Delflag");
                            newAttribute.Value = flag;
                            fcnode.Attributes.Append(newAttribute);
                        }
                        else
                        {
                            fcnode.Attributes["Delflag"].Value = flag;
                        }
                    }
                }
                //先找到父节点
                if (fcpar.IndexOf("fold") > -1)
                {
                    // Both names come from the restore handler: the focused tree node's key and
                    // its parent's key.
                    XmlNode fcparnode = findNode(fcpar, xmldoc["ROOT"]);
                    XmlNode fcnode = findNode(fcname, fcparnode);
                    if (fcnode != null)
                    {
                        if (fcnode.Attributes["Delflag"] == null)
                        {
                            XmlAttribute newAttribute;
                            newAttribute = xmldoc.CreateAttribute("Delflag");
                            newAttribute.Value = flag;
                            fcnode.Attributes.Append(newAttribute);
                        }
                        else
                        {
                            fcnode.Attributes["Delflag"].Value = flag;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the sub-tree of the active wcsub content through InitiTreewithdel, using the
        /// control's Name as the template code and its Text as the title.
        /// </summary>
        private void 显示删除记录ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string treecode = wcsub.CurrentContent.Control.Name;
            string treetext = wcsub.CurrentContent.Control.Text;
            InitiTreewithdel(treecode, treetext);
        }

        /// <summary>
        /// Restores an entry after OK on the confirmation. It waits for the template lock, reloads
        /// the template XML from the server, sets the focused node's Delflag to N, saves, unlocks,
        /// and redraws the sub-tree through InitiTree2. Cancel leaves everything untouched.
        /// </summary>
        private void 取消删除ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("确定恢复?", "再确认一下", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.OK)
            {
                TreeControl tc = (Crownwood.DotNetMagic.Controls.TreeControl)(this.wcsub.CurrentContent.Control);
                string treecode = wcsub.CurrentContent.Control.Name;
                string treetext = wcsub.CurrentContent.Control.Text;
                XmlDocument xmldoctmp = new XmlDocument();
                DateTime startdate = DateTime.Now;
                // Time of day in seconds since midnight. For example, 10:05:30 gives
                // 10*3600+5*60+30 = 36330, and waited below is the difference of two such values.
                float starttime = startdate.Hour * 3600 + DateTime.Now.Minute * 60 + DateTime.Now.Second;

                string locstate = "1";
                // Polls getlockstate repeatedly until it returns something other than "1". Once a
                // poll finds the lock held and at least one rounded waitime period has passed,
                // each further poll asks whether to force the lock open. OK writes "0", and the
                // next poll then sees the lock free unless another client took it in between.
                do
                {
                    locstate = NurEmrMaintainDAO.getlockstate(treecode);
                    DateTime nowdate = DateTime.Now;
                    float nowtime = nowdate.Hour * 3600 + DateTime.Now.Minute * 60 + DateTime.Now.Second;
                    float waited = nowtime - starttime;
                    // Convert.ToInt32 rounds to the nearest integer, with halves going to the even
                    // one, so the prompt waits until waited/waitime exceeds 0.5. With waitime 10,
                    // 5 seconds gives 0.5, rounded to 0 with no prompt, and 6 seconds gives 1.
                    int periods = Convert.ToInt32(waited / waitime);
                    if (locstate == "1" && periods > 0 && MessageBox.Show("已经等待" + waited + "秒，是否强制解锁?", "再确认一下", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.OK)
                    {
                        NurEmrMaintainDAO.LockNurEmr(treecode, "0");
                    }
                }
                while (locstate == "1");
                // Marks the template locked before it is read. It stays locked until the finally
                // block after the save, or until the catch below releases it.
                NurEmrMaintainDAO.LockNurEmr(treecode, "1");
                string key = tc.FocusNode.Key.ToString();
                try
                {
                    string streamstr = NurEmrMaintainDAO.GetKStream(treecode);
                    // An empty or null stream skips LoadXml, leaving xmldoctmp with no elements.
                    if (streamstr != "" && streamstr != null)
                    {
                        xmldoctmp.LoadXml(streamstr);
                    }
                }
                catch (Exception)
                {
                    // A fetch failure or malformed XML from LoadXml lands here. The lock is
                    // released before returning, since the finally further down is never reached
                    // on this path.
                    MessageBox.Show("获取：" + treetext + "(" + treecode + ")" + "模板信息出错");
                    NurEmrMaintainDAO.LockNurEmr(treecode, "0");
                    return;
                }

                // The focused node's key names the element to restore, and its parent's key names
                // the element that holds it. A top-level node without a parent gives an empty
                // name, which makes Delsubxml do nothing.
                string delname = tc.FocusNode.Key.ToString();
                string delnodfoldname = "";
                if (tc.FocusNode.Parent != null)
                {
                    delnodfoldname = tc.FocusNode.Parent.Key.ToString();
                }

                try
                {
                    Delsubxml(delnodfoldname, delname, xmldoctmp, "N");
                    // The record string joins six fields with "#*^": treecode, two empty fields,
                    // treetext, an empty field and "N".
                    string savedatastr = treecode + "#*^#*^#*^" + treetext + "#*^#*^N";
                    DataComm.SaveEmrSub(savedatastr, xmldoctmp.OuterXml);
                }
                finally
                {
                    // The lock is released only after the save, so no other editor reads a
                    // half-written template, and also when the edit or the save throws.
                    NurEmrMaintainDAO.LockNurEmr(treecode, "0");
                }

                // Redraws from the in-memory document just saved, not from a fresh server copy,
                // and passes the restored key delname.
                InitiTree2(treetext, xmldoctmp, delname);
            }
        }


        /// <summary>
        /// Reloads the sub-tree of the active wcsub content by calling InitiTreeExp with the
        /// control's Name, its Text and "Y".
        /// </summary>
        private void 刷新列表ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeControl tc = (Crownwood.DotNetMagic.Controls.TreeControl)(this.wcsub.CurrentContent.Control);

            string treecode = wcsub.CurrentContent.Control.Name;
            string treetext = wcsub.CurrentContent.Control.Text;
            InitiTreeExp(treecode, treetext, "Y");
        }
        #region 知识库搜索方法开始
        /// <summary>
        /// First search pass: walks all descendants of rootnod depth first and fills the shared
        /// collections that addnodsearch reads. An itm element whose Title contains searchtext adds
        /// its ancestors' names, up to but not including NOD, to expandstr, and maps its own name
        /// to the title in expandemrstrid. The match is a case-sensitive substring, e.g. "血压"
        /// matches Title "血压记录". A ver element whose related name contains searchid adds its
        /// ancestors to expandid and maps its name to that related name in expandemrcode. An empty
        /// search string switches off the test for its kind.
        /// </summary>
        private void getallexpandnodname(XmlNode rootnod, string searchtext, string searchid)
        {
            foreach (XmlNode itmnod in rootnod.ChildNodes)
            {
                // Element names are matched by substring, so any name containing "itm" counts as
                // an item. Text and comment children never match because their names start with
                // "#".
                if (itmnod.Name.IndexOf("itm") != -1 && itmnod.Attributes["Title"] != null && searchtext != "")
                {
                    string itmnam = itmnod.Attributes["Title"].Value;
                    //搜索的是模板名称
                    if (itmnam.IndexOf(searchtext) > -1)
                    {
                        XmlNode ancestor = itmnod.ParentNode;
                        // Climbs until it reaches an element named NOD, so matched nodes must lie
                        // below NOD, as they do when the walk starts from ROOT/NOD.
                        for (ancestor = itmnod.ParentNode; ancestor.Name != "NOD"; ancestor = ancestor.ParentNode)
                        {
                            if (!expandstr.Contains(ancestor.Name))
                            {
                                expandstr.Add(ancestor.Name);//将要展开的名字加到集合里面。
                            }
                        }

                        // Hashtable.Add throws on a duplicate key, so this Contains check keeps
                        // repeated element names from raising. The first title found for a name is
                        // the one kept.
                        if (!expandemrstrid.Contains(itmnod.Name))//itm的名字和代码的表项
                        {
                            expandemrstrid.Add(itmnod.Name, itmnam);
                        }
                    }
                }

                if (itmnod.Name.IndexOf("ver") != -1 && searchid != "")
                {
                    ItemName = "";//在递归调用之前初始化静态全局变量
                    getxmlParentStr(itmnod);

                    string nurEmrDll = "NurEmr.NurEmrSub";
                    string nurEmrFun = "GetRelName";
                    // The GetRelName argument is cunconname, which the search buttons set to the
                    // tree control's name, joined directly to ItemName as getxmlParentStr left it.
                    string[] parameters = { cunconname + ItemName };
                    // This lookup runs once per ver element whenever searchid is non-empty, so a
                    // tree with many versions makes one getData call for each.
                    string relname = DataComm.getData(nurEmrDll, nurEmrFun, parameters);

                    if (searchid != "" & relname.IndexOf(searchid) > -1)
                    {
                        for (XmlNode ancestor = itmnod.ParentNode; ancestor.Name != "NOD"; ancestor = ancestor.ParentNode)
                        {
                            if (!expandstr.Contains(ancestor.Name))
                            {
                                expandid.Add(ancestor.Name);
                            }
                        }
                        // Same duplicate-key guard as for expandemrstrid; the first related name
                        // found for an element name is kept.
                        if (!expandemrcode.Contains(itmnod.Name))
                        {
                            expandemrcode.Add(itmnod.Name, relname);
                        }
                    }
                }

                // Recursion covers every element with children, including the itm and ver elements
                // just tested, so nested matches are found too.
                if (itmnod.ChildNodes.Count > 0)
                {
                    getallexpandnodname(itmnod, searchtext, searchid);
                }
            }
        }
        /// <summary>
        /// Second search pass: adds one tree Node for each child of rootnod under SearchCurrNode,
        /// styles it from the XML attributes and the collections filled by getallexpandnodname, and
        /// recurses into the children. SearchCurrNode is passed by ref, so whatever node it points
        /// to after a nested call becomes the parent for the remaining siblings. The end of a call
        /// may move it back up through treenod1. An exception, such as a non-ver child without a
        /// Title attribute, shows the message, disables ToolStripSave and leaves the partly built
        /// tree as it is.
        /// </summary>
        private void addnodsearch(XmlNode rootnod, TreeControl tc, string selfoc, string scode, ref Node SearchCurrNode)
        {
            int paracount = 0;
            // The setup block runs only while i is zero, which the search button sets before the
            // first call. i grows by one for each added node, so nested calls skip the block and
            // reuse the collections.
            if (i == 0)
            {
                focnodname = "";
                expandstr = new ArrayList();
                expandid = new ArrayList();
                expandemrcode = new Hashtable();
                expandemrstrid = new Hashtable();
                getallexpandnodname(rootnod, selfoc, scode);
            }
            try
            {

                IEnumerator ie = rootnod.ChildNodes.GetEnumerator();
                while (ie.MoveNext())
                {
                    XmlNode itmnod = (XmlNode)ie.Current;
                    Node cNode = new Node();
                    // A ver element with a Date attribute shows as its name, a hyphen and the
                    // date; without one it shows just the name.
                    if (itmnod.Name.IndexOf("ver") != -1)
                    {
                        if (itmnod.Attributes["Date"] != null)
                        {
                            cNode.Text = itmnod.Name + "-" + itmnod.Attributes["Date"].Value;
                        }
                        else
                        {
                            cNode.Text = itmnod.Name;
                        }
                    }
                    else
                    {
                        cNode.Text = itmnod.Attributes["Title"].InnerText;
                    }
                    // The key is the element name. The expand lists, selfoc and the focus
                    // comparison below all match against it.
                    cNode.Key = itmnod.Name;

                    // count is shared across the recursion, and a nested call ends by zeroing it.
                    // At the end of this loop it is therefore non-zero only when children were
                    // added after the last nested call returned.
                    count++;
                    if (itmnod.Name.IndexOf("fold") != -1)
                    {
                        cNode.Image = imageList.Images[3];
                        cNode.ImageIndex = 3;
                        if (itmnod.Attributes["Delflag"] != null)
                        {

                            string delstr = itmnod.Attributes["Delflag"].Value;
                            // Only the exact value "Y" hides a node. "N", as the restore handler
                            // writes it, or any other value leaves the node visible.
                            if (delstr == "Y")
                            {
                                cNode.Visible = false;
                            }
                        }
                    }
                    // Expands the ancestors of search hits, gathered by both the title search and
                    // the related-name search.
                    if (expandstr.Contains(itmnod.Name) || expandid.Contains(itmnod.Name))
                    {
                        cNode.Expand();
                    }
                    if (itmnod.Name.IndexOf("itm") != -1)
                    {
                        cNode.Image = imageList.Images[6];
                        cNode.ImageIndex = 6;
                        if (itmnod.Attributes["RelName"] != null)
                        {
                            cNode.Tooltip = itmnod.Attributes["RelName"].Value;
                        }
                        if (itmnod.Attributes["Delflag"] != null)
                        {
                            string delstr = itmnod.Attributes["Delflag"].Value;
                            if (delstr == "Y")
                            {
                                cNode.Visible = false;
                            }
                        }
                        // An item with a direct child whose name equals the key of the control's
                        // focused node gets an orange-red background.
                        if (tc.FocusNode != null)
                        {
                            foreach (XmlNode xm in itmnod)
                            {
                                if (tc.FocusNode.Key.ToString() == xm.Name)
                                {
                                    cNode.BackColor = Color.OrangeRed;
                                }
                            }
                        }
                        XmlAttribute itmnam = itmnod.Attributes["Title"];
                        // A title hit overrides that orange red with light blue and replaces the
                        // RelName tooltip set above.
                        if (expandemrstrid.Contains(itmnod.Name))//针对搜索出来的知识库名称修改颜色
                        {
                            cNode.BackColor = Color.LightBlue;
                            cNode.Tooltip = "模板名称：" + expandemrstrid[itmnod.Name].ToString();
                            cNode.Expand();
                        }
                    }

                    if (itmnod.Name.IndexOf("ver") != -1)
                    {
                        cNode.Image = imageList.Images[0];
                        cNode.ImageIndex = 0;
                        if (itmnod.Attributes["Delflag"] != null)
                        {
                            string delstr = itmnod.Attributes["Delflag"].Value;
                            if (delstr == "Y")
                            {
                                cNode.Visible = false;
                            }
                        }
                        // A related-name hit marks the version orange red and puts the matched
                        // related name in its tooltip.
                        if (expandemrcode.Contains(itmnod.Name))//针对搜索出来的知识库编号修改颜色
                        {
                            cNode.BackColor = Color.OrangeRed;
                            cNode.Tooltip = "关键字：" + expandemrcode[itmnod.Name].ToString();
                            cNode.Expand();
                        }
                    }
                    // selfoc is the title search text, so a node whose element name equals it
                    // exactly is expanded as well.
                    if (selfoc == itmnod.Name)
                    {
                        cNode.Expand();
                    }

                    SearchCurrNode.Nodes.Add(cNode);
                    paracount++;
                    i++;
                    // When the first node is added, the top node is attached to the control and
                    // kept in treeNodes, which later serves as the fallback parent. treenod1
                    // starts as a fresh node.
                    if (i == 1)
                    {
                        tc.Nodes.Add(SearchCurrNode);
                        treeNodes = SearchCurrNode;

                        treenod1 = new Node();
                    }
                    if (itmnod.ChildNodes.Count > 0)
                    {
                        // Moving SearchCurrNode down before the nested call makes cNode the parent
                        // of its children; the nested call may move it up again when it returns.
                        SearchCurrNode = cNode;
                        addnodsearch(itmnod, tc, selfoc, scode, ref SearchCurrNode);
                    }
                    else
                    {
                        // When this element's last child is a leaf, treenod1 is set to the node to
                        // return to. That is treeNodes when getParXmlNod yields "ROOT"; otherwise
                        // it is the result of ClsStock.GetNode, with treeNodes as the fallback
                        // when that is null.
                        if (rootnod.LastChild == itmnod)
                        {
                            string rootNodName = getParXmlNod(itmnod);
                            if (rootNodName == "ROOT")
                            {
                                treenod1 = treeNodes;
                            }
                            else 
                            {
                                treenod1 = ClsStock.GetNode(rootNodName, SearchCurrNode.Parent);
                                if (treenod1 == null)
                                {
                                    treenod1 = treeNodes;
                                }
                            }
                        }
                    }
                }
                // Moves the insertion point back up: to treenod1, unless it is null or keyed
                // "ROOT", and otherwise to the top node. Because SearchCurrNode is a ref
                // parameter, the caller continues from there.
                if (count != 0)
                {
                    if (treenod1 != null && treenod1.Key.ToString() != "ROOT")
                    {
                        SearchCurrNode = treenod1;
                    }
                    else
                    {
                        SearchCurrNode = treeNodes;
                    }
                    count = 0;
                }
            }
            catch (Exception ex)
            {
                ToolStripSave.Enabled = false;
                // rootnod is an XmlNode, which does not override ToString, so the message shows
                // its type name rather than its markup.
                MessageBox.Show(ex.Message + " " + rootnod);
                return;
            }
        }

        /// <summary>
        /// Knowledge-base counterpart of getallexpandnodname. It walks every descendant of rootnod
        /// depth first and reads the RelName of itm elements when searchtext is non-empty.
        /// </summary>
        private void getallexpandnodnameZSK(XmlNode rootnod, string searchtext, string searchid)
        {
            foreach (XmlNode itmnod in rootnod.ChildNodes)
            {
                if (itmnod.Name.IndexOf("itm") != -1 && itmnod.Attributes["RelName"] != null && searchtext != "")
                {
                    string itmnam = itmnod.Attributes["RelName"].Value;
                }


                if (itmnod.ChildNodes.Count > 0)
                {
                    getallexpandnodnameZSK(itmnod, searchtext, searchid);
                }
            }
        }

        /// <summary>
        /// Knowledge-base counterpart of addnodsearch, with the same node building, styling and
        /// climb-back logic. The insertion point here is the form field CurrNode rather than a ref
        /// parameter, so button1_Click must set CurrNode to a fresh root first, and nested calls
        /// carry the position back by changing that field directly.
        /// </summary>
        private void addnodsearchZSK(XmlNode rootnod, TreeControl tc, string selfoc, string scode)
        {
            int paracount = 0;
            // Same one-time setup as in addnodsearch: the collections are rebuilt empty and then
            // passed to getallexpandnodnameZSK.
            if (i == 0)
            {
                focnodname = "";
                expandstr = new ArrayList();
                expandid = new ArrayList();
                expandemrcode = new Hashtable();
                expandemrstrid = new Hashtable();
                getallexpandnodnameZSK(rootnod, selfoc, scode);
            }

            try
            {
                IEnumerator ie = rootnod.ChildNodes.GetEnumerator();
                while (ie.MoveNext())
                {
                    XmlNode itmnod = (XmlNode)ie.Current;
                    Node cNode = new Node();

                    if (itmnod.Name.IndexOf("ver") != -1)
                    {
                        if (itmnod.Attributes["Date"] != null)
                        {
                            cNode.Text = itmnod.Name + "-" + itmnod.Attributes["Date"].Value;
                        }
                        else
                        {
                            cNode.Text = itmnod.Name;
                        }
                    }
                    else
                    {
                        // Every non-ver child needs a Title attribute; without one, the exception
                        // lands in the catch below.
                        cNode.Text = itmnod.Attributes["Title"].InnerText;
                    }

                    cNode.Key = itmnod.Name;

                    count++;
                    if (itmnod.Name.IndexOf("fold") != -1)
                    {
                        cNode.Image = imageList.Images[3];
                        cNode.ImageIndex = 3;
                        if (itmnod.Attributes["Delflag"] != null)
                        {

                            string delstr = itmnod.Attributes["Delflag"].Value;
                            if (delstr == "Y")
                            {
                                cNode.Visible = false;
                            }
                        }
                    }
                    if (expandstr.Contains(itmnod.Name) || expandid.Contains(itmnod.Name))
                    {
                        cNode.Expand();
                    }
                    if (itmnod.Name.IndexOf("itm") != -1)
                    {
                        cNode.Image = imageList.Images[6];
                        cNode.ImageIndex = 6;
                        if (itmnod.Attributes["RelName"] != null)
                        {
                            cNode.Tooltip = itmnod.Attributes["RelName"].Value;
                        }
                        if (itmnod.Attributes["Delflag"] != null)
                        {
                            string delstr = itmnod.Attributes["Delflag"].Value;
                            if (delstr == "Y")
                            {
                                cNode.Visible = false;
                            }
                        }
                        if (tc.FocusNode != null)
                        {
                            foreach (XmlNode xm in itmnod)
                            {
                                if (tc.FocusNode.Key.ToString() == xm.Name)
                                {
                                    cNode.BackColor = Color.OrangeRed;
                                }
                            }
                        }
                        XmlAttribute itmnam = itmnod.Attributes["Title"];
                        if (expandemrstrid.Contains(itmnod.Name))//针对搜索出来的知识库名称修改颜色
                        {
                            cNode.BackColor = Color.LightBlue;
                            cNode.Tooltip = "模板名称：" + expandemrstrid[itmnod.Name].ToString();
                            cNode.Expand();
                        }
                    }

                    if (itmnod.Name.IndexOf("ver") != -1)
                    {
                        cNode.Image = imageList.Images[0];
                        cNode.ImageIndex = 0;
                        if (itmnod.Attributes["Delflag"] != null)
                        {
                            string delstr = itmnod.Attributes["Delflag"].Value;
                            if (delstr == "Y")
                            {
                                cNode.Visible = false;
                            }
                        }
                        if (expandemrcode.Contains(itmnod.Name))//针对搜索出来的知识库编号修改颜色
                        {
                            cNode.BackColor = Color.OrangeRed;
                            cNode.Tooltip = "关键字：" + expandemrcode[itmnod.Name].ToString();
                            cNode.Expand();
                        }
                    }
                    if (selfoc == itmnod.Name)
                    {
                        cNode.Expand();
                    }

                    CurrNode.Nodes.Add(cNode);
                    paracount++;
                    i++;
                    if (i == 1)
                    {
                        // On the first add, attaches the field CurrNode, which is the root that
                        // button1_Click built.
                        tc.Nodes.Add(CurrNode);
                        treeNodes = CurrNode;

                        treenod1 = new Node();
                    }
                    if (itmnod.ChildNodes.Count > 0)
                    {
                        CurrNode = cNode;
                        addnodsearchZSK(itmnod, tc, selfoc, scode);
                    }
                    else
                    {
                        if (rootnod.LastChild == itmnod)
                        {
                            string rootNodName = getParXmlNod(itmnod);
                            if (rootNodName == "ROOT")
                            {
                                treenod1 = treeNodes;
                            }
                            else
                            {
                                treenod1 = ClsStock.GetNode(rootNodName, CurrNode.Parent);//查找当前node的父亲节点
                                if (treenod1 == null)
                                {
                                    treenod1 = treeNodes;
                                }
                            }
                        }
                    }
                }


                // As in addnodsearch, CurrNode returns to treenod1 or to the top node once this
                // level has added nodes since its last nested call.
                if (count != 0)
                {
                    if (treenod1 != null && treenod1.Key.ToString() != "ROOT")
                    {
                        CurrNode = treenod1;
                    }
                    else
                    {
                        CurrNode = treeNodes;
                    }
                    count = 0;
                }
            }
            catch (Exception ex)
            {
                ToolStripSave.Enabled = false;
                MessageBox.Show(ex.Message + " " + rootnod);
                return;
            }
        }

        #endregion

        #region 按钮广义搜索
        /// <summary>
        /// Broad search over the tree shown in wc. It runs only when the name box or the code box
        /// has text and wc exists. It waits for and takes the server lock on the tree's name, loads
        /// the current XML with GetGenStream, and releases the lock. It then rebuilds the tree
        /// under a new NOD root, with addnodsearch matching EmrName against titles and Emrid
        /// against related names.
        /// </summary>
        private void btn1_Click(object sender, EventArgs e)
        {
            if (EmrName.Text != "" || Emrid.Text != "")
            {
                if (wc != null)
                {
                    TreeControl tc = (Crownwood.DotNetMagic.Controls.TreeControl)(this.wc.CurrentContent.Control);
                    XmlDocument xmldocwc = new XmlDocument();
                    if (tc.Name == "WinTmp")
                    {
                        xmldocwc = xmdoc;
                    }
                    if (tc.Name == "PrnReport")
                    {
                        xmldocwc = xmprndoc;
                    }
                    if (tc.Name == "KnowledgeStock")
                    {
                        xmldocwc = doc;
                    }

                    DateTime startdate = DateTime.Now;
                    // Same lock wait as in the restore handler. Here periods is not rounded, so
                    // the force-unlock prompt can appear after any positive number of seconds.
                    float starttime = startdate.Hour * 3600 + DateTime.Now.Minute * 60 + DateTime.Now.Second;
                    string locstate = "1";
                    do
                    {
                        locstate = NurEmrMaintainDAO.getlockstate(tc.Name);
                        DateTime nowdate = DateTime.Now;
                        float nowtime = nowdate.Hour * 3600 + DateTime.Now.Minute * 60 + DateTime.Now.Second;
                        float waited = nowtime - starttime;
                        float periods = waited / waitime;
                        if (locstate == "1" && periods > 0 && MessageBox.Show("已经等待" + waited + "秒，是否强制解锁?", "再确认一下", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.OK)
                        {
                            NurEmrMaintainDAO.LockNurEmr(tc.Name, "0");
                        }
                    }
                    while (locstate == "1");
                    // The lock is held only while the stream is fetched and parsed, and it is
                    // released on both the success path and the error path.
                    NurEmrMaintainDAO.LockNurEmr(tc.Name, "1");

                    try
                    {
                        string data = NurEmrMaintainDAO.GetGenStream(tc.Name);
                        // A fresh document replaces the one picked above, so a successful load
                        // searches the server copy rather than the cached one.
                        xmldocwc = new XmlDocument();
                        xmldocwc.LoadXml(data);
                        Node focusNode = tc.FocusNode;
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("获取：" + tc.Name + "模板信息出错");
                        NurEmrMaintainDAO.LockNurEmr(tc.Name, "0");
                        return;
                    }

                    NurEmrMaintainDAO.LockNurEmr(tc.Name, "0");


                    // Root titles are set only for the three known tree names; any other name
                    // leaves the root caption empty.
                    string roottitle = "";
                    if (tc.Name == "WinTmp")
                        roottitle = "界面模板";
                    if (tc.Name == "KnowledgeStock")
                        roottitle = "知识库";
                    if (tc.Name == "PrnReport")
                        roottitle = "打印模板";

                    // cunconname feeds the GetRelName argument built in getallexpandnodname, so it
                    // has to be set before the search pass.
                    cunconname = tc.Name;
                    tc.Nodes.Clear();
                    // node is passed by ref. After the call it refers to wherever addnodsearch
                    // left the insertion point, not necessarily the root.
                    Node node = new Node();
                    node.Key = "NOD";
                    node.Text = roottitle;
                    node.Image = imageList.Images[3];
                    node.ImageIndex = 3;
                    // Zeroing i makes addnodsearch rebuild its collections for this search.
                    i = 0;
                    string searcname = EmrName.Text;
                    string searciid = Emrid.Text;
                    // Searching starts at ROOT/NOD of the freshly loaded document.
                    addnodsearch(xmldocwc["ROOT"]["NOD"], tc, searcname, searciid, ref node);
                    tc.Expand();
                }
            }
        }

        #endregion

        private void label1_Click(object sender, EventArgs e)
        {
        }

        #region 医院知识库搜索方法开始

        /// <summary>
        /// 医院知识库实现广义搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button1_Click(object sender, EventArgs e)
        {
            // Searches only the knowledge-base tree. Any other active view in wc is refused with a
            // message before any lock is taken.
            if (wc.CurrentContent.Control.Name != "KnowledgeStock")
            {
                MessageBox.Show("请打开知识库界面或切换到知识库界面再点击搜索！");
                return;
            }
            // Mirrors btn1_Click for the KnowledgeStock tree, building through addnodsearchZSK and
            // the CurrNode field.
            if (EmrName.Text != "" || Emrid.Text != "")
            {
                TreeControl tc = (Crownwood.DotNetMagic.Controls.TreeControl)(this.wc.CurrentContent.Control);
                XmlDocument xmldocwc = new XmlDocument();
                if (tc.Name == "KnowledgeStock")
                {
                    xmldocwc = doc;
                }

                DateTime startdate = DateTime.Now;
                float starttime = startdate.Hour * 3600 + DateTime.Now.Minute * 60 + DateTime.Now.Second;
                string locstate = "1";
                do
                {
                    locstate = NurEmrMaintainDAO.getlockstate(tc.Name);
                    DateTime nowdate = DateTime.Now;
                    float nowtime = nowdate.Hour * 3600 + DateTime.Now.Minute * 60 + DateTime.Now.Second;
                    float waited = nowtime - starttime;
                    float periods = waited / waitime;
                    if (locstate == "1" && periods > 0 && MessageBox.Show("已经等待" + waited + "秒，是否强制解锁?", "再确认一下", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.OK)
                    {
                        NurEmrMaintainDAO.LockNurEmr(tc.Name, "0");
                    }
                }
                while (locstate == "1");
                // As in btn1_Click, the lock covers only the fetch and the parse and is released
                // on both paths.
                NurEmrMaintainDAO.LockNurEmr(tc.Name, "1");

                try
                {
                    string data = NurEmrMaintainDAO.GetGenStream(tc.Name);
                    xmldocwc = new XmlDocument();
                    xmldocwc.LoadXml(data);
                    Node focusNode = tc.FocusNode;
                }
                catch (Exception)
                {
                    MessageBox.Show("获取：" + tc.Name + "模板信息出错");
                    NurEmrMaintainDAO.LockNurEmr(tc.Name, "0");
                    return;
                }

                NurEmrMaintainDAO.LockNurEmr(tc.Name, "0");


                string roottitle = "";
                if (tc.Name == "KnowledgeStock")
                    roottitle = "知识库";

                cunconname = tc.Name;
                //将树上指定的节点删除
                tc.Nodes.Clear();
                // CurrNode is replaced because addnodsearchZSK adds to that field. A
                // node left over from an earlier search would otherwise be reused as the root.
                CurrNode = new Node();
                CurrNode.Key = "NOD";
                CurrNode.Text = roottitle;
                CurrNode.Image = imageList.Images[3];
                CurrNode.ImageIndex = 3;
                // i is zeroed so the setup block in addnodsearchZSK runs for this search.
                i = 0;
                string searcname = EmrName.Text;
                string searciid = Emrid.Text;
                addnodsearchZSK(xmldocwc["ROOT"]["NOD"], tc, searcname, searciid);
                tc.Expand();
            }
        }

        #endregion
        #region 增加内容关联方法
        /// <summary>
        /// Opens LinkARCItmast non-modally, so the handler returns at once. It hands the form doc,
        /// the focused sub-tree node's Tooltip as foccode and its Text as focname, and the Name and
        /// Text of the active wcsub control.
        /// </summary>
        private void 关联医嘱项ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LinkARCItmast linkform = new LinkARCItmast();
            TreeControl tc = (Crownwood.DotNetMagic.Controls.TreeControl)(this.wcsub.CurrentContent.Control);
            TreeControl tcm = (Crownwood.DotNetMagic.Controls.TreeControl)(this.wc.CurrentContent.Control);
            string focnodek = tcm.Name;
            string itemname = wcsub.CurrentContent.Control.Name;
            string itemtxt = wcsub.CurrentContent.Control.Text;
            string foccode = tc.FocusNode.Tooltip;
            linkform.rootnod = doc;
            linkform.foccode = foccode;
            linkform.focname = tc.FocusNode.Text;
            linkform.ItemName = itemname;
            linkform.ItemText = itemtxt;
            linkform.Show();
        }
        #endregion

        private void Emrid_TextChanged(object sender, EventArgs e)
        {
        }

        private void EmrName_TextChanged(object sender, EventArgs e)
        {
        }

        private void label2_Click(object sender, EventArgs e)
        {
        }

        private void selcolor_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Standard form dispose. It releases the components container only when called with
        /// disposing true, not from the finalizer, then lets the base form clean up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

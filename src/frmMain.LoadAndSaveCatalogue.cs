/*
 * Loads catalogue XML into tree controls, adds new nodes to both a tree and its XML document, and
 * turns trees back into XML to save to the server. The tree builders keep their state in form
 * fields (CurrNode, i, count, treeNodes, treenod1) across nested calls. A caller must set i to 0
 * and seed CurrNode with the "NOD" root before building. Node keys grow by appending a child
 * number to the parent key, and the "fold", "itm" or "ver" text inside a key picks the icon and
 * the XML attributes. On save, menusave_Click checks the lock, then Save exports the current tree,
 * reloads the matching in-memory document and sends the XML, folder titles and version dates.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Forms;
using Crownwood.DotNetMagic.TabbedGroups;
using Crownwood.DotNetMagic.Docking;
using Crownwood.DotNetMagic.Controls;
using System.Xml;
using System.Data.SqlClient;
using System.Data;
using System.Collections;
using System.Net;
using NurEmrMaintain.DAO;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using Newtonsoft.Json.Linq;


namespace NurEmrMaintain
{
    public partial class frmMain : DotNetMagicForm
    {
        #region 构造程序目录树

        /// <summary>
        /// 知识库转换成树
        /// </summary>
        /// <param name="rootnod"></param>
        private void addnodknow(XmlNode rootnod, TreeControl tc, string locid)
        {
            // Builds tree nodes for the direct children of rootnod under CurrNode and passes child
            // elements on to addnod. Afterwards it moves CurrNode back to a recovery node so the
            // next sibling group attaches at the right level. Any exception disables ToolStripSave
            // and shows a message instead of propagating.
            try
            {

                //增加节点
                //遍历，结果是所有叶子结点

                foreach (XmlNode xmlno in rootnod.ChildNodes)
                {
                    // Version elements are labelled "name-Date". Every other element must carry a
                    // Title attribute, or the indexer returns null and the exception handler at
                    // the end takes over.
                    Node trno = new Node();
                    if (xmlno.Name.IndexOf("ver") != -1)
                    {
                        if (xmlno.Attributes["Date"] != null)//增加时间属性
                        {
                            trno.Text = xmlno.Name + "-" + xmlno.Attributes["Date"].Value;
                        }
                        else
                            trno.Text = xmlno.Name;
                    }
                    else
                        trno.Text = xmlno.Attributes["Title"].InnerText;
                    trno.Key = xmlno.Name;
                    // count is a form field that records whether this call added anything; the
                    // block after the loop reads it and resets it.
                    count = count + 1;

                    if (xmlno.Name.IndexOf("fold") != -1)
                    {
                        trno.Image = imageList.Images[3];
                        trno.ImageIndex = 3;
                        if (xmlno.Attributes["Delflag"] != null)
                        {
                            string delflag = xmlno.Attributes["Delflag"].Value;
                            if (delflag == "Y")
                            {
                                trno.Visible = false;
                            }
                        }
                    }

                    if (xmlno.Name.IndexOf("itm") != -1)
                    {
                        trno.Image = imageList.Images[6];
                        trno.ImageIndex = 6;
                        if (xmlno.Attributes["RelName"] != null)//增加专科属性
                        {
                            string relname = xmlno.Attributes["RelName"].Value;
                            trno.Tooltip = relname;
                            // A knowledge item whose RelName equals locid plus "Kn" is painted
                            // OrangeRed. ExportXmlwithdel later writes any OrangeRed node with
                            // Delflag Y.
                            if (relname == locid + "Kn")
                            {
                                trno.BackColor = Color.OrangeRed;
                            }
                        }
                        if (xmlno.Attributes["Delflag"] != null)
                        {
                            string delflag = xmlno.Attributes["Delflag"].Value;
                            if (delflag == "Y")
                            {
                                trno.Visible = false;
                            }
                        }
                    }
                    if (xmlno.Name.IndexOf("ver") != -1)
                    {
                        trno.Image = imageList.Images[0];
                        trno.ImageIndex = 0;
                    }
                    CurrNode.Nodes.Add(trno);


                    // i is a form field counting nodes added since the caller reset it to 0. Only
                    // the very first node triggers the block below, which puts the seeded root
                    // into tc and remembers it in treeNodes.
                    i = i + 1;
                    if (i == 1)//增加第一层节点专用
                    {
                        tc.Nodes.Add(CurrNode);
                        treeNodes = CurrNode;
                        treenod1 = new Node();
                    }

                    // A parent element becomes the new CurrNode, so its children are added beneath
                    // it by the addnod call.
                    if (xmlno.ChildNodes.Count > 0)
                    {
                        CurrNode = trno;
                        addnod(xmlno, tc);
                    }
                    else//叶子节点
                    {
                        // After the last leaf of a sibling group, the code works out where the
                        // build should continue. getParXmlNod supplies a name; "ROOT" means the
                        // top root, and otherwise ClsStock.GetNode looks the name up from
                        // CurrNode.Parent. treeNodes is the fallback when nothing is found.
                        if (rootnod.LastChild == xmlno)
                        {
                            string name = getParXmlNod(xmlno);
                            if (name == "ROOT")
                                treenod1 = treeNodes;
                            else
                            {
                                treenod1 = ClsStock.GetNode(name, CurrNode.Parent);//查询公共节点名称的父节点建立当前treeview的恢复节点
                                if (treenod1 == null)
                                    treenod1 = treeNodes;
                            }
                        }
                    }
                }

                if (count != 0)
                {
                    // CurrNode is restored only when this call added nodes. A recovery node keyed
                    // "ROOT" or missing sends it back to the stored top root.
                    if (treenod1 != null && treenod1.Key.ToString() != "ROOT")
                        CurrNode = treenod1;
                    else
                        CurrNode = treeNodes;
                    count = 0;
                }
            }
            catch (Exception ex)
            {
                ToolStripSave.Enabled = false;
                System.Windows.Forms.MessageBox.Show(ex.Message + " " + rootnod);
            }
        }

        /// <summary>
        /// Climbs from a key to its top-level ancestor by trimming one trailing character at a time
        /// until the found element's parent is "NOD". That ancestor's name goes into the field
        /// focnodname. Example: "fold123" has parent "fold12" and then "fold1"; "fold1" sits
        /// directly under NOD, so focnodname becomes "fold1". The climb stops silently if no
        /// element matches.
        /// </summary>
        private void getparnodname(XmlNode xml,string name)
        {
            XmlNode xn = ClsXml.findNode2(name, xml);
            if (xn != null && xn.ParentNode != null)
            {
                if (xn.ParentNode.Name == "NOD")
                {
                    focnodname = xn.Name;
                    return;
                }
                int length = name.Length;
                string str = name.Substring(0, (length - 1));//开始截取
                getparnodname(xml, str);
            }
        }
        
        //以关联节点为中心树构造，包括构造展开的节点
        private void addnod2(XmlNode rootnod, TreeControl tc,ref string selfoc)
        {
            // focnodname is computed only on the outermost call, while the i field is still 0.
            // Nested calls reuse it.
            if(i==0)
            {
                focnodname = "";
                getparnodname(rootnod, selfoc);
            }
            
            // Same building walk as addnodknow, with three differences. Version nodes also honour
            // Delflag. Items linked to the focused key are coloured. Nodes on the path to selfoc
            // are expanded.
            try
            {               
                //增加节点
                //遍历，结果是所有叶子结点

                foreach (XmlNode xmlno in rootnod.ChildNodes)
                {
                    Node trno = new Node();
                    if (xmlno.Name.IndexOf("ver") != -1)
                    {
                        if (xmlno.Attributes["Date"] != null)//增加时间属性
                        {
                            trno.Text = xmlno.Name + "-" + xmlno.Attributes["Date"].Value;
                        }
                        else
                            trno.Text = xmlno.Name;
                    }
                    else
                    trno.Text = xmlno.Attributes["Title"].InnerText;

                    trno.Key = xmlno.Name;
                    count = count + 1;

                    if (xmlno.Name.IndexOf("fold") != -1)
                    {
                        trno.Image = imageList.Images[3];
                        trno.ImageIndex = 3;
                        if (xmlno.Attributes["Delflag"] != null)
                        {
                            string delflag = xmlno.Attributes["Delflag"].Value;
                            if (delflag == "Y")
                            {
                                trno.Visible = false;
                            }
                        }
                    }
                    if (xmlno.Name.IndexOf("itm") != -1)
                    {
                        trno.Image = imageList.Images[6];
                        trno.ImageIndex = 6;
                        if (xmlno.Attributes["RelName"] != null)//增加专科属性
                        {
                            trno.Tooltip = xmlno.Attributes["RelName"].Value;
                        }
                        if (xmlno.Attributes["Delflag"] != null)
                        {
                            string delflag = xmlno.Attributes["Delflag"].Value;
                            if (delflag == "Y")
                                trno.Visible = false;
                        }

                        //把有关联的节点设置为橙色
                        Node nodeRa = tc.FocusNode;
                        if (nodeRa != null)
                        {
                            foreach (XmlNode xmlnc in xmlno)
                            {
                                if (((string)tc.FocusNode.Key) == xmlnc.Name)
                                {
                                    trno.BackColor = Color.OrangeRed;
                                }
                            }
                         
                            
                        }
                    }
                    if (xmlno.Name.IndexOf("ver") != -1)
                    {
                        trno.Image = imageList.Images[0];
                        trno.ImageIndex = 0;
                        if (xmlno.Attributes["Delflag"] != null)
                        {
                            string delflag = xmlno.Attributes["Delflag"].Value;
                            if (delflag == "Y")
                            {
                                trno.Visible = false;
                            }
                        }

                    }

                    // At most one of these three length checks can hold for a given focnodname.
                    // Example: selfoc "fold123" and focnodname "fold1" differ by 2, so the node
                    // whose name equals "fold1" (selfoc minus two characters) is expanded. With
                    // the empty selfoc passed by menusave_Click, none of them match, because the
                    // differences are negative.
                    if (selfoc.Length - 1 == focnodname.Length )
                    {
                        if (selfoc.Substring(0, (selfoc.Length - 1)) == xmlno.Name)//当前节点长度大一位就展开
                        {
                            trno.Expand();
                        }
                    }
                    if ((selfoc.Length - 2 == focnodname.Length) && (selfoc.Length-2>0))
                    {
                        if (selfoc.Substring(0, (selfoc.Length - 2)) == xmlno.Name)//当前节点长度大2位就展开
                        {
                            trno.Expand();
                        }
                    }
                    if ((selfoc.Length - 3 == focnodname.Length) && (selfoc.Length - 3 > 0))
                    {
                        if (selfoc.Substring(0, (selfoc.Length - 3)) == xmlno.Name)//当前节点长度大3位就展开
                        {
                            trno.Expand();
                        }
                    }
                    // The node whose key equals selfoc itself is always expanded as well.
                    if (selfoc == xmlno.Name)//当前节点就展开
                    {
                        trno.Expand();
                    }
                  
                    CurrNode.Nodes.Add(trno);

                    i = i + 1;
                    if (i == 1)//增加第一层节点专用
                    {
                        tc.Nodes.Add(CurrNode);
                        treeNodes = CurrNode;
                        treenod1 = new Node();

                    }

                    if (xmlno.ChildNodes.Count > 0)
                    {
                        CurrNode = trno;
                        // Recursion passes selfoc by ref. The method never changes it, so every
                        // level compares against the same key.
                        addnod2(xmlno, tc, ref selfoc);
                    }
                    else//叶子节点
                    {
                        if (rootnod.LastChild == xmlno)
                        {
                            string name = getParXmlNod(xmlno);
                            if (name == "ROOT")
                                treenod1 = treeNodes;
                            else
                            {
                                treenod1 = ClsStock.GetNode(name, CurrNode.Parent);//查询公共节点名称的父节点建立当前treeview的恢复节点
                                if (treenod1 == null)
                                    treenod1 = treeNodes;
                            }
                        }
                    }
                }

                if (count != 0)
                {
                    if (treenod1 != null && treenod1.Key.ToString() != "ROOT")
                        CurrNode = treenod1;
                    else
                        CurrNode = treeNodes;
                    count = 0;
                }
            }
            catch (Exception ex)
            {
                ToolStripSave.Enabled = false;
                System.Windows.Forms.MessageBox.Show(ex.Message + " " + rootnod);
            }
        }
        #endregion

        #region 添加节点程序
        //添加目录任意节点：folder
        private void newItem2(string typ, TreeControl tc, int imgindex, XmlDocument xmdoc)
        {
            //添加目录任意节点：folder
            Node itm = new Node();
            // Adds a child of the given type under tc.FocusNode to both the tree and xmdoc. The
            // new key is the focused key, or the bare type when the focus is the "NOD" root, plus
            // the next free child number. Example: focus "fold12" and typ "itm" give the prefix
            // "itm12".
            string keyprefix ="";
            if (tc.FocusNode.Key.ToString()=="NOD")//如果焦点在根节点，则项添加根节点
                keyprefix=typ;
            else
                keyprefix = tc.FocusNode.Key.ToString();

               if (typ == "itm")
            {
                keyprefix = keyprefix.Replace("fold", "itm");
            }
            if (typ == "ver")
            {
                keyprefix = keyprefix.Replace("itm", "ver");
            }

            // The focused key is looked up anywhere under ROOT. If it is not found, the node is
            // still added to the tree, but no XML element is created.
            XmlNode xmnod = findNode(tc.FocusNode.Key.ToString(), xmdoc["ROOT"]);

            // childno starts at one more than the tree children. It switches to one more than the
            // XML children when the XML has more. Example: 2 tree children and 3 XML children give
            // "4".
            string childno = Convert.ToString(tc.FocusNode.Nodes.Count + 1);
            if (xmnod != null)
            {
                if (xmnod.ChildNodes.Count > tc.FocusNode.Nodes.Count)
                    childno = Convert.ToString(xmnod.ChildNodes.Count + 1);
            }
            string newkey = keyprefix + childno;
            XmlNode samenod = findNode(keyprefix + childno, xmdoc["ROOT"]);
            // findNode searches the whole document, so a key taken anywhere under ROOT pushes the
            // number up one at a time until a free key is found.
            if (samenod != null)//如果该键值已经存在就找出能添加的键值
            {
                XmlNode nextnod = null;
                // This local i hides the form field i, so the tree builders' counter is not
                // touched here.
                int i = Convert.ToInt32(childno);
                do
                {
                    i = i + 1;
                    newkey = keyprefix + i;
                    nextnod = findNode(newkey, xmdoc["ROOT"]);
                } while (nextnod != null);
            }
            itm.Key = newkey;
            itm.Text = ItemName;
            // In the knowledge tree the tooltip holds ItemCode. Elsewhere it holds the key. Export
            // writes a non-empty tooltip back as RelName.
            if (tc.Name == "KnowledgeStock")
            {
                itm.Tooltip = ItemCode;
            }
            else
            {
                itm.Tooltip = itm.Key.ToString();
            }
            if (typ == "ver")
            {
                // The '-' before the date matters: ExportXmlwithdel splits the text on '-' and
                // saves the second piece as Date.
                itm.Text = ItemName + childno + "-" + System.DateTime.Today.ToLongDateString();
            }
            itm.Image = imageList.Images[imgindex];
            itm.ImageIndex = imgindex;
            tc.FocusNode.Nodes.Add(itm);

            //添加到XML的节点
            if ((xmnod != null) && (typ == "fold"))
            {
                // Folder elements carry Title and Desc plus the foldtyp and foldcat values taken
                // from form fields set elsewhere.
                XmlElement xmlnew = xmdoc.CreateElement("", itm.Key.ToString(), "");
                XmlAttribute xmln = xmdoc.CreateAttribute("Title");
                xmln.Value = ItemName;
                xmlnew.Attributes.Append(xmln);
                xmln = xmdoc.CreateAttribute("Desc");
                xmln.Value = ItemDesc;
                xmlnew.Attributes.Append(xmln);
                //区分操作字段
                xmln = xmdoc.CreateAttribute("foldtyp");
                xmln.Value = foldtyp;
                xmlnew.Attributes.Append(xmln);

                xmln = xmdoc.CreateAttribute("foldcat");
                xmln.Value = foldcat;
                xmlnew.Attributes.Append(xmln);
                xmnod.AppendChild(xmlnew);
            }
            if ((xmnod != null) && (typ == "ver"))
            {
                XmlElement xmlnew = xmdoc.CreateElement("", itm.Key.ToString(), "");
                XmlAttribute xmln = xmdoc.CreateAttribute("Title");
                xmln.Value = ItemName;
                xmlnew.Attributes.Append(xmln);
                xmln = xmdoc.CreateAttribute("Date");
                xmln.Value = DateTime.Today.ToLongDateString();
                xmlnew.Attributes.Append(xmln);
                xmnod.AppendChild(xmlnew);
                itm.Select();
            }
            if ((xmnod != null) && (typ == "itm"))
            {
                XmlElement xmlnew = xmdoc.CreateElement("", itm.Key.ToString(), "");
                XmlAttribute xmln = xmdoc.CreateAttribute("Title");
                xmln.Value = ItemName;
                xmlnew.Attributes.Append(xmln);
                xmnod.AppendChild(xmlnew);
                itm.Select();

                // RelName is appended after the element is already in the document. It still lands
                // in the document because xmlnew is the same object.
                if (tc.Name == "KnowledgeStock")
                {
                    xmln = xmdoc.CreateAttribute("RelName");
                    xmln.Value = ItemCode;
                    xmlnew.Attributes.Append(xmln);
                    createNew(tc);
                }
                else
                {
                    // The nested call reads tc.FocusNode for its parent and key prefix, so it
                    // relies on the itm.Select() above. The new version takes "Ver" as its title.
                    ItemName = "Ver";
                    newItem("ver", tc, 0, xmdoc);
                }
            }

        }
        /// <summary>
        /// Same key and XML logic as newItem2, with two differences. Outside the knowledge tree,
        /// the tooltip is left at its default instead of being set to the key. After creating the
        /// first version for a new item, it also calls createNew(tc).
        /// </summary>
        private void newItem(string typ, TreeControl tc, int imgindex, XmlDocument xmdoc)
        {
            Node itm = new Node();
            //添加目录任意节点：folder
            string keyprefix = "";
            if (tc.FocusNode.Key.ToString() == "NOD")//如果焦点在根节点，则项添加根节点
                keyprefix = typ;
            else
                keyprefix = tc.FocusNode.Key.ToString();

            if (typ == "itm")
            {
                keyprefix = keyprefix.Replace("fold", "itm");
            }
            if (typ == "ver")
            {
                keyprefix = keyprefix.Replace("itm", "ver");
            }

            // Example: with focus "itm124", typ "ver" and no existing children, the prefix becomes
            // "ver124" and the key "ver1241", unless findNode already finds that key.
            string childno = Convert.ToString(tc.FocusNode.Nodes.Count + 1);
            XmlNode xmnod = findNode(tc.FocusNode.Key.ToString(), xmdoc["ROOT"]);
            if (xmnod != null)
            {
                if(xmnod.ChildNodes.Count>tc.FocusNode.Nodes.Count)
                childno = Convert.ToString(xmnod.ChildNodes.Count + 1);
            }
            string newkey = keyprefix + childno;
            XmlNode samenod = findNode(keyprefix + childno, xmdoc["ROOT"]);
            if (samenod != null)//如果该键值已经存在就找出能添加的键值
            {
                XmlNode nextnod = null;
                int i = Convert.ToInt32(childno);
                // This local i hides the form field of the same name; the loop only probes
                // candidate keys.
                do
                {
                    i = i + 1;
                    newkey = keyprefix + i;
                    nextnod = findNode(newkey, xmdoc["ROOT"]);
                } while (nextnod != null);
            }
            itm.Key = newkey;
            itm.Text = ItemName;
            if (tc.Name == "KnowledgeStock")
            {
                itm.Tooltip = ItemCode;
            }
            if (typ == "ver")
            {
                itm.Text = ItemName + childno + "-" + System.DateTime.Today.ToLongDateString();
            }
            itm.Image = imageList.Images[imgindex];
            itm.ImageIndex = imgindex;
            tc.FocusNode.Nodes.Add(itm);

            //添加到XML的节点
            if ((xmnod != null) && (typ == "fold"))
            {
                XmlElement xmlnew = xmdoc.CreateElement("", itm.Key.ToString(), "");
                XmlAttribute xmln = xmdoc.CreateAttribute("Title");
                xmln.Value = ItemName;
                xmlnew.Attributes.Append(xmln);
                xmln = xmdoc.CreateAttribute("Desc");
                xmln.Value = ItemDesc;
                xmlnew.Attributes.Append(xmln);
                //区分操作字段
                xmln = xmdoc.CreateAttribute("foldtyp");
                xmln.Value = foldtyp;
                xmlnew.Attributes.Append(xmln);

                xmln = xmdoc.CreateAttribute("foldcat");
                xmln.Value = foldcat;
                xmlnew.Attributes.Append(xmln);
                xmnod.AppendChild(xmlnew);
            }
            if ((xmnod != null) && (typ == "ver"))
            {
                XmlElement xmlnew = xmdoc.CreateElement("", itm.Key.ToString(), "");
                XmlAttribute xmln = xmdoc.CreateAttribute("Title");
                xmln.Value = ItemName;
                xmlnew.Attributes.Append(xmln);
                xmln = xmdoc.CreateAttribute("Date");
                xmln.Value = DateTime.Today.ToLongDateString();
                xmlnew.Attributes.Append(xmln);
                xmnod.AppendChild(xmlnew);
                itm.Select();
            }
            if ((xmnod != null) && (typ == "itm"))
            {
                XmlElement xmlnew = xmdoc.CreateElement("", itm.Key.ToString(), "");
                XmlAttribute xmln = xmdoc.CreateAttribute("Title");
                xmln.Value = ItemName;
                xmlnew.Attributes.Append(xmln);
                xmnod.AppendChild(xmlnew);
                itm.Select();

                if (tc.Name == "KnowledgeStock")
                {
                    xmln = xmdoc.CreateAttribute("RelName");
                    xmln.Value = ItemCode;
                    xmlnew.Attributes.Append(xmln);
                    createNew(tc);
                }
                else
                {
                    ItemName = "Ver";
                    // The nested call adds the version under the item selected just above, and
                    // then createNew runs for the tree.
                    newItem("ver", tc, 0, xmdoc);
                    createNew(tc);
                }
            }
        }
        #endregion

        #region 从XML查找节点
        /// <summary>
        /// 从XML查找节点
        /// </summary>
        /// <param name="nodname"></param>
        /// <param name="xnod"></param>
        /// <returns></returns>
        public static XmlNode findNode(string nodname, XmlNode xnod)
        {
            // Depth-first search that returns the first descendant element whose Name equals
            // nodname. It checks each child before descending into it. A null start node, or no
            // match, yields null.
            XmlNode nod = null;
            if (xnod == null) { return nod; }

            foreach (XmlNode child in xnod.ChildNodes)
            {
                // A match found inside the previous child's subtree is returned here, before any
                // later sibling is examined.
                if (nod != null) { return nod; }
                if (child.Name == nodname)
                {
                    nod = child;
                    return nod;
                }
                if (child.ChildNodes.Count != 0)
                {
                    nod = findNode(nodname, child);
                }
            }
            return nod;
        }
        #endregion

        /// <summary>
        /// Saves the current main catalogue unless another session holds its lock. A session is
        /// identified by "IP^window handle", so two instances on one machine still differ. An empty
        /// lockip, or one equal to this session's own string, allows the save.
        /// </summary>
        private void menusave_Click(object sender, EventArgs e)
        {
            //如果主目录被锁定，则提示已经在其它终端加锁
            TreeControl tc = (TreeControl)wc.CurrentContent.Control;
            string lockip = NurEmrMaintainDAO.isLockEmrSub(tc.Name);
            string ipprocessid = IPText + "^" + base.Handle.ToString();
            if ((lockip != "") && (ipprocessid != lockip))
            {
                string xmldoctmp;
                XmlDocument doctmp;
                System.Windows.Forms.MessageBox.Show("保存失败！因为：" + tc.Name + "已经被锁定,ip地址及进程号为：" + lockip + "\n 为了确保目录结构一致即将同步目录");
                // When locked, the tree is rebuilt from the server copy instead of being saved.
                // The XML must contain ROOT/NOD for the indexers below.
                xmldoctmp = NurEmrMaintainDAO.GetGenStream(tc.Name);
                doctmp = new XmlDocument();
                doctmp.LoadXml(xmldoctmp);
                string roottitle="";
                if(tc.Name=="WinTmp")
                        roottitle="界面模板";
                if (tc.Name == "KnowledgeStock")
                    roottitle = "知识库";
                if (tc.Name == "PrnReport")
                    roottitle = "打印模板";
                // Rebuilding requires a fresh "NOD" root in CurrNode and i reset to 0. Only then
                // does addnod2 add the root to tc on its first node and compute focnodname again.
                tc.Nodes.Clear();
                CurrNode = new Node();
                CurrNode.Key = "NOD";
                CurrNode.Text = roottitle;
                CurrNode.Image = imageList.Images[3];
                CurrNode.ImageIndex = 3;
                i = 0;
                string selfoc="";
                addnod2(doctmp["ROOT"]["NOD"], tc,ref selfoc);
                tc.Expand();
                return;                
            }

            // Save runs first and lockcode(tc.Name) afterwards; both receive the current tree's
            // name.
            Save();
            lockcode(tc.Name);

        }

        #region 从目录树获取XML
        /// <summary>
        /// 从目录树获取XML
        /// </summary>
        /// <param name="tc"></param>
        /// <returns></returns>
        private string getStockXml(TreeControl tc, string RelName)
        {
            // Wraps the tree in a new ROOT element via ExportXml and stamps RelName on ROOT when
            // one is given. The result always holds at least the ROOT element.
            XmlDocument doc = new XmlDocument();
            XmlNode xnod = doc.CreateElement("", "ROOT", "");
            doc.AppendChild(xnod);
            ExportXml(xnod, tc.Nodes, doc);
            if ((RelName != "") && (doc["ROOT"] != null))
            {
                XmlAttribute xmln = doc.CreateAttribute("RelName");
                xmln.Value = RelName;
                doc["ROOT"].Attributes.Append(xmln);
            }
            return doc.OuterXml;
        }

        /// <summary>
        /// Same wrapper as getStockXml, but it uses ExportXmlwithdel, which also writes Delflag
        /// attributes. savesub and savesubnotext pass the tree's Name as RelName.
        /// </summary>
        private string getStockXmlwithdel(TreeControl tc, string RelName)
        {
            XmlDocument doc = new XmlDocument();
            XmlNode xnod = doc.CreateElement("", "ROOT", "");
            doc.AppendChild(xnod);
            ExportXmlwithdel(xnod, tc.Nodes, doc);
            if ((RelName != "") && (doc["ROOT"] != null))
            {
                XmlAttribute xmln = doc.CreateAttribute("RelName");
                xmln.Value = RelName;
                doc["ROOT"].Attributes.Append(xmln);
            }
            return doc.OuterXml;
        }

        /// <summary>
        /// Writes each tree node as an element named by its key, with Title from the node text, and
        /// recurses into its children in tree order. The form fields foldnameha and verdateha
        /// collect folder titles and version dates; only the first entry per key is kept.
        /// </summary>
        private void ExportXmlwithdel(XmlNode xpnod, NodeCollection trnods, XmlDocument xdoc)
        {
            foreach (Node trno in trnods)
            {
                XmlNode xmlno = xdoc.CreateElement("", trno.Key.ToString(), "");
                XmlAttribute xmln = xdoc.CreateAttribute("Title");
                xmln.Value = trno.Text;
                xmlno.Attributes.Append(xmln);
                if (trno.Tooltip != "")
                {
                    xmln = xdoc.CreateAttribute("RelName");
                    xmln.Value = trno.Tooltip;
                    xmlno.Attributes.Append(xmln);
                }
                // Hidden nodes and OrangeRed nodes are both written with Delflag Y. That includes
                // knowledge items the loader coloured because their RelName matched the location.
                if((trno.BackColor == Color.OrangeRed) || (trno.Visible==false))
                {
                    xmln = xdoc.CreateAttribute("Delflag");
                    xmln.Value = "Y";
                    xmlno.Attributes.Append(xmln);
                }
                
                // A version whose text has no '-' (loaded without a Date) is written without one.
                if (trno.Key.ToString().IndexOf("ver") != -1 && trno.Text.IndexOf('-') != -1)
                {
                    // Example: text "Ver1-D" splits into ["Ver1", "D"], so Date becomes "D". Only
                    // the piece after the first '-' is kept.
                    string date = trno.Text;
                    string[] date2 = date.Split('-');
                    xmln = xdoc.CreateAttribute("Date");
                    xmln.Value = date2[1];
                    xmlno.Attributes.Append(xmln);
                    if (!verdateha.Contains(trno.Key.ToString()))
                    {
                        verdateha.Add(trno.Key.ToString(), date2[1]);
                    }
                }
                if ((trno.Key.ToString().IndexOf("fold") != -1) && (!foldnameha.Contains(trno.Key.ToString())))//保存子级目录的键值和标题
                {
                    foldnameha.Add(trno.Key.ToString(), trno.Text);
                }
                xpnod.AppendChild(xmlno);
                if (trno.Nodes.Count != 0)
                {
                    ExportXmlwithdel(xmlno, trno.Nodes, xdoc);
                }
            }
        }
        #endregion

        #region 菜单栏

        /// <summary>
        /// Finds the client's IP, reads local settings, sets the window title and service URL, then
        /// enables menus by user. Only the first IPv4 address ("InterNetwork") is kept in IPText,
        /// which menusave_Click uses as part of its lock identity.
        /// </summary>
        private void frmMain_Load(object sender, EventArgs e)
        {
            //通过系统环境变量获取客户端的IP地址
            IPAddress[] ips = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName()).AddressList;
            foreach (IPAddress ip in ips)
            {
                if (ip.AddressFamily.ToString() == "InterNetwork")
                {
                    if (IPText == "")
                    {
                        IPText = ip.ToString();
                    }
                }
            }

         

            //得到相关参数
            XmlDocument doc1 = new XmlDocument();
            try
            {
                // A missing or invalid NurEmrapp.xml only shows a message. doc1 then has no
                // configuration element, and Comm.XCheck keeps its previous value.
                doc1.Load(Comm.CurrPath + "\\NurEmrapp.xml");
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message + "  NurEmrapp.xml是否存在？");
            }
            string dbstr = frmLog.conStr;
            string logname = frmLog.name;
            //框架
            if (doc1["configuration"] != null && doc1["configuration"]["CheckS"] != null)
                Comm.XCheck = doc1["configuration"]["CheckS"];
            

            this.Text = "护理维护程序 您登陆的是:" + logname + "地址：" + dbstr + " " + frmLog.LogoUser + "^" + frmLog.LogoGrpDesc + "^" + frmLog.LogoLocDesc + "  当前进程号：" + base.Handle.ToString();//S+WCF地址
            //最大化方式
            this.WindowState = FormWindowState.Maximized;

            //数据状态
            string webserviceUrl = frmLog.webserviceUrl;

            Comm.DocServComm.Url = webserviceUrl;
           
            string logUser = frmLog.LogoUser;
            知识库ToolStripMenuItem.Enabled = false;
            界面模板ToolStripMenuItem.Enabled = false;
            打印模板ToolStripMenuItem.Enabled = false;
            // The admin user loads the interface-template mode and keeps the editing menus
            // enabled. Every other user gets the knowledge base with the editing and save menus
            // turned off below.
            if (logUser == "admin")
            {
                initwinmode();//加载界面模式知识库
                return;
            }
            initknowledge();
            //菜单权限
            WinTmpMenuItem.Enabled = false;
            MenuDesignRep.Enabled = false;
            menuknowdepSet.Enabled = false;
            ToolStripSave.Enabled = false;
            menusave.Enabled = false;
            toolimportDir.Enabled = false;
            恢复目录ToolStripMenuItem.Enabled = false;
            menuRelWin.Enabled = false;
            menuaddnod.Enabled = false;
            menuimport.Enabled = false;
            menuexport.Enabled = false;
        }

        #endregion

        #region 知识库子目录
        /// <summary>
        /// Before the submenu shows, menuopen2 receives the tree in the current sub-catalogue tab.
        /// </summary>
        private void contextMenuStrip2_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            TreeControl tc = (TreeControl)wcsub.CurrentContent.Control;
            menuopen2(tc);
        }

        /// <summary>
        /// 保存知识库子目录
        /// </summary>
        private void savesub()
        {
            // Saves the current sub-catalogue tab with its Delflag attributes and RelName set to
            // the tree's name. It does nothing when no sub-catalogue window exists. Errors from
            // DataComm.SaveEmrSub are shown rather than thrown.
            if (wcsub == null)
                return;
            Crownwood.DotNetMagic.Docking.Content content = wcsub.CurrentContent;
            TreeControl tc = (TreeControl)content.Control;
            string xmlstr = getStockXmlwithdel(tc, tc.Name);
            if (xmlstr != "")
            {
                try
                {
                    // The control's Name and Text are joined with "#*^" separators, some of them
                    // around empty fields, and end with "N". The field positions in this string
                    // are what SaveEmrSub receives.
                    string parr = content.Control.Name + "#*^#*^#*^" + content.Control.Text + "#*^#*^N";
                    DataComm.SaveEmrSub(parr, xmlstr);
                    System.Windows.Forms.MessageBox.Show("保存知识库目录成功！");
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// 保存知识库子目录，不提示
        /// </summary>
        private void savesubnotext()
        {
            // Same save as savesub, but success is silent; failures are still shown.
            if (wcsub == null)
                return;
            Crownwood.DotNetMagic.Docking.Content content = wcsub.CurrentContent;
            TreeControl tc = (TreeControl)content.Control;
            string xmlstr = getStockXmlwithdel(tc, tc.Name);
            if (xmlstr != "")
            {
                try
                {
                    string parr = content.Control.Name + "#*^#*^#*^" + content.Control.Text + "#*^#*^N";
                    DataComm.SaveEmrSub(parr, xmlstr);
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
            }
        }

        private void MenuItmSave_Click(object sender, EventArgs e)
        {
            savesub();
        }
        #endregion

        #region 保存主目录
        /// <summary>
        /// 保存当前主目录及其目录名称和版本日期
        /// </summary>
        private void Save()
        {
            // Saves only the tab that is current in wc. savedha stops a second tab with the same
            // name from being saved twice in one call.
            Hashtable savedha = new Hashtable();
            if (wc != null)
            {
                foreach (Crownwood.DotNetMagic.Docking.Content content in wc.Contents)
                {
                    TreeControl tc = (TreeControl)content.Control;
                    if (wc.CurrentContent.Control.Name != tc.Name)
                        continue;
                    XmlDocument xmldoc = new XmlDocument();
                    if (savedha.Contains(tc.Name))
                        continue;
                    // The form's in-memory document for this tree (xmdoc, xmprndoc or doc) is
                    // chosen here and then reloaded from the exported XML. The findNode lookups in
                    // newItem then match what was saved. For any other name, a throwaway document
                    // is loaded instead.
                    if (tc.Name == "WinTmp")
                        xmldoc = xmdoc;
                    if (tc.Name == "PrnReport")
                        xmldoc = xmprndoc;
                    if (tc.Name == "KnowledgeStock")
                        xmldoc = doc;
                    savedha.Add(tc.Name, "1");

                    // Both tables are cleared before export so the name and date lists below
                    // describe only this tree.
                    foldnameha.Clear();
                    verdateha.Clear();
                    string xmlstr = getStockXml(tc, "");
                    xmldoc.LoadXml(xmlstr);
                    if (xmlstr == "")
                        continue;

                    // A tree is refused as blank when its XML contains none of "fold", "ver" or
                    // "itm" anywhere, in keys or in text.
                    if ((xmlstr.IndexOf("fold") == -1) && (xmlstr.IndexOf("ver") == -1) && (xmlstr.IndexOf("itm") == -1))
                    {
                        System.Windows.Forms.MessageBox.Show("空白目录不允许保存：" + xmlstr);
                        continue;
                    }
                    try
                    {
                        DataComm.SaveEmrMian(content.Control.Name, xmlstr);
                        System.Windows.Forms.MessageBox.Show("保存" + content.Control.Text + "目录成功!");
                    }
                    catch
                    {
                        // A failed catalogue save is only reported. The folder names and version
                        // dates below are still sent.
                        System.Windows.Forms.MessageBox.Show("保存目录" + content.Control.Text + "失败!");
                    }

                    //保存目录名称
                    string foldnames = "";
                    foreach (DictionaryEntry de in foldnameha)
                    {
                        string key = de.Key.ToString();
                        string val = de.Value.ToString();
                        // Entries are joined as "|key^value". Example: fold1 titled "A" and fold2
                        // titled "B" give "|fold1^A|fold2^B". Hashtable order is not defined, so
                        // the order of entries can vary.
                        foldnames = foldnames + "|" + key + "^" + val;
                    }
                    if (foldnames != "")
                        DataComm.SaveMainName(content.Control.Name, "NAME", foldnames);

                    //保存版本日期
                    string verdates = "";
                    foreach (DictionaryEntry de in verdateha)
                    {
                        string key = de.Key.ToString();
                        string val = de.Value.ToString();
                        verdates = verdates + "|" + key + "^" + val;
                    }
                    // Version dates go out with the "DATE" tag and the same "|key^value" layout,
                    // and only when at least one version carried a date.
                    if (verdates != "")
                        DataComm.SaveMainName(content.Control.Name, "DATE", verdates);
                }
            }
        }
        #endregion
    }
}

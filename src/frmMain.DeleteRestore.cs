/*
 * Deletes and restores nodes in the main form's template trees, and rebuilds the knowledge-base
 * tree from coded records. The delete and restore handlers pass "Y" or "N" to deletecomm.
 * deletecomm waits for and takes the server lock on the current tree, loads the tree XML, lets
 * delwinsubxml flag or remove the focused node, saves the XML and releases the lock, then redraws.
 * For folder children, delwinsubxml also loads each referenced template stream, adds or strips the
 * "&delete" suffix on its code and title, and saves it separately. The handlers share the form
 * fields xmdoc, CurrNode, nodarr, ItemName, showdelflag and the counter i.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Forms;
using Crownwood.DotNetMagic.Docking;
using Crownwood.DotNetMagic.Controls;
using SourceGrid;
using System.Xml;
using System.Web.Services.Protocols;
using NurEmrMaintain.DAO;
using System.Xml.Xsl;
using System.Web.Services;
using System.Xml.Serialization;

namespace NurEmrMaintain
{  
    public partial class frmMain : DotNetMagicForm
    {
        /// <summary>
        /// Runs only when the current docked content is named "KnowledgeStock"; otherwise it shows
        /// a prompt and returns. It refreshes foldnameha and verdateha from the server and builds a
        /// fresh ROOT/NOD document from the records of type "Kn". It saves that document as the
        /// "KnowledgeStock" tree, then reloads the stored stream and redraws the tree from it.
        /// </summary>
        private void 知识库ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (wc.CurrentContent.Control.Name != "KnowledgeStock")
            {
                MessageBox.Show("请切换到知识库界面点恢复！");
                return;
            }

            // Placeholder root keyed "NOD". It is added to the tree only when the reloaded stream
            // is empty and the tree has no nodes.
            CurrNode = new Node();
            CurrNode.Key = "NOD";
            CurrNode.Text = "知识库";
            CurrNode.Image = imageList.Images[3];
            CurrNode.ImageIndex = 3;

            System.Xml.XmlDocument xmldoc = new System.Xml.XmlDocument();



            //--foldname start
            string foldnamestr = NurEmrMaintainDAO.getbackfoldname("KnowledgeStock", "NAME");
            // The returned text is a list of key^value pairs separated by '|'. Example: "a^1|b^2|"
            // gives a→1 and b→2. The trailing empty piece and any piece without '^' are skipped,
            // and a repeated key keeps its first value. The table is cleared only when the text is
            // non-empty, so an empty or null result keeps the earlier entries.
            if ((foldnamestr != "") && (foldnamestr != null))
            {
                foldnameha.Clear();
                string[] arr = foldnamestr.Split('|');

                for (int i = 0; i < arr.Length; i++)
                {
                    if (arr[i] != "")
                    {
                        string[] pair = arr[i].Split('^');
                        if (pair.Length > 1)
                        {
                            string key = pair[0];
                            string val = pair[1];

                            if (!foldnameha.Contains(key))
                                foldnameha.Add(key, val);
                        }
                    }
                }
            }
            //--foldname end



            //--verdate start
            string verdatestr = NurEmrMaintainDAO.getbackfoldname("KnowledgeStock", "DATE");
            // Same parsing as the folder names, applied to the "DATE" list for verdateha. An empty
            // or null result likewise keeps the previous contents.
            if ((verdatestr != "") && (verdatestr != null))
            {
                verdateha.Clear();
                string[] arr = verdatestr.Split('|');

                for (int i = 0; i < arr.Length; i++)
                {
                    if (arr[i] != "")
                    {
                        string[] pair = arr[i].Split('^');
                        if (pair.Length > 1)
                        {
                            string key = pair[0];
                            string val = pair[1];

                            if (!verdateha.Contains(key))
                                verdateha.Add(key, val);
                        }
                    }
                }
            }
            //--verdate end





            var recordstr = NurEmrMaintainDAO.getDatabytype("Kn");
            // Each non-empty piece is code^name.
            var records = recordstr.Split('|');
            for (int i = 0; i < records.Length; i++)
            {
                if (records[i] != "")
                {
                    var rec = records[i].Split('^');
                    if (rec.Length > 1)
                    {
                        string code = rec[0];
                        string name = rec[1];
                        // The item index comes from the raw split position, so empty pieces leave
                        // gaps in the numbering. Example: "K1^A||K2^B" yields itm1 and itm3.
                        makeknowxml(code, name, xmldoc, i + 1);
                    }
                }
            }
            
            try
            {
                // The new document replaces the stored "KnowledgeStock" tree. When no record
                // produced an item, xmldoc has no root and OuterXml is an empty string.
                DataComm.SaveEmrMian("KnowledgeStock", xmldoc.OuterXml);
                // The menu item stays disabled after the save and is re-enabled below only when
                // the reloaded stream is empty.
                知识库ToolStripMenuItem.Enabled = false;
              
                   string xmlstr = "";
                   try
                   {
                       // The tree is drawn from what the server returns, not from xmldoc, so the
                       // view shows the stored state.
                       xmlstr = NurEmrMaintainDAO.GetGenStream("KnowledgeStock");
                   }
                   catch (Exception ex)
                   {
                       // A load failure shows the exception with checklist questions and returns,
                       // leaving the menu item disabled and the tree as it was.
                       MessageBox.Show(ex.Message + "\n1 是否导入“更新类”中的类?\n2 是否安装.net framwork3.5?\n3 ip地址是否正确（请输入web地址）？");
                       return;
                   }

                   // A null stream ends the handler with the menu item disabled and the tree
                   // untouched.
                   if (xmlstr == null)
                   {
                       return;
                   }

                if (xmlstr == "")
                {
                    知识库ToolStripMenuItem.Enabled = true;
                }

                // The name check at the top makes this content the knowledge-base control, so the
                // cast matches it.
                TreeControl tc = (TreeControl)wc.CurrentContent.Control;

                // An empty stream keeps any existing nodes and adds the placeholder root only to
                // an empty tree.
                if (xmlstr == "")
                {

                    if (tc.Nodes.Count == 0)
                        tc.Nodes.Add(CurrNode);

                    return;
                }
                try
                {
                    tc.Nodes.Clear();
                    // This i is the form-level counter, not a loop variable (the loops above
                    // declare their own). It is reset before each redraw.
                    i = 0;
                    // xmdoc is the shared form-level document, so later handlers see this loaded
                    // content.
                    xmdoc.LoadXml(xmlstr);

                    // A stream without ROOT or ROOT/NOD makes this indexer chain throw. The catch
                    // below then reports the exception together with the raw stream text.
                    addnod(xmdoc["ROOT"]["NOD"], tc);

                    tc.Expand();


                    //判断如果个人病历模板备份了则生成一份xml访问权限和默认模板队listview的权限保持一致
                    if (xmdoc["ROOT"]["NOD"].ChildNodes.Count > 0)
                    {
                        try
                        {
                            // Save() runs only when iffoldbacked returns "0". Any other value
                            // skips it, and an exception only shows a prompt and keeps the redrawn
                            // tree.
                            string ifbackfold = NurEmrMaintainDAO.iffoldbacked("KnowledgeStock");
                            if (ifbackfold == "0")
                            {
                                Save();
                            }
                        }
                        catch (Exception ex)
                        {
                            System.Windows.Forms.MessageBox.Show("web.LANDARENNurEmrMainComm.iffoldbacked方法是否存在？" + ex.Message);
                        }

                    }

                }
                catch (Exception ex)
                {
                    // After a parse or draw failure, errorflag = 1 and the disabled save button
                    // keep the partly drawn tree from being saved.
                    errorflag = 1;
                    ToolStripSave.Enabled = false;
                    System.Windows.Forms.MessageBox.Show(ex.Message + " xmlstr:" + xmlstr);
                }

            }
            catch (Exception ex)
            {
                // Exceptions from the save or from the tree access end here with only their
                // message. The menu item may already be disabled by then.
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Appends one knowledge-base item under ROOT/NOD, creating ROOT and the titled NOD element
        /// on the first call. The element name is "itm" plus index, with the record name in Title
        /// and the code in RelName. Example: code "K1", name "A", index 2 produce &lt;itm2
        /// Title="A" RelName="K1"/&gt;. Repeating an index adds a second element with the same
        /// name, and later lookups by name find the first one.
        /// </summary>
        void makeknowxml(string code, string name, System.Xml.XmlDocument xmldocR, int index)
        {
            if (xmldocR["ROOT"] == null)
            { 
                XmlNode rootnode=xmldocR.CreateElement("", "ROOT", "");
                xmldocR.AppendChild(rootnode);
            }
            if (xmldocR["ROOT"]["NOD"] == null)
            {
                XmlNode nodnode = xmldocR.CreateElement("", "NOD", "");

                XmlAttribute nodtitle = xmldocR.CreateAttribute("Title");
                nodtitle.Value = "知识库";
                nodnode.Attributes.Append(nodtitle);
                xmldocR["ROOT"].AppendChild(nodnode);
            }

            XmlNode itmnode = xmldocR.CreateElement("", "itm"+index, "");


                XmlAttribute itmtitle = xmldocR.CreateAttribute("Title");
                itmtitle.Value = name;
                itmnode.Attributes.Append(itmtitle);

                XmlAttribute itmrel = xmldocR.CreateAttribute("RelName");
                itmrel.Value = code;
                itmnode.Attributes.Append(itmrel);

                xmldocR["ROOT"]["NOD"].AppendChild(itmnode);
            
        }

        /// <summary>
        /// Has an empty body, so clicking this item does nothing.
        /// </summary>
        private void 功能菜单ToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Marks or removes the child fcname of the node fcpar in xmldoc; flag "Y" deletes and "N"
        /// restores. The branch depends on the parent name: "NOD" for top-level children, a name
        /// containing "itm" for items, and one containing "fold" for folder children. Only the
        /// folder branch also rewrites and saves the referenced template streams. An empty fcpar
        /// does nothing. Several paths remove the node outright after a confirmation instead of
        /// setting Delflag.
        /// </summary>
        private void delwinsubxml(String fcpar, String fcname, XmlDocument xmldoc,string flag)
        {
            if (fcpar != "")
            {
                if (fcpar == "NOD")
                {
                    if (xmldoc["ROOT"]["NOD"] != null)
                    {
                        // ifhavenod returns the first direct child of ROOT/NOD with this name, or
                        // null. fcparnode is the parent used for removal.
                        XmlNode fcnode = ifhavenod(xmldoc, fcpar, fcname);
                        XmlNode fcparnode = findNode(fcpar, xmldoc["ROOT"]);
                        // fcnode is read here before any null check, so fcname must name an
                        // existing child of NOD.
                        if (fcnode.ChildNodes.Count == 0)
                        {
                            // Only a delete of a childless top-level node asks for confirmation
                            // and removes it. Cancelling leaves the node unchanged, and either way
                            // the method returns.
                            if (flag == "Y")//目前只有知识库直接删除(问题：如果有子节点而没有模板删除不了知识库内容)
                            {
                                if (MessageBox.Show("该节点没有子节点将直接删除不可恢复，确定删除？", "再确认一下", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.OK)
                                {
                                    fcparnode.RemoveChild(fcnode);
                                }
                                return;
                            }
                            else
                                fcnode.Attributes["Delflag"].Value = flag;
                        }
                        else
                        {
                            nodarr = new ArrayList();
                            this.findnodarr(xmldoc);

                            if (fcnode != null)
                            {


                                // For a top-level node with children only the node's own Delflag
                                // is added or updated; its children keep their attributes.
                                if (fcnode.Attributes["Delflag"] == null)
                                {
                                    XmlAttribute newAttribute = xmldoc.CreateAttribute("Delflag");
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
                // Items are removed from their parent outright, with no confirmation and no
                // Delflag, for either flag value.
                if (fcpar.IndexOf("itm") > -1)
                {
                    XmlNode fcparnode = findNode(fcpar, xmldoc["ROOT"]);
                    XmlNode fcnode = findNode(fcname, fcparnode);
                    if (fcnode != null)
                    {
                        fcparnode.RemoveChild(fcnode);
                    }


                }

                // getParentStr runs on the focused tree node after ItemName is cleared, and the
                // resulting ItemName ends the stream key. The key is fcname with "itm" replaced by
                // "ver", then "1", then ItemName. Example: fcname "itm3" with ItemName "X" gives
                // "ver31X".
                if (fcpar.IndexOf("fold") > -1)
                {
                    XmlNode fcparnode = findNode(fcpar, xmldoc["ROOT"]);
                    XmlNode fcnode = findNode(fcname, fcparnode);


                    nodarr = new ArrayList();

                    ItemName = "";
                    TreeControl tc = (TreeControl)wc.CurrentContent.Control;
                    getParentStr(tc.FocusNode);
                    string keyn = fcname.Replace("itm", "ver") + "1" + ItemName;

                    // Interface and print templates get the tree name as a prefix, for example
                    // "WinTmpver31X". The knowledge base replaces the key entirely below.
                    if (tc.Name == "WinTmp")
                    {
                        keyn = "WinTmp" + keyn;
                    }
                    if (tc.Name == "PrnReport")
                    {
                        keyn = "PrnReport" + keyn;
                    }
                    // The knowledge base keys its stream by ItemName, or by the focused node's
                    // tooltip when that is non-empty. It is handled entirely inside this block,
                    // which always returns.
                    if (tc.Name == "KnowledgeStock")
                    {
                        keyn = ItemName;
                        if (tc.FocusNode.Tooltip != "")
                        {
                            keyn = tc.FocusNode.Tooltip;
                        }

                        String streamstr = DataComm.GetstreamData(keyn, "web.LANDARENNurEmrMainComm:GetKStream");
                        // A null stream means there is no stored content for the key. Deleting an
                        // empty folder may remove it after confirmation; any other case, including
                        // a cancelled confirmation, only sets Delflag.
                        if (streamstr == null)
                        {

                            //如果该节点下没有子节点则直接删除（目前只有该情况才能恢复删除）否则只修改D
                            if (flag == "Y" && fcnode.Name.IndexOf("fold") > -1 && fcnode.ChildNodes.Count == 0)
                            {
                                if (MessageBox.Show("该空节点将直接删除不可恢复，确定删除？", "再确认一下", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.OK)
                                {
                                    if (fcnode != null)
                                        fcparnode.RemoveChild(fcnode);
                                    return;
                                }
                            }
                            if (fcnode.Attributes["Delflag"] == null)
                            {
                                XmlAttribute newAttribute = xmldoc.CreateAttribute("Delflag");
                                newAttribute.Value = flag;
                                fcnode.Attributes.Append(newAttribute);
                            }
                            else
                            {
                                fcnode.Attributes["Delflag"].Value = flag;
                            }
                            return;
                        }


                        // An empty, non-null stream skips to the return without changing the node.
                        if (streamstr != "")
                        {
                            System.Xml.XmlDocument xmldocC = new System.Xml.XmlDocument();
                            xmldocC.LoadXml(streamstr);

                            // A delete keeps and renames the stream only when its NOD has
                            // children. A restore always takes this branch.
                            if (xmldocC["ROOT"]["NOD"].ChildNodes.Count > 0 || flag != "Y")
                            {
                                string keyv = ItemName;

                                // keyv starts as ItemName and is replaced by the stream's ROOT
                                // RelName when present. tmpkey, encod and nodtitle then feed the
                                // save key built below.
                                if (xmldocC["ROOT"].Attributes["RelName"] != null)
                                {
                                    keyv = xmldocC["ROOT"].Attributes["RelName"].Value;
                                }
                                string tmpkey = keyv;
                                string encod = keyv;
                                string nodtitle = xmldocC["ROOT"]["NOD"].Attributes["Title"].Value;

                                // A delete appends "&delete" to the stream's NOD Title and to the
                                // tree node's Title, and also to both RelName values when the
                                // stream has a ROOT RelName. Example: RelName "K1" and Title "A"
                                // become "K1&delete" and "A&delete".
                                if (flag == "Y")
                                {
                                    if (xmldocC["ROOT"].Attributes["RelName"] != null)
                                    {
                                        xmldocC["ROOT"].Attributes["RelName"].Value = keyv + "&delete";
                                        fcnode.Attributes["RelName"].Value = fcnode.Attributes["RelName"].Value + "&delete";
                                    }
                                    xmldocC["ROOT"]["NOD"].Attributes["Title"].Value = nodtitle + "&delete";
                                    fcnode.Attributes["Title"].Value = fcnode.Attributes["Title"].Value + "&delete";
                                    nodtitle = nodtitle + "&delete";
                                    encod = encod + "&delete";
                                }
                                else if (keyv.IndexOf("&delete") > -1)
                                {
                                    // The suffix is stripped only when ifcodeexist finds the plain
                                    // code unused. A non-null, non-empty result blocks the restore
                                    // and leaves both the stream and the tree node unchanged.
                                    string tmpstr = keyv.Replace("&delete", "");
                                    string ifcodexist = NurEmrMaintainDAO.ifcodeexist(tmpstr);

                                    if ((ifcodexist != null) && (ifcodexist != ""))
                                    {
                                        MessageBox.Show("该关键字(" + tmpstr + ")已经存在,不允许恢复当前模板！");
                                        return;
                                    }


                                    xmldocC["ROOT"].Attributes["RelName"].Value = keyv.Replace("&delete", "");
                                    fcnode.Attributes["RelName"].Value = fcnode.Attributes["RelName"].Value.Replace("&delete", "");
                                    fcnode.Attributes["Title"].Value = fcnode.Attributes["Title"].Value.Replace("&delete", "");
                                    xmldocC["ROOT"]["NOD"].Attributes["Title"].Value = nodtitle.Replace("&delete", "");
                                    tmpkey = keyv.Replace("&delete", "");
                                    nodtitle = nodtitle.Replace("&delete", "");
                                    encod = encod.Replace("&delete", "");
                                }


                                // Delflag is written to the tree node before the stream save is
                                // attempted.
                                if (fcnode != null)
                                {
                                    if (fcnode.Attributes["Delflag"] == null)
                                    {
                                        XmlAttribute newAttribute = xmldoc.CreateAttribute("Delflag");
                                        newAttribute.Value = flag;
                                        fcnode.Attributes.Append(newAttribute);
                                    }
                                    else
                                    {
                                        fcnode.Attributes["Delflag"].Value = flag;
                                    }
                                }

                                try
                                {
                                    // Fields joined by "#*^": key, two empty fields, title, code
                                    // and the script flag N. Example: tmpkey "K1", nodtitle
                                    // "A&delete" and encod "K1&delete" give
                                    // "K1#*^#*^#*^A&delete#*^K1&delete#*^N".
                                    string SavePart = tmpkey + "#*^#*^#*^" + nodtitle + "#*^" + encod + "#*^N";//脚本标识N
                                    DataComm.SaveEmrSub(SavePart, xmldocC.OuterXml);

                                }
                                catch (Exception ex)
                                {
                                    System.Windows.Forms.MessageBox.Show(ex.Message);
                                }

                            }
                            else
                            {
                                // On delete, a stream whose NOD has no children is removed from
                                // the tree outright, without a Delflag.
                                fcparnode.RemoveChild(fcnode);
                            }
                        }

                        return;
                    }
                    //--记录要操作的节点防止软考节点等情况下会误删除节点
                    if (!nodarr.Contains(keyn))
                    {
                        // nodarr was reset when this branch began, so the loop below handles only
                        // keyn.
                        nodarr.Add(keyn);
                    }

                    for (int i = 0; i < nodarr.Count; i++)
                    {
                        string keyt = nodarr[i].ToString();


                        // These streams keep the code in Root/MetaData/RelName, unlike the ROOT
                        // layout of knowledge-base streams.
                        String streamstr = DataComm.GetstreamData(keyt, "web.LANDARENNurEmrMainComm:GetKStream");
                        // A null stream removes the tree node outright for either flag value and
                        // ends the method without writing a Delflag.
                        if (streamstr == null)
                        {
                            streamstr = "";
                            if (fcnode != null)
                                fcparnode.RemoveChild(fcnode);
                            return;
                        }

                        if (streamstr != "")
                        {

                            System.Xml.XmlDocument xmldocC = new System.Xml.XmlDocument();
                            xmldocC.LoadXml(streamstr);

                            // Without a Root/MetaData RelName, a delete asks for confirmation and
                            // removes the node. A restore skips on to the Delflag update.
                            if (xmldocC["Root"] != null && xmldocC["Root"]["MetaData"] != null && xmldocC["Root"]["MetaData"].Attributes["RelName"] != null)
                            {
                                string keyv = xmldocC["Root"]["MetaData"].Attributes["RelName"].Value;
                                string encod = "";
                                // A delete saves the code as RelName plus "&delete". A code of
                                // exactly "D" also gets keyn appended and loses its tree node
                                // after confirmation; cancelling returns with nothing saved.
                                // Example: keyv "D" and keyn "WinTmpver31X" give
                                // "D&deleteWinTmpver31X".
                                if (flag == "Y")
                                {

                                    xmldocC["Root"]["MetaData"].Attributes["RelName"].Value = keyv + "&delete";
                                   
                                    encod = keyv + "&delete";
                                   
                                    if (keyv == "D")
                                    {
                                        if (MessageBox.Show("该模板关键字为(D)将直接删除不可恢复，确定删除？", "再确认一下", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.OK)
                                        {
                                            encod += keyn;
                                            xmldocC["Root"]["MetaData"].Attributes["RelName"].Value = encod;
                                            if (fcnode != null)
                                                fcparnode.RemoveChild(fcnode);
                                        }
                                        else
                                        {
                                            return;
                                        }
                                    }


                                }
                                else if (keyv.IndexOf("&delete") > -1)
                                {
                                    // Same guard as for the knowledge base: an existing plain code
                                    // blocks the restore before anything is changed or saved.
                                    string tmpstr = keyv.Replace("&delete", "");
                                    string ifcodexist = NurEmrMaintainDAO.ifcodeexist(tmpstr);

                                    if ((ifcodexist != null) && (ifcodexist != ""))
                                    {

                                        MessageBox.Show("该关键字(" + tmpstr + ")已经存在,不允许恢复当前模板！");
                                        return;
                                    }

                                    xmldocC["Root"]["MetaData"].Attributes["RelName"].Value = keyv.Replace("&delete", "");
                                    encod = keyv.Replace("&delete", "");

                                }
                                // ComFlag defaults to "N" when MetaData has no such attribute, and
                                // it becomes the last save field.
                                string comflag = "N";
                                if (xmldocC["Root"]["MetaData"].Attributes["ComFlag"] != null)
                                {
                                    comflag = xmldocC["Root"]["MetaData"].Attributes["ComFlag"].Value;
                                }

                                string xmlstr = xmldocC.OuterXml;

                                try
                                {
                                    // The title field is the focused tree node's text, not a value
                                    // from the stream. Restoring a code that has no "&delete"
                                    // leaves encod empty, so the code field is blank. Any reply
                                    // other than "0" is shown as a message.
                                    string SavePart = keyt + "#*^#*^#*^" + tc.FocusNode.Text + "#*^" + encod + "#*^" + comflag + "";
                                    string rtval = DataComm.SaveEmrSub(SavePart, xmlstr);
                                    if (rtval != "0")
                                    {
                                        System.Windows.Forms.MessageBox.Show(rtval);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A save that throws leaves the tree entry unflagged, as the
                                    // stored template is.
                                    System.Windows.Forms.MessageBox.Show(ex.Message);
                                    return;
                                }


                                




                            }
                            else if (flag == "Y")
                            {
                               
                                if (MessageBox.Show("该模板关键字为空将直接删除不可恢复，确定删除？", "再确认一下", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.OK)
                                {
                                    if (fcnode != null)
                                        fcparnode.RemoveChild(fcnode);
                                }


                                return;

                            }


                        }
                    }
                    // The Delflag is written even when the server refused a save above, so the tree
                    // can show a state the stream does not have.
                    if (fcnode != null)
                    {
                        if (fcnode.Attributes["Delflag"] == null)
                        {
                            XmlAttribute newAttribute = xmldoc.CreateAttribute("Delflag");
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
        /// Walks the descendants depth first and adds a ver key to nodarr for each element whose
        /// name contains "itm", skipping keys already present. Every key is built from the focused
        /// tree node's ItemName, not the visited node's. Items with the same name at different
        /// depths therefore give one key. Example: itm2 with ItemName "X" gives "ver21X".
        /// </summary>
        public void findnodarr(System.Xml.XmlNode xnod)
        {


            TreeControl tc = (TreeControl)wc.CurrentContent.Control;

            foreach (XmlNode nod in xnod.ChildNodes)
            {
                if (nod.Name.IndexOf("itm") > -1)
                {
                    ItemName = "";
                    getParentStr(tc.FocusNode);
                    string keyn = nod.Name.Replace("itm", "ver") + "1" + ItemName;
                    if (!nodarr.Contains(keyn))
                    {
                        nodarr.Add(keyn);
                    }

                }
                if (nod.ChildNodes.Count != 0)
                {
                    findnodarr(nod);
                }

            }


        }

        /// <summary>
        /// Restore and delete both go through deletecomm and differ only in the flag passed. Each
        /// asks for confirmation first, with Cancel as the default button.
        /// </summary>
        private void 恢复ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("确定恢复?", "再确认一下", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.OK)
            {
                deletecomm("N");
            }
        }

        private void menudelnod_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("确定删除?", "再确认一下", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.OK)
            {
                deletecomm("Y");
            }
        }

        /// <summary>
        /// Deletes or restores the focused node of the current tree. It waits for the server lock
        /// on the tree name and takes it, loads the tree XML, applies delwinsubxml, saves, and
        /// releases the lock. It then rebuilds the view under a placeholder root titled with the
        /// control's text.
        /// </summary>
        void deletecomm(string dflag)
        {
            TreeControl tc = (TreeControl)wc.CurrentContent.Control;

            string winf = wc.CurrentContent.Control.Name;
            string cnname = wc.CurrentContent.Control.Text;
            System.Xml.XmlDocument xmldoc = new System.Xml.XmlDocument();

            DateTime startdate = DateTime.Now;
            // Times are seconds since midnight. Example: 10:01:05 gives 36000 + 60 + 5 = 36065.
            float starttime = startdate.Hour * 3600 + DateTime.Now.Minute * 60 + DateTime.Now.Second;
            string lockstate = "1";
            do
            {
                lockstate = NurEmrMaintainDAO.getlockstate(winf);
                DateTime nowdate = DateTime.Now;
                float nowtime = nowdate.Hour * 3600 + DateTime.Now.Minute * 60 + DateTime.Now.Second;
                float waited = nowtime - starttime;
                // periods is waited divided by the waitime field, rounded to the nearest integer.
                // From 1 upward, each poll that still finds the lock asks whether to force it.
                // Example: waitime 5 with 3 seconds waited gives 0.6, which rounds to 1, so the
                // prompt already appears.
                int periods = Convert.ToInt32(waited / waitime);


                if (lockstate == "1" && periods > 0)
                {
                    if (MessageBox.Show("已经等待" + waited + "秒，是否强制解锁?", "再确认一下", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.OK)
                    {
                        // Forcing writes "0" to the lock, but the loop still ends only when
                        // getlockstate stops returning "1".
                        NurEmrMaintain.DAO.NurEmrMaintainDAO.LockNurEmr(winf, "0");
                    }
                }

            } while (lockstate == "1");

            // Takes the lock by writing "1" for this tree name. The load-failure path and the
            // finally block below both write "0" again.
            NurEmrMaintain.DAO.NurEmrMaintainDAO.LockNurEmr(winf, "1");


            String ik = tc.FocusNode.Key.ToString();
            try
            {

                // An empty or null stream leaves xmldoc without a root element.
                var winxml = NurEmrMaintain.DAO.NurEmrMaintainDAO.GetGenStream(winf);
                if (winxml != "" && winxml != null)
                {
                    xmldoc.LoadXml(winxml);
                }

            }
            catch (Exception)
            {
                System.Windows.Forms.MessageBox.Show("获取：" + cnname + "(" + winf + ")" + "模板信息出错");
                NurEmrMaintain.DAO.NurEmrMaintainDAO.LockNurEmr(winf, "0");
                return;               
            }

            string keyval = tc.FocusNode.Key.ToString();
            string parentval = "";
            if (tc.FocusNode.Parent != null)
            {
                parentval = tc.FocusNode.Parent.Key.ToString();
            }


            // A focused ver node stands for its item, so keyval becomes the item's key and
            // parentval the grandparent's. Example: ver31X under itm3 under fold1 gives keyval
            // itm3 and parentval fold1.
            if (keyval.IndexOf("ver") > -1)
            {
                keyval = parentval;
                parentval = tc.FocusNode.Parent.Parent.Key.ToString();
            }
           
            // The save happens before the unlock so that no other client reads the tree before it
            // is written; the lock is released as well when the edit or the save throws.
            try
            {
                delwinsubxml(parentval, keyval, xmldoc, dflag);
                DataComm.SaveEmrMian(winf, xmldoc.OuterXml);
            }
            finally
            {
                NurEmrMaintain.DAO.NurEmrMaintainDAO.LockNurEmr(winf, "0");
            }

            // The view is rebuilt from the edited xmldoc rather than reloaded from the server.
            tc.Nodes.Clear();

            CurrNode = new Node();
            CurrNode.Key = "NOD";
            CurrNode.Text = cnname;
            CurrNode.Image = imageList.Images[3];
            CurrNode.ImageIndex = 3;
            i = 0;
            // Both branches draw with "1" and then set showdelflag to "0", so after any delete or
            // restore the next show-deleted click passes "0".
            if (dflag == "Y")
            {
                addnodwithdel(xmldoc["ROOT"]["NOD"], tc, "1");
                showdelflag = "0";
            }
            else
            {
                addnodwithdel(xmldoc["ROOT"]["NOD"], tc, "1");
                showdelflag = "0";
            }
            tc.Expand();

        }

        /// <summary>
        /// Reloads the current tree from the server, draws it with the current showdelflag, then
        /// flips the flag, so repeated clicks alternate between the two drawing modes. The
        /// placeholder title depends on the tree name and stays empty for any other tree.
        /// </summary>
        private void 显示删除记录ToolStripMenuItem1_Click_1(object sender, EventArgs e)
        {
            TreeControl tc = (TreeControl)wc.CurrentContent.Control;
            tc.ContextMenuStrip = contextMenuStrip1;
            string winf = wc.CurrentContent.Control.Name;
            string cnname = wc.CurrentContent.Control.Text;

            tc.Nodes.Clear();
            i = 0;

            string titnam = "";
            if (tc.Name == "WinTmp")
            {
                titnam = "界面模板";
            }

            if (tc.Name == "KnowledgeStock")
            {
                titnam = "知识库";
            }

            if (tc.Name == "PrnReport")
            {
                titnam = "打印模板";
            }
            CurrNode = new Node();
            CurrNode.Key = "NOD";
            CurrNode.Text = titnam;
            CurrNode.Image = imageList.Images[3];
            CurrNode.ImageIndex = 3;

            string xmlstr = null;
            try
            {
                xmlstr = NurEmrMaintainDAO.GetGenStream(winf);
            }
            catch (Exception ex)
            {
                // A load failure shows the exception with checklist questions and returns with the
                // tree already cleared.
                MessageBox.Show(ex.Message + "\n1 是否导入“更新类”中的类?\n2 是否安装.net framwork3.5?\n3 ip地址是否正确（web服务器地址）？\n4 是否存在类Nur.JSON?如果没有请导入!\n5 Nur.JSON.cls中是否存在Replace方法，如果没有请拷贝进去！");
                return;
            }

            if (xmlstr == null)
            {
                return;
            }

            // 界面模板ToolStripMenuItem is enabled only when the stream is empty, whichever tree is
            // shown.
            if (xmlstr == "")
            {
                界面模板ToolStripMenuItem.Enabled = true;
            }
            else
            {
                界面模板ToolStripMenuItem.Enabled = false;
            }

            if (xmlstr == "")
            {
                if (tc.Nodes.Count == 0)
                    tc.Nodes.Add(CurrNode);

                return;
            }
            try
            {


                xmdoc.LoadXml(xmlstr);

                addnodwithdel(xmdoc["ROOT"]["NOD"], tc, showdelflag);
                tc.Expand();
                // The flag flips only after a successful draw; a parse failure leaves it
                // unchanged.
                if (showdelflag == "1")
                    showdelflag = "0";
                else
                    showdelflag = "1";
                //判断如果个人病历模板备份了则生成一份xml访问权限和默认模板队listview的权限保持一致
                if (xmdoc["ROOT"]["NOD"].ChildNodes.Count > 0)
                {
                    try
                    {
                        string ifbackfold = NurEmrMaintainDAO.iffoldbacked(winf);
                        if (ifbackfold == "0")
                        {
                            Save();
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show("web.LANDARENNurEmrMainComm.iffoldbacked方法是否存在？" + ex.Message);
                    }

                }
            }
            catch (Exception ex)
            {
                errorflag = 1;
                ToolStripSave.Enabled = false;
                System.Windows.Forms.MessageBox.Show(ex.Message + " xmlstr:" + xmlstr);
            }
        }

        //---小病历删除节点
        private void subdelete_Click(object sender, EventArgs e)
        {
            // Deletes the focused node of the small-record tree in wcsub, using the same lock wait
            // as deletecomm. It loads the content through GetKStream, edits it with Delsubxml, and
            // saves it through SaveEmrSub. It then rebuilds the tree with InitiTree2 from the
            // edited document and the deleted key.
            if (MessageBox.Show("确定删除?", "再确认一下", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.OK)
            {
                TreeControl tc = (TreeControl)wcsub.CurrentContent.Control;

                string winf = wcsub.CurrentContent.Control.Name;
                string cnname = wcsub.CurrentContent.Control.Text;
                System.Xml.XmlDocument xmldoc = new System.Xml.XmlDocument();

                DateTime startdate = DateTime.Now;
                float starttime = startdate.Hour * 3600 + DateTime.Now.Minute * 60 + DateTime.Now.Second;
                string lockstate = "1";
                do
                {
                    lockstate = NurEmrMaintainDAO.getlockstate(winf);
                    DateTime nowdate = DateTime.Now;
                    float nowtime = nowdate.Hour * 3600 + DateTime.Now.Minute * 60 + DateTime.Now.Second;
                    float waited = nowtime - starttime;
                    int periods = Convert.ToInt32(waited / waitime);


                    if (lockstate == "1" && periods > 0)
                    {
                        if (MessageBox.Show("已经等待" + waited + "秒，是否强制解锁?", "再确认一下", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.OK)
                        {
                            NurEmrMaintain.DAO.NurEmrMaintainDAO.LockNurEmr(winf, "0");
                        }
                    }

                } while (lockstate == "1");

                NurEmrMaintain.DAO.NurEmrMaintainDAO.LockNurEmr(winf, "1");



                String ik = tc.FocusNode.Key.ToString();
                try
                {
                  
                    var winxml = NurEmrMaintain.DAO.NurEmrMaintainDAO.GetKStream(winf);

                    if (winxml != "" && winxml != null)
                    {
                        xmldoc.LoadXml(winxml);
                    }

                }
                catch (Exception)
                {
                    System.Windows.Forms.MessageBox.Show("获取：" + cnname + "(" + winf + ")" + "模板信息出错");
                    NurEmrMaintain.DAO.NurEmrMaintainDAO.LockNurEmr(winf, "0");
                    return;
                }

                // Unlike deletecomm, a ver node is not mapped to its parent here, so the focused
                // key and its parent's key are passed as they are.
                string keyval = tc.FocusNode.Key.ToString();
                string parentval = "";
                if (tc.FocusNode.Parent != null)
                {
                    parentval = tc.FocusNode.Parent.Key.ToString();
                }


                // Small records are always deleted with "Y". The record name is used as the key
                // and the empty code field leaves the code blank. The lock is released even when
                // the edit or the save throws.
                try
                {
                    Delsubxml(parentval, keyval, xmldoc, "Y");

                    // Example: winf "R1" and cnname "A" give "R1#*^#*^#*^A#*^#*^N".
                    string SavePart = winf + "#*^#*^#*^" + cnname + "#*^#*^N";//脚本标识N
                    DataComm.SaveEmrSub(SavePart, xmldoc.OuterXml);
                }
                finally
                {
                    NurEmrMaintain.DAO.NurEmrMaintainDAO.LockNurEmr(winf, "0");
                }

                InitiTree2(cnname, xmldoc, keyval);
            }

        }

        /// <summary>
        /// Sets which small-record menu items are enabled for the focused node. Non-admin users
        /// lose two items, and nothing here re-enables them. A key containing NOD allows adding
        /// folders and items but not deleting. A key with fold allows adding items and deleting,
        /// and a key with itm allows deleting only. The checks run in that order, so a key matching
        /// two takes the first.
        /// </summary>
        private void menuopen2(TreeControl tc)
        {
            if (frmLog.LogoUser != "admin")
            {
                toolStripMenuItem4.Enabled = false;
                toolStripMenuItem1.Enabled = false;
            }

            if (tc.FocusNode != null)
            {
                // The leaf and non-leaf branches set identical values, so child count does not
                // change the result.
                if (tc.FocusNode.Nodes.Count == 0)
                {

                    if (tc.FocusNode.Key.ToString().IndexOf("NOD") != -1)
                    {
                        MenuAddFold.Enabled = true;
                        MenuAddSubItm.Enabled = true;
                        subdelete.Enabled = false;
                    }
                    else if (tc.FocusNode.Key.ToString().IndexOf("fold") != -1)
                    {
                        MenuAddFold.Enabled = false;
                        MenuAddSubItm.Enabled = true;
                        subdelete.Enabled = true;
                    }
                    else if (tc.FocusNode.Key.ToString().IndexOf("itm") != -1)//ver以前曾经转xml去掉了
                    {
                        MenuAddFold.Enabled = false;
                        MenuAddSubItm.Enabled = false;
                        subdelete.Enabled = true;
                    }
                }
                else
                {
                    if (tc.FocusNode.Key.ToString().IndexOf("NOD") != -1)
                    {
                        MenuAddFold.Enabled = true;
                        MenuAddSubItm.Enabled = true;
                        subdelete.Enabled = false;
                    }
                    else if (tc.FocusNode.Key.ToString().IndexOf("fold") != -1)
                    {
                        MenuAddFold.Enabled = false;
                        MenuAddSubItm.Enabled = true;

                        subdelete.Enabled = true;
                    }
                    else if (tc.FocusNode.Key.ToString().IndexOf("itm") != -1)//ver以前曾经转xml去掉了
                    {
                        MenuAddFold.Enabled = false;
                        MenuAddSubItm.Enabled = false;

                        subdelete.Enabled = true;
                    }
                }

                // The background colour then overrides the delete setting. OrangeRed enables 取消删除
                // and disables delete; any other colour does the reverse.
                if (tc.FocusNode.BackColor != Color.OrangeRed)
                {
                    取消删除ToolStripMenuItem.Enabled = false;
                    subdelete.Enabled = true;
                }
                else
                {
                    取消删除ToolStripMenuItem.Enabled = true;
                    subdelete.Enabled = false;
                }
                // A root node can never be deleted, whatever its key or colour.
                if (tc.FocusNode.Parent == null)
                {
                    subdelete.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Returns the first direct child of ROOT/par whose name equals name, or null when none
        /// matches. The loop also visits text and comment nodes, whose names start with '#'.
        /// ROOT/par must exist, because foreach over a null element throws.
        /// </summary>
        private System.Xml.XmlNode ifhavenod(System.Xml.XmlDocument xmld, string par, string name)
        {
            System.Xml.XmlNode xnod = null;
            foreach (System.Xml.XmlNode xn in xmld["ROOT"][par])
            {
                if (xn.Name == name)
                {
                    xnod = xn;
                    break;
                }
            }
            return xnod;
        }

    }
}

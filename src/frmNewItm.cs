/*
 * Shows a dialog that collects a display name and a unique key for a new template item and hands
 * them to frmMain through its static ItemCode, ItemName and prndoc fields. The caller sets typ,
 * and for window-based types also focusnod and winstr, before the form loads, because Load and the
 * list handlers read them. Opening the Type list loads type names from the config file into
 * typstrlist. Choosing a type sets conStr and builds the combwin list in typstrlistwp. Choosing a
 * window fetches its XML into Doc and either prepares a copy or, for WP, rewrites it into a print
 * layout with makebgprnmold; butsure closes with OK, butcopy with Yes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Collections;
using System.Linq;
using NurEmrMaintain.DAO;

namespace NurEmrMaintain
{
    public class frmNewItm : Form
    {
        public string ifsub="";
        /// <summary>
        /// Mode set by the caller before showing: "Know" hides the type, window and key controls,
        /// "Win" and "Prn" preset the key prefix and choose which config tag typStr_DropDown reads.
        /// </summary>
        public string typ = "";
        /// <summary>
        /// Appended to every stream name built in CacheStr_SelectedIndexChanged, so it must be set
        /// before a type is chosen.
        /// </summary>
        public string winstr = "";
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Static, so the chosen type's constr value outlives this dialog and is seen by later
        /// instances until a new type is picked.
        /// </summary>
        public static string conStr = "";
        /// <summary>
        /// Static stream name of the window chosen in combwin, looked up from typstrlistwp.
        /// </summary>
        public static string swinStr = "";
        /// <summary>
        /// Static; after typStr_DropDown it holds the name of the last type entry read from the
        /// config.
        /// </summary>
        public static string name = ""; 
        /// <summary>
        /// Maps each type name shown in the Type list to its constr value; rebuilt on every
        /// drop-down.
        /// </summary>
        public System.Collections.Hashtable typstrlist = new Hashtable();//各类型的xml名称备用
         /// <summary>
         /// Maps each combwin entry to the stream name used to fetch that window's XML.
         /// </summary>
         public System.Collections.Hashtable typstrlistwp = new Hashtable();//打印时备用
         /// <summary>
         /// Set by the caller; each child is one window template listed in combwin, and its Title
         /// and name form the list text.
         /// </summary>
         public XmlNode focusnod;
         /// <summary>
         /// Window XML fetched for the chosen combwin entry; rewritten in place for WP and passed
         /// to frmMain.prndoc on confirm.
         /// </summary>
         private XmlDocument Doc;
        public frmNewItm()
        {
            InitializeComponent();
           
        }

        /// <summary>
        /// Confirms with DialogResult.OK after checking the key; in "Know" mode only a non-blank
        /// name is required and the key is not checked.
        /// </summary>
        private void butsure_Click(object sender, EventArgs e)
        {
            if (typ == "Know")
            {
                if (this.txtitm.Text.Trim() == "")
                {
                    MessageBox.Show("名称不能为空！");
                    return;
                }
                
            }
            else
            {
                if (this.txtRel.Text.Trim() == "")
                {
                    MessageBox.Show("关键字不能为空");
                    return;
                }
                // The bare prefix "DHCNUR" is rejected so the user must add a unique suffix;
                // combwin_TextChanged leaves exactly this value for BG.
                if (this.txtRel.Text.Trim()=="DHCNUR" )
                {
                    MessageBox.Show("请修改关键字 \n注意：关键字必须唯一！");
                    return;
                }
                // ItemCode and prndoc are written before the existence check, so they already hold
                // this key and Doc when the check below returns without closing.
                frmMain.ItemCode = this.txtRel.Text.Trim();
                if (Doc != null)
                {
                    frmMain.prndoc = Doc;
                }
                if (this.txtRel.Text.Trim() != "")
                {

                    // ifcodeexist returns a non-empty string when the trimmed key is already
                    // taken; null or "" counts as free.
                    string exist = NurEmrMaintainDAO.ifcodeexist(this.txtRel.Text.Trim());
                    if (exist != null && exist != "")
                    {
                        MessageBox.Show("该关键字已经存在,请修改！");
                        return;
                    }
                }
            }

            // The key is stored trimmed but the name is stored as typed.
            frmMain.ItemName = this.txtitm.Text;
            this.DialogResult = DialogResult.OK;
           
        }

        /// <summary>
        /// Closes with DialogResult.Yes so the caller can tell a copy or generate request from a
        /// plain OK; unlike butsure it runs no existence check and stores the key untrimmed.
        /// </summary>
        private void butcopy_Click(object sender, EventArgs e)
        {
            if (typ == "Know")
            {
                if (this.txtRel.Text.Trim() == "")
                {
                    MessageBox.Show("关键字不能为空");
                    return;
                }
                // In "Know" mode "Kn" is appended to the key, e.g. "ABC" becomes "ABCKn".
                frmMain.ItemCode = this.txtRel.Text + "Kn";
            }
            else
            {
                if (this.txtRel.Text.Trim() == "")
                {
                    MessageBox.Show("关键字不能为空");
                    return;
                }
                if (this.txtRel.Text.Trim()=="DHCNUR")
                {
                    MessageBox.Show("请修改关键字 \n注意：关键字必须唯一！");
                    return;
                }
               

                frmMain.ItemCode = this.txtRel.Text;
                if (Doc != null)
                {
                    frmMain.prndoc = Doc;
                }
            }

            frmMain.ItemName = this.txtitm.Text;
            this.DialogResult = DialogResult.Yes;
           
        }

        private void butCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Reads typ, so the caller must set it before the form is shown.
        /// </summary>
        private void frmNewItm_Load(object sender, EventArgs e)
        {

            if (typ == "Know")
            {
                label3.Visible = false;
                winb.Visible = false;
                combwin.Visible = false;
                Type.Visible = false;
                butcopy.Visible = false;
                txtRel.Visible = false;
                label2.Visible = false;
            }

            // "Win" and "Prn" preset the key prefix and placeholder name for the user to complete;
            // the copy button stays hidden until a window is picked.
            if (typ == "Win")
            {
                this.txtRel.Text = "DHCNURBG_";
                this.txtitm.Text = "**记录单";
                this.butcopy.Visible = false;
            }
            if (typ == "Prn")
            {
                this.butcopy.Visible = false;
                this.txtRel.Text = "DHCNURMouldPrn_";
                this.txtitm.Text = "**打印";
            }
            
            
        }
        /// <summary>
        /// Fetches the stream data named treename from the server method passed to
        /// DataComm.GetstreamData; combwin_SelectedIndexChanged treats a null result as no data.
        /// </summary>
        private string  GetTreeData(string treename,string cls)
        {
            string streamdata;
            //获取服务中 数据流
            streamdata = DataComm.GetstreamData(treename, "web.LANDARENNurEmrMainComm:GetKStream");
            return streamdata;
        }

        /// <summary>
        /// Rewrites Doc into a print layout in two passes: first every MetaData child whose name
        /// starts with T is rebuilt with all its columns renamed to start with S, then the data
        /// section under Root named after the last such table is rebuilt the same way and placed
        /// before MetaData.
        /// </summary>
        private void makebgprnmold()
        {
            string winname = "";
            // A copy of the list, as each table is replaced below while the loop goes on.
            foreach (XmlNode nod in Doc["Root"]["MetaData"].ChildNodes.Cast<XmlNode>().ToList())
            {
                
                // Nodes whose names do not start with T, including text or comment nodes named
                // with '#', are dropped in the else branch.
                if ( nod.Name.Substring(0, 1) == "T")
                {
                    winname = nod.Name;
              
                    XmlNode tmpnod = Doc["Root"]["MetaData"][winname];
                    // getnewnod copies the eight attributes Title, Link, hidden, Edit, Pos,
                    // RelName, Query and MIndex, so each table and column must carry all of them.
                    XmlNode newnod = getnewnod(tmpnod, winname, winname);
                    foreach (XmlNode col in nod.ChildNodes)
                    {
                        if (col.Name.Substring(0, 1) != "S")
                        {
                            // Replace swaps every occurrence of the first character, not only the
                            // first one: "Item1" becomes "Stem1", and "ABA" becomes "SBS".
                            string tmpname = col.Name.Replace(col.Name.Substring(0, 1), "S");
                            XmlNode newcolnod = getnewnod(col, tmpname, winname);
                            newnod.AppendChild(newcolnod); 
                        }
                        else
                        {
                            XmlNode newcolnod = getnewnod(col, col.Name, winname);
                            newnod.AppendChild(newcolnod); 
                        }
                       
                    }
                    // Each table is replaced in place by its rebuilt node, so MetaData keeps its
                    // attributes and every table. winname ends up holding the last table name.
                    Doc["Root"]["MetaData"].ReplaceChild(newnod, nod);
                }
                else
                {
                    // Only the tables are kept under MetaData.
                    Doc["Root"]["MetaData"].RemoveChild(nod);
                }
            }
               // Root may hold a data section whose name is the last table's name; when it does,
               // it is rebuilt from its own nodes here.
               if (Doc["Root"][winname] != null)
                            {
                // pardata keeps the old section so it can be removed once the new one is built.
                XmlNode pardata = Doc["Root"][winname];
                                XmlNode tmppardata = Doc.CreateElement("", winname, "");
                                foreach (XmlNode nod in Doc["Root"][winname].ChildNodes)
                                {
                                    // Up to three levels are copied: nodes with children become
                                    // Title-only headers, and their leaves are renamed to start
                                    // with S.
                                    if (nod.ChildNodes.Count > 0)
                                    {
                                        XmlNode tmpnodhead = getnewnodhead(nod, nod.Name);
                                        foreach (XmlNode subnod in nod.ChildNodes)
                                        {
                                            if (subnod.ChildNodes.Count > 0)
                                            {
                                                XmlNode tmpnodwin = getnewnodhead(subnod, subnod.Name);
                                                foreach (XmlNode child in subnod.ChildNodes)
                                                {
                                                    // At the third level only leaves are copied; a child
                                                    // that has children of its own is skipped together
                                                    // with its subtree.
                                                    if (child.ChildNodes.Count <= 0)
                                                    {
                                                        if (child.Name.Substring(0, 1) != "S")
                                                        {
                                                            string chinldname = child.Name.Replace(child.Name.Substring(0, 1), "S");
                                                            XmlNode newcolnod = getnewnodhead(child, chinldname);
                                                            tmpnodwin.AppendChild(newcolnod);
                                                        }
                                                        else
                                                        {
                                                            XmlNode oldcolnod = getnewnodhead(child, child.Name);
                                                            tmpnodwin.AppendChild(oldcolnod); 
                                                        }

                                                    }
                                                }
                                                tmpnodhead.AppendChild(tmpnodwin);
                                            }
                                            else
                                            {
                                                if (subnod.Name.Substring(0, 1) != "S")
                                                {
                                                    string colname = subnod.Name.Replace(subnod.Name.Substring(0, 1), "S");
                                                    XmlNode newcolnod = getnewnodhead(subnod, colname);
                                                    tmpnodhead.AppendChild(newcolnod);
                                                }
                                                else
                                                {
                                                    XmlNode oldcolnod = getnewnodhead(subnod, subnod.Name);
                                                    tmpnodhead.AppendChild(oldcolnod); 
                                                }

                                            }
                                        }
                        
                                        tmppardata.AppendChild(tmpnodhead);
                                    }
                                    else
                                    {
                                        if (nod.Name.Substring(0, 1) != "S")
                                        {
                                            string colname = nod.Name.Replace(nod.Name.Substring(0, 1), "S");
                                            XmlNode newcolnod = getnewnodhead(nod, colname);
                                            tmppardata.AppendChild(newcolnod);
                                        }
                                        else
                                        {
                                            XmlNode oldcolnod = getnewnodhead(nod, nod.Name);
                                            tmppardata.AppendChild(oldcolnod);
                                        }

                    
                                    }
                                }
                                Doc["Root"].RemoveChild(pardata);
                                // The new section goes before MetaData, so Root keeps the data
                                // section ahead of MetaData.
                                Doc["Root"].InsertBefore(tmppardata, Doc["Root"]["MetaData"]);
                            }
               // Runs only when the branch above did not, because that branch inserts a node named
               // winname; the section is then built from the MetaData table's columns.
               if (Doc["Root"][winname] == null)
               {
                              XmlNode  tmppardata = Doc.CreateElement("", winname, "");
                                foreach (XmlNode nod in Doc["Root"]["MetaData"][winname].ChildNodes)
                                {
                         
                                     // Every column must have a RelName attribute; columns with
                                     // RelName "rw" or "par" are not carried into the print
                                     // section.
                                     string colname = nod.Attributes["RelName"].Value;
                                     if (colname != "rw" && colname != "par")
                                     {
                                       if (nod.Name.Substring(0, 1) != "S")
                                     {
                                        string tmpname = nod.Name.Replace(nod.Name.Substring(0, 1), "S");
                                        XmlNode newcolnod = getnewnodhead(nod, tmpname);
                                        tmppardata.AppendChild(newcolnod);
                                    }
                                    else
                                    {
                                        XmlNode oldcolnod = getnewnodhead(nod, nod.Name);
                                        tmppardata.AppendChild(oldcolnod);
                                    }
                                    }

                                }
                                Doc["Root"].InsertBefore(tmppardata, Doc["Root"]["MetaData"]);
                }



        }
        

        /// <summary>
        /// A null selection resets the key and name to the prefixes for PGD, HHD, TList or TNew and
        /// shows butsure, except in WP mode, which returns unchanged. A real selection fetches that
        /// window's XML and prepares either a copy or, for WP, a print layout.
        /// </summary>
        private void combwin_SelectedIndexChanged(object sender, EventArgs e)
        {

            if (combwin.SelectedItem == null)
            {
                if (conStr == "WP")
                {
                    return;
                }

                else
                {
                    if (conStr == "WP")
                    {
                        this.txtRel.Text = "DHCNURPRN_";
                        this.txtitm.Text = "**打印";
                        this.butcopy.Visible = false;
                    }
                    if (conStr == "PGD")
                    {
                        this.txtRel.Text = "DHCNURPGD_";
                        this.txtitm.Text = "**评估单";
                        this.butcopy.Visible = false;
                    }
                    if (conStr == "HHD")
                    {
                        this.txtRel.Text = "DHCNURHHD_";
                        this.txtitm.Text = "**(混合)";
                        this.butcopy.Visible = false;
                    }
                    if (conStr == "TList")
                    {
                        this.txtRel.Text = "DHCNURTList_";
                        this.txtitm.Text = "**列表";
                        this.butcopy.Visible = false;
                    }
                    if (conStr == "TNew")
                    {
                        this.txtRel.Text = "DHCNURTNew_";
                        this.txtitm.Text = "**";
                        this.butcopy.Visible = false;
                    }
                    this.butsure.Visible = true;
                    return;
                }
               
            }
            string key = combwin.SelectedItem.ToString();
            // The key always comes from the list built with typstrlistwp in
            // CacheStr_SelectedIndexChanged, so a type must be chosen before a window.
            swinStr = typstrlistwp[key].ToString();
            if (conStr != "WP")
            {
                this.butcopy.Visible = true;
            }
            string result = GetTreeData(swinStr, "NurEmr.NurEmrSub");
           
            if (result == null)
            {
                return;
            }
            // Doc is replaced before the empty check, so an empty result leaves an empty document
            // that the confirm buttons still pass to frmMain.prndoc.
            Doc = new XmlDocument();
         
            // Keys look like "2 Vitals(BG1)", so tmpstr[0] is "2 Vitals" and the suggested name
            // becomes "2 Vitals" plus the suffix.
            string[] tmpstr=key.Split('(');
            if (result!="")
            {
            Doc.LoadXml(result);
           // Without a RelName on MetaData, Doc stays loaded but the key and name fields are not
           // changed.
           if( Doc["Root"]["MetaData"].Attributes["RelName"]==null){
                return;
             }
            string relname = Doc["Root"]["MetaData"].Attributes["RelName"].Value;
            if (conStr == "WP")
            {
                 this.txtRel.Text = relname+"PRN";
                 this.txtitm.Text = tmpstr[0] + "打印";
                 // Converts Doc in place; the result is what butsure later stores in
                 // frmMain.prndoc.
                 makebgprnmold();
       
            }
            else
            {  this.txtRel.Text = relname + "copy";
                this.txtitm.Text = tmpstr[0] + "复制";
                // Hiding butsure leaves butcopy as the only way to confirm a copy, which returns
                // DialogResult.Yes.
                this.butsure.Visible = false;
            }
            }
        }
        /// <summary>
        /// Adds copies of nod's descendants to newnod, recursing with the same target, so nested
        /// nodes are added at one level under newnod as Title-only headers. Leaves not starting
        /// with S are renamed to start with S. S-named leaves go under an existing child whose name
        /// contains paratname, otherwise under newnod.
        /// </summary>
        private void getnewnodtop(XmlNode nod, string newname,string paratname, ref XmlNode newnod)
        {
            foreach (XmlNode childnod in nod.ChildNodes)
            {
                if (childnod.ChildNodes.Count > 0)
                {
                    XmlNode chlidnewnod = getnewnodhead(childnod, childnod.Name);
                    newnod.AppendChild(chlidnewnod);
                    getnewnodtop(childnod, newname, paratname, ref  newnod);
                }
                else
                {
                    if (childnod.Name.Substring(0, 1) != "S")
                    {
                        string colname = childnod.Name.Replace(childnod.Name.Substring(0, 1), "S");
                        XmlNode newcolnod = getnewnodhead(childnod, colname);
                        newnod.AppendChild(newcolnod);
                    }
                    else
                    {
                        XmlNode oldcolnod = getnewnodhead(childnod, childnod.Name);
                        if (newnod.ChildNodes.Count > 0)
                        {
                            foreach (XmlNode win in newnod.ChildNodes)
                            {
                                if (win.Name.IndexOf(paratname) == -1)
                                {
                                    // AppendChild moves a node that already has a parent, so
                                    // oldcolnod ends under whichever target this loop chose last.
                                    newnod.AppendChild(oldcolnod);
                                }
                                else
                                {
                                    win.AppendChild(oldcolnod);
                                }
                            }
                        }
                        else
                        {
                            newnod.AppendChild(oldcolnod);
                        }
                    }

                }
            
            }
        
        }

        /// <summary>
        /// Makes an element named newname in Doc carrying only the Title copied from nod; nod must
        /// have a Title attribute.
        /// </summary>
        private XmlNode getnewnodhead(XmlNode nod, string newname)
        {
            XmlNode tmpnod = Doc.CreateElement("", newname, "");


            XmlAttribute tmptitle = Doc.CreateAttribute("Title");
            // Appending a second attribute with the same name replaces the first, so the element
            // ends with one Title.
            tmpnod.Attributes.Append(tmptitle);
            string title = nod.Attributes["Title"].Value;
            XmlAttribute titlea = Doc.CreateAttribute("Title");
            tmpnod.Attributes.Append(titlea);
            titlea.Value = title;
             return tmpnod;
        }
        /// <summary>
        /// Makes an element named newname in Doc with Title, Link, hidden, Edit, Pos, RelName,
        /// Query and MIndex copied from nod. Each attribute's Value is read directly, so nod must
        /// carry all eight.
        /// </summary>
        private XmlNode getnewnod(XmlNode nod,string newname,string paratname)
        {
            XmlNode tmpnod = Doc.CreateElement("", newname, "");


            XmlAttribute tmptitle = Doc.CreateAttribute("Title");
            tmpnod.Attributes.Append(tmptitle);
            string title = nod.Attributes["Title"].Value;
            string Link = nod.Attributes["Link"].Value;
            string tmphidden = nod.Attributes["hidden"].Value;
            string tmpEdit = nod.Attributes["Edit"].Value;
            string tmpPos = nod.Attributes["Pos"].Value;
            string tmpRelName = nod.Attributes["RelName"].Value;
            string tmpQuery = nod.Attributes["Query"].Value;
            string tmpMIndex = nod.Attributes["MIndex"].Value;
            XmlAttribute titlea = Doc.CreateAttribute("Title");
            tmpnod.Attributes.Append(titlea);
            titlea.Value = title;
            XmlAttribute Linka = Doc.CreateAttribute("Link");
            tmpnod.Attributes.Append(Linka);
            Linka.Value = Link;
            XmlAttribute hidden = Doc.CreateAttribute("hidden");
            tmpnod.Attributes.Append(hidden);
            hidden.Value = tmphidden;
            XmlAttribute Edit = Doc.CreateAttribute("Edit");
            tmpnod.Attributes.Append(Edit);
            Edit.Value = tmpEdit;
            XmlAttribute Pos = Doc.CreateAttribute("Pos");
            tmpnod.Attributes.Append(Pos);
            Pos.Value = tmpPos;
            XmlAttribute RelName = Doc.CreateAttribute("RelName");
            tmpnod.Attributes.Append(RelName);
            RelName.Value = tmpRelName;
            XmlAttribute Query= Doc.CreateAttribute("Query");
            tmpnod.Attributes.Append(Query);
            Query.Value = tmpQuery;
            XmlAttribute MIndex= Doc.CreateAttribute("MIndex");
            tmpnod.Attributes.Append(MIndex);
            MIndex.Value = tmpMIndex;
            return tmpnod;
        }
        /// <summary>
        /// Descends into every node that has children; for leaves, the branch taken when the name
        /// starts with T has no statements, so the walk changes no nodes.
        /// </summary>
        private void changexml(XmlNode nod)
        {
            foreach (XmlNode objnod in nod.ChildNodes)
            {
                if (objnod.ChildNodes.Count > 0)
                {
                    changexml(objnod);
                }
                else
                {
                    if (objnod.Name.Substring(0, 1) == "T")
                    {
                    }
                }
            
            
            }
        
        }

        /// <summary>
        /// Sets conStr from the chosen type, rebuilds the combwin list from focusnod, and presets
        /// the key prefix, name and controls for that type.
        /// </summary>
        private void CacheStr_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Type.SelectedItem == null)
            {
                return;
            }
            string key = Type.SelectedItem.ToString();
            conStr = typstrlist[key].ToString();
            if (focusnod != null)
            {
                XmlDocument tmpdoc = new XmlDocument();
                // mold is sized to focusnod's child count, and each child adds one entry.
                string[] mold = new string[focusnod.ChildNodes.Count];
                typstrlistwp.Clear();
                int i = 0;
                foreach (XmlNode nod in focusnod.ChildNodes)
                {
                    string result = "";
                    // The running index keeps keys distinct even when titles repeat, as
                    // Hashtable.Add throws on a duplicate; e.g. i 0, Title "Vitals", name "BG1"
                    // gives "0 Vitals(BG1)".
                    string tmpkey =i+" "+ nod.Attributes["Title"].Value + "(" + nod.Name + ")";
                    foreach (XmlNode objchild in nod.ChildNodes)
                    {
                        // Only the last child counts because result is overwritten each time: last
                        // child "Sub", parent "BG1" and winstr "X" give "WinTmpSubBG1X"; a node
                        // with no children maps to "".
                        result = "WinTmp" + objchild.Name+nod.Name+winstr;
                    }
                    typstrlistwp.Add(tmpkey, result);
                    mold[i] = tmpkey;
                    i = i + 1;
                }
                this.combwin.Items.Clear();
                this.combwin.Items.AddRange(mold);
            }
            if (conStr == "BG")
            {
                this.txtRel.Text = "DHCNURBG_";
                this.txtitm.Text = "**记录单";
                this.butcopy.Visible = false;
            }
            if (conStr == "WP")
            {
                this.txtRel.Text = "DHCNURPRN_";
                this.txtitm.Text = "**打印";
                this.butcopy.Visible = false;
                MessageBox.Show("选择对应界面模板后会自动生成打印模板！");
            }
            if (conStr == "PGD")
            {
                this.txtRel.Text = "DHCNURPGD_";
                this.txtitm.Text = "**评估单";
                this.butcopy.Visible = false;
            }
            if (conStr == "HHD")
            {
                this.txtRel.Text = "DHCNURHHD_";
                this.txtitm.Text = "**(混合)";
                this.butcopy.Visible = false;
            }
            if (conStr == "TList")
            {
                this.txtRel.Text = "DHCNURTList_";
                this.txtitm.Text = "**列表";
                this.butcopy.Visible = false;
            }
            if (conStr == "TNew")
            {
                this.txtRel.Text = "DHCNURTNew_";
                this.txtitm.Text = "**";
                this.butcopy.Visible = false;
            }
            // Labels only change for print types: PrnBG hides the window controls and PrnPGD shows
            // them.
            if (conStr.IndexOf("PrnPGD") > -1)
            {
                this.winb.Text = "关联界\n面模板\n关键字";
            }
            if (conStr.IndexOf("PrnBG") > -1)
            {
                this.winb.Visible=false  ;
              this.combwin.Visible = false ;
            }
            if (conStr.IndexOf("PrnPGD") > -1)
            {
                this.winb.Visible = true;
                this.combwin.Visible = true;
            }
        }
        /// <summary>
        /// Reloads the config on every drop-down, so edits to NurEmrapp.xml show up without
        /// restarting the form.
        /// </summary>
        private void typStr_DropDown(object sender, EventArgs e)
        {
            XmlDocument ConfigReader = new XmlDocument();
            ConfigReader.Load(Comm.CurrPath + "\\NurEmrapp.xml");
            XmlNodeList cacheTypes = null;
            // Only the "Win" and "Prn" modes read a tag; any other typ leaves the list unchanged.
            if (typ == "Win")
            {
                cacheTypes = ConfigReader.GetElementsByTagName("Type");
            }
            
            if (typ == "Prn")
            {
                cacheTypes = ConfigReader.GetElementsByTagName("TypePrn");
            }
            if (cacheTypes == null)
            {
                return;
            }
            string[] mold = new string[cacheTypes.Count];
            typstrlist.Clear (); 
            for (int i = 0; i < cacheTypes.Count; i++)
            {
                XmlNode cacheType = cacheTypes[i];
                // Each entry must have name and constr attributes, and names must be unique
                // because Hashtable.Add throws on a duplicate key.
                name = cacheType.Attributes["name"].InnerText;
                string constr = cacheType.Attributes["constr"].InnerText;  
                typstrlist.Add(name, constr);
                mold[i] = name;
            }
            this.Type.Items.Clear();
            this.Type.Items.AddRange(mold);
        }

        private void cleartype_Click(object sender, EventArgs e)
        {
        }

        private void clearwin_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// When the window text is cleared, restores the type's default prefix and name and shows
        /// butsure; then sets the copy and confirm buttons for the PrnPGD and PrnBG print types.
        /// </summary>
        private void combwin_TextChanged(object sender, EventArgs e)
        {
            if (this.combwin.Text == "")
            {
                if (conStr == "BG")
                {
                    // BG falls back to the bare "DHCNUR", which butsure rejects until the user
                    // completes the key.
                    this.txtRel.Text = "DHCNUR";
                    this.txtitm.Text = "**记录单";
                    this.butcopy.Visible = false;
                }
                if (conStr == "WP")
                {
                    this.txtRel.Text = "DHCNURPRN_";
                    this.txtitm.Text = "**打印";
                    this.butcopy.Visible = false;
                    MessageBox.Show("选择对应界面模板后会自动生成打印模板！");
                }
                if (conStr == "PGD")
                {
                    this.txtRel.Text = "DHCNURPGD_";
                    this.txtitm.Text = "**评估单";
                    this.butcopy.Visible = false;
                }
                if (conStr == "HHD")
                {
                    this.txtRel.Text = "DHCNURHHD_";
                    this.txtitm.Text = "**(混合)";
                    this.butcopy.Visible = false;
                }
                if (conStr == "TList")
                {
                    this.txtRel.Text = "DHCNURTList_";
                    this.txtitm.Text = "**列表";
                    this.butcopy.Visible = false;
                }
                if (conStr == "TNew")
                {
                    this.txtRel.Text = "DHCNURTNew_";
                    this.txtitm.Text = "**";
                    this.butcopy.Visible = false;
                }
                this.butsure.Visible = true;
            }//界面模板清掉
            // For PrnPGD a chosen window turns butcopy into a generate action and hides butsure;
            // an empty window shows only butsure.
            if (conStr == "PrnPGD")
            {
                if (this.combwin.Text !="")
                {
                    this.butcopy.Text = "生成";
                    this.butsure.Visible = false;
                    this.butcopy.Visible = true;
                }
                else
                {
                    this.butcopy.Text = "复制";
                    this.butsure.Visible = true;
                    this.butcopy.Visible = false;

                }
                
            }
            // For PrnBG a non-empty window leaves the buttons as they are.
            if (conStr == "PrnBG")
            {
                if (this.combwin.Text !="")
                {
                    return;
                }
                else
                {
                    this.butcopy.Text = "复制";
                    this.butsure.Visible = true;
                    this.butcopy.Visible = false;

                }
               
            }
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Wires the Type list's DropDown to load type names and its SelectedIndexChanged to apply
        /// the chosen type; combwin reacts to both selection and typed text.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtitm = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.butsure = new Crownwood.DotNetMagic.Controls.ButtonWithStyle();
            this.butCancel = new Crownwood.DotNetMagic.Controls.ButtonWithStyle();
            this.label2 = new System.Windows.Forms.Label();
            this.txtRel = new System.Windows.Forms.TextBox();
            this.Type = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.combwin = new System.Windows.Forms.ComboBox();
            this.winb = new System.Windows.Forms.Label();
            this.butcopy = new Crownwood.DotNetMagic.Controls.ButtonWithStyle();
            this.SuspendLayout();
            // 
            // txtitm
            // 
            this.txtitm.Location = new System.Drawing.Point(68, 34);
            this.txtitm.Name = "txtitm";
            this.txtitm.Size = new System.Drawing.Size(160, 21);
            this.txtitm.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 37);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 3;
            this.label1.Text = "项目名称";
            // 
            // butsure
            // 
            this.butsure.Location = new System.Drawing.Point(68, 111);
            this.butsure.Name = "butsure";
            this.butsure.Size = new System.Drawing.Size(75, 23);
            this.butsure.TabIndex = 4;
            this.butsure.Text = "确定";
            this.butsure.Click += new System.EventHandler(this.butsure_Click);
            // 
            // butCancel
            // 
            this.butCancel.Location = new System.Drawing.Point(149, 111);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(79, 23);
            this.butCancel.TabIndex = 5;
            this.butCancel.Text = "取消";
            this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 60);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 12);
            this.label2.TabIndex = 7;
            this.label2.Text = "关 键 字";
            // 
            // txtRel
            // 
            this.txtRel.Location = new System.Drawing.Point(68, 57);
            this.txtRel.Name = "txtRel";
            this.txtRel.Size = new System.Drawing.Size(160, 21);
            this.txtRel.TabIndex = 6;
            // 
            // Type
            // 
            this.Type.FormattingEnabled = true;
            this.Type.Location = new System.Drawing.Point(68, 12);
            this.Type.Name = "Type";
            this.Type.Size = new System.Drawing.Size(160, 20);
            this.Type.TabIndex = 11;
            this.Type.SelectedIndexChanged += new System.EventHandler(this.CacheStr_SelectedIndexChanged);
            this.Type.DropDown += new System.EventHandler(this.typStr_DropDown);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 15);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 12);
            this.label3.TabIndex = 12;
            this.label3.Text = "模板类型";
            // 
            // combwin
            // 
            this.combwin.FormattingEnabled = true;
            this.combwin.Location = new System.Drawing.Point(68, 81);
            this.combwin.Name = "combwin";
            this.combwin.Size = new System.Drawing.Size(160, 20);
            this.combwin.TabIndex = 14;
            this.combwin.SelectedIndexChanged += new System.EventHandler(this.combwin_SelectedIndexChanged);
            this.combwin.TextChanged += new System.EventHandler(this.combwin_TextChanged);
            // 
            // winb
            // 
            this.winb.AutoSize = true;
            this.winb.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.winb.Location = new System.Drawing.Point(12, 84);
            this.winb.Name = "winb";
            this.winb.Size = new System.Drawing.Size(53, 12);
            this.winb.TabIndex = 15;
            this.winb.Text = "界面模板";
            // 
            // butcopy
            // 
            this.butcopy.Location = new System.Drawing.Point(227, 81);
            this.butcopy.Name = "copy";
            this.butcopy.Size = new System.Drawing.Size(29, 20);
            this.butcopy.TabIndex = 16;
            this.butcopy.Text = "复制";
            this.butcopy.Click += new System.EventHandler(this.butcopy_Click);
            // 
            // frmNewItm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(259, 155);
            this.Controls.Add(this.butcopy);
            this.Controls.Add(this.combwin);
            this.Controls.Add(this.winb);
            this.Controls.Add(this.Type);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtRel);
            this.Controls.Add(this.butCancel);
            this.Controls.Add(this.butsure);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtitm);
            this.Name = "frmNewItm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "新建子项";
            this.Load += new System.EventHandler(this.frmNewItm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private TextBox txtitm;
        private Label label1;
        private Crownwood.DotNetMagic.Controls.ButtonWithStyle butsure;
        private Crownwood.DotNetMagic.Controls.ButtonWithStyle butCancel;
        private Label label2;
        private TextBox txtRel;
        /// <summary>
        /// Lists the template types loaded by typStr_DropDown.
        /// </summary>
        private ComboBox Type;
        private Label label3;
        /// <summary>
        /// Lists the windows built from focusnod after a type is chosen.
        /// </summary>
        private ComboBox combwin;
        private Label winb;
        /// <summary>
        /// Confirms a copy or generate request with DialogResult.Yes; its caption switches between
        /// copy and generate in combwin_TextChanged.
        /// </summary>
        private Crownwood.DotNetMagic.Controls.ButtonWithStyle butcopy;
    }
}

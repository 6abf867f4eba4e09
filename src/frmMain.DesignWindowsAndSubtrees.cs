/*
 * Manages the docked windows and the template trees of the main form. The Create methods wrap a
 * form in a docking content and dock it on the left. They then move it into one shared window per
 * kind, creating that window on first use: wform for design forms, wcReport for reports, wsubitm
 * for item forms. The add-folder and add-item handlers wait on a server-side lock for a tree,
 * reload its XML, add a node, save, release the lock and rebuild the tree control from that XML.
 * ExportXml, xhxml and findNodezsk walk trees recursively. Hiding a design content passes its code
 * to unLockEmrSub.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using System.Xml;
using Crownwood.DotNetMagic.Forms;
using Crownwood.DotNetMagic.Docking;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Controls;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NurEmrMaintain.DAO;
using SourceGrid;
using System.Data.OleDb;
using System.Web.Services.Protocols;
namespace NurEmrMaintain
{
	/// <summary>
	/// Summary description for frmMain.
	/// </summary>
	public partial class frmMain : DotNetMagicForm
	{
		/// <summary>
		/// Opens a design form as a docked content, hooks the docking manager's hide,
		/// auto-hide-close, insert and tab events, and records name in _existformbycode. The first
		/// form creates the shared window wform docked on top; later forms are added to it as
		/// further tabs.
		/// </summary>
		private void CreateDesignFormCS(Form frm, string title, string name)
		{
			// The two lists are created lazily, so this method can be the first to touch them.
			if ( _exampleForms == null )
			{
				_exampleForms = new System.Collections.ArrayList();
			}
			if ( _existformbycode == null )
			{
				_existformbycode = new System.Collections.ArrayList();
			}

			_exampleForms.Add(frm);

			// AutoScroll lets a design surface larger than the docked area be scrolled instead of
			// clipped.
			frm.AutoScroll = true;
			frm.ControlAdded += new System.Windows.Forms.ControlEventHandler(frm_ControlAdded);
			frm.FormClosed += new System.Windows.Forms.FormClosedEventHandler(frm_FormClosed);


			// Create the new content object and set it visible initially
			Content c = dockingManager.Contents.Add(frm, title + count, imageList, (count++) % 1);
			c.Tag = title + count;
            // Taken off first: the docking manager is shared, so each handler stays subscribed once.
            ((CollectionWithEvents)c.DockingManager.Contents).Inserted -= new CollectionChange(Contents_Inserted);
            c.DockingManager.ContentAutoHideClosed -= new DockingManager.ContentHandler(DockingManager_ContentAutoHideClosed);
            c.DockingManager.ContentHidden -= new DockingManager.ContentHandler(DockingManager_ContentHidden);
            dockingManager.TabControlCreated -= new DockingManager.TabControlCreatedHandler(dockingManager_TabControlCreated);
            ((CollectionWithEvents)c.DockingManager.Contents).Inserted += new CollectionChange(Contents_Inserted);
            c.DockingManager.ContentAutoHideClosed += new DockingManager.ContentHandler(DockingManager_ContentAutoHideClosed);
            c.DockingManager.ContentHidden += new DockingManager.ContentHandler(DockingManager_ContentHidden);
            dockingManager.TabControlCreated += new DockingManager.TabControlCreatedHandler(dockingManager_TabControlCreated);
			// The content is sized from the main form, leaving 300 pixels of width for the other
			// panes.
			c.DisplaySize = new Size(this.Width - 300, this.Height);

			// The content is first docked on the left; below it is either moved into the existing
			// wform or gets its own top-docked window.
			dockingManager.AddContentWithState(c, State.DockLeft);

			// A window counts as usable only while it still shows a content; once all its contents
			// are gone, a new top-docked window replaces it.
			if (wform != null && wform.CurrentContent != null)
			{
                if (_existformbycode.Contains(ItemName))
                {
                    dockingManager.AddContentToWindowContent(c, wform);
                   
                    _existformbycode.Add(name);
                }
                else
                {
                    dockingManager.AddContentToWindowContent(c, wform);
                   
                    _existformbycode.Add(name);
                }
            }
			else
			{
				// Create the window to hold the document
				wform = dockingManager.AddContentWithState(c, State.DockTop);
                  
                _existformbycode.Add(name);
			}

            // Brings the new content to the front so it is the visible tab.
            c.BringToFront();
		}

        /// <summary>
        /// Passes the code of the hidden content to unLockEmrSub. The control is tried as
        /// frmdesign, then as frmdesignRep, then by its control Name. A failed as-cast gives null,
        /// so reading KCode throws and the catch moves on to the next kind. An empty code skips the
        /// call, and if all three attempts throw, the handler returns without doing anything.
        /// </summary>
        void DockingManager_ContentHidden(Content c, EventArgs cea)
        {
            try
            {
                frmdesign frm = c.Control as frmdesign;
                string code = frm.KCode;

                if (code != "")
                {
                    DAO.NurEmrMaintainDAO.unLockEmrSub(code);
                }
            }
            catch 
            {
                try
                {
                    frmdesignRep frmrep = c.Control as frmdesignRep;
                    string code = frmrep.KCode;

                    if (code != "")
                    {
                        DAO.NurEmrMaintainDAO.unLockEmrSub(code);
                    }
                }
                catch
                {
                    try
                    {
                        // Last fallback: the control's Name is used as the code.
                        string code = c.Control.Name;

                        if (code != "")
                        {
                            DAO.NurEmrMaintainDAO.unLockEmrSub(code);
                        }
                    }
                    catch
                    {
                        return;
                    }
                    
                }
            }
        }

        /// <summary>
        /// An auto-hidden content that is closed goes through the same unlock path as a hidden one.
        /// </summary>
        void DockingManager_ContentAutoHideClosed(Content c, EventArgs cea)
        {
            DockingManager_ContentHidden(c,  cea);
        }

        void dockingManager_TabControlCreated(Crownwood.DotNetMagic.Controls.TabControl tabControl)
        {
            
        }

        /// <summary>
        /// Keeps the first title seen for each insert index in ContentHt. A later content inserted
        /// at an index already present is not recorded, so the table holds titles by position, not
        /// every content.
        /// </summary>
        void Contents_Inserted(int index, object value)
        {
            // Only Content objects are expected in this collection; anything else makes the cast
            // throw.
            Content c = (Content)value;

            if (!ContentHt.Contains(index))
            {
                ContentHt.Add(index, c.Title);
            }
        }

        private void frm_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
           
        }

		private void frm_ControlAdded(object sender, System.Windows.Forms.ControlEventArgs e)
		{
            
		}

		/// <summary>
		/// Opens a design form like CreateDesignFormCS, but without event hooks and without
		/// recording a name. If wform is showing a content and ItemName is already in
		/// _existformbycode, the new content is hidden and the method returns, so the same item is
		/// not opened twice.
		/// </summary>
		private void CreateDesignForm(Form frm, string title)
		{
			if ( _exampleForms == null )
			{
				_exampleForms = new System.Collections.ArrayList();
			}

			_exampleForms.Add(frm);

			frm.AutoScroll = true;

			// Create the new content object and set it visible initially
			Content c = dockingManager.Contents.Add(frm, title + count, imageList, (count++) % 1);
			c.DisplaySize = new Size(this.Width - 300, this.Height);
			// As in CreateDesignFormCS, the content is docked left first and then either moved
			// into wform or given a new top window.
			dockingManager.AddContentWithState(c, State.DockLeft);
            
            if (wform != null && wform.CurrentContent != null )
			{
                if (_existformbycode.Contains(ItemName))
                {
                    // The content has already been added to the docking manager, so it is hidden
                    // rather than left docked on the left.
                    dockingManager. HideContent(c);
                    return;
                }
                else
                {
                    dockingManager.AddContentToWindowContent(c, wform);
                }
			}
			else
			{
				// Create the window to hold the document
				wform = dockingManager.AddContentWithState(c, State.DockTop);
			}
            
          c.BringToFront();
		}

        /// <summary>
        /// Opens a report form in its own shared window, wcReport, which is separate from the
        /// design window wform. The first report creates that window docked on top, and later
        /// reports become tabs in it. Unlike the design methods, AutoScroll is not set here.
        /// </summary>
        private void CreateDesignReport(Form frm, string title)
        {
            if (_exampleForms == null)
            {
                _exampleForms = new System.Collections.ArrayList();
            }

            _exampleForms.Add(frm);

            // Create the new content object and set it visible initially
            Content c = dockingManager.Contents.Add(frm, title + count, imageList, (count++) % 1);
            
            c.DisplaySize = new Size(this.Width - 300, this.Height);
            dockingManager.AddContentWithState(c, State.DockLeft);

            if (wcReport != null && wcReport.CurrentContent != null)
            {
                dockingManager.AddContentToWindowContent(c, wcReport);
            }
            else
            {
                // Create the window to hold the document
                wcReport = dockingManager.AddContentWithState(c, State.DockTop);
            }

            c.BringToFront();
        }

		/// <summary>
		/// Opens an item form in the shared left window wsubitm. The form must be a frmitm, because
		/// the cast reads its ItmName into the content Tag. If the content shown in wsubitm already
		/// has the same tag, the method returns before adding the new content to the window.
		/// </summary>
		private void CreateForm(Form frm, string title)
		{
            if (_exampleForms == null)
            {
                _exampleForms = new System.Collections.ArrayList();
            }

            _exampleForms.Add(frm);

            frm.AutoScroll = true;
            // Fill docking makes the form take up the whole content area. The 600 x 600 size below
            // is only the content's initial display size.
            frm.Dock = DockStyle.Fill;
            // Create the new content object and set it visible initially
            Content c = dockingManager.Contents.Add(frm, title + count, imageList, (count++) % 1);
            c.DisplaySize = new Size(600, 600);

            frmitm frmi = (frmitm)frm;
            c.Tag = frmi.ItmName;
            if (wsubitm != null && wsubitm.CurrentContent != null)
            {
                // Tags are compared as strings: an ItmName equal to the shown content's tag counts
                // as the same item.
                if ((wsubitm.CurrentContent.Tag).ToString() == (c.Tag).ToString())
                    { return;
                     }
                dockingManager.AddContentToWindowContent(c, wsubitm);
            }
            else
            {
                // The first item form creates wsubitm docked on the left; it is not docked on top
                // like the design and report windows.
                wsubitm = dockingManager.AddContentWithState(c, State.DockLeft);
            }
           
            c.BringToFront();
		}
		
		/// <summary>
		/// Both menu items focus the same knowledge-base tree.
		/// </summary>
		private void toolStripMenuItem1_Click(object sender, EventArgs e)
		{
			GetFocusTree("KnowledgeStock");
		}
		
		private void toolStripMenuItem2_Click(object sender, EventArgs e)
		{
			GetFocusTree("KnowledgeStock");
		}
		
		private void ExitMenuItem_Click(object sender, EventArgs e)
		{
			// Closing the main window runs frmMain_FormClosed, which releases the locks and exits.
			this.Close();
		}


		/// <summary>
		/// Copies a tree control branch into XML under xpnod, depth first. Each tree node becomes
		/// an element named by its Key, so each key must be a valid XML element name. The node's
		/// Text becomes Title, and a non-empty Tooltip becomes RelName. Version and folder nodes
		/// are also recorded in verdateha and foldnameha, keyed by node key.
		/// </summary>
		private void ExportXml(XmlNode xpnod,NodeCollection trnods, XmlDocument xdoc)
		{
            foreach (Node trno in trnods)
			{
				XmlNode xmlnode = xdoc.CreateElement("", trno.Key.ToString(), "");
				XmlAttribute attr = xdoc.CreateAttribute("Title");
				attr.Value = trno.Text;
				xmlnode.Attributes.Append(attr);

                if (trno.Tooltip != "")
				{
					attr = xdoc.CreateAttribute("RelName");
                    attr.Value = trno.Tooltip;
					xmlnode.Attributes.Append(attr);
				}
                // For keys containing "ver", the text after the first '-' is the date, e.g. text
                // "Form-A-B" splits into three parts and gives "A". Text without '-' gets no Date
                // attribute. Only the first date seen per key is kept in verdateha.
                if (trno.Key.ToString().IndexOf("ver") != -1)
				{
                    string[] parts = trno.Text.Split('-');
					if (parts.Length > 1)
					{
						attr = xdoc.CreateAttribute("Date");
						attr.Value = parts[1];
						xmlnode.Attributes.Append(attr);

                        if (!verdateha.Contains(trno.Key.ToString()))
						{
                            verdateha.Add(trno.Key.ToString(), parts[1]);
						}
					}
				}
                if (trno.Key.ToString().IndexOf("fold") != -1)
				{
                    if (!foldnameha.Contains(trno.Key.ToString()))
					{
                        foldnameha.Add(trno.Key.ToString(), trno.Text);
					}
				}

				
				// The element is attached before recursing, so children are appended under an
				// element already in the document.
				xpnod.AppendChild(xmlnode);
				if (trno.Nodes.Count !=0)
				{
                    ExportXml(xmlnode, trno.Nodes, xdoc);
				}
			}
		}

        /// <summary>
        /// Adds a folder to the template tree in the current wc content. After the dialog it waits
        /// for the tree's server lock, takes it and reloads the tree XML from the server. It then
        /// adds the node, saves, releases the lock and rebuilds the tree control, keeping the
        /// focused key.
        /// </summary>
        private void menuaddnod_Click(object sender, EventArgs e)
        {//列表项操作：添加目录
            TreeControl tc = (TreeControl)wc.CurrentContent.Control;
            frmfolditm frm = new frmfolditm();
            XmlDocument tmpxdoc = new XmlDocument();
            // The tree control's Name selects both the cached document and, below, the server key
            // and the root title.
            if (tc.Name == "WinTmp")
            {
                tmpxdoc = xmdoc;
            }
            if (tc.Name == "PrnReport")
            {
                tmpxdoc = xmprndoc;
            }
            if (tc.Name == "KnowledgeStock")
            {
                tmpxdoc = doc;
            }
            Comm.formset(frm);
            DialogResult dr = frm.ShowDialog();

            if (dr == DialogResult.OK)
            {
                float seconds;
                float seconds1;
                float seconds2;
                float waitRatio;
                DateTime dt = System.DateTime.Now;
                // Time is taken as seconds since midnight, e.g. 10:05:30 gives 36000 + 300 + 30 =
                // 36330.
                seconds = dt.Hour * 3600 + System.DateTime.Now.Minute * 60 + System.DateTime.Now.Second;
                string state = "1";
                // Polls the lock state until it reads other than "1". Each time a locked poll runs
                // after the wait check, the user may force the lock to "0", which ends the loop on
                // the next poll.
                do
                {
                    state = NurEmrMaintainDAO.getlockstate(tc.Name);
                    DateTime dt1 = System.DateTime.Now;
                    seconds1 = dt1.Hour * 3600 + System.DateTime.Now.Minute * 60 + System.DateTime.Now.Second;

                    seconds2 = seconds1 - seconds;
                    // Since this is a float division, waitRatio is above zero once any whole second
                    // has passed, assuming waitime is positive. From then on the prompt can come up
                    // on every poll.
                    waitRatio = seconds2 / waitime;
                    if (state == "1" && waitRatio > 0)
                    {
                        if (System.Windows.Forms.MessageBox.Show("已经等待" + seconds2 + "秒，是否强制解锁?",
                               "再确认一下", MessageBoxButtons.OKCancel, MessageBoxIcon.Question,
                               MessageBoxDefaultButton.Button2) == DialogResult.OK)
                        {
                            NurEmrMaintainDAO.LockNurEmr(tc.Name, "0");
                        }
                    }
                } while (state == "1");

                // Takes the lock for this tree before reading and changing its XML.
                NurEmrMaintainDAO.LockNurEmr(tc.Name, "1");

                // The focused key is kept so the rebuilt tree can refocus the same node.
                String focusstr = tc.FocusNode.Key.ToString();
                try
                {
                    string tmpxml = NurEmrMaintainDAO.GetGenStream(tc.Name);
                    tmpxdoc = new XmlDocument();
                    tmpxdoc.LoadXml(tmpxml);
                }
                catch (Exception)
                {
                    System.Windows.Forms.MessageBox.Show("获取：" + tc.Name + "模板信息出错");
                    // On a failed load or parse the lock taken above is released before returning.
                    NurEmrMaintainDAO.LockNurEmr(tc.Name, "0");
                    return;
                }
                // Save first and release the lock after, so no one else can load the tree while it
                // is only half written; the lock is released as well when the edit or the save throws.
                try
                {
                    newItem("fold", tc, 3, tmpxdoc);
                    Saveml(tc.Name, tmpxdoc.OuterXml);
                }
                finally
                {
                    NurEmrMaintainDAO.LockNurEmr(tc.Name, "0");
                }
                // The root title shown for each of the three trees; any other tree name gets an
                // empty title.
                string ttname = "";
                if (tc.Name == "WinTmp") { ttname = "界面模板"; }
                if (tc.Name == "KnowledgeStock") { ttname = "知识库"; }
                if (tc.Name == "PrnReport") { ttname = "打印模板"; }

                tc.Nodes.Clear();
                // A fresh root node with key "NOD" and image 3 is built before addnod2 rebuilds
                // the tree from the saved XML.
                CurrNode = new Node();
                CurrNode.Key = "NOD";
                CurrNode.Text = ttname;
                CurrNode.Image = imageList.Images[3];
                CurrNode.ImageIndex = 3;
                i = 0;
                addnod2(tmpxdoc["ROOT"]["NOD"], tc, ref focusstr);

                tc.Expand();
            }
        }

        /// <summary>
        /// 保存目录信息
        /// </summary>
        /// <param name="name"></param>
        /// <param name="xmlstr"></param>
        private void Saveml(string name, string xmlstr)
        {
            if (xmlstr != "")
            {
                if ((xmlstr.IndexOf("fold") == -1) && (xmlstr.IndexOf("ver") == -1) && (xmlstr.IndexOf("itm") == -1))
                {
                    System.Windows.Forms.MessageBox.Show("空白目录不允许保存：" + xmlstr);
                    return;
                }
                DataComm.SaveEmrMian(name, xmlstr);
                string newstr = "";
                foreach (DictionaryEntry de in foldnameha)
                {
                    string key, value;
                    key = de.Key.ToString();
                    value = de.Value.ToString();
                    newstr = newstr + "|" + key + "^" + value;
                }

                string verstr = "";
                foreach (DictionaryEntry de in verdateha)
                {
                    string key, value;
                    key = de.Key.ToString();
                    value = de.Value.ToString();
                    verstr = verstr + "|" + key + "^" + value;
                }
            }
        }
 
        /// <summary>
        /// Adds a node under the focused node of tc without touching the server. The key is the
        /// parent key, or typ when the focus is the root "NOD", followed by child count + 1. Item
        /// keys swap "fold" for "itm", e.g. focus "fold2" with two children and typ "itm" gives
        /// "itm23". If that key already exists in xmdoc, the number goes up until it is free, e.g.
        /// "itm24".
        /// </summary>
        private void newItem1(string typ, TreeControl tc, int imgindex, bool flag)
        {//列表项操作：添加目录
           
            Node node = new Node();
            string pname = "";
            if ((tc.FocusNode.Key).ToString() == "NOD")
            {
                pname = typ;
            }
            else
            {
                pname = (tc.FocusNode.Key).ToString();
            }
            if (typ == "itm")
            {
                pname = pname.Replace("fold", "itm");
            }

            
            String ncode = Convert.ToString((tc.FocusNode.Nodes).Count +1 );

            String nodname = pname + ncode;
            
            XmlNode nod = findNode(pname + ncode, xmdoc["ROOT"]);
            if (nod != null)
            {
                XmlNode sacnnod = null;
                int num = Convert.ToInt32(ncode);
                do
                {
                    num = num + 1;
                    nodname = pname + num.ToString();
                    sacnnod = findNode(nodname, xmdoc["ROOT"]);
                } while (sacnnod != null);
            }

            node.Key = nodname;
            node.Text = ItemName;
            if (ItemCode != "")
            {
                // The tooltip is what ExportXml writes as RelName. With flag set it is qualified
                // by the tree name, e.g. "WinTmp.code".
                node.Tooltip = ItemCode;
                if (flag)
                {
                    node.Tooltip = tc.Name + "." + ItemCode;
                }
            }
            node.Image = imageList.Images[imgindex];
            node.ImageIndex = imgindex;
            tc.FocusNode.Nodes.Add(node);
            node.Select();
        }
        /// <summary>
        /// Rebuilds the tree in the current wcsub content from the XML that GetTreeData returns for
        /// treename. With no data, or a root NOD without children, only the bare root node titled
        /// title is shown.
        /// </summary>
        private void InitiTree(string treename, string title)
        {
            TreeControl tc = (TreeControl)wcsub.CurrentContent.Control;
            tc.Nodes.Clear();
            tc.ContextMenuStrip = contextMenuStrip2;
            i = 0;
            CurrNode = new Node();
            CurrNode.Key = "NOD";
            CurrNode.Text = title;
            CurrNode.Image = imageList.Images[3];
            CurrNode.ImageIndex = 3;
            // This local document shadows the form's xmdoc field, so the field is not changed
            // here.
            XmlDocument xmdoc = new XmlDocument();
            string xmlstr = GetTreeData(treename, "NurEmr.NurEmrSub");
            if (xmlstr == "" || xmlstr == null)
            {
                if (tc.Nodes.Count == 0)
                {
                    tc.Nodes.Add(CurrNode);
                }
                return;
            }

            xmdoc.LoadXml(xmlstr);
            if (xmdoc["ROOT"]["NOD"] != null  && (xmdoc["ROOT"]["NOD"]).ChildNodes.Count == 0)
            {
                    if (tc.Nodes.Count == 0)
                    {
                        tc.Nodes.Add(CurrNode);
                    }
                    return;
                }
            
            // addnod fills the tree from the NOD element's children, and Expand then opens the
            // first level.
            addnod(xmdoc["ROOT"]["NOD"], tc);

            tc.Expand();
        }
        /// <summary>
        /// Same as InitiTree, but flag "Y" expands every level; any other flag opens only the
        /// first.
        /// </summary>
        private void InitiTreeExp(string treename, string title, string flag)
        {
            TreeControl tc = (TreeControl)wcsub.CurrentContent.Control;
            tc.Nodes.Clear();
            tc.ContextMenuStrip = contextMenuStrip2;
            i = 0;
            CurrNode = new Node();
            CurrNode.Key = "NOD";
            CurrNode.Text = title;
            CurrNode.Image = imageList.Images[3];
            CurrNode.ImageIndex = 3;
            XmlDocument xmdoc = new XmlDocument();
            string xmlstr = GetTreeData(treename, "NurEmr.NurEmrSub");
            if (xmlstr == "" || xmlstr == null)
            {
                if (tc.Nodes.Count == 0)
                {
                    tc.Nodes.Add(CurrNode);
                }
                return;
            }

            xmdoc.LoadXml(xmlstr);
            if (xmdoc["ROOT"]["NOD"] != null && (xmdoc["ROOT"]["NOD"]).ChildNodes.Count == 0)
            {
                if (tc.Nodes.Count == 0)
                {
                    tc.Nodes.Add(CurrNode);
                }
                return;
            }

            addnod(xmdoc["ROOT"]["NOD"], tc);

            if (flag == "Y")
            {
                tc.ExpandAll();
            }
            else
            {
                tc.Expand();
            }
        }
        /// <summary>
        /// Rebuilds the wcsub tree from an XML document already in memory instead of fetching it.
        /// fcname is handed to addnod2 by reference as the key to focus. The document must contain
        /// ROOT/NOD, because that child count is read without a null check.
        /// </summary>
        private void InitiTree2(string title, XmlDocument xmdoc,string fcname)
        {
            TreeControl tc = (TreeControl)wcsub.CurrentContent.Control;
            tc.Nodes.Clear();
            tc.ContextMenuStrip = contextMenuStrip2;
            i = 0;
            CurrNode = new Node();
            CurrNode.Key = "NOD";
            CurrNode.Text = title;
            CurrNode.Image = imageList.Images[3];
            CurrNode.ImageIndex = 3;
            string xmlstr = xmdoc.OuterXml;
            if (xmlstr == "" || xmlstr == null)
            {
                if (tc.Nodes.Count == 0)
                {
                    tc.Nodes.Add(CurrNode);
                }
                return;
            }
            if (xmdoc["ROOT"]["NOD"].ChildNodes.Count == 0)
            {
                if (tc.Nodes.Count == 0)
                {
                    tc.Nodes.Add(CurrNode);
                }
                return;
            }

            addnod2(xmdoc["ROOT"]["NOD"], tc,ref fcname);

            tc.Expand();
        }

        /// <summary>
        /// Like InitiTree, but it clears the focused node's children before the tree and builds
        /// with addnodwithdel. It then expands every level. tc must have a focus node, since its
        /// children are cleared first.
        /// </summary>
        private void InitiTreewithdel(string treename, string title)
        {
            TreeControl tc = (TreeControl)wcsub.CurrentContent.Control;
            tc.ContextMenuStrip = contextMenuStrip2;
            tc.FocusNode.Nodes.Clear();
            tc.Nodes.Clear();
            i = 0;
            CurrNode = new Node();
            CurrNode.Key = "NOD";
            CurrNode.Text = title;
            CurrNode.Image = imageList.Images[3];
            CurrNode.ImageIndex = 3;
            XmlDocument xmdoc = new XmlDocument();
            string xmlstr = GetTreeData(treename, "NurEmr.NurEmrSub");
            if (xmlstr == "" || xmlstr == null)
            {
                if (tc.Nodes.Count == 0)
                {
                    tc.Nodes.Add(CurrNode);
                }
                return;
            }

            xmdoc.LoadXml(xmlstr);
            if (xmdoc["ROOT"]["NOD"] != null && (xmdoc["ROOT"]["NOD"]).ChildNodes.Count == 0)
            {
                if (tc.Nodes.Count == 0)
                {
                    tc.Nodes.Add(CurrNode);
                }
                return;
            }

            addnodwithdel(xmdoc["ROOT"]["NOD"], tc, "1");

            tc.ExpandAll();
        }

        /// <summary>
        /// Walks all XML nodes depth first, looking for "itm" elements whose RelName matches code.
        /// A qualified RelName such as "Sub.itm3" is compared by the part after the first '.',
        /// "itm3"; an unqualified one is compared whole. A match overwrites code with "Y" as the
        /// found flag, and later nodes are then compared against "Y".
        /// </summary>
        private void xhxml(XmlNode xml,ref string code)
        {
            foreach (XmlNode node in xml)
            {
                if (node.ChildNodes.Count > 0)
                {
                    xhxml(node, ref code);
                }

                if ((node.Name).IndexOf("itm") > -1)
                {
                    if (node.Attributes["RelName"] != null)
                    {
                        string realcode = node.Attributes["RelName"].Value;
                        string[] realcodem = realcode.Split('.');
                        if (realcodem.Length > 1)
                        {
                            if (realcodem[1] == code)
                            {
                                code = "Y";
                            }
                        }
                        else
                        {
                            if (realcode == code)
                            {
                                code = "Y";
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns 1 when any item in the document carries the key code, else 0. A code of "Y"
        /// always returns 1, because "Y" is also the found flag.
        /// </summary>
        private int ifhaveinnod(XmlDocument xmldoc, string code)
        {
            int hv = 0;
            xhxml(xmldoc, ref code);

            if (code == "Y")
            { hv = 1; }


            return hv;
        }
        private void MenuAddFold_Click(object sender, EventArgs e)
        {
            newSubItm("fold");
        }
        /// <summary>
        /// Depth-first search for the first child whose RelName equals nodname. A match found in a
        /// subtree ends the loop at the next child, or at the final return if it was the last
        /// child. Returns null for a null start node or when nothing matches.
        /// </summary>
        public static XmlNode findNodezsk(string nodname, XmlNode xnod)
        {
            XmlNode sacnnod = null;
            if (xnod == null)
            {
                return sacnnod;
            }
            else
            {
                foreach (XmlNode child in xnod.ChildNodes)
                {
                    if (sacnnod != null)
                    {
                        return sacnnod;
                    }
                    else if (child.Attributes["RelName"] != null && child.Attributes["RelName"].Value == nodname)
                    {
                        sacnnod = child;
                        return sacnnod;
                    }
                    else if (child.ChildNodes.Count != 0)
                    {
                        sacnnod = findNodezsk(nodname, child);
                    }
                }
            }
            return sacnnod;
        }
        /// <summary>
        /// Adds a folder or item to the knowledge tree in wcsub. After the dialog it waits for the
        /// tree's server lock, takes it and loads the tree XML. It refuses a duplicate ItemCode,
        /// picks a free key, builds the node with makewsubxml and saves. It then releases the lock,
        /// rebuilds the tree, and for an item opens the knowledge editor.
        /// </summary>
        private void newSubItm(string type)
        {
            //列表项操作：添加条目或章节
            TreeControl tc = (TreeControl)wcsub.CurrentContent.Control;
            Node node = new Node();
            string pname = "";
            if ((tc.FocusNode.Key).ToString() == "NOD") 
            {
                pname = type; 
            }
            else
            {
                pname = (tc.FocusNode.Key).ToString() ;
            }
            if (type == "itm") 
            { 
                pname = type; 
            }
            // The control's Name is the server key of this tree and its Text the tree's title.
            string ifsub =  wcsub.CurrentContent.Control.Name ;
            string title = wcsub.CurrentContent.Control.Text;
            frmNewItm frm = new frmNewItm();
            Comm.formset(frm);
            frm.typ = "Know";
            frm.ifsub = ifsub;
            
            DialogResult dr = frm.ShowDialog();

            if (dr == DialogResult.OK)
            {
                XmlDocument xmdoc = new XmlDocument();
                float seconds;
                float seconds1;
                float seconds2;
                int waitRatio;
                DateTime dt = System.DateTime.Now;
                seconds = dt.Hour * 3600 + System.DateTime.Now.Minute * 60 + System.DateTime.Now.Second;
                string state = "1";
                do
                {
                    state = NurEmrMaintainDAO.getlockstate(ifsub);
                    DateTime dt1 = System.DateTime.Now;
                    seconds1 = dt1.Hour * 3600 + System.DateTime.Now.Minute * 60 + System.DateTime.Now.Second;

                    seconds2 = seconds1 - seconds;
                    // Convert.ToInt32 rounds half to even, so with waitime 10 the ratio is 0 at 5
                    // seconds (0.5) and 1 from 6 seconds (0.6). The force-unlock prompt can come
                    // up only from then on.
                    waitRatio = Convert.ToInt32(seconds2 / waitime);
                    if (state == "1" && waitRatio > 0)
                    {
                        if (System.Windows.Forms.MessageBox.Show("已经等待" + seconds2 + "秒，是否强制解锁?",
                               "再确认一下", MessageBoxButtons.OKCancel, MessageBoxIcon.Question,
                               MessageBoxDefaultButton.Button2) == DialogResult.OK)
                        {
                            NurEmrMaintainDAO.LockNurEmr(ifsub, "0");
                        }
                    }
                } while (state == "1");

                NurEmrMaintainDAO.LockNurEmr(ifsub, "1");
                try
                {
                    string tmpxml = NurEmrMaintainDAO.GetKStream(ifsub);

                    if (tmpxml != "" && tmpxml != null)
                    {
                        xmdoc.LoadXml(tmpxml);
                        // An ItemCode already used by an item in this tree stops the add and
                        // releases the lock.
                        int haveinnod = ifhaveinnod(xmdoc, ItemCode);
                        if (haveinnod == 1)
                        {
                            MessageBox.Show("关键字有重复，请更换！");
                            NurEmrMaintainDAO.LockNurEmr(ifsub, "0");
                            return;
                        }
                    }
                }
                catch (Exception)
                {
                    System.Windows.Forms.MessageBox.Show("获取：" + title + "(" + ifsub + ")" + "模板信息出错");
                    NurEmrMaintainDAO.LockNurEmr(ifsub, "0");
                    return;
                }

                pname = (tc.FocusNode.Key).ToString();
                // The new number is one past the larger of the tree child count and the XML child
                // count, so a key dropped from the tree view is not reused.
                String ncode = Convert.ToString((tc.FocusNode.Nodes).Count + 1);
                XmlNode nod = findNode(pname, xmdoc["ROOT"]);
                if (nod != null && nod.ChildNodes.Count > (tc.FocusNode.Nodes).Count)
                {
                    ncode = Convert.ToString(nod.ChildNodes.Count + 1);
                }

                string prtnodnames = "";

                // Builds the key path from the focus upward and prepends the root key. Focus
                // "fold12" under "fold1" under root "NOD" gives "fold12fold1" after the loop, then
                // "NODfold12fold1". The condition after the loop always holds once the loop ends.
                Node prtnod = tc.FocusNode;
                while (prtnod.Parent != null)
                {
                    if (prtnodnames == "")
                    {
                        prtnodnames = prtnod.Key.ToString();
                    }
                    else
                    {
                        prtnodnames = prtnodnames + prtnod.Key.ToString();
                    }
                    prtnod = prtnod.Parent;
                }
                if (prtnod.Parent == null)
                {
                    prtnodnames = prtnod.Key.ToString() + prtnodnames;
                }
                // E.g. path "NODfold12fold1", type "itm" and ncode "3" give "NODfold12fold1itm3".
                // If ifsub + "." + that name is already a RelName, the number goes up until it is
                // free.
                string codename = prtnodnames + type + ncode;
                XmlNode takennod = findNodezsk(ifsub + "." + codename, xmdoc["ROOT"]);
                if (takennod != null)
                {
                    XmlNode sacnnod = null;
                    int num = Convert.ToInt32(ncode);
                    do
                    {
                        num = num + 1;
                        codename = prtnodnames + type + num.ToString();
                        sacnnod = findNodezsk(ifsub + "." + codename, xmdoc["ROOT"]);
                    } while (sacnnod != null);
                }
                // The lock is released even when building the node or the save throws.
                try
                {
                    makewsubxml((tc.FocusNode.Key).ToString(), ItemName, ifsub, codename, xmdoc, type, title, ref pname);

                    // The save key joins ifsub, the title and "N" with the separator "#*^#*^".
                    string tmpifsub = ifsub + "#*^#*^#*^" + title + "#*^#*^N";
                    DataComm.SaveEmrSub(tmpifsub, xmdoc.OuterXml);
                }
                finally
                {
                    NurEmrMaintainDAO.LockNurEmr(ifsub, "0");
                }
                // pname is passed by reference into makewsubxml and is then used as the key to
                // focus when the tree is rebuilt.
                InitiTree2(title, xmdoc, pname);
                if (type == "itm")
                {
                    // A new item opens the knowledge editor at a fixed screen position, given the
                    // qualified code and the item name.
                    frmknowledge frmk = new frmknowledge();
                    frmk.CodeName = ifsub + "." + codename;
                    frmk.CodeText = ItemName;
                
                    Comm.formset(frmk);
                    frmk.X = 305;
                    frmk.Y = 90;
                    frmk.ShowDialog();
                }
            }
        }
        /// <summary>
        /// Adds an item under the focused node of the knowledge tree.
        /// </summary>
        private void MenuAddSubItm_Click(object sender, EventArgs e)
        {
            newSubItm("itm");
        }
	}
}

/*
 * Provides the main window of a maintenance tool that shows XML-backed trees for a knowledge base
 * and interface templates in docked panels, and lets the user rearrange those trees by drag and
 * drop. The loaders fetch an XML string through NurEmrMaintainDAO.GetGenStream, parse it into
 * xmdoc, fill a TreeControl and may call Save() when iffoldbacked returns "0". Drop handlers
 * record each move on the server through DataComm.getData. Panels share the docking windows wc
 * (top or right) and wcsub (left) and the count field used in tab titles. Two orders matter:
 * tc_NodeDrag must set CurrDragNode before a drop is handled, and the ItemName field must be
 * cleared before each getParentStr call because that method only appends to it.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Reflection;
using System.Xml;

using System.Windows.Forms;

using SourceGrid;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Forms;
using Crownwood.DotNetMagic.Docking;
using Crownwood.DotNetMagic.Common;
using NurEmrMaintain.DAO;

namespace NurEmrMaintain
{
	/// <summary>
	/// Summary description for frmMain.
	/// </summary>
	public partial class frmMain : DotNetMagicForm
	{
		/// <summary>
		/// Lays out every content on toolStripContainer1.ContentPanel; all create methods add their
		/// panels through this single instance.
		/// </summary>
		private DockingManager dockingManager;
        string showdelflag = "1";
        ArrayList OpenedEmrCodes = new ArrayList();
        public float waitime = 20;
        /// <summary>
        /// Writes only to the first status strip item, so statusStrip1 must contain at least one
        /// item or indexing throws.
        /// </summary>
        public void setSatusStrip(string val)
        {
            this.statusStrip1.Items[0].Text = val;
        }
		/// <summary>
		/// Docked window shared by example forms (docked top) and main trees (docked right); new
		/// contents are added as tabs to it while it still shows a content, otherwise a new docked
		/// window replaces it.
		/// </summary>
		private WindowContent wc;
		/// <summary>
		/// Left-docked window that holds knowledge subtrees opened by creatknow; it is null until
		/// the first one is created.
		/// </summary>
		private WindowContent wcsub;
        private WindowContent wsubitm;
		private WindowContent wform;
        private WindowContent wcReport;
		/// <summary>
		/// Running counter appended to tab titles and used for image indexes; each content created
		/// increases it by one.
		/// </summary>
		private int count;
		/// <summary>
		/// Reset to 0 by each tree loader before the tree is rebuilt.
		/// </summary>
		private int i;

		string IPText = "";

		/// <summary>
		/// Reloaded from the server string by each loader, so it holds whichever tree was loaded
		/// last.
		/// </summary>
		public System.Xml.XmlDocument xmdoc=new System.Xml.XmlDocument();

        public System.Xml.XmlDocument xmprndoc=new System.Xml.XmlDocument();
		/// <summary>
		/// 子节点随数量多少而变化
		/// </summary>
        public System.Xml.XmlDocument doc=new System.Xml.XmlDocument();
		
        //添加的节点及key
        Hashtable FileHt = new Hashtable();
        //添加的儿子节点的父键
        Hashtable NodH = new Hashtable();
		/// <summary>
		/// 保存界面内容
		/// </summary>
        Hashtable ContentHt = new Hashtable();
        public Crownwood.DotNetMagic.Controls.Node CurrNode;
        public Crownwood.DotNetMagic.Controls.Node treeNodes;
        public Crownwood.DotNetMagic.Controls.Node treenod1;
		/// <summary>
		/// Searched by GetFocusTree; it is cleared each time a tree content is created.
		/// </summary>
		ArrayList _treeControls;
		//form creatre
		ArrayList _exampleForms;
		/// <summary>
		/// Names of tree contents already created by CreateTreeControlContent; a name listed here
		/// makes that method return null, so reloaders remove the name first.
		/// </summary>
		ArrayList _existformbycode;
		ArrayList _ifexist;

        Hashtable foldnameha = new Hashtable();
        Hashtable verdateha = new Hashtable();
		//保存拖出来的节点
        Crownwood.DotNetMagic.Controls.Node CurrDragNode;
		//拖拽0异常，1正常
		public int errorflag;


		public frmMain()
		{
			InitializeComponent();
			// Needs toolStripContainer1, so it can only be created after InitializeComponent has
			// built the controls.
			dockingManager = new DockingManager(toolStripContainer1.ContentPanel, VisualStyle.IDE2005);
		}
		
		#region render
		
		//渲染系统窗体
		void InitializeContent(Content c)
		{
			// Hides the caption and starts the content at the size of the whole form; callers may
			// then change the size.
			c.CaptionBar = false;
			c.HideButton = false;
			c.DisplaySize = new Size(this.Width, this.Height);
		}
		
		//生成例子form
		void CreateExampleFormContent(string formname,string head)
		{
			string form;
			string type;

			// Accepts "TypeName" or "TypeName|UserType"; for "A.FormX|2" the form type is
			// "A.FormX" and type is "2", while a name without '|' leaves type empty.
			if( formname.IndexOf('|') == -1)
			{
				form = formname;
				type = "";
			}
			else
			{
				string[] strArr = formname.Split( '|');
				form = strArr[0];
				type = strArr[1];
			}
			// Rewrites the namespace text before lookup, so a type name containing "NurseManager"
			// is looked up under "HospitalMg" instead.
			form = form.Replace("NurseManager","HospitalMg");
			Type t = Type.GetType( form);
			// Creates the form through its public parameterless constructor; Type.GetType only
			// finds types in this assembly or in mscorlib unless the name is assembly-qualified.
			object o = Activator.CreateInstance( t);
			Form f = (Form)o;
			if( type != "")
			{
				// Sets the UserTyp field through reflection, public or not, only when a type was
				// given; forms without that field get no value.
				FieldInfo fieldInfo = t.GetField("UserTyp", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance );
				if(fieldInfo != null)
					fieldInfo.SetValue(o, type);
			}
			if(_exampleForms == null)
				_exampleForms = new ArrayList();
			_exampleForms.Add(f);

			f.AutoScroll = true;

			// Title and image index both use the count before it increases, so with count 3 the
			// title is head + "3" and count becomes 4.
			Content c = dockingManager.Contents.Add(f, head+count,imageList, (count++)%1);
			InitializeContent(c);
			// Replaces the size from InitializeContent with a width 50 pixels narrower than the
			// main form.
			c.DisplaySize = new Size(base.Width - 50, base.Height);

			// Adds the form as a tab while wc still shows a content; otherwise it creates a new
			// top-docked window and makes it the new wc.
			if( wc != null && wc.CurrentContent != null)
				dockingManager.AddContentToWindowContent(c, wc);
			else
				wc = dockingManager.AddContentWithState(c, State.DockTop);

			c.BringToFront();
		}

        void CreateTree(string name,string text)
        {
            Content c = CreateTreeControlContent(name,text);
            // A null content means a tree with this name already exists, so nothing is docked
            // again.
            if (c == null) return;
            if (wc != null && wc.CurrentContent != null)
                dockingManager.AddContentToWindowContent(c, wc);
            else
                wc = dockingManager.AddContentWithState(c, State.DockRight);
            c.BringToFront();
        }

		//tree render
        Content CreateTreeControlContent(string name,string text)
		{
            TreeControl tc = new TreeControl();
            tc.Name = name;
            tc.Text = text;
			
			// Required for DragEnter, DragOver and DragDrop to fire on this tree.
			tc.AllowDrop = true;

            tc.DoubleClick += new System.EventHandler(this.treeC_DoubleClick);

            tc.NodeDrag += new StartDragEventHandler(tc_NodeDrag);

            tc.DragEnter += new DragEventHandler(tc_DragEnter);

            tc.DragDrop += new DragEventHandler(tc_DragDrop);
			tc.BorderStyle = TreeBorderStyle.None;
			tc.Indicators = Indicators.Box;
			tc.DragOver += new DragEventHandler(tc_DragOver);

			if(_treeControls == null)
				_treeControls = new ArrayList();

            _treeControls.Clear();
			if(_existformbycode == null)
				_existformbycode = new ArrayList();

			// Only one tree per name; a repeat call returns null before count increases or any
			// content is added.
			if(_existformbycode.Contains(name))
			{
				return null;
			}
			_existformbycode.Add(name);

            // With count 7 the title is text + "7", the image index is 7 % 6 = 1, and count
            // becomes 8.
            Content c = dockingManager.Contents.Add(tc, text + count, imageList, (count++) % 6);
            c.DisplaySize = new Size(300, base.Height);
            // Taken off first: the docking manager is shared, so the handler stays subscribed once.
            c.DockingManager.ContentHidden -= this.DockingManager_ContentHidden;
            c.DockingManager.ContentHidden += this.DockingManager_ContentHidden;
            return c;
		}

        /// <summary>
        /// Builds a knowledge subtree panel; unlike CreateTreeControlContent it skips the
        /// duplicate-name check and ContentHidden wiring, and its drops go to subtc_DragDrop.
        /// </summary>
        Content CreateTreeControlContentknow(string name, string text)
        {
            TreeControl tc = new TreeControl();
            tc.Name = name;
            tc.Text = text;

            tc.AllowDrop = true;

            tc.DoubleClick += new System.EventHandler(this.treeC_DoubleClick);

            tc.NodeDrag += new StartDragEventHandler(tc_NodeDrag);

            tc.DragEnter += new DragEventHandler(tc_DragEnter);

            tc.DragDrop += new DragEventHandler(subtc_DragDrop);
            tc.BorderStyle = TreeBorderStyle.None;
            tc.Indicators = Indicators.Box;
            tc.DragOver += new DragEventHandler(tc_DragOver);

            if (_treeControls == null)
                _treeControls = new ArrayList();

            _treeControls.Clear();
            // Returns the content without setting a size or docking it; creatknow does both.
            return dockingManager.Contents.Add(tc, text + count, imageList, (count++) % 6);
        }

        private void tc_DragOver(Object obj, DragEventArgs e)
        {
            // Always offers Move, so any dragged data shows the move cursor; the drop handlers
            // decide what is actually accepted.
            e.Effect = DragDropEffects.Move;
        }

        //根据知识库元素制作知识库树
        void tc_DragDrop(Object obj, DragEventArgs e)
        {
            Point point = ((TreeControl)obj).PointToClient(new Point(e.X, e.Y));//获取拖动释放鼠标时所在的节点的坐标
            Node targetNode = ((TreeControl)obj).GetNodeAt(point);     //得到位于该坐标处的节点

            // Drops are accepted only on a node with image index 3 whose first child, if it has
            // one, has image index 6.
            if (targetNode == null || targetNode.ImageIndex != 3) return;
            if (targetNode.Nodes.Count > 0)
                if (targetNode.Nodes[0].ImageIndex != 6) return;

            // Only nodes with image index 6 can be moved; CurrDragNode is set by tc_NodeDrag when
            // the drag starts.
            if (CurrDragNode == null || CurrDragNode.ImageIndex != 6) return;
            
            TreeControl p = (TreeControl)obj;
            string treearea = p.Name;
            // getParentStr appends to ItemName, so it is cleared before each path is built.
            ItemName = "";
            // A leaf is moved alone: its key path is taken before the move and again after it, and
            // the pair links the old place to the new one on the server.
            if (CurrDragNode.Nodes.Count == 0)
            {
                string stritm = "";
                getParentStr(CurrDragNode);
                stritm = ItemName;
                // Removed from its old parent before being added to the target so the node has
                // only one parent.
                CurrDragNode.Parent.Nodes.Remove(CurrDragNode);

                targetNode.Nodes.Add(CurrDragNode);

                ItemName = "";
                string targitm = "";
                getParentStr(targetNode.Nodes[targetNode.Nodes.Count - 1]);
                targitm = ItemName;

                // The server link and the save happen only when both paths were built; an
                // exception from the call shows a message and the tree keeps the move.
                if (stritm != "" && targitm != "")
                {
                    try
                    {
                        DataComm.getData("NurEmr.NurEmrSubItmLinkArc", "NewWinKCode", stritm, targitm);
                        SaveNoText();
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("NurEmr.NurEmrSubItmLinkArc:NewWinKCode方法是否存在？");
                    }
                }
                return;
            } 
            //知识库元素的关键字
            getParentStr(CurrDragNode.Nodes[0]);

            string relresult;
            //判断能否拖这个节点过去
            relresult = DataComm.getData("NurEmr.NurEmrSub", "GetRelName", treearea + ItemName);
            // An empty or null relation name stops the drop before the tree changes, so a rejected
            // node stays where it was.
            if (relresult == "" || relresult == null)
            {
                MessageBox.Show("关键字为空，不允许拖动！");
                return;
            }
            //给知识库节点动态赋关键字
            ItemName = "";

            CurrDragNode.Parent.Nodes.Remove(CurrDragNode);
            targetNode.Nodes.Add(CurrDragNode);

            //创建动态拖动关系
            getParentStr(targetNode.Nodes[targetNode.Nodes.Count - 1].Nodes[0]);

            //动态拖动模式的建立
            if (ItemName != "")
            {
                // Stores the relation name found before the move under the new path (tree Name +
                // path), then saves.
                DataComm.getData("NurEmr.NurEmrSub", "setWinKCode", relresult, treearea + ItemName);
                SaveNoText();
            }

        }
        //完成发布自定义知识库元素
        void subtc_DragDrop(Object obj, DragEventArgs e)
        {
            Point point = ((TreeControl)obj).PointToClient(new Point(e.X, e.Y));//获取拖动释放鼠标时所在的节点的坐标
            Node targetNode = ((TreeControl)obj).GetNodeAt(point);     //得到位于该坐标处的节点

            if (targetNode == null || targetNode.ImageIndex != 3) return;
            if (targetNode.Nodes.Count > 0)
                if (targetNode.Nodes[0].ImageIndex != 6) return;

            if (CurrDragNode == null || CurrDragNode.ImageIndex != 6) return;

            TreeControl p = (TreeControl)obj;
            string treearea = p.Name;
            ItemName = "";
            // The leaf case matches tc_DragDrop except that it saves the subtree through
            // savesubnotext and sends no link to the server.
            if (CurrDragNode.Nodes.Count == 0)
            {
                string stritm = "";
                getParentStr(CurrDragNode);
                stritm = ItemName;
                CurrDragNode.Parent.Nodes.Remove(CurrDragNode);

                targetNode.Nodes.Add(CurrDragNode);

                ItemName = "";
                string targitm = "";
                getParentStr(targetNode.Nodes[targetNode.Nodes.Count - 1]);
                targitm = ItemName;

                savesubnotext();

                return;
            }
            //知识库元素的关键字
            getParentStr(CurrDragNode.Nodes[0]);

            string relresult;
            //判断能否拖这个节点过去
            relresult = DataComm.getData("NurEmr.NurEmrSub", "GetRelName", treearea + ItemName);
            if (relresult == "" || relresult == null)
            {
                MessageBox.Show("关键字为空，不允许拖动！");
                return;
            }
            //给知识库节点动态赋关键字
            ItemName = "";

            CurrDragNode.Parent.Nodes.Remove(CurrDragNode);
            targetNode.Nodes.Add(CurrDragNode);

            //创建动态拖动关系
            getParentStr(targetNode.Nodes[targetNode.Nodes.Count - 1].Nodes[0]);

            //动态拖动模式的建立
            if (ItemName != "")
            {
                // Same update as in tc_DragDrop, stored under this subtree's Name plus the new
                // path.
                DataComm.getData("NurEmr.NurEmrSub", "setWinKCode", relresult, treearea + ItemName);
                SaveNoText();
            }

        }

        void tc_DragEnter(Object obj, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Move;
        }

        void tc_NodeDrag(TreeControl tc, Crownwood.DotNetMagic.Controls.StartDragEventArgs e)
        {
            // Stored before DoDragDrop because the drop handlers read the node from this field,
            // not from the drag data; DoDragDrop returns only after the drop finishes.
            CurrDragNode = e.Node;//获取正在拖动的节点
            this.DoDragDrop(e.Node, DragDropEffects.Move);
        }

        
		//找根父儿子
		private string  getParXmlNod(XmlNode nod)
		{
			string str="";

			// The ROOT element ends the walk and is returned by name.
			if(nod.Name=="ROOT")
			{
				return nod.Name;
			}
			// Matching is by name, so a node whose name equals the parent's last child climbs a
			// level; with ROOT > NOD > {A, B} and NOD the only child, A gives "NOD" and B climbs
			// to ROOT and gives "ROOT".
			if(nod.Name==nod.ParentNode.LastChild.Name)
			{
				str=getParXmlNod(nod.ParentNode);

			} else {
				
				str=nod.ParentNode.Name;
			}
			return str;
		}

        void getParentStr(Node nod)
        {
            // Appends keys from the node up to the top, child first: key "B" under "A" under "NOD"
            // gives "BANOD".
            ItemName += nod.Key.ToString();
            if (nod.Parent != null)
                getParentStr(nod.Parent);
        }

        void getxmlParentStr(XmlNode nod)
        {
            ItemName += nod.Name;
            // Appends names upward and stops after an element named "NOD" or at the document, so a
            // NOD > X > Y chain read from Y gives "YXNOD".
            if (nod.ParentNode != null && nod.Name != "NOD")
                getxmlParentStr(nod.ParentNode);
        }

        void creatknow(string name,string code)
        {
            // The code is used as the tree's name and key, so an empty code stops before any panel
            // is made.
            ItemName = code;
            if (ItemName == "")
            {
                MessageBox.Show("Error");
                return;
            }
            if (wcsub != null)
            {
                // If wcsub already holds a subtree with this code, nothing new is created.
                bool iffind = SearchTree(ItemName); 
                if (iffind)
                {
                    return;
                }
            }

            // Subtrees are 300 pixels wide and go into wcsub as a tab, or into a new left-docked
            // window that becomes wcsub.
            Content CurrCon = CreateTreeControlContentknow(ItemName, name);
            CurrCon.DisplaySize = new Size(300, base.Height);
                if (wcsub != null && wcsub.CurrentContent != null)
               {
                   dockingManager.AddContentToWindowContent(CurrCon, wcsub);
                   CurrCon.BringToFront();
               }
               else
               {
                   wcsub = dockingManager.AddContentWithState(CurrCon, State.DockLeft);
               } 
                // Fills the subtree after it is docked, using ItemName (the code) as its name.
                InitiTree(ItemName,name);

                CurrCon.BringToFront();
        }

        void ifhaveknow(XmlNode xml,ref string locid,ref string name)
        {
            // Depth-first over all descendants, children before the node itself, so the last match
            // found sets name; if nothing matches, name keeps its incoming value.
            foreach (XmlNode xn in xml)
            {
                if (xn.ChildNodes.Count > 0)
                    ifhaveknow(xn, ref locid, ref name);
                if (xn.Attributes["RelName"] != null)
                {
                    string vl = xn.Attributes["RelName"].Value;
                    // A node matches when RelName equals locid followed by "Kn", and its Title
                    // becomes the result.
                    if (locid + "Kn" == vl)
                        name = xn.Attributes["Title"].Value;
                }
            }
        }

        void initknowledge()
        {
            // Creates or reuses the right-docked KnowledgeStock tree; the rest of the method fills
            // whatever content is current in wc.
            CreateTree("KnowledgeStock", "知识库");

            i = 0;

            // Root node with key "NOD", the key that ends each getParentStr path.
            CurrNode = new Node();
            CurrNode.Key = "NOD";
            CurrNode.Text = "知识库";
            CurrNode.Image = imageList.Images[3];
            CurrNode.ImageIndex = 3;
            
                string strgen = NurEmrMaintainDAO.GetGenStream("KnowledgeStock");

                if (strgen == null) return;
                // The menu item is enabled only when the server has no stored tree, so the tree
                // can be created once.
                if (strgen == "")
                {
                    this.知识库ToolStripMenuItem.Enabled = true;
                }
                else
                {
                    this.知识库ToolStripMenuItem.Enabled = false;
                }

                TreeControl tc = (TreeControl)wc.CurrentContent.Control;
                tc.ContextMenuStrip = this.contextMenuStrip1;
                if (strgen == "")
                {
                    // With no stored tree only a bare root is added, and only if the tree is
                    // empty, so calling again adds no second root.
                    if (tc.Nodes.Count == 0)
                    {
                        tc.Nodes.Add(CurrNode);
                    }
                    return;
                }
                try
                {
                    xmdoc.LoadXml(strgen);
                    // Fills the tree from the ROOT/NOD element; the login location frmLog.LogoLoc
                    // is passed in as well.
                    addnodknow(xmdoc["ROOT"]["NOD"], tc, frmLog.LogoLoc);
                    tc.Expand();

                    String name = "";
                    // Searches for a node whose RelName is LogoLoc + "Kn"; if one is found, its
                    // subtree is opened with that node's Title.
                    ifhaveknow(xmdoc["ROOT"]["NOD"], ref frmLog.LogoLoc, ref name);
                    if (name != "")
                    {
                        creatknow(name,frmLog.LogoLoc+"Kn");
                    }
                    if (xmdoc["ROOT"]["NOD"].ChildNodes.Count > 0)
                    {
                        try
                        {
                            String flag = NurEmrMaintainDAO.iffoldbacked("KnowledgeStock");
                            // Runs only when the tree has children; a result of "0" saves the tree
                            // right away.
                            if (flag == "0")
                                Save();
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("web.LANDARENNurEmrMainComm.iffoldbacked方法是否存在？"+ex.Message);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A parse or load failure sets errorflag to 1 and disables the save button,
                    // then shows the XML text that failed.
                    errorflag = 1;
                    this.ToolStripSave.Enabled = false;
                    MessageBox.Show(ex.Message + " xmlstr:" + strgen);
                }
        }

        void initwinmode()
        {
            CreateTree("WinTmp", "界面模版");

            i = 0;

            CurrNode = new Node();
            CurrNode.Key = "NOD";
            CurrNode.Text = "界面模版";
            CurrNode.Image = imageList.Images[3];
            CurrNode.ImageIndex = 3;

            string strgen = null;
            // Unlike initknowledge, a failure to fetch the string is caught here: a checklist of
            // setup causes is shown and nothing is loaded.
            try
            {
                strgen = NurEmrMaintainDAO.GetGenStream("WinTmp");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\n1 是否导入“更新类”中的类?\n2 是否安装.net framwork3.5?\n3 ip地址是否正确（web服务器地址）？\n4 是否存在类Nur.JSON?如果没有请导入!\n5 Nur.JSON.cls中是否存在Replace方法，如果没有请拷贝进去！");
                return;
            }
            if (strgen == null) return;
            if (strgen == "")
            {
                this.界面模板ToolStripMenuItem.Enabled = true;
            }
            else
            {
                this.界面模板ToolStripMenuItem.Enabled = false;
            }

            TreeControl tc = (TreeControl)wc.CurrentContent.Control;
            tc.ContextMenuStrip = this.contextMenuStrip1;
            if (strgen == "")
            {
                if (tc.Nodes.Count == 0)
                {
                    tc.Nodes.Add(CurrNode);
                }
                return;
            }
            try
            {
                xmdoc.LoadXml(strgen);
                addnod(xmdoc["ROOT"]["NOD"], tc);
                tc.Expand();
                // Same save check as in initknowledge, for the WinTmp tree.
                if (xmdoc["ROOT"]["NOD"].ChildNodes.Count > 0)
                {
                    try
                    {
                        String flag = NurEmrMaintainDAO.iffoldbacked("WinTmp");
                        if (flag == "0")
                            Save();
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
                this.ToolStripSave.Enabled = false;
                MessageBox.Show(ex.Message + " xmlstr:" + strgen);
            }
        }

		private void WinTmpMenuItem_Click(object sender, System.EventArgs e)
		{
            CreateTree("WinTmp", "界面模版");

            i = 0;

            CurrNode = new Node();
            CurrNode.Key = "NOD";
            CurrNode.Text = "界面模版";
            CurrNode.Image = imageList.Images[3];
            CurrNode.ImageIndex = 3;

            string strgen = NurEmrMaintainDAO.GetGenStream("WinTmp");

            if (strgen == null) return;
            if (strgen == "")
            {
                this.界面模板ToolStripMenuItem.Enabled = true;
            }
            else
            {
                this.界面模板ToolStripMenuItem.Enabled = false;
            }
            // treeShown becomes 1 when an existing template tab already has nodes, and in that case
            // the tree is left as is. A tab that is found but empty is loaded in place and the method
            // returns, so the rebuild below runs only when no template tab is found.
            int treeShown = 0;
            // Searches existing tabs for a title containing "界面" to find the template tree.
            if (wc.Contents.Count > 0)
            {
                foreach (Content c in wc.Contents)
                {
                    if (c.FullTitle.IndexOf("界面") > -1)
                    {
                        TreeControl tc1 = (TreeControl)c.Control;
                        if (tc1.Nodes.Count > 0)
                        {
                            treeShown = 1;
                            break;
                        }
                        tc1.ContextMenuStrip = this.contextMenuStrip1;
                        if (strgen == "")
                        {
                            if (tc1.Nodes.Count == 0)
                            {
                                tc1.Nodes.Add(CurrNode);
                            }
                            return;
                        }
                        doc.LoadXml(strgen);
                        addnod(doc["ROOT"]["NOD"], tc1);
                        tc1.Expand();
                        return;
                    }
                }
                if (treeShown == 0)
                {
                    // Removes the name so CreateTreeControlContent will build a new panel instead
                    // of returning null.
                    _existformbycode.Remove("WinTmp");
                    Content ctemp = CreateTreeControlContent("WinTmp", "界面模版");
                    dockingManager.AddContentToWindowContent(ctemp, wc);
                    TreeControl tc = (TreeControl)ctemp.Control;
                    // Cleared before reloading so nodes from an earlier load are not listed twice.
                    tc.Nodes.Clear();
                    tc.ContextMenuStrip = this.contextMenuStrip1;
                    if (strgen == "")
                    {
                        if (tc.Nodes.Count == 0)
                        {
                            tc.Nodes.Add(CurrNode);
                        }
                        return;
                    }
                    xmdoc.LoadXml(strgen);
                    addnod(xmdoc["ROOT"]["NOD"], tc);
                    tc.Expand();
                }
            }
            else
            {
                // When wc shows nothing, a new right-docked template panel is created and becomes
                // wc before it is filled.
                if (wc.CurrentContent == null)
                {
                    _existformbycode.Remove("WinTmp");
                    Content ctemp = CreateTreeControlContent("WinTmp", "界面模版");
                    wc = dockingManager.AddContentWithState(ctemp, State.DockRight);
                    ctemp.BringToFront();
                }
                TreeControl tc = (TreeControl)wc.CurrentContent.Control;
                tc.Nodes.Clear();
                tc.ContextMenuStrip = this.contextMenuStrip1;
                if (strgen == "")
                {
                    if (tc.Nodes.Count == 0)
                    {
                        tc.Nodes.Add(CurrNode);
                    }
                    return;
                }
                xmdoc.LoadXml(strgen);
                addnod(xmdoc["ROOT"]["NOD"], tc);
                tc.Expand();
            }
		}

        TreeControl GetFocusTree(string treename)
        {
            // Linear search by control Name; returns null when no tree has that name.
            foreach (Control c in _treeControls)
            {
                if (c.Name == treename)
                {
                    return (TreeControl)c;
                }
            }
            return null;
        }

		#endregion
		
		#region others

        ArrayList nodarr = new ArrayList();

        ArrayList expandstr = new ArrayList();
        Hashtable expandemrstrid = new Hashtable();
        ArrayList expandid = new ArrayList();
        Hashtable expandemrcode = new Hashtable();

        string focnodname = "";

        string cunconname = "";

		#endregion

	}
}

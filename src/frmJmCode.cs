/*
 * Shows a tree of entries built from the XML stream for codename and hands the double-clicked item
 * back to the design forms. The load handler creates the root node. addnod then walks the XML
 * recursively, with CurrNode as the shared insertion point: it descends into elements that have
 * children and is moved back when a level ends. On double-click, getParentStr builds a key path
 * into WinName, and the result goes into static fields before the form closes with OK.
 */
using System;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using System.Xml;

namespace NurEmrMaintain
{
    public partial class frmjmcode : Form
    {
        public frmjmcode()
        {
            InitializeComponent();
        }
        private XmlDocument xmdoc = new XmlDocument();
        public Node CurrNode;
        public Node treeNodes;
        public Node treenod1;
        private int count = 0; int nodesAdded = 0;
        public string codename = "";
        public string codetext = "";
        private string WinName = "";
        public string PrnCode = "";
        private void frmjmcode_Load(object sender, EventArgs e)
        {
            CurrNode = new Node();
            CurrNode.Key = "NOD";
            CurrNode.Text = codetext;
            CurrNode.Image = imageList.Images[3];
           
            string ret=NurEmrMaintain.DAO.NurEmrMaintainDAO.GetGenStream(this.codename);
            TreeControl treeC = new TreeControl();
            treeC.Name = this.codename;
            treeC.Dock = DockStyle.Fill;
            treeC.DoubleClick += new EventHandler(treeC_DoubleClick);
            this.Controls.Add(treeC);
            // An empty stream leaves a tree holding only the root node, titled with codetext.
            if (ret == "")
            {
                if (treeC.Nodes.Count == 0)
                {
                    treeC.Nodes.Add(this.CurrNode);
                }
                return;
            } 
            xmdoc.LoadXml(ret);
   
            // The stream must hold a ROOT element with a NOD child, and NOD's children become
            // children of the root node.
            addnod(xmdoc["ROOT"]["NOD"], treeC);
        }
        private string GetTreeData(string treename, string clsstr)
        {
            string ret = DataComm.GetstreamData(treename, "web.LANDARENNurEmrMainComm:GetKStream");
            return ret;
        }
        private void addnod(XmlNode rootnod, TreeControl tc)
        {
            foreach (XmlNode element in rootnod.ChildNodes)
            {
                Node tNode = new Node();
                // Names containing "ver" show the name and the Date attribute joined by a dash.
                // Any other element must carry a Title attribute.
                if (element.Name.IndexOf("ver") != -1)
                {
     
                    tNode.Text = element.Name+"-"+element.Attributes["Date"].Value;
                }
                else
                {
                    tNode.Text = element.Attributes["Title"].InnerText;
                }
                tNode.Key = element.Name;
                count++;
                // A "fold" name gets image 3, an "itm" name gets image 6 with RelName as its
                // tooltip, and a "ver" name gets image 0. A later match overrides an earlier one.
                if (element.Name.IndexOf("fold") != -1)
                {
                    tNode.Image = imageList.Images[3];
                }
                if (element.Name.IndexOf("itm") != -1)
                {
                    tNode.Image = imageList.Images[6];
                    if (element.Attributes["RelName"] != null)
                    {
                        tNode.Tooltip = element.Attributes["RelName"].Value;
                    }
                }


                if (element.Name.IndexOf("ver") != -1)
                {
                    tNode.Image = imageList.Images[0];
                }
                this.CurrNode.Nodes.Add(tNode);
                // nodesAdded is never reset, so the root node is added to the control only once,
                // when the first element is read.
                nodesAdded++;
                if (nodesAdded == 1)
                {
                    tc.Nodes.Add(this.CurrNode);
                    treeNodes = this.CurrNode;
                    treenod1 = new Node();
                }
                if (element.ChildNodes.Count > 0)  //tnode是否是父节点
                {
                    this.CurrNode = tNode;
                    addnod(element, tc);
                }
                else if (rootnod.LastChild == element)
                {
                    // After a level's last leaf, insertion resumes at the top node when
                    // getParXmlNod reaches ROOT. Otherwise it resumes at the node that name finds,
                    // or at the top node if none is found.
                    string parname = getParXmlNod(element);
                    if (parname == "ROOT")
                    {
                        treenod1 = treeNodes;
                    }
                    else
                    {
                        treenod1 = ClsStock.GetNode(parname, CurrNode.Parent);
                        if (treenod1 == null)
                        {
                            treenod1 = treeNodes;
                        }
                    }
                }
            }
            // Each call that counted elements clears count here. When this level's last element
            // had children, the nested call has already cleared it, so CurrNode stays where that
            // call left it.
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
        /// <summary>
        /// Climbs while the node is its parent's last child, compared by name, and returns the
        /// parent name where the climb stops. For ROOT&gt;NOD&gt;fold1&gt;itm2, with each one a
        /// last child, it returns "ROOT".
        /// </summary>
        private string getParXmlNod(XmlNode nod)
        {
            string parstr = "";
            if (nod.Name == "ROOT")
            {
                return nod.Name;
            }
            if (nod.Name == nod.ParentNode.LastChild.Name)
            {
                parstr = getParXmlNod(nod.ParentNode);
            }
            else
            {
                parstr = nod.ParentNode.Name;
            }
            return parstr;
        }

        private void treeC_DoubleClick(object sender, EventArgs e)
        {
            TreeControl nodtree = sender as TreeControl;
            // A double-click before any node is chosen picks nothing.
            if (nodtree.FocusNode == null)
            {
                return;
            }
            string key = nodtree.FocusNode.Key.ToString();
 
            if (key.IndexOf("itm") != -1)
            {
                // Knowledge trees return the tooltip if it is set, else the key path, along with
                // the node text.
                if (this.codename == "KnowledgeStock")
                {
                    this.getParentStr(nodtree.FocusNode);
                    string code = this.WinName;
                    if (nodtree.FocusNode.Tooltip != "")
                    {
                        code = nodtree.FocusNode.Tooltip;
                    }
                    frmdesign.KnowledgeCode = code;
                    frmdesign.KnowledgeText = nodtree.FocusNode.Text;
                    
                    DialogResult = DialogResult.OK; return;
                }

                // Other trees need the item to have children. The last child's key path, prefixed
                // with "WinTmp", is resolved through GetRelName and passed on only when PrnCode is
                // empty.
                int cnt = nodtree.FocusNode.Nodes.Count;
                if (cnt != 0)
                {
                    this.getParentStr(nodtree.FocusNode.Nodes[cnt-1]);
                    String relname = "WinTmp" + WinName;
                    relname= NurEmrMaintain.DAO.NurEmrMaintainDAO.GetRelName(relname);
                    if (PrnCode == "")
                    {
                        frmdesignRep.LinkWinItmName = relname;
                        frmdesignRep.LinkWinItmText = nodtree.FocusNode.Text;
                    }
                    DialogResult = DialogResult.OK;
                }

            }
        }
        /// <summary>
        /// Keys are appended child first, so itm3 under fold1 under NOD adds "itm3fold1NOD".
        /// WinName is not cleared here.
        /// </summary>
        private void getParentStr(Node nod)
        {
            WinName += nod.Key.ToString();
            if (nod.Parent != null)
            {
                getParentStr(nod.Parent);
            }
        }

    }
}

/*
 * Builds a TreeView from an XML tree, and finds nodes by name in two kinds of tree. AddTree clears
 * the view and adds a header node. AddTreeNod then walks the XML children, using the static
 * CurrNode as the parent of each new node, moving it down into group subtrees and back up after
 * them. getParXmlNod and GetTreeNode work out which node to return to after a level's last child.
 * GetTreeData returns the XML string the data layer gives for a tree name.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Xml;
using Crownwood.DotNetMagic.Controls;
using NurEmrMaintain.DAO;
namespace NurEmrMaintain
{
    class ClsStock
    {
        /// <summary>
        /// Parent for the nodes AddTreeNod adds next; AddTree resets it to the header, and the
        /// recursion moves it down and back up.
        /// </summary>
        public static TreeNode CurrNode;//当前节点

        /// <summary>
        /// Looks among the children of treenods for a Key equal to nodname, and the last match
        /// wins. With no match it searches the parent's children, then further up, returning null
        /// once past the top.
        /// </summary>
        public static Node GetNode(string nodname, Node treenods)
        {
            Node node = new Node();
            bool found = false;
            if (treenods == null)
            {
                return null;
            }
            foreach (Node nod in treenods.Nodes)
            {
                if (nod.Key.ToString() == nodname)
                {
                    node = nod;
                    found = true;
                }
            }
            if (found == false)
            {
                node = GetNode(nodname, treenods.Parent);
            }
            return node;
        }

        /// <summary>
        /// Same search as GetNode but on TreeNode.Name. Each miss moves one level up, so a name is
        /// found among the children of the start node or of any of its ancestors, else null.
        /// </summary>
        public static TreeNode GetTreeNode(string nodname, TreeNode treenods)
        {
            TreeNode node = new TreeNode();
            bool found = false;
            if (treenods == null)
            {
                return null;
            }
            foreach (TreeNode nod in treenods.Nodes)
            {
                if (nod.Name == nodname)
                {
                    node = nod;
                    found = true;
                }
            }
            if (found == false)
            {
                node = GetTreeNode(nodname, treenods.Parent);
            }
            return node;
        }

        public static string GetTreeData(string treename, string clsstr)
        {
            string xml = NurEmrMaintainDAO.GetZSKStream(treename);

            return xml;
        }
        /// <summary>
        /// Returns the name of the element whose child list continues after nod. If nod is last
        /// among its siblings (compared by name), it climbs to the parent and tries again, stopping
        /// at rootname. For example, in R &gt; A &gt; [B, C] with A last in R, C gives R while B
        /// gives A.
        /// </summary>
        private static string getParXmlNod(XmlNode nod, string rootname)
        {
            string parnod = "";//父级节点
            if (nod.Name == rootname)
            {
                return nod.Name;
            }
            if (nod.Name == nod.ParentNode.LastChild.Name)
            {
                parnod = getParXmlNod(nod.ParentNode, rootname);
            }
            else
            {
                parnod = nod.ParentNode.Name;
            }
            return parnod;
        }
        public static int AddTree(XmlNode rootnod, TreeView tc, ImageList imageList, string titlecode, string title, string rootname, Hashtable ht)
        {
            int i = 0;
            int count = 0;
            CurrNode = new TreeNode(); //获取的修改过的根节点，用于循环加入子节点的父节点
            TreeNode nextParent = null;
            TreeNode headNode = null;

            #region 设置树 表头
            CurrNode.Name = titlecode;
            CurrNode.ToolTipText = titlecode;
            CurrNode.Text = title;
            tc.Nodes.Clear();
            tc.Nodes.Add(CurrNode);
            #endregion

            //给树的父节点赋值
            headNode = CurrNode;

            nextParent = new TreeNode();            
            //递归子节点的所有值
            AddTreeNod(rootnod, imageList, i, count,ref nextParent,headNode, rootname, ht);

            // AddTreeNod counts on its own copy, so the nodes added are counted under the header.
            return tc.Nodes[0].GetNodeCount(true);

        }

        /// <summary>
        /// add nodes into the treeView
        /// </summary>
        private static void AddTreeNod(XmlNode rootnod, ImageList imageList, int i, int count, ref TreeNode nextParent, TreeNode headNode, string rootname, Hashtable ht)
        {
            foreach (XmlNode nod in rootnod.ChildNodes)
            {
                TreeNode node = new TreeNode();

                #region 设置树节点值               
                // Every child must be an element with a Title attribute, or this line throws.
                node.Text = nod.Attributes["Title"].InnerText;
                node.Name = nod.Name;
                node.ToolTipText = nod.Name;
                // The image index is looked up in ht by the first letter of the element name.
                // Names must be non-empty, and a key missing from ht converts to 0.
                node.ImageIndex = Convert.ToInt16(ht[nod.Name.Substring(0, 1)]);
                count += 1;   //统计
                CurrNode.Nodes.Add(node);
                #endregion

                i += 1;
                if (nod.ChildNodes.Count > 0)
                {
                    // Only elements whose names start with G or T are descended into; the children
                    // of other elements are not added.
                    if (nod.Name.Substring(0, 1) == "G" || nod.Name.Substring(0, 1) == "T")
                    {
                        CurrNode = node;//记录当前节点

                        //递归小项
                        AddTreeNod(nod, imageList, i, count, ref nextParent, headNode, rootname, ht);
                        continue;
                    }
                }
                // After the last child, nextParent is set to the node that later children should
                // attach to. It is shared by reference, so a level whose last child is a subtree
                // takes the node set at the end of that subtree.
                if (rootnod.LastChild == nod)//递归到顶层的上一级时，若顶级节点已经为最后一个节点时
                {       //调用当前节点的公用函数获淂他的父级节点

                    string parnod = getParXmlNod(nod, rootname);

                    if (parnod == rootname)
                    {
                        nextParent = headNode;
                    }
                    else
                    {
                        //父节点取值是在打开文件已经修改好的treeView 获取其父级节点 
                        nextParent = GetTreeNode(parnod, CurrNode.Parent);
                        if (nextParent == null)
                        {
                            nextParent = headNode;
                        }

                    }
                }
            }

            // count is this call's own copy, so it is non-zero whenever rootnod had children.
            // CurrNode then moves to nextParent, or back to the header when nextParent is named
            // rootname, so the caller's next siblings attach there.
            if (count != 0)
            {
                if (nextParent != null && nextParent.Name != rootname)
                {
                    CurrNode = nextParent;
                    nextParent.Expand();
                }
                else
                {
                    CurrNode = headNode;
                }
                count = 0;
            }
        }

    }
}

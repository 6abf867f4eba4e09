/*
 * Shows a template directory as a tree and hands back the code of the chosen version. Load adds a
 * root node keyed "NOD" showing codetext, fetches the XML stream for codename through
 * GetGenStream, and copies its element tree under that root. A double-click or the OK button runs
 * Choose. Choose resolves a version node, builds the code from codename plus the keys from that
 * version up to the root, and stores it with the item's text in the static frmdesignRep.WinItmName
 * and WinItmText before returning OK. Callers must set codename and codetext, and optionally
 * PrnCode, before the form loads.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Crownwood.DotNetMagic.Controls;

namespace NurEmrMaintain
{
    /// <summary>
    /// 选择界面模版: 显示codename目录, 双击(或确定)一个有版本的项目或一个版本后,
    /// 把该版本的模版代码和项目名称放入 frmdesignRep.WinItmName / WinItmText 并返回OK.
    /// frmjmcode 的孪生窗体, 不同的是结果放在 WinItmName/WinItmText, 且是版本路径代码.
    /// </summary>
    public class frmwindtmpdata : Form
    {
        /// <summary>
        /// Key passed to GetGenStream and also the prefix of the code written to WinItmName.
        /// </summary>
        public string codename = "";
        public string codetext = "";
        public string PrnCode = "";                 //从目录关联时的打印模版代码(仅显示)

        private TreeControl treeC;
        private Button butOk;
        private Button butCancel;
        private Label lbInfo;

        public frmwindtmpdata()
        {
            treeC = new TreeControl();
            treeC.Dock = DockStyle.Fill;
            treeC.DoubleClick += new EventHandler(treeC_DoubleClick);

            Panel bottom = new Panel();
            bottom.Dock = DockStyle.Bottom;
            bottom.Height = 60;
            lbInfo = new Label();
            lbInfo.Location = new Point(6, 4);
            lbInfo.Size = new Size(280, 18);
            lbInfo.Text = "双击项目或版本选择界面模版";
            butOk = new Button();
            butOk.Text = "确定";
            butOk.Location = new Point(60, 28);
            butOk.Size = new Size(75, 25);
            butOk.Click += new EventHandler(butOk_Click);
            butCancel = new Button();
            butCancel.Text = "取消";
            butCancel.Location = new Point(150, 28);
            butCancel.Size = new Size(75, 25);
            // Cancel closes the modal dialog with no handler; the OK button has no DialogResult,
            // so only a successful Choose closes the dialog with OK.
            butCancel.DialogResult = DialogResult.Cancel;
            bottom.Controls.Add(lbInfo);
            bottom.Controls.Add(butOk);
            bottom.Controls.Add(butCancel);

            this.Controls.Add(treeC);
            this.Controls.Add(bottom);
            this.CancelButton = butCancel;
            this.ClientSize = new Size(300, 480);
            // With Manual the form opens at its Location property, so the caller sets the position
            // before showing it.
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "选择界面模版";
            this.Load += new EventHandler(frmwindtmpdata_Load);
        }

        private void frmwindtmpdata_Load(object sender, EventArgs e)
        {
            if (PrnCode != "")
            {
                this.Text = "关联界面模版: " + PrnCode;
            }
            Node root = new Node();
            // This key ends every code Choose builds, because the key walk runs up to this root.
            root.Key = "NOD";
            root.Text = codetext;
            treeC.Nodes.Add(root);
            string ret = NurEmrMaintain.DAO.NurEmrMaintainDAO.GetGenStream(this.codename);
            // An empty stream leaves only the root node, so Choose finds no item or version and
            // returns false.
            if (ret == null || ret == "")
            {
                return;
            }
            XmlDocument xmdoc = new XmlDocument();
            // Malformed XML makes LoadXml throw. If ROOT or its NOD child is missing, the indexer
            // gives null and addnod throws on ChildNodes.
            xmdoc.LoadXml(ret);
            addnod(xmdoc["ROOT"]["NOD"], root);
            treeC.ExpandAll();
        }

        /// <summary>
        /// 目录元素: foldN 目录, itmN 项目, verN 版本(显示 名称-日期)
        /// </summary>
        private void addnod(XmlNode xnod, Node parent)
        {
            foreach (XmlNode element in xnod.ChildNodes)
            {
                // Text, comments and whitespace are skipped, so only elements become tree nodes.
                if (element.NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                Node tNode = new Node();
                // The element name is kept as the key because Choose tests it for "itm"/"ver" and
                // joins the keys into the code.
                tNode.Key = element.Name;
                if (element.Name.IndexOf("ver") != -1 && element.Attributes["Date"] != null)
                {
                    tNode.Text = element.Name + "-" + element.Attributes["Date"].Value;
                }
                else if (element.Attributes["Title"] != null)
                {
                    tNode.Text = element.Attributes["Title"].Value;
                }
                else
                {
                    tNode.Text = element.Name;
                }
                parent.Nodes.Add(tNode);
                // Recursion mirrors the XML nesting, so a node's Parent chain matches the
                // element's ancestors.
                addnod(element, tNode);
            }
        }

        private void treeC_DoubleClick(object sender, EventArgs e)
        {
            // The result is ignored, so double-clicking a folder or an empty item does nothing.
            Choose();
        }

        private void butOk_Click(object sender, EventArgs e)
        {
            if (!Choose())
            {
                MessageBox.Show("请选择有版本的界面模版项目或版本");
            }
        }

        /// <summary>
        /// 项目取其最后一个版本; 代码为 codename + 版本到根的节点键(与设计器的ItmName相同)
        /// </summary>
        private bool Choose()
        {
            Node nod = treeC.FocusNode;
            if (nod == null)
            {
                return false;
            }
            string key = nod.Key.ToString();
            Node ver = null;
            Node itm = null;
            // An item with no children falls through to the false result. Otherwise its last child
            // is taken as the version.
            if (key.IndexOf("itm") != -1 && nod.Nodes.Count > 0)
            {
                itm = nod;
                ver = nod.Nodes[nod.Nodes.Count - 1];
            }
            else if (key.IndexOf("ver") != -1 && nod.Parent != null)
            {
                itm = nod.Parent;
                ver = nod;
            }
            if (ver == null)
            {
                return false;
            }
            string path = "";
            // Keys are appended from the version upward. For example, ver2 under itm1 under fold3
            // gives "ver2itm1fold3NOD".
            for (Node n = ver; n != null; n = n.Parent)
            {
                path += n.Key.ToString();
            }
            // These must be set before DialogResult, because setting DialogResult closes the modal
            // form and the caller reads them afterwards.
            frmdesignRep.WinItmName = codename + path;
            frmdesignRep.WinItmText = itm.Text;
            this.DialogResult = DialogResult.OK;
            return true;
        }
    }
}

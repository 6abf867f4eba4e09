/*
 * Tests the knowledge sub-tree that opens docked in "wcsub" when an entry of the knowledge
 * catalogue is double-clicked. It covers locking, adding, saving, import and export, delete and
 * restore, and dragging. The constructor writes Tree8 back as the 8Kn sub-tree and clears its
 * lock. xUnit builds a new instance for every fact, so each test starts from the same tree. The
 * "server" collection keeps these tests from running in parallel with other classes that share the
 * server. The helpers click real menu items and handlers, and return the messages that Ui.Run
 * collected.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Docking;
using NurEmrMaintain.DAO;
using Xunit;

namespace NurEmrMaintain.Tests
{
    /// <summary>
    /// Knowledge sub-trees docked on the left (contextMenuStrip2): open, add and save,
    /// import and export, delete and restore, drag. They work on 外科一病区知识库
    /// (8Kn), whose sub-tree each test starts from afresh.
    /// </summary>
    [Collection("server")]
    public class SubtreeTests
    {
        /// <summary>
        /// Root 8Kn holds fold1 with two elements, each keyed by a RelName built from 8Kn, the
        /// folder tag and the item tag, and an empty fold2.
        /// </summary>
        private const string Tree8 = "<ROOT RelName=\"8Kn\"><NOD Title=\"外科一病区知识库\">"
            + "<fold1 Title=\"伤口护理\"><itm11 Title=\"伤口渗血\" RelName=\"8Kn.NODfold1itm11\" /><itm12 Title=\"引流管\" RelName=\"8Kn.NODfold1itm12\" /></fold1>"
            + "<fold2 Title=\"疼痛\" /></NOD></ROOT>";

        public SubtreeTests()
        {
            // Saves Tree8 under the sub-tree key string exactly as given, then clears any lock
            // left behind by an earlier test.
            DataComm.SaveEmrSub("8Kn#*^#*^#*^外科一病区知识库#*^#*^N", Tree8);
            NurEmrMaintainDAO.unLockEmrSub("8Kn");
        }

        /// <summary>The knowledge catalogue (功能菜单 › 知识库 for admin; a ward user has it from the start).</summary>
        private static TreeControl Catalogue(frmMain main)
        {
            // Opens the catalogue through the menu only when "wc" is missing or not showing
            // KnowledgeStock, since a ward user already has it on screen.
            if (Ui.Get<WindowContent>(main, "wc") == null || Ui.Get<WindowContent>(main, "wc").CurrentContent.Control.Name != "KnowledgeStock")
            {
                Ui.Run(() => Ui.Get<ToolStripMenuItem>(main, "StockMenuItem").PerformClick());
            }
            return (TreeControl)Ui.Get<WindowContent>(main, "wc").CurrentContent.Control;
        }

        /// <summary>Double-clicks a knowledge entry's row; returns the messages shown.</summary>
        private static List<string> Open(frmMain main, string entry)
        {
            TreeControl tc = Catalogue(main);
            int y = Ui.RowOf(tc, Ui.Find(tc.Nodes, entry));
            // A mouse-down with a click count of 2 on the entry's row comes first, so the
            // double-click handler acts on that row's node.
            Ui.Call(tc, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 2, 40, y, 0));
            return Ui.Run(() => Ui.Call(tc, "OnDoubleClick", EventArgs.Empty));
        }

        private static TreeControl SubTree(frmMain main)
        {
            // The sub-tree is the current content of "wcsub", and its Name is the sub-tree key,
            // such as 8Kn.
            return (TreeControl)Ui.Get<WindowContent>(main, "wcsub").CurrentContent.Control;
        }

        /// <summary>Right-clicks the node (the menu opens as contextMenuStrip2_Opening sets it up) and clicks item.</summary>
        private static List<string> Menu(frmMain main, Node node, string item, Func<Form, bool> answer = null)
        {
            TreeControl tc = SubTree(main);
            tc.FocusNode = node;
            // Runs the opening handler first so it can enable or disable items for the focused
            // node. The assert then fails with the item's name if the item is disabled.
            Ui.Call(main, "contextMenuStrip2_Opening", tc, new System.ComponentModel.CancelEventArgs());
            ToolStripMenuItem mi = Ui.Get<ToolStripMenuItem>(main, item);
            Assert.True(mi.Enabled, item + " is disabled");
            return Ui.Run(() => mi.PerformClick(), answer);
        }

        /// <summary>Drops the node being dragged onto the row of target.</summary>
        private static List<string> Drop(frmMain main, Node dragged, TreeControl onto, Node target)
        {
            // Sets main's CurrDragNode the way a drag start does. The DataObject carries the node,
            // and the drop point is in screen coordinates.
            Ui.Set(main, "CurrDragNode", dragged);
            Point p = onto.PointToScreen(new Point(40, Ui.RowOf(onto, target)));
            DragEventArgs e = new DragEventArgs(new DataObject(dragged), 1, p.X, p.Y, DragDropEffects.Move, DragDropEffects.Move);
            return Ui.Run(() => Ui.Call(onto, "OnDragDrop", e));
        }

        /// <summary>Closes the main window as a user does (its locks are released) and logs in again.</summary>
        private static frmMain Reopen(frmMain main, string user)
        {
            // Close runs the close handler, which releases locks; Dispose alone would not run it.
            Ui.Run(() => main.Close());
            main.Dispose();
            return LoginTests.Login(user, "1");
        }

        [Fact]
        public void DoubleClickOpensTheSubTreeLockedAndOneOpenElsewhereIsRefused()
        {
            frmMain main = LoginTests.Login("admin", "1");
            Assert.Empty(Open(main, "外科一病区知识库"));
            TreeControl tc = SubTree(main);
            Assert.Equal("8Kn", tc.Name);
            Assert.NotNull(Ui.Find(tc.Nodes, "引流管"));
            // A non-empty answer names the holder of the lock, so opening the sub-tree locked it.
            Assert.NotEqual("", NurEmrMaintainDAO.isLockEmrSub("8Kn"));

            // Locks 7Kn as if it were held elsewhere; opening it is refused with that lock's
            // details, and no second tab opens.
            NurEmrMaintainDAO.LockEmrSub("7Kn", "10.1.1.5", "4242");
            Assert.Equal(new[] { "提示：该模板已经被打开了,ip地址及进程号为：10.1.1.5^4242" }, Open(main, "内科一病区知识库"));
            Assert.Single(Ui.Get<WindowContent>(main, "wcsub").Contents);
            NurEmrMaintainDAO.unLockEmrSub("7Kn");

            Ui.Run(() => main.Close());
            Assert.Equal("", NurEmrMaintainDAO.isLockEmrSub("8Kn"));
            main.Dispose();
        }

        [Fact]
        public void AWardUserOpensOnlyItsOwnWardsSubTree()
        {
            frmMain main = LoginTests.Login("hs01", "1");
            // The ward user starts with the 7Kn sub-tree already open and is refused the other
            // ward's sub-tree.
            Assert.Equal("7Kn", SubTree(main).Name);
            Assert.Equal(new[] { "只能查看本科室的" }, Open(main, "外科一病区知识库"));
            Assert.Single(Ui.Get<WindowContent>(main, "wcsub").Contents);
            main.Dispose();
        }

        [Fact]
        public void AnAddedFolderAndElementAreThereAfterSavingAndReopening()
        {
            frmMain main = LoginTests.Login("admin", "1");
            Open(main, "外科一病区知识库");
            TreeControl tc = SubTree(main);
            // step tracks the dialog. At 0 the empty 确定 is posted with BeginInvoke so that this
            // answer can return first. At 1 the callback waits until frmNewItm is again the last
            // open form, after the message box is gone, and then enters a name.
            int step = 0;
            List<string> messages = Menu(main, tc.Nodes[0], "MenuAddFold", f =>
            {
                if (!(f is frmNewItm))
                {
                    return false;
                }
                if (step == 0)
                {
                    // 确定 with no name: its message box opens after this answer returns.
                    step = 1;
                    f.BeginInvoke((Action)(() => Ui.Get<Button>(f, "butsure").PerformClick()));
                }
                else if (step == 1 && Application.OpenForms[Application.OpenForms.Count - 1] == f)
                {
                    step = 2;
                    Ui.Get<TextBox>(f, "txtitm").Text = "观察";
                    Ui.Get<Button>(f, "butsure").PerformClick();
                }
                return true;
            });
            Assert.Equal(new[] { "名称不能为空！" }, messages);

            bool editorShown = false;
            // Adding an element shows frmNewItm with an empty name and then the frmknowledge
            // editor, which is cancelled. The final check answers a frmNewItm that was already
            // filled in.
            Menu(main, Ui.Find(tc.Nodes, "观察"), "MenuAddSubItm", f =>
            {
                if (f is frmNewItm && Ui.Get<TextBox>(f, "txtitm").Text == "")
                {
                    Ui.Get<TextBox>(f, "txtitm").Text = "体温";
                    Ui.Get<Button>(f, "butsure").PerformClick();
                    return true;
                }
                if (f is frmknowledge)
                {
                    // The editor's CodeName must be an element key under 8Kn's new folder.
                    editorShown = ((frmknowledge)f).CodeName.StartsWith("8Kn.NODfold");
                    f.DialogResult = DialogResult.Cancel;
                    return true;
                }
                return f is frmNewItm;
            });
            Assert.True(editorShown);
            Assert.Equal(new[] { "保存知识库目录成功！" }, Menu(main, tc.Nodes[0], "MenuItmSave"));

            main = Reopen(main, "admin");
            Open(main, "外科一病区知识库");
            Node fold = Ui.Find(SubTree(main).Nodes, "观察");
            // After the reload the folder shows image 3, and its element keeps a key under 8Kn in
            // its tooltip.
            Assert.Equal(3, fold.ImageIndex);
            Assert.Equal("体温", fold.Nodes[0].Text);
            Assert.StartsWith("8Kn.", fold.Nodes[0].Tooltip);
            Ui.Run(() => main.Close());
            main.Dispose();
        }

        [Fact]
        public void AFolderAddedAfterAnotherWentAwayGetsANameOfItsOwn()
        {
            // fold1 is gone (its element was moved), so the root has one child and fold2 is taken.
            DataComm.SaveEmrSub("8Kn#*^#*^#*^外科一病区知识库#*^#*^N", "<ROOT RelName=\"8Kn\"><NOD Title=\"外科一病区知识库\"><fold2 Title=\"疼痛\" /></NOD></ROOT>");
            frmMain main = LoginTests.Login("admin", "1");
            Open(main, "外科一病区知识库");
            TreeControl tc = SubTree(main);
            Menu(main, tc.Nodes[0], "MenuAddFold", f =>
            {
                if (f is frmNewItm)
                {
                    Ui.Get<TextBox>(f, "txtitm").Text = "观察";
                    Ui.Get<Button>(f, "butsure").PerformClick();
                }
                return f is frmNewItm;
            });
            // The new folder's key must differ from the existing fold2's key.
            Assert.NotEqual(Ui.Find(tc.Nodes, "疼痛").Key, Ui.Find(tc.Nodes, "观察").Key);
            Ui.Run(() => main.Close());
            main.Dispose();
        }

        [Fact]
        public void AVersionStoredWithoutADateIsSavedAsItCame()
        {
            // Adds a ver3 node with an empty title and no Date attribute; saving must keep it and
            // add no Date.
            DataComm.SaveEmrSub("8Kn#*^#*^#*^外科一病区知识库#*^#*^N", Tree8.Replace("<fold2", "<ver3 Title=\"\" /><fold2"));
            frmMain main = LoginTests.Login("admin", "1");
            Open(main, "外科一病区知识库");
            Assert.Equal(new[] { "保存知识库目录成功！" }, Menu(main, SubTree(main).Nodes[0], "MenuItmSave"));
            string saved = NurEmrMaintainDAO.GetKStream("8Kn");
            Assert.Contains("<ver3 ", saved);
            Assert.DoesNotContain("Date=", saved);
            Ui.Run(() => main.Close());
            main.Dispose();
        }

        [Fact]
        public void ImportedFoldersAndFilesAreKeptAndExportWritesThemBack()
        {
            // Uses a unique temporary directory that is deleted at the end.
            string dir = Path.Combine(Path.GetTempPath(), "subtree-" + Guid.NewGuid().ToString("N"));
            string src = Path.Combine(dir, "导入");
            Directory.CreateDirectory(Path.Combine(src, "专科"));
            // Folders with the same name, 共用, sit under both 甲 and 乙, each with its own subfolder.
            Directory.CreateDirectory(Path.Combine(src, "甲", "共用", "子1"));
            Directory.CreateDirectory(Path.Combine(src, "乙", "共用", "子2"));
            File.WriteAllText(Path.Combine(src, "a-血压.xml"), "<Root RelName=\"9Kn.NODfold1itm11\"><MetaData /><InstanceData>血压正常</InstanceData></Root>");
            File.WriteAllText(Path.Combine(src, ".xml"), "not xml");
            File.WriteAllText(Path.Combine(src, "专科", "b-疼痛.xml"), "<Root RelName=\"9Kn.NODfold2itm21\"><MetaData /><InstanceData>疼痛评分</InstanceData></Root>");
            // one.xml is imported later onto 伤口渗血 and replaces that element's content.
            string one = Path.Combine(dir, "one.xml");
            File.WriteAllText(one, "<Root RelName=\"8Kn.NODfold1itm11\"><MetaData /><InstanceData>渗血少量</InstanceData></Root>");

            frmMain main = LoginTests.Login("admin", "1");
            Open(main, "外科一病区知识库");
            TreeControl tc = SubTree(main);
            // The import answers the folder dialog with src and shows no message.
            Assert.Empty(Menu(main, tc.Nodes[0], "toolStripMenuItem4", f => Ui.Choose(f, src)));
            // The file named ".xml" is skipped; the subfolder keeps its own name, and folders of
            // the same name under two parents keep their own subfolders.
            Assert.Equal(6, tc.Nodes[0].Nodes.Count);
            Assert.Equal("甲", Ui.Find(tc.Nodes, "子1").Parent.Parent.Text);
            Assert.Equal("乙", Ui.Find(tc.Nodes, "子2").Parent.Parent.Text);
            Node fold = Ui.Find(tc.Nodes, "专科");
            Assert.Equal("b-疼痛", fold.Nodes[0].Text);
            // Each imported element's tooltip is the key under which its content was stored.
            Assert.Contains("疼痛评分", NurEmrMaintainDAO.GetZSKStream(fold.Nodes[0].Tooltip));
            Assert.Contains("血压正常", NurEmrMaintainDAO.GetZSKStream(Ui.Find(tc.Nodes, "a-血压").Tooltip));

            // A single-file import onto an element stores the file's instance data under that
            // element's existing key.
            Menu(main, Ui.Find(tc.Nodes, "伤口渗血"), "toolStripMenuItem1", f => Ui.Choose(f, one));
            Assert.Contains("渗血少量", NurEmrMaintainDAO.GetZSKStream("8Kn.NODfold1itm11"));

            main = Reopen(main, "admin");
            Open(main, "外科一病区知识库");
            tc = SubTree(main);
            Assert.NotNull(Ui.Find(tc.Nodes, "a-血压"));
            Assert.Equal("b-疼痛", Ui.Find(tc.Nodes, "专科").Nodes[0].Text);

            string exp = Path.Combine(dir, "导出");
            // The export writes each folder as a directory holding its element files. The element
            // at the root is written as a file whose name ends in "-a-血压.xml".
            Assert.Contains("成功！", Menu(main, tc.Nodes[0], "MenuExportKn", f => Ui.Choose(f, exp)));
            Assert.Contains("渗血少量", File.ReadAllText(Assert.Single(Directory.GetFiles(Path.Combine(exp, "伤口护理")))));
            Assert.Contains("疼痛评分", File.ReadAllText(Assert.Single(Directory.GetFiles(Path.Combine(exp, "专科")))));
            Assert.Single(Directory.GetFiles(exp, "*-a-血压.xml"));
            Ui.Run(() => main.Close());
            main.Dispose();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ADeletedElementIsHiddenShownInRedAndRestored()
        {
            frmMain main = LoginTests.Login("admin", "1");
            Open(main, "外科一病区知识库");
            TreeControl tc = SubTree(main);
            // Deleting asks for confirmation, hides the node and stores Delflag="Y" in the
            // sub-tree stream.
            Assert.Equal(new[] { "确定删除?" }, Menu(main, Ui.Find(tc.Nodes, "引流管"), "subdelete"));
            Assert.False(Ui.Find(tc.Nodes, "引流管").Visible);
            Assert.Contains("Delflag=\"Y\"", NurEmrMaintainDAO.GetKStream("8Kn"));

            // Showing deleted records brings them back in OrangeRed.
            Menu(main, tc.Nodes[0], "显示删除记录ToolStripMenuItem");
            Assert.Equal(Color.OrangeRed, Ui.Find(tc.Nodes, "引流管").BackColor);
            // The root can be neither deleted nor restored.
            Assert.False(Ui.Get<ToolStripMenuItem>(main, "subdelete").Enabled);
            Assert.False(Ui.Get<ToolStripMenuItem>(main, "取消删除ToolStripMenuItem").Enabled);
            // Refreshing the list hides deleted records again.
            Menu(main, tc.Nodes[0], "刷新列表ToolStripMenuItem");
            Assert.False(Ui.Find(tc.Nodes, "引流管").Visible);

            Menu(main, tc.Nodes[0], "显示删除记录ToolStripMenuItem");
            Node red = Ui.Find(tc.Nodes, "引流管");
            Assert.Equal(Color.OrangeRed, red.BackColor);
            // Restoring asks for confirmation; after a reopen the node is visible and no longer
            // red.
            Assert.Equal(new[] { "确定恢复?" }, Menu(main, red, "取消删除ToolStripMenuItem"));
            Assert.False(Ui.Get<ToolStripMenuItem>(main, "subdelete").Enabled);

            main = Reopen(main, "admin");
            Open(main, "外科一病区知识库");
            tc = SubTree(main);
            Assert.True(Ui.Find(tc.Nodes, "引流管").Visible);
            Assert.NotEqual(Color.OrangeRed, Ui.Find(tc.Nodes, "引流管").BackColor);
            Ui.Run(() => main.Close());
            main.Dispose();
        }

        [Fact]
        public void ElementsAreDraggedWithinTheSubTreeAndOntoTheCatalogue()
        {
            // Keeps both catalogue streams so that finally can write them back even if an assert
            // fails.
            string know = NurEmrMaintainDAO.GetGenStream("KnowledgeStock");
            string win = NurEmrMaintainDAO.GetGenStream("WinTmp");
            // Seeds the template tree with J24记录单, which has no record under the 8Kn sub-tree.
            DataComm.SaveEmrMian("WinTmp", "<ROOT><NOD Title=\"界面模版\"><fold1 Title=\"默认目录\"><itm11 Title=\"J24记录单\" RelName=\"DHCNURBG_J24\"><ver111 Title=\"\" Date=\"2024年5月1日\" /></itm11></fold1></NOD></ROOT>");
            try
            {
                frmMain main = LoginTests.Login("admin", "1");
                // After an admin logs in, the current content of "wc" is the template tree.
                TreeControl winTree = (TreeControl)Ui.Get<WindowContent>(main, "wc").CurrentContent.Control;
                Node template = Ui.Find(winTree.Nodes, "J24记录单");
                Open(main, "外科一病区知识库");
                TreeControl tc = SubTree(main);

                // Onto an element, not a folder: nothing moves.
                Assert.Empty(Drop(main, Ui.Find(tc.Nodes, "引流管"), tc, Ui.Find(tc.Nodes, "伤口渗血")));
                Assert.Equal("伤口护理", Ui.Find(tc.Nodes, "引流管").Parent.Text);
                // A screen template has no record under this sub-tree's name.
                Assert.Equal(new[] { "关键字为空，不允许拖动！" }, Drop(main, template, tc, Ui.Find(tc.Nodes, "疼痛")));
                Assert.Equal("默认目录", template.Parent.Text);

                // Dropping onto a folder moves the element under it, and the move persists across
                // a reopen.
                Assert.Empty(Drop(main, Ui.Find(tc.Nodes, "引流管"), tc, Ui.Find(tc.Nodes, "疼痛")));
                Assert.Equal("疼痛", Ui.Find(tc.Nodes, "引流管").Parent.Text);

                TreeControl cat = Catalogue(main);
                // Dropping an element onto a catalogue node adds an entry there with the same
                // Title and RelName.
                Assert.Empty(Drop(main, Ui.Find(tc.Nodes, "伤口渗血"), cat, Ui.Find(cat.Nodes, "病区知识库")));
                Assert.Contains("Title=\"伤口渗血\" RelName=\"8Kn.NODfold1itm11\"", NurEmrMaintainDAO.GetGenStream("KnowledgeStock"));

                main = Reopen(main, "admin");
                Open(main, "外科一病区知识库");
                Assert.Equal("疼痛", Ui.Find(SubTree(main).Nodes, "引流管").Parent.Text);
                Assert.Equal("病区知识库", Ui.Find(Catalogue(main).Nodes, "伤口渗血").Parent.Text);
                Ui.Run(() => main.Close());
                main.Dispose();
            }
            finally
            {
                DataComm.SaveEmrMian("KnowledgeStock", know);
                DataComm.SaveEmrMian("WinTmp", win);
            }
        }
    }
}

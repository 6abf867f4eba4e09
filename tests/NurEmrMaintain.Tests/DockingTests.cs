/*
 * Drives the main window's docked catalogue tabs through the Ui helpers, then checks the window
 * layout and the stored catalogue, lock and backup records through the DAO. Each test logs in, and
 * login already opens the screen catalogue tree WinTmp in the right-hand WindowContent "wc". Menu
 * clicks, saves and double-clicks run inside Ui.Run, which collects the messages they show so they
 * can be compared. All tests share one server's data, so a test that overwrites a stored catalogue
 * reads it first and writes it back afterwards, and lock-sensitive tests unlock before they start.
 */
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Docking;
using NurEmrMaintain.DAO;
using Xunit;

namespace NurEmrMaintain.Tests
{
    /// <summary>The catalogues docked on the right: open, save, close and unlock.</summary>
    [Collection("server")]
    public class DockingTests
    {
        /// <summary>
        /// Looks the menu item up on main by name and clicks it inside Ui.Run, as the tests do for
        /// every action that may show a message; the messages collected there are dropped.
        /// </summary>
        private static void Click(frmMain main, string item)
        {
            Ui.Run(() => Ui.Get<ToolStripMenuItem>(main, item).PerformClick());
        }

        /// <summary>A user opens the node's folders and double-clicks its row: the press focuses it, then DoubleClick.</summary>
        private static void DoubleClick(TreeControl tc, Node node)
        {
            // Ui.RowOf gives the y of the node's row, so the press below lands on that node rather
            // than on whatever row is at a fixed position.
            int y = Ui.RowOf(tc, node);
            // MouseEventArgs takes button, click count, x, y and wheel delta: a left press counted
            // as the second click of a double-click, at the node's row.
            Ui.Call(tc, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 2, 40, y, 0));
            // Only the double-click runs inside Ui.Run, since it is the step that opens a sub-tree
            // or designer tab.
            Ui.Run(() => Ui.Call(tc, "OnDoubleClick", System.EventArgs.Empty));
        }

        /// <summary>
        /// Returns the tree of the tab whose control carries the given name (the catalogue trees
        /// are named WinTmp, PrnReport and KnowledgeStock); when no such tab is open it returns
        /// null, so the caller's assertion or member access fails.
        /// </summary>
        private static TreeControl Tree(WindowContent w, string name)
        {
            foreach (Content c in w.Contents)
            {
                if (c.Control.Name == name)
                {
                    return (TreeControl)c.Control;
                }
            }
            return null;
        }

        [Fact]
        public void EachCatalogueOpensOnceAsATabOfTheRightWindowWithItsIcons()
        {
            frmMain main = LoginTests.Login("admin", "1");
            // StockMenuItem is clicked twice and WinTmp was already open from login; the count of
            // three tabs below shows that reopening a catalogue reuses its tab instead of adding
            // one.
            Click(main, "StockMenuItem");
            Click(main, "MenuDesignRep");
            Click(main, "WinTmpMenuItem");
            Click(main, "StockMenuItem");

            WindowContent wc = Ui.Get<WindowContent>(main, "wc");
            Assert.Equal(DockStyle.Right, wc.Dock);
            Assert.Equal(3, wc.Contents.Count);
            // Each tree's root node carries the catalogue's title.
            Assert.Equal("界面模版", Tree(wc, "WinTmp").Nodes[0].Text);
            Assert.Equal("打印模版", Tree(wc, "PrnReport").Nodes[0].Text);
            Node item = Ui.Find(Tree(wc, "KnowledgeStock").Nodes, "内科一病区知识库");
            // The entry and its parent folder must each show an actual image, not only hold an
            // index, so both the index and the Image are checked.
            Assert.Equal(6, item.ImageIndex);
            Assert.NotNull(item.Image);
            Assert.Equal(3, item.Parent.ImageIndex);
            Assert.NotNull(item.Parent.Image);
            main.Dispose();
        }

        [Fact]
        public void AWardUserSeesItsOwnEntryMarkedWhenTheKnowledgeCatalogueIsOpenedAgain()
        {
            // The stored knowledge catalogue is read here and put back in the finally block;
            // before login it is replaced by a root with no entries, so the entry exists only in
            // what is saved after login.
            string know = NurEmrMaintainDAO.GetGenStream("KnowledgeStock");
            DataComm.SaveEmrMian("KnowledgeStock", "<ROOT><NOD Title=\"知识库\" /></ROOT>");
            try
            {
                frmMain main = LoginTests.Login("hs01", "1");
                // Stored meanwhile by another user; 功能菜单 › 知识库 shows it.
                DataComm.SaveEmrMian("KnowledgeStock", "<ROOT><NOD Title=\"知识库\"><itm1 Title=\"内科一病区知识库\" RelName=\"7Kn\" /></NOD></ROOT>");
                // The knowledge tab is not open yet, so this click loads the catalogue as now
                // stored, including the entry whose RelName is 7Kn.
                Click(main, "StockMenuItem");
                TreeControl tc = Tree(Ui.Get<WindowContent>(main, "wc"), "KnowledgeStock");
                // For the user hs01 that entry is drawn with an OrangeRed back color.
                Assert.Equal(Color.OrangeRed, Ui.Find(tc.Nodes, "内科一病区知识库").BackColor);
                main.Dispose();
            }
            finally
            {
                DataComm.SaveEmrMian("KnowledgeStock", know);
            }
        }

        [Fact]
        public void SaveCatalogueSendsTheTreeAndItsBackupsAndReopeningShowsIt()
        {
            // A main window of an earlier test, disposed without closing, may still hold the lock.
            NurEmrMaintainDAO.unLockEmrSub("WinTmp");
            // seed is written back at the very end; otherwise the nodes added below would stay in
            // the shared catalogue for later tests.
            string seed = NurEmrMaintainDAO.GetGenStream("WinTmp");
            frmMain main = LoginTests.Login("admin", "1");
            WindowContent wc = Ui.Get<WindowContent>(main, "wc");
            TreeControl tc = Tree(wc, "WinTmp");
            // A folder, an item and a version are built by hand; their keys become element names
            // in the stored XML, with fold2 holding itm21, which holds ver211.
            Node fold = new Node();
            fold.Key = "fold2";
            fold.Text = "J4目录";
            Node itm = new Node();
            itm.Key = "itm21";
            itm.Text = "J4记录单";
            Node ver = new Node();
            ver.Key = "ver211";
            ver.Text = "ver211-2024年5月1日";
            itm.Nodes.Add(ver);
            fold.Nodes.Add(itm);
            tc.Nodes[0].Nodes.Add(fold);

            // Saving sends the tree and also takes the WinTmp lock, which
            // ClosingACatalogueOrSubTreeTabReleasesItsLock relies on.
            var messages = Ui.Run(() => Ui.Get<ToolStripMenuItem>(main, "menusave").PerformClick());
            Assert.Equal(new[] { "保存界面模版目录成功!" }, messages);
            // Each node is stored as an element named by its Key with its Text as Title; the match
            // stops at ver211 because the version's attributes are not checked here.
            Assert.Contains("<fold2 Title=\"J4目录\"><itm21 Title=\"J4记录单\"><ver211", NurEmrMaintainDAO.GetGenStream("WinTmp"));
            // The backup lists hold "|key^value" entries: NAME pairs a folder's key with its
            // title, and DATE pairs a version's key with the part of its display text after the
            // hyphen.
            Assert.Contains("|fold2^J4目录", NurEmrMaintainDAO.getbackfoldname("WinTmp", "NAME"));
            Assert.Contains("|ver211^2024年5月1日", NurEmrMaintainDAO.getbackfoldname("WinTmp", "DATE"));

            // After the tab is closed, the menu must build a new tree from the stored catalogue,
            // which is why the old tree is asserted NotSame and the new item must be found in the
            // new one.
            Ui.CloseTab(wc);
            Click(main, "WinTmpMenuItem");
            wc = Ui.Get<WindowContent>(main, "wc");
            Assert.NotSame(tc, Tree(wc, "WinTmp"));
            Assert.NotNull(Ui.Find(Tree(wc, "WinTmp").Nodes, "J4记录单"));
            main.Dispose();
            DataComm.SaveEmrMian("WinTmp", seed);
        }

        [Fact]
        public void SavingACatalogueLockedByAnotherClientReloadsItAndSavesNothing()
        {
            frmMain main = LoginTests.Login("admin", "1");
            WindowContent wc = Ui.Get<WindowContent>(main, "wc");
            TreeControl tc = Tree(wc, "WinTmp");
            Node fold = new Node();
            fold.Key = "fold2";
            fold.Text = "不该保存";
            tc.Nodes[0].Nodes.Add(fold);
            tc.FocusNode = fold;
            // Another client's lock is written directly through the DAO; its two parts come back
            // joined by ^ in the refusal message.
            NurEmrMaintainDAO.LockEmrSub("WinTmp", "10.0.0.9", "4242");

            // A refused save shows exactly one message and reloads the catalogue, so the unsaved
            // node is gone from both the server and the tree while the stored folder 默认目录 is back.
            var messages = Ui.Run(() => Ui.Get<ToolStripMenuItem>(main, "menusave").PerformClick());
            Assert.Equal(new[] { "保存失败！因为：WinTmp已经被锁定,ip地址及进程号为：10.0.0.9^4242\n 为了确保目录结构一致即将同步目录" }, messages);
            Assert.DoesNotContain("不该保存", NurEmrMaintainDAO.GetGenStream("WinTmp"));
            Assert.Null(Ui.Find(tc.Nodes, "不该保存"));
            Assert.NotNull(Ui.Find(tc.Nodes, "默认目录"));
            // The lock is removed before the window is disposed so later tests can save WinTmp.
            NurEmrMaintainDAO.unLockEmrSub("WinTmp");
            main.Dispose();
        }

        [Fact]
        public void ClosingACatalogueOrSubTreeTabReleasesItsLock()
        {
            frmMain main = LoginTests.Login("admin", "1");
            WindowContent wc = Ui.Get<WindowContent>(main, "wc");
            // The save is used only to take the WinTmp lock; isLockEmrSub returns an empty string
            // when the name is unlocked and anything else while it is locked.
            Ui.Run(() => Ui.Get<ToolStripMenuItem>(main, "menusave").PerformClick());
            Assert.NotEqual("", NurEmrMaintainDAO.isLockEmrSub("WinTmp"));
            Ui.CloseTab(wc);
            Assert.Equal("", NurEmrMaintainDAO.isLockEmrSub("WinTmp"));
            // Once its only tab is closed, the window has no current content.
            Assert.Null(wc.CurrentContent);

            Click(main, "StockMenuItem");
            wc = Ui.Get<WindowContent>(main, "wc");
            TreeControl know = Tree(wc, "KnowledgeStock");
            // Double-clicking the knowledge entry opens its sub-tree, named after the entry's
            // RelName 7Kn, in the separate window wcsub and locks that name.
            DoubleClick(know, Ui.Find(know.Nodes, "内科一病区知识库"));
            WindowContent wcsub = Ui.Get<WindowContent>(main, "wcsub");
            Assert.Equal("7Kn", wcsub.CurrentContent.Control.Name);
            Assert.NotEqual("", NurEmrMaintainDAO.isLockEmrSub("7Kn"));
            Ui.CloseTab(wcsub);
            Assert.Equal("", NurEmrMaintainDAO.isLockEmrSub("7Kn"));
            main.Dispose();
        }

        [Fact]
        public void ClosingADesignerTabReleasesItsTemplateLock()
        {
            string seed = NurEmrMaintainDAO.GetGenStream("WinTmp");
            // The version has an empty Title, so the tree shows it as its key, a hyphen and its
            // Date, which is the text searched for below.
            DataComm.SaveEmrMian("WinTmp", "<ROOT><NOD Title=\"界面模版\"><fold1 Title=\"默认目录\"><itm11 Title=\"J17记录单\" RelName=\"DHCNURBG_J17\"><ver111 Title=\"\" Date=\"2024年5月1日\" /></itm11></fold1></NOD></ROOT>");
            // The record key is the catalogue name followed by the keys from the version up to
            // NOD, then fields split by #*^; the fifth field repeats the item's RelName
            // DHCNURBG_J17.
            DataComm.SaveEmrSub("WinTmpver111itm11fold1NOD#*^#*^#*^J17记录单#*^DHCNURBG_J17#*^N", "<Root><MetaData RelName=\"DHCNURBG_J17\" /><InstanceData IDNO=\"100\" /></Root>");
            frmMain main = LoginTests.Login("admin", "1");
            TreeControl tc = Tree(Ui.Get<WindowContent>(main, "wc"), "WinTmp");
            DoubleClick(tc, Ui.Find(tc.Nodes, "ver111-2024年5月1日"));

            WindowContent wform = Ui.Get<WindowContent>(main, "wform");
            Assert.IsType<frmdesign>(wform.CurrentContent.Control);
            // The designer is first placed on the left, then moved into the top window: no left window stays.
            foreach (Control c in Ui.Get<ToolStripContainer>(main, "toolStripContainer1").ContentPanel.Controls)
            {
                Assert.False(c is WindowContent && c.Dock == DockStyle.Left);
            }
            // The lock is taken on the template's RelName, not on its path code, and closing the
            // designer tab releases it.
            Assert.NotEqual("", NurEmrMaintainDAO.isLockEmrSub("DHCNURBG_J17"));
            Ui.CloseTab(wform);
            Assert.Equal("", NurEmrMaintainDAO.isLockEmrSub("DHCNURBG_J17"));
            main.Dispose();
            DataComm.SaveEmrMian("WinTmp", seed);
        }

        [Fact]
        public void DesignWindowsOpenAsTabsOfOneWindowBesideASubTreeDockedLeft()
        {
            string seed = NurEmrMaintainDAO.GetGenStream("WinTmp");
            DataComm.SaveEmrMian("WinTmp", "<ROOT><NOD Title=\"界面模版\"><fold1 Title=\"默认目录\"><itm11 Title=\"Rec1\" RelName=\"DHCNURBG_R1\"><ver111 Title=\"\" Date=\"2024年5月1日\" /></itm11>"
                + "<itm12 Title=\"Rec2\" RelName=\"DHCNURBG_R2\"><ver121 Title=\"\" Date=\"2024年5月1日\" /></itm12></fold1></NOD></ROOT>");
            DataComm.SaveEmrSub("WinTmpver111itm11fold1NOD#*^#*^#*^Rec1#*^DHCNURBG_R1#*^N", "<Root><MetaData RelName=\"DHCNURBG_R1\" /><InstanceData IDNO=\"100\" /></Root>");
            DataComm.SaveEmrSub("WinTmpver121itm12fold1NOD#*^#*^#*^Rec2#*^DHCNURBG_R2#*^N", "<Root><MetaData RelName=\"DHCNURBG_R2\" /><InstanceData IDNO=\"100\" /></Root>");
            // An earlier test may have left 7Kn locked; unlocking it first lets this login open
            // the knowledge sub-tree.
            NurEmrMaintainDAO.unLockEmrSub("7Kn");
            frmMain main = LoginTests.Login("admin", "1");
            Click(main, "StockMenuItem");
            TreeControl stock = Tree(Ui.Get<WindowContent>(main, "wc"), "KnowledgeStock");
            DoubleClick(stock, Ui.Find(stock.Nodes, "内科一病区知识库"));
            Click(main, "WinTmpMenuItem");
            TreeControl tc = Tree(Ui.Get<WindowContent>(main, "wc"), "WinTmp");
            // Versions of two different items are opened in turn; the count of two below shows
            // each becomes a tab of the same wform window rather than a window of its own.
            DoubleClick(tc, Ui.Find(tc.Nodes, "ver111-2024年5月1日"));
            DoubleClick(tc, Ui.Find(tc.Nodes, "ver121-2024年5月1日"));

            Assert.Equal(2, Ui.Get<WindowContent>(main, "wform").Contents.Count);
            // The knowledge sub-tree opened first is still the current content of wcsub after both
            // designers open.
            Assert.Equal("7Kn", Ui.Get<WindowContent>(main, "wcsub").CurrentContent.Control.Name);
            // This test closes main inside Ui.Run before disposing it, where the other tests only
            // dispose it.
            Ui.Run(() => main.Close());
            main.Dispose();
            DataComm.SaveEmrMian("WinTmp", seed);
        }
    }
}

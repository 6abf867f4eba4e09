/*
 * Drives the screen-template designer through its real forms against the shared server. Each
 * server test logs in as admin and adds a template under 默认目录 through the tree menu. It then
 * places fields on the design canvas, saves, and checks the result in the reopened designer or in
 * the stored instance XML. Ui.Run pumps the modal dialogs a click opens and hands each one to an
 * answer callback. Each test reads the WinTmp stream first and writes it back at the end, so the
 * next test sees the same template tree. The last test exercises ConDesign alone on a bare host
 * form, without the server.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Docking;
using NurEmrMaintain.DAO;
using Xunit;

namespace NurEmrMaintain.Tests
{
    /// <summary>The screen-template designer: open and design, save all, canvas size and colour.</summary>
    [Collection("server")]
    public class ScreenDesignerTests
    {
        /// <summary>
        /// Looks through the contents of the "wc" docking window for the control named WinTmp.
        /// Returns null when the template tree is not docked there, and callers then fail on their
        /// first use of the result.
        /// </summary>
        private static TreeControl WinTree(frmMain main)
        {
            foreach (Content c in Ui.Get<WindowContent>(main, "wc").Contents)
            {
                if (c.Control.Name == "WinTmp")
                {
                    return (TreeControl)c.Control;
                }
            }
            return null;
        }

        /// <summary>
        /// Searches depth-first and checks a node before its children. It returns the first node
        /// whose text starts with the given prefix, so the short prefix "ver" matches the first
        /// version node in tree order. Returns null when nothing matches.
        /// </summary>
        private static Node Find(NodeCollection nodes, string text)
        {
            foreach (Node n in nodes)
            {
                Node hit = n.Text.StartsWith(text) ? n : Find(n.Nodes, text);
                if (hit != null)
                {
                    return hit;
                }
            }
            return null;
        }

        /// <summary>Tree menu 增加子项 on 默认目录, answering frmNewItm as a user: type 记录单, a name and a key.</summary>
        private static void AddTemplate(frmMain main, string name, string key)
        {
            TreeControl tc = WinTree(main);
            // Focuses the default folder so that 增加子项 adds the new template under it.
            tc.FocusNode = Find(tc.Nodes, "默认目录");
            // The callback answers only frmNewItm and returns false for any other form that opens.
            Ui.Run(() => Ui.Get<ToolStripMenuItem>(main, "menusubnod").PerformClick(), f =>
            {
                if (!(f is frmNewItm))
                {
                    return false;
                }
                ComboBox type = Ui.Get<ComboBox>(f, "Type");
                // Raises the type box's drop-down handler before choosing 记录单, as a user opening
                // the list would.
                Ui.Call(f, "typStr_DropDown", type, System.EventArgs.Empty);
                type.SelectedItem = "记录单";
                Ui.Get<TextBox>(f, "txtitm").Text = name;
                Ui.Get<TextBox>(f, "txtRel").Text = key;
                Ui.Get<Button>(f, "butsure").PerformClick();
                return true;
            });
        }

        private static frmdesign Designer(frmMain main)
        {
            // The designer is the control of the current content of "wform", which is the tab
            // opened most recently. The cast throws if that control is not a frmdesign.
            return (frmdesign)Ui.Get<WindowContent>(main, "wform").CurrentContent.Control;
        }

        /// <summary>A click on the field in the list arms the canvas; a click on the canvas places it.</summary>
        private static void Place(frmdesign frm, string field, int x, int y)
        {
            ListBox lst = Ui.Get<ListBox>(frm, "lstField");
            int i = 0;
            // Searches the list by each item's Value (the field code) rather than its display
            // text. A code that is not in the list runs past the end and throws an out-of-range
            // exception.
            while (((ComboBoxItem)lst.Items[i]).Value.ToString() != field)
            {
                i++;
            }
            lst.SelectedIndex = i;
            Rectangle r = lst.GetItemRectangle(i);
            // Clicks 2 pixels inside the item's rectangle so the hit lands on that row, which arms
            // the canvas for this field.
            Ui.Call(lst, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, r.X + 2, r.Y + 2, 0));
            // x and y are client coordinates of the canvas, and the click there places the armed
            // field.
            Ui.Call(frm.conDesign2, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
        }

        private static XmlElement Stored(string code)
        {
            XmlDocument doc = new XmlDocument();
            // Loads the stored stream for the code through the named server method and returns
            // Root/InstanceData. Each placed field is a child element of it, named after the field
            // code.
            doc.LoadXml(DataComm.GetstreamData(code, "web.LANDARENNurEmrMainComm:GetKStream"));
            return doc["Root"]["InstanceData"];
        }

        /// <summary>In 表头分组, a column of the list dropped on a node of the tree, as a drag from the list ends.</summary>
        private static void Drop(Form f, TreeControl tree, Node onto, int column)
        {
            // The selected index in listitm is the column that the drop carries.
            Ui.Get<ListBox>(f, "listitm").SelectedIndex = column;
            // DragEventArgs carries screen coordinates, so the point at x 40 on the target's row
            // is converted with PointToScreen.
            Point p = tree.PointToScreen(new Point(40, Ui.RowOf(tree, onto)));
            Ui.Call(f, "tc_DragDrop", tree, new DragEventArgs(null, 0, p.X, p.Y, DragDropEffects.Move, DragDropEffects.Move));
        }

        [Fact]
        public void ANewTemplateIsDesignedSavedAndReopensAsPlacedWhileASecondOpenIsRefused()
        {
            // Keeps the template tree as it was before the test, so it can be written back at the
            // end.
            string seed = NurEmrMaintainDAO.GetGenStream("WinTmp");
            frmMain main = LoginTests.Login("admin", "1");
            AddTemplate(main, "J25记录单", "DHCNURBG_J25");
            frmdesign frm = Designer(main);
            // KCode is the key that was typed into frmNewItm.
            Assert.Equal("DHCNURBG_J25", frm.KCode);
            Assert.Equal(new[] { "日期(D1)", "意识(O2)", "生命体征(T3)" }, new[] {
                Ui.Get<ListBox>(frm, "lstField").Items[0].ToString(), Ui.Get<ListBox>(frm, "lstField").Items[1].ToString(), Ui.Get<ListBox>(frm, "lstField").Items[2].ToString() });

            // Places D1 first and T3 second; the field placed last becomes currentControl.
            Place(frm, "D1", 40, 30);
            Place(frm, "T3", 40, 90);
            DesignForm.ConDesign cd = frm.conDesign2;
            Assert.Equal("T3", cd.currentControl.Name);
            cd.Refresh();
            // The property grid shows the label inside the placed container, not the container
            // itself.
            Label t3 = (Label)Ui.Get<PropertyGrid>(frm, "propertyGrid1").SelectedObject;
            Assert.Same(cd.currentControl.Controls[0], t3);
            t3.Text = "生命体征表";
            Ui.Run(() => Ui.Get<ToolStripButton>(main, "MenuSaveForm").PerformClick());
            // Takes the version name after saving, so the reopened designer can be matched against
            // it.
            string ver = frm.ItmName;

            // The tab's close button, then a double-click on the version.
            Ui.CloseTab(Ui.Get<WindowContent>(main, "wform"));
            // An empty answer from isLockEmrSub means the lock was released when the tab closed.
            Assert.Equal("", NurEmrMaintainDAO.isLockEmrSub("DHCNURBG_J25"));
            TreeControl tc = WinTree(main);
            tc.FocusNode = Find(tc.Nodes, "ver");
            Ui.Run(() => Ui.Call(main, "treeC_DoubleClick", tc, System.EventArgs.Empty));
            frmdesign again = Designer(main);
            Assert.NotSame(frm, again);
            Assert.Equal(ver, again.ItmName);
            Control d1 = again.conDesign2.Controls.Find("D1", false)[0];
            Control t3again = again.conDesign2.Controls.Find("T3", false)[0];
            // The bounds must match exactly, so placement survives the save and the reopen without
            // drift.
            Assert.Equal(cd.Controls.Find("D1", false)[0].Bounds, d1.Bounds);
            Assert.Equal("生命体征表", t3again.Controls[0].Text);

            // A second double-click while the designer is open shows exactly one message,
            // reporting the lock. The same designer stays current and no new tab opens.
            var messages = Ui.Run(() => Ui.Call(main, "treeC_DoubleClick", tc, System.EventArgs.Empty));
            Assert.Single(messages);
            Assert.StartsWith("提示：该模板已经被打开了,ip地址及进程号为：", messages[0]);
            Assert.Same(again, Designer(main));

            // 表头分组 on the table field: 删除节点 with no node chosen does nothing; 后移 puts a group
            // after its next sibling and keeps every group; a column of a deleted group can be dropped again.
            Ui.Get<ListBox>(again, "lstField").SelectedIndex = 2;     // 生命体征(T3), columns 体温, 脉搏, 呼吸
            // order stays null until the first frmGroupHead is answered, and the null check keeps
            // the callback from answering a later one.
            System.Collections.Generic.List<string> order = null;
            Ui.Run(() => Ui.Get<Button>(again, "butHead").PerformClick(), f =>
            {
                if (!(f is frmGroupHead) || order != null)
                {
                    return false;
                }
                order = new System.Collections.Generic.List<string>();
                TreeControl tree = Ui.Get<TreeControl>(f, "treeControl1");
                Node root = tree.Nodes[0];
                Ui.Get<ToolStripMenuItem>(f, "menudelete").PerformClick();
                foreach (string g in new[] { "G1", "G2", "G3" })
                {
                    // Refocuses the root before each add so that G1, G2 and G3 become siblings
                    // rather than nesting inside one another.
                    tree.FocusNode = root;
                    Ui.Run(() => Ui.Get<ToolStripMenuItem>(f, "menuadd").PerformClick(), d =>
                    {
                        if (!(d is frmgrpnod))
                        {
                            return false;
                        }
                        Ui.Get<TextBox>(d, "txtName").Text = g;
                        Ui.Get<Button>(d, "butOK").PerformClick();
                        return true;
                    });
                }
                Drop(f, tree, root.Nodes[0], 0);                    // 体温 into G1
                tree.SelectedNode = root.Nodes[0];
                // Moving G1 down swaps it with G2, which gives the order G2, G1, G3.
                Ui.Get<ToolStripMenuItem>(f, "menumovdown").PerformClick();
                foreach (Node n in root.Nodes)
                {
                    order.Add(n.Text);
                }
                tree.FocusNode = Find(root.Nodes, "G1");
                Ui.Get<ToolStripMenuItem>(f, "menudelete").PerformClick();
                Drop(f, tree, root, 0);                             // 体温 again, now on the root
                Ui.Get<Button>(f, "butsure").PerformClick();
                return true;
            });
            Assert.Equal(new[] { "G2", "G1", "G3" }, order.ToArray());
            // The header string of T3 in the designer's xmldoc must still hold the 体温 column,
            // dropped the second time onto the root.
            Assert.Contains("S1|体温^", Ui.Get<XmlDocument>(again, "xmldoc")["Root"]["T3"].GetAttribute("Head"));
            main.Dispose();
            DataComm.SaveEmrMian("WinTmp", seed);
        }

        [Fact]
        public void SaveWritesEveryOpenScreenDesigner()
        {
            string seed = NurEmrMaintainDAO.GetGenStream("WinTmp");
            frmMain main = LoginTests.Login("admin", "1");
            // Each added template opens its own designer tab, and Designer returns the tab opened
            // last.
            AddTemplate(main, "J26记录单甲", "DHCNURBG_J26A");
            frmdesign first = Designer(main);
            AddTemplate(main, "J26记录单乙", "DHCNURBG_J26B");
            frmdesign second = Designer(main);
            Assert.NotSame(first, second);
            Place(first, "O2", 20, 20);
            Place(second, "D1", 50, 60);

            // A single click on save must write both open designers.
            Ui.Run(() => Ui.Get<ToolStripButton>(main, "MenuSaveForm").PerformClick());
            Assert.Equal("B", Stored(first.ItmName)["O2"].GetAttribute("Typ"));
            Assert.Equal("O2", Stored(first.ItmName)["O2"].GetAttribute("Field"));
            // The click at x 50 is stored as "54". The last test shows the same 4-pixel offset in
            // Y, where bounds of 310 are stored as 314.
            Assert.Equal("54", Stored(second.ItmName)["D1"].GetAttribute("X"));
            // Each designer writes only its own fields, so O2 from the first one does not appear
            // under the second.
            Assert.Null(Stored(second.ItmName)["O2"]);
            main.Dispose();
            DataComm.SaveEmrMian("WinTmp", seed);
        }

        [Fact]
        public void HeightWidthSizeDialogAndColourChangeTheCanvasAndAreKept()
        {
            string seed = NurEmrMaintainDAO.GetGenStream("WinTmp");
            // The config file sits in the application's base directory; its text is kept so it can
            // be written back at the end.
            string config = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "NurEmrapp.xml");
            string configText = File.ReadAllText(config);
            frmMain main = LoginTests.Login("admin", "1");
            AddTemplate(main, "J27记录单", "DHCNURBG_J27");
            frmdesign frm = Designer(main);
            DesignForm.ConDesign cd = frm.conDesign2;
            Size start = cd.Size;
            // One height step up, two width steps up, one height step down and one width step down
            // leave a net of one width step. The assert below shows that a width step is 50
            // pixels.
            Ui.Get<ToolStripButton>(main, "menuAddHeight").PerformClick();
            Ui.Get<ToolStripButton>(main, "menuaddwidth").PerformClick();
            Ui.Get<ToolStripButton>(main, "menuaddwidth").PerformClick();
            Ui.Get<ToolStripButton>(main, "menusubheight").PerformClick();
            Ui.Get<ToolStripButton>(main, "menusubwidth").PerformClick();
            Assert.Equal(new Size(start.Width + 50, start.Height), cd.Size);

            string shown = null;
            Ui.Run(() => Ui.Get<ToolStripButton>(main, "menusetSize").PerformClick(), f =>
            {
                if (!(f is frmSetSize))
                {
                    return false;
                }
                // The dialog comes up prefilled with the current size, which is recorded as "WxH".
                shown = Ui.Get<TextBox>(f, "txtW").Text + "x" + Ui.Get<TextBox>(f, "txtH").Text;
                Ui.Get<TextBox>(f, "txtW").Text = "900";
                Ui.Get<TextBox>(f, "txtH").Text = "700";
                Ui.Get<Button>(f, "butOK").PerformClick();
                return true;
            });
            Assert.Equal((start.Width + 50) + "x" + start.Height, shown);
            Assert.Equal(new Size(900, 700), cd.Size);

            ColorDialog colors = Ui.Get<ColorDialog>(main, "colorDialog1");
            // The colour is preset because the callback closes whatever dialog opens with OK and
            // never picks a colour.
            colors.Color = Color.FromArgb(255, 255, 255, 128);
            Ui.Run(() => Ui.Get<ToolStripButton>(main, "toolStripButton1").PerformClick(), f =>
            {
                f.DialogResult = DialogResult.OK;
                return true;
            });
            Assert.Equal(Color.FromArgb(255, 255, 255, 128).ToArgb(), cd.BackColor.ToArgb());
            XmlDocument doc = new XmlDocument();
            doc.Load(config);
            // Besides changing the canvas, the colour is written to the BackColor element of the
            // config file, with a B attribute of "128".
            Assert.Equal("128", doc["configuration"]["BackColor"].GetAttribute("B"));

            Ui.Run(() => Ui.Get<ToolStripButton>(main, "MenuSaveForm").PerformClick());
            // Saving writes the canvas size as the Width and Height attributes of InstanceData.
            Assert.Equal("900", Stored(frm.ItmName).GetAttribute("Width"));
            Assert.Equal("700", Stored(frm.ItmName).GetAttribute("Height"));

            // With every designer tab closed the size buttons do nothing.
            WindowContent wform = Ui.Get<WindowContent>(main, "wform");
            Ui.CloseTab(wform);
            // cd is still referenced after its tab closes, so the check below shows that the
            // buttons act only on a current designer.
            Assert.Null(wform.CurrentContent);
            foreach (string button in new[] { "menuAddHeight", "menuaddwidth", "menusubheight", "menusubwidth" })
            {
                Ui.Get<ToolStripButton>(main, button).PerformClick();
            }
            Assert.Equal(new Size(900, 700), cd.Size);
            main.Dispose();
            // Writes back the saved config text, since the colour change wrote to the file.
            File.WriteAllText(config, configText);
            DataComm.SaveEmrMian("WinTmp", seed);
        }

        [Fact]
        public void ConDesign_PlacesOnlyWhenArmedAndGetConXmlRebuildsOnAScrolledCanvas()
        {
            // The canvas sits on a shown host form so that scrolling and placement work as they
            // would on screen.
            Form host = new Form();
            DesignForm.ConDesign cd = new DesignForm.ConDesign();
            cd.Size = new Size(300, 200);
            cd.AutoScroll = true;
            // The scrollable area of 1000 by 1000 is larger than the 300 by 200 view, so the
            // canvas can be scrolled.
            cd.AutoScrollMinSize = new Size(1000, 1000);
            host.Controls.Add(cd);
            host.Show();
            // The print designer names its page without arming the cursor: nothing is placed.
            cd.lbname = "Page1";
            cd.lbtext = "Page1";
            cd.ControlTyp = "B";
            Ui.Call(cd, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
            Assert.Empty(cd.Controls);

            // With the canvas scrolled down 300, a click at client y 10 lies at content y 310.
            cd.AutoScrollPosition = new Point(0, 300);
            // A Cross cursor arms the canvas, and the next mouse-down places a control.
            cd.Cursor = Cursors.Cross;
            Ui.Call(cd, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
            Control first = cd.currentControl;
            cd.ProperFlag = true;
            cd.Cursor = Cursors.Cross;
            cd.lbname = "J8";
            cd.lbtext = "图";
            cd.ControlTyp = "J";
            // After this placement the canvas disarms itself: ProperFlag is cleared and the cursor
            // goes back to Arrow.
            Ui.Call(cd, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 120, 50, 0));
            Assert.Equal("J8", cd.currentControl.Name);
            Assert.False(cd.ProperFlag);
            Assert.Equal(Cursors.Arrow, cd.Cursor);
            // Changes the fore colour of the label inside Page1, to show that style survives the
            // XML round trip.
            first.Controls[0].ForeColor = Color.Red;

            XmlNode xml = cd.GetConXml();
            // The stored Y works out as 10 + 300 + 4 = 314, measured in content coordinates rather
            // than the scrolled view.
            Assert.Equal("314", xml["Page1"].GetAttribute("Y"));
            DesignForm.ConDesign other = new DesignForm.ConDesign();
            other.Size = new Size(300, 200);
            host.Controls.Add(other);
            // Rebuilding on an unscrolled canvas puts Page1 at y 310, so the 4-pixel stored offset
            // is removed again.
            other.InitWindow(xml);
            Control page = other.Controls.Find("Page1", false)[0];
            Assert.Equal(new Rectangle(10, 310, first.Width, first.Height), page.Bounds);
            Assert.Equal("Page1", page.Controls[0].Text);
            Assert.Equal(Color.Red.ToArgb(), page.Controls[0].ForeColor.ToArgb());
            // A control of type "J" is rebuilt holding a PictureBox.
            Assert.IsType<PictureBox>(other.Controls.Find("J8", false)[0].Controls[0]);
            host.Dispose();
        }
    }
}

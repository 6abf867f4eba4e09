/*
 * Exercises the print designer frmdesignRep end to end against the stub server. Each test logs in,
 * creates a fresh print template through the catalogue menus, edits it through the designer's
 * controls and canvas, saves it, and reopens it to check what was stored. Helpers reach private
 * handlers and controls through Ui.Call and Ui.Get, drive the canvas with synthesised mouse
 * events, and read the stored XML straight from the server with the same call the program makes.
 * Titles combine a static counter with part of the clock's ticks so templates never clash in the
 * server's data. Screen templates for linking are added by writing the WinTmp catalogue and a
 * version body directly.
 */
using System;
using System.Collections;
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
    /// <summary>
    /// The print designer frmdesignRep: open, pages, page setup, save, table
    /// header, screen-template link, shapes, labels and page parts, the data
    /// tree and 关联界面 from the catalogue.
    /// </summary>
    [Collection("server")]
    public class PrintDesignerTests
    {
        /// <summary>
        /// NewTemplate and AddScreenTemplate share this counter, and each increment keeps titles
        /// and item element names unique within a run.
        /// </summary>
        private static int serial;

        /// <summary>
        /// The search is depth-first with a prefix match on node text: a node is tested before its
        /// children, the first hit in tree order wins, and null comes back when nothing matches.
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

        private static frmdesignRep Designer(frmMain main)
        {
            // The designer lives in the main window's docking area wform, and the cast throws if
            // some other kind of window is current there.
            return (frmdesignRep)Ui.Get<WindowContent>(main, "wform").CurrentContent.Control;
        }

        private static T F<T>(frmdesignRep frm, string name)
        {
            return Ui.Get<T>(frm, name);
        }

        /// <summary>
        /// Logs in, opens 打印报表 and adds a print template on 默认目录 with frmNewItm (no type): the
        /// designer opens and saves it at once. Returns the designer; name is the item's title.
        /// </summary>
        private static frmdesignRep NewTemplate(out frmMain main, out string name)
        {
            main = LoginTests.Login("admin", "1");
            frmMain m = main;
            Ui.Run(() => Ui.Get<ToolStripMenuItem>(m, "MenuDesignRep").PerformClick());
            TreeControl tc = Ui.Tree(main, "PrnReport");
            tc.FocusNode = Find(tc.Nodes, "默认目录");
            // Ticks modulo 100000 keep the title short, so the third template might be titled
            // PD3-48217.
            string title = "PD" + (++serial) + "-" + DateTime.Now.Ticks % 100000;
            // The callback is offered each form that opens; it handles only frmNewItm by filling
            // the title and relation code and pressing OK, and returns false for any other form.
            var messages = Ui.Run(() => Ui.Get<ToolStripMenuItem>(m, "menusubnod").PerformClick(), f =>
            {
                if (!(f is frmNewItm))
                {
                    return false;
                }
                Ui.Get<TextBox>(f, "txtitm").Text = title;
                Ui.Get<TextBox>(f, "txtRel").Text = "DHCNURMouldPrn_" + title;
                Ui.Get<Button>(f, "butsure").PerformClick();
                return true;
            });
            // A new template is saved as soon as the designer opens, so the save message appears
            // within this one action.
            Assert.Contains("保存成功", messages);
            name = title;
            return Designer(main);
        }

        /// <summary>Closes the designer's tab (which unlocks it) and double-clicks its version again.</summary>
        private static frmdesignRep Reopen(frmMain main, string name, System.Collections.Generic.List<string> messages = null)
        {
            Ui.CloseTab(Ui.Get<WindowContent>(main, "wform"));
            TreeControl tc = Ui.Tree(main, "PrnReport");
            Node item = Find(tc.Nodes, name);
            // The item's last child is its newest version, and that version is what the
            // double-click opens.
            tc.FocusNode = item.Nodes[item.Nodes.Count - 1];
            var shown = Ui.Run(() => Ui.Call(tc, "OnDoubleClick", EventArgs.Empty));
            if (messages != null)
            {
                // Messages shown while reopening are handed back only when the caller passes a
                // list, as the repair test does.
                messages.AddRange(shown);
            }
            return Designer(main);
        }

        private static XmlDocument Stored(frmdesignRep frm)
        {
            XmlDocument doc = new XmlDocument();
            // The body is fetched by the template's ItmName, and LoadXml throws if the server's
            // answer is not valid XML.
            doc.LoadXml(DataCommGet(frm.ItmName));
            return doc;
        }

        private static string DataCommGet(string code)
        {
            // The code is passed as parr:<code>! with ! as the separator, and CommString carries
            // the answer text.
            return Comm.DocServComm.GetEmrData("web.LANDARENNurEmrMainComm:GetKStream", "parr:" + code + "!", "!").CommString;
        }

        private static void Click(frmdesignRep frm, string button)
        {
            Ui.Run(() => F<Button>(frm, button).PerformClick());
        }

        /// <summary>A press, a drag in steps and a release on the canvas.</summary>
        private static void Drag(frmdesignRep frm, int x1, int y1, int x2, int y2)
        {
            Control c = frm.conDesign1;
            // The control's protected handlers are called directly, so no real mouse or window
            // focus is needed, and the move to the midpoint gives the designer a drag in progress
            // before the end point arrives.
            Ui.Call(c, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x1, y1, 0));
            Ui.Call(c, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, (x1 + x2) / 2, (y1 + y2) / 2, 0));
            Ui.Call(c, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, x2, y2, 0));
            Ui.Call(c, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, x2, y2, 0));
        }

        private static void CanvasClick(frmdesignRep frm, int x, int y)
        {
            // Press and release happen at the same point, which makes a zero-length drag that the
            // current tool receives as a click.
            Drag(frm, x, y, x, y);
        }

        private static TreeControl DataTree(frmdesignRep frm)
        {
            // getTree is private, and Ui.Call hands its result back as an object that is then
            // cast.
            return (TreeControl)Ui.Call(frm, "getTree");
        }

        /// <summary>A click on a node of the 数据 tree (focus, then the tree's Click).</summary>
        private static void ClickNode(frmdesignRep frm, Node node)
        {
            TreeControl t = DataTree(frm);
            t.FocusNode = node;
            t.SelectedNode = node;
            Ui.Run(() => Ui.Call(t, "OnClick", EventArgs.Empty));
        }

        private static System.Collections.Generic.List<string> Names(frmdesignRep frm)
        {
            var names = new System.Collections.Generic.List<string>();
            // Each placed element appears as a child whose element name is the element's name,
            // which lets tests match prefixes such as Label or PageHead.
            foreach (XmlNode n in frm.conDesign1.GetConXml().ChildNodes)
            {
                names.Add(n.Name);
            }
            return names;
        }

        /// <summary>
        /// A screen template with one version holding the 记录单 fields, added to the 界面模版 catalogue
        /// and stored through the program's own server calls. Returns the item title.
        /// </summary>
        private static string AddScreenTemplate(out string code)
        {
            XmlDocument cat = new XmlDocument();
            // The whole WinTmp catalogue is read, one item with one version is added under
            // ROOT/NOD/fold1, and the catalogue is written back, so fold1 must already exist in
            // the server's data.
            cat.LoadXml(NurEmrMaintainDAO.GetGenStream("WinTmp"));
            XmlNode fold = cat["ROOT"]["NOD"]["fold1"];
            string itm = "itm9" + (++serial);
            string title = "SCR" + serial;
            XmlElement it = cat.CreateElement(itm);
            it.SetAttribute("Title", title);
            XmlElement ver = cat.CreateElement("ver1");
            ver.SetAttribute("Date", "2026-01-01");
            it.AppendChild(ver);
            fold.AppendChild(it);
            Assert.Equal("0", Comm.DocServComm.SaveEmrMian("WinTmp", cat.OuterXml));
            // The code joins the version, item, folder and NOD element names in that order, so
            // item itm93 gives WinTmpver1itm93fold1NOD.
            code = "WinTmpver1" + itm + "fold1NOD";
            // BG.xml from the program folder serves as the version body, with its RelName made
            // unique by appending the title.
            string xml = File.ReadAllText(Path.Combine(Comm.CurrPath, "BG.xml")).Replace("RelName=\"DHCNURBG_\"", "RelName=\"DHCNURBG_" + title + "\"");
            // The first argument joins the code, two empty fields, the title, the relation name
            // and N with the #*^ separator, and 0 is the success answer.
            Assert.Equal("0", NurEmrMaintainDAO.SaveEmrSub(code + "#*^#*^#*^" + title + "#*^DHCNURBG_" + title + "#*^N", xml));
            return title;
        }

        /// <summary>Answers frmwindtmpdata by double-clicking the screen template's item.</summary>
        private static Func<Form, bool> PickScreen(string title)
        {
            return f =>
            {
                if (!(f is frmwindtmpdata))
                {
                    return false;
                }
                TreeControl t = Ui.Get<TreeControl>(f, "treeC");
                t.FocusNode = Find(t.Nodes, title);
                // Double-clicking the focused item is how the picker takes its choice.
                Ui.Call(t, "OnDoubleClick", EventArgs.Empty);
                return true;
            };
        }

        [Fact]
        public void NewTemplateOpensWithPrinterPapersAndPagesAreAddedAndRemoved()
        {
            frmMain main;
            string name;
            frmdesignRep frm = NewTemplate(out main, out name);
            ComboBox papers = F<ComboBox>(frm, "cmbPaperTyp");
            // The papers must be offered in exactly this order.
            Assert.Equal(new[] { "A4", "A3", "A5", "B5", "Letter" }, Array.ConvertAll(new ArrayList(papers.Items).ToArray(), o => o.ToString()));
            Assert.Equal("A4", papers.Text);
            // a new template takes the printer's orientation flag (DC_ORIENTATION 90: landscape)
            Assert.True(F<RadioButton>(frm, "radland").Checked);
            // In landscape A4 the width and length are swapped, giving 297 by 210.
            Assert.Equal(297m, F<NumericUpDown>(frm, "numWidth").Value);
            Assert.Equal(210m, F<NumericUpDown>(frm, "numleng").Value);
            TreeControl tree = DataTree(frm);
            Assert.Equal("系统数据", tree.Nodes[0].Text);
            Assert.Equal("页眉页脚", tree.Nodes[1].Text);
            // This is the canvas height for one page; pages stack, so three pages measure about
            // three times as much, within 2 pixels for rounding.
            int page = frm.conDesign1.Height;

            Click(frm, "btnAddPage");
            Click(frm, "btnAddPage");
            Assert.Equal(3, frm.PageNum);
            Assert.InRange(frm.conDesign1.Height, 3 * page - 2, 3 * page + 2);
            Click(frm, "butDelPage");
            Click(frm, "butDelPage");
            // There are three removals after two additions, so the last removal meets a single
            // page and PageNum stays at 1.
            Click(frm, "butDelPage");
            Assert.Equal(1, frm.PageNum);
            Assert.Equal(page, frm.conDesign1.Height);
            main.Dispose();
        }

        [Fact]
        public void PageSetupAndRecordSetBindingAreSavedAndComeBackOnReopening()
        {
            frmMain main;
            string name;
            frmdesignRep frm = NewTemplate(out main, out name);
            F<ComboBox>(frm, "cmbPaperTyp").Text = "A5";
            F<RadioButton>(frm, "radland").Checked = true;
            // Choosing A5 in landscape sets the length to A5's short side, 148.
            Assert.Equal(148m, F<NumericUpDown>(frm, "numleng").Value);
            F<NumericUpDown>(frm, "numWidth").Value = 200;     // a size of the user's own, not the printer's
            F<NumericUpDown>(frm, "numtop").Value = 12;
            F<NumericUpDown>(frm, "rown").Value = 20;
            F<NumericUpDown>(frm, "coln").Value = 3;
            F<RadioButton>(frm, "radRecord").Checked = true;
            F<TextBox>(frm, "txtCls").Text = "web.LANDARENNurRecPrint";
            Crownwood.DotNetMagic.Controls.TabControl tabs = F<Crownwood.DotNetMagic.Controls.TabControl>(frm, "tabControl1");
            tabs.SelectedIndex = 1;
            tabs.SelectedIndex = 0;                              // leaving 页面设置 reads the query head
            Node qt = Find(DataTree(frm).Nodes, "数据");
            Assert.Equal(6, qt.Nodes.Count);
            Assert.Equal("CareDate", qt.Nodes[0].Text);
            Click(frm, "butLabel");
            // A label is placed so that the saved template holds a canvas element besides its page
            // setup.
            CanvasClick(frm, 120, 130);
            Assert.Contains("保存成功", Ui.Run(() => F<Button>(frm, "butSave").PerformClick()));

            // Reopening starts from the stored version, so every value checked below must have
            // come back from the server.
            frm = Reopen(main, name);
            Assert.Equal("A5", F<ComboBox>(frm, "cmbPaperTyp").Text);
            Assert.True(F<RadioButton>(frm, "radland").Checked);
            Assert.Equal(200m, F<NumericUpDown>(frm, "numWidth").Value);
            // The length stays 148 while the width keeps the user's 200, so a custom width
            // survives even though the paper is still named A5.
            Assert.Equal(148m, F<NumericUpDown>(frm, "numleng").Value);
            Assert.Equal(12m, F<NumericUpDown>(frm, "numtop").Value);
            Assert.Equal(20, frm.Rown);
            Assert.Equal(3, frm.Coln);
            Assert.True(F<RadioButton>(frm, "radRecord").Checked);
            Assert.Equal("web.LANDARENNurRecPrint", F<TextBox>(frm, "txtCls").Text);
            Assert.Equal(6, Find(DataTree(frm).Nodes, "数据").Nodes.Count);
            Assert.Contains(Names(frm), n => n.StartsWith("Label"));
            main.Dispose();
        }

        [Fact]
        public void MethodBindingListsTheFieldsTheMethodAnswers()
        {
            frmMain main;
            string name;
            frmdesignRep frm = NewTemplate(out main, out name);
            // Method binding uses class, method and parameter together, and after the tab switch
            // the tree lists the four fields this method answers.
            F<RadioButton>(frm, "radmeth").Checked = true;
            F<TextBox>(frm, "txtCls").Text = "web.LANDARENNurseRecordPrint";
            F<TextBox>(frm, "txtMth").Text = "GetCareRecComm";
            F<TextBox>(frm, "txtparrm").Text = "1";
            Crownwood.DotNetMagic.Controls.TabControl tabs = F<Crownwood.DotNetMagic.Controls.TabControl>(frm, "tabControl1");
            tabs.SelectedIndex = 1;
            tabs.SelectedIndex = 0;
            Node qt = Find(DataTree(frm).Nodes, "数据");
            Assert.Equal(new[] { "RecDate", "RecTime", "Content", "Signature" }, new[] { qt.Nodes[0].Text, qt.Nodes[1].Text, qt.Nodes[2].Text, qt.Nodes[3].Text });
            main.Dispose();
        }

        [Fact]
        public void TableHeaderIsEditedAndSurvivesLaterSaves()
        {
            frmMain main;
            string name;
            frmdesignRep frm = NewTemplate(out main, out name);
            // The callback fills frmSetPrintTitle's grid with field, text and width rows and then
            // confirms.
            Ui.Run(() => F<Button>(frm, "butSetTitle").PerformClick(), f =>
            {
                if (!(f is frmSetPrintTitle))
                {
                    return false;
                }
                DataGridView grid = Ui.Get<DataGridView>(f, "grid");
                grid.Rows.Add("CareDate", "日期", "90");
                grid.Rows.Add("Temperature", "体温", "60");
                Ui.Get<Button>(f, "butOk").PerformClick();
                return true;
            });
            Assert.Contains("保存成功", Ui.Run(() => F<Button>(frm, "butSave").PerformClick()));

            frm = Reopen(main, name);
            ClickNode(frm, DataTree(frm).Nodes[0]);              // a tree click saves silently
            // THEAD holds one child per grid row in grid order, so the second child carries the
            // text 体温.
            XmlNode thead = Stored(frm)["Root"]["THEAD"];
            Assert.NotNull(thead);
            Assert.Equal(2, thead.ChildNodes.Count);
            Assert.Equal("体温", thead.ChildNodes[1].Attributes["Text"].Value);
            main.Dispose();
        }

        [Fact]
        public void ScreenTemplateIsPickedLinkedAndShownAgainOnReopening()
        {
            string code;
            string screen = AddScreenTemplate(out code);
            frmMain main;
            string name;
            frmdesignRep frm = NewTemplate(out main, out name);
            F<Crownwood.DotNetMagic.Controls.TabControl>(frm, "tabControl1").SelectedIndex = 1;     // 页面设置
            Ui.Run(() => F<Button>(frm, "butlink").PerformClick(), f =>
            {
                if (!(f is frmjmcode))
                {
                    return false;
                }
                TreeControl t = null;
                // The picker's tree is found by type among its top-level controls, and the last
                // TreeControl in the list wins.
                foreach (Control c in f.Controls)
                {
                    t = c as TreeControl ?? t;
                }
                Ui.Call(t, "OnDoubleClick", EventArgs.Empty);      // on the blank area first: no node yet
                t.FocusNode = Find(t.Nodes, screen);
                Ui.Call(t, "OnDoubleClick", EventArgs.Empty);
                return true;
            });
            // The pick writes the relation code, DHCNURBG_ plus the title, into LinkEmrCode and
            // the title alone into EmrCodeName.
            Assert.Equal("DHCNURBG_" + screen, F<TextBox>(frm, "LinkEmrCode").Text);
            Assert.Equal(screen, F<TextBox>(frm, "EmrCodeName").Text);
            // Linking is refused until a type is given, which is then set by typing straight into
            // the combo box's text.
            Assert.Equal(new[] { "界面模板类型不能为空！" }, Ui.Run(() => F<Button>(frm, "btnlink").PerformClick()));
            F<ComboBox>(frm, "EmrCodeType").Text = "表格记录单";
            Assert.Equal(new[] { "关联成功！" }, Ui.Run(() => F<Button>(frm, "btnlink").PerformClick()));

            frm = Reopen(main, name);
            Assert.Equal("DHCNURBG_" + screen, F<TextBox>(frm, "LinkEmrCode").Text);
            Assert.Equal("表格记录单", F<ComboBox>(frm, "EmrCodeType").Text);
            main.Dispose();
        }

        [Fact]
        public void ShapesAreDrawnInColourDeletedUndoneAndComeBackOnReopening()
        {
            frmMain main;
            string name;
            frmdesignRep frm = NewTemplate(out main, out name);
            Click(frm, "Red");
            TrackBar width = F<TrackBar>(frm, "tbarLineWidth");
            width.Value = 3;
            // Setting Value in code raises no Scroll event, so the handler is called directly to
            // pass the width on to the drawing tool.
            Ui.Call(width, "OnScroll", EventArgs.Empty);
            Click(frm, "btnLine");
            Drag(frm, 100, 100, 300, 100);
            Click(frm, "Blue");
            Click(frm, "btnRectangle");
            Drag(frm, 400, 400, 320, 330);                        // dragged up and left
            Click(frm, "btnEllipse");
            Drag(frm, 100, 500, 200, 560);
            Click(frm, "btnCircle");
            Drag(frm, 250, 700, 280, 740);
            Assert.Equal(4, frm.getCurrentShapes().Count);

            // A y of 101 is one pixel off the line at y 100, so selection must accept a near hit.
            CanvasClick(frm, 200, 101);                           // the hand tool selects the line
            Assert.Equal(0, frmdesignRep.selShapIndex);
            Click(frm, "btnDeleteLine");                          // 删除(线)
            Assert.Equal(3, frm.getCurrentShapes().Count);
            Click(frm, "btnDeleteLine");                          // nothing selected: undo
            Assert.Equal(4, frm.getCurrentShapes().Count);
            Assert.Contains("保存成功", Ui.Run(() => F<Button>(frm, "butSave").PerformClick()));

            frm = Reopen(main, name);
            ArrayList shapes = frm.getCurrentShapes();
            Assert.Equal(4, shapes.Count);
            BaseShape line = null;
            foreach (BaseShape s in shapes)
            {
                line = s is LineShape ? s : line;
            }
            // The line comes back with its end point, its red pen and its width of 3 intact.
            Assert.Equal(new Point(300, 100), line.getP2());
            Assert.Equal(Color.Red.ToArgb(), line.penColor.ToArgb());
            Assert.Equal(3, line.penwidth);
            Click(frm, "btnClear");
            // 清空 removes every shape at once.
            Assert.Empty(frm.getCurrentShapes());
            main.Dispose();
        }

        [Fact]
        public void LabelImageHeaderFooterAndPageNumberArePlacedAndKept()
        {
            frmMain main;
            string name;
            frmdesignRep frm = NewTemplate(out main, out name);
            // A 20 by 10 PNG in the temp folder serves as the picture, and Ui.Choose answers the
            // file dialog with its path.
            string png = Path.Combine(Path.GetTempPath(), "pd-logo.png");
            using (Bitmap b = new Bitmap(20, 10))
            {
                b.Save(png);
            }
            Click(frm, "butLabel");
            CanvasClick(frm, 100, 100);
            Ui.Run(() => F<Button>(frm, "butimage").PerformClick(), f => Ui.Choose(f, png));
            CanvasClick(frm, 300, 100);
            Click(frm, "buthead");
            CanvasClick(frm, 100, 50);
            Click(frm, "butfoot");
            CanvasClick(frm, 100, 1000);
            Click(frm, "butpageno");
            CanvasClick(frm, 400, 1000);
            Assert.Contains("保存成功", Ui.Run(() => F<Button>(frm, "butSave").PerformClick()));

            frm = Reopen(main, name);
            string names = string.Join(",", Names(frm).ToArray());
            Assert.Matches("Label\\d+", names);
            // The placed image is stored under J followed by digits.
            Assert.Matches("J\\d+", names);
            Assert.Matches("PageHead\\d+", names);
            Assert.Matches("PageFoot\\d+", names);
            Assert.Matches("PageNo\\d+", names);
            XmlNode phf = Stored(frm)["Root"]["PageHeadFoot"];
            Assert.Equal(4, phf.ChildNodes.Count);                // PageHead, PageFoot, PageNo and the image
            main.Dispose();
        }

        [Fact]
        public void FieldsOfALinkedScreenTemplateHeaderFieldsAndQueryFieldsArePlaced()
        {
            string code;
            string screen = AddScreenTemplate(out code);
            frmMain main;
            string name;
            frmdesignRep frm = NewTemplate(out main, out name);
            Ui.Run(() => Ui.Get<ToolStripMenuItem>(frm, "menuWintmp").PerformClick(), PickScreen(screen));
            Node template = Find(DataTree(frm).Nodes, screen);
            // A linked screen template appears in the data tree with its catalogue code as the
            // node key.
            Assert.Equal(code, template.Key.ToString());

            Node date = null;
            foreach (Node n in template.Nodes)
            {
                // D1 is a field from the BG.xml body, and the loop keeps the last child keyed D1.
                date = n.Key.ToString() == "D1" ? n : date;
            }
            ClickNode(frm, date);
            // Clicking a field arms the canvas: the cursor becomes a crosshair and lbname holds
            // the name that the next canvas click places.
            Assert.Equal(Cursors.Cross, frm.conDesign1.Cursor);
            string bound = frm.conDesign1.lbname;
            CanvasClick(frm, 150, 200);
            Assert.Contains(bound, Names(frm));

            DataTree(frm).FocusNode = date;                       // 置为页眉页脚
            Ui.Run(() => Ui.Get<ToolStripMenuItem>(frm, "menupagefoothead").PerformClick());
            // The header field lands as the first child of the second root node, 页眉页脚.
            Node head = DataTree(frm).Nodes[1].Nodes[0];
            ClickNode(frm, head);
            Assert.Equal(Cursors.Cross, frm.conDesign1.Cursor);
            CanvasClick(frm, 150, 40);

            F<RadioButton>(frm, "radRecord").Checked = true;
            F<TextBox>(frm, "txtCls").Text = "web.LANDARENNurRecPrint";
            Crownwood.DotNetMagic.Controls.TabControl tabs = F<Crownwood.DotNetMagic.Controls.TabControl>(frm, "tabControl1");
            tabs.SelectedIndex = 1;
            tabs.SelectedIndex = 0;
            // This is the query's third field, which the canvas places under the name
            // _Temperature.
            ClickNode(frm, Find(DataTree(frm).Nodes, "数据").Nodes[2]);
            CanvasClick(frm, 150, 300);
            Assert.Contains("_Temperature", Names(frm));
            Assert.Contains("保存成功", Ui.Run(() => F<Button>(frm, "butSave").PerformClick()));

            frm = Reopen(main, name);
            XmlDocument doc = Stored(frm);
            // The placed field refers back to screen code plus field key, such as
            // WinTmpver1itm95fold1NOD.D1, and the header entry HFNOD0 stores the same reference in
            // its name attribute.
            Assert.Equal(code + ".D1", doc["Root"]["MetaData"][bound].Attributes["Rel"].Value);
            Assert.Equal(code + ".D1", doc["Root"]["PageHeadFoot"]["HFNOD0"].Attributes["name"].Value);
            Assert.NotNull(Find(DataTree(frm).Nodes, screen));
            // Three elements are expected: the D1 field, the header field and the query field.
            Assert.Equal(3, Names(frm).Count);

            Node again = DataTree(frm).Nodes[1].Nodes[0];         // 删除 the header field, then the template
            DataTree(frm).SelectedNode = again;
            // Deletion goes through the tree's context menu and acts on the selected node.
            Ui.Run(() => Ui.Get<ToolStripMenuItem>(frm, "menudel").PerformClick());
            Assert.Equal(0, DataTree(frm).Nodes[1].Nodes.Count);
            DataTree(frm).SelectedNode = Find(DataTree(frm).Nodes, screen);
            Ui.Run(() => Ui.Get<ToolStripMenuItem>(frm, "menudel").PerformClick());
            Assert.Null(Find(DataTree(frm).Nodes, screen));
            main.Dispose();
        }

        [Fact]
        public void CatalogueLinkAddsTheScreenTemplateToThePrintTemplate()
        {
            string code;
            string screen = AddScreenTemplate(out code);
            frmMain main;
            string name;
            frmdesignRep frm = NewTemplate(out main, out name);
            // ItmName is kept before linking because the stored body is read by that code
            // afterwards.
            string prn = frm.ItmName;
            TreeControl tc = Ui.Tree(main, "PrnReport");
            Node item = Find(tc.Nodes, name);
            // The catalogue link acts on the focused node, here the item's first version.
            tc.FocusNode = item.Nodes[0];
            var messages = Ui.Run(() => Ui.Get<ToolStripMenuItem>(main, "menuRelWin").PerformClick(), PickScreen(screen));
            // No message is shown, so the result is checked in the stored body, where the first
            // linked screen template is Tmp0 under WinTmp.
            Assert.Empty(messages);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(DataCommGet(prn));
            Assert.Equal(code, doc["Root"]["WinTmp"]["Tmp0"].Attributes["WinCode"].Value);
            Assert.Equal(screen, doc["Root"]["WinTmp"]["Tmp0"].Attributes["WinTitle"].Value);
            main.Dispose();
        }

        [Fact]
        public void LinkIsOfferedInAFreshlyOpenedPrintCatalogueOnly()
        {
            frmMain main = LoginTests.Login("admin", "1");
            ToolStripMenuItem link = Ui.Get<ToolStripMenuItem>(main, "menuRelWin");
            TreeControl win = Ui.Tree(main, "WinTmp");
            win.FocusNode = Find(win.Nodes, "默认目录");
            // The Opening handler is called without showing the menu, so only its enabling logic
            // runs against the focused tree.
            Ui.Call(main, "contextMenuStrip1_Opening", main, new System.ComponentModel.CancelEventArgs());
            Assert.False(link.Enabled);
            Ui.Run(() => Ui.Get<ToolStripMenuItem>(main, "MenuDesignRep").PerformClick());
            TreeControl prn = Ui.Tree(main, "PrnReport");
            prn.FocusNode = Find(prn.Nodes, "默认目录");
            Ui.Call(main, "contextMenuStrip1_Opening", main, new System.ComponentModel.CancelEventArgs());
            Assert.True(link.Enabled);
            main.Dispose();
        }

        /// <summary>A rectangle dragged up and left is drawn like one dragged down and right.</summary>
        [Fact]
        public void Shapes_RectangleDraggedUpAndLeftIsDrawn()
        {
            frmMain main;
            string name;
            frmdesignRep frm = NewTemplate(out main, out name);
            Click(frm, "Red");
            Click(frm, "btnRectangle");
            // The drag runs from (300,300) up and left to (200,200), so the rectangle's edges
            // should lie at x 200 to 300 and y 200 to 300.
            Drag(frm, 300, 300, 200, 200);
            using (Bitmap bmp = new Bitmap(400, 400))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                // The paint handler draws onto a bitmap, where (250,200) lies on the top edge and
                // (200,250) on the left edge, and both must be red.
                Ui.Call(frm, "conDesign1_Paint", frm.conDesign1, new PaintEventArgs(g, new Rectangle(0, 0, 400, 400)));
                Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(250, 200).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(200, 250).ToArgb());
            }
            main.Dispose();
        }

        /// <summary>
        /// A press and release without a drag leaves no shape; after 清空 a stale selection deletes
        /// nothing; the hand tool moves a shape and undo puts it back.
        /// </summary>
        [Fact]
        public void Shapes_ClickWithoutDragClearAndMoveKeepTheShapeListAndHistoryRight()
        {
            frmMain main;
            string name;
            frmdesignRep frm = NewTemplate(out main, out name);
            // Each tool gets a press and release at a single point, and none of them may add a
            // shape.
            foreach (string tool in new[] { "btnLine", "btnRectangle", "btnEllipse", "btnCircle" })
            {
                Click(frm, tool);
                CanvasClick(frm, 200, 200);
            }
            Assert.Empty(frm.getCurrentShapes());

            Click(frm, "btnLine");
            Drag(frm, 100, 100, 200, 100);
            // Right after drawing, a click on the line selects it as shape 0.
            CanvasClick(frm, 150, 100);
            Assert.Equal(0, frmdesignRep.selShapIndex);
            Click(frm, "btnClear");
            // After 清空 the old index 0 refers to nothing, so the delete button removes nothing and
            // the list stays empty.
            Click(frm, "btnDeleteLine");
            Assert.Empty(frm.getCurrentShapes());

            Click(frm, "btnLine");
            Drag(frm, 100, 100, 200, 100);
            Drag(frm, 150, 100, 150, 160);                        // the hand tool moves it down 60
            Assert.Equal(new Point(100, 160), ((BaseShape)frm.getCurrentShapes()[0]).getP1());
            CanvasClick(frm, 600, 600);                           // a click beside it drops the selection
            Click(frm, "btnDeleteLine");
            // With no selection the delete button undoes, and the undo puts the line back where it
            // was before the move.
            Assert.Equal(new Point(100, 100), ((BaseShape)frm.getCurrentShapes()[0]).getP1());
            main.Dispose();
        }

        /// <summary>
        /// 参数 (frmParrm) for the designer with a parameter name given twice: OK fills GParrm by position.
        /// </summary>
        [Fact]
        public void Parameters_ANameGivenTwiceIsTakenOnOk()
        {
            frmMain main;
            string name;
            frmdesignRep frm = NewTemplate(out main, out name);
            frmParrm dialog = new frmParrm();
            // A name given twice yields two input boxes called EpisodeID, and Controls.Find
            // returns both of them.
            dialog.parrm = new[] { "EpisodeID", "EpisodeID", "RecDate" };
            dialog.frmrp = frm;
            dialog.txtParrm.Visible = false;
            Ui.Run(() => dialog.ShowDialog(), f =>
            {
                if (f != dialog)
                {
                    return false;
                }
                foreach (Control box in f.Controls.Find("EpisodeID", false))
                {
                    box.Text = "12";
                }
                f.Controls.Find("RecDate", false)[0].Text = "2026-01-01";
                Ui.Get<Button>(f, "butSure").PerformClick();
                return true;
            });
            Assert.Equal(DialogResult.OK, dialog.DialogResult);
            // GParrm follows parrm by position, so both EpisodeID entries receive 12.
            Assert.Equal(new[] { "12", "12", "2026-01-01" }, new[] { frm.GParrm[0], frm.GParrm[1], frm.GParrm[2] });
            main.Dispose();
        }

        /// <summary>A stored template whose element names start with 0 still opens after the repair.</summary>
        [Fact]
        public void Open_TemplateWithTagNamesStartingWithZeroIsRepaired()
        {
            frmMain main;
            string name;
            frmdesignRep frm = NewTemplate(out main, out name);
            XmlDocument doc = Stored(frm);
            // An element whose name begins with a digit, which is not a valid XML name, is
            // inserted ahead of MetaData and saved under the template's own name, text and code.
            string xml = doc.OuterXml.Replace("<MetaData", "<0x>a</0x><MetaData");
            Assert.Equal("0", NurEmrMaintainDAO.SaveEmrSub(frm.ItmName + "#*^#*^#*^" + frm.ItmText + "#*^" + frm.KCode + "#*^N", xml));
            var messages = new System.Collections.Generic.List<string>();
            frm = Reopen(main, name, messages);
            // No message appears while opening, and the full paper list shows the designer
            // finished loading the repaired body.
            Assert.Empty(messages);
            Assert.Equal(5, F<ComboBox>(frm, "cmbPaperTyp").Items.Count);
            main.Dispose();
        }
    }
}

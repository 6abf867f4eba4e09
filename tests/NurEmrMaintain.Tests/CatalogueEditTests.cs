/*
 * These UI tests drive the running main form against the shared server to check catalogue editing:
 * adding folders, templates and knowledge entries, deleting and restoring them, dragging them
 * between folders, and searching. Each test logs in, clicks menu items through Ui.Run, and fills
 * in the dialog that appears from a callback that is handed each form. It then reads back what was
 * saved, both the catalogue XML through NurEmrMaintainDAO.GetGenStream and the template record
 * through DataComm.GetstreamData. Because all tests write to the same server data, every title and
 * keyword is made unique with Unique. The collection attribute keeps these tests from running in
 * parallel with the other classes in the "server" collection.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Docking;
using NurEmrMaintain.DAO;
using Xunit;

namespace NurEmrMaintain.Tests
{
    /// <summary>
    /// Catalogue editing: add folder, add template, add knowledge entry, delete and
    /// restore, drag to another folder, search.
    /// </summary>
    [Collection("server")]
    public class CatalogueEditTests
    {
        /// <summary>
        /// Counter shared by every call to Unique in this class, so two names made within the same
        /// second still differ.
        /// </summary>
        private static int serial;

        /// <summary>
        /// Appends the current time and the next serial to s. For example, "目录" at 14:03:07 with
        /// serial 3 becomes "目录1403073", so repeated runs against the same server do not clash.
        /// </summary>
        private static string Unique(string s)
        {
            serial++;
            return s + DateTime.Now.ToString("HHmmss") + serial;
        }

        private static void Click(frmMain main, string item)
        {
            Ui.Get<ToolStripMenuItem>(main, item).PerformClick();
        }

        /// <summary>增加目录 on the root, answering frmfolditm.</summary>
        private static Node AddFolder(frmMain main, TreeControl tc, string title)
        {
            // The root node is focused first, so the new folder always goes directly under the
            // catalogue root.
            tc.FocusNode = tc.Nodes[0];
            Ui.Run(() => Click(main, "menuaddnod"), f =>
            {
                // The callback is also handed forms other than the folder dialog; it returns false
                // for those and leaves them alone.
                if (!(f is frmfolditm))
                {
                    return false;
                }
                Ui.Get<TextBox>(f, "txtTitle").Text = title;
                Ui.Get<TextBox>(f, "txtDesc").Text = "说明";
                Ui.Get<TextBox>(f, "txtTyp").Text = "T1";
                Ui.Get<TextBox>(f, "txtCat").Text = "C1";
                Ui.Get<Button>(f, "butOK").PerformClick();
                return true;
            });
            // Found by its visible text, so the result is null if the folder did not appear.
            // Callers assert on it or use its Key.
            return Ui.Find(tc.Nodes, title);
        }

        /// <summary>增加子项 on a folder, answering frmNewItm: a type (or none), a name, a key, a template to copy.</summary>
        private static void AddTemplate(frmMain main, TreeControl tc, Node folder, string type, string name, string key)
        {
            tc.FocusNode = folder;
            // Makes sure the dialog is filled and confirmed only once, even if the callback is
            // given the same form again. Later calls still return true so the form counts as
            // handled.
            bool done = false;
            Ui.Run(() => Click(main, "menusubnod"), f =>
            {
                if (!(f is frmNewItm))
                {
                    return false;
                }
                if (!done)
                {
                    done = true;
                    ComboBox typ = Ui.Get<ComboBox>(f, "Type");
                    // The type list is filled by the dialog's drop-down handler, so that handler
                    // is invoked before an item is selected. A null type leaves no type chosen.
                    Ui.Call(f, "typStr_DropDown", typ, EventArgs.Empty);
                    typ.SelectedItem = type;
                    Ui.Get<TextBox>(f, "txtitm").Text = name;
                    Ui.Get<TextBox>(f, "txtRel").Text = key;
                    Ui.Get<Button>(f, "butsure").PerformClick();
                }
                return true;
            });
        }

        /// <summary>The tree node key path of a version, as the program builds it (ver…itm…fold…NOD).</summary>
        private static string PathOf(Node n)
        {
            // Concatenates the node's key with its parent's keys, up to the root, whose parent is
            // null. With hypothetical keys ver1, itm2, fold3 and NOD this gives
            // "ver1itm2fold3NOD". Callers prefix the tree name to make the record code.
            return n == null ? "" : n.Key + PathOf(n.Parent);
        }

        private static XmlDocument Stored(string code)
        {
            // Returns null when the server holds no record for the code. The drag test relies on
            // this to show that the old record is gone.
            string xml = DataComm.GetstreamData(code, "web.LANDARENNurEmrMainComm:GetKStream");
            if (xml == null)
            {
                return null;
            }
            XmlDocument d = new XmlDocument();
            d.LoadXml(xml);
            return d;
        }

        /// <summary>
        /// Catalogue elements are named by node key and nested as the folders are, so the first
        /// element with that tag is the entry. If the key is missing, the indexer gives null, and
        /// the caller's GetAttribute call then fails the test.
        /// </summary>
        private static XmlElement Catalogued(string tree, string key)
        {
            XmlDocument d = new XmlDocument();
            d.LoadXml(NurEmrMaintainDAO.GetGenStream(tree));
            return (XmlElement)d.GetElementsByTagName(key)[0];
        }

        [Fact]
        public void AddFolderSavesTitleDescTypeAndCategoryInTheCatalogue()
        {
            frmMain main = LoginTests.Login("admin", "1");
            TreeControl tc = Ui.Tree(main, "WinTmp");
            string title = Unique("目录");
            // Everything is checked against the stored catalogue rather than the tree: title,
            // description, type and category are each saved as attributes of the folder's element.
            Node n = AddFolder(main, tc, title);
            Assert.NotNull(n);
            XmlElement fold = Catalogued("WinTmp", n.Key.ToString());
            Assert.Equal(title, fold.GetAttribute("Title"));
            Assert.Equal("说明", fold.GetAttribute("Desc"));
            Assert.Equal("T1", fold.GetAttribute("foldtyp"));
            Assert.Equal("C1", fold.GetAttribute("foldcat"));
            main.Dispose();
        }

        /// <summary>
        /// 打印报表 is opened (its tree is built last), then the user goes back to the 界面模版 tab.
        /// Returns the print tree.
        /// </summary>
        private static TreeControl OpenPrintThenBackToScreen(frmMain main)
        {
            // The print catalogue is opened through Ui.Run, so any message it shows is answered.
            // The screen catalogue's docked content is then brought back to the front.
            Ui.Run(() => Click(main, "MenuDesignRep"));
            foreach (Content c in Ui.Get<WindowContent>(main, "wc").Contents)
            {
                if (c.Control.Name == "WinTmp")
                {
                    c.BringToFront();
                }
            }
            return Ui.Tree(main, "PrnReport");
        }

        [Fact]
        public void AddingAFolderLeavesAnotherOpenCatalogueItsTree()
        {
            frmMain main = LoginTests.Login("admin", "1");
            TreeControl prn = OpenPrintThenBackToScreen(main);
            // The print tree's folder count is taken before the screen catalogue changes. If it
            // stays the same and the default folder is still there afterwards, the print tree was
            // left intact.
            int folders = prn.Nodes[0].Nodes.Count;
            Assert.NotNull(AddFolder(main, Ui.Tree(main, "WinTmp"), Unique("目录")));
            Assert.Equal(folders, prn.Nodes[0].Nodes.Count);
            Assert.NotNull(Ui.Find(prn.Nodes, "默认目录"));
            main.Dispose();
        }

        [Fact]
        public void NewTemplateSavesTheSeedUnderItsKeywordAndOpensItInTheDesigner()
        {
            frmMain main = LoginTests.Login("admin", "1");
            TreeControl tc = Ui.Tree(main, "WinTmp");
            Node folder = AddFolder(main, tc, Unique("目录"));
            string key = Unique("DHCNURBG_J6");
            AddTemplate(main, tc, folder, "记录单", "体温单", key);

            Node ver = Ui.Find(tc.Nodes, "体温单").Nodes[0];
            // A template's record lives on its first child, the version node, and the record code
            // is the tree name plus that node's key path.
            string code = "WinTmp" + PathOf(ver);
            // ifcodeexist maps the keyword to the code of the record that holds it, so this shows
            // that the keyword was registered for the new version.
            Assert.Equal(code, NurEmrMaintainDAO.ifcodeexist(key));
            XmlDocument content = Stored(code);
            // The saved record carries the keyword as RelName, and the D1 element shows that the
            // type's seed content was copied in.
            Assert.Equal(key, content["Root"]["MetaData"].GetAttribute("RelName"));
            Assert.NotNull(content["Root"]["MetaData"]["D1"]);
            // The designer opened for the new template is the last entry in the main form's
            // private list of designer forms.
            ArrayList designers = Ui.Get<ArrayList>(main, "_exampleForms");
            Assert.Equal(code, ((frmdesign)designers[designers.Count - 1]).ItmName);
            main.Dispose();
        }

        [Fact]
        public void CopyAndGeneratedPrintTemplateTakeTheChosenTemplatesContent()
        {
            frmMain main = LoginTests.Login("admin", "1");
            TreeControl tc = Ui.Tree(main, "WinTmp");
            Node folder = AddFolder(main, tc, Unique("目录"));
            string key = Unique("DHCNURBG_J6C");
            AddTemplate(main, tc, folder, "记录单", "源模板", key);
            string source = "WinTmp" + PathOf(Ui.Find(tc.Nodes, "源模板").Nodes[0]);
            // The source gets a second table, T4, a copy of T3.
            string xml = Stored(source).OuterXml;
            // t3 is where the T3 element starts, and end is just past its closing tag; the 5 is
            // the length of "</T3>". The substring is therefore the whole T3 element.
            int t3 = xml.IndexOf("<T3"), end = xml.IndexOf("</T3>") + 5;
            // The copy is renamed to T4, which also renames any other "T3" text inside it, and is
            // inserted right after T3. The record is then saved under the source code.
            DataComm.SaveEmrSub(source + "#*^#*^#*^源模板#*^#*^N", xml.Insert(end, xml.Substring(t3, end - t3).Replace("T3", "T4")));
            // The copy list is built from the catalogue in memory; 显示删除记录 reloads it.
            Click(main, "显示删除记录ToolStripMenuItem1");
            // The copy rebuilds the screen catalogue under a root of its own: the print catalogue keeps its tree.
            TreeControl prn = OpenPrintThenBackToScreen(main);

            foreach (string type in new[] { "记录单", "生成打印模板" })
            {
                // The folder node is looked up again by its text on each pass, rather than reusing
                // the folder reference, before the dialog is opened.
                tc.FocusNode = Ui.Find(tc.Nodes, folder.Text);
                bool done = false;
                // Records the code that the dialog's typstrlistwp table gives for the first entry
                // of combwin, so the test can check it after the dialog has closed.
                object looked = null;
                Ui.Run(() => Click(main, "menusubnod"), f =>
                {
                    if (!(f is frmNewItm))
                    {
                        return false;
                    }
                    if (!done)
                    {
                        done = true;
                        // Run in the dialog's own loop: picking 生成打印模板 shows a message box.
                        f.BeginInvoke((Action)(() =>
                        {
                            ComboBox typ = Ui.Get<ComboBox>(f, "Type");
                            Ui.Call(f, "typStr_DropDown", typ, EventArgs.Empty);
                            typ.SelectedItem = type;
                            ComboBox win = Ui.Get<ComboBox>(f, "combwin");
                            win.SelectedIndex = 0;
                            looked = Ui.Get<Hashtable>(f, "typstrlistwp")[win.SelectedItem];
                            // 记录单 copies the chosen template with butcopy, while 生成打印模板 builds a
                            // print template with butsure. Both passes take the first entry of
                            // combwin as their source.
                            Ui.Get<Button>(f, type == "记录单" ? "butcopy" : "butsure").PerformClick();
                        }));
                    }
                    return true;
                });
                // The copy source is looked up by the stored record's exact code.
                Assert.Equal(source, looked);
            }

            // Each result is found by the name the dialog gave it. The copy's keyword gets "copy"
            // appended, and the print template's gets "PRN".
            XmlDocument copy = Stored("WinTmp" + PathOf(Ui.Find(tc.Nodes, "0 源模板复制").Nodes[0]));
            Assert.Equal(key + "copy", copy["Root"]["MetaData"].GetAttribute("RelName"));
            Assert.NotNull(copy["Root"]["MetaData"]["D1"]);
            XmlDocument print = Stored("WinTmp" + PathOf(Ui.Find(tc.Nodes, "0 源模板打印").Nodes[0]));
            Assert.Equal(key + "PRN", print["Root"]["MetaData"].GetAttribute("RelName"));
            // Each table of the print template gains an S1 child. T4 is checked as well, because
            // it was added directly to the stored record and not through the designer.
            Assert.NotNull(print["Root"]["MetaData"]["T3"]["S1"]);
            // Every table is turned into its print form.
            Assert.NotNull(print["Root"]["MetaData"]["T4"]["S1"]);
            // The print catalogue must still show its default folder after both generated
            // templates were saved into the screen catalogue.
            Assert.NotNull(Ui.Find(prn.Nodes, "默认目录"));
            main.Dispose();
        }

        [Fact]
        public void NewKnowledgeEntryIsCataloguedWithItsCodeAsRelName()
        {
            frmMain main = LoginTests.Login("admin", "1");
            // This menu item switches the open catalogue to the knowledge catalogue. The same menu
            // items then act on that tree.
            Click(main, "StockMenuItem");
            TreeControl tc = Ui.Tree(main, "KnowledgeStock");
            Node folder = AddFolder(main, tc, Unique("知识目录"));
            // Unique("K") plus "Kn" gives codes shaped like the seeded entries such as 7Kn and
            // 8Kn, while still being new to the server.
            string code = Unique("K") + "Kn";
            tc.FocusNode = folder;
            Ui.Run(() => Click(main, "menusubnod"), f =>
            {
                if (!(f is frmknowitm))
                {
                    return false;
                }
                Ui.Get<TextBox>(f, "txtCode").Text = code;
                Ui.Get<TextBox>(f, "txtName").Text = "外科知识库";
                Ui.Get<Button>(f, "butOK").PerformClick();
                return true;
            });

            Node item = Ui.Find(tc.Nodes, "外科知识库");
            // The entry shows its code as its tooltip, and the same code is stored as RelName
            // under the folder's element.
            Assert.Equal(code, item.Tooltip);
            XmlElement stored = Catalogued("KnowledgeStock", item.Key.ToString());
            Assert.Equal(code, stored.GetAttribute("RelName"));
            Assert.Equal(folder.Key, stored.ParentNode.Name);
            main.Dispose();
        }

        [Fact]
        public void DeleteFreesTheKeywordAndRestoreTakesItBack()
        {
            frmMain main = LoginTests.Login("admin", "1");
            TreeControl tc = Ui.Tree(main, "WinTmp");
            Node folder = AddFolder(main, tc, Unique("目录"));
            string key = Unique("DHCNURBG_J8");
            AddTemplate(main, tc, folder, "记录单", "待删除", key);
            Node item = Ui.Find(tc.Nodes, "待删除");
            string code = "WinTmp" + PathOf(item.Nodes[0]);

            tc.FocusNode = item;
            // Deleting asks for exactly one confirmation. Ui.Run returns the texts of the message
            // boxes it answered.
            Assert.Equal(new[] { "确定删除?" }, Ui.Run(() => Click(main, "menudelnod")));
            // Deletion keeps the record but appends "&delete" to its RelName and sets Delflag to
            // Y. ifcodeexist then gives "" for the keyword, so it can be used again.
            Assert.Equal(key + "&delete", Stored(code)["Root"]["MetaData"].GetAttribute("RelName"));
            Assert.Equal("Y", Catalogued("WinTmp", item.Key.ToString()).GetAttribute("Delflag"));
            Assert.Equal("", NurEmrMaintainDAO.ifcodeexist(key));

            tc.FocusNode = Ui.Find(tc.Nodes, "待删除");
            // Restoring also asks once for confirmation, and it reverses both changes: the bare
            // keyword comes back and Delflag returns to N.
            Assert.Equal(new[] { "确定恢复?" }, Ui.Run(() => Click(main, "canceldel")));
            Assert.Equal(key, Stored(code)["Root"]["MetaData"].GetAttribute("RelName"));
            Assert.Equal("N", Catalogued("WinTmp", item.Key.ToString()).GetAttribute("Delflag"));
            main.Dispose();
        }

        [Fact]
        public void RestoreIsRefusedWhileAnotherTemplateUsesTheKeyword()
        {
            frmMain main = LoginTests.Login("admin", "1");
            TreeControl tc = Ui.Tree(main, "WinTmp");
            Node folder = AddFolder(main, tc, Unique("目录"));
            string key = Unique("DHCNURBG_J8R");
            AddTemplate(main, tc, folder, "记录单", "旧模板", key);
            Node old = Ui.Find(tc.Nodes, "旧模板");
            string code = "WinTmp" + PathOf(old.Nodes[0]);
            tc.FocusNode = old;
            Ui.Run(() => Click(main, "menudelnod"));
            // The deleted template's keyword is now free, so a new template in the same folder can
            // take it.
            AddTemplate(main, tc, Ui.Find(tc.Nodes, folder.Text), "记录单", "新模板", key);

            tc.FocusNode = Ui.Find(tc.Nodes, "旧模板");
            var messages = Ui.Run(() => Click(main, "canceldel"));
            // The restore is refused with a message naming the keyword. The deleted record keeps
            // its "&delete" suffix.
            Assert.Contains("该关键字(" + key + ")已经存在,不允许恢复当前模板！", messages);
            Assert.Equal(key + "&delete", Stored(code)["Root"]["MetaData"].GetAttribute("RelName"));
            main.Dispose();
        }

        /// <summary>Drops CurrDragNode on target as tc.DragDrop does: the event carries screen coordinates.</summary>
        private static void Drop(frmMain main, TreeControl tc, Node dragged, Node target)
        {
            // The drop handler reads the dragged node from this private field, which is set
            // directly here instead of being set by starting a real drag.
            typeof(frmMain).GetField("CurrDragNode", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(main, dragged);
            int y = 0;
            // Scans downward at x = 30, one pixel at a time, for up to 5000 pixels, until the
            // target node is under that point. The assert then fails if the target was never
            // reached.
            while (y < 5000 && tc.GetNodeAt(new Point(30, y)) != target)
            {
                y++;
            }
            Assert.Same(target, tc.GetNodeAt(new Point(30, y)));
            // DragEventArgs carries screen coordinates, so the point found in tree coordinates is
            // converted before the handler is called.
            Point p = tc.PointToScreen(new Point(30, y));
            Ui.Run(() => Ui.Call(main, "tc_DragDrop", tc, new DragEventArgs(null, 0, p.X, p.Y, DragDropEffects.Move, DragDropEffects.Move)));
        }

        [Fact]
        public void DraggedTemplateKeepsItsRecordUnderTheNewFolder()
        {
            frmMain main = LoginTests.Login("admin", "1");
            TreeControl tc = Ui.Tree(main, "WinTmp");
            Node from = AddFolder(main, tc, Unique("目录"));
            string key = Unique("DHCNURBG_J9");
            AddTemplate(main, tc, from, "记录单", "拖动模板", key);
            Node to = AddFolder(main, tc, Unique("目录"));
            Node item = Ui.Find(tc.Nodes, "拖动模板");
            string oldCode = "WinTmp" + PathOf(item.Nodes[0]);

            Drop(main, tc, item, to);

            Assert.Same(to, item.Parent);
            // The version's key path now runs through the new folder, so its code changes. The
            // keyword follows it to the new code, and nothing is left stored under the old code.
            string newCode = "WinTmp" + PathOf(item.Nodes[0]);
            Assert.NotEqual(oldCode, newCode);
            Assert.Equal(newCode, NurEmrMaintainDAO.ifcodeexist(key));
            Assert.Null(Stored(oldCode));
            // The catalogue entry is moved too: its element now sits inside the element of the
            // target folder.
            Assert.Equal(to.Key, Catalogued("WinTmp", item.Key.ToString()).ParentNode.Name);
            main.Dispose();
        }

        [Fact]
        public void DropOnAnItemChangesNothing()
        {
            frmMain main = LoginTests.Login("admin", "1");
            TreeControl tc = Ui.Tree(main, "WinTmp");
            Node folder = AddFolder(main, tc, Unique("目录"));
            string key = Unique("DHCNURBG_J9N");
            AddTemplate(main, tc, folder, "记录单", "甲模板", key);
            // The second template gets a different keyword, since a keyword already in use is
            // refused.
            AddTemplate(main, tc, Ui.Find(tc.Nodes, folder.Text), "记录单", "乙模板", key + "B");
            Node a = Ui.Find(tc.Nodes, "甲模板");
            string code = "WinTmp" + PathOf(a.Nodes[0]);

            Drop(main, tc, a, Ui.Find(tc.Nodes, "乙模板"));

            // Dropping on a template node rather than a folder leaves the dragged template in
            // place, and its keyword still resolves to the same record.
            Assert.Equal(folder.Key, a.Parent.Key);
            Assert.Equal(code, NurEmrMaintainDAO.ifcodeexist(key));
            main.Dispose();
        }

        [Fact]
        public void SearchMarksTemplatesByNameAndVersionsByKeyword()
        {
            frmMain main = LoginTests.Login("admin", "1");
            TreeControl tc = Ui.Tree(main, "WinTmp");
            Node folder = AddFolder(main, tc, Unique("目录"));
            string key = Unique("DHCNURBG_J10");
            string name = Unique("查找");
            AddTemplate(main, tc, folder, "记录单", name, key);

            // A search by template name marks the template node light blue and puts the name into
            // its tooltip.
            Ui.Get<TextBox>(main, "EmrName").Text = name;
            Ui.Run(() => Ui.Get<Button>(main, "btn1").PerformClick());
            Node item = Ui.Find(tc.Nodes, name);
            Assert.Equal(Color.LightBlue, item.BackColor);
            Assert.Equal("模板名称：" + name, item.Tooltip);

            // The name box is emptied and the keyword box filled. The match is then marked on the
            // version node instead, in orange-red, with the keyword as its tooltip.
            Ui.Get<TextBox>(main, "EmrName").Text = "";
            Ui.Get<TextBox>(main, "Emrid").Text = key;
            Ui.Run(() => Ui.Get<Button>(main, "btn1").PerformClick());
            Node ver = Ui.Find(tc.Nodes, name).Nodes[0];
            Assert.Equal(Color.OrangeRed, ver.BackColor);
            Assert.Equal("关键字：" + key, ver.Tooltip);
            main.Dispose();
        }

        [Fact]
        public void Dialogs_RefuseAnEmptyNameABareKeyAndAKeyInUse()
        {
            // The dialogs are created and shown on their own, with no login and no main form.
            // Their OK buttons are pressed directly.
            frmfolditm fold = new frmfolditm();
            fold.Show();
            Assert.Equal(new[] { "目录名称不能为空!" }, Ui.Run(() => Ui.Get<Button>(fold, "butOK").PerformClick()));
            // After a refusal, DialogResult stays None, so the dialog is not closed.
            Assert.Equal(DialogResult.None, fold.DialogResult);
            fold.Dispose();

            frmNewItm item = new frmNewItm();
            item.typ = "Win";
            item.Show();
            Ui.Get<TextBox>(item, "txtRel").Text = "DHCNUR";
            // The bare "DHCNUR" keyword is refused. "7Kn" is then refused because it is already in
            // use.
            Assert.Equal(new[] { "请修改关键字 \n注意：关键字必须唯一！" }, Ui.Run(() => Ui.Get<Button>(item, "butsure").PerformClick()));
            Ui.Get<TextBox>(item, "txtRel").Text = "7Kn";
            Assert.Equal(new[] { "该关键字已经存在,请修改！" }, Ui.Run(() => Ui.Get<Button>(item, "butsure").PerformClick()));
            Assert.Equal(DialogResult.None, item.DialogResult);
            item.Dispose();

            frmknowitm know = new frmknowitm();
            know.locid = "7";
            know.locdesc = "内科一病区";
            know.Show();
            // A knowledge dialog for location "7" prefills the code as the location id plus "Kn".
            // That code already exists, so OK is refused and ItemCode stays empty.
            Assert.Equal("7Kn", Ui.Get<TextBox>(know, "txtCode").Text);
            Assert.Equal(new[] { "该代码已经存在,请修改！" }, Ui.Run(() => Ui.Get<Button>(know, "butOK").PerformClick()));
            Assert.Equal("", know.ItemCode);
            know.Dispose();
        }

        [Fact]
        public void TypeChosenForOneTemplateDoesNotCarryOverToTheNext()
        {
            frmMain main = LoginTests.Login("admin", "1");
            TreeControl tc = Ui.Tree(main, "WinTmp");
            Node folder = AddFolder(main, tc, Unique("目录"));
            AddTemplate(main, tc, folder, "记录单", "有类型", Unique("DHCNURBG_J6T"));

            string key = Unique("DHCNURBG_J6N");
            // A null type leaves no item selected in the second dialog, after the first dialog
            // chose 记录单.
            AddTemplate(main, tc, Ui.Find(tc.Nodes, folder.Text), null, "无类型", key);
            XmlDocument content = Stored("WinTmp" + PathOf(Ui.Find(tc.Nodes, "无类型").Nodes[0]));
            // Without a type no seed is copied: the record is what the designer saved, with no seed fields.
            Assert.Null(content?["Root"]?["MetaData"]?["D1"]);
            main.Dispose();
        }
    }
}

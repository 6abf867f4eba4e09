/*
 * Tests the catalogue menu commands 导出, 导入, 导入目录 and the rebuild items against files in a folder
 * made for each test. The helpers add tree content the way the main window does, by setting the
 * static frmMain.ItemName and calling newItem through Ui, and give each new version a stored
 * screen record built from Screen. MenuOn focuses a node, recomputes the context menu and clicks
 * one item while Ui.Run answers any file dialog with a given path. xUnit creates one instance per
 * test, so the constructor and Dispose wrap every test: the folder is created and deleted, and the
 * screen catalogue read at construction is written back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Docking;
using Newtonsoft.Json.Linq;
using NurEmrMaintain.DAO;
using Xunit;

namespace NurEmrMaintain.Tests
{
    /// <summary>导出, 导入, 导入目录 and 恢复目录 on the catalogues, on files in a temp folder.</summary>
    [Collection("server")]
    public class ExportImportTests : IDisposable
    {
        /// <summary>
        /// A minimal screen template: {0} becomes the MetaData RelName and {1} the Text of label
        /// Lab100, which LabelText reads back from exported files.
        /// </summary>
        private const string Screen = "<Root><MetaData RelName=\"{0}\" /><InstanceData IDNO=\"101\"><Lab100 Typ=\"B\" Text=\"{1}\" /></InstanceData></Root>";
        /// <summary>
        /// A new GUID per instance gives each test its own folder, so files left by one test cannot
        /// satisfy another's assertions.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ExportImport" + Guid.NewGuid().ToString("N"));
        // The screen catalogue as the test found it; put back afterwards for the other tests.
        private readonly string before = NurEmrMaintainDAO.GetGenStream("WinTmp");
        /// <summary>
        /// The shared server fixture; its DataFolder holds the records file read in the import
        /// test.
        /// </summary>
        private readonly HospitalServerFixture server;

        public ExportImportTests(HospitalServerFixture server)
        {
            this.server = server;
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // The recursive delete removes everything the test exported or wrote.
            Directory.Delete(dir, true);
            DataComm.SaveEmrMian("WinTmp", before);
        }

        private static TreeControl Tree(frmMain main)
        {
            // Returns the tree of the catalogue tab currently in front, which is WinTmp after
            // login unless a test switches tabs.
            return (TreeControl)Ui.Get<WindowContent>(main, "wc").CurrentContent.Control;
        }

        /// <summary>Adds a folder under parent (the root of the screen catalogue by default), as 增加目录 does after its dialog.</summary>
        private static Node AddFolder(frmMain main, string title, Node parent = null)
        {
            TreeControl tc = Tree(main);
            tc.FocusNode = parent ?? tc.Nodes[0];
            // newItem takes the new node's title from the static frmMain.ItemName, which the add
            // dialog would normally fill.
            frmMain.ItemName = title;
            Ui.Call(main, "newItem", "fold", tc, 3, main.xmdoc);
            // Since newItem leaves the parent focused, the new folder is its last child.
            return tc.FocusNode.LastNode;
        }

        /// <summary>Adds an item with its first version to folder and saves text as its content, as 增加子项 and the designer's 保存 do.</summary>
        private static string AddTemplate(frmMain main, Node folder, string title, string text)
        {
            TreeControl tc = Tree(main);
            tc.FocusNode = folder;
            frmMain.ItemName = title;
            // After newItem, the focus is on the new item's first version, and that node's path
            // gives the record key.
            Ui.Run(() => Ui.Call(main, "newItem", "itm", tc, 6, main.xmdoc));
            string code = Code(main, tc.FocusNode);
            // The record key is code followed by fields split by #*^: three empty fields, the
            // title, code again in the RelName position, and N; the server answers "0" on success.
            Assert.Equal("0", DataComm.SaveEmrSub(code + "#*^#*^#*^" + title + "#*^" + code + "#*^N", string.Format(Screen, code, text)));
            return code;
        }

        private static string Code(frmMain main, Node version)
        {
            // ItemName is cleared first; getParentStr leaves the keys from the version up to the
            // root in it, such as ver111itm11fold1NOD, and the result gets the WinTmp prefix.
            frmMain.ItemName = "";
            Ui.Call(main, "getParentStr", version);
            return "WinTmp" + frmMain.ItemName;
        }

        /// <summary>Right-clicks node (the menu recomputes what is enabled) and clicks item, answering a file dialog with path.</summary>
        private static List<string> MenuOn(frmMain main, Node node, string item, string path, Func<Form, bool> answer = null)
        {
            Tree(main).FocusNode = node;
            // menuopen is the handler behind the tree's context menu; calling it sets which items
            // are enabled for the focused node.
            Ui.Call(main, "menuopen", Tree(main));
            ToolStripMenuItem mi = Ui.Get<ToolStripMenuItem>(main, item);
            // PerformClick does nothing on a disabled item, so this check turns a disabled command
            // into a failure that names it.
            Assert.True(mi.Enabled, item + " is disabled");
            // Without answer, every dialog is answered with path through Ui.Choose; a null path is
            // passed for commands that open no file dialog.
            return Ui.Run(() => mi.PerformClick(), answer ?? (f => Ui.Choose(f, path)));
        }

        private static string LabelText(string file)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            // The XmlElement indexers return null for a missing child, so a file without Root,
            // InstanceData or Lab100 fails here with an exception.
            return doc["Root"]["InstanceData"]["Lab100"].GetAttribute("Text");
        }

        private static Node Child(Node parent, string text)
        {
            // First throws when no child has that text, so a missing node fails the test at this
            // point.
            return parent.Nodes.Cast<Node>().First(n => n.Text == text);
        }

        [Fact]
        public void ExportWritesAFolderAsADirectoryOfTemplateFilesAndAVersionAsOneFile()
        {
            frmMain main = LoginTests.Login("admin", "1");
            Node folder = AddFolder(main, "J11导出");
            string code1 = AddTemplate(main, folder, "体温单", "体温");
            string code2 = AddTemplate(main, folder, "血糖单", "血糖");
            // An empty subfolder gives no file.
            AddFolder(main, "J11空目录", folder);

            // Exporting a folder writes a directory named after the folder's title next to the
            // chosen file; the file name x itself is not used, which is why the top of dir stays
            // empty.
            MenuOn(main, folder, "menuexport", Path.Combine(dir, "x"));
            string sub = Path.Combine(dir, "J11导出");
            // Each item's first version becomes code-title.xml, giving two files; the empty
            // subfolder adds none.
            Assert.Equal(new[] { code1 + "-体温单.xml", code2 + "-血糖单.xml" }, Directory.GetFiles(sub).Select(Path.GetFileName).OrderBy(s => s));
            Assert.Equal("体温", LabelText(Path.Combine(sub, code1 + "-体温单.xml")));
            Assert.Empty(Directory.GetFiles(dir));

            // Exporting a single version writes the chosen path with .xml appended, so one becomes
            // one.xml.
            MenuOn(main, Child(folder, "血糖单").Nodes[0], "menuexport", Path.Combine(dir, "one"));
            Assert.Equal("血糖", LabelText(Path.Combine(dir, "one.xml")));

            // A folder whose first child is an empty subfolder exports nothing.
            Node other = AddFolder(main, "J11无模板");
            AddFolder(main, "J11子目录", other);
            // When the folder's first child holds no item, no message is shown and no directory is
            // created.
            Assert.Empty(MenuOn(main, other, "menuexport", Path.Combine(dir, "y")));
            Assert.False(Directory.Exists(Path.Combine(dir, "J11无模板")));
            main.Dispose();
        }

        [Fact]
        public void KnowledgeFolderExportWritesEachEntrysSubTreeIntoItsDirectory()
        {
            frmMain main = LoginTests.Login("admin", "1");
            Ui.Run(() => Ui.Get<ToolStripMenuItem>(main, "StockMenuItem").PerformClick());
            Node folder = Child(Tree(main).Nodes[0], "病区知识库");
            List<string> messages = MenuOn(main, folder, "menuexport", Path.Combine(dir, "k"));
            Assert.Equal(new[] { "成功！" }, messages);
            // A knowledge entry is written as its path code, a hyphen and its title, with the
            // entry's whole sub-tree as content: ROOT carries RelName 7Kn and holds the sub-tree's
            // folders and elements.
            string file = Path.Combine(dir, "病区知识库", "itm11fold1NOD-内科一病区知识库.xml");
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            Assert.Equal("7Kn", doc["ROOT"].GetAttribute("RelName"));
            Assert.Equal("生命体征", doc["ROOT"]["NOD"]["fold1"]["itm11"].GetAttribute("Title"));
            main.Dispose();
        }

        [Fact]
        public void ImportReplacesAVersionsContentAndRefusesAPrintTemplateOrANonXmlFile()
        {
            frmMain main = LoginTests.Login("admin", "1");
            Node folder = AddFolder(main, "J12导入");
            string code = AddTemplate(main, folder, "入院评估", "旧");
            Node version = Child(folder, "入院评估").Nodes[0];

            // The file's ComFlag goes to the server with the content.
            string good = Path.Combine(dir, "good.xml");
            // The file replaces the label text 旧 with 新 and adds ComFlag Y to MetaData.
            File.WriteAllText(good, string.Format(Screen, code, "新").Replace("<MetaData ", "<MetaData ComFlag=\"Y\" "));
            Assert.Equal(new[] { "导入成功！" }, MenuOn(main, version, "menuimport", good));
            Assert.Contains("Text=\"新\"", NurEmrMaintainDAO.GetKStream(code));
            // The server fixture keeps its sub records in subrecords.json; the record for code
            // must now carry ComFlag Y.
            JArray records = JArray.Parse(File.ReadAllText(Path.Combine(server.DataFolder, "subrecords.json")));
            Assert.Equal("Y", (string)records.First(r => (string)r["Code"] == code)["ComFlag"]);
            // Importing renames the version to its key, a hyphen and today's long date.
            Assert.EndsWith("-" + DateTime.Today.ToLongDateString(), version.Text);

            string print = Path.Combine(dir, "print.xml");
            File.WriteAllText(print, "<Root ShapePrn=\"Y\"><MetaData /></Root>");
            // A file whose Root has ShapePrn Y is refused, and so is a .txt file; the last check
            // shows neither refusal changed the stored content.
            Assert.Equal(new[] { "请导入界面模板xml!" }, MenuOn(main, version, "menuimport", print));
            string text = Path.Combine(dir, "note.txt");
            File.WriteAllText(text, "x");
            Assert.Equal(new[] { "只能导入xml类型文件！" }, MenuOn(main, version, "menuimport", text));
            Assert.Contains("Text=\"新\"", NurEmrMaintainDAO.GetKStream(code));
            main.Dispose();
        }

        [Fact]
        public void AFolderExportedRemovedAndImportedBackOpensWithItsContent()
        {
            frmMain main = LoginTests.Login("admin", "1");
            Node folder = AddFolder(main, "J12往返");
            AddTemplate(main, folder, "护理记录", "神志");
            string fall = AddTemplate(main, folder, "跌倒评估", "步态");
            // Save stores the catalogue with both new items before they are exported.
            Ui.Run(() => Ui.Call(main, "Save"));
            // The titles come from the file names, not from a hyphen in the folder's path.
            string backup = Path.Combine(dir, "备份-1");
            Directory.CreateDirectory(backup);
            MenuOn(main, folder, "menuexport", Path.Combine(backup, "x"));
            // A copy of the first exported file, saved under the name 入院须知, must come back as a
            // third item titled from that file name.
            File.Copy(Directory.GetFiles(Path.Combine(backup, "J12往返"))[0], Path.Combine(backup, "J12往返", "入院须知.xml"));

            // 删除 marks the folder deleted; the files go back into a folder made with 增加目录.
            List<string> messages = MenuOn(main, folder, "menudelnod", null);
            Assert.Equal(new[] { "确定删除?" }, messages);
            // The add-folder dialog frmfolditm is given a title and confirmed; returning false for
            // any other form leaves it to Ui.Run.
            MenuOn(main, Tree(main).Nodes[0], "menuaddnod", null, f =>
            {
                frmfolditm add = f as frmfolditm;
                if (add != null)
                {
                    Ui.Get<TextBox>(add, "txtTitle").Text = "J12恢复";
                    Ui.Get<Button>(add, "butOK").PerformClick();
                }
                return add != null;
            });
            Node target = Child(Tree(main).Nodes[0], "J12恢复");
            // Each file in the directory becomes one item of target, titled from its file name;
            // 入院须知.xml has no code part and still gives 入院须知.
            MenuOn(main, target, "toolimportDir", Path.Combine(backup, "J12往返"));
            Assert.Equal(new[] { "入院须知", "护理记录", "跌倒评估" }.OrderBy(s => s), target.Nodes.Cast<Node>().Select(n => n.Text).OrderBy(s => s));

            // The stored catalogue holds the new items, and double-clicking a version opens its content.
            Assert.Contains("Title=\"跌倒评估\"", NurEmrMaintainDAO.GetGenStream("WinTmp"));
            Tree(main).FocusNode = Child(target, "跌倒评估").Nodes[0];
            // The copy shares the original's keyword. When an earlier test of this class left a
            // record under the original's code, adding and importing lock that keyword here.
            NurEmrMaintainDAO.unLockEmrSub(fall);
            // createNew is called with the tree, and the newest frmdesign open is the one it
            // created for the focused version.
            Ui.Run(() => Ui.Call(main, "createNew", Tree(main)));
            frmdesign design = Application.OpenForms.OfType<frmdesign>().Last();
            Assert.Contains(Labels(design.conDesign2), t => t == "步态");
            main.Dispose();
        }

        /// <summary>
        /// Yields the text of every Label in pre-order: a control's own text, then the labels
        /// nested inside it, before its next sibling, so a label deep in panels is still found.
        /// </summary>
        private static IEnumerable<string> Labels(Control c)
        {
            foreach (Control k in c.Controls)
            {
                if (k is Label)
                {
                    yield return k.Text;
                }
                foreach (string t in Labels(k))
                {
                    yield return t;
                }
            }
        }

        [Fact]
        public void AnEmptiedCatalogueIsRebuiltFromTheServersRecords()
        {
            frmMain main = LoginTests.Login("admin", "1");
            Node folder = AddFolder(main, "J13恢复");
            string code = AddTemplate(main, folder, "出院小结", "小结");
            Ui.Run(() => Ui.Call(main, "Save"));
            // An empty string replaces the stored screen catalogue, and the server answers "0".
            Assert.Equal("0", DataComm.SaveEmrMian("WinTmp", ""));

            // Opening the emptied catalogue enables the rebuild item 界面模板; with the knowledge tab
            // in front, a click is refused with 请切换到界面模板恢复！.
            Ui.Run(() => Ui.Get<ToolStripMenuItem>(main, "WinTmpMenuItem").PerformClick());
            ToolStripMenuItem rebuild = Ui.Get<ToolStripMenuItem>(main, "界面模板ToolStripMenuItem");
            Assert.True(rebuild.Enabled);
            Ui.Run(() => Ui.Get<ToolStripMenuItem>(main, "StockMenuItem").PerformClick());
            Assert.Equal(new[] { "请切换到界面模板恢复！" }, Ui.Run(() => rebuild.PerformClick()));

            // Back on the screen tab, with the knowledge catalogue loaded in between, the rebuilt tree shows.
            Ui.Get<WindowContent>(main, "wc").Contents.Cast<Content>().First(c => c.Control.Name == "WinTmp").BringToFront();
            // From the screen tab the rebuild shows no message, disables itself and fills the tree
            // and the stored catalogue from the server's records.
            Assert.Equal(new string[0], Ui.Run(() => rebuild.PerformClick()));
            Assert.False(rebuild.Enabled);
            Node item = Child(Child(Tree(main).Nodes[0], "J13恢复"), "出院小结");
            // code is WinTmp followed by the version's path; skipping the six letters of WinTmp
            // and stopping at itm gives the version key, so WinTmpver111itm11fold1NOD gives
            // ver111.
            string version = code.Substring(6, code.IndexOf("itm") - 6);
            Assert.Equal(version + "-" + DateTime.Today.ToLongDateString(), item.Nodes[0].Text);
            Assert.Contains("Title=\"J13恢复\"", NurEmrMaintainDAO.GetGenStream("WinTmp"));
            main.Dispose();
        }

        [Fact]
        public void APrintCatalogueIsRebuiltIntoThePrintDocumentLeavingTheScreenOne()
        {
            string print = NurEmrMaintainDAO.GetGenStream("PrnReport");
            // A print record is stored under a path whose folder fold9 has no title anywhere, and
            // PrnReport is emptied; the finally block restores PrnReport.
            Assert.Equal("0", DataComm.SaveEmrSub("PrnReportver991itm99fold9NOD#*^#*^#*^J13打印单#*^#*^N", "<Root ShapePrn=\"Y\"><MetaData /></Root>"));
            Assert.Equal("0", DataComm.SaveEmrMian("PrnReport", ""));
            try
            {
                frmMain main = LoginTests.Login("admin", "1");
                // The screen catalogue document is captured so the test can prove the print
                // rebuild leaves it unchanged.
                string screen = main.xmdoc.OuterXml;
                Ui.Run(() => Ui.Get<ToolStripMenuItem>(main, "MenuDesignRep").PerformClick());
                Ui.Run(() => Ui.Get<ToolStripMenuItem>(main, "打印模板ToolStripMenuItem").PerformClick());
                // With no stored title, the rebuilt folder shows its key fold9, while the item
                // takes the title from its record.
                Assert.Equal("J13打印单", Child(Child(Tree(main).Nodes[0], "fold9"), "J13打印单").Text);
                Assert.Contains("Title=\"J13打印单\"", main.xmprndoc.OuterXml);
                Assert.Equal(screen, main.xmdoc.OuterXml);
                main.Dispose();
            }
            finally
            {
                DataComm.SaveEmrMian("PrnReport", print);
            }
        }
    }
}

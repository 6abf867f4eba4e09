/*
 * Drives the knowledge-element editor frmknowledge and the link dialog LinkARCItmast through their
 * controls as a user would, logged in as hs01, whose login opens the knowledge sub-tree 7Kn in the
 * window wcsub. Edit double-clicks the focused element inside Ui.Run and passes the opened modal
 * editor to a callback; a failure inside the callback closes the editor and is rethrown to the
 * test. Typing, button clicks and mouse-ups go through Type, Click and private handlers called via
 * Ui.Call, so the editor's own event handling runs. The last test calls ClsXml.GetXmlStr directly
 * on a small document to check the caret position it returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Docking;
using NurEmrMaintain.DAO;
using Xunit;

namespace NurEmrMaintain.Tests
{
    /// <summary>A knowledge element's content (frmknowledge on ClsXml) and its order/diagnosis links (LinkARCItmast).</summary>
    [Collection("server")]
    public class ElementEditorTests
    {
        /// <summary>hs01's login opens the sub-tree 7Kn; the element is focused as a click does.</summary>
        private static TreeControl SubTree(frmMain main, string element)
        {
            // The cast fails unless wcsub currently shows a tree, and the name check fails unless
            // that tree is the 7Kn sub-tree.
            TreeControl tc = (TreeControl)Ui.Get<WindowContent>(main, "wcsub").CurrentContent.Control;
            Assert.Equal("7Kn", tc.Name);
            // Setting FocusNode stands in for the user's click; the double-click in Edit acts on
            // this node.
            tc.FocusNode = Ui.Find(tc.Nodes, element);
            return tc;
        }

        /// <summary>
        /// Double-clicks the focused element; edit drives the editor once it is shown (its clicks
        /// go through Ui.Run, as a timer does not tick again while its own handler runs). A
        /// failure inside closes the editor and is thrown here.
        /// </summary>
        private static void Edit(TreeControl tc, Action<frmknowledge> edit)
        {
            // busy makes edit run only once per editor: if the handler is called again while edit
            // is still driving the form, it only reports the form as handled.
            bool busy = false;
            Exception failed = null;
            Ui.Run(() => Ui.Call(tc, "OnDoubleClick", EventArgs.Empty), f =>
            {
                // Returning false leaves any other form to Ui.Run's own handling, while returning
                // true claims the editor.
                if (!(f is frmknowledge))
                {
                    return false;
                }
                if (!busy)
                {
                    busy = true;
                    try
                    {
                        edit((frmknowledge)f);
                    }
                    catch (Exception e)
                    {
                        // The failure is kept, and setting DialogResult closes the modal editor so
                        // the double-click can return and the failure can be rethrown below.
                        failed = e;
                        f.DialogResult = DialogResult.Cancel;
                    }
                }
                return true;
            });
            if (failed != null)
            {
                // The original exception is kept as the InnerException.
                throw new Exception("in frmknowledge", failed);
            }
        }

        /// <summary>
        /// Sends each character through OnKeyPress so the editor's key handling sees it, which
        /// would not happen if Text were set directly.
        /// </summary>
        private static void Type(RichTextBox rtb, string text)
        {
            foreach (char c in text)
            {
                Ui.Call(rtb, "OnKeyPress", new KeyPressEventArgs(c));
            }
        }

        private static List<string> Click(Form f, string button)
        {
            // Returns the messages Ui.Run collected while the button's click ran.
            return Ui.Run(() => Ui.Get<Button>(f, button).PerformClick());
        }

        [Fact]
        public void TextAndAChosenFieldValueAreSavedAndShownOnReopening()
        {
            frmMain main = LoginTests.Login("hs01", "1");
            TreeControl tc = SubTree(main, "皮肤情况");
            List<string> messages = new List<string>();
            Edit(tc, f =>
            {
                RichTextBox rtb = Ui.Get<RichTextBox>(f, "richTextBox1");
                Type(rtb, "Skin dry");
                // Enter goes through OnKeyDown and ends up as \n in the text, as the expected text
                // shows.
                Ui.Call(rtb, "OnKeyDown", new KeyEventArgs(Keys.Enter));
                Type(rtb, "Color: ");
                Ui.Get<TextBox>(f, "txtTitle").Text = "颜色";
                Ui.Get<ComboBox>(f, "cmbTyp").Text = "单选";
                Ui.Get<TextBox>(f, "txtItms").Text = "红润\r\n苍白";
                // The same title is added twice; the second add answers 项目名称重复！ and adds nothing,
                // which is why the reopened editor lists 颜色 only once.
                messages.AddRange(Click(f, "butAdd"));
                messages.AddRange(Click(f, "butAdd"));
                rtb.SelectionStart = rtb.TextLength;
                // butInsert puts the selected field as {颜色} at the caret, here the end of the
                // text.
                Click(f, "butInsert");
                Type(rtb, " ok");
                Assert.Equal("Skin dry\nColor: {颜色} ok", rtb.Text);
                // The user clicks into the field and picks a value; typing goes on after it.
                rtb.SelectionStart = rtb.Text.IndexOf("{颜色}") + 1;
                // With the caret one past the opening brace, inside {颜色}, the mouse-up makes that
                // field current so its values can be chosen from lstVal.
                Ui.Call(rtb, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                Ui.Get<ListBox>(f, "lstVal").SelectedItem = "苍白";
                // Setting the value replaces the whole {颜色} with 苍白 and leaves the caret right
                // after it, so the ! typed next follows the value.
                Click(f, "butSetValue");
                Type(rtb, "!");
                Assert.Equal("Skin dry\nColor: 苍白! ok", rtb.Text);
                messages.AddRange(Click(f, "butSave"));
            });
            // Only the duplicate warning and the save confirmation were shown; the first add, the
            // insert and the value setting show nothing.
            Assert.Equal(new[] { "项目名称重复！", "保存成功！" }, messages);

            string shown = null;
            Edit(tc, f =>
            {
                shown = Ui.Get<RichTextBox>(f, "richTextBox1").Text;
                Assert.Equal(new object[] { "颜色" }, Ui.Get<ListBox>(f, "lstItm").Items.Cast<object>().ToArray());
                f.DialogResult = DialogResult.Cancel;
            });
            Assert.Equal("Skin dry\nColor: 苍白! ok", shown);
            main.Dispose();
        }

        [Fact]
        public void AnElementWithoutACodeOpensUnderItsOwnPath()
        {
            // The 7Kn sub-tree is read, extended with an item that has no RelName, and restored in
            // finally; its record key is 7Kn with fields split by #*^, one of them the entry's
            // title.
            string tree = NurEmrMaintainDAO.GetKStream("7Kn");
            DataComm.SaveEmrSub("7Kn#*^#*^#*^内科一病区知识库#*^#*^N", tree.Replace("</fold1>", "<itm13 Title=\"无编码\" /></fold1>"));
            try
            {
                frmMain main = LoginTests.Login("hs01", "1");
                string code = null;
                Edit(SubTree(main, "无编码"), f =>
                {
                    code = f.CodeName;
                    f.DialogResult = DialogResult.Cancel;
                });
                // Without a code, the editor uses the element's path, made of its own key and its
                // parents' keys up to NOD: itm13, fold1, NOD.
                Assert.Equal("itm13fold1NOD", code);
                main.Dispose();
            }
            finally
            {
                DataComm.SaveEmrSub("7Kn#*^#*^#*^内科一病区知识库#*^#*^N", tree);
            }
        }

        /// <summary>
        /// Fills the field form and adds the field; items are one per line, and a text field gets
        /// none.
        /// </summary>
        private static void AddField(Form f, string title, string typ, string items)
        {
            Ui.Get<TextBox>(f, "txtTitle").Text = title;
            Ui.Get<ComboBox>(f, "cmbTyp").Text = typ;
            Ui.Get<TextBox>(f, "txtItms").Text = items;
            Click(f, "butAdd");
        }

        /// <summary>A chosen value's field, then a text field; typing at the text's start.</summary>
        [Fact]
        public void TextTypedAtTheStartOfATextFieldAfterAChosenValueStaysInTheTextField()
        {
            frmMain main = LoginTests.Login("hs01", "1");
            TreeControl tc = SubTree(main, "生命体征");
            string shown = null;
            Edit(tc, f =>
            {
                RichTextBox rtb = Ui.Get<RichTextBox>(f, "richTextBox1");
                ListBox fields = Ui.Get<ListBox>(f, "lstItm");
                // The order matters: 神志 is inserted first and given a value, and only then is 备注
                // inserted after it at the end.
                AddField(f, "神志", "单选", "清醒\r\n嗜睡");
                AddField(f, "备注", "文本", "");
                fields.SelectedItem = "神志";
                rtb.SelectionStart = rtb.TextLength;
                Click(f, "butInsert");
                // TextLength - 1 puts the caret just before the closing brace of the field
                // inserted last, which is inside it, so the mouse-up picks that field.
                rtb.SelectionStart = rtb.TextLength - 1;
                Ui.Call(rtb, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                Ui.Get<ListBox>(f, "lstVal").SelectedItem = "清醒";
                Click(f, "butSetValue");
                fields.SelectedItem = "备注";
                rtb.SelectionStart = rtb.TextLength;
                Click(f, "butInsert");
                // Both letters are typed one character before the end; the expected ending yx
                // shows that y goes in before x, at the start of the text field's content.
                rtb.SelectionStart = rtb.TextLength - 1;
                Type(rtb, "x");
                rtb.SelectionStart = rtb.TextLength - 1;
                Type(rtb, "y");
                // The other value is chosen; the text typed into 备注 stays.
                rtb.SelectionStart = rtb.TextLength - 3;
                // Three from the end, before the typed y and x, the caret falls inside the chosen
                // value 清醒, so this mouse-up picks 神志 again.
                Ui.Call(rtb, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                Ui.Get<ListBox>(f, "lstVal").SelectedItem = "嗜睡";
                Click(f, "butSetValue");
                shown = rtb.Text;
                f.DialogResult = DialogResult.Cancel;
            });
            // Replacing 清醒 by 嗜睡 must leave the text typed into 备注 behind it.
            Assert.EndsWith("嗜睡yx", shown);
            main.Dispose();
        }

        /// <summary>
        /// Calls menuopen2 with the tree as a right-click on it would, then clicks the link item;
        /// the dialog is still open when the click returns, so it is taken from
        /// Application.OpenForms, and null is returned when none is open.
        /// </summary>
        private static LinkARCItmast OpenLinks(frmMain main, TreeControl tc)
        {
            Ui.Call(main, "menuopen2", tc);
            Ui.Run(() => Ui.Get<ToolStripMenuItem>(main, "关联医嘱项ToolStripMenuItem").PerformClick());
            foreach (Form f in Application.OpenForms)
            {
                if (f is LinkARCItmast)
                {
                    return (LinkARCItmast)f;
                }
            }
            return null;
        }

        /// <summary>
        /// Searches by type and alias text, links the first result and returns the messages shown;
        /// Items[0] throws if the search found nothing.
        /// </summary>
        private static List<string> Link(LinkARCItmast f, string typ, string text)
        {
            Ui.Get<ComboBox>(f, "cmbTyp").Text = typ;
            Ui.Get<TextBox>(f, "txtAlias").Text = text;
            Click(f, "butFind");
            Ui.Get<ListView>(f, "lvArc").Items[0].Selected = true;
            return Click(f, "butLink");
        }

        private static string[] Links(LinkARCItmast f)
        {
            List<string> rows = new List<string>();
            foreach (ListViewItem li in Ui.Get<ListView>(f, "lvLink").Items)
            {
                // Each row reads as type, code and name separated by single spaces, for example 医嘱
                // ARC001 一级护理.
                rows.Add(li.Text + " " + li.SubItems[1].Text + " " + li.SubItems[2].Text);
            }
            return rows.ToArray();
        }

        [Fact]
        public void LinksToAnOrderItemAndADiagnosisAreShownOnReopeningAndOneIsRemoved()
        {
            frmMain main = LoginTests.Login("hs01", "1");
            TreeControl tc = SubTree(main, "生命体征");
            LinkARCItmast f = OpenLinks(main, tc);
            // The focus code is the catalogue name, a dot, then the keys from NOD down to the
            // element, the reverse of the order CodeName uses.
            Assert.Equal("7Kn.NODfold1itm11", f.foccode);
            Assert.Empty(Link(f, "医嘱", "护理"));
            // A successful link shows no message; linking the same order item again answers
            // 已经关联过此项目 and adds nothing.
            Assert.Equal(new[] { "已经关联过此项目" }, Link(f, "医嘱", "护理"));
            Assert.Empty(Link(f, "诊断", "I5"));
            f.Close();

            f = OpenLinks(main, tc);
            // Reopening reads both links back in the order they were added; deleting the first row
            // leaves only the diagnosis on the next reopening.
            Assert.Equal(new[] { "医嘱 ARC001 一级护理", "诊断 I50.9 心力衰竭" }, Links(f));
            Ui.Get<ListView>(f, "lvLink").Items[0].Selected = true;
            Click(f, "butDel");
            f.Close();

            f = OpenLinks(main, tc);
            Assert.Equal(new[] { "诊断 I50.9 心力衰竭" }, Links(f));
            f.Close();
            main.Dispose();
        }

        /// <summary>
        /// After a value is chosen, GetXmlStr puts the caret right after the field: each line break
        /// before it is one character of the text, not the stored "&amp;KeyEnter;".
        /// </summary>
        [Fact]
        public void GetXmlStr_PutsTheCaretAfterTheFilledFieldBehindALineBreak()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<Root><InstanceData><FreeText>a&amp;KeyEnter;b</FreeText><O1 Title=\"C\" Value=\"x\" /><FreeText>c</FreeText></InstanceData></Root>");
            RichTextBox rtb = new RichTextBox();
            // GetXmlStr writes the instance text into rtb and returns the caret position after the
            // field O1: the stored a&KeyEnter;b becomes a, \n and b, so the value x sits at index
            // 3 and the caret at 4.
            int caret = ClsXml.GetXmlStr(doc, rtb, doc["Root"]["InstanceData"]["O1"]);
            Assert.Equal("a\nbxc", rtb.Text);
            Assert.Equal(4, caret);
        }
    }
}

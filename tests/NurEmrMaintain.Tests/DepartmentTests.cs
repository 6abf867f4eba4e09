/*
 * These UI tests check how knowledge bases are linked to hospital locations, from both directions
 * and for two users. In one direction, 知识库关联科室 lists and ticks the locations of a knowledge entry;
 * in the other, 科室知识库设置 adds and removes the knowledge bases of a location. The tests expect
 * seeded data: entries 7Kn and 8Kn, and the three locations named in the asserts. A change made
 * through one form is read back either by reopening a form or through
 * NurEmrMaintainDAO.GetListLoc.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Docking;
using NurEmrMaintain.DAO;
using Xunit;

namespace NurEmrMaintain.Tests
{
    /// <summary>Knowledge bases and the locations that use them (知识库关联科室, 科室知识库设置).</summary>
    [Collection("server")]
    public class DepartmentTests
    {
        /// <summary>Focuses the knowledge-catalogue entry with this code in the open catalogue tree.</summary>
        private static void FocusEntry(frmMain main, string code)
        {
            // The knowledge catalogue must already be the current docked content. For the ward
            // user that is true straight after login, without clicking the menu.
            TreeControl tc = (TreeControl)Ui.Get<WindowContent>(main, "wc").CurrentContent.Control;
            Assert.Equal("KnowledgeStock", tc.Name);
            tc.FocusNode = Find(tc.Nodes, code);
            Assert.NotNull(tc.FocusNode);
        }

        private static Node Find(NodeCollection nodes, string code)
        {
            foreach (Node n in nodes)
            {
                // Depth-first search that returns the first node whose tooltip equals the code.
                // Knowledge entries show their code as their tooltip.
                Node hit = n.Tooltip == code ? n : Find(n.Nodes, code);
                if (hit != null)
                {
                    return hit;
                }
            }
            return null;
        }

        /// <summary>Opens 知识库关联科室 on the focused entry, lets use work in it, then closes it.</summary>
        private static List<string> RelLoc(frmMain main, System.Action<frmLocKnow> use)
        {
            bool done = false;
            // Returns the texts of the message boxes answered while the dialog was open.
            return Ui.Run(() => Ui.Get<ToolStripMenuItem>(main, "menuRelLoc").PerformClick(), f =>
            {
                frmLocKnow lk = f as frmLocKnow;
                // Forms other than frmLocKnow return false. When frmLocKnow is seen again after
                // the work has been posted, it returns true, so it is counted as handled and not
                // worked on twice.
                if (lk == null || done)
                {
                    return lk != null;
                }
                done = true;
                // Posted, so that message boxes it opens are answered by later ticks.
                lk.BeginInvoke((MethodInvoker)delegate
                {
                    use(lk);
                    lk.Close();
                });
                return true;
            });
        }

        private static List<string> Listed(frmLocKnow lk, bool checkedOnly)
        {
            CheckedListBox list = Ui.Get<CheckedListBox>(lk, "checkedListBox1");
            List<string> texts = new List<string>();
            // Returns only the ticked items when checkedOnly is true and every listed item
            // otherwise, in list order and as their display texts.
            foreach (object o in checkedOnly ? (System.Collections.IEnumerable)list.CheckedItems : list.Items)
            {
                texts.Add(o.ToString());
            }
            return texts;
        }

        [Fact]
        public void AdminTicksFilteredLocationsSavesAndReadsThemBack()
        {
            frmMain main = LoginTests.Login("admin", "1");
            Ui.Run(() => Ui.Get<ToolStripMenuItem>(main, "StockMenuItem").PerformClick());
            FocusEntry(main, "8Kn");

            List<string> shown = null;
            List<string> messages = RelLoc(main, lk =>
            {
                // The filter text narrows the list to locations whose names match. Only those two
                // are shown, and only those are ticked.
                Ui.Get<TextBox>(lk, "locdesc").Text = "病区";
                CheckedListBox list = Ui.Get<CheckedListBox>(lk, "checkedListBox1");
                shown = Listed(lk, false);
                for (int i = 0; i < list.Items.Count; i++)
                {
                    list.SetItemChecked(i, true);
                }
                Ui.Get<ButtonWithStyle>(lk, "butsure").PerformClick();
            });
            Assert.Equal(new[] { "内科一病区", "外科一病区" }, shown);
            Assert.Equal(new[] { "成功！" }, messages);

            List<string> all = null, ticked = null;
            RelLoc(main, lk =>
            {
                all = Listed(lk, false);
                ticked = Listed(lk, true);
            });
            // Reopened without a filter, all three locations are listed, and only the two ticked
            // before are still ticked.
            Assert.Equal(new[] { "内科一病区", "外科一病区", "护理部" }, all);
            Assert.Equal(new[] { "内科一病区", "外科一病区" }, ticked);
            main.Dispose();
        }

        [Fact]
        public void WardUserLinksOnlyItsOwnLocationAndIsRefusedOnAnotherWardsEntry()
        {
            frmMain main = LoginTests.Login("hs01", "1");
            FocusEntry(main, "8Kn");
            bool opened = false;
            // This callback only records whether frmLocKnow ever appeared. It always returns
            // false, so it handles nothing.
            List<string> messages = Ui.Run(() => Ui.Get<ToolStripMenuItem>(main, "menuRelLoc").PerformClick(), f =>
            {
                opened |= f is frmLocKnow;
                return false;
            });
            // For the ward user, another ward's entry is refused with a message before the dialog
            // opens.
            Assert.Equal(new[] { "只能关联本科室知识库" }, messages);
            Assert.False(opened);

            FocusEntry(main, "7Kn");
            List<string> all = null;
            RelLoc(main, lk => all = Listed(lk, false));
            // On the ward's own entry, the list holds only the user's own location.
            Assert.Equal(new[] { "内科一病区" }, all);
            main.Dispose();
        }

        [Fact]
        public void AdminAddsAndRemovesKnowledgeBasesOfALocation()
        {
            frmMain main = LoginTests.Login("admin", "1");
            frmKnowDepSet set = OpenSet(main);
            Pick(set, "cmbLoc", "护理部");
            foreach (string kn in new[] { "内科一病区知识库", "外科一病区知识库" })
            {
                Pick(set, "cmbKn", kn);
                Ui.Run(() => Ui.Get<Button>(set, "butAdd").PerformClick());
            }
            ListBox lst = Ui.Get<ListBox>(set, "lstKn");
            // Both adds must show up in the location's list. The delete then removes whichever
            // item is listed first.
            Assert.Equal(2, lst.Items.Count);
            lst.SelectedIndex = 0;
            Ui.Run(() => Ui.Get<Button>(set, "butDel").PerformClick());
            set.Close();

            set = OpenSet(main);
            Pick(set, "cmbLoc", "护理部");
            lst = Ui.Get<ListBox>(set, "lstKn");
            // The remaining item depends on 内科一病区知识库 being listed first, since index 0 was
            // deleted.
            Assert.Equal(new[] { "外科一病区知识库" }, lst.Items.Cast<object>().Select(o => o.ToString()));
            // The same links 知识库关联科室 ticks.
            Assert.Contains("12", NurEmrMaintainDAO.GetListLoc("8Kn").Split('^'));
            Assert.DoesNotContain("12", NurEmrMaintainDAO.GetListLoc("7Kn").Split('^'));
            set.Close();
            main.Dispose();
        }

        [Fact]
        public void AddNeedsALocationAndDeleteNeedsASelectedKnowledgeBase()
        {
            frmMain main = LoginTests.Login("admin", "1");
            frmKnowDepSet set = OpenSet(main);
            Pick(set, "cmbKn", "外科一病区知识库");
            // Adding with only a knowledge base chosen is refused until a location is picked.
            Assert.Equal(new[] { "请选择科室!" }, Ui.Run(() => Ui.Get<Button>(set, "butAdd").PerformClick()));
            Pick(set, "cmbLoc", "外科一病区");
            // With a location picked but no knowledge base selected in the list, Delete is
            // refused.
            Assert.Equal(new[] { "请选择要删除的知识库!" }, Ui.Run(() => Ui.Get<Button>(set, "butDel").PerformClick()));
            set.Close();
            main.Dispose();
        }

        private static frmKnowDepSet OpenSet(frmMain main)
        {
            Ui.Run(() => Ui.Get<ToolStripMenuItem>(main, "menuknowdepSet").PerformClick());
            frmKnowDepSet set = null;
            // Keeps the last open frmKnowDepSet it finds. The menu is clicked through Ui.Run, so
            // the form is looked up afterwards among the open forms.
            foreach (Form f in Application.OpenForms)
            {
                set = f as frmKnowDepSet ?? set;
            }
            Assert.NotNull(set);
            return set;
        }

        private static void Pick(Form f, string combo, string text)
        {
            ComboBox cmb = Ui.Get<ComboBox>(f, combo);
            // FindStringExact gives -1 for text that is not listed, which clears the selection.
            // The assert on Text then fails with the missing name.
            cmb.SelectedIndex = cmb.FindStringExact(text);
            Assert.Equal(text, cmb.Text);
        }
    }
}

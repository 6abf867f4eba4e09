/*
 * Drives the login window frmLog through its own controls against the stub server, then checks the
 * messages it shows and the windows it opens. Login and OpenMain are helpers that the other test
 * classes use to reach a logged-in frmMain. Ui.Run returns the messages shown while its action
 * runs, and the tests compare those with the expected texts.
 */
using System;
using System.IO;
using System.Windows.Forms;
using NurEmrMaintain.DAO;
using Xunit;

namespace NurEmrMaintain.Tests
{
    /// <summary>
    /// xUnit runs tests in the same collection one after another, never in parallel with each
    /// other.
    /// </summary>
    [Collection("server")]
    public class LoginTests
    {
        /// <summary>Logs in through frmLog's own button and returns the main window it opens.</summary>
        internal static frmMain Login(string user, string password)
        {
            frmLog log = new frmLog();
            log.Show();
            Ui.Get<TextBox>(log, "txtusrcode").Text = user;
            Ui.Get<TextBox>(log, "txtpassword").Text = password;
            Ui.Run(() => Ui.Get<Button>(log, "butLogin").PerformClick());
            return OpenMain();
        }

        /// <summary>The newest main window that is open.</summary>
        internal static frmMain OpenMain()
        {
            frmMain main = null;
            // The loop keeps the last frmMain it meets in Application.OpenForms, and the result is
            // null when no main window is open.
            foreach (Form f in Application.OpenForms)
            {
                main = f as frmMain ?? main;
            }
            return main;
        }

        [Fact]
        public void WrongPasswordIsRefusedAndTheRightOneOpensTheMainWindow()
        {
            frmLog log = new frmLog();
            log.Show();
            Assert.Equal("市第一人民医院", Ui.Get<ComboBox>(log, "cmbLoc").Text);
            Ui.Get<TextBox>(log, "txtusrcode").Text = "admin";
            Ui.Get<TextBox>(log, "txtpassword").Text = "2";
            var messages = Ui.Run(() => Ui.Get<Button>(log, "butLogin").PerformClick());
            Assert.Equal(new[] { "密码错误" }, messages);
            // After a refused password the login window stays visible, so the same window can be
            // used for the second attempt.
            Assert.True(log.Visible);

            Ui.Get<TextBox>(log, "txtpassword").Text = "1";
            Ui.Run(() => Ui.Get<Button>(log, "butLogin").PerformClick());
            // The window is hidden rather than closed, which is why it is disposed explicitly at
            // the end.
            Assert.False(log.Visible);
            Assert.Equal("admin", frmLog.LogoUser);
            frmMain main = OpenMain();
            Assert.NotNull(main);
            Assert.Contains("admin", main.Text);
            main.Dispose();
            log.Dispose();
        }

        [Fact]
        public void WithoutNurEmrappXmlTheMainWindowStillOpens()
        {
            string cfg = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NurEmrapp.xml");
            // The file is moved aside rather than deleted and is restored in finally, so later
            // tests still find it even when an assertion fails.
            File.Move(cfg, cfg + ".away");
            try
            {
                frmMain main = Login("admin", "1");
                Assert.NotNull(Ui.Tree(main, "WinTmp"));
                main.Dispose();
            }
            finally
            {
                File.Move(cfg + ".away", cfg);
            }
        }

        [Fact]
        public void EmptyUserCodeIsRefusedWithoutAskingTheServer()
        {
            frmLog log = new frmLog();
            log.Show();
            // Only a single space is typed and no password is set, so the check must treat
            // blank-only input as empty.
            Ui.Get<TextBox>(log, "txtusrcode").Text = " ";
            var messages = Ui.Run(() => Ui.Get<Button>(log, "butLogin").PerformClick());
            Assert.Equal(new[] { "请输入用户名!" }, messages);
            Assert.True(log.Visible);
            log.Dispose();
        }

        [Fact]
        public void ExitReleasesEveryCodeThisClientLocked()
        {
            frmMain main = Login("admin", "1");
            // lockcode is a private method of frmMain reached through Ui.Call, and a held lock
            // shows as a non-empty answer from isLockEmrSub.
            Ui.Call(main, "lockcode", "DHCNURBG_J2");
            Assert.NotEqual("", NurEmrMaintainDAO.isLockEmrSub("DHCNURBG_J2"));
            // The exit goes through the menu item rather than Dispose, and an empty answer
            // afterwards means no lock remains.
            Ui.Run(() => Ui.Get<ToolStripMenuItem>(main, "ExitMenuItem").PerformClick());
            Assert.Equal("", NurEmrMaintainDAO.isLockEmrSub("DHCNURBG_J2"));
        }
    }
}

/*
 * Login window: on load it binds the hospital list to the combo box and fills in the saved user
 * code. On Login it sends user code, password and the selected hospital code to the server and
 * splits the reply on '^'. On success it copies the reply into the static fields and Comm, then
 * hides itself and opens frmMain. GetColor separately maps print colour names to "R,G,B" strings.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using NurEmrMaintain.DAO;

namespace NurEmrMaintain
{
    public partial class frmLog : Form
    {
        /// <summary>
        /// Static, so other forms can read them after login; in this code they are set only by a
        /// successful butLogin_Click.
        /// </summary>
        public static string LogoUser;
        public static string LogoLoc;
        public static string LogoLocDesc;
        public static string LogoGrpDesc;
        public static string name;
        public static string conStr;
        public static string webserviceUrl;
        public frmLog()
        {
            InitializeComponent();
            //设置标题
            this.Text = System.Configuration.ConfigurationManager.AppSettings["SysTitle"];
        }

        private void frmLog_Load(object sender, EventArgs e)
        {
            fillloc();
            // Pre-fills the combo text and user code from GlobalInfo so a returning user only
            // needs to type the password.
            cmbLoc.Text = GlobalInfo.SSUSERNAME;
            txtusrcode.Text = GlobalInfo.SSUSERCODE;
            txtusrcode.Focus();
        }

        private void fillloc()
        {
            DataSet lsds = new DataSet();
            NurEmrMaintainDAO lsbll = new NurEmrMaintainDAO();
            lsds = lsbll.GetHospData();
            // Binding is set inside the row loop, so an empty hospital table leaves the combo
            // unbound; SelectedValue is then null and login sends "" as hosp.
            foreach (DataRow dr in lsds.Tables[0].Rows)
            {
                cmbLoc.ValueMember = "Code";
                cmbLoc.DisplayMember = "Description";
                cmbLoc.DataSource = lsds.Tables[0];
            }
        }

        /// <summary>
        /// 登录: 服务器核对用户名和密码, 成功后记下登录信息并打开主窗口
        /// </summary>
        private void butLogin_Click(object sender, EventArgs e)
        {
            string usercode = txtusrcode.Text.Trim();
            if (usercode == "")
            {
                MessageBox.Show("请输入用户名!");
                txtusrcode.Focus();
                return;
            }
            string hosp = cmbLoc.SelectedValue == null ? "" : cmbLoc.SelectedValue.ToString();
            // 成功时返回 0^科室ID^科室名称^安全组^姓名, 否则返回出错信息
            string[] ret = NurEmrMaintainDAO.logon(usercode, txtpassword.Text, hosp).Split('^');
            // On failure the first field holds the server's error text, which is shown as is.
            if (ret[0] != "0" || ret.Length < 5)
            {
                MessageBox.Show(ret[0]);
                txtpassword.Focus();
                return;
            }
            LogoUser = usercode;
            LogoLoc = ret[1];
            LogoLocDesc = ret[2];
            LogoGrpDesc = ret[3];
            name = ret[4];
            // Stores the combo's display text (Description), not its Code value.
            conStr = cmbLoc.Text;
            webserviceUrl = Comm.DocServComm.Url;
            Comm.UserCode = usercode;
            Comm.UserName = name;
            // Drops any trailing slash so paths can be joined consistently, e.g. "C:\App\" becomes
            // "C:\App".
            Comm.CurrPath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\');
            frmMain frm = new frmMain();
            // Hides rather than closes the form.
            this.Hide();
            frm.Show();
        }

        private void butCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        //打印功能用到的
        public static string GetColor(string colorstr)
        {
            // Only plain names are looked up; input already containing a comma, or any unknown
            // name, falls through to black "0,0,0". For example, "red" gives "238,45,45".
            if (colorstr.IndexOf(",") == -1)
            {
                switch (colorstr)
                {
                    case "lightyellow": return "255,255,240";
                    case "darkgreen": return "5,134,66";
                    case "silver": return "217,216,199";
                    case "header": return "227,225,216";
                    case "black": return "0,0,0";
                    case "yellow": return "255,255,0";
                    case "purple": return "192,128,192";
                    case "green": return "0,128,0";
                    case "white": return "255,255,255";
                    case "blue": return "0,0,255";
                    case "red": return "238,45,45";
                    case "cyan": return "0,255,255";
                    case "gray": return "128,128,128";
                    case "lyb": return "240,255,240";
                    case "gobrown": return "187,123,135";
                    case "tanchu": return "255,211,155";
                    case "tanchubk": return "250,240,230";
                    case "lg": return "236,245,255";
                    case "lightgreen": return "178,202,183";
                    case "appworkspace": return "255,255,255";
                }
            }
            return "0,0,0";
        }
    }
}

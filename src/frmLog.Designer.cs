namespace NurEmrMaintain
{
    partial class frmLog
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ComboBox cmbLoc;
        private System.Windows.Forms.TextBox txtusrcode;
        private System.Windows.Forms.TextBox txtpassword;
        private System.Windows.Forms.Button butLogin;
        private System.Windows.Forms.Button butCancel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.cmbLoc = new System.Windows.Forms.ComboBox();
            this.txtusrcode = new System.Windows.Forms.TextBox();
            this.txtpassword = new System.Windows.Forms.TextBox();
            this.butLogin = new System.Windows.Forms.Button();
            this.butCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(40, 33);
            this.label1.Name = "label1";
            this.label1.Text = "医  院";
            // 
            // cmbLoc
            // 
            this.cmbLoc.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLoc.Location = new System.Drawing.Point(100, 30);
            this.cmbLoc.Name = "cmbLoc";
            this.cmbLoc.Size = new System.Drawing.Size(180, 20);
            this.cmbLoc.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(40, 68);
            this.label2.Name = "label2";
            this.label2.Text = "用户名";
            // 
            // txtusrcode
            // 
            this.txtusrcode.Location = new System.Drawing.Point(100, 65);
            this.txtusrcode.Name = "txtusrcode";
            this.txtusrcode.Size = new System.Drawing.Size(180, 21);
            this.txtusrcode.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(40, 103);
            this.label3.Name = "label3";
            this.label3.Text = "密  码";
            // 
            // txtpassword
            // 
            this.txtpassword.Location = new System.Drawing.Point(100, 100);
            this.txtpassword.Name = "txtpassword";
            this.txtpassword.PasswordChar = '*';
            this.txtpassword.Size = new System.Drawing.Size(180, 21);
            this.txtpassword.TabIndex = 2;
            // 
            // butLogin
            // 
            this.butLogin.Location = new System.Drawing.Point(80, 145);
            this.butLogin.Name = "butLogin";
            this.butLogin.Size = new System.Drawing.Size(75, 25);
            this.butLogin.TabIndex = 3;
            this.butLogin.Text = "登录";
            this.butLogin.Click += new System.EventHandler(this.butLogin_Click);
            // 
            // butCancel
            // 
            this.butCancel.Location = new System.Drawing.Point(185, 145);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(75, 25);
            this.butCancel.TabIndex = 4;
            this.butCancel.Text = "取消";
            this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
            // 
            // frmLog
            // 
            this.AcceptButton = this.butLogin;
            this.ClientSize = new System.Drawing.Size(340, 195);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmbLoc);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtusrcode);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtpassword);
            this.Controls.Add(this.butLogin);
            this.Controls.Add(this.butCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "frmLog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.frmLog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

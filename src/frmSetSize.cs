/*
 * Lets the user edit a width and height held in the static fields W and H: Load copies them into
 * the text boxes, and OK writes them back only when both parse as positive integers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NurEmrMaintain
{
    /// <summary>
    /// 设定界面尺寸: W和H进来显示, 确定时写回
    /// </summary>
    public class frmSetSize : Form
    {
        /// <summary>
        /// Static, so the caller sets the values before showing the dialog and reads the result
        /// from the class afterwards.
        /// </summary>
        public static int W;
        public static int H;
        private TextBox txtW;
        private TextBox txtH;
        private Button butOK;
        private Button butCancel;

        public frmSetSize()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 调用方在new之后才设置W和H, 所以显示时再取
        /// </summary>
        private void frmSetSize_Load(object sender, EventArgs e)
        {
            txtW.Text = W.ToString();
            txtH.Text = H.ToString();
        }

        private void butOK_Click(object sender, EventArgs e)
        {
            int w, h;
            // Rejects non-numbers and zero or negative values, e.g. "0" or "abc", leaving W and H
            // unchanged and the dialog open.
            if (!int.TryParse(txtW.Text.Trim(), out w) || !int.TryParse(txtH.Text.Trim(), out h) || w <= 0 || h <= 0)
            {
                MessageBox.Show("宽度和高度须为正整数!");
                return;
            }
            W = w;
            H = h;
            this.DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            Label label1 = new Label();
            Label label2 = new Label();
            this.txtW = new TextBox();
            this.txtH = new TextBox();
            this.butOK = new Button();
            this.butCancel = new Button();
            label1.Text = "宽度";
            label1.Location = new Point(20, 23);
            label1.AutoSize = true;
            label2.Text = "高度";
            label2.Location = new Point(20, 53);
            label2.AutoSize = true;
            this.txtW.Location = new Point(70, 20);
            this.txtW.Name = "txtW";
            this.txtH.Location = new Point(70, 50);
            this.txtH.Name = "txtH";
            this.butOK.Text = "确定";
            this.butOK.Location = new Point(30, 90);
            this.butOK.Click += new EventHandler(this.butOK_Click);
            this.butCancel.Text = "取消";
            this.butCancel.Location = new Point(120, 90);
            this.butCancel.DialogResult = DialogResult.Cancel;
            this.AcceptButton = this.butOK;
            this.CancelButton = this.butCancel;
            this.ClientSize = new Size(230, 130);
            this.Controls.AddRange(new Control[] { label1, label2, this.txtW, this.txtH, this.butOK, this.butCancel });
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "设定界面尺寸";
            this.Load += new EventHandler(this.frmSetSize_Load);
        }
    }
}

/*
 * Shows a parameter prompt and writes the entered values back to the frmdesignRep in frmrp, which
 * the caller must set before OK is pressed. With txtParrm visible, its single text goes to
 * frmrp.Parrm. Otherwise, on load, each non-empty name in parrm gets a label and a text box named
 * after it. On OK, the text of each named control is gathered into datah and copied into
 * frmrp.GParrm at the same index as the name in parrm. Cancel only closes with
 * DialogResult.Cancel.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace NurEmrMaintain
{
	/// <summary>
	/// Summary description for frmParrm.
	/// </summary>
	public class frmParrm : System.Windows.Forms.Form
	{
		public System.Windows.Forms.TextBox txtParrm;
		private Crownwood.DotNetMagic.Controls.ButtonWithStyle butSure;
		private Crownwood.DotNetMagic.Controls.ButtonWithStyle butCacel;

        public string[] parrm;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
        public frmdesignRep frmrp;
		public frmParrm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.txtParrm = new System.Windows.Forms.TextBox();
            this.butSure = new Crownwood.DotNetMagic.Controls.ButtonWithStyle();
            this.butCacel = new Crownwood.DotNetMagic.Controls.ButtonWithStyle();
            this.SuspendLayout();
            // 
            // txtParrm
            // 
            this.txtParrm.Location = new System.Drawing.Point(56, 32);
            this.txtParrm.Name = "txtParrm";
            this.txtParrm.Size = new System.Drawing.Size(272, 21);
            this.txtParrm.TabIndex = 0;
            // 
            // butSure
            // 
            this.butSure.Location = new System.Drawing.Point(64, 64);
            this.butSure.Name = "butSure";
            this.butSure.Size = new System.Drawing.Size(96, 32);
            this.butSure.TabIndex = 1;
            this.butSure.Text = "确定";
            this.butSure.Click += new System.EventHandler(this.butSure_Click);
            // 
            // butCacel
            // 
            this.butCacel.Location = new System.Drawing.Point(200, 64);
            this.butCacel.Name = "butCacel";
            this.butCacel.Size = new System.Drawing.Size(96, 32);
            this.butCacel.TabIndex = 2;
            this.butCacel.Text = "取消";
            this.butCacel.Click += new System.EventHandler(this.butCacel_Click);
            // 
            // frmParrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(364, 102);
            this.Controls.Add(this.butCacel);
            this.Controls.Add(this.butSure);
            this.Controls.Add(this.txtParrm);
            this.Name = "frmParrm";
            this.Text = "参数";
            this.Load += new System.EventHandler(this.frmParrm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
        /// <summary>
        /// Maps a control name to its text. It is filled by gettxtval just before it is read in
        /// butSure_Click.
        /// </summary>
        private Hashtable datah=new Hashtable();
        private void frmParrm_Load(object sender, System.EventArgs e)
        {
            if (parrm == null) { return; }
          
            // Rows start 20 pixels down and step 30, so two names put boxes at 20 and 50 and leave
            // top at 80.
            int top = 20;
            for (int t = 0; t < parrm.Length; t++)
            {
                if (parrm[t] != "")
                {
                    TextBox tb = new TextBox();
                    tb.Name = parrm[t];
                    tb.Size = new Size(80, 20);				
                    tb.BorderStyle=BorderStyle.FixedSingle;				
					tb.Location = new Point(80, top);
					Label lb = new Label();
					lb.Text=parrm[t];
					lb.Size =new Size(70,30);
					lb.Location = new Point(10, top); 
					this.Controls.Add(lb);
					this.Controls.Add(tb);
					top+=30;
					
                }
            }
           
            
		
			// Buttons sit below the last row; with top 80 they go at y 80 and the form becomes 180
			// high.
			butSure.Location = new Point(80,top);
			butCacel.Location = new Point(160,top);
			this.Size=new Size(this.Width,top+100);
        }
		private void butSure_Click(object sender, System.EventArgs e)
		{
            if (txtParrm.Visible) 
            {
                frmrp.Parrm = txtParrm.Text;
            }
            else
            {
                gettxtval();
                for (int i = 0; i < parrm.Length; i++)
                {
                    // Empty names have no datah key, since unnamed controls are skipped, so their
                    // GParrm slot is left as it was.
                    if (datah.Contains(parrm[i]))
                    {
                        frmrp.GParrm[i]=datah[parrm[i]].ToString();
                    }
                }
            }
			// Setting DialogResult lets a ShowDialog caller tell OK from Cancel.
			this.DialogResult=DialogResult.OK;
			this.Close();
		}
        private void gettxtval()
        {
            // This collects every named control, including the fixed box and the buttons, not only
            // the added inputs. Boxes of a name given twice share one entry, the last box's.
            foreach (Control cc in this.Controls)
            {
                if(cc.Name!="")
                {
                   datah[cc.Name] = cc.Text;
                }

            }

        }
		private void butCacel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult=DialogResult.Cancel;
			this.Close();
		}


	}
}

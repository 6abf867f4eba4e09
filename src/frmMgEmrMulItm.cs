using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace NurEmrMaintain
{
	/// <summary>
	/// Summary description for frmMgEmrMulItm.
	/// </summary>
	public class frmMgEmrMulItm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Starts as an empty string rather than null.
		/// </summary>
		public string EmrCode="";
		public frmMgEmrMulItm()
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
			// Owned components are released only on an explicit Dispose, not from the finalizer;
			// base.Dispose runs in both cases.
			if( disposing )
			{
				if (components != null) 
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
            this.SuspendLayout();
            // 
            // frmMgEmrMulItm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(615, 389);
            this.Name = "frmMgEmrMulItm";
            this.Text = "frmMgEmrMulItm";
            this.Load += new System.EventHandler(this.frmMgEmrMulItm_Load);
            this.ResumeLayout(false);

		}
		#endregion

		private void frmMgEmrMulItm_Load(object sender, System.EventArgs e)
		{
			
		}
	}
}

/*
 * Lets a user tick which locations are linked to the code in KCode and saves that link set. On
 * load, the full location list comes from NurEmrMaintainDAO.GetLoc, unless the logged-in user is
 * not "admin", who sees only their own location. The list is then filled into checkedListBox1
 * through Comm, along with the locations already linked to KCode. The filter box re-runs that fill
 * with its trimmed text on every change. Saving sends the ticked values, joined by "^", or an
 * empty string to clear the link.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using NurEmrMaintain.DAO;


namespace NurEmrMaintain
{
	/// <summary>
	/// Summary description for frmLocKnow.
	/// </summary>
	public class frmLocKnow : System.Windows.Forms.Form
	{
		private System.Windows.Forms.CheckedListBox checkedListBox1;
		private Crownwood.DotNetMagic.Controls.ButtonWithStyle butsure;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public  string title="";  
		public string KCode="";
		private System.Windows.Forms.TextBox locdesc;
		private System.Windows.Forms.Button find;
		private System.Windows.Forms.Label loc;
		private string loclist="";
		private string selloc="";
		public frmLocKnow()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		private void frmLocKnow_Load(object sender, System.EventArgs e)
		{
			this.Location=new Point(500,200);
			loclist=NurEmrMaintainDAO.GetLoc();
			// For a non-admin the single entry is built as "loc|desc", the same pipe form Comm is
			// handed from GetLoc.
			if (frmLog.LogoUser!="admin")
			{
				loclist=frmLog.LogoLoc+"|"+frmLog.LogoLocDesc;
			}
			Comm comm=new Comm();
			this.Text=title; 
			// With no KCode nothing is pre-ticked, and Save later does nothing.
			if (KCode!="") 
			{
				selloc=NurEmrMaintainDAO.GetListLoc(KCode);
			}
			// An empty list leaves checkedListBox1 unfilled, and find_Click also refuses to run on
			// it.
			if (loclist!="")
			{
				comm.ListCheckAdd(loclist,checkedListBox1,selloc);
			} 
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

		private void butsure_Click(object sender, System.EventArgs e)
		{
			if (KCode!="") 
			{
				string getref="";
				for (int i=0;i<checkedListBox1.CheckedItems.Count;i++)
				{
					// Items must be ComboBoxItem as Comm adds them; ticked values "12" and "34"
					// give "12^34^", with a trailing caret.
					ComboBoxItem combo= (ComboBoxItem)checkedListBox1.CheckedItems[i];
					getref+=combo.Value+"^";
				}
				if (getref!="") 
				{
					try
					{
						NurEmrMaintainDAO.SaveKnowLink(getref,KCode,frmLog.LogoUser);
						MessageBox.Show("成功！");
					}
					catch(Exception ex)
					{
						MessageBox.Show(ex.Message);
					}
				}
				else
				{
					try
					{
						// Saving an empty string with no ticks removes every link for KCode.
						NurEmrMaintainDAO.SaveKnowLink("",KCode,frmLog.LogoUser);
						MessageBox.Show("取消成功");
					}
					catch(Exception ex)
					{
						MessageBox.Show(ex.Message+"web.LANDARENNurEmrMainComm:SaveKnowLink保存失败");
					}
				}

			}


		}

		private void find_Click(object sender, System.EventArgs e)
		{
			// Clearing the filter text does not refill the list, so the last filtered view stays.
			if (locdesc.Text!="" && loclist!="") 
			{
				Comm comm = new Comm();
				comm.ListCheckAddloc(loclist,checkedListBox1,selloc,locdesc.Text.Trim());
			}
		}

		private void locdesc_TextChanged(object sender, System.EventArgs e)
		{
			find_Click(sender,e);
		}

		private void checkedListBox1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.checkedListBox1 = new System.Windows.Forms.CheckedListBox();
			this.butsure = new Crownwood.DotNetMagic.Controls.ButtonWithStyle();
			this.locdesc = new System.Windows.Forms.TextBox();
			this.find = new System.Windows.Forms.Button();
			this.loc = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// checkedListBox1
			// 
			this.checkedListBox1.Dock = System.Windows.Forms.DockStyle.Top;
			this.checkedListBox1.FormattingEnabled = true;
			this.checkedListBox1.Location = new System.Drawing.Point(0, 0);
			this.checkedListBox1.Name = "checkedListBox1";
			this.checkedListBox1.Size = new System.Drawing.Size(306, 340);
			this.checkedListBox1.TabIndex = 0;
			this.checkedListBox1.SelectedIndexChanged += new System.EventHandler(this.checkedListBox1_SelectedIndexChanged);
			// 
			// butsure
			// 
			this.butsure.Location = new System.Drawing.Point(222, 347);
			this.butsure.Name = "butsure";
			this.butsure.Size = new System.Drawing.Size(72, 24);
			this.butsure.TabIndex = 11;
			this.butsure.Text = "保存";
			this.butsure.Click += new System.EventHandler(this.butsure_Click);
			// 
			// locdesc
			// 
			this.locdesc.Location = new System.Drawing.Point(54, 347);
			this.locdesc.Name = "locdesc";
			this.locdesc.Size = new System.Drawing.Size(101, 21);
			this.locdesc.TabIndex = 12;
			this.locdesc.TextChanged += new System.EventHandler(this.locdesc_TextChanged);
			// 
			// find
			// 
			this.find.Location = new System.Drawing.Point(161, 347);
			this.find.Name = "find";
			this.find.Size = new System.Drawing.Size(55, 23);
			this.find.TabIndex = 13;
			this.find.Text = "筛选";
			this.find.UseVisualStyleBackColor = true;
			this.find.Click += new System.EventHandler(this.find_Click);
			// 
			// loc
			// 
			this.loc.AutoSize = true;
			this.loc.Location = new System.Drawing.Point(12, 352);
			this.loc.Name = "loc";
			this.loc.Size = new System.Drawing.Size(41, 12);
			this.loc.TabIndex = 14;
			this.loc.Text = "科室：";
			// 
			// frmLocKnow
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(306, 376);
			this.Controls.Add(this.loc);
			this.Controls.Add(this.find);
			this.Controls.Add(this.locdesc);
			this.Controls.Add(this.butsure);
			this.Controls.Add(this.checkedListBox1);
			this.Name = "frmLocKnow";
			this.Text = "科室选项";
			this.Load += new System.EventHandler(this.frmLocKnow_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}

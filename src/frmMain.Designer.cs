using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Forms;

namespace NurEmrMaintain
{
    public partial class frmMain : DotNetMagicForm
    {
        /// <summary>
        /// Owns the components that take it as a container (the image list and both context menus),
        /// so disposing it releases them with the form.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.ToolStripMenuItem WinTmpMenuItem;
        private System.Windows.Forms.ToolStripMenuItem StockMenuItem;
        private System.Windows.Forms.ToolStripMenuItem MenuDesignRep;
        /// <summary>
        /// Starts disabled and has no other state set here, so it stays unavailable until something
        /// enables it at run time.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem ToolStripSave;
        private System.Windows.Forms.ToolStripMenuItem menuknowdepSet;
        private System.Windows.Forms.ToolStripMenuItem ExitMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 关于ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem bug反馈ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cyf150qqcomToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cyf150qqcomToolStripMenuItem1;
        /// <summary>
        /// Magenta pixels in these images render as transparent; the toolbar buttons use the same
        /// key color.
        /// </summary>
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.MenuStrip menuStrip1;
        /// <summary>
        /// Sits at y=28, directly below the 28-pixel menu strip; the content container starts at
        /// y=53, after this 25-pixel strip.
        /// </summary>
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton MenuSaveForm;
        private System.Windows.Forms.ToolStripButton menuAddHeight;
        private System.Windows.Forms.ToolStripButton menuaddwidth;
        private System.Windows.Forms.ToolStripButton menusubheight;
        private System.Windows.Forms.ToolStripButton menusubwidth;
        private System.Windows.Forms.ToolStripButton menusetSize;
        private System.Windows.Forms.ToolStripButton toolStripButton1;
        /// <summary>
        /// Docked to Fill, so it takes the client area left between the top strips and the status
        /// strip and resizes with the form.
        /// </summary>
        private System.Windows.Forms.ToolStripContainer toolStripContainer1;
        /// <summary>
        /// Only the Opening event is wired here; no control in this form is given this menu or
        /// contextMenuStrip1 as its ContextMenuStrip.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip2;
        private System.Windows.Forms.ToolStripMenuItem MenuAddFold;
        private System.Windows.Forms.ToolStripMenuItem MenuAddSubItm;
        private System.Windows.Forms.ToolStripMenuItem MenuItmSave;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem4;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem MenuExportKn;
        private System.Windows.Forms.ToolStripMenuItem subdelete;
        private System.Windows.Forms.ToolStripMenuItem 显示删除记录ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 取消删除ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 刷新列表ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 关联医嘱项ToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem menuaddnod;
        private System.Windows.Forms.ToolStripMenuItem menusubnod;
        private System.Windows.Forms.ToolStripMenuItem menusave;
        private System.Windows.Forms.ToolStripMenuItem toolimportDir;
        private System.Windows.Forms.ToolStripMenuItem menuaddnewver;
        private System.Windows.Forms.ToolStripMenuItem menufoldproperty;
        private System.Windows.Forms.ToolStripMenuItem menuexport;
        private System.Windows.Forms.ToolStripMenuItem menuimport;
        private System.Windows.Forms.ToolStripMenuItem menudelnod;
        private System.Windows.Forms.ToolStripMenuItem canceldel;
        private System.Windows.Forms.ToolStripMenuItem 显示删除记录ToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem menuRelWin;
        private System.Windows.Forms.ToolStripMenuItem menuRelLoc;
        private System.Windows.Forms.ToolStripMenuItem 恢复目录ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 界面模板ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 知识库ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 打印模板ToolStripMenuItem;
        private System.Windows.Forms.TextBox EmrName;
        private System.Windows.Forms.Button btn1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox Emrid;
        private System.Windows.Forms.ColorDialog colorDialog1;

        /// <summary>
        /// Designer-generated layout of the main window. Layout is suspended on the strips, the
        /// container and the form while children are added, then resumed before PerformLayout so
        /// positions are computed once.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ToolStripMenuItem 功能菜单ToolStripMenuItem;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.WinTmpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.StockMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuDesignRep = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripSave = new System.Windows.Forms.ToolStripMenuItem();
            this.menuknowdepSet = new System.Windows.Forms.ToolStripMenuItem();
            this.ExitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.关于ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.bug反馈ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cyf150qqcomToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cyf150qqcomToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.MenuSaveForm = new System.Windows.Forms.ToolStripButton();
            this.menuAddHeight = new System.Windows.Forms.ToolStripButton();
            this.menuaddwidth = new System.Windows.Forms.ToolStripButton();
            this.menusubheight = new System.Windows.Forms.ToolStripButton();
            this.menusubwidth = new System.Windows.Forms.ToolStripButton();
            this.menusetSize = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.contextMenuStrip2 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.MenuAddFold = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuAddSubItm = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItmSave = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuExportKn = new System.Windows.Forms.ToolStripMenuItem();
            this.subdelete = new System.Windows.Forms.ToolStripMenuItem();
            this.显示删除记录ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.取消删除ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.刷新列表ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.关联医嘱项ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuaddnod = new System.Windows.Forms.ToolStripMenuItem();
            this.menusubnod = new System.Windows.Forms.ToolStripMenuItem();
            this.menusave = new System.Windows.Forms.ToolStripMenuItem();
            this.toolimportDir = new System.Windows.Forms.ToolStripMenuItem();
            this.menuaddnewver = new System.Windows.Forms.ToolStripMenuItem();
            this.menufoldproperty = new System.Windows.Forms.ToolStripMenuItem();
            this.menuexport = new System.Windows.Forms.ToolStripMenuItem();
            this.menuimport = new System.Windows.Forms.ToolStripMenuItem();
            this.menudelnod = new System.Windows.Forms.ToolStripMenuItem();
            this.canceldel = new System.Windows.Forms.ToolStripMenuItem();
            this.显示删除记录ToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuRelWin = new System.Windows.Forms.ToolStripMenuItem();
            this.menuRelLoc = new System.Windows.Forms.ToolStripMenuItem();
            this.恢复目录ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.界面模板ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.知识库ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.打印模板ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.EmrName = new System.Windows.Forms.TextBox();
            this.btn1 = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.Emrid = new System.Windows.Forms.TextBox();
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            功能菜单ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            this.contextMenuStrip2.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // 功能菜单ToolStripMenuItem
            // 
            功能菜单ToolStripMenuItem.AccessibleRole = System.Windows.Forms.AccessibleRole.TitleBar;
            功能菜单ToolStripMenuItem.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            功能菜单ToolStripMenuItem.AutoSize = false;
            功能菜单ToolStripMenuItem.AutoToolTip = true;
            功能菜单ToolStripMenuItem.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("功能菜单ToolStripMenuItem.BackgroundImage")));
            功能菜单ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.WinTmpMenuItem,
            this.StockMenuItem,
            this.MenuDesignRep,
            this.ToolStripSave,
            this.menuknowdepSet,
            this.ExitMenuItem,
            this.关于ToolStripMenuItem});
            功能菜单ToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("功能菜单ToolStripMenuItem.Image")));
            功能菜单ToolStripMenuItem.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            功能菜单ToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Insert;
            功能菜单ToolStripMenuItem.Name = "功能菜单ToolStripMenuItem";
            功能菜单ToolStripMenuItem.ShowShortcutKeys = false;
            功能菜单ToolStripMenuItem.Size = new System.Drawing.Size(301, 24);
            功能菜单ToolStripMenuItem.Text = "                        功能菜单                           ";
            功能菜单ToolStripMenuItem.ToolTipText = "    功能菜单                   ";
            功能菜单ToolStripMenuItem.Click += new System.EventHandler(this.功能菜单ToolStripMenuItem_Click);
            // 
            // WinTmpMenuItem
            // 
            this.WinTmpMenuItem.Name = "WinTmpMenuItem";
            this.WinTmpMenuItem.Size = new System.Drawing.Size(160, 22);
            this.WinTmpMenuItem.Text = "界面模版";
            this.WinTmpMenuItem.Click += new System.EventHandler(this.WinTmpMenuItem_Click);
            // 
            // StockMenuItem
            // 
            this.StockMenuItem.Name = "StockMenuItem";
            this.StockMenuItem.Size = new System.Drawing.Size(160, 22);
            this.StockMenuItem.Text = "知识库";
            this.StockMenuItem.Click += new System.EventHandler(this.StockMenuItem_Click);
            // 
            // MenuDesignRep
            // 
            this.MenuDesignRep.Name = "MenuDesignRep";
            this.MenuDesignRep.Size = new System.Drawing.Size(160, 22);
            this.MenuDesignRep.Text = "打印报表";
            this.MenuDesignRep.Click += new System.EventHandler(this.MenuDesignRep_Click);
            // 
            // ToolStripSave
            // 
            this.ToolStripSave.Enabled = false;
            this.ToolStripSave.Name = "ToolStripSave";
            this.ToolStripSave.Size = new System.Drawing.Size(160, 22);
            this.ToolStripSave.Text = "保存目录";
            this.ToolStripSave.Click += new System.EventHandler(this.ToolStripSave_Click);
            // 
            // menuknowdepSet
            // 
            this.menuknowdepSet.Name = "menuknowdepSet";
            this.menuknowdepSet.Size = new System.Drawing.Size(160, 22);
            this.menuknowdepSet.Text = "科室知识库设置";
            this.menuknowdepSet.Click += new System.EventHandler(this.menuknowdepSet_Click);
            // 
            // ExitMenuItem
            // 
            this.ExitMenuItem.Name = "ExitMenuItem";
            this.ExitMenuItem.Size = new System.Drawing.Size(160, 22);
            this.ExitMenuItem.Text = "退出";
            this.ExitMenuItem.Click += new System.EventHandler(this.ExitMenuItem_Click);
            // 
            // 关于ToolStripMenuItem
            // 
            this.关于ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.bug反馈ToolStripMenuItem});
            this.关于ToolStripMenuItem.Name = "关于ToolStripMenuItem";
            this.关于ToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
            this.关于ToolStripMenuItem.Text = "关于";
            // 
            // bug反馈ToolStripMenuItem
            // 
            this.bug反馈ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cyf150qqcomToolStripMenuItem,
            this.cyf150qqcomToolStripMenuItem1});
            this.bug反馈ToolStripMenuItem.Name = "bug反馈ToolStripMenuItem";
            this.bug反馈ToolStripMenuItem.Size = new System.Drawing.Size(123, 22);
            this.bug反馈ToolStripMenuItem.Text = "bug反馈";
            // 
            // cyf150qqcomToolStripMenuItem
            // 
            this.cyf150qqcomToolStripMenuItem.Name = "cyf150qqcomToolStripMenuItem";
            this.cyf150qqcomToolStripMenuItem.Size = new System.Drawing.Size(169, 22);
            this.cyf150qqcomToolStripMenuItem.Text = "qq群100000000";
            this.cyf150qqcomToolStripMenuItem.Click += new System.EventHandler(this.cyf150qqcomToolStripMenuItem_Click);
            // 
            // cyf150qqcomToolStripMenuItem1
            // 
            this.cyf150qqcomToolStripMenuItem1.Name = "cyf150qqcomToolStripMenuItem1";
            this.cyf150qqcomToolStripMenuItem1.Size = new System.Drawing.Size(169, 22);
            this.cyf150qqcomToolStripMenuItem1.Text = "support@example.com";
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Magenta;
            this.imageList.Images.SetKeyName(0, "");
            this.imageList.Images.SetKeyName(1, "");
            this.imageList.Images.SetKeyName(2, "");
            this.imageList.Images.SetKeyName(3, "");
            this.imageList.Images.SetKeyName(4, "");
            this.imageList.Images.SetKeyName(5, "");
            this.imageList.Images.SetKeyName(6, "document.png");
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 537);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.ManagerRenderMode;
            this.statusStrip1.ShowItemToolTips = true;
            this.statusStrip1.Size = new System.Drawing.Size(988, 22);
            this.statusStrip1.TabIndex = 0;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(0, 17);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            功能菜单ToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(988, 28);
            this.menuStrip1.TabIndex = 1;
            this.menuStrip1.Text = "menuStrip1";
            this.menuStrip1.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.menuStrip1_ItemClicked);
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuSaveForm,
            this.menuAddHeight,
            this.menuaddwidth,
            this.menusubheight,
            this.menusubwidth,
            this.menusetSize,
            this.toolStripButton1});
            this.toolStrip1.Location = new System.Drawing.Point(0, 28);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(988, 25);
            this.toolStrip1.TabIndex = 2;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // MenuSaveForm
            // 
            this.MenuSaveForm.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.MenuSaveForm.Image = ((System.Drawing.Image)(resources.GetObject("MenuSaveForm.Image")));
            this.MenuSaveForm.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.MenuSaveForm.Name = "MenuSaveForm";
            this.MenuSaveForm.Size = new System.Drawing.Size(23, 22);
            this.MenuSaveForm.Text = "保存";
            this.MenuSaveForm.Click += new System.EventHandler(this.MenuSaveForm_Click);
            // 
            // menuAddHeight
            // 
            this.menuAddHeight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.menuAddHeight.Image = ((System.Drawing.Image)(resources.GetObject("menuAddHeight.Image")));
            this.menuAddHeight.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.menuAddHeight.Name = "menuAddHeight";
            this.menuAddHeight.Size = new System.Drawing.Size(23, 22);
            this.menuAddHeight.Text = "加高";
            this.menuAddHeight.Click += new System.EventHandler(this.toolStripButton2_Click);
            // 
            // menuaddwidth
            // 
            this.menuaddwidth.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.menuaddwidth.Image = ((System.Drawing.Image)(resources.GetObject("menuaddwidth.Image")));
            this.menuaddwidth.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.menuaddwidth.Name = "menuaddwidth";
            this.menuaddwidth.Size = new System.Drawing.Size(23, 22);
            this.menuaddwidth.Text = "加宽";
            this.menuaddwidth.Click += new System.EventHandler(this.menuaddwidth_Click);
            // 
            // menusubheight
            // 
            this.menusubheight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.menusubheight.Image = ((System.Drawing.Image)(resources.GetObject("menusubheight.Image")));
            this.menusubheight.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.menusubheight.Name = "menusubheight";
            this.menusubheight.Size = new System.Drawing.Size(23, 22);
            this.menusubheight.Text = "减高";
            this.menusubheight.Click += new System.EventHandler(this.menusubheight_Click);
            // 
            // menusubwidth
            // 
            this.menusubwidth.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.menusubwidth.Image = ((System.Drawing.Image)(resources.GetObject("menusubwidth.Image")));
            this.menusubwidth.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.menusubwidth.Name = "menusubwidth";
            this.menusubwidth.Size = new System.Drawing.Size(23, 22);
            this.menusubwidth.Text = "减宽";
            this.menusubwidth.Click += new System.EventHandler(this.menusubwidth_Click);
            // 
            // menusetSize
            // 
            this.menusetSize.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.menusetSize.Image = ((System.Drawing.Image)(resources.GetObject("menusetSize.Image")));
            this.menusetSize.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.menusetSize.Name = "menusetSize";
            this.menusetSize.Size = new System.Drawing.Size(23, 22);
            this.menusetSize.Text = "toolStripButton1";
            this.menusetSize.ToolTipText = "设定界面尺寸";
            this.menusetSize.Click += new System.EventHandler(this.menusetSize_Click);
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.BackColor = System.Drawing.Color.FromArgb(255, 192, 192);
            this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton1.ForeColor = System.Drawing.Color.Red;
            this.toolStripButton1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton1.Image")));
            this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new System.Drawing.Size(23, 22);
            this.toolStripButton1.Text = "setcolor";
            this.toolStripButton1.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // toolStripContainer1
            // 
            this.toolStripContainer1.BottomToolStripPanel.ControlAdded += new System.Windows.Forms.ControlEventHandler(this.toolStripContainer1_BottomToolStripPanel_ControlAdded);
            this.toolStripContainer1.BottomToolStripPanel.Click += new System.EventHandler(this.toolStripContainer1_BottomToolStripPanel_Click);
            this.toolStripContainer1.ContentPanel.BackColor = System.Drawing.Color.SkyBlue;
            this.toolStripContainer1.ContentPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.toolStripContainer1.ContentPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.toolStripContainer1.ContentPanel.ForeColor = System.Drawing.Color.FromArgb(192, 255, 192);
            this.toolStripContainer1.ContentPanel.RenderMode = System.Windows.Forms.ToolStripRenderMode.ManagerRenderMode;
            this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(988, 459);
            this.toolStripContainer1.ContentPanel.Load += new System.EventHandler(this.toolStripContainer1_ContentPanel_Load);
            this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripContainer1.Location = new System.Drawing.Point(0, 53);
            this.toolStripContainer1.Name = "toolStripContainer1";
            this.toolStripContainer1.Size = new System.Drawing.Size(988, 484);
            this.toolStripContainer1.TabIndex = 3;
            this.toolStripContainer1.Text = "toolStripContainer1";
            // 
            // contextMenuStrip2
            // 
            this.contextMenuStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuAddFold,
            this.MenuAddSubItm,
            this.MenuItmSave,
            this.toolStripMenuItem4,
            this.toolStripMenuItem1,
            this.MenuExportKn,
            this.subdelete,
            this.显示删除记录ToolStripMenuItem,
            this.取消删除ToolStripMenuItem,
            this.刷新列表ToolStripMenuItem,
            this.关联医嘱项ToolStripMenuItem});
            this.contextMenuStrip2.Name = "contextMenuStrip1";
            this.contextMenuStrip2.Size = new System.Drawing.Size(161, 246);
            this.contextMenuStrip2.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip2_Opening);
            // 
            // MenuAddFold
            // 
            this.MenuAddFold.Name = "MenuAddFold";
            this.MenuAddFold.Size = new System.Drawing.Size(160, 22);
            this.MenuAddFold.Text = "增加目录";
            this.MenuAddFold.Click += new System.EventHandler(this.MenuAddFold_Click);
            // 
            // MenuAddSubItm
            // 
            this.MenuAddSubItm.Name = "MenuAddSubItm";
            this.MenuAddSubItm.Size = new System.Drawing.Size(160, 22);
            this.MenuAddSubItm.Text = "增加子项";
            this.MenuAddSubItm.Click += new System.EventHandler(this.MenuAddSubItm_Click);
            // 
            // MenuItmSave
            // 
            this.MenuItmSave.Name = "MenuItmSave";
            this.MenuItmSave.Size = new System.Drawing.Size(160, 22);
            this.MenuItmSave.Text = "保存目录";
            this.MenuItmSave.Click += new System.EventHandler(this.MenuItmSave_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(160, 22);
            this.toolStripMenuItem4.Text = "导入目录";
            this.toolStripMenuItem4.Click += new System.EventHandler(this.toolStripMenuItem4_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(160, 22);
            this.toolStripMenuItem1.Text = "导入文件";
            this.toolStripMenuItem1.Click += new System.EventHandler(this.toolStripMenuItem1_Click_1);
            // 
            // MenuExportKn
            // 
            this.MenuExportKn.Name = "MenuExportKn";
            this.MenuExportKn.Size = new System.Drawing.Size(160, 22);
            this.MenuExportKn.Text = "导出xml";
            this.MenuExportKn.Click += new System.EventHandler(this.MenuExportKn_Click);
            // 
            // subdelete
            // 
            this.subdelete.Name = "subdelete";
            this.subdelete.Size = new System.Drawing.Size(160, 22);
            this.subdelete.Text = "删除";
            this.subdelete.Click += new System.EventHandler(this.subdelete_Click);
            // 
            // 显示删除记录ToolStripMenuItem
            // 
            this.显示删除记录ToolStripMenuItem.Name = "显示删除记录ToolStripMenuItem";
            this.显示删除记录ToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
            this.显示删除记录ToolStripMenuItem.Text = "显示删除记录";
            this.显示删除记录ToolStripMenuItem.Click += new System.EventHandler(this.显示删除记录ToolStripMenuItem_Click);
            // 
            // 取消删除ToolStripMenuItem
            // 
            this.取消删除ToolStripMenuItem.Name = "取消删除ToolStripMenuItem";
            this.取消删除ToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
            this.取消删除ToolStripMenuItem.Text = "恢复记录";
            this.取消删除ToolStripMenuItem.Click += new System.EventHandler(this.取消删除ToolStripMenuItem_Click);
            // 
            // 刷新列表ToolStripMenuItem
            // 
            this.刷新列表ToolStripMenuItem.Name = "刷新列表ToolStripMenuItem";
            this.刷新列表ToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
            this.刷新列表ToolStripMenuItem.Text = "刷新列表";
            this.刷新列表ToolStripMenuItem.Click += new System.EventHandler(this.刷新列表ToolStripMenuItem_Click);
            // 
            // 关联医嘱项ToolStripMenuItem
            // 
            this.关联医嘱项ToolStripMenuItem.Name = "关联医嘱项ToolStripMenuItem";
            this.关联医嘱项ToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
            this.关联医嘱项ToolStripMenuItem.Text = "关联医嘱及诊断";
            this.关联医嘱项ToolStripMenuItem.Click += new System.EventHandler(this.关联医嘱项ToolStripMenuItem_Click);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuaddnod,
            this.menusubnod,
            this.menusave,
            this.toolimportDir,
            this.menuaddnewver,
            this.menufoldproperty,
            this.menuexport,
            this.menuimport,
            this.menudelnod,
            this.canceldel,
            this.显示删除记录ToolStripMenuItem1,
            this.menuRelWin,
            this.menuRelLoc,
            this.恢复目录ToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(161, 312);
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // menuaddnod
            // 
            this.menuaddnod.Name = "menuaddnod";
            this.menuaddnod.Size = new System.Drawing.Size(160, 22);
            this.menuaddnod.Text = "增加目录";
            this.menuaddnod.Click += new System.EventHandler(this.menuaddnod_Click);
            // 
            // menusubnod
            // 
            this.menusubnod.Name = "menusubnod";
            this.menusubnod.Size = new System.Drawing.Size(160, 22);
            this.menusubnod.Text = "增加子项";
            this.menusubnod.Click += new System.EventHandler(this.menumodnod_Click);
            // 
            // menusave
            // 
            this.menusave.Name = "menusave";
            this.menusave.Size = new System.Drawing.Size(160, 22);
            this.menusave.Text = "保存目录";
            this.menusave.Click += new System.EventHandler(this.menusave_Click);
            // 
            // toolimportDir
            // 
            this.toolimportDir.Name = "toolimportDir";
            this.toolimportDir.Size = new System.Drawing.Size(160, 22);
            this.toolimportDir.Text = "导入目录";
            this.toolimportDir.Click += new System.EventHandler(this.toolimportDir_Click);
            // 
            // menuaddnewver
            // 
            this.menuaddnewver.Name = "menuaddnewver";
            this.menuaddnewver.Size = new System.Drawing.Size(160, 22);
            this.menuaddnewver.Text = "新增版本";
            this.menuaddnewver.Click += new System.EventHandler(this.menuaddnewver_Click);
            // 
            // menufoldproperty
            // 
            this.menufoldproperty.Name = "menufoldproperty";
            this.menufoldproperty.Size = new System.Drawing.Size(160, 22);
            this.menufoldproperty.Text = "属性";
            this.menufoldproperty.Click += new System.EventHandler(this.menufoldproperty_Click);
            // 
            // menuexport
            // 
            this.menuexport.Name = "menuexport";
            this.menuexport.Size = new System.Drawing.Size(160, 22);
            this.menuexport.Text = "导出";
            this.menuexport.Click += new System.EventHandler(this.menuexport_Click);
            // 
            // menuimport
            // 
            this.menuimport.Name = "menuimport";
            this.menuimport.Size = new System.Drawing.Size(160, 22);
            this.menuimport.Text = "导入";
            this.menuimport.Click += new System.EventHandler(this.menuimport_Click);
            // 
            // menudelnod
            // 
            this.menudelnod.Name = "menudelnod";
            this.menudelnod.Size = new System.Drawing.Size(160, 22);
            this.menudelnod.Text = "删除";
            this.menudelnod.Click += new System.EventHandler(this.menudelnod_Click);
            // 
            // canceldel
            // 
            this.canceldel.Name = "canceldel";
            this.canceldel.Size = new System.Drawing.Size(160, 22);
            this.canceldel.Text = "恢复";
            this.canceldel.Click += new System.EventHandler(this.恢复ToolStripMenuItem_Click);
            // 
            // 显示删除记录ToolStripMenuItem1
            // 
            this.显示删除记录ToolStripMenuItem1.Name = "显示删除记录ToolStripMenuItem1";
            this.显示删除记录ToolStripMenuItem1.Size = new System.Drawing.Size(160, 22);
            this.显示删除记录ToolStripMenuItem1.Text = "显示删除记录";
            this.显示删除记录ToolStripMenuItem1.Click += new System.EventHandler(this.显示删除记录ToolStripMenuItem1_Click_1);
            // 
            // menuRelWin
            // 
            this.menuRelWin.Name = "menuRelWin";
            this.menuRelWin.Size = new System.Drawing.Size(160, 22);
            this.menuRelWin.Text = "关联界面";
            this.menuRelWin.Click += new System.EventHandler(this.menuRelWin_Click);
            // 
            // menuRelLoc
            // 
            this.menuRelLoc.Name = "menuRelLoc";
            this.menuRelLoc.Size = new System.Drawing.Size(160, 22);
            this.menuRelLoc.Text = "知识库关联科室";
            this.menuRelLoc.Click += new System.EventHandler(this.menuRelLoc_Click);
            // 
            // 恢复目录ToolStripMenuItem
            // 
            this.恢复目录ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.界面模板ToolStripMenuItem,
            this.知识库ToolStripMenuItem,
            this.打印模板ToolStripMenuItem});
            this.恢复目录ToolStripMenuItem.Name = "恢复目录ToolStripMenuItem";
            this.恢复目录ToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
            this.恢复目录ToolStripMenuItem.Text = "恢复目录";
            this.恢复目录ToolStripMenuItem.Click += new System.EventHandler(this.恢复目录ToolStripMenuItem_Click);
            // 
            // 界面模板ToolStripMenuItem
            // 
            this.界面模板ToolStripMenuItem.Name = "界面模板ToolStripMenuItem";
            this.界面模板ToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.界面模板ToolStripMenuItem.Text = "界面模板";
            this.界面模板ToolStripMenuItem.Click += new System.EventHandler(this.界面模板ToolStripMenuItem_Click);
            // 
            // 知识库ToolStripMenuItem
            // 
            this.知识库ToolStripMenuItem.Name = "知识库ToolStripMenuItem";
            this.知识库ToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.知识库ToolStripMenuItem.Text = "知识库";
            this.知识库ToolStripMenuItem.Click += new System.EventHandler(this.知识库ToolStripMenuItem_Click);
            // 
            // 打印模板ToolStripMenuItem
            // 
            this.打印模板ToolStripMenuItem.Name = "打印模板ToolStripMenuItem";
            this.打印模板ToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.打印模板ToolStripMenuItem.Text = "打印模板";
            this.打印模板ToolStripMenuItem.Click += new System.EventHandler(this.打印模板ToolStripMenuItem_Click);
            // 
            // EmrName
            // 
            this.EmrName.Location = new System.Drawing.Point(230, 4);
            this.EmrName.Margin = new System.Windows.Forms.Padding(2);
            this.EmrName.Name = "EmrName";
            this.EmrName.Size = new System.Drawing.Size(116, 21);
            this.EmrName.TabIndex = 4;
            this.EmrName.TextChanged += new System.EventHandler(this.EmrName_TextChanged);
            // 
            // btn1
            // 
            this.btn1.Location = new System.Drawing.Point(350, 4);
            this.btn1.Margin = new System.Windows.Forms.Padding(2);
            this.btn1.Name = "btn1";
            this.btn1.Size = new System.Drawing.Size(94, 21);
            this.btn1.TabIndex = 5;
            this.btn1.Text = "搜索模板";
            this.btn1.UseVisualStyleBackColor = true;
            this.btn1.Click += new System.EventHandler(this.btn1_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(181, 7);
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(47, 12);
            this.label1.TabIndex = 6;
            this.label1.Text = "模板名:";
            this.label1.Click += new System.EventHandler(this.label1_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 7);
            this.label2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(47, 12);
            this.label2.TabIndex = 7;
            this.label2.Text = "关键字:";
            this.label2.Click += new System.EventHandler(this.label2_Click);
            // 
            // Emrid
            // 
            this.Emrid.Location = new System.Drawing.Point(58, 4);
            this.Emrid.Margin = new System.Windows.Forms.Padding(2);
            this.Emrid.Name = "Emrid";
            this.Emrid.Size = new System.Drawing.Size(119, 21);
            this.Emrid.TabIndex = 8;
            this.Emrid.TextChanged += new System.EventHandler(this.Emrid_TextChanged);
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = new System.Drawing.Size(988, 559);
            this.Controls.Add(this.Emrid);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.EmrName);
            this.Controls.Add(this.toolStripContainer1);
            this.Controls.Add(this.btn1);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.ForeColor = System.Drawing.SystemColors.Desktop;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmMain";
            this.Text = "护理维护程序";
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmMain_FormClosed);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            this.contextMenuStrip2.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

/*
 * Drives a print-template designer. It draws paper pages with margins and a numbered row and
 * column grid on the conDesign1 canvas, and lets the user place labels, images, header/footer
 * items and data fields picked from a tree. Line, rectangle, ellipse and circle shapes are drawn
 * through registered BaseTool objects. Shapes live in currentShapes, with cloned snapshots in
 * historyShapes and undoIndex counting steps back from the newest one. On Load, GetRpXml fetches
 * the template XML into xmldoc and restores page settings, controls, shapes and linked window
 * templates. SaveReport rebuilds xmldoc from the canvas, tree and settings controls, and Save
 * sends it to the server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml;
using Crownwood.DotNetMagic.Controls;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using DesignForm;
using System.Data.SqlClient;
using NurEmrMaintain.DAO;
using TabControl = Crownwood.DotNetMagic.Controls.TabControl;
using TabPage = Crownwood.DotNetMagic.Controls.TabPage;

namespace NurEmrMaintain
{
    /// <summary>
    /// 界面模版设计
    /// </summary>
    public class frmdesignRep : Form
    {
        // 静态常量定义
        public const string LINETOOL_REGISTERNAME = "LINETOOL_REGISTERNAME";
        /// <summary>
        /// These strings are the keys under which the constructor registers each tool in
        /// registerToolMap. The button handlers pass the same keys to useTool, so a key used at
        /// registration and the one a button passes must match exactly, or the button selects
        /// nothing.
        /// </summary>
        public const string HANDTOOL_REGISTERNAME = "HANDTOOL_REGISTERNAME";
        public const string RECTANGLET0OL_REGISTERNAME = "RECTANGLET0OL_REGISTERNAME";
        public const string ELLIPSETOOL_REGISTERNAME = "ELLIPSETOOL_REGISTERNAME";
        public const string CIRCLETOOL_REGISTERNAME = "CIRCLETOOL_REGISTERNAME";

        // 成员属性定义
        private BaseTool currentTool;
        /// <summary>
        /// Holds BaseShape objects in drawing order. conDesign1_Paint draws them in this order,
        /// getShapeXml writes them in this order under SHAPES, and undo, redo, load and MakeShape
        /// replace the whole list rather than editing it.
        /// </summary>
        private ArrayList currentShapes;            //当前图形集合
        /// <summary>
        /// Maps each register key to its single BaseTool instance. registerTool uses Hashtable.Add,
        /// so registering the same key twice throws ArgumentException instead of replacing the
        /// tool.
        /// </summary>
        private Hashtable registerToolMap;           //已注册的工具
        /// <summary>
        /// Each entry is a separate deep copy of currentShapes, made by record through
        /// cloneShapArray. The newest snapshot is last, and undoIndex says how many steps back from
        /// it the canvas is showing.
        /// </summary>
        private ArrayList historyShapes;            //每次操作后的图形历史

        public int lbnum;
        /// <summary>
        /// Copies of conDesign1.AutoScrollPosition, refreshed on every paint. AutoScrollPosition is
        /// zero or negative once the canvas scrolls, so adding these values moves stored page
        /// coordinates into the visible area.
        /// </summary>
        public int offX;
        public int offY;
        /// <summary>
        /// These are parallel arrays filled from PaperSizeTest in GetRpXml, and index i of each
        /// describes the same paper. Index i also matches item i of cmbPaperTyp, which is why
        /// sorting is turned off on that combo before it is filled.
        /// </summary>
        public string[] PaperName;
        public short[] PaperKind;
        public int[] PWidth;
        public int[] PHeight;
        /// <summary>
        /// True means landscape. cmbPaperTyp_SelectedIndexChanged and PaperDefSet read it to decide
        /// whether the printer's width and height go into the width and length boxes as they are or
        /// swapped.
        /// </summary>
        public bool LandFlag;
        public System.Drawing.Printing.PrintDocument pDoc;
        /// <summary>
        /// Counter behind generated control names such as B105 or Label106. getId raises it before
        /// each use. GetRpXml restores it from the IDNO attribute of InstanceData, or sets 100 when
        /// IDNO is absent, and SaveReport writes it back, so numbering continues across sessions.
        /// </summary>
        public int ID;
        public PrintPreviewDialog PrnPreView;
        public int tabx;
        public int taby;
        public int tabW;
        public int tabH;
        public int Row;
        public DataTable table;
        public string[] head;
        /// <summary>
        /// THEAD element of the loaded template, or the one present after the title dialog closes.
        /// SaveReport clears xmldoc completely, so this reference is what lets THEAD be appended
        /// again.
        /// </summary>
        private XmlNode XHEAD;
        /// <summary>
        /// True between MouseDown and MouseUp on the canvas, so that conDesign1_MouseMove sends
        /// superMouseDrag rather than superMouseMove to the current tool.
        /// </summary>
        private bool isMouseDown;

        /// <summary>
        /// These are static, so their values are shared by every instance of the form. InsertWinItm
        /// reads WinItmName and WinItmText as its input, and inititree overwrites both while it
        /// walks the saved templates.
        /// </summary>
        public static string WinItmName = "";
        public static string WinItmText = "";
        /// <summary>
        /// butlink_Click copies these into the link boxes once the link dialog returns OK.
        /// </summary>
        public static string LinkWinItmName = "";
        public static string LinkWinItmText = "";
        /// <summary>
        /// Key of the template being edited. GetRpXml loads the template through GetTreeData with
        /// it, CreatPaper hands it to the canvas, and Save puts it first in the save key.
        /// </summary>
        public string ItmName = "";                   //框架单名称
        public string ItmText = "";                   //框架单关键字
        /// <summary>
        /// Keyed by window code + "." + field name, for O, M and R fields found by addControlTree;
        /// the value is the field's MetaData node. Tc_Click records an OMH mapping only for fields
        /// present here.
        /// </summary>
        private Hashtable HashWinItm = new Hashtable();//添加界面模版 节点HASH
        /// <summary>
        /// Index into currentShapes of the selected shape, or -1 for none. It is static, so it is
        /// shared across instances. undo deletes the shape at this index when it is set, and clear
        /// and MakeShape reset it to -1.
        /// </summary>
        public static int selShapIndex = -1;             //界面中选中的图形
        public XmlDocument xmlprndoc = new XmlDocument(); //打印xml数据源
        public Color clr = Color.Black;
        /// <summary>
        /// Pen width chosen in the width box. txtLineWidth_TextChanged keeps this value, the track
        /// bar and the preview image in step with one another.
        /// </summary>
        public int lineWidth = 1;               //图形线宽
        /// <summary>
        /// 画图面板滚动距离
        /// </summary>
        public Point ScrollPos = new Point(0, 0);
        /// <summary>
        /// Page length, width and margins in canvas units; the initial values are replaced when
        /// Load first calls SetPaper. SetPaper converts from the millimetre boxes with the factor
        /// 39.39 / 10, so a 297 mm length becomes 297 * 3.939 ≈ 1169.9.
        /// </summary>
        private float cleng = (float)29.7;
        private float cwidth = (float)21;
        private float margtop = (float)20;
        private float margbott = (float)20;
        private float margleft = (float)20;
        private float margright = (float)20;
        /// <summary>
        /// Number of pages, drawn stacked one under another. CreatPaper sizes the canvas to cleng *
        /// PageNum, and butDelPage_Click will not lower it below 1.
        /// </summary>
        public int PageNum = 1;              //页数
        /// <summary>
        /// 行数
        /// </summary>
        public int Rown = 35;
        /// <summary>
        /// 列数
        /// </summary>
        public int Coln = 1;
        /// <summary>
        /// The whole template document. Root holds InstanceData, MetaData, PageHeadFoot, QtData,
        /// PrintCon, SHAPES, WinTmp and an optional THEAD. Many handlers index xmldoc["Root"][...]
        /// directly and throw NullReferenceException when the section they expect is absent.
        /// </summary>
        public XmlDocument xmldoc = new XmlDocument(); //主XML定义数据源
        public string DataType = "";                          //XML连接方式
        public string SourceFlag = "";                        //服务端数据来源标志
        /// <summary>
        /// 数据取得类名
        /// </summary>
        public string DataCls = "";
        public string DataMth = "";
        public string Parrm = "";
        public string[] GParrm = new string[16];
        public Hashtable DataHash = new Hashtable();   //数据键值对
        public string ShapePrn = "";                    //图形打印标志
        /// <summary>
        /// Set by getheadstr and by addControlTree from a Head attribute, and written by
        /// getShapeXml as HeadPrn. When several fields carry Head, the last one read wins.
        /// </summary>
        public string HeadStr = "";                   //主界面表格表头
        /// <summary>
        /// Print template code. GetRpXml reads it from the RelName attribute of MetaData.
        /// SaveReport replaces it with whatever txtField holds, and Save puts it into the save key.
        /// </summary>
        public string KCode = "";                     //模板代码
        public string EmrCode = "";

        /// <summary>
        /// Maps the relation "Window.Field" of an O, M or R field to the name of the control placed
        /// for it. GetRpXml rebuilds it from MetaData, and Tc_Click fills it and reads it when
        /// naming the field's sub-item controls.
        /// </summary>
        private Hashtable OMH = new Hashtable();  //一对多标志
        /// <summary>
        /// Every painted shape is added once. Contains compares references, so the clones made by
        /// undo and redo are new entries.
        /// </summary>
        private ArrayList lineglist = new ArrayList(); //已绘图形

        /// <summary>
        /// The three shape collections are created before any tool is registered, because
        /// registerTool and record use them. The first record stores an empty snapshot as history
        /// entry 0, and undo never steps back past that entry.
        /// </summary>
        public frmdesignRep()
        {
            InitializeComponent();

            //初始化数据
            currentShapes = new ArrayList();
            registerToolMap = new Hashtable();
            historyShapes = new ArrayList();

            // 内容定义
            registerTool(LINETOOL_REGISTERNAME, new LineTool());
            registerTool(HANDTOOL_REGISTERNAME, new HandTool());
            registerTool(RECTANGLET0OL_REGISTERNAME, new RectangleTool());
            registerTool(ELLIPSETOOL_REGISTERNAME, new EllipseTool());
            registerTool(CIRCLETOOL_REGISTERNAME, new CircleTool());
            // undoIndex is still 0 at this point, so record only appends the empty snapshot.
            record();

            // 容器定义
            this.conDesign1.MouseDown += new MouseEventHandler(conDesign1_MouseDown);
            this.conDesign1.MouseMove += new MouseEventHandler(conDesign1_MouseMove);
            this.conDesign1.Paint += new PaintEventHandler(conDesign1_Paint);
            this.conDesign1.MouseUp += new MouseEventHandler(conDesign1_MouseUp);
           

             // 按钮定义
            this.btnLine.Click += new EventHandler(btnLine_Click);
            this.btnRectangle.Click += new EventHandler(btnRectangle_Click);
            this.btnEllipse.Click += new EventHandler(btnEllipse_Click);
            this.btnCircle.Click += new EventHandler(btnCircle_Click);
            this.btnHand.Click += new EventHandler(btnHand_Click);
            this.btnHand.ClientSizeChanged += new EventHandler(btnHand_ClientSizeChanged);
            // 删除(线) runs undo(), which removes the selected shape when one is selected.
            this.btnAddPage.Click += new EventHandler(btnaddpage_Click);
            this.btnDeleteLine.Click += new EventHandler(btnUndo_Click);
            this.btnClear.Click += new EventHandler(btnClear_Click);
            // txtLineWidth is read-only, so its text changes only through tbarLineWidth_Scroll,
            // and the width stays a whole number between 0 and the track bar's maximum of 30.
            this.txtLineWidth.TextChanged += new EventHandler(txtLineWidth_TextChanged);
            this.tbarLineWidth.Scroll += new EventHandler(tbarLineWidth_Scroll);
            this.btnMoreColor.Click += new EventHandler(btnMoreColor_Click);
            this.Cyan.Click += new EventHandler(Cyan_Click);
            this.Red.Click += new EventHandler(Red_Click);
            this.Magente.Click += new EventHandler(Magente_Click);
            this.Black.Click += new EventHandler(Black_Click);
            this.Yellow.Click += new EventHandler(Yellow_Click);
            this.Green.Click += new EventHandler(Green_Click);
            this.Blue.Click += new EventHandler(Blue_Click);
            this.White.Click += new EventHandler(White_Click);
            this.butLabel.Click += new EventHandler(butLabel_Click);
            this.butimage.Click += new EventHandler(butimage_Click);
            this.butSave.Click += new EventHandler(butSave_Click);
            this.butPrint.Click += new EventHandler(butPrint_Click);
            this.buthead.Click += new EventHandler(buthead_Click);
            this.butfoot.Click += new EventHandler(butfoot_Click);
            this.butpageno.Click += new EventHandler(butpageno_Click);
            this.butSetTitle.Click += new EventHandler(butSetTitle_Click);
        }

        #region 设置/取得

        /// <summary>
        /// 获取当前图形集合
        /// </summary>
        /// <returns></returns>
        public ArrayList getCurrentShapes()
        {
            return currentShapes;
        }

        /// <summary>
        /// 设置当前图形集合
        /// </summary>
        public void setCurrentShapes(ArrayList currentShapes)
        {
            // Replaces the list reference rather than its contents. After undo, redo or a load,
            // fetch the list again through getCurrentShapes instead of keeping the old reference.
            this.currentShapes = currentShapes;
        }

        /// <summary>
        /// 获取当前工具
        /// </summary>
        /// <returns></returns>
        public BaseTool getCurrentTool()
        {
            return currentTool;
        }

        /// <summary>
        /// 设置当前工具
        /// </summary>
        public void setCurrentTool(BaseTool currentTool)
        {
            this.currentTool = currentTool;
        }

        /// <summary>
        /// 获取已注册工具
        /// </summary>
        /// <returns></returns>
        public Hashtable getRegisterToolMap()
        {
            return registerToolMap;
        }

        /// <summary>
        /// 设置已注册工具
        /// </summary>
        public void setRegisterToolMap(Hashtable registerToolMap)
        {
            this.registerToolMap = registerToolMap;
        }

        /// <summary>
        /// 获取图形历史
        /// </summary>
        /// <returns></returns>
        public ArrayList getHistoryShape()
        {
            return historyShapes;
        }
        /// <summary>
        /// 设置图形历史
        /// </summary>
        public void setHistoryShapes(ArrayList historyShapes)
        {
            this.historyShapes = historyShapes;
        }
        #endregion

        /// <summary>
        /// 注册工具
        /// </summary>
        public void registerTool(string registerName, BaseTool registerTool)
        {
            // Add throws on a duplicate key. The tool then gets a reference to this form through
            // setRefCADPanel.
            this.getRegisterToolMap().Add(registerName, registerTool);
            registerTool.setRefCADPanel(this);
        }

        /// <summary>
        /// 使用工具
        /// </summary>
        public void useTool(string registerName)//形参的名字为registerName 它对应的值就传一个字符串在注册表中名字的
        {
            // The previous tool is unset before the new one is set. An unknown key still unsets
            // the previous tool, but currentTool keeps pointing at it.
            if (this.getCurrentTool() != null)
            {
                this.getCurrentTool().unSet();
            }

            BaseTool registerTool = (BaseTool)this.getRegisterToolMap()[registerName];
            if (registerTool != null)
            {
                registerTool.set();
                this.setCurrentTool(registerTool);
            }
        }

        /// <summary>
        /// 记录当前图形到历史
        /// 撤销过的步骤在新操作后被丢弃
        /// </summary>
        public void record()
        {
            // With undoIndex at n, the n newest snapshots are undone states, and they are removed
            // before the new snapshot is appended, so redo can no longer reach them. Example:
            // history A, B, C with undoIndex 1 shows B; record drops C, appends D and leaves A, B,
            // D with undoIndex 0.
            if (undoIndex > 0)
            {
                while (undoIndex != 0)
                {

                    this.getHistoryShape().RemoveAt(getHistoryShape().Count - 1);
                    undoIndex--;
                }
            }
            // A clone is stored, so later edits to currentShapes cannot change a snapshot already
            // in the history.
            this.getHistoryShape().Add(cloneShapArray(this.getCurrentShapes()));

        }

         public int drawflag = 0;
         /// <summary>
         /// 0 means the newest snapshot is shown. undo raises the value up to Count - 1, and redo
         /// lowers it back toward 0.
         /// </summary>
         private int undoIndex;         //反复加入操作后记录当前位置的index

        // The shapes are drawn on conDesign1, which sits inside splitContainer1: Mono's Form.Refresh
        // repaints only the form's direct children, so the canvas is repainted here too.
        public override void Refresh()
        {
            base.Refresh();
            conDesign1.Refresh();
        }

        // 重做
        public void redo()
        {
            // Moving undoIndex one step toward 0 selects the next newer snapshot. The snapshot is
            // cloned, so drawing on the canvas afterwards leaves the stored copy intact. At
            // undoIndex 0 the method only repaints.
            if (undoIndex > 0)
            {
                undoIndex--;
                setCurrentShapes(cloneShapArray((ArrayList)getHistoryShape()[getHistoryShape().Count - 1 - undoIndex]));
            }
            this.Refresh();
        }

        // 撤销
        public void undo()
        {
            // When a shape is selected, undo deletes that shape instead of stepping back; the
            // deletion is recorded, so a later undo brings the shape back.
            if (selShapIndex != -1)
            {
                this.currentShapes.RemoveAt(selShapIndex);
                // Recording after the removal makes the deletion a new history step and discards
                // any undone steps.
                this.record();
                selShapIndex = -1;
                this.Refresh();
                
                return;
            }

            // Steps back only while an older snapshot exists. With 3 snapshots and undoIndex 1, 3
            // - 1 - 1 = 1 > 0, so undoIndex becomes 2 and snapshot 0 is shown. A further undo
            // computes 0 and only repaints.
            if (getHistoryShape().Count - 1 - undoIndex > 0)
            {
                undoIndex++;
                setCurrentShapes(cloneShapArray((ArrayList)getHistoryShape()[getHistoryShape().Count - 1 - undoIndex]));
            }
            this.Refresh();
        }


        #region 拡張meth
        /// <summary>
        /// 克隆all
        /// </summary>
        public ArrayList cloneShapArray(ArrayList shapeArrayList)
        {
            // Builds a new list with each shape's copySelf result, in the same order. Every
            // element must be a BaseShape, or the cast throws InvalidCastException. An empty list
            // gives an empty list.
            ArrayList cloneArrayList = new ArrayList();
            for (int i = 0; i < shapeArrayList.Count; i++)
            {
                cloneArrayList.Add(((BaseShape)shapeArrayList[i]).copySelf());


            }
            return cloneArrayList;
        }

        #endregion

        #region 操作作成event
        private void btnLine_Click(object sender, EventArgs e)
        {
            this.useTool(LINETOOL_REGISTERNAME);
        }

        private void btnHand_Click(object sender, EventArgs e)
        {
            this.useTool(HANDTOOL_REGISTERNAME);
        }

        private void btnRectangle_Click(object sender, EventArgs e)
        {
            this.useTool(RECTANGLET0OL_REGISTERNAME);
        }
        private void btnEllipse_Click(object sender, EventArgs e)
        {
            this.useTool(ELLIPSETOOL_REGISTERNAME);
        }
 
        private void btnCircle_Click(object sender, EventArgs e)
        {
            this.useTool(CIRCLETOOL_REGISTERNAME);
        }
 
        private void btnUndo_Click(object sender, EventArgs e)
        {
            undo();
        }

        private void btnRedo_Click(object sender, EventArgs e)
        {
            redo();
        }

        /// <summary>
        /// undoIndex and selShapIndex are reset before the history is replaced. That way record
        /// does not trim the new empty history, and a later undo does not try to delete from the
        /// new empty list. The result is one empty snapshot.
        /// </summary>
        public void clear()
        {
            undoIndex = 0;
            selShapIndex = -1;
            this.setHistoryShapes(new ArrayList());
            this.setCurrentShapes(new ArrayList());
            this.record();
            this.conDesign1.Refresh();

        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            clear();
        }

        /// <summary>
        /// 保存文件
        /// </summary>
        /// <param name="filePath">文件路径</param>
        public void saveFile(String filePath)
        {

            // Writes each shape as its own BinaryFormatter record, one after another, with no
            // count or header. This is why load reads records until deserialization fails.
            // FileMode.Create truncates an existing file.
            Stream s = File.Open(filePath, FileMode.Create, FileAccess.ReadWrite);
            BinaryFormatter bf = new BinaryFormatter();
            for (int i = 0; i < getCurrentShapes().Count; i++)
            {
                bf.Serialize(s, getCurrentShapes()[i]);
            }

            s.Close();
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="filePath">文件路径</param>
        public void load(String filePath)
        {
            // Reads records until Deserialize throws, which happens at the end of the stream. Any
            // other failure, such as a type refused by ShapeBinder, also ends the loop and keeps
            // the shapes read so far.
            Stream s = File.Open(filePath, FileMode.Open, FileAccess.Read);
            BinaryFormatter bf = new BinaryFormatter();
            // Every type named in the stream goes through ShapeBinder.BindToType before an object
            // is created.
            bf.Binder = new ShapeBinder();

            ArrayList shapes = new ArrayList();
            bool hasMoreData = true;
            int i = 0;
            while (hasMoreData)
            {
                try
                {
                    shapes.Add(bf.Deserialize(s));
                }
                catch
                {
                    hasMoreData = false;
                }
                i++;
            }
            s.Close();
            // The history restarts with the loaded shapes as its only snapshot, so undo cannot
            // step back to the drawing that was open before the load.
            this.setCurrentShapes(shapes);
            this.setHistoryShapes(new ArrayList());
            this.record();
            this.undoIndex = 0;
            this.conDesign1.Refresh();

        }

        /// <summary>
        /// 只允许加载图形相关类型
        /// </summary>
        private sealed class ShapeBinder : SerializationBinder
        {
            /// <summary>
            /// Resolves the type by its assembly-qualified name. It accepts BaseShape and its
            /// subclasses, and value types in the System.Drawing namespace such as Point and Color.
            /// Any other type, or a name that does not resolve, raises SerializationException,
            /// which load treats as the end of the data.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type t = Type.GetType(typeName + ", " + assemblyName);
                if (t != null && (typeof(BaseShape).IsAssignableFrom(t) || (t.IsValueType && t.Namespace == "System.Drawing")))
                {
                    return t;
                }
                throw new SerializationException("不允许的类型: " + typeName);
            }
        }

        private void btnOpen_Click(object sender, EventArgs e)
        {
            if (this.openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                this.load(openFileDialog1.FileName);
            }
        }



        /// <summary>
        /// Raises the counter before returning it, so with ID 100 the next control is numbered 101,
        /// and ID itself now holds 101.
        /// </summary>
        private string getId()
        {
            ID = ID + 1;
            return ID.ToString();
        }
        private void btnSave_Click(object sender, EventArgs e)
        {
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                this.saveFile(saveFileDialog1.FileName);
            }
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }
        /// <summary>
        /// 改变线宽
        /// </summary>
        private void txtLineWidth_TextChanged(object sender, EventArgs e)//画出用来显示线宽滚动的实线
        {
            // Redraws the preview as a horizontal line through the middle of picLineWidth at the
            // chosen width, then updates the track bar and lineWidth. Setting tbarLineWidth.Value
            // does not raise Scroll, so this handler and tbarLineWidth_Scroll do not call each
            // other in a loop.
            Bitmap image = new Bitmap(this.picLineWidth.Width, this.picLineWidth.Height);
            Graphics g = Graphics.FromImage(image);
            Pen graypen = new Pen(Color.Black, Int32.Parse(txtLineWidth.Text));
            Point start = new Point();
            Point end = new Point();
            start.X = 0;
            start.Y = this.picLineWidth.Height / 2;
            end.X = this.picLineWidth.Width;
            end.Y = this.picLineWidth.Height / 2;
            g.DrawLine(graypen, start, end);
            this.picLineWidth.Image = image;
            tbarLineWidth.Value = Int32.Parse(txtLineWidth.Text);
            lineWidth = Int32.Parse(txtLineWidth.Text);
        }

        private void tbarLineWidth_Scroll(object sender, EventArgs e)//与上面对照
        {
            this.txtLineWidth.Text = this.tbarLineWidth.Value.ToString();
        }
        #endregion

        /// <summary>
        /// Removes MetaData or PageHeadFoot entries whose bound control no longer exists in
        /// InstanceData.
        /// </summary>
        private void RemoveChild(XmlNode metanod)
        {
            // A child counts only if it has a Rel of the form "Window.Field", and Rel must contain
            // a dot because rels[1] is read. Fields whose part starts with O, M or R stay if
            // InstanceData holds either the plain name or name + "Itm0", because such a field may
            // be placed only as its sub-items. Other fields need the plain name.
            if (metanod == null)
            {
                return;
            }
            foreach (XmlNode nod in metanod.ChildNodes)
            {
                if (nod.Name.IndexOf("HFNOD")==-1)//页头页尾不参与此过程.2016/5/29
                {
                    string field = "";
                    if (nod.Attributes["Rel"] != null)
                    {
                        string[] rels = nod.Attributes["Rel"].Value.Split('.');
                        field = rels[1];
                        if (field.Substring(0, 1) == "O" || field.Substring(0, 1) == "M" || field.Substring(0, 1) == "R")
                        {
                            if (xmldoc["Root"]["InstanceData"][nod.Name + "Itm0"] == null && xmldoc["Root"]["InstanceData"][nod.Name] == null)
                            {
                                metanod.RemoveChild(nod);
                                if (OMH.Contains(nod.Name))
                                {
                                    OMH.Remove(nod.Name);
                                }
                                // The foreach ends with the removal, so the rest is checked anew.
                                RemoveChild(metanod);
                            }
                        }
                        else
                        {
                            if (xmldoc["Root"]["InstanceData"][nod.Name] == null)
                            {
                                metanod.RemoveChild(nod);
                                if (OMH.Contains(nod.Name))
                                {
                                    OMH.Remove(nod.Name);
                                }
                                RemoveChild(metanod);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 保存页面数据
        /// </summary>
        public void SaveReport(int inflag)
        {
            // MetaData and PageHeadFoot are kept in locals before xmldoc.RemoveAll, so they
            // survive the clear and can be appended again. Every other section is rebuilt from the
            // canvas, the data tree and the settings controls.
            XmlNode xmetadata = null;
            XmlNode xphaed = null;
            // Root and MetaData are created when missing, so the RelName from KCode has somewhere
            // to go and MetaData is always carried across the clear.
            if (xmldoc["Root"] == null)
            {
                XmlNode docele = xmldoc.CreateElement("", "Root", "");
                xmldoc.AppendChild(docele);
            }
            //构建存储骨架
            if (xmldoc["Root"]["MetaData"] == null)
            {
                XmlNode emdata = xmldoc.CreateElement("", "MetaData", "");
                xmldoc["Root"].AppendChild(emdata);
                if (KCode != "")
                {
                    txtField.Text = KCode;
                    XmlAttribute nateatr = xmldoc.CreateAttribute("RelName");
                    nateatr.Value = KCode;
                    xmldoc["Root"]["MetaData"].Attributes.Append(nateatr);
                }
            }
            // Covers a MetaData that already exists but has no RelName yet, such as one created by
            // Tc_Click or by GetRpXml for a new template.
            if (xmldoc["Root"]["MetaData"] != null && KCode != "" && xmldoc["Root"]["MetaData"].Attributes["RelName"] == null)
            {
                txtField.Text = KCode;
                XmlAttribute nateatr = xmldoc.CreateAttribute("RelName");
                nateatr.Value = KCode;
                xmldoc["Root"]["MetaData"].Attributes.Append(nateatr);
            }
            if (xmldoc["Root"] != null)
            {
                if (xmldoc["Root"]["MetaData"] != null)
                {
                    xmetadata = xmldoc["Root"]["MetaData"];
                }

                if (xmldoc["Root"]["PageHeadFoot"] != null)
                {
                    xphaed = xmldoc["Root"]["PageHeadFoot"];
                }

            }
            
            // RemoveAll drops Root together with its attributes. The held MetaData and
            // PageHeadFoot nodes are now detached but still belong to xmldoc, so they can be
            // appended again without ImportNode.
            xmldoc.RemoveAll();
            XmlNode xnod = conDesign1.GetConXml();
            // After RemoveAll both of these checks are true, so a fresh Root and an empty
            // InstanceData are always created here.
            if (xmldoc["Root"] == null)
            {
                XmlNode xroot = xmldoc.CreateElement("", "Root", "");
                xmldoc.AppendChild(xroot);
            }
            if (xmldoc["Root"]["InstanceData"] == null)
            {
                XmlNode xinstonod = xmldoc.CreateElement("", "InstanceData", "");
                xmldoc["Root"].AppendChild(xinstonod);
            }
            // IDNO keeps the current name counter, so reopening the template continues numbering
            // after the highest ID already issued.
            XmlAttribute xhdids = xmldoc.CreateAttribute("IDNO");
            xhdids.Value = ID.ToString();
            xmldoc["Root"]["InstanceData"].Attributes.Append(xhdids);
            // Each canvas node is imported into xmldoc first, because AppendChild and ReplaceChild
            // reject a node that belongs to another document.
            foreach (XmlNode xnd in xnod.ChildNodes)
            {
                XmlNode importnd = xmldoc.ImportNode(xnd, true);
                // Names starting with J come from butimage_Click. Each such image gets an empty
                // element of the same name in PageHeadFoot, and the section is created if it is
                // missing.
                if (importnd.Name.Substring(0, 1) == "J")
                {
                    if (xphaed == null)
                    {
                        XmlNode xroot = xmldoc.CreateElement("", "PageHeadFoot", "");
                        xmldoc["Root"].AppendChild(xroot);
                        xphaed = xroot;
                    }
                    if (xphaed[importnd.Name] == null)
                    {
                        XmlNode xroot = xmldoc.CreateElement("", importnd.Name, "");
                        xphaed.AppendChild(xroot);
                    }
                }
                // InstanceData was just created empty, so a match can come only from earlier in
                // this same loop. A repeated name therefore keeps its last copy.
                XmlNode existing = ClsXml.findNode(xnd.Name, xmldoc["Root"]["InstanceData"]);
                if (existing != null)
                {
                    xmldoc["Root"]["InstanceData"].ReplaceChild(importnd, existing);
                }
                else
                {
                    xmldoc["Root"]["InstanceData"].AppendChild(importnd);

                }

            }

            //标识数据库类型
            RemoveChild(xmetadata);
            RemoveChild(xphaed);
            // Writes "xml" for the template source and "qt" for the table source. GetRpXml maps a
            // missing attribute, or any value other than "qt", back to radxml.
            XmlAttribute xxml = xmldoc.CreateAttribute("DataType");
            if (radxml.Checked)
            {
                xxml.Value = "xml";

            }
            else
            {
                xxml.Value = "qt";
            }

            xmldoc["Root"].Attributes.Append(xxml);
            //标识图形是否打印
            XmlAttribute xshapeprn = xmldoc.CreateAttribute("ShapePrn");
            if (checkPrn.Checked)
            {
                xshapeprn.Value = "Y";

            }
            else
            {
                xshapeprn.Value = "N";
            }
            xmldoc["Root"].Attributes.Append(xshapeprn);

            XmlAttribute xXuPrn = xmldoc.CreateAttribute("XuPrn");
            if (checkXu.Checked)
            {
                xXuPrn.Value = "Y";

            }
            else
            {
                xXuPrn.Value = "N";
            }
            xmldoc["Root"].Attributes.Append(xXuPrn);

            // For the table source, QtData is rebuilt from the tree's QtData node. It gets typ
            // Record or Method, the class, method and parameter texts, and one empty child element
            // per field node. Field keys must be valid XML names, or CreateElement throws
            // XmlException.
            if (radqt.Checked)
            {
                TreeControl qtree = this.getTree();
                foreach (Node qnod in qtree.Nodes)
                {
                    if (qnod.Key.ToString() == "QtData")
                    {
                        XmlNode qt = xmldoc.CreateElement("", "QtData", "");
                        XmlAttribute qattr1 = xmldoc.CreateAttribute("typ");
                        if (radRecord.Checked)
                        {
                            qattr1.Value = "Record";
                            qt.Attributes.Append(qattr1);
                        }
                        else
                        {
                            qattr1.Value = "Method";
                            qt.Attributes.Append(qattr1);
                        }

                        qattr1 = xmldoc.CreateAttribute("Cls");
                        qattr1.Value = txtCls.Text;
                        qt.Attributes.Append(qattr1);

                        qattr1 = xmldoc.CreateAttribute("mth");
                        qattr1.Value = txtMth.Text;
                        qt.Attributes.Append(qattr1);

                        qattr1 = xmldoc.CreateAttribute("parrm");
                        qattr1.Value = txtparrm.Text;
                        qt.Attributes.Append(qattr1);

                        xmldoc["Root"].AppendChild(qt);
                        foreach (Node subnod in qnod.Nodes)
                        {
                            XmlNode xone = xmldoc.CreateElement("", subnod.Key.ToString(), "");
                            qt.AppendChild(xone);
                        }

                    }
                }
            }


            if (xmetadata != null)
            {
                xmldoc["Root"].AppendChild(xmetadata);
            }

            //删除多余的页头页尾数据.2016/5/29   
            if (xphaed != null)
            {
                // Drops image entries whose control has been deleted; other header and footer
                // entries are kept.
                // Walked from the end, so a removal does not end the walk.
                for (int i = xphaed.ChildNodes.Count - 1; i >= 0; i--)
                {
                    XmlNode app = xphaed.ChildNodes[i];
                    if (app.Name.Substring(0, 1) == "J" && xmldoc["Root"]["InstanceData"][app.Name] == null)
                    {
                        xphaed.RemoveChild(app);
                    }
                }
            }
            // Appending the held node moves it back under Root. If the section was created during
            // the loop above it is already under Root, and AppendChild only moves it to the end.
            if (xphaed != null)
            {
                xmldoc["Root"].AppendChild(xphaed);
            }

            XmlAttribute at1;
            // MetaData is always here: it is created at the start when missing, held aside and
            // re-added after the clear.
            if (xmldoc["Root"]["MetaData"].Attributes["RelName"] == null)
            {
                at1 = xmldoc.CreateAttribute("RelName");
                xmldoc["Root"]["MetaData"].Attributes.Append(at1);
            }
            else
            {
                at1 = xmldoc["Root"]["MetaData"].Attributes["RelName"];
            }
            // The text box decides: whatever txtField holds becomes RelName and the new KCode, an
            // empty string included.
            at1.Value = txtField.Text;
            KCode = txtField.Text;
            // PrintCon stores the paper name and kind of the selected combo item, the orientation,
            // the margins and the size in millimetres, the page count and the grid. cmbPaperTyp
            // must have a selection, or cbiitm is null and cbiitm.Text throws.
            XmlNode xpcon = xmldoc.CreateElement("", "PrintCon", "");
            xmldoc["Root"].AppendChild(xpcon);
            ComboBoxItem cbiitm = (ComboBoxItem)this.cmbPaperTyp.SelectedItem;
            XmlAttribute xatr = xmldoc.CreateAttribute("PaperType");
            xatr.Value = cbiitm.Text;
            xpcon.Attributes.Append(xatr);

            xatr = xmldoc.CreateAttribute("kind");
            xatr.Value = cbiitm.Value.ToString();
            xpcon.Attributes.Append(xatr);

            xatr = xmldoc.CreateAttribute("LandFlag");
            string v = "false";
            if (radland.Checked)
            {
                v = "true";
            }
            else
            {
                v = "false";
            }
            xatr.Value = v;
            xpcon.Attributes.Append(xatr);

            xatr = xmldoc.CreateAttribute("left");
            xatr.Value = this.numleft.Value.ToString();
            xpcon.Attributes.Append(xatr);

            xatr = xmldoc.CreateAttribute("right");
            xatr.Value = this.numright.Value.ToString();
            xpcon.Attributes.Append(xatr);

            xatr = xmldoc.CreateAttribute("top");
            xatr.Value = this.numtop.Value.ToString();
            xpcon.Attributes.Append(xatr);

            xatr = xmldoc.CreateAttribute("bottom");
            xatr.Value = this.numbottom.Value.ToString();
            xpcon.Attributes.Append(xatr);

            xatr = xmldoc.CreateAttribute("Width");
            xatr.Value = this.numWidth.Value.ToString();
            xpcon.Attributes.Append(xatr);

            xatr = xmldoc.CreateAttribute("Height");
            xatr.Value = this.numleng.Value.ToString();
            xpcon.Attributes.Append(xatr);

            xatr = xmldoc.CreateAttribute("PageNum");
            xatr.Value = PageNum.ToString();
            xpcon.Attributes.Append(xatr);

            xatr = xmldoc.CreateAttribute("Rown");
            xatr.Value = rown.Value.ToString();
            xpcon.Attributes.Append(xatr);

            xatr = xmldoc.CreateAttribute("Coln");
            xatr.Value = coln.Value.ToString();
            xpcon.Attributes.Append(xatr);



            // The shape list, the window template list, THEAD and the check node go last.
            // Comm.XCheck is imported as a deep copy, so the shared node itself is not moved into
            // this document.
            XmlNode xshape = getShapeXml();
            xmldoc["Root"].AppendChild(xshape);
            CreatWinNod(xmldoc);

            if (XHEAD != null)
            {
                xmldoc["Root"].AppendChild(XHEAD);
            }
            if (Comm.XCheck != null)
            {
                xmldoc["Root"].AppendChild(xmldoc.ImportNode(Comm.XCheck, true));
            }
            // inflag 1 shows a success message. Tc_Click and LinkWinTmp pass 0 and save silently.
            this.Save(inflag);
        }

        /// <summary>
        /// The save key joins ItmName, ItmText and KCode with the literal separator and ends in N.
        /// SaveEmrSub returns "0" on success, and any other reply is shown as the message.
        /// Exceptions are shown as well and are not rethrown.
        /// </summary>
        private void Save(int flag)
        {
            string strxml = xmldoc.OuterXml;
            try
            {


                string key = ItmName + "#*^#*^#*^" + ItmText + "#*^" + KCode + "#*^N";
                string ret = DataComm.SaveEmrSub(key, strxml);
                if (ret != "0")
                {
                    MessageBox.Show(ret);
                }
                else
                {
                    if (flag == 1)
                    {
                        MessageBox.Show("保存成功");
                    }
                }
            }
            catch (Exception ea)
            {
                MessageBox.Show(ea.Message);
            }


        }

        /// <summary>
        /// 取得界面模版表头
        /// </summary>
        private void getheadstr(string WinItmName)
        {
            // Loads the linked window template and sets HeadStr from the Head attribute of the
            // last visible MetaData field whose name has no B and which has an element of the same
            // name directly under Root. If no field matches, HeadStr keeps its previous value.
            if (WinItmName == "" || WinItmName == null)
            {
                return;
            }
            string mainresult = GetTreeData(WinItmName, "NurEmr.NurEmrSub");
            if (mainresult == null || mainresult == "")
            {
                return;
            }
            XmlDataDocument maindoc = new XmlDataDocument();
            if (mainresult != "" && mainresult!=null)
            {
                maindoc.LoadXml(mainresult);
            }
            // A document without Root or MetaData makes this line throw.
            foreach (XmlNode xnod in maindoc["Root"]["MetaData"].ChildNodes)
            {
                if (xnod.Attributes["hidden"] != null)
                {
                    string strhid = xnod.Attributes["hidden"].Value;
                    if (strhid == "Y")
                    {
                        continue;
                    }
                }
                if (xnod.Name.IndexOf("B") == -1)
                {
                     if (maindoc["Root"][xnod.Name] != null && maindoc["Root"][xnod.Name].Attributes["Head"] != null)
                    {
                        HeadStr = maindoc["Root"][xnod.Name].Attributes["Head"].Value;
                    }
                }
            }
        }
        /// <summary>
        /// 取得图形数据
        /// </summary>
        /// <returns></returns>
        private XmlNode getShapeXml()
        {

            // Each shape becomes a SHAPE element with penwidth, pencolor as "R,G,B" without alpha,
            // P1 and P2 as "X,Y", and typ as the full type name; MakeShape reverses this. Example:
            // a red line of width 2 from (10,20) to (110,20) gives penwidth 2, pencolor 255,0,0,
            // P1 10,20, P2 110,20 and typ NurEmrMaintain.LineShape.
            XmlNode xarry = xmldoc.CreateElement("", "SHAPES", "");
            XmlAttribute xheadprn = xmldoc.CreateAttribute("HeadPrn");
            // When WinItmName is set, getheadstr fetches that window template from the server
            // again on every save.
            getheadstr(WinItmName);
            xheadprn.Value = HeadStr;
            xarry.Attributes.Append(xheadprn);
            for (int i = 0; i < getCurrentShapes().Count; i++)
            {
                XmlNode xone = xmldoc.CreateElement("", "SHAPE", "");
                string typ = getCurrentShapes()[i].GetType().ToString();
                BaseShape mshape = ((BaseShape)getCurrentShapes()[i]);
                XmlAttribute xatr = xmldoc.CreateAttribute("penwidth");
                xatr.Value = mshape.penwidth.ToString();
                xone.Attributes.Append(xatr);
                xatr = xmldoc.CreateAttribute("pencolor");
                xatr.Value = mshape.penColor.R.ToString() + "," + mshape.penColor.G.ToString() + "," + mshape.penColor.B.ToString();
                xone.Attributes.Append(xatr);
                xatr = xmldoc.CreateAttribute("P1");
                xatr.Value = mshape.getP1().X.ToString() + "," + mshape.getP1().Y.ToString();
                xone.Attributes.Append(xatr);
                xatr = xmldoc.CreateAttribute("P2");
                xatr.Value = mshape.getP2().X.ToString() + "," + mshape.getP2().Y.ToString();
                xone.Attributes.Append(xatr);
                xatr = xmldoc.CreateAttribute("typ");
                xatr.Value = typ;
                xone.Attributes.Append(xatr);
                xarry.AppendChild(xone);
            }
            return xarry;
        }

        private void rectColor()
        {
            Bitmap image = new Bitmap(30, 27);
            Graphics g = Graphics.FromImage(image);
            Pen graypen = new Pen(Color.Gray, 1);
            Point start = new Point();
            Point end = new Point();
            start.X = 0;
            start.Y = 15;
            end.X = 15;
            end.Y = 14;
            g.DrawLine(graypen, start, end);
            this.picLineWidth.Image = image;
        }

        /// <summary>
        /// 设置黑色
        /// </summary>
        private void Black_Click(object sender, EventArgs e)
        {
            // Each colour button sets clr and shows it in picCurrentColor. The colour dialog does
            // the same for a custom colour.
            clr = Color.Black;
            picCurrentColor.BackColor = clr;
        }

        /// <summary>
        /// 设置白色
        /// </summary>
        private void White_Click(object sender, EventArgs e)
        {
            clr = Color.White;
            picCurrentColor.BackColor = clr;
        }
        /// <summary>
        /// 设置红色
        /// </summary>
        private void Red_Click(object sender, EventArgs e)
        {
            clr = Color.Red;
            picCurrentColor.BackColor = clr;

        }

        /// <summary>
        /// 设置绿色
        /// </summary>
        private void Green_Click(object sender, EventArgs e)
        {
            clr = Color.Green;
            picCurrentColor.BackColor = clr;
        }

        /// <summary>
        /// 设置蓝色
        /// </summary>
        private void Blue_Click(object sender, EventArgs e)
        {
            clr = Color.Blue;
            picCurrentColor.BackColor = clr;
        }

        /// <summary>
        /// 设置青色
        /// </summary>
        private void Cyan_Click(object sender, EventArgs e)
        {
            clr = Color.Cyan;
            picCurrentColor.BackColor = clr;
        }

        /// <summary>
        /// 设置紫红色
        /// </summary>
        private void Magente_Click(object sender, EventArgs e)
        {
            clr = Color.Magenta;
            picCurrentColor.BackColor = clr;
        }

        /// <summary>
        /// 设置黄色
        /// </summary>		
        private void Yellow_Click(object sender, EventArgs e)
        {
            clr = Color.Yellow;
            picCurrentColor.BackColor = clr;
        }

        /// <summary>
        /// 选择自定义颜色
        /// </summary>
        private void btnMoreColor_Click(object sender, EventArgs e)
        {
            // A cancelled dialog leaves clr unchanged.
            if (colorDialog1.ShowDialog() == DialogResult.OK)
            {
                clr = colorDialog1.Color;
                picCurrentColor.BackColor = clr;
            }
        }

        /// <summary>
        /// 数据树节点点击,准备放置控件
        /// </summary>
        private void Tc_Click(object sender, EventArgs e)
        {
            // Saves silently first, so InstanceData reflects the canvas before the clicked field
            // is checked against it. It then works out the name and text of the control to place
            // and arms the canvas with a cross cursor and the name, text and type B.
            string lbname = "", lbtext = "";
            XmlNode sndnod = null;
            this.SaveReport(0);
            if (xmldoc["Root"] == null)
            {
                XmlNode xroot = xmldoc.CreateElement("", "Root", "");
                xmldoc.AppendChild(xroot);
            }
            if (xmldoc["Root"]["MetaData"] == null)
            {
                XmlNode emdata = xmldoc.CreateElement("", "MetaData", "");
                xmldoc["Root"].AppendChild(emdata);
            }
            TreeControl tree = sender as TreeControl;
            if (tree.FocusNode == null)
            {
                return;
            }
            Node nod = tree.FocusNode;
            if (nod.Parent == null)//根节点不处理
            {
                return;
            }
            // A header field gets a new B name and a Rel entry under PageHeadFoot. Example: with
            // ID 104, node key W1.F3 with text Bed under 页眉页脚 gives B105 with text "{页眉页脚}.Bed".
            if (nod.Parent.Key.ToString() == "HeadRoot")//页头节点
            {
                this.getId();
                lbname = "B" + ID.ToString();
                lbtext = "{" + nod.Parent.Text + "}." + nod.Text;

                XmlNode itmnod = xmldoc.CreateElement("", lbname, "");
                XmlAttribute itmatr = xmldoc.CreateAttribute("Rel");
                itmatr.Value = nod.Key.ToString();
                itmnod.Attributes.Append(itmatr);
                if (xmldoc["Root"]["PageHeadFoot"] == null)
                {
                    XmlNode enod = xmldoc.CreateElement("", "PageHeadFoot", "");
                    xmldoc["Root"].AppendChild(enod);
                }

                xmldoc["Root"]["PageHeadFoot"].AppendChild(itmnod);

            }
            // One-to-many sub-items have keys like "field.sub0"; they are placed only when their
            // parent field is already mapped in OMH to an existing control, and are named after it
            // plus the sub-item part. Header keys also hold a "." but were handled above.
            else if (nod.Key.ToString().IndexOf(".") != -1)//一对多子项节点
            {
                string[] mktemp = nod.Key.ToString().Split('.');
                // Example: key "M3.Itm0", under a field node whose parent key is W1, gives trkey
                // "W1.M3". If OMH maps that key to B107 and B107 is on the canvas, the control is
                // named B107Itm0.
                string trkey = nod.Parent.Parent.Key + "." + mktemp[0];
                if (OMH.Contains(trkey))
                {
                    if (xmldoc["Root"]["InstanceData"][OMH[trkey].ToString()] != null)
                    {
                        lbname = OMH[trkey].ToString() + mktemp[1];
                        lbtext = nod.Text;
                    }

                }
            }
            // Applies to fields directly under a template listed in WinTmp. Keys starting with B
            // are title nodes and get only a plain label. Other keys get a MetaData entry with Rel
            // "Window.Field", and one-to-many fields are remembered in OMH so that their sub-items
            // can be placed next.
            if (getNodFlag(nod.Parent.Key.ToString()))
            {
                this.getId();
                lbname = "B" + ID.ToString();
                lbtext = "{" + nod.Parent.Text + "}." + nod.Text;
                if (nod.Key.ToString().Substring(0, 1) == "B")
                {
                    lbtext = nod.Text;    
                }
                if (nod.Key.ToString().Substring(0, 1) != "B")//取值元素,保存关联标记
                {

                    XmlNode itmnod = xmldoc.CreateElement("", lbname, "");
                    XmlAttribute itmatr = xmldoc.CreateAttribute("Rel");
                    itmatr.Value = nod.Parent.Key + "." + nod.Key;
                    itmnod.Attributes.Append(itmatr);
                    if (xmldoc["Root"]["MetaData"] != null)
                    {
                        xmldoc["Root"]["MetaData"].AppendChild(itmnod);
                    }
                    if (HashWinItm[nod.Parent.Key.ToString() + "." + nod.Key.ToString()] != null)
                    {
                        OMH[nod.Parent.Key + "." + nod.Key] = lbname;
                    }
                }
            }
            // Query fields are named "_" + field and need no MetaData entry.
            if (nod.Parent.Key.ToString() == "QtData")//查询数据节点
            {
                lbname = "_" + nod.Key.ToString();
                lbtext = nod.Text;
            }
            // When nothing can be placed, for example a sub-item whose parent field has no control
            // yet, the cursor goes back to the arrow and the canvas stays unarmed.
            if (lbname == "")
            {
                this.conDesign1.Cursor = Cursors.Arrow;
                return;
            }

            this.conDesign1.Cursor = Cursors.Cross;
            this.conDesign1.ConXmlNd = sndnod;
            if (sndnod != null)
            {
                this.conDesign1.xmdoc = sndnod.OwnerDocument;
            }
            this.conDesign1.lbname = lbname;
            this.conDesign1.lbtext = lbtext;
            this.conDesign1.ControlTyp = "B";

        }

        /// <summary>
        /// Requires Root/WinTmp with a WinCode on every entry. Tc_Click's SaveReport(0) has already
        /// run CreatWinNod, which creates WinTmp. Returns true when any entry's WinCode equals the
        /// key.
        /// </summary>
        private bool  getNodFlag(string nodk)
        {
            bool result = false;
            foreach (XmlNode tmpn in xmldoc["Root"]["WinTmp"].ChildNodes)
            {
                if (tmpn.Attributes["WinCode"].Value == nodk)
                {
                    result = true;
                }

            }
            return result;

        }

        #region 打开时读取XML并填充数据
        /// <summary>
        /// Set on the first Load. LinkWinTmp calls the Load handler directly, so after that a real
        /// Load does nothing.
        /// </summary>
        private bool loaded;
        /// <summary>
        /// 加载主程序
        /// </summary>
        private void frmdesignRep_Load(object sender, EventArgs e)
        {
            // Mono raises Load again when the docked form is moved to another window; build once.
            if (loaded)
            {
                return;
            }
            loaded = true;
            try
            {
                conDesign1.ReportDesign = true;//此处不设置还是不能出现滚动条
                this.conDesign1.AutoScroll = false;
                conDesign1.ConnectStr = Comm.connectstr;
                // Scales the canvas font with the system font height: heights 14, 18 and 21 give
                // 12, 15 and 18 world units, and any other height keeps the designer's font.
                int fontHeight = SystemFonts.DefaultFont.Height;
                switch (fontHeight)
                {
                    case 14:

                        FontStyle fs1 = FontStyle.Regular;
                        GraphicsUnit gu = GraphicsUnit.World;
                        Font f1 = new Font("宋体", float.Parse("12"), fs1, gu);//设置字体大小
                        this.conDesign1.Font = f1;

                        break;
                    case 18:

                        FontStyle fs2 = FontStyle.Regular;
                        GraphicsUnit gu2 = GraphicsUnit.World;
                        Font f2 = new Font("宋体", float.Parse("15"), fs2, gu2);//设置字体大小
                        this.conDesign1.Font = f2;
                        break;
                    case 21:

                        FontStyle fs3 = FontStyle.Regular;
                        GraphicsUnit gu3 = GraphicsUnit.World;
                        Font f3 = new Font("宋体", float.Parse("18"), fs3, gu3);//设置字体大小
                        this.conDesign1.Font = f3;
                        break;
                    default:
                        break;
                }
                // Grid defaults are reset before GetRpXml, which replaces them when PrintCon holds
                // Rown and Coln.
                Coln = 1;
                Rown = 35;
                Bitmap image = new Bitmap(this.picLineWidth.Width, this.picLineWidth.Height);
                Graphics g = Graphics.FromImage(image);
                Pen graypen = new Pen(Color.Black, 1);
                Point start = new Point();
                Point end = new Point();
                start.X = 0;
                start.Y = this.picLineWidth.Height / 2;
                end.X = this.picLineWidth.Width;
                end.Y = this.picLineWidth.Height / 2;
                g.DrawLine(graypen, start, end);
                this.picLineWidth.Image = image;
                this.picCurrentColor.BackColor = this.clr;

                this.tabControl1.Width = this.Width;
                this.tabControl1.Height = this.Height;
                // SetPaper runs before GetRpXml, so these sizes come from the designer defaults;
                // GetRpXml picks the paper and calls SetPaper again.
                SetPaper();
                SizeChange();
                // Builds the side panel as a tab control with tool buttons, property grid and data
                // tree. panel1 and propertyGrid1 move out of Panel1 into the tabs before tb is
                // added, leaving tb as Panel1's only control. getTree and other handlers depend on
                // that, and on the tree being TabPages[2].Controls[0].
                TabControl tb = new TabControl();
                tb.Dock = DockStyle.Fill;
                tb.TabPages.Add(new TabPage("设计"));
                tb.TabPages[0].Controls.Add(this.panel1);
                tb.TabPages.Add(new TabPage("属性"));
                tb.TabPages[1].Controls.Add(this.propertyGrid1);
                tb.TabPages.Add(new TabPage("数据"));
                TreeControl tree1 = new TreeControl();
                tree1.Dock = DockStyle.Fill;   //加载树形结构，树和节点的作用是显示树的数据
                tree1.Click += new EventHandler(Tc_Click);
                tree1.ContextMenuStrip = this.contextMenuStrip1;
                tree1.SetTreeControlStyle((TreeControlStyles)8);
                tree1.LineVisibility = (LineBoxVisibility)0;

                //节点1  
                Node n1 = new Node();
                n1.Key = "SysData";
                n1.Text = "系统数据";
                tree1.Nodes.Add(n1);

                n1 = new Node();
                n1.Key = "HeadRoot";
                n1.Text = "页眉页脚";
                tree1.Nodes.Add(n1);

                tb.TabPages[2].Controls.Add(tree1);
                this.propertyGrid1.Dock = DockStyle.Fill;
                this.panel1.Dock = DockStyle.Fill;
                this.panel1.BackColor = this.BackColor;

                this.splitContainer1.Panel1.Controls.Add(tb);
                this.splitContainer1.SplitterDistance = 150;//左侧侧边栏宽度
                // GetRpXml sets the paper and page count first, and then CreatPaper sizes the
                // canvas from them.
                this.GetRpXml();
                this.CreatPaper();
                tabControl1.SelectedIndex = 0;
                // Reads NurEmrapp.xml from the application path and applies the A, R, G and B
                // attributes of the first BackColor element when its val is non-empty. A missing
                // file or attribute throws, and the catch below shows the error.
                System.Xml.XmlDocument xnfigdoc = new XmlDocument();
                xnfigdoc.Load(Comm.CurrPath + "\\NurEmrapp.xml");
                XmlNodeList xlist = xnfigdoc.GetElementsByTagName("BackColor");
                if (xlist.Count > 0)
                {
                    string val = xlist[0].Attributes["val"].Value;
                    int r = System.Convert.ToInt32(xlist[0].Attributes["R"].Value);
                    int a = System.Convert.ToInt32(xlist[0].Attributes["A"].Value);
                    int gn = System.Convert.ToInt32(xlist[0].Attributes["G"].Value);
                    int b = System.Convert.ToInt32(xlist[0].Attributes["B"].Value);
                    if (val != "")
                    {
                        this.conDesign1.BackColor = Color.FromArgb(a, r, gn, b);
                    }
                }
            }
            catch (Exception ea)
            {
                MessageBox.Show(ea.Message);
            }


        }
        /// <summary>
        /// 构建图形集合
        /// </summary>
        private void MakeShape(XmlNode xnod)
        {
            // typ must be a type name that Type.GetType resolves without an assembly name, for a
            // type with a parameterless constructor. Coordinates go through Convert.ToInt16, so
            // values outside -32768..32767 throw OverflowException, and each colour part must be 0
            // to 255.
            ArrayList mlist = new ArrayList();
            foreach (XmlNode xone in xnod.ChildNodes)
            {
                string typ = xone.Attributes["typ"].Value;
                Type t1 = Type.GetType(typ);
                BaseShape mbase = (BaseShape)Activator.CreateInstance(t1);
                string[] p1 = xone.Attributes["P1"].Value.Split(',');
                string[] p2 = xone.Attributes["P2"].Value.Split(',');
                string[] pcolor = xone.Attributes["pencolor"].Value.Split(',');
                string penwidth = xone.Attributes["penwidth"].Value;
                mbase.setP1(new Point(Convert.ToInt16(p1[0]), Convert.ToInt16(p1[1])));
                mbase.setP2(new Point(Convert.ToInt16(p2[0]), Convert.ToInt16(p2[1])));
                mbase.penColor = Color.FromArgb(Convert.ToByte(pcolor[0]), Convert.ToByte(pcolor[1]), Convert.ToByte(pcolor[2]));
                mbase.penwidth = Convert.ToInt16(penwidth);
                mlist.Add(mbase);
            }
            this.setCurrentShapes(mlist);
            selShapIndex = -1;
            // The history restarts with the rebuilt shapes as its only snapshot.
            this.setHistoryShapes(new ArrayList());
            this.record();
            this.undoIndex = 0;
        }

        /// <summary>
        /// Fetches the saved template for ItmName. When one exists, it restores page settings,
        /// flags, OMH and the QtData tree from it, then fills the paper list from the default
        /// printer. A new template gets an empty Root/MetaData and the printer's default paper. A
        /// saved one also gets its orientation, size, controls, shapes and linked templates back.
        /// </summary>
        private void GetRpXml()
        {

            string paperType = "", landscape = "", kind = "", width = "", left = "", height = "", bottom = "", top = "", right = "";
            string mainresult = GetTreeData(ItmName, "NurEmr.NurEmrSub");
            if (mainresult != "" && mainresult != null)
            {
                try
                {
                    xmldoc.LoadXml(mainresult);
                }
                catch
                {
                    // On a parse failure, any start or end tag name that starts with "0" gets its
                    // "0" replaced by "aa", since XML names cannot start with a digit; then the
                    // load is tried once more and may still throw.
                    string[] temps = mainresult.Split('<');
                    string tmpstr = "";
                    for (int i = 0; i < temps.Length; i++)
                    {

                        string temp = temps[i];
                        if (temp == "") { continue; }
                        if (temp.Substring(0, 1) == "0")
                        {
                            temp = "aa" + temp.Substring(1, temp.Length - 1);
                        }
                        if (temp.StartsWith("/0"))
                        {
                            temp = "/aa" + temp.Substring(2);
                        }
                        tmpstr = tmpstr + "<" + temp;
                    }
                    mainresult = tmpstr;
                    xmldoc.LoadXml(mainresult);
                }
                // PrintCon must exist with PaperType, LandFlag, kind, Width, Height and all four
                // margins, or the reads below throw.
                XHEAD = xmldoc["Root"]["THEAD"];
                XmlNode xpcne = xmldoc["Root"]["PrintCon"];
                paperType = xpcne.Attributes["PaperType"].Value;
                landscape = xpcne.Attributes["LandFlag"].Value;
                kind = xpcne.Attributes["kind"].Value;
                width = xpcne.Attributes["Width"].Value;
                height = xpcne.Attributes["Height"].Value;
                top = xpcne.Attributes["top"].Value;
                bottom = xpcne.Attributes["bottom"].Value;
                left = xpcne.Attributes["left"].Value;
                right = xpcne.Attributes["right"].Value;
                if (xpcne.Attributes["Rown"] != null)
                {
                    this.Rown = System.Convert.ToInt32(xpcne.Attributes["Rown"].Value);
                }
                if (xpcne.Attributes["Coln"] != null)
                {
                    this.Coln = System.Convert.ToInt32(xpcne.Attributes["Coln"].Value);
                }
                //赋值
                if (xmldoc["Root"]["MetaData"].Attributes["RelName"] != null)
                {
                    this.KCode = xmldoc["Root"]["MetaData"].Attributes["RelName"].Value;
                    txtField.Text = KCode;
                    // A RelName containing "&delete" makes txtField read-only.
                    if (this.KCode.IndexOf("&delete") > -1)
                    { this.txtField.Enabled = false; }
                    else
                    {
                        this.txtField.Enabled = true;
                    }
                }
                if (xmldoc["Root"].Attributes["DataType"] == null)
                {
                    radxml.Checked = true;
                }
                else if (xmldoc["Root"].Attributes["DataType"].Value == "qt")
                {
                    radqt.Checked = true;
                }
                else
                {
                    radxml.Checked = true;

                }
                //图形打印标志
                if (xmldoc["Root"].Attributes["ShapePrn"] == null)
                {
                    checkPrn.Checked = false;
                }
                else if (xmldoc["Root"].Attributes["ShapePrn"].Value == "Y")
                {
                    checkPrn.Checked = true;
                }
                else
                {
                    checkPrn.Checked = false;
                }
                if (xmldoc["Root"].Attributes["XuPrn"] == null)
                {
                    checkXu.Checked = false;
                }
                else if (xmldoc["Root"].Attributes["XuPrn"].Value == "Y")
                {
                    checkXu.Checked = true;
                }
                else
                {
                    checkXu.Checked = false;
                }


                //填充一对多数据
                foreach (XmlNode xnd in xmldoc["Root"]["MetaData"].ChildNodes)
                {
                    if (xnd.Attributes["Rel"] != null)
                    {
                        string rs = xnd.Attributes["Rel"].Value;
                        string[] rsarr = rs.Split('.');
                        // Rebuilds OMH from MetaData: Rel "W1.M3" gives OMH["W1.M3"] = control
                        // name. This test looks for O, M or R anywhere in the field part, while
                        // RemoveChild tests only its first letter.
                        if (rsarr[1].IndexOf("M") != -1 || rsarr[1].IndexOf("O") != -1 || rsarr[1].IndexOf("R") != -1)
                        {
                            OMH[rs] = xnd.Name;
                        }
                    }
                }
                if (xmldoc["Root"]["QtData"] != null)//查询数据源
                {
                    TreeControl atree = this.getTree();
                    Node maintreenod = new Node();
                    maintreenod.Key = "QtData";
                    maintreenod.Text = "数据";
                    atree.Nodes.Add(maintreenod);
                    foreach (XmlNode qtnod in xmldoc["Root"]["QtData"].ChildNodes)
                    {
                        Node qtfield = new Node();
                        qtfield.Text = qtnod.Name;
                        qtfield.Key = qtnod.Name;
                        maintreenod.Nodes.Add(qtfield);
                    }
                    // The source type and the class, method and parameter texts are restored only
                    // when QtData carries typ.
                    if (xmldoc["Root"]["QtData"].Attributes["typ"] != null)
                    {
                        if (xmldoc["Root"]["QtData"].Attributes["typ"].Value == "Record")
                        {
                            radRecord.Checked = true;
                        }
                        else
                        {
                            radmeth.Checked = true;

                        }
                        if (xmldoc["Root"]["QtData"].Attributes["Cls"] != null)
                        {
                            this.txtCls.Text = xmldoc["Root"]["QtData"].Attributes["Cls"].Value;

                        }
                        if (xmldoc["Root"]["QtData"].Attributes["mth"] != null)
                        {
                            this.txtMth.Text = xmldoc["Root"]["QtData"].Attributes["mth"].Value;
                        }
                        if (xmldoc["Root"]["QtData"].Attributes["parrm"] != null)
                        {
                            this.txtparrm.Text = xmldoc["Root"]["QtData"].Attributes["parrm"].Value;
                        }



                    }
                }
                //注意纸张属性的正确性
                if (xpcne.Attributes["PageNum"] != null && right == "0")
                {
                    right = "1";
                }
                if (bottom == "0")
                {
                    bottom = "1";
                }
                if (top == "0")
                {
                    top = "1";
                }
                if (left == "0")
                {
                    left = "1";
                }
                // PageNum is required at this point. Width and Height above 1000, the boxes'
                // Maximum, would throw on assignment.
                PageNum = short.Parse(xpcne.Attributes["PageNum"].Value);
                numWidth.Value = System.Convert.ToDecimal(width);
                numleng.Value = System.Convert.ToDecimal(height);
                numleft.Value = System.Convert.ToDecimal(left);
                numtop.Value = System.Convert.ToDecimal(top);
                numright.Value = System.Convert.ToDecimal(right);
                numbottom.Value = System.Convert.ToDecimal(bottom);
                rown.Value = System.Convert.ToDecimal(Rown);
                coln.Value = System.Convert.ToDecimal(Coln);
                // When IDNO is absent, naming starts from 100, so the first generated name is 101.
                if (xmldoc["Root"]["InstanceData"].Attributes["IDNO"] != null)
                {
                    ID = Int32.Parse(xmldoc["Root"]["InstanceData"].Attributes["IDNO"].Value);
                }
                else
                {
                    ID = 100;
                }
                this.conDesign1.connum = ID;
            }
            if (paperType == "")
            {
                paperType = "A4";
            }
            PaperSizeTest.GetDefPrinterConfig();
            PWidth = PaperSizeTest.PWidth;
            PHeight = PaperSizeTest.PHeight;
            PaperKind = PaperSizeTest.PaperKind;
            PaperName = PaperSizeTest.PaperName;
            //纸张类型选择
            this.cmbPaperTyp.Sorted = false;
            int paperIndex = 0;
            for (int i = 0; i < PaperName.GetLength(0); i++)
            {
                ComboBoxItem ValTemp = new ComboBoxItem();
                ValTemp.Text = PaperName[i];
                ValTemp.Value = PaperKind[i];
                this.cmbPaperTyp.Items.Add(ValTemp);
                if (ValTemp.Text == paperType)
                {
                    paperIndex = i;
                }
            }
            // Setting SelectedIndex raises cmbPaperTyp_SelectedIndexChanged, which loads the
            // printer size for that paper into the boxes and runs SetPaper.
            cmbPaperTyp.SelectedIndex = paperIndex;
            if (mainresult == "" || mainresult == null)
            {
                if (xmldoc["Root"] == null)
                {
                    XmlNode xroot = xmldoc.CreateElement("", "Root", "");
                    xmldoc.AppendChild(xroot);
                }
                if (xmldoc["Root"]["MetaData"] == null)
                {
                    XmlNode emdata = xmldoc.CreateElement("", "MetaData", "");
                    xmldoc["Root"].AppendChild(emdata);
                }
                PaperDefSet();
                return;
            }
            // Checking a radio button raises CheckedChanged on it and on its partner, and both
            // handlers reload the printer size for the current orientation.
            if (landscape == "true")
            {
                radland.Checked = true;
                LandFlag = true;
            }
            else
            {
                radVer.Checked = true;
                LandFlag = false;
            }
            // Choosing the paper and orientation above reset the size to the printer's; the saved size wins.
            numWidth.Value = System.Convert.ToDecimal(width);
            numleng.Value = System.Convert.ToDecimal(height);
            SetPaper();
            // Lays out the saved controls from InstanceData, then rebuilds shapes from SHAPES,
            // which must exist. WinTmp is optional.
            this.conDesign1.InitWindow(xmldoc["Root"]["InstanceData"]);

            this.MakeShape(xmldoc["Root"]["SHAPES"]);
            if (xmldoc["Root"]["WinTmp"] != null)
            {
                inititree(xmldoc["Root"]["WinTmp"]);
            }
            this.conDesign1.Refresh();
        }

        /// <summary>
        /// Defaults for a new template: 25 mm margins and the selected paper's printer size, with
        /// width and length swapped when the printer is landscape. Checking a radio button also
        /// runs its CheckedChanged handler, which recomputes the size from LandFlag.
        /// </summary>
        private void PaperDefSet()
        {
            LandFlag = PaperSizeTest.LandFlag;
            numbottom.Value = 25;
            numleft.Value = 25;
            numtop.Value = 25;
            numright.Value = 25;
            int i = cmbPaperTyp.SelectedIndex;
            if (LandFlag)
            {
                // Printer sizes are in tenths of a millimetre and the boxes hold millimetres, for
                // example 2100 / 10 = 210.
                numWidth.Value = PHeight[i] / 10;
                numleng.Value = PWidth[i] / 10;
            }
            else
            {
                numWidth.Value = PWidth[i] / 10;
                numleng.Value = PHeight[i] / 10;
            }
            if (LandFlag)
            {
                radland.Checked = true;
            }
            else
            {
                radVer.Checked = true;
            }
        }
        #endregion
        /// <summary>
        /// 设置纸张
        /// </summary>
        private void SetPaper()
        {
            // Converts the millimetre boxes to canvas units with 3.939 per millimetre: an A4 width
            // of 210 gives 210 * 39.39 / 10 ≈ 827.2. With the record source and class and method
            // set, it rebuilds the QtData fields from the query header; otherwise the method
            // source with parameters calls getmethData.
            cleng = float.Parse(this.numleng.Value.ToString()) * (float)39.39 / 10;
            cwidth = float.Parse(this.numWidth.Value.ToString()) * (float)39.39 / 10;
            margtop = float.Parse(this.numtop.Value.ToString()) * (float)39.39 / 10;
            margbott = float.Parse(this.numbottom.Value.ToString()) * (float)39.39 / 10;
            margleft = float.Parse(this.numleft.Value.ToString()) * (float)39.39 / 10;
            margright = float.Parse(this.numright.Value.ToString()) * (float)39.39 / 10;
            if (radRecord.Checked && txtCls.Text != "" && txtMth.Text != "")
            {

                string str = txtCls.Text + ":" + txtMth.Text;
                // GetQueryHead returns "0" when there is no header. Otherwise the text before the
                // first "(" is a "&"-separated field list, so a reply "Name&Age(x" gives the
                // fields Name and Age.
                string sql = NurEmrMaintainDAO.GetQueryHead(str);
                if (sql == "0")//没有取到查询表头
                {
                    // Gives the single placeholder field aa; the empty part after "&" is skipped
                    // by insertTree.
                    string gStr = "aa&";
                    this.insertTree(gStr.Split('&'));
                    return;
                }

                string[] tmpquery = sql.Split('(');
                this.insertTree(tmpquery[0].Split('&'));
                return;
            }

            if (txtparrm.Text != "" && radmeth.Checked )//方法取数据
            {  
                this.getmethData();
            }
        }
        /// <summary>
        /// 插入查询数据节点
        /// </summary>
        private void insertTree(string[] fields)
        {
            // Clears the children of every QtData root it finds, or creates that root, then adds
            // one node per non-empty field with Key and Text both set to the field name.
            // SaveReport later writes these keys as element names.
            TreeControl tree = this.getTree();
            Node tempnod = null;
            foreach (Node nod in tree.Nodes)
            {
                if (nod.Key.ToString() == "QtData")
                {
                    nod.Nodes.Clear();
                    tempnod = nod;
                }
            }
            if (tempnod == null)
            {
                tempnod = new Node();
                tempnod.Key = "QtData";
                tempnod.Text = "数据";
                tree.Nodes.Add(tempnod);
            }
            for (int i = 0; i < fields.Length; i++)
            {
                if (fields[i] == "") { continue; }
                Node madnod = new Node();
                madnod.Text = fields[i];
                madnod.Key = fields[i];
                tempnod.Nodes.Add(madnod);
            }
        }
        /// <summary>
        /// 调用方法取数据字段
        /// </summary>
        private void getmethData()
        {
            // Sends "Class:Method" and the parameter text through Comm.GetCacheData and splits the
            // reply on "^". An empty reply leaves the tree unchanged.
            string mname = "web.DHCMGPrintComm", fname = "GetData";
            object[] parr = new object[2];
            parr[0] = txtCls.Text + ":" + txtMth.Text;
            parr[1] = txtparrm.Text;
            string result = Comm.GetCacheData(mname, fname, parr);
            string[] temp = result.Split('^');
            if (result != "")
            {
                insertTree(temp);
            }
        }
        /// <summary>
        /// get当前窗体主TreeControl控件
        /// </summary>
        private TreeControl getTree()
        {
            // Valid only after frmdesignRep_Load has built the side tab control; before that the
            // casts or indexes fail.
            TabControl tbc = (TabControl)(splitContainer1.Panel1.Controls[0]);
            TreeControl tre = (TreeControl)tbc.TabPages[2].Controls[0];
            return tre;
        }

        private void conDesign1_MouseUp(object sender, MouseEventArgs e)
        {
            // After the tool handles the release, the hand tool is selected again, so each drawing
            // tool draws one shape and then gives way.
            this.isMouseDown = false;
            if (this.getCurrentTool() != null)
            {
                this.getCurrentTool().superMouseUp(sender, e);
            }
            btnHand_Click(sender, e);
        }
        
        private void conDesign1_MouseDown(object sender, MouseEventArgs e)
        {
            // The tool gets this form and the press point in canvas client coordinates.
            Point location = new Point(e.X, e.Y);
            this.isMouseDown = true;
            if (this.getCurrentTool() != null)
            {
                this.getCurrentTool().superMouseDown(sender, e, this, location);
            }
           
        }

        private void conDesign1_MouseMove(object sender, MouseEventArgs e)//2016.2.15
        {
            if (this.isMouseDown)
            {
                if (this.getCurrentTool() != null)
                {       
                    this.getCurrentTool().superMouseDrag(sender, e);
                }
            }
            else
            {
                if (this.getCurrentTool() != null)
                {
                    
                    this.getCurrentTool().superMouseMove(sender, e);
                }
            }
        }
        /// <summary>
        /// 绘制页面与图形
        /// </summary>
        
        private void conDesign1_Paint(object sender, PaintEventArgs e)
        {
            // Stores the scroll offset in the static BaseShape.offX/offY and in this form, so
            // shapes and tools use the same offset. It then draws every page, then the shapes,
            // then updates the property grid.
            Graphics g = e.Graphics;
            int x = conDesign1.AutoScrollPosition.X;
            int y = conDesign1.AutoScrollPosition.Y;
            BaseShape.offX = x;
            BaseShape.offY = y;
            offX = x;
            offY = y;
            ScrollPos = conDesign1.AutoScrollPosition;
            for (int i = 0; i < PageNum; i++)
            {
                // Page i starts cleng * i below the top, so page 2 (i = 1) of A4 starts about
                // 1169.9 units down.
                float	offY1 = cleng * i;
                Pen grepen = new Pen(Color.Blue);
                grepen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
                Pen lpen = new Pen(Color.LightBlue);
                lpen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
                lpen.DashPattern = new float[] { 2, 2 };
                // The dashed blue rectangle marks the printable area inside the margins, and the
                // solid one drawn later marks the whole page.
                RectangleF RecF1 = new RectangleF(new PointF(margleft + x, margtop + y + offY1), new SizeF((cwidth - margleft - margright), (cleng - margbott - margtop)));
                g.DrawRectangle(grepen, new Rectangle((int)RecF1.Location.X, (int)RecF1.Location.Y, (int)RecF1.Width, (int)RecF1.Height));
                // A row count below 1 is treated as 1, so the division below never divides by
                // zero.
                int rwn = Rown;
                if (rwn < 1)
                {
                    rwn = 1;
                }
                // Row height is the printable height divided by the row count. A4 with 20 mm top
                // and bottom margins gives (1169.9 - 2 * 78.8) / 35 ≈ 28.9 units per row.
                float h = (cleng - margbott - margtop) / rwn;
                for (int j = 1; j <= rwn; j++)
                {
                    // Draws each row's bottom line and puts its number centred vertically in the
                    // row, right-aligned against the left margin, or at x = 1 when the number is
                    // wider than the margin.
                    g.DrawLine(lpen, new PointF(margleft + x, margtop + y + offY1 + j * h), new PointF(cwidth - margright, margtop + y + offY1 + j * h));//-margright
                    Font drawFont = new Font("Arial", 8);
                    SizeF rowsize = g.MeasureString(j + "", drawFont);
                    float lef = rowsize.Width;

                    float rio = margleft - lef - 1;
                    if (lef > margleft)
                    {
                        rio = 1;
                    }
                    g.DrawString(j + "", drawFont, new SolidBrush(Color.Blue), rio, margtop + y + offY1 + (j - 1) * h + (h - drawFont.Height) / 2);
                }

                int coln = Coln;
                if (coln < 1)
                {
                    coln = 1;
                }
                // Draws each column's right edge. Its number is centred above the column inside
                // the top margin, or sits at the page top when the text is taller than that
                // margin.
                float w = (cwidth - margleft - margright) / coln;
                for (int k = 1; k <= coln; k++)
                {
                    float topoff = margleft + x + k * w;
                    g.DrawLine(lpen, new PointF(topoff, margtop + y + offY1), new PointF(topoff, y + offY1 + cleng - margbott));//增加-margtop.2016/2/22
                    Font drawFont = new Font("Arial", 8);
                    SizeF clsize = g.MeasureString(k + "", drawFont);
                    float clef = clsize.Width;
                    topoff = margleft + (k - 1) * w + (w - clef) / 2;
                    if (clef > margleft)
                    {
                        topoff = 1;
                    }
                    float clrio = margtop + y + offY1 - clsize.Height;
                    if (clsize.Height > margtop)
                    {
                        clrio = (y + offY1) + 1;
                    }
                    g.DrawString(k + "", drawFont, new SolidBrush(Color.Blue), topoff, clrio);

                }

                RectangleF RecANoChange = new RectangleF(new PointF(x, y + offY1), new SizeF(cwidth, cleng));

                grepen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                g.DrawRectangle(grepen, new Rectangle((int)RecANoChange.Location.X, (int)RecANoChange.Location.Y, (int)RecANoChange.Width, (int)RecANoChange.Height));//页面边框

            }
            // Shapes store unscrolled coordinates, and the scroll offset is added before drawing.
            // The switch matches full type names, so a shape class that is renamed or moved falls
            // to default and is drawn only by its own superDraw.
            for (int e1 = 0; e1 < currentShapes.Count; e1++)
            {
                string typ = currentShapes[e1].GetType().ToString();
                BaseShape psubase = ((BaseShape)currentShapes[e1]);
                int plsx =psubase.getP1().X + x;
                int plsy = psubase.getP1().Y + y ;
                int pediex = psubase.getP2().X + x;
                int pediey = psubase.getP2().Y + y ;

                switch (typ)
                {
                    case "NurEmrMaintain.LineShape":

                        g.DrawLine(new Pen(psubase.penColor, psubase.penwidth), new Point(plsx, plsy), new Point(pediex, pediey));

                        break;
                    case "NurEmrMaintain.RectangleShape":


                        // Min and Abs normalise the rectangle, so dragging in any direction gives
                        // a positive width and height.
                        g.DrawRectangle(new Pen(psubase.penColor, psubase.penwidth), Math.Min(plsx, pediex), Math.Min(plsy, pediey), Math.Abs(pediex - plsx), Math.Abs(pediey - plsy));
                      

                        break;
                    case "NurEmrMaintain.EllipseShape":

                        g.DrawEllipse(new Pen(psubase.penColor, psubase.penwidth), plsx, plsy, pediex - plsx, pediey - plsy);

                        break;
                    case "NurEmrMaintain.CircleShape":
                        // P1 is the centre and the distance to P2 is the radius. P1 (100,100) and
                        // P2 (130,140) give radius 50 and a 100 by 100 box at (50,50).
                        int radi = (int)Math.Pow(Math.Pow(pediex - plsx, 2) + Math.Pow(pediey - plsy, 2), 0.5);
                        g.DrawEllipse(new Pen(psubase.penColor, psubase.penwidth), plsx - radi, plsy - radi, 2 * radi, 2 * radi);

                        break;
                    default:
                        break;


                }
                // superDraw runs for every shape after the built-in drawing above.
                psubase.superDraw(g);
                if (!lineglist.Contains(psubase))
                {
                    lineglist.Add(psubase);
                }
            }
            // When a canvas control is selected, the property grid is set once, and ProperFlag
            // stops later paints from resetting it. For a container, its first child is shown
            // instead and that child's tree node is selected.
            if (this.conDesign1.currentControl != null)//选中可控制控件.2016/5/20
            {
                if (this.conDesign1.ProperFlag)
                {
                    return;
                }
                if (this.conDesign1.currentControl.Controls.Count > 0)
                {
                    this.propertyGrid1.SelectedObject = this.conDesign1.currentControl.Controls[0];
                    setSel(this.conDesign1.currentControl.Controls[0].Name);
                }
                else
                {
                    this.propertyGrid1.SelectedObject = this.conDesign1.currentControl;
                }
                this.conDesign1.ProperFlag = true;
            }
        }


        private void button1_Click(object sender, EventArgs e)
        {
        }

        #region 删除

        //fetch图片路径
        private string getpicture()
        {

            // Returns the chosen file's path, or "" on cancel or when opening fails. The file is
            // opened only to check that it can be read, then closed at once.
            Stream myStream;
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            string path = "";
            openFileDialog1.InitialDirectory = "c:\\";
            openFileDialog1.Filter = "txt files (*.txt)|*.txt|All files (*.*)|*.*";
            openFileDialog1.FilterIndex = 2;
            openFileDialog1.RestoreDirectory = true;

            try
            {
                if (openFileDialog1.ShowDialog() == DialogResult.OK)
                {

                    if ((myStream = openFileDialog1.OpenFile()) != null)
                    {
                        path = openFileDialog1.FileName;
                        myStream.Close();

                    }


                }
                return path;
            }

            catch
            {
                return "";
            }
        }
        private void button2_Click(object sender, EventArgs e)
        {
        }
        #endregion

        //设置画布尺寸
        private void CreatPaper()
        {
            // Resets the pending placement to the template's own name and text, then sizes the
            // canvas to one page width and PageNum page lengths. Two A4 pages give about 827 by
            // 2339.
            conDesign1.ConXmlNd = null;
            conDesign1.lbname = ItmName;
            conDesign1.lbtext = ItmText;
            conDesign1.ControlTyp = "B";
            lbnum++;
            float cHeight = cleng * PageNum ;
            conDesign1.Size = new Size((int)cwidth, (int)cHeight);
        }

        private void splitContainer1_SplitterMoved(object sender, SplitterEventArgs e)
        {
            SizeChange();
        }

        private void splitContainer1_SplitterMoving(object sender, SplitterCancelEventArgs e)
        {
            this.SizeChange();
        }


        private void SizeChange()
        {
        }


        private void tabPage2_Click(object sender, EventArgs e)
        {
        }

        private void tabPage2_PropertyChanged(TabPage page, TabPage.Property prop, object oldValue)
        {
        }

        private void cmbPaperTyp_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Printer sizes are integers, so the division drops any remainder: 2159 / 10 = 215.
            // Landscape swaps which printer value goes into length and which into width.
            if (LandFlag)
            {
                numleng.Value = PWidth[cmbPaperTyp.SelectedIndex] / 10;
                numWidth.Value = PHeight[cmbPaperTyp.SelectedIndex] / 10;
            }
            else
            {
                numleng.Value = PHeight[cmbPaperTyp.SelectedIndex] / 10;
                numWidth.Value = PWidth[cmbPaperTyp.SelectedIndex] / 10;
            }
            SetPaper();
            SizeChange();

        }

        private void button1_Click_1(object sender, EventArgs e)
        {

        }

        private void radland_CheckedChanged(object sender, EventArgs e)
        {
            // Switching orientation raises CheckedChanged on both radio buttons, and both set the
            // same LandFlag and reload the paper size, so the result does not depend on which
            // handler runs last.
            if (radland.Checked)
            {
                LandFlag = true;
            }
            else
            {
                LandFlag = false;
            }
            cmbPaperTyp_SelectedIndexChanged(sender, e);


        }

        private void radVer_CheckedChanged(object sender, EventArgs e)
        {
            if (radVer.Checked)
            {
                LandFlag = false;
            }
            else
            {
                LandFlag = true;
            }
            cmbPaperTyp_SelectedIndexChanged(sender, e);
        }

        /// <summary>
        /// 保存
        /// </summary>
        private void butSave_Click(object sender, EventArgs e)
        {
            
            // Passing 1 shows the success message after saving.
            this.SaveReport(1);

        }



        private void butPrint_Click(object sender, EventArgs e)
        {

        }



        private void propertyGrid1_Click(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Copies the focused field under the header/footer root as a node keyed "Window.Field",
        /// and stores an HFNOD element with name and text attributes, which inititree reads back.
        /// The number is the focused node's child count, so a leaf field gives HFNOD0.
        /// </summary>
        private void menuAddqtdata_Click(object sender, EventArgs e)
        {
            TabControl tbc = this.splitContainer1.Panel1.Controls[0] as TabControl;
            TreeControl tre = tbc.TabPages[2].Controls[0] as TreeControl;
            if (tre.FocusNode == null || (tre.FocusNode.Parent) == null)
            {
                return;
            }
            if (tre.FocusNode != null)
            {
                Node nd = new Node();
                nd.Key = tre.FocusNode.Parent.Key + "." + tre.FocusNode.Key;
                nd.Text = tre.FocusNode.Text;
                foreach (Node ndp in tre.Nodes)
                {
                    if (ndp.Key.ToString() == "HeadRoot")
                    {
                        ndp.Nodes.Add(nd);

                    }
                }
                if (xmldoc["Root"]["PageHeadFoot"] == null)
                {
                    XmlNode xhead = xmldoc.CreateElement("", "PageHeadFoot", "");
                    xmldoc["Root"].AppendChild(xhead);
                }
                XmlNode xitm = xmldoc.CreateElement("", "HFNOD" + tre.FocusNode.Nodes.Count.ToString(), "");
                XmlAttribute xitmatr = xmldoc.CreateAttribute("name");
                xitmatr.Value = nd.Key.ToString();
                xitm.Attributes.Append(xitmatr);
                xitmatr = xmldoc.CreateAttribute("text");
                xitmatr.Value = nd.Text;
                xitm.Attributes.Append(xitmatr);
                xmldoc["Root"]["PageHeadFoot"].AppendChild(xitm);
            }
        }

        /// <summary>
        /// 添加界面模版节点
        /// </summary>
        private void menuWintmp_Click(object sender, EventArgs e)
        {
            frmwindtmpdata frm = new frmwindtmpdata();
            frm.Location = new Point(0, 0);
            frm.codename = "WinTmp";
            frm.codetext = "界面模版";
            if (frm.ShowDialog() == DialogResult.OK)
            {
                // InsertWinItm adds the template named by WinItmName and WinItmText.
                this.InsertWinItm();
            }
        }
        /// <summary>
        /// 不显示设计器: 读入模版(ItmName), 加入选中的界面模版(WinItmName)后保存. frmMain 关联界面用
        /// </summary>
        public void LinkWinTmp()
        {
            // Loading walks the saved links through the same statics, so the choice is kept aside.
            string code = WinItmName, title = WinItmText;
            // Calling the Load handler directly builds the tree and loads ItmName's template
            // without the form being shown.
            frmdesignRep_Load(this, EventArgs.Empty);
            WinItmName = code;
            WinItmText = title;
            this.InsertWinItm();
            this.SaveReport(0);
        }
        /// <summary>
        /// 页签模版入库
        /// </summary>
        /// <param name="xmdoc"></param>
        private void CreatWinNod(XmlDocument xmdoc)
        {
            // Writes every tree root except SysData, HeadRoot and QtData as an entry Tmp0, Tmp1
            // and so on, in tree order, with WinCode and WinTitle. WinTmp is created on the first
            // pass even if no template follows.
            TabControl tbc = this.splitContainer1.Panel1.Controls[0] as TabControl;
            TreeControl tre = tbc.TabPages[2].Controls[0] as TreeControl;
            int tmpno = 0;
            foreach (Node nd in tre.Nodes)
            {
                if (xmdoc["Root"]["WinTmp"] == null)
                {
                    XmlNode xitm = xmdoc.CreateElement("", "WinTmp", "");
                    xmldoc["Root"].AppendChild(xitm);
                }
                if (nd.Key.ToString() == "QtData")
                {
                    continue;
                }
                string nsstr = "Tmp" + tmpno.ToString();
                if (nd.Key.ToString() == "SysData" || nd.Key.ToString() == "HeadRoot")
                {
                    continue;
                }
                tmpno++;
                XmlNode xtmon = xmdoc.CreateElement("", nsstr, "");
                XmlAttribute atr1 = xmdoc.CreateAttribute("WinCode");
                atr1.Value = nd.Key.ToString();
                xtmon.Attributes.Append(atr1);
                atr1 = xmdoc.CreateAttribute("WinTitle");
                atr1.Value = nd.Text;
                xtmon.Attributes.Append(atr1);
                xmdoc["Root"]["WinTmp"].AppendChild(xtmon);
            }

        }

        /// <summary>
        /// Restores HFNOD entries under the header/footer root, then re-adds each saved template
        /// through InsertWinItm, using the statics as its input. The last template whose fetch
        /// returns null is dropped from WinTmp.
        /// </summary>
        private void inititree(XmlNode winnod)
        {
            TabControl tbc = this.splitContainer1.Panel1.Controls[0] as TabControl;
            TreeControl tre = tbc.TabPages[2].Controls[0] as TreeControl;
            if (xmldoc["Root"]["PageHeadFoot"] != null)
            {
                foreach (XmlNode xn in xmldoc["Root"]["PageHeadFoot"].ChildNodes)
                {
                    if (xn.Name.IndexOf("HFNOD", 0) != -1)
                    {
                        Node nn1 = new Node();
                        nn1.Key = xn.Attributes["name"].Value;
                        nn1.Text = xn.Attributes["text"].Value;
                        nn1.Tooltip = xn.Attributes["name"].Value;
                        tre.Nodes[1].Nodes.Add(nn1);
                    }
                }
            }
            //插入模版节点
            XmlNode xnod = null;

            foreach (XmlNode xnd in winnod.ChildNodes)
            {
                WinItmName = xnd.Attributes["WinCode"].Value;
                WinItmText = xnd.Attributes["WinTitle"].Value;
                this.LinkEmrCode.Text = WinItmName;
                this.EmrCodeName.Text = WinItmText;
                string mainresult = GetTreeData(WinItmName, "NurEmr.NurEmrSub");
                if (mainresult == null)
                {
                    xnod = xnd;
                    continue;
                }
                this.InsertWinItm();
            }
            if (xnod != null)
            {
                winnod.RemoveChild(xnod);
            }
            try
            {
                // getlinkcode replies "Name^Code^Type", which fills the three link boxes. Any
                // exception here is swallowed.
                if (this.txtField.Text != "")
                {
                    string strWin = NurEmrMaintainDAO.getlinkcode(this.txtField.Text);
                    if (strWin != "")
                    {
                        string[] strs = strWin.Split('^');
                        this.EmrCodeName.Text = strs[0];
                        this.LinkEmrCode.Text = strs[1];
                        this.EmrCodeType.Text = strs[2];
                    }
                }
            }
            catch (Exception)
            { }
        }
        /// <summary>
        /// 取得树数据
        /// </summary>
        /// <param name="treename">模版关键字</param>
        /// <returns></returns>
        private string GetTreeData(string treename, string cls)
        {
            // Fetches a template's XML by key through DataComm.GetstreamData. Callers treat null
            // or "" as no template.
            string result = DataComm.GetstreamData(treename, "web.LANDARENNurEmrMainComm:GetKStream");
            return result;
        }

        /// <summary>
        /// 获取界面模板数据,插入节点
        /// </summary>
        private void InsertWinItm()
        {
            // A tree root with the same title as the new template is replaced: it is removed, and
            // MetaData Rel values that point at its key are moved to the new code, so Rel "OLD.F3"
            // becomes "NEW.F3". Every MetaData child needs a Rel. A root for the template is then
            // added and filled.
            TabControl tbc = this.splitContainer1.Panel1.Controls[0] as TabControl;
            TreeControl tre = tbc.TabPages[2].Controls[0] as TreeControl;
            XmlDocument xmdoc = new XmlDocument();

            if (WinItmName != "")
            {
                string oldkey = "";
                Node nod = null;
                foreach (Node nd in tre.Nodes)
                {
                    if (nd.Text == WinItmText)
                    {
                        oldkey = nd.Key.ToString();
                        nod = nd;
                    }
                }

                if (oldkey != "")
                {
                    tre.Nodes.Remove(nod);
                    foreach (XmlNode xnod in xmldoc["Root"]["MetaData"].ChildNodes)
                    {
                        string relation = xnod.Attributes["Rel"].Value;
                        string[] mltemp = relation.Split('.');
                        if (mltemp[0] == oldkey)
                        {
                            xnod.Attributes["Rel"].Value = WinItmName + "." + mltemp[1];
                        }
                    }

                }
                Node mosnod = new Node();
                mosnod.Key = WinItmName;
                mosnod.Text = WinItmText;
                tre.Nodes.Add(mosnod);
                string mainresult = GetTreeData(WinItmName, "NurEmr.NurEmrSub");
                if (mainresult != "" && mainresult != null)
                {
                    xmdoc.RemoveAll();
                    xmdoc.LoadXml(mainresult);
                    addControlTree(xmdoc, mosnod, tre);
                }

            }
        }
        /// <summary>
        /// For each visible MetaData field, a name without B also gets a title node keyed "B" + the
        /// name minus its first letter, so F3 gives B3. O, M and R fields are also registered in
        /// HashWinItm and get their sub-items. Every field then gets its own node; Title is
        /// required.
        /// </summary>
        private void addControlTree(XmlDocument windoc, Node nod, TreeControl treeControl1)
        {
            foreach (XmlNode xnd in windoc["Root"]["MetaData"].ChildNodes)
            {
                if (xnd.Attributes["hidden"] != null)
                {
                    string strhid = xnd.Attributes["hidden"].Value;
                    if (strhid == "Y")
                    {
                        continue;
                    }
                }
                XmlNode root = xmldoc["Root"]["InstanceData"];
                if (xnd.Name.IndexOf("B") == -1)
                {
                    Node bnod = new Node();
                    if (windoc["Root"][xnd.Name] != null && windoc["Root"][xnd.Name].Attributes["Head"] != null)
                    {
                        HeadStr = windoc["Root"][xnd.Name].Attributes["Head"].Value;
                    }
                    bnod.Text = xnd.Attributes["Title"].InnerText;
                    bnod.Key = "B" + xnd.Name.Substring(1);
                    bnod.Tooltip = "B" + xnd.Name.Substring(1);
                    nod.Nodes.Add(bnod);
                    if (xnd.Name.Substring(0, 1) == "O" || xnd.Name.Substring(0, 1) == "M" || xnd.Name.Substring(0, 1) == "R")
                    {
                        if (!HashWinItm.Contains(WinItmName + "." + xnd.Name))
                        {
                            HashWinItm.Add(WinItmName + "." + xnd.Name, xnd);
                        }
                        else
                        {
                            HashWinItm[WinItmName + "." + xnd.Name] = xnd;
                        }
                        insersubitmnod(bnod, xnd);
                    }
                }
                Node fieldnod = new Node();
                fieldnod.Text = xnd.Attributes["Title"].InnerText;
                fieldnod.Key = xnd.Name;
                fieldnod.Tooltip = xnd.Name;
                nod.Nodes.Add(fieldnod);


            }

        }
        //填充一对多数据
        private void insersubitmnod(Node pnod, XmlNode itmnod)
        {
            // Keys sub-items as field + "." + child name + position, so field M3 with two Itm
            // children gives M3.Itm0 and M3.Itm1. The field must have an Itms child.
            int subj = 0;
            foreach (XmlNode xnd in itmnod["Itms"].ChildNodes)
            {
                Node subnod = new Node();
                subnod.Text = xnd.InnerText;
                subnod.Key = itmnod.Name + "." + xnd.Name + subj.ToString();
                subnod.Tooltip = itmnod.Name + "." + xnd.Name + subj.ToString();
                pnod.Nodes.Add(subnod);
                subj++;
            }
        }



        private void conDesign1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                MessageBox.Show(selShapIndex.ToString());
            }
        }

        /// <summary>
        /// 添加页眉
        /// </summary>
        private void buthead_Click(object sender, EventArgs e)
        {
            // Header, footer and page-number buttons differ only in the name prefix. The generated
            // name is both the control name and the PageHeadFoot element name.
            this.getId();
            string lbname = "PageHead" + ID.ToString(), lbtext = "PageHead" + ID.ToString();
            this.CreatePageheadfoot(lbname, lbtext);
            lbnum++;

        }

        /// <summary>
        /// 添加页脚
        /// </summary>
        private void butfoot_Click(object sender, EventArgs e)
        {
            this.getId();
            string lbname = "PageFoot" + ID.ToString(), lbtext = "PageFoot" + ID.ToString();
            this.CreatePageheadfoot(lbname, lbtext);
            lbnum++;
        }

        /// <summary>
        /// 添加页码
        /// </summary>
        private void butpageno_Click(object sender, EventArgs e)
        {
            this.getId();
            string lbname = "PageNo" + ID.ToString(), lbtext = "页码" + ID.ToString();
            this.CreatePageheadfoot(lbname, lbtext);
            lbnum++;
        }
        /// <summary>
        /// 添加页眉/页脚/页码.2016/2/15
        /// </summary>
        private void CreatePageheadfoot(string lbname, string lbtext)
        {
            // Arms the canvas like the other add buttons and adds an empty element named lbname to
            // PageHeadFoot at once, before the control is placed.
            this.conDesign1.Cursor = Cursors.Cross;
            conDesign1.ConXmlNd = null;
            conDesign1.lbname = lbname;
            conDesign1.lbtext = lbtext;
            conDesign1.ControlTyp = "B";
            if (xmldoc["Root"]["PageHeadFoot"] == null)
            {
                XmlNode xroot = xmldoc.CreateElement("", "PageHeadFoot", "");
                xmldoc["Root"].AppendChild(xroot);
            }
            XmlNode itm = xmldoc.CreateElement("", lbname, "");
            xmldoc["Root"]["PageHeadFoot"].AppendChild(itm);
        }
        /// <summary>
        /// 加页
        /// </summary>
        private void btnaddpage_Click(object sender, EventArgs e)
        {
            // The page count goes up first, so CreatPaper sizes the canvas for the new count.
            this.PageNum++;
            this.CreatPaper();
        }


        private void conDesign1_Scroll(object sender, ScrollEventArgs e)
        {
        }
        #region 界面设置
        private void tabControl1_SelectionChanged(TabControl sender, TabPage oldPage, TabPage newPage)//页面切换记得设置尺寸
        {
            // Switching away from the settings page (index 1) applies its values: SetPaper
            // recomputes the sizes, the grid counts are read from rown and coln, and the canvas
            // repaints.
            if (tabControl1.SelectedIndex == 1)
            {
                return;
            }
            SetPaper();
            Rown = System.Convert.ToInt32(rown.Value.ToString());
            Coln = System.Convert.ToInt32(coln.Value.ToString());
            this.conDesign1.Refresh();
        }
        #endregion

        #region Setup alignment
        /// <summary>
        /// Removes a header entry from the tree and its HFNOD element, then removes WinTmp entries
        /// whose WinCode equals the node key, and drops the tree root only if one was removed.
        /// PageHeadFoot and WinTmp must exist.
        /// </summary>
        private void menudel_Click(object sender, EventArgs e)
        {
            TabControl tbc = this.splitContainer1.Panel1.Controls[0] as TabControl;
            TreeControl tre = tbc.TabPages[2].Controls[0] as TreeControl;
            Node nclsn = tre.SelectedNode;
            if (nclsn != null)
            {
                if (nclsn.Parent != null && nclsn.Parent.Key.ToString() == "HeadRoot")
                {
                    nclsn.Parent.Nodes.Remove(nclsn);
                    foreach (XmlNode xnod in xmldoc["Root"]["PageHeadFoot"].ChildNodes)
                    {
                        if (xnod.Name.IndexOf("HFNOD", 0) != -1)
                        {
                            if (nclsn.Key.ToString() == xnod.Attributes["name"].Value)
                            {
                                xmldoc["Root"]["PageHeadFoot"].RemoveChild(xnod);
                            }
                        }

                    }
                }
                {//删除模版节点
                    bool removed = false;
                    foreach (XmlNode xnod in xmldoc["Root"]["WinTmp"].ChildNodes)
                    {
                        if (xnod.Attributes["WinCode"].Value == nclsn.Key.ToString())
                        {
                            xmldoc["Root"]["WinTmp"].RemoveChild(xnod);
                            removed = true;
                        }
                    }
                    if (removed)
                    {
                        tre.Nodes.Remove(nclsn);
                    }
                }

            }
        }
        #endregion

        #region addmodularLabeltimecontroller

        private void btnHand_ClientSizeChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 添加标签
        /// </summary>
        private void butLabel_Click(object sender, EventArgs e)
        {
            // The label gets the same value, Label + the next ID, as both its name and its text.
            this.getId();
            this.conDesign1.Cursor = Cursors.Cross;
            conDesign1.ConXmlNd = null;
            conDesign1.lbname = "Label" + ID.ToString();
            conDesign1.lbtext = "Label" + ID.ToString();
            conDesign1.ControlTyp = "B";
            lbnum++;
        }

        /// <summary>
        /// 添加picture
        /// </summary>
        private void butimage_Click(object sender, EventArgs e)
        {
            // The image path is asked for first, and a cancelled dialog leaves it empty. J names
            // mark images, which SaveReport mirrors into PageHeadFoot.
            this.conDesign1.imagpath = getpicture();
            conDesign1.Cursor = Cursors.Cross;
            conDesign1.ConXmlNd = null;
            this.getId();
            conDesign1.lbname = "J" + ID.ToString();
            conDesign1.lbtext = "Image" + ID.ToString();
            conDesign1.ControlTyp = "J";
            lbnum++;
        }
        #endregion
        private void splitContainer1_Panel2_Paint(object sender, PaintEventArgs e)
        {
           
        }

        /// <summary>
        /// 减页
        /// </summary>
        private void butDelPage_Click(object sender, EventArgs e)
        {
            // At least one page is kept.
            if (this.PageNum == 1)
            {
                return;
            }
            this.PageNum--;
            this.CreatPaper();
        }

        private void butSetTitle_Click(object sender, EventArgs e)
        {
            // The dialog gets xmldoc itself, so its edits go into the live document. Afterwards
            // THEAD, if present, is kept in XHEAD so SaveReport can append it again after
            // clearing.
            frmSetPrintTitle frm = new frmSetPrintTitle();
            frm.xmlprndoc = this.xmldoc;
            frm.PrnCode = this.KCode;
            frm.ShowDialog();
            if (xmldoc["Root"]["THEAD"] != null)
            {
                XHEAD = xmldoc["Root"]["THEAD"];
            }
        }

        private void frmdesignRep_KeyDown(object sender, KeyEventArgs e)
        {
            // SelFlag is true only when Control is the sole modifier, because CompareTo returns 0
            // only for equal values. Ctrl together with Shift does not count.
            conDesign1.SelFlag = false;
            if (e.Modifiers.CompareTo(Keys.Control) == 0)
            {
                conDesign1.SelFlag = true;
            }
        }

        private void conDesign1_KeyDown_1(object sender, KeyEventArgs e)
        {
            conDesign1.SelFlag = false;
            if (e.Modifiers.CompareTo(Keys.Control) == 0)
            {
                conDesign1.SelFlag = true;
            }
        }

        /// <summary>
        ///listselectnode
        /// </summary>
        /// <param name="cname"></param>
        private void setSel(string cname)
        {
            // Looks up the Rel of the control's MetaData entry and walks the whole tree for a node
            // whose parent key + "." + key equals it, then selects that node in red. Controls
            // without a MetaData entry change nothing.
            TabControl tbc = this.splitContainer1.Panel1.Controls[0] as TabControl;
            TreeControl tre = tbc.TabPages[2].Controls[0] as TreeControl;
            string rel = "";
            if (xmldoc["Root"]["MetaData"][cname] != null)
            {
                rel = xmldoc["Root"]["MetaData"][cname].Attributes["Rel"].Value;
            }
            else
            {
                return;
            }
            foreach (Node nod in tre.Nodes)
            {
                seltreenod(nod, rel, tre);
            }
        }

        /// <summary>
        /// listsubnode
        /// </summary>
        /// <param name="nod"></param>
        /// <param name="cname"></param>
        private void seltreenod(Node nod, string cname, TreeControl tree1)
        {
            string sstr = "";
            foreach (Node xnod in nod.Nodes)
            {
                // The return ends only this level. Outer calls keep scanning, so a later match
                // elsewhere can replace the selection.
                sstr = nod.Key + "." + xnod.Key;
                if (sstr == cname)
                {
                    tree1.SelectedNode = xnod;
                    tree1.SelectedForeColor = Color.Red;
                    return;
                }
                if (xnod.Nodes.Count > 0)
                {
                    seltreenod(xnod, cname, tree1);
                }
            }
        }

        private void openFileDialog1_FileOk(object sender, CancelEventArgs e)
        {

        }

        private void panel1_Paint(object sender, PaintEventArgs e)
        {

        }



        private void radRecord_CheckedChanged(object sender, EventArgs e)
        {
            // Choosing the record source fills in the method name, enables the class and method
            // fields, and switches the usage to the table source.
            RadioButton rb = (RadioButton)sender;
            if (rb.Checked)
            {
                txtMth.Text = "GetCareRecComm";
                combClass.Enabled = true;
                this.txtCls.Enabled = true;
                txtMth.Enabled = true;
                radxml.Checked = false;
                radqt.Checked = true;
            }
        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            string selectstr = combClass.SelectedItem.ToString();
            txtCls.Text = selectstr;

        }

        private void radioButton1_CheckedChanged(object sender, EventArgs e)
        {
            // "None" clears and disables the class and method fields and switches the usage back
            // to the template source.
            RadioButton rb = (RadioButton)sender;
            if (rb.Checked)
            {
                txtMth.Text = "";
                txtMth.Enabled = false;
                txtCls.Text = "";
                this.txtCls.Enabled = false;
                combClass.Enabled = false;
                radxml.Checked = true;
                radqt.Checked = false;
            }
        }

        private void radmeth_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rb = (RadioButton)sender;
            if (rb.Checked)
            {
                // The method source needs its class and method (getmethData), so they stay editable.
                txtMth.Text = "";
                txtMth.Enabled = true;
                txtCls.Text = "";
                this.txtCls.Enabled = true;
                combClass.Enabled = true;
            }
        }

        private void radxml_CheckedChanged(object sender, EventArgs e)
        {
            // The template source clears and disables the class and method fields and unchecks the
            // record source.
            RadioButton rb = (RadioButton)sender;
            if (rb.Checked)
            {
                txtMth.Text = "";
                txtMth.Enabled = false;
                txtCls.Text = "";
                this.txtCls.Enabled = false;
                combClass.Enabled = false;
                radRecord.Checked = false;
            }
        }

        private void groupBox3_Enter(object sender, EventArgs e)
        {

        }

        private void coln_ValueChanged(object sender, EventArgs e)
        {

        }

        private void btnlink_Click(object sender, EventArgs e)
        {
            // All four fields are required. The link is sent as
            // Code|..^PrintCode|..^typ|..^Name|.. pairs, and only a "0" reply is confirmed; any
            // other reply shows nothing.
            if (this.EmrCodeName.Text == "")
            {
                MessageBox.Show("界面模板名称不能为空！");
                return;
            }
            if (this.LinkEmrCode.Text == "")
            {
                MessageBox.Show("界面模板关键字不能为空！");
                return;
            }
            if (this.EmrCodeType.Text == "")
            {
                MessageBox.Show("界面模板类型不能为空！");
                return;
            }
            if (this.txtField.Text == "")
            {
                MessageBox.Show("打印模板不能为空！");
                return;
            }
            string entstr = "Code|" + this.LinkEmrCode.Text + "^PrintCode|" + this.txtField.Text + "^typ|" + this.EmrCodeType.Text + "^Name|" + this.EmrCodeName.Text;
            string result=NurEmrMaintainDAO.SaveLink(entstr, "");
            if (result == "0")
            {
                MessageBox.Show("关联成功！");
            }

        }

        private void butlink_Click(object sender, EventArgs e)
        {
            // After OK, the link boxes are filled from the static LinkWinItmName and
            // LinkWinItmText.
            frmjmcode frm = new frmjmcode();
            frm.Location = new Point(0, 0);
            frm.codename = "WinTmp";
            frm.codetext = "界面模版";
            if (frm.ShowDialog() == DialogResult.OK)
            {
                this.LinkEmrCode.Text= LinkWinItmName;
                this.EmrCodeName.Text= LinkWinItmText;
            }
        }



        private void butPrint_Click_1(object sender, EventArgs e)
        {

        }

        private void btnMoreColor_Click_1(object sender, EventArgs e)
        {

        }

        private void butSave_Click_1(object sender, EventArgs e)
        {

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmdesignRep));
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.tabControl1 = new Crownwood.DotNetMagic.Controls.TabControl();
            this.tabPage1 = new Crownwood.DotNetMagic.Controls.TabPage();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnClear = new System.Windows.Forms.Button();
            this.butSetTitle = new System.Windows.Forms.Button();
            this.butDelPage = new System.Windows.Forms.Button();
            this.butpageno = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.White = new System.Windows.Forms.Button();
            this.Blue = new System.Windows.Forms.Button();
            this.Green = new System.Windows.Forms.Button();
            this.Yellow = new System.Windows.Forms.Button();
            this.Black = new System.Windows.Forms.Button();
            this.Magente = new System.Windows.Forms.Button();
            this.Red = new System.Windows.Forms.Button();
            this.Cyan = new System.Windows.Forms.Button();
            this.btnMoreColor = new System.Windows.Forms.Button();
            this.picCurrentColor = new System.Windows.Forms.PictureBox();
            this.buthead = new System.Windows.Forms.Button();
            this.butSave = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.picLineWidth = new System.Windows.Forms.PictureBox();
            this.tbarLineWidth = new System.Windows.Forms.TrackBar();
            this.txtLineWidth = new System.Windows.Forms.TextBox();
            this.butLabel = new System.Windows.Forms.Button();
            this.btnCircle = new System.Windows.Forms.Button();
            this.butfoot = new System.Windows.Forms.Button();
            this.btnEllipse = new System.Windows.Forms.Button();
            this.butimage = new System.Windows.Forms.Button();
            this.btnDeleteLine = new System.Windows.Forms.Button();
            this.butPrint = new System.Windows.Forms.Button();
            this.btnLine = new System.Windows.Forms.Button();
            this.btnRectangle = new System.Windows.Forms.Button();
            this.btnAddPage = new System.Windows.Forms.Button();
            this.btnHand = new System.Windows.Forms.Button();
            this.conDesign1 = new DesignForm.ConDesign();
            this.tabPage2 = new Crownwood.DotNetMagic.Controls.TabPage();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.butlink = new System.Windows.Forms.Button();
            this.label20 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.EmrCodeName = new System.Windows.Forms.TextBox();
            this.label18 = new System.Windows.Forms.Label();
            this.EmrCodeType = new System.Windows.Forms.ComboBox();
            this.btnlink = new System.Windows.Forms.Button();
            this.LinkEmrCode = new System.Windows.Forms.TextBox();
            this.label17 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.coln = new System.Windows.Forms.NumericUpDown();
            this.rown = new System.Windows.Forms.NumericUpDown();
            this.label15 = new System.Windows.Forms.Label();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.radVer = new System.Windows.Forms.RadioButton();
            this.radland = new System.Windows.Forms.RadioButton();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.numtop = new System.Windows.Forms.NumericUpDown();
            this.numbottom = new System.Windows.Forms.NumericUpDown();
            this.numright = new System.Windows.Forms.NumericUpDown();
            this.numleft = new System.Windows.Forms.NumericUpDown();
            this.label10 = new System.Windows.Forms.Label();
            this.checkXu = new System.Windows.Forms.CheckBox();
            this.txtField = new System.Windows.Forms.TextBox();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.label13 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.combClass = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.txtparrm = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txtMth = new System.Windows.Forms.TextBox();
            this.txtCls = new System.Windows.Forms.TextBox();
            this.radmeth = new System.Windows.Forms.RadioButton();
            this.radRecord = new System.Windows.Forms.RadioButton();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.radqt = new System.Windows.Forms.RadioButton();
            this.radxml = new System.Windows.Forms.RadioButton();
            this.checkPrn = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.lab2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cmbPaperTyp = new System.Windows.Forms.ComboBox();
            this.numleng = new System.Windows.Forms.NumericUpDown();
            this.numWidth = new System.Windows.Forms.NumericUpDown();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuWintmp = new System.Windows.Forms.ToolStripMenuItem();
            this.menupagefoothead = new System.Windows.Forms.ToolStripMenuItem();
            this.menudel = new System.Windows.Forms.ToolStripMenuItem();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picCurrentColor)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picLineWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbarLineWidth)).BeginInit();
            this.tabPage2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.coln)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rown)).BeginInit();
            this.groupBox4.SuspendLayout();
            this.groupBox5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numtop)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numbottom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numright)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numleft)).BeginInit();
            this.groupBox7.SuspendLayout();
            this.groupBox6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numleng)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numWidth)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.Filter = "CAD|*.CAD|ALL|*.*";
            this.openFileDialog1.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialog1_FileOk);
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.Filter = "CAD|*.CAD|ALL|*.*";
            // 
            // tabControl1
            // 
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.OfficeDockSides = false;
            this.tabControl1.PositionTop = true;
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.ShowDropSelect = false;
            this.tabControl1.Size = new System.Drawing.Size(764, 588);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.TabPages.AddRange(new Crownwood.DotNetMagic.Controls.TabPage[] {
            this.tabPage1,
            this.tabPage2});
            this.tabControl1.TextTips = true;
            this.tabControl1.SelectionChanged += new Crownwood.DotNetMagic.Controls.SelectTabHandler(this.tabControl1_SelectionChanged);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.splitContainer1);
            this.tabPage1.InactiveBackColor = System.Drawing.Color.Empty;
            this.tabPage1.InactiveTextBackColor = System.Drawing.Color.Empty;
            this.tabPage1.InactiveTextColor = System.Drawing.Color.Empty;
            this.tabPage1.Location = new System.Drawing.Point(1, 24);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.SelectBackColor = System.Drawing.Color.Empty;
            this.tabPage1.SelectTextBackColor = System.Drawing.Color.Empty;
            this.tabPage1.SelectTextColor = System.Drawing.Color.Empty;
            this.tabPage1.Size = new System.Drawing.Size(762, 563);
            this.tabPage1.TabIndex = 4;
            this.tabPage1.Title = "页面设计";
            this.tabPage1.ToolTip = "Page";
            // 
            // splitContainer1
            // 
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.propertyGrid1);
            this.splitContainer1.Panel1.Controls.Add(this.panel1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.AutoScroll = true;
            this.splitContainer1.Panel2.Controls.Add(this.conDesign1);
            this.splitContainer1.Panel2.Paint += new System.Windows.Forms.PaintEventHandler(this.splitContainer1_Panel2_Paint);
            this.splitContainer1.Panel2MinSize = 10;
            this.splitContainer1.Size = new System.Drawing.Size(762, 563);
            this.splitContainer1.SplitterDistance = 90;
            this.splitContainer1.SplitterWidth = 2;
            this.splitContainer1.TabIndex = 2;
            this.splitContainer1.TabStop = false;
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.Location = new System.Drawing.Point(144, 258);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.Size = new System.Drawing.Size(66, 82);
            this.propertyGrid1.TabIndex = 80;
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.Controls.Add(this.btnClear);
            this.panel1.Controls.Add(this.butSetTitle);
            this.panel1.Controls.Add(this.butDelPage);
            this.panel1.Controls.Add(this.butpageno);
            this.panel1.Controls.Add(this.groupBox2);
            this.panel1.Controls.Add(this.buthead);
            this.panel1.Controls.Add(this.butSave);
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Controls.Add(this.butLabel);
            this.panel1.Controls.Add(this.btnCircle);
            this.panel1.Controls.Add(this.butfoot);
            this.panel1.Controls.Add(this.btnEllipse);
            this.panel1.Controls.Add(this.butimage);
            this.panel1.Controls.Add(this.btnDeleteLine);
            this.panel1.Controls.Add(this.butPrint);
            this.panel1.Controls.Add(this.btnLine);
            this.panel1.Controls.Add(this.btnRectangle);
            this.panel1.Controls.Add(this.btnAddPage);
            this.panel1.Controls.Add(this.btnHand);
            this.panel1.Location = new System.Drawing.Point(1, 2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(85, 552);
            this.panel1.TabIndex = 61;
            this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(2, 3);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(38, 23);
            this.btnClear.TabIndex = 65;
            this.btnClear.Text = "清空";
            this.btnClear.UseVisualStyleBackColor = true;
            // 
            // butSetTitle
            // 
            this.butSetTitle.Font = new System.Drawing.Font("微软雅黑", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((byte)(134)));
            this.butSetTitle.Location = new System.Drawing.Point(2, 124);
            this.butSetTitle.Name = "butSetTitle";
            this.butSetTitle.Size = new System.Drawing.Size(38, 24);
            this.butSetTitle.TabIndex = 78;
            this.butSetTitle.Text = "设置";
            this.butSetTitle.UseVisualStyleBackColor = true;
            // 
            // butDelPage
            // 
            this.butDelPage.BackColor = System.Drawing.Color.SkyBlue;
            this.butDelPage.Location = new System.Drawing.Point(2, 33);
            this.butDelPage.Name = "butDelPage";
            this.butDelPage.Size = new System.Drawing.Size(38, 23);
            this.butDelPage.TabIndex = 77;
            this.butDelPage.Text = "减页";
            this.butDelPage.UseVisualStyleBackColor = false;
            this.butDelPage.Click += new System.EventHandler(this.butDelPage_Click);
            // 
            // butpageno
            // 
            this.butpageno.BackColor = System.Drawing.Color.LightSkyBlue;
            this.butpageno.Location = new System.Drawing.Point(41, 153);
            this.butpageno.Name = "butpageno";
            this.butpageno.Size = new System.Drawing.Size(38, 25);
            this.butpageno.TabIndex = 76;
            this.butpageno.Text = "页码";
            this.butpageno.UseVisualStyleBackColor = false;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.White);
            this.groupBox2.Controls.Add(this.Blue);
            this.groupBox2.Controls.Add(this.Green);
            this.groupBox2.Controls.Add(this.Yellow);
            this.groupBox2.Controls.Add(this.Black);
            this.groupBox2.Controls.Add(this.Magente);
            this.groupBox2.Controls.Add(this.Red);
            this.groupBox2.Controls.Add(this.Cyan);
            this.groupBox2.Controls.Add(this.btnMoreColor);
            this.groupBox2.Controls.Add(this.picCurrentColor);
            this.groupBox2.Location = new System.Drawing.Point(4, 245);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(74, 131);
            this.groupBox2.TabIndex = 69;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "颜色";
            // 
            // White
            // 
            this.White.BackColor = System.Drawing.Color.White;
            this.White.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.White.Location = new System.Drawing.Point(39, 38);
            this.White.Name = "White";
            this.White.Size = new System.Drawing.Size(20, 27);
            this.White.TabIndex = 2;
            this.White.UseVisualStyleBackColor = false;
            // 
            // Blue
            // 
            this.Blue.BackColor = System.Drawing.Color.Blue;
            this.Blue.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Blue.Location = new System.Drawing.Point(21, 88);
            this.Blue.Name = "Blue";
            this.Blue.Size = new System.Drawing.Size(20, 27);
            this.Blue.TabIndex = 2;
            this.Blue.UseVisualStyleBackColor = false;
            // 
            // Green
            // 
            this.Green.BackColor = System.Drawing.Color.Green;
            this.Green.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Green.Location = new System.Drawing.Point(21, 62);
            this.Green.Name = "Green";
            this.Green.Size = new System.Drawing.Size(20, 27);
            this.Green.TabIndex = 2;
            this.Green.UseVisualStyleBackColor = false;
            // 
            // Yellow
            // 
            this.Yellow.BackColor = System.Drawing.Color.Yellow;
            this.Yellow.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Yellow.Location = new System.Drawing.Point(2, 88);
            this.Yellow.Name = "Yellow";
            this.Yellow.Size = new System.Drawing.Size(20, 27);
            this.Yellow.TabIndex = 2;
            this.Yellow.UseVisualStyleBackColor = false;
            // 
            // Black
            // 
            this.Black.BackColor = System.Drawing.Color.Black;
            this.Black.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Black.Location = new System.Drawing.Point(39, 62);
            this.Black.Name = "Black";
            this.Black.Size = new System.Drawing.Size(20, 27);
            this.Black.TabIndex = 2;
            this.Black.UseVisualStyleBackColor = false;
            // 
            // Magente
            // 
            this.Magente.BackColor = System.Drawing.Color.Magenta;
            this.Magente.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Magente.Location = new System.Drawing.Point(2, 62);
            this.Magente.Name = "Magente";
            this.Magente.Size = new System.Drawing.Size(20, 27);
            this.Magente.TabIndex = 2;
            this.Magente.UseVisualStyleBackColor = false;
            // 
            // Red
            // 
            this.Red.BackColor = System.Drawing.Color.Red;
            this.Red.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Red.Location = new System.Drawing.Point(21, 38);
            this.Red.Name = "Red";
            this.Red.Size = new System.Drawing.Size(20, 27);
            this.Red.TabIndex = 2;
            this.Red.UseVisualStyleBackColor = false;
            // 
            // Cyan
            // 
            this.Cyan.BackColor = System.Drawing.Color.Cyan;
            this.Cyan.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Cyan.Location = new System.Drawing.Point(2, 38);
            this.Cyan.Name = "Cyan";
            this.Cyan.Size = new System.Drawing.Size(20, 27);
            this.Cyan.TabIndex = 2;
            this.Cyan.UseVisualStyleBackColor = false;
            // 
            // btnMoreColor
            // 
            this.btnMoreColor.BackColor = System.Drawing.Color.Transparent;
            this.btnMoreColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMoreColor.Location = new System.Drawing.Point(39, 88);
            this.btnMoreColor.Name = "btnMoreColor";
            this.btnMoreColor.Size = new System.Drawing.Size(20, 27);
            this.btnMoreColor.TabIndex = 2;
            this.btnMoreColor.Text = ">>";
            this.btnMoreColor.UseVisualStyleBackColor = false;
            this.btnMoreColor.Click += new System.EventHandler(this.btnMoreColor_Click_1);
            // 
            // picCurrentColor
            // 
            this.picCurrentColor.Location = new System.Drawing.Point(37, 10);
            this.picCurrentColor.Name = "picCurrentColor";
            this.picCurrentColor.Size = new System.Drawing.Size(20, 22);
            this.picCurrentColor.TabIndex = 0;
            this.picCurrentColor.TabStop = false;
            // 
            // buthead
            // 
            this.buthead.BackColor = System.Drawing.Color.SkyBlue;
            this.buthead.Location = new System.Drawing.Point(41, 124);
            this.buthead.Name = "buthead";
            this.buthead.Size = new System.Drawing.Size(38, 24);
            this.buthead.TabIndex = 74;
            this.buthead.Text = "页眉";
            this.buthead.UseVisualStyleBackColor = false;
            // 
            // butSave
            // 
            this.butSave.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(0)))));
            this.butSave.Location = new System.Drawing.Point(41, 214);
            this.butSave.Name = "butSave";
            this.butSave.Size = new System.Drawing.Size(38, 24);
            this.butSave.TabIndex = 72;
            this.butSave.Text = "保存";
            this.butSave.UseVisualStyleBackColor = false;
            this.butSave.Click += new System.EventHandler(this.butSave_Click_1);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.picLineWidth);
            this.groupBox1.Controls.Add(this.tbarLineWidth);
            this.groupBox1.Controls.Add(this.txtLineWidth);
            this.groupBox1.Location = new System.Drawing.Point(4, 382);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(74, 108);
            this.groupBox1.TabIndex = 68;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "线宽";
            // 
            // picLineWidth
            // 
            this.picLineWidth.Location = new System.Drawing.Point(3, 50);
            this.picLineWidth.Name = "picLineWidth";
            this.picLineWidth.Size = new System.Drawing.Size(65, 29);
            this.picLineWidth.TabIndex = 2;
            this.picLineWidth.TabStop = false;
            // 
            // tbarLineWidth
            // 
            this.tbarLineWidth.Location = new System.Drawing.Point(22, 22);
            this.tbarLineWidth.Maximum = 30;
            this.tbarLineWidth.Name = "tbarLineWidth";
            this.tbarLineWidth.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.tbarLineWidth.Size = new System.Drawing.Size(46, 45);
            this.tbarLineWidth.TabIndex = 1;
            // 
            // txtLineWidth
            // 
            this.txtLineWidth.Location = new System.Drawing.Point(3, 22);
            this.txtLineWidth.Name = "txtLineWidth";
            this.txtLineWidth.ReadOnly = true;
            this.txtLineWidth.Size = new System.Drawing.Size(20, 23);
            this.txtLineWidth.TabIndex = 0;
            this.txtLineWidth.Text = "1";
            // 
            // butLabel
            // 
            this.butLabel.BackColor = System.Drawing.Color.SkyBlue;
            this.butLabel.Location = new System.Drawing.Point(41, 184);
            this.butLabel.Name = "butLabel";
            this.butLabel.Size = new System.Drawing.Size(38, 24);
            this.butLabel.TabIndex = 70;
            this.butLabel.Text = "标签";
            this.butLabel.UseVisualStyleBackColor = false;
            // 
            // btnCircle
            // 
            this.btnCircle.Location = new System.Drawing.Point(2, 94);
            this.btnCircle.Name = "btnCircle";
            this.btnCircle.Size = new System.Drawing.Size(38, 23);
            this.btnCircle.TabIndex = 60;
            this.btnCircle.Text = "圆形";
            this.btnCircle.UseVisualStyleBackColor = true;
            // 
            // butfoot
            // 
            this.butfoot.Location = new System.Drawing.Point(2, 154);
            this.butfoot.Name = "butfoot";
            this.butfoot.Size = new System.Drawing.Size(38, 24);
            this.butfoot.TabIndex = 75;
            this.butfoot.Text = "页脚";
            this.butfoot.UseVisualStyleBackColor = true;
            // 
            // btnEllipse
            // 
            this.btnEllipse.Location = new System.Drawing.Point(2, 64);
            this.btnEllipse.Name = "btnEllipse";
            this.btnEllipse.Size = new System.Drawing.Size(38, 23);
            this.btnEllipse.TabIndex = 62;
            this.btnEllipse.Text = "椭圆";
            this.btnEllipse.UseVisualStyleBackColor = true;
            // 
            // butimage
            // 
            this.butimage.BackColor = System.Drawing.Color.CornflowerBlue;
            this.butimage.Location = new System.Drawing.Point(2, 184);
            this.butimage.Name = "butimage";
            this.butimage.Size = new System.Drawing.Size(38, 24);
            this.butimage.TabIndex = 71;
            this.butimage.Text = "图片";
            this.butimage.UseVisualStyleBackColor = false;
            // 
            // btnDeleteLine
            // 
            this.btnDeleteLine.BackColor = System.Drawing.Color.SkyBlue;
            this.btnDeleteLine.Font = new System.Drawing.Font("微软雅黑", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((byte)(134)));
            this.btnDeleteLine.Location = new System.Drawing.Point(41, 94);
            this.btnDeleteLine.Name = "btnDeleteLine";
            this.btnDeleteLine.Size = new System.Drawing.Size(38, 23);
            this.btnDeleteLine.TabIndex = 66;
            this.btnDeleteLine.Text = "删除(线)";
            this.btnDeleteLine.UseVisualStyleBackColor = false;
            // 
            // butPrint
            // 
            this.butPrint.Location = new System.Drawing.Point(2, 214);
            this.butPrint.Name = "butPrint";
            this.butPrint.Size = new System.Drawing.Size(38, 24);
            this.butPrint.TabIndex = 73;
            this.butPrint.Text = "打印";
            this.butPrint.UseVisualStyleBackColor = true;
            this.butPrint.Click += new System.EventHandler(this.butPrint_Click_1);
            // 
            // btnLine
            // 
            this.btnLine.BackColor = System.Drawing.Color.SkyBlue;
            this.btnLine.Location = new System.Drawing.Point(41, 65);
            this.btnLine.Name = "btnLine";
            this.btnLine.Size = new System.Drawing.Size(38, 22);
            this.btnLine.TabIndex = 63;
            this.btnLine.Text = "直线";
            this.btnLine.UseVisualStyleBackColor = false;
            // 
            // btnRectangle
            // 
            this.btnRectangle.BackColor = System.Drawing.Color.SkyBlue;
            this.btnRectangle.Location = new System.Drawing.Point(41, 3);
            this.btnRectangle.Name = "btnRectangle";
            this.btnRectangle.Size = new System.Drawing.Size(38, 23);
            this.btnRectangle.TabIndex = 64;
            this.btnRectangle.Text = "矩形";
            this.btnRectangle.UseVisualStyleBackColor = false;
            // 
            // btnAddPage
            // 
            this.btnAddPage.BackColor = System.Drawing.Color.SkyBlue;
            this.btnAddPage.Location = new System.Drawing.Point(41, 33);
            this.btnAddPage.Name = "btnAddPage";
            this.btnAddPage.Size = new System.Drawing.Size(38, 23);
            this.btnAddPage.TabIndex = 67;
            this.btnAddPage.Text = "加页";
            this.btnAddPage.UseVisualStyleBackColor = false;
            // 
            // btnHand
            // 
            this.btnHand.Location = new System.Drawing.Point(4, 94);
            this.btnHand.Name = "btnHand";
            this.btnHand.Size = new System.Drawing.Size(36, 23);
            this.btnHand.TabIndex = 61;
            this.btnHand.Text = "变换";
            this.btnHand.UseVisualStyleBackColor = true;
            this.btnHand.Visible = false;
            // 
            // conDesign1
            // 
            this.conDesign1.AutoScroll = true;
            this.conDesign1.AutoScrollMinSize = new System.Drawing.Size(200, 200);
            this.conDesign1.BackColor = System.Drawing.SystemColors.Window;
            this.conDesign1.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.conDesign1.Location = new System.Drawing.Point(4, 3);
            this.conDesign1.Margin = new System.Windows.Forms.Padding(4);
            this.conDesign1.Name = "conDesign1";
            this.conDesign1.Size = new System.Drawing.Size(653, 561);
            this.conDesign1.TabIndex = 1;
            this.conDesign1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.conDesign1_KeyDown_1);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.groupBox3);
            this.tabPage2.InactiveBackColor = System.Drawing.Color.Empty;
            this.tabPage2.InactiveTextBackColor = System.Drawing.Color.Empty;
            this.tabPage2.InactiveTextColor = System.Drawing.Color.Empty;
            this.tabPage2.Location = new System.Drawing.Point(1, 24);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.SelectBackColor = System.Drawing.Color.Empty;
            this.tabPage2.Selected = false;
            this.tabPage2.SelectTextBackColor = System.Drawing.Color.Empty;
            this.tabPage2.SelectTextColor = System.Drawing.Color.Empty;
            this.tabPage2.Size = new System.Drawing.Size(762, 563);
            this.tabPage2.TabIndex = 5;
            this.tabPage2.Title = "页面设置";
            this.tabPage2.ToolTip = "Page";
            this.tabPage2.PropertyChanged += new Crownwood.DotNetMagic.Controls.TabPage.PropChangeHandler(this.tabPage2_PropertyChanged);
            this.tabPage2.Click += new System.EventHandler(this.tabPage2_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.AutoSize = true;
            this.groupBox3.Controls.Add(this.butlink);
            this.groupBox3.Controls.Add(this.label20);
            this.groupBox3.Controls.Add(this.label19);
            this.groupBox3.Controls.Add(this.EmrCodeName);
            this.groupBox3.Controls.Add(this.label18);
            this.groupBox3.Controls.Add(this.EmrCodeType);
            this.groupBox3.Controls.Add(this.btnlink);
            this.groupBox3.Controls.Add(this.LinkEmrCode);
            this.groupBox3.Controls.Add(this.label17);
            this.groupBox3.Controls.Add(this.label16);
            this.groupBox3.Controls.Add(this.coln);
            this.groupBox3.Controls.Add(this.rown);
            this.groupBox3.Controls.Add(this.label15);
            this.groupBox3.Controls.Add(this.richTextBox1);
            this.groupBox3.Controls.Add(this.label14);
            this.groupBox3.Controls.Add(this.groupBox4);
            this.groupBox3.Controls.Add(this.groupBox5);
            this.groupBox3.Controls.Add(this.label10);
            this.groupBox3.Controls.Add(this.checkXu);
            this.groupBox3.Controls.Add(this.txtField);
            this.groupBox3.Controls.Add(this.groupBox7);
            this.groupBox3.Controls.Add(this.groupBox6);
            this.groupBox3.Controls.Add(this.checkPrn);
            this.groupBox3.Controls.Add(this.label3);
            this.groupBox3.Controls.Add(this.lab2);
            this.groupBox3.Controls.Add(this.label1);
            this.groupBox3.Controls.Add(this.cmbPaperTyp);
            this.groupBox3.Controls.Add(this.numleng);
            this.groupBox3.Controls.Add(this.numWidth);
            this.groupBox3.Location = new System.Drawing.Point(3, 3);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(614, 407);
            this.groupBox3.TabIndex = 9;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "纸张";
            this.groupBox3.Enter += new System.EventHandler(this.groupBox3_Enter);
            // 
            // butlink
            // 
            this.butlink.Location = new System.Drawing.Point(574, 29);
            this.butlink.Name = "butlink";
            this.butlink.Size = new System.Drawing.Size(22, 61);
            this.butlink.TabIndex = 34;
            this.butlink.Text = "界面模板";
            this.butlink.UseVisualStyleBackColor = true;
            this.butlink.Click += new System.EventHandler(this.butlink_Click);
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(416, 93);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(56, 17);
            this.label20.TabIndex = 33;
            this.label20.Text = "模板类型";
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(417, 54);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(92, 17);
            this.label19.TabIndex = 32;
            this.label19.Text = "界面模板关键字";
            // 
            // EmrCodeName
            // 
            this.EmrCodeName.Location = new System.Drawing.Point(416, 29);
            this.EmrCodeName.Name = "EmrCodeName";
            this.EmrCodeName.Size = new System.Drawing.Size(152, 23);
            this.EmrCodeName.TabIndex = 31;
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(414, 11);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(80, 17);
            this.label18.TabIndex = 30;
            this.label18.Text = "界面模板名称";
            // 
            // EmrCodeType
            // 
            this.EmrCodeType.FormattingEnabled = true;
            this.EmrCodeType.Items.AddRange(new object[] {
            "单次评估单",
            "多次评估单",
            "表格记录单",
            "混合单",
            "表头变更单"});
            this.EmrCodeType.Location = new System.Drawing.Point(415, 113);
            this.EmrCodeType.Name = "EmrCodeType";
            this.EmrCodeType.Size = new System.Drawing.Size(153, 25);
            this.EmrCodeType.TabIndex = 29;
            // 
            // btnlink
            // 
            this.btnlink.Location = new System.Drawing.Point(415, 149);
            this.btnlink.Name = "btnlink";
            this.btnlink.Size = new System.Drawing.Size(153, 20);
            this.btnlink.TabIndex = 28;
            this.btnlink.Text = "关联界面模板";
            this.btnlink.UseVisualStyleBackColor = true;
            this.btnlink.Click += new System.EventHandler(this.btnlink_Click);
            // 
            // LinkEmrCode
            // 
            this.LinkEmrCode.Location = new System.Drawing.Point(416, 69);
            this.LinkEmrCode.Name = "LinkEmrCode";
            this.LinkEmrCode.Size = new System.Drawing.Size(152, 23);
            this.LinkEmrCode.TabIndex = 27;
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(275, 34);
            this.label17.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(32, 17);
            this.label17.TabIndex = 26;
            this.label17.Text = "列数";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(274, 10);
            this.label16.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(32, 17);
            this.label16.TabIndex = 25;
            this.label16.Text = "行数";
            // 
            // coln
            // 
            this.coln.Location = new System.Drawing.Point(325, 34);
            this.coln.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.coln.Name = "coln";
            this.coln.Size = new System.Drawing.Size(73, 23);
            this.coln.TabIndex = 24;
            this.coln.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.coln.ValueChanged += new System.EventHandler(this.coln_ValueChanged);
            // 
            // rown
            // 
            this.rown.Location = new System.Drawing.Point(325, 9);
            this.rown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.rown.Name = "rown";
            this.rown.Size = new System.Drawing.Size(73, 23);
            this.rown.TabIndex = 23;
            this.rown.Value = new decimal(new int[] {
            35,
            0,
            0,
            0});
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.ForeColor = System.Drawing.Color.Red;
            this.label15.Location = new System.Drawing.Point(43, 40);
            this.label15.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(80, 17);
            this.label15.TabIndex = 22;
            this.label15.Text = "纸张不能为空";
            // 
            // richTextBox1
            // 
            this.richTextBox1.BackColor = System.Drawing.Color.LightSkyBlue;
            this.richTextBox1.ForeColor = System.Drawing.Color.Red;
            this.richTextBox1.Location = new System.Drawing.Point(325, 61);
            this.richTextBox1.Margin = new System.Windows.Forms.Padding(2);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Size = new System.Drawing.Size(86, 82);
            this.richTextBox1.TabIndex = 21;
            this.richTextBox1.Text = "切换方向后，必须先保存，然后关闭该模板，重新打开!";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.ForeColor = System.Drawing.Color.Red;
            this.label14.Location = new System.Drawing.Point(67, 371);
            this.label14.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(180, 17);
            this.label14.TabIndex = 19;
            this.label14.Text = "关联字段不能为空，且必须唯一!";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.radVer);
            this.groupBox4.Controls.Add(this.radland);
            this.groupBox4.Location = new System.Drawing.Point(252, 54);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(68, 88);
            this.groupBox4.TabIndex = 10;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "方向";
            // 
            // radVer
            // 
            this.radVer.AutoSize = true;
            this.radVer.Location = new System.Drawing.Point(26, 58);
            this.radVer.Name = "radVer";
            this.radVer.Size = new System.Drawing.Size(38, 21);
            this.radVer.TabIndex = 4;
            this.radVer.TabStop = true;
            this.radVer.Text = "纵";
            this.radVer.UseVisualStyleBackColor = true;
            this.radVer.CheckedChanged += new System.EventHandler(this.radVer_CheckedChanged);
            // 
            // radland
            // 
            this.radland.AutoSize = true;
            this.radland.Location = new System.Drawing.Point(26, 24);
            this.radland.Name = "radland";
            this.radland.Size = new System.Drawing.Size(38, 21);
            this.radland.TabIndex = 3;
            this.radland.TabStop = true;
            this.radland.Text = "横";
            this.radland.UseVisualStyleBackColor = true;
            this.radland.CheckedChanged += new System.EventHandler(this.radland_CheckedChanged);
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.label7);
            this.groupBox5.Controls.Add(this.label6);
            this.groupBox5.Controls.Add(this.label5);
            this.groupBox5.Controls.Add(this.label4);
            this.groupBox5.Controls.Add(this.numtop);
            this.groupBox5.Controls.Add(this.numbottom);
            this.groupBox5.Controls.Add(this.numright);
            this.groupBox5.Controls.Add(this.numleft);
            this.groupBox5.Location = new System.Drawing.Point(6, 54);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(242, 88);
            this.groupBox5.TabIndex = 11;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "边距";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(6, 58);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(20, 17);
            this.label7.TabIndex = 12;
            this.label7.Text = "下";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(118, 58);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(20, 17);
            this.label6.TabIndex = 11;
            this.label6.Text = "右";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(118, 26);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(20, 17);
            this.label5.TabIndex = 10;
            this.label5.Text = "左";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 24);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(20, 17);
            this.label4.TabIndex = 9;
            this.label4.Text = "上";
            // 
            // numtop
            // 
            this.numtop.Location = new System.Drawing.Point(40, 24);
            this.numtop.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numtop.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numtop.Name = "numtop";
            this.numtop.Size = new System.Drawing.Size(49, 23);
            this.numtop.TabIndex = 7;
            this.numtop.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
            // 
            // numbottom
            // 
            this.numbottom.Location = new System.Drawing.Point(40, 56);
            this.numbottom.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numbottom.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numbottom.Name = "numbottom";
            this.numbottom.Size = new System.Drawing.Size(49, 23);
            this.numbottom.TabIndex = 5;
            this.numbottom.Value = new decimal(new int[] {
            15,
            0,
            0,
            0});
            // 
            // numright
            // 
            this.numright.Location = new System.Drawing.Point(150, 58);
            this.numright.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numright.Name = "numright";
            this.numright.Size = new System.Drawing.Size(73, 23);
            this.numright.TabIndex = 6;
            this.numright.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // numleft
            // 
            this.numleft.Location = new System.Drawing.Point(150, 26);
            this.numleft.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numleft.Name = "numleft";
            this.numleft.Size = new System.Drawing.Size(73, 23);
            this.numleft.TabIndex = 8;
            this.numleft.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(5, 342);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(56, 17);
            this.label10.TabIndex = 18;
            this.label10.Text = "关联字段";
            // 
            // checkXu
            // 
            this.checkXu.AutoSize = true;
            this.checkXu.Location = new System.Drawing.Point(368, 338);
            this.checkXu.Name = "checkXu";
            this.checkXu.Size = new System.Drawing.Size(51, 21);
            this.checkXu.TabIndex = 9;
            this.checkXu.Text = "续打";
            this.checkXu.UseVisualStyleBackColor = true;
            // 
            // txtField
            // 
            this.txtField.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
            this.txtField.Location = new System.Drawing.Point(69, 338);
            this.txtField.Name = "txtField";
            this.txtField.Size = new System.Drawing.Size(210, 23);
            this.txtField.TabIndex = 17;
            // 
            // groupBox7
            // 
            this.groupBox7.Controls.Add(this.label13);
            this.groupBox7.Controls.Add(this.label12);
            this.groupBox7.Controls.Add(this.label11);
            this.groupBox7.Controls.Add(this.radioButton1);
            this.groupBox7.Controls.Add(this.combClass);
            this.groupBox7.Controls.Add(this.label9);
            this.groupBox7.Controls.Add(this.txtparrm);
            this.groupBox7.Controls.Add(this.label8);
            this.groupBox7.Controls.Add(this.label2);
            this.groupBox7.Controls.Add(this.txtMth);
            this.groupBox7.Controls.Add(this.txtCls);
            this.groupBox7.Controls.Add(this.radmeth);
            this.groupBox7.Controls.Add(this.radRecord);
            this.groupBox7.Location = new System.Drawing.Point(6, 193);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.Size = new System.Drawing.Size(502, 139);
            this.groupBox7.TabIndex = 12;
            this.groupBox7.TabStop = false;
            this.groupBox7.Text = "绑定";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(268, 114);
            this.label13.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(248, 17);
            this.label13.TabIndex = 22;
            this.label13.Text = "最老打印调用：web.LANDARENNurseRecordPrint";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(268, 94);
            this.label12.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(231, 17);
            this.label12.TabIndex = 21;
            this.label12.Text = "表头变更打印：web.LANDARENNurHCRecPrint";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(268, 74);
            this.label11.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(218, 17);
            this.label11.TabIndex = 19;
            this.label11.Text = "目前通用打印：web.LANDARENNurRecPrint ";
            // 
            // radioButton1
            // 
            this.radioButton1.AutoSize = true;
            this.radioButton1.Location = new System.Drawing.Point(284, 18);
            this.radioButton1.Margin = new System.Windows.Forms.Padding(2);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(38, 21);
            this.radioButton1.TabIndex = 20;
            this.radioButton1.TabStop = true;
            this.radioButton1.Text = "无";
            this.radioButton1.UseVisualStyleBackColor = true;
            this.radioButton1.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
            // 
            // combClass
            // 
            this.combClass.FormattingEnabled = true;
            this.combClass.Items.AddRange(new object[] {
            "web.LANDARENNurRecPrint",
            "web.LANDARENNurHCRecPrint",
            "web.LANDARENNurseRecordPrint"});
            this.combClass.Location = new System.Drawing.Point(268, 46);
            this.combClass.Margin = new System.Windows.Forms.Padding(2);
            this.combClass.Name = "combClass";
            this.combClass.Size = new System.Drawing.Size(223, 25);
            this.combClass.TabIndex = 19;
            this.combClass.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(3, 98);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(32, 17);
            this.label9.TabIndex = 8;
            this.label9.Text = "参数";
            // 
            // txtparrm
            // 
            this.txtparrm.Location = new System.Drawing.Point(40, 92);
            this.txtparrm.Name = "txtparrm";
            this.txtparrm.Size = new System.Drawing.Size(224, 23);
            this.txtparrm.TabIndex = 7;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(3, 74);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(32, 17);
            this.label8.TabIndex = 5;
            this.label8.Text = "方法";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 52);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(32, 17);
            this.label2.TabIndex = 4;
            this.label2.Text = "类名";
            // 
            // txtMth
            // 
            this.txtMth.Location = new System.Drawing.Point(40, 68);
            this.txtMth.Name = "txtMth";
            this.txtMth.Size = new System.Drawing.Size(224, 23);
            this.txtMth.TabIndex = 3;
            // 
            // txtCls
            // 
            this.txtCls.Location = new System.Drawing.Point(40, 44);
            this.txtCls.Name = "txtCls";
            this.txtCls.Size = new System.Drawing.Size(224, 23);
            this.txtCls.TabIndex = 2;
            // 
            // radmeth
            // 
            this.radmeth.AutoSize = true;
            this.radmeth.Location = new System.Drawing.Point(200, 18);
            this.radmeth.Name = "radmeth";
            this.radmeth.Size = new System.Drawing.Size(50, 21);
            this.radmeth.TabIndex = 1;
            this.radmeth.TabStop = true;
            this.radmeth.Text = "方法";
            this.radmeth.UseVisualStyleBackColor = true;
            this.radmeth.CheckedChanged += new System.EventHandler(this.radmeth_CheckedChanged);
            // 
            // radRecord
            // 
            this.radRecord.AutoSize = true;
            this.radRecord.Location = new System.Drawing.Point(37, 18);
            this.radRecord.Name = "radRecord";
            this.radRecord.Size = new System.Drawing.Size(163, 21);
            this.radRecord.TabIndex = 0;
            this.radRecord.TabStop = true;
            this.radRecord.Text = "记录集(打印取数据query)";
            this.radRecord.UseVisualStyleBackColor = true;
            this.radRecord.CheckedChanged += new System.EventHandler(this.radRecord_CheckedChanged);
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.radqt);
            this.groupBox6.Controls.Add(this.radxml);
            this.groupBox6.Location = new System.Drawing.Point(6, 149);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(222, 38);
            this.groupBox6.TabIndex = 11;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "用途";
            // 
            // radqt
            // 
            this.radqt.AutoSize = true;
            this.radqt.Location = new System.Drawing.Point(150, 13);
            this.radqt.Name = "radqt";
            this.radqt.Size = new System.Drawing.Size(50, 21);
            this.radqt.TabIndex = 4;
            this.radqt.TabStop = true;
            this.radqt.Text = "表格";
            this.radqt.UseVisualStyleBackColor = true;
            // 
            // radxml
            // 
            this.radxml.AutoSize = true;
            this.radxml.Location = new System.Drawing.Point(37, 13);
            this.radxml.Name = "radxml";
            this.radxml.Size = new System.Drawing.Size(94, 21);
            this.radxml.TabIndex = 3;
            this.radxml.TabStop = true;
            this.radxml.Text = "模版(评估单)";
            this.radxml.UseVisualStyleBackColor = true;
            this.radxml.CheckedChanged += new System.EventHandler(this.radxml_CheckedChanged);
            // 
            // checkPrn
            // 
            this.checkPrn.AutoSize = true;
            this.checkPrn.Enabled = false;
            this.checkPrn.Location = new System.Drawing.Point(294, 338);
            this.checkPrn.Name = "checkPrn";
            this.checkPrn.Size = new System.Drawing.Size(51, 21);
            this.checkPrn.TabIndex = 6;
            this.checkPrn.Text = "套打";
            this.checkPrn.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(124, 35);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(20, 17);
            this.label3.TabIndex = 5;
            this.label3.Text = "宽";
            // 
            // lab2
            // 
            this.lab2.AutoSize = true;
            this.lab2.Location = new System.Drawing.Point(124, 10);
            this.lab2.Name = "lab2";
            this.lab2.Size = new System.Drawing.Size(20, 17);
            this.lab2.TabIndex = 4;
            this.lab2.Text = "长";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 17);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(20, 17);
            this.label1.TabIndex = 3;
            this.label1.Text = "纸";
            // 
            // cmbPaperTyp
            // 
            this.cmbPaperTyp.BackColor = System.Drawing.Color.Tomato;
            this.cmbPaperTyp.FormattingEnabled = true;
            this.cmbPaperTyp.Location = new System.Drawing.Point(43, 14);
            this.cmbPaperTyp.Name = "cmbPaperTyp";
            this.cmbPaperTyp.Size = new System.Drawing.Size(72, 25);
            this.cmbPaperTyp.Sorted = true;
            this.cmbPaperTyp.TabIndex = 0;
            this.cmbPaperTyp.SelectedIndexChanged += new System.EventHandler(this.cmbPaperTyp_SelectedIndexChanged);
            // 
            // numleng
            // 
            this.numleng.Location = new System.Drawing.Point(156, 9);
            this.numleng.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numleng.Name = "numleng";
            this.numleng.Size = new System.Drawing.Size(73, 23);
            this.numleng.TabIndex = 1;
            // 
            // numWidth
            // 
            this.numWidth.Location = new System.Drawing.Point(156, 34);
            this.numWidth.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numWidth.Name = "numWidth";
            this.numWidth.Size = new System.Drawing.Size(73, 23);
            this.numWidth.TabIndex = 2;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuWintmp,
            this.menupagefoothead,
            this.menudel});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(149, 70);
            // 
            // menuWintmp
            // 
            this.menuWintmp.Name = "menuWintmp";
            this.menuWintmp.Size = new System.Drawing.Size(148, 22);
            this.menuWintmp.Text = "添加界面模版";
            this.menuWintmp.Click += new System.EventHandler(this.menuWintmp_Click);
            // 
            // menupagefoothead
            // 
            this.menupagefoothead.Name = "menupagefoothead";
            this.menupagefoothead.Size = new System.Drawing.Size(148, 22);
            this.menupagefoothead.Text = "置为页眉页脚";
            this.menupagefoothead.Click += new System.EventHandler(this.menuAddqtdata_Click);
            // 
            // menudel
            // 
            this.menudel.Name = "menudel";
            this.menudel.Size = new System.Drawing.Size(148, 22);
            this.menudel.Text = "删除";
            this.menudel.Click += new System.EventHandler(this.menudel_Click);
            // 
            // frmdesignRep
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(764, 588);
            this.Controls.Add(this.tabControl1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmdesignRep";
            this.Text = "frmdesignRep";
            this.Load += new System.EventHandler(this.frmdesignRep_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmdesignRep_KeyDown);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picCurrentColor)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picLineWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbarLineWidth)).EndInit();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.coln)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rown)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numtop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numbottom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numright)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numleft)).EndInit();
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numleng)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numWidth)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.ColorDialog colorDialog1;
        private Crownwood.DotNetMagic.Controls.TabControl tabControl1;
        private Crownwood.DotNetMagic.Controls.TabPage tabPage1;
        private Crownwood.DotNetMagic.Controls.TabPage tabPage2;
        private System.Windows.Forms.RadioButton radVer;
        private System.Windows.Forms.RadioButton radland;
        private System.Windows.Forms.NumericUpDown numWidth;
        private System.Windows.Forms.NumericUpDown numleng;
        private System.Windows.Forms.ComboBox cmbPaperTyp;
        private System.Windows.Forms.NumericUpDown numleft;
        private System.Windows.Forms.NumericUpDown numtop;
        private System.Windows.Forms.NumericUpDown numright;
        private System.Windows.Forms.NumericUpDown numbottom;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lab2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem menuWintmp;
        private System.Windows.Forms.ToolStripMenuItem menupagefoothead;
        private System.Windows.Forms.ToolStripMenuItem menudel;
        private System.Windows.Forms.SplitContainer splitContainer1;
        public DesignForm.ConDesign conDesign1;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.RadioButton radqt;
        private System.Windows.Forms.RadioButton radxml;
        private System.Windows.Forms.GroupBox groupBox7;
        private System.Windows.Forms.RadioButton radmeth;
        private System.Windows.Forms.RadioButton radRecord;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtMth;
        private System.Windows.Forms.TextBox txtCls;
        private System.Windows.Forms.CheckBox checkPrn;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button butpageno;
        private System.Windows.Forms.Button butSave;
        private System.Windows.Forms.Button butfoot;
        private System.Windows.Forms.Button buthead;
        private System.Windows.Forms.Button butPrint;
        private System.Windows.Forms.Button butimage;
        private System.Windows.Forms.Button butLabel;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button White;
        private System.Windows.Forms.Button Blue;
        private System.Windows.Forms.Button Green;
        private System.Windows.Forms.Button Yellow;
        private System.Windows.Forms.Button Black;
        private System.Windows.Forms.Button Magente;
        private System.Windows.Forms.Button Red;
        private System.Windows.Forms.Button Cyan;
        private System.Windows.Forms.Button btnMoreColor;
        private System.Windows.Forms.PictureBox picCurrentColor;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.PictureBox picLineWidth;
        private System.Windows.Forms.TrackBar tbarLineWidth;
        private System.Windows.Forms.TextBox txtLineWidth;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox txtparrm;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox txtField;
        private System.Windows.Forms.Button butSetTitle;
        private System.Windows.Forms.CheckBox checkXu;
        private System.Windows.Forms.ComboBox combClass;
        private System.Windows.Forms.RadioButton radioButton1;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.RichTextBox richTextBox1;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.PropertyGrid propertyGrid1;
        private System.Windows.Forms.Button butDelPage;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.Button btnCircle;
        private System.Windows.Forms.Button btnEllipse;
        private System.Windows.Forms.Button btnDeleteLine;
        private System.Windows.Forms.Button btnHand;
        private System.Windows.Forms.Button btnLine;
        private System.Windows.Forms.Button btnRectangle;
        private System.Windows.Forms.Button btnAddPage;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.NumericUpDown coln;
        private System.Windows.Forms.NumericUpDown rown;
        private System.Windows.Forms.Button btnlink;
        private System.Windows.Forms.TextBox LinkEmrCode;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.ComboBox EmrCodeType;
        private System.Windows.Forms.TextBox EmrCodeName;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Button butlink;
    }
}

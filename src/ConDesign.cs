/*
 * Hosts a design surface on which text labels and pictures are placed, selected, moved, resized,
 * deleted, saved to XML and rebuilt from it. The host arms placement through the public fields and
 * the cross cursor; the next left click calls PlaceControl, which clears those fields again. Each
 * element is a DesignItem frame whose Padding leaves a Pad-wide border around a docked Label or
 * PictureBox, and mouse events from both the frame and the inner control reach the same Item_
 * handlers. selList holds the selection and currentControl its focus item, while dragMode,
 * dragStart and dragRects carry one drag from press to release. GetConXml and InitWindow are
 * inverses: they store the inner control's position and size relative to the scrolled content
 * origin.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace DesignForm
{
    /// <summary>
    /// 设计画布: 宿主设置lbname/lbtext/ControlTyp并把光标设为十字后, 下一次点击放置一个控件.
    /// Each placed element is a frame (currentControl) around the real control (Controls[0]);
    /// clicking selects, dragging the control moves the selection, dragging the frame's right or
    /// bottom edge resizes. The Control events (MouseDown/Move/Up, Paint, KeyDown) are still
    /// raised for the host, which draws on the surface.
    /// </summary>
    public class ConDesign : Panel
    {
        public bool ReportDesign;           //打印模版设计: 画布尺寸由宿主决定, 不存入InstanceData
        public string ConnectStr = "";
        public int connum;                  //控件编号种子, lbname为空时按 ControlTyp+(++connum) 命名
        public string lbname = "";          //下一个控件的名称(=InstanceData中的元素名)
        public string lbtext = "";          //下一个控件的文字
        public string ControlTyp = "";      //"B" 文字, "J" 图片
        public string imagpath = "";        //"J" 控件的图片文件
        public XmlNode ConXmlNd;            //下一个控件绑定的字段(MetaData子节点)
        public XmlDocument xmdoc;
        public Control currentControl;      //当前选中的控件框
        public bool ProperFlag;             //宿主已把currentControl显示到属性框
        public bool SelFlag;                //Ctrl按下: 加选

        private const int Pad = 4;          //控件框宽度, 也是拖动改尺寸的区域
        private const int Step = 50;        //加高/加宽/减高/减宽的步长
        /// <summary>
        /// Selected items in selection order; currentControl is taken from this list, and during a
        /// drag its order matches dragRects.
        /// </summary>
        private List<DesignItem> selList = new List<DesignItem>();
        private int dragMode;               //0 无, 1 移动, 2 右边, 3 下边, 4 右下角
        private Point dragStart;
        /// <summary>
        /// Bounds of each selected item captured at the press, so every move step is the original
        /// rectangle plus the total mouse offset rather than an accumulated sum.
        /// </summary>
        private Rectangle[] dragRects;

        /// <summary>
        /// 画布上的一个元素: 外框 + Controls[0]
        /// </summary>
        private class DesignItem : Panel
        {
            public string Typ = "B";
            public string Field = "";
            public string ImageData = "";   //图片内容(base64), 模版在别的机器上打开时不依赖本地文件
            public string ImagePath = "";
            public bool Selected;

            public DesignItem()
            {
                // A transparent back colour needs SupportsTransparentBackColor; ResizeRedraw
                // repaints the dashed border whenever the size changes.
                SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
                BackColor = Color.Transparent;
                // The padding keeps a Pad-wide strip of the frame uncovered by the docked inner
                // control, and EdgeMode uses that strip as the resize zone.
                Padding = new Padding(Pad);
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                if (!Selected)
                {
                    return;
                }
                using (Pen pen = new Pen(Color.RoyalBlue))
                {
                    pen.DashStyle = DashStyle.Dash;
                    e.Graphics.DrawRectangle(pen, 1, 1, Width - 3, Height - 3);
                }
                // The three handles sit at the bottom-right corner, the middle of the right edge
                // and the middle of the bottom edge, matching resize modes 4, 2 and 3.
                int w = Width - Pad, h = Height - Pad;
                e.Graphics.FillRectangle(Brushes.RoyalBlue, w, h, Pad, Pad);
                e.Graphics.FillRectangle(Brushes.RoyalBlue, w, h / 2 - 1, Pad, Pad);
                e.Graphics.FillRectangle(Brushes.RoyalBlue, w / 2 - 1, h, Pad, Pad);
            }
        }

        public ConDesign()
        {
            SetStyle(ControlStyles.Selectable | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
            TabStop = true;
        }

        #region 放置
        protected override void OnMouseDown(MouseEventArgs e)
        {
            TakeFocus();
            if (e.Button == MouseButtons.Left)
            {
                // Placement needs both the cross cursor and something to place, either a name or a
                // bound field. Any other left click on empty canvas clears the selection unless
                // Ctrl or SelFlag asks to add.
                if (Cursor == Cursors.Cross && (lbname != "" || ConXmlNd != null))
                {
                    PlaceControl(e.Location);
                }
                else if (!MultiSel())
                {
                    SetSelection(null, false);
                }
            }
            base.OnMouseDown(e);
        }

        /// <summary>
        /// 在pt处放置已准备好的控件, 然后解除准备状态
        /// </summary>
        private void PlaceControl(Point pt)
        {
            // The name comes from lbname first, then from the bound field's node name, then from
            // the type letter plus an increasing number that skips names in use; with B1 present
            // and connum 0, the loop yields B2.
            string name = lbname;
            if (name == "" && ConXmlNd != null)
            {
                name = ConXmlNd.Name;
            }
            if (name == "")
            {
                do
                {
                    connum++;
                    name = (ControlTyp == "" ? "B" : ControlTyp) + connum.ToString();
                }
                while (FindItem(name) != null);
            }
            // If an item with this name already exists, no duplicate is made and the click only
            // selects it, which keeps every InstanceData element name unique.
            DesignItem it = FindItem(name);
            if (it == null)
            {
                string text = lbtext;
                if (text == "" && ConXmlNd != null && ConXmlNd.Attributes["Title"] != null)
                {
                    text = ConXmlNd.Attributes["Title"].Value;
                }
                // Any type other than J becomes a text item B.
                it = CreateItem(name, ControlTyp == "J" ? "J" : "B", text);
                if (ConXmlNd != null)
                {
                    it.Field = ConXmlNd.Name;
                }
                if (it.Typ == "J")
                {
                    it.ImagePath = imagpath;
                    SetImage(it, LoadImageData(imagpath));
                }
                Size sz = DefaultItemSize(it);
                it.Bounds = new Rectangle(pt.X, pt.Y, sz.Width, sz.Height);
                Controls.Add(it);
            }
            // Disarms placement so that the next click selects instead of placing again.
            Cursor = Cursors.Arrow;
            lbname = "";
            lbtext = "";
            ConXmlNd = null;
            SetSelection(it, false);
        }

        private Size DefaultItemSize(DesignItem it)
        {
            Control c = it.Controls[0];
            // Sizes include the frame border on both sides. A picture is capped at 300 per side,
            // so 500x200 gives 308x208, and a missing image gives 108x108.
            if (it.Typ == "J")
            {
                Image img = ((PictureBox)c).Image;
                if (img == null)
                {
                    return new Size(100 + 2 * Pad, 100 + 2 * Pad);
                }
                return new Size(Math.Min(img.Width, 300) + 2 * Pad, Math.Min(img.Height, 300) + 2 * Pad);
            }
            // Text is measured, or W when the text is empty, then widened by 8 and kept at least
            // 40 wide: a measured width of 20 gives 48 plus the border, 56.
            Size ts = TextRenderer.MeasureText(c.Text == "" ? "W" : c.Text, c.Font);
            return new Size(Math.Max(ts.Width + 8, 40) + 2 * Pad, ts.Height + 6 + 2 * Pad);
        }

        private DesignItem CreateItem(string name, string typ, string text)
        {
            DesignItem it = new DesignItem();
            it.Name = name;
            it.Typ = typ;
            Control c;
            if (typ == "J")
            {
                PictureBox pic = new PictureBox();
                pic.SizeMode = PictureBoxSizeMode.StretchImage;
                c = pic;
            }
            else
            {
                Label lab = new Label();
                lab.AutoSize = false;
                lab.TextAlign = ContentAlignment.MiddleLeft;
                c = lab;
            }
            c.Name = name;
            c.Text = text;
            c.Dock = DockStyle.Fill;
            it.Controls.Add(c);
            // The frame and its inner control feed the same handlers; ItemOf walks up from either
            // one to the frame, and EdgeMode tells them apart.
            it.MouseDown += new MouseEventHandler(Item_MouseDown);
            it.MouseMove += new MouseEventHandler(Item_MouseMove);
            it.MouseUp += new MouseEventHandler(Item_MouseUp);
            c.MouseDown += new MouseEventHandler(Item_MouseDown);
            c.MouseMove += new MouseEventHandler(Item_MouseMove);
            c.MouseUp += new MouseEventHandler(Item_MouseUp);
            return it;
        }

        private DesignItem FindItem(string name)
        {
            foreach (Control c in Controls)
            {
                DesignItem it = c as DesignItem;
                if (it != null && it.Name == name)
                {
                    return it;
                }
            }
            return null;
        }
        #endregion

        #region 选择, 移动, 改尺寸
        private bool MultiSel()
        {
            // Adding to the selection is allowed by the host flag set from KeyDown or by the Ctrl
            // key held right now.
            return SelFlag || (Control.ModifierKeys & Keys.Control) == Keys.Control;
        }

        /// <summary>
        /// it为null时清空选择; add为true时切换it是否在选择中
        /// </summary>
        private void SetSelection(DesignItem it, bool add)
        {
            // A null item clears the selection and add toggles the item. A plain click on an item
            // already selected keeps the whole selection, so a group can be dragged; otherwise the
            // clicked item becomes the only one.
            if (it == null)
            {
                selList.Clear();
            }
            else if (add)
            {
                if (selList.Contains(it))
                {
                    selList.Remove(it);
                }
                else
                {
                    selList.Add(it);
                }
            }
            else if (!selList.Contains(it))
            {
                selList.Clear();
                selList.Add(it);
            }
            // The focus item is it while still selected, else the last one selected, so toggling
            // it out with Ctrl passes focus to the newest remaining item.
            Control cur = null;
            if (it != null && selList.Contains(it))
            {
                cur = it;
            }
            else if (selList.Count > 0)
            {
                cur = selList[selList.Count - 1];
            }
            foreach (Control c in Controls)
            {
                DesignItem d = c as DesignItem;
                // Only items whose flag actually changes are repainted.
                if (d != null && d.Selected != selList.Contains(d))
                {
                    d.Selected = !d.Selected;
                    d.Invalidate();
                }
            }
            // ProperFlag is reset only when the focus item changes, which tells the host to
            // refresh its property display.
            if (cur != currentControl)
            {
                currentControl = cur;
                ProperFlag = false;
            }
            Invalidate();
        }

        private DesignItem ItemOf(object sender)
        {
            Control c = sender as Control;
            while (c != null && !(c is DesignItem))
            {
                c = c.Parent;
            }
            return c as DesignItem;
        }

        /// <summary>
        /// 鼠标在外框上的位置: 2 右边, 3 下边, 4 右下角, 1 其余
        /// </summary>
        private int EdgeMode(DesignItem it, Control sender, Point p)
        {
            // Events from the inner control always mean move, because that control covers
            // everything except the border. On the frame itself, with width 108 and Pad 4, the
            // right zone starts at X 104.
            if (sender != it)
            {
                return 1;
            }
            bool right = p.X >= it.Width - Pad;
            bool bottom = p.Y >= it.Height - Pad;
            if (right && bottom)
            {
                return 4;
            }
            if (right)
            {
                return 2;
            }
            if (bottom)
            {
                return 3;
            }
            return 1;
        }

        private void Item_MouseDown(object sender, MouseEventArgs e)
        {
            DesignItem it = ItemOf(sender);
            if (it == null)
            {
                return;
            }
            TakeFocus();
            // With multi-select a click toggles, so an item just toggled out returns here before
            // any drag starts.
            SetSelection(it, MultiSel());
            if (e.Button != MouseButtons.Left || !selList.Contains(it))
            {
                return;
            }
            dragMode = EdgeMode(it, (Control)sender, e.Location);
            // Screen coordinates are used because e.Location is relative to the item, which itself
            // moves during the drag.
            dragStart = Control.MousePosition;
            if (dragMode > 1 && selList.Count > 1)
            {
                // 改尺寸只作用于抓住的那一个
                SetSelection(null, false);
                SetSelection(it, false);
            }
            dragRects = new Rectangle[selList.Count];
            for (int i = 0; i < selList.Count; i++)
            {
                dragRects[i] = selList[i].Bounds;
            }
        }

        private void Item_MouseMove(object sender, MouseEventArgs e)
        {
            DesignItem it = ItemOf(sender);
            if (it == null)
            {
                return;
            }
            if (dragMode == 0)
            {
                int m = EdgeMode(it, (Control)sender, e.Location);
                ((Control)sender).Cursor = m == 4 ? Cursors.SizeNWSE : m == 2 ? Cursors.SizeWE : m == 3 ? Cursors.SizeNS : Cursors.SizeAll;
                return;
            }
            Point p = Control.MousePosition;
            // dx and dy are the total offset since the press, applied to each saved rectangle.
            int dx = p.X - dragStart.X, dy = p.Y - dragStart.Y;
            // AutoScrollPosition is the client position of the content origin and is negative when
            // scrolled.
            Point org = AutoScrollPosition;
            for (int i = 0; i < selList.Count && i < dragRects.Length; i++)
            {
                Rectangle r = dragRects[i];
                if (dragMode == 1)
                {
                    // 不移出画布左上角
                    int x = Math.Max(r.X + dx, org.X);
                    int y = Math.Max(r.Y + dy, org.Y);
                    selList[i].Location = new Point(x, y);
                }
                else
                {
                    // Resizing keeps the untouched dimension for the edge modes and never goes
                    // below 16, two borders plus 8: a 50-wide item dragged 60 to the left stays 16
                    // wide.
                    int w = dragMode == 3 ? r.Width : Math.Max(r.Width + dx, 2 * Pad + 8);
                    int h = dragMode == 2 ? r.Height : Math.Max(r.Height + dy, 2 * Pad + 8);
                    selList[i].Size = new Size(w, h);
                }
            }
            // Update paints at once so the items follow the mouse during the drag.
            Update();
        }

        private void Item_MouseUp(object sender, MouseEventArgs e)
        {
            // Any release ends the drag; until the next press, Item_MouseMove only sets the
            // cursor.
            dragMode = 0;
            dragRects = null;
        }

        /// <summary>
        /// 取得焦点(宿主靠KeyDown设置SelFlag), 外层滚动容器不因此跳动
        /// </summary>
        private void TakeFocus()
        {
            if (Focused)
            {
                return;
            }
            // Focus can make the parent scroll the canvas into view, so the old position is
            // remembered and restored. The getter returns negative values while the setter takes
            // positive ones, hence the sign flip.
            ScrollableControl p = Parent as ScrollableControl;
            Point keep = p == null ? Point.Empty : p.AutoScrollPosition;
            Focus();
            if (p != null && p.AutoScroll && p.AutoScrollPosition != keep)
            {
                p.AutoScrollPosition = new Point(-keep.X, -keep.Y);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Every selected item is removed and disposed; clearing the selection afterwards also
            // resets the focus item.
            if (e.KeyCode == Keys.Delete && selList.Count > 0)
            {
                foreach (DesignItem it in selList)
                {
                    Controls.Remove(it);
                    it.Dispose();
                }
                SetSelection(null, false);
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            // Releasing Ctrl ends the multi-select the host set through SelFlag.
            if (e.KeyCode == Keys.ControlKey)
            {
                SelFlag = false;
            }
        }
        #endregion

        #region 保存与还原
        /// <summary>
        /// 取得画布上全部控件: 返回InstanceData节点, 每个控件一个子元素, 元素名即控件名
        /// </summary>
        public XmlNode GetConXml()
        {
            // Nodes are created from xmdoc when it is set, so the caller can append the returned
            // element into that document; the element itself comes back detached.
            XmlDocument doc = xmdoc != null ? xmdoc : new XmlDocument();
            XmlElement inst = doc.CreateElement("InstanceData");
            if (!ReportDesign)
            {
                inst.SetAttribute("Width", Width.ToString());
                inst.SetAttribute("Height", Height.ToString());
            }
            Point org = AutoScrollPosition;
            foreach (Control ctl in Controls)
            {
                DesignItem it = ctl as DesignItem;
                if (it == null)
                {
                    continue;
                }
                Control c = it.Controls[0];
                XmlElement el = doc.CreateElement(it.Name);
                el.SetAttribute("Typ", it.Typ);
                if (it.Field != "")
                {
                    el.SetAttribute("Field", it.Field);
                }
                // The saved values describe the inner control, not the frame: the border is taken
                // off and the scroll origin subtracted. Scrolled down 100 (org.Y is -100), a frame
                // at Top 20 stores Y=124.
                el.SetAttribute("X", (it.Left + Pad - org.X).ToString());
                el.SetAttribute("Y", (it.Top + Pad - org.Y).ToString());
                el.SetAttribute("W", (it.Width - 2 * Pad).ToString());
                el.SetAttribute("H", (it.Height - 2 * Pad).ToString());
                if (it.Typ == "J")
                {
                    PictureBox pic = (PictureBox)c;
                    el.SetAttribute("ImagePath", it.ImagePath);
                    el.SetAttribute("SizeMode", pic.SizeMode.ToString());
                    // The picture is stored as its base64 text, and on restore it is rebuilt from
                    // this text, not from ImagePath.
                    el.InnerText = it.ImageData;
                }
                else
                {
                    Label lab = (Label)c;
                    el.SetAttribute("Text", lab.Text);
                    el.SetAttribute("TextAlign", lab.TextAlign.ToString());
                    el.SetAttribute("BorderStyle", lab.BorderStyle.ToString());
                }
                // 颜色与字体只记录与画布不同的; 其余跟随画布
                if (c.ForeColor != ForeColor)
                {
                    el.SetAttribute("ForeColor", ColorTranslator.ToHtml(c.ForeColor));
                }
                if (c.BackColor != Color.Transparent)
                {
                    el.SetAttribute("BackColor", ColorTranslator.ToHtml(c.BackColor));
                }
                if (!c.Font.Equals(Font))
                {
                    el.SetAttribute("FontName", c.Font.Name);
                    // Invariant culture keeps the decimal separator the same on every machine and
                    // matches the parse in InitWindow.
                    el.SetAttribute("FontSize", c.Font.Size.ToString(CultureInfo.InvariantCulture));
                    el.SetAttribute("FontStyle", c.Font.Style.ToString());
                    el.SetAttribute("FontUnit", c.Font.Unit.ToString());
                }
                inst.AppendChild(el);
            }
            return inst;
        }

        /// <summary>
        /// 按GetConXml的结果重建画布上的控件
        /// </summary>
        public void InitWindow(XmlNode instanceData)
        {
            // The selection is cleared first so that selList and currentControl do not point at
            // items about to be disposed.
            SetSelection(null, false);
            // The loop runs backwards because each removal shifts later indexes; controls that are
            // not DesignItem stay in place.
            for (int i = Controls.Count - 1; i >= 0; i--)
            {
                Control c = Controls[i];
                if (c is DesignItem)
                {
                    Controls.Remove(c);
                    c.Dispose();
                }
            }
            if (instanceData == null)
            {
                return;
            }
            // Canvas size is restored only when both attributes are present, and a non-numeric
            // value keeps the current size.
            if (!ReportDesign && Att(instanceData, "Width") != "" && Att(instanceData, "Height") != "")
            {
                Size = new Size(ToInt(Att(instanceData, "Width"), Width), ToInt(Att(instanceData, "Height"), Height));
            }
            Point org = AutoScrollPosition;
            SuspendLayout();
            foreach (XmlNode nd in instanceData.ChildNodes)
            {
                if (nd.NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                // Typ is normalised as at placement, so anything other than J becomes a text item.
                string typ = Att(nd, "Typ") == "J" ? "J" : "B";
                DesignItem it = CreateItem(nd.Name, typ, Att(nd, "Text"));
                it.Field = Att(nd, "Field");
                Control c = it.Controls[0];
                if (typ == "J")
                {
                    PictureBox pic = (PictureBox)c;
                    it.ImagePath = Att(nd, "ImagePath");
                    // The picture is loaded from the stored text; text that cannot be decoded
                    // leaves it empty.
                    SetImage(it, nd.InnerText);
                    if (Att(nd, "SizeMode") != "")
                    {
                        pic.SizeMode = (PictureBoxSizeMode)Enum.Parse(typeof(PictureBoxSizeMode), Att(nd, "SizeMode"));
                    }
                }
                else
                {
                    Label lab = (Label)c;
                    if (Att(nd, "TextAlign") != "")
                    {
                        lab.TextAlign = (ContentAlignment)Enum.Parse(typeof(ContentAlignment), Att(nd, "TextAlign"));
                    }
                    if (Att(nd, "BorderStyle") != "")
                    {
                        lab.BorderStyle = (BorderStyle)Enum.Parse(typeof(BorderStyle), Att(nd, "BorderStyle"));
                    }
                }
                if (Att(nd, "ForeColor") != "")
                {
                    c.ForeColor = ColorTranslator.FromHtml(Att(nd, "ForeColor"));
                }
                if (Att(nd, "BackColor") != "")
                {
                    c.BackColor = ColorTranslator.FromHtml(Att(nd, "BackColor"));
                }
                // Font attributes are read as a set when FontName is present, because GetConXml
                // writes all four together.
                if (Att(nd, "FontName") != "")
                {
                    float size = float.Parse(Att(nd, "FontSize"), CultureInfo.InvariantCulture);
                    FontStyle fs = (FontStyle)Enum.Parse(typeof(FontStyle), Att(nd, "FontStyle"));
                    GraphicsUnit gu = (GraphicsUnit)Enum.Parse(typeof(GraphicsUnit), Att(nd, "FontUnit"));
                    c.Font = new Font(Att(nd, "FontName"), size, fs, gu);
                }
                // Missing or non-numeric W and H fall back to the default size, and X and Y fall
                // back to Pad, which maps to the content origin.
                Size def = DefaultItemSize(it);
                int w = ToInt(Att(nd, "W"), def.Width - 2 * Pad) + 2 * Pad;
                int h = ToInt(Att(nd, "H"), def.Height - 2 * Pad) + 2 * Pad;
                // Adding org reverses the save: Y 124 with org.Y -100 gives Top 20 again.
                int x = ToInt(Att(nd, "X"), Pad) - Pad + org.X;
                int y = ToInt(Att(nd, "Y"), Pad) - Pad + org.Y;
                it.Bounds = new Rectangle(x, y, w, h);
                Controls.Add(it);
            }
            ResumeLayout();
            Invalidate();
        }

        private static string Att(XmlNode nd, string name)
        {
            // A missing attribute reads as empty, which every caller treats as not set.
            if (nd.Attributes == null || nd.Attributes[name] == null)
            {
                return "";
            }
            return nd.Attributes[name].Value;
        }

        private static int ToInt(string s, int def)
        {
            int v;
            return int.TryParse(s, out v) ? v : def;
        }

        private static string LoadImageData(string path)
        {
            // A missing path or absent file gives empty data, and the picture then gets the
            // 100x100 default size.
            if (path == null || path == "" || !File.Exists(path))
            {
                return "";
            }
            return Convert.ToBase64String(File.ReadAllBytes(path));
        }

        private static void SetImage(DesignItem it, string data)
        {
            // ImageData keeps the text even when decoding fails, so a later save writes it back
            // unchanged.
            it.ImageData = data.Trim();
            PictureBox pic = (PictureBox)it.Controls[0];
            if (it.ImageData == "")
            {
                return;
            }
            try
            {
                // 流不关闭: GDI+ 在图片存活期间需要它
                MemoryStream ms = new MemoryStream(Convert.FromBase64String(it.ImageData));
                pic.Image = Image.FromStream(ms);
            }
            catch (Exception)
            {
                pic.Image = null;
            }
        }
        #endregion

        #region 画布尺寸
        public void menuaddheight_Click()
        {
            Height += Step;
        }

        public void menuaddwidth_Click()
        {
            Width += Step;
        }

        public void menusubheight_Click()
        {
            // Shrinking stops at Step, so a height of 80 becomes 50, not 30; growing has no limit.
            Height = Math.Max(Height - Step, Step);
        }

        public void menusubwidth_Click()
        {
            Width = Math.Max(Width - Step, Step);
        }
        #endregion
    }
}

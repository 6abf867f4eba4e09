// Replacement for Crownwood DotNetMagic: only the members NurEmrMaintain uses.
// A tab control that draws its own tab strip; each TabPage is a Panel holding only the
// caller's controls. The docking windows reuse it with a close button.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Controls
{
    public delegate void SelectTabHandler(TabControl sender, TabPage oldPage, TabPage newPage);

    public class TabPage : Panel
    {
        public enum Property
        {
            Title
        }

        public delegate void PropChangeHandler(TabPage page, Property prop, object oldValue);

        private string title = "";

        public TabPage()
        {
        }

        public TabPage(string title)
        {
            this.title = title ?? "";
        }

        public event PropChangeHandler PropertyChanged;

        public string Title
        {
            get { return title; }
            set
            {
                string old = title;
                title = value ?? "";
                if (Parent != null)
                {
                    Parent.Invalidate();
                }
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, Property.Title, old);
                }
            }
        }

        /// <summary>
        /// Stored only; this stub never shows a tooltip for a tab.
        /// </summary>
        public string ToolTip { get; set; }

        // Setting true makes this the selected page of its TabControl.
        public bool Selected
        {
            get
            {
                TabControl tc = Parent as TabControl;
                return tc != null && tc.SelectedPage == this;
            }
            set
            {
                TabControl tc = Parent as TabControl;
                if (value && tc != null)
                {
                    tc.SelectedIndex = tc.Pages.IndexOf(this);
                }
            }
        }

        public Color InactiveBackColor { get; set; }

        /// <summary>
        /// InactiveTextBackColor and SelectTextBackColor are never read by this stub's painting;
        /// only the back and text colours are used.
        /// </summary>
        public Color InactiveTextBackColor { get; set; }

        public Color InactiveTextColor { get; set; }

        public Color SelectBackColor { get; set; }

        public Color SelectTextBackColor { get; set; }

        public Color SelectTextColor { get; set; }
    }

    public class TabPageCollection : IEnumerable
    {
        private readonly TabControl owner;

        internal TabPageCollection(TabControl owner)
        {
            this.owner = owner;
        }

        public TabPage this[int index]
        {
            get { return owner.Pages[index]; }
        }

        public void Add(TabPage page)
        {
            owner.AddPage(page);
        }

        public void AddRange(TabPage[] pages)
        {
            foreach (TabPage page in pages)
            {
                owner.AddPage(page);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return owner.Pages.ToArray().GetEnumerator();
        }
    }

    public class TabControl : Control
    {
        internal readonly List<TabPage> Pages = new List<TabPage>();
        private readonly TabPageCollection tabPages;
        private int selectedIndex;
        internal bool ShowClose;

        public TabControl()
        {
            tabPages = new TabPageCollection(this);
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        public TabPageCollection TabPages
        {
            get { return tabPages; }
        }

        // May be set before any page exists; the page with that index is shown once added.
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (value == selectedIndex)
                {
                    return;
                }
                TabPage old = SelectedPage;
                selectedIndex = value;
                ShowSelected();
                if (SelectionChanged != null)
                {
                    SelectionChanged(this, old, SelectedPage);
                }
            }
        }

        public event SelectTabHandler SelectionChanged;

        /// <summary>
        /// OfficeDockSides, PositionTop, ShowDropSelect and TextTips are only stored here. The stub
        /// always draws its tabs along the top, and nothing reads these values, whereas
        /// DotNetMagic's TabControl applies them to how its tabs are shown.
        /// </summary>
        public bool OfficeDockSides { get; set; }

        public bool PositionTop { get; set; }

        public bool ShowDropSelect { get; set; }

        public bool TextTips { get; set; }

        // The close button of a docking window was clicked.
        internal event EventHandler CloseClicked;

        internal TabPage SelectedPage
        {
            get { return selectedIndex >= 0 && selectedIndex < Pages.Count ? Pages[selectedIndex] : null; }
        }

        private int HeaderHeight
        {
            get { return Font.Height + 8; }
        }

        public override Rectangle DisplayRectangle
        {
            get
            {
                Size s = ClientSize;
                return new Rectangle(0, HeaderHeight, s.Width, Math.Max(0, s.Height - HeaderHeight));
            }
        }

        internal void AddPage(TabPage page)
        {
            Pages.Add(page);
            page.Dock = DockStyle.Fill;
            page.Visible = Pages.Count - 1 == selectedIndex;
            Controls.Add(page);
            Invalidate();
        }

        internal void RemovePage(TabPage page)
        {
            int i = Pages.IndexOf(page);
            if (i < 0)
            {
                return;
            }
            Pages.RemoveAt(i);
            Controls.Remove(page);
            if (i < selectedIndex || selectedIndex >= Pages.Count)
            {
                selectedIndex = Math.Max(0, selectedIndex - 1);
            }
            ShowSelected();
        }

        private void ShowSelected()
        {
            TabPage sel = SelectedPage;
            if (sel != null)
            {
                sel.Visible = true;
                sel.BringToFront();
            }
            foreach (TabPage p in Pages)
            {
                if (p != sel)
                {
                    p.Visible = false;
                }
            }
            Invalidate();
        }

        private Rectangle CloseBox
        {
            get { return new Rectangle(ClientSize.Width - HeaderHeight, 0, HeaderHeight, HeaderHeight); }
        }

        // Tab rectangles in page order.
        private List<Rectangle> TabRects(Graphics g)
        {
            List<Rectangle> rects = new List<Rectangle>();
            int x = 2;
            foreach (TabPage p in Pages)
            {
                int w = TextRenderer.MeasureText(g, p.Title, Font).Width + 12;
                rects.Add(new Rectangle(x, 2, w, HeaderHeight - 2));
                x += w;
            }
            return rects;
        }

        private static Color Pick(Color c, Color fallback)
        {
            return c.IsEmpty ? fallback : c;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.FillRectangle(SystemBrushes.Control, 0, 0, ClientSize.Width, HeaderHeight);
            List<Rectangle> rects = TabRects(g);
            for (int i = 0; i < Pages.Count; i++)
            {
                TabPage p = Pages[i];
                bool sel = i == selectedIndex;
                Rectangle r = rects[i];
                if (!sel)
                {
                    r.Inflate(0, -1);
                    r.Offset(0, 1);
                }
                Color back = sel ? Pick(p.SelectBackColor, SystemColors.Window) : Pick(p.InactiveBackColor, SystemColors.ControlLight);
                Color fore = sel ? Pick(p.SelectTextColor, SystemColors.ControlText) : Pick(p.InactiveTextColor, SystemColors.GrayText);
                using (SolidBrush brush = new SolidBrush(back))
                {
                    g.FillRectangle(brush, r);
                }
                g.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height);
                TextRenderer.DrawText(g, p.Title, Font, r, fore,
                    TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
            g.DrawLine(SystemPens.ControlDark, 0, HeaderHeight - 1, ClientSize.Width, HeaderHeight - 1);
            if (ShowClose && Pages.Count > 0)
            {
                Rectangle c = CloseBox;
                c.Inflate(-6, -6);
                using (Pen pen = new Pen(SystemColors.ControlText, 2))
                {
                    g.DrawLine(pen, c.Left, c.Top, c.Right, c.Bottom);
                    g.DrawLine(pen, c.Left, c.Bottom, c.Right, c.Top);
                }
            }
            base.OnPaint(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && e.Y < HeaderHeight)
            {
                if (ShowClose && Pages.Count > 0 && CloseBox.Contains(e.Location))
                {
                    if (CloseClicked != null)
                    {
                        CloseClicked(this, EventArgs.Empty);
                    }
                }
                else
                {
                    List<Rectangle> rects;
                    using (Graphics g = CreateGraphics())
                    {
                        rects = TabRects(g);
                    }
                    for (int i = 0; i < rects.Count; i++)
                    {
                        if (rects[i].Contains(e.Location))
                        {
                            SelectedIndex = i;
                            break;
                        }
                    }
                }
            }
            base.OnMouseDown(e);
        }
    }
}

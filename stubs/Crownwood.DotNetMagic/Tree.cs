// Replacement for Crownwood DotNetMagic: only the members NurEmrMaintain uses.
// The tree: TreeControl draws its Node objects itself; a Node works with or without a tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Controls
{
    /// <summary>
    /// This stub declares only None; the library's border style enum offers more choices.
    /// </summary>
    public enum TreeBorderStyle
    {
        None
    }

    public enum Indicators
    {
        Box,
        CheckBox
    }

    public enum TreeControlStyles
    {
    }

    public enum LineBoxVisibility
    {
    }

    public class StartDragEventArgs : EventArgs
    {
        private Node node;

        internal StartDragEventArgs(Node node)
        {
            this.node = node;
        }

        public Node Node
        {
            get { return node; }
        }
    }

    public delegate void StartDragEventHandler(TreeControl tc, StartDragEventArgs e);

    public class Node
    {
        private string text = "";
        private Image image;
        private Color backColor = Color.Empty;
        private bool visible = true;
        private NodeCollection nodes;
        internal NodeCollection owner;
        internal bool expanded;
        internal int TextWidth = -1;

        public Node()
        {
            Tooltip = "";
            ImageIndex = -1;
        }

        public object Key { get; set; }

        /// <summary>
        /// Tooltip and ImageIndex are stored but never used by this stub. Only the Image property
        /// is drawn, and no tooltip appears.
        /// </summary>
        public string Tooltip { get; set; }

        public int ImageIndex { get; set; }

        public string Text
        {
            get { return text; }
            set { text = value ?? ""; TextWidth = -1; Changed(true); }
        }

        public Image Image
        {
            get { return image; }
            set { image = value; Changed(true); }
        }

        public Color BackColor
        {
            get { return backColor; }
            set { backColor = value; Changed(false); }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; Changed(true); }
        }

        public NodeCollection Nodes
        {
            get
            {
                if (nodes == null)
                {
                    nodes = new NodeCollection(this, null);
                }
                return nodes;
            }
        }

        // Null for a node at the top of a tree and for a detached node.
        public Node Parent
        {
            get { return owner == null ? null : owner.node; }
        }

        // Only non-null when the node has a parent node.
        public NodeCollection ParentNodes
        {
            get { return Parent == null ? null : Parent.Nodes; }
        }

        // Next node in display order across levels: first child, else next sibling of this
        // node or of the nearest ancestor that has one.
        public Node NextNode
        {
            get
            {
                if (nodes != null && nodes.Count > 0)
                {
                    return nodes[0];
                }
                Node n = this;
                while (n != null && n.owner != null)
                {
                    int i = n.owner.IndexOf(n);
                    if (i + 1 < n.owner.Count)
                    {
                        return n.owner[i + 1];
                    }
                    n = n.Parent;
                }
                return null;
            }
        }

        // Previous node in display order: the deepest last descendant of the previous sibling,
        // else the parent.
        public Node PreviousNode
        {
            get
            {
                if (owner == null)
                {
                    return null;
                }
                int i = owner.IndexOf(this);
                if (i == 0)
                {
                    return Parent;
                }
                Node p = owner[i - 1];
                while (p.nodes != null && p.nodes.Count > 0)
                {
                    p = p.nodes[p.nodes.Count - 1];
                }
                return p;
            }
        }

        // The last child, or null without children.
        public Node LastNode
        {
            get { return nodes == null || nodes.Count == 0 ? null : nodes[nodes.Count - 1]; }
        }

        public string FullPath
        {
            get { return Parent == null ? text : Parent.FullPath + "\\" + text; }
        }

        // The tree showing this node, found through the top-most ancestor.
        internal TreeControl Tree
        {
            get
            {
                Node n = this;
                while (n.Parent != null)
                {
                    n = n.Parent;
                }
                return n.owner == null ? null : n.owner.tree;
            }
        }

        internal bool HasVisibleChildren
        {
            get
            {
                if (nodes != null)
                {
                    foreach (Node n in nodes.List)
                    {
                        if (n.visible)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        public void Expand()
        {
            expanded = true;
            Changed(true);
        }

        public void ExpandAll()
        {
            expanded = true;
            if (nodes != null)
            {
                foreach (Node n in nodes.List)
                {
                    n.ExpandAll();
                }
            }
            Changed(true);
        }

        // Makes this node the focused and selected node of its tree.
        public void Select()
        {
            TreeControl tree = Tree;
            if (tree != null)
            {
                tree.FocusNode = this;
            }
        }

        public void Remove()
        {
            if (owner != null)
            {
                owner.Remove(this);
            }
        }

        internal void Changed(bool layout)
        {
            TreeControl tree = Tree;
            if (tree != null)
            {
                tree.NodesChanged(layout);
            }
        }
    }

    // The children of a node, or the top-level nodes of a tree. Add appends at the end and
    // takes the node out of any collection it was in; enumeration runs over a snapshot.
    public class NodeCollection : IEnumerable
    {
        internal readonly Node node;
        internal readonly TreeControl tree;
        internal readonly List<Node> List = new List<Node>();

        internal NodeCollection(Node node, TreeControl tree)
        {
            this.node = node;
            this.tree = tree;
        }

        public int Count
        {
            get { return List.Count; }
        }

        public Node this[int index]
        {
            get { return List[index]; }
        }

        public void Add(Node item)
        {
            if (item.owner != null)
            {
                item.owner.List.Remove(item);
                item.owner.Changed();
            }
            List.Add(item);
            item.owner = this;
            item.TextWidth = -1;
            Changed();
        }

        // Does nothing when the node is not in this collection.
        public void Remove(Node item)
        {
            if (item.owner == this && List.Remove(item))
            {
                item.owner = null;
                Changed();
            }
        }

        // Detaches every node; the tree's FocusNode is left as it is.
        public void Clear()
        {
            foreach (Node n in List)
            {
                n.owner = null;
            }
            List.Clear();
            Changed();
        }

        public IEnumerator GetEnumerator()
        {
            return List.ToArray().GetEnumerator();
        }

        public int IndexOf(Node item)
        {
            return List.IndexOf(item);
        }

        private void Changed()
        {
            if (tree != null)
            {
                tree.NodesChanged(true);
            }
            else if (node != null)
            {
                node.Changed(true);
            }
        }
    }

    // A tree of Node objects, drawn by the control itself: expand box, the node's Image and its
    // Text on the node's BackColor. A click or double-click sets FocusNode before Click and
    // DoubleClick fire; dragging a node raises NodeDrag.
    public class TreeControl : ScrollableControl
    {
        private const int Indent = 18;
        private const int ImageSize = 16;
        private readonly NodeCollection nodes;
        private readonly List<Node> rows = new List<Node>();
        private readonly List<int> levels = new List<int>();
        private bool rowsDirty = true;
        private Node focusNode;
        private Node dragNode;
        private Point dragStart;

        public TreeControl()
        {
            nodes = new NodeCollection(null, this);
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw
                | ControlStyles.Selectable, true);
            // Own colours, like a list control: the host panel's light ForeColor is not inherited.
            BackColor = SystemColors.Window;
            ForeColor = SystemColors.WindowText;
            AutoScroll = true;
            SelectedNoFocusBackColor = SystemColors.Control;
        }

        public NodeCollection Nodes
        {
            get { return nodes; }
        }

        // The current node. It is kept by the control itself, so it survives Nodes.Clear().
        public Node FocusNode
        {
            get { return focusNode; }
            set
            {
                focusNode = value;
                if (value != null)
                {
                    EnsureVisible(value);
                }
                Invalidate();
            }
        }

        // The same node as FocusNode (single selection).
        public Node SelectedNode
        {
            get { return FocusNode; }
            set { FocusNode = value; }
        }

        public event StartDragEventHandler NodeDrag;

        /// <summary>
        /// BorderStyle, Indicators, LineVisibility, HotBackColor and HotForeColor are only stored.
        /// This stub always draws plus/minus boxes with no lines, no hot tracking and no border,
        /// whereas DotNetMagic's TreeControl applies them.
        /// </summary>
        public TreeBorderStyle BorderStyle { get; set; }

        public Indicators Indicators { get; set; }

        public LineBoxVisibility LineVisibility { get; set; }

        public Color HotBackColor { get; set; }

        public Color HotForeColor { get; set; }

        // Text colour of the selected node; Empty means the system highlight text colour.
        public Color SelectedForeColor { get; set; }

        public Color SelectedNoFocusBackColor { get; set; }

        /// <summary>
        /// The body is empty, so the style argument is ignored. DotNetMagic's TreeControl uses this
        /// call to apply a preset group of appearance settings.
        /// </summary>
        public void SetTreeControlStyle(TreeControlStyles style)
        {
        }

        // Expands the top-level nodes.
        public void Expand()
        {
            foreach (Node n in nodes.List)
            {
                n.expanded = true;
            }
            NodesChanged(true);
        }

        public void ExpandAll()
        {
            foreach (Node n in nodes.List)
            {
                n.ExpandAll();
            }
            NodesChanged(true);
        }

        // The node on the row at a client point, or null.
        public Node GetNodeAt(Point clientPoint)
        {
            int row = RowAt(clientPoint.Y);
            return row < 0 ? null : rows[row];
        }

        internal void NodesChanged(bool layout)
        {
            if (layout)
            {
                rowsDirty = true;
            }
            Invalidate();
        }

        private int RowHeight
        {
            get { return Math.Max(Font.Height, ImageSize) + 2; }
        }

        private int RowAt(int clientY)
        {
            EnsureRows();
            int y = clientY - AutoScrollPosition.Y;
            if (y < 0)
            {
                return -1;
            }
            int row = y / RowHeight;
            return row < rows.Count ? row : -1;
        }

        private void EnsureRows()
        {
            if (!rowsDirty)
            {
                return;
            }
            rowsDirty = false;
            rows.Clear();
            levels.Clear();
            AddRows(nodes, 0);
            int width = 0;
            for (int i = 0; i < rows.Count; i++)
            {
                Node n = rows[i];
                if (n.TextWidth < 0)
                {
                    n.TextWidth = TextRenderer.MeasureText(n.Text, Font).Width;
                }
                width = Math.Max(width, TextLeft(n, levels[i]) + n.TextWidth + 4);
            }
            Size size = new Size(width, rows.Count * RowHeight);
            if (AutoScrollMinSize != size)
            {
                AutoScrollMinSize = size;
            }
        }

        private void AddRows(NodeCollection list, int level)
        {
            foreach (Node n in list.List)
            {
                if (!n.Visible)
                {
                    continue;
                }
                rows.Add(n);
                levels.Add(level);
                if (n.expanded)
                {
                    AddRows(n.Nodes, level + 1);
                }
            }
        }

        private static void ResetWidths(NodeCollection list)
        {
            foreach (Node n in list.List)
            {
                n.TextWidth = -1;
                ResetWidths(n.Nodes);
            }
        }

        private static int TextLeft(Node n, int level)
        {
            return 2 + level * Indent + Indent + (n.Image != null ? ImageSize + 2 : 0);
        }

        private void EnsureVisible(Node node)
        {
            for (Node p = node.Parent; p != null; p = p.Parent)
            {
                if (!p.expanded)
                {
                    p.expanded = true;
                    rowsDirty = true;
                }
            }
            EnsureRows();
            int row = rows.IndexOf(node);
            if (row < 0)
            {
                return;
            }
            int top = row * RowHeight;
            int y = -AutoScrollPosition.Y;
            if (top < y)
            {
                y = top;
            }
            else if (top + RowHeight > y + ClientSize.Height)
            {
                y = top + RowHeight - ClientSize.Height;
            }
            AutoScrollPosition = new Point(-AutoScrollPosition.X, y);
        }

        protected override void OnFontChanged(EventArgs e)
        {
            ResetWidths(nodes);
            rowsDirty = true;
            base.OnFontChanged(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            EnsureRows();
            Graphics g = e.Graphics;
            int h = RowHeight;
            int first = Math.Max(0, (e.ClipRectangle.Top - AutoScrollPosition.Y) / h);
            int last = Math.Min(rows.Count - 1, (e.ClipRectangle.Bottom - AutoScrollPosition.Y) / h);
            using (Pen pen = new Pen(SystemColors.ControlDark))
            {
                for (int i = first; i <= last; i++)
                {
                    Node n = rows[i];
                    int x = AutoScrollPosition.X + 2 + levels[i] * Indent;
                    int y = AutoScrollPosition.Y + i * h;
                    if (n.HasVisibleChildren)
                    {
                        Rectangle box = new Rectangle(x + 4, y + h / 2 - 4, 8, 8);
                        g.FillRectangle(SystemBrushes.Window, box);
                        g.DrawRectangle(pen, box);
                        g.DrawLine(Pens.Black, box.Left + 2, box.Top + 4, box.Right - 2, box.Top + 4);
                        if (!n.expanded)
                        {
                            g.DrawLine(Pens.Black, box.Left + 4, box.Top + 2, box.Left + 4, box.Bottom - 2);
                        }
                    }
                    x += Indent;
                    if (n.Image != null)
                    {
                        g.DrawImage(n.Image, new Rectangle(x, y + (h - ImageSize) / 2, ImageSize, ImageSize));
                        x += ImageSize + 2;
                    }
                    Rectangle tr = new Rectangle(x, y, n.TextWidth + 2, h);
                    Color fore = ForeColor;
                    Color back = n.BackColor;
                    if (n == focusNode)
                    {
                        back = Focused ? SystemColors.Highlight : SelectedNoFocusBackColor;
                        fore = !SelectedForeColor.IsEmpty ? SelectedForeColor
                            : Focused ? SystemColors.HighlightText : ForeColor;
                    }
                    if (!back.IsEmpty)
                    {
                        using (SolidBrush brush = new SolidBrush(back))
                        {
                            g.FillRectangle(brush, tr);
                        }
                    }
                    TextRenderer.DrawText(g, n.Text, Font, tr, fore,
                        TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
                }
            }
            base.OnPaint(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            int row = RowAt(e.Y);
            if (row >= 0)
            {
                Node n = rows[row];
                int boxLeft = AutoScrollPosition.X + 2 + levels[row] * Indent;
                if (n.HasVisibleChildren && e.Button == MouseButtons.Left
                    && e.X >= boxLeft && e.X < boxLeft + Indent)
                {
                    n.expanded = !n.expanded;
                    NodesChanged(true);
                }
                else
                {
                    focusNode = n;
                    Invalidate();
                    if (e.Button == MouseButtons.Left)
                    {
                        if (e.Clicks == 2 && n.HasVisibleChildren)
                        {
                            n.expanded = !n.expanded;
                            NodesChanged(true);
                        }
                        dragNode = n;
                        dragStart = e.Location;
                    }
                }
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (dragNode != null && e.Button == MouseButtons.Left
                && (Math.Abs(e.X - dragStart.X) > SystemInformation.DragSize.Width / 2
                || Math.Abs(e.Y - dragStart.Y) > SystemInformation.DragSize.Height / 2))
            {
                Node n = dragNode;
                dragNode = null;
                if (NodeDrag != null)
                {
                    NodeDrag(this, new StartDragEventArgs(n));
                }
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            dragNode = null;
            base.OnMouseUp(e);
        }
    }
}

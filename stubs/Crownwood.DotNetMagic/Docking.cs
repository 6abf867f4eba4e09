// Replacement for Crownwood DotNetMagic: only the members NurEmrMaintain uses.
// Docking: each WindowContent is a panel docked left or right in the host (with a splitter),
// or stacked in the area that is left over (DockTop). It shows its contents as tabs with a
// close button; closing a tab hides that content and raises ContentHidden.
using System;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;
using TabPage = Crownwood.DotNetMagic.Controls.TabPage;

namespace Crownwood.DotNetMagic.Docking
{
    public enum State
    {
        DockLeft,
        DockRight,
        DockTop
    }

    public class ContentCollection : CollectionWithEvents
    {
        private readonly DockingManager manager;

        internal ContentCollection(DockingManager manager)
        {
            this.manager = manager;
        }

        public Content this[int index]
        {
            get { return (Content)List[index]; }
        }

        // Creates a content for the control without showing it.
        public Content Add(Control control, string title, ImageList imageList, int imageIndex)
        {
            Content c = new Content(manager, control, title);
            List.Add(c);
            return c;
        }

        internal void AddContent(Content c)
        {
            List.Add(c);
        }

        internal void RemoveContent(Content c)
        {
            List.Remove(c);
        }
    }

    public class Content
    {
        private readonly DockingManager manager;
        private readonly Control control;
        private readonly string title;
        internal WindowContent Window;
        internal TabPage Page;

        internal Content(DockingManager manager, Control control, string title)
        {
            this.manager = manager;
            this.control = control;
            this.title = title ?? "";
            DisplaySize = new Size(200, 200);
        }

        public Control Control
        {
            get { return control; }
        }

        public string Title
        {
            get { return title; }
        }

        public string FullTitle
        {
            get { return title; }
        }

        // Width of a left or right window opened for this content.
        public Size DisplaySize { get; set; }

        public object Tag { get; set; }

        public bool CaptionBar { get; set; }

        public bool HideButton { get; set; }

        public DockingManager DockingManager
        {
            get { return manager; }
        }

        // Makes this content the current tab of its window.
        public void BringToFront()
        {
            if (Window != null)
            {
                Window.Tabs.SelectedIndex = Window.Tabs.Pages.IndexOf(Page);
            }
        }
    }

    public class WindowContent : Panel
    {
        private readonly DockingManager manager;
        private readonly ContentCollection contents;
        internal readonly State State;
        internal readonly Crownwood.DotNetMagic.Controls.TabControl Tabs;
        internal Splitter Splitter;

        internal WindowContent(DockingManager manager, State state)
        {
            this.manager = manager;
            State = state;
            contents = new ContentCollection(manager);
            Tabs = new Crownwood.DotNetMagic.Controls.TabControl();
            Tabs.Dock = DockStyle.Fill;
            Tabs.ShowClose = true;
            Tabs.CloseClicked += delegate
            {
                if (CurrentContent != null)
                {
                    this.manager.HideContent(CurrentContent);
                }
            };
            Controls.Add(Tabs);
        }

        public ContentCollection Contents
        {
            get { return contents; }
        }

        // The content on the selected tab, or null when the window is empty.
        public Content CurrentContent
        {
            get
            {
                TabPage page = Tabs.SelectedPage;
                foreach (Content c in contents)
                {
                    if (c.Page == page)
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        // Shows the content's control on a new tab and selects it. A Form becomes a child
        // control without border.
        internal void AddContent(Content c)
        {
            TabPage page = new TabPage(c.Title);
            Control ctl = c.Control;
            Form form = ctl as Form;
            if (form != null)
            {
                form.TopLevel = false;
                form.FormBorderStyle = FormBorderStyle.None;
            }
            ctl.Dock = DockStyle.Fill;
            page.Controls.Add(ctl);
            ctl.Visible = true;
            c.Window = this;
            c.Page = page;
            contents.AddContent(c);
            Tabs.AddPage(page);
            c.BringToFront();
        }

        internal void RemoveContent(Content c)
        {
            Tabs.RemovePage(c.Page);
            c.Page.Controls.Remove(c.Control);
            c.Page.Dispose();
            c.Page = null;
            c.Window = null;
            contents.RemoveContent(c);
        }
    }

    public class DockingManager
    {
        private readonly Control host;
        private readonly ContentCollection contents;
        private Panel topArea;

        public DockingManager(Control hostContainer, VisualStyle style)
        {
            host = hostContainer;
            contents = new ContentCollection(this);
        }

        public delegate void ContentHandler(Content c, EventArgs cea);

        public delegate void TabControlCreatedHandler(Crownwood.DotNetMagic.Controls.TabControl tabControl);

        public event ContentHandler ContentHidden;

#pragma warning disable 0067
        // There is no auto-hide here, so this is never raised.
        public event ContentHandler ContentAutoHideClosed;
#pragma warning restore 0067

        public event TabControlCreatedHandler TabControlCreated;

        public ContentCollection Contents
        {
            get { return contents; }
        }

        // Opens a new window on the given side showing the content (moved there if it is shown
        // elsewhere).
        public WindowContent AddContentWithState(Content c, State state)
        {
            WindowContent w = new WindowContent(this, state);
            if (TabControlCreated != null)
            {
                TabControlCreated(w.Tabs);
            }
            AddContentToWindowContent(c, w);
            return w;
        }

        // Adds the content as a tab of the window (moved there if it is shown elsewhere).
        public void AddContentToWindowContent(Content c, WindowContent w)
        {
            if (c.Window == w)
            {
                c.BringToFront();
                return;
            }
            if (c.Window != null)
            {
                RemoveFromWindow(c);
            }
            if (w.Parent == null)
            {
                ShowWindow(w, c.DisplaySize);
            }
            w.AddContent(c);
        }

        // Takes the content out of its window and raises ContentHidden. The content stays in
        // Contents and its control is not disposed.
        public void HideContent(Content c)
        {
            if (c.Window == null)
            {
                return;
            }
            RemoveFromWindow(c);
            if (ContentHidden != null)
            {
                ContentHidden(c, EventArgs.Empty);
            }
        }

        private void RemoveFromWindow(Content c)
        {
            WindowContent w = c.Window;
            w.RemoveContent(c);
            if (w.Contents.Count == 0 && w.Parent != null)
            {
                w.Parent.Controls.Remove(w);
                if (w.Splitter != null)
                {
                    host.Controls.Remove(w.Splitter);
                    w.Splitter.Dispose();
                    w.Splitter = null;
                }
            }
        }

        // Side windows dock inside the ones already there; DockTop windows share the area in
        // the middle, one above the other.
        private void ShowWindow(WindowContent w, Size size)
        {
            if (w.State == State.DockTop)
            {
                if (topArea == null)
                {
                    topArea = new Panel();
                    topArea.Dock = DockStyle.Fill;
                    topArea.BackColor = host.BackColor;
                    topArea.Layout += LayoutTopArea;
                    host.Controls.Add(topArea);
                }
                topArea.Controls.Add(w);
            }
            else
            {
                DockStyle side = w.State == State.DockLeft ? DockStyle.Left : DockStyle.Right;
                // At most half of what the side windows already there leave free, so that the
                // middle area keeps a width: a form in it sized to nothing loops on being shown.
                int free = host.ClientSize.Width;
                foreach (Control other in host.Controls)
                {
                    if (other is WindowContent || other is Splitter)
                    {
                        free -= other.Width;
                    }
                }
                int width = size.Width;
                if (host.ClientSize.Width > 0)
                {
                    width = Math.Min(width, free / 2);
                }
                w.Dock = side;
                w.Width = Math.Max(width, 50);
                w.Splitter = new Splitter();
                w.Splitter.Dock = side;
                host.Controls.Add(w);
                host.Controls.Add(w.Splitter);
                w.BringToFront();
                w.Splitter.BringToFront();
            }
            if (topArea != null)
            {
                topArea.BringToFront();
            }
        }

        private void LayoutTopArea(object sender, LayoutEventArgs e)
        {
            int n = topArea.Controls.Count;
            Size s = topArea.ClientSize;
            // Suspended so that placing a window does not lay the area out again from inside.
            topArea.SuspendLayout();
            for (int i = 0; i < n; i++)
            {
                int h = s.Height / n;
                topArea.Controls[i].SetBounds(0, i * h, s.Width, i == n - 1 ? s.Height - i * h : h);
            }
            topArea.ResumeLayout(false);
        }
    }
}

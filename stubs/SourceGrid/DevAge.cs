// Replacement for DevAge (header visual element, border, shell open, error dialog): only the members NurEmrMaintain uses.
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace DevAge.Drawing
{
    /// <summary>The border drawn around a rectangle; NoBorder has width 0.</summary>
    public struct RectangleBorder
    {
        public RectangleBorder(int width)
        {
            Width = width;
        }

        public int Width { get; }

        public static RectangleBorder NoBorder
        {
            get { return new RectangleBorder(0); }
        }
    }
}

namespace DevAge.Drawing.VisualElements
{
    /// <summary>The background of a column header: fill color and border.</summary>
    public class ColumnHeader
    {
        public Color BackColor { get; set; }
        public DevAge.Drawing.RectangleBorder Border { get; set; }
    }
}

namespace DevAge.Shell
{
    public static class Utilities
    {
        /// <summary>Opens a file with the program the system associates with it.</summary>
        public static void OpenFile(string path)
        {
            ProcessStartInfo info = new ProcessStartInfo(path);
            info.UseShellExecute = true;
            Process.Start(info);
        }
    }
}

namespace DevAge.Windows.Forms
{
    public static class ErrorDialog
    {
        /// <summary>Shows the exception (type, message and stack trace) in a modal error box owned by owner.</summary>
        public static void Show(IWin32Window owner, Exception ex, string caption)
        {
            MessageBox.Show(owner, ex.ToString(), caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}

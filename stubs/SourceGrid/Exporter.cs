// Replacement for SourceGrid.Exporter (CSV, HTML and bitmap export): only the members NurEmrMaintain uses.
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;

namespace SourceGrid.Exporter
{
    public enum ExportHTMLMode
    {
        All
    }

    /// <summary>Writes the grid (column captions, then the rows) as comma-separated text.</summary>
    public class CSV
    {
        public void Export(Grid grid, TextWriter writer)
        {
            GridRange range = grid.CompleteRange;
            string[] fields = new string[range.ColumnCount];
            if (grid.ColumnHeadersVisible)
            {
                for (int c = 0; c < range.ColumnCount; c++)
                {
                    fields[c] = Quote(grid.Columns[range.FirstColumn + c].HeaderText);
                }
                writer.WriteLine(string.Join(",", fields));
            }
            for (int r = 0; r < range.RowCount; r++)
            {
                for (int c = 0; c < range.ColumnCount; c++)
                {
                    fields[c] = Quote(grid.CellText(range.FirstRow + r, range.FirstColumn + c));
                }
                writer.WriteLine(string.Join(",", fields));
            }
            writer.Flush();
        }

        private static string Quote(string text)
        {
            if (text.IndexOfAny(new char[] { ',', '"', '\r', '\n' }) < 0)
            {
                return text;
            }
            return "\"" + text.Replace("\"", "\"\"") + "\"";
        }
    }

    /// <summary>Writes the grid as an HTML table into the stream given to the constructor.</summary>
    public class HTML
    {
        private readonly Stream output;

        // This export writes the table only (no image files), so folder and the third argument are not used.
        public HTML(ExportHTMLMode mode, string folder, string name, Stream output)
        {
            this.output = output;
        }

        public void Export(Grid grid)
        {
            GridRange range = grid.CompleteRange;
            using (StreamWriter writer = new StreamWriter(output, new UTF8Encoding(false), 4096, true))
            {
                writer.WriteLine("<!DOCTYPE html>");
                writer.WriteLine("<html><head><meta charset=\"utf-8\"><title></title></head><body>");
                writer.WriteLine("<table border=\"1\" cellspacing=\"0\" cellpadding=\"2\">");
                if (grid.ColumnHeadersVisible)
                {
                    writer.Write("<tr>");
                    for (int c = 0; c < range.ColumnCount; c++)
                    {
                        writer.Write("<th>" + WebUtility.HtmlEncode(grid.Columns[range.FirstColumn + c].HeaderText) + "</th>");
                    }
                    writer.WriteLine("</tr>");
                }
                for (int r = 0; r < range.RowCount; r++)
                {
                    writer.Write("<tr>");
                    for (int c = 0; c < range.ColumnCount; c++)
                    {
                        writer.Write("<td>" + WebUtility.HtmlEncode(grid.CellText(range.FirstRow + r, range.FirstColumn + c)) + "</td>");
                    }
                    writer.WriteLine("</tr>");
                }
                writer.WriteLine("</table></body></html>");
                writer.Flush();
            }
        }
    }

    /// <summary>Draws a range of the grid (column captions, then the cells) into a new bitmap.</summary>
    public class Image
    {
        public Bitmap Export(Grid grid, GridRange range)
        {
            int headerHeight = grid.ColumnHeadersVisible ? grid.ColumnHeadersHeight : 0;
            int width = 0;
            for (int c = 0; c < range.ColumnCount; c++)
            {
                width += grid.Columns[range.FirstColumn + c].Width;
            }
            int height = headerHeight;
            for (int r = 0; r < range.RowCount; r++)
            {
                height += grid.Rows[range.FirstRow + r].Height;
            }

            Bitmap bmp = new Bitmap(Math.Max(width, 1), Math.Max(height, 1));
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(grid.DefaultCellStyle.BackColor);
                int x = 0;
                for (int c = 0; c < range.ColumnCount; c++)
                {
                    DataGridViewColumn column = grid.Columns[range.FirstColumn + c];
                    int y = 0;
                    if (headerHeight > 0)
                    {
                        Rectangle cell = new Rectangle(x, y, column.Width, headerHeight);
                        DrawCell(g, grid, cell, column.HeaderText, grid.ColumnHeadersDefaultCellStyle);
                        y += headerHeight;
                    }
                    for (int r = 0; r < range.RowCount; r++)
                    {
                        int rowHeight = grid.Rows[range.FirstRow + r].Height;
                        Rectangle cell = new Rectangle(x, y, column.Width, rowHeight);
                        DrawCell(g, grid, cell, grid.CellText(range.FirstRow + r, range.FirstColumn + c), grid.DefaultCellStyle);
                        y += rowHeight;
                    }
                    x += column.Width;
                }
            }
            return bmp;
        }

        private static void DrawCell(Graphics g, Grid grid, Rectangle cell, string text, DataGridViewCellStyle style)
        {
            using (Brush back = new SolidBrush(style.BackColor))
            {
                g.FillRectangle(back, cell);
            }
            TextRenderer.DrawText(g, text, style.Font ?? grid.Font, cell, style.ForeColor,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            using (Pen line = new Pen(grid.GridColor))
            {
                g.DrawRectangle(line, cell.X, cell.Y, cell.Width - 1, cell.Height - 1);
            }
        }
    }
}

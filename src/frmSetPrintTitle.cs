/*
 * Edits the print column headers kept under Root/THEAD of the XmlDocument that the caller assigns
 * to xmlprndoc before showing the dialog. On load, the grid is filled from the existing TH
 * children. When THEAD is absent or empty, it is filled from the element names under Root/QtData
 * instead, each with a default width of 80. Confirming first checks that every width is blank or
 * an integer, then clears THEAD and rebuilds it from the grid rows in order. Cancelling closes
 * without touching the document.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace NurEmrMaintain
{
    /// <summary>
    /// 打印表头设置: 编辑传入文档的Root/THEAD, 每列一个子元素 TH&lt;n&gt; Field= Text= Width=.
    /// 还没有表头时按查询字段(Root/QtData)列出. 确定时改写THEAD, 取消时文档不变.
    /// </summary>
    public class frmSetPrintTitle : Form
    {
        /// <summary>
        /// Must be set before the form loads; Load reads it and OK writes into the same object, so
        /// the caller sees the edits there.
        /// </summary>
        public XmlDocument xmlprndoc;
        /// <summary>
        /// Only used in the caption; an empty value leaves the default title.
        /// </summary>
        public string PrnCode = "";

        private DataGridView grid;
        private Button butOk;
        private Button butCancel;

        public frmSetPrintTitle()
        {
            grid = new DataGridView();
            grid.Dock = DockStyle.Fill;
            // The trailing new row lets users append columns; both loops in butOk_Click skip it
            // through IsNewRow.
            grid.AllowUserToAddRows = true;
            grid.AllowUserToDeleteRows = true;
            // Column order is fixed: cells 0, 1 and 2 map to the Field, Text and Width attributes
            // through the Cell and Att calls.
            grid.Columns.Add("Field", "字段");
            grid.Columns.Add("Text", "表头名称");
            grid.Columns.Add("Width", "宽度");
            grid.Columns[1].Width = 140;

            Panel bottom = new Panel();
            bottom.Dock = DockStyle.Bottom;
            bottom.Height = 40;
            butOk = new Button();
            butOk.Text = "确定";
            butOk.Location = new Point(120, 8);
            butOk.Size = new Size(75, 25);
            butOk.Click += new EventHandler(butOk_Click);
            butCancel = new Button();
            butCancel.Text = "取消";
            butCancel.Location = new Point(210, 8);
            butCancel.Size = new Size(75, 25);
            // Setting DialogResult makes this button close the modal dialog without any handler,
            // so the document stays as it was.
            butCancel.DialogResult = DialogResult.Cancel;
            bottom.Controls.Add(butOk);
            bottom.Controls.Add(butCancel);

            this.Controls.Add(grid);
            this.Controls.Add(bottom);
            this.CancelButton = butCancel;
            this.ClientSize = new Size(420, 320);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "打印表头设置";
            this.Load += new EventHandler(frmSetPrintTitle_Load);
        }

        private void frmSetPrintTitle_Load(object sender, EventArgs e)
        {
            if (PrnCode != "")
            {
                this.Text = "打印表头设置: " + PrnCode;
            }
            // A missing document or Root element leaves the grid empty.
            XmlNode root = xmlprndoc == null ? null : xmlprndoc["Root"];
            if (root == null)
            {
                return;
            }
            // Existing headers take priority; QtData is used only as a starting list when THEAD
            // has no children.
            if (root["THEAD"] != null && root["THEAD"].HasChildNodes)
            {
                foreach (XmlNode th in root["THEAD"].ChildNodes)
                {
                    grid.Rows.Add(Att(th, "Field"), Att(th, "Text"), Att(th, "Width"));
                }
            }
            else if (root["QtData"] != null)
            {
                foreach (XmlNode fld in root["QtData"].ChildNodes)
                {
                    // Each query field, e.g. an element named Age, becomes the row Age / Age / 80,
                    // so the field name doubles as the caption until edited.
                    grid.Rows.Add(fld.Name, fld.Name, "80");
                }
            }
        }

        private static string Att(XmlNode nd, string name)
        {
            // Returns an empty string for missing attributes and for non-element nodes such as
            // comments, whose Attributes is null, so every row gets three cells.
            return nd.Attributes == null || nd.Attributes[name] == null ? "" : nd.Attributes[name].Value;
        }

        private static string Cell(DataGridViewRow row, int i)
        {
            // Never-edited cells hold null and become empty strings; surrounding spaces are
            // trimmed, so " 80 " still parses.
            return row.Cells[i].Value == null ? "" : row.Cells[i].Value.ToString().Trim();
        }

        private void butOk_Click(object sender, EventArgs e)
        {
            // Validation runs in its own pass before THEAD is cleared, so a bad width aborts with
            // the document unchanged.
            foreach (DataGridViewRow row in grid.Rows)
            {
                int w;
                // Blank widths pass and are stored as an empty Width attribute.
                if (!row.IsNewRow && Cell(row, 2) != "" && !int.TryParse(Cell(row, 2), out w))
                {
                    MessageBox.Show("宽度必须是整数: " + Cell(row, 2));
                    return;
                }
            }
            XmlNode root = xmlprndoc["Root"];
            XmlNode thead = root["THEAD"];
            if (thead == null)
            {
                thead = xmlprndoc.CreateElement("THEAD");
                root.AppendChild(thead);
            }
            // RemoveAll drops the old TH children and also any attributes on THEAD itself.
            thead.RemoveAll();
            int n = 0;
            foreach (DataGridViewRow row in grid.Rows)
            {
                // Rows with neither field nor caption are dropped, even if they hold a width.
                if (row.IsNewRow || (Cell(row, 0) == "" && Cell(row, 1) == ""))
                {
                    continue;
                }
                // Names come from n rather than the row index, so skipped rows leave no gaps:
                // three kept rows become TH0, TH1 and TH2.
                XmlElement th = xmlprndoc.CreateElement("TH" + n.ToString());
                th.SetAttribute("Field", Cell(row, 0));
                th.SetAttribute("Text", Cell(row, 1));
                th.SetAttribute("Width", Cell(row, 2));
                thead.AppendChild(th);
                n++;
            }
            // The OK button has no DialogResult of its own, so setting it here is what closes the
            // modal dialog.
            this.DialogResult = DialogResult.OK;
        }
    }
}

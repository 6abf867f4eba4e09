// Replacement for SourceGrid (grid, data grid, header view): only the members NurEmrMaintain uses.
using System.Drawing;
using System.Windows.Forms;

namespace SourceGrid
{
    /// <summary>A grid control. Its rows, columns and cells are those of the DataGridView it is built on.</summary>
    public class Grid : DataGridView
    {
        /// <summary>All data rows and all columns of the grid.</summary>
        public GridRange CompleteRange
        {
            get
            {
                int rows = RowCount;
                if (rows > 0 && Rows[rows - 1].IsNewRow)
                {
                    rows--;
                }
                return new GridRange(0, 0, rows, ColumnCount);
            }
        }

        /// <summary>The text a cell shows, as read by the exporters.</summary>
        internal string CellText(int row, int column)
        {
            return System.Convert.ToString(this[column, row].FormattedValue);
        }
    }

    /// <summary>A grid bound to a data source (DataSource of the DataGridView).</summary>
    public class DataGrid : Grid
    {
    }

    /// <summary>A rectangular block of cells: rows FirstRow.., columns FirstColumn...</summary>
    public class GridRange
    {
        public GridRange(int firstRow, int firstColumn, int rowCount, int columnCount)
        {
            FirstRow = firstRow;
            FirstColumn = firstColumn;
            RowCount = rowCount;
            ColumnCount = columnCount;
        }

        public int FirstRow { get; }
        public int FirstColumn { get; }
        public int RowCount { get; }
        public int ColumnCount { get; }
    }
}

namespace SourceGrid.Cells.Views
{
    /// <summary>The look of column-header cells: background element, text color and font.</summary>
    public class ColumnHeader
    {
        public DevAge.Drawing.VisualElements.ColumnHeader Background { get; set; }
        public Color ForeColor { get; set; }
        public Font Font { get; set; }
    }
}

// The program imports these namespaces without using anything from them; one type each lets the
// using lines resolve. The names avoid every simple name those files use unqualified.
namespace SourceGrid.Cells.Controllers
{
    internal static class ControllersNamespace
    {
    }
}

namespace SourceGrid.Cells.Editors
{
    internal static class EditorsNamespace
    {
    }
}

namespace SourceGrid.Extensions
{
    internal static class ExtensionsNamespace
    {
    }
}

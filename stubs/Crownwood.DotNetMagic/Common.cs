// Replacement for Crownwood DotNetMagic: only the members NurEmrMaintain uses.
// Common types, ButtonWithStyle, the main form base class and the (empty) TabbedGroups
// namespace.
using System.Collections;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Common
{
    public enum VisualStyle
    {
        IDE2005
    }

    public delegate void CollectionChange(int index, object value);

    // A collection that tells subscribers about every item inserted into it.
    public class CollectionWithEvents : CollectionBase
    {
        public event CollectionChange Inserted;

        protected override void OnInsertComplete(int index, object value)
        {
            base.OnInsertComplete(index, value);
            if (Inserted != null)
            {
                Inserted(index, value);
            }
        }
    }
}

namespace Crownwood.DotNetMagic.Controls
{
    // Used like an ordinary Button.
    public class ButtonWithStyle : Button
    {
    }
}

namespace Crownwood.DotNetMagic.Forms
{
    // Base class of the main window; a plain Form.
    public class DotNetMagicForm : Form
    {
    }
}

namespace Crownwood.DotNetMagic.TabbedGroups
{
    // frmMain imports this namespace but uses nothing from it.
    internal static class Placeholder
    {
    }
}

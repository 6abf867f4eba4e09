/*
 * Selects the shape under the press point, drags it by the mouse delta, and adds a history entry
 * only when it actually moved.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace NurEmrMaintain
{
    ///<summary>
    /// 选择工具: 按下时选中鼠标下的图形(frmdesignRep.selShapIndex, 没有为-1), 拖动时移动它
    ///</summary>
    public class HandTool : BaseTool
    {
        public override void mouseDown(object sender, MouseEventArgs e, frmdesignRep objC)
        {
            ArrayList shapes = getRefCADPanel().getCurrentShapes();
            frmdesignRep.selShapIndex = -1;
            setOperShape(null);
            // The walk starts at the end of the list, so the shape added last wins where shapes
            // overlap; every shape is deselected in the same pass and only the first hit is
            // selected.
            for (int i = shapes.Count - 1; i >= 0; i--)
            {
                BaseShape shape = (BaseShape)shapes[i];
                shape.selected = false;
                if (frmdesignRep.selShapIndex == -1 && shape.contains(getDownPoint()))
                {
                    shape.selected = true;
                    frmdesignRep.selShapIndex = i;
                    setOperShape(shape);
                }
            }
            getRefCADPanel().Refresh();
        }

        public override void mouseDrag(object sender, MouseEventArgs e)
        {
            if (getOperShape() == null)
            {
                return;
            }
            // Moves by the delta between consecutive drag points kept by BaseTool, so the shape
            // follows the mouse without drift.
            getOperShape().move(getNewDragPoint().X - getOldDragPoint().X, getNewDragPoint().Y - getOldDragPoint().Y);
            getRefCADPanel().Refresh();
        }

        public override void mouseMove(object sender, MouseEventArgs e) { }

        /// <summary>
        /// 移动过的图形记入历史
        /// </summary>
        public override void mouseUp(object sender, MouseEventArgs e)
        {
            // A press without dragging only selects and adds no history entry.
            if (getOperShape() != null && getNewDragPoint() != getDownPoint())
            {
                getRefCADPanel().record();
            }
        }

        public override void unSet() { }

        public override void set() { }
    }
}

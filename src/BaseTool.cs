/*
 * Turns mouse events into point tracking in canvas space and hands them to abstract hooks that
 * each concrete tool implements. The host calls superMouseDown first, then superMouseDrag or
 * superMouseMove repeatedly, then superMouseUp. Each wrapper updates the stored points around its
 * hook, so the hook sees both the previous and the current position. Drawing tools can use
 * startShape, dragShape and endShape in those hooks to add, stretch and then keep or drop a shape.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NurEmrMaintain
{
    ///<summary>
    /// 绘图工具的基类: 记录按下、拖动、移动的点, 再交给具体工具处理
    ///</summary>
    public abstract class BaseTool
    {
        private frmdesignRep refCADPanel;
        private BaseShape operShape;
        private Point downPoint;
        private Point oldDragPoint;
        private Point newDragPoint;
        private Point oldMovePoint;
        private Point newMovePoint;

        public abstract void mouseDown(object sender, MouseEventArgs e, frmdesignRep objC);
        public abstract void mouseDrag(object sender, MouseEventArgs e);
        public abstract void mouseMove(object sender, MouseEventArgs e);
        public abstract void mouseUp(object sender, MouseEventArgs e);
        public abstract void set();
        public abstract void unSet();

        public void setRefCADPanel(frmdesignRep refCADPanel)
        {
            this.refCADPanel = refCADPanel;
        }

        public frmdesignRep getRefCADPanel()
        {
            return refCADPanel;
        }

        public void setOperShape(BaseShape operShape)
        {
            this.operShape = operShape;
        }

        public BaseShape getOperShape()
        {
            return operShape;
        }

        public Point getDownPoint()
        {
            return downPoint;
        }

        public Point getOldDragPoint()
        {
            return oldDragPoint;
        }

        public Point getNewDragPoint()
        {
            return newDragPoint;
        }

        /// <summary>
        /// 画布坐标: 鼠标位置减去滚动偏移, 绘制时再加回来
        /// </summary>
        private static Point toCanvas(Point p)
        {
            return new Point(p.X - BaseShape.offX, p.Y - BaseShape.offY);
        }

        /// <summary>
        /// Every tracked point is reset to the press position, so the first drag delta is measured
        /// from the press; the location comes as its own argument rather than from e.
        /// </summary>
        public void superMouseDown(object sender, MouseEventArgs e, frmdesignRep objC, Point location)
        {
            downPoint = toCanvas(location);
            oldDragPoint = downPoint;
            newDragPoint = downPoint;
            oldMovePoint = downPoint;
            newMovePoint = downPoint;
            mouseDown(sender, e, objC);
        }

        public void superMouseDrag(object sender, MouseEventArgs e)
        {
            // newDragPoint is set before the hook and copied to oldDragPoint after it, so inside
            // mouseDrag the pair spans exactly one event.
            newDragPoint = toCanvas(e.Location);
            mouseDrag(sender, e);
            oldDragPoint = newDragPoint;
        }

        public void superMouseMove(object sender, MouseEventArgs e)
        {
            newMovePoint = toCanvas(e.Location);
            mouseMove(sender, e);
            oldMovePoint = newMovePoint;
        }

        public void superMouseUp(object sender, MouseEventArgs e)
        {
            mouseUp(sender, e);
            // The operated shape is cleared only after the hook has run, so the next press starts
            // with none.
            operShape = null;
        }

        /// <summary>
        /// 按下时新建图形, 用当前画笔, 立即加入图形集合
        /// </summary>
        protected void startShape(BaseShape shape, frmdesignRep objC)
        {
            setOperShape(shape);
            shape.setP1(getDownPoint());
            shape.setP2(getDownPoint());
            shape.penColor = objC.clr;
            shape.penwidth = objC.lineWidth;
            getRefCADPanel().getCurrentShapes().Add(shape);
        }

        /// <summary>
        /// 拖动时移动终点并重绘
        /// </summary>
        protected void dragShape()
        {
            getOperShape().setP2(getNewDragPoint());
            getRefCADPanel().Refresh();
        }

        /// <summary>
        /// 松开时: 没有拖动就去掉按下时加入的图形, 否则记入历史(撤销可回到画之前)
        /// </summary>
        protected void endShape()
        {
            if (getOperShape() == null)
            {
                return;
            }
            // A release with no drag leaves newDragPoint equal to downPoint, so the zero-size
            // shape added at the press is removed; a drag that ends exactly on its start point is
            // treated the same way.
            if (getNewDragPoint() == getDownPoint())
            {
                getRefCADPanel().getCurrentShapes().Remove(getOperShape());
                getRefCADPanel().Refresh();
                return;
            }
            getRefCADPanel().record();
        }
    }
}

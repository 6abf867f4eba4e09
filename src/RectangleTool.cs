/*
 * Draws rectangles on the report design form by sending mouse events to the BaseTool shape steps.
 * A press passes a shape from newShape, plus the form, to startShape. A drag calls dragShape and a
 * release calls endShape.
 */
using System;
using System.Windows.Forms;

namespace NurEmrMaintain
{
    ///<summary>
    /// 绘画矩形的工具
    ///</summary>
    public class RectangleTool : BaseTool
    {
        public override void mouseDown(object sender, MouseEventArgs e, frmdesignRep objC)
        {
            // newShape is called on every press, so each drag starts from a fresh shape object.
            startShape(newShape(), objC);
        }

        /// <summary>
        /// 按下时新建的图形; 椭圆工具换成椭圆
        /// </summary>
        protected virtual BaseShape newShape()
        {
            return new RectangleShape();
        }

        public override void mouseDrag(object sender, MouseEventArgs e)
        {
            dragShape();
        }

        public override void mouseMove(object sender, MouseEventArgs e) { }

        public override void mouseUp(object sender, MouseEventArgs e)
        {
            endShape();
        }

        public override void unSet() { }

        public override void set() { }
    }
}

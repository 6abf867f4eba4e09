using System;
using System.Windows.Forms;

namespace NurEmrMaintain
{
    ///<summary>
    /// 绘画椭圆的工具
    ///</summary>
    public class EllipseTool : BaseTool
    {
        public override void mouseDown(object sender, MouseEventArgs e, frmdesignRep objC)
        {
            startShape(new EllipseShape(), objC);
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

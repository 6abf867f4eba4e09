using System;

namespace NurEmrMaintain
{
    ///<summary>
    /// 绘画椭圆的工具: 与矩形工具相同, 只是新建椭圆
    ///</summary>
    public class EllipseTool : RectangleTool
    {
        protected override BaseShape newShape()
        {
            return new EllipseShape();
        }
    }
}

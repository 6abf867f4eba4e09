/*
 * Lets the user draw a circle or ellipse with the mouse: a press starts a CircleShape, each drag
 * moves its second point and repaints, and release calls endShape.
 */
using System;
using System.Windows.Forms;

namespace NurEmrMaintain
{
	///<summary>
	/// 绘画椭圆或圆的工具
	///</summary>
	public class CircleTool : BaseTool
	{
		public override void mouseDown(Object sender,MouseEventArgs e, frmdesignRep objC)
		{
			//设置这个绘画操作的形状
			setOperShape(new CircleShape());
            getOperShape().setP1(getDownPoint());
            getOperShape().penColor = objC.clr;
						getOperShape().penwidth = objC.lineWidth;
			// Adding the shape on press puts it in the panel's list at once, so each Refresh
			// during the drag draws it.
			getRefCADPanel().getCurrentShapes().Add(getOperShape());
		}

		public override void mouseDrag(Object sender,MouseEventArgs e)
		{
			getOperShape().setP2(getNewDragPoint());
			getRefCADPanel().Refresh();
		}

		public override void mouseMove(Object sender,MouseEventArgs e){}

		public override void mouseUp(Object sender,MouseEventArgs e)
		{
			endShape();
		}

		public override void unSet()
		{
		
		}
		public  override void set()
		{
		}
	}
}

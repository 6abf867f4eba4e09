/*
 * Draws a straight line with the mouse. Mouse-down creates a LineShape at the down point, using
 * the form's pen colour and width, and adds it to the panel's shapes. Each drag moves the second
 * end and repaints, and mouse-up ends the shape.
 */
using System;
using System.Windows.Forms;

namespace NurEmrMaintain
{
    public class LineTool : BaseTool
    {
        public override void mouseDown(object sender, MouseEventArgs e, frmdesignRep objC)
        {
            setOperShape(new LineShape());
            getOperShape().setP1(getDownPoint());
            getOperShape().penColor = objC.clr;
            getOperShape().penwidth = objC.lineWidth;
            // The shape is added now so that every repaint during the drag shows the growing line.
            getRefCADPanel().getCurrentShapes().Add(getOperShape());
        }

        public override void mouseDrag(Object sender,MouseEventArgs e)
        {
            getOperShape().setP2(getNewDragPoint());
            getRefCADPanel().Refresh();                                  
        }

        public override void mouseMove(Object sender,MouseEventArgs e)
        {
            
        }

        public override void mouseUp(Object sender,MouseEventArgs e)
        {
            endShape();
        }
      
        public override void unSet()
        {

        }
        public override void set()
        {

        }
	
    }
}

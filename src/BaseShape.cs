/*
 * Stores each drawn shape as two points in canvas coordinates, plus pen colour, pen width and a
 * selection flag. Canvas coordinates are screen positions minus the shared static offX/offY;
 * superDraw adds those back when painting. Hit testing goes through contains, which LineShape and
 * CircleShape refine. copySelf builds a new instance of the same subclass and fills it through
 * copyTo.
 */
using System;
using System.Drawing;

namespace NurEmrMaintain
{
    ///<summary>
    /// 图形基类: 起点P1, 终点P2, 画笔颜色与宽度; 设计器按类型名自己绘制, superDraw只画选中标记
    ///</summary>
    [Serializable]
    public abstract class BaseShape
    {
        /// <summary>
        /// 画布的滚动偏移, 由设计器在绘制时设置
        /// </summary>
        public static int offX;
        public static int offY;

        private Point p1;
        private Point p2;
        public Color penColor = Color.Black;
        public int penwidth = 1;
        public bool selected;

        public Point getP1()
        {
            return p1;
        }

        public void setP1(Point p1)
        {
            this.p1 = p1;
        }

        public Point getP2()
        {
            return p2;
        }

        public void setP2(Point p2)
        {
            this.p2 = p2;
        }

        public abstract BaseShape copySelf();

        /// <summary>
        /// Copies the endpoints and pen settings only; selected stays false, so a copy starts
        /// unselected.
        /// </summary>
        protected BaseShape copyTo(BaseShape shape)
        {
            shape.p1 = p1;
            shape.p2 = p2;
            shape.penColor = penColor;
            shape.penwidth = penwidth;
            return shape;
        }

        /// <summary>
        /// 点是否落在图形上(画布坐标)
        /// </summary>
        public virtual bool contains(Point p)
        {
            // Min/Max normalise the box whichever corner P1 is, and Inflate adds a tolerance of
            // penwidth+3 on each side: P1 (10,10), P2 (50,30) and width 1 give a hit area from
            // (6,6) to (54,34).
            Rectangle r = Rectangle.FromLTRB(Math.Min(p1.X, p2.X), Math.Min(p1.Y, p2.Y), Math.Max(p1.X, p2.X), Math.Max(p1.Y, p2.Y));
            r.Inflate(penwidth + 3, penwidth + 3);
            return r.Contains(p);
        }

        /// <summary>
        /// 平移图形
        /// </summary>
        public void move(int dx, int dy)
        {
            p1.Offset(dx, dy);
            p2.Offset(dx, dy);
        }

        /// <summary>
        /// 选中时在两个端点画小方块
        /// </summary>
        public void superDraw(Graphics g)
        {
            if (!selected)
            {
                return;
            }
            // Each endpoint gets a 6x6 square centred on it, shifted from canvas to screen by the
            // current offsets.
            foreach (Point p in new Point[] { p1, p2 })
            {
                g.FillRectangle(Brushes.Blue, p.X + offX - 3, p.Y + offY - 3, 6, 6);
            }
        }
    }

    [Serializable]
    public class LineShape : BaseShape
    {
        public override BaseShape copySelf()
        {
            return copyTo(new LineShape());
        }

        /// <summary>
        /// 点到线段的距离不超过画笔宽度加3
        /// </summary>
        public override bool contains(Point p)
        {
            Point a = getP1();
            Point b = getP2();
            double dx = b.X - a.X;
            double dy = b.Y - a.Y;
            double len = dx * dx + dy * dy;
            // t projects p onto the segment and is clamped to 0..1, so points beyond an end
            // measure to that end; a zero-length segment uses t=0, which is P1. A(0,0), B(10,0)
            // and p(5,3) give t=0.5, nearest point (5,0) and distance 3, a hit for pen width 1
            // (limit 4).
            double t = len == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / len));
            double ex = a.X + t * dx - p.X;
            double ey = a.Y + t * dy - p.Y;
            return Math.Sqrt(ex * ex + ey * ey) <= penwidth + 3;
        }
    }

    [Serializable]
    public class RectangleShape : BaseShape
    {
        public override BaseShape copySelf()
        {
            return copyTo(new RectangleShape());
        }
    }

    [Serializable]
    public class EllipseShape : BaseShape
    {
        public override BaseShape copySelf()
        {
            return copyTo(new EllipseShape());
        }
    }

    /// <summary>
    /// P1为圆心, P1到P2的距离为半径
    /// </summary>
    [Serializable]
    public class CircleShape : BaseShape
    {
        public override BaseShape copySelf()
        {
            return copyTo(new CircleShape());
        }

        public override bool contains(Point p)
        {
            Point c = getP1();
            Point q = getP2();
            // The hit area is the whole disc plus tolerance, not just the rim: centre (0,0) and P2
            // (3,4) give radius 5, so with pen width 1 any point within 9 counts.
            double radius = Math.Sqrt(Math.Pow(q.X - c.X, 2) + Math.Pow(q.Y - c.Y, 2));
            double dist = Math.Sqrt(Math.Pow(p.X - c.X, 2) + Math.Pow(p.Y - c.Y, 2));
            return dist <= radius + penwidth + 3;
        }
    }
}

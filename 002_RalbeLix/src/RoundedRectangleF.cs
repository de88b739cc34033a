/*
 * Builds a GraphicsPath for a rectangle with rounded corners, or a plain rectangle when the radius
 * is zero or negative.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace RalbeLix
{
    public class RoundedRectangleF
    {
        private Point location;
        private float radius;
        private GraphicsPath grPath;

        private float x;
        private float y;
        private float width;
        private float height;

        public RoundedRectangleF(float width, float height, float radius, float x = 0, float y = 0)
        {
            location = new Point(0, 0);

            this.radius = radius;
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;

            //creates a rounded rectangle path of size :: rounded rectangle inside a bounding rectangle of size

            grPath = new GraphicsPath();
            if (radius <= 0f)
            {
                //no radius, just a square
                grPath.AddRectangle(new RectangleF(x, y, width, height));
                return;
            }

            // Each corner arc sits in a square of side 2 * radius.
            RectangleF rectTopLeft = new RectangleF(x, y, 2f * radius, 2F * radius);
            // Right and bottom squares are placed from the right and bottom edges minus one. With x
            // 0, width 135 and radius 4, the top-right square starts at x 126 and ends at 134.
            RectangleF rectTopRight = new RectangleF(x + width - 2F * radius - 1, y, 2f * radius, 2F * radius);
            RectangleF rectBottomLeft = new RectangleF(x, y + height - 2F * radius - 1, 2f * radius, 2F * radius);
            RectangleF rectBottomRight = new RectangleF(x + width - 2F * radius - 1, y + height - 2F * radius - 1, 2f * radius, 2F * radius);

            // The arcs go clockwise from top-left; CloseAllFigures joins them with straight edges.
            grPath.AddArc(rectTopLeft, 180, 90);
            grPath.AddArc(rectTopRight, 270, 90);
            grPath.AddArc(rectBottomRight, 0, 90);
            grPath.AddArc(rectBottomLeft, 90, 90);
            grPath.CloseAllFigures();
        }

        /// <summary>
        /// This constructor leaves Path null and all sizes at zero.
        /// </summary>
        public RoundedRectangleF()
        {
        }

        public GraphicsPath Path
        {
            get { return grPath; }
        }

        public RectangleF Rect
        {
            get { return new RectangleF(x, y, width, height); }
        }
        /// <summary>
        /// Setting Radius does not rebuild Path, which keeps the shape made by the constructor.
        /// </summary>
        public float Radius
        {
            get { return radius; }
            set { radius = value; }
        }
    }
}

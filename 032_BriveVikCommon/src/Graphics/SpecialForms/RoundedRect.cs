/*
 * Builds, draws and fills rectangles with rounded corners of radius RoundV, given by two opposite
 * corners. Draw and Fill use a plain rectangle when the radius is zero. Otherwise they build a
 * path from GetAsPath through the graphics' drawing factory and dispose it after use. GetAsPath
 * accepts the corners in several orders, places four quarter arcs, and falls back to an ellipse
 * when the rectangle is too small for them.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Common.Graphics.SpecialForms
{
    public static class RoundedRect
    {
        public static void Draw(IGraphics gr, Pen pen, RectangleF rect, float RoundV)
        {
            Draw(gr, pen, rect.Left, rect.Top, rect.Right, rect.Bottom, RoundV);
        }

        public static void Draw(IGraphics gr, Pen pen, float x1, float y1, float x2, float y2, float RoundV)
        {
            if(RoundV == 0)
            {
                // Width and height are x2 - x1 and y2 - y1, so the order of the corners passed in
                // sets their sign.
                gr.DrawRectangle(pen, x1, y1, x2 - x1, y2 - y1);
            }
            else
            {
                // The graphics must also implement IHasDrawingFactory, otherwise the cast throws
                // InvalidCastException.
                using(IGraphicsPath Path = GetAsPath(((IHasDrawingFactory) gr).DrawingFactory, x1, y1, x2, y2, RoundV))
                    gr.DrawPath(pen, Path);
            }
        }

        public static void Fill(IGraphics gr, Brush br, RectangleF rect, float RoundV)
        {
            Fill(gr, br, rect.Left, rect.Top, rect.Right, rect.Bottom, RoundV);
        }


        public static void Fill(IGraphics gr, Brush br, float x1, float y1, float x2, float y2, float RoundV)
        {
            if(RoundV == 0)
            {
                gr.FillRectangle(br, x1, y1, x2 - x1, y2 - y1);
            }
            else
            {
                using(IGraphicsPath Path = GetAsPath(((IHasDrawingFactory) gr).DrawingFactory, x1, y1, x2, y2, RoundV))
                    gr.FillPath(br, Path);
            }
        }

        public static IGraphicsPath GetAsPath(IDrawingFactory fact, RectangleF frt, float RoundV)
        {
            return GetAsPath(fact, frt.Left, frt.Top, frt.Right, frt.Bottom, RoundV);
        }

        public static IGraphicsPath GetAsPath(IDrawingFactory fact, float x1, float y1, float x2, float y2, float RoundV)
        {
            var path = fact.CreateGraphicsPath();
            path.StartFigure();

            float v = RoundV;

            // Corners take this branch when both axes run the same way and each side exceeds twice
            // the radius. For example, (0,0)-(10,10) with v = 2 puts 4 by 4 arc boxes at (0,0),
            // (6,0), (6,6) and (0,6), while v = 6 fails because 10 is not more than 12.
            if((x2 > x1 + 2 * v && y2 > y1 + 2 * v) || (x2 + 2 * v < x1 && y2 + 2 * v < y1))
            {
                if(x2 + 2 * v < x1 && y2 + 2 * v < y1)
                {
                    // When both axes are reversed, swapping makes x1,y1 the smaller corner again.
                    Swap(ref x1, ref x2);
                    Swap(ref y1, ref y2);
                }

                // Start angles 180, 270, 0 and 90, each with a 90-degree sweep, pair with the
                // top-left, top-right, bottom-right and bottom-left boxes placed below.
                float A1 = 180, A2 = 270;
                float A3 = 0, A4 = 90;

                path.AddArc(x1, y1, v * 2, 2 * v, A1, 90);
                path.AddArc(x2 - 2 * v, y1, v * 2, 2 * v, A2, 90);
                path.AddArc(x2 - 2 * v, y2 - 2 * v, v * 2, 2 * v, A3, 90);
                path.AddArc(x1, y2 - 2 * v, v * 2, 2 * v, A4, 90);
            }
            else if((x2 < x1 - 2 * v && y2 > y1 + 2 * v) || (x2 > x1 + 2 * v && y2 < y1 - 2 * v))
            {
                // When one axis is reversed, swapping turns the reversed-y case into the
                // reversed-x one, so a single arc layout covers both.
                if(x2 > x1 + 2 * v && y2 < y1 - 2 * v)
                {
                    Swap(ref y2, ref y1);
                    Swap(ref x2, ref x1);
                }

                // x2 is the left and x1 the right edge here; the arcs go clockwise as above.
                float A1 = 180, A2 = 270;
                float A3 = 0, A4 = 90;

                path.AddArc(x2, y1, v * 2, 2 * v, A1, 90);
                path.AddArc(x1 - 2 * v, y1, v * 2, 2 * v, A2, 90);
                path.AddArc(x1 - 2 * v, y2 - 2 * v, v * 2, 2 * v, A3, 90);
                path.AddArc(x2, y2 - 2 * v, v * 2, 2 * v, A4, 90);
            }
            else
                path.AddEllipse((float) x1, (float) y1, (float) (x2 - x1), (float) (y2 - y1));

            path.CloseFigure();

            return path;
        }

        private static void Swap(ref float a, ref float b)
        {
            float tmp = a;
            a = b;
            b = tmp;
        }
    }
}

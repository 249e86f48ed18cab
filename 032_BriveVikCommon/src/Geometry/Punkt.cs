/*
 * Two-dimensional point value with settable X and Y. The minus and plus operators work component
 * by component, so (5, 3) minus (2, 1) gives (3, 2). Being a struct, it is copied on assignment.
 */
namespace BriveVik.Common.Geometry
{
    public struct Punkt
    {
        public Punkt(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }

        public static Punkt operator -(Punkt a, Punkt b)
        {
            return new Punkt()
            {
                X = a.X - b.X,
                Y = a.Y - b.Y
            };
        }

        public static Punkt operator +(Punkt a, Punkt b)
        {
            return new Punkt()
            {
                X = a.X + b.X,
                Y = a.Y + b.Y
            };
        }
    }
}

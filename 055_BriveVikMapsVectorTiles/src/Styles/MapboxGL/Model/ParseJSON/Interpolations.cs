/*
 * Interpolation helpers for zoom-dependent style values, each working between two stops (x1,y1)
 * and (x2,y2) at a query x. The scalar forms are linear, exponential (fitted in log space) and
 * cubic Bézier easing solved by Newton's method. The color and list helpers apply any scalar
 * interpolator of the delegate's shape to each channel or each element.
 */
using System;
using System.Linq;
using BriveVik.Drawing;
using Color = BriveVik.Drawing.Color;

namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model.ParseJSON
{
    public static class Interpolations
    {
        public enum TypeInterpolation
        {
            Linear = 0,
            Default = Linear,
            Exponential = 1,
            CubicBezier = 2
        }


        /// <summary>
        /// Shared signature that lets the color and list helpers take any scalar interpolator.
        /// </summary>
        public delegate T InterpolateDelegate<T>(float x1, T y1, float x2, T y2, float x);


        /// <summary>
        /// Straight line through the two stops, with no clamping, so an x outside the range
        /// extrapolates. With (0,10), (10,20) and x=5: k=1, b=10, result 15. Equal x1 and x2 divide
        /// by zero.
        /// </summary>
        public static float LinearInterpolationY(float x1, float y1, float x2, float y2, float x)
        {
            float k = (y2 - y1) / (x2 - x1);
            float b = y1 - k * x1;
            return k * x + b;
        }


        private static int Round(this float value)
        {
            return (int)Math.Round(value);
        }


        /// <summary>
        /// Each channel is interpolated on its own and rounded. Math.Round rounds midpoints to
        /// even, so 127.5 gives 128 and 126.5 gives 126.
        /// </summary>
        public static Color LinearInterpolationColor(InterpolateDelegate<float> inner, float x1, Color c1, float x2, Color c2, float x)
        {
            float a = inner.Invoke(x1, c1.A, x2, c2.A, x);
            float r = inner.Invoke(x1, c1.R, x2, c2.R, x);
            float g = inner.Invoke(x1, c1.G, x2, c2.G, x);
            float b = inner.Invoke(x1, c1.B, x2, c2.B, x);

            return Color.FromArgb(a.Round(), r.Round(), g.Round(), b.Round());
        }


        /// <summary>
        /// Interpolates element by element. Arrays of different lengths throw ArgumentException.
        /// </summary>
        public static float[] LinearInterpolationListNumber(
            InterpolateDelegate<float> inner,
            float x1, float[] a1,
            float x2, float[] a2,
            float x)
        {
            if (a1.Length != a2.Length)
                throw new ArgumentException("Lists must have the same length");
            return a1.Zip(a2, (y1, y2) => inner.Invoke(x1, y1, x2, y2, x)).ToArray();
        }


        /// <summary>
        /// Fits y = y0·exp(k·x^n) through both stops, which needs y1 and y2 above zero. For y1=-3,
        /// y2=5 the offset is 4, so the fit runs on 1 and 9 and the result is shifted back down by
        /// 4. Equal y values give k=0, a constant.
        /// </summary>
        public static float ExponentialInterpolationY(float x1, float y1, float x2, float y2, float x, float n)
        {
            // use Logarithmic interpolation because function must not cross zero
            // instead add offset for ensure function will be always greater then zero
            float offset = 0.0f;
            if (y1 <= 0)
            {
                offset = Math.Max(-y1 + 1, 1);
                y1 += offset;
                y2 += offset;
            }

            if (y2 <= 0)
            {
                float shift = Math.Max(-y2 + 1, 1);
                y1 += shift;
                y2 += shift;
                offset += shift;
            }

            double d1 = Math.Log(y1);
            double d2 = Math.Pow(x1, n);
            double k = (Math.Log(y2) - d1) / (Math.Pow(x2, n) - d2);
            double y0 = Math.Exp(d1 - k * d2);
            var y = (float)(y0 * Math.Exp(k * Math.Pow(x, n)));

            return y - offset;
        }


        /// <summary>
        /// 2D point with just the arithmetic the Bézier formula needs.
        /// </summary>
        public readonly struct Vector
        {
            public Vector(float x, float y)
            {
                X = x;
                Y = y;
            }

            public float X { get; }
            public float Y { get; }

            public static Vector operator *(Vector v, float scalar)
            {
                return new Vector(v.X * scalar, v.Y * scalar);
            }

            public static Vector operator *(float scalar, Vector v)
            {
                return new Vector(v.X * scalar, v.Y * scalar);
            }

            public static Vector operator +(Vector a, Vector b)
            {
                return new Vector(a.X + b.X, a.Y + b.Y);
            }

            public static Vector operator -(Vector a, Vector b)
            {
                return new Vector(a.X - b.X, a.Y - b.Y);
            }

            public override string ToString()
            {
                return $"{X}:{Y}";
            }
        }


        /// <summary>
        /// Cubic Bézier in Bernstein form at parameter t. With the flag set it returns the
        /// derivative dB/dt instead.
        /// </summary>
        private static Vector CubicBezierY(Vector p0, Vector p1, Vector p2, Vector p3, float t, bool firstDerevative = false)
        {
            float it = (1 - t);
            float it_2 = it * it;
            float it_3 = it_2 * it;
            float t_2 = t * t;
            float t_3 = t_2 * t;

            if (firstDerevative)
            {
                return 3 * it_2 * (p1 - p0) + 6 * it * t * (p2 - p1) + 3 * t_2 * (p3 - p2);
            }

            return it_3 * p0 + 3 * it_2 * t * p1 + 3 * it * t_2 * p2 + t_3 * p3;
        }


        /// <summary>
        /// Control points are given as fractions of the segment's width and height. Newton's method
        /// searches for the t whose X equals x, starting at 0.5, for up to 100 steps with no
        /// tolerance check, and the Y at that t is returned. With ratios (1/3,1/3) and (2/3,2/3), X
        /// is linear in t, so one step finds the exact t and the result equals linear
        /// interpolation. t is not clamped to [0,1].
        /// </summary>
        public static float SolveCubicBezierY(float x1, float y1, float x2, float y2, float x, float p1xr, float p1yr, float p2xr, float p2yr)
        {
            var p0 = new Vector(x1, y1);
            var p3 = new Vector(x2, y2);
            float deltaX = x2 - x1;
            float deltaY = y2 - y1;
            var p1 = new Vector(x1 + deltaX * p1xr, y1 + deltaY * p1yr);
            var p2 = new Vector(x1 + deltaX * p2xr, y1 + deltaY * p2yr);
            float t = 0.5f;
            for (int i = 0; i < 100; i++)
            {
                float f = CubicBezierY(p0, p1, p2, p3, t).X;
                float df = CubicBezierY(p0, p1, p2, p3, t, firstDerevative: true).X;
                if (df == 0)
                    break;
                t -= (f - x) / df;
            }

            return CubicBezierY(p0, p1, p2, p3, t).Y;
        }
    }
}

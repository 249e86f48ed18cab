/*
 * Wraps a GDI+ RectangleF struct for COM and keeps it in a field. The setters and the instance
 * Inflate, Intersect and Offset methods change that field in place. Implicit casts convert to and
 * from GDI+ rectangles, and the static helpers compute on GDI+ values and return a new wrapper
 * through the same cast. Point and rectangle wrapper arguments reach GDI+ through their implicit
 * casts, so values are copied rather than linked.
 */
using System;
using System.Runtime.InteropServices;
using Easymap.AddIn.COM;

// ReSharper disable CheckNamespace
namespace Easymap.AddIn.Common.Graphics
// ReSharper restore CheckNamespace
{
    [Serializable]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IRectangleF))]
    public class RectangleF : BaseObject, IRectangleF
    {
        System.Drawing.RectangleF m_Rect;
        RectangleF(System.Drawing.RectangleF rect)
        {
            m_Rect = rect;
        }
        
        #region operators
        public static bool operator !=(RectangleF left, RectangleF right) { return left.m_Rect != right.m_Rect; }

        public static bool operator ==(RectangleF left, RectangleF right) { return left.m_Rect == right.m_Rect; }

        #endregion operator

        #region cast

        /// <summary>
        /// Integer rectangles widen through GDI+'s own Rectangle-to-RectangleF conversion before
        /// being wrapped.
        /// </summary>
        public static implicit operator RectangleF(System.Drawing.Rectangle r) { return new RectangleF(r); }

        public static implicit operator RectangleF(System.Drawing.RectangleF r) { return new RectangleF(r); }

        public static implicit operator System.Drawing.RectangleF(RectangleF r) { return r.m_Rect; }

        /// <summary>
        /// Ceiling rounds X, Y, Width and Height up separately. For example (1.2, 2.5, 3.1, 4.0)
        /// becomes (2, 3, 4, 4), so the right edge can move by up to two units.
        /// </summary>
        public static implicit operator System.Drawing.Rectangle(RectangleF r) { return System.Drawing.Rectangle.Ceiling(r.m_Rect); }

        #endregion cast

        public float Bottom { get { return m_Rect.Bottom; } }

        public float Height {
            get {
                return m_Rect.Height;
            }

            set {
                m_Rect.Height = value;
            }
        }

        public bool IsEmpty { get { return m_Rect.IsEmpty; } }

        public float Left { get { return m_Rect.Left; } }

        public PointF Location {
            get {
                // Location is returned as a new PointF wrapper, so changing X on that result
                // leaves the rectangle alone. Assign Location to move the rectangle.
                return m_Rect.Location;
            }

            set {
                m_Rect.Location = value;
            }
        }

        public float Right { get { return m_Rect.Right; } }

        public SizeF Size {
            get {
                return m_Rect.Size;
            }

            set {
                m_Rect.Size = value;
            }
        }

        public float Top { get { return m_Rect.Top; } }

        public float Width {
            get {
                return m_Rect.Width;
            }

            set {
                m_Rect.Width = value;
            }
        }

        public float X {
            get {
                return m_Rect.X;
            }

            set {
                m_Rect.X = value;
            }
        }

        public float Y {
            get {
                return m_Rect.Y;
            }

            set {
                m_Rect.Y = value;
            }
        }

        public bool Contains(System.Drawing.PointF pt) { return m_Rect.Contains(pt); }

        /// <summary>
        /// The wrapper point is converted to a GDI+ point. GDI+ counts the left and top edges as
        /// inside and the right and bottom edges as outside.
        /// </summary>
        public bool Contains(PointF pt) { return m_Rect.Contains(pt); }

        public bool Contains(RectangleF rect) { return m_Rect.Contains(rect); }

        public bool Contains(float x, float y) { return m_Rect.Contains(x, y); }

        /// <summary>
        /// Equal when both wrap equal GDI+ rectangles, which matches GetHashCode, since it hashes
        /// the same field.
        /// </summary>
        public override bool Equals(object obj) { return (obj is RectangleF && m_Rect.Equals(((RectangleF)obj).m_Rect)); }

        public static RectangleF FromLTRB(float left, float top, float right, float bottom) { return System.Drawing.RectangleF.FromLTRB(left, top, right, bottom); }

        public override int GetHashCode() { return m_Rect.GetHashCode(); }

        public void Inflate(System.Drawing.SizeF size) { m_Rect.Inflate(size); }

        public void Inflate(SizeF size) { m_Rect.Inflate(size); }

        public void Inflate(float x, float y) { m_Rect.Inflate(x, y); }

        public static RectangleF Inflate(RectangleF rect, float x, float y) { return System.Drawing.RectangleF.Inflate(rect, x, y); }

        /// <summary>
        /// Replaces this rectangle with the overlap. When the two do not overlap, GDI+ leaves it
        /// empty.
        /// </summary>
        public void Intersect(RectangleF rect) { m_Rect.Intersect(rect); }

        public static RectangleF Intersect(RectangleF a, RectangleF b) { return System.Drawing.RectangleF.Intersect(a, b); }

        public bool IntersectsWith(RectangleF rect) { return m_Rect.IntersectsWith(rect); }

        public void Offset(System.Drawing.PointF pos) { m_Rect.Offset(pos); }

        public void Offset(PointF pos) { m_Rect.Offset(pos); }

        public void Offset(float x, float y) { m_Rect.Offset(x, y); }

        public override string ToString() { return m_Rect.ToString(); }

        public static RectangleF Union(RectangleF a, RectangleF b) { return System.Drawing.RectangleF.Union(a, b); }
    }
}

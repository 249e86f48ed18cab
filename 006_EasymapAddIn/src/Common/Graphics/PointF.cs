/*
 * A mutable point exposed to COM by reference, since it derives from MarshalByRefObject. The
 * implicit casts copy X and Y into a new object in each direction, so a converted point no longer
 * tracks the original.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Easymap.AddIn.COM;

// ReSharper disable CheckNamespace
namespace Easymap.AddIn.Common.Graphics
// ReSharper restore CheckNamespace
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IPointF))]
    public class PointF : MarshalByRefObject, IPointF
    {
        internal PointF(System.Drawing.PointF pt)
        {
            X = pt.X;
            Y = pt.Y;
        }

        public float X { get; set; }

        public float Y { get; set; }

        public static implicit operator PointF(System.Drawing.PointF pt)
        {
            return new PointF(pt);
        }

        public static implicit operator System.Drawing.PointF(PointF pt)
        {
            return new System.Drawing.PointF(pt.X, pt.Y);
        }
    }
}

/*
 * Provides a SafeHandle that owns a PROJ context and destroys it on release. It also provides a
 * double-precision rectangle that converts explicitly to and from RectangleF.
 */
using System;
using System.Runtime.InteropServices;
using BriveVik.Drawing;

namespace BriveVik.Projection.Internal.PInvoke
{
    /// <summary>
    /// PROJ-Kontext (PJ_CONTEXT*); wird beim Freigeben mit proj_context_destroy zerstört.
    /// </summary>
    public class ProjContextHandle : SafeHandle
    {
        /// <summary>
        /// The handle starts as zero and the handle is owned; the P/Invoke marshaller fills it in
        /// when a native call returns this type.
        /// </summary>
        public ProjContextHandle()
            : base(IntPtr.Zero, true)
        {
        }

        public override bool IsInvalid
        {
            get { return handle == IntPtr.Zero; }
        }

        protected override bool ReleaseHandle()
        {
            // A zero handle is never passed to proj_context_destroy, and the field is zeroed so
            // the pointer cannot be used again.
            if (!IsInvalid)
                ProjApiDefs.proj_context_destroy(handle);
            handle = IntPtr.Zero;
            return true;
        }
    }

    /// <summary>
    /// Rechteck in double-Koordinaten, wie es proj_trans_bounds liest und schreibt (xmin, ymin, xmax, ymax).
    /// </summary>
    public struct RectangleD
    {
        public double XMin;
        public double YMin;
        public double XMax;
        public double YMax;

        public RectangleD(double xMin, double yMin, double xMax, double yMax)
        {
            XMin = xMin;
            YMin = yMin;
            XMax = xMax;
            YMax = yMax;
        }

        /// <summary>
        /// Left and Top become XMin and YMin; Right and Bottom become XMax and YMax.
        /// </summary>
        public static explicit operator RectangleD(RectangleF rect)
        {
            return new RectangleD(rect.Left, rect.Top, rect.Right, rect.Bottom);
        }

        public static explicit operator RectangleF(RectangleD rect)
        {
            // Converting back narrows each double to float, so large or very precise values lose
            // digits.
            return RectangleF.FromLTRB((float)rect.XMin, (float)rect.YMin, (float)rect.XMax, (float)rect.YMax);
        }
    }
}

/*
 * Rotates GDI+ drawing about a pivot point by a fixed angle, given directly or taken from an
 * Orientation. StartRotation saves the Graphics transform and prepends the rotation, and
 * EndRotation restores the saved one, so the two calls must be paired around the rotated drawing.
 * A null Graphics only builds the matrix, which the static RotateBounds uses to map a rectangle
 * without drawing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using BriveVik.Common;
using BriveVik.ColorManagement;

namespace BriveVik.Charts
{
    class ChartRotation
    {
        float fRotation;
        Matrix m_transform;
        Matrix m_Savedtransform;

        public ChartRotation(float fRotation)
        {
            this.fRotation = fRotation;
        }

        public ChartRotation(Orientation o)
        {
            fRotation = o.GetAngle();
        }

        public void StartRotation(Graphics g, PointF fptPivot)
        {
            if (g != null)
            {
                if (m_Savedtransform != null)
                {
                    m_Savedtransform.Dispose();
                }
                m_Savedtransform = g.Transform;
            }

            if (m_transform != null)
            {
                m_transform.Dispose();
            }
            // Points are moved by minus the pivot, rotated, then moved back, so with pivot (10,0)
            // and 90 degrees the point (20,0) lands at (10,10).
            m_transform = new Matrix();
            m_transform.Translate(fptPivot.X, fptPivot.Y); // Backward
            m_transform.Rotate(fRotation);
            m_transform.Translate(-fptPivot.X, -fptPivot.Y); //Forward
            if (g != null)
            {
                g.MultiplyTransform(m_transform);
            }
        }

        public void EndRotation(Graphics g)
        {
            if (g != null && m_Savedtransform != null)
            {
                g.Transform = m_Savedtransform;
                m_Savedtransform.Dispose();
                m_Savedtransform = null;
            }
        }

        /// <summary>
        /// Uses the matrix from the last StartRotation, so that call must come first.
        /// </summary>
        public RectangleF RotateBounds(RectangleF frt)
        {
            return GeometryExtensionMethods.TransformRect(frt, m_transform);
        }

        public static RectangleF RotateBounds(RectangleF frt, Orientation o, PointF fptPivot)
        {
            ChartRotation chartrot = new ChartRotation(o);
            chartrot.StartRotation(null, fptPivot);
            frt = chartrot.RotateBounds(frt);
            chartrot.EndRotation(null);
            return frt;
        }
    }
}

/*
 * Wraps a rotation by a fixed angle around a pivot point. StartRotation saves the graphics
 * transform and multiplies in a rotation matrix, EndRotation restores the saved transform, and
 * RotateBounds maps a rectangle through the same matrix. StartRotation must run before EndRotation
 * on the same graphics, and a zero angle turns both into no-ops. The static RotateBounds helpers
 * pass a null graphics so they only compute rotated bounds, while RotationSection ties the start
 * and end of a rotation to construction and Dispose.
 */
using System;

using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using Matrix = BriveVik.Drawing.Drawing2D.Matrix;

namespace BriveVik.Common.Graphics.Transformation
{
    public class Rotation
    {
        private float fRotation;
        private Matrix m_transform;
        private IGraphicsStateEx m_gsEx;

        public Rotation(float fRotation)
        {
            this.fRotation = fRotation;
        }

        /// <summary>
        /// Starts the rotation by setting a rotation transform.
        /// </summary>
        /// <param name="g">Drawing surface</param>
        /// <param name="fptPivot">Pivot point of the rotation</param>
        public void StartRotation(IGraphics g, PointF fptPivot)
        {
            // With a zero angle m_transform stays null, so RotateBounds later returns the
            // rectangle unchanged and EndRotation has nothing to restore.
            if (fRotation == 0) return;
            // A null graphics only builds the matrix; the static RotateBounds overloads rely on
            // this to get bounds without drawing anything.
            if (g != null)
                m_gsEx = g.SaveTransform();

            m_transform = new Matrix();
            m_transform.RotateAt(fRotation, fptPivot, MatrixOrder.Prepend);

            if (g != null)
                g.MultiplyTransform(m_transform);
        }

        public static Matrix GetRotationMatrix(PointF fptPivot, float fAngle)
        {
            Matrix m_transform = new Matrix();
            m_transform.RotateAt(fAngle, fptPivot, MatrixOrder.Prepend);
            return m_transform;
        }

        public void EndRotation(IGraphics g)
        {
            if (fRotation == 0) return;
            if (g != null)
            {
                // Reached when EndRotation gets a graphics but StartRotation was called without
                // one, so no transform was saved.
                if (m_gsEx == null) throw new InvalidOperationException("269747498: m_gsEx == null");
                g.RestoreTransform(m_gsEx);
            }
        }

        public RectangleF RotateBounds(RectangleF frt)
        {
            // The matrix is set only after StartRotation with a nonzero angle; before that the
            // rectangle passes through as it is.
            if (m_transform != null)
            {
                return frt.TransformRect(m_transform);
            }
            else return frt;
        }

        /// <summary>
        /// Berechnet ein rotiertes Rechteck für Orientation
        /// </summary>
        public static RectangleF RotateBounds(RectangleF frt, Orientation o, PointF fptPivot)
        {
            if (o == Orientation.Vertical)
            {
                // Vertical means a 90 degree turn about the pivot; any other orientation returns
                // frt unchanged.
                Rotation rot = new Rotation(90);
                rot.StartRotation(null, fptPivot);
                frt = rot.RotateBounds(frt);
                rot.EndRotation(null);
            }
            return frt;
        }

        public static RectangleF RotateBounds(RectangleF frt, float a, PointF fptPivot)
        {
            if (a != 0)
            {
                Rotation rot = new Rotation(a);
                rot.StartRotation(null, fptPivot);
                frt = rot.RotateBounds(frt);
                rot.EndRotation(null);
            }
            return frt;
        }
    }
    /// <summary>
    /// Buildung Block for graphics.Transform
    /// </summary>
    public class RotationSection : IDisposable
    {
        private Rotation rot;
        private IGraphics gr;
        /// <summary>
        /// The rotation starts in the constructor, so disposing the section, for example at the end
        /// of a using block, restores the previous transform.
        /// </summary>
        public RotationSection(IGraphics g, PointF fptPivot, float fWinkel)
        {
            gr = g;
            rot = new Rotation(fWinkel);
            rot.StartRotation(g, fptPivot);
        }

        public void Dispose()
        {
            rot.EndRotation(gr);
        }
    }
}

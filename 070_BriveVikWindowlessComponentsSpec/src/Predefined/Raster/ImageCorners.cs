/*
 * Holds the four corner points of a possibly rotated or distorted image footprint and derives a
 * center, a bounding box and a perimeter-ordered point list from them. Transform and Retransform
 * pass every corner through a projection. A corner that maps to a non-finite point is rebuilt by
 * extrapolating from the projected center. The implicit conversion from RectangleF treats the
 * larger Y as north, matching geographic coordinates.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

using BriveVik.Drawing;
using BriveVik.Projection;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster
{
    [DebuggerDisplay("NorthWest = {NorthWest}, NorthEast = {NorthEast}, SouthWest = {SouthWest}, SouthEast = {SouthEast}")]
    public struct ImageCorners
    {
        public PointF NorthWest;
        public PointF NorthEast;
        public PointF SouthWest;
        public PointF SouthEast;

        #region Konstruktoren
        /// <summary>
        /// This constructor stores Left and Right as X and Top and Bottom as Y; unlike the
        /// implicit conversion from RectangleF, Top is north.
        /// </summary>
        public ImageCorners(RectangleF frt)
        {
            this.NorthWest = new PointF(frt.Left, frt.Top);
            this.NorthEast = new PointF(frt.Right, frt.Top);
            this.SouthWest = new PointF(frt.Left, frt.Bottom);
            this.SouthEast = new PointF(frt.Right, frt.Bottom);
        }
        #endregion

        #region Readonly-Properties
        public PointF Center
        {
            get
            {
                // This is the average of all four corners, not the intersection of the diagonals,
                // so for a skewed quadrilateral the two can differ.
                float x = (this.NorthWest.X + this.NorthEast.X + this.SouthWest.X + this.SouthEast.X) / 4;
                float y = (this.NorthWest.Y + this.NorthEast.Y + this.SouthWest.Y + this.SouthEast.Y) / 4;
                return new PointF(x, y);
            } // get
        }

        public RectangleF Bounds
        {
            get
            {
                // The box starts from RectangleF.EmptyGstv and has each corner inserted in turn;
                // the result is axis-aligned and ignores rotation.
                RectangleF r = RectangleF.EmptyGstv;
                r.Insert(this.NorthWest);
                r.Insert(this.NorthEast);
                r.Insert(this.SouthWest);
                r.Insert(this.SouthEast);
                return r;
            } // get
        }

        public PointF[] Points
        {
            get
            {
                // NW, NE, SE, SW walks around the perimeter, so a polygon built from these points
                // does not cross itself.
                return new[]
                {
                    this.NorthWest, this.NorthEast, this.SouthEast, this.SouthWest
                };
            } // get
        }

        public bool IsEmpty
        {
            // A default-constructed value is empty, because all four points start at the origin.
            get { return this.NorthWest.IsEmpty && this.NorthEast.IsEmpty && this.SouthWest.IsEmpty && this.SouthEast.IsEmpty; }
        }

        public bool IsLinear
        {
            get
            {
                // True when the north and south edges are horizontal and the west and east edges
                // are vertical, that is, the corners form an axis-aligned rectangle.
                return (this.NorthWest.Y == this.NorthEast.Y) && (this.SouthWest.Y == this.SouthEast.Y) &&
                       (this.SouthWest.X == this.NorthWest.X) && (this.SouthEast.X == this.NorthEast.X);
            } // get
        }

        public bool IsValid
        {
            get
            {
                return this.NorthWest.IsFinite() && this.NorthEast.IsFinite() && this.SouthWest.IsFinite() && this.SouthEast.IsFinite();
            }
        }
        #endregion

        #region Methoden
        /// <summary>
        /// Every corner receives the whole untransformed struct, so the fallback in TransformPoint
        /// works from the source center.
        /// </summary>
        public ImageCorners Transform(Projection.Projection p)
        {
            return new ImageCorners
            {
                NorthWest = TransformPoint(this.NorthWest, p.Transform, this),
                NorthEast = TransformPoint(this.NorthEast, p.Transform, this),
                SouthWest = TransformPoint(this.SouthWest, p.Transform, this),
                SouthEast = TransformPoint(this.SouthEast, p.Transform, this)
            };
        }

        private PointF TransformPoint(PointF ptSrc, Func<PointF, PointF> transform, ImageCorners src)
        {
            // Vereinfachter Ansatz, funktioniert nur für einfache Punkte außerhalb definierter Transformationsbereiche
            PointF ptDst = transform.Invoke(ptSrc);
            // A finite direct result is used as is; the fallback below is tried only when this
            // result is non-finite.
            if (ptDst.IsFinite()) return ptDst;

            // Erweiterter Ansatz, bei dem ein gültiger Punkt aus der Nähe dazu verwendet wird, den ungültigen zu skalieren
            PointF pcen = src.Center;
            PointF pcenp = transform.Invoke(pcen);
            // If even the center cannot be projected, there is nothing to extrapolate from, so the
            // original non-finite result is returned.
            if (!pcenp.IsFinite()) return ptDst;
            for (int iScale = 1; iScale < 3; iScale++)
            {
                // Schritt 1: Gültigkeit des geraden Weges zur Mitte prüfen
                float di = (float) Math.Pow(2, iScale);
                // The sample lies 1/di of the way from the center to the point: the midpoint for
                // di = 2 and a quarter of the way for di = 4. Only these two distances are tried.
                PointF pcenNear = new PointF(((pcen.X * (di - 1)) + ptSrc.X) / di, ((pcen.Y * (di - 1)) + ptSrc.Y) / di);
                PointF pCenNearp = transform.Invoke(pcenNear);
                // If the sample point cannot be projected either, the next, closer sample is
                // tried.
                if (!pcenp.IsFinite() || !pCenNearp.IsFinite()) continue;

                // Schritt 2: Es gibt einen Punkt, von der Mitte aus in der Richtung des gültigen Weges.
                //            Genau auf dieser Geraden kann der Punkt liegen, wenn von der Mitte aus gerechnet wird
                PointF p = new PointF((di * pCenNearp.X - (di - 1) * pcenp.X), (di * pCenNearp.Y - (di - 1) * pcenp.Y));
                return p;
            }
            // If both samples fail, the non-finite point is kept, so IsValid reports false for the
            // result.
            return ptDst;
        }

        public ImageCorners Retransform(Projection.Projection p)
        {
            return new ImageCorners
            {
                NorthWest = TransformPoint(this.NorthWest, p.Retransform, this),
                NorthEast = TransformPoint(this.NorthEast, p.Retransform, this),
                SouthWest = TransformPoint(this.SouthWest, p.Retransform, this),
                SouthEast = TransformPoint(this.SouthEast, p.Retransform, this)
            };
        }
        #endregion

        #region Konvertoren
        public static implicit operator ImageCorners(RectangleF r)
        {
            // After normalizing, Top is the smaller Y and Bottom the larger, and Bottom becomes
            // the north edge.
            if (r.Top > r.Bottom) r = r.GetNormalized();
            ImageCorners ic;
            ic.NorthWest = new PointF(r.Left, r.Bottom);
            ic.NorthEast = new PointF(r.Right, r.Bottom);
            ic.SouthWest = new PointF(r.Left, r.Top);
            ic.SouthEast = new PointF(r.Right, r.Top);
            return ic;
        }

        public static implicit operator RectangleF(ImageCorners ic)
        {
            // Converting back keeps only the axis-aligned bounding box, so any rotation or skew is
            // lost.
            return ic.Bounds;
        }
        #endregion
    }
}

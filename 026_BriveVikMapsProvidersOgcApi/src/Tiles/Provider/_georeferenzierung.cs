/*
 * Builds a georeference for an image as four reference points. Each point pairs a position in the
 * image rectangle with its destination in the output spatial reference. The destination is found
 * by blending the WGS84 corners and projecting the result. Init fills the list in the order
 * top-left, bottom-left, top-right, bottom-right, and the index constants and the matrix methods
 * depend on that order. From these points the class derives an averaged affine matrix, its worst
 * corner error, an enlarged copy that covers that error, and the destination outline.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Common.Graphics.Transformation;
using BriveVik.Projection;
using BriveVik.Drawing;

namespace BriveVik.Maps.Providers.OgcApi.Tiles.Provider
{
    public class _GeoReferenzierung : List<_Referenzpunkt>
    {
        private const int TopLeft = 0;
        private const int BottomLeft = 1;
        private const int TopRight = 2;
        private const int BottomRight = 3;

        public _GeoReferenzierung(IImage img, GeoImageCorners gic, SpatialReference srOutput)
        {
            // GetBounds takes the unit by reference, and with pixels the Src points come out in
            // pixel coordinates.
            GraphicsUnit u = GraphicsUnit.Pixel;
            Init(img.GetBounds(ref u), gic, srOutput);
        }

        public _GeoReferenzierung(RectangleF frtImgBounds, GeoImageCorners gic, SpatialReference srOutput)
        {
            Init(frtImgBounds, gic, srOutput);
        }

        private _Referenzpunkt GetReferenzpunkt(RectangleF frtImgBounds, ImageCorners icLatLon, BriveVik.Projection.Projection projApplyToOutput, float sx, float sy)
        {
            // sx and sy are fractions across and down the image: 0 is the west or north edge, and
            // 1 is the east or south edge.
            if (sx < 0 || sx > 1) throw new ArgumentOutOfRangeException("sx", "sx muss im Intervall [0,1] liegen");
            if (sy < 0 || sy > 1) throw new ArgumentOutOfRangeException("sy", "sy muss im Intervall [0,1] liegen");

            var rp = new _Referenzpunkt();
            rp.Src = new PointF(frtImgBounds.Left + frtImgBounds.Width * sx, frtImgBounds.Top + frtImgBounds.Height * sy);

            float sx_inv = 1 - sx;
            float sy_inv = 1 - sy;

            // These are bilinear weights for the four WGS84 corners, and they always add up to 1,
            // so dividing by d leaves the blend unchanged. For sx=0.3 and sy=0 the weights are NW
            // 0.7 and NE 0.3, with SW and SE at 0, which gives a point 30% of the way along the
            // north edge.
            float dNW = (sx_inv) * (sy_inv);
            float dSE = (sx) * (sy);
            float dNE = (sx) * (sy_inv);
            float dSW = (sx_inv) * (sy);
            float d = dNW + dSE + dNE + dSW;

            var dstPointLatLon = new PointF((icLatLon.NorthWest.X * dNW + icLatLon.NorthEast.X * dNE + icLatLon.SouthWest.X * dSW + icLatLon.SouthEast.X * dSE) / d,
                (icLatLon.NorthWest.Y * dNW + icLatLon.NorthEast.Y * dNE + icLatLon.SouthWest.Y * dSW + icLatLon.SouthEast.Y * dSE) / d
                );

            // Only the blended latitude/longitude point is projected, so Dst is in the output
            // reference while Src stays in image units.
            rp.Dst = projApplyToOutput.Transform(dstPointLatLon);

            return rp;
        }

        private void Init(RectangleF frtImgBounds, GeoImageCorners gic, SpatialReference srOutput)
        {
            float fYmin = 0;
            float fYmax = 1;
            float fXmin = 0;
            float fXmax = 1;

            var projApplyToOutput = ProjectionCache.Instance.Get(SpatialReference.LatLonWGS84, srOutput);
            var icLatLon = gic.ToImageCorners(SpatialReference.LatLonWGS84);

            // For a projection that is not a plain translation, with linear corners, an edge
            // within one degree of a pole or of the ±180° meridian is pulled in to 0.3 or 0.7 of
            // the image.
            if (!projApplyToOutput.IsTranslation && gic.IsLinear)
            {
                if (icLatLon.NorthWest.Y > +89.0f) fYmin = 0.3f;
                if (icLatLon.SouthEast.Y < -89.0f) fYmax = 0.7f;
                if (icLatLon.NorthWest.X < -179.0f) fXmin = 0.3f;
                if (icLatLon.SouthEast.X > +179.0f) fXmax = 0.7f;
            }

            // This order must match the TopLeft, BottomLeft, TopRight and BottomRight constants.
            _Referenzpunkt rpNW = GetReferenzpunkt(frtImgBounds, icLatLon, projApplyToOutput, fXmin, fYmin);
            _Referenzpunkt rpSW = GetReferenzpunkt(frtImgBounds, icLatLon, projApplyToOutput, fXmin, fYmax);
            _Referenzpunkt rpNE = GetReferenzpunkt(frtImgBounds, icLatLon, projApplyToOutput, fXmax, fYmin);
            _Referenzpunkt rpSE = GetReferenzpunkt(frtImgBounds, icLatLon, projApplyToOutput, fXmax, fYmax);

            AddRange(new[] { rpNW, rpSW, rpNE, rpSE });
        }

        private Matrix Calc(int n1, int n2, int n3)
        {
            // Both parallelograms start at corner n1 and are spanned by the vectors to n2 and n3,
            // so the matrix depends only on those three corners.
            ParallelogramF src = new ParallelogramF(this[n1].Src, new VectorF(this[n1].Src, this[n2].Src), new VectorF(this[n1].Src, this[n3].Src));
            ParallelogramF dst = new ParallelogramF(this[n1].Dst, new VectorF(this[n1].Dst, this[n2].Dst), new VectorF(this[n1].Dst, this[n3].Dst));
            return ParallelogramFExtensions.GetTransformation(src, dst);
        }

        public float GetMatrixError()
        {
            return GetMatrixErrorForMatrix(MinErrMatrix);
        }

        private float GetMatrixErrorForMatrix(Matrix m)
        {
            // The error is the largest absolute X or Y difference, over all four points, between a
            // transformed Src and its Dst, in destination units.
            float err = 0;
            for (int i = 0; i < 4; i++)
            {
                PointF tpAlt = this[i].Src.TransformPoint(m);
                err = Math.Max(err, Math.Abs(tpAlt.X - this[i].Dst.X));
                err = Math.Max(err, Math.Abs(tpAlt.Y - this[i].Dst.Y));
            }
            return err;
        }

        public float GetMatrixError(Matrix ausgabematrix)
        {
            if (ausgabematrix == null) throw new ArgumentNullException("ausgabematrix");
            // Scales the destination error by the larger absolute value of the output matrix's
            // first and fourth elements.
            return (float)(GetMatrixError() * Math.Max(Math.Abs(ausgabematrix.Elements[0]), Math.Abs(ausgabematrix.Elements[3])));
        }

        public Matrix MinErrMatrix
        {
            get
            {
                // Calc indexes points 0 to 3 directly, and the list is public, so it can change
                // after Init.
                if (Count != 4) throw new Exception("Illegales _GeoReferenzierung-Objekt");

                // Each matrix is anchored at one corner and uses its two neighbours, so each
                // corner is left out by exactly one of the four. Averaging their six elements
                // spreads the misfit when the destination is not a parallelogram.
                Matrix _1 = Calc(0, 2, 1);
                Matrix _2 = Calc(1, 0, 3);
                Matrix _3 = Calc(3, 1, 2);
                Matrix _4 = Calc(2, 3, 0);

                float[] newElements = new float[6];
                for (int i = 0; i < 6; i++)
                {
                    newElements[i] = (_1.Elements[i] + _2.Elements[i] + _3.Elements[i] + _4.Elements[i]) / 4;
                }

                Matrix m = new Matrix(newElements[0], newElements[1], newElements[2], newElements[3], newElements[4], newElements[5]);
                return m;
            }
        }

        private PointF GetDstMidpoint()
        {
            // This is the mean of the destination points, and it is the centre of the oversize
            // scaling.
            return new PointF(this.Sum(_rp => _rp.Dst.X) / Count, this.Sum(_rp => _rp.Dst.Y) / Count);
        }

        private RectangleF GetDstRectangle()
        {
            // The bounding rectangle comes from inserting every destination point into an empty
            // rectangle.
            var rfOut = RectangleF.EmptyGstv;
            rfOut.Insert(this.Select(_rp => _rp.Dst).ToArray());
            return rfOut;
        }

        public IGraphicsPath GetDstPath(IDrawingFactory fact)
        {
            var pthOut = fact.CreateGraphicsPath();
            // Listing TopRight before BottomLeft walks the outline around its edge instead of in
            // list order.
            pthOut.AddLines(new[] { this[TopLeft].Dst, this[TopRight].Dst, this[BottomRight].Dst, this[BottomLeft].Dst });
            pthOut.CloseFigure();

            return pthOut;
        }

        public Matrix OversizedMinErrMatrix
        {
            get
            {
                Matrix m = MinErrMatrix;
                float fErrorAbs = GetMatrixErrorForMatrix(m);

                RectangleF rfRot = GetDstRectangle();
                // The relative growth needed to absorb the error is taken on the tighter side and
                // then doubled. For example, width 100 and error 2 give 1.02, which becomes 1 +
                // 0.02 * 2 = 1.04.
                float dScaleRect = Math.Max((rfRot.Width + fErrorAbs) / rfRot.Width, (rfRot.Height + fErrorAbs) / rfRot.Height);

                dScaleRect = 1 + (dScaleRect - 1) * 2;
                Matrix m2 = Scaling.GetScaleMatrix(GetDstMidpoint(), dScaleRect);

                PointF dstMid = GetDstMidpoint();
                PointF tp = dstMid.TransformPoint(m2);
                // Appending applies the scaling about the midpoint after the averaged transform,
                // so the mapped image grows around its centre.
                m.Multiply(m2, MatrixOrder.Append);
                return m;
            }
        }
    }
}

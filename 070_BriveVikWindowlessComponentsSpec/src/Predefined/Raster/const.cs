/*
 * Georeferences an image by pairing four pixel positions with their positions in projection
 * coordinates and fitting an affine matrix between them. Init picks the sample pixels at the image
 * corners, or further inside near the poles and the date line. Each sample's lat/lon is
 * interpolated bilinearly from the ImageCorners and converted with Retransform. The list then
 * holds exactly four points in a fixed order. MinErrMatrix averages the four affine fits that each
 * use three of the points. GetMatrixError reports the largest remaining deviation, and
 * OversizedMinErrMatrix enlarges the fit about the destination center to cover that deviation.
 */
using System;
using System.Linq;

using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Projection;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster
{
    internal class _Referenzpunkt
    {
        public PointF Src;
        public PointF Dst;
    }

    internal class _GeoReferenzierung : System.Collections.Generic.List<_Referenzpunkt>
    {
        /// <summary>
        /// These indices follow the AddRange order in Init: rp1 top-left, rp2 bottom-left, rp3
        /// top-right, rp4 bottom-right.
        /// </summary>
        private const int TopLeft = 0;
        private const int BottomLeft = 1;
        private const int TopRight = 2;
        private const int BottomRight = 3;

        public _GeoReferenzierung(IImage img, ImageCorners icLatLon, Projection.Projection prjObj)
        {
            GraphicsUnit unit = GraphicsUnit.Pixel;
            Init(img.GetBounds(ref unit), icLatLon, prjObj);
        }

        public _GeoReferenzierung(RectangleF frtImgBounds, ImageCorners icLatLon, Projection.Projection prjObj)
        {
            Init(frtImgBounds, icLatLon, prjObj);
        }

        private _Referenzpunkt GetReferenzpunkt(RectangleF frtImgBounds, ImageCorners icLatLon, Projection.Projection prjObj, float sx, float sy)
        {
            // sx and sy are fractions of the image width and height; the checks below reject
            // values outside 0 to 1.
            if (sx < 0 || sx > 1) throw new System.ArgumentOutOfRangeException("sx", "sx muss im Intervall [0,1] liegen");
            if (sy < 0 || sy > 1) throw new System.ArgumentOutOfRangeException("sy", "sy muss im Intervall [0,1] liegen");

            _Referenzpunkt rp = new _Referenzpunkt();
            // Src is the pixel position at these fractions; sy = 0 is the image top, which is
            // weighted toward the north corners below.
            rp.Src = new PointF(frtImgBounds.Left + frtImgBounds.Width * sx, frtImgBounds.Top + frtImgBounds.Height * sy);

            // Gewichtungsfaktoren der Punkte ausrechnen
            float fNW = (1 - sx) * (1 - sy);
            float fSE = (sx) * (sy);
            float fNE = (sx) * (1 - sy);
            float fSW = (1 - sx) * (sy);
            float sumf = fNW + fSE + fNE + fSW;

            // Lat/Lon zusammendividieren ausrechnen
            float x = (icLatLon.NorthWest.X * fNW + icLatLon.NorthEast.X * fNE + icLatLon.SouthWest.X * fSW + icLatLon.SouthEast.X * fSE) / sumf;
            float y = (icLatLon.NorthWest.Y * fNW + icLatLon.NorthEast.Y * fNE + icLatLon.SouthWest.Y * fSW + icLatLon.SouthEast.Y * fSE) / sumf;

            // In Projektionskoordinaten umwandeln
            PointF ptSrc = new PointF(x, y);
            rp.Dst = prjObj.Retransform(ptSrc);

            return rp;
        }

        private void Init(RectangleF frtImgBounds, ImageCorners icLatLon, Projection.Projection prjObj)
        {
            // Wird die Projektion auf die Position des Bildes angewandt, kann y >= 90 und )=< auftreten
            // In diesem Fall fehlt der Bezug der y-Koordinate in der Projektion, diese Koordinaten soll
            // durch 30% bzw. 70% der Höhe ersetzt werden
            float fTop = 0, fBottom = 1, fLeft = 0, fRight = 1;
            // The inset applies only when the projection is more than a translation and the
            // corners are axis-aligned. For example, a north edge at latitude 90 moves the top
            // samples to 30 percent of the height, so they avoid points a projection may not
            // resolve.
            if (!prjObj.IsTranslation && icLatLon.IsLinear)
            {
                if (icLatLon.NorthWest.Y > 89) fTop = 0.3f;
                if (icLatLon.SouthEast.Y < -89) fBottom = 0.7f;
                if (icLatLon.NorthWest.X < -179) fLeft = 0.3f;
                if (icLatLon.SouthEast.X > 179) fRight = 0.7f;
            }

            // The call order fixes each point's list index, which Calc, GetDstPath and the index
            // constants rely on.
            _Referenzpunkt rp1 = GetReferenzpunkt(frtImgBounds, icLatLon, prjObj, fLeft, fTop);
            _Referenzpunkt rp2 = GetReferenzpunkt(frtImgBounds, icLatLon, prjObj, fLeft, fBottom);
            _Referenzpunkt rp3 = GetReferenzpunkt(frtImgBounds, icLatLon, prjObj, fRight, fTop);
            _Referenzpunkt rp4 = GetReferenzpunkt(frtImgBounds, icLatLon, prjObj, fRight, fBottom);

            this.AddRange(new[] {rp1, rp2, rp3, rp4});
        }

        private Drawing.Drawing2D.Matrix Calc(int n1, int n2, int n3)
        {
            // The fit uses point n1 and its edges to n2 and n3, so the fourth point does not
            // affect this matrix.
            ParallelogramF pfSrc1 = new ParallelogramF(this[n1].Src, new VectorF(this[n1].Src, this[n2].Src), new VectorF(this[n1].Src, this[n3].Src));
            ParallelogramF pfDst = new ParallelogramF(this[n1].Dst, new VectorF(this[n1].Dst, this[n2].Dst), new VectorF(this[n1].Dst, this[n3].Dst));
            return pfSrc1.GetTransformation(pfDst);
        }

        // (2, 0)
        // (   )
        // (3, 1)
        public float GetMatrixError()
        {
            // The error is the largest absolute X or Y difference between a mapped Src and its Dst
            // over all four points, in destination units.
            return GetMatrixErrorForMatrix(this.MinErrMatrix);
        }

        private float GetMatrixErrorForMatrix(Drawing.Drawing2D.Matrix m)
        {
            float fError = 0;
            for (int n = 0; n < 4; n++)
            {
                PointF ptFin = this[n].Src.TransformPoint(m);
                fError = Math.Max(fError, Math.Abs(ptFin.X - this[n].Dst.X));
                fError = Math.Max(fError, Math.Abs(ptFin.Y - this[n].Dst.Y));
            }
            return fError;
        }

        public float GetMatrixError(Drawing.Drawing2D.Matrix ausgabematrix)
        {
            if (ausgabematrix == null) throw new System.ArgumentNullException("ausgabematrix");
            // The error is scaled by the larger absolute value of the matrix's two diagonal
            // entries to express it in output units.
            return (float)(this.GetMatrixError() * System.Math.Max(System.Math.Abs(ausgabematrix.Elements[0]), System.Math.Abs(ausgabematrix.Elements[3])));
        }

        public Drawing.Drawing2D.Matrix MinErrMatrix // readonly
        {
            get
            {
                // Exactly four points are required, because Calc indexes 0 to 3.
                if (this.Count != 4) throw new Exception("Illegales _GeoReferenzierung-Objekt");
                // Each fit is anchored at one corner, with edges to its two neighbours in the
                // layout sketched above GetMatrixError. All six matrix elements are then averaged
                // one by one.
                Drawing.Drawing2D.Matrix m1 = Calc(0, 2, 1);
                Drawing.Drawing2D.Matrix m2 = Calc(1, 0, 3);
                Drawing.Drawing2D.Matrix m3 = Calc(3, 1, 2);
                Drawing.Drawing2D.Matrix m4 = Calc(2, 3, 0);

                float[] f = new float[6];
                for (int n = 0; n < 6; n++)
                {
                    f[n] = (m1.Elements[n] + m2.Elements[n] + m3.Elements[n] + m4.Elements[n]) / 4f;
                }
                return new Drawing.Drawing2D.Matrix(f[0], f[1], f[2], f[3], f[4], f[5]);
            }
        }

        // Mittlerer Punkt
        private PointF GetDstMidpoint()
        {
            // The center is the average of the four destination points; Count is 4 here, so the
            // division is well-defined.
            return new PointF(this.Select(_rp => _rp.Dst.X).Sum() / this.Count, this.Select(_rp => _rp.Dst.Y).Sum() / this.Count);
        }
        
        private RectangleF GetDstRectangle()
        {
            RectangleF frtBounds = RectangleF.EmptyGstv;
            frtBounds.Insert(this.Select(_rp => _rp.Dst).ToArray());
            return frtBounds;
        }

        public Drawing.Drawing2D.IGraphicsPath GetDstPath(IDrawingFactory fact)
        {
            Drawing.Drawing2D.IGraphicsPath path = fact.CreateGraphicsPath();
            // Top-left, top-right, bottom-right, bottom-left trace the outline without crossing
            // it.
            path.AddLines(new[] {this[TopLeft].Dst, this[TopRight].Dst, this[BottomRight].Dst, this[BottomLeft].Dst});
            path.CloseFigure();
            return path;
        }

        public Drawing.Drawing2D.Matrix OversizedMinErrMatrix // Übergroße, weiche Kanten
        {
            get
            {
                Drawing.Drawing2D.Matrix m = this.MinErrMatrix;
                float fError = GetMatrixErrorForMatrix(m);
                RectangleF frt = this.GetDstRectangle();
                // f is the relative growth needed to add the error to the larger side. For
                // example, a width of 200 and an error of 4 give 1.02.
                float f = Math.Max((frt.Width + fError) / frt.Width, (frt.Height + fError) / frt.Height);
                // The excess over 1 is doubled, so 1.02 becomes 1.04.
                f = 1 + (f - 1) * 2;

                Drawing.Drawing2D.Matrix m2 = Common.Graphics.Transformation.Scaling.GetScaleMatrix(this.GetDstMidpoint(), f);
                PointF ptMid = this.GetDstMidpoint();
                PointF ptMidTrans = ptMid.TransformPoint(m2);
                // Append applies the scaling after the fitted matrix, enlarging the mapped image
                // about the destination center.
                m.Multiply(m2, MatrixOrder.Append);
                return m;
            }
        }
    } // class _GeoReferenzierung
}

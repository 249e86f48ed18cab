/*
 * Splits an image into a grid of overlapping tiles and estimates how many tiles per axis are
 * needed for a single affine matrix per tile to approximate a reprojection well enough.
 * UpdateAutoKachelung fits an affine matrix between two projections of the geographic bounds. It
 * measures the fit's worst deviation on a 5 by 5 sample grid and turns it into a tile count for
 * both axes. While AutoCalc is true, Columns and Rows return those calculated counts; otherwise
 * they return the manually set ones. The GetKachel methods map a row-major tile index to pixel,
 * geographic and retransformed corner coordinates. Projection must be set before
 * UpdateAutoKachelung or GetKachelImageCorners is called, or they throw NullReferenceException.
 */
using System;

using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Projection;
using BriveVik.Common.Graphics.Transformation;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster
{
    public class Kachelung
    {
        private Projection.Projection m_proj;
        public Projection.Projection Projection { get { return this.m_proj; } set { this.m_proj = value; } }

        private bool m_bAutoCalc = true;
        public bool AutoCalc { get { return this.m_bAutoCalc; } set { this.m_bAutoCalc = value; } }
        private int m_nCols = 10, m_nColsCalculated = 10;
        public int Columns
        {
            // The setter stores only the manual value, so setting Columns has no visible effect
            // while AutoCalc is true.
            get { return this.AutoCalc ? this.m_nColsCalculated : this.m_nCols; }
            set { this.m_nCols = value; }
        }

        private int m_nRows = 10, m_nRowsCalculated = 10;
        public int Rows
        {
            get { return this.AutoCalc ? this.m_nRowsCalculated : this.m_nRows; }
            set { this.m_nRows = value; }
        }
        public int Count { get { return this.Rows*this.Columns; } } // readonly

        private float m_fOverlap = 0.1f;
        /// <summary>
        /// The overlap is stored as a fraction: setting 10 stores 0.1.
        /// </summary>
        public float OverlapPercent { get { return this.m_fOverlap*100; } set { this.m_fOverlap = value/100f; } }

        public Rectangle GetKachelBounds(Size imageComplete, int n)
        {
            int col;
            // Tiles are numbered row by row. For example, with 4 columns, n = 9 gives row 2 and
            // column 1.
            int row = Math.DivRem(n, this.Columns, out col);
            float fOverlapFactor = 1f + this.m_fOverlap;

            // Adding 1 makes the tiles cover the full width despite integer division. For example,
            // 1000 pixels in 3 columns gives 334 pixels per tile, widened by 10 percent overlap to
            // 367, except in the last column.
            int nWidth = imageComplete.Width / this.Columns + 1;
            int nReportedWidth = (int) (nWidth * ((col == this.Columns - 1) ? 1 : fOverlapFactor));
            int x = (int) (col * nWidth);
            // The tile is clamped at the right image edge: in the example above, column 2 starts
            // at 668 and keeps 332 pixels.
            nReportedWidth = Math.Min(nReportedWidth, imageComplete.Width - x);
            // At least one pixel is kept even when x lies beyond the image. For example, a 5 pixel
            // width with 10 columns puts column 9 at x = 9.
            nReportedWidth = Math.Max(nReportedWidth, 1);

            int nHeight = imageComplete.Height / this.Rows + 1;
            // Unlike columns, every row, including the last, is widened by the overlap; the clamp
            // on the following lines limits it at the bottom edge.
            int nReportedHeight = (int) (nHeight * fOverlapFactor);
            int y = (int) (row * nHeight);
            nReportedHeight = Math.Min(nReportedHeight, imageComplete.Height - y);
            nReportedHeight = Math.Max(nReportedHeight, 1);

            return new Rectangle(x, y, nReportedWidth, nReportedHeight);
        }

        public RectangleF GetKachelGeographicBounds(Size imageComplete, RectangleF geoBoundsComplete, int n)
        {
            Rectangle r = this.GetKachelBounds(imageComplete, n);
            // fx is geographic units per pixel.
            float fx = geoBoundsComplete.Width / imageComplete.Width;
            float w = r.Width * fx;
            float left = geoBoundsComplete.Left + r.X * fx;

            float fy = geoBoundsComplete.Height / imageComplete.Height;
            float h = r.Height * fy;
            // Pixel Y grows downward while geographic Y grows upward, so tile offsets are measured
            // down from the geographic Bottom, and the resulting rectangle spans from bottom - h
            // to bottom.
            float bottom = geoBoundsComplete.Bottom - r.Y * fy;

            RectangleF rf = new RectangleF(left, bottom - h, w, h);
            return rf;
        }

        public ImageCorners GetKachelImageCorners(Size imageComplete, RectangleF geoBoundsComplete, int n)
        {
            ImageCorners ic;
            ic = new ImageCorners();

            RectangleF r = GetKachelGeographicBounds(imageComplete, geoBoundsComplete, n);
            // The north corners take the larger Y (Bottom), consistent with the geographic
            // rectangle built above.
            ic.NorthWest.Y = ic.NorthEast.Y = r.Bottom;
            ic.SouthWest.Y = ic.SouthEast.Y = r.Top;
            ic.NorthWest.X = ic.SouthWest.X = r.Left;
            ic.NorthEast.X = ic.SouthEast.X = r.Right;

            ic.NorthWest = this.m_proj.Retransform(ic.NorthWest);
            ic.NorthEast = this.m_proj.Retransform(ic.NorthEast);
            ic.SouthWest = this.m_proj.Retransform(ic.SouthWest);
            ic.SouthEast = this.m_proj.Retransform(ic.SouthEast);

            return ic;
        }

        public void UpdateAutoKachelung(RectangleF frtGeoBounds, RectangleF frtOutputPixel, BriveVik.Projection.Projection dstProjection)
        {
            // Empty sizes skip the maximum-tile-size limit in the overload below.
            UpdateAutoKachelung(frtGeoBounds, frtOutputPixel, dstProjection, SizeF.Empty, SizeF.Empty);
        }

        public void UpdateAutoKachelung(RectangleF frtGeoBounds, RectangleF frtOutputPixel, BriveVik.Projection.Projection dstProjection, SizeF maxKachelSize, SizeF imageComplete)
        {
            ImageCorners ic;
            ic = new ImageCorners();

            ic.NorthWest.Y = ic.NorthEast.Y = frtGeoBounds.Bottom;
            ic.SouthWest.Y = ic.SouthEast.Y = frtGeoBounds.Top;
            ic.NorthWest.X = ic.SouthWest.X = frtGeoBounds.Left;
            ic.NorthEast.X = ic.SouthEast.X = frtGeoBounds.Right;

            // ImageCorners is a struct, so these assignments make independent copies that are then
            // overwritten separately.
            ImageCorners icGeoBounds = ic;
            ImageCorners icProjSrc = ic;

            icProjSrc.NorthWest = this.m_proj.Transform(ic.NorthWest);
            icProjSrc.NorthEast = this.m_proj.Transform(ic.NorthEast);
            icProjSrc.SouthWest = this.m_proj.Transform(ic.SouthWest);
            icProjSrc.SouthEast = this.m_proj.Transform(ic.SouthEast);

            icGeoBounds.NorthWest = dstProjection.Retransform(ic.NorthWest);
            icGeoBounds.NorthEast = dstProjection.Retransform(ic.NorthEast);
            icGeoBounds.SouthWest = dstProjection.Retransform(ic.SouthWest);
            icGeoBounds.SouthEast = dstProjection.Retransform(ic.SouthEast);
            
            // Each parallelogram is built from NW and its edges to NE and SW, so SE does not take
            // part in the fit; its deviation shows up only in the sampled error.
            ParallelogramF pgProjSrc = new ParallelogramF(icProjSrc.NorthWest, new VectorF(icProjSrc.NorthWest, icProjSrc.NorthEast),
                                                                               new VectorF(icProjSrc.NorthWest, icProjSrc.SouthWest));

            ParallelogramF pgDst = new ParallelogramF(icGeoBounds.NorthWest, new VectorF(icGeoBounds.NorthWest, icGeoBounds.NorthEast),
                                                                             new VectorF(icGeoBounds.NorthWest, icGeoBounds.SouthWest));

            // matTrans maps source-projection coordinates to destination-retransformed
            // coordinates.
            Matrix matTrans = pgProjSrc.GetTransformation(pgDst);
            PointF ptSouthSouthWest = icProjSrc.SouthWest.TransformPoint(matTrans);

            double dXError = 0, dYError = 0;
            // The 25 sample points include the edges of the bounds, and the largest absolute
            // deviation is kept separately for each axis.
            for (int x = 0; x <= 4; x++)
            {
                float lon = frtGeoBounds.Left + (frtGeoBounds.Width * x) / 4f;
                for (int y = 0; y <= 4; y++)
                {
                    float lat = frtGeoBounds.Top + (frtGeoBounds.Height*y)/4f;
                    PointF ptGeo = new PointF(lon, lat);

                    PointF ptProjFwd = this.m_proj.Transform(ptGeo);
                    PointF ptGeoBound = dstProjection.Retransform(ptGeo);

                    PointF ptGeoBoundTrans = matTrans.TransformPoint(ptProjFwd);

                    double dxd = Math.Abs(ptGeoBoundTrans.X - ptGeoBound.X);
                    dXError = Math.Max(dxd, dXError);

                    double dyd = Math.Abs(ptGeoBoundTrans.Y - ptGeoBound.Y);
                    dYError = Math.Max(dyd, dYError);
                }
            }

            // Schritt 1: xneu / wneu = xdiff / wges
            // xneu (=kachelung) ist unbekannt. 
            // Pixelfehler (xneu/wneu nehmen wir an, wird ausgerechnet)
            // maximalbreite (xdiff/wges wird einmalig festgelegt (=?1/10))
            // -> xneu from MaxDiff

            double dXErrorPercent = (dXError*100)/(icGeoBounds.NorthEast.X - icGeoBounds.NorthWest.X);
            // The error becomes a percentage of the destination extent: for example, 0.5 units
            // over a width of 100 gives 0.5 percent. A zero extent gives infinity or NaN, and both
            // fall through to 15 tiles.
            double dYErrorPercent = (dYError*100)/(icGeoBounds.NorthWest.Y - icGeoBounds.SouthWest.Y);

            double dErrorPercent = Math.Max(dXErrorPercent, dYErrorPercent);

            // The same count is used for columns and rows.
            int n1d = this.ErrorToKachelAnzahl(dErrorPercent);
            this.m_nColsCalculated = n1d;
            this.m_nRowsCalculated = n1d;

            if (!maxKachelSize.IsEmpty)
            {
                // Here yy holds a column count: a width of 5000 with a maximum tile width of 2048
                // gives ceil(2.44), which is 3. The count computed from the error is raised to
                // this value but never lowered.
                int yy = (int) Math.Ceiling(imageComplete.Width/(float) maxKachelSize.Width);
                this.m_nColsCalculated = Math.Max(this.m_nColsCalculated, yy);
                int xx = (int) Math.Ceiling(imageComplete.Height/(float) maxKachelSize.Height);
                this.m_nRowsCalculated = Math.Max(this.m_nRowsCalculated, xx);
            }
        }

        private int ErrorToKachelAnzahl(double d)
        {
            // Maps the error percentage to tiles per axis in steps. For example, 0.5 percent gives
            // 3, 3 percent gives 5, 50 percent gives 10, and 100 percent or more gives 15.
            if (d < 0.07f) return 1;
            if (d < 0.2) return 2;
            if (d < 1) return 3;
            if (d < 2.5) return 4;
            if (d < 5) return 5;
            if (d < 100) return 10;
            return 15;
        }
    } // class Kachelung
}

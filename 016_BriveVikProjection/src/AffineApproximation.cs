using System;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Projection
{
    /// <summary>
    /// Berechnet für ein Projection-Object eine affine Approximation.
    /// </summary>
    public class AffineApproximation
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="proj">Projection</param>
        /// <param name="sourceRelevantArea">Quellgebiet</param>
        public AffineApproximation(Projection proj, RectangleF sourceRelevantArea)
        {
            // The cached matrix and the error calculation both rely on this projection, so a null
            // one is rejected before anything else runs.
            if (proj == null)
                throw new ArgumentNullException("proj");

            m_proj = proj;
            m_sourceRelevantArea = sourceRelevantArea;

            // Init runs after both fields are set because it reads the area and the projection.
            Init();
        }

        public AffineApproximation(SpatialReference paramsSrc, SpatialReference paramsDest, RectangleF sourceRelevantArea)
        {
            if (paramsSrc == null)
                throw new ArgumentNullException("paramsSrc");
            if (paramsDest == null)
                throw new ArgumentNullException("paramsDest");

            // The projection comes from the shared ProjectionCache rather than being built here,
            // so equal reference pairs reuse one instance.
            m_proj = ProjectionCache.Instance.Get(paramsSrc, paramsDest);
            m_sourceRelevantArea = sourceRelevantArea;

            Init();
        }

        private void Init()
        {
            // Only a rectangle equal to RectangleF.Empty is rejected. A rectangle with a location
            // but no area passes, and CalcMatrix then returns a pure translation for it.
            if (m_sourceRelevantArea == RectangleF.Empty)
                throw new ArgumentException("sourceRelevantArea");

            m_bIncludesDatumTransform = m_proj.IncludesDatumTransform;

            // With a datum transform, TransformPoint goes through WGS84 in two steps and never
            // calls m_proj.
            if (m_bIncludesDatumTransform)
            {
                m_projSrcToWgs84 = ProjectionCache.Instance.Get(Source, SpatialReference.LatLonWGS84);
                m_projWgs84ToDst = ProjectionCache.Instance.Get(SpatialReference.LatLonWGS84, Destination);
            }

            m_matrixCalcMode = MatrixCalculationModes.Default;
        }
        #region Public interface

        public SpatialReference Source
        {
            get { return m_proj.Source; }
        }

        public SpatialReference Destination
        {
            get { return m_proj.Destination; }
        }

        /// <summary>
        /// Gets/Sets the matrix calculation mode.
        /// <see cref="MatrixCalculationModes"/>
        /// </summary>
        public MatrixCalculationModes MatrixCalculationMode
        {
            get { return m_matrixCalcMode; }
            set { m_matrixCalcMode = value; }
        }

        /// <summary>
        /// Die—für die Transformation Projection.Transform 
        /// ermittelte affine Matrix.
        /// </summary>
        public Matrix Matrix
        {
            get
            {
                // A null result from CalcMatrix is not cached, so every access to this property
                // calculates again.
                if (m_approxMatrix != null)
                    return m_approxMatrix;

                m_approxMatrix = CalcMatrix();
                return m_approxMatrix;

            }
        }
        #endregion

        #region Local Methods
        private PointF TransformPoint(PointF pt)
        {
            if (!m_bIncludesDatumTransform)
                return m_proj.Transform(pt, PointF.Empty, true);

            // Init sets both projections whenever the datum flag is true. This throws if either of
            // them is null.
            if (m_projSrcToWgs84 == null || m_projWgs84ToDst == null)
                throw new Exception("97047848976: AffineApproximation : Internal Error");

            PointF ptLatLon = m_projSrcToWgs84.Transform(pt);
            PointF ptDst = m_projWgs84ToDst.Transform(ptLatLon);
            return ptDst;
        }

        /// <summary>
        /// Apply the matrix to a point.
        /// This method is compatibel with .NET CF 
        /// (in .NET classic the matrix code is buggy).
        /// </summary>
        /// <param name="pt"></param>
        /// <param name="matrix"></param>
        /// <returns></returns>
        private PointF MxTransformPoint(PointF pt, Matrix matrix)
        {
            // Only this mode uses the single-point overload. Every other mode goes through the
            // array overload.
            if (m_matrixCalcMode == MatrixCalculationModes.RestoreWhenNetCFAndBBG4_1)
                return matrix.TransformPoint(pt);

            PointF[] prgpt = new PointF[1];
            prgpt[0] = pt;

            matrix.TransformPoints(prgpt);
            return prgpt[0];
        }
        #endregion

        #region Methods (Public)

        /// <summary>
        /// Calculate an approximation based on (Optimal) Least Squares.
        /// </summary>
        /// <returns></returns>
        public Matrix CalcMatrix()
        {
            // Identity and equivalent systems need no fit and get a newly constructed Matrix.
            if (m_proj.IsIdentity)
                return new Matrix();

            if (SpatialReference.IsEquivalent(m_proj.Destination, m_proj.Source))
                return new Matrix();

            // shift matrix
            Matrix mx = m_proj.GetShiftMatrix();
            // A shift matrix from the projection is returned as it is, without the least-squares
            // fit.
            if (mx != null)
                return mx;

            // area without extent: translation only
            if (RectangleFExtensions.IsAreaEmpty(m_sourceRelevantArea))
            {
                // A point-sized area only yields an offset. For example, a location of (10, 20)
                // that maps to (13, 18) gives a translation of (3, -2).
                TraceHelper.Assert(!m_sourceRelevantArea.Location.IsEmpty, "Mit hoher Wahrscheinlichkeit ein Fehler", false);
                PointF ptLocation = TransformPoint(m_sourceRelevantArea.Location);
                Matrix mxTranslation = Matrix.Translation(ptLocation.X - m_sourceRelevantArea.Location.X,
                    ptLocation.Y - m_sourceRelevantArea.Location.Y);
                return mxTranslation;
            }

            int nRequiredArgs = 4;

            ParallelogramF currParallelogram;
            // Source Coordinates 
            // (actually Source Coordinates System is the Plotting rectangle, but this is transformed x/y R[0,1]x[0,1]
            RectangleF rcFRelevant = m_sourceRelevantArea; 

            // Negative inflation moves the sample points inward by a tenth of the width and
            // height. For a 100 x 50 area they lie 10 and 5 units inside the edges.
            RectangleF rcFRelevantInner = RectangleF.Inflate(m_sourceRelevantArea, 
                -m_sourceRelevantArea.Width / 10f, -m_sourceRelevantArea.Height / 10f);

            // 1 parallelogram is sufficient to cover all four args we need
            PointF[] pts = new PointF[nRequiredArgs-1]; // ignore top/right corner
            pts[0] = TransformPoint(new PointF(rcFRelevantInner.Left, rcFRelevantInner.Top));
            pts[1] = TransformPoint(new PointF(rcFRelevantInner.Right, rcFRelevantInner.Top));
            pts[2] = TransformPoint(new PointF(rcFRelevantInner.Left, rcFRelevantInner.Bottom));

            currParallelogram = new ParallelogramF(pts[0],
                new VectorF(pts[0], pts[1]), new VectorF(pts[0], pts[2])); // ignore bottom/right corner

            // Ziel-Transformation (Matrix): Aktuelles Parallelogramm -> Relevantes Gebiet Alte Projektion
            ParallelogramF pg1 = new ParallelogramF(rcFRelevant);
            Matrix mxTransfom = pg1.GetTransformation(currParallelogram);

            // Nachprüfung (Distanz im Transformierten Koordinatensystem)
            PointF ptTransformed = MxTransformPoint(pts[0], mxTransfom); // automatically correct point order?

            // Use a more than 3 coordinates for a more exact matrix (apply OLS)
            PointF[] ptsPlot = new PointF[nRequiredArgs];
            // These are the four corners of the inner rectangle, each mapped through the full
            // projection, including the datum path.
            ptsPlot[0] = new PointF(rcFRelevantInner.Left, rcFRelevantInner.Top);
            ptsPlot[1] = new PointF(rcFRelevantInner.Left, rcFRelevantInner.Bottom);
            ptsPlot[2] = new PointF(rcFRelevantInner.Right, rcFRelevantInner.Bottom);
            ptsPlot[3] = new PointF(rcFRelevantInner.Right, rcFRelevantInner.Top);
            
            MultiPairApproximationMatrix mxLS = new MultiPairApproximationMatrix();
            PointF[] ptsTransformed = new PointF[nRequiredArgs];
            for (int i = 0; i < nRequiredArgs; i++)
            {
                ptsTransformed[i] = TransformPoint(ptsPlot[i]);
            
                // Points the projection cannot map come back as NaN or infinity. They are left out
                // of the fit instead of corrupting it.
                if (!float.IsNaN(ptsTransformed[i].X) && !float.IsNaN(ptsTransformed[i].Y) &&
                    !float.IsInfinity(ptsTransformed[i].X) && !float.IsInfinity(ptsTransformed[i].Y))
                {
                    mxLS.AddPair(ptsPlot[i], ptsTransformed[i]);
                }
            }

            // An affine matrix has six unknowns and each pair gives two equations, so fewer than
            // three valid pairs cannot determine it.
            if (mxLS.PairCount < 3)
                return null;

            Matrix mxFinal = mxLS.Matrix;
            return mxFinal;
        }

        /// <summary>
        /// Calculate the deviation (in the destination coords system) based on the point pairs of the matrix.
        /// 
        /// The Error can calculated by measuring the distance (in meters) between point pairs (reduzced accurency).
        /// </summary>
        /// <param name="matrix"></param>
        /// <returns></returns>
        public double CalcError(Matrix matrix)
        {
            // With Double.MaxValue as the limit, the early exit never triggers and the full
            // maximum is returned.
            return CalcError(matrix, Double.MaxValue);
        }

        /// <summary>
        /// see comments
        /// </summary>
        /// <returns>maximum error in meters</returns>
        public double CalcError(Matrix matrix, double fMaxAcceptedErrorInMeter)
        {
            // A failed CalcMatrix returns null, and this makes it count as unusable.
            if (matrix == null)
                return Double.MaxValue;

            double fMaximumDistance = 0;

            // measure the distance in destination coord system

            // grid of control points (4 x 4 = 16 distance calcs)
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    // The samples sit at 0, 1/3, 2/3 and 1 of each side. For a width of 90
                    // starting at 0, x is 0, 30, 60 and 90.
                    PointF ptTest = new PointF(m_sourceRelevantArea.Left + m_sourceRelevantArea.Width * i / 3f, 
                        m_sourceRelevantArea.Top + m_sourceRelevantArea.Height * j / 3f);

                    // apply matrix
                    PointF ptFmx = MxTransformPoint(ptTest, matrix);

                    // apply referencement transformation
                    PointF ptFcpc = TransformPoint(ptTest);
     
                    // distance
                    double dist = DistanceCalculation.CalcDistance(ptFmx, ptFcpc, Destination);

                    // Once the limit is exceeded, the result is Double.MaxValue rather than the
                    // measured distance.
                    if (dist > fMaxAcceptedErrorInMeter)
                        return Double.MaxValue;

                    // A NaN distance fails the comparison above, so it needs its own check here.
                    if (Double.IsNaN(dist))
                        return Double.MaxValue;

                    fMaximumDistance = Math.Max(fMaximumDistance, dist);
                }
            }

            return fMaximumDistance;
        }
        #endregion

        #region Fields (Private)

        private Projection m_proj;
        private RectangleF m_sourceRelevantArea;
        private bool m_bIncludesDatumTransform;
        private MatrixCalculationModes m_matrixCalcMode;
        private Projection m_projSrcToWgs84;
        private Projection m_projWgs84ToDst;
        private Matrix m_approxMatrix; // caching
        #endregion
    }
}

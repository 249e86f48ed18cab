/*
 * Converts points and rectangles between a source and a destination coordinate system, in both
 * directions, through a native PROJ transformation. Initialize clones both spatial references,
 * builds a CRS from each and then a Transformation from the pair, and records whether the two
 * parameter sets match. When they match, every point and bounds call returns its input unchanged.
 * Point calls funnel into the static Transform and TransformDbl helpers, which convert degrees to
 * radians for angular systems and replace failed results with a caller-given error value.
 * Rectangle calls use the native bounds transform by default, or else sample eight edge points;
 * when a result looks wrapped across the antimeridian, they retry with over-ranging variants taken
 * from ProjectionCache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Projection.Internal;
using BriveVik.Projection.Internal.PInvoke;

using PT = BriveVik.Drawing.PointF;
using RF = BriveVik.Drawing.RectangleF;

namespace BriveVik.Projection
{
  [Description("Stellt eine Umprojektion von einem Koordinatenreferenzsystem in ein anderes dar.")]
  [DebuggerDisplay("SourceWkt={Source.WktString}, DestinationWkt={Destination.WktString}, Type={GetType()}")]
  public class Projection : IDisposable
  {
    /// <summary>
    /// 180/π: multiplying radians by it gives degrees. DEG_TO_RAD is its reciprocal and is used on
    /// input coordinates when a CRS works in radians.
    /// </summary>
    internal const double RAD_TO_DEG = 57.29577951308232;
    internal const double DEG_TO_RAD = 1.0/RAD_TO_DEG;

    /// <summary>
    /// Clones of the references passed to Initialize or SetSystems. They are null while a system is
    /// unset and after Dispose.
    /// </summary>
    private SpatialReference m_paramsSrc;
    private SpatialReference m_paramsDest;
    /// <summary>
    /// Native CRS objects built from the cloned references by ToProjStruct. Dispose releases them
    /// after the transformation that was built from them.
    /// </summary>
    private CRS m_projPJSrc;
    private CRS m_projPJDest;
    /// <summary>
    /// Null until both systems are known; the static Transform helpers throw ProjectionException
    /// when it is null.
    /// </summary>
    private Transformation m_transformation;
    /// <summary>
    /// Set only by Initialize, from EqualsHt. When true, the point and bounds methods return their
    /// input without any native call.
    /// </summary>
    private bool m_bIsIdentity;

    #region Konstruktoren, Init.

    /// <summary>
    /// Static, so it applies to every instance. True selects the native rectangle transform in
    /// TransformBounds and RetransformBounds; false selects the eight-point sampling path.
    /// </summary>
    public static bool UseProjDllBoundsTransformation { get; set; } = true;

    /// <summary>
    /// Leaves the instance incomplete: until Source and Destination are both set, point transforms
    /// throw ProjectionException because no transformation exists.
    /// </summary>
    public Projection()
    {
      m_projPJSrc = null;
      m_projPJDest = null;
      m_bIsIdentity = false;
    }

    public Projection(SpatialReference paramsSrc, SpatialReference paramsDest)
    {
      this.Initialize(paramsSrc, paramsDest, true);
    }

    public Projection(SpatialReference paramsSrc, SpatialReference paramsDest, bool useDegrees)
    {
      this.Initialize(paramsSrc, paramsDest, useDegrees);
    }
    #endregion

    #region Properties
    /// <summary>
    /// Created in the static constructor with default value "0", so it is off unless configured;
    /// when on, Initialize traces the native types of both CRS.
    /// </summary>
    public static BooleanSwitch ProjectionSwitch { get; private set; }

    /// <summary>
    /// XOR is symmetric, so a projection and its reverse get the same hash; Equals still tells them
    /// apart because it compares source with source and destination with destination.
    /// </summary>
    public override int GetHashCode() { return m_paramsSrc.GetHashCode() ^ m_paramsDest.GetHashCode(); }
    #endregion

    #region private/internal Manipulators

    /// <summary>
    /// Order matters: both references are validated and cloned, each CRS is built and checked, and
    /// only then is the Transformation created from the two CRS. The identity flag is computed
    /// last, from the clones.
    /// </summary>
    private void Initialize(SpatialReference paramsSrc, SpatialReference paramsDest, bool useDegrees)
    {
      if (paramsSrc == null) throw new ArgumentNullException("paramsSrc");
      if (paramsDest == null) throw new ArgumentNullException("paramsDest");
      m_paramsSrc = (SpatialReference) paramsSrc.Clone();
      m_paramsDest = (SpatialReference) paramsDest.Clone();
      m_projPJSrc = m_paramsSrc.ToProjStruct();
      // A null CRS means the parameters could not be turned into a PROJ object; the exception text
      // appends the last native error message.
      if (m_projPJSrc == null) ThrowInvalidHashtableException();
      m_projPJDest = m_paramsDest.ToProjStruct();
      if (m_projPJDest == null) ThrowInvalidHashtableException();
      m_transformation = new Transformation(m_projPJSrc, m_projPJDest);

      // The native type lookup runs only when tracing is switched on, so there is no extra cost
      // otherwise.
      if (ProjectionSwitch.Enabled)
      {
        PJ_TYPE sourceTyp = ProjLocked.proj_get_type(m_projPJSrc.Handle);
        PJ_TYPE destTyp = ProjLocked.proj_get_type(m_projPJDest.Handle);
        Trace.TraceInformation(string.Format("Source-Typ:{0}, Dst-Typ:{1}", sourceTyp, destTyp));
      }

      // This is a parameter-by-parameter match, so sets that are equivalent but written
      // differently (for example, one lists an extra default parameter) give false here;
      // IsEquivalentTransformation is the looser test.
      m_bIsIdentity = EqualsHt(m_paramsSrc, m_paramsDest);
    }
    #endregion

    #region Projection config interface

    /// <summary>
    /// Setting a system re-initializes the transformation once both systems are known.
    /// </summary>
    public SpatialReference Source { get { return m_paramsSrc; } set { SetSystems(value, m_paramsDest); } }
    /// <summary>
    /// Each setter pairs the new value with the current other system, so the transformation is
    /// rebuilt only once both are non-null.
    /// </summary>
    public SpatialReference Destination { get { return m_paramsDest; } set { SetSystems(m_paramsSrc, value); } }

    /// <summary>
    /// With both systems given, this does a full Initialize. Otherwise it stores whichever is given
    /// and drops the native objects, so no stale transformation survives. Example: on a
    /// default-constructed instance, setting Source stores only the clone; a later Destination
    /// assignment triggers Initialize.
    /// </summary>
    private void SetSystems(SpatialReference paramsSrc, SpatialReference paramsDest)
    {
      if (paramsSrc != null && paramsDest != null)
      {
        this.Initialize(paramsSrc, paramsDest, true);
        return;
      }
      // The null-conditional Clone lets a null argument simply clear the field.
      m_paramsSrc = (SpatialReference) paramsSrc?.Clone();
      m_paramsDest = (SpatialReference) paramsDest?.Clone();
      m_projPJSrc = null;
      m_projPJDest = null;
      m_transformation = null;
      m_bIsIdentity = false;
    }

    public bool IsIdentity { get { return m_bIsIdentity; } }
    /// <summary>
    /// True when CRS.EqualsDatum reports that the two native systems use different datums.
    /// </summary>
    public bool IncludesDatumTransform
    {
      get
      {
        bool equalsDatum = CRS.EqualsDatum(m_projPJSrc, m_projPJDest);
        return !equalsDatum;
      }
    }

    /// <summary>
    /// True when the systems differ only in their offset parameters; see GetShiftMatrix.
    /// </summary>
    public bool IsTranslation
    {
      get { return GetShiftMatrix() != null; }
    }

    /// <summary>
    /// Expands both references, sets the PROJ false easting and northing keys x_0 and y_0 to "0" in
    /// their settings, rebuilds the references and compares them with IsEquivalent. If they are
    /// equivalent, the transform is a pure shift by the difference of the offsets; otherwise it
    /// returns null. Example: offset X 500000 in the source and 3500000 in the destination gives a
    /// matrix that adds 3000000 to x.
    /// </summary>
    public Matrix GetShiftMatrix()
    {
      // Either system unset means no shift can be derived, so this returns null instead of
      // throwing.
      if (this.Source == null || this.Destination == null) return null;
      SpatialReference spSource = this.Source.GetExpanded();
      SpatialReference spDestination = this.Destination.GetExpanded();
      float x1 = spSource.OffsetXParameter, x2 = spDestination.OffsetXParameter;
      float y1 = spSource.OffsetYParameter, y2 = spDestination.OffsetYParameter;
      Dictionary<string, string> srcHt = spSource.SettingsCopy, dstHt = spDestination.SettingsCopy;
      srcHt["x_0"] = "0";
      dstHt["x_0"] = "0";
      srcHt["y_0"] = "0";
      dstHt["y_0"] = "0";
      SpatialReference sp1 = SpatialReference.FromSettings(srcHt);
      SpatialReference sp2 = SpatialReference.FromSettings(dstHt);
      // Any remaining difference, such as another ellipsoid or projection, rules out a pure
      // translation.
      if (!SpatialReference.IsEquivalent(sp1, sp2)) return null;
      return new Matrix(1, 0, 0, 1, x2 - x1, y2 - y1);
    }
    #endregion

    #region Static Helpers

    /// <summary>
    /// Zero has magnitude below double.Epsilon and so counts as not normal here. Failed excludes
    /// zero explicitly, so in practice only NaN and infinities count as failures.
    /// </summary>
    public static bool IsNormal(double v) { return !double.IsInfinity(v) && !double.IsNaN(v) && Math.Abs(v) >= double.Epsilon; }
    private static bool Failed(double d) { return d != 0 && !IsNormal(d); }
    /// <summary>
    /// A point fails when either coordinate does; each float coordinate is widened to double for
    /// the test.
    /// </summary>
    private static bool Failed(PointF pt) { return Failed(pt.X) || Failed(pt.Y); }

    /// <summary>Wenn der Source den 180°-Meridian nicht querende Rechtecke erzeugt, aber der Destination nach einer Projektion ggf. querende,
    /// dann müssen die OverRanging-Varianten der Quell- und Ziel-CRS's genommen und zur Rückprojektion verwendet werden.
    /// </summary>
    private void CorrectOrientation(PointF ptSrcLeft, PointF ptSrcRight, ref RF rtDst, Transformation t)
    {
      // Returns early for geographic systems, where no projected X threshold exists.
      if (t == null) return;
      if (t.Source.IsLatLon || t.Destination.IsLatLon) return;
      double[] w = new double[1], h = new double[1];
      // Inverse-transforms the destination point (1,0) to get a source X value in w[0]. Each X
      // below is then classed by which side of w[0] it lies on.
      t.Transform(PJ_DIRECTION.PJ_INV, 1, 0, w, h);
      bool bSrcLeft = ptSrcLeft.X < w[0];
      bool bSrcRight = ptSrcRight.X < w[0];
      bool bDstLeft = rtDst.Left < w[0];
      bool bDstRight = rtDst.Right < w[0];

      // An edge counts as crossed when the source and destination classes differ on that side.
      bool bDstAntimeridianCrossedLeft = bSrcLeft != bDstLeft;
      bool bDstAntimeridianCrossedRight = bSrcRight != bDstRight;
      if (bDstAntimeridianCrossedLeft ^ bDstAntimeridianCrossedRight)
      {
        // Exactly one edge crossed: the span is rebuilt from Right-360 up to the old Left.
        // Example: Left -170 and Right 170 (width 340) become X -190 and width 20.
        float fLeftBefore = rtDst.Left;
        float fXAfter = rtDst.Right - 360f;
        rtDst.X = fXAfter;
        rtDst.Width = fLeftBefore - fXAfter;
      }
      else if (bDstAntimeridianCrossedLeft & bDstAntimeridianCrossedRight)
      {
        // Both edges crossed: the new span runs from Right-360 to Left+360.
        float fRight = rtDst.Left + 360f;
        float fMin = rtDst.Right - 360f;
        rtDst.X = fMin;
        rtDst.Width = fRight - fMin;
      }
    }

    /// <summary>
    /// Estimates the image of a point that fails to transform. It transforms the center and a point
    /// at fraction fAbschnitt of the way from the center toward the corner, then extrapolates
    /// linearly to the corner. If the intermediate point fails, the fraction is halved and the call
    /// retried. Starting from 0.75, it tries 0.75, 0.375 and 0.1875, then returns PointF.Empty. A
    /// failed center ends the attempt at once.
    /// </summary>
    private PointF TransformHalfwayWithAffineExtension(PointF center, PointF corner, float fAbschnitt, Func<PointF, PointF> trans)
    {
      if (trans == null) throw new ArgumentNullException("trans");
      // The accepted range is (0,1]: zero is rejected along with values above one.
      if (fAbschnitt <= 0 || fAbschnitt > 1) throw new ArgumentOutOfRangeException("fAbschnitt muss in [0,1] liegen");
      float fKeep = 1 - fAbschnitt;
      // The point at fraction fAbschnitt along the segment from center to corner, in source space.
      PointF pt05 = new PointF(center.X * fKeep + corner.X * fAbschnitt, center.Y * fKeep + corner.Y * fAbschnitt);
      PointF ptFwCenter = trans(center);
      if (Failed(ptFwCenter.X) || Failed(ptFwCenter.Y)) return PointF.Empty;//tot
      PointF ptFwHalf = trans(pt05);
      if (Failed(ptFwHalf.X) || Failed(ptFwHalf.Y))
      {
        if (fAbschnitt < 0.25f) return PointF.Empty; //tot
        return TransformHalfwayWithAffineExtension(center, corner, fAbschnitt / 2, trans);
      }
      // ptFwCenter, ptFwHalf zu bekannt, suche ptFw (forward transformierter Punkt)
      // (x,y) = (1-a)*(xC,yC)+ a*(xF, yF):
      // (1-a)*xC+a*xF=x, (1-a)*yC + a*yF=y:
      float xFwMisc = (ptFwHalf.X - fKeep * ptFwCenter.X) / (fAbschnitt);
      // Solving for the corner image: (half - (1-a)*center) / a. Example with a = 0.5, center
      // mapped to x 10 and halfway point mapped to x 20: (20 - 5) / 0.5 = 30.
      float yFwMisc = (ptFwHalf.Y - fKeep * ptFwCenter.Y) / (fAbschnitt);
      return new PointF(xFwMisc, yFwMisc);
    }

    /// <summary>
    /// Static core of every PointF transform. The direction decides which CRS supplies the input
    /// and which the output. Coordinates are copied into double arrays, with degrees turned into
    /// radians if the input CRS uses radians, and all points go in one native call. It returns a
    /// new array with degrees restored, except on identity, when the caller's own array is
    /// returned.
    /// </summary>
    private static PointF[] Transform(Transformation t, PJ_DIRECTION direction, bool isIdentity, PointF[] pts, PointF ptErrorResult, bool throwExceptions)
    {
      if (isIdentity) return pts;
      if (t == null) throw new ProjectionException("Transformation not set");
      CRS csSource = (direction == PJ_DIRECTION.PJ_FWD) ? t.Source : t.Destination;
      CRS csDest = (direction == PJ_DIRECTION.PJ_FWD) ? t.Destination : t.Source;

      double[] x = new double[pts.Length];
      double[] y = new double[pts.Length];
      bool isRadians = csSource.CoordinateUnit == CRS.CoordinateUnits.AnglesRadians;
      for (int i = 0; i < pts.Length; i++)
      {
        double xTemp = pts[i].X;
        double yTemp = pts[i].Y;
        if (isRadians)
        {
          xTemp *= DEG_TO_RAD;
          yTemp *= DEG_TO_RAD;
        }
        x[i] = xTemp;
        y[i] = yTemp;
      }
      int result = t.Transform(direction, pts.Length, 0, x, y);
      // With throwExceptions set, a non-zero native result throws the last PROJ error; otherwise
      // failures are reported per point below.
      if (result != 0 && throwExceptions) ThrowLastErrorException();

      pts = new PointF[pts.Length];
      bool isRadiansResult = csDest.CoordinateUnit == CRS.CoordinateUnits.AnglesRadians;
      for (int i = 0; i < pts.Length; i++)
      {
        double xTwo = x[i];
        double yTwo = y[i];
        // A non-zero overall result marks every point as failed, not only the ones that went
        // wrong; NaN or infinite single coordinates are marked too.
        if (result != 0 || Failed(xTwo) || Failed(yTwo))
        {
          pts[i] = ptErrorResult;
          continue;
        }
        if (isRadiansResult)
        {
          xTwo *= RAD_TO_DEG;
          yTwo *= RAD_TO_DEG;
        }
        pts[i] = new PointF((float)xTwo, (float)yTwo);
      }
      return pts;
    }

    /// <summary>
    /// Single-point version in double precision, avoiding float rounding. Here only the native
    /// return code decides failure, which yields (resultErr, resultErr); NaN or infinite outputs
    /// with a zero return code are passed on as they are.
    /// </summary>
    private static (double, double) TransformDbl(Transformation t, PJ_DIRECTION direction, bool isIdentity, double x, double y, double resultErr, bool throwExceptions)
    {
      if (isIdentity) return (x, y);
      if (t == null) throw new ProjectionException("Transformation not set");
      CRS csSource = (direction == PJ_DIRECTION.PJ_FWD) ? t.Source : t.Destination;
      CRS csDest = (direction == PJ_DIRECTION.PJ_FWD) ? t.Destination : t.Source;

      bool isRadians = csSource.CoordinateUnit == CRS.CoordinateUnits.AnglesRadians;
      if (isRadians)
      {
        x *= DEG_TO_RAD;
        y *= DEG_TO_RAD;
      }

      int result = t.Transform(direction, ref x, ref y);

      if (result != 0 && throwExceptions) ThrowLastErrorException();
      if (result != 0) return (resultErr, resultErr);

      bool isRadiansResult = csDest.CoordinateUnit == CRS.CoordinateUnits.AnglesRadians;
      if (isRadiansResult)
      {
        x *= RAD_TO_DEG;
        y *= RAD_TO_DEG;
      }

      return (x, y);
    }
    #endregion

    #region Transformation (Projection + Retransform)
    /// <summary>Transformiert einen gegebenen Point in den Destination-Raum.</summary>
    public PointF Transform(PointF pt, PointF ptErrorResult, bool throwExceptions)
    {
      // The early identity check skips building the one-element array; the static helper would
      // also return the point unchanged.
      if (m_bIsIdentity) return pt;
      return Transform(m_transformation, PJ_DIRECTION.PJ_FWD, m_bIsIdentity, new[] { pt }, ptErrorResult, throwExceptions)[0];
    }

    public (double x, double y) Transform(double x, double y, double errorResult, bool throwExceptions = false)
    {
      if (m_bIsIdentity) return (x, y);
      return TransformDbl(m_transformation, PJ_DIRECTION.PJ_FWD, m_bIsIdentity, x, y, errorResult, throwExceptions);
    }

    /// <summary>
    /// Internal forward variant that never throws and reports failure as NaN in both coordinates by
    /// default.
    /// </summary>
    internal (double x, double y) TransformDbl(double x, double y, double resultErr = double.NaN)
    {
      return TransformDbl(m_transformation, PJ_DIRECTION.PJ_FWD, m_bIsIdentity, x, y, resultErr, false);
    }

    /// <summary>Transformiert gegebene Points in den Destination-Raum.</summary>
    public PointF[] Transform(PointF[] pts, PointF ptErrorResult, bool throwExceptions)
    {
      return Transform(m_transformation, PJ_DIRECTION.PJ_FWD, m_bIsIdentity, pts, ptErrorResult, throwExceptions);
    }

    /// <summary>Rücktransformiert einen gegebenen Point in den Source-Raum (i.d.R. geht ein PointF aus der Projektion heraus).</summary>
    public PointF Retransform(PointF pt, PointF ptErrorResult, bool throwExceptions)
    {
      if (m_bIsIdentity) return pt;
      return Transform(m_transformation, PJ_DIRECTION.PJ_INV, m_bIsIdentity, new[] { pt }, ptErrorResult, throwExceptions)[0];
    }
    #endregion

    #region Initial-TransWrappers
    /// <summary>
    /// Convenience overloads that never throw: a failed PointF comes back as PointF.Empty, (0,0),
    /// and a failed double pair as (0,0), so a failure reads like a real result at the origin.
    /// </summary>
    public PointF Transform(PointF pt) { return Transform(pt, PointF.Empty, false); }
    public (double x, double y) Transform(double x, double y) { return Transform(x, y, 0, false); }
    public PointF[] Transform(PointF[] pts) { return Transform(pts, PointF.Empty, false); }
    public PointF Retransform(PointF pt) { return Retransform(pt, PointF.Empty, false); }
    public PointF[] Retransform(PointF[] pts) { return Retransform(pts, PointF.Empty, false); }
    public (double x, double y) Retransform(double x, double y) { return Retransform(x, y, 0, false); }
    public PointF[] Retransform(PointF[] pts, PointF ptErrorResult, bool throwExceptions)
    {
      return Transform(m_transformation, PJ_DIRECTION.PJ_INV, m_bIsIdentity, pts, ptErrorResult, throwExceptions);
    }

    public (double x, double y) Retransform(double x, double y, double errorResult, bool throwExceptions)
    {
      if (m_bIsIdentity) return (x, y);
      return TransformDbl(m_transformation, PJ_DIRECTION.PJ_INV, m_bIsIdentity, x, y, errorResult, throwExceptions);
    }
    #endregion

    #region Transformation of rectangles (GSTV, geo_standardterminologie_vermessung)

    /// <summary>Transformiert ein Rechteck gstv in den Destination-Raum.</summary>
    public RF TransformBounds(RF gstv)
    {
      // Antimeridian handling is on by default.
      return TransformBounds(gstv, true);
    }

    /// <summary>Transformiert ein Rechteck gstv in den Destination-Raum. Führt Sonderbehandlungen hinsichtlich des 180. Längengrades durch.</summary>
    public RF TransformBounds(RF gstv, bool handle180Crossover)
    {
      // Identity returns the rectangle unchanged, before either path is taken.
      if (m_bIsIdentity) return gstv;

      if (UseProjDllBoundsTransformation)
      {
        const int control = 21;
        // One native bounds call transforms the whole rectangle, with the fixed control value 21.
        int result = m_transformation.Transform(PJ_DIRECTION.PJ_FWD, (RectangleD) gstv, out RectangleD rectangleFw, control);
        // A maximum below its minimum on either axis is taken as a result wrapped across the
        // antimeridian. If neither system already allows over-ranging, a projection between the
        // over-ranging variants is taken from ProjectionCache and asked again with handling turned
        // off, which stops further retries. This check comes before the result code is read.
        if (handle180Crossover && (rectangleFw.XMax < rectangleFw.XMin || rectangleFw.YMax < rectangleFw.YMin)
          && !Source.AllowsOverRanging() && !Destination.AllowsOverRanging())
        {
          SpatialReference spSrcHelp = Source.GetWithOverRanging(), spDstHelp = Destination.GetWithOverRanging();
          using (Projection tHelp = ProjectionCache.Instance.Get(spSrcHelp, spDstHelp))
          {
            // Reference comparison: it throws if the cache hands back this very instance, because
            // that would retry with the same systems again.
            if (this == tHelp) throw new InvalidOperationException("Rekursionsproblem.");
            return tHelp.TransformBounds(gstv, false);
          }
        }
        // A non-zero native result gives RF.Empty; the rectangle is used only on success.
        if (result != 0) return RF.Empty;
        return (RF) rectangleFw;
      }

      #region altes Verfahren: OldTransformBounds_0_01
      // Fallback path: the four corners and four edge midpoints, in order around the rectangle
      // starting at Location. Indices 0 to 2 run along the edge at Location.Y.
      PointF[] srcPts = new PointF[8];
      srcPts[0] = gstv.Location;
      srcPts[1] = new PointF(gstv.Location.X + gstv.Width / 2, gstv.Location.Y);
      srcPts[2] = new PointF(gstv.Location.X + gstv.Width, gstv.Location.Y);
      srcPts[3] = new PointF(gstv.Location.X + gstv.Width, gstv.Location.Y + gstv.Height / 2);
      srcPts[4] = new PointF(gstv.Location.X + gstv.Width, gstv.Location.Y + gstv.Height);
      srcPts[5] = new PointF(gstv.Location.X + gstv.Width / 2, gstv.Location.Y + gstv.Height);
      srcPts[6] = new PointF(gstv.Location.X, gstv.Location.Y + gstv.Height);
      srcPts[7] = new PointF(gstv.Location.X, gstv.Location.Y + gstv.Height / 2);
      // True for a positive width, when X rises from point 0 through point 1 to point 2.
      bool bWOverlapSrc = srcPts[0].X < srcPts[1].X && srcPts[1].X < srcPts[2].X;
      // Sentinel for failed points; each result is compared with it by equality.
      PointF ptErr = new PointF(float.MaxValue, float.MaxValue);
      PointF[] dstPts = Transform(srcPts, ptErr, false);
      for (int i = 0; i < 8; i++) if (dstPts[i] == ptErr)
      {
        // Failed points are estimated by extrapolation from the center, starting at fraction 0.75;
        // here the method group binds to the single-PointF Transform overload. Any point that
        // cannot be recovered empties the whole result.
        dstPts[i] = TransformHalfwayWithAffineExtension(gstv.GetCenter(), srcPts[i], 0.75f, Transform);
        if (dstPts[i].IsEmpty) return RF.Empty;
      }
      // A rising X order along the source edge that no longer rises after transforming is taken as
      // wrapping across the antimeridian.
      bool bWOverlapDst = bWOverlapSrc && (dstPts[0].X > dstPts[1].X || dstPts[1].X > dstPts[2].X);

      //emergency: wenn der umgekehrte Punkt-Zuordnungsfehler auftritt verwende OverRanging-Varianten:
      if (handle180Crossover && bWOverlapDst && !Source.AllowsOverRanging() && !Destination.AllowsOverRanging())
      {
        SpatialReference spSrcHelp = Source.GetWithOverRanging(), spDstHelp = Destination.GetWithOverRanging();
        using (Projection tHelp = ProjectionCache.Instance.Get(spSrcHelp, spDstHelp))
        {
          if (this == tHelp) throw new InvalidOperationException("Rekursionsproblem.");
          return tHelp.TransformBounds(gstv, false);
        }
      }
      #endregion

      // All eight points are inserted into EmptyGstv; if the result still equals EmptyGstv,
      // RF.Empty is returned instead.
      RF rtBounds = RF.EmptyGstv;
      rtBounds.Insert(dstPts);
      if (rtBounds != RF.EmptyGstv)
        return rtBounds;
      return RF.Empty;
    }
    #endregion

    #region Re-Transformation of rectangles (GSTV, geo_standardterminologie_vermessung)
    /// <summary>
    /// Rechnet einen Gstv in das Quellkoordinatensystem (i.d.R. eine Projektion) um.
    /// Liefert RectangleF.Empty, falls dies nicht möglich ist.
    /// </summary>
    [Description("Rechnet einen Gstv in das Quellkoordinatensystem (i.d.R. eine Projektion) um. Liefert RectangleF.Empty, falls dies nicht möglich ist.")]
    public RF RetransformBounds(RF gstv)
    {
      // Antimeridian handling is on by default.
      return RetransformBounds(gstv, true);
    }

    /// <summary>
    /// Rechnet einen Gstv in das Quellkoordinatensystem (i.d.R. eine Projektion) um.
    /// Liefert RectangleF.Empty, falls dies nicht möglich ist.
    /// Sonderfälle, in denen Rechtecke den 180. Längengrad überschreiten, werden berücksichtigt, falls doEarthGlobeCorrection=true.
    /// </summary>
    [Description("Rechnet einen Gstv in das Quellkoordinatensystem (i.d.R. eine Projektion) um. Liefert RectangleF.Empty, falls dies nicht möglich ist. Sonderfälle, in denen Rechtecke den 180. Längengrad überschreiten, werden berücksichtigt, falls doEarthGlobeCorrection=true.")]
    public RF RetransformBounds(RF gstv, bool handle180Crossover)
    {
      if (m_bIsIdentity) return gstv;
      if (UseProjDllBoundsTransformation)
      {
        const int control = 21;
        // Mirrors TransformBounds in the inverse direction, including the wrapped-result check
        // before the result code and the retry through over-ranging variants.
        int result = m_transformation.Transform(PJ_DIRECTION.PJ_INV, (RectangleD) gstv, out RectangleD rectangleFw, control);
        if (handle180Crossover && (rectangleFw.XMax < rectangleFw.XMin || rectangleFw.YMax < rectangleFw.YMin)
          && !Source.AllowsOverRanging() && !Destination.AllowsOverRanging())
        {
          SpatialReference spSrcHelp = Source.GetWithOverRanging(), spDstHelp = Destination.GetWithOverRanging();
          using (Projection tHelp = ProjectionCache.Instance.Get(spSrcHelp, spDstHelp))
          {
            if (this == tHelp) throw new InvalidOperationException("Rekursionsproblem.");
            return tHelp.RetransformBounds(gstv, false);
          }
        }

        if (result != 0) return RF.Empty;

        return (RF) rectangleFw;
      }

      #region altes Verfahren RetransformBounds
      // In this fallback the eight samples are taken in destination space, so the names are
      // reversed against TransformBounds.
      PointF[] dstPts = new PointF[8];
      dstPts[0] = gstv.Location;
      dstPts[1] = new PointF(gstv.Location.X + gstv.Width / 2, gstv.Location.Y);
      dstPts[2] = new PointF(gstv.Location.X + gstv.Width, gstv.Location.Y);
      dstPts[3] = new PointF(gstv.Location.X + gstv.Width, gstv.Location.Y + gstv.Height / 2);
      dstPts[4] = new PointF(gstv.Location.X + gstv.Width, gstv.Location.Y + gstv.Height);
      dstPts[5] = new PointF(gstv.Location.X + gstv.Width / 2, gstv.Location.Y + gstv.Height);
      dstPts[6] = new PointF(gstv.Location.X, gstv.Location.Y + gstv.Height);
      dstPts[7] = new PointF(gstv.Location.X, gstv.Location.Y + gstv.Height / 2);
      bool bWOverlapDst = dstPts[0].X < dstPts[1].X && dstPts[1].X < dstPts[2].X;
      PointF ptErr = new PointF(float.MaxValue, float.MaxValue);
      PointF[] srcPts = Retransform(dstPts, ptErr, false);
      for (int i = 0; i < 8; i++) if (srcPts[i] == ptErr)
      {
        // The method group binds to the single-PointF Retransform overload, so extrapolation runs
        // in the inverse direction.
        srcPts[i] = TransformHalfwayWithAffineExtension(gstv.GetCenter(), dstPts[i], 0.75f, Retransform);
        if (srcPts[i].IsEmpty) return RF.Empty;
      }

      // The X order along the edge is reversed after going back to the source, which signals a
      // wrap at the antimeridian.
      bool bWOverlapSrc = bWOverlapDst && (srcPts[0].X > srcPts[1].X || srcPts[1].X > srcPts[2].X);
      if (handle180Crossover && bWOverlapSrc && !Source.AllowsOverRanging() && !Destination.AllowsOverRanging())
      {
        SpatialReference spSrcHelp = Source.GetWithOverRanging(), spDstHelp = Destination.GetWithOverRanging();
        using (Projection tHelp = ProjectionCache.Instance.Get(spSrcHelp, spDstHelp))
        {
          if (this == tHelp) throw new InvalidOperationException("Rekursionsproblem.");
          return tHelp.RetransformBounds(gstv, false);
        }
      }

      RF rtBounds = RF.EmptyGstv;
      rtBounds.Insert(srcPts);
      // EmptyGstv left unchanged after inserting every point means there was nothing usable, so
      // RF.Empty is returned.
      if (rtBounds != RF.EmptyGstv) return rtBounds;

      return RF.Empty;
      #endregion
    }
    #endregion

    #region Diagnostics
    /// <summary>
    /// Liefert einen für Debugzwecke geeigneten String.
    /// </summary>
    [Description("Liefert einen für Debugzwecke geeigneten String.")]
    public string Description
    {
      get
      {
        // Returns a fixed German text while either system is unset; otherwise it joins both WKT
        // strings.
        if (Source == null || Destination == null) return "Unvollständige Einstellungen";
        return String.Format("{0} . {1}", Source.WktString, Destination.WktString);
      }
    }
    #endregion

    #region Equals
    /// <summary>
    /// Order matters: a projection and its reverse are not equal, since source is compared only
    /// with source.
    /// </summary>
    public override bool Equals(Object obj)
    {
      if (obj == null) return false;
      Projection p = obj as Projection;
      if (p == null) return false;
      return EqualsHt(m_paramsSrc, p.m_paramsSrc) && EqualsHt(m_paramsDest, p.m_paramsDest);
    }

    /// <summary>
    /// Both null count as equal and one null as unequal, and the parameter counts must match. Every
    /// key of h1 that is not ignored must exist in h2. Values that both parse as invariant-culture
    /// doubles are compared as numbers, so "500000" matches "500000.0"; other values are compared
    /// as strings. The count check also includes ignored keys.
    /// </summary>
    private static bool EqualsHt(SpatialReference h1, SpatialReference h2, ArrayList keysIgnored)
    {
      if (h1 == null && h2 == null) return true;
      if (h1 == null || h2 == null) return false;
      if (h1.Count != h2.Count) return false;
      foreach (string sKey in h1.Parameters)
      {
        if (keysIgnored == null || !keysIgnored.Contains((object)sKey))
        {
          string sVal1 = h1[sKey];
          bool b = h2.ContainsParameter(sKey);
          if (!b) return false;
          if (sVal1 != null && h2[sKey] != null && double.TryParse(sVal1.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out double d1) && double.TryParse(h2[sKey].ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out double d2))
          {
            if (d1 != d2) return false;
            continue;
          }
          if (!Equals(sVal1, h2[sKey])) return false;
        }
      }
      return true;
    }
    private static bool EqualsHt(SpatialReference h1, SpatialReference h2)
    {
      return EqualsHt(h1, h2, null);
    }
    #endregion

    #region Identity- Property
    /// <summary>
    /// Liefert true, wenn die Source- und Destination-Einstellungen äquivalent sind
    /// (d.h. die Einstellungen sind evtl. unterschiedlich, aber effektiv gleich, weil z.B. Default-Parameter aufgeführt sind.).
    /// </summary>
    [Description("Liefert true, wenn die Source- und Destination-Einstellungen äquivalent sind (d.h. die Einstellungen sind evtl. unterschiedlich, aber effektiv gleich, weil z.B. Default-Parameter aufgeführt sind.).")]
    public bool IsEquivalentTransformation
    {
      get
      {
        // Looser than IsIdentity: it relies on SpatialReference.IsEquivalent, not on a literal
        // parameter match.
        bool bReturn = SpatialReference.IsEquivalent(Source, Destination);
        return bReturn;
      }
    }
    #endregion

    #region ProjResourcesPath
    /// <summary>
    /// Setzt den Pfad, in dem Proj4 Datendateien wie epsg sucht. Wenn diese nicht gefunden werden, werden epsg-Referenzen nicht korrekt erkannt.
    /// </summary>
    [Description("Setzt den Pfad, in dem Proj4 Datendateien wie epsg sucht. Wenn diese nicht gefunden werden, werden epsg-Referenzen nicht korrekt erkannt.")]
    public static string ProjResourcesPath {
      get { return s_projResourcesPath; }
      // The value must not be null, since EndsWith is called on it. A directory separator is
      // appended when missing, so on Unix "/data/proj" is stored as "/data/proj/".
      set
      {
        s_projResourcesPath = value;
        if (!value.EndsWith("" + Path.DirectorySeparatorChar)) s_projResourcesPath += "" + Path.DirectorySeparatorChar;
      }
    }
    
    /// <summary>
    /// The default is Resources/proj under the application base directory, built with Path.Combine.
    /// </summary>
    static string s_projResourcesPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Path.Combine("Resources", "proj"));

    public static string ProjDatabasePath { get { return Globals.ProjDatabasePath; } }
    #endregion

    #region Helpers: GetProjectionsConfigPath, IsValidLatLonCoord
    public static bool IsValidLatLonCoord(PointF pt)
    {
      // Latitude must lie in [-90, 90]; longitude is allowed in [-360, 360], which admits
      // over-ranged values. Example: (350, 10) passes, (10, 95) fails.
      return pt.Y >= -90 && pt.Y <= 90 && pt.X >= -360 && pt.X <= 360;
    }

    public static string GetProjectionsResource()
    {
      // Reads the embedded projections.xml as text. If the resource is missing,
      // GetManifestResourceStream returns null and the StreamReader constructor throws
      // ArgumentNullException.
      var assembly = typeof(Projection).GetTypeInfo().Assembly;
      string[] resourceNames = assembly.GetManifestResourceNames();
      const string resourceName = "BriveVik.Projection.Resources.projections.xml";
      using (Stream dataStream = assembly.GetManifestResourceStream(resourceName))
      using (StreamReader reader = new StreamReader(dataStream))
        return reader.ReadToEnd();
    }

    /// <summary>
    /// Die vordefinierten Projektionen aus projections.xml, nach ihrem deutschen Namen (ohne
    /// Namen nach ihrer ID).
    /// </summary>
    public static Dictionary<string, Hashtable> PredefinedProjections
    {
      get
      {
        // Builds a new dictionary on every get. The German description is the key, with the ID as
        // fallback; entries with neither are skipped, and a later entry with an equal key replaces
        // the earlier one.
        var result = new Dictionary<string, Hashtable>();
        foreach (PredefinedSpatialReference psr in SpatialReference.PredefinedSpatialReferences)
        {
          string key = string.IsNullOrEmpty(psr.DescriptionDE) ? psr.ID : psr.DescriptionDE;
          if (!string.IsNullOrEmpty(key))
            result[key] = psr;
        }
        return result;
      }
    }

    /// <summary>
    /// Liefert true, wenn beide Parametersätze die gleichen Projektionsergebnisse liefern
    /// (siehe SpatialReference.IsEquivalent).
    /// </summary>
    public static bool CheckEquivalent(Hashtable settings1, Hashtable settings2)
    {
      // Two nulls count as equivalent, and exactly one null does not.
      if (settings1 == null || settings2 == null)
        return settings1 == settings2;
      return SpatialReference.IsEquivalent(SpatialReference.FromHashtable(settings1), SpatialReference.FromHashtable(settings2));
    }

    /// <summary>
    /// Liefert die Klartextbezeichnung der Projektionsart (z.B. Mercatorprojektion) oder null.
    /// </summary>
    public static string GetBasicProjectionName(Hashtable settings)
    {
      if (settings == null)
        return null;
      return SpatialReference.FromHashtable(settings).Description;
    }

    /// <summary>
    /// Liefert den Fehler in Einheiten der Source-Koordinaten, der sich beim Hin- und Zurückprojizieren für die Koordinate ergibt.
    /// Ergebnis float.MaxValue it möglich, falls dieser Vorgang völlig fehlschlägt.
    /// </summary>
    [Description("Liefert den Fehler in Einheiten der Source-Koordinaten, der sich beim Hin- und Zurückprojizieren für die Koordinate ergibt. Ergebnis float.MaxValue it möglich, falls dieser Vorgang völlig fehlschlägt.")]
    public float GetTransformationError(PointF fpt)
    {
      // Uses the non-throwing wrappers, so a failed step yields (0,0), not NaN. The result is the
      // Euclidean distance in source units: (10,20) coming back as (10.003,20.004) gives 0.005.
      PointF fptTrans = Transform(fpt);
      PointF fptRetrans = Retransform(fptTrans);
      if (float.IsNaN(fptRetrans.X) || float.IsInfinity(fptRetrans.X) || float.IsNaN(fptRetrans.Y) || float.IsInfinity(fptRetrans.Y))
        return float.MaxValue;

      double dDist = Math.Sqrt(Math.Pow(fptRetrans.X - fpt.X, 2) + Math.Pow(fptRetrans.Y - fpt.Y, 2));
      return (float) dDist;
    }

    /// <summary>
    /// Liefert den Fehler in Einheiten der Source-Koordinaten, der sich beim Hin- und Zurückprojizieren für die Koordinate ergibt.
    /// Ergebnis float.MaxValue it möglich, falls dieser Vorgang völlig fehlschlägt.
    /// </summary>
    [Description("Liefert den Fehler in Einheiten der Source-Koordinaten, der sich beim Hin- und Zurückprojizieren für die Koordinate ergibt. Ergebnis float.MaxValue it möglich, falls dieser Vorgang völlig fehlschlägt.")]
    public float GetTransformationError(RF frt)
    {
      // Samples a 5 by 5 grid, corners and edges included, because i and j run from 0 to
      // divisions. A width of 100 puts x at offsets 0, 25, 50, 75 and 100. The largest round-trip
      // error is returned, and the first float.MaxValue stops the loop.
      float fMaxError = 0;
      const int divisions = 4;
      for (int i = 0; i <= divisions; i++)
        for (int j = 0; j <= divisions; j++)
        {
          PointF fpt = new PointF(frt.X + frt.Width * i / divisions, frt.Y + frt.Height * j / divisions);
          float f = GetTransformationError(fpt);
          if (f == float.MaxValue) return float.MaxValue;
          fMaxError = Math.Max(fMaxError, f);
        }
      return fMaxError;
    }
    #endregion

    #region Proj4JavascriptFormatIsChanged
    private static void ThrowLastErrorException()
    {
      // The message is the last error text reported by the native library through Globals.
      throw new ProjectionException(Globals.GetLastError());
    }

    private static void ThrowLastErrorExceptionWithMsg(string s1)
    {
      throw new ProjectionException(s1 + "\n" + Globals.GetLastError());
    }

    private static void ThrowInvalidHashtableException()
    {
      // Raised when ToProjStruct yields no CRS. The message points to ProjResourcesPath because
      // EPSG references need PROJ data files there.
      ThrowLastErrorExceptionWithMsg("Die Hashtable enthält keine gültigen PROJ-Projektionsparameter. Falls EPSG-Codes verwendet werden, muss unbedingt ein gültiger ProjResourcesPath gesetzt sein.");
    }
    #endregion

    #region IDisposable Members

    public void Dispose()
    {
      // The transformation is released before the two CRS objects it was built from, and the
      // references are cleared.
      this.m_transformation?.Dispose();
      this.m_transformation = null;
      this.m_projPJSrc?.Dispose();
      this.m_projPJDest?.Dispose();
      this.m_paramsSrc = null;
      this.m_paramsDest = null;
    }
    #endregion

    #region Helper
    private static bool _initializedFinder = false;

    public static void InitResourceFiles()
    {
      // The static flag limits registration of the finder with Globals to the first call.
      if (_initializedFinder) return;
      _initializedFinder = true;
      Globals.SetFinder(Helpers.finder);
    }

    static Projection()
    {
      // Runs before any instance or static member is used, so the resource finder is registered
      // before the first CRS is built.
      InitResourceFiles();

      ProjectionSwitch = new BooleanSwitch("BriveVik.Projection", "", "0");
    }
    #endregion
  }
}

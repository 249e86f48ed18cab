using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Common.Graphics.Transformation;
using BriveVik.Common.Interfaces;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Geometry;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Projection;
using BriveVik.WindowlessComponents.Special.Properties;
using BriveVik.WindowlessComponents.Special.Special.Zoomautomatik;
using Resources = BriveVik.WindowlessComponents.Special.Properties.Resources;
using ParallelogramF = BriveVik.Drawing.Drawing2D.ParallelogramF;
using Matrix = BriveVik.Drawing.Drawing2D.Matrix;

namespace BriveVik.WindowlessComponents.Special.Predefined
{
    /// <summary>
    /// Geographisches Gebiet (Karte): ein Ausschnitt, der die Kartenkoordinaten seiner Ebenen
    /// (Nord oben, y wächst nach Norden) auf seine Fläche auf der Seite abbildet.
    /// </summary>
    public class GeographicArea : WindowlessZoomableContainer, IGeometricFormatter, IMeasurementComponent, IIconProvider, IMapScaleObject, IMaskable
    {
        #region Nested types

        /// <summary>Wie Kindelemente ohne Kartenbezug (Texte, Legenden...) am Kartenrand behandelt werden.</summary>
        public enum ClipNoncartographicChildModes
        {
            NoClip,
            ShowOrHide,
            Clip
        }

        /// <summary>Klartext-Konverter für <see cref="ClipNoncartographicChildModes"/>.</summary>
        public class ClipNoncartographicChildModesConverter : KlartextTypeConverter
        {
            public ClipNoncartographicChildModesConverter()
                : base(
                    new object[] { ClipNoncartographicChildModes.NoClip, ClipNoncartographicChildModes.ShowOrHide, ClipNoncartographicChildModes.Clip },
                    new string[] { Resources.ClipNoncartographicChildModes_NoClip, Resources.ClipNoncartographicChildModes_ShowOrHide, Resources.ClipNoncartographicChildModes_Clip })
            {
            }

            /// <summary>Hängt einen weiteren Wert mit Klartext an die Auswahl an.</summary>
            protected void AppendValue(object value, string description)
            {
                m_Values = m_Values.Concat(new object[] { value }).ToArray();
                m_Descriptions = m_Descriptions.Concat(new string[] { description }).ToArray();
            }
        }

        /// <summary>Welche Ebenen zum abgedeckten Bereich beitragen.</summary>
        public enum CoveredAreaModes
        {
            CoveredAreaModeVisibleOnly,
            CoveredAreaModeIncludeInvisible
        }

        #endregion

        /// <summary>Randzugabe (Anteil der Ausdehnung), wenn auf einen Bereich gezoomt wird.</summary>
        public const float Randzugabe = 0.05f;

        private const double METER_PER_DEGREE = 40075016.6860 / 360.0;
        private const double CM_PER_INCH = 2.54;

        private static SpatialReference s_formatPositionProjection = SpatialReference.LatLonWGS84;

        private SpatialReference m_projectionSettings;
        private BriveVik.Projection.Projection m_projection;
        private double m_coordinatesPerMeterX = double.NaN;
        private double m_coordinatesPerMeterY = double.NaN;
        private IMask m_mask;
        private ClipNoncartographicChildModes m_clipMode = ClipNoncartographicChildModes.NoClip;
        private bool m_bCanSelect = true;

        public GeographicArea()
        {
            this.CoordinatesPerMeterForMissingProj = 1.0;
            this.LatLonGridDistance = 1.0f;
            this.Childs.ItemAdded += this.Childs_Changed;
            this.Childs.ItemRemoved += this.Childs_Changed;
            this.ViewportChanged += this.This_ViewportChanged;
        }

        #region Events

        /// <summary>Wird ausgelöst, wenn sich die Liste der Kindelemente geändert hat.</summary>
        public event EventHandler GeographicAreaChildsChanged;

        /// <summary>Wird ausgelöst, wenn sich der Maßstab (Koordinaten je Meter) geändert hat.</summary>
        public event EventHandler MeasurementScaleChanged;

        /// <summary>Wird ausgelöst, wenn sich die Metrik geändert hat.</summary>
        public event EventHandler MetricChanged;

        private void Childs_Changed(object sender, EventArgs e)
        {
            this.GeographicAreaChildsChanged?.Invoke(this, EventArgs.Empty);
        }

        private void This_ViewportChanged(object sender, EventArgs e)
        {
            this.RecalcCoordinatesPerMeter();
        }

        #endregion

        #region Projection

        /// <summary>Projektion, in der Positionen angezeigt werden (Vorgabe: Länge/Breite WGS84).</summary>
        public static SpatialReference FormatPositionProjection
        {
            get { return s_formatPositionProjection; }
            set { s_formatPositionProjection = value ?? SpatialReference.LatLonWGS84; }
        }

        /// <summary>Das Koordinatensystem der Karte.</summary>
        public SpatialReference ProjectionSettings
        {
            get { return m_projectionSettings; }
            set
            {
                if (SpatialReference.Equals(m_projectionSettings, value))
                    return;
                SpatialReference old = m_projectionSettings;
                m_projectionSettings = value;
                m_projection = null;
                this.RecalcCoordinatesPerMeter();
                this.RaisePropertyChanged(ChangeCategory.PropertyChanged, "ProjectionSettings", old, value);
            }
        }

        /// <summary>Projektion von Kartenkoordinaten nach Länge/Breite WGS84 (Retransform: zurück).</summary>
        public BriveVik.Projection.Projection ProjectionObject
        {
            get
            {
                if (m_projection == null && !SpatialReference.IsNullOrEmpty(m_projectionSettings))
                    m_projection = ProjectionCache.Instance.Get(m_projectionSettings, SpatialReference.LatLonWGS84);
                return m_projection;
            }
        }

        /// <summary>Ob Ebenen mit ähnlicher (affin umrechenbarer) Projektion aufgenommen werden.</summary>
        public bool AcceptSimilarProjections { get; set; }

        /// <summary>
        /// Liefert die affine Abbildung aus dem Koordinatensystem der Ebene in das der Karte oder null,
        /// wenn keine solche Abbildung besteht.
        /// </summary>
        public static Matrix GetProjectionAffineTransform(ILogicalLayer layer, GeographicArea area)
        {
            if (layer == null || area == null)
                return null;
            return GetProjectionAffineTransform(layer.ProjectionSettings, layer.ParentPlacement, area.ProjectionSettings);
        }

        /// <summary>
        /// Liefert die affine Abbildung aus dem Koordinatensystem der physikalischen Karte in das der
        /// Karte oder null.
        /// </summary>
        public static Matrix GetProjectionAffineTransform(IPhysicalMap map, GeographicArea area)
        {
            if (map == null || area == null)
                return null;
            // The map has no extent of its own here; the area's viewport, taken into the map's
            // system, is the region on which the affine approximation must hold.
            if (area.Viewport == null || SpatialReference.IsNullOrEmpty(map.ProjectionSettings) || SpatialReference.IsNullOrEmpty(area.ProjectionSettings))
                return GetProjectionAffineTransform(map.ProjectionSettings, RectangleF.Empty, area.ProjectionSettings);
            RectangleF bounds = ProjectionCache.Instance.Get(area.ProjectionSettings, map.ProjectionSettings).TransformBounds(area.Viewport.Bounds);
            return GetProjectionAffineTransform(map.ProjectionSettings, bounds, area.ProjectionSettings);
        }

        /// <summary>
        /// Liefert die affine Abbildung aus <paramref name="source"/> nach <paramref name="target"/>, die über dem
        /// Bereich <paramref name="targetBounds"/> (im Zielsystem) gilt, oder null.
        /// </summary>
        public static Matrix GetProjectionAffineTransform(SpatialReference source, SpatialReference target, RectangleF targetBounds)
        {
            if (SpatialReference.IsNullOrEmpty(source) || SpatialReference.IsNullOrEmpty(target))
                return null;
            if (SpatialReference.Equals(source, target))
                return new Matrix();
            if (targetBounds.IsEmpty)
                return null;
            // The region is taken into the source system, where the affine approximation is checked.
            RectangleF sourceBounds = ProjectionCache.Instance.Get(target, source).TransformBounds(targetBounds);
            return GetProjectionAffineTransform(source, sourceBounds, target);
        }

        private static Matrix GetProjectionAffineTransform(SpatialReference source, RectangleF sourceBounds, SpatialReference target)
        {
            if (SpatialReference.IsNullOrEmpty(source) || SpatialReference.IsNullOrEmpty(target))
                return null;
            if (SpatialReference.Equals(source, target))
                return new Matrix();
            if (sourceBounds.IsEmpty)
                return null;

            // Three corners of the source bounds define the affine map; it is accepted when the
            // fourth corner lands within a thousandth of the extent.
            BriveVik.Projection.Projection proj = ProjectionCache.Instance.Get(source, target);
            PointF[] src = new PointF[] { new PointF(sourceBounds.Left, sourceBounds.Top), new PointF(sourceBounds.Right, sourceBounds.Top), new PointF(sourceBounds.Left, sourceBounds.Bottom) };
            PointF[] dst = proj.Transform(src);
            // Affine map of the source rectangle onto the three projected corners.
            float w = sourceBounds.Width, h = sourceBounds.Height;
            double m11 = (dst[1].X - dst[0].X) / w, m12 = (dst[1].Y - dst[0].Y) / w;
            double m21 = (dst[2].X - dst[0].X) / h, m22 = (dst[2].Y - dst[0].Y) / h;
            double dx = dst[0].X - m11 * sourceBounds.Left - m21 * sourceBounds.Top;
            double dy = dst[0].Y - m12 * sourceBounds.Left - m22 * sourceBounds.Top;
            Matrix m = new Matrix(m11, m12, m21, m22, dx, dy);
            PointF check = proj.Transform(new PointF(sourceBounds.Right, sourceBounds.Bottom));
            PointF[] approx = new PointF[] { new PointF(sourceBounds.Right, sourceBounds.Bottom) };
            m.TransformPoints(approx);
            float tolerance = Math.Max(Math.Abs(dst[1].X - dst[0].X), Math.Abs(dst[2].Y - dst[0].Y)) / 1000f;
            if (Math.Abs(approx[0].X - check.X) > tolerance || Math.Abs(approx[0].Y - check.Y) > tolerance)
                return null;
            return m;
        }

        /// <summary>Projiziert die Karte und alle Ebenen in das angegebene Koordinatensystem; liefert das bisherige (für Rückgängig).</summary>
        public SpatialReference Reproject(SpatialReference projectionSettings)
        {
            if (projectionSettings == null)
                throw new ArgumentNullException("projectionSettings");

            BriveVik.Projection.Projection proj = SpatialReference.IsNullOrEmpty(m_projectionSettings) ? null : ProjectionCache.Instance.Get(m_projectionSettings, projectionSettings);
            ParallelogramF oldViewport = this.Viewport;
            SpatialReference previous = m_projectionSettings;
            ParallelogramF covered = this.GetCoveredArea(CoveredAreaModes.CoveredAreaModeIncludeInvisible);
            this.ProjectionSettings = projectionSettings;

            GeoProjectionArgs args = new GeoProjectionArgs(previous, projectionSettings, covered == null ? RectangleF.Empty : covered.Bounds);
            foreach (WindowlessComponent wc in this.Childs)
            {
                IGeoProjectionSupport gps = wc as IGeoProjectionSupport;
                if (gps != null && gps.SupportsProjecting)
                    gps.ProjectTo(args);
            }

            if (proj != null && oldViewport != null)
                this.Viewport = new ParallelogramF(proj.TransformBounds(oldViewport.Bounds));
            else
                this.ResetView();
            return previous;
        }

        /// <summary>Rechnet einen Bereich in Kartenkoordinaten nach Länge/Breite um.</summary>
        public RectangleF ToLatLon(RectangleF rect)
        {
            if (this.ProjectionObject == null)
                return rect;
            return this.ProjectionObject.TransformBounds(rect);
        }

        #endregion

        #region Coordinates per meter

        /// <summary>Koordinaten je Meter, wenn die Karte kein Koordinatensystem hat.</summary>
        public double CoordinatesPerMeterForMissingProj { get; set; }

        /// <summary>Kartenkoordinaten je Meter in Ost-West-Richtung.</summary>
        public double CoordinatesPerMeterX
        {
            get
            {
                if (double.IsNaN(m_coordinatesPerMeterX))
                    this.CalcCoordinatesPerMeter();
                return m_coordinatesPerMeterX;
            }
        }

        /// <summary>Kartenkoordinaten je Meter in Nord-Süd-Richtung.</summary>
        public double CoordinatesPerMeterY
        {
            get
            {
                if (double.IsNaN(m_coordinatesPerMeterY))
                    this.CalcCoordinatesPerMeter();
                return m_coordinatesPerMeterY;
            }
        }

        /// <summary>Kartenkoordinaten je Meter (Mittel beider Richtungen).</summary>
        public double CoordinatesPerMeter
        {
            get { return (this.CoordinatesPerMeterX + this.CoordinatesPerMeterY) / 2.0; }
        }

        /// <summary>Der Maßstab der Karte (Kartenkoordinaten je Meter).</summary>
        public double MeasurementScale
        {
            get { return this.CoordinatesPerMeter; }
        }

        /// <summary>Die Kartenkoordinate, an der die Koordinaten je Meter bestimmt werden.</summary>
        protected virtual PointF? GetCoordinateForCoordinatesPerMeterCalculation()
        {
            ParallelogramF vp = this.Viewport;
            if (vp == null)
                return null;
            return vp.Bounds.GetCenter();
        }

        /// <summary>Verwirft die berechneten Koordinaten je Meter; sie werden beim nächsten Zugriff neu bestimmt.</summary>
        public void RecalcCoordinatesPerMeter()
        {
            double oldX = m_coordinatesPerMeterX, oldY = m_coordinatesPerMeterY;
            m_coordinatesPerMeterX = double.NaN;
            m_coordinatesPerMeterY = double.NaN;
            this.CalcCoordinatesPerMeter();
            if (oldX != m_coordinatesPerMeterX || oldY != m_coordinatesPerMeterY)
            {
                this.MeasurementScaleChanged?.Invoke(this, EventArgs.Empty);
                this.MetricChanged?.Invoke(this, EventArgs.Empty);
                this.FireMeasurementScaleChanged();
            }
        }

        private void CalcCoordinatesPerMeter()
        {
            PointF? pt = this.GetCoordinateForCoordinatesPerMeterCalculation();
            m_coordinatesPerMeterX = pt.HasValue ? this.GetCoordinatesPerMeterXAt(pt.Value) : this.CoordinatesPerMeterForMissingProj;
            m_coordinatesPerMeterY = pt.HasValue ? this.GetCoordinatesPerMeterYAt(pt.Value) : this.CoordinatesPerMeterForMissingProj;
        }

        /// <summary>Kartenkoordinaten je Meter in Ost-West-Richtung an der angegebenen Stelle.</summary>
        public double GetCoordinatesPerMeterXAt(PointF pt)
        {
            return this.GetCoordinatesPerMeterAt(pt, true);
        }

        /// <summary>Kartenkoordinaten je Meter in Nord-Süd-Richtung an der angegebenen Stelle.</summary>
        public double GetCoordinatesPerMeterYAt(PointF pt)
        {
            return this.GetCoordinatesPerMeterAt(pt, false);
        }

        private double GetCoordinatesPerMeterAt(PointF pt, bool horizontal)
        {
            BriveVik.Projection.Projection proj = this.ProjectionObject;
            if (proj == null)
                return this.CoordinatesPerMeterForMissingProj;

            // A small step in map coordinates is measured on the ground in lat/lon; the ratio is the
            // local scale.
            ParallelogramF vp = this.Viewport;
            double step = vp == null ? 1.0 : Math.Max(vp.Bounds.Width, vp.Bounds.Height) / 1000.0;
            if (!(step > 0))
                step = 1.0;
            // In double: at large projected coordinates a float cannot hold a step this small.
            var ll1 = proj.Transform(pt.X, pt.Y);
            var ll2 = horizontal ? proj.Transform(pt.X + step, pt.Y) : proj.Transform(pt.X, pt.Y + step);
            double meters = MeasureLatLon(ll1, ll2);
            if (!(meters > 0) || double.IsInfinity(meters))
                return this.CoordinatesPerMeterForMissingProj;
            return step / meters;
        }

        private static double MeasureLatLon((double x, double y) ll1, (double x, double y) ll2)
        {
            // Great circle distance on the mean earth sphere.
            const double R = 6371008.8;
            double lat1 = ll1.y * Math.PI / 180.0, lat2 = ll2.y * Math.PI / 180.0;
            double dLat = lat2 - lat1, dLon = (ll2.x - ll1.x) * Math.PI / 180.0;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 2 * R * Math.Asin(Math.Min(1.0, Math.Sqrt(a)));
        }

        /// <summary>Misst die Strecke zwischen zwei Kartenkoordinaten in der angegebenen Einheit.</summary>
        public double Measure(PointF pt1, PointF pt2, MetricUnit unit)
        {
            double dx = Math.Abs(pt2.X - pt1.X) / this.GetCoordinatesPerMeterXAt(pt1);
            double dy = Math.Abs(pt2.Y - pt1.Y) / this.GetCoordinatesPerMeterYAt(pt1);
            return MetricUnitExtensions.ChangeUnit((float)Math.Sqrt(dx * dx + dy * dy), MetricUnit.M, unit);
        }

        /// <summary>Zentimeter auf der Seite je Kartenkoordinate.</summary>
        public float GetCmPerCoord()
        {
            return LayoutMetricHelper.GetCmPerCoord(this);
        }

        /// <summary>Kartenkoordinaten je Zentimeter auf der Seite.</summary>
        public float GetCoordsPerCm()
        {
            return LayoutMetricHelper.GetCoordsPerCm(this);
        }

        /// <summary>
        /// Maßstabszahl der Ausgabe in Originalgröße (1 : x): Meter in der Natur je Meter auf dem
        /// Papier.
        /// </summary>
        public double Get100ProzentMapOutputScale()
        {
            double cmPerCoord = this.GetCmPerCoord();
            if (!(cmPerCoord > 0) || !(this.CoordinatesPerMeter > 0))
                return 0;
            double metersOnPaperPerCoord = cmPerCoord / 100.0;
            double metersInNaturePerCoord = 1.0 / this.CoordinatesPerMeter;
            return metersInNaturePerCoord / metersOnPaperPerCoord;
        }

        /// <summary>
        /// Der Maßstab, gegen den die Sichtbarkeitsbereiche der Ebenen geprüft werden, als Faktor
        /// (1 / Maßstabszahl; 1:25.000 ergibt 0,00004). Die Aufrufer bilden daraus mit 1 / x die
        /// Maßstabszahl.
        /// </summary>
        public double GetScaleForVisibilityIntervalCheck(ScaleCalculationModes? mode = null)
        {
            double denominator = this.Get100ProzentMapOutputScale();
            return denominator > 0 ? 1.0 / denominator : 0;
        }

        #region IMapScaleObject

        /// <summary>Der Kartenmaßstab (Maßstabszahl der Ausgabe in Originalgröße).</summary>
        public double GetMapScale()
        {
            return this.Get100ProzentMapOutputScale();
        }

        public void SetMapScale(double value, ScaleChangeMode scm)
        {
            MapScaleObjectImplementation.SetMapScale(this, value, scm);
        }

        public void PutOn(IMapScaleObject ga, ScaleChangeMode scm)
        {
            MapScaleObjectImplementation.PutOn(this, ga, scm);
        }

        #endregion

        /// <summary>Die Maßstabsbereiche der Karte.</summary>
        public MapScale GetMapScaleRanges()
        {
            return MapScale.MercatorTiles;
        }

        #endregion

        #region Formatting

        /// <summary>Formatiert eine Strecke in Metern (m bzw. km).</summary>
        public static string FormatMeterDistance(float d)
        {
            if (Math.Abs(d) >= 1000f)
                return string.Format("{0:F2} km", d / 1000f);
            return string.Format("{0:F0} m", d);
        }

        public string FormatPosition(PointF pt)
        {
            PointF ptOut = pt;
            if (!SpatialReference.IsNullOrEmpty(m_projectionSettings))
            {
                BriveVik.Projection.Projection proj = ProjectionCache.Instance.Get(m_projectionSettings, FormatPositionProjection);
                ptOut = proj.Transform(pt);
            }
            return string.Format("{0:F5} / {1:F5}", ptOut.X, ptOut.Y);
        }

        public string FormatDistance(float d)
        {
            return FormatMeterDistance((float)(d / this.CoordinatesPerMeter));
        }

        public IMetric GetMetricFor(WindowlessComponent wc)
        {
            float fRel = WindowlessComponentHelper.GetCoordinateTransformFactor(wc, this);
            return new Metric(1 / (fRel * (float)this.CoordinatesPerMeter), MetricUnit.M);
        }

        #endregion

        #region Viewport and transformation

        /// <summary>
        /// Bildet den Ausschnitt (Kartenkoordinaten, Nord oben) auf die Fläche ab; die y-Achse wird
        /// um die Mitte des Ausschnitts gespiegelt.
        /// </summary>
        public override Matrix CalculateTransform(ParallelogramF viewport, ParallelogramF location)
        {
            Matrix m = viewport.GetTransformation(location);
            m.Multiply(Mirroring.GetMirrorMatrix(viewport.Bounds.GetCenter()), MatrixOrder.Prepend);
            return m;
        }

        /// <summary>
        /// Kindelemente in Kartenkoordinaten (<see cref="IUseMirroredCoordinates"/>) werden
        /// unverändert, alle anderen gespiegelt dargestellt, damit sie aufrecht stehen.
        /// </summary>
        public override Matrix GetChildSpecificTransform(WindowlessComponent wcChild)
        {
            if (wcChild is IUseMirroredCoordinates || this.Viewport == null)
                return base.GetChildSpecificTransform(wcChild);
            return Mirroring.GetMirrorMatrix(this.Viewport.Bounds.GetCenter());
        }

        /// <summary>Gesamtansicht: der von den Ebenen abgedeckte Bereich, auf das Seitenverhältnis der Fläche erweitert.</summary>
        public override ParallelogramF DefaultViewport
        {
            get
            {
                ParallelogramF covered = this.DefaultIntendedViewport;
                if (covered == null || this.Location == null)
                    return null;
                return new ParallelogramF(this.Location.Bounds.IsotropicFitEnlarge(covered.Bounds));
            }
            set
            {
                // Folgt den Ebenen; ein gespeicherter Wert wird nicht übernommen.
            }
        }

        /// <summary>Der Bereich, der in der Gesamtansicht sichtbar sein soll: alle Ebenen; eine Karte ohne Ebenen
        /// zeigt ihre Fläche selbst (so kann eine neue, noch leere Karte vor dem Zoomen Größe und Lage ändern).</summary>
        public override ParallelogramF DefaultIntendedViewport
        {
            get { return this.GetCoveredArea(CoveredAreaModes.CoveredAreaModeIncludeInvisible) ?? this.Location; }
        }

        /// <summary>Der von den Ebenen abgedeckte Bereich in Kartenkoordinaten.</summary>
        public ParallelogramF GetCoveredArea(CoveredAreaModes mode)
        {
            RectangleF result = RectangleF.EmptyGstv;
            bool any = false;
            foreach (GeographicLayer gl in this.GetGeographicLayers())
            {
                if (mode == CoveredAreaModes.CoveredAreaModeVisibleOnly && !gl.Visible)
                    continue;
                ParallelogramF loc = gl.Location;
                if (loc == null || loc.Bounds.IsEmpty)
                    continue;
                result.Insert(loc.Bounds);
                any = true;
            }
            return any ? new ParallelogramF(result) : null;
        }

        /// <summary>Der von den sichtbaren Ebenen abgedeckte Bereich in Länge/Breite.</summary>
        public RectangleF CoveredGeographicArea
        {
            get
            {
                ParallelogramF par = this.GetCoveredArea(CoveredAreaModes.CoveredAreaModeIncludeInvisible);
                return par == null ? RectangleF.Empty : this.ToLatLon(par.Bounds);
            }
        }

        /// <summary>Liefert ein Polygon (Quadrat) um den Punkt mit der angegebenen halben Kantenlänge.</summary>
        public PolygonF GetPolygon(PointF pt, float distance)
        {
            return new PolygonF(new PointF[]
            {
                new PointF(pt.X - distance, pt.Y - distance),
                new PointF(pt.X + distance, pt.Y - distance),
                new PointF(pt.X + distance, pt.Y + distance),
                new PointF(pt.X - distance, pt.Y + distance),
            });
        }

        /// <summary>Wie Kindelemente ohne Kartenbezug behandelt werden.</summary>
        public ClipNoncartographicChildModes ClipNoncartographicChildMode
        {
            get { return m_clipMode; }
            set
            {
                if (m_clipMode == value)
                    return;
                m_clipMode = value;
                this.Invalidate();
            }
        }

        #endregion

        #region Lat/lon grid

        /// <summary>Ob ein Gradnetz gezeichnet werden kann (nur mit Koordinatensystem).</summary>
        public bool CanDrawLatLonGrid
        {
            get { return this.ProjectionObject != null; }
        }

        /// <summary>Ob das Gradnetz gezeichnet wird.</summary>
        public bool DrawLatLonGrid { get; set; }

        /// <summary>Abstand der Gradnetzlinien in Grad.</summary>
        public float LatLonGridDistance { get; set; }

        protected override void internalDrawContentAbove(PaintArgs e)
        {
            base.internalDrawContentAbove(e);
            if (!this.DrawLatLonGrid || !this.CanDrawLatLonGrid || !(this.LatLonGridDistance > 0) || this.Viewport == null)
                return;

            RectangleF ll = this.ToLatLon(this.Viewport.Bounds);
            float step = this.LatLonGridDistance;
            using (Pen pen = new Pen(Color.Gray, 0f))
            {
                BriveVik.Projection.Projection proj = this.ProjectionObject;
                for (double lon = Math.Floor(ll.Left / step) * step; lon <= ll.Right; lon += step)
                    this.DrawGridLine(e, proj, pen, new PointF((float)lon, ll.Top), new PointF((float)lon, ll.Bottom));
                for (double lat = Math.Floor(ll.Top / step) * step; lat <= ll.Bottom; lat += step)
                    this.DrawGridLine(e, proj, pen, new PointF(ll.Left, (float)lat), new PointF(ll.Right, (float)lat));
            }
        }

        private void DrawGridLine(PaintArgs e, BriveVik.Projection.Projection proj, Pen pen, PointF ll1, PointF ll2)
        {
            const int Steps = 32;
            PointF[] pts = new PointF[Steps + 1];
            for (int i = 0; i <= Steps; i++)
            {
                float t = i / (float)Steps;
                pts[i] = proj.Retransform(new PointF(ll1.X + (ll2.X - ll1.X) * t, ll1.Y + (ll2.Y - ll1.Y) * t));
            }
            e.Graphics.DrawLines(pen, pts);
        }

        #endregion

        #region Mask

        /// <summary>Maske, die die Darstellung aller Ebenen beschränkt.</summary>
        public IMask Mask
        {
            get { return m_mask; }
            set
            {
                if (object.Equals(m_mask, value))
                    return;
                IMask old = m_mask;
                m_mask = value;
                this.RaisePropertyChanged(ChangeCategory.PropertyChanged, "Mask", old, value);
                MaskChangedEventOps.Fire(this, old);
                // The layers (and other maskables) that take over the map's mask apply the new one.
                foreach (IMaskableEx m in this.FindByType<IMaskableEx>(false))
                    m.InformOnInheritedMaskChange(this, new InheritedMaskChangedEventArgs(old, MaskChangeTypes.MaskReplaced));
                this.Invalidate();
            }
        }

        public BriveVik.Common.EventsHandling.WeakEvent<MaskChangedEventHandler> MaskChanged { get; set; } = new BriveVik.Common.EventsHandling.WeakEvent<MaskChangedEventHandler>();

        /// <summary>Ob eine Maske gesetzt ist.</summary>
        public bool IsMasked
        {
            get { return m_mask != null; }
        }

        #endregion

        #region Children

        /// <summary>Ebenengruppen und Ebenen der obersten Stufe (für die Veröffentlichung).</summary>
        public IEnumerable<WindowlessComponent> GetTopoCompoundLayerAndObjects()
        {
            return this.Childs.Cast<WindowlessComponent>().Where(_c => _c is GeographicLayer || _c is CompoundLayerBase);
        }

        /// <summary>Aktualisiert die kontextabhängigen logischen Ebenen der Gruppe.</summary>
        public void UpdateContextDependentLogicalLayer(CompoundLayerBase compoundLayer)
        {
            if (compoundLayer == null)
                return;
            foreach (GeographicLayer gl in compoundLayer.Childs.OfType<GeographicLayer>())
                gl.InformGrandparentsChanged();
            this.Invalidate();
        }

        /// <summary>Liefert eine Beschriftung, die in dieser Karte noch nicht vergeben ist.</summary>
        public string GetNextCaptionLocal(string caption)
        {
            HashSet<string> used = new HashSet<string>(this.GetChildsIncludeGroups().Select(_c => _c.Caption));
            if (!used.Contains(caption))
                return caption;
            for (int i = 2; ; i++)
            {
                string candidate = string.Format("{0} ({1})", caption, i);
                if (!used.Contains(candidate))
                    return candidate;
            }
        }

        /// <summary>Legt fest, ob die Karte ausgewählt werden kann.</summary>
        public void SetCanSelect(bool value)
        {
            m_bCanSelect = value;
        }

        public override bool CanSelect
        {
            get { return m_bCanSelect && base.CanSelect; }
        }

        #endregion

        #region Icon

        public static string GetStaticXamlIconDef()
        {
            return Resources.BeikarteXaml;
        }

        public virtual IImage GetIcon(IconProviderArgs args)
        {
            return IconHelper.GeticonFromXamlDef(typeof(GeographicArea).FullName, GetStaticXamlIconDef(), args.Size, args.BackColor);
        }

        #endregion

        #region IXmlSerializable Members

        /// <summary>
        /// The coordinate system is read before the child elements, so the layers are read into a map
        /// that already has it.
        /// </summary>
        public override void ReadXml(System.Xml.XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
            this.ProjectionSettings = helper.ReadSpatialReference("ProjectionSettings");
            helper.ReadElements(new XmlReaderDelegate(base.ReadXml));
        }

        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            helper.WriteSpatialReference("ProjectionSettings", this.ProjectionSettings);
            helper.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
        }

        #endregion
    }
}

using BriveVik.Common;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using System;
using SD = System.Drawing;
using System.Drawing.Imaging;
using BriveVik.Drawing.Imaging;
using BriveVik.Drawing.Winforms;
using BriveVik.Common.Geometry;
using BriveVik.Common.Graphics.Metric;


namespace BriveVik.WindowlessComponents
{
    /// <summary>
    /// Weil Coordinaten heißen ebenso Geraete und oft geometrische Einheiten ohne Skala heißen die 
    /// Einheiten ohne Einheitenbezeichnung letzlich ähnlich und so kommt es zu einem begriffichen Durcheinander.
    /// Darum deshalb nun folgende Präzisierung und Verwendung in folgender Hilfsklasse:
    /// - SystemMetric "Real Space" ist z.B. Pixel die beim Zeichnen verwendet werden
    /// - Coords stehen in einem skalierfähigen Koordinatensystem, d.h. sie haben eine Skala und exisitieren nur indem es eine Skala gibt
    /// - Metrik: Zentimeter (oder auch inch)
    /// - Die Definitionen sind nicht dogmatisch, ähneln aber der Realität.
    /// - CM wird nicht verwendet, weil es nach SystemMetric riecht.
    /// 
    /// Warum dann nicht auch Point (Printer Point) nehmen, statt CM?
    /// - Es ist schon nötig, unterschiedliche Basiswerte für Skalen verwenden zu können
    /// - Verwendet man Metric.MetricUnit.Default kann man in die Basiseinheit wechseln und dann in die gewünschte 
    /// Einheit.
    /// 
    /// 
    /// </summary>
    public static class LayoutMetricHelper
    {
        /// <summary>
        /// Get points per coord
        /// </summary>
        /// <param name="wc">Komponente</param>
        /// <returns>float</returns>
        /// <remarks>Theoretisch ist diese Zuordnung zu einer bestimmten Druckmetrik nicht notwendig, aber in der Praxis sehr hilfreich, denn
        /// um mit real existierenden Werten zu rechnen muss der Metrikwert eines Ausgabegerätes meistens hinzugezogen werden.</remarks>
        public static float GetCoordsPerPoint(this WindowlessComponent wc)
        {
            // With no component or no layout metric, all factors in this class fall back to 1, so
            // the value passes through unchanged.
            return wc?.LayoutMetric?.GetWorldPerPoint() ?? 1f;
        }

        /// <summary>
        /// GetPointsPerCoord
        /// </summary>
        public static float GetPointsPerCoord(this WindowlessComponent wc)
        {
            return wc?.LayoutMetric?.GetPointPerWorld() ?? 1f;
        }

        /// <summary>
        /// GetCoordsPerCentimeter
        /// </summary>
        public static float GetCoordsPerCm(this WindowlessComponent wc)
        {
            return wc?.LayoutMetric?.WorldPerUnit(MetricUnit.Centimeter) ?? 1f;
        }

        /// <summary>
        /// GetCmPerCoord
        /// </summary>
        public static float GetCmPerCoord(this WindowlessComponent wc)
        {
            // A zero coords-per-cm value gives infinity here rather than an exception.
            return 1f / GetCoordsPerCm(wc);
        }

        /// <summary>
        /// GetCoordsPerMeter
        /// </summary>
        public static float GetCoordsPerMeter(this WindowlessComponent wc)
        {
            return wc?.LayoutMetric?.WorldPerUnit(MetricUnit.Meter) ?? 1f;
        }

        /// <summary>
        /// GetMeterPerCoord
        /// </summary>
        public static float GetMeterPerCoord(this WindowlessComponent wc)
        {
            return 1f / GetCoordsPerMeter(wc);
        }

        /// <summary>
        /// Get coords font in points
        /// </summary>
        public static BriveVik.Drawing.Font GetCoordsFontInPoints( this BriveVik.Drawing.Font f, WindowlessComponent wc)
        {
            try
            {
                float fScale = GetPointsPerCoord(wc);

                // On any failure the unscaled font is returned and the error is traced.
                BriveVik.Drawing.Font font = FontHelper.Scale(f, fScale, BriveVik.Drawing.GraphicsUnit.Point);

                return font;
            }
            catch (Exception x)
            {
                Common.Logging.TraceHelper.TraceError(x, true);

                return f;
            }
        }



        /// <summary>
        /// Get point font in coords
        /// </summary>
        public static BriveVik.Drawing.Font GetPointFontInCoords( this BriveVik.Drawing.Font f, WindowlessComponent wc)
        {
            try
            {
                float fScale = GetCoordsPerPoint(wc);

                BriveVik.Drawing.Font font = FontHelper.Scale(f, fScale, BriveVik.Drawing.GraphicsUnit.World);

                return font;
            }
            catch (Exception x)
            {
                Common.Logging.TraceHelper.TraceError(x, true);

                return f;
            }
        }

        /// <summary>
        /// Get point pen in coords
        /// </summary>
        public static BriveVik.Drawing.Pen GetPointPenInCoords(this BriveVik.Drawing.Pen p, WindowlessComponent wc)
        {
            try
            {
                // A clone is scaled, so the caller's pen stays unchanged.
                BriveVik.Drawing.Pen ppCoords = (BriveVik.Drawing.Pen)p.Clone();

                float fpp = p.Width * GetCoordsPerPoint(wc);

                ppCoords.Width = fpp;

                return ppCoords;
            }
            catch (Exception x)
            {
                Common.Logging.TraceHelper.TraceError(x, true);

                return p;
            }
        }

        /// <summary>
        /// Get coords distance in points
        /// </summary>
        public static float GetCoordsDistanceInPoints(this float d, WindowlessComponent wc)
        {
            try
            {
                float fPP = d * GetPointsPerCoord(wc);
                return fPP;
            }
            catch (Exception x)
            {
                Common.Logging.TraceHelper.TraceError(x, true);

                return d;
            }
        }

        /// <summary>
        /// Get coords distance in cm
        /// </summary>
        public static float GetCoordsDistanceInCm(this float d, WindowlessComponent wc)
        {
            try
            {
                // Dividing by zero in float gives infinity, not an exception, so the catch does
                // not cover that case.
                float fPP = d / GetCoordsPerCm(wc);
                return fPP;
            }
            catch (Exception x)
            {
                Common.Logging.TraceHelper.TraceError(x, true);

                return d;
            }
        }

        /// <summary>
        /// GetDistanceInCoords
        /// </summary>
        public static System.Single GetDistanceInCoords( this MetricFloat d, WindowlessComponent wc)
        {
            // No null handling here, unlike the other conversions.
            var value = wc.LayoutMetric.FromMetricFloat( d);
            return value;
        }

        /// <summary>
        /// GetPointDistanceInCoords
        /// </summary>
        public static System.Single GetPointDistanceInCoords(this System.Single d, WindowlessComponent wc)
        {
            try
            {
                float fU2 = d * GetCoordsPerPoint(wc);
                return fU2;
            }
            catch (Exception x)
            {
                Common.Logging.TraceHelper.TraceError(x, true);

                return d;
            }
        }

        /// <summary>
        /// GetCmDistanceInCoords
        /// </summary>
        public static System.Single GetCmDistanceInCoords(this System.Single d, WindowlessComponent wc)
        {
            try
            {
                float fU2 = d * GetCoordsPerCm(wc);
                return fU2;
            }
            catch (Exception x)
            {
                Common.Logging.TraceHelper.TraceError(x, true);

                return d;
            }
        }

        /// <summary>
        /// GetCoordsPointInCm
        /// </summary>
        public static PointF GetCoordsPointInCm(this PointF fpt, WindowlessComponent wc)
        {
            if (wc == null)
                throw new ArgumentNullException("wc");

            if (wc.Control == null)
                throw new InvalidOperationException("wc.Control == null");

            // The cast throws if the measurement target is not a WindowlessComponent.
            WindowlessComponent wcSmallestControl = (WindowlessComponent)wc.Control.MeasurementTarget;

            Matrix matSmallestToThis = wc.CompositeTransform;
            Matrix matThisToSmallest = wcSmallestControl.InverseCompositeTransform;
            // Maps from this component's coordinates to those of the measurement target: this
            // component's transform, then the target's inverse.
            matSmallestToThis.Multiply(matThisToSmallest, MatrixOrder.Append);
            return matSmallestToThis.TransformPoint(fpt);
        }

        /// <summary>
        /// GetCmPointInCoords
        /// </summary>
        public static PointF GetCmPointInCoords(this PointF fpt, WindowlessComponent wc)
        {

            // The reverse of GetCoordsPointInCm, with no null checks.
            Matrix matSmallestToThis = ((WindowlessComponent)wc.Control.MeasurementTarget).CompositeTransform;
            Matrix matThisToSmallest = wc.InverseCompositeTransform;

            matSmallestToThis.Multiply(matThisToSmallest, MatrixOrder.Append);

            return matSmallestToThis.TransformPoint(fpt);
        }
    }
}

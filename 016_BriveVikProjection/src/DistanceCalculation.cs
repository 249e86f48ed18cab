using System;
using System.Collections.Generic;
using BriveVik.Drawing;

namespace BriveVik.Projection
{
    /// <summary>
    ///     Entfernungsberechnungen auf dem WGS84-Ellipsoid (Vincenty) sowie die Bestimmung, wie viele Koordinaten
    ///     eines Koordinatensystems an einer Stelle einem Meter in der Natur entsprechen.
    /// </summary>
    /// <remarks>
    ///     Punkte in geografischen Koordinaten werden als X = Länge, Y = Breite (Grad) übergeben.
    /// </remarks>
    public static class DistanceCalculation
    {
        /// <summary>Große Halbachse des WGS84-Ellipsoids in Metern.</summary>
        public const double WGS84SemiMajorAxis = 6378137.0;

        /// <summary>Abplattung des WGS84-Ellipsoids.</summary>
        public const double WGS84Flattening = 1.0 / 298.257223563;

        private const double WGS84SemiMinorAxis = WGS84SemiMajorAxis * (1.0 - WGS84Flattening);

        private const double DEG_TO_RAD = Math.PI / 180.0;
        private const double RAD_TO_DEG = 180.0 / Math.PI;

        /// <summary>Strecke in Metern, über die die Koordinaten pro Meter bestimmt werden.</summary>
        private const double MeasureDistanceMeter = 100.0;

        /// <summary>
        ///     Koordinaten pro Meter in Richtung der Breite (y-Achse) und der Länge (x-Achse) sowie deren Mittelwert.
        /// </summary>
        public struct CoordinatesPerMeter
        {
            public double DirectionLat { get; set; }
            public double DirectionLon { get; set; }
            public double Average { get; set; }

            public override string ToString()
            {
                return string.Format("Lat={0}, Lon={1}, Average={2}", DirectionLat, DirectionLon, Average);
            }
        }

        /// <summary>
        ///     Maßstabsfaktoren einer Projektion (Zielkoordinaten pro Quellkoordinate) in Richtung der x-Achse (Lon)
        ///     und der y-Achse (Lat) sowie deren Mittelwert.
        /// </summary>
        public struct ProjectionScales
        {
            public double ScaleLat { get; set; }
            public double ScaleLon { get; set; }
            public double Average { get; set; }
        }

        #region Entfernungen

        /// <summary>
        ///     Entfernung in Metern zwischen zwei Punkten in geografischen WGS84-Koordinaten (X = Länge, Y = Breite).
        /// </summary>
        public static double CalcDistanceWGS84(PointF ptLonLat1, PointF ptLonLat2)
        {
            return CalcDistanceWGS84(ptLonLat1.X, ptLonLat1.Y, ptLonLat2.X, ptLonLat2.Y);
        }

        /// <summary>
        ///     Entfernung in Metern zwischen zwei geografischen WGS84-Koordinaten (Grad), nach Vincenty; konvergiert
        ///     das Verfahren nicht (nahezu gegenüberliegende Punkte), wird die Kugelentfernung geliefert.
        /// </summary>
        public static double CalcDistanceWGS84(double lon1, double lat1, double lon2, double lat2)
        {
            if (lon1 == lon2 && lat1 == lat2) {
                return 0;
            }

            double a = WGS84SemiMajorAxis, b = WGS84SemiMinorAxis, f = WGS84Flattening;
            double L = (lon2 - lon1) * DEG_TO_RAD;
            double U1 = Math.Atan((1 - f) * Math.Tan(lat1 * DEG_TO_RAD));
            double U2 = Math.Atan((1 - f) * Math.Tan(lat2 * DEG_TO_RAD));
            double sinU1 = Math.Sin(U1), cosU1 = Math.Cos(U1);
            double sinU2 = Math.Sin(U2), cosU2 = Math.Cos(U2);

            double lambda = L, lambdaP;
            double sinSigma, cosSigma, sigma, cosSqAlpha, cos2SigmaM;
            int iterations = 0;
            do {
                double sinLambda = Math.Sin(lambda), cosLambda = Math.Cos(lambda);
                sinSigma = Math.Sqrt((cosU2 * sinLambda) * (cosU2 * sinLambda) +
                                     (cosU1 * sinU2 - sinU1 * cosU2 * cosLambda) * (cosU1 * sinU2 - sinU1 * cosU2 * cosLambda));
                if (sinSigma == 0) {
                    return 0; // gleiche Punkte
                }
                cosSigma = sinU1 * sinU2 + cosU1 * cosU2 * cosLambda;
                sigma = Math.Atan2(sinSigma, cosSigma);
                double sinAlpha = cosU1 * cosU2 * sinLambda / sinSigma;
                cosSqAlpha = 1 - sinAlpha * sinAlpha;
                cos2SigmaM = cosSqAlpha != 0 ? cosSigma - 2 * sinU1 * sinU2 / cosSqAlpha : 0; // Äquatorlinie
                double C = f / 16 * cosSqAlpha * (4 + f * (4 - 3 * cosSqAlpha));
                lambdaP = lambda;
                lambda = L + (1 - C) * f * sinAlpha *
                         (sigma + C * sinSigma * (cos2SigmaM + C * cosSigma * (-1 + 2 * cos2SigmaM * cos2SigmaM)));
            } while (Math.Abs(lambda - lambdaP) > 1e-12 && ++iterations < 200);

            if (iterations >= 200 || double.IsNaN(lambda)) {
                return CalcSphericDistance(lon1, lat1, lon2, lat2, WGS84SemiMajorAxis);
            }

            double uSq = cosSqAlpha * (a * a - b * b) / (b * b);
            double A = 1 + uSq / 16384 * (4096 + uSq * (-768 + uSq * (320 - 175 * uSq)));
            double B = uSq / 1024 * (256 + uSq * (-128 + uSq * (74 - 47 * uSq)));
            double deltaSigma = B * sinSigma * (cos2SigmaM + B / 4 * (cosSigma * (-1 + 2 * cos2SigmaM * cos2SigmaM) -
                                B / 6 * cos2SigmaM * (-3 + 4 * sinSigma * sinSigma) * (-3 + 4 * cos2SigmaM * cos2SigmaM)));
            return b * A * (sigma - deltaSigma);
        }

        /// <summary>
        ///     Entfernung in Metern auf einer Kugel mit dem Radius <paramref name="radius"/> (Haversine-Formel).
        /// </summary>
        public static double CalcSphericDistance(double lon1, double lat1, double lon2, double lat2, double radius)
        {
            double phi1 = lat1 * DEG_TO_RAD, phi2 = lat2 * DEG_TO_RAD;
            double dPhi = phi2 - phi1;
            double dLambda = (lon2 - lon1) * DEG_TO_RAD;
            double h = Math.Sin(dPhi / 2) * Math.Sin(dPhi / 2) +
                       Math.Cos(phi1) * Math.Cos(phi2) * Math.Sin(dLambda / 2) * Math.Sin(dLambda / 2);
            return 2 * radius * Math.Asin(Math.Min(1.0, Math.Sqrt(h)));
        }

        /// <summary>
        ///     Entfernung in Metern zwischen zwei Punkten im Koordinatensystem <paramref name="sr"/>. Ohne
        ///     Koordinatensystem gelten die Koordinaten als Meter.
        /// </summary>
        public static double CalcDistance(PointF pt1, PointF pt2, SpatialReference sr)
        {
            if (sr == null) {
                return Math.Sqrt(Sqr(pt1.X - pt2.X) + Sqr(pt1.Y - pt2.Y));
            }

            Projection toWgs84 = GetProjectionToWGS84(sr);
            var ll1 = toWgs84.Transform(pt1.X, pt1.Y, double.NaN);
            var ll2 = toWgs84.Transform(pt2.X, pt2.Y, double.NaN);
            return CalcDistanceWGS84(ll1.x, ll1.y, ll2.x, ll2.y);
        }

        /// <summary>
        ///     Länge eines Linienzuges in Metern, im Koordinatensystem <paramref name="sr"/> gegeben und als
        ///     Kugelentfernung mit dem Radius <paramref name="radius"/> (in Metern) gemessen.
        /// </summary>
        public static double CalcLength(IEnumerable<PointF> points, SpatialReference sr, double radius)
        {
            if (points == null) {
                return 0;
            }

            Projection toWgs84 = sr != null ? GetProjectionToWGS84(sr) : null;
            double result = 0;
            bool first = true;
            double lastX = 0, lastY = 0;
            foreach (PointF pt in points) {
                double x = pt.X, y = pt.Y;
                if (toWgs84 != null) {
                    var ll = toWgs84.Transform(x, y, double.NaN);
                    x = ll.x;
                    y = ll.y;
                }

                if (!first) {
                    result += toWgs84 != null
                        ? CalcSphericDistance(lastX, lastY, x, y, radius)
                        : Math.Sqrt(Sqr(x - lastX) + Sqr(y - lastY));
                }
                first = false;
                lastX = x;
                lastY = y;
            }
            return result;
        }

        #endregion

        #region Koordinaten pro Meter

        /// <summary>
        ///     Bestimmt, wie viele Koordinaten des Koordinatensystems <paramref name="sr"/> am Punkt <paramref name="pt"/>
        ///     einem Meter in Richtung der x-Achse (DirectionLon) und der y-Achse (DirectionLat) entsprechen.
        /// </summary>
        public static CoordinatesPerMeter GetCoordinatesPerMeter(this PointF pt, SpatialReference sr)
        {
            if (sr == null) {
                throw new ArgumentNullException(nameof(sr));
            }

            Projection toWgs84 = GetProjectionToWGS84(sr);
            double x = pt.X, y = pt.Y;
            var llCenter = toWgs84.Transform(x, y, double.NaN);

            double cpmLon = MeasureCoordinatesPerMeter(toWgs84, x, y, llCenter, 1, 0);
            double cpmLat = MeasureCoordinatesPerMeter(toWgs84, x, y, llCenter, 0, 1);

            return new CoordinatesPerMeter {
                DirectionLat = cpmLat,
                DirectionLon = cpmLon,
                Average = (cpmLat + cpmLon) / 2
            };
        }

        /// <summary>
        ///     Koordinaten pro Meter im Mittelpunkt des Bereiches <paramref name="bereich"/>.
        /// </summary>
        public static CoordinatesPerMeter GetCenterpointCoordinatesPerMeter(RectangleF bereich, SpatialReference sr)
        {
            PointF center = new PointF(bereich.Left + bereich.Width / 2, bereich.Top + bereich.Height / 2);
            return GetCoordinatesPerMeter(center, sr);
        }

        /// <summary>
        ///     Misst entlang der Achsenrichtung (dirX, dirY), wie viele Koordinaten einem Meter entsprechen. Die
        ///     Schrittweite wird zunächst mit einer Koordinateneinheit gemessen und dann auf etwa 100 m angepasst,
        ///     damit das Verfahren für Grad- wie für Meterkoordinaten taugt.
        /// </summary>
        private static double MeasureCoordinatesPerMeter(Projection toWgs84, double x, double y, (double x, double y) llCenter,
                                                         int dirX, int dirY)
        {
            double step = 1;
            double result = double.NaN;
            for (int pass = 0; pass < 3; pass++) {
                // In beide Richtungen messen (zentrale Differenz), so bleibt das Ergebnis auch am Rand gültig.
                var llPlus = toWgs84.Transform(x + dirX * step, y + dirY * step, double.NaN);
                var llMinus = toWgs84.Transform(x - dirX * step, y - dirY * step, double.NaN);
                double meters = CalcDistanceWGS84(llMinus.x, llMinus.y, llPlus.x, llPlus.y);
                if (double.IsNaN(meters)) {
                    // einseitig probieren
                    meters = 2 * CalcDistanceWGS84(llCenter.x, llCenter.y, llPlus.x, llPlus.y);
                    if (double.IsNaN(meters)) {
                        meters = 2 * CalcDistanceWGS84(llMinus.x, llMinus.y, llCenter.x, llCenter.y);
                    }
                }

                if (!(meters > 0) || double.IsInfinity(meters)) {
                    return result;
                }

                result = 2 * step / meters;

                double newStep = MeasureDistanceMeter * result;
                if (Math.Abs(newStep - step) <= step * 1e-3) {
                    break;
                }
                step = newStep;
            }
            return result;
        }

        #endregion

        #region Maßstäbe einer Projektion

        /// <summary>
        ///     Maßstabsfaktoren der Projektion im Mittelpunkt des Bereiches <paramref name="bereich"/> (in
        ///     Quellkoordinaten): wie viele Zielkoordinaten einer Quellkoordinate entsprechen.
        /// </summary>
        public static ProjectionScales GetCenterpointScales(Projection projection, RectangleF bereich)
        {
            if (projection == null || projection.IsIdentity) {
                return new ProjectionScales { ScaleLat = 1, ScaleLon = 1, Average = 1 };
            }

            double cx = bereich.Left + bereich.Width / 2.0;
            double cy = bereich.Top + bereich.Height / 2.0;
            double hx = Math.Abs(bereich.Width) / 100.0;
            double hy = Math.Abs(bereich.Height) / 100.0;
            if (!(hx > 0)) hx = hy > 0 ? hy : 1;
            if (!(hy > 0)) hy = hx;

            var c = projection.Transform(cx, cy, double.NaN);
            var px = projection.Transform(cx + hx, cy, double.NaN);
            var py = projection.Transform(cx, cy + hy, double.NaN);

            double scaleLon = Math.Sqrt(Sqr(px.x - c.x) + Sqr(px.y - c.y)) / hx;
            double scaleLat = Math.Sqrt(Sqr(py.x - c.x) + Sqr(py.y - c.y)) / hy;

            return new ProjectionScales {
                ScaleLat = scaleLat,
                ScaleLon = scaleLon,
                Average = (scaleLat + scaleLon) / 2
            };
        }

        /// <summary>
        ///     Mittlerer Maßstabsfaktor der Projektion für den Bereich (in Quellkoordinaten); ohne Projektion 1.
        /// </summary>
        public static double GetAverageScale(Projection projection, RectangleF bereich)
        {
            if (projection == null) {
                return 1;
            }
            return GetCenterpointScales(projection, bereich).Average;
        }

        #endregion

        #region Kreise

        /// <summary>
        ///     Liefert <paramref name="count"/> Punkte (im Koordinatensystem <paramref name="sr"/>) eines Kreises mit dem
        ///     Radius <paramref name="radiusMeter"/> in Metern um <paramref name="center"/>, auf dem WGS84-Ellipsoid
        ///     abgetragen, beginnend im Norden im Uhrzeigersinn.
        /// </summary>
        public static IEnumerable<PointF> GetSphericCirclePoints(PointF center, SpatialReference sr, double radiusMeter, int count)
        {
            if (sr == null) {
                throw new ArgumentNullException(nameof(sr));
            }

            Projection toWgs84 = GetProjectionToWGS84(sr);
            var llCenter = toWgs84.Transform(center.X, center.Y, double.NaN);

            for (int i = 0; i < count; i++) {
                double bearing = 360.0 * i / count;
                var ll = GetDestinationWGS84(llCenter.x, llCenter.y, bearing, radiusMeter);
                var pt = toWgs84.Retransform(ll.lon, ll.lat, double.NaN, false);
                yield return new PointF((float)pt.x, (float)pt.y);
            }
        }

        /// <summary>
        ///     Zielpunkt (Grad) ausgehend von (lon, lat) in Richtung <paramref name="bearingDegrees"/> (0 = Norden,
        ///     im Uhrzeigersinn) nach <paramref name="distanceMeter"/> Metern auf dem WGS84-Ellipsoid (Vincenty, direkt).
        /// </summary>
        public static (double lon, double lat) GetDestinationWGS84(double lon, double lat, double bearingDegrees, double distanceMeter)
        {
            double a = WGS84SemiMajorAxis, b = WGS84SemiMinorAxis, f = WGS84Flattening;
            double alpha1 = bearingDegrees * DEG_TO_RAD;
            double sinAlpha1 = Math.Sin(alpha1), cosAlpha1 = Math.Cos(alpha1);

            double tanU1 = (1 - f) * Math.Tan(lat * DEG_TO_RAD);
            double cosU1 = 1 / Math.Sqrt(1 + tanU1 * tanU1), sinU1 = tanU1 * cosU1;
            double sigma1 = Math.Atan2(tanU1, cosAlpha1);
            double sinAlpha = cosU1 * sinAlpha1;
            double cosSqAlpha = 1 - sinAlpha * sinAlpha;
            double uSq = cosSqAlpha * (a * a - b * b) / (b * b);
            double A = 1 + uSq / 16384 * (4096 + uSq * (-768 + uSq * (320 - 175 * uSq)));
            double B = uSq / 1024 * (256 + uSq * (-128 + uSq * (74 - 47 * uSq)));

            double sigma = distanceMeter / (b * A), sigmaP;
            double cos2SigmaM, sinSigma, cosSigma;
            int iterations = 0;
            do {
                cos2SigmaM = Math.Cos(2 * sigma1 + sigma);
                sinSigma = Math.Sin(sigma);
                cosSigma = Math.Cos(sigma);
                double deltaSigma = B * sinSigma * (cos2SigmaM + B / 4 * (cosSigma * (-1 + 2 * cos2SigmaM * cos2SigmaM) -
                                    B / 6 * cos2SigmaM * (-3 + 4 * sinSigma * sinSigma) * (-3 + 4 * cos2SigmaM * cos2SigmaM)));
                sigmaP = sigma;
                sigma = distanceMeter / (b * A) + deltaSigma;
            } while (Math.Abs(sigma - sigmaP) > 1e-12 && ++iterations < 200);

            double tmp = sinU1 * sinSigma - cosU1 * cosSigma * cosAlpha1;
            double lat2 = Math.Atan2(sinU1 * cosSigma + cosU1 * sinSigma * cosAlpha1,
                                     (1 - f) * Math.Sqrt(sinAlpha * sinAlpha + tmp * tmp));
            double lambda = Math.Atan2(sinSigma * sinAlpha1, cosU1 * cosSigma - sinU1 * sinSigma * cosAlpha1);
            double C = f / 16 * cosSqAlpha * (4 + f * (4 - 3 * cosSqAlpha));
            double L = lambda - (1 - C) * f * sinAlpha *
                       (sigma + C * sinSigma * (cos2SigmaM + C * cosSigma * (-1 + 2 * cos2SigmaM * cos2SigmaM)));

            // Die Länge wird nicht auf -180..180 gekürzt, damit ein Kreis über den 180°-Meridian zusammenhängend bleibt.
            double lon2 = lon + L * RAD_TO_DEG;
            return (lon2, lat2 * RAD_TO_DEG);
        }

        #endregion

        private static Projection GetProjectionToWGS84(SpatialReference sr)
        {
            return ProjectionCache.Instance.Get(sr, SpatialReference.LatLonWGS84);
        }

        private static double Sqr(double d)
        {
            return d * d;
        }
    }
}

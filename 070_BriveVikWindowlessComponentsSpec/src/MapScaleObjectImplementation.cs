namespace BriveVik.WindowlessComponents.Special
{
    using System;
    using BriveVik.Drawing;
    using BriveVik.Drawing.Drawing2D;
    using BriveVik.WindowlessComponents.Special.Predefined;

    /// <summary>
    /// Gemeinsame Umsetzung von <see cref="IMapScaleObject.SetMapScale"/> und
    /// <see cref="IMapScaleObject.PutOn"/> für zoombare Container: der Maßstab wird entweder über den
    /// Kartenausschnitt (Viewport) oder über die Größe des Objekts (Location) eingestellt.
    /// </summary>
    public static class MapScaleObjectImplementation
    {
        /// <summary>
        /// Stellt den Maßstab des Objekts auf <paramref name="value"/>; ohne gültigen aktuellen
        /// Maßstab geschieht nichts.
        /// </summary>
        public static void SetMapScale(WindowlessZoomableContainer obj, double value, ScaleChangeMode scm)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");
            if (double.IsNaN(value) || value <= 0)
                throw new ArgumentOutOfRangeException("value");

            IMapScaleObject mso = obj as IMapScaleObject;
            if (mso == null)
                return;
            double current = mso.GetMapScale();
            if (double.IsNaN(current) || current <= 0 || current == value)
                return;

            switch (scm)
            {
                case ScaleChangeMode.ChangeViewport:
                    {
                        // Größerer Maßstab: kleinerer Ausschnitt um dieselbe Mitte.
                        ParallelogramF vp = obj.Viewport;
                        if (vp == null)
                            return;
                        RectangleF b = vp.Bounds;
                        PointF center = new PointF(b.X + b.Width / 2f, b.Y + b.Height / 2f);
                        obj.Viewport = vp.Scale((float)(value / current), center);
                    }
                    break;
                case ScaleChangeMode.ChangeLocation:
                    {
                        // Der Ausschnitt bleibt, das Objekt wird um seine Mitte vergrößert bzw. verkleinert.
                        ParallelogramF loc = obj.Location;
                        if (loc == null)
                            return;
                        RectangleF b = loc.Bounds;
                        PointF center = new PointF(b.X + b.Width / 2f, b.Y + b.Height / 2f);
                        obj.Location = loc.Scale((float)(current / value), center);
                    }
                    break;
            }
        }

        /// <summary>
        /// Größte Maßstabszahl, die für das Objekt sinnvoll eingestellt werden kann: bei einer Karte
        /// der Maßstab, bei dem der von ihren Ebenen abgedeckte Bereich gerade ganz im Ausschnitt liegt
        /// (weiteres Verkleinern zeigt nur leeren Rand), mindestens aber der aktuelle Maßstab.
        /// Ohne solche Grenze <see cref="double.MaxValue"/>.
        /// </summary>
        public static double GetMaxNonleavingScale(WindowlessComponent wc)
        {
            GeographicArea ga = wc as GeographicArea;
            if (ga == null)
                return double.MaxValue;

            double current = ga.GetMapScale();
            if (double.IsNaN(current) || current <= 0)
                return double.MaxValue;

            ParallelogramF vp = ga.Viewport;
            ParallelogramF covered = ga.GetCoveredArea(GeographicArea.CoveredAreaModes.CoveredAreaModeIncludeInvisible);
            if (vp == null || covered == null)
                return double.MaxValue;

            RectangleF rVp = vp.Bounds;
            RectangleF rCovered = covered.Bounds;
            if (!(rVp.Width > 0) || !(rVp.Height > 0) || !(rCovered.Width > 0) || !(rCovered.Height > 0))
                return double.MaxValue;

            double factor = Math.Max(rCovered.Width / rVp.Width, rCovered.Height / rVp.Height);
            return Math.Max(current, current * factor);
        }

        /// <summary>Übernimmt den Maßstab von <paramref name="ga"/>.</summary>
        public static void PutOn(WindowlessZoomableContainer obj, IMapScaleObject ga, ScaleChangeMode scm)
        {
            if (ga == null)
                throw new ArgumentNullException("ga");
            double value = ga.GetMapScale();
            if (double.IsNaN(value) || value <= 0)
                return;
            SetMapScale(obj, value, scm);
        }
    }
}

/*
 * Converts a scale-dependent style's denominator limits into a MapScaleRange with an undefined
 * scale.
 */
using BriveVik.Common.Logging;
using BriveVik.Common;

using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Projection;
using BriveVik.Maps.Providers.Styles;
using BriveVik.Maps.Providers.SpecialSupports;

namespace System
{
    /// <remarks>
    /// Zu beachten: MapProviders ist wohlgemerkt Client-Code -> Kein Roseninterop/Kein Klartext/etc.
    /// </remarks>
    public static class MapProvidersExtensionMethods
    {

       
        public static MapScaleRange GetMapScaleRange(this IScaleDependentStyle style)
        {
            // A null style gives the range 0 to int.MaxValue, which IsInRange also treats as
            // having no upper limit.
            if (style == null)
                return new MapScaleRange(Massstab.Unterdefiniert, 0, int.MaxValue);
            else
                return new MapScaleRange(Massstab.Unterdefiniert, style.ScaleDenominatorMin, style.ScaleDenominatorMax);

        }
    }
}

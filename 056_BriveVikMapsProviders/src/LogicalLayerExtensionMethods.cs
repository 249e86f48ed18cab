/*
 * Hit-tests a logical layer at a point within a tolerance by packing the arguments into PickArgs
 * and delegating to the layer's IPickSupport implementation. Layers without that interface raise
 * InvalidCastException.
 */
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers;
using BriveVik.Projection;

namespace BriveVik.Maps.Providers
{
    public static class LogicalLayerExtensionMethods
    {
        public static ILayerElements Pick(this ILogicalLayer layer, PointF fpt, float toleranz, IMeasurementGraphicsSource measurementGraphicsSource, IStylingContext displayContext)
        {
            var pa = new PickArgs(fpt, displayContext, measurementGraphicsSource, toleranz);
            return ((IPickSupport)layer).Pick(pa);
        }
    }
}

/*
 * Converts an OGC API spatial extent into a RectangleF, reading the first bbox as minX, minY,
 * maxX, maxY and returning RectangleF.Empty when no usable bbox exists.
 */
using BriveVik.Drawing;
using CYRINO.OgcApi.Models;

namespace BriveVik.Maps.Providers.MapApi.PhysicalMap.Internal;

public static class ExtentExtensions
{
    private static RectangleF ToRectangleF(this SpatialExtent extent)
    {
        if (extent?.Bbox == null || extent.Bbox.Length == 0 || extent.Bbox[0].Length < 4)
            return RectangleF.Empty;

        var bbox = extent.Bbox[0];
        // Width and height are max minus min, so a bbox of 5, 47, 15, 55 gives a rectangle at 5,
        // 47 of size 10 by 8.
        return new RectangleF((float)bbox[0], (float)bbox[1], (float)(bbox[2] - bbox[0]), (float)(bbox[3] - bbox[1]));
    }

    public static RectangleF ToLatLonBounds(this SpatialExtent extent)
    {
        var rect = ToRectangleF(extent);
        
        return rect;
    }
}

using BriveVik.Drawing;
using BriveVik.Maps.Layout.Drawing;

namespace BriveVik.Maps.VectorTiles.Graphics.Internal;

/// <summary>
/// An item that is drawn after the others so that collisions among such items can be resolved
/// first.
/// </summary>
public abstract class DelayedDrawing : IDelayedDrawing
{
    public abstract void Draw(IGraphics g);
    public abstract PointF[][] PaddedBoundingBoxPolygons();
    public abstract PointF[][] CullingBoundingBoxPolygons();
    public abstract string Key { get; }
    public abstract float MinFactorToDiameterToRepeat { get; }
    public abstract int SortIndex { get; }
    public bool OutputTileInfos { get; set; }

    protected DelayedDrawing()
    {
    }
}

/// <summary>
/// base class for drawing labels on the map.
/// label drawing is delayed, because collisions are not checked when writing out the items and express tiles loading may be required when e.g. a label is expanded across tiles, which should have high priority.
/// </summary>
public abstract class DelayedDrawingBoundingBox : DelayedDrawing
{
    /// <summary>
    /// Set to null! so it can stay uninitialised; subclasses must assign both polygons before the
    /// bounding-box methods are called.
    /// </summary>
    protected internal PointF[] SingleCollisionBoundPolygon = null!;
    protected internal PointF[] SingleBoundPolygon = null!;

    /// <summary>
    /// Collision checks see exactly one polygon, the padded one, in contrast to the culling
    /// polygon.
    /// </summary>
    public override PointF[][] PaddedBoundingBoxPolygons()
    {
        return new[] { SingleCollisionBoundPolygon };
    }

    public override PointF[][] CullingBoundingBoxPolygons()
    {
        return new[] { SingleBoundPolygon };
    }
}

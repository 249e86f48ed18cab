using System;
using BriveVik.Drawing;

namespace BriveVik.Geometry
{
    /// <summary>
    /// Punkt mit float-Koordinaten, wie ihn M2DTree und VoronoiCreatorF speichern.
    /// </summary>
    public interface IPointF
    {
        float X { get; }
        float Y { get; }
    }

    /// <summary>
    /// Ein IPointF mit einem beliebigen Kennzeichen (Tag).
    /// </summary>
    public class TaggedPoint : IPointF
    {
        public TaggedPoint(PointF pt) : this(pt, null) { }

        public TaggedPoint(PointF pt, object tag)
        {
            Point = pt;
            Tag = tag;
        }

        public PointF Point { get; set; }
        public object Tag { get; set; }
        public float X { get { return Point.X; } }
        public float Y { get { return Point.Y; } }
    }

    /// <summary>
    /// Transformiert einen einzelnen Punkt.
    /// </summary>
    public delegate PointF PointFTransformation(PointF pt);

    /// <summary>
    /// Transformiert ein Array von Punkten.
    /// </summary>
    public delegate PointF[] PointArrayFTransformation(PointF[] pts);

    /// <summary>
    /// Meldung waehrend einer laengeren Geometrieoperation.
    /// </summary>
    public delegate void UIProcessingMessageHandler(string msg);

    /// <summary>
    /// Behandelt eine Ausnahme, die im Finalizer auftritt.
    /// </summary>
    public delegate void ExceptionHandler(Exception ex);

    /// <summary>
    /// Drehsinn eines Polygons.
    /// </summary>
    public enum RotationDirections
    {
        None = 0,
        Clockwise = 1,
        CW = Clockwise,
        CounterClockwise = 2,
        CCW = CounterClockwise
    }

    /// <summary>
    /// Richtung einer Kante (PolygonFExtensions.IsRectangle).
    /// </summary>
    internal enum Directions
    {
        None = 0,
        Horizontal = 1,
        Vertical = 2
    }

    /// <summary>
    /// An welchem Ende eine Linie an eine Polylinie angehaengt wurde.
    /// </summary>
    public enum ConcatenationDirection
    {
        None = 0,
        AppendEnd = 1,
        AppendStart = 2
    }

    /// <summary>
    /// Wie QuadtreeF.GetTouched die Objekte prueft.
    /// </summary>
    public enum TouchedCheckModes
    {
        /// <summary>Nur die umschliessenden Rechtecke werden verglichen.</summary>
        BoundingBox = 0,
        /// <summary>Die Geometrie muss den Bereich schneiden.</summary>
        Intersects = 1,
        IntersectsWith = Intersects
    }

    /// <summary>
    /// Liefert dem QuadtreeF die Geometrie zu einem Schluessel.
    /// </summary>
    public interface IQuadtreeFGeometryInformationProvider
    {
        RectangleF GetBoundingBox(object key);
        PolyPolygonF GetPolyPolygon(object key);
    }
}

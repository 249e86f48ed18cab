/*
 * Contract for XML-serializable charts that paint a legend, and a chart for a nullable data vector
 * at a point, returning bounds and raising Changed.
 */
using System;
using System.Xml.Serialization;
using BriveVik.Classify;
using BriveVik.Drawing;

namespace BriveVik.Charts
{
    /// <summary>
    /// IMultiChart
    /// </summary>
    public interface IMultiChart : IXmlSerializable
    {
        RectangleF PaintLegend(IGraphics g, RectangleF ptCenter);

        RectangleF PaintChart(IGraphics g, PointF ptCenter, Nullable<double>[] data);

        int DataVectorLength { get; }

        event System.EventHandler Changed;
    }
}

using System;
using System.Xml.Serialization;
using BriveVik.Classify;
using BriveVik.Drawing;

namespace BriveVik.Charts
{
    /// <summary>
    /// Extends IMultiChart with painting limited to selected aspects, such as only the shadow.
    /// </summary>
    public interface IMultiChartExtendedPaint : IMultiChart, IXmlSerializable
    {
        /// <summary>
        /// Returns the area that was painted around ptCenter.
        /// </summary>
        RectangleF PaintChart(IGraphics g, PointF ptCenter, Nullable<double>[] data, PaintChartAspects aspects);
        
        /// <summary>
        /// Liefert die Auskunft, ob ein Chart was zu Zeichnen
        /// hat. Da Charts im Layout die Pseudolegende evtl.
        /// zeigen müssen, ist diese Information sonst nicht
        /// zu erfahren.
        /// </summary>
        bool IsSomethingToDraw(PaintChartAspects aspects);
    }
}

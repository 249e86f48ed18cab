using BriveVik.Common.EventsHandling;
using BriveVik.Drawing;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SpecialSupports;
using System;
using System.Xml.Serialization;

namespace BriveVik.Maps.Providers
{
    /// <summary>
    /// Layer of border lines, with an optional paint callback.
    /// </summary>
    public interface ILogicalBorderLayer : ILogicalLayer, IGeographicStructure, ICloneable, ISimpleMaskable, IDisposable, IPickSupport, IXmlSerializable
    {
        #region Interface ILogicalBorderLayer

        /// <summary>
        /// Außerordentliche Information für die Zeichenroutine
        /// </summary>
        BorderPaintHandler BorderPaint { get; set; }


        /// <summary>
        /// Indikator ob der Borderlayer Borderpaint-Events auslöst.
        /// Keine Auswirkung auf die Verwendung der obigen Eigenschaft.
        /// </summary>
        bool SupportsCallbackPaint { get; }

        /// <summary>
        /// Width in device units for the nominal width f on the given graphics, which can differ
        /// from f because of scaling.
        /// </summary>
        float GetRealDisplayWidth(IGraphics g, float f);
        #endregion
    }
}

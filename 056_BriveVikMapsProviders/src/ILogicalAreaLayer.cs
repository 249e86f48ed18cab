/*
 * Declares area layers on top of the full set of logical-layer interfaces. ILogicalAreaLayer adds
 * a settable AreaPaint handler. ILogicalAreaLayerEx adds lookups by key for a representative
 * point, an area name and existence, plus a name search and index-to-area mapping.
 */
using BriveVik.Common.EventsHandling;
using BriveVik.Drawing;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SpecialSupports;
using System;
using System.Xml.Serialization;


namespace BriveVik.Maps.Providers
{
    public interface ILogicalAreaLayer : ILogicalLayer, IGeographicStructure, ICloneable, ISimpleMaskable, IDisposable, IPickSupport, IXmlSerializable
    {
        #region Interface ILogicalAreaLayer

        /// <summary>
        /// Außerordentliche Information für die Zeichenroutine
        /// </summary>
        AreaPaintHandler AreaPaint { get; set; }


        #endregion Interface ILogicalAreaLayer
    }

    public interface ILogicalAreaLayerEx : ILogicalAreaLayer
    {
        #region Interface ILogicalAreaLayerEx

        /// <summary>
        /// Returns a nullable PointF, so a caller must handle null for a key that has no
        /// representative point.
        /// </summary>
        PointF? GetRepresentative(object key);

        string GetAreaName(object key);

        object FindByName(string s);

        object IndexToArea(uint n);

        bool Exists(object key);

        #endregion
    }
}

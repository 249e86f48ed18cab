/*
 * Declares a cloneable, XML-serializable mask shape held in a spatial reference. Union,
 * intersection, exclusion and transformation to a new reference each return an IMask, and Changed
 * reports edits. It also exposes whether the mask is infinite, who defined it and a description.
 */
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Projection;
using System;
using System.Xml.Serialization;


namespace BriveVik.Maps.Providers.Masks
{
    public interface IMask : ICloneable, IXmlSerializable
    {
        #region Interface IMask

        PolyPolygonF Mask { get; }

        SpatialReference ProjectionSettings { get; }

        IMask UnionWith(IMask otherMask);
        IMask IntersectWith(IMask otherMask);
        IMask Exclude(IMask otherMask);

        IMask GetTransformedInstance(PointArrayFTransformation trans, SpatialReference newProjectionSettings);

        bool IsInfinite { get; }
        string DefinedBy { get; }
        string Description { get; }
        IMask GetAlternativeMask(ILogicalLayer l);
        event EventHandler Changed;

        #endregion
    }
}

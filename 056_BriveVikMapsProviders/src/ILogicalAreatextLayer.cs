/*
 * Area text layer with the same base interfaces as the other logical layers, plus a settable
 * AreaTextPaint handler.
 */
using BriveVik.Drawing;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SpecialSupports;
using System;
using System.Xml.Serialization;

namespace BriveVik.Maps.Providers
{
    public interface ILogicalAreatextLayer : ILogicalLayer, IGeographicStructure, ICloneable, 
        ISimpleMaskable, IDisposable, IPickSupport, IXmlSerializable
    {
        #region Interface ILogicalAreatextLayer

        AreaTextPaintHandler AreaTextPaint
        {
            get;
            set;
        }

        #endregion
    }
}

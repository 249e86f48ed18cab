/*
 * Declares a compound logical layer whose child layers are enumerated by Layers. MainChildIndex is
 * an int that marks one of those children.
 */
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SpecialSupports;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;


namespace BriveVik.Maps.Providers
{
    public interface ILogicalCompoundLayer : ILogicalLayer, IGeographicStructure, ICloneable, ISimpleMaskable, IDisposable, IPickSupport, IXmlSerializable
    {
        #region Interface ILogicalCompoundLayer

        IEnumerable<ILogicalLayer> Layers
        {
            get;
        }

        /// <summary>
        /// The int type itself puts no bound on this value against the number of children in
        /// Layers.
        /// </summary>
        int MainChildIndex
        {
            get;
        }

        #endregion
    }
}

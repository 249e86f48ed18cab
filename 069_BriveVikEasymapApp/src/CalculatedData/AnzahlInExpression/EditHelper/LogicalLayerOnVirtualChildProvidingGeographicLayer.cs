/*
 * Presents an IVirtualChildProvidingLayer as a GeographicLayer. The outer class builds a logical
 * layer over the source, copies its caption and sets the given parent. The logical layer exposes
 * the source's virtual children through an elements collection created once on demand. Each index
 * or key lookup in that collection builds a new element around one virtual child. The logical
 * layer also creates, on demand, a physical layer whose only logical layer is itself. Bounds, list
 * data, icon, physical key and text are forwarded to the source.
 */
using System;
using System.Collections.Generic;

using BriveVik.Common.ComponentModel;
using BriveVik.Data.List;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.CalculatedData.AnzahlInExpression.EditHelper
{
    class LogicalLayerOnVirtualChildProvidingGeographicLayer : GeographicLayer
    {
        public LogicalLayerOnVirtualChildProvidingGeographicLayer(IVirtualChildProvidingLayer layer, WindowlessContainer virtualParent) 
        {
            var logical = new LogicalLayerOnVirtualChildProvidingLayer(layer);
            logical.ProjectionSettings = null;
            SetLogicalLayer(logical);
            var cl = layer as ILTComponent;
            if (cl != null)
            {
                // The caption is copied once, so later caption changes on the source do not reach
                // the wrapper.
                Caption = cl.Caption;
            }
            // The controller passes the source's own Parent here, so the wrapper reports the same
            // container as the component it wraps.
            Parent = virtualParent;
        }
    }

    class LogicalLayerOnVirtualChildProvidingLayer : ILogicalLayer, IGeographicStructure, BriveVik.Common.Interfaces.ControlBehaviour.IRectBound,
        System.Xml.Serialization.IXmlSerializable, ICloneable, ISimpleMaskable, BriveVik.Maps.Providers.SpecialSupports.IPickSupport, IDisposable,
        System.ComponentModel.IListSource, BriveVik.Common.Graphics.IIconProvider, BriveVik.Maps.Providers.SpecialSupports.IPhysicalKey
    {
        internal LogicalLayerOnVirtualChildProvidingLayer(IVirtualChildProvidingLayer layer)
        {
            Layer = layer;
        }

        /// <summary>
        /// Set only by the constructor; every forwarding member below reads through it.
        /// </summary>
        public IVirtualChildProvidingLayer Layer { get; private set; }

        #region ILogicalLayer Members

        public event InvalidationHandler Invalidated;

        public event BriveVik.Common.EventHandlers.ComponentPropertyChangedEventHandler ComponentPropertyChanged;

        public event BriveVik.Common.EventHandlers.ComponentPropertyChangedEventHandler ChildComponentPropertyChanged;

        public bool UseZoomdependentDetails
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Matches the type that the Elements indexers create for each virtual child.
        /// </summary>
        public Type ElementType
        {
            get { return typeof (LogicalLayerOnVirtualChildProvidingElement);}
        }

        public Guid UniqueID
        {
            get { throw new NotImplementedException(); }
        }

        public Guid FamilyID
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public int PreferredZOrderBlock
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        LogicalLayerOnVirtualChildProvidingElements _elements;

        /// <summary>
        /// Created once and reused. Count and lookups read the source live, so the cached
        /// collection still reflects later changes to the child count.
        /// </summary>
        public ILayerElements Elements
        {
            get 
            {
                if (_elements == null)
                {
                    _elements = new LogicalLayerOnVirtualChildProvidingElements(Layer);
                }
                return _elements;
            }
        }

        LogicalLayerOnVirtualChildProvidingPhysicalLayer _dummyPhysicalLayer;

        /// <summary>
        /// Created on first access and then reused; the physical layer holds a back reference to
        /// this logical layer.
        /// </summary>
        public IPhysicalLayer PhysicalLayer
        {
            get 
            {
                if (_dummyPhysicalLayer != null)
                {
                    return _dummyPhysicalLayer;
                }
                else
                {
                    _dummyPhysicalLayer = new LogicalLayerOnVirtualChildProvidingPhysicalLayer(this);
                    return _dummyPhysicalLayer;
                }
            }
        }

        public Type KeyType
        {
            get { throw new NotImplementedException(); }
        }

        public string GetEntityName(EntityNameArgs args)
        {
            throw new NotImplementedException();
        }

        #endregion
        #region IGeographicStructure Members

        /// <summary>
        /// A plain stored value; the geographic wrapper sets it to null when it builds this layer.
        /// </summary>
        public BriveVik.Projection.SpatialReference ProjectionSettings { get; set; }

        /// <summary>
        /// Uses the bounds of the source's Location when the source is a WindowlessComponent,
        /// otherwise an empty rectangle.
        /// </summary>
        public BriveVik.Drawing.RectangleF ParentPlacement
        {
            get 
            {
                var wc = Layer as WindowlessComponent;
                if (wc != null)
                {
                    return wc.Location.Bounds;
                }
                else
                {
                    return BriveVik.Drawing.RectangleF.Empty;
                }
            }
        }

        #endregion
        #region ISimpleMaskable Members

        public void Draw(DrawArgs dh)
        {
            throw new NotImplementedException();
        }

        #endregion
        #region IXmlSerializable Members

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            throw new NotImplementedException();
        }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            throw new NotImplementedException();
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            throw new NotImplementedException();
        }

        #endregion
        #region ICloneable Members

        public object Clone()
        {
            throw new NotImplementedException();
        }

        #endregion
        #region ISimpleMaskable Members

        /// <summary>
        /// Only stored; nothing in this class reads it.
        /// </summary>
        public IMask Mask
        {
            get;
            set;
        }

        #endregion
        #region IPickSupport Members

        public ILayerElements Pick(BriveVik.Maps.Providers.SpecialSupports.PickArgs pickArgs )
        {
            throw new NotImplementedException();
        }

        #endregion
        #region IDisposable Members

        public void Dispose()
        {
            // nichts
        }

        #endregion
        #region IListSource Members

        /// <summary>
        /// Delegates to ListHelper for the source; the result is null when the typed list it
        /// returns is not an IList.
        /// </summary>
        public System.Collections.IList GetList()
        {
            var dl = ListHelper.GetTypedList(Layer);
            return dl as System.Collections.IList;
        }

        /// <summary>
        /// False tells data binding that GetList returns the items themselves, not a collection of
        /// further lists.
        /// </summary>
        public bool ContainsListCollection
        {
            get { return false; }
        }

        #endregion
        #region IIconProvider Members

        /// <summary>
        /// Returns null when the source cannot provide icons, otherwise the source's icon for the
        /// same arguments.
        /// </summary>
        public BriveVik.Drawing.IImage GetIcon(BriveVik.Common.Graphics.IconProviderArgs args)
        {
            var ip = Layer as BriveVik.Common.Graphics.IIconProvider;
            if (ip == null)
            {
                return null;
            }
            return ip.GetIcon(args);
        }

        #endregion
        #region IPhysicalKey Members

        /// <summary>
        /// Implemented explicitly, so it is reachable only through IPhysicalKey; the key is derived
        /// from the source by PhysicalKeyHelper.
        /// </summary>
        string BriveVik.Maps.Providers.SpecialSupports.IPhysicalKey.GetPhysicalKey()
        {
            return BriveVik.Maps.Providers.SpecialSupports.PhysicalKeyHelper.DelegateTo(Layer, true);
        }

        #endregion

        /// <summary>
        /// Both branches end in the source's own ToString; the base type name appears only when
        /// Layer is null.
        /// </summary>
        public override string ToString()
        {
            var cl = this.Layer as ILTComponent;
            if (cl != null)
            {
                return cl.ToString();
            }
            return Layer?.ToString() ?? base.ToString();
        }
    }

    class LogicalLayerOnVirtualChildProvidingPhysicalLayer : IPhysicalLayer
    {
        internal LogicalLayerOnVirtualChildProvidingPhysicalLayer(LogicalLayerOnVirtualChildProvidingLayer logicalLayer)
        {
            LogicalLayer = logicalLayer;
        }

        LogicalLayerOnVirtualChildProvidingLayer LogicalLayer { get; set; }

        #region IPhysicalLayer Members

        /// <summary>
        /// Ignores the arguments and yields exactly one layer, the owning logical layer.
        /// </summary>
        public IEnumerable<ILogicalLayer> GetLogicalLayers(EnumerateLogicalLayerArgs args)
        {
            yield return LogicalLayer;
        }

        public string ID
        {
            get
            {
                // Every wrapper reports the same fixed ID, the text of the number one.
                return 1.ToString();
            }
        }

        public string Name
        {
            get
            {
                // Forwards to the logical layer's text, which is the source's ToString.
                return LogicalLayer.ToString();
            }
        }

        public IPhysicalMap PhysicalMap
        {
            get { throw new NotImplementedException(); }
        }

        #endregion
    }

    class LogicalLayerOnVirtualChildProvidingElements : ILayerElements, System.Collections.IEnumerable
    {
        internal LogicalLayerOnVirtualChildProvidingElements(BriveVik.WindowlessComponents.Special.Predefined.IVirtualChildProvidingLayer layer)
        {
            Layer = layer;
        }

        public BriveVik.WindowlessComponents.Special.Predefined.IVirtualChildProvidingLayer Layer { get; private set; }

        #region ILayerElements Members
        /// <summary>
        /// Reports the zero value of LayerElementsRanges.
        /// </summary>
        BriveVik.Maps.Providers.LayerElementsRanges BriveVik.Maps.Providers.ILayerElements.Range
        {
            get { return 0; }
        }

        /// <summary>
        /// Read from the source on each access. The cast assumes VChildCount is never negative.
        /// </summary>
        public uint Count
        {
            get
            {
                return (uint)Layer.VChildCount;
            }
        }

        /// <summary>
        /// Out-of-range positions give null. For example, with 3 children n = 3 returns null and n
        /// = 2 returns the key of child 2. Because n is below Count, the cast to int cannot
        /// overflow.
        /// </summary>
        public object IndexToKey(uint n)
        {
            if (n >= Count)
            {
                return null;
            }

            return Layer.GetVChild((int)n)?.Key ?? null;
        }

        /// <summary>
        /// Each read builds a new element object, so two reads of the same position give different
        /// instances. Index and Layer on the new element are left at their defaults.
        /// </summary>
        public ILayerElement this[uint n]
        {
            get 
            {
                if (n >= Count)
                {
                    return null;
                }
                else
                {
                    var vc = Layer.GetVChild((int)n);
                    if (vc != null)
                    {
                        return new LogicalLayerOnVirtualChildProvidingElement(vc);
                    }
                    else
                    {
                        return null;
                    }
                }
            }
        }

        /// <summary>
        /// There is no range check here; the result is null whenever the source finds no child for
        /// the key.
        /// </summary>
        public ILayerElement this[object key]
        {
            get 
            {
                var vc = Layer.GetVChild(key);
                if (vc != null)
                {
                    return new LogicalLayerOnVirtualChildProvidingElement(vc);
                }
                else
                {
                    return null;
                }
            }
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Count is re-read on every step, and positions whose child is null yield null entries.
        /// </summary>
        public System.Collections.IEnumerator GetEnumerator()
        {
            for (uint i = 0; i < Count; i++)
            {
                yield return this[i];
            }
        }

        #endregion
    }

    /// <summary>
    /// Wraps one virtual child. Only Key reads from it; Index and Layer are plain settable values.
    /// </summary>
    class LogicalLayerOnVirtualChildProvidingElement : ILayerElement, BriveVik.Common.Interfaces.ControlBehaviour.IRectBound, IPolygonBound,
        BriveVik.Maps.Providers.SpecialSupports.IOutputBoundsSupport
    {
        /// <summary>
        /// Nur für Virtual-Child-Providing Layer.
        /// </summary>
        internal LogicalLayerOnVirtualChildProvidingElement(BriveVik.WindowlessComponents.Special.Predefined.IVirtualChild vc)
        {
            VirtualChild = vc;
        }

        public BriveVik.WindowlessComponents.Special.Predefined.IVirtualChild VirtualChild { get; private set; }

        #region ILayerElement Members
        public event BriveVik.Maps.Providers.InvalidationHandler Invalidated;

        public event BriveVik.Common.EventHandlers.ComponentPropertyChangedEventHandler ComponentPropertyChanged;

        /// <summary>
        /// Read live from the wrapped child, so it matches what IndexToKey returns for the same
        /// child.
        /// </summary>
        public object Key
        {
            get
            {
                return VirtualChild.Key;
            }
        }

        public uint Index { get; set; }

        public ILogicalLayer Layer { get; set; }

        public BriveVik.Drawing.PointF RepresentativePoint
        {
            get { throw new NotImplementedException(); }
        }

        public bool CanDelete
        {
            get { throw new NotImplementedException(); }
        }

        public bool Deleted
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public bool PartiallyVisible
        {
            get { throw new NotImplementedException(); }
        }

        public BriveVik.Drawing.RectangleF ParentPlacement
        {
            get { throw new NotImplementedException(); }
        }

        #endregion
        #region IOutputBoundsSupport Members

        public BriveVik.Drawing.RectangleF GetOutputBounds(BriveVik.Maps.Providers.SpecialSupports.OutputBoundsArgs args)
        {
            throw new NotImplementedException();
        }

        #endregion
        #region IPolygonBound Members

        public BriveVik.Geometry.PolyPolygonF Shape
        {
            get { throw new NotImplementedException(); }
        }

        #endregion
    }
}

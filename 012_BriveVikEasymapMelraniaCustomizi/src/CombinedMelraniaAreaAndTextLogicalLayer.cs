/*
 * Presents an area layer and an area-text layer as one logical layer whose elements pair the
 * entries at the same index in both. The object is its own element collection: Count follows the
 * area layer, the uint indexer builds a fresh extended element on each access, and the key indexer
 * maps a key to an index through the area-text layer before delegating to the uint indexer.
 * UseAreatextsFirst picks whether elements are area-text based or area based, and ElementType
 * reports the same choice. Entity names come from the area layer, and Dispose drops event
 * subscribers.
 */
using System;
using System.Collections;
using BriveVik.Drawing;
using BriveVik.Projection;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.ComponentModel.Design;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.MELRANIA;
using BriveVik.Maps.Providers.MELRANIA.Layer;
using System.Collections.Generic;
using BriveVik.Maps.Providers.MELRANIA.Element;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SpecialSupports;

namespace BriveVik.Easymap.Melrania.Customizing
{
    public class CombinedMelraniaAreaAndTextLogicalLayer : 
        ILogicalLayer, IGeographicStructure, IRectBound, IDraweable, IXmlSerializable,
                ICloneable, ISimpleMaskable, ILayerElements
    {
        /// <summary>
        /// Both layers are kept as given and consulted on every element access; entries with the
        /// same index in the two layers are treated as belonging together.
        /// </summary>
        private MelraniaAreaLayer m_llAreas;
        private MelraniaAreatextLayer m_llAreatexts;
        /// <summary>
        /// False until set, so elements default to the area-based ExtendedAreaElement.
        /// </summary>
        private bool m_bUseAreatextFirst;
        private bool m_bUseZoomdependentDetails;

        public CombinedMelraniaAreaAndTextLogicalLayer(MelraniaAreaLayer llAreas, MelraniaAreatextLayer llAreatexts)
        {
            m_llAreas = llAreas;
            m_llAreatexts = llAreatexts;
        }

        /// <summary>
        /// Changing this affects only ElementType and elements fetched afterwards; elements already
        /// handed out keep their type.
        /// </summary>
        public bool UseAreatextsFirst
        {
            get
            {
                return m_bUseAreatextFirst;
            }
            set
            {
                m_bUseAreatextFirst = value;
            }
        }

        #region ILogicalLayer Members

        public event InvalidationHandler Invalidated;

        public event BriveVik.Common.EventHandlers.ComponentPropertyChangedEventHandler ComponentPropertyChanged;

        public event BriveVik.Common.EventHandlers.ComponentPropertyChangedEventHandler ChildComponentPropertyChanged;

        /// <summary>
        /// The constructor sets none of these identity properties, and they are not copied from
        /// either wrapped layer.
        /// </summary>
        public Guid UniqueID
        {
            get;
            set;
        }

        public Guid FamilyID
        {
            get;
            set;
        }

        public int PreferredZOrderBlock
        {
            get;
            set;
        }

        /// <summary>
        /// Names always come from the area layer, whatever UseAreatextsFirst says.
        /// </summary>
        public virtual string GetEntityName(EntityNameArgs args)
        {
            return m_llAreas.GetEntityName(args);
        }

        /// <summary>
        /// Returning this makes Count and the indexers below the element access for callers of the
        /// logical layer.
        /// </summary>
        public ILayerElements Elements
        {
            get
            {
                return this;
            }
        }

        #endregion

        #region IPickSupport Members

        public ILayerElements Pick(PickArgs pickArgs)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public SpatialReference ProjectionSettings
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        #endregion

        #region ILayerElements Members

        public bool UseZoomdependentDetails
        {
            get
            {
                return m_bUseZoomdependentDetails;
            }
            set
            {
                m_bUseZoomdependentDetails = value;
            }
        }

        #endregion

        #region ISimpleMaskable Members

        public Maps.Providers.Masks.IMask Mask
        {
            get
            {
                return null;
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        #endregion

        #region ILayerElements Members

        public IPhysicalLayer PhysicalLayer
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        #endregion

        #region ILayer Members

        /// <summary>
        /// Kept in step with the uint indexer so callers see the type they will actually receive.
        /// </summary>
        public Type ElementType
        {
            get
            {
                if (UseAreatextsFirst)
                    return typeof(ExtendedAreatextElement);
                else
                    return typeof(ExtendedAreaElement);
            }
        }

        public Type KeyType
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        #endregion

        #region IRectBound Members

        public RectangleF ParentPlacement
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        #endregion

        #region IDraweable Members

        public void Draw(IGraphics g)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void Draw(DrawArgs drawArgs)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #region IXmlSerializable Members

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #region ILayer<ILayerElement> Members

        LayerElementsRanges ILayerElements.Range
        {
            get { return LayerElementsRanges.Complete; }
        }

        /// <summary>
        /// Count is taken from the area layer, but every element also looks up the area-text layer
        /// at the same index, so for each index below Count the text layer must have an entry too.
        /// </summary>
        public uint Count
        {
            get
            {
                return m_llAreas.Count;
            }
        }

        public object IndexToKey(uint n)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// A new element is built on each access, so two reads of the same index give distinct
        /// objects. Both constructors take the index, then the text layer, then the area layer. For
        /// example, with UseAreatextsFirst false and n = 5, the result wraps area element 5 and
        /// reads area-text element 5.
        /// </summary>
        public ILayerElement this[uint n]
        {
            get
            {
                if (UseAreatextsFirst)
                    return new ExtendedAreatextElement(n, m_llAreatexts, m_llAreas);
                else
                    return new ExtendedAreaElement(n, m_llAreatexts, m_llAreas);
            }
        }

        /// <summary>
        /// Keys are resolved only through the area-text layer: its element's Index selects the
        /// position, which then goes through the uint indexer, so an area-based element can be
        /// returned for an area-text key.
        /// </summary>
        public ILayerElement this[object key]
        {
            get
            {
                uint n = m_llAreatexts[key].Index;
                return this[n];
            }
        }

        #endregion

        #region SimpleAssociation<object,ILayerElement>.ISimpleMapping Members

        public IEnumerator GetEnumerator()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Setting the three events to null releases all handlers; the wrapped layers are not
        /// disposed here.
        /// </summary>
        public virtual void Dispose()
        {
            ChildComponentPropertyChanged = null;
            ComponentPropertyChanged = null;
            Invalidated = null;
        }

        #endregion
    }
}

/*
 * Bundles several logical layers behind one layer interface and answers most queries by asking the
 * children. The main-child index chooses which child supplies the z-order block. Name and
 * projection come from the first child only, while the placement rectangle is the union over all
 * children. Clone copies each child into a new list, and Dispose only drops event subscribers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using BriveVik.Common.EventHandlers;
using BriveVik.Common.Xml;
using System.Xml.Serialization;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Drawing;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Projection;

#pragma warning disable 67

namespace BriveVik.Maps.Providers
{
    /// <summary>
    /// Basisklasse für verbundartige Layers, in dem mehrere Ebenen nach Stand der Dinge
    /// (derzeit) per gemeinsamem Kontext verwaltet werden.<br />
    /// Ursprünglich bspw. für Hauskoordinaten plus ggf. Beschriftung entworfen worden, dann
    /// dummerweise auch als LayerPatch verwendet.
    /// </summary>
    public class BaseCompoundLayer : ILogicalCompoundLayer, ILogicalLayer, IGeographicStructure, IRectBound, IXmlSerializable, ICloneable, ISimpleMaskable, IPickSupport, IDisposable
    {

        /// <summary>
        /// The sequence is stored as passed in, without copying, so Layers always reflects the
        /// caller's collection. mainChildIndex is stored unchecked here; PreferredZOrderBlock
        /// handles values out of range.
        /// </summary>
        public BaseCompoundLayer(IEnumerable<ILogicalLayer> logLayers, int mainChildIndex, string description)
        {
            this.m_logLayers = logLayers;
            this.m_description = description;
            this.m_nMainChildIndex = mainChildIndex;
        }

        /// <summary>
        /// Konstruktor, MainChild sowie ggfs. Kontext erwartet (derzeit) das erste Element, falls
        /// das Objekt überhaupt logLayers beihält.<br />
        /// Falls die Behandlung von MainChild o.ä. zu hartnäckig wird, bleibt immer noch die
        /// Möglichkeit BaseLayerCompound ganz abzuschaffen.
        /// </summary>
        /// <param name="logLayers"></param>
        /// <param name="description"></param>
        public BaseCompoundLayer(IEnumerable<ILogicalLayer> logLayers, string description)
            : this(logLayers, -1, description) 
        {
            // Count() enumerates the whole sequence, so logLayers must not be null. An empty
            // sequence leaves the index at -1, and a non-empty one makes child 0 the main child.
            if (logLayers.Count() > 0)
                m_nMainChildIndex = 0;

        }




        /// <summary>
        /// The constructors overwrite these initial values, because field initializers run before
        /// the constructor body.
        /// </summary>
        private IEnumerable<ILogicalLayer> m_logLayers = null;
        private int m_nMainChildIndex = -1;


        private string m_description;
        /// <summary>
        /// Both IDs come from field initializers, so every instance, including one made by Clone,
        /// starts with fresh IDs; only FamilyID can be reassigned later.
        /// </summary>
        protected Guid m_guid = Guid.NewGuid();
        protected Guid m_guidFamily = Guid.NewGuid();

        /// <summary>
        /// Setting the events to null releases every subscriber. The child layers themselves are
        /// not disposed here.
        /// </summary>
        public virtual void Dispose() 
        {
           
            Invalidated = null;
            ComponentPropertyChanged = null;
            ChildComponentPropertyChanged = null;
        }
        /// <summary>
        /// Returns the description as given, which can be null.
        /// </summary>
        public override string ToString() => m_description;


        /// <summary>
        /// Alle enthaltenen Layers.
        /// </summary>
        public IEnumerable<ILogicalLayer> Layers
        {
            get
            {
				return m_logLayers;
            }
        }
            

        /// <summary>
        /// Index des Haupt-Layers in <see cref="Layers"/>.
        /// </summary>
        public int MainChildIndex
        {
            get
            {
                return m_nMainChildIndex;
            }
        }
            


        #region Malen/Paint

        public event InvalidationHandler Invalidated;


        #endregion


        #region ILayerElement

        public event ComponentPropertyChangedEventHandler ComponentPropertyChanged;

        

        public Guid UniqueID
        {
            get
            {
                return m_guid;
            }
        }


        public Guid FamilyID
        {
            get
            {
                return m_guidFamily;
            }
            set
            {
                m_guidFamily = value;
            }
        }

        /// <summary>
        /// Nachfragebasierter Zugriff auf den Namen.
        /// Wird GetEntityName für den ersten Layer aufgerufen, soweit vorhanden.<br />
        /// VgR. TextLayer.GetEntityName für ein konkretes Beispiel.
        /// </summary>
        /// <returns></returns>
        public virtual string GetEntityName(EntityNameArgs args)
        {
            // Only the first child is consulted. A null or empty sequence yields null instead of
            // throwing.
            if (m_logLayers == null)
                return null;
            // Using the enumerator directly fetches just the first element without enumerating the
            // rest of the sequence.
            var enumerator = m_logLayers.GetEnumerator();
            if (!enumerator.MoveNext())
                return null;
            return  enumerator.Current.GetEntityName(args);
            
        }

        


        #endregion

        #region IMapLayer

        public event ComponentPropertyChangedEventHandler ChildComponentPropertyChanged;

        public ILayerElements Elements
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

       

        public ILayerElements Pick(PickArgs args)
        {
            throw new Exception("The method or operation is not implemented.");
        }


        public SpatialReference ProjectionSettings
        {
            get
            {
                // FirstOrDefault pulls only the first child through the cast, so an empty sequence
                // gives null. A first child that is not an IGeographicStructure raises
                // InvalidCastException.
                return m_logLayers.Select(l => ((IGeographicStructure)l).ProjectionSettings).FirstOrDefault();
            }
        }

        public bool UseZoomdependentDetails
        {
            get { return m_bUseZoomdependentDetails; }
            set { m_bUseZoomdependentDetails = value; }
        }
        /// <summary>
        /// The flag is only stored here; nothing in this class reads it.
        /// </summary>
        bool m_bUseZoomdependentDetails = false;

        #endregion


        #region IClipInfoContainer Member

        public IMask Mask
        {
            get { throw new Exception("The method or operation is not implemented."); }
            set { throw new Exception("The method or operation is not implemented."); }
        }

        #endregion

        #region IPhysicalLayerContainer


        /// <summary>
        /// Nicht mehr unterstützt.
        /// </summary>
        public IPhysicalLayer PhysicalLayer
        {
           get { throw new Exception("The method or operation is not implemented."); }
        }

        public System.Type ElementType
        {
           get { throw new Exception("The method or operation is not implemented."); }
        }

        public Type KeyType
        {
            get { return typeof(object); }
        }

        public int PreferredZOrderBlock
        {
            get
            {
                // An index of -1 (empty sequence) or one at or past the child count falls back to
                // SecondMostDefaultLayer. The enum is cast to ushort and then widened to int.
                if ((MainChildIndex < 0) || (MainChildIndex >= Layers.Count()))
                    return (ushort)PreferredZOrder.SecondMostDefaultLayer;

                // ElementAt walks the sequence up to the index. For example, index 2 with three
                // children returns the third child's block, and a null entry there also falls
                // back.
                var mainChild = Layers.ElementAt(MainChildIndex);
                if (mainChild != null)
                    return mainChild.PreferredZOrderBlock;
                else
                    return (ushort)PreferredZOrder.SecondMostDefaultLayer;

            }
        }


        /// <summary>
        /// ZO_01_341 Der Container sollte in der Lage sein, die Im Layout kleinste PPCordiante-Angabe der-aus-etc zurückzugeben.
        /// </summary>
        /// <returns><see cref="IGeographicStructure.ParentPlacement"/></returns>
        public RectangleF ParentPlacement
        {
            get
            {
                // With no children the result stays EmptyGstv.
                var gstv = RectangleF.EmptyGstv;
                foreach (var logLay in m_logLayers)
                {
                    // While the accumulator is still empty, a child's rectangle replaces it, so
                    // leading empty rectangles never enter the union. Every later rectangle is
                    // merged with Union.
                    if (gstv.IsEmpty)
                        gstv = logLay.ParentPlacement;
                    else
                        gstv = RectangleF.Union(gstv, logLay.ParentPlacement);

                }
                return gstv;
            }
        }
        #endregion

        #region IDataSourceContainerChildren


        public void Draw(DrawArgs g)
        {
            throw new Exception("The method or operation is not implemented.");
        }



        #endregion IDataSourceContainerChildren

        #region IXmlSerializable-Implementierung

        public XmlSchema GetSchema()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void ReadXml(XmlReader reader)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void WriteXml(XmlWriter writer)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion IXmlSerializable-Implementierung

        public object Clone()
        {
            List<ILogicalLayer> ll = new List<ILogicalLayer>();
            foreach (var layer in m_logLayers)
                ll.Add(layer.Clone() as ILogicalLayer);

            // Each child is cloned and cast with `as`, so a clone that is not an ILogicalLayer
            // becomes a null entry. The index and description carry over, but
            // UseZoomdependentDetails returns to false and both IDs are new.
            return new BaseCompoundLayer(ll, MainChildIndex, m_description.Clone().ToString());
        }
    }






}

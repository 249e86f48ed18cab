/*
 * Represents one point of a point structure as a logical point-structure layer shows it. It holds
 * only the layer and the key, and asks the layer for caption, index, visibility, placement and
 * shape on each access. The position is projected with the layer's projection settings, falling
 * back to those of the point structure. Deletion is only a local flag that notifies listeners, and
 * picking on a point layer tests the drawn symbol's rectangle instead of the shape.
 */
using BriveVik.Common.EventHandlers;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Aggregation.Layer.PointStructures;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;

namespace BriveVik.Maps.Aggregation.Elements.PointStructures
{
    /// <summary>
    /// Punkt einer Punktstruktur, wie ihn eine <see cref="PointStructureLogicalLayer"/> zeigt: Lage in der
    /// Projektion der Ebene, Begrenzung um die Vorgabebreite der Ebene vergrößert.
    /// </summary>
    public class PointStructureLogicalPointElement : ILayerElement, ICustomPickTest
    {
        readonly PointStructureLogicalLayer m_layer;
        readonly object m_key;

        public PointStructureLogicalPointElement(PointStructureLogicalLayer layer, object key)
        {
            m_layer = layer;
            m_key = key;
        }

        protected PointStructureLogicalLayer LogicalLayer
        {
            get { return m_layer; }
        }

        public event InvalidationHandler Invalidated;

        public event ComponentPropertyChangedEventHandler ComponentPropertyChanged;

        public object Key
        {
            get { return m_key; }
        }

        public uint Index
        {
            // Looked up through the layer on each call, not stored.
            get { return m_layer.KeyToIndex(m_key); }
        }

        public ILogicalLayer Layer
        {
            get { return m_layer; }
        }

        /// <summary>
        /// Bezeichnung des Punktes
        /// </summary>
        public string Caption
        {
            get { return m_layer.GetElementCaption(m_key); }
        }

        public virtual PointF RepresentativePoint
        {
            get
            {
                IGeoCoordinate gc = m_layer.GetRepresentativePoint(m_key);
                // A key the layer cannot place gives PointF.Empty.
                if (gc == null)
                    return PointF.Empty;
                return gc.ToPoint(m_layer.ProjectionSettings ?? m_layer.PointStructure.ProjectionSettings);
            }
        }

        public bool CanDelete
        {
            get { return false; }
        }

        bool m_deleted;

        public bool Deleted
        {
            get { return m_deleted; }
            set
            {
                // Setting the same value again raises no events.
                if (m_deleted == value)
                    return;
                bool old = m_deleted;
                m_deleted = value;
                // Listeners first get the property name with old and new value, then the area to
                // redraw.
                if (ComponentPropertyChanged != null)
                    ComponentPropertyChanged(this, "Deleted", old, value);
                if (Invalidated != null)
                    Invalidated(this, new InvalidationEventArgs(ParentPlacement));
            }
        }

        public bool PartiallyVisible
        {
            get { return m_layer.GetPartiallyVisible(m_key); }
        }

        public virtual RectangleF ParentPlacement
        {
            get { return m_layer.GetParentPlacement(m_key); }
        }

        public virtual PolyPolygonF Shape
        {
            get { return m_layer.GetParentShape(m_key); }
        }

        public virtual RectangleF GetOutputBounds(OutputBoundsArgs args)
        {
            return ParentPlacement;
        }

        /// <summary>
        /// Ein Punkt der Punktebene ist getroffen, wo sein Symbol gezeichnet ist (wie bei der Suche der Ebene);
        /// sonst gilt die Form.
        /// </summary>
        bool ICustomPickTest.IsPicked(CustomPickTestArgs e)
        {
            var pointLayer = m_layer as PointStructureLogicalPointLayer;
            // Any layer that is not a point layer falls back to the element's shape.
            if (pointLayer == null)
                return Shape.Contains(e.Point);

            RectangleF symbol = new RectangleF(RepresentativePoint, pointLayer.GetRealSymbolSize(e.StylingContext));
            // The symbol is centred on the point: a point at (100, 50) with a 10 x 6 symbol gives
            // the rectangle from (95, 47) to (105, 53).
            symbol.Offset(-symbol.Width / 2, -symbol.Height / 2);
            return symbol.Contains(e.Point);
        }
    }
}

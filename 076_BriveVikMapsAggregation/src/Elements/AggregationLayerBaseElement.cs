using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Layout.ElementProperties;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;

namespace BriveVik.Maps.Aggregation.Elements
{
    /// <summary>
    /// AggregationLayerBaseElement is a class representing the base 
    /// class for layer-level aggregation elements. This class extends 
    /// AggregationStructureElement and implements the IHasStyle interface.
    /// </summary>
    /// <param name="layer">The aggregation base layer.</param>
    /// <param name="key">The unique key identifying this element.</param>
    /// <remarks>
    /// <para>
    /// Developer Notes:
    /// - Provides Structure and AggregationLayer properties for easy access
    /// - Overrides ToString to provide user-friendly display names
    /// </para>
    /// </remarks>
    [DefaultResourceClass(typeof(Elements_Resources))]
    public class AggregationLayerBaseElement : AggregationStructureElement, IHasStyle
    {
        #region Fields

        /// <summary>
        /// The underlying aggregation base layer.
        /// </summary>
        /// <remarks>
        /// Protected field for access by derived classes (if needed).
        /// </remarks>
        protected AggregationBaseLayer m_layer;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the AggregationLayerBaseElement class.
        /// </summary>
        public AggregationLayerBaseElement(AggregationBaseLayer layer, object key)
            : base(layer.Structure, key)
        {
            // Stored separately from the base element so derived classes can reach the
            // layer-specific API that the structure element does not expose.
            m_layer = layer;
        }

        #endregion Constructor

        #region methods

        /// <summary>
        /// Gets a value indicating whether to show the sperrung property.
        /// </summary>
        /// <remarks>
        /// Override to disable sperrung property (returns 0).
        /// </remarks>
        protected override int ShowSperrungProperty => 0;

        /// <summary>
        /// Gets the suffix string for this layer type.
        /// </summary>
        private string GetZusatz()
        {
            // The point-area layer is tested before the multipoint layer; if one layer type
            // derives from the other, swapping the checks would change the suffix.
            if (m_layer is AggregationAreaLayerForPoints)
            {
                return Elements_Resources.Flaeche;
            }

            if (m_layer is AggregationMultipointLayer)
            {
                return Elements_Resources.Symbol;
            }

            // Null means no suffix; ToString then leaves the text without parentheses.
            return null;
        }

        /// <summary>
        /// Returns a string representation of this layer element.
        /// </summary>
        public override string ToString()
        {
            // Without a layer or structure there is no way to look up the aggregate name, so the
            // base text is used.
            if (m_layer == null || m_layer.Structure == null)
            {
                return base.ToString();
            }

            string name = m_layer.Structure.GetAggregateName(Key);

            // Fallback when no aggregate name exists, e.g. "Element 7".
            string text = $"{Elements_Resources.Element} {Key}";
            if (!string.IsNullOrEmpty(name))
            {
                // A name equal to the bare key adds nothing, so the entity name with article
                // replaces it, e.g. key 7 gives the entity name followed by 7.
                if (name == Key.ToString())
                {
                    text = $"{m_layer.GetEntityName(EntityNameArgs.ForSingularWithArticle)} {Key}";
                }
                else
                {
                    string baseName = $"{m_layer.GetEntityName(EntityNameArgs.ForSingularWithArticle)} {Key}";
                    // Avoids showing the same text twice when the stored name already equals the
                    // generated label.
                    if (baseName == name)
                    {
                        text = baseName;
                    }
                    else
                    {
                        // Example: entity label plus key 7 and name Nord gives the label, then 7,
                        // then "Nord" in quotes.
                        text = $"{baseName} \"{name}\"";
                    }
                }
            }

            // GetZusatz is called twice but only type checks are involved, so both calls return
            // the same suffix.
            if (!string.IsNullOrEmpty(GetZusatz()))
            {
                text = $"{text} ({GetZusatz()})";
            }

            return text;
        }

        #endregion methods

        #region Properties

        /// <summary>
        /// Gets the aggregation structure for this layer.
        /// </summary>
        public AggregationStructure Structure => AggregationLayer.Structure;

        /// <summary>
        /// Gets the aggregation base layer (strongly typed version of Layer).
        /// </summary>
        /// <remarks>
        /// Returns an AggregationBaseLayer to provide access to the specific layer type.
        /// </remarks>
        public AggregationBaseLayer AggregationLayer => m_layer;

        /// <summary>
        /// Gets the layer associated with this element.
        /// </summary>
        /// <remarks>
        /// Returns the underlying aggregation base layer.
        /// </remarks>
        public override ILogicalLayer Layer => m_layer;

        #endregion Properties

        #region Geometry

        /// <summary>
        /// Gets the bounds of this element's geometry.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Delegates to the layer's GetAreaBounds method to compute the
        /// bounding box for this element based on its geometry.
        /// </para>
        /// </remarks>
        protected override RectangleF InternalGetGeometryBounds()
        {
            // Bounds come from the layer by key, so they follow the layer's current geometry
            // rather than a copy cached in the element.
            return m_layer.GetAreaBounds(Key);
        }

        /// <summary>
        /// Gets a representative point for this element.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Delegates to the layer's GetAreaRepresentativePoint method
        /// to compute a representative point within this element's geometry.
        /// </para>
        /// </remarks>
        public override PointF RepresentativePoint => m_layer.GetAreaRepresentativePoint(Key);

        /// <summary>
        /// Gets the shape (geometry) of this element.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Delegates to the layer's GetAreaShape method to retrieve
        /// the geometry shape for this element and returns a copy of it.
        /// </para>
        /// </remarks>
        public override PolyPolygonF Shape => m_layer.GetAreaShape(Key).CloneTyped();

        /// <summary>
        /// Null when the element has no layer, so callers must accept a missing style.
        /// </summary>
        IStyle IHasStyle.GetStyle()
        {
            return m_layer?.GetStyleForElement();
        }

        #endregion Geometry
    }
}

/*
 * A text layer whose labels belong to lines. It reports one-dimensional features and adds linear
 * alignment to its base's styling capabilities. Its geometry layer is a PolylineLayer of the same
 * family found among the neighbouring layers. GetLineWidth reads the pen width of the first linear
 * style that layer gives for a feature at the current map scale, and a point tree is emptied at
 * the start of every drawing pass.
 */
using System.Diagnostics;
using System.Linq;

using BriveVik.Common.PropertyGrid;
using BriveVik.Geometry;
using BriveVik.Maps.Layout.Placement;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.StyleSet;
using OGRWrapper = BriveVik.OGRWrapper;
using PointF = BriveVik.Drawing.PointF;

namespace BriveVik.Maps.Providers.SHP.Layer.SpecialTextual
{
    [DefaultResourceClass(typeof(Layer_Resources))]
    [DebuggerDisplay("ToString={ToString()}, Type={GetType().FullName}")]
    public class TextLayerForPolylines
    : TextLayer
    , ICompoundContextDependent
    {
        /// <summary>
        /// Pairs a point with a label text; X and Y read and write through to the fpt struct field.
        /// </summary>
        private class _LabelledPoint : IPointF
        {
            public PointF fpt;
            public float X { get { return fpt.X; } set { fpt.X = value; } }
            public float Y { get { return fpt.Y; } set { fpt.Y = value; } }

            #region String Label { get; set; }

            private string m_label;
            public string Label { get { return m_label; } set { m_label = value; } }

            #endregion
        }

        #region PolylineLayer m_pls;
        
        private PolylineLayer m_polylineLayer;
        /// <summary>
        /// Uses empty initialization data.
        /// </summary>
        public TextLayerForPolylines() :
            this(InitializationData.Empty)
        {}

        #endregion PolylineLayer m_pls;

        public TextLayerForPolylines(InitializationData initializationData)
        : base( initializationData )
        {}

        protected override void OnShapeFileChanged()
        {
            base.OnShapeFileChanged();
        }

        protected override GeometricDimension InternalGetFeatureDimension()
        {
            return GeometricDimension._1D;
        }

        protected override LayerStylingCapabilities InternalGetLayerStylingCapabilities()
        {
            LayerStylingCapabilities capabilities = base.InternalGetLayerStylingCapabilities();
            capabilities |= LayerStylingCapabilities.SupportsLinearAlignment;
            return capabilities;
        }


        #region Hauptfunktionen - Beginn/Ende

        protected override void BeginDraw()
        {
            base.BeginDraw();
            // The point tree is emptied at the start of each pass, so points from the previous
            // pass do not carry over.
            m_pointsSet.Clear();
        }
        protected override void EndDraw()
        {
            base.EndDraw();
        }

        #endregion Hauptfunktionen - Beginn/Ende

        #region Hauptfunktionen - einzelne Label bzw. Labelpositionskandidaten (Labelpoints)

        private float GetLineWidth(OGRWrapper.FeatureInfos fi, IStylingContext displayContext)
        {
            // Without a matching polyline layer the width is 0, as it is when the first linear
            // style has no pen.
            if( this.PolylineLayer == null )
                return 0;

            double mapScale = displayContext.GetMapScale();
            // Only the first ILinearStyle among the layer's styles for this feature at the map
            // scale counts.
            var lineStyle = this.PolylineLayer
                .GetStyles( mapScale, fi )
                .OfType<ILinearStyle>()
                .FirstOrDefault();

            return lineStyle != null && lineStyle.Pen != null 
                ? lineStyle.Pen.Width 
                : 0;
        }

        #endregion Hauptfunktionen - einzelne Label bzw. Labelpositionskandidaten (Labelpoints)


        #region Absatz - Ermittlung interessanter Winkel/Punkte

        private IndexedCache<float> m_anglesCache = new IndexedCache<float>();
        private IndexedCache<bool> m_lastTimePainted = new IndexedCache<bool>();
        private M2DTree m_pointsSet = new M2DTree();


        #endregion Absatz - Ermittlung interessanter Winkel/Punkte

        #region Nachbarlayer

        protected override void OnLayersNearbyChanged()
        {
            // The reference is cleared first so a layer that has left the neighbourhood is not
            // kept. If several PolylineLayers share the FamilyID, the last one in LayersNearby
            // wins.
            m_polylineLayer = null;
	        base.OnLayersNearbyChanged ();
	
            if( LayersNearby != null )
            {
                foreach( ILogicalLayer ll in LayersNearby )
                {
                    if( ll is PolylineLayer && ll.FamilyID == this.FamilyID )
                    {
                        m_polylineLayer = (PolylineLayer)ll;
                    }
                }
            }
        }

        /// <summary>
        /// Liefert den Layer, aus dem die Geometrie der einzelnen Labels stammt.
        /// Das können benachbarter Layer sein.
        /// </summary>
        protected PolylineLayer PolylineLayer
        {
            get
            {
                return m_polylineLayer;
            }
        }
        /// <summary>
        /// Null when no neighbouring polyline layer of the same family was found.
        /// </summary>
        protected override ShpLogicalLayer InternalGetGeometryLayer()
        {
            return PolylineLayer;
        }


        #endregion Nachbarlayer
    }
}

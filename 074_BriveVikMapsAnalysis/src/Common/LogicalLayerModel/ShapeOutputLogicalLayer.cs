/*
 * Exposes the output objects of an IShapeOutputAnalysis as a map layer whose elements can be
 * drawn, picked, masked, serialized and reprojected. No geometry is stored here: each element is
 * fetched from the analysis by index, using the current ProjectionSettings, whenever it is needed.
 * Only derived data is kept, namely lazily computed bounds, a point-based visibility cache for
 * mask checks, and per-object label anchor overrides. Draw clips to the optional mask, culls
 * elements, paints each one with display settings from the analysis and then draws its label
 * outside the mask clip. Bounds are reset by binding and reprojection; the visibility cache is
 * dropped when the mask, the masked mode or temporary objects change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common;
using BriveVik.Common.Collections;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.EventHandlers;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Common.Graphics.Transformation;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Analysis.Common.LogicalLayerModel.Internal;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Collections;
using BriveVik.Maps.Providers.Data;
using BriveVik.Maps.Providers.Geometry;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.Masks.VisibilityCache;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Projection;
using BriveVik.WindowlessComponents;

using BriveVik.Classify;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Analysis.Common.LogicalLayerModel
{
    [DebugSkipKeyEqualityCheckAttribute]
    [SuppressMessage( "Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling" )]
    class ShapeOutputLogicalLayer : 
        IShapeOutputLogicalLayer,
        ILogicalLayer,
        IGeographicStructure,
        IRectBound,
        IXmlSerializable,
        ICloneable,
        ISimpleMaskable,
        IPickSupport,
        IDisposable,
        ISelectionAreaPainter,
        ISelectionAreaBoundaryPainter,
        IListSource,
        IPhysicalKey,
        IServiceProviderSite,
        IMaskProvider,
        IGeoProjectionSupport,
        ISupportsReleaseTemporaryObjects,
        IGeometricDimensionProvider
    {
        /// <summary>
        /// Created on first access through Elements and cleared again by Dispose.
        /// </summary>
        private ShapeOutputElements _elements;
        private SpatialReference _spatialReference;
        /// <summary>
        /// Null means either not yet computed or no element had geometry; in the second case
        /// ParentPlacement recomputes on every call.
        /// </summary>
        private RectangleF? _bounds;
        /// <summary>
        /// Keyed by the analysis object ID as a string; holds only anchors that differ from
        /// AnchorStylesExt.Default.
        /// </summary>
        private Dictionary<string, AnchorStylesExt> m_changedLabelAnchors;
        private IMask _mask;
        /// <summary>
        /// Masked mode seen at the last mask check; null until the first check, so that first check
        /// always clears the cache.
        /// </summary>
        private ElementMaskedModes? _lastElementMaskedMode;

        // ## Construction
        static ShapeOutputLogicalLayer() {
            // Runs once per type, before any instance is created, so the property-spec description
            // provider is in place for every instance.
            LtPropertySpecTypeDescriptionProvider.Register( typeof(ShapeOutputLogicalLayer) );
        }

        /// <summary>
        /// Replaced with a null value on every invalidation; the VisibilityCache property then
        /// rebuilds it with a capacity based on the element count.
        /// </summary>
        private PointBasedVisibilityCache m_visCache = new PointBasedVisibilityCache();

        public ShapeOutputLogicalLayer() {
        }

        /// <summary>
        /// Only this constructor assigns a fresh UniqueID; the parameterless one relies on ReadXml
        /// and BindVirtualGeoElementAnalysis to supply the ID and the analysis.
        /// </summary>
        public ShapeOutputLogicalLayer( IShapeOutputAnalysis virtualGeoElementAnalysis ) {
            VirtualGeoElementAnalysis = virtualGeoElementAnalysis;
            UniqueID = Guid.NewGuid();
        }

        public IShapeOutputAnalysis VirtualGeoElementAnalysis {
            get;
            private set;
        }

        /// <summary>
        /// Intented only to call once, if the analysis is too late known (e.g. at deserialization time).
        /// </summary>
        internal void BindVirtualGeoElementAnalysis( IShapeOutputAnalysis analysis ) {
            // Binding the same analysis again is a no-op, while binding a different one after an
            // analysis is set throws, so the layer can never switch analyses.
            if ( VirtualGeoElementAnalysis == analysis ) {
                return;
            }
            if ( VirtualGeoElementAnalysis != null ) {
                throw new InvalidOperationException( "BindVirtualGeoElementAnalysis darf nur zum erstmaligen Setzen der Analyse verwendet werden." );
            }

            VirtualGeoElementAnalysis = analysis;
            // Bounds and cached visibilities were derived from the previous, empty element set and
            // must be rebuilt from the new analysis.
            m_visCache = null;
            InvalidateBounds();
        }

        /// <summary>
        /// Lazily yields elements in index order and skips null results, so positions in this
        /// sequence need not match analysis indexes; ObjectCount is re-read on each loop step.
        /// </summary>
        private IEnumerable<IShapeOutputElement> GeoElements {
            get {
                if ( VirtualGeoElementAnalysis == null ) {
                    yield break;
                }
                for ( int i = 0; i < VirtualGeoElementAnalysis.ObjectCount; i++ ) {
                    IShapeOutputElement elem = VirtualGeoElementAnalysis.GetShapeOutputElement( i, ProjectionSettings );
                    if ( elem == null ) {
                        continue;
                    }
                    yield return elem;
                }
            }
        }

        /// <summary>
        /// Unlike GeoElements this keeps null entries, so retVal[i] always corresponds to analysis
        /// index i; Draw, Pick and DrawSelection depend on that alignment.
        /// </summary>
        private IShapeOutputElement[] GeoElementsArray {
            get {
                if ( VirtualGeoElementAnalysis == null ) {
                    return new IShapeOutputElement[ 0 ];
                }
                IShapeOutputElement[] retVal = new IShapeOutputElement[ VirtualGeoElementAnalysis.ObjectCount ];
                for ( int i = 0; i < VirtualGeoElementAnalysis.ObjectCount; i++ ) {
                    retVal[ i ] = VirtualGeoElementAnalysis.GetShapeOutputElement( i, ProjectionSettings );
                }
                return retVal;
            }
        }

        /// <summary>
        /// Calls GetBounds on every element, so enumerating this can be costly for large analyses.
        /// </summary>
        private IEnumerable<IShapeOutputElement> GeoElementsWithGeometry {
            get {
                return GeoElements.Where( _elem => ( _elem.GetBounds() != RectangleF.Empty ) );
            }
        }

        public event InvalidationHandler Invalidated;

        /// <summary>
        /// Passes ParentPlacement as the invalid area, which can trigger a full bounds calculation
        /// when the bounds are not cached.
        /// </summary>
        internal void InvalidateLayer() {
            if ( Invalidated != null ) {
                Invalidated( this, new InvalidationEventArgs( ParentPlacement ) );
            }
        }

        public event ComponentPropertyChangedEventHandler ComponentPropertyChanged;

        internal void RaiseComponentPropertyChanged( string property, object oldVal, object newVal ) {
            if ( ComponentPropertyChanged != null ) {
                ComponentPropertyChanged( this, property, oldVal, newVal );
            }
        }

        public event ComponentPropertyChangedEventHandler ChildComponentPropertyChanged;
        /// <summary>
        /// The element is looked up through Elements by index cast to uint, and it, not the layer,
        /// becomes the sender of the event; nothing is raised if the lookup yields null.
        /// </summary>
        internal void RaiseElementComponentPropertyChanged( int index, string property, object oldVal, object newVal ) {
            ILayerElement elem = Elements[ ( uint )index ];
            if( elem != null ) {
                if( ChildComponentPropertyChanged != null ) {
                    ChildComponentPropertyChanged( elem, property, oldVal, newVal );
                }
            }
        }

        public bool UseZoomdependentDetails { get; set; }

        public Type ElementType {
            get {
                return typeof ( ShapeOutputElement );
            }
        }

        public Guid UniqueID { get; private set; }

        public Guid FamilyID { get; set; }

        public int PreferredZOrderBlock { get; set; }


        // ## ILogicalLayer Member

        public ILayerElements Elements {
            get {
                if ( _elements == null ) {
                    _elements = new ShapeOutputElements( this );
                }
                return _elements;
            }
        }

        public IPhysicalLayer PhysicalLayer {
            get {
                return null;
            }
        }


        /// <summary>
        /// Derives the key type from the ID of object 0; string is used when there is no analysis,
        /// no object, or a null ID.
        /// </summary>
        public Type KeyType {
            get {
                if ( ( ( ( IIndexedOutputObjectsAnalysis )VirtualGeoElementAnalysis )?.ObjectCount ?? 0 ) == 0 ) {
                    return typeof ( string );
                }
                object o = ( ( IIndexedOutputObjectsAnalysis )VirtualGeoElementAnalysis )?.ObjectID( 0 );
                return o?.GetType() ?? typeof ( string );
            }
        }

        public string GetEntityName( EntityNameArgs args ) {
            return "Element";
        }


        public SpatialReference ProjectionSettings {
            get {
                return _spatialReference;
            }
            set {
                _spatialReference = value;
            }
        }

        private void InvalidateBounds() {
            _bounds = null;
        }

        /// <summary>
        /// Prefers the element's heuristic maximum bounds, which are presumably cheaper, and falls
        /// back to exact bounds when the element has none or they are empty.
        /// </summary>
        private static RectangleF GetBoundsQuick( IShapeOutputElement geoElem ) {
            ISupportsHeuristicBounds hb = geoElem as ISupportsHeuristicBounds;
            if ( hb == null ) {
                return geoElem.GetBounds();
            }
            RectangleF r = hb.GetHeuristicMaxBounds();
            if ( r.IsEmpty ) {
                return geoElem.GetBounds();
            }
            return r;
        }
        
        /// <summary>
        /// Starts from the EmptyGstv sentinel and inserts each element's quick bounds; _bounds is
        /// set only if the sentinel changed, so a layer without geometry keeps null.
        /// </summary>
        private void CalcBounds() {
            InvalidateBounds();
            if ( VirtualGeoElementAnalysis == null ) {
                return;
            }
            RectangleF rect = RectangleF.EmptyGstv;

            foreach( IShapeOutputElement geoElem in GeoElementsWithGeometry ) {
                rect.Insert( GetBoundsQuick( geoElem ) );
            }

            if( rect != RectangleF.EmptyGstv ) {
                _bounds = rect;
            }
        }

        /// <summary>
        /// Lazy: the first read after any invalidation walks all elements; an empty rectangle is
        /// returned when no element has geometry.
        /// </summary>
        public RectangleF ParentPlacement {
            get {
                if ( !_bounds.HasValue ) {
                    CalcBounds();
                }
                if ( !_bounds.HasValue ) {
                    return RectangleF.Empty;
                }
                return _bounds.Value;
            }
        }

        /// <summary>
        /// Unlike CalcBounds this uses exact bounds and includes only elements that pass the mask
        /// check; it always recomputes and never touches _bounds.
        /// </summary>
        internal RectangleF GetVisibleElementsBounds() {
            if( VirtualGeoElementAnalysis == null ) {
                return RectangleF.Empty;
            }

            RectangleF retVal = RectangleF.EmptyGstv;

            foreach( IShapeOutputElement geoElem in GeoElementsWithGeometry ) {
                if( IsElementInMask( geoElem ) ) {
                    retVal.Insert( geoElem.GetBounds() );
                }
            }
            if( retVal != RectangleF.EmptyGstv ) {
                return retVal;
            }
            return RectangleF.Empty;
        }

        /// <summary>
        /// Masked-out elements are always invisible; otherwise only heuristic bounds are tested
        /// against the visible area, so elements without them are never culled here.
        /// </summary>
        private bool IsInvisible( IShapeOutputElement elem, RectangleF visibleArea ) {
            if ( !IsElementInMask( elem ) ) {
                return true;
            }

            ISupportsHeuristicBounds hb = elem as ISupportsHeuristicBounds;
            if ( hb == null ) {
                return false;
            }
            RectangleF r = hb.GetHeuristicMaxBounds();
            if ( r.IsEmpty ) {
                return false;
            }

            bool isInvisible = !r.IntersectsWith( visibleArea );
            return isInvisible;
        }

        /// <summary>
        /// Virtual so derived layers can change per-element styling; a null result makes Draw skip
        /// that element.
        /// </summary>
        protected virtual IShapeOutputDisplaySettings GetDisplaySettings( VirtualGeoElementPaintArgs args ) {
            return VirtualGeoElementAnalysis.GetDisplaySettings( args );
        }

        /// <summary>
        /// Draws all elements in index order inside an optional mask clip, then draws each
        /// element's label with the clip that was active before the mask.
        /// </summary>
        public void Draw( DrawArgs dh ) {
            IGraphics g = dh?.Graphics;
            if ( g == null ) {
                return;
            }

            TraceHelper.Assert( ProjectionSettings != null );
            // Fetched once so index i matches the analysis object index used for display settings,
            // labels and logical mask containment.
            IShapeOutputElement[] elems = GeoElementsArray;
            RectangleF visibleArea = g.ClipBounds;

            bool hasLabels = CouldHaveLabels();
            // Captured before ApplyMask so labels can be drawn without the mask; maskRegion below
            // is captured after it so it can be reinstated.
            IRegion clipOld = g.Clip;

            GraphicsState maskGS = ApplyMask( g );
            IRegion maskRegion = g.Clip;

            for ( int i = 0; i < elems.Length; i++ ) {
                IShapeOutputElement geoElem = elems[ i ];
                if (geoElem == null || IsInvisible( geoElem , visibleArea )
                    ) {
                    continue;
                }

                VirtualGeoElementPaintArgs args = new VirtualGeoElementPaintArgs( i, g, DrawObjectAspects.DrawAll );
                IShapeOutputDisplaySettings displaySettings = GetDisplaySettings( args );
                // A null display-settings result skips only this element; later elements are still
                // painted and the mask saved by ApplyMask is restored at the end.
                if ( displaySettings == null ) {
                    continue;
                }

                GraphicsState gsMaskScope = null;
                // Elements that belong to this layer's own logical mask are drawn without mask
                // clipping; TempRemoveMask returns null when no mask was applied, so then nothing
                // is restored.
                if ( ShapeOutputLogicalLayerMask.IsLogicalContained( this, i ) ) {
                    gsMaskScope = TempRemoveMask( g, maskGS );
                }

                geoElem.Draw( g, displaySettings );

                if ( gsMaskScope != null ) {
                    TempRestoreMask( g, gsMaskScope );
                }
                // Labels may extend beyond the mask, so the pre-mask clip is set for the label and
                // the mask region is put back before the next element.
                if ( hasLabels ) {
                    g.Clip = clipOld;
                    DrawLabel( dh, i, geoElem );
                    g.Clip = maskRegion;
                }
            }
            // Undoes ApplyMask; a null state means no mask was applied and nothing is restored.
            RemoveMask( g, maskGS );
        }

        /// <summary>
        /// Returns the state saved before clipping, or null when there is no mask polygon or the
        /// analysis does not request clipping; callers hand the result to RemoveMask, which ignores
        /// null.
        /// </summary>
        private GraphicsState ApplyMask( IGraphics g ) {
            if ( Mask?.Mask == null ) {
                return null;
            }
            if ( !ClipAtMask ) {
                return null;
            }
            GraphicsState gs = g.Save();
            PolygonClippingOps.IntersectClip( g, Mask.Mask );
            return gs;
        }

        private void RemoveMask( IGraphics g, GraphicsState gs ) {
            if ( gs != null ) {
                g.Restore( gs );
            }
        }

        /// <summary>
        /// Saves the current masked state first, then restores the pre-mask state gs;
        /// TempRestoreMask later restores the saved masked state.
        /// </summary>
        private GraphicsState TempRemoveMask( IGraphics g, GraphicsState gs ) {
            if ( gs == null ) {
                return null;
            }
            GraphicsState retVal = g.Save();
            RemoveMask( g, gs );
            return retVal;
        }

        private void TempRestoreMask( IGraphics g, GraphicsState gs ) {
            if ( gs != null ) {
                g.Restore( gs );
            }
        }

        /// <summary>
        /// Builds a transform that translates to fpt, scales uniformly by fScale and is then
        /// mirrored about the origin through Mirroring.GetMirrored.
        /// </summary>
        protected Matrix GetDrawObjectMatrix( float fScale, PointF fpt ) {
            Matrix matrix = new Matrix();
            matrix.Translate( fpt.X, fpt.Y );
            matrix.Scale( fScale, fScale );
            matrix = Mirroring.GetMirrored( matrix, new PointF( 0, 0 ) );
            return matrix;
        }

        /// <summary>
        /// Labels are assumed possible unless the analysis provides performance hints and reports
        /// that it does not draw labels.
        /// </summary>
        private bool CouldHaveLabels() {
            ILayerBoundPointAnalysisPerformanceHints aHints = VirtualGeoElementAnalysis as ILayerBoundPointAnalysisPerformanceHints;
            bool retVal = aHints == null
             || aHints.DrawsLabels;
            return retVal;
        }

        /// <summary>
        /// Draws one label in a coordinate space centered on the element, with one unit per display
        /// unit; the graphics state is restored in finally even if the analysis throws.
        /// </summary>
        private void DrawLabel( DrawArgs drawArgs, int i, IShapeOutputElement geoElem ) {
            if ( geoElem == null ) {
                return;
            }
            
            IMetric metric = ServiceProvider.GetRequiredService<IMetric>();
            if ( metric == null ) {
                TraceHelper.Assert( false );
                return;
            }
            IGraphics graphics = drawArgs.Graphics;



            // World units per display unit, used as the scale so label sizes stay constant on
            // screen.
            float fScale = metric.WorldPerUnit( MetricUnit.DisplayUnit );
            RectangleF r = geoElem.GetBounds();
            // Elements whose bounds have no positive width and height get no label.
            if ( r.Width <= 0 || r.Height <= 0 ) {
                return;
            }

            GraphicsState gs = graphics.Save();
            try {
                Matrix m = GetDrawObjectMatrix( fScale, r.GetCenter() );
                Matrix mInv = m.Inverted();
                graphics.MultiplyTransform( m, MatrixOrder.Prepend );
                // Element bounds expressed in the label coordinate space, which is the space the
                // prepended transform maps back to world coordinates.
                RectangleF rUntransformed = r.TransformRect( mInv );

                VirtualGeoElementAnalysis.DrawLabel( new DrawAnalysisLabelArgs(
                    i,
                    drawArgs.Graphics,
                    drawArgs.StylingContext,
                    null,
                    rUntransformed,
                    0,
                    GetLabellingAnchor( i ),
                    SignatureScaleAdaption
                ) );
            }
            finally {
                graphics.Restore( gs );
            }
        }

        /// <summary>
        /// Overrides apply only when the analysis has persistent object IDs; otherwise, or when no
        /// override is stored for the ID string, Default is returned.
        /// </summary>
        internal AnchorStylesExt GetLabellingAnchor( int idx ) {
            object id = ( ( IIndexedOutputObjectsAnalysis )VirtualGeoElementAnalysis ).ObjectID( idx );
            AnchorStylesExt retVal;
            if( ( id != null )
             && ( ( IIndexedOutputObjectsAnalysis )VirtualGeoElementAnalysis ).HasPersistentObjectIDs
             && ( m_changedLabelAnchors != null )
             && ( m_changedLabelAnchors.TryGetValue( id.ToString(), out retVal ) )
            ) {
                return retVal;
            }
            return AnchorStylesExt.Default;
        }
        
        /// <summary>
        /// Ignored without a non-null persistent ID; setting Default removes the entry, so the
        /// dictionary only ever holds real overrides.
        /// </summary>
        internal void SetLabellingAnchor( int idx, AnchorStylesExt aExt ) {
            object id = ( ( IIndexedOutputObjectsAnalysis )VirtualGeoElementAnalysis ).ObjectID( idx );
            if( ( id == null )
             || !( ( IIndexedOutputObjectsAnalysis )VirtualGeoElementAnalysis ).HasPersistentObjectIDs
            ) {
                return;
            }
            
            if( m_changedLabelAnchors == null ) {
                m_changedLabelAnchors = new Dictionary< string, AnchorStylesExt >();
            }
            if( aExt != AnchorStylesExt.Default ) {
                m_changedLabelAnchors[ id.ToString() ] = aExt;
            }
            else {
                m_changedLabelAnchors.Remove( id.ToString() );
            }
        }

        public XmlSchema GetSchema() {
            return null;
        }

        /// <summary>
        /// Current property values serve as defaults for missing attributes; Bounds is applied
        /// through a delayed callback, and the analysis itself is not read here but bound later.
        /// </summary>
        public void ReadXml( XmlReader reader ) {
            LTXmlReaderHelper helper = new LTXmlReaderHelper( reader );
            UniqueID = helper.GetAttribute( "UniqueID", UniqueID );
            FamilyID = helper.GetAttribute( "FamilyID", FamilyID );
            PreferredZOrderBlock = helper.GetAttribute( "PreferredZOrderBlock", PreferredZOrderBlock );
            helper.ReadDelayed( "Bounds", delegate( RectangleF val ) { _bounds = val; return; } );
            ProjectionSettings = helper.ReadSpatialReference( "ProjectionSettings" );
            helper.ReadElements( null );
        }

        /// <summary>
        /// Bounds are written only if they are cached at this moment, so a layer read back may have
        /// to recompute them.
        /// </summary>
        public void WriteXml( XmlWriter writer ) {
            LTXmlWriterHelper helper = new LTXmlWriterHelper( writer );
            helper.WriteAttributeString( "UniqueID", UniqueID );
            helper.WriteAttributeString( "FamilyID", FamilyID );
            helper.WriteAttributeString( "PreferredZOrderBlock", PreferredZOrderBlock );
            helper.WriteSpatialReference( "ProjectionSettings", ProjectionSettings );
            if ( _bounds.HasValue ) {
                helper.Write( "Bounds", _bounds.Value );
            }
        }

        /// <summary>
        /// The clone shares the analysis, gets a deep copy of the projection and a new UniqueID
        /// from the constructor; FamilyID, mask, anchors and cached data are not copied.
        /// </summary>
        public object Clone() {
            ShapeOutputLogicalLayer retVal = new ShapeOutputLogicalLayer( VirtualGeoElementAnalysis );
            retVal.ProjectionSettings = ProjectionSettings.CloneTyped();
            return retVal;
        }

        /// <summary>
        /// Setting the same mask instance again is a no-op; any other change discards cached
        /// visibilities, because they are valid only for one mask.
        /// </summary>
        public IMask Mask {
            get {
                return _mask;
            }
            set {
                if ( _mask == value ) {
                    return;
                }
                _mask = value;
                InvalidateVisibilityCache();
            }
        }

        /// <summary>
        /// Mask clipping is taken from the analysis mask behaviour and is false when either is
        /// missing.
        /// </summary>
        public bool ClipAtMask {
            get {
                bool? retVal = VirtualGeoElementAnalysis?.GetMaskBehaviour()?.ClipAtMask;
                return retVal ?? default;
            }
        }

        /// <summary>
        /// Falls back to the enum's default value when there is no analysis or no mask behaviour.
        /// </summary>
        public ElementMaskedModes ElementMaskedMode {
            get {
                ElementMaskedModes? retVal = VirtualGeoElementAnalysis?.GetMaskBehaviour()?.ElementMaskedMode;
                return retVal ?? default;
            }
        }

        /// <summary>
        /// Returns the elements at the pick point as ShapeOutputElement wrappers that carry
        /// analysis indexes, honouring the mask both as a clip and per element.
        /// </summary>
        public ILayerElements Pick( PickArgs pickArgs ) {
            TraceHelper.Assert( ProjectionSettings != null );
            ElementList retVal = new ElementList();

            bool treatAsUnhandled = true;
            // When the layer clips at its mask, a point outside the mask cannot hit anything, so
            // the search stops before any element is examined.
            if( ClipAtMask ) {
                if( Mask?.Mask != null ) {
                    if( !MaskedElementVisibility.IsVisible( Mask, pickArgs.Point ) ) {
                        return retVal; // element is masked out
                    }
                }
            }

            ISupportsElementsAt aElemsAt = VirtualGeoElementAnalysis as ISupportsElementsAt;

            if ( treatAsUnhandled
              && ( aElemsAt != null )
            ) {
                // A null result means the analysis does not handle this query, so the linear scan
                // below runs instead.
                var idxs = aElemsAt.GetShapeOutputElementsAt( new GeoCoordinate( pickArgs.Point, ProjectionSettings ) ); // returns null if not handled.
                if ( idxs != null ) {
                    IShapeOutputElement[] elems = null;
                    // The mask check needs element objects, so the full array is fetched only when
                    // a mask object is set.
                    if ( Mask != null ) {
                        // need GeoElementsArray
                        elems = GeoElementsArray;
                    }
                    foreach ( int i in idxs ) {
                        if( elems != null ) {
                            if ( !IsElementInMask( elems[ i ] ) ) {
                                continue;
                            }
                        }
                        retVal.Add( new ShapeOutputElement( this, ( uint )i ) );
                    }
                    treatAsUnhandled = false;
                }
            }

            // Linear fallback that touches every element; the cheap bounds test runs before the
            // exact Contains, and the mask check, which may need a shape intersection, runs last.
            if ( treatAsUnhandled ) {
                // Dieser Code tut u.U. evt. lange dauern. 
                IShapeOutputElement[] elems = GeoElementsArray;
                for( int i = 0; i < elems.Length; i++ ) {
                    IShapeOutputElement geoElem = elems[ i ];
                    if( ( geoElem != null )
                     && ( GetBoundsQuick(geoElem).Contains( pickArgs.Point ) )
                     && ( geoElem.Contains( pickArgs.Point ) )
                     && ( IsElementInMask( geoElem ) )
                    ) {
                        retVal.Add( new ShapeOutputElement( this, ( uint )i ) );
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Only drops the element collection; the analysis, the mask and the caches stay
        /// referenced.
        /// </summary>
        public void Dispose() {
            _elements = null;
        }

        #region Element und Masking
        /// <summary>
        /// Uncached mask test. UseElementCenter checks only the element center; UseShape first
        /// compares bounding boxes and then tests polygon contact, and a null polygon or a null
        /// mask polygon counts as outside. Any other mode returns false.
        /// </summary>
        protected bool CalcIsElementInMask(IShapeOutputElement elem)
        {
            if (Mask == null) {
                return true;
            }

            bool retVal = false;

            if( ElementMaskedMode == ElementMaskedModes.UseElementCenter ) {
                var pt = elem.GetCenter();
                retVal = MaskedElementVisibility.IsVisible( Mask, pt );
            }
            else if( ElementMaskedMode == ElementMaskedModes.UseShape ) {
                var bounds = IShapeOutputElementExtensions.GetBoundsQuick( elem );
                if ( Mask.Mask != null ) {
                    if( Mask.Mask.BoundingBox.IntersectsWith( bounds ) ) {
                        var poly = elem.ToPolyPolygonF();
                        retVal = poly?.Touches( Mask.Mask ) == true;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Cached mask test: the result is stored under the element's center point, so elements
        /// sharing a center share one result until the cache is invalidated.
        /// </summary>
        internal bool IsElementInMask(IShapeOutputElement geoElem)
        {
            var mask = Mask?.Mask;
            if ( mask == null ) {
                return true;
            }

            // Must run before reading the cache, because entries computed under another masked
            // mode are no longer valid.
            InvalidateVisibilityCacheIfMaskedModeChanged();

            var cache = VisibilityCache;
            TraceHelper.Assert( cache != null );
            // Without a cache the element counts as visible rather than being recomputed.
            if ( cache == null ) {
                return true;
            }

            PointF pt = geoElem.GetCenter();
            VisibilityState v = cache.GetVisibility( pt );
            if ( v != VisibilityState.Unknown ) {
                return ( v == VisibilityState.Visible );
            }

            bool isInMask = CalcIsElementInMask(geoElem);

            cache.SetVisibility( pt, isInMask ? VisibilityState.Visible : VisibilityState.Invisible );
            return isInMask;
        }



        /// <summary>
        /// Rebuilt lazily after each invalidation with a capacity of at least 50, or of the element
        /// count when that is larger.
        /// </summary>
        internal PointBasedVisibilityCache VisibilityCache {
            get {
                if( m_visCache == null ) {
                    m_visCache = new PointBasedVisibilityCache( Math.Max( (int)Elements.Count, 50 ) );
                }
                return m_visCache;
            }
        }
        private void InvalidateVisibilityCache() {
            m_visCache = null;
        }
        /// <summary>
        /// The first call records the mode and clears the cache; later calls clear it only when the
        /// analysis reports a different mode.
        /// </summary>
        private void InvalidateVisibilityCacheIfMaskedModeChanged() {
            // Hier intern nur zum Sparen der eigenen Abfrage NICHT _elements.LastMaskEvaluationChangeStamp.
            // Außen ist der Check immer gültig.
            if ( ( _lastElementMaskedMode != null )
             && ( _lastElementMaskedMode.Value == ElementMaskedMode ) 
            ) {
                return;
            }
            _lastElementMaskedMode = ElementMaskedMode;


            InvalidateVisibilityCache();
        }
        #endregion

        bool ISelectionAreaPainter.UseDrawSelection {
            get {
                return true;
            }
        }

        /// <summary>
        /// Repaints only the selected elements, found by testing each object ID against
        /// SelectedKeys, using the border and fill given in the arguments, inside the same mask
        /// clip as Draw.
        /// </summary>
        void ISelectionAreaPainter.DrawSelection( DrawSelectionArgs e ) {
            IShapeOutputElement[] elems = GeoElementsArray;
            ShapeOutputDisplaySettings settings = new ShapeOutputDisplaySettings();
            settings.Border = e.BorderStyle;
            settings.Fill = e.FillStyle;

            GraphicsState gs = ApplyMask( e.Graphics );

            for ( int i = 0; i < elems.Length; i++ ) {
                object id = ( ( IIndexedOutputObjectsAnalysis )VirtualGeoElementAnalysis ).ObjectID( i );
                if ( !e.SelectedKeys.Contains( id ) ) {
                    continue;
                }
                IShapeOutputElement geoElem = elems[ i ];
                if ( geoElem != null ) {
                    VirtualGeoElementPaintArgs args = new VirtualGeoElementPaintArgs( i, e.Graphics, DrawObjectAspects.DrawAll );
                    geoElem.Draw( e.Graphics, settings );
                }
            }
            RemoveMask( e.Graphics, gs );
        }

        bool ISelectionAreaBoundaryPainter.UseDrawSelectionAreaBoundary {
            get {
                return true;
            }
        }

        void ISelectionAreaBoundaryPainter.DrawSelectionAreaBoundary( DrawSelectionArgs e ) {
        }

        bool IListSource.ContainsListCollection {
            get {
                return false;
            }
        }

        /// <summary>
        /// Builds the list view through the shared factory, passing the layer in its
        /// IGeographicStructure role.
        /// </summary>
        IList IListSource.GetList() {
            return GeneralListFactory.Instance.CreateFor( ( IGeographicStructure )this, true );
        }

        string IPhysicalKey.GetPhysicalKey() {
            // The physical key comes from the bound analysis, so layers over the same analysis
            // report the same key.
            return PhysicalKeyHelper.DelegateTo( VirtualGeoElementAnalysis, true );
        }

        /// <summary>
        /// Shows the analysis caption; an empty string is returned when the analysis is not an
        /// ILTComponent, and the type name when reading Caption throws.
        /// </summary>
        public override string ToString() {
            ILTComponent c = VirtualGeoElementAnalysis as ILTComponent;
            if( c == null ) {
                return string.Empty;
            }

            try {
                return c.Caption;
            }
            catch {
                return base.ToString();
            }
        }

        public float SignatureScaleAdaption { get; set; }

        public IServiceProvider ServiceProvider { get; set; }

        // ## IMaskProvider
        public IMask GetMask( IEnumerable enumObjects ) {
            // Builds a mask from the given objects; Cast<object> requires a non-null sequence.
            ShapeOutputLogicalLayerMask retVal = ShapeOutputLogicalLayerMask.Create( this, enumObjects.Cast<object>() );
            return retVal;
        }

        bool IGeoProjectionSupport.SupportsProjecting {
            get {
                return true;
            }
        }

        /// <summary>
        /// Elements are fetched with ProjectionSettings on each access, so changing it is enough to
        /// reproject them; the bounds are reset and listeners are told to repaint.
        /// </summary>
        void IGeoProjectionSupport.ProjectTo( GeoProjectionArgs e ) {
            ProjectionSettings = e.Destination;

            InvalidateBounds();
            InvalidateLayer();
        }

        /// <summary>
        /// Dropping the visibility cache frees memory; it is rebuilt on the next mask check at the
        /// cost of recomputing visibilities.
        /// </summary>
        protected virtual void OnReleaseTemporaryObjects() {
            InvalidateVisibilityCache();
        }

        void ISupportsReleaseTemporaryObjects.CheckReleaseTemporaryObjects() {
            OnReleaseTemporaryObjects();
        }

        public GeometricDimension GetGeometricDimension() {
            return VirtualGeoElementAnalysis?.GetGeometricDimension() ?? default;
        }

        /// <summary>
        /// Converts a size in the given unit into output size through the styling context;
        /// displayContext must not be null.
        /// </summary>
        protected internal float ToLayerCoordinates( float value, Units unit, IStylingContext displayContext ) {
            return displayContext.ToOutputSize( value, unit );
        }
    }
}

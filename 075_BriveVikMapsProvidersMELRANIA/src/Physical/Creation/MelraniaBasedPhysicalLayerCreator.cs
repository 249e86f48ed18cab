/*
 * Fills one Ebene of the map creator's target Geographie from one logical layer. Create resolves a
 * mask into an element filter or a clip polygon, prepares projection and snapping, and gets the
 * Ebene from CreateEbene. It then dispatches by Ebene type to area, free-object or topographic
 * insertion, each with one path for Melrania source layers and one for generic ones. The area
 * paths add areas and their layout first, then border styles, then borders, then chain the borders
 * into areas and derive the outer border. Shared state lives in Projection, ClipMask,
 * ElementFilter and the map creator's ProjectionScaleTransform, which scales copied line widths.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.RegularExpressions;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.Interfaces.ProgressHelper;
using BriveVik.Common.Logging;
using BriveVik.Data.Aggregation;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Layout.ElementProperties;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.MapCreationSupport;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Creation;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Maps.Providers.MELRANIA.Element;
using BriveVik.Maps.Providers.MELRANIA.Layer;
using BriveVik.Maps.Providers.MELRANIA.Physical.Internal;
using BriveVik.Maps.Providers.MELRANIA.Properties;
using BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles;
using BriveVik.Projection;
using BriveVik.BrinoVik;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Providers.MELRANIA.Physical.Creation
{
	/// <summary>
	/// Creates one Ebene of the target geography from one logical layer. Through BaseAggregates it
	/// also receives base layers, and the first MelraniaAreaLayer among them can become the source
	/// of border styles.
	/// </summary>
	[DebuggerDisplay("LogicalLayer={LogicalLayer}, Type={GetType()}")]
    internal class MelraniaBasedPhysicalLayerCreator : BasePhysicalLayerCreator, IBaseAggregateDependent
    {

        /// <summary>
        /// Owning map creator. It supplies the target Geographie, the coordinate system,
        /// generalisation settings, style bags, layer properties and logging, and it holds the list
        /// of all layer creators. This class writes ProjectionScaleTransform back into it, so the
        /// value there reflects the layer most recently prepared.
        /// </summary>
        private MelraniaBasedPhysicalMapCreator m_mapCreator;
        IEnumerable<ILogicalLayer> m_baseLayers;
        /// <summary>
        /// Key length of the area ids in this creator's Ebene. It starts at 1 and is recomputed by
        /// OnLogicalLayerChanged from the element keys. For area targets CreateEbene overwrites it
        /// from the layer properties. DoInsertReference reads the value of the first layer creator.
        /// </summary>
        public ushort Schlüssellänge{get;set;}=1;
        /// <summary>
        /// Linienzerlegung starts true here but is recomputed as soon as a logical layer is set.
        /// Create replaces ExportBordertextPoints with the value from the layer properties.
        /// </summary>
        public MelraniaBasedPhysicalLayerCreator(MelraniaBasedPhysicalMapCreator mapCreator)
        {
            m_mapCreator = mapCreator;
            this.Linienzerlegung = true;
            ExportBordertextPoints = true;
        }

        /// <summary>
        /// Derived defaults follow the logical layer: key length from its keys, polygon splitting
        /// only for area layers, the layer itself as border-style source when it is a
        /// MelraniaAreaLayer (null otherwise), and the target type from CreationHelper.
        /// BaseLayerForBorderExport is overwritten here, so a choice made earlier by the
        /// BaseAggregates setter is lost when the logical layer changes afterwards.
        /// </summary>
        protected override void OnLogicalLayerChanged()
        {
            base.OnLogicalLayerChanged();
            this.Schlüssellänge=GetDefaultSchlüssellänge(LogicalLayer);
            this.Linienzerlegung=LogicalLayer is ILogicalAreaLayer;
            BaseLayerForBorderExport = LogicalLayer as MelraniaAreaLayer;
            Zieltyp = CreationHelper.GetDefaultZieltyp(LogicalLayer);
            
        }

        /// <summary>
        /// Sets Projection from the layer's own spatial reference to the map's coordinate system
        /// when ProjectionComparer finds them different, and then derives the line-width scale
        /// factor. A layer without its own spatial reference is treated as being in the map's
        /// system. When the two systems are equal, the current Projection is left as it is. The
        /// map's coordinate system must be set; otherwise InvalidOperationException is thrown.
        /// </summary>
        private void InitProjection()
        {
            SpatialReference sr = ((IGeographicStructure)this.LogicalLayer).ProjectionSettings;
            if (m_mapCreator.CoordinateSystem == null)
            {
                throw new InvalidOperationException();
            }
            if (sr == null)
            {
                sr = m_mapCreator.CoordinateSystem;
            }

            // A WGS84 ellipsoid with no datum only produces a warning; creation goes on.
            if (sr != null && sr["ellps"] == "WGS84" && sr["datum"] == null)
            {
                m_mapCreator.LogWarning(PointF.Empty, "Koordinatensystem einstellen", Physical_Creation_Resources.WarnExportCoordDatum);
            }

            if (!ProjectionComparer.Instance.Equals(sr, m_mapCreator.CoordinateSystem))
            {
                this.Projection = new BriveVik.Projection.Projection(sr, m_mapCreator.CoordinateSystem);
                sr = m_mapCreator.CoordinateSystem;

                CalcProjectionScaleTransform();
            }
        }

        private void InitSnapping()
        {
            base.Snapping = m_mapCreator.PointSnapper;
        }

        /// <summary>
        /// Builds the Ebene for LogicalLayer in the map creator's Geographie. The steps run in a
        /// fixed order: mask resolution, projection and snapping, Ebene creation, layer properties,
        /// type-specific insertion, then extent trimming and the finest-level update. Progress is
        /// reported throughout.
        /// </summary>
        public override void Create(IPhysicalMapCreator pmc, PhysicalMapCreationArgs e)
        {
            // Area border masks get no Ebene of their own, and CreateEbene would throw for them.
            // Other creators read their polylines through GetGebietsgrenzmasken.
            if (this.Zieltyp == EbenentypEx.Gebietsgrenzenmaske)
            {
                return;
            }
            // Area targets need numeric keys. The check runs before any progress starts or any
            // Ebene is created.
            if (!CanDoExport(LogicalLayer))
            {
                throw new InvalidOperationException(string.Format(Physical_Creation_Resources.ErrExportNonNumericKeys,this));
            }

            this.BeginProgress();


            if (m_mapCreator.Geographie == null)
            {
                throw new InvalidOperationException();
            }
            // The scale factor lives on the shared map creator, so it is reset to 1 for every
            // layer. InitProjection raises it again only when this layer is reprojected with more
            // than a translation.
            m_mapCreator.ProjectionScaleTransform = 1.0f;


            MGeoEbeneExt ebeneEnd=null;
            MelraniaLayerProperties lprop;
            // Mask handling runs only when island display is enabled. The order is: an element
            // filter from the mask, then the mask's alternative for this layer (which replaces
            // LogicalLayer.Mask for good), then a conversion by MaskToElementFilter. Only if none
            // of these yields a filter is the mask polygon used as ClipMask. Later steps treat
            // ElementFilter as a key whitelist and ClipMask as geometric clipping.
            if (LogicalLayer.Mask != null && m_mapCreator.InseldarstellungBeruecksichtigen)
            {
                ElementFilter = GetElementFilter();
                if (ElementFilter == null)
                {
                    IMask m = LogicalLayer.Mask.GetAlternativeMask(LogicalLayer);
                    if(m!=null)
                    {
                        LogicalLayer.Mask = m;
                    }
                    ElementFilter = GetElementFilter();
                }
                if (ElementFilter == null)
                {
                    IFilter f=null;
                    if(!MaskToElementFilter.TryGetAsElementFilter(LogicalLayer.Mask,(IGeographicStructure)LogicalLayer,false,out f))
                        ClipMask = GetMaskPolygon();
                    else
                    {
                        ElementFilter=f;
                    }
                }
                
            }


            // Projection and snapping are prepared after the mask is resolved and before any
            // geometry is added.
            InitProjection();
            InitSnapping();


            this.BeginProgress("Erzeugen der Ebene");
            ebeneEnd = CreateEbene();
            
            // Every logical layer needs an entry in the layer properties; Apply writes those
            // settings into the new Ebene.
            lprop = m_mapCreator.MelraniaProperties.Ebenenzuordnungen[LogicalLayer];
            if(lprop==null)
            {
                throw new MelraniaCreationException("Ebeneneinstellungen nicht gefunden");
            }
            lprop.Apply(ebeneEnd);
            ExportBordertextPoints = lprop.ExportBordertextPoints;

            ebeneEnd.GetMyStandardTemplateEbene().Zeichenprioritaet = this.Zeichenprioritaet;
            // The base class clip preparation is bracketed around insertion only when a clip
            // polygon exists.
            if (ClipMask != null)
                UseClipPreparation();

            // The switch uses the type the created Ebene actually has. Anything that is neither an
            // area nor a free-object Ebene, including Gebietsgrenzenebene, goes through
            // topographic insertion.
            switch ((Ebenentyp)ebeneEnd.GetEbenentyp())
            {
                case Ebenentyp.Gebietsebene:
                    InsertAreas(ebeneEnd);
                    break;
                case Ebenentyp.Freiobjektebene:
                    InsertFreieEbene(ebeneEnd);
                    break;
                default:
                    InsertTopoEbene(ebeneEnd);
                    break;
            }
            if (ClipMask != null)
                UnuseClipPreparation();

            // Both run after insertion. SetGstv may trim the geography extent to the visible area,
            // and the finest level is set to the current number of area Ebenen.
            SetGstv();

            SetGeolevelFeinsteEbene();

            this.RaiseProgressFinished();
        }

        /// <summary>
        /// Calls InitProjection itself, so it can run before Create. It then passes the layer's
        /// placement rectangle through GetExportPolygon and returns the bounding box of the result.
        /// It throws when the map has no coordinate system.
        /// </summary>
        public RectangleF GetDestinationBounds()
        {
            InitProjection();
            PolygonF placement = new PolygonF(((IRectBound)LogicalLayer).ParentPlacement);
            PolyPolygonF exportPolygon = GetExportPolygon((PolyPolygonF)placement);
            return exportPolygon.BoundingBox;
        }

        public IEnumerable<ILogicalLayer> BaseAggregates
        {
            get
            {
                return m_baseLayers;
            }
            set
            {
                m_baseLayers = value;
                // The first MELRANIA area layer among the base aggregates serves as border style
                // source, unless one was already set.
                if (value != null && this.BaseLayerForBorderExport == null)
                {
                    // Every element is visited, but only the first MelraniaAreaLayer is kept.
                    // Other types cast to null and the search goes on.
                    foreach (var b in m_baseLayers)
                    {
                        if (this.BaseLayerForBorderExport == null)
                        {
                            this.BaseLayerForBorderExport = b as MelraniaAreaLayer;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only area targets are restricted: they fail when HasNumericKeys reports keys that are
        /// not numeric. Every other target type passes.
        /// </summary>
        public bool CanDoExport(ILogicalLayer ll)
        {
            if (this.Zieltyp == EbenentypEx.Gebietsebene)
            {
                if (!MelraniaBasedPhysicalMapCreator.HasNumericKeys(this))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Joins the names of the layer and of whichever border, area-text and border-text layers
        /// are set, leaving out nulls. It yields an empty string when the list helper returns null.
        /// </summary>
        internal String InfoContainedLayers
        {
            get
            {
                ILogicalLayer[] lls = new ILogicalLayer[]{LogicalLayer, BorderLayer, AreatextLayer, BordertextLayer};
                return SeparatedList.CalcSeparatedList(lls.Where(delegate (ILogicalLayer ll) { return ll != null; }).Select(delegate (ILogicalLayer ll2) { return ll2.ToString(); }))?.ToString() ?? string.Empty;
            }
        }

        /// <summary>
        /// For output layer
        /// </summary>
        public static ushort GetDefaultSchlüssellänge(ILogicalLayer ll)
        {
            // Largest CreationHelper.GetAreaIDLen value over all element keys, cast to ushort. A
            // null layer gives 1, and MaxOrDefault is given 1 as its default. Example: keys whose
            // lengths come out as 2, 5 and 3 give 5.
            return (ushort)(ll == null ? 1 : ((IGeographicStructure)ll).Elements.Cast<ILayerElement>()
                .Select(delegate (ILayerElement lel) { return CreationHelper.GetAreaIDLen(lel.Key); })
                .MaxOrDefault(1));
        }

        /// <summary>
        /// Same walk over the element keys as GetDefaultSchlüssellänge, but using
        /// CreationHelper.GetAreaIDLenEx per key. It also takes the maximum over the elements, with
        /// 1 for a null layer.
        /// </summary>
        public static ushort GetMinimumSchlüssellänge(ILogicalLayer ll)
        {
            return (ushort)(ll == null ? 1 : ((IGeographicStructure)ll).Elements.Cast<ILayerElement>()
                .Select(delegate (ILayerElement lel) { return CreationHelper.GetAreaIDLenEx(lel.Key); })
                .MaxOrDefault(1));
        }

        /// <summary>
        /// Position of this creator in the list by reference equality, or -1 when it is absent.
        /// CreateEbene uses it to find the area Ebene built earlier for this creator.
        /// </summary>
        private int IndexOfThis(IEnumerable<IPhysicalLayerCreator> layerCreators)
        {
            int nRef = 0;
            foreach (IPhysicalLayerCreator plc in layerCreators)
            {
                if (plc == this)
                {
                    return nRef;
                }
                nRef++;
            }
            return -1;
        }

        /// <summary>
        /// Trims the geography's extent to the map's visible area. The visible area is reprojected
        /// from its own coordinate system into the layer's spatial reference, mapped to export
        /// coordinates by GetExportBounds and intersected with the current extent. Nothing happens
        /// when the visible area is empty or either coordinate system is missing. If the extent
        /// already lies inside the bounds, the intersection equals it and nothing is written. If
        /// the two do not overlap, RectangleF.Intersect gives an empty rectangle and that is
        /// stored.
        /// </summary>
        private void SetGstv()
        {
            RectangleF gstvInSrc = m_mapCreator.Geographie.GetGstv();

            if (!this.m_mapCreator.VisibleArea.IsEmpty && m_mapCreator.VisibleAreaCoordinateSystem != null && m_mapCreator.CoordinateSystem != null)
            {
                BriveVik.Projection.Projection reproj = ProjectionCache.Instance.Get(m_mapCreator.VisibleAreaCoordinateSystem, ((IGeographicStructure)LogicalLayer).ProjectionSettings);
                RectangleF bounds = reproj.TransformBounds(m_mapCreator.VisibleArea);
                RectangleF bounds2 = this.GetExportBounds(bounds);
                var trimmed = RectangleF.Intersect(gstvInSrc, bounds2);
                if (trimmed == gstvInSrc)
                {
                    return;
                }
                m_mapCreator.Geographie.SetGstv(trimmed);
            }
        }

        private void SetGeolevelFeinsteEbene()
        {
            // Reads the geo level, sets FeinsteEbene to the number of area Ebenen and stores it
            // back with SetGeoLevel.
            MGeoLevel ml = m_mapCreator.Geographie.GetGeoLevel();
            ml.FeinsteEbene = m_mapCreator.Geographie.GetAreaEbenenCount();
            this.m_mapCreator.Geographie.SetGeoLevel(ml);
        }

        /// <summary>
        /// Average scale of Projection over the layer's placement rectangle, stored on the map
        /// creator. Border style widths copied later are multiplied by it. Without a projection, or
        /// when it is only a translation, the current factor is kept.
        /// </summary>
        private void CalcProjectionScaleTransform()
        {
            if (this.m_mapCreator == null)
            {
                throw new InvalidOperationException();
            }
            if (this.Projection == null || this.Projection.IsTranslation)
            {
                return;
            }
            m_mapCreator.ProjectionScaleTransform = (float)DistanceCalculation.GetAverageScale(this.Projection, ((IRectBound)LogicalLayer).ParentPlacement);
        }

        /// <summary>
        /// A polyline counts as empty when it is null, has at most one point, or every point equals
        /// its predecessor. Example: (1,1),(1,1),(1,1) is empty; (1,1),(1,1),(2,1) is not. Callers
        /// use it to drop borders that generalisation or clipping reduced to a single location.
        /// </summary>
        public static bool IsPolylineEmpty(PointF[] pts)
        {
            if (pts == null || pts.Length <= 1)
            {
                return true;
            }
            for (int i = 1; i < pts.Length; i++)
            {
                if (pts[i] != pts[i - 1])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Simplifies a polygon with the tolerance GeneralisierungInDestCoords, given in
        /// destination coordinates. When that setting is null, the same polygon instance is
        /// returned unchanged.
        /// </summary>
        private PolygonF GetGeneralisiert(PolygonF pl)
        {
            if(pl==null)
            {
                throw new ArgumentNullException("pl");
            }
            float? generalisierung = m_mapCreator.GeneralisierungInDestCoords;
            if (generalisierung == null)
            {
                return pl;
            }
            var gen = generalisierung.Value;
            var fPolygon = pl.Simplify(gen);
            return fPolygon;
        }

        /// <summary>
        /// Generalises a border in destination coordinates with PolylineF.Generalize. Both end
        /// points must come through unchanged; if either differs, a MelraniaCreationException with
        /// ErrExportGeneralizeBorder is thrown. A null setting or an empty array returns the input
        /// as is.
        /// </summary>
        private PointF[] GetGeneralisiert(PointF[] pts)
        {
            if(pts==null)
            {
                throw new ArgumentNullException("pts");
            }
            float? generalisierung = m_mapCreator.GeneralisierungInDestCoords;
            if (generalisierung == null || pts.Length == 0)
            {
                return pts;
            }
            var gen = generalisierung.Value;
            using (PolylineF pl = new PolylineF(pts))
            {

                using (var reducedpl = PolylineF.Generalize(pl, gen))
                {

                    var ret = reducedpl.Points;
                    
                    if(ret[0]!=pts[0])
                    {
                        throw new MelraniaCreationException(Physical_Creation_Resources.ErrExportGeneralizeBorder);
                    }
                    if(ret[ret.Length-1]!=pts[pts.Length-1])
                    {
                        throw new MelraniaCreationException(Physical_Creation_Resources.ErrExportGeneralizeBorder);
                    }
                    return ret;
                }
            }
        }

        /// <summary>
        /// Looks the area id up in the Ebene that owns the template Ebene and returns that area's
        /// symbol point. An unknown id or an area without a symbol yields PointF.Empty, which
        /// SkipBorderKleinerGeneralisierung reads as no point.
        /// </summary>
        private static PointF GetSymbolpunkt(MGeoAreaTemplateEbene templEbene, MAreaID gebIndex)
        {
            uint idx = ((MGeoTemplateEbene)templEbene).GetMyEbene().AreaIDToIndex(gebIndex);
            if (idx != MGeographie.NullIndex)
            {
                return GetSymbolpunkt(templEbene, idx);
            }
            return PointF.Empty;
        }
        /// <summary>
        /// Index overload: returns the symbol point reported by GetAreasymbol, or PointF.Empty when
        /// it reports none.
        /// </summary>
        private static PointF GetSymbolpunkt(MGeoAreaTemplateEbene templEbene, uint gebIndex)
        {
            if (templEbene.GetAreasymbol(gebIndex, out PointF punkt, out ushort syIdx))
            {
                return punkt;
            }
            return PointF.Empty;

        }
        /// <summary>
        /// Decides whether a small closed outer border is left out. It returns true only when the
        /// elimination setting is present and non-zero, the line is closed, its bounding box fits
        /// within the setting in both width and height, a symbol point exists, and that point lies
        /// outside the ring. With the setting on, a line of at most one point is always dropped.
        /// Example with setting 50: a 30 by 20 ring with the symbol outside is dropped; a 60 by 20
        /// ring is kept.
        /// </summary>
        private bool SkipBorderKleinerGeneralisierung(PointF[] pts, Func<PointF> getSymbolPointFunc)
        {
            if (!m_mapCreator.GeneralisierungInMeternPolygonElim.HasValue)
            {
                return false;
            }
            float val = m_mapCreator.GeneralisierungInMeternPolygonElim.Value;
            if (val == 0) //Config option disabled
            {
                return false;
            }
            if (pts.Length <= 1)
            {
                return true;
            }
            if (pts[0] != pts[pts.Length - 1])
            {
                return false;
            }
            if (getSymbolPointFunc == null)
            {
                return false;
            }
            var bb = pts.GetBoundingBox();
            if (bb.Width > val || bb.Height > val)
            {
                return false;
            }

            // The symbol point is fetched through the delegate only after all cheaper checks have
            // passed.
            PointF p = getSymbolPointFunc();
            if (p.IsEmpty)
            {
                return false;
            }
            using (var pf = new PolygonF(pts))
            {
                return !pf.Contains(p);
            }
        }

        /// <summary>
        /// When set, area insertion builds areas and borders from the next finer Ebene instead of
        /// from the layer's geometry.
        /// </summary>
        internal bool DoAggregateFromFiner { get; set; }
        /// <summary>
        /// When set, borders come from a reference table filled by DoInsertReference. In
        /// CreateEbene, if any leading area creator has it set, the last key-length difference
        /// becomes 0; that is the first creator's Ebene.
        /// </summary>
        internal bool MustInsertRefernce { get; set; }
        /// <summary>
        /// Target Ebene type, set from CreationHelper when the logical layer changes.
        /// Gebietsgrenzenmaske means no Ebene is created.
        /// </summary>
        internal EbenentypEx Zieltyp { get; set; }
        /// <summary>
        /// Drawing priority, copied to the standard template Ebene in Create.
        /// </summary>
        internal ushort Zeichenprioritaet { get; set; }
        /// <summary>
        /// When set, areas and free objects get the ids 1, 2, 3 … in processing order instead of
        /// ids taken from their keys. InsertFreieEbeneGenericSrc turns it on when keys are not
        /// numeric.
        /// </summary>
        public bool ElementeNumerieren { get; set; }

        /// <summary>
        /// When set, generic area polygons are split into shared borders by PolygonSplitterF.
        /// Otherwise each polygon ring becomes an outer border of its own, unless a border point
        /// matcher is used.
        /// </summary>
        public bool Linienzerlegung { get; set; }
        /// <summary>
        /// Whether border-text positions are exported; without it, border texts carry no locations.
        /// </summary>
        public bool ExportBordertextPoints { get; set; }

        /// <summary>
        /// Key whitelist produced by mask resolution in Create; null means no key filtering.
        /// </summary>
        private IFilter ElementFilter { get; set; }


        /// <summary>
        /// Used to lookup the exact border style of the source.
        /// </summary>
        public MelraniaLogicalLayer BaseLayerForBorderExport { get; set; }

        /// <summary>
        /// Created while collecting polygons in InsertAreasGenericSrc when a base border layer is
        /// known and no mask lacks a filter. It is set back to null once the base borders have been
        /// matched.
        /// </summary>
        private MelraniaBorderExportPointMatcher BorderPointMatcher { get; set; }

        private string GetAreatextLegendName(ushort i)
        {
            switch (i)
            {
                case 0:
                    return Resources.Aussengrenze;
                case 8000:
                    return Resources.Kueste;
                default:
                    return LogicalLayer.GetEntityName(EntityNameArgs.SingularName);
            }
        }

        /// <summary>
        /// Makes sure the standard template has a border style with this ID, and keeps one that
        /// already exists. Otherwise it stores a clone of the base layer's style of that ID, with
        /// the width scaled by the projection factor. If there is no such style, it stores a new
        /// one whose legend combines the resource text and the ID.
        /// </summary>
        private void CreateTypedAreaBorderGrenzdarstellung(ushort m_wID)
        {
            MGeographieExt geoEnd = m_mapCreator.Geographie;
            if (geoEnd.GetStandardTemplate().GetGrenzdarstellung(m_wID) != null)
            {
                return;
            }
            MGrenzdarstellung gd = new MGrenzdarstellung();
            gd.Legendentext = string.Format("{0} {1}", Physical_Creation_Resources.ExportBorderStyle, m_wID);
            gd.ID = m_wID;
            if (this.BaseLayerForBorderExport != null)
            {
                MGrenzdarstellung gdBase = this.BaseLayerForBorderExport.GetGrenzdarstellung(m_wID);
                if (gdBase != null)
                {
                    gd = (MGrenzdarstellung)gdBase.Clone();
                    gd.LineStyle.Width *= m_mapCreator.ProjectionScaleTransform;
                }
            }
            geoEnd.GetStandardTemplate().SetGrenzdarstellung(gd);
        }

        /// <summary>
        /// Writes a border style for every non-free-object Ebene of the geography, so it also
        /// covers Ebenen created by other layer creators. The source is BorderLayer, else
        /// BaseBorderLayer. An Ebene is (re)assigned when its style is missing or such a layer
        /// exists. A MelraniaLogicalLayer source supplies its template style, cloned with both pens
        /// scaled. A style set earlier is kept when the source has none for that type. A type still
        /// without a style gets a blue zero-width default named after the Ebene.
        /// </summary>
        private void CreateGrenzdarstellungen()
        {
            
            this.BeginProgress(Physical_Creation_Resources.CreateBorderStyle);
            MGeographieExt geoEnd = m_mapCreator.Geographie;

            ILogicalBorderLayer layer = BorderLayer;
            if (layer == null)
                layer = this.BaseBorderLayer;

            for (ushort i = 0; i < geoEnd.GetEbenenCount(); i++)
            {
                MGeoEbene ebene = geoEnd.GetEbene(i, true);
                if (ebene.GetEbenentyp() == (ushort)Ebenentyp.Freiobjektebene)
                {
                    continue;
                }
                ushort ebenetyp = ebene.GetGrenztyp();
                MGrenzdarstellung gd = geoEnd.GetStandardTemplate().GetGrenzdarstellung(ebenetyp);
                //gd!=null: Already set by InsertAreas()
                //layer!=null: Explicit Grenzdarstellung known
                if (gd == null || layer != null)
                {
                    MelraniaLogicalLayer melraniaLayer = layer as MelraniaLogicalLayer;
                    if (melraniaLayer != null)
                    {
                        bool wasDefined = gd != null;
                        gd = melraniaLayer.Template.GetGrenzdarstellung(ebenetyp);
                        if (wasDefined && gd == null)
                        {
                            //It has been defined already, don't overwrite it with a null GD.
                            continue;
                        }
                        if (gd != null)
                        {
                            gd = gd.CloneTyped();
                            gd.LineStyle.Width *= m_mapCreator.ProjectionScaleTransform;
                            gd.LineStyleDesel.Width *= m_mapCreator.ProjectionScaleTransform;
                        }
                    }

                    if (gd == null)
                    {
                        gd = new MGrenzdarstellung();
                        gd.ID = ebenetyp;
                        gd.Legendentext = ebene.GetDisplayName();
                        gd.LineStyle = new Pen(Color.Blue, 0.0f);
                        gd.LineStyle.Width = 0.0f;
                    }
                    geoEnd.GetStandardTemplate().SetGrenzdarstellung(gd);

                }
            }

            // Topographic maps without their own border layer also take the styles with IDs 8000
            // to 8999 from the additional topographic border layer. They are scaled and added only
            // where the template lacks them.
            MelraniaAreaBorderLayer addLayer = m_mapCreator.MelraniaProperties.AdditionalTopoGrenzdarstellungen as MelraniaAreaBorderLayer;
            if (BorderLayer == null && m_mapCreator.MelraniaProperties.IsTopoMelrania && addLayer != null)
            {
                foreach (MGrenzdarstellung gd in addLayer.Grenzdarstellungen)
                {
                    if (gd.ID >= 8000 && gd.ID < 9000 && geoEnd.GetStandardTemplate().GetGrenzdarstellung(gd.ID) == null)
                    {
                        MGrenzdarstellung gdCopy = gd.CloneTyped();
                        gdCopy.LineStyle.Width *= m_mapCreator.ProjectionScaleTransform;
                        gdCopy.LineStyleDesel.Width *= m_mapCreator.ProjectionScaleTransform;
                        geoEnd.GetStandardTemplate().SetGrenzdarstellung(gdCopy);
                    }
                }
            }
        }



        /// <summary>
        /// Converts a linear style to a border style with the given ID. The fallback legend text is
        /// used only when the converted style has none. A null from the raw conversion is passed
        /// on.
        /// </summary>
        private static MGrenzdarstellung ToGrenzdarstellung(ILinearStyle ls, ushort id, string legendentext)
        {
            MGrenzdarstellung gd = _IntlToGrenzdarstellungRaw(ls);
            if (gd == null)
            {
                return null;
            }
            gd.ID = id;
            if (string.IsNullOrEmpty(gd.Legendentext) && legendentext != null)
            {
                gd.Legendentext = legendentext;
            }
            return gd;
        }


        /// <summary>
        /// A LinearStyle already carries a border style, which is cloned. Any other style is
        /// rebuilt from its pen, with a derived disabled pen and transparent fills. For
        /// scale-dependent styles, a denominator of int.MaxValue is widened to double.MaxValue
        /// before it is converted to a visibility value.
        /// </summary>
        private static MGrenzdarstellung _IntlToGrenzdarstellungRaw(ILinearStyle ls)
        {
            LinearStyle ls2 = ls as LinearStyle;
            if (ls2 != null)
            {
                return ls2.Grenzdarstellung.CloneTyped();
            }
            MGrenzdarstellung gd = new MGrenzdarstellung();
            gd.LineStyle = (Pen)ls.Pen.Clone();
            gd.LineStyleDesel = MelraniaBasedPhysicalMapCreator.ToDisabledPen(ls.Pen);
            gd.FillStyle = Brushes.Transparent;
            gd.FillStyleDesel = Brushes.Transparent;
            IScaleDependentStyle sds = ls as IScaleDependentStyle;
            if (sds != null)
            {
                double massstabsZahlMin = sds.ScaleDenominatorMin == int.MaxValue ? double.MaxValue : sds.ScaleDenominatorMin;
                gd.VisibleFrom = VisibilityConversion.MassstabszahlToMelraniaVisibility(massstabsZahlMin, false);
                double massstabsZahlMax = sds.ScaleDenominatorMax == int.MaxValue ? double.MaxValue : sds.ScaleDenominatorMax;
                gd.VisibleTo = VisibilityConversion.MassstabszahlToMelraniaVisibility(massstabsZahlMax, false);
            }
            return gd;
        }

        /// <summary>
        /// Replaces the style of this Ebene's border type with the style of BorderLayer: the
        /// layer's own style if it has one, else the style of its first element. Each area path
        /// calls it after CreateGrenzdarstellungen, so it overrides what that method wrote. Nothing
        /// changes when there is no border layer, it has no elements, or no linear style is found.
        /// </summary>
        private void ModifyGrenzdarstellung(MGeoEbene ebene)
        {
            if (BorderLayer == null || BorderLayer.Elements.Count == 0)
            {
                return;
            }
            IHasStyle hs = BorderLayer as IHasStyle;
            if (hs == null)
            {
                hs = BorderLayer.Elements[0u] as IHasStyle;
            }
            if (hs == null)
            {
                return;
            }
            ILinearStyle ls = hs.GetStyle() as ILinearStyle;
            if (ls == null)
            {
                return;
            }
            ushort m_wID = ebene.GetGrenztyp();
            MGrenzdarstellung gdRaw = ToGrenzdarstellung(ls, m_wID, ebene.GetGrenzName());
            gdRaw.LineStyle.Width *= m_mapCreator.ProjectionScaleTransform;
            gdRaw.LineStyleDesel.Width *= m_mapCreator.ProjectionScaleTransform;
            ebene.GetMyGeo().GetStandardTemplate().SetGrenzdarstellung(gdRaw);

            // For border type 1 the style with ID 0 is set as well. It is taken from a
            // MelraniaLogicalLayer border template with widths scaled, or else it is a copy of the
            // new style renamed to the outer-border legend.
            if (m_wID == 1)
            {
                //Grenztyp 0 is always displayed as the outer border.

                MGrenzdarstellung gdOut;
                MelraniaLogicalLayer lll = BorderLayer as MelraniaLogicalLayer;
                if (lll != null && (gdOut = lll.Template.GetGrenzdarstellung((ushort)0)) != null)
                {
                    gdOut.LineStyle.Width *= m_mapCreator.ProjectionScaleTransform;
                    gdOut.LineStyleDesel.Width *= m_mapCreator.ProjectionScaleTransform;
                }
                else
                {
                    gdOut = gdRaw.CloneTyped();
                    gdOut.ID = (ushort)0;
                    gdOut.Legendentext = Physical_Creation_Resources.BorderStyleAußengrenze;
                }
                ebene.GetMyGeo().GetStandardTemplate().SetGrenzdarstellung(gdOut);
            }
        }

        private void CheckTd(MGeoEbene ebene, ushort tdIdx)
        {
        }

        /// <summary>
        /// Maps border type to border layer for every layer property configured as
        /// Gebietsgrenzenmaske whose layer is a border layer. A later entry with the same type
        /// replaces an earlier one. An empty dictionary means there are no masks.
        /// </summary>
        Dictionary<ushort, ILogicalBorderLayer> GetGebietsgrenzmasken()
        {
            Dictionary<ushort, ILogicalBorderLayer> gebietsgrenzmasken = new Dictionary<ushort, ILogicalBorderLayer>();
            foreach (MelraniaLayerProperties lp in this.m_mapCreator.MelraniaProperties.Ebenenzuordnungen)
            {
                ILogicalBorderLayer lbl = lp.Layer as ILogicalBorderLayer;
                if (lp.Ebenentyp == EbenentypEx.Gebietsgrenzenmaske && lbl != null)
                {
                    gebietsgrenzmasken[lp.Grenztyp] = lbl;
                }
            }
            return gebietsgrenzmasken;
        }

        /// <summary>
        /// Builds this area Ebene from the finer one: areas first, then borders, then chaining of
        /// borders into areas. Each failing step throws. During these calls the geography's
        /// progress object is swapped for one that forwards to this creator, and the old one is
        /// restored afterwards. Only the layout then comes from the logical layer: table text,
        /// representative and text points, and text style, for elements whose id exists in the
        /// Ebene.
        /// </summary>
        private void InsertAreasAggregated(MGeoEbeneExt ebene)
        {
            RaiseProgressChanged(Physical_Creation_Resources.ProgressInsertAreasAggregated, null);

            MGeoProgress progressObject = new MGeoProgress();
            MGeoProgress progressObjectOld = ebene.GetMyGeo().GetProgressObject();
            progressObject.ProgressChanged += delegate(object s, ProgressChangedEventArgs pca) { RaiseProgressChanged(pca.ProgressPercentage); };
            ebene.GetMyGeo().SetProgressObject(progressObject);
            if (!ebene.GenerateAreasFromFiner(ebene.GetFeinereEbene()))
            {
                throw new MelraniaCreationException(Physical_Creation_Resources.ErrCreateAreasOfLayer, ebene, ebene.GetFeinereEbene());
            }

            TraceHelper.Assert(ebene.GetAnzahlGebiete() != 0, false);

            if (!ebene.GenerateFromFiner(ebene.GetFeinereEbene()))
            {
                throw new MelraniaCreationException(Physical_Creation_Resources.ErrCreateAreasOfLayer, ebene, ebene.GetFeinereEbene());
            }
            if (!ebene.AggregateBordersToAreas())
            {
                throw new MelraniaCreationException(Physical_Creation_Resources.ErrAggregateBordersToAreas, ebene);
            }

            ebene.GetMyGeo().SetProgressObject(progressObjectOld);
            TraceHelper.Assert(ebene.GetAnzahlGrenzen() != 0, false);
            MGeoAreaTemplateEbene templEbene = ebene.GetMyStandardTemplateEbene() as MGeoAreaTemplateEbene;
            if (templEbene == null)
            {
                throw new MelraniaCreationException(Physical_Creation_Resources.ErrNoDefaultTemplate);
            }
            TextStyleBag<ushort> textStyleBag = m_mapCreator.GetTextStyleBag();
            // For any source other than MelraniaLogicalLayer, the representative point is checked
            // against the shape and replaced by GetGeometricRepresentativePoint when it lies
            // outside.
            bool inheritMode = !(LogicalLayer is MelraniaLogicalLayer);

            foreach (ILayerElement element in LogicalLayer.Elements.Cast<ILayerElement>())
            {
                // No layout is set for elements with a null, DBNull or empty key, for filtered
                // elements, for elements SkipArea rejects, for ids unknown to the aggregated
                // Ebene, or for elements whose export polygon is empty.
                if (element.Key.IsNullOrDBNullOrEmptyString())
                {
                    continue;
                }
                bool skip = SkipArea(element);
                skip |= ElementFilter != null && !ElementFilter.Contains(element.Key);
                if (skip)
                    continue;
                MAreaID areaID = CreationHelper.GetAreaID(element.Key);
                uint index = ebene.AreaIDToIndex(areaID);
                if (index == MGeographie.NullIndex)
                {
                    continue;
                }
                string buchstabe = CreationHelper.GetTabletext(element);
                ebene.SetTabletext(index, buchstabe);
                PointF repPoint = element.RepresentativePoint;
                // The shape is disposed after this block. Its export polygon is only needed to
                // test whether anything is left after clipping.
                using (PolyPolygonF feingeglPolyPolygon = element.Shape)
                {
                    if (inheritMode && !feingeglPolyPolygon.Contains(repPoint))
                    {
                        repPoint = element.GetGeometricRepresentativePoint();
                    }
                    PolyPolygonF polyPolygon = GetExportPolygon(feingeglPolyPolygon);
                    if (polyPolygon.IsEmpty)
                    {
                        continue;
                    }
                }
                PointF pointF = this.TransformPoint(repPoint);

                PointF textpos = pointF;
                string ausgabeString = CreationHelper.GetAreatext(element);
                ushort ebenenr = 0;
                // An area-text element with the same key replaces position and text, and its
                // style, if any, is mapped through the shared text style bag. Without such an
                // element, the area's own text and point are used with text style 0.
                if (this.AreatextLayer != null)
                {
                    ILayerElement textel = AreatextLayer.Elements[element.Key];
                    IHasStyle ihs = textel as IHasStyle;
                    if (ihs != null)
                    {
                        ebenenr = textStyleBag.GetTransformedStyle(ihs.GetStyle() as ITextualStyle);
                    }

                    if (textel != null)
                    {
                        textpos = this.TransformPoint(textel.RepresentativePoint);
                        ausgabeString = CreationHelper.GetAreatext(textel);
                    }
                }

                CheckTd(templEbene.GetMyEbene(), ebenenr);

                CreationHelper.SetAreaLayoutProperties(templEbene, index, ausgabeString, textpos, ebenenr, pointF);
            }

            // The outer border and styles come after the layout, with ModifyGrenzdarstellung last
            // so that its style takes effect.
            GenerateAussengrenze(ebene);

            CreateGrenzdarstellungen();
            ModifyGrenzdarstellung(ebene);
            RaiseProgressFinished();
        }

        /// <summary>
        /// Builds the reference from each area of the finer Ebene to an area of this Ebene. For
        /// finer area i, its symbol point is taken back to source coordinates when projected, the
        /// logical layer is picked there, and the first hit's key is mapped to this Ebene's index.
        /// A point that hits no element, or an id missing here, throws. Afterwards the borders of
        /// this Ebene are generated from the finer one.
        /// </summary>
        private void DoInsertReference(MGeoEbeneExt ebene, ProzentIntervall pi)
        {
            MGeoEbene feinereEbene = ebene.GetFeinereEbene();
            MGeoAreaTemplateEbene feinereTemplEbene = (MGeoAreaTemplateEbene) feinereEbene.GetMyStandardTemplateEbene();
            MGeographieExt gm = (MGeographieExt) ebene.GetMyGeo();
            // The reference is created with the key length of the first layer creator, which is
            // cast to this class and must be one.
            MelraniaBasedPhysicalLayerCreator pc = (MelraniaBasedPhysicalLayerCreator)this.m_mapCreator.LayerCreators.FirstOrDefault();
            
            gm.CreateReference(pc.Schlüssellänge);
            uint anzgeb = feinereEbene.GetAnzahlGebiete();
            for (uint i = 0; i < anzgeb; i++)
            {
                
                // The arithmetic is integer before the float conversion: i = 1 and anzgeb = 3 give
                // 100 / 3 = 33. A false from RaiseProgressChanged cancels the whole creation.
                float percent = i * 100u / anzgeb;
                percent=pi.GetIntervallProzent(percent).Value;
                if (!RaiseProgressChanged(percent))
                {
                    throw new OperationCanceledException();
                }

                PointF pt;
                ushort syIndex;
                feinereTemplEbene.GetAreasymbol(i, out pt, out syIndex);
                PointF reppt = pt;
                if (Projection != null)
                {
                    pt = Projection.Retransform(pt);
                }
                PickArgs pa = new PickArgs(pt, StylingContextExtensions.CreateDummyContext(), null, 0);
                ILayerElement ele = LogicalLayer.Pick(pa).Cast<ILayerElement>().FirstOrDefault();
                if (ele == null)
                {
                    throw new InvalidOperationException(string.Format("{0} {1}: Der repräsentative Punkt ({2};{3}) liegt in keinem {4}.\nDeshalb kann keine Zuordnungstabelle erstellt werden.", feinereEbene.GetSingName(), feinereEbene.IndexToAreaID(i), reppt.X, reppt.Y, LogicalLayer.GetEntityName(EntityNameArgs.Default)));
                }
                MAreaID aid = CreationHelper.GetAreaID(ele.Key);
                uint eleIndex = ebene.AreaIDToIndex(aid);
                if (eleIndex == MGeographie.NullIndex)
                {
                    throw new InvalidOperationException(Physical_Creation_Resources.ErrAreaNotFound);
                }
                gm.SetReference(i, eleIndex);
            }
            if (!ebene.GenerateFromFiner(ebene.GetFeinereEbene()))
            {
                throw new MelraniaCreationException(Physical_Creation_Resources.ErrCreateBordersOfLayer, ebene, ebene.GetFeinereEbene());
            }
        }



        private void InsertAreas(MGeoEbeneExt ebene)
        {
            MelraniaAreaLayer lal = LogicalLayer as MelraniaAreaLayer;
            if (lal == null)
            {
                InsertAreasGenericSrc(ebene);
            }
            else
            {
                InsertAreasMelraniaSource(ebene);
            }
        }

        /// <summary>
        /// Middle point of a line, used as the location of warnings. Five points give index 2; null
        /// or empty gives PointF.Empty.
        /// </summary>
        private static PointF GetErrorSamplePoint(PointF[] pts)
        {
            return pts == null || pts.Length == 0 ? PointF.Empty : pts[pts.Length / 2];
        }

        /// <summary>
        /// Turns the text messages of PolygonSplitterF into progress within one overall interval.
        /// The interval is cut into Steps + 1 = 5 slices; slice k covers k·20 to (k+1)·20 percent
        /// of it, as mapped by GetIntervallProzent. The percent found in each message is mapped
        /// into the current slice.
        /// </summary>
        private class LinienzerlegungProgressCallback
        {
            ProzentIntervall intervalGesamt;
            ProzentIntervall intervalSteps;
            int currentStep = 0;
            int Steps = 4;

            Func<string, float?, bool> raiseProgressFunc;

            public LinienzerlegungProgressCallback(Func<string, float?, bool> raiseProgress, ProzentIntervall interval)
            {
                this.intervalGesamt=interval;
                this.raiseProgressFunc = raiseProgress;
                this.CalcIntervalSteps();

            }

            void CalcIntervalSteps()
            {
                float start = intervalGesamt.GetIntervallProzent(currentStep * 100.0f/(Steps+1)).Value;
                float ende = intervalGesamt.GetIntervallProzent((currentStep+1) * 100.0f/(Steps+1)).Value;
                intervalSteps = new ProzentIntervall(start, ende);
            }

            /// <summary>
            /// Finds whitespace, digits and a percent sign. For a message containing " 45%", the
            /// "%" is cut off and 45 is parsed.
            /// </summary>
            Regex s_rexProzent = new Regex(@"\s\d+%");

            float lastProzent = 0.0f;
            public void MessageCallback(string s)
            {
                Match m = s_rexProzent.Match(s);
                float f;
                if (m != null && !string.IsNullOrEmpty(m.Value) && float.TryParse(m.Value.Substring(0, m.Value.Length - 1).Trim(), out f))
                {
                    // A percent lower than the previous one is taken as the start of a new
                    // splitting phase. It moves on to the next slice, but no further than step 4,
                    // which covers 80 to 100.
                    if (f < lastProzent)
                    {
                        currentStep++;
                        currentStep = Math.Min(currentStep, Steps);
                        CalcIntervalSteps();
                    }
                    lastProzent = f;
                    f = intervalSteps.GetIntervallProzent(f).Value;
                    raiseProgressFunc(Physical_Creation_Resources.ProgressSplitPolygons + "\n" + s, f);
                }
                else
                {
                    // Messages without a percent still reach the progress, with a null value.
                    raiseProgressFunc(Physical_Creation_Resources.ProgressSplitPolygons + "\n" + s, null);
                }
            }
        }



        /// <summary>
        /// Builds an area Ebene from generic geometry in two passes over the elements, then adds
        /// borders. Pass one orders elements by area id, decides which to keep, and feeds their
        /// export polygons to a border point matcher or the polygon splitter. Pass two adds the
        /// kept areas with table text and text layout. Borders then come from a reference table,
        /// from base-Ebene borders matched to the polygons, from the splitter's shared boundaries,
        /// or from each ring alone, and are finally chained into areas.
        /// </summary>
        private void InsertAreasGenericSrc(MGeoEbeneExt ebene)
        {

            if (DoAggregateFromFiner)
            {
                InsertAreasAggregated(ebene);
                return;
            }

            MGeoAreaTemplateEbene templEbene = ebene.GetMyStandardTemplateEbene() as MGeoAreaTemplateEbene;

            PolygonSplitterF polySplit = new PolygonSplitterF();
            // One entry per element in processing order: the new area id, or null for a skipped
            // element, paired with the element's index for the second pass.
            List<Tuple<MAreaID, uint>> zuordnung = new List<Tuple<MAreaID, uint>>();
            BeginProgress(Physical_Creation_Resources.ProgressSplitAreas);
            int idx = 0;

            // False only when a mask exists and no element filter could be derived from it. In
            // that case base-Ebene borders are not matched and no matcher is built.
            bool skipObsoleteCheck = LogicalLayer.Mask == null || this.ElementFilter != null;

            if (this.BaseLayerForBorderExport != null & skipObsoleteCheck)
            {
                BorderPointMatcher = new MelraniaBorderExportPointMatcher(this.LogicalLayer.Elements.Count);
            }

            // Progress ranges: pass one reports nothing unless there is a clip mask (then 0–10),
            // pass two runs up to 20, and borders take 20–100.
            var ptiPercentNoAreatext = new ProzentIntervall(0.0f, 0.0f);
            var ptiPercentAreatext = new ProzentIntervall(0.0f, 20.0f);
            var pti = new ProzentIntervall(20.0f, 100.0f);
            if (ClipMask != null)
            {
                ptiPercentNoAreatext = new ProzentIntervall(0.0f, 10.0f);
                ptiPercentAreatext = new ProzentIntervall(10.0f, 20.0f);
            }
            idx = 0;
            int nFeldIndex = 0;
            // Ordering by area id fixes the order in which ElementeNumerieren hands out 1, 2, 3 …
            foreach (ILayerElement lel in LogicalLayer.Elements.Cast<ILayerElement>().OrderBy(CreationHelper.GetAreaID))
            {
                if ((ptiPercentNoAreatext.Bis - ptiPercentNoAreatext.Von) > 0)
                {
                    // The value is floored: element 1 of 3 gives 33.
                    float percent = (float)Math.Floor(idx++ * 100.0f / LogicalLayer.Elements.Count);
                    percent = ptiPercentNoAreatext.GetIntervallProzent(percent).Value;
                    if (!RaiseProgressChanged(percent))
                        throw new OperationCanceledException();
                }
                PolyPolygonF polyPolygon = null;

                PolyPolygonF polyIn = lel.Shape;
                polyPolygon = GetExportPolygon(polyIn);

                bool skip = SkipArea(lel);
                skip |= polyPolygon.IsEmpty;
                skip |= ElementFilter != null && !ElementFilter.Contains(lel.Key);
                if (skip)
                {
                    zuordnung.Add(new Tuple<MAreaID, uint>(null, lel.Index));
                }
                else
                {
                    // nFeldIndex counts only kept elements. It is used only when
                    // ElementeNumerieren is set; otherwise the id comes from the key.
                    MAreaID quellAid = new MAreaID(++nFeldIndex);
                    if (!this.ElementeNumerieren)
                    {
                        quellAid = CreationHelper.GetAreaID(lel.Key);
                    }
                    zuordnung.Add(new Tuple<MAreaID, uint>(quellAid, lel.Index));

                    // Polygons go to the matcher or to the splitter, never both. With neither,
                    // only the ring fallback at the end of border insertion uses the shapes.
                    if (this.BorderPointMatcher != null)
                    {
                        BorderPointMatcher.AddPolygon(polyPolygon, quellAid);
                    }
                    else
                    if (Linienzerlegung)
                    {
                        polySplit.Add(polyPolygon, quellAid);
                    }
                }
            }
            RaiseProgressFinished();

            BeginProgress(Physical_Creation_Resources.ProgressCreateAreas);
            idx = 0;
            TextStyleBag<ushort> textStyleBag = this.m_mapCreator.GetTextStyleBag();
            // Style ID 1 becomes the bag's default for the areas added here.
            textStyleBag.DefaultID = 1;

            // Non-MELRANIA sources may have representative points outside their shape, so a geometric
            // point inside it is used instead.
            bool redundantGebietsnameAblegen = ! (LogicalLayer is MelraniaLogicalLayer);
            foreach (Tuple<MAreaID, uint> tel in zuordnung)
            {
                float percent = (float)Math.Floor(idx++ * 100.0f / zuordnung.Count);
                percent = ptiPercentAreatext.GetIntervallProzent(percent).Value;
                if (!RaiseProgressChanged(percent))
                    throw new OperationCanceledException();

                MAreaID aidTemp = tel.Item1;
                if (aidTemp != null)
                {
                    ILayerElement lel = LogicalLayer.Elements[tel.Item2];
                    if (lel == null)
                    {
                        continue;
                    }
                    string kurzBuchstabe = CreationHelper.GetTabletext(lel);
                    // AddArea returns the index under which table text and layout are stored.
                    uint areaIndex = ebene.AddArea(aidTemp);
                    ebene.SetTabletext(areaIndex, kurzBuchstabe);
                    PointF repPoint = lel.RepresentativePoint;
                    using (PolyPolygonF feingeglPolyPolygon = lel.Shape)
                    {
                        if (redundantGebietsnameAblegen && !feingeglPolyPolygon.Contains(repPoint))
                        {
                            repPoint = lel.GetGeometricRepresentativePoint();
                        }
                    }
                    PointF pt = this.TransformPoint(repPoint);

                    PointF textpos = pt;
                    ILayerElement lelTxt = lel;


                    // With an area-text layer, every kept area must have a text element with the
                    // same key; otherwise creation stops.
                    if (this.AreatextLayer != null)
                    {
                        lelTxt = AreatextLayer.Elements[lel.Key];
                        if (lelTxt == null)
                        {
                            throw new InvalidOperationException(string.Format("Element {0} nicht im AreatextLayer gefunden.",lel.Key));
                        }
                    }

                    string ausgabeString = CreationHelper.GetAreatext(lelTxt);

                    ushort ebenenr = 0;
                    // Text comes from the area-text element when there is one, together with its
                    // style (element style, else layer style, else 0), the centre of its placement
                    // and its alignment. Otherwise the default alignment value 6 and the area's
                    // representative point apply.
                    ushort ausrichtung = 6;
                    if (this.AreatextLayer != null)
                    {
                        ILayerElement textel = AreatextLayer.Elements[lel.Key];
                        IHasStyle ihsTxt = textel as IHasStyle;
                        if (ihsTxt == null)
                        {
                            ihsTxt = AreatextLayer as IHasStyle;
                        }
                        ITextualStyle textStyle = ihsTxt == null ? null : ihsTxt.GetStyle() as ITextualStyle;
                        ebenenr = ihsTxt == null || textStyle == null ? (ushort)0 : textStyleBag.GetTransformedStyle(textStyle);
                        if (textel != null)
                        {
                            textpos = this.TransformPoint(((IRectBound)textel).ParentPlacement.GetCenter());
                            ausgabeString = CreationHelper.GetAreatext(textel);
                            ausrichtung = CreationHelper.GetAreatextAusrichtung(textel);
                        }
                    }

                    CreationHelper.SetAreaLayoutProperties(templEbene, areaIndex, ausgabeString, textpos, ebenenr, ausrichtung, pt);
                }
            }
            RaiseProgressFinished();
            // Area border masks are read here but used only by the splitter branch below.
            var gebietsgrenzmasken = GetGebietsgrenzmasken();

            // Styles are written after the areas exist and before any border is added.
            CreateGrenzdarstellungen();
            ModifyGrenzdarstellung(ebene);


            BeginProgress(Physical_Creation_Resources.ProgressInsertBorders);
            // Border strategies in order of precedence: reference table, base-Ebene borders
            // matched to the new polygons, polygon splitting, and single rings.
            if (MustInsertRefernce)
            {
                DoInsertReference(ebene, pti);
            }
            else
            {
                if (BorderPointMatcher != null && skipObsoleteCheck)
                {
                    MGeoEbene baseLayerEbene = this.BaseLayerForBorderExport.Ebene;
                    // skipClipMaskBorders means borders are cut along the clip mask, which is
                    // brought into destination coordinates when a projection is set.
                    // skipMaskClipped means that, with a clip mask or an element filter, borders
                    // with a single matched neighbour are not checked against the base Ebene.
                    bool skipClipMaskBorders = LogicalLayer.Mask != null && this.ElementFilter == null;
                    PolyPolygonF clipMask = ClipMask == null ? null : this.Projection == null ? ClipMask : ClipMask.Transform(Projection); 
                    bool skipMaskClipped = ClipMask != null|| this.ElementFilter != null;
                    for (uint i = 0; i < baseLayerEbene.GetAnzahlGrenzen(); i++)
                    {
                        float percent = i * 100u / baseLayerEbene.GetAnzahlGrenzen();
                        percent = pti.GetIntervallProzent(percent).Value;
                        if (!RaiseProgressChanged(percent))
                            throw new OperationCanceledException();

                        PointF[] start;
                        baseLayerEbene.GetBorderKoord(i, out start);


                        // Each base border is brought into destination coordinates, and the
                        // matcher returns the area ids it associates with a test midpoint of the
                        // border. Borders with no ids, or with more than two, are dropped.
                        start = TransformPoints(start);
                        PointF midpkt = BorderPointMatcher.GetSomeTestMidpoint(start);
                        
                        object[] nachbarn = BorderPointMatcher.GetKeysForMidpoint(midpkt).ToArray();
                        if (nachbarn.Length >= 1 && nachbarn.Length <= 2)
                        {
                            MelraniaLogicalLayer localBaseLayer = LogicalLayer as MelraniaLogicalLayer;
                            // Consistency check, made only when the logical layer is the base
                            // layer itself. Two ids must be the base border's left and right, in
                            // either order. One id must be one of them with the other side Empty,
                            // unless a clip mask or filter is active.
                            if (localBaseLayer != null && baseLayerEbene == localBaseLayer.Ebene)
                            {

                                MAreaID aidLeft = baseLayerEbene.IndexToAreaID(baseLayerEbene.GetGrenzInfoKeyLeft(i));
                                MAreaID aidRight = baseLayerEbene.IndexToAreaID(baseLayerEbene.GetGrenzInfoKeyRight(i));

                                if (nachbarn.Length == 2)
                                {
                                    //Prüfen, ob die Zuordnung richtig ist
                                    if (!(object.Equals(nachbarn[0], aidLeft) && object.Equals(nachbarn[1], aidRight)
                                        || object.Equals(nachbarn[1], aidLeft) && object.Equals(nachbarn[0], aidRight)))
                                    {
                                        throw new MelraniaCreationException(Physical_Creation_Resources.ErrBorderNeighbour, aidLeft, aidRight);
                                    }
                                }
                                else
                                {
                                    if (!skipMaskClipped)
                                    {
                                        //Prüfen, ob eine der korrekten Ids gefunden wurde
                                        if (!(object.Equals(nachbarn[0], aidLeft) || object.Equals(nachbarn[0], aidRight)
                                            ) || 
                                            !(
                                                object.Equals(MAreaID.Empty, aidLeft) || object.Equals(MAreaID.Empty, aidRight)
                                        ))
                                            {
                                                throw new MelraniaCreationException(Physical_Creation_Resources.ErrOuterBorderNeighbour, aidLeft, aidRight);
                                            }
                                    } 
                                }
                            }

                            MAreaID[] kantenNachbarn = null;
                            PointF[] grenzpunkte = GetGeneralisiert(start);

                            if (!IsPolylineEmpty(grenzpunkte))
                            {
                                bool keineAusserhalb = false;

                                // With one id, the other side becomes Empty and the border is
                                // treated as an outer border.
                                if(nachbarn.Length == 1)
                                {
                                    kantenNachbarn=new[] { CreationHelper.GetAreaID(nachbarn[0]), MAreaID.Empty };
                                    keineAusserhalb = true;
                                }
                                else
                                {
                                    kantenNachbarn=new[] { CreationHelper.GetAreaID(nachbarn[0]), CreationHelper.GetAreaID(nachbarn[1])};
                                }

                                if (kantenNachbarn.Length != 2)
                                {
                                    throw new InvalidOperationException();
                                }

                                // Two equal neighbours give a warning and no border.
                                if (object.Equals(kantenNachbarn[0], kantenNachbarn[1]))
                                {
                                    m_mapCreator.LogWarning(RetransformPoint(GetErrorSamplePoint(grenzpunkte)), this.LogicalLayer.ToString(), "Für eine Grenze bei {0} konnten nicht beide Nachbargebiete ermittelt werden", kantenNachbarn[0]);
                                }
                                else
                                {
                                    // Outer borders may be suppressed as small rings by
                                    // SkipBorderKleinerGeneralisierung.
                                    if (kantenNachbarn[0] == MAreaID.Empty || kantenNachbarn[1] == MAreaID.Empty)
                                    {
                                        MAreaID gebKey = kantenNachbarn[0] == MAreaID.Empty ? kantenNachbarn[1] : kantenNachbarn[0];
                                        bool bApnVersteckeGrenzen = SkipBorderKleinerGeneralisierung(grenzpunkte, delegate () { return GetSymbolpunkt(templEbene, gebKey); });
                                        if (bApnVersteckeGrenzen)
                                        {
                                            continue;
                                        }
                                    }

                                    // Border type is 0 for outer borders and 1 for inner ones. An
                                    // outer border keeps the base border's type when that type
                                    // lies strictly between 20 and 8999, and a matching style is
                                    // then ensured. Example: base type 8500 stays 8500; base type
                                    // 15 gives 0.
                                    ushort target = keineAusserhalb ? (ushort)0 : (ushort)1;
                                    if (keineAusserhalb)
                                    {

                                        ushort obenBorder = baseLayerEbene.GetGrenzInfoTyp(i);
                                        if ( 20 < obenBorder && obenBorder < 8999)
                                        {
                                            target = obenBorder;
                                            CreateTypedAreaBorderGrenzdarstellung(target);
                                        }
                                    }
                                    // With a mask and no filter, the border is split by the clip
                                    // mask and each non-degenerate piece is added separately.
                                    if (skipClipMaskBorders)
                                    {
                                        var cutted = PolyPolygonF.SplitPolyline(clipMask, new PolylineF(grenzpunkte));

                                        foreach (PolylineF pl in cutted)
                                        {
                                            var clip = pl.Points;
                                            if (!IsPolylineEmpty(clip))
                                            {
                                                ebene.AddBorder(kantenNachbarn, clip, target);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        ebene.AddBorder(kantenNachbarn, grenzpunkte, target);
                                    }
                                }
                            }
                        }
                    }
                    // Borders are chained, and the matcher, needed only here, is dropped.
                    ebene.Verketten();

                    this.BorderPointMatcher = null;
                }
                else
                if (Linienzerlegung)
                {
                    // Matcher for border types. It holds base-Ebene borders of type 8000 or more,
                    // keyed by type, plus the polylines of every area border mask, keyed by its
                    // border type. Splitting each shared boundary by these keys later gives every
                    // piece the type of the line it follows.
                    MelraniaBorderExportPointMatcher pointMatcher = null;
                    if (BaseLayerForBorderExport != null)
                    {
                        MGeoEbene baseEbene = BaseLayerForBorderExport.Ebene;
                        pointMatcher = new MelraniaBorderExportPointMatcher(baseEbene.GetAnzahlGrenzen());
                        for (uint i = 0; i < baseEbene.GetAnzahlGrenzen(); i++)
                        {
                            ushort nTyp = baseEbene.GetGrenzInfoTyp(i);
                            if (nTyp >= 8000)
                            {
                                PointF[] start;
                                baseEbene.GetBorderKoord(i, out start);
                                start = TransformPoints(start);
                                pointMatcher.AddPoints(start, nTyp);
                            }
                        }
                    }

                    if (gebietsgrenzmasken.Count > 0)
                    {
                        if (pointMatcher == null)
                        {
                            pointMatcher = new MelraniaBorderExportPointMatcher(10000);
                            {
                                RectangleF rect = ((IRectBound)LogicalLayer).ParentPlacement;
                                if (this.Projection != null)
                                {
                                    rect = Projection.TransformBounds(rect);
                                }
                                // Without a base layer, matcher points are rounded to a step
                                // derived from the smaller side of the layer's extent in
                                // destination coordinates, divided by 100000. Example: 200000 by
                                // 150000 gives 1.5, log10 ≈ 0.18, rounded 0; 2000 by 1000 gives
                                // 0.01 and −2. GlaettenFix receives that number.
                                float cGlättungGrenze = Math.Min(rect.Width, rect.Height) / 100000.0f;
                                if (cGlättungGrenze > 0)
                                {
                                    int rundenStellen = (int)Math.Round(Math.Log10(cGlättungGrenze));
                                    pointMatcher.PointTransformation = delegate (PointF fpt) { return new PointF((float)MathEx.GlaettenFix(fpt.X, rundenStellen), (float)MathEx.GlaettenFix(fpt.Y, rundenStellen)); };
                                }
                            }
                        }
                        foreach (var pair in gebietsgrenzmasken)
                        {
                            ushort borderIndex = pair.Key;
                            foreach (object elObj in pair.Value.Elements)
                            {
                                IPolylineBound shape = elObj as IPolylineBound;
                                if (shape != null)
                                {
                                    foreach (PolylineF pl in shape.Outline.Polylines)
                                    {
                                        var cm = pl.Points;
                                        cm = TransformPoints(cm);
                                        pointMatcher.AddPoints(cm, borderIndex);
                                    }
                                }
                            }
                        }

                    }


                    // The progress handler is attached before Polylines is read and detached after
                    // the loop.
                    LinienzerlegungProgressCallback lpc = new LinienzerlegungProgressCallback(RaiseProgressChanged, pti);
                    polySplit.UIProcessingMessage += lpc.MessageCallback;
                    PolygonSplitterF.ResultingPolylineF[] zerlegtPolylines = polySplit.Polylines;
                    idx = 0;
                    foreach (var rp in zerlegtPolylines)
                    {
                        MAreaID linksAid = CreationHelper.SplitTagToAreaID(rp.LeftTag);
                        MAreaID rechtsAid = CreationHelper.SplitTagToAreaID(rp.RightTag);
                        // A negative id on either side marks an outer border with type 0;
                        // otherwise the type is 1.
                        bool skipObsoleteGeneralisierung = linksAid.m_lAid < 0 || rechtsAid.m_lAid < 0;
                        ushort aussenIndex = (ushort)(skipObsoleteGeneralisierung ? 0 : 1);
                        // Equal tags on both sides are logged as a topology problem and the piece
                        // is skipped.
                        if (object.Equals(linksAid, rechtsAid))
                        {
                            var pt = rp.Polyline.PointCount == 0 ? PointF.Empty : rp.Polyline.Points[rp.Polyline.PointCount / 2];
                            m_mapCreator.LogWarning(RetransformPoint(pt), this.LogicalLayer.ToString(), "Bei ({0},{1}) gibt es im Polygon von {2} ein Topologieproblem. Doppelte Grenzen werden übergangen.", pt.X, pt.Y, linksAid);
                        }
                        else
                        {
                            PointF[] grenzpunkte = rp.Polyline.Points;
                            if (linksAid == MAreaID.Empty || rechtsAid == MAreaID.Empty)
                            {
                                MAreaID gebKey = linksAid == MAreaID.Empty ? rechtsAid : linksAid;
                                bool bApnVersteckeGrenzen = SkipBorderKleinerGeneralisierung(grenzpunkte, delegate () { return GetSymbolpunkt(templEbene, gebKey); });
                                if (bApnVersteckeGrenzen)
                                {
                                    continue;
                                }
                            }
                            var points = new List<PointF[]>();
                            if (pointMatcher == null)
                            {
                                points.Add(grenzpunkte);
                            }
                            else
                            {
                                // With a matcher, the boundary is cut into runs that each have a
                                // single key. Each run takes the type of its first key. When the
                                // template has no style for that type, one is taken from the base
                                // template or the mask layer's style and scaled.
                                points.AddRange(pointMatcher.SplitToUniqueKeys(grenzpunkte).Select(delegate (IEnumerable<PointF> _enm) {return _enm.ToArray(); }));
                            }
                            foreach (PointF[] pts in points)
                            {
                                ushort aussenIndexTemp = aussenIndex;
                                if (pointMatcher != null)
                                {
                                    PointF mipt = pointMatcher.GetSomeTestMidpoint(pts);
                                    var keys = pointMatcher.GetKeysForMidpoint(mipt);

                                    if (keys.FirstOrDefault() != null)
                                    {
                                        aussenIndexTemp = (ushort)keys.First();
                                        //Prüfen, ob eine unbekannte/unbehandelte Grenzdarstellung vorhanden ist.
                                        MGrenzdarstellung gd = ebene.GetMyGeo().GetStandardTemplate().GetGrenzdarstellung(aussenIndexTemp);
                                        if (gd == null)
                                        {
                                            if (this.BaseLayerForBorderExport != null)
                                            {
                                                gd = this.BaseLayerForBorderExport.Template.GetGrenzdarstellung(aussenIndexTemp).CloneTyped();
                                            }
                                            else if (gebietsgrenzmasken != null)
                                            {
                                                var grnzlay = gebietsgrenzmasken[aussenIndexTemp];
                                                if (grnzlay == null)
                                                {
                                                    throw new InvalidOperationException("20190830: Grenztyp in den Masken nicht gefunden.");
                                                }
                                                var ihs = gebietsgrenzmasken[aussenIndexTemp] as IHasStyle;
                                                var ls = (ihs != null ? ihs.GetStyle() : null) as ILinearStyle;
                                                string lgt = grnzlay.GetEntityName(EntityNameArgs.Default);
                                                if (ls != null)
                                                {
                                                    gd = ToGrenzdarstellung(ls, aussenIndexTemp, lgt);
                                                }

                                            }
                                            if (gd != null)
                                            {
                                                gd.LineStyle.Width *= m_mapCreator.ProjectionScaleTransform;
                                                ebene.GetMyGeo().GetStandardTemplate().SetGrenzdarstellung(gd);

                                            }
                                        }

                                    }
                                }
                                PointF[] generalisiert = GetGeneralisiert(pts);
                                if (!IsPolylineEmpty(generalisiert))
                                {
                                    ebene.AddBorder(new[] { linksAid, rechtsAid }, generalisiert, aussenIndexTemp);
                                }
                            }
                        }
                    }
                    polySplit.UIProcessingMessage -= lpc.MessageCallback;
                }
                else
                {
                    // Without splitting, each ring of each kept element is added on its own, with
                    // Empty outside and type 0.
                    foreach (Tuple<MAreaID, uint> tel in zuordnung)
                    {
                        MAreaID aidTemp = tel.Item1;
                        if (aidTemp != null
                            && aidTemp != MAreaID.Empty
                            )
                        {
                            ILayerElement lel = LogicalLayer.Elements[tel.Item2];
                            if (lel != null)
                            {

                                PolyPolygonF pPoly = CreationHelper.ToArealShape(lel);
                                pPoly = GetExportPolygon(pPoly);


                                foreach (PolygonF rp in pPoly.Polygons)
                                {
                                    ebene.AddBorder(new[] { aidTemp, MAreaID.Empty }, rp.Points, 0);
                                }
                            }
                        }
                    }
                }
            }
            // Chaining borders into areas must succeed, otherwise creation stops. The outer border
            // is derived next and the splitter is disposed.
            BeginProgress(Physical_Creation_Resources.ProgressAreaChain);
            if (!ebene.AggregateBordersToAreas())
            {
                throw new MelraniaCreationException(Physical_Creation_Resources.ErrAreaChaining, ebene);
            }


            GenerateAussengrenze(ebene);

            if (polySplit != null)
            {
                polySplit.Dispose();
            }
            RaiseProgressFinished();

        }

        /// <summary>
        /// Copies an area Ebene from a MelraniaAreaLayer. Ids, table texts, area texts and symbols
        /// come from the source template Ebenen; borders come from the source Ebene, with
        /// neighbours remapped to the new area indexes. Configured area border masks are not used
        /// on this path, and a warning says so.
        /// </summary>
        private void InsertAreasMelraniaSource(MGeoEbeneExt ebene)
        {
            if (DoAggregateFromFiner)
            {
                InsertAreasAggregated(ebene);
                return;
            }
            if (GetGebietsgrenzmasken().Count > 0)
            {
                m_mapCreator.LogWarning(PointF.Empty, this.LogicalLayer.ToString(), Physical_Creation_Resources.WarnungGebietsgrenzmaskeBeiMelraniaExport);
            }

            MelraniaAreaLayer lal = LogicalLayer as MelraniaAreaLayer;
            if (lal == null)
            {
                throw new InvalidOperationException();
            }



            MGeoAreaTemplateEbene templEbene = ebene.GetMyStandardTemplateEbene() as MGeoAreaTemplateEbene;
            MGeoTemplate geoEbeTemplateTemp = templEbene.GetMyTemplate();
            MGeoTemplate geoTemplateSrcArea = lal.Template;
            MGeoTemplate geoTemplateSrcBorder = geoTemplateSrcArea;
            // Border styles come from BorderLayer's template when it is a MelraniaLogicalLayer,
            // else from the area layer's template.
            if (this.BorderLayer is MelraniaLogicalLayer)
            {
                geoTemplateSrcBorder = ((MelraniaLogicalLayer)this.BorderLayer).Template;
            }

            BeginProgress(Physical_Creation_Resources.ProgressCreateAreas);

            var ptiPercentAreatext = new ProzentIntervall(0.0f, 20.0f);
            var pti= new ProzentIntervall(20.0f, 100.0f);

            MGeoEbene srcEbene = lal.Ebene;
            MGeoAreaTemplateEbene srcAreaTemplateEbene = lal.Ebene.GetMyTemplateEbene(lal.Template) as MGeoAreaTemplateEbene;
            // A template Ebene holding only headers has no layout, so the standard template of the
            // source geography is tried instead. If that one is also headers-only, creation stops.
            if (srcAreaTemplateEbene.ModeHeadersOnly())
            {
                TraceHelper.Assert(false, "Wie kann das sein?",false);
                srcAreaTemplateEbene = lal.Ebene.GetMyTemplateEbene(lal.Geographie.GetStandardTemplate()) as MGeoAreaTemplateEbene;
                if (srcAreaTemplateEbene.ModeHeadersOnly())
                {
                    throw new InvalidOperationException("Keine geeignete Templateebene gefunden.");
                }
            }
            MGeoAreaTemplateEbene srcAreaTextTemplateEbene = srcAreaTemplateEbene;
            MGeoAreaTemplateEbene srcAreaSymbolTemplateEbene = srcAreaTemplateEbene;

            // Texts come from the area-text layer's template if it is a MelraniaAreatextLayer.
            // Symbols come from the area-symbol layer's template, else from the text template.
            MelraniaAreatextLayer lal2 = AreatextLayer as MelraniaAreatextLayer;
            if(lal2 != null)
            {
                srcAreaTextTemplateEbene = lal2.Ebene.GetMyTemplateEbene(lal2.Template) as MGeoAreaTemplateEbene;
                srcAreaSymbolTemplateEbene = srcAreaTextTemplateEbene;
            }
            MelraniaAreasymbolLayer lal3 = AreasymbolLayer as MelraniaAreasymbolLayer;
            if(lal3 != null)
            {
                srcAreaSymbolTemplateEbene = lal3.Ebene.GetMyTemplateEbene(lal3.Template) as MGeoAreaTemplateEbene;
            }

            int idx = 0;
            int geoAnzAreas = (int)srcEbene.GetAnzahlGebiete();
            TextStyleBag<ushort> textStyleBag = this.m_mapCreator.GetTextStyleBag();
            textStyleBag.DefaultID = 1;
            PunctiformStyleBag<ushort> symbolStyleBag = this.m_mapCreator.GetSymbolStyleBag();
            symbolStyleBag.DefaultID = 1;

            // With a clip mask and no element filter, areas whose polygon area changes under the
            // mask are collected, so that the mask's edge can be added as their outer border
            // later.
            HashSet<MAreaID> allErledigtMaskenGebiete = new HashSet<MAreaID>();
            bool skipClipMaskBorders = ClipMask != null && this.ElementFilter == null;
            foreach (ILayerElement lel in LogicalLayer.Elements.Cast<ILayerElement>().OrderBy(CreationHelper.GetAreaID))
            {
                {
                    // Progress divides by the source Ebene's area count.
                    float percent = (float)Math.Floor(idx++ * 100.0f / geoAnzAreas);
                    percent = ptiPercentAreatext.GetIntervallProzent(percent).Value;
                    if (!RaiseProgressChanged(percent))
                        throw new OperationCanceledException();
                }
                PolyPolygonF pPoly = null;
                PolyPolygonF polyIn = lel.Shape;
                pPoly = GetExportPolygon(polyIn);

                bool skip = SkipArea(lel);
                skip |= pPoly.IsEmpty;
                skip |= ElementFilter != null && !ElementFilter.Contains(lel.Key);
                if (skip)
                {
                    continue;
                }
                // The id comes from the source Ebene by element index; elements without an id are
                // skipped.
                MAreaID areaId = srcEbene.IndexToAreaID(lel.Index);
                if (areaId != MAreaID.Empty)
                {
                    if (skipClipMaskBorders)
                    {
                        PolyPolygonF intersected = polyIn & ClipMask;
                        if (polyIn.Area != intersected.Area)
                        {
                            allErledigtMaskenGebiete.Add(areaId);
                        }
                        intersected.Dispose();
                    }
                    string ausgabeString;
                    PointF textPunkt;
                    PointF symbolPunkt;
                    ushort textStyleIdx;
                    ushort textAusrichtung;
                    ushort textOption;
                    byte textQuelle;
                    byte textFormat;
                    ushort symIndex;
                    srcAreaTextTemplateEbene.GetAreatext(lel.Index, out ausgabeString, out textPunkt, out textStyleIdx, out textAusrichtung, out textOption, out textQuelle, out textFormat);
                    srcAreaSymbolTemplateEbene.GetAreasymbol(lel.Index, out symbolPunkt, out symIndex);

                    string kurzBuchstabe = CreationHelper.ToMelraniaText(lal.GetAreaName(lel.Index));

                    uint areaIndex = ebene.AddArea(areaId);
                    ebene.SetTabletext(areaIndex, kurzBuchstabe);

                    if (this.AreatextLayer != null)
                    {
                        MelraniaAreatextElement areatextElement = AreatextLayer.Elements[lel.Index] as MelraniaAreatextElement;
                        if (areatextElement != null)
                        {
                            ausgabeString = CreationHelper.GetAreatext(areatextElement);
                        }
                    }
                    else
                    {
                        ausgabeString = CreationHelper.ToMelraniaText(ausgabeString);
                    }

                    PointF symPt = TransformPoint(symbolPunkt);
                    PointF textpos = TransformPoint(textPunkt);
                    // A symbol point outside the exported polygon is moved to the polygon's
                    // InnerPoint.
                    if (!pPoly.Contains(symPt))
                    {
                        symPt = pPoly.InnerPoint;
                    }

                    // Source text and symbol styles are mapped into the shared style bags; a
                    // missing style gives 0.
                    MTextdarstellung textDarst = srcAreaTextTemplateEbene.GetMyTemplate().GetTextdarstellung(textStyleIdx);
                    TextualStyle textStyle = new TextualStyle(textDarst);
                    ushort ausgabeEbene = textDarst == null ? (ushort)0 : textStyleBag.GetTransformedStyle(textStyle);
                    MSymboldarstellung symDarst = srcAreaSymbolTemplateEbene.GetMyTemplate().GetSymboldarstellung(symIndex);
                    PunctiformStyle symStyle = new PunctiformStyle(symDarst);
                    ushort ausgabeSymbol = symDarst == null ? (ushort)0 : symbolStyleBag.GetTransformedStyle(symStyle);
                    // Text source flag: 1 when the text equals the table text, 2 when it equals
                    // the key as a string, else 0. Example: table text "A", key 7, text "7" gives
                    // 2.
                    textQuelle = ausgabeString == kurzBuchstabe ? (byte)1 : ausgabeString == lel.Key.ToString() ? (byte)2 : (byte)0;

                    templEbene.SetAreatext(areaIndex, ausgabeString, textpos, ausgabeEbene, textAusrichtung, textOption, textQuelle, textFormat);
                    templEbene.SetAreasymbol(areaIndex, symPt, ausgabeSymbol);
                }
            }
            RaiseProgressFinished();
            CreateGrenzdarstellungen();
            ModifyGrenzdarstellung(ebene);

            BeginProgress(Physical_Creation_Resources.ProgressInsertBorders);
            if (MustInsertRefernce)
            {
                DoInsertReference(ebene, pti);
            }
            else
            {
                // Inner borders below type 8000 take this Ebene's ID as their type.
                ushort ebenenID = ebene.GetEbenenID();

                for (uint i = 0; i < srcEbene.GetAnzahlGrenzen(); i++)
                {
                    float percent = i * 100u / srcEbene.GetAnzahlGrenzen();
                    percent = pti.GetIntervallProzent(percent).Value;
                    if (!RaiseProgressChanged(percent))
                        throw new OperationCanceledException();

                    PointF[] grenzpunkte;
                    srcEbene.GetBorderKoord(i, out grenzpunkte);
                    var pl = new PolyPolylineF(new PolylineF(grenzpunkte));
                    uint kantenNachbarnLeft = srcEbene.GetGrenzInfoKeyLeft(i);
                    uint kantenNachbarnRight = srcEbene.GetGrenzInfoKeyRight(i);
                    ushort grenztyp = srcEbene.GetGrenzInfoTyp(i);
                    MAreaID aidLeft = srcEbene.IndexToAreaID(kantenNachbarnLeft);
                    MAreaID aidRigth = srcEbene.IndexToAreaID(kantenNachbarnRight);

                    // A source border with the same area on both sides is skipped with a warning.
                    if (kantenNachbarnLeft == kantenNachbarnRight)
                    {
                        m_mapCreator.LogWarning(GetErrorSamplePoint(grenzpunkte), this.LogicalLayer.ToString(), "Eine Gebietsgrenze in der Quelle hat 2 gleiche Nachbarn ({0}) und wird übergangen.", aidLeft);
                    }
                    else
                    {
                        // A border is kept when at least one side is in the new Ebene. A missing
                        // side becomes Empty, so the border becomes an outer border of the other
                        // side.
                        uint indexLeft = ebene.AreaIDToIndex(aidLeft);
                        uint indexRight = ebene.AreaIDToIndex(aidRigth);
                        if (indexLeft != MGeographie.NullIndex || indexRight != MGeographie.NullIndex)
                        {
                            if (indexLeft == MGeographie.NullIndex)
                            {
                                aidLeft = MAreaID.Empty;
                            }
                            if (indexRight == MGeographie.NullIndex)
                            {
                                aidRigth = MAreaID.Empty;
                            }
                            if (object.Equals(aidLeft, aidRigth))
                            {
                                m_mapCreator.LogWarning(GetErrorSamplePoint(grenzpunkte), this.LogicalLayer.ToString(), "Für eine Grenze bei {0} konnten keine Nachbargebiete ermittelt werden", aidLeft);
                                continue;
                            }

                            // Such outer borders may be suppressed as small rings.
                            if (indexLeft == MGeographie.NullIndex || indexRight == MGeographie.NullIndex)
                            {
                                uint gebKey = indexLeft == MGeographie.NullIndex ? indexRight : indexLeft;
                                bool bApnVersteckeGrenzen = SkipBorderKleinerGeneralisierung(grenzpunkte, delegate () { return GetSymbolpunkt(templEbene, gebKey); });
                                if (bApnVersteckeGrenzen)
                                {
                                    continue;
                                }
                            }


                            MAreaID[] kantenNachbarn = new[] { aidLeft, aidRigth };


                            {
                                if (grenztyp < 8000)
                                {
                                    grenztyp = ebenenID;
                                }


                                // Types 8000 to 9000 keep their value. Their style is copied from
                                // the source border template when the target lacks it, and a
                                // missing source style throws.
                                if (grenztyp >= 8000 && grenztyp <= 9000 && geoEbeTemplateTemp.GetGrenzdarstellung(grenztyp) == null)
                                {
                                    MGrenzdarstellung gd = geoTemplateSrcBorder.GetGrenzdarstellung(grenztyp);
                                    if (gd == null)
                                    {
                                        throw new InvalidOperationException("201908302: Quelltemplate enthält folgende Grenzdarstellun nicht: " + grenztyp);
                                    }
                                    gd.LineStyle.Width *= m_mapCreator.ProjectionScaleTransform;
                                    gd.LineStyleDesel.Width *= m_mapCreator.ProjectionScaleTransform;
                                    geoEbeTemplateTemp.SetGrenzdarstellung(gd);
                                }



                                // Each source border is clipped and transformed by
                                // GetExportPolylines, and every generalised piece is added.
                                foreach (var pls in GetExportPolylines(pl))
                                {
                                    PointF[] pts = pls.Points;
                                    pts = GetGeneralisiert(pts);
                                    if (!IsPolylineEmpty(pts))
                                    {
                                        ebene.AddBorder(kantenNachbarn, pts, grenztyp);
                                    }
                                }
                            }
                        }
                    }

                    

                }
                //Grenzen ergänzen, die an die Maske angrenzen
                if (ClipMask != null && this.ElementFilter == null)
                {
                    // ClipMask is temporarily replaced by one area's source geometry, so
                    // GetExportPolylines yields the parts of the mask ring inside that area; these
                    // become its outer borders. The finally block restores the real mask even when
                    // an exception is thrown.
                    for (int i = 0; i < ClipMask.PolygonCount; i++)
                    {
                        PolylineF cm = new PolylineF(ClipMask.Polygons[i].Points);

                        foreach (MAreaID aidGebClip in allErledigtMaskenGebiete)
                        {
                            uint indObj = srcEbene.AreaIDToIndex(aidGebClip);
                            PolyPolygonF gebGeom = srcEbene.GetAreaFPolygon(indObj);

                            MAreaID[] kantenNachbarn = new[] { aidGebClip, MAreaID.Empty };
                            var _sav=ClipMask;
                            ClipMask=gebGeom;
                            try
                            {
                                foreach (PolylineF plsm in GetExportPolylines((PolyPolylineF)cm))
                                {
                                    PointF[] pls = plsm.Points;
                                    pls = GetGeneralisiert(pls);
                                    if (!IsPolylineEmpty(pls))
                                    {
                                        ebene.AddBorder(kantenNachbarn, pls, 0);
                                    }
                                }                                
                            }
                            finally
                            {
                                ClipMask=_sav;
                            }
                        }
                    }
                }


                // Chaining runs only on the non-reference path; chaining into areas follows for
                // both paths.
                ebene.Verketten();
            }

            if (!ebene.AggregateBordersToAreas())
            {
                throw new MelraniaCreationException(Physical_Creation_Resources.ErrAreaChaining, ebene);
            }
            GenerateAussengrenze(ebene);
            RaiseProgressFinished();
        }

        /// <summary>
        /// Außengrenze wird aus Gebietsgrenzen erzeugt.
        /// </summary>
        private void GenerateAussengrenze(MGeoEbeneExt ebene)
        {

            // Ebene 0 holds the outer border. It is derived from the area borders only when it has
            // none yet and the given Ebene's ID is 1, so a later call for the same geography does
            // nothing. A failure is logged and the check is skipped.
            MGeoEbeneExt ebeneAussen = (MGeoEbeneExt)((MGeoEbene)ebene).GetMyGeo().GetEbene(0, true);

            if (ebeneAussen.GetAnzahlGrenzen() == 0 &&
                                (ebene.GetEbenenID() == 1))
            {
                this.RaiseProgressChanged("Erzeugen der Außengrenze", null);
                if (!ebeneAussen.GenerateAussengrenzeFromGebietsgrenzen(ebene))
                {
                    m_mapCreator.LogError(PointF.Empty, "Erzeugen der Außengrenze", "Fehlgeschlagen", null);
                    return;
                }
                CheckAussengrenze(ebeneAussen);
            }
        }

        
        /// <summary>
        /// Warns about suspicious outer-border rings. A jump between neighbouring vertices longer
        /// than a twentieth of the larger extent side counts as a possible chaining error; example:
        /// an extent of 1000 by 600 gives 50. The index (v − 1 + cnt) mod cnt makes vertex 0
        /// compare with the last vertex. Rings of 65535 points or more get a warning of their own.
        /// </summary>
        private void CheckAussengrenze(MGeoEbene ebeneAussen)
        {
            RectangleF bound = ebeneAussen.GetMyGeo().GetGstv();
            float maxDist = Math.Max(bound.Width, bound.Height) / 20f;
            List<PointF> aufwendigeDistancePunkte = new List<PointF>();
            for (uint i = 0; i < ebeneAussen.GetAnzahlGrenzen(); i++)
            {
                PointF[] punkte;
                ebeneAussen.GetBorderKoord(i, out punkte);
                int cnt = punkte.Length;
                for (int v = 0; v < cnt; v++)
                {
                    if (punkte[v].DistanceTo(punkte[(v - 1 + cnt) % cnt]) > maxDist)
                    {
                        aufwendigeDistancePunkte.Add(punkte[v]);
                    }
                }
                if (punkte.Length >= 65535)
                {
                    m_mapCreator.LogWarning(RetransformPoint(punkte[cnt / 2]), "Erzeugen der Außengrenze", "Ein Teil der Außengrenze hat mehr als 2^16 Koordinaten. Dies wird zu Fehlern bei der Schattenanzeige bei allen EM-Versionen bis EM 11 SP 4 führen.");
                }
                

            }
            foreach (PointF pipk in aufwendigeDistancePunkte)
            {
                m_mapCreator.LogWarning(RetransformPoint(pipk), "Erzeugen der Außengrenze", "Möglicher Verkettungsfehler bei ({0},{1}). Bitte Schattenanzeige der erzeugten Karte prüfen!", pipk.X, pipk.Y);
            }

        }

        /// <summary>
        /// Called by CreateEbene when a non-area layer finds no area Ebene. It adds one area, id 0,
        /// bounded by the common destination rectangle. Table text and layout use index 0, the
        /// index of this first area. An empty rectangle throws.
        /// </summary>
        private void InsertDummyBoundingBoxArea(MGeoEbeneExt ebene)
        {
            MAreaID aid = new MAreaID(0L);
            ebene.AddArea(aid);
            ebene.SetTabletext(0u, "Umschließendes Rechteck");
            RectangleF bound = m_mapCreator.CommonDstBounds;
            if (bound.IsEmpty)
            {
                throw new MelraniaCreationException(Physical_Creation_Resources.ErrCreateEmpty);
            }
            PolygonF poly = new PolygonF(bound);
            ebene.AddBorder(new[] { aid, MAreaID.Empty }, poly.Points, 0);
            ebene.AggregateBordersToAreas();
            PointF pi = bound.GetCenter();
            MGeoAreaTemplateEbene templEbene = (MGeoAreaTemplateEbene)ebene.GetMyStandardTemplateEbene();
            CreationHelper.SetAreaLayoutProperties(templEbene, 0, string.Empty, pi, 0, pi);
            CreateGrenzdarstellungen();
            GenerateAussengrenze(ebene);
        }

        private static double GetDefaultMaxDistance(MGeoTemplateEbene tebSrc)
        {
            return tebSrc.GetMyEbene().GetMyGeo().GetGstv().Height / 10000d;
        }

        /// <summary>
        /// Copies one border text from a source template Ebene into the target one. It returns
        /// false when the source has no such text, and true when the target already has it or it
        /// was copied. Text and symbol styles are mapped through the shared bags. Twice the larger
        /// of font size and symbol size serves as the fallback search distance.
        /// </summary>
        private bool CopyGrenztext(MGeoTemplateEbene tebSrc, ushort grzIdx, MGeoTemplateEbene tebDst)
        {
            MGrenztext src = tebSrc.GetGrenztext(grzIdx);
            if (src == null)
            {
                return false;
            }
            MGrenztext dst = tebDst.GetGrenztext(src.ID);
            if (dst != null)
            {
                return true;//Already copied.
            }
            float maxDist = float.MaxValue;
            MTextdarstellung txtDa = tebSrc.GetMyTemplate().GetTextdarstellung(src.TextDarstIndex);
            MSymboldarstellung symDa = tebSrc.GetMyTemplate().GetSymboldarstellung(src.SymbolDarstIndex);
            double dMaxErlaubtePlatzHoehe = 0d;
            ushort newTextStyleId = 0;
            ushort newSymStyleId = 0;
            if (txtDa != null && txtDa.ID != 0)
            {
                var ts = new TextualStyle(txtDa);
                newTextStyleId=this.m_mapCreator.GetTextStyleBag().GetTransformedStyle(ts);
                dMaxErlaubtePlatzHoehe = Math.Max(dMaxErlaubtePlatzHoehe, txtDa.Schriftart.Size * 2);
            }
            if (symDa != null && symDa.ID != 0)
            {
                newSymStyleId=this.m_mapCreator.GetSymbolStyleBag().GetTransformedStyle(new PunctiformStyle(symDa));
                dMaxErlaubtePlatzHoehe = Math.Max(dMaxErlaubtePlatzHoehe, symDa.Size * 2);
            }
            MGrenztext mgText = new MGrenztext();
            mgText.ID = src.ID;
            mgText.Name = CreationHelper.ToMelraniaText(src.Name);
            mgText.TextDarstIndex = newTextStyleId;
            mgText.SymbolDarstIndex = newSymStyleId;
            // The maximum ushort ID is replaced by 65518, as in InsertTopoEbeneMelraniaSrc.
            if (mgText.ID == ushort.MaxValue)
            {
                mgText.ID = 65518;
            }


            // Each location is attached to the nearest target border. Without a clip mask or
            // filter the search is unlimited. Otherwise the radius is the location's distance to
            // its source segment (or the fallback when that distance is 0, the segment is invalid,
            // or it is segment 0), times the scale factor and 1.05. Example: distance 2 and factor
            // 1.5 give 3.15. Locations with no border in reach are dropped.
            if (this.ExportBordertextPoints)
            {
                MGeoEbene srcEbene = tebSrc.GetMyEbene();
                List<MGrenztextLocation> mgtls = new List<MGrenztextLocation>();
                foreach (MGrenztextLocation loc in src.m_locations)
                {
                    if (this.ClipMask != null || this.ElementFilter != null)
                    {
                        PointF[] abschnitt;
                        double maxDist2 = 0;
                        if (loc.Grenzsegment < srcEbene.GetAnzahlGrenzsegmente())
                        {
                            srcEbene.GetBorderKoord(loc.Grenzsegment, out abschnitt);
                            using (PolylineF pl = new PolylineF(abschnitt))
                            {
                                maxDist2 = pl.GetDistanceTo(loc.Point);
                            }
                        }
                        else
                        {
                            m_mapCreator.LogWarning(loc.Point, "Übernehmen der Grenztexte", "Der Grenztextindex in der Quelle ist ungültig. Grenztext {0} aus Ebene {1} wird evtl. übernommen, obwohl er außerhalb der Inseldarstellung liegt.", src.Name, srcEbene.GetDisplayName());
                        }
                        if (maxDist2 == 0)
                        {
                            maxDist2 = dMaxErlaubtePlatzHoehe;
                        }
                        if (loc.Grenzsegment == 0)
                        {
                            maxDist2 = dMaxErlaubtePlatzHoehe;
                        }
                        maxDist = (float)(maxDist2 * this.m_mapCreator.ProjectionScaleTransform * 1.05);
                    }

                    var tempPt = TransformPoint(loc.Point);
                    uint nr = tebDst.GetMyEbene().BorderFromPoint(tempPt, maxDist);
                    if (nr != MGeographie.NullIndex)
                    {
                        MGrenztextLocation out_loc = new MGrenztextLocation();
                        out_loc.Point = tempPt;
                        out_loc.Grenzsegment = nr;
                        out_loc.Winkel = loc.Winkel;
                        mgtls.Add(out_loc);
                    }
                }
                mgText.m_locations = mgtls.ToArray();
            }
            CheckTd(tebDst.GetMyEbene(), mgText.TextDarstIndex);
            tebDst.SetGrenztext(mgText);
            return true;
        }

        /// <summary>
        /// Looks among LayersNearby for companion text layers on the same physical layer. If no
        /// border-text layer is set, it takes the first matching one. If none is found,
        /// AreatextLayer is replaced by the first matching area-text layer, which may be null.
        /// </summary>
        private void CheckBordertexts()
        {
            if(this.BordertextLayer!=null)
            {
                return;
            }

            IPhysicalLayer pl = LogicalLayer.PhysicalLayer;
            this.BordertextLayer = this.LayersNearby.Where(delegate(ILogicalLayer _ll) { return _ll is ILogicalBordertextLayer && object.Equals(_ll.PhysicalLayer, pl); }).Cast<ILogicalBordertextLayer>().FirstOrDefault();
            if (this.BordertextLayer != null)
            {
                return;
            }

            this.AreatextLayer = this.LayersNearby.Where(delegate(ILogicalLayer _ll) { return _ll is ILogicalAreatextLayer && object.Equals(_ll.PhysicalLayer, pl); }).Cast<ILogicalAreatextLayer>().FirstOrDefault();
        }

        private void InsertTopoEbene(MGeoEbeneExt ebene)
        {
            if(this.LogicalLayer is MelraniaLogicalLayer)
            {
                InsertTopoEbeneMelraniaSrc(ebene);
            }
            else
            {
                InsertTopoEbeneGenericSrc(ebene);
            }
        }

        /// <summary>
        /// Copies a topographic Ebene from a MelraniaLogicalLayer source. Its border style is
        /// cloned, given the target type and scaled. Each source border is clipped and assigned the
        /// right and left areas of the finest area Ebene, and text indexes are collected and copied
        /// after chaining. When the source Ebene is areal and the properties ask for areal topo,
        /// the borders are then converted into topo areas.
        /// </summary>
        private void InsertTopoEbeneMelraniaSrc(MGeoEbeneExt ebene)
        {
            MelraniaLogicalLayer melraniaLayer = LogicalLayer as MelraniaLogicalLayer;
            if(melraniaLayer==null)
            {
                throw new InvalidOperationException();
            }

            MGeoEbene feinsteEbene = ebene.GetMyGeo().GetFeinsteEbene();
            BeginProgress("Einfügen der Grenzen");
            bool iskopiereBordertext = true;
            {
                MGeoEbene srcEbene = melraniaLayer.Ebene;
                MGeoTemplateEbene srcTeb = srcEbene.GetMyTemplateEbene(melraniaLayer.Template);
                MGeoTemplateEbene srcTebGes = ebene.GetMyStandardTemplateEbene();
                iskopiereBordertext = srcEbene.IsEbeneFlaechig();
                iskopiereBordertext &= m_mapCreator.MelraniaProperties.Ebenenzuordnungen[LogicalLayer].TopoType == MelraniaLayerProperties.TopoTypes.Flaechig;
                
                MGrenzdarstellung gd = srcTeb.GetMyTemplate().GetGrenzdarstellung(srcEbene.GetGrenztyp());
                if(gd != null)
                {
                    gd = (MGrenzdarstellung)gd.Clone();
                }
                else
                {
                    m_mapCreator.LogError(PointF.Empty, this.LogicalLayer.ToString(), "Die Quelle enthält keine Grenzdarstellung {0}", srcEbene.GetGrenztyp());
                    gd = new MGrenzdarstellung();
                }
                gd.ID = ebene.GetGrenztyp();
                gd.LineStyle.Width *= m_mapCreator.ProjectionScaleTransform;
                gd.LineStyleDesel.Width *= m_mapCreator.ProjectionScaleTransform;
                ebene.GetMyGeo().GetStandardTemplate().SetGrenzdarstellung(gd);

                // Locked border types are filtered out only when the border layer is a
                // MelraniaAreaBorderLayer and the source is an area Ebene.
                bool hasAreaBorder = this.BorderLayer is MelraniaAreaBorderLayer && srcEbene.GetEbenentyp() == (ushort)Ebenentyp.Gebietsebene;

                // "gesperrte" Grenztypen nicht übernehmen
                List<ushort> lockedGrenztypes=hasAreaBorder?CreationHelper.GetUnsichtbareGrenzdarstellungen(((MelraniaAreaBorderLayer)this.BorderLayer).Template):null;

                uint srcBorderCount = srcEbene.GetAnzahlGrenzen();
                HashSet<ushort> texteins = new HashSet<ushort>();
                    
                for (uint i = 0; i < srcBorderCount; i++)
                {
                    float percent = (float)Math.Floor(i * 100.0f / (float)srcBorderCount);
                    if (!RaiseProgressChanged(percent))
                        throw new OperationCanceledException();
                    if(hasAreaBorder && lockedGrenztypes.Contains(srcEbene.GetGrenzInfoTyp(i)))
                    {
                        continue;
                    }

                    PointF[] y;
                    bool boolTemp = srcEbene.GetBorderKoord(i, out y);
                    if (boolTemp)
                    {
                        var srcbordercut = new PolylineF(y);
                        foreach (PolylineF clipped in GetExportPolylines((PolyPolylineF)srcbordercut))
                        {
                            MAreaID[] aids = CreationHelper.GetNachbarn(clipped, feinsteEbene, CreationHelper.GetNachbarnModes.RechtsLinks);
                            // A piece with no neighbour is dropped under a mask or filter;
                            // otherwise it gets the nearest areas.
                            if (CreationHelper.AlleLeer(aids))
                            {
                                if (this.ClipMask != null || this.ElementFilter != null)
                                {
                                    continue;
                                }
                                aids = CreationHelper.GetNachbarnNaechster(clipped, feinsteEbene);
                            }
                            if (!CreationHelper.AlleLeer(aids))
                            {

                                ushort txI = srcEbene.GetGrenzInfoText(i);
                                if (txI != MGeographie.NullIndex)
                                {
                                    // Text index 65535 is mapped to 65518, as in CopyGrenztext.
                                    if (txI == 65535)
                                    {
                                        txI = 65518;
                                    }
                                    texteins.Add(txI);
                                }

                                var tempPointInserter = clipped.Points;
                                tempPointInserter = GetGeneralisiert(tempPointInserter);
                                if (!IsPolylineEmpty(tempPointInserter))
                                {
                                    // Borders are added with their text index; the matching texts
                                    // are copied after chaining.
                                    ebene.AddBorder(aids, tempPointInserter, txI, ebene.GetGrenztyp(), false, true);
                                }

                            }
                        }
                    }
                }


                BeginProgress("Verketten der Grenzen");
                if (!ebene.Verketten())
                {
                    throw new MelraniaCreationException("201908303: Verketten der Grenzen zu Grenzketten in Ebene {0} fehlgeschlagen");
                }


                //Grenztexte finden
                {
                    BeginProgress("Einfügen der Grenztexte");

                    MGeoTemplateEbene templSrc = srcTeb;
                    CheckBordertexts();
                    var bordertextLayer = this.BordertextLayer as MelraniaBordertextLayer;
                    if (bordertextLayer != null)
                    {
                        templSrc = srcEbene.GetMyTemplateEbene(bordertextLayer.Template);
                    }
                    foreach (ushort srcTextIndex in texteins)
                    {
                        CopyGrenztext(templSrc, srcTextIndex, srcTebGes);
                    }
                }
                if(iskopiereBordertext)
                {
                    if (!ebene.ConvertToTopoflaechen())
                    {
                        throw new MelraniaCreationException("201908304: Verketten der Grenzen zu Polygonen in Ebene {0} fehlgeschlagen");
                    }
                }


            }
            RaiseProgressFinished();


        }

        /// <summary>
        /// Builds a topographic Ebene from generic geometry in two phases. Phase one adds each
        /// element's borders with a text ID derived from its name, and sets the border style from
        /// the first styled element. Phase two creates the border texts and places their points on
        /// the borders that carry the same text ID. Without a border-text layer, phase one takes
        /// the whole progress range.
        /// </summary>
        private void InsertTopoEbeneGenericSrc(MGeoEbeneExt ebene)
        {
            MGeoTemplateEbene templEbene = ebene.GetMyStandardTemplateEbene();
            MGeoEbene feinsteEbene = ebene.GetMyGeo().GetFeinsteEbene();
            BeginProgress("Einfügen der Grenzen");
            ProzentIntervall piPhase1 = new ProzentIntervall(0f, 75f);
            ProzentIntervall piPhase2 = new ProzentIntervall(75f, 100f);
            if (this.BordertextLayer == null)
            {
                piPhase1 = new ProzentIntervall(0f, 100f);
                piPhase2 = new ProzentIntervall(100f, 100f);
            }

            // Text IDs: a name seen before reuses its ID. Otherwise GrenztextIDLookup is asked,
            // and if it returns 65535 the next ID above its maximum is taken; example: maximum 40
            // and an unknown name give 41. Once the counter reaches 65535, no further names are
            // recorded and later names get text ID 0.
            Dictionary<string, ushort> nameDupes = new Dictionary<string, ushort>();
            ushort txtIdxMax = m_mapCreator.GrenztextIDLookup.GetMaxID();
            bool warnedAbout65535 = false;
            bool iskopiereBordertext = true;
            int countBorderstyleProcessed = 0;
            bool hasStyle = false;
            iskopiereBordertext &= m_mapCreator.MelraniaProperties.Ebenenzuordnungen[LogicalLayer].TopoType == MelraniaLayerProperties.TopoTypes.Flaechig;

            this.CheckBordertexts();
            ebene.PrepareTopoVerkettung();

            // Texts are looked up by key in the border-text layer, else the area-text layer, else
            // the layer itself (with a warning).
            ILogicalLayer borderTextProvider = this.BordertextLayer;
            if (borderTextProvider == null)
            {
                borderTextProvider = this.AreatextLayer;
            }
            if (borderTextProvider == null)
            {
                borderTextProvider = this.LogicalLayer;
                m_mapCreator.LogWarning(PointF.Empty, "Übernehmen der Grenztexte in Ebene " + ebene.GetDisplayName(), "Zu Ebene {0} konnte keine passende Beschriftungsebene gefunden werden. Die topografischen Elemente werden mit generischen Texten beschriftet.", ebene.GetDisplayName());
            }

            GrenzeZuGrenztextZuordnung borderToBordertext = new GrenzeZuGrenztextZuordnung();
            int nUnmatchedBordertexts = 0;

            foreach (ILayerElement gt in LogicalLayer.Elements)
            {
                float percent = (float)Math.Floor(countBorderstyleProcessed++ * 100.0f / (float)LogicalLayer.Elements.Count);
                percent = piPhase1.GetIntervallProzent(percent).Value;
                if (!RaiseProgressChanged(percent))
                    throw new OperationCanceledException();

                if (ElementFilter != null && !ElementFilter.Contains(gt.Key))
                    continue;

                // Elements whose representative point lies outside the export area are skipped.
                PointF? gtpt = GetExportPoint(gt.RepresentativePoint);
                if (gtpt == null)
                    continue;
                ILayerElement glt = borderTextProvider.Elements[gt.Key];
                if (glt == null)
                {
                    nUnmatchedBordertexts++;
                }

                IPolylineBound polylineBound = gt as IPolylineBound;
                INameProperty dbNameProperty = glt as INameProperty;
                if (dbNameProperty == null)
                {
                    dbNameProperty = gt as INameProperty;
                }
                // The name comes from the text element, else from the element, else from its
                // ToString, converted by ToMelraniaText.
                string ausgabeString = CreationHelper.ToMelraniaText(dbNameProperty == null ? gt.ToString() : dbNameProperty.Name);
                ushort nameIdx = 0;
                if (!string.IsNullOrEmpty(ausgabeString)
                    && !warnedAbout65535
                    && !nameDupes.TryGetValue(ausgabeString, out nameIdx)
                    )
                {
                    ushort nameIdx2 = m_mapCreator.GrenztextIDLookup.GetGrenztextID(ausgabeString);
                    if (nameIdx2 == 65535 && m_mapCreator.MelraniaProperties.DataSourceGrenztextLookup != null
                        && !string.IsNullOrEmpty(m_mapCreator.MelraniaProperties.GrenztextNameLookupColumn)
                        && !string.IsNullOrEmpty(m_mapCreator.MelraniaProperties.GrenztextIDLookupColumn))
                    {
                        m_mapCreator.LogError(PointF.Empty, "Persistente Grenztext-IDs", "Grenztext \"{0}\" ist nicht in der Tabelle {1} vorhanden und bekommt einen neuen ID. Das führt zu Problemen beim Layout-Kopieren.", ausgabeString, ((ILTComponent)m_mapCreator.MelraniaProperties.DataSourceGrenztextLookup).Caption);
                    }
                    nameIdx = (nameIdx2 != 65535) ? nameIdx2 : ++txtIdxMax;
                    warnedAbout65535 |= txtIdxMax == (ushort)65535;
                    if (!warnedAbout65535)
                    {
                        nameDupes[ausgabeString] = nameIdx;
                    }
                }

                // Polyline elements: each clipped segment gets right and left neighbours, or the
                // nearest areas when there is no mask or filter. Any segment whose first and last
                // points differ turns off the later conversion to topo areas.
                if (polylineBound != null)
                {
                    PolyPolylineF fullShape = polylineBound.Outline;

                    IEnumerable<PolylineF> boundarySegments = GetExportPolylines(fullShape);
                    foreach (PolylineF bordepol in boundarySegments)
                    {
                        MAreaID[] nachbarn = CreationHelper.GetNachbarn(bordepol, feinsteEbene, CreationHelper.GetNachbarnModes.RechtsLinks);
                        if (CreationHelper.AlleLeer(nachbarn))
                        {
                            if (this.ClipMask != null || this.ElementFilter != null)
                            {
                                continue;
                            }
                            nachbarn = CreationHelper.GetNachbarnNaechster(bordepol, feinsteEbene);
                        }



                        PointF[] pts = bordepol.Points;
                        pts = GetGeneralisiert(pts);
                        if (!IsPolylineEmpty(pts))
                        {
                            uint grenzenr = ebene.AddBorder(nachbarn, pts, nameIdx, ebene.GetGrenztyp(), false, true);
                            bool cur_cc = bordepol.Points[0] == bordepol.Points[bordepol.PointCount - 1];
                            iskopiereBordertext &= cur_cc;
                            borderToBordertext.Add(grenzenr, nameIdx);
                        }
                    }
                    fullShape.Dispose();
                }
                else
                {
                    // Areal elements: each exported ring gets all touching areas as neighbours and
                    // is generalised as a polygon.
                    PolyPolygonF fullShape = gt.Shape;
                    PolyPolygonF polygons = GetExportPolygon(fullShape);
                    foreach (PolygonF unclippedBoundarySegment in polygons.Polygons)
                    {
                        var unclippedPolyline = new PolylineF(unclippedBoundarySegment.Points);
                        MAreaID[] nachbarn2 = CreationHelper.GetNachbarn(unclippedPolyline, feinsteEbene, CreationHelper.GetNachbarnModes.Alle);
                        PolygonF unclippedSafe = GetGeneralisiert(unclippedBoundarySegment);
                        unclippedPolyline.Dispose();
                        PointF[] safepts = unclippedSafe.Points;
                        if (!IsPolylineEmpty(safepts))
                        {
                            uint barg = ebene.AddBorder(nachbarn2, safepts, nameIdx, ebene.GetGrenztyp(), false, true);
                            borderToBordertext.Add(barg, nameIdx);
                        }
                    }
                }

                // Only the first element with a style defines the Ebene's border style. It uses a
                // linear pen, or an areal pen and fill, or the style of the border layer's
                // element, and falls back to a transparent zero-width pen when none is found.
                IHasStyle gtStyle = gt as IHasStyle;
                if (!hasStyle && gtStyle != null)
                {
                    IStyle style = gtStyle.GetStyle();
                    MGrenzdarstellung dstGd = new MGrenzdarstellung();
                    dstGd.ID = ebene.GetGrenztyp();
                    dstGd.Legendentext = ebene.GetPlurName();
                    if (style is ILinearStyle)
                    {
                        dstGd.LineStyle = ((ILinearStyle)style).Pen;
                    }
                    else if (style is IArealStyle)
                    {
                        dstGd.LineStyle = ((IArealStyle)style).Pen;
                        dstGd.FillStyle = ((IArealStyle)style).Brush;
                        if (dstGd.LineStyle == null && this.BorderLayer != null)
                        {
                            IHasStyle borderStyle = BorderLayer.Elements[gt.Key] as IHasStyle;
                            style = borderStyle == null ? null : borderStyle.GetStyle();
                            if (style is ILinearStyle)
                            {
                                dstGd.LineStyle = ((ILinearStyle)style).Pen;
                            }
                        }
                    }
                    if (dstGd.LineStyle == null)
                    {

                        dstGd.LineStyle = new Pen(Color.Transparent, 0);
                    }
                    ebene.GetMyGeo().GetStandardTemplate().SetGrenzdarstellung(dstGd);
                    hasStyle = true;
                }
            }
            // More unmatched elements than the larger of 5 and a tenth of the element count is
            // reported as a mismatch; example: 200 elements allow 20.
            if (nUnmatchedBordertexts > (long)Math.Max(5u, this.LogicalLayer.Elements.Count / 10u))
            {
                m_mapCreator.LogError(PointF.Empty, "Übernehmen der Grenztexte in Ebene " + ebene.GetDisplayName(), "Die Ebene mit Grenztexten ({0}) scheint nicht zu dieser Ebene ({1}) zu passen (Zu {2} von {3} Elementen konnte kein passendes Beschriftungselement gefunden werden). Beschriftungen werden übernommen, sind aber nicht mit der Geometrie verknüpft.", borderTextProvider, ebene, nUnmatchedBordertexts, this.LogicalLayer.Elements.Count);
            }
            // After an overflow in phase one, the name table is emptied and the flag reset before
            // phase two.
            if (warnedAbout65535)
            {
                m_mapCreator.LogError(PointF.Empty, "Übernehmen der Grenztexte in Ebene " + ebene.GetDisplayName(), "Nicht alle Grenztexte übernommen, da es mehr als 0xFFFF verschiedene gibt.");
                nameDupes.Clear();
                warnedAbout65535 = false;
            }

            BeginProgress("Einfügen der Grenztexte");
            countBorderstyleProcessed = 0;
            // Phase two: every named text element gets an ID (reused or new) and an MGrenztext; ID
            // 65535 means none, and the element is skipped. Locations already stored are kept, and
            // new ones are appended.
            foreach (object textObj in borderTextProvider.Elements)
            {
                float percent = (float)Math.Floor(countBorderstyleProcessed++ * 100.0f / (float)borderTextProvider.Elements.Count);
                percent = piPhase2.GetIntervallProzent(percent).Value;
                if (!RaiseProgressChanged(percent))
                    throw new OperationCanceledException();

                INameProperty nameProperty = textObj as INameProperty;
                if (nameProperty == null)
                {
                    continue;
                }
                string textName = nameProperty.Name;
                if (string.IsNullOrEmpty(textName))
                {
                    continue;
                }
                textName = CreationHelper.ToMelraniaText(textName);
                ushort textId = 65535;
                if (!warnedAbout65535 && !nameDupes.TryGetValue(textName, out textId))
                {
                    textId = ++txtIdxMax;
                    warnedAbout65535 |= txtIdxMax == (ushort)65535;
                    if (!warnedAbout65535)
                    {
                        nameDupes[textName] = textId;
                    }
                }
                if (textId == 65535)
                {
                    continue;
                }

                MGrenztext grenztext = templEbene.GetGrenztext(textId);
                if (grenztext == null)
                {
                    grenztext = new MGrenztext();
                }
                grenztext.ID = textId;
                grenztext.Name = textName;
                TraceHelper.Assert(grenztext.ID != 65535, false);

                IHasStyle textStyleOwner = textObj as IHasStyle;
                ITextualStyle textStyle = textStyleOwner == null ? null : textStyleOwner.GetStyle() as ITextualStyle;
                bool anschmiegen = false;
                if (textStyle != null)
                {
                    grenztext.TextDarstIndex = m_mapCreator.GetTextStyleBag().GetTransformedStyle(textStyle, string.Format("{0}-{1}", ebene.GetGrenzName(), "Beschriftung"));
                    if (textStyle is IAnschmiegenProperty)
                    {
                        anschmiegen = true;
                    }
                }

                List<MGrenztextLocation> locations = new List<MGrenztextLocation>();
                if (grenztext.m_locations != null)
                {
                    locations.AddRange(grenztext.m_locations);
                }
                // Count of locations stored before this element; only the newer ones get their
                // rotation adjusted.
                ushort nExistingLocationPoints = (ushort)locations.Count;
                IElementBordertext bordertextElement = textObj as IElementBordertext;
                IElementAreatext areatextElement = textObj as IElementAreatext;
                IEnumerable<uint> grenzenMitText = borderToBordertext.GetGrenzenMitGrenztext(textId);
                // Border-text elements place one location per point, at the nearest border
                // carrying this text ID. Area-text elements place one location at their
                // representative point, and only when ExportBordertextPoints is set.
                if (ExportBordertextPoints && bordertextElement != null)
                {
                    for (uint punktIndex = 0; punktIndex < bordertextElement.PointCount; punktIndex++)
                    {
                        IRectBound textPunkt = bordertextElement.GetPoint(punktIndex) as IRectBound;
                        if (textPunkt == null)
                        {
                            continue;
                        }
                        PointF? exportPunkt = GetExportPoint(textPunkt.ParentPlacement.GetCenter());
                        if (!exportPunkt.HasValue)
                        {
                            continue;
                        }
                        uint grenze = CreationHelper.GetNächsteGrenze(ebene, grenzenMitText, exportPunkt.Value);
                        if (grenze != MGeographie.NullIndex)
                        {
                            MGrenztextLocation loc = new MGrenztextLocation();
                            loc.Point = exportPunkt.Value;
                            loc.Grenzsegment = grenze;
                            if (anschmiegen)
                            {
                                loc.Winkel = (ushort)CreationHelper.GetWinkelForBorderOnLine(ebene, grenze, exportPunkt.Value);
                            }
                            locations.Add(loc);
                        }
                    }
                }
                else if (areatextElement != null)
                {
                    PointF? exportPunkt = GetExportPoint(((ILayerElement)areatextElement).RepresentativePoint);
                    uint grenze = MGeographie.NullIndex;
                    if (exportPunkt.HasValue)
                    {
                        grenze = CreationHelper.GetNächsteGrenze(ebene, grenzenMitText, exportPunkt.Value);
                    }
                    if (ExportBordertextPoints && grenze != MGeographie.NullIndex)
                    {
                        MGrenztextLocation loc = new MGrenztextLocation();
                        loc.Point = exportPunkt.Value;
                        loc.Grenzsegment = grenze;
                        if (anschmiegen)
                        {
                            loc.Winkel = (ushort)CreationHelper.GetWinkelForBorderOnLine(ebene, grenze, exportPunkt.Value);
                        }
                        locations.Add(loc);
                    }
                }
                grenztext.m_locations = locations.ToArray();
                CheckTd(ebene, grenztext.TextDarstIndex);
                templEbene.SetGrenztext(grenztext);
                // Texts that follow the border get their angle from it, and the text is stored
                // again after AdjustRotationPointsForGrenztext has changed the new locations.
                if (anschmiegen)
                {
                    CreationHelper.AdjustRotationPointsForGrenztext(templEbene, grenztext, delegate (ushort idx) { return idx >= nExistingLocationPoints; });
                    templEbene.SetGrenztext(grenztext);
                }
            }
            if (warnedAbout65535)
            {
                m_mapCreator.LogError(PointF.Empty, "Übernehmen der Grenztexte in Ebene " + ebene.GetDisplayName(), "Nicht alle Grenztextbeschriftungen übernommen, da es mehr als 0xFFFF verschiedene gibt.");
            }


            // Names used by borders but without a text element still get a plain border text with
            // style 0.
            foreach (KeyValuePair<string, ushort> pair in nameDupes)
            {
                MGrenztext mGrenztext = templEbene.GetGrenztext(pair.Value);
                if (mGrenztext == null)
                {
                    mGrenztext = new MGrenztext();
                    mGrenztext.ID = pair.Value;
                    if (mGrenztext.ID != ushort.MaxValue)
                    {
                        mGrenztext.Name = pair.Key;
                        mGrenztext.TextDarstIndex = 0;
                        mGrenztext.SymbolDarstIndex = 0;
                        CheckTd(ebene, mGrenztext.TextDarstIndex);
                        templEbene.SetGrenztext(mGrenztext);
                    }
                }
            }

            // Conversion to topo areas happens only when the properties ask for areal topo and
            // every polyline segment was closed.
            if (iskopiereBordertext)
            {
                ebene.ConvertToTopoflaechen();
            }

            RaiseProgressFinished();
        }

        private void InsertFreieEbene(MGeoEbeneExt ebene)
        {
            if (this.LogicalLayer is MelraniaLogicalLayer)
            {
                InsertFreieEbeneMelraniaSrc(ebene);
            }
            else
            {
                InsertFreieEbeneGenericSrc(ebene);
            }
        }


        /// <summary>
        /// Adds each element whose point lies in the export area as a town symbol with name, symbol
        /// style and text style. IDs are 1, 2, 3 … when keys are not numeric or numbering is on;
        /// otherwise the key converted to long. Symbol and text styles come from the element, else
        /// from its layer, and are cloned, named after the layer and mapped through the style bags.
        /// </summary>
        private void InsertFreieEbeneGenericSrc(MGeoEbeneExt ebene)
        {
            if (!MelraniaBasedPhysicalMapCreator.HasNumericKeys(this))
            {
                this.ElementeNumerieren = true;
            }

            MGeoFreeTemplateEbene templEbene = ebene.GetMyStandardTemplateEbene() as MGeoFreeTemplateEbene;

            BeginProgress("Einfügen der Punkte");

            TextStyleBag<ushort> textStyleBag = this.m_mapCreator.GetTextStyleBag();
            PunctiformStyleBag<ushort> symbolStyleBag = this.m_mapCreator.GetSymbolStyleBag();

            IHasStyle lay = LogicalLayer as IHasStyle;
            IHasStyle layTx = AreatextLayer as IHasStyle;
            int idx = 0;
            foreach (ILayerElement p in LogicalLayer.Elements)
            {
                // Progress uses idx, which advances only for inserted points.
                if (!RaiseProgressChanged((float)Math.Floor(idx * 100f / (float)this.LogicalLayer.Elements.Count)))
                    throw new OperationCanceledException();
                if (ElementFilter != null && !ElementFilter.Contains(p.Key))
                    continue;
                PointF? pp = GetExportPoint(p.RepresentativePoint);
                if (pp != null)
                {
                    MAreaID pid = new MAreaID(++idx);
                    if (!this.ElementeNumerieren)
                    {
                        pid = new MAreaID(Convert.ToInt64(p.Key));
                    }
                    INameProperty np = p as INameProperty;
                    string territName = CreationHelper.ToMelraniaText(np == null ? p.ToString() : np.Name);
                    MGeoFreeStadtsymbol fst = new MGeoFreeStadtsymbol();
                    fst.SetMittelpunkt(pp.Value);
                    fst.SetSymboldarstellung(0);
                    fst.SetTextdarstellung(0);
                    fst.SetBindung(2);
                    fst.SetName(territName);
                    fst.SetID(pid);
                    IHasStyle ihs = p as IHasStyle;
                    if (ihs == null && lay != null)
                    {
                        ihs = lay;
                    }
                    if (ihs != null)
                    {
                        IStyle style = ihs.GetStyle();
                        IPunctiformStyle sty = style as IPunctiformStyle;
                        sty = sty.CloneTyped();
                        if (sty != null)
                        {
                            sty.Name = LogicalLayer.ToString();
                        }
                        fst.SetSymboldarstellung((ushort)(sty == null ? 0 : symbolStyleBag.GetTransformedStyle(sty)));
                    }
                    if (AreatextLayer != null)
                    {
                        var lelAreatext=AreatextLayer.Elements[p.Key];
                        ihs = lelAreatext as IHasStyle;
                        if (ihs == null && layTx != null)
                        {
                            ihs = layTx;
                        }
                        ITextualStyle style = ihs == null ? null : ihs.GetStyle() as ITextualStyle;
                        style = style.CloneTyped();
                        if (style != null)
                        {
                            style.Name = AreatextLayer.ToString();
                        }
                        fst.SetTextdarstellung(style == null ? (ushort)0 : textStyleBag.GetTransformedStyle(style));

                        INameProperty kvp = lelAreatext as INameProperty;
                        if (kvp != null)
                        {
                            fst.SetName(kvp.Name);
                        }
                    }
                    CheckTd(ebene, fst.GetTextdarstellung());
                    // Insertion is checked by reading the object back; UpdateBaseArea then links
                    // it to the geography.
                    templEbene.SetFreiesObjekt(pid, fst);


                    MGeoFreeObject freiesObjekt = templEbene.GetFreiesObjekt(pid);
                    if (freiesObjekt == null)
                    {
                        throw new InvalidOperationException("201908305: Das freie Objekt wurde nicht eingefügt.");
                    }
                    freiesObjekt.UpdateBaseArea(ebene.GetMyGeo());

                }
            }



            RaiseProgressFinished();
        }

        /// <summary>
        /// Copies the free objects of a MelraniaDecorationLayer's template Ebene into the target
        /// one. With a clip mask, a point outside every finest area is replaced by the inner point
        /// of an area within a tenth of the extent height, but only to decide whether the object
        /// lies in the mask; the copy keeps its original point, transformed. Objects without a text
        /// or symbol style are skipped, and free symbols throw.
        /// </summary>
        private void InsertFreieEbeneMelraniaSrc(MGeoEbeneExt ebene)
        {
            MGeoFreeTemplateEbene tebFrei = ebene.GetMyStandardTemplateEbene() as MGeoFreeTemplateEbene;


            MelraniaDecorationLayer frLayer = this.LogicalLayer as MelraniaDecorationLayer;
            if (frLayer == null)
            {
                throw new InvalidOperationException("201908306: LogicalLayer muss MelraniaDecorationLayer sein.");
            }
            MGeoFreeTemplateEbene tebFreiDest = frLayer.Ebene.GetMyTemplateEbene(frLayer.Template) as MGeoFreeTemplateEbene;
            if (tebFreiDest == null)
            {
                throw new InvalidOperationException("201908307: MelraniaDecorationLayer ist nicht mit MGeoFreeTemplateEbene verbunden.");
            }
            MGeoEbene feinsteEbene = frLayer.Geographie.GetFeinsteEbene();

            BeginProgress("Einfügen der Punkte");

            TextStyleBag<ushort> textStyleBag = this.m_mapCreator.GetTextStyleBag();
            textStyleBag.DefaultID = 1;
            PunctiformStyleBag<ushort> symbolStyleBag = this.m_mapCreator.GetSymbolStyleBag();
            symbolStyleBag.DefaultID = 1;
            uint anzFreieObjekte = tebFreiDest.GetFreeObjectCount();
            uint srcFreesCount = 0;
            foreach (MGeoFreeObject srcFrei in tebFreiDest.FreeObjects)
            {
                float percent = (float)Math.Floor(srcFreesCount++ * 100.0f / anzFreieObjekte);
                if (!RaiseProgressChanged(percent))
                    throw new OperationCanceledException();
                {
                    PointF srcPoint = srcFrei.GetMittelpunkt();
                    if (ClipMask != null
                        && feinsteEbene.AreaFromPoint(srcPoint) == MGeographie.NullIndex)
                    {
                        //element is placed right next to boundary of area.
                        uint srcGebIdx=feinsteEbene.AreaNearPoint(srcPoint, feinsteEbene.GetMyGeo().GetGstv().Height/10);
                        if (srcGebIdx != MGeographie.NullIndex)
                        {
                            PolyPolygonF area = feinsteEbene.GetAreaFPolygon(srcGebIdx);
                            srcPoint = area.InnerPoint;
                        }

                    }
                    srcPoint=TransformPoint(srcPoint);

                    PointF tgtPoint=TransformPoint(srcFrei.GetMittelpunkt());
                    if (ClipMask != null 
                        && !ClipMask.Contains(srcPoint))
                    {
                        continue;
                    }

                    ushort tId = 0;
                    ushort sId = 0;
                    {
                        var ss = srcFrei as MGeoFreeStadtsymbol;
                        if (ss != null)
                        {
                            tId = ss.GetTextdarstellung();
                            sId = ss.GetSymboldarstellung();
                        }
                        MGeoFreetext sf = srcFrei as MGeoFreetext;
                        if (sf != null)
                        {
                            tId = sf.GetTextdarstellung();
                        }
                        MGeoFreesymbol sfd = srcFrei as MGeoFreesymbol;
                        if (sfd != null)
                        {
                            throw new NotSupportedException();
                        }

                        // A clone of the source object gets styles remapped into the shared bags
                        // and names converted by ToMelraniaText.
                        if (tId != 0 || sId != 0)
                        {
                            var textHide = tebFreiDest.GetMyTemplate().GetTextdarstellung(tId);
                            var symHide = tebFreiDest.GetMyTemplate().GetSymboldarstellung(sId);

                            ushort tIdUnhide = 0;
                            ushort sIdUnhide = 0;
                            if (textHide != null)
                            {
                                var tst = new TextualStyle(textHide);
                                tIdUnhide = m_mapCreator.GetTextStyleBag().GetTransformedStyle(tst);
                            }
                            if (symHide != null)
                            {
                                var tst = new PunctiformStyle(symHide);
                                sIdUnhide = m_mapCreator.GetSymbolStyleBag().GetTransformedStyle(tst);
                            }

                            MGeoFreeObject neuesFree = srcFrei.CloneTyped();
                            neuesFree.SetMittelpunkt(tgtPoint);
                            ss = neuesFree as MGeoFreeStadtsymbol;
                            if (ss != null)
                            {
                                ss.SetName(CreationHelper.ToMelraniaText(ss.GetName()));
                                ss.SetTextdarstellung(tIdUnhide);
                                ss.SetSymboldarstellung(sIdUnhide);
                                CheckTd(ebene, tIdUnhide);
                            }
                            MGeoFreetext ft = neuesFree as MGeoFreetext;
                            if (ft != null)
                            {
                                ft.SetName(CreationHelper.ToMelraniaText(ft.GetName()));
                                ft.SetTextdarstellung(tIdUnhide);
                                CheckTd(ebene, tIdUnhide);
                            }
                            tebFrei.SetFreiesObjekt(neuesFree.GetID(), neuesFree);


                            MGeoFreeObject freiesObjekt = tebFrei.GetFreiesObjekt(neuesFree.GetID());
                            if (freiesObjekt == null)
                            {
                                throw new InvalidOperationException("201908308: Das freie Objekt wurde nicht eingefügt.");
                            }
                            freiesObjekt.UpdateBaseArea(ebene.GetMyGeo());

                        }
                    }
                }
            }



            RaiseProgressFinished();

        }


        /// <summary>
        /// Creates or finds the Ebene for this creator. For area targets, the first creator builds
        /// all area Ebenen at once from the key lengths of the leading area creators, and later
        /// area creators look theirs up by position. Other targets get a new Ebene at the end,
        /// after a bounding-rectangle area Ebene has been created if none exists.
        /// </summary>
        private MGeoEbeneExt CreateEbene()
        {
            if (this.Zieltyp == EbenentypEx.Gebietsgrenzenmaske)
            {
                throw new InvalidOperationException("201908309: Zu Gebietsgrenzenmasken darf keine Ebene erzeugt werden.");
            }

            MGeographieExt geoEnd = m_mapCreator.Geographie;
            MGeoEbeneExt ebeneEnd = null;


            bool isAreaEbene = this.Zieltyp == EbenentypEx.Gebietsebene;
            bool first = this == this.m_mapCreator.LayerCreators.First();
            if (isAreaEbene && first)
            {
                List<int> nameLenDiffs = new List<int>();
                bool mustInsertRefernce = false;
                int minSchlLen = -1;
                // Walks the creators until the first non-area one, replacing computed key lengths
                // with those from the layer properties. minSchlLen ends up as the first creator's
                // key length.
                foreach (MelraniaBasedPhysicalLayerCreator creator in this.m_mapCreator.LayerCreators)
                {
                    if (creator.Zieltyp != EbenentypEx.Gebietsebene)
                    {
                        break;
                    }

                    var lpebene=this.m_mapCreator.MelraniaProperties.Ebenenzuordnungen[creator.LogicalLayer];
                    if(lpebene!=null)
                    {
                        creator.Schlüssellänge=lpebene.Schluessellaenge;
                    }

                    nameLenDiffs.Add(creator.Schlüssellänge);

                    mustInsertRefernce |= creator.MustInsertRefernce;

                    if (minSchlLen < 0)
                    {
                        minSchlLen = creator.Schlüssellänge;
                    }
                }
                // Differences of key lengths: creators with lengths 8, 5, 2 give 2, 5, 8 after
                // reversing and then 2, 3, 3. With a reference, the last difference becomes 0 and
                // that Ebene gets the first creator's length.
                nameLenDiffs.Reverse();
                for (int i = nameLenDiffs.Count - 1; i >= 1; i--)
                {
                    nameLenDiffs[i] -= nameLenDiffs[i - 1];
                }
                if (mustInsertRefernce)
                {
                    nameLenDiffs[nameLenDiffs.Count - 1] = 0;
                }
                // The call returns one Ebene more than there are differences; the last one belongs
                // to this creator, the first.
                MGeoEbeneExt[] nlm3 = geoEnd.CreateAreaEbenenSafe(nameLenDiffs.ToArray(), mustInsertRefernce);
                if (nlm3.Length != nameLenDiffs.Count + 1)
                {
                    throw new InvalidOperationException();
                }
                if (mustInsertRefernce)
                {
                    nlm3[nlm3.Length - 1].SetStellen((ushort)minSchlLen);
                    nlm3[nlm3.Length - 1].SetStellenGesamt((ushort)minSchlLen);
                }


                ebeneEnd = nlm3[nlm3.Length - 1];
                geoEnd.GetGeoLevel().FeinsteEbene = geoEnd.GetAreaEbenenCount();
                return ebeneEnd;
            }
            else if (isAreaEbene)
            {
                // A later area creator at list position i uses Ebene number area-count − i.
                // Example: with three area Ebenen, position 1 gives Ebene 2.
                int idx = IndexOfThis(m_mapCreator.LayerCreators);
                if (idx < 0)
                {
                    throw new InvalidOperationException("849647325: LayerCreator not found.");
                }
                idx = geoEnd.GetAreaEbenenCount() - idx;
                ebeneEnd = geoEnd.GetEbene((ushort)idx, true) as MGeoEbeneExt;
                return ebeneEnd;
            }
            // Non-area layers need an area Ebene. When there is none, one is created with
            // key-length difference 1 and filled with the bounding rectangle, and the geography is
            // marked topographic.
            if (geoEnd.GetAreaEbenenCount() == 0)
            {

                MGeoEbeneExt[] nlm = geoEnd.CreateAreaEbenenSafe(new int[] { 1 }, false);
                if (nlm.Length != 2)
                {
                    throw new InvalidOperationException();
                }
                MGeoEbeneExt ebene = nlm[1];
                ebene.SetPlurName("Umschließendes Rechteck");
                ebene.SetSingName("Umschließendes Rechteck");


                InsertDummyBoundingBoxArea(ebene);

                geoEnd.SetTopoMelrania(true);
                geoEnd.SetTopoGeo(null);

            }
            // Point and decoration layers become free-object Ebenen; everything else becomes a
            // border Ebene.
            Ebenentyp type = Ebenentyp.Gebietsgrenzenebene;
            if (this.LogicalLayer is ILogicalPointLayer || this.LogicalLayer is ILogicalDecorationLayer)
            {
                type = Ebenentyp.Freiobjektebene;
            }
            MelraniaLogicalLayer gl = this.LogicalLayer as MelraniaLogicalLayer;

            MelraniaLayerProperties lpMapping = this.m_mapCreator.MelraniaProperties.Ebenenzuordnungen[LogicalLayer];
            // The border type comes from the layer properties, else the source Ebene, else the
            // next default. It is increased until GetEbene finds no Ebene for it.
            ushort nGrenzTyp = 0;
            if (lpMapping != null)
            {
                nGrenzTyp = lpMapping.Grenztyp;
            }
            else if (gl != null)
            {
                nGrenzTyp = gl.Ebene.GetGrenztyp();
            }
            else
            {
                nGrenzTyp = m_mapCreator.GetNextDefaultGrenztyp(type);
            }
            while (geoEnd.GetEbene(nGrenzTyp, false) != null)
            {
                nGrenzTyp++;
            }
            ushort ebenenr = geoEnd.GetEbenenCount();
            ebeneEnd = geoEnd.CreateEbene(nGrenzTyp, ebenenr, (byte)type, 0, null);
            return ebeneEnd;
        }


        /// <summary>
        /// Companion text layer used for area and free-object texts; CheckBordertexts may replace
        /// it.
        /// </summary>
        public ILogicalAreatextLayer AreatextLayer { get; set; }

        public ILogicalAreasymbolLayer AreasymbolLayer { get; set; }

        /// <summary>
        /// Border style source for area Ebenen; when it is null, CreateGrenzdarstellungen falls
        /// back to BaseBorderLayer.
        /// </summary>
        public ILogicalBorderLayer BorderLayer { get; set; }

        public ILogicalBorderLayer BaseBorderLayer { get; set; }

        public ILogicalBordertextLayer BordertextLayer { get; set; }
    }
}

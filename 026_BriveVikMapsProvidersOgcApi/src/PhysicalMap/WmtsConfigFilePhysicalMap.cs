/*
 * Represents a WMTS configuration file as a physical map. Open parses a connection string, loads
 * the capabilities document named by DSN, and keeps an optional Layer filter. It then derives
 * WmtsSettings either from a matching predefined raster service or from the document's
 * best-fitting tile matrix set. Browse results, the category, the date and the bounds all come
 * from the loaded document and its service keywords. Most members dereference the document, so
 * they need Open to have loaded it, and Dispose clears it again.
 */
using BriveVik.Drawing;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Maps.Providers.OgcApi.Properties;
using BriveVik.Maps.Providers.OgcApi.Tiles;
using BriveVik.Maps.Providers.OgcApi.Tiles.PredefinedRasterSystems;
using BriveVik.Maps.Providers.OgcApi.Wmts.Helper;
using BriveVik.Maps.Providers.OgcApi.Wmts.Model;
using BriveVik.Projection;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace BriveVik.Maps.Providers.OgcApi.PhysicalMap
{
    public class WmtsConfigFilePhysicalMap : IPhysicalMap, IWmtsPhysicalMap
    {
        #region [Private Fields]
        /// <summary>
        /// Set only by Open when a DSN is present, and cleared by Dispose. IsOpen tests it.
        /// </summary>
        private WmtsCapabilitiesDocument _document;
        #endregion

        #region [*** Constructors & Initialization ***]
        /// <summary>
        /// A process-wide flag. The browser uses it to skip maps whose browse result needs a
        /// license.
        /// </summary>
        public static bool IsDemoVersion { get; set; } = true;

        public WmtsConfigFilePhysicalMap()
        {
        }

        internal WmtsCapabilitiesDocument Document
        {
            get
            {
                // The assert fires only in debug builds. Release builds return null unchecked.
                System.Diagnostics.Debug.Assert(_document != null);
                return _document;
            }
        }
        #endregion

        #region [IServiceProviderSite Interface]
        public IServiceProvider ServiceProvider { get; set; }
        #endregion

        #region [IPhysicalMap Interface]
        protected virtual IGeoDataFormat GetGeoDataFormat()
        {
            return WmtsConfigFileGeoFormat.Instance;
        }
        public IGeoDataFormat GeoDataFormat
        {
            get { return GetGeoDataFormat(); }
        }

        /// <summary>
        /// Asks the factory for an instance registered under this format's name. The 'as' cast
        /// yields null if the factory returns some other type.
        /// </summary>
        public static WmtsConfigFilePhysicalMap CreateNewInstance(IServiceProvider serviceProvider)
        {
            return PhysicalMapFactory.Create(serviceProvider, WmtsConfigFileGeoFormat.Instance.Name) as WmtsConfigFilePhysicalMap;
        }

        /// <summary>
        /// A hook for subclasses. GetBrowseResult calls it last, so overrides see the fully built
        /// result.
        /// </summary>
        protected virtual void UpdateBrowseResult(BrowseResult br)
        {
        }

        internal void DoUpdateBrowseResult(BrowseResult br)
        {
            UpdateBrowseResult(br);
        }

        /// <summary>
        /// Builds on the static per-file result. Content id, description and category come from the
        /// document keywords. The "stand" text defaults to the Rasterkacheln resource unless the id
        /// is 117, and a "Date:" keyword overrides both. pathBase is computed again because the
        /// content id changed. Needs an open document.
        /// </summary>
        internal BrowseResult GetBrowseResult()
        {
            BrowseResult br = GetBrowseResult(Filename, null);
            br.description = Description;
            br.descriptionExt = string.Format("Kartendienst-Definition {0}", Path.GetFileNameWithoutExtension(Filename));
            br.ebenenCount = (uint)PhysicalLayers.Count();
            br.contentId = CategoryID;
            br.contentIdDescription = BrowseResugaltaTix.GetContentIdDescription(br.contentId, Category);
            if (br.contentId != 117u)
            {
                br.stand = Properties.Resources.Rasterkacheln;
            }
            if (Stand != null)
            {
                br.stand = Stand;
            }
            br.pathBase = BrowseResugaltaTix.GetPath(br);
            br.isAdditionalLayer = true;

            // Bounds are attached only when the first document layer has non-empty lat/lon bounds,
            // tagged with the WGS84 WKT.
            if (BoundsAvailable)
            {
                br.boundingBox = GetLatLonBounds();
                br.boundingBoxProj = SpatialReference.LatLonWGS84.WktString;
            }

            // Reparses the connection string and sets its Path parameter to the display path, then
            // writes it back.
            var connectionParameters = BriveVik.Common.Strings.ConnectionStringParser.Parse(br.connectionString);
            string path = BrowseResugaltaTix.GetDisplayPath(br, false);
            BriveVik.Common.Strings.ArgumentParser.Set(connectionParameters, "Path", path);
            br.connectionString = connectionParameters.ToString(true);

            UpdateBrowseResult(br);

            return br;
        }

        /// <summary>
        /// A null layer makes a map-service result. A layer name adds it to the connection string
        /// and marks the type and image as Layer. pathBase is set before localization is applied.
        /// </summary>
        internal static BrowseResult GetBrowseResult(string filename, string layer)
        {
            var cs = new ConnectionStringBuilder(WmtsConfigFileGeoFormat.Instance.Name, filename);
            if (layer != null)
            {
                cs.Layer = layer;
            }

            BrowseResult br = new BrowseResult();
            br.provider = WmtsConfigFileGeoFormat.Instance.Name;
            br.connectionString = cs.GetConnectionString();
            br.filename = filename;
            br.type = layer == null ? BrowseResultType.MapService : BrowseResultType.Layer;
            br.contentId = WmtsConfigFileGeoFormat.Instance.DefaultContentID;
            br.ebenenCount = 1;
            br.ebene = 0;
            br.ebeneEntityCount = uint.MaxValue;
            if (layer != null)
                br.image = BrowseResultImageTypes.WmtsFile | BrowseResultImageTypes.TileMapServiceFile | BrowseResultImageTypes.Layer;
            else
                br.image = BrowseResultImageTypes.WmtsFile | BrowseResultImageTypes.TileMapServiceFile | BrowseResultImageTypes.MapService;
            br.canCreateNewMap = true;

            br.pathBase = BrowseResugaltaTix.GetPath(br);
            BrowseResugaltaTix.ApplyLocalization(br);

            return br;
        }
        #endregion

        #region [IPhysicalMap Members]
        public bool IsOpen { get { return _document != null; } }

        /// <summary>
        /// LayerFilter is set first, because GetWmtsSettings selects the first layer through the
        /// filtered PhysicalLayers. Without a Layer parameter, an earlier filter stays in place.
        /// Without DSN, no document is loaded. The settings are then computed with
        /// ProjectionSettings as the preferred spatial reference.
        /// </summary>
        public void Open(string connection, CancellationToken cancellationToken = default(CancellationToken))
        {
            var paramenters = BriveVik.Common.Strings.ConnectionStringParser.Parse(connection);

            string layerFilter;
            if (BriveVik.Common.Strings.ArgumentParser.TryGetFirstValue(paramenters, "Layer", out layerFilter))
            {
                LayerFilter = layerFilter;
            }

            string filename;
            if (BriveVik.Common.Strings.ArgumentParser.TryGetFirstValue(paramenters, "DSN", out filename))
            {
                Filename = filename;

                WmtsCapabilitiesDocument wmtsDocument = new WmtsCapabilitiesDocument();
                wmtsDocument.Open(Filename);
                _document = wmtsDocument;
            }

            m_connectionString = connection;
            // May be null when no layer survives the filter, no matrix set fits, or no tile system
            // can be built.
            WmtsSettings = GetWmtsSettings(ProjectionSettings);
        }

        /// <summary>
        /// A layer whose predefined service name matches a registered service's caption or key
        /// takes that service's URL, tile system, format and zoom range. Otherwise the values come
        /// from the document and its best matrix set. In both cases the caption is then replaced by
        /// the browse-result description. Bounds come from the first filtered layer's lat/lon
        /// bounds.
        /// </summary>
        private WmtsSettings GetWmtsSettings(SpatialReference preferredSpatialReference)
        {
            WmtsSettings wmtsSettings = new WmtsSettings();

            var firstLayer = this.PhysicalLayers.Cast<WmtsConfigFilePhysicalLayer>().FirstOrDefault();
            if (firstLayer == null)
                return null;
            var wmtsLayer = firstLayer.WmtsCapabilitiesDocumentLayer;
            var predefinedService = GetPredefinedService(_svc =>
                        _svc.Caption == firstLayer.PredefinedServiceName ||
                        _svc.Key == firstLayer.PredefinedServiceName);
            if (predefinedService != null)
            {
                wmtsSettings.PredefinedServiceId = predefinedService.Key;
                wmtsSettings.TilesUrl = predefinedService.GetImageUrlScheme;
                wmtsSettings.Attribution = predefinedService.CopyrightString;
                wmtsSettings.TileSystem = predefinedService.TileSystem;
                wmtsSettings.TileFormat = predefinedService.TileFormat;
                wmtsSettings.ZoomlevelMin = predefinedService.MinZoomlevel;
                wmtsSettings.ZoomlevelMax = predefinedService.MaxZoomlevel;
                wmtsSettings.Caption = predefinedService.Caption;
            }
            else
            {
                wmtsSettings.Attribution = Document.Service.Fees;
                var tileMatrixSet = GetBestFittingMatrixSet(Document, wmtsLayer, preferredSpatialReference);
                if (tileMatrixSet == null)
                    return null;
                wmtsSettings.TilesUrl = OGCToLtConverter.GetLtFormattedUrl(wmtsLayer, tileMatrixSet.ID);
                var ts = OGCToLtConverter.GetLtTileSystem(tileMatrixSet);
                if (ts == null)
                    return null;
                wmtsSettings.TileSystem = ts;
                wmtsSettings.TileFormat = BriveVik.Maps.Providers.OgcApi.Tiles.Provider.TileFormats.Raster;
                // The zoom maximum comes from MaxTileMatrixID. If that is negative, it uses the
                // largest numeric matrix id, so ids 0 to 15 give 15. If it is still negative, 18
                // is used.
                wmtsSettings.ZoomlevelMax = tileMatrixSet.MaxTileMatrixID;
                if (wmtsSettings.ZoomlevelMax < 0 &&
                    tileMatrixSet.TileMatrices.FirstOrDefault() != null)
                {
                    wmtsSettings.ZoomlevelMax = tileMatrixSet.TileMatrices.Select(_tm => _tm.NumericID).Max();
                }
                if (wmtsSettings.ZoomlevelMax < 0)
                {
                    wmtsSettings.ZoomlevelMax = 18;
                }
                wmtsSettings.ZoomlevelMin = 0;
            }

            var br = this.GetBrowseResult();
            if (br != null)
                wmtsSettings.Caption = br.description;

            wmtsSettings.Bounds = new GeoBounds(wmtsLayer.LatLonBounds, SpatialReference.LatLonWGS84);

            return wmtsSettings;
        }

        /// <summary>
        /// Needs ServiceProvider to supply IPredefinedRasterSystems, and otherwise returns null
        /// after a trace assertion. Returns the first service that matches the selector.
        /// </summary>
        private PredefinedWmtsService GetPredefinedService(Predicate<PredefinedWmtsService> selector)
        {
            if (selector == null)
                return null;
            var provider = ServiceProvider?.GetService<IPredefinedRasterSystems>();
            BriveVik.Common.Logging.TraceHelper.Assert(provider != null);
            if (provider == null)
                return null;
            return provider.GetServices().Where(_svc => selector(_svc)).FirstOrDefault();
        }

        /// <summary>
        /// Considers only matrix sets listed by the layer. With no preferred reference, the first
        /// compatible set in document order is returned. Otherwise the layer's lat/lon bounds are
        /// converted to the preferred reference. Each set's projection is then rated by the error
        /// of an affine approximation over that extent. The lowest error wins, ties keep the
        /// earlier set, and null means none qualified.
        /// </summary>
        private static WmtsCapabilitiesDocumentTileMatrixSet GetBestFittingMatrixSet(WmtsCapabilitiesDocument doc, WmtsCapabilitiesDocumentLayer layer, SpatialReference preferredSr)
        {
            // Kompatible Kachelmatrizen ermitteln
            string[] compatibleMatixSets = layer.TileMatrixSetIDs.ToArray();

            // Korrektur Extent in CRS der Kachelmatrix transformieren
            RectangleF extentCrs = RectangleF.Empty;
            if (preferredSr != null)
            {
                Projection.Projection preferedProj = ProjectionCache.Instance.Get(preferredSr, SpatialReference.LatLonWGS84);
                extentCrs = preferedProj.RetransformBounds(layer.LatLonBounds);
            }

            // Datenquelle auswählen, die am besten für das bevorzugte CRS und die Ausdehnnung passt
            double minError = double.MaxValue;
            WmtsCapabilitiesDocumentTileMatrixSet bestTileMatixSet = null;
            foreach (var tmSet in doc.TileMatrixSets)
            {
                if (tmSet != null && compatibleMatixSets.Contains(tmSet.ID))
                {
                    if (preferredSr == null)
                        return tmSet;

                    var ltTileSystem = OGCToLtConverter.GetLtTileSystem(tmSet);
                    if (ltTileSystem != null && ltTileSystem.ProjectionSettings != null)
                    {
                        // Zu prüfende Datenquelle transformieren
                        AffineApproximation transTilesProj = new AffineApproximation(preferredSr, ltTileSystem.ProjectionSettings, extentCrs);
                        double currError = transTilesProj.CalcError(transTilesProj.Matrix);
                        if (currError < minError)
                        {
                            bestTileMatixSet = tmSet;
                            minError = currError;
                        }
                    }
                }
            }

            return bestTileMatixSet;
        }

        /// <summary>
        /// Falls back to the Internetkarte resource when the service title is null or empty.
        /// </summary>
        public string Description
        {
            get
            {
                System.Diagnostics.Debug.Assert(_document != null);
                string desc = _document.Service.Title;
                if (string.IsNullOrEmpty(desc))
                    desc = Properties.Resources.Internetkarte;
                return desc;
            }
        }

        private static string CategoryMark = "Category:";

        /// <summary>
        /// Returns the text after the first keyword that starts with "Category:". Keywords starting
        /// with "Category-ID:" do not match this prefix.
        /// </summary>
        public string Category
        {
            get
            {
                System.Diagnostics.Debug.Assert(_document != null);
                var kwl = _document.Service.Keywords;
                foreach (var kw in kwl)
                {
                    if (kw.StartsWith(CategoryMark))
                        return kw.Substring(CategoryMark.Length);
                }
                return null;
            }
        }

        private static string CategoryIDMark = "Category-ID:";

        /// <summary>
        /// Returns the number from the first "Category-ID:" keyword that parses as a uint. Keywords
        /// that fail to parse are skipped, and 117 is the default.
        /// </summary>
        public uint CategoryID
        {
            get
            {
                uint id = 117u;
                System.Diagnostics.Debug.Assert(_document != null);
                var kwl = _document.Service.Keywords;
                foreach (var kw in kwl)
                {
                    if (kw.StartsWith(CategoryIDMark) &&
                        uint.TryParse(kw.Substring(CategoryIDMark.Length), out id))
                        return id;
                }
                return 117u;
            }
        }

        private static string DateMark = "Date:";

        /// <summary>
        /// Returns the raw text after the first "Date:" keyword, unparsed, or null if there is
        /// none.
        /// </summary>
        public string Stand
        {
            get
            {
                System.Diagnostics.Debug.Assert(_document != null);
                var kwl = _document.Service.Keywords;
                foreach (var kw in kwl)
                {
                    if (kw.StartsWith(DateMark))
                    {
                        return kw.Substring(DateMark.Length);
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Builds new layer wrappers on every read. Layers without a title or tile URL are skipped
        /// unless they name a predefined service. A set LayerFilter keeps only the layer whose ID
        /// matches it exactly.
        /// </summary>
        public IEnumerable<IPhysicalLayer> PhysicalLayers
        {
            get
            {
                System.Diagnostics.Debug.Assert(Document != null);
                var res = new List<IPhysicalLayer>();
                foreach (var wmtsLayer in Document.Layers)
                {
                    var hasPredefinedService = !String.IsNullOrEmpty(wmtsLayer.PredefinedServiceName);
                    if (String.IsNullOrEmpty(wmtsLayer.Title) && !hasPredefinedService)
                        continue;
                    if (String.IsNullOrEmpty(wmtsLayer.TileUrl) && !hasPredefinedService)
                        continue;
                    if (!String.IsNullOrEmpty(LayerFilter) && wmtsLayer.ID != LayerFilter)
                        continue;
                    res.Add(new WmtsConfigFilePhysicalLayer(this, wmtsLayer));
                }
                return res;
            }
        }

        /// <summary>
        /// Searches all document layers by ID, ignoring the filter, and returns null if none match.
        /// </summary>
        internal WmtsCapabilitiesDocumentLayer GetLayer(string layer)
        {
            return Document.Layers.Where(_l => _l.ID == layer).FirstOrDefault();
        }

        /// <summary>
        /// The first document layer whose ID equals a predefined service key supplies that
        /// service's projection, or the VirtualEarth tile system's projection if the service has
        /// none. Otherwise the first matrix set's supported CRS is parsed. Returns null when no
        /// matrix set or CRS is present.
        /// </summary>
        public SpatialReference ProjectionSettings
        {
            get
            {
                // Es es ein vordefinierter Dienst, verwenden wir dessen ProjectionSettings
                foreach (WmtsCapabilitiesDocumentLayer layer in _document.Layers)
                {
                    if (String.IsNullOrEmpty(layer.ID))
                        continue;
                    var pd = GetPredefinedService(_svc => _svc.Key == layer.ID);
                    if (pd != null)
                    {
                        if (pd.TileSystem?.ProjectionSettings != null)
                            return pd.TileSystem.ProjectionSettings;
                        return BriveVik.Maps.Providers.OgcApi.Tiles.TileSystem.VirtualEarthTileSystem.ProjectionSettings;
                    }
                }
                var tms = _document.TileMatrixSets.FirstOrDefault();
                if (tms == null)
                    return null;
                var wkt = tms.SupportedCRs;
                if (wkt == null)
                    return null;
                var st = SpatialReferenceExtractor.GetSpatialReference(wkt);
                return st;
            }
        }

        /// <summary>
        /// Looks at the first document layer without applying LayerFilter, so it may be a different
        /// layer from the one used by GetWmtsSettings.
        /// </summary>
        public bool BoundsAvailable
        {
            get
            {
                var layer = _document.Layers.FirstOrDefault();
                if (layer != null)
                    return !layer.LatLonBounds.IsEmpty;
                return false;
            }
        }

        RectangleF GetLatLonBounds()
        {
            var layer = _document.Layers.FirstOrDefault();
            if (layer == null)
                return RectangleF.Empty;
            return layer.LatLonBounds;
        }

        /// <summary>
        /// Transforms the first layer's lat/lon bounds into ProjectionSettings when that is known.
        /// Otherwise the bounds stay in lat/lon.
        /// </summary>
        public RectangleF Bounds
        {
            get
            {
                RectangleF bounds = GetLatLonBounds();
                if (ProjectionSettings != null)
                    bounds = ProjectionCache.Instance.Get(SpatialReference.LatLonWGS84, ProjectionSettings).TransformBounds(bounds);
                return bounds;
            }
        }

        public bool IsCompatibleTo(IPhysicalMap other)
        {
            return false;
        }

        /// <summary>
        /// After disposal IsOpen is false, and members that read the document no longer work.
        /// </summary>
        public void Dispose()
        {
            _document = null;
            ServiceProvider = null;
        }

        #region [IWmtsPhysicalMap Members]
        public WmtsSettings WmtsSettings { get; private set; }

        private string m_connectionString;
        /// <summary>
        /// The exact string last passed to Open.
        /// </summary>
        public string ConnectionString { get { return m_connectionString; } }

        public uint ContentID { get { return WmtsConfigFileGeoFormat.Instance.DefaultContentID; } }

        public string Filename { get; private set; }

        public string LayerFilter { get; private set; }
        #endregion

        #region [IBrowsable Implementation]
        /// <summary>
        /// Sets Filename before Open. Open replaces it with the DSN value when one is present.
        /// </summary>
        public void SetBrowseFileName(string filename)
        {
            Filename = filename;
        }
        #endregion
        #endregion
    }

    /// <summary>
    /// Carries the tile service settings that Open derives. Null zoom bounds mean unset. This file
    /// sets neither UsageHintUrl, ProviderWebsiteUrl, PreferredSpatialReference, MapboxStyleUrl nor
    /// BearerToken.
    /// </summary>
    public class WmtsSettings
    {
        #region [Public Properties]
        public string Caption { get; set; }

        public string PredefinedServiceId { get; set; }

        public string TilesUrl { get; set; }

        public string Attribution { get; set; }

        public string UsageHintUrl { get; set; }

        public string ProviderWebsiteUrl { get; set; }

        public TileSystem TileSystem { get; set; }

        public BriveVik.Maps.Providers.OgcApi.Tiles.Provider.TileFormats TileFormat { get; set; }

        public IGeoBounds Bounds { get; set; }

        public double? ZoomlevelMin { get; set; }

        public double? ZoomlevelMax { get; set; }

        public SpatialReference PreferredSpatialReference { get; set; }

        public string MapboxStyleUrl { get; set; }

        public Func<string> BearerToken { get; set; }
        #endregion
    }
}

/*
 * A Mercator raster layer driven by a connection string, whose tile service settings are resolved
 * on demand. GetWmtsSettings parses the Provider from the string, opens the matching physical map
 * and caches the WMTS settings it exposes. It also adopts the provider's connection string and a
 * caption; assigning ConnectionString drops that cache. An optional default viewport with its own
 * spatial reference replaces the stored location and clips the covered area. A static initializer
 * copies resolved settings into a layer, and CreateStyleGeneratorFromUrlAsync downloads the
 * service's Mapbox style. XML stores the connection string and projection as attributes and writes
 * the viewport after the base data.
 */
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Geometry;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.Strings;
using BriveVik.Common.Web;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Geometry;
using BriveVik.GDI.Rtf;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.OgcApi.PhysicalMap;
using BriveVik.Maps.Providers.OgcApi.Tiles.PredefinedRasterSystems;
using BriveVik.Maps.Providers.Winforms;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.JSONStyle;
using BriveVik.Projection;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Editor;
using BriveVik.WindowlessComponents.Special;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Xml;

using System.Data;
using BriveVik.Maps.Providers.Coordinates;
using System.Net.Http;
using System.Net.Http.Headers;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using ParallelogramF = BriveVik.Drawing.Drawing2D.ParallelogramF;

namespace BriveVik.Easymap.Controls.WindowlessComponents
{
    public class EMSpecialRasterLayer : EMUserDefinedMercatorRasterLayer
    {
        public EMSpecialRasterLayer() 
        {
        }

        public virtual string ConnectionString
        {
            get
            {
                return _connectionString;
            }
            set
            {
                // Every assignment clears the cached settings, even one with an unchanged string,
                // so the next GetWmtsSettings call opens the provider again.
                _connectionString = value;
                WmtsSettings = null; //zurücksetzen
            }
        }
        private string _connectionString;

        /// <summary>
        /// Standardansicht
        /// </summary>
        /// <remarks>Wenn null wird die dem Layer zuordnetbare Bbox-Standardvorgabe aktzeptiert</remarks>
        public ParallelogramF DefaultViewport
        {
            get
            {
                return _defaultViewport;
            }
            set
            {
                _defaultViewport = value;
            }
        }
        private ParallelogramF _defaultViewport;

        /// <summary>
        /// Geografisches System der Ansicht
        /// </summary>
        /// <remarks>Wenn die Einstellung null ist wird von einer Übereinstimmung mit dem Geographic Area des Layers ausgegangen</remarks>
        public BriveVik.Projection.SpatialReference DefaultViewportProjectionSettings
        {
            get
            {
                return _defaultViewportProjectionSettings;
            }
            set
            {
                _defaultViewportProjectionSettings = value;
            }
        }
        /// <summary>
        /// Spatial reference the DefaultViewport is expressed in. It starts as Google Mercator, so
        /// a viewport given in Mercator needs no extra setting.
        /// </summary>
        private BriveVik.Projection.SpatialReference _defaultViewportProjectionSettings = BriveVik.Projection.SpatialReference.GoogleMercator;



        public override BriveVik.Drawing.Drawing2D.ParallelogramF Location
        {
            get
            {
                // While a DefaultViewport exists it takes precedence. The setter still stores into
                // base.Location, but this getter does not return that value until DefaultViewport
                // is null again.
                if (DefaultViewport != null)
                {
                    var ps = DefaultViewport;
                    var geogra = this.Parent as BriveVik.WindowlessComponents.Special.Predefined.GeographicArea;
                    // The viewport is projected only when the parent is a GeographicArea and a
                    // source reference is set. Otherwise it is returned in its stored coordinates.
                    if ((geogra != null) && (_defaultViewportProjectionSettings != null))
                    {
                        var proj = ProjectionCache.Instance.Get(_defaultViewportProjectionSettings, geogra.ProjectionSettings);
                        ps = proj.TransformParallelogram(ps);

                        //piegeleigerade Rechtecke nach Drehung/Kippung/Scherung/Proj-Transform in ein echtes durch Bounds repair
                        ps = new ParallelogramF(ps.Bounds);
                    }

                    return ps;
                }

                return base.Location;
            }
            set
            {
                base.Location = value;
            }
        }

        /// <summary>
        /// Zusätzlich zur base-Methode wird die Überlappung mit DefaultViewport berücksichtigt
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        protected override IGeoBounds CalcCoveredArea(PaintArgs e)
        {
            // The base coverage is computed first and then narrowed by the viewport, if there is
            // one.
            var result = base.CalcCoveredArea(e);

            //Area berücksichtigen

            var da = DefaultViewport;
            if (da == null)
            {
                return result;
            }
            //in geographic transformieren
            var proj = ProjectionCache.Instance.Get(this.DefaultViewportProjectionSettings,
                SpatialReference.LatLonWGS84);
            // The viewport is converted to WGS84 latitude and longitude, and its axis-aligned
            // bounds are intersected with the base result.
            da = proj.TransformParallelogram(da);

            result = result.Intersect(da.Bounds);

            return result;
        }

        public BriveVik.Maps.Providers.OgcApi.PhysicalMap.WmtsSettings WmtsSettings
        {
            get;
            protected set;
        }

        /// <summary>
        /// Holt die WmtsSettings
        /// und korrigiert ggf die ConnectionString-Einstellung
        /// </summary>
        public BriveVik.Maps.Providers.OgcApi.PhysicalMap.WmtsSettings GetWmtsSettings(bool forceRefresh = false)
        {
            // Cached settings are returned as they are, so forceRefresh only has an effect when
            // the cache is empty.
            if (WmtsSettings != null)
            {
                return WmtsSettings;
            }

            var dict = BriveVik.Common.Strings.ConnectionStringParser.Parse(this.ConnectionString);
            string ptyp;
            // A connection string without a Provider entry yields null before any provider is
            // created.
            if (!ArgumentParser.TryGetFirstValue(dict, "Provider", out ptyp))
            {
                return null;
            }

            var cs = ConnectionString;
            // ForceRefresh=True is added to a local copy only. The stored ConnectionString changes
            // only if the provider later returns settings.
            if (forceRefresh)
            {
                cs = BriveVik.Maps.Providers.ConnectionStringBuilder.ReplaceSetting(
                    cs, "ForceRefresh", true.ToString());
            }

            var providerInfo = Maps.Providers.PhysicalMapFactory.Create(this, ptyp);
            if (providerInfo == null)
            {
                return null;
            }

            // The provider is disposed once its settings and connection string have been read.
            using (var phys = providerInfo)
            {
                phys.Open(cs, CancellationToken.None);
                var wmtsPhys = phys as BriveVik.Maps.Providers.OgcApi.PhysicalMap.IWmtsPhysicalMap;
                if (wmtsPhys != null)
                {
                    var wmtsSettings = wmtsPhys.WmtsSettings;
                    if (wmtsSettings != null)
                    {
                        // The order matters here: the ConnectionString setter clears WmtsSettings,
                        // so the cache must be assigned after it or it would be lost at once.
                        this.ConnectionString = phys.ConnectionString;
                        this.WmtsSettings = wmtsSettings;
                    }
                }
            }

            // The caption comes from the originally parsed string and is set even when the
            // provider delivered no settings. For example, a caption "Streets" with style "dark"
            // becomes "Streets - dark".
            if (ArgumentParser.TryGetFirstValue(dict, "LayerCaption", out var layerCaption))
            {
                this.LayerCaption = layerCaption ?? string.Empty;

                var (_, _, sty2) = BriveVik.Maps.Providers.ConnectionStringHelper.GetStyle(dict);
                if (!string.IsNullOrEmpty(sty2))
                {
                    this.LayerCaption += " - " + sty2;
                }
            }
            // Null when the provider is not a WMTS map or exposes no settings.
            return WmtsSettings;
        }

        /// <summary>
        /// Written only by GetWmtsSettings and restored by the temporary overload; it stays null
        /// until a LayerCaption entry has been read.
        /// </summary>
        public string LayerCaption { get; private set; }

        /// <summary>
        /// With createTemp the provider is opened anew (the cache is ignored) and the fresh settings
        /// are returned as a temporary object: the layer keeps its connection string, caption and
        /// cached settings. Without createTemp this is GetWmtsSettings(forceRefresh).
        /// </summary>
        public BriveVik.Maps.Providers.OgcApi.PhysicalMap.WmtsSettings GetWmtsSettings(bool createTemp, bool forceRefresh = false)
        {
            if (!createTemp)
            {
                return GetWmtsSettings(forceRefresh);
            }

            var cachedSettings = WmtsSettings;
            var connectionString = ConnectionString;
            var layerCaption = LayerCaption;
            // Emptying the cache makes the inner call open the provider. Its result is taken
            // before the finally block runs, so the caller gets the fresh object.
            WmtsSettings = null;
            try
            {
                return GetWmtsSettings(forceRefresh);
            }
            finally
            {
                // The setter clears the cache, so the cached settings are put back after it.
                ConnectionString = connectionString;
                WmtsSettings = cachedSettings;
                LayerCaption = layerCaption;
            }
        }

        #region ReadXml and WriteXml

        public override void ReadXml(XmlReader reader)
        {
            var hlp = new LTXmlReaderHelper(reader);

            // A missing attribute keeps the current connection string. Going through the property
            // also discards any cached settings.
            ConnectionString = hlp.GetAttribute("ConnectionString", ConnectionString);
            var ps = hlp.GetAttribute("DefaultViewportProjectionSettings", (string)null);

            //Wegen PolygonF-Problems wird DefaultViewport verzögert eingelesen.

            hlp.ReadDelayed("DefaultViewport", (p) => { this._defaultViewport = p; }
                );

            hlp.ReadElements(base.ReadXml);
            // The projection is applied only after the base elements are read. Without the
            // attribute, the instance keeps its current reference.
            if (ps != null)
            {
                this._defaultViewportProjectionSettings = BriveVik.Projection.SpatialReference.FromStringAutodetectFormat(ps);
            }
        }


        public override void WriteXml(XmlWriter writer)
        {
            var hlp = new LTXmlWriterHelper(writer);

            hlp.WriteAttributeString("ConnectionString", ConnectionString);
            // No attribute is written for a null reference, so ReadXml later leaves whatever value
            // the loading instance already holds.
            if (_defaultViewportProjectionSettings != null)
            {
                hlp.WriteAttributeString("DefaultViewportProjectionSettings", _defaultViewportProjectionSettings.WktString);
            }

            hlp.WriteBaseClass(base.WriteXml);

            //Wegen PolygonF-Problemen wird DefaultViewport als letztes geschrieben und verzögert eingelesen
            if (_defaultViewport != null)
            {
                // Written after the base content, matching the delayed read in ReadXml.
                hlp.Write("DefaultViewport", _defaultViewport);
            }
        }

        #endregion

        /// <summary>
        /// Lädt die Mapbox-Style-Datei des Dienstes herunter
        /// (über den Download-Cache)
        /// und erzeugt daraus einen Style-Generator.
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <param name="modifiedOnly">Nur bei geänderter Datei einen Generator liefern, Fehler ergeben null</param>
        /// <returns></returns>
        public async Task<IMapBoxStyleGenerator> CreateStyleGeneratorFromUrlAsync(CancellationToken cancellationToken, bool modifiedOnly)
        {
            // Without a connection string there is nothing to resolve, so no download is
            // attempted.
            if (this.ConnectionString == null)
            {
                return null;
            }

            var dlh = new BriveVik.Common.Web.DownloadCacheArgs()
            {
                CancellationToken = cancellationToken,
                DefaultFileExtension = ".mbstyle",
            };

            // Uses the cached settings when present. A service without a style URL gives null.
            var info = GetWmtsSettings();
            if (! (info?.MapboxStyleUrl != null))
            {
                return null;
            }

            if (dlh.ClientFactory == null)
            {
                // The token function is invoked once here. Every client the factory creates sends
                // the same captured value as an "Authorization: Bearer <token>" header.
                var token = info?.BearerToken?.Invoke();
                if (token != null)
                {
                    dlh.ClientFactory = () =>
                    {
                        var res = BriveVik.Common.Web.RequestHelper.CreateDefaultHttpClient();

                        res.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);

                        return res;
                    };
                }
            }

            // ConfigureAwait(false) lets the rest of this method continue on a thread-pool thread
            // instead of the caller's context.
            var r = await BriveVik.Common.Web.DownloadCache.Instance.DownloadAsync(info.MapboxStyleUrl, dlh).ConfigureAwait(false);
            if (!r.IsValid)
            {
                // A failed download returns null in modifiedOnly mode and throws otherwise.
                if (modifiedOnly)
                {
                    return null;
                }
                else
                {
                    throw new Exception($"Download of {info.MapboxStyleUrl} failed.");
                }
            }

            // When modifiedOnly is false, an unchanged cached file is still parsed and returned.
            if (modifiedOnly && r.NotModified)
            {
                return null;
            }
            var sty = BriveVik.Maps.VectorTiles.Styles.MapboxGL.JSONStyle.MapBoxStyleGenerator.FromJSONAsPath(r.Filename);
            return sty;
        }


        #region Code for initialisation

        /// <summary>
        /// Setzt die Standardvorgaben der Fenstergrenzen und des Projektionssystems.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="layer"></param>
        /// <param name="serviceProvider"></param>
        public static void InitLayerWithWmtsSettings(WmtsSettings info, 
            EMSpecialRasterLayer layer,
            IServiceProvider serviceProvider)
        {
            // Two ways to initialise: a predefined service is looked up by id, otherwise the
            // individual tile settings are copied. The lookup requires an IPredefinedRasterSystems
            // service and throws InvalidOperationException without one.
            if (info.PredefinedServiceId != null)
            {
                var rsvc = serviceProvider?.GetService<IPredefinedRasterSystems>();
                if (rsvc == null)
                {
                    throw new InvalidOperationException("20240917: IPredefinedRasterSystems-Service nicht verfügbar");
                }


                {
                    // The first service whose Key equals the id is taken; no match throws.
                    var rsp = rsvc.GetServices()
                        .Where((_svc) => _svc.Key == info.PredefinedServiceId)
                        .FirstOrDefault();
                    if (rsp == null)
                    {
                        throw new Exception("Unknown map service");
                    }

                    TraceHelper.Assert(rsvc != null);

                    // The cast throws if the matching entry is not a PredefinedWmtsService.
                    // Assigning the service is expected to fill FormatString, as the following
                    // assertion checks.
                    layer.PredefinedService = (PredefinedWmtsService)rsp;
                    TraceHelper.Assert(layer.FormatString != null);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(info.Attribution))
                {
                    layer.CopyrightString = info.Attribution;
                }

                layer.FormatString = info.TilesUrl;
                layer.UsageHintUrl = info.UsageHintUrl;
                layer.ProviderWebsiteUrl = info.ProviderWebsiteUrl;

                TraceHelper.Assert(info.TileSystem != null);
                layer.TileSystem = info.TileSystem;
                layer.TileFormat = info.TileFormat;
                // Missing zoom limits keep the layer's current values. Math.Round rounds half to
                // even, so 18.6 becomes 19 and 18.5 becomes 18.
                if (info.ZoomlevelMax.HasValue)
                {
                    layer.MaxZoomlevel = (int)Math.Round(info.ZoomlevelMax.Value);
                }

                if (info.ZoomlevelMin.HasValue)
                {
                    layer.MinZoomlevel = (int)Math.Round(info.ZoomlevelMin.Value);
                }
            }
        }
        #endregion
    }
}

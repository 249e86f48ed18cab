/*
 * Opens a MapApi map that serves vector tiles and derives its tile settings from the connection
 * string. Open checks Provider and DSN, then builds WmtsSettings synchronously. Settings are first
 * read from connection string keys. If no TilesUrl is known yet, the service's tile sets are
 * queried for a WebMercatorQuad set, which supplies the tile URL and zoom range. These values are
 * written back into ConnectionString so that reopening with it skips the server query. Bounds come
 * from a WGS84 BBox and are projected into the preferred spatial reference, and bearer tokens come
 * from the process-wide TokenProvider cache.
 */
using BriveVik.Common.Logging;
using BriveVik.Common.Strings;
using BriveVik.Common.Web;
using BriveVik.Drawing;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.MapApi.PhysicalMap;
using BriveVik.Maps.Providers.OgcApi;
using BriveVik.Maps.Providers.OgcApi.PhysicalMap;
using BriveVik.Maps.Providers.OgcApi.Tiles;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Projection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Xml;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Providers.MapApi.PhysicalMap;

#pragma warning disable CS1591

/// <summary>
/// MapApi-Karten, die vektor-Kacheln anbieten.
/// </summary>
internal class MapApiTilesPhysicalMap : MapApiBasePhysicalMap, IWmtsPhysicalMap
{
    public MapApiTilesPhysicalMap()
        : base()
    {
    }

    protected override IGeoDataFormat GetGeoDataFormat() => MapApiTilesGeoFormat.Instance;

    public override void Dispose()
    {
        base.Dispose();
    }

    public override string Description => "Map-API Kacheln";

    private const int GEOLEVEL_OGC_TILES = 188;

    public override void Open(string connection, CancellationToken cancellationToken)
    {
        // Cleared first so a failed open leaves no stale value; only a successful
        // GetWmtsSettingsAsync sets it again.
        this.ConnectionString = null;

        string providerName = this.GetProviderName();
        ArgumentDictionary connectionStringDictionary = ConnectionStringParser.Parse(connection);

        {
            // The Provider value must equal GetProviderName exactly, using an ordinal,
            // case-sensitive comparison.
            if (!connectionStringDictionary.TryGetFirstValue("Provider", out string? _providerName, false) || _providerName != providerName)
                throw new ArgumentException("Provider mismatch");
        }

        {
            // Only presence is checked here; GetWmtsSettingsAsync reads the DSN again to query the
            // server.
            if (!connectionStringDictionary.TryGetFirstValue("DSN", out string? serviceUrl, false))
                throw new ArgumentException("DSN missing");
        }

        {
            if (connectionStringDictionary.TryGetFirstValue("Layer", out string? layerFilter, false))
                this.LayerFilter = layerFilter;
        }


        // Blocks on the async call; ConfigureAwait(false) keeps the continuation off the caller's
        // synchronization context, so the blocking wait does not deadlock on it.
        this.WmtsSettings = this.GetWmtsSettingsAsync(connectionStringDictionary, 
            this.WmtsSettings?.PreferredSpatialReference, 
            cancellationToken)
            .ConfigureAwait(false)
            .GetAwaiter()
            .GetResult();

        // ProjectionSettings comes from WmtsSettings, so it is null unless the connection string
        // carried a ProjectionSettings key.
        BriveVik.Common.Logging.TraceHelper.Assert(this.ProjectionSettings is not null, false);
    }

    /// <summary>
    /// Taken from the optional Layer key and handed to the single physical layer.
    /// </summary>
    public string? LayerFilter
    {
        get;
        private set;
    } = null;

    public string? Stand
    {
        get;
        private set;
    } = null;

    public WmtsSettings? WmtsSettings
    {
        get;
        private set;
    } = null;

    /// <summary>
    /// Null before Open or when no ProjectionSettings key was given.
    /// </summary>
    public override SpatialReference? ProjectionSettings => this.WmtsSettings?.PreferredSpatialReference;

    /// <summary>
    /// True only when a BBox key produced non-empty WGS84 bounds.
    /// </summary>
    public override bool BoundsAvailable => !this.GetLatLonBounds().IsEmpty;

    private BriveVik.Drawing.RectangleF GetLatLonBounds()
    {
        // Falls back to RectangleF.Empty when there are no settings or no bounds.
        RectangleF result = this.WmtsSettings?.Bounds?.ToRectangle(BriveVik.Projection.SpatialReference.LatLonWGS84)
            ?? BriveVik.Drawing.RectangleF.Empty;
        return result;
    }

    /// <summary>
    /// Returns the WGS84 rectangle projected into the preferred spatial reference via a cached
    /// transformation, or unchanged lat/lon values when no reference is set.
    /// </summary>
    public override RectangleF Bounds
    {
        get
        {
            var bbox = this.GetLatLonBounds();
            {
                SpatialReference? srSupp = this.ProjectionSettings;
                if (srSupp is not null)
                {
                    var trans = ProjectionCache.Instance.Get(BriveVik.Projection.SpatialReference.LatLonWGS84, srSupp);
                    bbox = trans.TransformBounds(bbox);
                }
            }
            return bbox;
        }
    }

    public override bool IsCompatibleTo(IPhysicalMap other)
    {
        // Never reports compatibility with any other map.
        return false;
    }

    public override bool IsOpen => true;

    public override uint ContentID => 0;

    protected override IEnumerable<IPhysicalLayer> EnumeratePhysicalLayers()
    {
        // The map always exposes exactly one layer, filtered by LayerFilter.
        yield return new MapApiTilesPhysicalLayer(this, this.LayerFilter, this.Filename);
    }

    private static TileSystem GetInitialVectorTileSystem()
    {
        return TileSystem.MapboxVectorTileSystem;
    }

    /// <summary>
    /// Builds settings from connection string keys alone, without network access. When
    /// ignoreCopiedValues is true, Description, Attribution, UsageHintUrl, ProviderWebsiteUrl,
    /// BBox, TilesUrl, ScaleMin and ScaleMax are skipped. That forces GetWmtsSettingsAsync to query
    /// the server again. ProjectionSettings, Style and the bearer token delegate are read in every
    /// case.
    /// </summary>
    private WmtsSettings InternalGetWmtsSettingsCore(ArgumentDictionary connection, bool ignoreCopiedValues)
    {
        WmtsSettings result = new WmtsSettings();

        {
            if (connection.TryGetFirstValue("ProjectionSettings", out string? projStr, false))
            {
                result.PreferredSpatialReference = SpatialReference.FromSemicolonSeparatedString(projStr);
            }
        }

        {
            if (!ignoreCopiedValues)
            {
                if (connection.TryGetFirstValue("Description", out string? val, false))
                    result.Caption = val;
            }
        }

        {
            if (!ignoreCopiedValues)
            {
                // Attribution and the two URLs are stored HTML-encoded in the connection string
                // and decoded here.
                if (connection.TryGetFirstValue("Attribution", out string? val, false))
                    result.Attribution = HttpUtility.HtmlDecode(val);
            }
        }

        {
            if (!ignoreCopiedValues)
            {
                if (connection.TryGetFirstValue("UsageHintUrl", out string? val, false))
                    result.UsageHintUrl = HttpUtility.HtmlDecode(val);
            }
        }

        {
            if (!ignoreCopiedValues)
            {
                if (connection.TryGetFirstValue("ProviderWebsiteUrl", out string? val, false))
                    result.ProviderWebsiteUrl = HttpUtility.HtmlDecode(val);
            }
        }

        // Style
        {
            if (connection.TryGetFirstValue("Style", out string? currentStype, false))
            {
                // GetStyle returns layer, URL and style text, but only the style URL is kept.
                var (layer, styleUrl, styleStr)
                    = ConnectionStringHelper.GetStyle(connection);
                result.MapboxStyleUrl = styleUrl;
            }
        }

        {
            if (!ignoreCopiedValues)
            {
                if (connection.TryGetFirstValue("BBox", out string? val, false) && val is not null)
                {
                    // XmlConvert parses with invariant rules, so values use '.' as the decimal
                    // separator and a malformed number throws; any count other than four is
                    // ignored.
                    float[] arr = val.Split(',')
                        .Select((string _s) => XmlConvert.ToSingle(_s))
                        .ToArray();
                    if (arr.Length == 4)
                    {
                        // The four values are read as left, top, right, bottom, so "5,47,15,55"
                        // becomes FromLTRB(5, 47, 15, 55) in WGS84.
                        result.Bounds = new GeoBounds(
                            bounds: BriveVik.Drawing.RectangleF.FromLTRB(
                                arr[0], // LEFT
                                arr[1], // TOP
                                arr[2], // RIGHT
                                arr[3]  // BOTTOM
                                ),
                            spatialReference: BriveVik.Projection.SpatialReference.LatLonWGS84);
                    }
                }
            }
        }

        {
            // TilesUrl
            if (!ignoreCopiedValues)
            {
                if (connection.TryGetFirstValue("TilesUrl", out string? val, false))
                {
                    // A known TilesUrl makes GetWmtsSettingsAsync skip the server query.
                    result.TilesUrl = val;
                    result.TileSystem = GetInitialVectorTileSystem();
                }
            }
        }

        {
            if (!ignoreCopiedValues)
            {
                if (connection.TryGetFirstValue("ScaleMin", out string? val, false))
                    result.ZoomlevelMin = MapScale.ScaleToMercatorTileZoomLevel(XmlConvert.ToDouble(val), 0);
            }
        }

        {
            if (!ignoreCopiedValues)
            {
                if (connection.TryGetFirstValue("ScaleMax", out string? val, false))
                    result.ZoomlevelMax = MapScale.ScaleToMercatorTileZoomLevel(XmlConvert.ToDouble(val), 0);
            }
        }

        // Bearer
        {
            // The lambda captures the provider, so each call asks TokenProvider, which returns its
            // cached token while still valid.
            var sp = this.ServiceProvider;
            result.BearerToken = () => TokenProvider.GetToken(sp);
        }

        return result;
    }

    private async Task<WmtsSettings> GetWmtsSettingsAsync(ArgumentDictionary connection, SpatialReference? preferredSpatialReference, CancellationToken cancellationToken)
    {
        // ForceRefresh is read once, then removed so it is not persisted in the connection string
        // written back later.
        bool ignoreCopiedValues = connection.ContainsKey("ForceRefresh");
        WmtsSettings result = this.InternalGetWmtsSettingsCore(connection, ignoreCopiedValues);
        connection.Remove("ForceRefresh");

        // get all data from server
        string? detailsUrl;
        {
            // The server is queried only when a DSN exists and no TilesUrl came from the
            // connection string.
            if (connection.TryGetFirstValue("DSN", out detailsUrl, false)
                && result.TilesUrl is null)
            {
                MapApiClient clientHelper = new MapApiClient(result.BearerToken());

                CYRINO.OgcApi.Models.TileSets? tilesets = await clientHelper.GetTileSets(detailsUrl, false, cancellationToken)
                    .ConfigureAwait(false);

                {
                    // A null tile set response aborts the open with NotSupportedException.
                    var all = tilesets ?? throw new NotSupportedException("No tilesets found.");
                    foreach (var tileSet in all.Sets)
                    {
                        // The match also covers WebMercatorQuadx2, and the loop does not stop, so
                        // the last matching set determines the resulting values.
                        if (tileSet.TileMatrixSetUri?.Contains("WebMercatorQuad") == true)
                        {
                            CYRINO.OgcApi.Models.Link? link = tileSet.Links.GetLink("self", "application/json");
                            if (link is not null)
                            {
                                CYRINO.OgcApi.Models.TileSet tileSetDeeper = await clientHelper.GetTileSet(link.Href!, false, cancellationToken)
                                    .ConfigureAwait(false);

                                // The x2 variant selects the Mapbox vector tile system; plain
                                // WebMercatorQuad selects the VirtualEarth system.
                                if (tileSet.TileMatrixSetUri?.Contains("WebMercatorQuadx2") == true)
                                {
                                    result.TileSystem = BriveVik.Maps.Providers.OgcApi.Tiles.TileSystem.MapboxVectorTileSystem;
                                }
                                else
                                {
                                    result.TileSystem = BriveVik.Maps.Providers.OgcApi.Tiles.TileSystem.VirtualEarthTileSystem;
                                }

                                result.TileFormat = BriveVik.Maps.Providers.OgcApi.Tiles.Provider.TileFormats.Vector;

                                // Stays null when the detailed set has no item link of the Mapbox
                                // vector tile type.
                                result.TilesUrl = tileSetDeeper.Links.GetLink("item", "application/vnd.mapbox-vector-tile")?.Href;
                                if (tileSetDeeper.TileMatrixSetLimits is not null)
                                {
                                    // Tile matrix identifiers that are not integers become -1 and
                                    // are filtered out; identifiers "0" to "14" give zoom levels 0
                                    // to 14.
                                    IEnumerable<int> numbers = tileSetDeeper.TileMatrixSetLimits
                                        .Select((CYRINO.OgcApi.Models.TileMatrixSetLimits _tmsl) =>
                                            int.TryParse(_tmsl.TileMatrix, out int n) ? n : -1)
                                        .Where((int _n) => _n >= 0);
                                    if (numbers.Any())
                                    {
                                        result.ZoomlevelMin = (double)numbers.Min();
                                        result.ZoomlevelMax = (double)numbers.Max();
                                    }
                                    else
                                    {
                                        TraceHelper.Assert(false, false);
                                    }
                                }
                            }
                            else
                            {
                                TraceHelper.Assert(false, false);
                            }
                        }
                    }
                }

                // Derived values are copied into the connection dictionary so a reopen reads them
                // directly.
                if (!string.IsNullOrEmpty(result.TilesUrl))
                {
                    connection.Set("TilesUrl", result.TilesUrl);
                    // A zoom level of 0 is not written, so a range 0 to 14 stores only ScaleMax.
                    if (result.ZoomlevelMin is not null && result.ZoomlevelMin != 0)
                        connection.Set("ScaleMin", MapScale.MercatorTileZoomLevelToScale(result.ZoomlevelMin.Value, 0));
                    if (result.ZoomlevelMax is not null && result.ZoomlevelMax != 0)
                        connection.Set("ScaleMax", MapScale.MercatorTileZoomLevelToScale(result.ZoomlevelMax.Value, 0));

                    // check for external redirection: if the tiles are hosted elsewhere, don't use the bearer token
                    if (this.IsExternalRedirection(detailsUrl, result.TilesUrl))
                    {
                        // The delegate is nulled, so no token is sent to the other host.
                        result.BearerToken = null!;
                    }

                    // The stored connection string now includes the derived TilesUrl and scales.
                    this.ConnectionString = ConnectionStringParser.ToString(connection);

                    return result;
                }
            }
        }
        
        // Reached when TilesUrl came from the connection string, when there is no DSN, or when the
        // server gave no tile URL; the last two cases throw here.
        if (string.IsNullOrEmpty(result.TilesUrl))
        {
            throw new NotSupportedException("Layer does not support vector tiles");
        }

        // check for external redirection: if the tiles are hosted elsewhere, don't use the bearer token
        if (this.IsExternalRedirection(detailsUrl, result.TilesUrl))
        {
            result.BearerToken = null!;
        }

        this.ConnectionString = ConnectionStringParser.ToString(connection);

        return result;
    }

    private bool IsExternalRedirection(string? serviceUrl, string? tilesUrl)
    {
        if (string.IsNullOrEmpty(serviceUrl) || string.IsNullOrEmpty(tilesUrl))
            return false;

        try
        {
            var serviceUri = new Uri(serviceUrl);
            var tilesUri = new Uri(tilesUrl);
            
            // Check if the host and port are different (external redirection)
            return !serviceUri.Host.Equals(tilesUri.Host, StringComparison.OrdinalIgnoreCase) || 
                   serviceUri.Port != tilesUri.Port;
        }
        catch (UriFormatException)
        {
            return false;
        }
    }
}

/// <summary>
/// Simple static token provider for MapAPI operations
/// </summary>
internal static class TokenProvider
{
    /// <summary>
    /// Token and fetch time are static, so one cached token is shared by all maps and service
    /// providers.
    /// </summary>
    static private string? _lastToken = null;
    static private DateTime _lastTokenTime = DateTime.MinValue;
    static private readonly object _tokenLock = new object();

    static public string? GetToken(IServiceProvider? serviceProvider, TimeSpan? valid = null)
    {
        if (serviceProvider is null)
            throw new ArgumentNullException(nameof(serviceProvider));

        if (valid is null)
            valid = TimeSpan.FromHours(1);

        // The lock makes concurrent callers wait for one fetch instead of each requesting a token.
        lock (_tokenLock)
        {
        // A token is reused while younger than valid minus two minutes; with the one-hour default,
        // a token fetched at time t is reused until t plus 58 minutes.
        if (_lastTokenTime > DateTime.Now - valid + TimeSpan.FromMinutes(2))
        {
            return _lastToken;
        }

        ITokenProvider? tokenProvider = serviceProvider.GetService<ITokenProvider>();
        // Without an ITokenProvider the assert fires and null is returned.
        TraceHelper.Assert(tokenProvider is not null, "No ITokenProvider available from service provider.", false);

        string? token = tokenProvider?.GetToken("https://tokens.example", valid);
        // A failed fetch returning null leaves the previous cache entry untouched.
        if (token is not null)
        {
            _lastToken = token;
            _lastTokenTime = DateTime.Now;
        }

        return token;
        }
    }
}

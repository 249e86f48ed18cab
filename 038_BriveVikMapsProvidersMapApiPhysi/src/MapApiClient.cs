/*
 * Fetches the map API's JSON documents over HTTP through the shared download cache and
 * deserializes them into OGC API model objects. Each constructor ends in the three-argument one,
 * which fixes the base URL and category and reads the "lic" claim from the bearer token if it is a
 * JWT. Every getter builds DownloadCacheArgs with CreateClient as the client factory, so each
 * download sends the bearer token and asks for JSON. That claim becomes the cache VaryTag. The
 * getters await the cached file and then deserialize it. The static registry switches are shared
 * by all instances; Reset resets them.
 */
using CYRINO.OgcApi.Models;
using BriveVik.Common;
using BriveVik.Common.IO;
using BriveVik.Common.Registry;
using BriveVik.Common.Web;
using BriveVik.Maps.Providers.MapApi.PhysicalMap.Internal;
using BriveVik.Maps.Providers.MapApi.Properties;
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace BriveVik.Maps.Providers.MapApi.PhysicalMap
{
    public class MapApiClient
    {
        private readonly string _bearerToken;
        /// <summary>
        /// Stays null when the token is not a readable JWT or has no "lic" claim, and in that case
        /// every request passes a null VaryTag.
        /// </summary>
        private string _licClaim;

        public Uri BaseAddress { get; private set; }

        /// <summary>
        /// Static and process-wide; Settings.Default.BaseUrl is its default. The one-argument
        /// constructor and the BaseUrl initializer read its Value only when an instance is created.
        /// </summary>
        public static StringRegistrySwitch BaseUrlSwitch = 
            new StringRegistrySwitch("Settings","MapApiBaseUrl",Settings.Default.BaseUrl, Registry.ProductIndependent);

        public static StringRegistrySwitch AdditionalCategoriesSwitch =
            new StringRegistrySwitch("Settings", "MapApiAdditionalCategories", null, Registry.ProductIndependent);

        /// <summary>
        /// Cached responses must be revalidated with the server once they are older than one
        /// minute.
        /// </summary>
        private readonly TimeSpan DefaultMustRevalidateAfter = TimeSpan.FromMinutes(1);

        /// <summary>
        /// Instances that already exist keep the BaseUrl and BaseAddress they captured in their
        /// constructor.
        /// </summary>
        public static void Reset()
        {
            BaseUrlSwitch.Reset();
            AdditionalCategoriesSwitch.Reset();
        }

        /// <summary>
        /// Uses the switch's current base URL and the DefaultCategory setting.
        /// </summary>
        public MapApiClient(string bearerToken)
            : this(bearerToken, BaseUrlSwitch.Value, DefaultCategory)
        {
        }

        /// <summary>
        /// The base URL from settings always comes first. The staging and development URLs follow
        /// only while GlobalConfig.DebugFeatures is on, and the check runs again on each
        /// enumeration.
        /// </summary>
        public static IEnumerable<string> AvailableBaseUrls
        {
            get
            {
                yield return Settings.Default.BaseUrl;

                if (GlobalConfig.DebugFeatures)
                {
                    yield return Settings.Default.StagingBaseUrl;
                    yield return Settings.Default.DevBaseUrl;
                }
            }
        }

        /// <summary>
        /// This initializer value is always replaced, because both constructors end in the
        /// three-argument one, which assigns BaseUrl.
        /// </summary>
        public string BaseUrl { get; private set; } = BaseUrlSwitch.Value;

        public static string DefaultCategory { get; private set; } = Settings.Default.DefaultCategory;
        public string Category { get; private set; } = DefaultCategory;

        public MapApiClient(string bearerToken, string baseUrl, string category)
        {
            BaseUrl = baseUrl;
            // new Uri throws if baseUrl is null or not a valid absolute URI, so a bad base URL
            // fails here, at construction.
            BaseAddress = new Uri(BaseUrl);
            _bearerToken = bearerToken;
            Category = category;

            var handler = new JwtSecurityTokenHandler();
            // The token is only decoded to read a claim; an opaque, non-JWT token is still sent as
            // the bearer header.
            if (handler.CanReadToken(_bearerToken))
            {
                var jwtToken = handler.ReadJwtToken(_bearerToken);
                // If the token has several "lic" claims, only the first is used.
                var lic = jwtToken.Claims.Where(c => c.Type == "lic").FirstOrDefault();
                if (lic != null)
                {
                    _licClaim = lic.Value;
                }
            }
        }

        private HttpClient CreateClient()
        {
            // The factory creates a new client for each download, and replaces any default Accept
            // values with application/json only.
            var client = RequestHelper.CreateDefaultHttpClient();

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _bearerToken);
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            return client;
        }

        public async Task<CYRINO.OgcApi.Models.Root> GetServiceRoot(bool clearCache, CancellationToken cancellationToken = default)
        {
            // The service root sits at the category path under BaseUrl; the other getters take a
            // full URL from the caller instead.
            var url = UrlPath.Combine(BaseUrl, Category);

            DownloadCacheArgs args = new DownloadCacheArgs()
            {
                ClientFactory = CreateClient,
                CancellationToken = cancellationToken,
                WriteEmptyCacheFileOn404 = true,
                ThrowOn404 = false,
                MustRevalidateAfter = DefaultMustRevalidateAfter
            };
            // With clearCache, a zero MustReloadAfter forces a reload; otherwise null leaves the
            // cache to the one-minute revalidation rule.
            args.MustReloadAfter = clearCache ? TimeSpan.Zero : (TimeSpan?)null;
            // Limits how long the call waits for a fresh download to three seconds.
            args.MaxWaitForNewResult = TimeSpan.FromSeconds(3);
            args.VaryLocale = true;
            // Keys the cache on the license claim as well as the locale, so tokens with different
            // licenses do not share cached responses.
            args.VaryTag = _licClaim;
            args.DefaultFileExtension = ".json";

            var cacheResult = await DownloadCache.Instance.DownloadAsync(url, args).ConfigureAwait(false);

            // When the cache has no valid result, the method returns null and does not try to read
            // a file.
            if (!cacheResult.IsValid)
            {
                return null;
            }

            var result = await JsonSerializerHelper.DeserializeFromFileAsync<CYRINO.OgcApi.Models.Root>( cacheResult.Filename).ConfigureAwait(false);
            return result;
        }

        public async Task<FeatureCollections> GetFeaturesCollections(string url, bool clearCache, CancellationToken cancellationToken)
        {
            DownloadCacheArgs args = new DownloadCacheArgs()
            {
                ClientFactory = CreateClient,
                CancellationToken = cancellationToken,
                WriteEmptyCacheFileOn404 = true,
                ThrowOn404 = false,
                VaryLocale = true,
                VaryTag=_licClaim,
                MustRevalidateAfter = DefaultMustRevalidateAfter
            };
            args.MustReloadAfter = clearCache ? TimeSpan.Zero : (TimeSpan?)null;
            args.MaxWaitForNewResult = TimeSpan.FromSeconds(3);
            args.DefaultFileExtension = ".json";
            var cacheResult = await DownloadCache.Instance.DownloadAsync(url, args).ConfigureAwait(false);
            if (!cacheResult.IsValid)
            {
                return null;
            }
            var result = await JsonSerializerHelper.DeserializeFromFileAsync<CYRINO.OgcApi.Models.FeatureCollections>(cacheResult.Filename).ConfigureAwait(false);
            return result;
        }

        public async Task<TilesCollections> GetTilesCollections(string url, bool clearCache, CancellationToken cancellationToken)
        {
            DownloadCacheArgs args = new DownloadCacheArgs()
            {
                ClientFactory = CreateClient,
                CancellationToken = cancellationToken,
                WriteEmptyCacheFileOn404 = true,
                ThrowOn404 = false,
                VaryLocale = true,
                VaryTag = _licClaim,
                MustRevalidateAfter = DefaultMustRevalidateAfter
            };
            args.MustReloadAfter = clearCache ? TimeSpan.Zero : (TimeSpan?)null;
            args.MaxWaitForNewResult = TimeSpan.FromSeconds(3);
            args.DefaultFileExtension = ".json";
            var cacheResult = await DownloadCache.Instance.DownloadAsync(url, args).ConfigureAwait(false);

            var result = await JsonSerializerHelper.DeserializeFromFileAsync<CYRINO.OgcApi.Models.TilesCollections>(cacheResult.Filename).ConfigureAwait(false);

            if (result != null)
            {
                // A response that has links but no collections is treated as a pointer. The first
                // link with rel "data" is followed by a recursive call. For example, URL A returns
                // zero collections and a data link to B, so the result for B is returned. With no
                // data link, or one pointing back to A itself, A's empty result is returned.
                if (result.Links.Count > 0 && result.Collections.Count == 0)
                {
                    var link = result.Links.Where(_lnk => _lnk.Rel == "data").FirstOrDefault();
                    if (link != null && link.Href != url)
                    {
                        var result2 = await GetTilesCollections(link.Href, clearCache, cancellationToken).ConfigureAwait(false);
                        return result2;
                    }
                }
            }
            return result;
        }

        public async Task<TileSets> GetTileSets(string url, bool clearCache, CancellationToken cancellationToken)
        {
            DownloadCacheArgs args = new DownloadCacheArgs()
            {
                ClientFactory = CreateClient,
                CancellationToken = cancellationToken,
                WriteEmptyCacheFileOn404 = true,
                ThrowOn404 = false,
                VaryLocale = true,
                VaryTag = _licClaim,
                MustRevalidateAfter = DefaultMustRevalidateAfter
            };
            args.MustReloadAfter = clearCache ? TimeSpan.Zero : (TimeSpan?)null;
            args.MaxWaitForNewResult = TimeSpan.FromSeconds(3);
            args.DefaultFileExtension = ".json";
            var cacheResult = await DownloadCache.Instance.DownloadAsync(url, args).ConfigureAwait(false);

            // Same download-then-deserialize pattern as the other getters, here producing the list
            // of tile sets.
            var result = await JsonSerializerHelper.DeserializeFromFileAsync<CYRINO.OgcApi.Models.TileSets>(cacheResult.Filename).ConfigureAwait(false);
            return result;
        }

        public async Task<TileSet> GetTileSet(string url, bool clearCache, CancellationToken cancellationToken)
        {
            DownloadCacheArgs args = new DownloadCacheArgs()
            {
                ClientFactory = CreateClient,
                CancellationToken = cancellationToken,
                WriteEmptyCacheFileOn404 = true,
                ThrowOn404 = false,
                VaryLocale = true,
                VaryTag = _licClaim,
                MustRevalidateAfter = DefaultMustRevalidateAfter
            };
            args.MustReloadAfter = clearCache ? TimeSpan.Zero : (TimeSpan?)null;
            args.MaxWaitForNewResult = TimeSpan.FromSeconds(3);
            args.DefaultFileExtension = ".json";
            var cacheResult = await DownloadCache.Instance.DownloadAsync(url, args).ConfigureAwait(false);

            // Deserializes a single tile set description from the cached file.
            var result = await JsonSerializerHelper.DeserializeFromFileAsync<CYRINO.OgcApi.Models.TileSet>(cacheResult.Filename).ConfigureAwait(false);
            return result;
        }
    }
}

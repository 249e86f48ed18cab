/*
 * Turns a service's list of feature collections into browse results, one for each pairing of a
 * collection with one of its SLD styles. InternalBrowseAsync fetches the list through a freshly
 * built MapApiClient and passes it to BrowseFeatures. For each pairing, BrowseFeatures calls
 * AddCollection to build connection strings for the collection and, recursively, for the
 * collections it depends on. It then calls UpdateBrowseResultFromCollection to fill in the path,
 * captions and bounds. Results with a non-empty combined path are merged by that path into
 * mapEntry groups and emitted after the loop as group results. Results with an empty path go to
 * the browse context at once.
 */
using BriveVik.Common.IO;
using BriveVik.Common.Logging;
using BriveVik.Common.Strings;
using BriveVik.Drawing;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Maps.Providers.MapApi.PhysicalMap.Internal;
using BriveVik.Maps.Providers.MapApi.Properties;
using BriveVik.Projection;
using CYRINO.OgcApi.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;


namespace BriveVik.Maps.Providers.MapApi.PhysicalMap.Browsing
{
    internal class MapApiFeaturesBrowser : MapApiBaseBrowser
    {
        /// <summary>
        /// The format singleton passed here supplies GeoDataFormat.Name, which BrowseFeatures uses
        /// as the provider name in every connection string it builds.
        /// </summary>
        public MapApiFeaturesBrowser() : base(MapApiGeoFormat.Instance) { }

        #region BrowseProvider Methods

        /// <summary>
        /// Supplies a fixed OGC link relation type for the data document.
        /// </summary>
        protected override string GetDescribingDocLinkRelTypes()
        {
            return "http://www.opengis.net/def/rel/ogc/1.0/data";
        }
        protected override async Task InternalBrowseAsync(IBrowseContext browseContext, string baseUrl, string category, Link describingDoc, string pathPrefix)
        {
            // A token and a new client are created on every call, so no client state is carried
            // from one browse to the next.
            string token = TokenProvider.GetToken(this.ServiceProvider);
            MapApiClient mapApiClient = new MapApiClient(token, baseUrl, category);
            FeatureCollections? collections = null;
            // Without a describing document nothing is fetched, and the call ends without
            // reporting any result.
            if (describingDoc != null)
            {
                collections = await mapApiClient.GetFeaturesCollections(describingDoc.Href, browseContext.ClearCache, browseContext.CancellationToken);
            }
            if (collections != null)
            {
                BrowseFeatures(browseContext, collections, pathPrefix);
            }
        }

        /// <summary>
        /// pathPrefix is optional; a null or empty prefix leaves each collection's own path
        /// unchanged.
        /// </summary>
        private void BrowseFeatures(IBrowseContext browseContext, FeatureCollections features, string? pathPrefix = null)
        {
            if (features == null) return;

            string providerName = GeoDataFormat.Name;
            // Keyed by the HTTP-encoded combined path, so every style result sharing a path ends
            // up in the same group.
            var mapEntries = new Dictionary<string, mapEntry>();
            foreach (FeatureCollection collection in features.Collections)
            {
                // Runs before any of the collection's fields are read below, so everything later
                // sees the data after this call.
                PhysicalMapHelper.SetMissingData(collection);
                var sldStyleLinks = collection.Styles.GetSldStyleLinks();

                // One result is attempted per SLD style, so a collection with no SLD styles
                // produces no result at all.
                foreach (var styleLink in sldStyleLinks)
                {
                    // Each style has its own try block, so a failing collection/style pair is
                    // traced and reported while the other pairs carry on.
                    try
                    {
                        var connectionStrings = new List<string>();
                        // AddCollection returns false when the collection lacks a JSON self link
                        // or a GeoJSON items link. On success the list holds the collection's own
                        // string first, followed by those of its dependencies.
                        if (!AddCollection(features.Collections, collection, connectionStrings, styleLink, sldStyleLinks, pathPrefix, 0))
                            continue;

                        if (connectionStrings.Count == 0)
                            continue;

                        BrowseResult browseResult = new BrowseResult();
                        UpdateBrowseResultFromCollection(browseResult, collection, styleLink, sldStyleLinks, pathPrefix);

                        LayerUsage usage = collection.Usage.FromString();
                        browseResult.provider = providerName;
                        // A lone string is used as is. With dependencies, for example A depending
                        // on B, the two strings are wrapped in one argument string under Provider
                        // and Connection.
                        if (connectionStrings.Count == 1)
                        {
                            browseResult.connectionString = connectionStrings[0];
                        }
                        else
                        {
                            Dictionary<string, List<string>> args = new Dictionary<string, List<string>>();
                            args["Provider"] = new List<string>() { providerName };
                            args["Connection"] = connectionStrings;

                            browseResult.connectionString = ConnectionStringParser.ToString(args);
                        }
                        // UpdateBrowseResultFromCollection always sets Ebene, so this checks that
                        // no later step changed the type.
                        Common.Logging.TraceHelper.Assert(browseResult.type == BrowseResultType.Ebene);
                        var key = browseResult.GetCombinedPath().HttpEncodedString;
                        // An empty path cannot serve as a group key, so such a result is handed to
                        // the browse context on its own as a one-item list.
                        if (!string.IsNullOrEmpty(key))
                        {
                            if (!mapEntries.TryGetValue(key, out mapEntry mapEntry))
                                mapEntry = new mapEntry();

                            mapEntry.ConnectionStrings.AddRange(connectionStrings);
                            mapEntry.BrowseResults.Add(browseResult);
                            // Example: an Unspecified collection with ElementCount 12 and MapTitle
                            // "X" gives the caption "12 X" and OrderValue 12. A later member that
                            // has a count overwrites these values; one without a count only fills
                            // a caption that is still empty.
                            if (usage == LayerUsage.Unspecified || usage == LayerUsage.Topography)
                            {
                                if (collection.ElementCount != null)
                                {
                                    if (usage == LayerUsage.Unspecified)
                                        mapEntry.Caption = collection.ElementCount.Value.ToString("D") + " " + collection.MapTitle;
                                    else
                                        mapEntry.Caption = collection.MapTitle;
                                    // A null Id leaves just a leading space before the title.
                                    mapEntry.DescriptionExt = (collection.Id?.ToUpperInvariant()) + " " + collection.Title;
                                    mapEntry.OrderValue = collection.ElementCount.Value;
                                }
                                else if (string.IsNullOrEmpty(mapEntry.Caption))
                                {
                                    mapEntry.Caption = collection.MapTitle;
                                }
                            }
                            else
                            {
                                if (string.IsNullOrEmpty(mapEntry.Caption))
                                    mapEntry.Caption = collection.MapTitle;
                            }

                            // Only non-empty boxes are merged, so the group's box is the union of
                            // the members that have an extent.
                            if (!browseResult.boundingBox.IsEmpty)
                            {
                                if (mapEntry.commonBoundingBox.IsEmpty)
                                    mapEntry.commonBoundingBox = browseResult.boundingBox;
                                else
                                    mapEntry.commonBoundingBox = RectangleF.Union(mapEntry.commonBoundingBox, browseResult.boundingBox);
                            }
                            // The projection of the last member processed wins.
                            mapEntry.boundingBoxProj = browseResult.boundingBoxProj;
                            mapEntry.containsAdditionalLayer = mapEntry.containsAdditionalLayer || browseResult.isAdditionalLayer;
                            // Cached under the first string, which is the collection's own one
                            // because AddCollection appends it before any dependency's.
                            BrowseResultCache.Instance.StoreBrowseResult(connectionStrings.FirstOrDefault(), browseResult);

                            // Written back because the entry may have just been created and not
                            // yet stored.
                            mapEntries[key] = mapEntry;
                        }
                        else
                        {
                            browseContext.BrowseResultHandler(this, browseResult, new List<BrowseResult>() { browseResult });
                        }
                    }
                    catch (Exception ex)
                    {
                        TraceHelper.TraceAndReportError($"Fehler beim Erzeugen des BrowseResult für Collection {collection.Id} mit Style {styleLink?.Style?.Id}: {ex.Message}", ex, true);
                    }
                }
            }
            // Groups are emitted in ascending OrderValue; entries never given an element count
            // keep 0 and come first.
            foreach (var mapEntryKP in mapEntries.OrderBy(_kvp => _kvp.Value.OrderValue))
            {
                try
                {
                    BrowseResult browseResult = new BrowseResult();
                    // Path, version text, style name and download URL of the group are taken from
                    // its first member.
                    var mapBrowseResult = mapEntryKP.Value.BrowseResults.First();
                    browseResult.pathBase = mapBrowseResult.pathBase;
                    browseResult.stand = mapBrowseResult.stand;
                    browseResult.styleName = mapBrowseResult.styleName;

                    Dictionary<string, List<string>> args = new Dictionary<string, List<string>>();
                    args.Set("Provider", providerName);
                    List<string> connectionStrings = mapEntryKP.Value.ConnectionStrings;
                    // Called on the entry's list itself rather than a copy, so whatever it changes
                    // is also seen through mapEntryKP.Value.ConnectionStrings.
                    connectionStrings.MarkContainedLayersAsUnique(true, _usage => _usage != LayerUsage.Unspecified);

                    args["Connection"] = connectionStrings;

                    browseResult.provider = providerName;
                    browseResult.connectionString = ConnectionStringParser.ToString(args);
                    // Marked as a group, and the member results are handed over with it as the
                    // third argument.
                    browseResult.type = BrowseResultType.Gruppe;
                    browseResult.contentIdDescription = (browseResult.GetCombinedPath().ToString());
                    browseResult.description = mapEntryKP.Value.Caption;
                    browseResult.descriptionExt = mapEntryKP.Value.DescriptionExt;
                    browseResult.downloadUrl = mapBrowseResult.downloadUrl;
                    browseResult.boundingBox = mapEntryKP.Value.commonBoundingBox;
                    browseResult.boundingBoxProj = mapEntryKP.Value.boundingBoxProj;
                    browseResult.isAdditionalLayer = mapEntryKP.Value.containsAdditionalLayer;

                    browseContext.BrowseResultHandler(this, browseResult, mapEntryKP.Value.BrowseResults);
                }
                catch (Exception ex)
                {
                    TraceHelper.TraceAndReportError($"Fehler beim Erzeugen des BrowseResult für {mapEntryKP.Key}: {ex.Message}", ex, true);
                }
            }
        }

        /// <summary>
        /// Collects the connection strings, member results, caption, sort value and merged bounds
        /// of every style result that shares one combined path.
        /// </summary>
        class mapEntry
        {
            public List<string> ConnectionStrings = new List<string>();
            public List<BrowseResult> BrowseResults = new List<BrowseResult>();
            /// <summary>
            /// Starts empty so that the first non-empty member box is taken as is rather than
            /// merged.
            /// </summary>
            public RectangleF commonBoundingBox = RectangleF.Empty;
            public string boundingBoxProj;
            public string Caption { get; set; }
            public string DescriptionExt { get; set; }
            public int OrderValue { get; set; }
            public bool containsAdditionalLayer {
                get; set;
            }
        }




        /// <summary>
        /// Appends one connection string for the collection, then recurses into each dependency
        /// found in collections. The return value of a recursive call is ignored, so a dependency
        /// that lacks links simply adds nothing.
        /// </summary>
        private static bool AddCollection(List<FeatureCollection> collections, FeatureCollection collection, List<string> connectionStrings, MapApiExtensionMethods.StyleLink? styleLnk, List<MapApiExtensionMethods.StyleLink> styleLnks, string pathPrefix, int depth)
        {
            // A cycle, such as A depending on B and B depending on A, keeps recursing until depth
            // 21 and then throws. The caller's try block catches this and skips that style.
            if (depth > 20)
                throw new Exception("20231019: Recursion detected");
            Link? self = collection.Links.GetLink("self", "application/json");
            if (self == null)
                return false;
            Link? items = collection.Links.GetLink("items", "application/geo+json");
            if (items == null)
                return false;
            var sldStyleLinks = collection.Styles.GetSldStyleLinks();

            List<Link> downloadLinks = collection.Links.GetDownloadLinks();
            List<Link> geopackageLinks = collection.Links.GetGeopackages();
            List<Link> dmxLinks = collection.Links.GetDistanceMatrices();
            List<Link> dependsOnLinks = collection.Links.GetDependsOnLinks();

            Dictionary<string, List<string>> args = new Dictionary<string, List<string>>();
            args.Set("DSN", self.Href);
            args.Set("Layer", collection.Id);

            // Falls back to an empty title when there is no style, which then matches styles whose
            // title is null or empty.
            string? styleTitle = styleLnk?.Style?.Title ?? string.Empty;

            // Matching by title lets a dependency use the style with the same title as the
            // parent's style; otherwise its first SLD style is used.
            var preferredStyleLink = sldStyleLinks.FirstOrDefault(l => (l.Style.Title ?? string.Empty) == styleTitle);
            if (preferredStyleLink == null)
                preferredStyleLink = sldStyleLinks.FirstOrDefault();
            if (preferredStyleLink != null)
                args.SetStyle(preferredStyleLink.Style.Id, preferredStyleLink.Link.Href, (string)preferredStyleLink.Style.Title);

            if (geopackageLinks.Count > 0)
                args["Geopackage"] = geopackageLinks.Select(l => l.Href).ToList();

            if (dmxLinks.Count > 0)
                args["Dmx"] = dmxLinks.Select(l => l.Href).ToList();

            args.SetScaleLimits(collection.ScaleDenominator);
            args.SetZOrder(collection.ZOrder);
            args.SetAttribution(collection.Attribution);

            args.Set("LayerCaption", collection.LayerTitle);
            args.Set("KeyColumn", collection.GetDefaultKeyColumn());
            args.Set("NameColumn", collection.GetDefaultNameColumn());
            args.Set("Usage", collection.Usage);
            args.Set("EntityName", collection.MapTitle);
            if (collection.Usage.FromString() == LayerUsage.Borders)
                args.Set("Groupname", Properties.Resources.Grenzen);
            if (collection.Usage.FromString() == LayerUsage.Topography)
                args.Set("Groupname", collection.LayerTitle);

            BrowseResult browseResult = new BrowseResult();
            // This browse result is built only to compute the display path and is discarded
            // afterwards.
            UpdateBrowseResultFromCollection(browseResult, collection, styleLnk, styleLnks, pathPrefix);
            string displayPath = BrowseResugaltaTix.GetDisplayPath(browseResult, true);
            args.Set("Path", displayPath);
            // Only strings built for dependencies, where depth is above 0, are flagged Unique.
            if (depth > 0)
                args.Set("Unique", true.ToString());

            List<string> dependsOn = new List<string>();
            // The last segment of each dependency link's URL is taken as the collection id.
            foreach (Link depOn in dependsOnLinks)
            {
                string? collectionId = UrlPath.GetFileName(depOn.Href);
                if (!string.IsNullOrEmpty(collectionId))
                    dependsOn.Add(collectionId);
            }
            if (dependsOn.Count > 0)
                args["DependsOn"] = dependsOn;

            args.Set("Provider", MapApiGeoFormat.Instance.Name);

            // The own string is added before recursing, giving depth-first order. Nothing removes
            // duplicates, so a dependency shared by two others is added twice.
            ArgumentString result = ConnectionStringParser.ToString(args);
            connectionStrings.Add(result);

            foreach (Link depOn in dependsOnLinks)
            {
                string? collectionId = UrlPath.GetFileName(depOn.Href);
                if (!string.IsNullOrEmpty(collectionId))
                {
                    // A dependency whose id is not in the fetched list stays in DependsOn but
                    // contributes no connection string.
                    FeatureCollection? depCollection = collections.Where(c => c.Id == collectionId).FirstOrDefault();
                    if (depCollection != null)
                        AddCollection(collections, depCollection, connectionStrings, styleLnk, styleLnks, pathPrefix, depth +1);
                }
            }

            return true;
        }

        /// <summary>
        /// Fills the path, version, captions, type and bounds of a browse result from a collection;
        /// BrowseFeatures and AddCollection both use it.
        /// </summary>
        private static void UpdateBrowseResultFromCollection(BrowseResult browseResult, FeatureCollection collection, MapApiExtensionMethods.StyleLink? styleLink, List<MapApiExtensionMethods.StyleLink> styleLinks, string pathPrefix)
        {
            browseResult.pathBase = BrowseResultPath.FromHttpEncodedString(collection.Path);
            // The prefix becomes the first part of the path, ahead of the collection's own path
            // parts.
            if (!string.IsNullOrEmpty(pathPrefix))
                browseResult.pathBase = new BrowseResultPath(browseResult.pathBase.GetPathParts().Prepend(pathPrefix));
            browseResult.stand = collection.VersionText;
            // The style caption is derived from the chosen style together with the number of
            // styles available.
            string styleName = PhysicalMapHelper.GetStyleCaption(styleLink, styleLinks.Count);
            if (!string.IsNullOrEmpty(styleName))
                browseResult.styleName = styleName;
            browseResult.ebeneName = collection.MapTitle;
            // Asserts that the combined path is non-empty and contains no tab character.
            TraceHelper.Assert(!BrowseResultPath.IsNullOrEmpty(browseResult.GetCombinedPath()) && !browseResult.GetCombinedPath().ToString().Contains("\t"), "Metadatenfehler in der Map-API");
            browseResult.contentIdDescription = collection.Id;
            // Falls back to the collection's Title when no layer title is given.
            if (!string.IsNullOrEmpty(collection.LayerTitle))
                browseResult.description = collection.LayerTitle;
            else
                browseResult.description = collection.Title;
            browseResult.type = BrowseResultType.Ebene;
            var layerUsage = collection.Usage.FromString();
            browseResult.image = BrowseResultImageTypes.Keine;


            // Only Topography collections are flagged as additional layers, and BrowseFeatures
            // passes this flag on to their group.
            browseResult.isAdditionalLayer = layerUsage == LayerUsage.Topography;

            // Without an extent, the bounding box and its projection are left unchanged.
            if (collection.Extent != null)
            {
                browseResult.boundingBox = collection.Extent.Spatial.ToLatLonBounds();
                browseResult.boundingBoxProj = SpatialReference.LatLonWGS84.WktString;
            }
        }
        #endregion
    }
}

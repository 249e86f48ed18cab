/*
 * Helpers that pick links and styles out of OGC API model lists by relation and media type, and
 * choose default key and name columns for feature collections. Style selection flattens each
 * style's links into StyleLink pairs and then filters them by media type. The SLD variant also
 * orders and de-duplicates the pairs. Link helpers given a null list return null or an empty list
 * instead of throwing.
 */
using System.Collections.Generic;
using System.Linq;
using CYRINO.OgcApi.Models;
using BriveVik.Maps.Providers.MapApi.PhysicalMap.Internal;
using BriveVik.Maps.Providers.MapApi.Properties;

namespace BriveVik.Maps.Providers.MapApi.PhysicalMap
{
    internal static class MapApiExtensionMethods
    {
        /// <summary>
        /// Returns the first link whose Rel and Type both match exactly, or null when the list is
        /// null or nothing matches.
        /// </summary>
        public static Link GetLink(this List<Link>? links, string relType, string mediaType = "application/json")
        {
            if (links == null)
            {
                return null;
            }

            var link = links.Where(l => l.Rel == relType && l.Type == mediaType).FirstOrDefault();
            return link;
        }

        /// <summary>
        /// Pairs one style with one of its links, so callers keep the owning style after
        /// flattening.
        /// </summary>
        public class StyleLink
        {
            public Link Link { get; set; }
            public Style Style { get; set; }
        }

        /// <summary>
        /// Emits one StyleLink per accepted link, in style order then link order. A null predicate
        /// accepts every link, so a style with three links yields three entries.
        /// </summary>
        public static List<StyleLink> GetStyleLinks(this List<Style> styles, System.Predicate<string> allowedStyleTypes)
        {
            var list = new List<StyleLink>();
            foreach (var style in styles)
            {
                foreach (var link in style.Links.Where((l) =>allowedStyleTypes is null ||  allowedStyleTypes.Invoke(l.Type)))
                {
                    var styleLink = new StyleLink() { Style = style, Link = link };
                    list.Add(styleLink);
                }
            }

            return list;
        }

        /// <summary>
        /// Sort key for SLD links: SE links get 0 and sort ahead of SLD links and untyped links,
        /// which get 1.
        /// </summary>
        private static int GetSldOrder(StyleLink link1)
        {
            string? mediaTypeCode = link1?.Link?.Type;
            int returnValue;
            switch (mediaTypeCode)
            {
                case null:
                case "application/vnd.ogc.sld+xml":
                    returnValue = 1;
                    break;

                default:
                    returnValue = 0;
                    break;
            }

            return returnValue;
        }

        public static List<StyleLink> GetSldStyleLinks(this List<Style> styles)
        {
            // OrderBy is stable and Distinct keeps the first of each group the comparer treats as
            // equal, so when an SE link and an SLD link compare equal, the SE one survives.
            return styles.GetStyleLinks(styleType => styleType == "application/vnd.ogc.sld+xml" || styleType == "application/vnd.ogc.se+xml")
                    .OrderBy(GetSldOrder).Distinct(new StyleLinkIdEqualityComparer())
                    .ToList();
        }
        public static List<StyleLink> GetMapboxStyleLinks(this List<Style> styles)
        {
            return styles.GetStyleLinks(styleType => styleType == "application/vnd.mapbox.style+json");
        }

        public static List<Link> GetDownloadLinks(this List<Link>? links)
        {
            if (links == null)
            {
                return new List<Link>();
            }

            var list = links.Where(l => l.Rel == "download" || l.Rel == "enclosure").ToList();
            return list;
        }
        public static List<Link> GetDependsOnLinks(this List<Link>? links)
        {
            if (links == null)
            {
                return new List<Link>();
            }

            var list = links.Where(l => l.Rel == "dependsOn" && l.Type == "application/json").ToList();
            return list;
        }

        /// <summary>
        /// Type is matched by prefix, so a type such as application/geopackage+sqlite3 also counts.
        /// </summary>
        public static List<Link> GetGeopackages(this IEnumerable<Link> links)
        {
            return links.Where(l => (l.Rel == "download" ||
            l.Rel == "enclosure") && l.Type.StartsWith("application/geopackage")
            ).ToList();
        }
        public static List<Link> GetDistanceMatrices(this IEnumerable<Link> links)
        {
            return links.Where(l => (l.Rel == "download" ||
            l.Rel == "enclosure") && l.Type.StartsWith("application/dmx+octet-stream")
            ).ToList();
        }

        /// <summary>
        /// Topography and label collections use the operative key column setting; every other usage
        /// falls back to the general default.
        /// </summary>
        public static string GetDefaultKeyColumn(this CYRINO.OgcApi.Models.FeatureCollection featureCollection)
        {
            LayerUsage layerUsage = (featureCollection?.Usage).FromString();
           
            switch (layerUsage)
            {
                case LayerUsage.Topography:
                case LayerUsage.Labels:
                    return Settings.Default.DefaultKeyColumnOperative;
                
                default:
                    return Settings.Default.DefaultKeyColumn;
            }
        }
        /// <summary>
        /// Ignores the collection and always returns the configured default name column.
        /// </summary>
        public static string GetDefaultNameColumn(this CYRINO.OgcApi.Models.FeatureCollection featureCollection)
        {
            return Settings.Default.DefaultNameColumn;
        }
    }
}

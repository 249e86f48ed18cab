/*
 * Helpers over IPhysicalMap that read its geo data format's name and capabilities and look up its
 * physical layers. They also derive display and log strings from the connection string and recover
 * the projection a map had before a ProjectionSettings override. Some tolerate a null map and
 * return null; others throw or assume a non-null map and format.
 */
using BriveVik.Common;
using BriveVik.Common.Strings;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Maps.Providers.Creation;
using BriveVik.Projection;
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.IO;
using BriveVik.Common.Logging;
using BriveVik.Common.Registry;
using System.Threading;

namespace BriveVik.Maps.Providers
{
    public static class PhysicalMapExtensions
    {
        public static string GetProviderName(this IPhysicalMap pm)
        {
            // Null when either the map or its format is null.
            return pm?.GeoDataFormat?.Name;
        }

        public static bool IsFileBased(this IPhysicalMap pm)
        {
            // Requires a non-null map and GeoDataFormat, and reads the FileBased flag from the
            // format's capabilities.
            bool isFileBased = pm.GeoDataFormat.GetCapabilities().HasFlag(GeoFormatCapabilities.FileBased);
            return isFileBased;
        }

        public static FileToLayerRelations ToFileToLayerRelation(this IPhysicalMap pm)
        {
            if(pm == null)
                throw new ArgumentNullException(nameof(pm));

            // The MultiLayer capability flag alone decides the relation; any other format counts
            // as one layer per file.
            if (pm.GeoDataFormat.GetCapabilities().HasFlag(GeoFormatCapabilities.MultiLayer))
            {
                return FileToLayerRelations.MultipleLayersInFile;
            }

            return FileToLayerRelations.OneLayerInFile;
        }

        public static IPhysicalLayer GetById(this IPhysicalMap pm, string layerID)
        {
            if (pm == null)
                return null;

            var src = (pm as IPhysicalMap)?.PhysicalLayers;
            if (src == null)
                return null;

            // Exact, case-sensitive match on ID. The first matching layer wins, and null means
            // none.
            return src.Where(_pl => object.Equals(_pl.ID, layerID)).FirstOrDefault();
        }

        public static IPhysicalLayer GetByName(this IPhysicalMap pm, string layername)
        {
            if (pm == null)
                return null;

            var src = (pm as IPhysicalMap)?.PhysicalLayers;
            if (src == null)
                return null;

            // Same lookup as GetById, but on the layer name.
            return src.Where(_pl => object.Equals(_pl.Name, layername)).FirstOrDefault();
        }

        public static IEnumerable<ILogicalLayer> GetAllLogicalLayers(this IPhysicalMap pm, EnumerateLogicalLayerArgs args)
        {
            if (pm == null)
                throw new ArgumentNullException(nameof(pm));
            List<ILogicalLayer> allLogicalLayers = new List<ILogicalLayer>();
            foreach (var pl in pm.PhysicalLayers)
            {
                // Collects eagerly into a list in physical-layer order, so the result is a
                // snapshot.
                allLogicalLayers.AddRange(pl.GetLogicalLayers(args));
            }
            return allLogicalLayers;
        }

        /// <summary>
        /// Gets the original spatial reference.
        /// </summary>
        /// <param name="pm"></param>
        /// <returns></returns>
        public static SpatialReference GetOriginalSpatialReference(this IPhysicalMap pm)
        {
            // With no projection at all there is nothing to recover.
            if (pm.ProjectionSettings == null)
                return null;

            var map = ConnectionStringParser.Parse(pm.ConnectionString);
            // Without a ProjectionSettings entry in the connection string, the current projection
            // is already the original one.
            if (!map.TryGetValue("ProjectionSettings", out _))
            {
                return pm.ProjectionSettings;
            }

            map.Remove("ProjectionSettings");
            // Reopens the map without the override, in Info mode. This uses a temporary map of the
            // same provider, which is disposed after its projection is read.
            ArgumentParser.Set(map, "Mode", "Info");
            var cs = ConnectionStringParser.ToString(map);
            try {
              using (var tmp = PhysicalMapFactory.Create((pm as IServiceProviderSite)?.ServiceProvider, GetProviderName(pm))) {
                tmp.Open((string)cs, CancellationToken.None);
                return (tmp as IPhysicalMap)?.ProjectionSettings;
              }
            }
            catch (Exception e) {
              // Any failure while reopening is traced and reported as null rather than thrown.
              TraceHelper.TraceAndReportError(e);
                return null;
            }
        }

        public static string GetDisplayFileName(this IPhysicalMap pm)
        {
            if (pm == null)
                return null;
            if (pm.ConnectionString == null)
            {
                // A missing connection string is asserted as unexpected. The method then falls
                // back to the original name of the possibly copied file, or to a fixed invalid
                // marker.
                TraceHelper.Assert(false, "Kommt das vor ?");

                if (pm.Filename != null)
                {
                    var rs = FileCopyManager.GetOriginalFilename(pm.Filename, true);
                    return rs;
                }
                return "(ungültig)";
            }
            return ConnectionStringHelper.GetDisplayFileName(pm.ConnectionString);
        }

        public static void ReleaseThreadLocalResources(this IPhysicalMap pm)
        {
            var m = pm as IReleaseThreadLocalResources;
            if (m != null)
                m.ReleaseThreadLocalResources();
        }


        public static void ReleaseThreadLocalResources(this IPhysicalMapBrowser pmbr)
        {
            var m = pmbr as IReleaseThreadLocalResources;
            if (m != null)
                m.ReleaseThreadLocalResources();
        }

        public static string ToLogString(this IPhysicalMap map)
        {
            if (map == null)
                return null;

            // The first embedded connection string with a DSN wins, giving for example
            // "ProviderName myDsn". Otherwise a file-based map logs its provider and file name,
            // and any other map logs its runtime type name.
            var mapStrings = BrowseResultConnectionStringHelper.ExtractConnectionStrings(map.ConnectionString);
            foreach (var m in mapStrings)
            {
                if (ArgumentParser.TryGetFirstValue(m.Item2, "DSN", out var dsn, false))
                {
                    return GetProviderName(map) + " " + dsn;
                }
            }
            if (IsFileBased(map) && !string.IsNullOrEmpty(map.Filename))
                return GetProviderName(map) + " " + map.Filename;
            return map.GetType().FullName;
        }
    }
}

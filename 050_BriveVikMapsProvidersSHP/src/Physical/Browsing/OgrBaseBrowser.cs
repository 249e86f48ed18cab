using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.Strings;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Maps.Providers.SHP.Physical.Internal;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Providers.SHP.Physical.Browsing
{
    /// <summary>
    /// Browser of a file-based OGR format: every file of the format in the folder is opened and
    /// reported as one map, with one entry per layer when the format holds several layers in a
    /// file. Files that cannot be opened are skipped.
    /// </summary>
    public class OgrBaseBrowser : IPhysicalMapBrowser, IServiceProviderSite
    {
        public OgrBaseBrowser(OgrGeoDataFormat format)
        {
            Format = format;
        }

        public OgrGeoDataFormat Format { get; private set; }

        public IServiceProvider ServiceProvider { get; set; }

        public void Dispose()
        {
        }

        public Task BrowseAsync(string path, IBrowseContext browseContext)
        {
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
                return Task.FromResult(0);

            bool multipleLayers = Format.GetCapabilities().HasFlag(GeoFormatCapabilities.MultipleLayer);
            var files = Enumerable.Distinct(
                    Format.GetBrowseFilesFilter().SelectMany(_pattern => Directory.GetFiles(path, _pattern)),
                    StringComparer.OrdinalIgnoreCase)
                .ToList();

            foreach (var file in files)
            {
                browseContext.CancellationToken.ThrowIfCancellationRequested();
                try
                {
                    var connectionString = new ConnectionStringBuilder(Format.Name, file).GetConnectionString();
                    using (var map = Format.CreatePhysicalMap(new PhysicalMapFromFormatCreationArgs(ServiceProvider)) as OgrBasePhysicalMap)
                    {
                        if (map == null)
                            continue;
                        // Opened for its information only: such a map keeps its dataset out of the pool (it is
                        // opened on the browsing thread and may be used on no other).
                        map.Open(ConnectionStringBuilder.SetInfoMode(connectionString), browseContext.CancellationToken);

                        var br = GetBrowseResult(map, file, connectionString);
                        var layers = new List<BrowseResult>();
                        if (multipleLayers)
                        {
                            foreach (var layer in map.PhysicalLayers)
                            {
                                var layerConnection = new ConnectionStringBuilder(Format.Name, file) { Layer = layer.Name }.GetConnectionString();
                                layers.Add(GetLayerBrowseResult(map, layerConnection));
                            }
                        }
                        browseContext.BrowseResultHandler?.Invoke(this, br, layers);
                    }
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    // One unreadable file does not stop the browsing of the folder.
                    TraceHelper.TraceError(ex, false);
                }
            }
            return Task.FromResult(0);
        }

        /// <summary>
        /// The browse result of the whole (opened) map.
        /// </summary>
        public BrowseResult GetBrowseResult(OgrBasePhysicalMap map, string filename, string connectionString)
        {
            var br = new BrowseResult();
            br.provider = map.GeoDataFormat?.Name ?? Format.Name;
            br.connectionString = connectionString;
            br.filename = filename;
            br.description = string.IsNullOrEmpty(map.Description) ? Path.GetFileNameWithoutExtension(filename) : map.Description;
            // A file's map is listed under its file name (its Description is the whole path), in its format's group.
            if (map.IsFileBased())
                br.description = Path.GetFileName(br.description);
            br.descriptionExt = br.description;
            br.type = BrowseResultType.PhysicalMap;
            br.contentId = map.ContentID;
            br.contentIdDescription = BrowseResugaltaTix.GetContentIdDescription(br.contentId, null);
            br.ebenenCount = (uint)map.PhysicalLayers.Count();
            br.image = BrowseResultImageTypes.Mixed;
            br.pathBase = BrowseResugaltaTix.GetPath(br);
            return br;
        }

        /// <summary>
        /// The browse result of the single layer named by the "Layer" part of the connection string.
        /// </summary>
        public static BrowseResult GetLayerBrowseResult(OgrBasePhysicalMap map, string connectionString)
        {
            var layerName = ArgumentParser.GetFirstValue(ConnectionStringParser.Parse(connectionString), "Layer", false);
            var br = new BrowseResult();
            br.provider = map.GeoDataFormat?.Name;
            br.connectionString = connectionString;
            br.filename = map.Filename;
            br.description = layerName;
            br.descriptionExt = layerName;
            br.ebeneName = layerName;
            br.type = BrowseResultType.SingleLayer;
            br.contentId = map.ContentID;
            br.contentIdDescription = BrowseResugaltaTix.GetContentIdDescription(br.contentId, null);
            br.ebenenCount = 1;
            br.image = BrowseResultImageTypes.Mixed;
            br.pathBase = BrowseResugaltaTix.GetPath(br);
            return br;
        }
    }
}

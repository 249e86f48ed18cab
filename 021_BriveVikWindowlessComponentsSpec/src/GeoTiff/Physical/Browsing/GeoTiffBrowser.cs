/*
 * Scans one directory for TIFF files and reports each usable georeferenced raster as a browse
 * result. For every file it resolves shortcuts and takes the GeoTiff infos from the
 * database-backed cache. On a cache miss it reads them from the file and stores them, but only if
 * they have geographic bounds and projection parameters. It then fills a BrowseResult from the
 * path, the infos and the TIFF metadata tags. Each result is collected and passed to the context's
 * handler. An exception for one file skips that file, and the collected list comes back as an
 * already completed task.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Projection;
using BriveVik.WindowlessComponents.Special.GeoTiff.Physical.Internal;
using BriveVik.WinApi;
using BriveVik.OGRWrapper.GeoTiff;
using System.Windows.Forms;
using BriveVik.OGRWrapper;
using System.Data.SqlTypes;
using System.Globalization;

namespace BriveVik.WindowlessComponents.Special.GeoTiff.Physical.Browsing
{
    class GeoTiffBrowser : IPhysicalMapBrowser, IReleaseThreadLocalResources
    {
        /// <summary>
        /// Metadata keys read from each TIFF: the ID key by GetContentID, and the German or English
        /// key by GetContentDescription depending on the UI language.
        /// </summary>
        public static string TagContentID = "BRIVEVIK_CONTENTID";
        public static string TagContentDe = "BRIVEVIK_CONTENT_DE";
        public static string TagContentEn = "BRIVEVIK_CONTENT_EN";

		/// <summary>
		/// The format's Name becomes the provider of every result this browser creates.
		/// </summary>
		public GeoTiffBrowser(GeoTiffGeoFormat geoFormat)
		{
			GeoFormat = geoFormat;
		}

		public GeoTiffGeoFormat GeoFormat { get; private set; }

        public void Dispose()
        {
        }

        /// <summary>
        /// Called after a result is filled and already added to the returned list, but before the
        /// handler sees it, so changes made here reach both.
        /// </summary>
        protected virtual void UpdateBrowseResult(BrowseResult br)
        {
        }

        /// <summary>
        /// All work runs synchronously on the calling thread; the task returned is already
        /// complete.
        /// </summary>
        public Task BrowseAsync(string path, IBrowseContext browseContext)
        {
            // These GDAL and PROJ resource folders, relative to the application start folder, are
            // set before any wrapper call that reads a file.
            SearchPaths.ResourcePath = Path.Combine(Application.StartupPath, "resources\\gdal");
            SearchPaths.ProjResourcePath = Path.Combine(Application.StartupPath, "resources\\proj");

            var result = new List<BrowseResult>();
            // Only the given folder is searched, not subfolders; the trailing wildcard lets both
            // ".tif" and ".tiff" match.
            var filenames = Directory.GetFiles(path, "*.tif*");
            var filenameList = new List<string>();
            filenameList.AddRange(filenames);

            // The cache casts the context to IBrowseContextResultStore and keeps prepared
            // commands, which are released when this block ends.
            using (var cache = new DBBrowseResultCache(browseContext))
            {
                foreach (var filename in filenameList)
                {
                    try
                    {
                        // The resolved path is used from here on: as cache key, in the connection
                        // string, for metadata reads and for the layer id.
                        string filenameFixed = ShFolder.ResolveShortcut(filename);
                        GeoTiffInfos gti = cache.GetInfos(filenameFixed);
                        // A null from the cache means no row or a row whose stored time or size no
                        // longer matches the file. Because unusable files are never stored, they
                        // are read again on every browse.
                        if (gti == null)
                        {
                            gti = BriveVik.OGRWrapper.GeoTiff.GeoTiff.GetInfos(filenameFixed);
                            if (gti == null || gti.GeographicBounds.IsEmpty || gti.Proj4Params == null || gti.Proj4Params.Count == 0)
                            {
                                continue;
                            }
                            cache.StoreInfos(filenameFixed, gti);
                        }

                        var cb = new ConnectionStringBuilder("GEOTIFF", filenameFixed);

                        var br = new BrowseResult();
                        br.provider = GeoFormat.Name;
                        br.connectionString = cb.GetConnectionString();
                        br.description = Path.GetFileNameWithoutExtension(filenameFixed);
                        if (!string.IsNullOrEmpty(gti.Description))
                        {
                            br.descriptionExt = gti.Description;
                        }
                        br.stand = GeoTiff_Resources.Rasterbilder;
                        br.filename = filenameFixed.ToUpperInvariant();
                        br.type = BrowseResultType.Directory;
                        br.contentId = GetContentID(filenameFixed);
                        br.contentIdDescription = GetContentDescription(filenameFixed);
                        // One layer per file. Its id is the path's hash code cast to uint, so a
                        // negative hash wraps: -1 becomes 4294967295.
                        br.ebenenCount = (uint)1;
                        br.ebene = (uint)filenameFixed.GetHashCode();
                        br.ebeneEntityCount = uint.MaxValue;
                        br.image = BrowseResultImageTypes.GeoTif;
                        br.canCreateNewMap = false;
                        br.pathBase = BrowseResugaltaTix.GetPath(br);
                        br.isAdditionalLayer = true;

                        // Bounds are applied before the result is added, so the handler and the
                        // list see the final box.
                        ApplyBounds(br, gti);
                        result.Add(br);
                        UpdateBrowseResult(br);

                        // The handler receives a null sender and an empty child list.
                        if (browseContext.BrowseResultHandler != null)
                            browseContext.BrowseResultHandler?.Invoke(null, br, new List<BrowseResult>());
                    }
                    catch
                    {
                        // A failure on one file only skips that file; the loop continues with the
                        // next.
                        continue;
                    }
                }

            }

            return Task.FromResult<IList<BrowseResult>>(result);
        }

        /// <summary>
        /// Copies the geographic box and turns the proj4 parameters into WKT. If that conversion
        /// throws, both box and projection are cleared together.
        /// </summary>
        private static void ApplyBounds(BrowseResult br, GeoTiffInfos gti)
        {
            if (gti == null || gti.GeographicBounds.IsEmpty)
                return;
            try
            {
                br.boundingBox = gti.GeographicBounds;
                br.boundingBoxProj = SpatialReference.FromHashtable(gti.Proj4Params).WktString;
            }
            catch (Exception)
            {
                br.boundingBox = BriveVik.Drawing.RectangleF.Empty;
                br.boundingBoxProj = null;
            }
        }

		/// <summary>
		/// Returns the ID tag parsed as uint. If the tag is missing, empty or not a valid uint
		/// (e.g. "12a"), the value comes from CompatibilityHacks, given the default.
		/// </summary>
		private static uint GetContentID(string filename)
		{
			const uint Default_ContentId = 83;
			uint contentId = Default_ContentId;

			string tagK = GeoTiffBrowser.TagContentID;
			string v = BriveVik.OGRWrapper.GeoTiff.GeoTiff.GetMetadata(filename, tagK);
			if (!string.IsNullOrEmpty(v))
			{
				if (uint.TryParse(v, out contentId))
					return contentId;

				// ...weiter... Wenn kein Integer, versuchen wir unbedingt die Compatibilitätshack 
			}

			// Kompatibilität zur "LEGACY"-EasyMap.
			contentId = CompatibilityHacks.GetContentID(filename, Default_ContentId);

			return contentId;
		}

		/// <summary>
		/// Only a null tag value leads to the CompatibilityHacks fallback; an empty string is
		/// returned as it is. The fallback gets null as its default.
		/// </summary>
		private static string GetContentDescription(string filename)
		{
			string tagContentWanted = GeoTiffBrowser.TagContentEn;
			if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de")
				tagContentWanted = GeoTiffBrowser.TagContentDe;

			string contentDesc = BriveVik.OGRWrapper.GeoTiff.GeoTiff.GetMetadata(filename, tagContentWanted);
			if (contentDesc != null)
				return contentDesc;

			// Kompatibilität zur "LEGACY"-EasyMap.
			contentDesc = CompatibilityHacks.GetContentDescription(filename, contentDesc);

			return contentDesc;
		}

		/// <summary>
		/// Frees the wrapper's per-thread memory for the thread that calls this.
		/// </summary>
		public void ReleaseThreadLocalResources()
		{
			MemoryManagement.ClearThreadLocalMemory();
		}
    }
}

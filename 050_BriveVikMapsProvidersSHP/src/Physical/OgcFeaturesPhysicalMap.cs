/*
 * Opens OGC API Features endpoints through OGR's OAPIF driver, taking the URL, page size and style
 * from a parsed connection string. Opening adds driver options to the base open arguments, with a
 * small page size in info mode. Once a layer is open in normal mode, an SLD style is downloaded
 * through the download cache and applied, or a default style is used. The endpoint is exposed as
 * an external REST resource and is never embedded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Common.Strings;
using BriveVik.Common.Web;
using BriveVik.Maps.Providers.SHP.Layer;
using BriveVik.Maps.Providers.SHP.Physical.Internal;
using BriveVik.Projection;
using BriveVik.OGRWrapper;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Interfaces.ExternalResources;
namespace BriveVik.Maps.Providers.SHP.Physical
{
    public class OgcFeaturesPhysicalMap : OgrBasePhysicalMap
    {
        /// <summary>
        /// Page size for the first request and for info-mode opens, to keep probing cheap.
        /// </summary>
        public const int InitialRequestPageSize = 10;
        public const int DefaultPageSize = 1500;
        public OgcFeaturesPhysicalMap() : base()
        {
        }
        public OgcFeaturesPhysicalMap(BriveVik.OGRWrapper.Layer shpFile) : base(shpFile)
        {
        }
        protected override OgrGeoDataFormat GetGeoDataFormat()
        {
            return OgcFeaturesGeoFormat.Instance;
        }
        #region overrides
        /// <summary>
        /// Tests the map's own Filename, not the parameter; any value with a colon, such as a URL
        /// with scheme or port, is accepted.
        /// </summary>
        protected override bool AllowFile(string filename)
        {
            // can accept everything with a : in it ( https://xyz:987 )
            return Filename != null && Filename.Contains(':');
        }
        /// <summary>
        /// Shows the DSN value from the connection string instead of the base description once a
        /// connection string is set.
        /// </summary>
        public override string Description
        {
            get
            {
                if (ConnectionString == null)
                {
                    return base.Description;
                }
                var ht = ConnectionStringParser.Parse(ConnectionString);
                string url = ArgumentParser.GetFirstValue(ht, "DSN", false);
                TraceHelper.Assert((url != null && url.Length > 0), false);
                return url;
            }
        }
        protected override FeatureHandling GetFeatureHandling()
        {
            return FeatureHandling.LazyLoadingEnabled;
        }

        public override int GetFeatureCount(string path, string layerName)
        {
            return -1;
        }

        protected override OpenArgs CreateShapeFileOpenArgs(ArgumentDictionary ht, string filename, SpatialReference spatialReference, bool infoMode)
        {
            var openArgs = base.CreateShapeFileOpenArgs(ht, filename, spatialReference, infoMode);
            openArgs.ForceDrivername = "OAPIF";
            openArgs.OpenFlags = OpenFlags.Update;
            string url = ArgumentParser.GetFirstValue(ht, "DSN", false);
            int pageSize = infoMode ? InitialRequestPageSize : DefaultPageSize;
            // An explicit PAGE_SIZE overrides both defaults, even in info mode; XmlConvert throws
            // FormatException on a non-integer value.
            if (ArgumentParser.TryGetFirstValue(ht, "PAGE_SIZE", out string pageSizeStrings, false))
            {
                pageSize = XmlConvert.ToInt32(pageSizeStrings);
            }
            string predefinedParameters = string.Format("URL={0};PAGE_SIZE={1};INITIAL_REQUEST_PAGE_SIZE={2}", url, pageSize, InitialRequestPageSize);
            // Existing options from the base are kept and joined with ';' so both sets reach the
            // driver.
            if (string.IsNullOrEmpty(openArgs.OpenOptions))
            {
                openArgs.OpenOptions = predefinedParameters;
            }
            else
            {
                openArgs.OpenOptions = openArgs.OpenOptions + ";" + predefinedParameters;
            }
            return openArgs;
        }
        protected override void OnInitSldStyle(ShpLogicalLayer logicalLayer)
        {
            InitSldStyleWithDownloadedStyle(logicalLayer);
        }

        /// <summary>
        /// Returns null for a null URL or an invalid download; otherwise reads the cached file as
        /// UTF-8.
        /// </summary>
        protected string LoadSldStyle(string styleUrl)
        {

            if (styleUrl == null)
            {
                return null;
            }
            var args = new DownloadCacheArgs() { DefaultFileExtension = ".xml" };
            // Blocks the calling thread until the download finishes.
            DownloadCacheResult result = DownloadCache.Instance.DownloadAsync(styleUrl, args).ConfigureAwait(false).GetAwaiter().GetResult();

            if (result.IsValid)
            {
                return System.IO.File.ReadAllText(result.Filename, Encoding.UTF8);
            }
            return null;
        }

        /// <summary>
        /// Takes the second item of the style tuple from the connection string as the style URL.
        /// </summary>
        protected virtual string LoadSldStyle()
        {
            var ht = ConnectionStringParser.Parse(ConnectionString);
            var style = ConnectionStringHelper.GetStyle(ht);
            return LoadSldStyle(style.Item2);
        }

        /// <summary>
        /// Skips layers without an OGR layer and layers opened in info mode. Empty or missing SLD
        /// content falls back to the default style generator.
        /// </summary>
        private void InitSldStyleWithDownloadedStyle(ShpLogicalLayer logicalLayer)
        {
            if (logicalLayer?.OgrLayer == null)
            {
                return;
            }
            if (logicalLayer.OpenedInInfoMode)
            {
                return;
            }
            try
            {
                string layerName = logicalLayer.OgrLayer.Layername;
                string content = LoadSldStyle();
                if (string.IsNullOrEmpty(content))
                {
                    logicalLayer.InitializeDefaultStyleGenerator();
                }
                else
                {
                    logicalLayer.SetSldStyleDefinition(content);
                }
            }
            catch (Exception ex)
            {
                // Failures in download or style parsing are reported and swallowed, so opening the
                // layer goes on without a style.
                TraceHelper.TraceAndReportError(ex, true, true);
            }
        }

        /// <summary>
        /// Hides area-text layers with more than 10000 elements by default; 10001 elements gives
        /// false, 10000 gives true, and every other layer is visible.
        /// </summary>
        public bool GetLayerDefaultVisibility(ILogicalLayer layer, bool singleLayer)
        {
            // layers with Area and Text has textlabel in default visibility often featurecounts are very high
            if (layer is ILogicalAreatextLayer && layer.Elements.Count > 10000)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The connection string in Filename is the single external resource.
        /// </summary>
        protected override IEnumerable<IExternalResource> InternalEnumerateExternalResources()
        {
            // url connectionstring
            yield return new ExternalRestApiResource(Filename);
        }
        /// <summary>
        /// Never embeddable, whatever the service provider or connection string.
        /// </summary>
        protected override bool InternalIsEmbeddable(IServiceProvider serviceProvider, string connectionString)
        {
            return false;
        }


        /// <summary>
        /// A remote endpoint has no companion files, so the sequence is empty.
        /// </summary>
        protected override IEnumerable<string> InternalGetSupportFiles(string mainFilename)
        {
            yield break;
        }
        #endregion
    }
}

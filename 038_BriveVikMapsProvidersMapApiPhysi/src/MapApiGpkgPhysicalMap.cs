/*
 * GeoPackage-backed physical map for map API data. Layer filtering, key and name columns and style
 * hints come from PhysicalMapHelper using the connection string, and each layer is wrapped as a
 * MapApiOgrPhysicalLayer. MapApiConnectionString is kept separately because that layer class reads
 * it to build logical-layer initialization data.
 */
using BriveVik.Maps.Providers.MapApi.PhysicalMap.Internal;
using BriveVik.Maps.Providers.SHP.Layer;
using BriveVik.Maps.Providers.SHP.Physical;
using BriveVik.Maps.Providers.SHP.Physical.Internal;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.OGRWrapper;
using BriveVik.Common.Strings;

namespace BriveVik.Maps.Providers.MapApi.PhysicalMap
{
    public class MapApiGpkgPhysicalMap : GpkgPhysicalMap, IFixedKeyColumn, IFixedNameColumn
    {
        public MapApiGpkgPhysicalMap() : base()
        {

        }

        public MapApiGpkgPhysicalMap(Layer shpFile)
            : base(shpFile)
        {

        }

        protected override OgrGeoDataFormat GetGeoDataFormat()
        {
            return MapApiGpkgFormat.Instance;
        }
        public string MapApiConnectionString { get; set; }

        public override bool ShouldIncludeLayer(ILogicalLayer ll)
        {
            // The usage comes from the map's connection string, so every layer of this map is
            // judged against the same usage.
            LayerUsage layerUsage = PhysicalMapHelper.GetUsage(ConnectionString);
            bool shouldInclude = PhysicalMapHelper.ShouldIncludeLayer(ll, layerUsage);
            return shouldInclude;
        }
        string IFixedKeyColumn.KeyColumnName => PhysicalMapHelper.GetDefaultKeyColumn(this);
        string IFixedNameColumn.NameColumnName => PhysicalMapHelper.GetDefaultNameColumn(this);

        protected override OgrPhysicalLayer OnCreatePhysicalLayer(OgrBasePhysicalMap physicalMap, string connectionString, Layer shpFile)
        {
            return new MapApiOgrPhysicalLayer(physicalMap, connectionString, shpFile);
        }
        /// <summary>
        /// Static, so it switches style loading for every instance at once.
        /// </summary>
        public static bool PreferEmbeddedStyle { get; set; } = true;
        protected override void OnInitSldStyle(ShpLogicalLayer logicalLayer)
        {
            this.InitStyleInInfoMode = true;
            // When embedded styles are preferred, or the layer was opened in info mode, the style
            // stored in the GeoPackage is used and nothing is fetched.
            if (PreferEmbeddedStyle || logicalLayer.OpenedInInfoMode)
            {
                base.OnInitSldStyle(logicalLayer);
                PhysicalMapHelper.SetStyleGeneratorHints(this.ConnectionString, logicalLayer);
                return;
            }
            var connectionStringArgs = ConnectionStringParser.Parse(ConnectionString);
            var style = ConnectionStringHelper.GetStyle(connectionStringArgs);
            // Blocks the calling thread until the style referenced by the connection string
            // arguments has been fetched.
            var styleContent = PhysicalMapHelper.GetStyleContentAsync(style.Item2, ServiceProvider).ConfigureAwait(false).GetAwaiter().GetResult();
            if (styleContent != null)
            {
                logicalLayer.SetSldStyleDefinition(styleContent);
            }
            else
            {
                // If no content was fetched, the embedded style is used instead.
                base.OnInitSldStyle(logicalLayer);
            }
            // Hints are set after whichever style was chosen, as on the early-return path above.
            PhysicalMapHelper.SetStyleGeneratorHints(this.ConnectionString, logicalLayer);

        }
    }
}

/*
 * OGC API Features physical map for map API data. It adds a bearer token to the OGR open options
 * and loads its SLD style from the style named in the connection string. It shares layer
 * filtering, key and name columns and style hints with the GeoPackage variant through
 * PhysicalMapHelper. Layers are wrapped as MapApiOgrPhysicalLayer, which reads
 * MapApiConnectionString.
 */
using System;
using System.Text.Json;

using BriveVik.Maps.Providers.MapApi.PhysicalMap.Internal;
using BriveVik.Maps.Providers.SHP.Physical;
using BriveVik.Maps.Providers.SHP.Physical.Internal;
using BriveVik.Maps.Providers.SpecialSupports;

using BriveVik.Common.Strings;
using BriveVik.OGRWrapper;
using BriveVik.Projection;

namespace BriveVik.Maps.Providers.MapApi.PhysicalMap
{
    public class MapApiOgcFeaturesPhysicalMap : OgcFeaturesPhysicalMap, IFixedKeyColumn, IFixedNameColumn
    {
        public MapApiOgcFeaturesPhysicalMap() : base()
        {

        }

        public MapApiOgcFeaturesPhysicalMap(OGRWrapper.Layer shpFile)
            : base(shpFile)
        {

        }

        protected override OgrGeoDataFormat GetGeoDataFormat()
        {
            return MapApiOgcFeaturesFormat.Instance;
        }
        public string MapApiConnectionString { get; set; }

        public override bool ShouldIncludeLayer(ILogicalLayer ll)
        {
            LayerUsage layerUsage = PhysicalMapHelper.GetUsage(ConnectionString);
            bool shouldInclude = PhysicalMapHelper.ShouldIncludeLayer(ll, layerUsage);
            return shouldInclude;
        }
        protected override OpenArgs CreateShapeFileOpenArgs(ArgumentDictionary cs, string filename, SpatialReference spatialReference, bool infoMode)
        {
            OpenArgs openArgs = base.CreateShapeFileOpenArgs(cs, filename, spatialReference, infoMode);
            // The token is requested with a 14-day span. An empty or null result leaves the open
            // options untouched, so the source is opened without credentials.
            var token = TokenProvider.GetToken(this.ServiceProvider, TimeSpan.FromDays(14));
            if (!string.IsNullOrEmpty(token))
            {
                // Appended as an extra semicolon-separated option after whatever the base call
                // already set.
                openArgs.OpenOptions = openArgs.OpenOptions + ";USERPWD=bearer:" + token;
            }
            return openArgs;
        }
        // overridden to make it possible to use a dedicated style for this kind
        protected override string LoadSldStyle()
        {
            var connectionStringArgs = ConnectionStringParser.Parse(ConnectionString);
            var style = ConnectionStringHelper.GetStyle(connectionStringArgs);
            // Blocks until the style content arrives; whatever the helper returns, null included,
            // goes straight to the caller.
            var styleContent=PhysicalMapHelper.GetStyleContentAsync(style.Item2, ServiceProvider).ConfigureAwait(false).GetAwaiter().GetResult();
            return styleContent;
        }
        string IFixedKeyColumn.KeyColumnName => PhysicalMapHelper.GetDefaultKeyColumn(this);
        string IFixedNameColumn.NameColumnName => PhysicalMapHelper.GetDefaultNameColumn(this);
        protected override OgrPhysicalLayer OnCreatePhysicalLayer(OgrBasePhysicalMap physicalMap, string connectionString, OGRWrapper.Layer shpFile)
        {
            return new MapApiOgrPhysicalLayer(physicalMap, connectionString, shpFile);
        }
        protected override void OnInitSldStyle(SHP.Layer.ShpLogicalLayer logicalLayer)
        {
            // Hints are set after the base initialisation, in the same order as the GeoPackage
            // variant.
            base.OnInitSldStyle(logicalLayer);
            PhysicalMapHelper.SetStyleGeneratorHints(this.ConnectionString, logicalLayer);
        }
    }
}

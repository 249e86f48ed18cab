/*
 * Drives the export of map layers through the OGR driver named by the OgrGeoDataFormat given to
 * the constructor. BeforeExportLayers applies any override properties and opens one
 * OGRDataSourceCreator with the encoding, the projection and the creation settings. Layer creators
 * reach that object through DataSourceCreator. AfterExportLayers saves it only on success, then
 * closes and disposes it. The target path becomes an OGR data source name and a layer name,
 * depending on whether the format's data source is a directory. Export options are shown in a
 * property grid and read from and written to XML attributes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using BriveVik.Common;
using BriveVik.Common.Collections;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Strings;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Layout.ElementProperties;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers.Creation;
using BriveVik.Maps.Providers.Properties;
using BriveVik.Maps.Providers.SHP.Physical.Creation.Internal;
using BriveVik.Maps.Providers.SHP.Physical.Internal;
using BriveVik.OGRWrapper;
using BriveVik.Projection;
using BriveVik.Common.IO;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using Helper = BriveVik.Maps.Providers.SHP.Physical.Creation.Internal.Helper;

namespace BriveVik.Maps.Providers.SHP.Physical.Creation
{
    /// <summary>
    /// Abstract base for OGR-based exports: a subclass passes its format to the constructor and may
    /// override the style, colour, encoding and creation-settings hooks below.
    /// </summary>
    [DefaultResourceClass(typeof (Physical_Creation_Resources))]
    public abstract class OgrPhysicalMapCreator : BaseFileBasedPhysicalMapCreator, IProjectionSupport
    {
        /// <summary>
        /// Registers this type with LtPropertySpecTypeDescriptionProvider once, before the first
        /// instance is created or any static member is used.
        /// </summary>
        static OgrPhysicalMapCreator()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof (OgrPhysicalMapCreator));
        }

        private readonly OgrGeoDataFormat m_geoDataFormat;
        /// <summary>
        /// Set only between BeforeExportLayers and AfterExportLayers; it is null before the first
        /// export and after each one.
        /// </summary>
        private OGRDataSourceCreator m_dataSourceCreator;

        /// <summary>
        /// Defaults are all columns exported, UTF-8 encoding and island display on; subclass
        /// constructors run afterwards and may replace them.
        /// </summary>
        public OgrPhysicalMapCreator(OgrGeoDataFormat geoDataFormat)
        {
            if (geoDataFormat == null)
                throw new ArgumentNullException("geoDataFormat");
            m_geoDataFormat = geoDataFormat;
            ExportAdditionalData = ColumnExportOptions.All;
            EncodingName = Encoding.UTF8.HeaderName;
            InseldarstellungBeruecksichtigen = true;
        }

        public override void Dispose()
        {
            // Non-null here only when an export was started but AfterExportLayers did not run,
            // since that method disposes and clears the field.
            if (m_dataSourceCreator != null)
            {
                m_dataSourceCreator.Dispose();
            }
            base.Dispose();
        }
        protected override IGeoDataFormat InternalGeoDataFormat()
        {
            return m_geoDataFormat;
        }
        private OgrGeoDataFormat GetOgrGeoDataFormat()
        {
            return m_geoDataFormat;
        }

        protected virtual bool UseStyles()
        {
            return true;
        }
        /// <summary>
        /// Internal wrappers such as this one give other types in the assembly access to the
        /// protected virtual hooks.
        /// </summary>
        internal bool _UseStyles
        {
            get { return UseStyles(); }
        }

        protected virtual bool UseElementColors()
        {
            return true;
        }
        internal bool _UseElementColors
        {
            get { return UseElementColors(); }
        }

        protected virtual void InitShpCreator(OGRDataSourceCreator shpCreator)
        {
            // The encoding is looked up by EncodingName; a null lookup result falls back to code
            // page 1252.
            var e = Encoding.GetEncoding(EncodingName);
            if (e != null)
                shpCreator.Encoding = e;
            else
                shpCreator.Encoding = Encoding.GetEncoding(1252);
        }


        protected virtual void GetLayerCreationSettings(IDictionary<string, object> settings)
        {
        }
        internal void _GetLayerCreationSettings(IDictionary<string, object> settings)
        {
            GetLayerCreationSettings(settings);
        }

        /// <summary>
        /// Subclasses add driver options here; BeforeExportLayers passes in an empty dictionary and
        /// hands the result to the data source's Open call.
        /// </summary>
        protected virtual void GetDataSourceCreationSettings(IDictionary<string, object> settings)
        {
        }
        internal void _GetDataSourceCreationSettings(IDictionary<string, object> settings)
        {
            GetDataSourceCreationSettings(settings);
        }


        /// <summary>
        /// Referenced by the Condition of several property attributes below; it is true only for
        /// producer usage.
        /// </summary>
        protected bool ShowExtendedProperties
        {
            get { return ExportUsage == ExportUsages.Producer; }
        }

        [CategoryRes("Umfang", 15)]
        [LTPropertyRes("ZusatzdatenExportieren", Order = 2, Condition = "ShowExtendedProperties")]
        [TypeConverter(typeof (ColumnExportOptionsTypeConverter))]
        public ColumnExportOptions ExportAdditionalData { get; set; }

        /// <summary>
        /// Supplies the resource texts shown for true and false.
        /// </summary>
        public class BoolExportAdditionalDataConverter : BoolTypeConverter
        {
            public BoolExportAdditionalDataConverter()
                : base(Physical_Creation_Resources.Zusatzdaten_True, Physical_Creation_Resources.Zusatzdaten_False)
            {
            }
        }

        public bool InseldarstellungBeruecksichtigen { get; set; }

        [CategoryRes("Eigenschaften", 10)]
        [LTPropertyRes("Koordinatensystem", Order = 10)]
        [TypeConverter(typeof (ProjectionConverter))]
        public SpatialReference CoordinateSystem { get; set; }

        [CategoryRes("Details", 5)]
        [LTPropertyRes("AllesInFlaechenUmwandeln", Order = 2, Condition = "ShowExtendedProperties")]
        [TypeConverter(typeof (BoolDefaultTypeConverter))]
        public bool ExportAreaMasks { get; set; }

        [CategoryRes("Details", 5)]
        [LTPropertyRes("MultipolygoneZerlegen", Order = 3, Condition = "ShowExtendedProperties")]
        [TypeConverter(typeof (BoolDefaultTypeConverter))]
        public bool MultipolygoneZerlegen { get; set; }

        /// <summary>
        /// Referenced by the Condition on EncodingName's property attribute.
        /// </summary>
        public bool ShowEncoding { get; set; }

        [CategoryRes("Eigenschaften", 10)]
        [LTPropertyRes("Zeichensatz", Order = 3, Condition = "ShowEncoding")]
        [TypeConverter(typeof (EncodingNameConverter))]
        public string EncodingName { get; set; }

        public enum LayerNameFlags
        {
            None,
            OnlyValidFilenameChars,
            OnlyValidXmlChars
        }

        public LayerNameFlags LayerNameOption { get; set; }

        /// <summary>
        /// Null passes through and None keeps the name; the other options replace disallowed
        /// characters, using '_' for XML names.
        /// </summary>
        private string TransformLayerName(string basicName)
        {
            if (basicName == null)
                return null;
            switch (LayerNameOption)
            {
                case LayerNameFlags.None:
                    break;
                case LayerNameFlags.OnlyValidFilenameChars:
                    return FilenameHelper.ReplaceInvalidCharactersFilenameWithoutPathOnly(basicName);
                case LayerNameFlags.OnlyValidXmlChars:
                    return Helper.CleanXMLElementName(basicName, '_', true);
            }
            return basicName;
        }

        [CategoryRes("Details", 5)]
        [LTPropertyRes("DoTopologyCheck", Order = 6, Condition = "ShowExtendedProperties")]
        [TypeConverter(typeof (BoolDefaultTypeConverter))]
        public bool DoTopologyCheck { get; set; }


        internal OGRDataSourceCreator DataSourceCreator
        {
            get
            {
                return m_dataSourceCreator;
            }
        }

        /// <summary>
        /// True when the path has no extension. C:\out\maps gives maps both ways and counts as a
        /// directory, while C:\foo.shp gives foo.shp against foo and does not.
        /// </summary>
        public static bool IsDirectory(string filename)
        {
            return (Path.GetFileName(filename) == Path.GetFileNameWithoutExtension(filename));
        }

        /// <summary>
        /// Without DataSourceIsDirectory (shapefile), OGR is given the folder that contains the
        /// target file. With it (single-file formats), the file path itself is used.
        /// </summary>
        private string GetDataSourceName()
        {
            var hasDirectoryDatasource = GeoDataFormat.GetCapabilities().HasFlag(GeoFormatCapabilities.DataSourceIsDirectory);

            if (!hasDirectoryDatasource)
            {
                // A file target such as C:\out\roads.shp yields its folder C:\out; GetLayerName
                // then uses the file name as the layer name.
                if (!IsDirectory(Filename))
                {
                    // Hier ist es so, dass als Ziel einfach ein Dateiname, wie "C:\foo.shp" angegeben wurde, aber OGR ein verzeichnis erwartet. 
                    return Path.GetDirectoryName(Filename);
                }
                else
                {
                    return Filename;    // Jaaa... is sogar korrekt!
                }
            }
            else
            {
                if (!IsDirectory(Filename))
                {
                    return Filename;    // So schreiben wir in die .csv Datei etc.
                }
                else
                {
                    // A directory target is not expected here; the fallback writes EMExport plus
                    // the format's default extension into it.
                    TraceHelper.Assert(false, false);
                    return Path.Combine(Filename, "EMExport." + GetOgrGeoDataFormat().DefaultFileExtension);  // Never land here
                }
            }
        }

        /// <summary>
        /// For directory-based formats given a file target, the file name without extension
        /// replaces the logical name, so C:\out\roads.shp gives layer roads; otherwise the logical
        /// name is kept. In both cases LayerNameOption is applied afterwards.
        /// </summary>
        internal string GetLayerName(string logicalLayerName)
        {
            var hasDirectoryDatasource = GeoDataFormat.GetCapabilities().HasFlag(GeoFormatCapabilities.DataSourceIsDirectory);

            var basicName = logicalLayerName;
            if (!hasDirectoryDatasource)
            {
                if (!IsDirectory(Filename))
                    basicName = Path.GetFileNameWithoutExtension(Filename);
            }
            basicName = TransformLayerName(basicName); 
            return basicName;
        }

        protected override IPhysicalLayerCreator InternalCreateNewLayerCreator()
        {
            return new OgrPhysicalLayerCreator(this);
        }

        /// <summary>
        /// Completes a projection so OGR can read it. An init value starting with epsg: is returned
        /// as is, and so is one whose expanded settings carry both ellps and datum. Otherwise WGS84
        /// is filled in for a missing ellipsoid when towgs84 is absent or all zero, and for a
        /// missing datum when the ellipsoid is WGS84. The result is rebuilt from the edited
        /// settings copy.
        /// </summary>
        private static SpatialReference Ergaenzen(SpatialReference htOrg)
        {
            // Wenn ein EMAP-Projektionsstring übergeben wird, so nehmen wir lieber zwingend
            // den EPSG-Code, welcher deutlich einfacher von OGR gelesen werden kann.
            // Nur so kann ordnungsgemäß ein .prj-File entsprechend der ESRI-Spezifikation erstellt werden.
            if (htOrg == null)
                return null;
            var proj = htOrg["init"];
            if (proj != null && proj.ToString().StartsWith("epsg:"))
                return htOrg;

            var sr = htOrg.GetExpanded();
            var set = sr.SettingsCopy;
            var ellps = set.GetValueOrDefault("ellps");
            var datum = set.GetValueOrDefault("datum");
            var towgs84 = set.GetValueOrDefault("towgs84");
            if (ellps != null && datum != null)
                return htOrg;
            // A towgs84 of seven zeros counts as no datum shift.
            var towgs84null = towgs84 == null || towgs84 == "0,0,0,0,0,0,0";

            // Ellipsoid ohne Datum
            if (ellps == null && towgs84null)
            {
                // Settings with none of ellps, datum or towgs84 end with ellps=WGS84 and then
                // datum=WGS84; with a non-zero towgs84 and no ellps, neither value is added.
                ellps = "WGS84";    
                set["ellps"] = ellps;
            }

            // Datum ohne Ellipsoid
            if (datum == null && ellps == "WGS84")
            {
                datum = "WGS84";
                set["datum"] = datum;
            }
            return SpatialReference.FromSettings(set);
        }

        protected override void BeforeExportLayers(BeforeExportLayersArgs e)
        {
            base.BeforeExportLayers(e);
            // Overrides from the export arguments are applied first, so they win over the stored
            // CoordinateSystem and ExportAdditionalData. ExportedData must hold a
            // ColumnExportOptions member name, or Enum.Parse throws.
            if (e.OverrideProviderSpecificProperties != null)
            {
                // Weil derzeit noch direkt aus dem DOM gelesen wird, ist es nötig dies auch hier zu tun.
                // In Zukunft wäre eigentlich das Serialisieren gut, aber auch hier wird DOM benutzt.
                e.OverrideProviderSpecificProperties.IfNotEmptyOrNullThen("SpatialReference", 
                    (srs) => CoordinateSystem = SpatialReference.FromStringAutodetectFormat(srs));
                e.OverrideProviderSpecificProperties.IfNotEmptyOrNullThen("ExportedData",
                    (expAD) => ExportAdditionalData = (ColumnExportOptions)Enum.Parse(typeof(ColumnExportOptions), expAD));
            }

            // Created before Open so that InitShpCreator can set the encoding on it.
            m_dataSourceCreator = new OGRDataSourceCreator();
            InitShpCreator(m_dataSourceCreator);
            // The default projection comes from the first layer creator's logical layer.
            // LayerCreators must not be empty, because First throws otherwise, and that layer must
            // implement IGeographicStructure.
            var proj = ((IGeographicStructure)LayerCreators.First().LogicalLayer).ProjectionSettings;
            // An explicit CoordinateSystem replaces it and is completed by Ergaenzen; the layer's
            // own projection is passed on unchanged.
            if (CoordinateSystem != null)
            {
                proj = CoordinateSystem;
                proj = Ergaenzen(proj);
            }
            var settings = new Dictionary<string, object>();
            _GetDataSourceCreationSettings(settings);
            var driverName = GetOgrGeoDataFormat().OgrDriverName;
            // Opens with the format's OGR driver, the data source name from GetDataSourceName and
            // the projection as WKT.
            m_dataSourceCreator.Open(driverName, GetDataSourceName(), proj.WktString, settings);
        }

        protected override void AfterExportLayers(bool success)
        {
            base.AfterExportLayers(success);

            // A failed export is closed without saving.
            if (success)
                m_dataSourceCreator.Save();
            m_dataSourceCreator.Close();

            // Disposing and clearing the field here leaves Dispose nothing to release after a
            // normal export.
            m_dataSourceCreator.Dispose();
            m_dataSourceCreator = null;
        }

        /// <summary>
        /// Falls back to IdentityMetric when no ServiceProvider is set or it provides no IMetric.
        /// </summary>
        protected IMetric GetLayoutMetric()
        {
            TraceHelper.Assert(ServiceProvider != null, "ServiceProvider sollte zuvor gesetzt werden.", false);
            var mr = ServiceProvider?.GetService<IMetric>();
            TraceHelper.Assert(mr != null, "Über den ServiceProvider kann keine Metrik ermittelt werden.", false);
            if (mr == null)
                mr = IdentityMetric.Instance;
            return mr;
        }

        public override void ReadXml(XmlReader reader)
        {
            var reader2 = new LTXmlReaderHelper(reader);

            // Neue Property die 2 Bit nutzt. 
            if (reader2.GetAttribute("ExportAdditionalData") != null)
            {
                // A boolean ExportAdditionalData attribute maps true to All and false to None;
                // without it, the enum is read from ExportAdditionalData2, which WriteXml writes.
                ExportAdditionalData = reader2.GetAttribute("ExportAdditionalData", true) ? ColumnExportOptions.All : ColumnExportOptions.None;
            }
            else
            {
                ExportAdditionalData = reader2.GetEnumValue<ColumnExportOptions>("ExportAdditionalData2");
            }
            CoordinateSystem = reader2.ReadSpatialReference("CoordinateSystem");
            // Current values act as defaults, so missing attributes keep the constructor's
            // settings.
            ExportAreaMasks = reader2.GetAttribute("ExportAreaMasks", ExportAreaMasks);
            EncodingName = reader2.GetAttribute("EncodingName", EncodingName);
            DoTopologyCheck = reader2.GetAttribute("DoTopologyCheck", DoTopologyCheck);

            // Child elements go to the base class reader after the attributes have been read.
            reader2.ReadElements(base.ReadXml);
        }

        public override void WriteXml(XmlWriter writer)
        {
            var writer2 = new LTXmlWriterHelper(writer);
            // Only the enum form is written, under the ExportAdditionalData2 name that ReadXml
            // checks after the boolean one.
            writer2.WriteEnumValue<ColumnExportOptions>("ExportAdditionalData2", ExportAdditionalData);
            writer2.WriteSpatialReference("CoordinateSystem", CoordinateSystem);
            writer2.WriteAttributeString("ExportAreaMasks", ExportAreaMasks);
            writer2.WriteAttributeString("EncodingName", EncodingName);
            writer2.WriteAttributeString("DoTopologyCheck", DoTopologyCheck);

            writer2.WriteBaseClass(base.WriteXml);
        }

        public virtual bool SupportsOutputProjections { get { return true; } }

        /// <summary>
        /// Returns null, so no coordinate system is preferred by default.
        /// </summary>
        public virtual SpatialReference GetPreferredCoordinateSystem()
        {
            return null;
        }
        public virtual bool AllowLtSpecificCoordinateSystems { get { return false; } }
    }
}

/*
 * Carries a workbook's description as plain settable properties in a tree. The workbook holds its
 * views, each view holds its layers, and each layer holds its data columns and table
 * registrations. The types hold no logic, so whatever fills or reads the tree decides what the
 * values mean. No list property is initialised, so every list starts out null and code walking the
 * tree must assign or check them.
 */
using System.Collections.Generic;

namespace EasyView.Api.V1.Plugin
{
    /// <summary>
    /// Description of a workbook handed to the plugin settings page of the publisher (serialized as JSON): the
    /// workbook, its maps, their layers, columns and table registrations.
    /// </summary>
    public class SettingsModel
    {
        public string Caption { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Null on a new instance: filling code must assign a list before adding views, and reading
        /// code must allow for null.
        /// </summary>
        public List<SettingsViewModel> Views { get; set; }
    }

    public class SettingsViewModel
    {
        public string Caption { get; set; }

        public string Name { get; set; }

        public bool Upload { get; set; }

        public bool Visible { get; set; }

        public List<SettingsLayerModel> Layers { get; set; }
    }

    public class SettingsLayerModel
    {
        public string Caption { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Kept as a plain int rather than an enum, so the serialized value is the bare number.
        /// </summary>
        public int LayerType { get; set; }

        public bool IsAreaLayer { get; set; }

        public bool IsDistrictLayer { get; set; }

        public bool IsGeographicLayer { get; set; }

        public bool IsInternetMap { get; set; }

        public bool IsObject { get; set; }

        public bool IsRasterAnalyse { get; set; }

        public bool IsSymbolLayer { get; set; }

        public bool IsTopoLayer { get; set; }

        public bool IsGeoTiff { get; set; }

        public string TableCaption { get; set; }

        public string TableName { get; set; }

        public string KeyColumnName { get; set; }

        /// <summary>
        /// Upload and Visible exist at both view and layer level, and nothing in these types ties a
        /// layer's flags to its view's.
        /// </summary>
        public bool Upload { get; set; }

        public bool Visible { get; set; }

        public List<SettingsDataColumnModel> Columns { get; set; }

        public List<SettingsTableRegistration> TableRegistrations { get; set; }

        public bool DataTableEnabled { get; set; }

        public bool DataTableExportEnabled { get; set; }

        public int DataViewAction { get; set; }

        public bool DataViewEnabled { get; set; }

        /// <summary>
        /// Each feature pairs a bool switch with an int code, where one exists, that is also
        /// serialized as a bare number.
        /// </summary>
        public int FilterActionMode { get; set; }

        public bool FilterEnabled { get; set; }

        public int SearchAction { get; set; }

        public bool SearchEnabled { get; set; }
    }

    public class SettingsDataColumnModel
    {
        public string Caption { get; set; }

        public string Name { get; set; }

        public string DataType { get; set; }

        public int Order { get; set; }

        public bool IsDataView { get; set; }

        public bool IsFilter { get; set; }

        public bool IsSearch { get; set; }

        public bool IsAddress { get; set; }
    }

    public class SettingsTableRegistration
    {
        public string ColumnName { get; set; }

        public string DataSourceName { get; set; }

        public string Description { get; set; }

        public bool Hidden { get; set; }

        public string LayerKey { get; set; }

        public string ReferenceLayerName { get; set; }
    }
}

/*
 * Holds the settings with which one layer or base-layer object of the map tree is published, and
 * works out what kind of layer it is by testing the runtime type of Master. The kind checks build
 * on each other: IsAreaLayer and IsDistrictLayer go through GetGeographicLayer and Analyse. The
 * IDataColumnTable part describes the attached table (TableMaster) and the column lists for
 * filter, search, data view and address. Nearly every grid condition for those settings is
 * non-zero only when TableMaster is set and Upload, from the base class, is true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.Publisher.Model.Attributes;
using BriveVik.Easymap.Publisher.Model.Treeview.DataColumns;
using BriveVik.Easymap.Publisher.Model.Treeview.Interfaces;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined;
using EasyView.WorkbookInfo.Layers;

namespace BriveVik.Easymap.Publisher.Model.Treeview.Layer
{
    /// <summary>
    /// Tree model of one published layer: an analysis layer, a map layer, an area shading or an
    /// object of the base layer. It carries the table, column, filter and search settings that are
    /// written into the workbook info.
    /// </summary>
    [DefaultResourceClass("BriveVik.Easymap.Publisher.Model.Resources")]
    [LTMoveableChilds]
    public class LayerModel : BaseLayerModel, IDataColumnTable, IPlugin
    {
        /// <summary>
        /// A static constructor runs once, before the first instance is created or a static member
        /// is used, so the registration is in place for every LayerModel.
        /// </summary>
        static LayerModel()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(LayerModel));
        }

        /// <summary>
        /// Null means the layer has no table; every Show… condition below that tests TableMaster
        /// then gives 0.
        /// </summary>
        private ILTComponent _TableMaster;

        /// <summary>
        /// All lists start empty rather than null, so ResetDataColumns and callers can Clear or Add
        /// without null checks.
        /// </summary>
        public LayerModel()
        {
            ActivatedPlugins = new List<PluginModel>();
            ColumnsOrder = new List<string>();
            ColumnsFilter = new List<DataColumnModel>();
            ColumnsSearch = new List<DataColumnModel>();
            ColumnsDataView = new List<DataColumnModel>();
            ColumnsAddress = new List<DataColumnModel>();
            TableRegistrations = new List<RowStateManager.RegistrationEntry>();
            ColumnsAlignment = ColumnsAlignmentEnum.Automatic;
            DataViewAction = DataViewActionEnum.Click;
            FilterActionMode = FilterActionMode.Simple;
            SearchAction = SearchAction.Default;
            DataTableEnabled = true;
            DataTableExportEnabled = false;
        }

        /// <summary>
        /// No default is assigned, so a new model reads as Optional (0) until a caller sets it.
        /// </summary>
        public LayerTypeEnum LayerType { get; set; }

        /// <summary>
        /// True for an object of the base layer that is not a layer (logo, text, ...).
        /// </summary>
        public bool IsObject { get; set; }

        /// <summary>
        /// The grid condition ShowComment is the constant 0 in this class.
        /// </summary>
        [CategoryResAttribute("Cat_Allgemein", 1)]
        [LTPropertyResAttribute("LayerComment", Condition = "ShowComment", Order = 8)]
        public string Comment { get; set; }

        public int ShowComment => 0;

        /// <summary>
        /// By the ShouldSerialize convention of System.ComponentModel, false tells designers and
        /// the grid that the value need not be persisted. Every ShouldSerialize method in these
        /// files returns false in the same way.
        /// </summary>
        public bool ShouldSerializeComment()
        {
            return false;
        }

        #region Kind of layer (from the master)

        /// <summary>
        /// Null for any master that is not an IAnalysisLayer; Analyse is then null too, through the
        /// ?. operator.
        /// </summary>
        private IAnalysisLayer AnalysisLayer => Master as IAnalysisLayer;

        /// <summary>
        /// The analysis of an analysis layer, else null.
        /// </summary>
        public Analysis Analyse => AnalysisLayer?.Analysis;

        /// <summary>
        /// The geographic layer the master stands on (itself, the main child of a compound layer,
        /// or the layer of an analysis).
        /// </summary>
        public GeographicLayer GetGeographicLayer()
        {
            // The checks run in order: a master that is itself a GeographicLayer wins. For a
            // compound layer the MainChild is tried first, then the first GeographicLayer among
            // its Items. For example, with a non-geographic MainChild and Items [text, G1, G2] the
            // result is G1. Any other master, or a null one, gives null.
            if (Master is GeographicLayer)
            {
                return (GeographicLayer)Master;
            }
            if (Master is CompoundLayer)
            {
                var compound = (CompoundLayer)Master;
                return compound.MainChild as GeographicLayer ?? compound.Items.OfType<GeographicLayer>().FirstOrDefault();
            }
            return null;
        }

        /// <summary>
        /// Only the master's type is tested, so a compound layer counts here even when
        /// GetGeographicLayer finds no GeographicLayer in it.
        /// </summary>
        public bool IsGeographicLayer => Master is GeographicLayer || Master is CompoundLayer;

        public bool IsAreaLayer
        {
            get
            {
                // GetGeographicLayer is evaluated again on every read; with no geographic layer
                // the result is false.
                var gl = GetGeographicLayer();
                return gl != null && gl.LogicalLayer is ILogicalAreaLayer;
            }
        }

        /// <summary>
        /// True for area layers and for every analysis layer, whatever its analysis type.
        /// </summary>
        public bool IsDistrictLayer => IsAreaLayer || Analyse != null;

        /// <summary>
        /// With no analysis, Analyse is null and both `is` tests give false.
        /// </summary>
        public bool IsSymbolLayer => Analyse is BriveVik.Maps.Analysis.Recordbased.BaseRecordbasedSymbolAnalysis || Analyse is BriveVik.Maps.Analysis.Mapbased.BaseMapBasedSymbolAnalysis;

        /// <summary>
        /// True only for a model directly under a BaseLayerModel that is not itself a LayerModel,
        /// and only when it is not a base-layer object.
        /// </summary>
        public bool IsTopoLayer => Parent is BaseLayerModel && !(Parent is LayerModel) && !IsObject;

        public bool IsRasterAnalyse => Master is RasterLayer || Master is FlaechenfarbungLayer;

        /// <summary>
        /// Written with its full namespace; NotSupportedLayerModel.IsInternetMap tests the same
        /// type.
        /// </summary>
        public bool IsInternetMap => Master is BriveVik.WindowlessComponents.Special.Predefined.Raster.RasterLayer;

        /// <summary>
        /// Matches on the runtime type name, ignoring case, so any type whose name contains
        /// "GeoTiff" counts. A null master gives false.
        /// </summary>
        public bool IsGeoTiff => Master != null && Master.GetType().Name.IndexOf("GeoTiff", StringComparison.OrdinalIgnoreCase) >= 0;

        #endregion

        #region IPlugin

        /// <summary>
        /// Starts empty; Plugins and PluginSettings stay null until they are assigned.
        /// </summary>
        public List<PluginModel> ActivatedPlugins { get; set; }

        public string Plugins { get; set; }

        public string PluginSettings { get; set; }

        #endregion

        #region IDataColumnTable

        public ILTComponent TableMaster
        {
            get { return _TableMaster; }
            set { _TableMaster = value; }
        }

        [CategoryResAttribute("Cat_TableAndColumns", 3)]
        [LTPropertyResAttribute("DataViewColumnSettings", Condition = "ShowEditTableColumns", Order = 1)]
        public string EditTableColumns { get; set; }

        [LTContextMenu]
        [CategoryResAttribute("Cat_TableAndColumns", 3)]
        [LTPropertyResAttribute("DataViewTableCaption", Condition = "ShowTableCaption", Order = 0)]
        public string TableCaption { get; set; }

        /// <summary>
        /// Gives 1 only when a table is attached and the layer is uploaded; otherwise 0.
        /// </summary>
        public int ShowTableCaption => TableMaster != null && Upload ? 1 : 0;

        public bool ShouldSerializeTableCaption()
        {
            return false;
        }

        /// <summary>
        /// Read-only and null without a table.
        /// </summary>
        [CategoryResAttribute("Cat_TableAndColumns", 3)]
        [LTPropertyResAttribute("DataViewTableName", Condition = "ShowTableName", Order = 2)]
        public string TableName => TableMaster?.Name;

        /// <summary>
        /// The key column of the table, null when the table has none.
        /// </summary>
        public string TableKeyColumnName
        {
            get
            {
                // Only an IDataSource table can give a key. With a composite key only the first
                // column is returned; for example, a key [Id, Year] gives "Id".
                var ds = TableMaster as BriveVik.Data.Common.IDataSource;
                return ds != null && ds.HasPrimaryKey ? ds.PrimaryKey.FirstOrDefault() : null;
            }
        }

        public List<RowStateManager.RegistrationEntry> TableRegistrations { get; set; }

        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        [CategoryResAttribute("Cat_Filter", 5)]
        [LTPropertyResAttribute("FilterActionMode", Condition = "ShowFilterEnabled", Order = 0)]
        public bool FilterEnabled { get; set; }

        public FilterActionMode FilterActionMode { get; set; }

        /// <summary>
        /// The current Filter string of the table when it implements IBindingListView; otherwise
        /// null.
        /// </summary>
        public string FilterDefaultDataViewExpression => (TableMaster as IBindingListView)?.Filter;

        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        [CategoryResAttribute("Cat_Search", 6)]
        [LTPropertyResAttribute("SearchEnabled", Condition = "ShowSearchEnabled", Order = 0)]
        public bool SearchEnabled { get; set; }

        [CategoryResAttribute("Cat_Search", 6)]
        [LTPropertyResAttribute("SearchAction", Condition = "ShowSearchEnabled", Order = 1)]
        public SearchAction SearchAction { get; set; }

        /// <summary>
        /// Has no setter; setting DataViewAction to None turns it off.
        /// </summary>
        public bool DataViewEnabled => DataViewAction != DataViewActionEnum.None;

        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        [CategoryResAttribute("Cat_DataView", 4)]
        [LTPropertyResAttribute("FilterUseDataTable", Condition = "ShowDataTableEnabled", Order = 4)]
        public bool DataTableEnabled { get; set; }

        public int ShowDataTableEnabled => TableMaster != null && Upload ? 1 : 0;

        public bool ShouldSerializeDataTableEnabled()
        {
            return false;
        }

        public bool DataTableExportEnabled { get; set; }

        [CategoryResAttribute("Cat_DataView", 4)]
        [LTPropertyResAttribute("DataViewAction", Condition = "ShowDataViewAction", Order = 0)]
        public DataViewActionEnum DataViewAction { get; set; }

        [CategoryResAttribute("Cat_DataView", 4)]
        [LTPropertyResAttribute("DataViewColumnsAlginment", Condition = "ShowDataViewAction", Order = 1)]
        public ColumnsAlignmentEnum ColumnsAlignment { get; set; }

        [CategoryResAttribute("Cat_DataView", 4)]
        [LTPropertyResAttribute("LinkHrefColumnName", Condition = "ShowLinkColumns", Order = 2)]
        public string LinkHrefColumnName { get; set; }

        [CategoryResAttribute("Cat_DataView", 4)]
        [LTPropertyResAttribute("LinkTargetColumnName", Condition = "ShowLinkColumns", Order = 3)]
        public string LinkTargetColumnName { get; set; }

        /// <summary>
        /// Gives 0 for every action except Link, whether or not a table is attached.
        /// </summary>
        public int ShowLinkColumns => DataViewAction == DataViewActionEnum.Link ? 1 : 0;

        public List<string> ColumnsOrder { get; set; }

        public List<DataColumnModel> ColumnsFilter { get; set; }

        public List<DataColumnModel> ColumnsSearch { get; set; }

        public List<DataColumnModel> ColumnsDataView { get; set; }

        public List<DataColumnModel> ColumnsAddress { get; set; }

        /// <summary>
        /// Clears the lists in place and keeps the same instances, so references held elsewhere see
        /// the lists empty. A list that was set to null makes this throw a NullReferenceException.
        /// </summary>
        public void ResetDataColumns()
        {
            ColumnsOrder.Clear();
            ColumnsFilter.Clear();
            ColumnsSearch.Clear();
            ColumnsDataView.Clear();
            ColumnsAddress.Clear();
        }

        public bool ShouldSerializeTableName()
        {
            return false;
        }

        /// <summary>
        /// Unlike the other table conditions, this one ignores Upload, needs debug mode and gives 2
        /// rather than 1.
        /// </summary>
        public int ShowTableName => Management != null && Management.IsDebugMode && TableMaster != null ? 2 : 0;

        public bool ShouldSerializeFilterEnabled()
        {
            return false;
        }

        /// <summary>
        /// The same rule as ShowTableCaption: a table is attached and the layer is uploaded.
        /// </summary>
        public int ShowFilterEnabled => TableMaster != null && Upload ? 1 : 0;

        public bool ShouldSerializeSearchEnabled()
        {
            return false;
        }

        public int ShowSearchEnabled => TableMaster != null && Upload ? 1 : 0;

        public bool ShouldSerializeDataViewEnabled()
        {
            return false;
        }

        public int ShowDataViewEnabled => TableMaster != null && Upload ? 1 : 0;

        public bool ShouldSerializeDataViewAction()
        {
            return false;
        }

        public int ShowDataViewAction => TableMaster != null && Upload ? 1 : 0;

        public bool ShouldSerializeEditTableColumns()
        {
            return false;
        }

        public int ShowEditTableColumns => TableMaster != null && Upload ? 1 : 0;

        #endregion
    }
}

/*
 * Converts the publisher's tree model into flat settings objects: a view whose children are
 * content groups, which in turn hold layers. ToSettingsModel puts the workbook caption and name
 * around the view list from ToSettingsViewModel. That method hands the view's children to
 * ToSettingsLayerModel, which builds one settings entry per layer, including its merged column
 * list and copied table registrations. View, layer and table names get a "__N" prefix, and a
 * missing key column falls back to "__RowIndex".
 */
using EasyView.Api.V1.Plugin;
using EasyView.WorkbookInfo;
using BriveVik.Common.IO;
using BriveVik.Data.Common;
using BriveVik.Easymap.Publisher.Model.Treeview;
using BriveVik.Easymap.Publisher.Model.Treeview.DataColumns;
using BriveVik.Easymap.Publisher.Model.Treeview.Layer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Easymap.Publisher
{
    internal static class PluginSettingsExtensions
    {
        /// <summary>
        /// Caption and Name are taken from the workbook info, not from the view; the views list
        /// holds only the one passed view.
        /// </summary>
        public static SettingsModel ToSettingsModel(this ViewModel view, WorkbookInfoModel wbInfo)
        {
            var definitions = new SettingsModel()
            {
                Caption = wbInfo.Caption,
                Name = wbInfo.Name,
                Views = view.ToSettingsViewModel()
            };
            return definitions;
        }

        /// <summary>
        /// Always returns a one-element list built from the given view; its name is prefixed, e.g.
        /// view "Main" becomes "__NMain".
        /// </summary>
        public static List<SettingsViewModel> ToSettingsViewModel(this ViewModel view)
        {
            var definitions = new List<SettingsViewModel>();

            SettingsViewModel firstView = new SettingsViewModel()
            {
                Caption = view.Caption,
                Name = "__N" + view.Name,
                Upload = view.Upload,
                Visible = view.Visible,
                Layers = view.Childs.ToSettingsLayerModel()
            };
            definitions.Add(firstView);

            return definitions;
        }
        /// <summary>
        /// Collects layers only from ContentAndAnalysisModel items at the top level of childs, in
        /// group order and then layer order; a LayerModel placed directly in childs, or nested one
        /// level deeper, is not picked up. Count() and ElementAt re-enumerate the sequence on each
        /// pass when it is not a list.
        /// </summary>
        public static List<SettingsLayerModel> ToSettingsLayerModel(this IEnumerable<object> childs)
        {
            var definitions = new List<SettingsLayerModel>();

            for (int i = 0; i < childs.Count(); i++)
            {
                // Children of any other type are ignored.
                if (childs.ElementAt(i) is ContentAndAnalysisModel)
                {
                    var content = (ContentAndAnalysisModel)childs.ElementAt(i);
                    for (int j = 0; j < content.Childs.Count(); j++)
                    {
                        if (content.Childs.ElementAt(j) is LayerModel)
                        {
                            var layer = (LayerModel)content.Childs.ElementAt(j);

                            // Enum settings are stored as their int values. With string
                            // concatenation, a null TableName still yields "__N".
                            var definition = new SettingsLayerModel
                            {
                                Caption = layer.Caption,
                                IsAreaLayer = layer.IsAreaLayer,
                                IsDistrictLayer = layer.IsDistrictLayer,
                                IsGeographicLayer = layer.IsGeographicLayer,
                                IsInternetMap = layer.IsInternetMap,
                                IsObject = layer.IsObject,
                                IsRasterAnalyse = layer.IsRasterAnalyse,
                                IsSymbolLayer = layer.IsSymbolLayer,
                                IsTopoLayer = layer.IsTopoLayer,
                                LayerType = (int)layer.LayerType,
                                Name = "__N" + layer.Name,
                                TableCaption = layer.TableCaption,
                                TableName = "__N" + layer.TableName,
                                KeyColumnName = string.IsNullOrEmpty(layer.TableKeyColumnName) ? "__RowIndex" : layer.TableKeyColumnName,
                                Upload = layer.Upload,
                                Visible = layer.Visible,
                                Columns = layer.ToSettingsDataColumnModel(),
                                TableRegistrations = layer.TableRegistrations.ToSettingsTableRegistration(),
                                DataTableEnabled = layer.DataTableEnabled,
                                DataTableExportEnabled = layer.DataTableExportEnabled,
                                DataViewAction = (int)layer.DataViewAction,
                                DataViewEnabled = layer.DataViewEnabled,
                                FilterActionMode = (int)layer.FilterActionMode,
                                FilterEnabled = layer.FilterEnabled,
                                IsGeoTiff = layer.IsGeoTiff,
                                SearchAction = (int)layer.SearchAction,
                                SearchEnabled = layer.SearchEnabled
                            };

                            definitions.Add(definition);
                        }
                    }
                }
            }
            return definitions;
        }
        /// <summary>
        /// Copies each registration field by field into a new object, keeping input order; an empty
        /// list gives an empty list, and the argument must not be null.
        /// </summary>
        public static List<SettingsTableRegistration> ToSettingsTableRegistration(this List<App.DataManager.RowStateManager.RegistrationEntry> tables)
        {
            var definitions = new List<SettingsTableRegistration>();
            for (int i = 0; i < tables.Count; i++)
            {
                var item = tables[i];
                var tmp = new SettingsTableRegistration()
                {
                    ColumnName = item.ColumnName,
                    DataSourceName = item.DataSourceName,
                    Description = item.Description,
                    Hidden = item.Hidden,
                    LayerKey = item.LayerKey,
                    ReferenceLayerName = item.ReferenceLayerName
                };
                definitions.Add(tmp);
            }
            return definitions;
        }
        /// <summary>
        /// Merges the four column lists into one entry per column name. The first list that
        /// mentions a name supplies caption, data type and order; later lists only set their own
        /// flag. Example: "City" in the data view with Upload true and in search with Upload false
        /// gives one entry with IsDataView true, IsSearch false, and IsFilter and IsAddress left at
        /// their defaults.
        /// </summary>
        public static List<SettingsDataColumnModel> ToSettingsDataColumnModel(this LayerModel model)
        {
            var definitions = new List<SettingsDataColumnModel>();

            // Data View
            for (int i = 0; i < model.ColumnsDataView.Count(); i++)
            {
                var item = model.ColumnsDataView.ElementAt(i);
                // The lookup is an exact, case-sensitive name match, so "City" and "city" become
                // two entries; a name repeated within one list updates the flag of the existing
                // entry, and the last occurrence wins.
                var row = definitions.ExistsSettingsDataColumnModel(item.Name);
                if (row == null)
                {
                    row = new SettingsDataColumnModel()
                    {
                        Caption = item.Caption,
                        DataType = item.DataType,
                        Name = item.Name,
                        Order = item.Order,
                        IsDataView = item.Upload
                    };
                    definitions.Add(row);
                }
                else
                    row.IsDataView = item.Upload;
            }

            // Filter
            for (int i = 0; i < model.ColumnsFilter.Count(); i++)
            {
                var item = model.ColumnsFilter.ElementAt(i);
                // Same merge as above, for the filter flag.
                var row = definitions.ExistsSettingsDataColumnModel(item.Name);
                if (row == null)
                {
                    row = new SettingsDataColumnModel()
                    {
                        Caption = item.Caption,
                        DataType = item.DataType,
                        Name = item.Name,
                        Order = item.Order,
                        IsFilter = item.Upload
                    };
                    definitions.Add(row);
                }
                else
                    row.IsFilter = item.Upload;
            }

            // Search
            for (int i = 0; i < model.ColumnsSearch.Count(); i++)
            {
                var item = model.ColumnsSearch.ElementAt(i);
                // Same merge, for the search flag.
                var row = definitions.ExistsSettingsDataColumnModel(item.Name);
                if (row == null)
                {
                    row = new SettingsDataColumnModel()
                    {
                        Caption = item.Caption,
                        DataType = item.DataType,
                        Name = item.Name,
                        Order = item.Order,
                        IsSearch = item.Upload
                    };
                    definitions.Add(row);
                }
                else
                    row.IsSearch = item.Upload;
            }

            // Address
            for (int i = 0; i < model.ColumnsAddress.Count(); i++)
            {
                var item = model.ColumnsAddress.ElementAt(i);
                // Same merge, for the address flag.
                var row = definitions.ExistsSettingsDataColumnModel(item.Name);
                if (row == null)
                {
                    row = new SettingsDataColumnModel()
                    {
                        Caption = item.Caption,
                        DataType = item.DataType,
                        Name = item.Name,
                        Order = item.Order,
                        IsAddress = item.Upload
                    };
                    definitions.Add(row);
                }
                else
                    row.IsAddress = item.Upload;
            }

            return definitions;
        }

        /// <summary>
        /// Linear scan returning the first entry whose Name equals columnName, or null when there
        /// is no match or the list is null; the merge above is therefore quadratic in the column
        /// count.
        /// </summary>
        private static SettingsDataColumnModel ExistsSettingsDataColumnModel(this IEnumerable<SettingsDataColumnModel> list, string columnName)
        {
            if (list == null) return null;
            var result = list.Where(c => c.Name == columnName).FirstOrDefault();
            return result;
        }
    }
}

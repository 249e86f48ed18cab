/*
 * Turns the components of a map document into surrogate tree models for publishing, each layer
 * becoming a LayerModel with its plugins, zoom area, table, legends and column lists.
 * AddLayerToSurrogates picks the model kind from the component's type and two pass flags, so every
 * analysis layer is built in exactly one of the calls with onlyAreaShading true or false. It asks
 * AddLegendsToSurrogates for the legend, diagram and area-diagram models tied to the layer, and
 * CreateColumnsToSurrogates for ordered column models from the layer's data source. Deleted items,
 * items barred from export and items belonging to the other pass yield null.
 */
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Export;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Easymap.Publisher.Exceptions;
using BriveVik.Easymap.Publisher.Model;
using BriveVik.Easymap.Publisher.Model.Treeview;
using BriveVik.Easymap.Publisher.Model.Treeview.DataColumns;
using BriveVik.Easymap.Publisher.Model.Treeview.Interfaces;
using BriveVik.Easymap.Publisher.Model.Treeview.Layer;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.Maps.Analysis.LegendComponents.Special.DiagramComponent;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends;
using BriveVik.WindowlessComponents.Special.Predefined.Raster;
using BriveVik.WindowlessComponents.Special.Special;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Web.UI;
using Newtonsoft.Json;
using BriveVik.Easymap.App;
using System.Linq.Expressions;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Drawing;
using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Data.Common;
using System.ComponentModel.Design;
using BriveVik.Theming;
using BriveVik.Projection;
using BriveVik.Drawing.Winforms;
using BriveVik.Data.Common.Winforms;
using BriveVik.Maps.Providers.OgcApi;
using Newtonsoft.Json.Linq;
using static BriveVik.Easymap.Publisher.Model.Treeview.Layer.LayerModel;
using BriveVik.Common.ComponentModel;
using IDataSource = BriveVik.Data.Common.IDataSource;
using RasterLayer = BriveVik.Maps.Analysis.Layers.RasterLayer;

namespace BriveVik.Easymap.Publisher
{
    public partial class SurrogateWorker
    {
        /// <summary>
        /// Fügt eine LayerKarte einem Surrogat-Layer hinzu.
        /// </summary>
        private LayerModel AddLayerToSurrogates(WorkbookInfoModel wbInfo, EMDocument document, MapView sheet, GeographicArea map, Management management, ILTComponent itm, ViewModel v, ContentAndAnalysisModel cam, bool onlyAreaShading = false, bool onlyMapLayer = false)
        {
            // Deleted components produce no model at all, whatever the pass flags are.
            if (itm.Deleted)
            {
                return null;
            }

            // This single plugin list, fetched for the "layer" category of this workbook, is
            // attached to every model built below except the vector-tile model, which returns
            // before any plugins are added.
            IEnumerable<PluginModel> plugins = Management.GetPluginProviders("layer", wbInfo);

            // Layer-Komponenten extrahieren
            if (itm is IAnalysisLayer)
            {
                // Every analysis layer ends inside this block, with either null or a model, so it
                // never reaches the geographic-layer or area-dependent branches below;
                // onlyMapLayer has no effect here.
                IAnalysisLayer cmp = (IAnalysisLayer)itm;

                // In the area-shading pass only layers without analysis, with a Flaechenfaerbung
                // analysis, or raster layers go on, which is exactly the set the normal pass
                // rejects. Example: a layer with a symbol analysis returns null here but is built
                // when onlyAreaShading is false.
                if (onlyAreaShading)
                {
                    if (cmp.Analysis != null && !(cmp.Analysis is Flaechenfaerbung) && !(cmp is RasterLayer))
                    {
                        return null;
                    }
                }
                else
                {
                    // In the normal pass, layers without analysis, Flaechenfaerbung layers and
                    // raster layers are skipped because the area-shading pass handles them.
                    if (cmp.Analysis == null || cmp.Analysis is Flaechenfaerbung)
                    {
                        return null;
                    }
                    if (cmp is RasterLayer)
                    {
                        return null;
                    }
                }

                // A layer without analysis, which only the area-shading pass lets through, ends up
                // both disabled and invisible. SearchEnabled starts false and is recomputed
                // further down from the layer's kind.
                LayerModel layer = new LayerModel
                {
                    Caption = itm.Caption,
                    Master = itm,
                    Management = management,
                    Enabled = cmp.Analysis != null,
                    LayerType = LayerTypeEnum.Optional,
                    View = v,
                    Parent = cam,
                    Visible = cmp.Analysis?.Visible ?? false,
                    SearchEnabled = false,
                };

                // Count() enumerates the plugin sequence; when it is empty, ActivatedPlugins keeps
                // whatever the model starts with.
                if (plugins.Count() > 0)
                {
                    layer.ActivatedPlugins.AddRange(plugins);
                }

                // The null-conditional chain yields null when the analysis or its data source is
                // missing; TableMaster then stays unset and all four column lists below come back
                // empty.
                IDataSource ds = cmp?.Analysis?.DataSource?.ToDataSource();

                if (ds != null)
                {
                    // The table is looked up by name in the document, so TableMaster refers to the
                    // document's own component; EMDataSource results are converted with
                    // ToDataSource, anything else is stored as returned.
                    ILTComponent tableComponent = document.FindNamedObject(ds.Name);

                    if (tableComponent is EMDataSource)
                    {
                        layer.TableMaster = tableComponent.ToDataSource();
                    }
                    else
                    {
                        layer.TableMaster = tableComponent;
                    }
                }

                // Suche
                layer.SearchEnabled = layer.IsAreaLayer || layer.IsDistrictLayer || layer.IsSymbolLayer || layer.IsGeographicLayer;

                // Zoomeinstellungen
                WindowlessComponent wmp = (WindowlessComponent)cmp;
                // The zoom area comes from DefineZoomAutomatic, which receives both the component
                // and the layer model built so far; opacity is then fixed at fully opaque (1).
                layer.ZoomArea = DefineZoomAutomatic(itm as WindowlessComponent, layer, out var fromZoomLevel, out var toZoomLevel);
                layer.Opacity = 1f;

                // zugehörige Legenden
                List<LegendModel> lgnds = AddLegendsToSurrogates(document, sheet, itm, v, layer, management);
                // Matching legends are wrapped in one LegendsModel and inserted as child 0, ahead
                // of any other children of the layer; when none match, no empty container is
                // added.
                if (lgnds.Count > 0)
                {
                    LegendsModel surl = new LegendsModel();
                    surl.AddChilds(lgnds);
                    layer.AddChild(surl, 0);
                }

                // Inhalt von Diagrammen und kategorialen Layern anzeigen
                if (cmp.Analysis is BaseRecordbasedSymbolAnalysis || cmp.Analysis is BaseMapBasedSymbolAnalysis || cmp.Analysis is IDiagramAnalysis)
                {
                    // Record-based or map-based symbol analyses and diagram analyses make the
                    // layer highlight on click; other analyses keep the model's default data-view
                    // action.
                    layer.DataViewAction = DataViewActionEnum.ClickHighlight;
                }

                // View-Columns
                var colsView = CreateColumnsToSurrogates(ds, v, management);
                // Each of the four column lists gets its own DataColumnModel objects from a
                // separate call on the same data source, so editing one list's entries leaves the
                // others untouched; Clear replaces any existing entries.
                layer.ColumnsDataView.Clear();
                layer.ColumnsDataView.AddRange(colsView);

                // ColumnsOrder is filled only while empty, so an order already on the model is
                // kept, and otherwise the first non-empty list, here the view list, decides it.
                // Example: columns Name and Code give the order Name, Code, and the filter, search
                // and address checks then see Count 2 and add nothing.
                if (layer.ColumnsOrder.Count == 0 && colsView.Count > 0)
                {
                    var bez = from cdv in colsView select cdv.Name;
                    layer.ColumnsOrder.AddRange(bez);
                }

                var colsFilter = CreateColumnsToSurrogates(ds, v, management);
                layer.ColumnsFilter.Clear();
                layer.ColumnsFilter.AddRange(colsFilter);

                if (layer.ColumnsOrder.Count == 0 && colsFilter.Count > 0)
                {
                    var bez = from cdv in colsFilter select cdv.Name;
                    layer.ColumnsOrder.AddRange(bez);
                }

                var colsSearch = CreateColumnsToSurrogates(ds, v, management);
                layer.ColumnsSearch.Clear();
                layer.ColumnsSearch.AddRange(colsSearch);

                if (layer.ColumnsOrder.Count == 0 && colsSearch.Count > 0)
                {
                    var bez = from cdv in colsSearch select cdv.Name;
                    layer.ColumnsOrder.AddRange(bez);
                }

                // Address columns are the last of the four lists; with a null data source all four
                // are empty and ColumnsOrder is left as it was.
                var colsAddress = CreateColumnsToSurrogates(ds, v, management);
                layer.ColumnsAddress.Clear();
                layer.ColumnsAddress.AddRange(colsAddress);

                if (layer.ColumnsOrder.Count == 0 && colsAddress.Count > 0)
                {
                    var bez = from cdv in colsAddress select cdv.Name;
                    layer.ColumnsOrder.AddRange(bez);
                }

                return layer;
            }

            // Geographic layers become map-layer models only when onlyMapLayer is set; otherwise
            // they fall through to the area-dependent check below.
            if (itm is GeographicLayer && onlyMapLayer)
            {
                GeographicLayer cmp = (GeographicLayer)itm;

                bool showLayer = false;
                // The layer counts as showing something if any element's brush is not both primary
                // and secondary "Transparent" and not both "0", compared case-insensitively.
                // Example: primary Transparent with secondary Red shows the layer, both
                // Transparent does not. Each element must implement IColoredElement, as the direct
                // cast throws otherwise, and a layer with no elements keeps showLayer false.
                foreach (var x in (cmp.LogicalLayer as IGeographicStructure).Elements)
                {
                    IColoredElement col = (IColoredElement)x;
                    string bcTmpbrushPrimary = CommonBrush.GetRepresentativeColor(col.Brush).Name;
                    string bcTmpbrushSecondary = CommonBrush.GetSecondaryColor(col.Brush).Name;

                    if (!(string.Equals(bcTmpbrushPrimary, "Transparent", StringComparison.InvariantCultureIgnoreCase) && string.Equals(bcTmpbrushSecondary, "Transparent", StringComparison.InvariantCultureIgnoreCase))
                        && !(string.Equals(bcTmpbrushPrimary, "0", StringComparison.InvariantCultureIgnoreCase) && string.Equals(bcTmpbrushSecondary, "0", StringComparison.InvariantCultureIgnoreCase)))
                    {
                        showLayer = true;
                        break;
                    }
                }

                // Enabled depends on the colour check while Visible mirrors the component itself,
                // so a map layer can be visible yet disabled.
                LayerModel layer = new LayerModel
                {
                    Caption = itm.Caption,
                    Master = itm,
                    Enabled = showLayer,
                    Management = management,
                    LayerType = LayerTypeEnum.MapLayer,
                    View = v,
                    Parent = cam,
                    Visible = cmp.Visible,
                    SearchEnabled = false,
                };

                if (plugins.Count() > 0)
                {
                    layer.ActivatedPlugins.AddRange(plugins);
                }

                layer.Opacity = 1f;

                // Zoomeinstellungen
                WindowlessComponent wmp = (WindowlessComponent)cmp;
                layer.ZoomArea = DefineZoomAutomatic(itm as WindowlessComponent, layer, out var fromZoomLevel, out var toZoomLevel);

                // Map layers get no data-view action, and their table is the layer's own data
                // source rather than a named lookup in the document.
                layer.DataViewAction = DataViewActionEnum.None;
                layer.TableMaster = cmp.ToDataSource();

                // Suche
                layer.SearchEnabled = layer.IsAreaLayer || layer.IsDistrictLayer || layer.IsSymbolLayer || layer.IsGeographicLayer;

                // zugehörige Legenden
                List<LegendModel> lgnds = AddLegendsToSurrogates(document, sheet, itm, v, layer, management);
                if (lgnds.Count > 0)
                {
                    LegendsModel surl = new LegendsModel();
                    surl.AddChilds(lgnds);
                    layer.AddChild(surl, 0);
                }

                // Only the search list is built for map layers; view, filter and address columns
                // are left as the model starts them, and the search columns seed ColumnsOrder only
                // when it is empty.
                var colsSearch = CreateColumnsToSurrogates(cmp.ToDataSource(), v, management);
                layer.ColumnsSearch.Clear();
                layer.ColumnsSearch.AddRange(colsSearch);

                if (layer.ColumnsOrder.Count == 0 && colsSearch.Count > 0)
                {
                    var bez = from cdv in colsSearch select cdv.Name;
                    layer.ColumnsOrder.AddRange(bez);
                }
                return layer;
            }

            if (itm is GeographicAreaDependentObject)
            {
                // Components whose export restriction forbids the LayerBackground export produce
                // nothing, in any pass.
                if (ExportRestrictionAttribute.IsExportForbidden(itm, AffectedExports.LayerBackground))
                {
                    return null;
                }
                // User-defined Mercator raster layers that reference a predefined service are
                // skipped too, also in any pass.
                if (itm is EMUserDefinedMercatorRasterLayer && ((EMUserDefinedMercatorRasterLayer)itm).PredefinedService != null)
                {
                    return null;
                }

                // Past the two exclusions, area-dependent components are built only in the
                // area-shading pass.
                if (!onlyAreaShading)
                {
                    return null;
                }

                GeographicAreaDependentObject cmp = (GeographicAreaDependentObject)itm;

                // A user-defined Mercator raster that reports itself as a vector-tile layer gets a
                // minimal VectorLayer model and returns at once, without plugins, zoom area,
                // opacity or legends.
                if (itm is EMUserDefinedMercatorRasterLayer && ((EMUserDefinedMercatorRasterLayer)itm).IsVectorTileLayer())
                {
                    var vectorRasterLayer = (EMUserDefinedMercatorRasterLayer)itm;
                    LayerModel vectorLayerModel = new LayerModel
                    {
                        Caption = vectorRasterLayer.Caption,
                        Master = vectorRasterLayer,
                        Management = management,
                        Enabled = true,
                        LayerType = LayerTypeEnum.VectorLayer,
                        View = v,
                        Parent = cam,
                        Visible = vectorRasterLayer.Visible,
                        Upload = (vectorRasterLayer != null),
                        SearchEnabled = false,
                    };
                    return vectorLayerModel;
                }

                // Upload is true only for user-defined Mercator raster layers; every other
                // area-dependent component gets Upload false.
                LayerModel layer = new LayerModel
                {
                    Caption = cmp.Caption,
                    Master = cmp,
                    Management = management,
                    Enabled = true,
                    LayerType = LayerTypeEnum.AreaShading,
                    View = v,
                    Parent = cam,
                    Visible = cmp.Visible,
                    Upload = (itm is EMUserDefinedMercatorRasterLayer),
                    SearchEnabled = false,
                };

                if (plugins.Count() > 0)
                {
                    layer.ActivatedPlugins.AddRange(plugins);
                }

                // Zoomeinstellungen
                WindowlessComponent wmp = (WindowlessComponent)cmp;
                layer.ZoomArea = DefineZoomAutomatic(itm as WindowlessComponent, layer, out var fromZoomLevel, out var toZoomLevel);
                layer.Opacity = 1f;

                // zugehörige Legenden
                List<LegendModel> lgnds = AddLegendsToSurrogates(document, sheet, itm, v, layer, management);
                if (lgnds.Count > 0)
                {
                    LegendsModel surl = new LegendsModel();
                    surl.AddChilds(lgnds);
                    layer.AddChild(surl, 0);
                }

                return layer;
            }
            // Components of any other type, and geographic layers outside the map-layer pass that
            // are not area-dependent objects, produce no model.
            return null;
        }




        /// <summary>
        /// Fügt Legenden einem Surrogat-Layer hinzu
        /// </summary>
        private List<LegendModel> AddLegendsToSurrogates(EMDocument doc, MapView sheet, ILTComponent itm, ViewModel v, IUpload layer, Management management)
        {
            // All HeaderedGrid components of the document are scanned on every call and each is
            // tested against four independent rules, so one grid can yield several models; a
            // continue on a deleted grid skips the rules after it.
            List<HeaderedGrid> legends = doc.NodeManager.FindByType<HeaderedGrid>(false);
            // The content components of itm decide each model's DisplayMode: a grid among them is
            // shown as ContentView, any other as LegendBased.
            var contents = doc.NodeManager.ContentContainer.GetContentComponentsOf(itm);

            List<LegendModel> lgnds = new List<LegendModel>();
            foreach (HeaderedGrid grid in legends)
            {
                // Layerlegenden
                if (grid is IAnalysisBasedLegend && ((IAnalysisBasedLegend)grid).Analyse != null)
                {
                    IAnalysisBasedLegend l = (IAnalysisBasedLegend)grid;

                    // An analysis legend belongs to itm when its analysis layer has the same Name;
                    // the match is by name, not by reference.
                    if (l.Analyse != null && l.Analyse.AnalyseLayer.Name == itm.Name)
                    {
                        WindowlessComponent wtmp = (WindowlessComponent)l;

                        if (wtmp.Deleted)
                        {
                            continue;
                        }

                        var contentInLayerOnly = contents.Contains(grid);

                        var geoAreaParent = wtmp.FindTypedParent<GeographicArea>();
                        // Legends placed inside a GeographicArea are left out, so every analysis
                        // legend that gets a model has no GeographicArea ancestor, which makes it
                        // enabled and lets Upload follow its own Visible flag.
                        if (geoAreaParent != null)
                        {
                            continue;
                        }

                        LegendModel lg = new LegendModel
                        {
                            View = v,
                            Enabled = wtmp.FindTypedParent<GeographicArea>() == null,
                            Management = management,
                            Master = wtmp,
                            Upload = (wtmp.FindTypedParent<GeographicArea>() == null) ? wtmp.Visible : false,
                            Layer = layer,
                            DisplayMode = (contentInLayerOnly) ? LegendDisplayMode.ContentView : LegendDisplayMode.LegendBased,
                        };
                        lgnds.Add(lg);
                    }
                }

                // normale, erstelle Legenden
                if (grid is GeographicLegendComponent)
                {
                    GeographicLegendComponent geographicLegend = (GeographicLegendComponent)grid;
                    if (geographicLegend.LegendProvider != null)
                    {
                        if (geographicLegend.Deleted)
                        {
                            continue;
                        }

                        var contentInLayerOnly = contents.Contains(grid);

                        bool addLegend = false;
                        // A generated legend belongs to itm when its legend provider has the same
                        // Name as itm.
                        if (geographicLegend.LegendProvider.Name == itm.Name)
                        {
                            addLegend = true;
                        }
                        if (addLegend)
                        {
                            // Such a legend is enabled when it sits directly on the paper or is
                            // one of itm's content components; otherwise it is disabled and not
                            // uploaded, whatever its Visible flag.
                            LegendModel lg = new LegendModel
                            {
                                View = v,
                                Enabled = geographicLegend.Parent is EMPaper || contentInLayerOnly,
                                Master = geographicLegend,
                                Management = management,
                                Upload = (geographicLegend.Parent is EMPaper || contentInLayerOnly) ? geographicLegend.Visible : false,
                                Layer = layer,
                                DisplayMode = (contentInLayerOnly) ? LegendDisplayMode.ContentView : LegendDisplayMode.LegendBased,
                            };
                            lgnds.Add(lg);
                        }
                    }
                }

                // Diagramme
                if (grid is DataSourceBoundDiagramComponent && layer is BaseLayerModel)
                {
                    DataSourceBoundDiagramComponent diag = (DataSourceBoundDiagramComponent)grid;

                    if (diag.Deleted)
                    {
                        continue;
                    }

                    var contentInLayerOnly = contents.Contains(grid);

                    bool addLegend = false;


                    // The diagram's parent must be an LTComponent, as the direct cast throws
                    // otherwise; a missing map container or drawing area makes the right side
                    // null.
                    if (((LTComponent)diag.Parent).Name == sheet.MapContainer?.Zeichenflaeche?.Name)
                    {
                        addLegend = true;
                    }
                    if (addLegend)
                    {
                        // Enabled and Upload depend only on the diagram sitting directly on the
                        // paper; unlike generated legends, being a content component of itm does
                        // not enable it.
                        LegendModel lg = new LegendModel
                        {
                            View = v,
                            Enabled = diag.Parent is EMPaper,
                            Master = diag,
                            Management = management,
                            Upload = (diag.Parent is EMPaper) ? diag.Visible : false,
                            Layer = layer,
                            DisplayMode = (contentInLayerOnly) ? LegendDisplayMode.ContentView : LegendDisplayMode.LegendBased,
                        };
                        lgnds.Add(lg);
                    }
                }

                // Flächendiagramme
                if (grid is IDiagramBasedLegend && itm is GeographicArea && ((IDiagramBasedLegend)grid).Diagram != null)
                {
                    IDiagramBasedLegend flaechendiag = (IDiagramBasedLegend)grid;

                    if (flaechendiag.Diagram != null)
                    {
                        WindowlessComponent diag = (WindowlessComponent)flaechendiag;

                        if (diag.Deleted)
                        {
                            continue;
                        }

                        var contentInLayerOnly = contents.Contains(grid);

                        bool hasAreaContent = false;

                        // The legend's nearest GeographicArea ancestor must share its name with
                        // the sheet's drawing area; no such ancestor gives null and no match
                        // unless the drawing-area name is null too.
                        if (diag?.FindTypedParent<GeographicArea>()?.Name == sheet.MapContainer?.Zeichenflaeche?.Name)
                        {
                            hasAreaContent = true;
                        }

                        if (hasAreaContent)
                        {
                            LegendModel lg = new LegendModel
                            {
                                View = v,
                                Enabled = diag.Parent is EMPaper,
                                Master = flaechendiag,
                                Management = management,
                                Upload = (diag.Parent is EMPaper) ? diag.Visible : false,
                                Layer = layer,
                                DisplayMode = (contentInLayerOnly) ? LegendDisplayMode.ContentView : LegendDisplayMode.LegendBased,
                            };
                            lgnds.Add(lg);
                        }
                    }
                }


            }

            // The list may be empty; the callers above add a LegendsModel only when it is not.
            return lgnds;
        }

        /// <summary>
        /// Erzeuge DataColumnModels.
        /// </summary>
        public List<DataColumnModel> CreateColumnsToSurrogates(IDataSource ds, ViewModel v, Management management)
        {
            var cols = new List<DataColumnModel>();
            // A null data source gives an empty list, so layers without a table pass through the
            // column steps with empty lists.
            if (ds == null)
            { return cols; }

            // Columns are taken in the order of GetColumnIndex, not the order in which the data
            // source lists them.
            var sortedColumns = from c in ds.Columns orderby c.GetColumnIndex() select c;
            // i counts only columns that pass the filter, so Order runs 0, 1, 2 without gaps even
            // when deleted or hidden columns lie between them.
            var i = 0;
            foreach (Column cdv in sortedColumns)
            {
                // Deleted and hidden columns get no model at all, while columns that are merely
                // not visible still get one with Upload false.
                if (!cdv.Deleted && !cdv.Hidden)
                {
                    var isVisible = cdv.Visible;
                    // Columns named area or basecolor, in any letter case, always get Upload false
                    // even when visible. Example: Name (index 0, visible), Extra (index 1, hidden)
                    // and Area (index 2, visible) give Name with Order 0 and Upload true, and Area
                    // with Order 1 and Upload false.
                    if (cdv.Name.ToLowerInvariant() == "area")
                    {
                        isVisible = false;
                    }
                    if (cdv.Name.ToLowerInvariant() == "basecolor")
                    {
                        isVisible = false;
                    }
                    DataColumnModel column = new DataColumnModel()
                    {
                        Master = cdv,
                        Management = management,
                        View = v,
                        Upload = isVisible,
                        Order = i
                    };
                    cols.Add(column);
                    i++;
                }
            }
            return cols;
        }
    }
}

/*
 * Builds the publishing treeview for one map sheet. AddMapToSurrogates creates a view node and a
 * content-and-analysis node under it, then fills that node in passes: layers flagged as affecting
 * the base layer, the base layer, regular layers, a street-map background, and objects that are
 * not supported. It can then let the background replace one vector tile layer, adds reports and
 * numbers the legends, and finally attaches the view to the workbook. DefineZoomAutomatic turns a
 * component's display-range settings into a zoom text and a minimum and maximum zoom level.
 * AddReportToSurrogates and AddBaseLayerToSurrogates build the report and base-layer subtrees.
 */
#pragma warning disable SA1649 // File name should match first type name
#pragma warning disable SA1402
#pragma warning disable S3218
#pragma warning disable SA1124

using System.Collections.Generic;
using System.Linq;
using BriveVik.Easymap.App.Reporting;

namespace BriveVik.Easymap.Publisher
{
    public partial class SurrogateWorker
    {
        /// <summary>
        /// The order of steps matters: layer models are created before the base layer and the
        /// background, because both later steps read from or remove children of contentAndAnalysis.
        /// The view is added to wbInfoModel only at the very end, after DefineVisibleFrom has run
        /// over its finished subtree.
        /// </summary>
        private void AddMapToSurrogates(Model.Treeview.WorkbookInfoModel wbInfoModel, BriveVik.Easymap.App.Doc.EMDocument document, BriveVik.Easymap.Controls.MapView sheet, BriveVik.WindowlessComponents.Special.Predefined.GeographicArea map, Management management, string copyrightText)
        {
            var v = new BriveVik.Easymap.Publisher.Model.Treeview.ViewModel()
            {
                Caption = map.Caption,
                SheetCaption = sheet.Caption,
                Master = map,
                Management = management,
                Parent = wbInfoModel,
                WorkbookInfo = wbInfoModel,
                Upload = map.Visible,
            };

            v.ServiceProvider = document;

            var plugins = Management.GetPluginProviders("view", wbInfoModel);
            if (plugins.Count() > 0)
            {
                v.ActivatedPlugins.AddRange(plugins);
            }

            if (!string.IsNullOrEmpty(copyrightText))
            {
                v.CopyrightText = copyrightText;
            }

            var contentAndAnalysis = new Model.Treeview.ContentAndAnalysisModel();
            contentAndAnalysis.Name = string.Format(Properties.Resources.NameContentAndAnalysis, v.Name);
            contentAndAnalysis.View = v;
            v.AddChild(contentAndAnalysis);

            // Collects the names of geographic layers whose logical layer is an area layer. The
            // first layer pass uses these names to mark such layers for area-shading export.
            var namesOfVectorLayersToMove = new List<string>();

            foreach (var item in map.Items)
            {
                if (item is WindowlessComponents.Special.Predefined.GeographicLayer)
                {
                    var geoLayer = (WindowlessComponents.Special.Predefined.GeographicLayer)item;
                    if (geoLayer.LogicalLayer is Maps.Providers.ILogicalAreaLayer)
                    {
                        namesOfVectorLayersToMove.Add(geoLayer.Name);
                    }
                }
            }

            // Starts at one and each matching item adds one. A map with one RasterLayer and one
            // FlaechenfarbungLayer therefore gives 3.
            int rasterLayerCount = 1; // Grundlayer
            foreach (var item in map.Items)
            {
                if (item is Maps.Analysis.Layers.FlaechenfarbungLayer)
                {
                    rasterLayerCount++;
                }

                if (item is BriveVik.WindowlessComponents.Special.Predefined.Raster.RasterLayer)
                {
                    rasterLayerCount++;
                }

                if (item is BriveVik.WindowlessComponents.Special.Predefined.Raster.GeographicAreaDependentObject)
                {
                    rasterLayerCount++;
                }
            }

            if (rasterLayerCount > 0 || namesOfVectorLayersToMove.Count > 0)
            {
                var layersThatImpactTheBaseLayer = new List<Model.Treeview.Layer.LayerModel>();

                // The explicit LTComponent cast in foreach throws InvalidCastException for any
                // item of another type.
                foreach (BriveVik.Common.ComponentModel.LTComponent item in map.Items)
                {
                    if (!item.Deleted)
                    {
                        bool isExportAreaShading = false;

                        if (item is BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer)
                        {
                            isExportAreaShading = namesOfVectorLayersToMove.Contains(item.Name);
                        }

                        // First pass: true requests the model for a layer that affects the base
                        // layer. A non-null result is passed to AddChild with index 0 and also
                        // recorded in layersThatImpactTheBaseLayer.
                        var layerModel = AddLayerToSurrogates(wbInfoModel, document, sheet, map, management, item, v, contentAndAnalysis, true, isExportAreaShading);
                        if (layerModel != null)
                        {
                            contentAndAnalysis.AddChild(layerModel, 0);
                            layersThatImpactTheBaseLayer.Add(layerModel);
                        }
                    }
                }
            }

            // The last argument is true only when rasterLayerCount is zero or less.
            var baseLayer = AddBaseLayerToSurrogates(wbInfoModel, document, sheet, map, v, contentAndAnalysis, management, rasterLayerCount <= 0);
            contentAndAnalysis.AddChild(baseLayer, 0);

            // Second pass over the same items with both flags false. One item can yield a model in
            // each pass, depending on what AddLayerToSurrogates returns.
            foreach (BriveVik.Common.ComponentModel.LTComponent item in map.Items)
            {
                if (!item.Deleted)
                {
                    var layer = AddLayerToSurrogates(wbInfoModel, document, sheet, map, management, item, v, contentAndAnalysis, false, false);
                    if (layer != null)
                    {
                        contentAndAnalysis.AddChild(layer, 0);
                    }
                }
            }

            // The background layer is appended with AddChild without an index, unlike the layer
            // models above, which pass index 0.
            var backgroundLayer = new Model.Treeview.Layer.StreetMapLayerModel();
            backgroundLayer.Name = string.Format(Properties.Resources.NameBackgroundLayer, v.Name);
            backgroundLayer.ContentAndAnalysis = contentAndAnalysis;
            backgroundLayer.Management = management;
            contentAndAnalysis.AddChild(backgroundLayer);

            var notSupported = sheet.GetNotSupportedObjects(map);
            foreach (var item in notSupported)
            {
                // Not-supported objects are never uploaded. An object that reports a street-map
                // provider is not added as a node; it only configures the background layer.
                var nslm = new Model.Treeview.Layer.NotSupportedLayerModel();
                nslm.View = v;
                nslm.Management = management;
                nslm.Master = item;
                nslm.Upload = false;

                int rangeMin, rangeMax;
                // Non-WindowlessComponent items become null through as, so DefineZoomAutomatic
                // returns an empty text and both ranges stay -1.
                nslm.ZoomArea = DefineZoomAutomatic(item as BriveVik.WindowlessComponents.WindowlessComponent, nslm, out rangeMin, out rangeMax);

                var provider = nslm.GetStreetMapProvider(out var style);
                if (provider == null)
                {
                    contentAndAnalysis.AddChild(nslm);
                }
                else
                {
                    backgroundLayer.StreetMap = provider;
                    if (rangeMin > -1 && rangeMax > -1)
                    {
                        // Zoom levels are shifted down by one for the background layer. A visible
                        // range of 3 to 15 becomes VisibleFrom 2 and VisibleTo 14. The shift
                        // happens only when display ranges produced both values.
                        backgroundLayer.VisibleFrom = rangeMin - 1;
                        backgroundLayer.VisibleTo = rangeMax - 1;
                    }

                    if (!string.IsNullOrEmpty(style))
                    {
                        // The grayscale and aerial checks run one after another, so a style
                        // containing both markers ends with the aerial setting. A missing Settings
                        // dictionary or key leaves StreetMapLayer unchanged.
                        if (style.IndexOf("Graustufen") > -1 || style.IndexOf("Grayscale") > -1)
                        {
                            if (provider?.Settings?.ContainsKey("roadGrey") ?? false)
                            {
                                backgroundLayer.StreetMapLayer = provider.Settings["roadGrey"];
                            }
                        }
                    }

                    if (!string.IsNullOrEmpty(style))
                    {
                        if (style.IndexOf("Luftbild") > -1 || style.IndexOf("Aerial") > -1)
                        {
                            if (provider?.Settings?.ContainsKey("aerial") ?? false)
                            {
                                backgroundLayer.StreetMapLayer = provider.Settings["aerial"];
                            }
                        }
                    }
                }
            }

            // ToList takes a snapshot, so RemoveChild inside the loop does not change the sequence
            // being iterated.
            var vectorLayers = contentAndAnalysis.Childs.Where(c => c is Model.Treeview.Layer.LayerModel && ((Model.Treeview.Layer.LayerModel)c).LayerType == Model.Treeview.Layer.LayerTypeEnum.VectorLayer).Select(c => (Model.Treeview.Layer.LayerModel)c).ToList();
            bool foundMatch = false;
            foreach (var item in vectorLayers)
            {
                // Only map API tile layers whose style the user has not edited are candidates.
                // Their style link is read from the parsed connection string.
                if (item.Master is BriveVik.Easymap.Controls.WindowlessComponents.EMMapApiTilesRasterLayer mapApiTilesRasterLayer && !mapApiTilesRasterLayer.IsStyleEditedByUser)
                {
                    var streetMapProviders = management.GetStreetMapProviders().ToList();
                    var connectionStringParameters = BriveVik.Common.Strings.ConnectionStringParser.Parse(mapApiTilesRasterLayer.ConnectionString);
                    var styles = Maps.Providers.ConnectionStringHelper.GetStyle(connectionStringParameters);

                    if (!string.IsNullOrEmpty(styles.styleLink))
                    {
                        // A provider setting matches when its HTTPS or HTTP URL equals the style
                        // link. The first match copies provider and setting into the background
                        // layer and takes over the layer's zoom range with the same minus-one
                        // shift. It then removes the layer model from the tree, and foundMatch
                        // ends all three loops, so at most one layer is replaced.
                        foreach (var provider in streetMapProviders)
                        {
                            if (provider.Settings != null)
                            {
                                foreach (var setting in provider.Settings)
                                {
                                    if (setting.Value.UrlHttps == styles.styleLink || setting.Value.UrlHttp == styles.styleLink)
                                    {
                                        backgroundLayer.StreetMap = provider;
                                        backgroundLayer.StreetMapLayer = setting.Value;

                                        int rangeMin, rangeMax;
                                        // The returned text is discarded. The call is made for the
                                        // range values, and it can also set the layer model's
                                        // DisplayRanges.
                                        DefineZoomAutomatic(mapApiTilesRasterLayer, item, out rangeMin, out rangeMax);
                                        if (rangeMin > -1 && rangeMax > -1)
                                        {
                                            backgroundLayer.VisibleFrom = rangeMin - 1;
                                            backgroundLayer.VisibleTo = rangeMax - 1;
                                        }

                                        contentAndAnalysis.RemoveChild(item);

                                        foundMatch = true;

                                        break;
                                    }
                                }
                            }

                            if (foundMatch)
                            {
                                break;
                            }
                        }
                    }

                    if (foundMatch)
                    {
                        break;
                    }
                }
            }

            // Reports are searched on the drawing surface of the sheet's map container. The cast
            // throws InvalidCastException if the container is not a PaperBasedContainerCtrl.
            var reports = BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<Easymap.App.Reporting.WindowlessComponents.EMReportWindowlessComponent>(((BriveVik.WindowlessComponents.Special.Special.PaperBasedContainerCtrl)sheet.MapContainer).Zeichenflaeche, false);
            if (reports.Count > 0)
            {
                var reportsModel = new Model.Treeview.ReportsModel();
                foreach (var report in reports)
                {
                    var reportModel = AddReportToSurrogates(report, map, v, management);
                    if (reportModel != null)
                    {
                        reportsModel.AddChild(reportModel);
                    }
                }

                // The reports node is attached only if at least one report passed the filters in
                // AddReportToSurrogates.
                if (reportsModel.Childs.Count() > 0)
                {
                    v.AddChild(reportsModel);
                }
            }

            // Legends get Order values 0 to n-1 in the order FindByType returns them from the view
            // subtree.
            var legends = FindByType<Model.Treeview.LegendModel>(v);
            for (int i = 0; i < legends.Count; i++)
            {
                legends[i].Order = i;
            }

            v.DefineVisibleFrom();
            wbInfoModel.AddChild(v);
        }

        /// <summary>
        /// Both ranges start at -1 and are set only when visible display ranges are found. A null
        /// component returns an empty text. A component without a DisplayRangeSettings controller
        /// also returns an empty text.
        /// </summary>
        private string DefineZoomAutomatic(WindowlessComponents.WindowlessComponent wc, Model.Treeview.Interfaces.IZoomArea model, out int rangeMin, out int rangeMax)
        {
            rangeMin = -1;
            rangeMax = -1;
            if (wc == null)
            {
                return string.Empty;
            }

            string zoomArea = string.Empty;

            if (wc.CustomVisibilityController != null && wc.CustomVisibilityController is Easymap.Controls.WindowlessComponents.DisplayRangeSettings)
            {
                // A disabled controller means the component is always visible, regardless of its
                // ranges.
                if (!wc.CustomVisibilityController.Enabled)
                {
                    zoomArea = Model.Resources.ZoomAlwaysVisible;
                }
                else if (wc is Maps.Providers.SpecialSupports.IHasScaleDependentStyles hasScaleStyles && hasScaleStyles.HasScaleDependentStyles() || wc is BriveVik.WindowlessComponents.Special.Predefined.CompoundLayer)
                {
                    // && binds tighter than ||, so any CompoundLayer takes this branch whether or
                    // not it has scale-dependent styles.
                    zoomArea = Properties.Resources.GemäßZoomautomatik;
                }
                else
                {
                    // The generated ranges are stored on the model before the text is chosen.
                    // Minimum and maximum come from the lowest and highest visible zoom levels
                    // after sorting. Visible levels 5, 6 and 7 give rangeMin 5 and rangeMax 7.
                    var dr = GenerateDisplayRanges(wc);
                    model.DisplayRanges = dr;

                    var drc = dr.Where(r => r.Visible).OrderBy(r => r.ZoomLevel);
                    if (drc.Count() > 0)
                    {
                        rangeMin = drc.First().ZoomLevel;
                        rangeMax = drc.Last().ZoomLevel;
                    }

                    // The range 1 to 20 counts as the full range. If no range is visible, both
                    // values stay -1 and are formatted into the scale text.
                    if (rangeMin == 1 && rangeMax == 20)
                    {
                        zoomArea = Model.Resources.ZoomAlwaysVisible;
                    }
                    else
                    {
                        zoomArea = string.Format(Model.Resources.ZoomScaleVisible, rangeMin, rangeMax);
                    }
                }
            }

            return zoomArea;
        }

        /// <summary>
        /// A public static helper that simply delegates to the report's own GetControllingLayer.
        /// </summary>
        public static BriveVik.WindowlessComponents.WindowlessComponent GetControllingLayer(Easymap.App.Reporting.EMReportComponent emReport)
        {
            return emReport.GetControllingLayer();
        }

        /// <summary>
        /// Returns null when the component or its report is null or either is deleted. It also
        /// returns null when the report's controlling layer belongs to a parent whose name differs
        /// from the view name, compared case-insensitively with the invariant culture. A report
        /// with no controlling layer is accepted.
        /// </summary>
        private Model.Treeview.ReportModel AddReportToSurrogates(Easymap.App.Reporting.WindowlessComponents.EMReportWindowlessComponent emReportComponent, WindowlessComponents.Special.Predefined.GeographicArea map, Model.Treeview.ViewModel v, Management management)
        {
            if (emReportComponent == null)
            {
                return null;
            }

            if (emReportComponent.Report == null)
            {
                return null;
            }

            if (emReportComponent.Deleted || emReportComponent.Report.Deleted)
            {
                return null;
            }

            var cl = GetControllingLayer(emReportComponent.Report);
            if (cl != null)
            {
                var clParentName = cl.Parent.Name;
                var vName = v.Name;
                if (!string.Equals(clParentName, vName, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    return null;
                }
            }

            var reportModel = new Model.Treeview.ReportModel();
            reportModel.View = v;
            reportModel.Management = management;
            reportModel.Caption = emReportComponent.Caption;
            reportModel.Master = emReportComponent;
            // Upload follows the component's visibility, and the report permission set is fixed to
            // ReportPermissionDoNotUse.
            reportModel.Upload = emReportComponent.Visible;
            reportModel.ReportPermissionSet = EasyView.WorkbookInfo.Reports.Report.ReportPermissionDoNotUse;
            return reportModel;
        }

        /// <summary>
        /// Creates the base layer node with full opacity and the map as master, and places it under
        /// contentAndAnalysis. The exportAreaShading argument is not read in this method body.
        /// </summary>
        private Model.Treeview.Layer.BaseLayerModel AddBaseLayerToSurrogates(Model.Treeview.WorkbookInfoModel wbInfo, Easymap.App.Doc.EMDocument document, BriveVik.Easymap.Controls.MapView sheet, WindowlessComponents.Special.Predefined.GeographicArea map, Model.Treeview.ViewModel v, Model.Treeview.ContentAndAnalysisModel contentAndAnalysis, Management management, bool exportAreaShading = false)
        {
            var baseLayer = new Model.Treeview.Layer.BaseLayerModel();
            baseLayer.Name = string.Format(Properties.Resources.NameBaseLayer, v.Name);
            baseLayer.ContentAndAnalysis = contentAndAnalysis;
            baseLayer.View = v;
            baseLayer.Opacity = 1f;
            baseLayer.Master = map;
            baseLayer.Parent = contentAndAnalysis;

            var layers = map.GetTopoCompoundLayerAndObjects();
            foreach (var item in layers)
            {
                // Deleted topo layers and objects are skipped. Each remaining item becomes a
                // LayerModel that is uploaded only if the item is visible.
                if (item.Deleted == false)
                {
                    var lm = new Model.Treeview.Layer.LayerModel();
                    lm.View = v;
                    lm.Management = management;
                    lm.Master = item;
                    lm.Upload = item.Visible;

                    // Geographic and compound layers get a zoom text and are added to the base
                    // layer. A compound layer also gets its geographic layer as TableMaster.
                    if (item is BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer || item is BriveVik.WindowlessComponents.Special.Predefined.CompoundLayer)
                    {
                        int rangeMin, rangeMax;
                        lm.ZoomArea = DefineZoomAutomatic(item, lm, out rangeMin, out rangeMax);
                        lm.Parent = baseLayer;
                        if (item is BriveVik.WindowlessComponents.Special.Predefined.CompoundLayer)
                        {
                            lm.TableMaster = lm.GetGeographicLayer();
                        }

                        baseLayer.AddChild(lm, 0);
                    }
                    else
                    {
                        // Any other item is treated as an object node, enabled, and added to the
                        // base layer with index 0.
                        lm.IsObject = true;
                        lm.Enabled = true;
                        lm.Parent = baseLayer;
                        baseLayer.AddChild(lm, 0);
                    }
                }
            }

            // Legends are grouped under one LegendsModel, which is added only if at least one
            // legend was returned.
            var legends = AddLegendsToSurrogates(document, sheet, map, v, baseLayer, management);
            if (legends.Count > 0)
            {
                var legendsModel = new Model.Treeview.LegendsModel();
                legendsModel.AddChilds(legends);
                baseLayer.AddChild(legendsModel, 0);
            }

            return baseLayer;
        }
    }
}

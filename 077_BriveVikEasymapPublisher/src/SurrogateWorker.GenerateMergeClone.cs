/*
 * Builds, merges and copies a publisher model tree that describes a map document: a
 * WorkbookInfoModel holding ViewModels, each with ContentAndAnalysisModel children that contain
 * layer, base layer and street map layer models with legend groups. GenerateSurrogates builds a
 * new tree from the document's map views, and AddMapToSurrogates handles each eligible geographic
 * area. MergeSurrogates copies editable settings from one tree onto another by looking up each
 * node by name through FindComponentByName, so matching nodes must carry the same names in both
 * trees. CloneSurrogates builds a tree of new model nodes whose values and references (Master,
 * Management, Parent) are assigned from the source. GenerateDisplayRanges computes per-zoom
 * visibility and symbol scale for one component, and ResetPropertyInModel calls a Reset method by
 * reflection throughout a tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Export.TileExport;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Easymap.Publisher.Model;
using BriveVik.Easymap.Publisher.Model.Treeview;
using BriveVik.Easymap.Publisher.Model.Treeview.Layer;
using BriveVik.Easymap.Publisher.Model.Treeview.Interfaces;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.OgcApi;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Special.Zoomautomatik;
using EasyView.WorkbookInfo.Layers;
using DisplayRange = EasyView.WorkbookInfo.Layers.DisplayRange;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.Publisher
{
    public partial class SurrogateWorker
    {
        /// <summary>
        /// Returns one DisplayRange per zoom level for a windowless component. The list is empty
        /// when the component is null, has no DisplayRangeSettings visibility controller, or has no
        /// GeographicArea ancestor. Otherwise each entry records whether the component is shown at
        /// that zoom and which symbol scale factor applies.
        /// </summary>
        private List<DisplayRange> GenerateDisplayRanges(WindowlessComponent wc)
        {
            List<DisplayRange> ranges = new List<DisplayRange>();

            if (wc == null)
            {
                return ranges;
            }

            var range = wc.CustomVisibilityController as DisplayRangeSettings;
            // Only a DefaultScaleController is recognised here. Any other scaling controller casts
            // to null, so it gets the unscaled factor of 1.
            var scale = wc.CustomSignatureScalingController as BriveVik.WindowlessComponents.Special.Special.Skalierung.DefaultScaleController;

            if (range == null)
            {
                return ranges;
            }

            var geoArea = wc.FindTypedParent<GeographicArea>();

            if (geoArea == null)
            {
                return ranges;
            }

            // These scale ranges are consulted only in zoom-level mode, where they turn a zoom
            // level into a maximum scale denominator.
            var ms = geoArea.GetMapScaleRanges();

            var paper = geoArea.FindTypedParent<Paper>();

            // In ByZoomlevel mode each zoom is tested against its own scale range. In any other
            // mode every zoom uses the same current map scale, so all entries share one visibility
            // result.
            var isAutoMode = paper.ScaleCalculationMode == ScaleCalculationModes.ByZoomlevel;

            var comp = wc.FindTypedParent<GeographicArea>();
            // The loop runs over zoom levels 1 to 20 inclusive, so once the guards pass the result
            // always holds exactly 20 entries.
            for (int zoom = 1; zoom <= 20; zoom++)
            {
                // The metric scale of this zoom level in this geographic area is the input to the
                // scale controller's adaption.
                var metricScale = MercatorTileExportDocument.MetricScaleForZoomlevel(geoArea, zoom);
                // Without a DefaultScaleController, the symbol factor is 1 (unscaled symbols) for
                // this zoom level.
                var signatureScale = metricScale;

                if (scale != null)
                {
                    signatureScale = scale.CalcScaleAdaption(metricScale);
                }
                else
                {
                    signatureScale = 1;
                }
                // A non-finite factor falls back to 1, which keeps ScaleFactor a usable number for
                // every zoom.
                if (float.IsNaN(signatureScale) || float.IsInfinity(signatureScale))
                {
                    signatureScale = 1f;
                }

                // Example: in zoom-level mode, zoom 12 is tested against
                // ms.GetRangeFromZoomlevel(12).ScaleDenominatorMax. In any other mode the current
                // map scale is cast to int, so its fractional part is dropped.
                var visiblity = isAutoMode ? ms.GetRangeFromZoomlevel(zoom).ScaleDenominatorMax :
                    (int)BriveVik.WindowlessComponents.Special.Special.Skalierung.DefaultScaleVisibilityController.GetCurrentMapScale(comp);

                // The entry is marked visible when GetDisplayRange returns a non-null range for
                // this scale denominator.
                var currVisibility = range?.GetDisplayRange((float)visiblity);
                var roi = new DisplayRange
                {
                    ZoomLevel = zoom,
                    Visible = currVisibility != null || range == null,
                    ScaleFactor = signatureScale
                };
                ranges.Add(roi);
            }

            return ranges;
        }
        /// <summary>
        /// Creates a new root model bound to the given management and document, then adds the root
        /// plugin providers and one map surrogate per eligible geographic area. It also records
        /// which sheet is current.
        /// </summary>
        public WorkbookInfoModel GenerateSurrogates(EMDocument document, Management currentManagement, string copyrightText)
        {
            TraceHelper.TraceInformation("Freigeben: Start Surrogates neu generieren...", null);

            WorkbookInfoModel workbookInfo = new WorkbookInfoModel();

            workbookInfo.Management = currentManagement;
            workbookInfo.Master = document;

            // The providers are queried only after Management and Master are assigned above, so
            // they receive a root that already has both.
            var activatedPlugins = Management.GetPluginProviders("root", workbookInfo);

            if (activatedPlugins.Count() > 0)
            {
                workbookInfo.ActivatedPlugins.AddRange(activatedPlugins);
            }

            #region Karten



            // Every MapView of the document is scanned. Geographic areas that are deleted or have
            // no ProjectionSettings produce no map surrogate.
            var mapViews = document.NodeManager.FindByType<MapView>(false);

            foreach (var mapview in mapViews)
            {
                var geoAreas = mapview.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicArea>(false);

                foreach (var geoa in geoAreas)
                {
                    if (geoa.Deleted)
                    {
                        continue;
                    }

                    if ((geoa.ProjectionSettings != null))
                    {
                        AddMapToSurrogates(workbookInfo, document, mapview, geoa, currentManagement, copyrightText);
                    }
                }
            }


            #endregion



            // The current sheet is the first GeographicArea on the active page, falling back to
            // the first one in the whole document. If neither exists, CurrentSheetName is left
            // unset.
            var activesheet = document.ActivePage.FindByType<GeographicArea>(false).FirstOrDefault();

            if (activesheet == null)
            {
                //Alle Kartenfenster aus allen Blättern erfassen
                activesheet = document.NodeManager.FindByType<GeographicArea>(false).FirstOrDefault();
            }

            if (activesheet != null)
            {
                // The area name gets the "__N" prefix; for example, an area named "Map1" is stored
                // as "__NMap1".
                workbookInfo.CurrentSheetName = "__N" + activesheet.Name;
            }

            return workbookInfo;
        }

        /// <summary>
        /// Walks all descendants of model depth-first. On each child whose type has a public method
        /// named "Reset" plus propertyName, that method is invoked; for example, "Upload" calls
        /// ResetUpload. The model passed in is not reset itself, children without the method are
        /// skipped, and recursion stops at a null or empty Childs collection.
        /// </summary>
        public void ResetPropertyInModel(IModelWithChilds model, string propertyName)
        {
            //Eigenschaft überall rekursiv zurücksetzen, sodass der Default genutzt wird(ist meistens schon im SetterCode, aber nicht trivial zurückzusetzen z.b. Enabledgeknüpft an Upload)
            if (model == null || model.Childs == null || model.Childs.Count() == 0)
            {
                return;
            }

            foreach (var child in model.Childs)
            {
                if (child != null)
                {
                    // Type.GetMethod(string) throws AmbiguousMatchException if the type has more
                    // than one public overload with this name.
                    var method = child.GetType().GetMethod("Reset" + propertyName);

                    if (method != null)
                    {
                        // The method is invoked with no arguments, so it must take no parameters,
                        // or Invoke throws.
                        method.Invoke(child, null);
                    }

                    if (child is IModelWithChilds)
                    {
                        ResetPropertyInModel((IModelWithChilds)child, propertyName);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the sheet-level state, then merges each source view into the target view with the
        /// same name. No target nodes are created during merging, so every source node must already
        /// have a counterpart with the same name in the target. Every source child is cast to
        /// ViewModel.
        /// </summary>
        public void MergeSurrogates(WorkbookInfoModel source, WorkbookInfoModel target)
        {
            target.Caption = source.Caption;
            target.CurrentSheetName = source.CurrentSheetName;
            target.TabState = source.TabState;

            foreach (var viewSource in source.Childs.Cast<ViewModel>())
            {
                var viewTarget = (ViewModel)FindComponentByName(target, viewSource.Name);

                MergeMapSurrogates(viewSource, viewTarget);
            }
        }
        /// <summary>
        /// Copies the view-level settings, then pairs each ContentAndAnalysisModel and each of its
        /// named entries with the target node of the same name.
        /// </summary>
        public void MergeMapSurrogates(ViewModel source, ViewModel target)
        {
            target.BackgroundColor = source.BackgroundColor;
            target.Caption = source.Caption;
            target.Comment = source.Comment;
            target.CopyrightText = source.CopyrightText;
            target.LogoImage = source.LogoImage;
            target.LogoMigrated = source.LogoMigrated;
            target.LogoPath = source.LogoPath;
            target.Upload = source.Upload;

            target.Visible = source.Visible;

            foreach (var contentAndAnalysisSource in source.Childs.OfType<ContentAndAnalysisModel>())
            {
                var contentAndAnalysisTarget = (ContentAndAnalysisModel)FindComponentByName(target, contentAndAnalysisSource.Name);
                contentAndAnalysisTarget.Caption = contentAndAnalysisSource.Caption;

                foreach (var modelEntryCatpion in contentAndAnalysisSource.Childs.OfType<ICaption>())
                {
                    // The entry type is chosen from the target node, and the source entry is cast
                    // to the same type. A name that resolves to different model types on the two
                    // sides therefore throws InvalidCastException. Entries of any other type are
                    // left unmerged.
                    var modelEntry = FindComponentByName(contentAndAnalysisTarget, modelEntryCatpion.Name);

                    if (modelEntry is LayerModel)
                    {
                        MergeLayerSurrogates((LayerModel)modelEntryCatpion, (LayerModel)modelEntry);
                    }

                    else if (modelEntry is BaseLayerModel)
                    {
                        MergeBaseLayerSurrogates((BaseLayerModel)modelEntryCatpion, (BaseLayerModel)modelEntry, target);
                    }
                    else if (modelEntry is StreetMapLayerModel)
                    {
                        MergeStreetMapLayerSurrogates((StreetMapLayerModel)modelEntryCatpion, (StreetMapLayerModel)modelEntry);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the editable layer settings onto an existing layer. ToList gives the target its
        /// own column lists, so later changes to them do not touch the source lists.
        /// </summary>
        public void MergeLayerSurrogates(LayerModel source, LayerModel target)
        {
            target.Caption = source.Caption;
            target.ColumnsDataView = source.ColumnsDataView.ToList();
            target.ColumnsFilter = source.ColumnsFilter.ToList();
            target.ColumnsOrder = source.ColumnsOrder.ToList();
            target.ColumnsSearch = source.ColumnsSearch.ToList();
            target.Comment = source.Comment;
            target.DataViewAction = source.DataViewAction;
            target.EditTableColumns = source.EditTableColumns;
            target.Enabled = source.Enabled;
            target.EnableOpacitySlider = source.EnableOpacitySlider;
            target.FilterEnabled = source.FilterEnabled;
            target.Group = source.Group;
            target.Opacity = source.Opacity;
            target.SearchEnabled = source.SearchEnabled;
            target.SearchAction = source.SearchAction;
            target.TableCaption = source.TableCaption;
            target.Upload = source.Upload;
            target.Visible = source.Visible;
            target.ZoomArea = source.ZoomArea;

            // Legends are merged only when the source layer has at least one child. Every child
            // is cast to LegendsModel, so all children of such a layer must be legend groups.
            if (source.Childs.Count()> 0)
            {
                foreach (var legends in source.Childs.Cast<LegendsModel>())
                {
                    // Legend groups are found by name under the target layer itself, unlike the
                    // individual legends below.
                    var legendsTarget = (LegendsModel)FindComponentByName(target, legends.Name);

                    foreach (var legendSource in legends.Childs.Cast<LegendModel>())
                    {
                        // Legends are looked up by name in the target layer's view, not under the
                        // target layer: the layer found by name may be its copy under the base
                        // layer, which has no legends.
                        var legendTarget = (LegendModel)FindComponentByName(target.View, legendSource.Name);
                        legendTarget.Caption = legendSource.Caption;
                        legendTarget.DisplayMode = legendSource.DisplayMode;
                        legendTarget.Order = legendSource.Order;
                        legendTarget.Upload = legendSource.Upload;
                        legendTarget.Visible = legendSource.Visible;
                    }
                }
            }
            
        }

        /// <summary>
        /// Copies the base layer's own settings, then merges each nested LayerModel. Each nested
        /// layer is looked up by name in the whole target view rather than under this base layer.
        /// Legend groups directly under the base layer are not merged here.
        /// </summary>
        public void MergeBaseLayerSurrogates(BaseLayerModel source, BaseLayerModel target, ViewModel targetView)
        {
            target.Caption = source.Caption;
            target.Opacity = source.Opacity;
            target.Upload = source.Upload;
            target.Visible = source.Visible;
            if (source.Childs.Count() > 0)
            {
                foreach (var layerChild in source.Childs.OfType<LayerModel>())
                {
                    var child = (LayerModel)FindComponentByName(targetView, layerChild.Name);
                    MergeLayerSurrogates(layerChild, child);
                }
            }
        }

        /// <summary>
        /// Street map layers have no children to merge. Only search, street map selection and the
        /// visibility bounds are copied.
        /// </summary>
        public void MergeStreetMapLayerSurrogates(StreetMapLayerModel source, StreetMapLayerModel target)
        {
            target.Caption = source.Caption;
            target.SearchEnabled = source.SearchEnabled;
            target.SearchAction = source.SearchAction;
            target.StreetMap = source.StreetMap;
            target.StreetMapLayer = source.StreetMapLayer;
            target.VisibleFrom = source.VisibleFrom;
            target.VisibleTo = source.VisibleTo;
        }

        /// <summary>
        /// Creates a new root that copies the scalar state and shares the source's Management,
        /// Master, Parent and View references. It then appends a cloned copy of each view, and
        /// every source child must be a ViewModel.
        /// </summary>
        public WorkbookInfoModel CloneSurrogates(WorkbookInfoModel source)
        {
            WorkbookInfoModel clone = new WorkbookInfoModel();
            clone.Caption = source.Caption;
            clone.CurrentSheetName = source.CurrentSheetName;
            clone.TabState = source.TabState;                  
            clone.Management = source.Management;
            clone.Master = source.Master;
            clone.Parent = source.Parent;
            clone.View = source.View;

            foreach (var view in source.Childs.Cast<ViewModel>())
            {
                CloneMapSurrogates(view, clone);
            }

            return clone;
        }

        /// <summary>
        /// Clones one view with its first ContentAndAnalysisModel and that model's layer entries,
        /// then appends the clone to targetWbInfo. First throws InvalidOperationException when the
        /// view contains no ContentAndAnalysisModel.
        /// </summary>
        private void CloneMapSurrogates(ViewModel source, WorkbookInfoModel targetWbInfo)
        {
            ViewModel clone = new ViewModel();
            clone.ServiceProvider = source.ServiceProvider;
            clone.BackgroundColor = source.BackgroundColor;
            clone.Caption = source.Caption;
            clone.Comment = source.Comment;
            clone.CopyrightText = source.CopyrightText;
            clone.LogoImage = source.LogoImage;
            clone.LogoMigrated = source.LogoMigrated;
            clone.LogoPath = source.LogoPath;
            clone.Upload = source.Upload;
            clone.Visible = source.Visible;
            clone.Management = source.Management;
            clone.Master = source.Master;
            clone.Parent = source.Parent;
            clone.View = source.View;
            clone.WorkbookInfo = targetWbInfo;

            var contentAndAnalysisSource = FindByType<ContentAndAnalysisModel>(source).First();

            var contentAndAnalysis = new ContentAndAnalysisModel();
            contentAndAnalysis.Caption = contentAndAnalysisSource?.Caption;
            contentAndAnalysis.Name = contentAndAnalysisSource?.Name;
            contentAndAnalysis.Parent = contentAndAnalysisSource?.Parent;
            // The new content node points at the cloned view, while its Parent stays the source
            // node's parent.
            contentAndAnalysis.View = clone;
            clone.AddChild(contentAndAnalysis);


            // Only LayerModel, BaseLayerModel and StreetMapLayerModel children are cloned, and
            // other child types are dropped from the copy. An is-check order applies, so a type
            // matching several branches takes the first one.
            if (contentAndAnalysisSource.Childs.Count() > 0)
            {
                foreach (var child in contentAndAnalysisSource.Childs)
                {
                    if (child is LayerModel)
                    {
                        var newLayer = CloneLayerModelSurrogates((LayerModel)child, clone);
                        contentAndAnalysis.AddChild(newLayer);
                    }
                    else if (child is BaseLayerModel)
                    {
                        var newBaseLayer = CloneBaseLayerModelSurrogates((BaseLayerModel)child, clone, contentAndAnalysis);
                        contentAndAnalysis.AddChild(newBaseLayer);
                    }
                    else if (child is StreetMapLayerModel)
                    {
                        var newStreetMapLayer = CloneStreetMapModelSurrogates((StreetMapLayerModel)child, contentAndAnalysis);
                        contentAndAnalysis.AddChild(newStreetMapLayer);
                    }
                }
            }
            
            // The cloned view is attached to the target root only after its whole subtree has been
            // built.
            targetWbInfo.AddChild(clone);
        }

        /// <summary>
        /// Copies every layer setting into a new LayerModel whose View is the cloned view. Parent,
        /// Master, Management and TableMaster still reference the source's objects. Legend groups
        /// are cloned, and any other child type is not copied.
        /// </summary>
        private LayerModel CloneLayerModelSurrogates(LayerModel source, ViewModel targetView)
        {
            LayerModel clone = new LayerModel();
            clone.Caption = source.Caption;
            clone.ColumnsDataView = source.ColumnsDataView.ToList();
            clone.ColumnsFilter = source.ColumnsFilter.ToList();
            clone.ColumnsOrder = source.ColumnsOrder.ToList();
            clone.ColumnsSearch = source.ColumnsSearch.ToList();
            clone.Comment = source.Comment;
            clone.DataViewAction = source.DataViewAction;
            clone.EditTableColumns = source.EditTableColumns;
            clone.Enabled = source.Enabled;
            clone.EnableOpacitySlider = source.EnableOpacitySlider;
            clone.FilterEnabled = source.FilterEnabled;
            clone.Group = source.Group;
            clone.LayerType = source.LayerType;
            clone.LinkHrefColumnName = source.LinkHrefColumnName;
            clone.LinkTargetColumnName = source.LinkTargetColumnName;
            clone.Management = source.Management;
            clone.Master = source.Master;
            clone.Opacity = source.Opacity;
            clone.Parent = source.Parent;
            clone.SearchAction = source.SearchAction;
            clone.SearchEnabled = source.SearchEnabled;         
            clone.TableCaption = source.TableCaption;
            clone.TableMaster = source.TableMaster;
            clone.Upload = source.Upload;
            clone.View = targetView;
            clone.Visible = source.Visible;
            clone.ZoomArea = source.ZoomArea;
            clone.DataTableEnabled = source.DataTableEnabled;
            clone.DataTableExportEnabled = source.DataTableExportEnabled;

            if (source.Childs.Count() > 0)
            {
                foreach (var child in source.Childs)
                {
                    if (child is LegendsModel)
                    {
                        // The group is fetched again by name from the source layer. Its children
                        // are cast to LegendModel, so every child of a legend group must be a
                        // legend.
                        var legendsSource = (LegendsModel)FindComponentByName(source, ((ICaption)child).Name);

                        var legends = new LegendsModel();
                        legends.Caption = legendsSource.Caption;
                        legends.Master = legendsSource.Master;
                        // The new group's Parent is the cloned layer, which links the legend group
                        // into the new tree.
                        legends.Parent = clone;
                        clone.AddChild(legends);

                        foreach (var legendSource in legendsSource.Childs.Cast<LegendModel>())
                        {
                            var newlegendSource = CloneLegendModelSurrogates(legendSource, clone);
                            legends.AddChild(newlegendSource);
                        }
                    }
                }
            }
            return clone;
        }

        /// <summary>
        /// Creates a legend bound to the cloned layer through Layer. Its View stays the source
        /// legend's view, not the cloned view.
        /// </summary>
        private LegendModel CloneLegendModelSurrogates(LegendModel source, LayerModel targetLayer)
        {
            LegendModel legend = new LegendModel();
            legend.Caption = source.Caption;
            legend.DisplayMode = source.DisplayMode;
            legend.Layer = targetLayer;
            legend.Management = source.Management;
            legend.Master = source.Master;
            legend.Order = source.Order;
            legend.Upload = source.Upload;
            legend.Visible = source.Visible;
            legend.View = source.View;

            return legend;
        }

        /// <summary>
        /// Same as the LayerModel overload, except that Layer is set to a cloned base layer.
        /// </summary>
        private LegendModel CloneLegendModelSurrogates(LegendModel source, BaseLayerModel targetLayer)
        {
            LegendModel legend = new LegendModel();
            legend.Caption = source.Caption;
            legend.DisplayMode = source.DisplayMode;
            legend.Layer = targetLayer;
            legend.Management = source.Management;
            legend.Master = source.Master;
            legend.Order = source.Order;
            legend.Upload = source.Upload;
            legend.Visible = source.Visible;
            legend.View = source.View;

            return legend;
        }

        /// <summary>
        /// Clones a base layer together with its nested layers and legend groups. Nested layers get
        /// the cloned view, and their legends point at the cloned layers. Legends of the base
        /// layer's own groups point at the cloned base layer. Parent still references the source's
        /// parent.
        /// </summary>
        private BaseLayerModel CloneBaseLayerModelSurrogates(BaseLayerModel source, ViewModel targetView, ContentAndAnalysisModel targetCaM)
        {
            BaseLayerModel clone = new BaseLayerModel();
            clone.Caption = source.Caption;
            clone.ContentAndAnalysis = targetCaM;
            clone.Master = source.Master;
            clone.Name = source.Name;
            clone.Opacity = source.Opacity;
            clone.Parent = source.Parent;
            clone.Upload = source.Upload;
            clone.View = targetView;
            clone.Visible = source.Visible;

            if (source.Childs.Count() > 0)
            {
                foreach (var child in source.Childs)
                {
                    if (child is LayerModel)
                    {
                        var newlayer = CloneLayerModelSurrogates((LayerModel)child, targetView);
                        clone.AddChild(newlayer);
                    }
                    else if (child is LegendsModel)
                    {
                        var legendsSource = (LegendsModel)FindComponentByName(source, ((ICaption)child).Name);

                        var legends = new LegendsModel();
                        legends.Caption = legendsSource.Caption;
                        legends.Master = legendsSource.Master;
                        legends.Parent = clone;
                        clone.AddChild(legends);

                        // The legends themselves are read from the child group being iterated, not
                        // from the group found by name above.
                        LegendsModel oldLegends = (LegendsModel)child;

                        foreach (var legendSource in oldLegends.Childs.Cast<LegendModel>())
                        {
                            var newlegendSource = CloneLegendModelSurrogates(legendSource, clone);
                            legends.AddChild(newlegendSource);
                        }
                    }
                }
            }
            return clone;
        }

        /// <summary>
        /// The clone is tied to the new tree only through ContentAndAnalysis. Its View and Parent
        /// are not assigned here.
        /// </summary>
        private StreetMapLayerModel CloneStreetMapModelSurrogates(StreetMapLayerModel source, ContentAndAnalysisModel targetCaM)
        {
            StreetMapLayerModel clone = new StreetMapLayerModel();
            clone.Caption = source.Caption;
            clone.ContentAndAnalysis = targetCaM;
            clone.Management = source.Management;
            clone.Name = source.Name;
            clone.SearchEnabled = source.SearchEnabled;
            clone.SearchAction = source.SearchAction;
            clone.StreetMap = source.StreetMap;
            clone.StreetMapLayer = source.StreetMapLayer;
            clone.VisibleFrom = source.VisibleFrom;
            clone.VisibleTo = source.VisibleTo;

            return clone;
        }
    }
}

/*
 * Walks a model tree of maps, layers, reports and legends in both directions. The search helpers
 * recurse depth first through IModelWithChilds and back the publish checks. MigrateWorkbookInfoXML
 * copies the settings of an earlier published workbook onto matching models, pairing them by the
 * published name, "__N" followed by the model name. AddLayerToXml and AddLegendsToXml write that
 * same prefix, so both sides must keep it identical or a republish loses its earlier settings.
 * While writing, the workbook-level Plugins value is a semicolon-separated set that the workbook
 * loop and every published layer add to.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Publisher.Exceptions;
using BriveVik.Easymap.Publisher.Model.Treeview;
using BriveVik.Easymap.Publisher.Model.Treeview.Interfaces;
using BriveVik.Easymap.Publisher.Model.Treeview.Layer;
using EasyView.WorkbookInfo;
using EasyView.WorkbookInfo.Layers;
using ColorTranslator = BriveVik.Drawing.ColorTranslator;
using LegendDisplayMode = BriveVik.Easymap.Publisher.Model.Treeview.LegendDisplayMode;

namespace BriveVik.Easymap.Publisher
{
    /// <summary>
    /// The parts of the surrogate worker that walk the model tree: searching, checking, merging an
    /// earlier workbook info into the tree and writing the tree as workbook info.
    /// </summary>
    public partial class SurrogateWorker
    {
        #region Tree search

        /// <summary>
        /// All models of type T below root (root itself not included), depth first in child order.
        /// </summary>
        public static List<T> FindByType<T>(object root)
        {
            var result = new List<T>();
            // A root that is not an IModelWithChilds arrives as null, and CollectByType returns at
            // once, so the result is an empty list. The root itself is never tested against T.
            CollectByType(root as IModelWithChilds, result);
            return result;
        }

        private static void CollectByType<T>(IModelWithChilds parent, List<T> result)
        {
            if (parent == null)
            {
                return;
            }
            foreach (var child in parent.Childs)
            {
                if (child is T)
                {
                    // A matching child is still descended into, so models of type T nested under
                    // another T are all collected, each parent before its children.
                    result.Add((T)child);
                }
                CollectByType(child as IModelWithChilds, result);
            }
        }

        /// <summary>
        /// The first model below root whose Name equals name; null when there is none.
        /// </summary>
        public static object FindComponentByName(object root, string name)
        {
            var parent = root as IModelWithChilds;
            if (parent == null)
            {
                return null;
            }
            foreach (var child in parent.Childs)
            {
                // Ordinal comparison makes the match case-sensitive. Children without ICaption are
                // never matches but are still searched below.
                if (child is ICaption && string.Equals(((ICaption)child).Name, name, StringComparison.Ordinal))
                {
                    return child;
                }
                // The search is depth first, so a match deep inside an earlier child wins over a
                // later sibling with the same name.
                var found = FindComponentByName(child, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Position of the child named name among the children of parent and whether it can move
        /// up or down there.
        /// </summary>
        public void GetComponentInformation(IModelWithChilds parent, string name, out bool canMoveUp, out bool canMoveDown, out int indexOf)
        {
            canMoveUp = false;
            canMoveDown = false;
            // The value -1 marks a null parent or an unknown name, and both move flags then stay
            // false.
            indexOf = -1;
            if (parent == null)
            {
                return;
            }
            var childs = parent.Childs.ToList();
            indexOf = childs.FindIndex(c => c is ICaption && ((ICaption)c).Name == name);
            if (indexOf < 0)
            {
                return;
            }
            // A child cannot move above a LegendsModel directly before it, nor below a
            // StreetMapLayerModel directly after it. For example, with children [LegendsModel, A,
            // B, StreetMapLayerModel], A at index 1 can move down only, and B at index 2 can move
            // up only.
            canMoveUp = indexOf > 0 && !(childs[indexOf - 1] is LegendsModel);
            canMoveDown = indexOf < childs.Count - 1 && !(childs[indexOf + 1] is StreetMapLayerModel);
        }

        /// <summary>
        /// True when a map to be published holds a report to be published.
        /// </summary>
        public bool HasActiveReports(WorkbookInfoModel model)
        {
            // A report counts only if both it and its enclosing map are marked for upload.
            // FindByType finds reports at any depth under the map.
            return FindByType<ViewModel>(model)
                .Where(v => v.Upload)
                .Any(v => FindByType<ReportModel>(v).Any(r => r.Upload));
        }

        /// <summary>
        /// Throws when nothing can be published: NoMapsAvailableException when no map is marked for
        /// upload, ReportsAndClipMapsAvailableException when only reports of maps that are not
        /// published are marked.
        /// </summary>
        public void IsValidWorkbookInfoModel(WorkbookInfoModel model)
        {
            var views = FindByType<ViewModel>(model);
            // One map marked for upload is enough, whatever the reports are set to.
            if (views.Any(v => v.Upload))
            {
                return;
            }
            // This is reached only when no map uploads, so any uploaded report here sits under an
            // unpublished map. Both exceptions carry the same message, so only the exception type
            // tells the two cases apart.
            if (views.Any(v => FindByType<ReportModel>(v).Any(r => r.Upload)))
            {
                throw new ReportsAndClipMapsAvailableException(Properties.Resources.IhreKartenmappeMussMindestensEineKarteEnthalten);
            }
            throw new NoMapsAvailableException(Properties.Resources.IhreKartenmappeMussMindestensEineKarteEnthalten);
        }

        #endregion

        #region Earlier workbook info into the tree

        /// <summary>
        /// Takes the settings of the published workbook that is replaced (or copied) over into the
        /// tree. Maps, layers and legends are matched by their published name ("__N" + Name).
        /// </summary>
        public void MigrateWorkbookInfoXML(WorkbookInfoModel model, WorkbookInfo workbookInfo)
        {
            if (model == null || workbookInfo == null)
            {
                return;
            }

            // Empty or null values in the earlier info leave the model's current values in place
            // rather than clearing them.
            if (!string.IsNullOrEmpty(workbookInfo.CurrentSheetName))
            {
                model.CurrentSheetName = workbookInfo.CurrentSheetName;
            }
            if (workbookInfo.Plugins != null)
            {
                model.Plugins = workbookInfo.Plugins;
            }
            if (workbookInfo.PluginSettings != null)
            {
                model.PluginSettings = workbookInfo.PluginSettings;
            }

            // Only maps that are direct children of the workbook model are migrated.
            var views = model.Childs.OfType<ViewModel>().ToList();
            foreach (var viewModel in views)
            {
                var publishedName = "__N" + viewModel.Name;
                // Excluded holds plain model names without the prefix, unlike the view names. The
                // exclusion is applied even when no earlier View matches.
                if (workbookInfo.Excluded != null && workbookInfo.Excluded.Contains(viewModel.Name))
                {
                    viewModel.Upload = false;
                }

                // A null Views list gives null here, so the map is skipped.
                var view = workbookInfo.Views?.FirstOrDefault(v => v.Name == publishedName);
                if (view == null)
                {
                    continue;
                }

                MigrateView(viewModel, view);
            }
        }

        private void MigrateView(ViewModel viewModel, View view)
        {
            if (!string.IsNullOrEmpty(view.Caption))
            {
                viewModel.Caption = view.Caption;
            }
            // Unlike the caption and colours, these values are overwritten even when the earlier
            // info holds null or defaults.
            viewModel.CopyrightText = view.Copyright;
            viewModel.Comment = view.Tooltip;
            if (!string.IsNullOrEmpty(view.BackgroundColor))
            {
                // Colours are stored as HTML colour strings and parsed back here.
                viewModel.BackgroundColor = ColorTranslator.FromHtml(view.BackgroundColor);
            }
            if (!string.IsNullOrEmpty(view.TitleBackgroundColor))
            {
                viewModel.TitleBackgroundColor = ColorTranslator.FromHtml(view.TitleBackgroundColor);
            }
            if (!string.IsNullOrEmpty(view.TitleForeColor))
            {
                viewModel.TitleForeColor = ColorTranslator.FromHtml(view.TitleForeColor);
            }
            viewModel.TitleOpacity = view.TitleOpacity;
            viewModel.TitleVisibility = view.TitleVisibility;
            viewModel.ExportPosition = view.ExportPosition;
            viewModel.EnableShowCurrentPosition = view.ShowCurrentPosition;
            viewModel.VisibleFrom = view.VisibleZoomFrom;
            viewModel.VisibleTo = view.VisibleZoomTo;
            viewModel.PluginSettings = view.PluginSettings;
            // The start zoom is kept by name, and is null when the earlier view had none.
            viewModel.StartZoom = view.StartZoom?.Name;
            viewModel.LogoMigrated = view.Logo?.Filename;
            if (view.ViewSwitcher != null)
            {
                // HideNav takes precedence over the initial tab. Otherwise InitialTab is cast by
                // number, so both enums must keep matching numeric values.
                viewModel.TabState = view.ViewSwitcher.HideNav
                    ? ViewLayerSwitcherStateEnum.NotVisible
                    : (ViewLayerSwitcherStateEnum)(int)view.ViewSwitcher.InitialTab;
            }

            foreach (var layer in view.Layers ?? new List<EasyView.WorkbookInfo.Layers.Layer>())
            {
                // The layer is searched at any depth under the map and matched by prefixed name,
                // taking the first hit. Earlier layers with no matching model are ignored.
                var layerModel = FindByType<BaseLayerModel>(viewModel).FirstOrDefault(l => "__N" + l.Name == layer.Name);
                if (layerModel == null)
                {
                    continue;
                }
                if (!string.IsNullOrEmpty(layer.Caption))
                {
                    layerModel.Caption = layer.Caption;
                }
                layerModel.Group = layer.Group;
                layerModel.Opacity = layer.Opacity;
                layerModel.Visible = layer.Visible;
                layerModel.ShowInLayerSwitcher = layer.ShowInLayerSwitcher;
                layerModel.ShowOpacitySlider = layer.ShowOpacitySlider;
                // Only LayerModel carries a tooltip; other base layer models skip it.
                if (layerModel is LayerModel)
                {
                    ((LayerModel)layerModel).Comment = layer.Tooltip;
                }

                var plugin = layerModel as IPlugin;
                // Plugin settings are replaced only when the earlier layer has some, so existing
                // settings survive otherwise.
                if (plugin != null && layer.PluginSettings != null)
                {
                    plugin.PluginSettings = layer.PluginSettings;
                }

                // Legends of all layer infos are flattened, but they are matched only inside this
                // layer's subtree. An equal legend name under another layer is therefore
                // untouched.
                foreach (var legend in (layer.LayerInfos ?? new List<LayerInfo>()).SelectMany(i => i.Legends ?? new List<Legend>()))
                {
                    var legendModel = FindByType<LegendModel>(layerModel).FirstOrDefault(l => "__N" + l.Name == legend.Name);
                    if (legendModel == null)
                    {
                        continue;
                    }
                    if (!string.IsNullOrEmpty(legend.Caption))
                    {
                        legendModel.Caption = legend.Caption;
                    }
                    legendModel.Visible = legend.Visible;
                    legendModel.Order = legend.Index;
                    // The two LegendDisplayMode enums are converted by numeric value.
                    legendModel.DisplayMode = (LegendDisplayMode)(int)legend.DisplayMode;
                }
            }

            if (view.Excluded != null)
            {
                // The map-level Excluded list also uses unprefixed names. Any uploadable item
                // below the map whose caption name is listed is switched off, and items without a
                // name stay as they are.
                foreach (var item in FindByType<IUpload>(viewModel))
                {
                    var name = (item as ICaption)?.Name;
                    if (!string.IsNullOrEmpty(name) && view.Excluded.Contains(name))
                    {
                        item.Upload = false;
                    }
                }
            }
        }

        #endregion

        #region Tree into workbook info

        /// <summary>
        /// Writes the tree as workbook info: one View per map, the maps not to be published in
        /// Excluded, the plugins and the display ranges of the layers.
        /// </summary>
        public WorkbookInfo GenerateWorkbookInfo(WorkbookInfoModel model, EMDocument document)
        {
            var wbInfo = new WorkbookInfo();
            // The creation date is taken as local time.
            wbInfo.CreationDate = DateTime.Now;
            wbInfo.Culture = CultureInfo.CurrentCulture.Name;
            wbInfo.UICulture = CultureInfo.CurrentUICulture.Name;
            wbInfo.EMAppVersion = BriveVik.Easymap.App.EMApplication.AppVersion?.ToString();
            wbInfo.CurrentSheetName = model.CurrentSheetName;

            var views = model.Childs.OfType<ViewModel>().ToList();
            for (int i = 0; i < views.Count; i++)
            {
                // The index gives each map its position in the order of the workbook's children.
                AddMapToXml(wbInfo, views[i], document, i);
            }

            // Excluded maps are written after all maps have been added.
            AddExcludedMapsToXml(wbInfo, model);

            foreach (var plugin in model.ActivatedPlugins.Where(p => p.IsEnabled))
            {
                // ActivatedPlugins appends every enabled key without checking for repeats, while
                // Plugins keeps each key once. For example, with Plugins "a" from migration and
                // enabled keys a and b, the result is "a;b" for both. PluginSettings is written
                // only when at least one plugin is enabled.
                wbInfo.ActivatedPlugins = string.IsNullOrEmpty(wbInfo.ActivatedPlugins) ? plugin.Key : wbInfo.ActivatedPlugins + ";" + plugin.Key;
                if (string.IsNullOrEmpty(wbInfo.Plugins))
                {
                    wbInfo.Plugins = plugin.Key;
                }
                else if (!wbInfo.Plugins.Split(';').Contains(plugin.Key))
                {
                    wbInfo.Plugins = wbInfo.Plugins + ";" + plugin.Key;
                }
                wbInfo.PluginSettings = model.PluginSettings;
            }

            // Display ranges are applied last, once every map and layer is present in wbInfo.
            ApplyDisplayRanges(wbInfo, document);
            return wbInfo;
        }

        /// <summary>
        /// The published layer of one layer model, with its layer info (table, filter, search and
        /// legends); null for a layer that is not published.
        /// </summary>
        private EasyView.WorkbookInfo.Layers.Layer AddLayerToXml(WorkbookInfo wbInfo, LayerModel layer, EMDocument document, View view)
        {
            // A null, disabled or unpublished layer yields null, which tells the caller to add
            // nothing.
            if (layer == null || !layer.Enabled || !layer.Upload)
            {
                return null;
            }
            // A layer whose Master is not an ILTComponent is also left out.
            var ltcLayer = layer.Master as ILTComponent;
            if (ltcLayer == null)
            {
                return null;
            }

            EasyView.WorkbookInfo.Layers.Layer result;
            switch (layer.LayerType)
            {
                case LayerTypeEnum.VectorLayer:
                    result = new VectorTileLayer();
                    break;
                case LayerTypeEnum.AreaShading:
                    result = new TileLayer { Category = LayerCategory.AreaShading };
                    break;
                case LayerTypeEnum.MapLayer:
                    result = new TileLayer { Category = LayerCategory.MapLayer };
                    break;
                default:
                    // Other layer types become marker layers when they are symbol layers and tile
                    // layers otherwise, both in the optional category. The vector layer case sets
                    // no category here.
                    result = layer.IsSymbolLayer ? (EasyView.WorkbookInfo.Layers.Layer)new MarkerLayer() : new TileLayer();
                    result.Category = LayerCategory.Optional;
                    break;
            }

            result.Name = "__N" + layer.Name;
            result.Caption = layer.Caption;
            result.Group = layer.Group;
            result.Opacity = layer.Opacity;
            result.Visible = layer.Visible;
            result.ShowInLayerSwitcher = layer.ShowInLayerSwitcher;
            // The opacity slider is shown if either the show flag or the enable flag is set.
            result.ShowOpacitySlider = layer.ShowOpacitySlider || layer.EnableOpacitySlider;
            // Drag and drop follows the owning map's setting and is false when the layer has no
            // map.
            result.EnableDragNDrop = layer.View != null && layer.View.EnableDragNDrop;
            result.Tooltip = layer.Comment;

            // Vector layers get no layer info, so they carry no table, filter, search or legends.
            // A null info from AddCustomLayerInfoToXml is skipped.
            if (layer.LayerType != LayerTypeEnum.VectorLayer)
            {
                var info = AddCustomLayerInfoToXml(wbInfo, layer, document, ltcLayer);
                if (info != null)
                {
                    info.Visible = layer.Visible;
                    result.LayerInfos.Add(info);
                }
            }

            foreach (var plugin in layer.ActivatedPlugins.Where(p => p.IsEnabled))
            {
                // Each enabled key is appended to the layer's own list and also merged once into
                // the workbook-wide Plugins set.
                result.ActivatedPlugins = string.IsNullOrEmpty(result.ActivatedPlugins) ? plugin.Key : result.ActivatedPlugins + ";" + plugin.Key;
                result.PluginSettings = layer.PluginSettings;
                if (string.IsNullOrEmpty(wbInfo.Plugins))
                {
                    wbInfo.Plugins = plugin.Key;
                }
                else if (!wbInfo.Plugins.Split(';').Contains(plugin.Key))
                {
                    wbInfo.Plugins = wbInfo.Plugins + ";" + plugin.Key;
                }
            }

            return result;
        }

        /// <summary>
        /// Adds the legend of a legend model to a layer info; legends not to be published or shown
        /// nowhere are left out.
        /// </summary>
        private void AddLegendsToXml(WorkbookInfo wbInfo, EMDocument document, LegendModel legendModel, LayerInfo layerInfo, ILTComponent ltcLayer)
        {
            // A legend with display mode None would be shown nowhere, so it is dropped just like
            // one not marked for upload.
            if (legendModel == null || layerInfo == null || !legendModel.Upload || legendModel.DisplayMode == LegendDisplayMode.None)
            {
                return;
            }

            // The name uses the same "__N" prefix that MigrateView looks up. Opacity and
            // ShowHeader are fixed values and are not read from the model.
            var legend = new Legend
            {
                Name = "__N" + legendModel.Name,
                Caption = legendModel.Caption,
                Index = legendModel.Order,
                Visible = legendModel.Visible,
                DisplayMode = (EasyView.WorkbookInfo.Layers.LegendDisplayMode)(int)legendModel.DisplayMode,
                Opacity = 1f,
                ShowHeader = true,
            };
            layerInfo.Legends.Add(legend);
        }

        #endregion
    }
}

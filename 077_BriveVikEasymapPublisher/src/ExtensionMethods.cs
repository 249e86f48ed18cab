/*
 * Provides shared helpers for the publisher's document and map model. Some rename data sources and
 * check whether a caption is already taken. Others choose which map children count as base-map
 * content or cannot be exported, and convert transparency between a 0–255 value and a 0–1
 * fraction. Several rearrange layer models between the base-map node and the content-and-analysis
 * node of the tree, and others copy WinForms tree nodes or render XAML into bitmaps and icons. The
 * methods are stateless and depend only on their arguments and the application's current document
 * services.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Dialogs.TableSettings;
using BriveVik.Easymap.App.Export;
using BriveVik.Easymap.Publisher.Model.Treeview;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.LegendComponents.PropertyPages;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Raster;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.VisibilityControllers;
using BriveVik.WindowlessComponents.Special.Special;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using EasyMap = BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Easymap.Aggregation.UI.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.Easymap.App.Reporting.WindowlessComponents;
using BriveVik.Easymap.Publisher.Model.Treeview.Interfaces;
using BriveVik.Easymap.Publisher.Model.Treeview.Layer;
using System.Drawing;
using System.Drawing.Imaging;
using BriveVik.Drawing.Winforms;
using BriveVik.Data.Common;

namespace BriveVik.Easymap.Publisher
{
    internal static class ExtensionMethods
    {
        /// <summary>
        /// Dispatches on the component type so that only one rename path runs. Data sources and
        /// views go through the table-settings helper. Any other component gets its caption set
        /// directly and is then recaptioned in the document.
        /// </summary>
        public static void RenameDataSource(ILTComponent c, EMDocument document, string newCaption)
        {
            if (c is EMDataSource)
            {
                TableSettingsHelper.RenameEMDataSource(document, (DataSource)(EMDataSource)c, newCaption);
                return;
            }

            if (c is EMView)
            {
                TableSettingsHelper.RenameEMView(document, ((EMView)c), newCaption);
                return;
            }

            c.Caption = newCaption;
            DocumentHelper.RecaptionDataSource(document, c, newCaption);
        }

        /// <summary>
        /// The filename serves as both moniker arguments, and the new document is opened through
        /// the current application; this returns null when the application creates no document.
        /// </summary>
        public static EMDocument CreateDocument(string filename, bool show, bool createAlways)
        {
            CreateEMDocumentArgs createArgs = new CreateEMDocumentArgs(
                EMDocumentFileMoniker.Create(filename, filename),
                show,
                createAlways,
                null
                );

            EMDocument document = BriveVik.Easymap.App.EMApplication.Current.CreateDoc(createArgs, true);

            if (document == null)
                return null;

            return document;
        }

        /// <summary>
        /// Inverts a 0–255 opacity value into a 0–1 transparency fraction, clamped to 0..1. For
        /// example, 255 gives 0, 0 gives 1, and 128 gives (127*100/255)/100 ≈ 0.498.
        /// </summary>
        public static float ToWebTransparency(this int value)
        {
            float t = value;
            t = 255 - t;
            t *= 100;
            t /= 255;
            t = Math.Max(0, t);
            t = Math.Min(100, t);
            return t / 100;
        }

        /// <summary>
        /// Maps a 0–1 transparency fraction back to 0–255 and truncates toward zero, so 0.5 gives
        /// 127.5, which becomes 127.
        /// </summary>
        public static int ToLocalTransparency(this float value)
        {
            float t = value;

            t = 255 * (1 - t);
            return (int)t;
        }

        public static string GetKeyColumnName(this Analysis analysis)
        {
            // Raster analyses are tested first, so they return null before the map-based or
            // record-based branches are reached.
            if (analysis is Rasteranalyse) return null;

            if (analysis is MapBasedAnalysis)
            {
                MapBasedAnalysis mapBasedAnalysis = (MapBasedAnalysis)analysis;
                var result = mapBasedAnalysis.GroupByColumnName;
                return result;

            }
            else if (analysis is RecordbasedAnalysis)
            {
                RecordbasedAnalysis recordbaseAnalysis = (RecordbasedAnalysis)analysis;
                // Record-based analyses without an ID column fall back to the row index
                // pseudo-column.
                var result = string.IsNullOrEmpty(recordbaseAnalysis.IDColumn)
                    ? "__RowIndex"
                    : recordbaseAnalysis.IDColumn;
                return result;

            }

            return null;
        }

        /// <summary>
        /// A caption counts as taken if it matches any document object, any view, or any local data
        /// source; the lookups run in that order and stop at the first hit.
        /// </summary>
        public static bool CheckCaptionExist(string caption, EMDocument document)
        {
            var find = document.FindObjectByCaption(caption);
            if (find != null) return true;
            find = document.ViewManager.Views.FindByCaption(caption);
            if (find != null) return true;
            find = document.DataSources.FindByCaptionLocal(caption);
            if (find != null) return true;
            return false;
        }

        public static bool GetFollowAnalysisVisibility(WindowlessComponent legend)
        {
            // Without a visibility controller the legend reports false, and the setter below does
            // nothing.
            var viscontroller = VisibilityPresentation.GetVisibilityController(legend);
            if (viscontroller == null) return false;
            return viscontroller.FollowMasterVisibility;
        }

        public static void SetFollowAnalysisVisibility(WindowlessComponent legend, bool value)
        {
            var viscontroller = VisibilityPresentation.GetVisibilityController(legend);
            if (viscontroller == null) return;
            viscontroller.FollowMasterVisibility = value;
        }


        /// <summary>
        /// Returns an empty list for a null map. Otherwise it collects, in child order, the
        /// children that belong in the base map.
        /// </summary>
        public static IEnumerable<WindowlessComponent> GetTopoCompoundLayerAndObjects(GeographicArea map)
        {
            List<WindowlessComponent> result = new List<WindowlessComponent>();
            if (map != null)
            {
                foreach (var child in map.Childs)
                {
                    // Deleted children and analysis layers are dropped before any type test, so an
                    // analysis layer is never admitted by a later branch.
                    if (child.Deleted) continue;
                    if (child is IAnalysisLayer) continue;
                    if (child is GeographicLayer)
                    {
                        var t = child as GeographicLayer;
                        // Geographic layers are kept only when their logical layer is neither an
                        // area layer nor an analysis layer.
                        if (ExtensionMethods.ShowInBaseMap(t.LogicalLayer))
                            result.Add(t);
                    }
                    else if ((child is CompoundLayer))
                    {
                        result.Add(child);
                    }
                    else if (child is GeographicAreaDependentObject)
                    {
                        // Area-dependent objects and blocking displays are skipped, while compound
                        // layers and all remaining child types are kept.
                        continue;
                    }
                    else if (child is Sperrungsanzeige)
                    { 
                        continue;
                    }
                    else
                    {
                        result.Add(child);
                    }
                }
            }            
            return result;
        }        

        /// <summary>
        /// Gathers three groups of objects, in this order: map components whose export to a sheet
        /// is forbidden, print areas on the sheet, and user-defined Mercator raster layers that
        /// have a predefined service.
        /// </summary>
        public static IEnumerable<object> GetNotSupportedObjects(this Easymap.Controls.MapView sheet, GeographicArea map)
        {
            var result = new List<object>();
            

            var forbiddens = map.FindByType<WindowlessComponent>().Where(wcForbidden => ExportRestrictionAttribute.IsExportForbidden(wcForbidden, AffectedExports.Sheet));
            if (forbiddens.Count() > 0)
            {
                result.AddRange(forbiddens);
            }

            var undefinedMerkator = map.FindByType<EMUserDefinedMercatorRasterLayer>().Where(sm => sm.PredefinedService != null);
            var paper = sheet.FindByType<EMDruckbereich>().Select(pa => pa);
            if (paper.Count() > 0)
            {
                result.AddRange(paper);
            }
            result.AddRange(undefinedMerkator);

            return result;
        }

        /// <summary>
        /// Returns true as soon as one report component on the drawing surface is neither deleted
        /// nor hidden.
        /// </summary>
        public static bool HasDocumentReports(Easymap.Controls.MapView map)
        {            
            bool result = false;
            var reportBlocks = map.MapContainer.Zeichenflaeche.FindByType<EMReportWindowlessComponent>();
            foreach (var block in reportBlocks)
            {
                if (block.Deleted) continue;
                if (!block.Visible) continue;
                result = true;
                break;
            }
            return result;
        }

        /// <summary>
        /// Area and analysis logical layers belong to the analysis side, so only other layer kinds
        /// are shown in the base map.
        /// </summary>
        public static bool ShowInBaseMap(ILogicalLayer logicaLayer)
        {
            if (logicaLayer is ILogicalAreaLayer) return false;
            if (logicaLayer is IAnalysisLayer) return false;
            return true;
        }

        /// <summary>
        /// Compares items with the default equality comparer when none is given. If no item
        /// matches, it returns the number of items enumerated, not -1.
        /// </summary>
        public static int IndexOf<T>(this IEnumerable<T> list, T value, IEqualityComparer<T> comparer = null)
        {
            int index = 0;
            comparer = comparer ?? EqualityComparer<T>.Default;
            foreach (var trial in list)
            {
                if (comparer.Equals(trial, value))
                    return index;
                index++;
            }
            return index;
        }

        public static void MoveChild<T>(this IList<T> list, int oldIndex, int newIndex)
        {
            // Does nothing when the target index falls outside the current list bounds.
            if (newIndex >= list.Count || newIndex < 0)
                return;
            T movingUp = list.ElementAt(oldIndex);
            list.RemoveAt(oldIndex);
            list.Insert(newIndex, movingUp);
        }

        /// <summary>
        /// Moves an item out of its current list into the first base-layer node found under the
        /// parent. It returns the insertion index, or -1 after logging when there is no base layer,
        /// in which case the list is left unchanged.
        /// </summary>
        public static int MoveChildInBaseLayer<T>(this IList<T> list, int oldIndex, IModelWithChilds parent)
        {
            var baseLayer = parent.FindByType<BaseLayerModel>().FirstOrDefault();
            if (baseLayer == null) { BriveVik.Common.Logging.TraceHelper.TraceVerbose("Freigben: Abbruch bei MoveChildInBaseLayer: Keine Grundkarte gefunden..."); return -1; }
            var movingUp = list.ElementAt(oldIndex);
            if (movingUp is LayerModel)
            {
                var model = movingUp as LayerModel;
                // Layer models moved into the base map are flagged as objects.
                if (model != null) model.IsObject = true;
            }
            list.RemoveAt(oldIndex);
            ((IParentModel)movingUp).Parent = baseLayer;
            // Finds the insertion point by stopping at the first child that is not a layer model,
            // or that is an area, geographic, raster-analysis or topo layer. For children
            // [symbolA, symbolB, areaC], the index becomes 2, so the moved item goes after the
            // leading run of plain layers.
            int index = 0;
            for (; index < baseLayer.Childs.Count(); index++)
            {                
                LayerModel layer = baseLayer.Childs.ElementAt(index) as LayerModel;
                if (layer == null || layer.IsAreaLayer || layer.IsGeographicLayer || layer.IsRasterAnalyse || layer.IsTopoLayer) break;
            }
            baseLayer.AddChild(movingUp,index);
            return index;
        }

        /// <summary>
        /// Moves an item into the view's content-and-analysis node and clears its object flag. It
        /// returns the insertion index, or -1 after logging when no such node exists, in which case
        /// the list is left unchanged.
        /// </summary>
        public static int MoveChildFromBaseLayer<T>(this IList<T> list, int oldIndex, IBaseModel parent)
        {
            var analysisLayer = parent.View.FindByType<ContentAndAnalysisModel>().FirstOrDefault();
            if (analysisLayer == null) { BriveVik.Common.Logging.TraceHelper.TraceVerbose("Freigben: Abbruch bei MoveChildFromBaseLayer: Keine InhaltUndAnalyse gefunden..."); return -1; }
            var movingDown = list.ElementAt(oldIndex);
            bool isAreaLayer = false;
            if (movingDown is LayerModel)
            {
                LayerModel model = movingDown as LayerModel;
                if (model != null) model.IsObject = false;
                // Area and geographic layers are placed after the base-layer node, and all other
                // layers are placed before it.
                isAreaLayer = model.IsAreaLayer || model.IsGeographicLayer;
            }
            list.RemoveAt(oldIndex);
            ((IParentModel)movingDown).Parent = analysisLayer;

            int index = 0;
            
            // Scanning stops at the first symbol layer or at the base-layer node. For children
            // [analysisA, base], an area layer reaches base at index 1 and is inserted at 2, while
            // a non-area layer is inserted at 1.
            for (; index < analysisLayer.Childs.Count(); index++)
            {
                var child = analysisLayer.Childs.ElementAt(index);
                if (child is BaseLayerModel)
                {
                    if (!isAreaLayer)
                    {
                        break;
                    }
                    index ++;
                    break;
                }
                else if (child is LayerModel)
                {
                    LayerModel layer = (LayerModel)child;
                    if (layer.IsSymbolLayer) break;
                }
            }
                        
            analysisLayer.AddChild(movingDown, index);
            return index;
        }

        /// <summary>
        /// Recursively copies the children of the original into copyRoot, including text, image
        /// indices and the same Tag reference. The original node itself is not copied, and copyRoot
        /// is returned.
        /// </summary>
        public static TreeNode CopyTreeNodes(this TreeNode original, TreeNode copyRoot)
        {
            TreeNode n = null;
            foreach (TreeNode node in original.Nodes)
            {
                n = new TreeNode(node.Text, node.ImageIndex, node.SelectedImageIndex);
                n.Tag = node.Tag;
                copyRoot.Nodes.Add(n);
                CopyTreeNodes(node, n);
            }
            return copyRoot;
        }

        public static Bitmap ToXamlBitmap(this string xaml, string key, Size imageSize, Color backColor)
        {
            try
            {
                // The bitmap comes from a shared XAML image cache under the given key. Size and
                // colour are converted to the cache's types and back, and any failure is logged
                // and yields null.
                return BriveVik.Common.Graphics.XamlImageCache.Instance.GetBitmap(key, xaml, imageSize.FromGDI(), backColor.FromGDI()).ToGDI();
            }
            catch (Exception ex)
            {
                BriveVik.Common.Logging.TraceHelper.TraceError(ex);
            }

            return null;
        }

        public static Icon ToXamlIcon(this string xaml, string key, Size imageSize, Color backColor)
        {
            try
            {
                var bitmap = xaml.ToXamlBitmap(key, imageSize, backColor);
                // A null bitmap makes this call throw; the catch below logs the error and returns
                // null.
                IntPtr hBitmap = bitmap.GetHicon();
                try
                {
                    using (Icon ico = Icon.FromHandle(hBitmap))
                    {
                        // The clone owns its own copy, so the icon created from the handle can be
                        // disposed and its handle destroyed in the finally block without affecting
                        // the returned icon.
                        return (Icon)ico.Clone();
                    }
                }
                finally
                {
                    BriveVik.WinApi.Win32.User32.DestroyIcon(hBitmap);
                }
            }
            catch (Exception ex)
            {
                BriveVik.Common.Logging.TraceHelper.TraceError(ex);
            }

            return null;
        }
    }
}

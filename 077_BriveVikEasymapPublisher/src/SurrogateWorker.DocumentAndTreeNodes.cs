/*
 * Applies publisher settings to a map document and drives the WinForms tree views that mirror the
 * workbook model. ApplySurrogateSettings makes area fills transparent, then walks the model
 * recursively and sets the visibility of topology layer components from their Upload flag.
 * GeneratePreviewLegend renders one component to a temporary PNG and returns it as an in-memory
 * image. The tree helpers share one convention: a node whose Tag is a non-string object is a
 * selectable model item, while a null or string Tag marks a structural or excluded node.
 * CreateTreeViewNodes builds a filtered copy of a tree using that convention, and the count,
 * delete, apply and check helpers act on it.
 */
using EasyView.WorkbookInfo;
using EasyView.WorkbookInfo.Layers;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Publisher.Model.Treeview;
using BriveVik.Easymap.Publisher.Model.Treeview.Interfaces;
using BriveVik.Easymap.Publisher.Model.Treeview.Layer;
using BriveVik.Export.ImageFormats;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace BriveVik.Easymap.Publisher
{
    public partial class SurrogateWorker
    {
        /// <summary>
        /// Does nothing for a null document; wbInfoModel must be non-null. The document is changed
        /// in place.
        /// </summary>
        public void ApplySurrogateSettings(EMDocument document, WorkbookInfoModel wbInfoModel)
        {
            if (document == null) return;

            // Make all area fills on the map transparent
            var areas = LTComponentHelper.FindByType<GeographicArea>(document.NodeManager, false);
            foreach (var area in areas)
            {
                var repColor = CommonBrush.GetRepresentativeColor(area.Fill);
                // Fills that are already transparent are left untouched; any other fill is
                // replaced by a transparent solid brush.
                if (repColor == Color.Transparent) continue;
                area.Fill = new SolidBrush(Color.Transparent);
            }

            ApplySurrogateChanges(document, wbInfoModel.Childs);
        }

        /// <summary>
        /// Depth-first walk in which a container's children are handled before the item itself is
        /// checked as a layer. Only topology layers change: the component found by the layer's name
        /// becomes visible exactly when Upload is true, and names that resolve to nothing or to
        /// another type are skipped. childs must be non-null.
        /// </summary>
        private void ApplySurrogateChanges(EMDocument document, IEnumerable<object> childs)
        {
            if (childs.Count() == 0) return;
            foreach (var item in childs)
            {
                if (item is IModelWithChilds)
                {
                    var childNode = (IModelWithChilds)item;
                    if(childNode != null)
                    ApplySurrogateChanges(document, childNode.Childs);
                }
                if (item is LayerModel)
                {
                    var layer = item as LayerModel;
                    if (layer.IsTopoLayer)
                    {
                        var comp = document.FindObjectByName(layer.Name);
                        if (comp is WindowlessComponent)
                        {
                            var wc = comp as WindowlessComponent;
                            wc.Visible = layer.Upload;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when document or wc is null. The force-visible bracket lets a hidden
        /// component be rendered, and the outer finally restores it even if export throws.
        /// </summary>
        public System.Drawing.Image GeneratePreviewLegend(WindowlessComponent wc, EMDocument document, System.Drawing.SizeF? factor = null)
        {
            if (document == null) return null;
            if (wc == null) return null;
            try
            {
                ((IForceVisible)wc).BeginForceVisible();
                string filepath = BriveVik.Common.IO.FileCopyManager.GenerateAndRegisterTempFile("tmp.png", false);
                // A factor height of 2 gives dpi 192; with no factor, dpi is 96.
                float dpi = 96f * (factor.HasValue ? factor.Value.Height : 1f);
                // The pixel size passed to Export is GetHeight() divided by 2.54 and multiplied by
                // dpi; e.g. 5.08 at 96 dpi gives 192.
                int width = (int)(wc.GetHeight() / 2.54f * dpi);
                float height = wc.GetHeight();
                if (factor != null) height = height * factor.Value.Height;

                document.Export(filepath, new PNGImageFormat(BriveVik.Drawing.Winforms.WinformsFactory.Default), wc, width, (int)dpi);
                try
                {
                    // The file is copied into memory so the returned Image does not hold the temp
                    // file open and the file can be deleted below; GDI+ needs the stream to stay
                    // open for the image's lifetime, so the MemoryStream is not disposed here.
                    MemoryStream ms = new MemoryStream();
                    {
                        using (FileStream file = File.OpenRead(filepath))
                        {
                            file.CopyTo(ms);
                        }
                        ms.Position = 0;
                        System.Drawing.Image img = System.Drawing.Image.FromStream(ms);
                        return img;
                    }
                }
                finally
                {
                    // Delete failures are swallowed so a locked temp file neither replaces the
                    // returned image nor hides an earlier exception.
                    try
                    {
                        if (File.Exists(filepath)) File.Delete(filepath);
                    }
                    catch { }
                }
            }
            finally
            {
                ((IForceVisible)wc).EndForceVisible();
            }
        }

        /// <summary>
        /// Copies each node of the source collection, without its children, under parentNode or at
        /// the root of treeView, then recurses into the children. Tags are rewritten so that only
        /// valid targets stay selectable. A model lacking propertyName loses its tag, as does one
        /// whose "Show" + propertyName value is not 1. The node whose name matches sourceModel
        /// case-insensitively is reduced to its name string, so the source cannot target itself.
        /// Nodes left with a null or string tag get their checkbox hidden.
        /// </summary>
        public void CreateTreeViewNodes(System.Windows.Forms.TreeNodeCollection nodes, System.Windows.Forms.TreeView treeView, string propertyName, System.Windows.Forms.TreeNode parentNode, object sourceModel, Type filterType = null)
        {
            if (nodes.Count == 0) return;

            foreach (var item in nodes.Cast<System.Windows.Forms.TreeNode>())
            {
                // Children are cleared from the clone so the recursion rebuilds them with the same
                // filtering.
                System.Windows.Forms.TreeNode node = (System.Windows.Forms.TreeNode)item.Clone();
                node.Nodes.Clear();
                bool loopingOffChilds = false;

                var itemTag = item.Tag;
                // Source nodes without a tag are not added to the target tree.
                if (itemTag != null)
                {
                    // With a filterType, a tag of any other type is replaced by its name string
                    // and becomes non-selectable; such tags must implement ICaption.
                    if (filterType != null && node.Tag != null)
                    {
                        var type = node.Tag.GetType();
                        if (filterType != type)
                        {
                            var filterItem = (ICaption)node.Tag;
                            node.Tag = filterItem.Name;
                        }
                    }

                    var propInfoValue = itemTag.GetType().GetProperty(propertyName);
                    // A tag already turned into a name string keeps that string even when its type
                    // lacks the property.
                    if (propInfoValue == null && node.Tag.GetType() != typeof(string))
                    {
                        node.Tag = null;
                    }
                    else
                    {
                        var propInfoShow = itemTag.GetType().GetProperty("Show" + propertyName);
                        if (propInfoShow != null && node.Tag != null && node.Tag.GetType() != typeof(string))
                        {
                            // The Show value is converted to int and only 1 keeps the tag; e.g. 0
                            // or 2 clears it.
                            var propValue = Convert.ToInt32(propInfoShow.GetValue(node.Tag));
                            if (propValue != 1)
                            {
                                node.Tag = null;
                            }
                        }
                    }
                    if (node.Tag is ICaption && sourceModel is ICaption)
                    {
                        var otherItem = (ICaption)node.Tag;
                        var sourceItem = (ICaption)sourceModel;
                        if (string.Equals(otherItem.Name, sourceItem.Name, StringComparison.InvariantCultureIgnoreCase))
                        {
                            node.Tag = sourceItem.Name;
                        }
                    }

                    if (parentNode != null)
                        parentNode.Nodes.Add(node);
                    else
                        treeView.Nodes.Add(node);

                    if (node.Tag == null || node.Tag.GetType() == typeof(string))
                    {
                        node.HideCheckBox();
                    }
                }

                // For "caption", workbook and view nodes become name-only nodes without a
                // checkbox. Reaching a ContentAndAnalysisModel returns from this call: that group
                // node has already been added, but its children and all later siblings at this
                // level are skipped.
                if (string.Equals("caption", propertyName, StringComparison.InvariantCultureIgnoreCase))
                {
                    if (itemTag is WorkbookInfoModel || itemTag is ViewModel)
                    {
                        node.Tag = ((ICaption)itemTag).Name;
                        node.HideCheckBox();
                    }
                    else if (itemTag is ContentAndAnalysisModel)
                    {
                        return;
                    }
                }
                // For "edittablecolumns", a layer whose TableName differs case-insensitively from
                // the source layer's becomes non-selectable, so only layers on the same table
                // remain targets; sourceModel must be a LayerModel here.
                if (string.Equals("edittablecolumns", propertyName, StringComparison.InvariantCultureIgnoreCase))
                {
                    if (itemTag is LayerModel)
                    {
                        if (node.Tag != null && node.Tag.GetType() != typeof(string))
                        {

                            string Table1 = Convert.ToString(itemTag.GetType().GetProperty("TableName").GetValue(node.Tag));

                            string Table2 = ((LayerModel)sourceModel).TableName;

                            if (!string.Equals(Table1, Table2, StringComparison.InvariantCultureIgnoreCase))
                            {
                                node.Tag = ((ICaption)itemTag).Name;
                            }
                        }
                    }
                }

                if (item.Nodes.Count > 0)
                {
                    if (!loopingOffChilds)
                    {
                        // Subnodes
                        CreateTreeViewNodes(item.Nodes, treeView, propertyName, node, sourceModel, filterType);
                    }
                }
            }
        }

        /// <summary>
        /// Counts selectable nodes at every depth; nodes with a null or string tag are not counted,
        /// but their children are. Example: a root with a string tag and two layer children gives
        /// 2.
        /// </summary>
        public int CountValidTreeViewNodes(System.Windows.Forms.TreeNodeCollection nodes)
        {
            var returnValue = 0;

            var existingNodesTemp = nodes.Cast<System.Windows.Forms.TreeNode>();
            foreach (var item in existingNodesTemp)
            {
                if (item.Tag != null && item.Tag.GetType() != typeof(string))
                {
                    returnValue += 1;
                }

                if (item.Nodes.Count > 0)
                {
                    returnValue += CountValidTreeViewNodes(item.Nodes);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Post-order pruning: children are handled first, so a structural node whose children were
        /// all removed is now empty and is removed as well. Iterates over a copied list because
        /// removal changes the collection, and removal goes through the node's TreeView, so nodes
        /// not attached to one stay.
        /// </summary>
        public void DeleteTreeViewNodes(System.Windows.Forms.TreeNodeCollection nodes)
        {
            if (nodes.Count == 0) return;

            var nodesTemp = nodes.Cast<System.Windows.Forms.TreeNode>().ToList();
            foreach (var item in nodesTemp)
            {
                if (item != null)
                {
                    DeleteTreeViewNodes(item.Nodes);

                    if (item.Tag == null || item.Tag.GetType() == typeof(string))
                    {
                        if (item.Nodes.Count == 0)
                        {
                            item.TreeView?.Nodes.Remove(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets propertyName to newValue by reflection on the tag of every checked, selectable node
        /// at any depth, children before parents. Tags whose type lacks the property are skipped;
        /// newValue must be assignable to the property's type or SetValue throws.
        /// </summary>
        public void ApplyChangesOnTreeNodes(System.Windows.Forms.TreeNodeCollection nodes, string propertyName, object newValue)
        {
            if (nodes.Count == 0) return;

            var nodesTemp = nodes.Cast<System.Windows.Forms.TreeNode>().ToList();
            foreach (var item in nodesTemp)
            {
                if (item != null)
                {
                    ApplyChangesOnTreeNodes(item.Nodes, propertyName, newValue);

                    if (item.Checked)
                    {
                        if (item.Tag != null && item.Tag.GetType() != typeof(string))
                        {
                            var propInfo = item.Tag.GetType().GetProperty(propertyName);
                            if (propInfo != null)
                            {
                                propInfo.SetValue(item.Tag, newValue);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets Checked on every selectable node at any depth and leaves nodes with null or string
        /// tags unchanged; the collection is copied to a list before iterating.
        /// </summary>
        public void SetCheckStateOnTreeNodes(System.Windows.Forms.TreeNodeCollection nodes, bool isChecked)
        {
            if (nodes.Count == 0) return;

            var nodesTemp = nodes.Cast<System.Windows.Forms.TreeNode>().ToList();
            foreach (var item in nodesTemp)
            {
                if (item != null)
                {
                    SetCheckStateOnTreeNodes(item.Nodes, isChecked);

                    if (item.Tag != null && item.Tag.GetType() != typeof(string))
                    {
                        item.Checked = isChecked;
                    }
                }
            }
        }
    }
}

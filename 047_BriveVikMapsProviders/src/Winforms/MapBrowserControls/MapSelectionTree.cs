/*
 * Shows map browse results as a WinForms tree. Maps are grouped under folder hierarchy nodes, and
 * each map can have its layers nested beneath it. Fill starts an asynchronous browse through
 * MapBrowseSource with a BrowseArgs kept in _CurrentBrowseArgs. While the browse runs, a timer
 * drains that args' result queue on the UI thread and ProcessResult turns each entry into nodes;
 * when the browse ends, one last drain picks up whatever is left. Nodes are placed by a
 * sorted-insert scan over CompareNode, which puts hierarchy nodes ahead of leaves and then defers
 * to the pluggable sorters. BeforeAddNode lets subscribers relabel, relocate or drop a node, and
 * duplicate siblings are pruned after each insertion.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Drawing.Winforms;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Common.Collections;
using BriveVik.Common.Controls.DragDrop;
using BriveVik.Common.Controls.HighDPI;
using Size = System.Drawing.Size;

namespace BriveVik.Maps.Providers.Winforms.MapBrowserControls
{
    public partial class MapSelectionTree : TreeView, IServiceProviderSite
    {
        /// <summary>
        /// Set on the first Fill so the image list is built only once by that path;
        /// OnBackColorChanged rebuilds the list regardless of this flag.
        /// </summary>
        private bool m_bInsertedDefaultImages;
        /// <summary>
        /// Args of the browse in progress, or null when none is running; the timer tick and
        /// CancelFill test it to tell whether a browse is active.
        /// </summary>
        private BrowseArgs _CurrentBrowseArgs;
        /// <summary>
        /// Tag carried by folder nodes. GetNodeType tells folders from leaves by the Tag's type, so
        /// every node needs either this or a BrowseResult as its Tag.
        /// </summary>
        private class _HierarchyNodeData
        {
            public _HierarchyNodeData(uint ContentID)
            {
                this.ContentID = ContentID;
            }
            /// <summary>
            /// Content id of the map whose insertion created the folder node; _CompareHierarchyNode
            /// hands it to the sorter as ProviderGeolevel.
            /// </summary>
            public uint ContentID { get; }
        }
        /// <summary>
        /// CompareNode compares these enum values, so Hierarchy (0) sorts before Leaf (1) and
        /// folders come ahead of maps and layers among siblings.
        /// </summary>
        private enum NodeType
        {
            Hierarchy,
            Leaf
        }

        /// <summary>
        /// Passed to BeforeAddNode and AfterAddNode. BeforeAddNode handlers can change NodeLabel or
        /// NodePath, or set RemoveNode to skip the insertion.
        /// </summary>
        public class MelraniaEbenenSelector2EventArgs : EventArgs
        {
            public MelraniaEbenenSelector2EventArgs(BrowseResult browseResult, TreeNode treeNode, string nodeLabel,
                                               BrowseResultPath nodePath = null)
            {
                BrowseResult = browseResult;
                TreeNode     = treeNode;
                NodeLabel    = nodeLabel;
                // With no explicit path, the path is built from all parts of the browse result;
                // with a null result it stays null.
                if (nodePath == null)
                    nodePath = browseResult != null
                                   ? BrowseResugaltaTix.GetCombinedPath(browseResult,
                                                                        BrowseResugaltaTix.BrowseResultPathParts.All)
                                   : null;
                NodePath = nodePath;
            }

            public BrowseResult  BrowseResult { get; }
            public BrowseResultPath NodePath  { get; set; }
            public string  NodeLabel  { get; set; }
            public TreeNode TreeNode   { get; }
            public bool    RemoveNode { get; set; }
        }

        /// <summary>
        /// Snapshot of a leaf node's text and result, handed to LeafNodeSorter.
        /// </summary>
        public class LeafNodeInformation
        {
            public LeafNodeInformation(string text, BrowseResult browseResult)
            {
                Text         = text;
                BrowseResult = browseResult;
            }
            public string Text { get; }

            public BrowseResult BrowseResult { get; }
        }

        /// <summary>
        /// Snapshot of a folder node, handed to HierarchyNodeSorter; ProviderGeolevel is filled
        /// from the node's _HierarchyNodeData.ContentID.
        /// </summary>
        public class HierarchyNodeInformation
        {
            public HierarchyNodeInformation(string text, uint providerGeolevel)
            {
                Text              = text;
                ProviderGeolevel = providerGeolevel;
            }
            public string Text { get; }

            public uint ProviderGeolevel { get; }
        }

        private class StandNodeEntry
        {
            /// <summary>
            /// Needs a non-null result, because the constructor reads its stand field.
            /// </summary>
            public StandNodeEntry(BrowseResult browseResult)
            {
                BrowseResult = browseResult;
                Stand        = browseResult.stand;
            }
            public BrowseResult BrowseResult { get; }
            public string Stand { get; }
        }

        /// <summary>
        /// Receives two results judged duplicates and returns the one to remove; if it returns
        /// neither, CheckDuplicates keeps both nodes.
        /// </summary>
        public delegate BrowseResult ChooseRemovedBrowseResultHandler(BrowseResult br1, BrowseResult br2);
        
        /// <summary>
        /// When true, the next Fill asks for a one-second initial wait and then resets this to
        /// false, so only the first browse is delayed.
        /// </summary>
        [DefaultValue(true)]
        public bool WaitBeforeInitialBrowse { get; set; } = true;

        /// <summary>
        /// When true, each map's layers become child nodes of its map node.
        /// </summary>
        [DefaultValue(true)]
        public bool InsertLayers { get; set; } = true;

        /// <summary>
        /// Attached in the constructor and detached in Dispose.
        /// </summary>
        private DropTargetMonitor ddMon = new DropTargetMonitor();

        /// <summary>
        /// Orders sibling folders. When null, all folders compare equal, and GetHierarchyNode
        /// inserts each new folder at index 0 of its siblings.
        /// </summary>
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public Comparison<HierarchyNodeInformation> HierarchyNodeSorter { get; set; } = 
            new Comparison<HierarchyNodeInformation>(DefaultHierarchyNodeSorter.Instance.Compare);

        /// <summary>
        /// Orders sibling leaves. When null, leaves compare equal, and InsertNode appends each new
        /// leaf after its existing siblings.
        /// </summary>
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public Comparison<LeafNodeInformation> LeafNodeSorter { get; set; } =
            new Comparison<LeafNodeInformation>(DefaultLeafNodeSorter.Instance.Compare);

        /// <summary>
        /// Shared by every Fill and cancelled by CancelFill or on handle destruction. A cancelled
        /// source cannot be reset, so Fill creates a new one before the next browse.
        /// </summary>
        private CancellationTokenSource _CancellationTokenSource = new CancellationTokenSource();

        /// <summary>
        /// Passed into each BrowseArgs that Fill creates.
        /// </summary>
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public Func<IBrowseContext> BrowseContextFactory { get; set; } = () => new DefaultBrowseContext();

        public MapSelectionTree()
        {
            InitializeComponent();
            HandleDestroyed += MelraniaEbenenSelector2_HandleDestroyed;
            ShowNodeToolTips = true;
            ddMon.Attach(this);
            // The virtual CreateMapBrowseSource is called from this constructor, so a derived
            // override runs before the derived class's own constructor body.
            MapBrowseSource = CreateMapBrowseSource();
        }

        protected override void ScaleControl(System.Drawing.SizeF factor, BoundsSpecified specified)
        {
            // After base scaling, the same factor is passed to the one-argument ScaleControl.
            base.ScaleControl(factor, specified);
            this.ScaleControl(factor);
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            // The icons are rendered against BackColor, so they are rebuilt whenever it changes.
            FillImageList();
        }

        protected override void Dispose(bool disposing)
        {
            TraceHelper.TraceVerbose("MelraniaEbenenSelector2.Dispose");
            ddMon.Detach(this);
            if (disposing && components != null) { components.Dispose(); }
            // Event subscribers and references are dropped so this control does not keep handlers,
            // the service provider or the last browse args alive.
            BeforeAddNode  = null;
            AfterAddNode   = null;
            NodeInsert     = null;
            ServiceProvider = null;
            _CurrentBrowseArgs = null;
            base.Dispose(disposing);
        }

        public IServiceProvider ServiceProvider { get; set; }

        private IBrowseSource MapBrowseSource { get; }

        /// <summary>
        /// Called once from the constructor; override it to supply a different browse source.
        /// </summary>
        protected virtual IBrowseSource CreateMapBrowseSource()
        {
            var result = new DefaultBrowseSource();
            return result;
        }

        void MelraniaEbenenSelector2_HandleDestroyed(object sender, EventArgs e)
        {
            TraceHelper.TraceVerbose("MelraniaEbenenSelector2.HandleDestroyed");
            try
            {
                // A browse still running is cancelled once the window is gone; any exception from
                // Cancel is ignored.
                _CancellationTokenSource.Cancel();
            }
            catch
            {
            }
        }

        /// <summary>
        /// When true, map-type results are not inserted, labels use descriptionExt, and the default
        /// duplicate comparer is built with this flag.
        /// </summary>
        [DefaultValue(false)]
        public bool CompleteMapsOnly { get; set; }

        /// <summary>
        /// Applied to the map and to each layer of every entry; false skips the whole entry for a
        /// map and only that node for a layer.
        /// </summary>
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public Predicate<BrowseResult> BrowseResultFilter { get; set; }

        /// <summary>
        /// When null, CheckDuplicates builds a BrowseResultDuplicateComparer configured with
        /// CompleteMapsOnly.
        /// </summary>
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public IEqualityComparer<BrowseResult> BrowseResultDuplicateComparer { get; set; }

        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public ChooseRemovedBrowseResultHandler ChooseRemovedBrowseResult { get; set; }

        private static string GetImageKey(BrowseResultImageTypes bit, bool expanded)
        {
            // For example, an image type named X gives "X_clp" when collapsed and "X_exp" when
            // expanded.
            return $"{bit}{(expanded ? "_exp" : "_clp")}";
        }

        private static string GetCollapsedImageKey(string imageKey)
        {
            // Swaps the state suffix while keeping the image type; a null key stays null.
            return imageKey?.Replace("_exp", "_clp");
        }

        private static string GetExpandedImageKey(string imageKey)
        {
            return imageKey?.Replace("_clp", "_exp");
        }

        private  void InsertDefaultImages()
        {
            if (m_bInsertedDefaultImages) { return; }
            m_bInsertedDefaultImages = true;
            FillImageList();
        }

        private void FillImageList()
        {
            // Both variants of every image type are re-added under GetImageKey keys at the list's
            // current size, so existing node ImageKeys still resolve after a rebuild.
            imageList.Images.Clear();
            foreach (BrowseResultImageTypes bit in Enum.GetValues(typeof(BrowseResultImageTypes)))
            {
                var size = imageList.ImageSize.FromGDI();
                imageList.Images.Add(GetImageKey(bit, false), 
                                     BrowseResultImageList.GetImage(bit, false, size, BackColor.FromGDI()).ToGDI());
                imageList.Images.Add(GetImageKey(bit, true), 
                                     BrowseResultImageList.GetImage(bit, true, size, BackColor.FromGDI()).ToGDI());
            }
        }

        /// <summary>
        /// Browses all folders of the search path, using cached results.
        /// </summary>
        public void Fill()
        {
            Fill(null, false);
        }

        /// <summary>
        /// async void, so callers cannot await it; completion is signalled through BrowseFinish,
        /// and browse exceptions are reported instead of propagated.
        /// </summary>
        public async void Fill(string s, bool clearCache)
        {
            if (DesignMode) { return; }
            if (ServiceProvider == null)
            {
                TraceHelper.Assert(false, "ServiceProvider muss zwingend verfügbar sein.", false);
                return;
            }
            // Reading Handle forces the window handle to exist before nodes are added and the
            // timer starts.
            CreateControl();
            InsertDefaultImages();
            var handle = Handle;
            Nodes.Clear();
            Cursor = Cursors.AppStarting;
            // A null or empty folder browses every folder in SearchPath.Current; any other value
            // browses only that folder.
            var isDefaultFolder = string.IsNullOrEmpty(s);
            var folders = new List<string>();
            if (isDefaultFolder)
            {
                folders.AddRange(SearchPath.Current);
            }
            else
            {
                folders.Add(s);
            }

            // A source cancelled by an earlier CancelFill or handle destruction is replaced,
            // otherwise the new browse would start already cancelled.
            if (_CancellationTokenSource.IsCancellationRequested)
                _CancellationTokenSource = new CancellationTokenSource();
            var args = new BrowseArgs(BrowseContextFactory);
            args.CancellationToken = _CancellationTokenSource.Token;
            args.ServiceProvider   = ServiceProvider;
            args.IsDefaultFolder   = isDefaultFolder;
            args.Folders           = folders.ToArray();
            args.ClearCache        = clearCache;
            if (WaitBeforeInitialBrowse)
            {
                args.InitialWait = TimeSpan.FromSeconds(1);
                WaitBeforeInitialBrowse = false;
            }
            
            // The args are published before the timer starts, so each 500 ms tick finds the queue
            // to drain.
            _CurrentBrowseArgs = args;
            FireBrowseStart();
            browseResultTimer.Start();
            try
            {
                await MapBrowseSource.BrowseAsync(args);
                // Results queued after the last tick are drained here, before the timer stops.
                browseResultTimer_Tick(null, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                TraceHelper.TraceAndReportError(ex, true, true);
            }
            browseResultTimer.Stop();
            // Runs after both success and failure; with the args cleared, a tick that is still
            // pending stops the timer instead of polling.
            _CurrentBrowseArgs = null;
            FireBrowseFinish();
        }

        public void CancelFill()
        {
            // Does nothing when no browse is active; otherwise it cancels the token that Fill
            // passed to BrowseAsync.
            if (_CurrentBrowseArgs == null) return;
            try
            {
                _CancellationTokenSource.Cancel();
            }
            catch
            {
            }
        }

        public event EventHandler BrowseStart;
        public event EventHandler BrowseFinish;

        void browseResultTimer_Tick(object sender, EventArgs e)
        {
            // Without an active browse, the tick stops the timer and raises BrowseFinish instead
            // of polling.
            var args = _CurrentBrowseArgs;
            if (args == null)
            {
                browseResultTimer.Stop();
                FireBrowseFinish();
                return;
            }
            PollResultQueue(args, ProcessResult);
        }

        /// <summary>
        /// Drains every queued entry in one pass. An exception from the callback ends the pass and
        /// is reported, leaving later entries for the next poll.
        /// </summary>
        private void PollResultQueue(BrowseArgs args, Action<BrowseResultEntry> callback)
        {
            try
            {
                while (true)
                {
                    if(!args.ResultQueue.TryDequeue(out var entry)) break;
                    callback(entry);
                }
            }
            catch (Exception e)
            {
                TraceHelper.TraceAndReportError(e, true, true);
            }
        }

        void FireBrowseStart()
        {
            TraceHelper.TraceVerbose("MelraniaEbenenSelector2.FireBrowseStart");
            if (BrowseStart != null)
                BrowseStart(this, EventArgs.Empty);
        }

        void FireBrowseFinish()
        {
            TraceHelper.TraceVerbose("MelraniaEbenenSelector2.FireBrowseFinish");
            if (BrowseFinish != null)
                BrowseFinish(this, EventArgs.Empty);
            // Restores the cursor that Fill set to AppStarting.
            Cursor = Cursors.Default;
        }

        static NodeType GetNodeType(TreeNode tn)
        {
            if (tn.Tag is _HierarchyNodeData) return NodeType.Hierarchy;
            if (tn.Tag is BrowseResult) return NodeType.Leaf;
            // Any other Tag, including null, throws, so the sorting code and InsertNode's catch
            // depend on every node carrying one of the two types.
            throw new InvalidOperationException(@"Unbekannter Knoten-Typ");
        }

        /// <summary>
        /// Type decides first: a folder against a leaf gives a negative result. Only nodes of the
        /// same type reach the sorters.
        /// </summary>
        int CompareNode(TreeNode tn1, TreeNode tn2)
        {
            var nt1 = GetNodeType(tn1);
            var nt2 = GetNodeType(tn2);
            var compResult = nt1.CompareTo(nt2);
            if (compResult != 0) return compResult;
            if (nt1 == NodeType.Hierarchy)
                return _CompareHierarchyNode(tn1, tn2);
            return _CompareLeafNode(tn1, tn2);
        }

        int _CompareHierarchyNode(TreeNode tn1, TreeNode tn2)
        {
            if (HierarchyNodeSorter == null) return 0;
            var hier1 = (_HierarchyNodeData) tn1.Tag;
            var hier2 = (_HierarchyNodeData) tn2.Tag;
            if (hier1 == null && hier2 == null) return string.Compare(tn1.Text, tn2.Text);
            if (hier1 == null) return -1;
            if (hier2 == null) return +1;

            var h1 = new HierarchyNodeInformation(tn1.Text, hier1.ContentID);
            var h2 = new HierarchyNodeInformation(tn2.Text, hier2.ContentID);
            return HierarchyNodeSorter(h1, h2);
        }

        /// <summary>
        /// Wraps each node's text and result for LeafNodeSorter.
        /// </summary>
        int _CompareLeafNode(TreeNode tn1, TreeNode tn2)
        {
            if (LeafNodeSorter == null) return 0;
            var br1 = (BrowseResult) tn1.Tag;
            var br2 = (BrowseResult) tn2.Tag;

            var l1 = new LeafNodeInformation((string) tn1.Text, (BrowseResult) tn1.Tag);
            var l2 = new LeafNodeInformation((string) tn2.Text, (BrowseResult) tn2.Tag);
            return LeafNodeSorter(l1, l2);
        }

        /// <summary>
        /// Walks the path one segment at a time. It takes the first directory, derives the folder
        /// image type from its markers, strips the markers and translates the rest, then reuses the
        /// sibling with that text or creates one by sorted insert, and recurses on the remaining
        /// path. For a path with segments A then B it returns B under A. An empty segment returns
        /// parent, which is null at the root.
        /// </summary>
        TreeNode GetHierarchyNode(TreeNode parent, _HierarchyNodeData data, BrowseResultPath path)
        {
            var str = Helper.GetFirstDirectory(path, out var pathRemaining);
            var btntype = Helper.GetFolderNodeType(str);
            str = Helper.RemoveMarkers(str);
            str = LocalizedMapEntry.Instance.TranslateMapEntry(str, null, null);
            if (string.IsNullOrEmpty(str)) return parent;
            // A null parent means the tree's top-level collection.
            var tnc = parent?.Nodes ?? Nodes;
            foreach (TreeNode tn in tnc)
            {
                // Folders are matched by their displayed, translated text, using an ordinal,
                // case-sensitive comparison.
                if (tn.Text.Equals(str))
                {
                    if (!BrowseResultPath.IsNullOrEmpty(pathRemaining))
                        return GetHierarchyNode(tn, data, pathRemaining);
                    return tn;
                }
            }

            var nNew = new TreeNode(str);
            // Every folder newly created along one path shares the same data object.
            nNew.Tag          = data;
            nNew.ImageKey         = GetImageKey(btntype, false);
            nNew.SelectedImageKey = nNew.ImageKey;
            TraceHelper.Assert(imageList.Images.ContainsKey(nNew.ImageKey), false);
            // The new folder goes before the first sibling that compares greater than or equal to
            // it.
            int pos       = 0;
            for (pos = 0; pos < tnc.Count; pos++)
                if (CompareNode(tnc[pos], nNew) >= 0) break;
            tnc.Insert(pos, nNew);
            if (!BrowseResultPath.IsNullOrEmpty(pathRemaining))
                return GetHierarchyNode(nNew, data, pathRemaining);
            return nNew;
        }

        /// <summary>
        /// Only results flagged checkDuplicates are checked. Each other sibling result that the
        /// comparer calls equal is passed with the new one to the chooser, and the returned
        /// result's node is removed.
        /// </summary>
        void CheckDuplicates(TreeNodeCollection tnc, TreeNode tnNew)
        {
            var brNew = tnNew.Tag as BrowseResult;
            if (brNew == null) return;
            if (!brNew.checkDuplicates) return;
            var bec = BrowseResultDuplicateComparer ?? new BrowseResultDuplicateComparer(CompleteMapsOnly);
            var choose  = ChooseRemovedBrowseResult ?? DefaultChooseRemovedBrowseResult;
            for (int i = 0; i < tnc.Count; ++i)
            {
                var brOld = tnc[i].Tag as BrowseResult;
                if (brOld == null || tnc[i] == tnNew) continue;
                if (bec.Equals(brOld, brNew))
                {
                    var brRemove = choose(brOld, brNew);
                    if(brRemove == brNew) tnNew.Remove();
                    else if (brRemove == brOld) { tnc[i].Remove(); --i; }
                }
            }
        }

        /// <summary>
        /// Removes the result with fewer ebenenCount. For counts 5 and 3, br2 (3) is removed; on a
        /// tie br1 is removed, which CheckDuplicates passes as the existing node.
        /// </summary>
        static BrowseResult DefaultChooseRemovedBrowseResult(BrowseResult br1, BrowseResult br2)
        {
            if (br1.ebenenCount > br2.ebenenCount) return br2;
            return br1;
        }

        void InsertNode(TreeNode nParent, TreeNode tn)
        {
            try
            {
                var br = tn.Tag as BrowseResult;
                var i  = 0;
                // Map-type results are silently left out when only complete maps are wanted.
                if (br != null && br.type == BrowseResultType.Map && CompleteMapsOnly) return;
                var tnc = nParent?.Nodes ?? Nodes;
                // Stops only at a sibling that compares strictly greater, so equal nodes stay in
                // arrival order.
                for (i = 0; i < tnc.Count; ++i)
                {
                    var iCmp = CompareNode(tn, tnc[i]);
                    if (iCmp < 0) break;
                }
                tnc.Insert(i, tn);
                // NodeInsert fires after every successful insertion, for layer nodes as well.
                if (NodeInsert!=null) NodeInsert(this, EventArgs.Empty);
            }
            catch (Exception e)
            {
                // A failure, such as a Tag that GetNodeType rejects, is logged and the node is
                // appended unsorted.
                TraceHelper.TraceError(e, true);
                TraceHelper.Assert(false, "Ungültige Einträge vorhanden", false);
                nParent.Nodes.Add(tn);
            }
        }

        public event EventHandler<MelraniaEbenenSelector2EventArgs> BeforeAddNode;
        public event EventHandler<MelraniaEbenenSelector2EventArgs> AfterAddNode;
        public event EventHandler NodeInsert;

        void ProcessResult(BrowseResultEntry entry)
        {
            var map    = entry.Map;
            var layers = entry.Layers;
            // A filtered-out map drops the whole entry, including its layers.
            if (BrowseResultFilter != null && !BrowseResultFilter(map)) return;
            var  str = map.description;
            if (CompleteMapsOnly)
                str = map.descriptionExt;
            var tn = new TreeNode(str);
            tn.Tag             = map;
            tn.ToolTipText     = map.descriptionExt;
            var btMap = map.image;
            // Non-map results without an image get the Unknown icon; maps keep None.
            if (btMap == BrowseResultImageTypes.None && map.type != BrowseResultType.Map)
                btMap = BrowseResultImageTypes.Unknown;
            tn.ImageKey         = GetImageKey(btMap, false);
            tn.SelectedImageKey = tn.ImageKey;
            TraceHelper.Assert(imageList.Images.ContainsKey(tn.ImageKey), false);
            // The insert path comes from Helper.GetTreeViewInsertPath instead of the constructor's
            // default derivation.
            var args = new MelraniaEbenenSelector2EventArgs(map, tn, str, Helper.GetTreeViewInsertPath(map));
            BeforeAddNode?.Invoke(this, args);
            if (args.RemoveNode) return;
            // Only a label changed by a handler is translated; the original description is shown
            // as is.
            if (args.NodeLabel != tn.Text)
                tn.Text = LocalizedMapEntry.Instance.TranslateMapEntry(args.NodeLabel, null, null);
            
            var path = args.NodePath;

            // Layers are added to the detached map node first, so the whole subtree enters the
            // tree with the map's single insert.
            if (InsertLayers)
            {
                foreach (var bl in layers)
                {
                    if (BrowseResultFilter != null && !BrowseResultFilter(bl)) continue;
                    var  nameLayer = bl.description;
                    var tn1       = new TreeNode(nameLayer);
                    tn1.Tag             = bl;
                    tn1.ToolTipText     = bl.descriptionExt;
                    var iEbenenBi = bl.image;
                    tn1.ImageKey         = GetImageKey(iEbenenBi, false);
                    tn1.SelectedImageKey = tn1.ImageKey;
                    TraceHelper.Assert(imageList.Images.ContainsKey(tn1.ImageKey), false);
                    InsertNode(tn, tn1);
                }
            }


            // The new _HierarchyNodeData, with the map's contentId, is kept only by folders this
            // call creates.
            var tnParent = GetHierarchyNode(null, new _HierarchyNodeData(map.contentId), path);
            InsertNode(tnParent, tn);
            AfterAddNode?.Invoke(this, args);

            // Duplicates are checked among the siblings in the collection the map node was
            // inserted into.
            CheckDuplicates(tnParent == null ? Nodes : tnParent.Nodes, tn);
        }

        /// <summary>
        /// Rejects null or undescribed results. A result that cannot create a new map passes only
        /// when layers are inserted and not in complete-maps mode.
        /// </summary>
        private bool PreFilterBrowseResult(BrowseResult map)
        {
            if (map == null || string.IsNullOrEmpty(map.description)) return false;
            if (!map.canCreateNewMap)
            {
                if (!InsertLayers || CompleteMapsOnly) return false;
            }
            return true;
        }

        /// <summary>
        /// Creates the result's customFactory type with its parameterless constructor and gives it
        /// the connection string. It returns null for non-result nodes, results without a factory,
        /// or any failure, which is logged.
        /// </summary>
        public IPhysicalMapConnectionString GetFactory(TreeNode tn)
        {
            if (tn == null || !(tn.Tag is BrowseResult)) return null;
            try
            {
                BrowseResult br = (BrowseResult) tn.Tag;
                if (br.customFactory != null)
                {
                    var pc = (IPhysicalMapConnectionString) Activator.CreateInstance(br.customFactory);
                    pc.ConnectionString = br.connectionString;
                    return pc;
                }
                return null;
            }
            catch (Exception e)
            {
                TraceHelper.TraceError(e, true);
                return null;
            }
        }

        /// <summary>
        /// Folder nodes and a null node give null.
        /// </summary>
        public BrowseResult GetBrowseResult(TreeNode tn)
        {
            TraceHelper.Assert(tn?.Tag == null || tn.Tag is BrowseResult || tn.Tag is _HierarchyNodeData, false);
            return tn?.Tag as BrowseResult;
        }

        /// <summary>
        /// Returns zero or one connection string, taken from the selected node's result.
        /// </summary>
        public string[] GetSelectedEbenen()
        {
            var br = GetBrowseResult(SelectedNode);
            if (br == null) return new string[0];
            return new[] {br.connectionString};
        }

        /// <summary>
        /// The node keeps its image type and switches only its state suffix; the selected image
        /// follows so both stay identical.
        /// </summary>
        void MelraniaEbenenSelector2_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            if(e.Node == null) return;
            e.Node.ImageKey = GetCollapsedImageKey(e.Node.ImageKey);
            e.Node.SelectedImageKey = e.Node.ImageKey;
            TraceHelper.Assert(imageList.Images.ContainsKey(e.Node.ImageKey), false);
        }

        void MelraniaEbenenSelector2_AfterExpand(object sender, TreeViewEventArgs e)
        {
            if (e.Node == null) return;
            e.Node.ImageKey = GetExpandedImageKey(e.Node.ImageKey);
            e.Node.SelectedImageKey = e.Node.ImageKey;
            TraceHelper.Assert(imageList.Images.ContainsKey(e.Node.ImageKey), false);
        }
    }

    class NodeSortModes
    {

    }
}

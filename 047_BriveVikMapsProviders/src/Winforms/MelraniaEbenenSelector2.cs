/*
 * Fills a tree view with the maps and layers that the installed physical-map providers report,
 * grouped under one top-level node per content id and, when a result has a zeitstand, under a
 * child node for it. Fill starts the browse either on a background thread or on the calling
 * thread. Providers hand each result to pm_BrowseResult, which only enqueues it. A 500 ms WinForms
 * timer then drains the queue on the UI thread through ProcessResult, which filters, builds and
 * sorts the nodes. A running counter and two reset events coordinate start, cancel and finish
 * between the UI thread and the browse thread, while images are rendered by key against the
 * current back colour and cached in the control's image list.
 */
using BriveVik.Common.Controls.DragDrop;
using BriveVik.Common.Logging;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Winforms;
using BriveVik.Maps.Providers.Browsing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Collections.Concurrent;
using System.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Drawing;
using System.Windows.Forms;
using SizeF = System.Drawing.SizeF;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using Color = System.Drawing.Color;

namespace BriveVik.Maps.Providers.Winforms
{
    /// <summary>
    /// Group nodes carry a string tag (content id or zeitstand), while result nodes carry a
    /// BrowseResult tag. GetConnectionString, GetFactory, CheckDuplicates and InsertNode tell the
    /// two kinds apart by that tag type.
    /// </summary>
    public class MelraniaEbenenSelector2 : TreeView
    {
        /// <summary>
        /// These are the keys under which InsertDefaultImages stores the closed folder, open folder
        /// and layer-collection images. The expand and collapse handlers depend on the closed and
        /// open folder images sitting at image list positions 0 and 1.
        /// </summary>
        public static string ImageKeyFolderClosed = "FC";
        public static string ImageKeyFolderOpened = "FO";
        public static string ImageKeyLayerCollection = "LC";

        private System.ComponentModel.IContainer components;
        private ImageList imageList;
        private System.Windows.Forms.Timer browseResultTimer;
        private BriveVik.Common.Controls.HighDPI.TreeViewUIInputScaler treeViewUIInputScaler1;

        /// <summary>
        /// Attached to this control in the constructor and detached in Dispose.
        /// </summary>
        private DropTargetMonitor ddMon = new DropTargetMonitor();

        /// <summary>
        /// Signalled while no browse thread is running, so it starts set and the first Fill does
        /// not wait. Fill resets it just before starting a thread, and the thread sets it again in
        /// its finally block.
        /// </summary>
        private ManualResetEvent m_SignalFinish = new ManualResetEvent(true);
        /// <summary>
        /// Cancel request, checked before each provider browse and in pm_BrowseResult, but only in
        /// asynchronous mode. Fill and HandleDestroyed set it, and Fill resets it before starting a
        /// new browse.
        /// </summary>
        private ManualResetEvent m_SignalCancel = new ManualResetEvent(false);

        /// <summary>
        /// Makes only the first browse of this instance sleep one second before querying providers;
        /// the flag is cleared at that moment.
        /// </summary>
        private bool m_WaitASecond = true;
        private bool m_bCompleteMapsOnly = false;
        private bool m_InsertLayers = true;
        /// <summary>
        /// When set, ProcessResult keeps only results with the same content id that also report
        /// themselves compatible with this map.
        /// </summary>
        private IPhysicalMap m_forceCompatibilityTo = null;
        private bool m_bInsertedDefaultImages = false;
        /// <summary>
        /// Mode of the latest Fill; in synchronous mode the cancel event is not consulted.
        /// </summary>
        private bool m_Async = true;
        /// <summary>
        /// Number of browses started but not yet finished. FireBrowseStart raises it, the end of
        /// BrowseResultsThread lowers it, and the timer tick reads it. It is touched only through
        /// Interlocked because both the browse thread and the UI thread use it.
        /// </summary>
        private long m_Running = 0;
        /// <summary>
        /// Hands results from the browse thread to the UI thread: pm_BrowseResult enqueues and
        /// PollResultQueue dequeues.
        /// </summary>
        private ConcurrentQueue<BrowseResultEntry> _ResultQueue = new ConcurrentQueue<BrowseResultEntry>();

        /// <summary>
        /// Subscribes to the static BrowseResultChanged event, so every instance receives changes
        /// raised by any sender. The static event keeps the instance reachable until Dispose(true)
        /// removes the handler.
        /// </summary>
        public MelraniaEbenenSelector2()
        {
            InitializeComponent();

            HandleDestroyed += new EventHandler(MelraniaEbenenSelector2_HandleDestroyed);
            MelraniaEbenenSelector2.BrowseResultChanged += new BrowseResultChangedHandler(MelraniaEbenenSelector2_BrowseResultChanged);
            ShowNodeToolTips = true;
            ddMon.Attach(this);
        }

        /// <summary>
        /// Applies the base scaling first, then passes the factor to the single-argument
        /// ScaleControl overload.
        /// </summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            this.ScaleControl(factor);
        }

        

        /// <summary>
        /// Re-renders every image under its existing key with the new back colour. Keys are
        /// re-added in their old order, which keeps the closed and open folder images at positions
        /// 0 and 1 for the expand and collapse handlers. The imageList field and the ImageList
        /// property are the same list, assigned in InitializeComponent.
        /// </summary>
        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            var keys = imageList.Images.Keys.Cast<string>().ToArray();
            this.ImageList.Images.Clear();
            foreach (var key in keys)
            {
                this.ImageList.Images.Add(key, BrowseResultImageList.GetImage(key, imageList.ImageSize.FromGDI(), this.BackColor.FromGDI()).ToGDI());
            }
        }

        /// <summary>
        /// Detaches the drop monitor on every call and disposes the components container (image
        /// list, timer, input scaler). It leaves the static event only when disposing, then drops
        /// all handlers of the node events.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            ddMon.Detach(this);
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                MelraniaEbenenSelector2.BrowseResultChanged -= new BrowseResultChangedHandler(MelraniaEbenenSelector2_BrowseResultChanged);
            }
            this.BeforeAddNode = null;
            this.AfterAddNode = null;
            this.NodeInsert = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Asks a running browse thread to stop and waits at most 100 ms for it. The wait result is
        /// ignored, so the handle can go away while the thread is still ending.
        /// </summary>
        private void MelraniaEbenenSelector2_HandleDestroyed(object sender, EventArgs e)
        {
            m_SignalCancel.Set();
            m_SignalFinish.WaitOne(100);
        }

        #region BrowseResultChanged Event

        /// <summary>
        /// Static, so one raise reaches every live instance of the selector.
        /// </summary>
        public static event BrowseResultChangedHandler BrowseResultChanged;

        /// <summary>
        /// Raises the static event with the given change; does nothing when no instance is
        /// subscribed.
        /// </summary>
        public static void RaiseBrowseResultChanged(object sender, BrowseResultChanges changes, BrowseResult map, List<BrowseResult> layers)
        {
            if (BrowseResultChanged != null)
                BrowseResultChanged(sender, changes, map, layers);
        }

        /// <summary>
        /// An Add change goes through pm_BrowseResult and so lands in the queue, to be shown when
        /// the queue is next drained. A Delete change works on the tree directly: it finds the
        /// group node (GetHierarchyNode adds it if missing), steps into the zeitstand node when the
        /// map has one, and removes each child whose text equals the map's description.
        /// </summary>
        private void MelraniaEbenenSelector2_BrowseResultChanged(object sender, BrowseResultChanges changes, BrowseResult map, List<BrowseResult> layers)
        {
            if (changes == BrowseResultChanges.Add)
            {
                pm_BrowseResult(sender, map, layers);
            }
            else if (changes == BrowseResultChanges.Delete)
            {
                TreeNode tnParent = GetHierarchyNode(map.contentId, map.contentIdDescription);
                if (!string.IsNullOrEmpty(map.zeitstand))
                    tnParent = GetZeitstandNode(tnParent, map);
                // The children are copied into a list first so that removing nodes does not
                // disturb the loop over the collection.
                foreach (TreeNode tn in tnParent.Nodes.Cast<TreeNode>().ToList())
                    if (tn.Text.Equals(map.description))
                        tn.Remove();
            }
        }

        #endregion


        #region Properties
        /// <summary>
        /// When true, layer results are left out, duplicates are detected by file name instead of
        /// level and entity count, and result nodes show the extended description.
        /// </summary>
        public bool CompleteMapsOnly
        {
            get
            {
                return m_bCompleteMapsOnly;
            }
            set
            {
                m_bCompleteMapsOnly = value;
            }
        }

        public IPhysicalMap ForceCompatibilityTo
        {
            get
            {
                return m_forceCompatibilityTo;
            }
            set
            {
                m_forceCompatibilityTo = value;
            }
        }

        /// <summary>
        /// When false, the layers attached to a result are not added as child nodes, and results
        /// that cannot create a new map are dropped in pm_BrowseResult.
        /// </summary>
        public bool InsertLayers
        {
            get
            {
                return m_InsertLayers;
            }
            set
            {
                m_InsertLayers = value;
            }
        }
        #endregion Properties

        /// <summary>
        /// Runs once per instance, on the first Fill. It clears the image list and adds the closed
        /// folder, open folder and layer-collection images in that order, the last one twice, so
        /// the folder images take positions 0 and 1. Each image is first registered in
        /// BrowseResultImageList from the resources and then rendered at the list's size against
        /// the current back colour.
        /// </summary>
        private void InsertDefaultImages()
        {
            if (m_bInsertedDefaultImages)
                return;

            m_bInsertedDefaultImages = true;
            imageList.Images.Clear();

            BrowseResultImageList.AddImage(ImageKeyFolderClosed, BriveVik.Maps.Providers.Winforms.Properties.Resources.folder_close);
            BrowseResultImageList.AddImage(ImageKeyFolderOpened, BriveVik.Maps.Providers.Winforms.Properties.Resources.folder_open);
            BrowseResultImageList.AddImage(ImageKeyLayerCollection, BriveVik.Maps.Providers.Winforms.Properties.Resources.multiple_layers);

            var size = this.imageList.ImageSize.FromGDI();
            imageList.Images.Add(ImageKeyFolderClosed, BrowseResultImageList.GetImage(MelraniaEbenenSelector2.ImageKeyFolderClosed, size, this.BackColor.FromGDI()).ToGDI());
            imageList.Images.Add(ImageKeyFolderOpened, BrowseResultImageList.GetImage(MelraniaEbenenSelector2.ImageKeyFolderOpened, size, this.BackColor.FromGDI()).ToGDI());
            imageList.Images.Add(ImageKeyLayerCollection, BrowseResultImageList.GetImage(MelraniaEbenenSelector2.ImageKeyLayerCollection, size, this.BackColor.FromGDI()).ToGDI());
            imageList.Images.Add(ImageKeyLayerCollection, BrowseResultImageList.GetImage(MelraniaEbenenSelector2.ImageKeyLayerCollection, size, this.BackColor.FromGDI()).ToGDI());
        }

        #region Thread-Kram
        /// <summary>
        /// Clears the tree and browses folder s, or every search path when s is null or empty. In
        /// asynchronous mode it cancels a previous browse, waits up to five seconds for that
        /// thread, and starts a low-priority background thread with the caller's UI culture; the
        /// timer then fills the tree and raises BrowseFinish. In synchronous mode everything runs
        /// on the calling thread and BrowseFinish fires before Fill returns. Does nothing in design
        /// mode.
        /// </summary>
        public void Fill(string s, bool Async)
        {
            if (this.DesignMode)
                return;

            this.CreateControl(); // sicherstellen, daß wir das HWND haben, da wir beim Add-Item BeginInvoke benutzen
            InsertDefaultImages();
            var wh = Handle; // Sicherstellen, daß wir das HWND haben, da wir beim Add-Item BeginInvoke benutzen. Wir müssen einmal in den WinForms-Thread!
            this.m_Async = Async;

            this.Nodes.Clear();

            // The AppStarting cursor stays until FireBrowseFinish resets it.
            this.Cursor = Cursors.AppStarting;

            if (Async)
            {
                // The cancel event stays set only while waiting for the old thread, so the new
                // thread starts uncancelled.
                m_SignalCancel.Set();
                m_SignalFinish.WaitOne(5000);
                m_SignalCancel.Reset();

                // FireBrowseStart runs before the thread starts, so the counter is already raised
                // when the first tick reads it and BrowseFinish cannot fire early.
                FireBrowseStart();

                Thread bgt = new Thread(BrowseResultsThread);
                bgt.IsBackground = true;
                bgt.Priority = ThreadPriority.BelowNormal;
                bgt.Name = "BrowseResultThread";
                bgt.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
                // Reset right before Start, so a following Fill or HandleDestroyed waits for this
                // thread.
                m_SignalFinish.Reset();
                bgt.Start(s);
            }
            else
            {
                // Cleared for later asynchronous browses; the synchronous browse itself does not
                // look at it.
                m_SignalCancel.Reset();

                FireBrowseStart();
                try
                {
                    // In synchronous mode the results are queued as well. They are drained here,
                    // because the finally block stops the timer right after this call.
                    BrowseResultsThread(s);
                    PollResultQueue();
                }
                finally
                {
                    FireBrowseFinish();
                }
            }
        }

        #endregion Thread-Kram

        #region BrowseStart-Event

        public event EventHandler BrowseStart;

        #endregion BrowseStart-Event

        #region BrowseFinish-Event

        public event EventHandler BrowseFinish;

        /// <summary>
        /// Runs on the UI thread every 500 ms while a browse is active; together with the
        /// synchronous path of Fill, this is where nodes get created.
        /// </summary>
        private void browseResultTimer_Tick(object sender, EventArgs e)
        {
            // m_Running is raised by each FireBrowseStart and lowered when a browse thread ends,
            // after its last results are queued. It is read before the queue is drained, so
            // Finish fires only once nothing was running and all its results have been added.
            bool finished = Interlocked.Read(ref m_Running) == 0;
            PollResultQueue();
            if (finished)
                FireBrowseFinish();
        }

        /// <summary>
        /// Counts the browse as running and starts the drain timer before notifying listeners.
        /// </summary>
        private void FireBrowseStart()
        {
            Interlocked.Increment(ref m_Running);
            browseResultTimer.Start();
            if (BrowseStart != null)
                BrowseStart(this, EventArgs.Empty);
        }

        /// <summary>
        /// Stops the timer, so no further drains happen until the next FireBrowseStart, then
        /// notifies listeners and restores the default cursor.
        /// </summary>
        private void FireBrowseFinish()
        {
            browseResultTimer.Stop();
            if (BrowseFinish != null)
                BrowseFinish(this, EventArgs.Empty);

            this.Cursor = Cursors.Default;
        }

        #endregion BrowseFinish-Event

        #region BrowseResultsThread

        /// <summary>
        /// Thread body, also called directly by synchronous Fill. It builds the folder list, then
        /// creates each installed provider: file-based providers are browsed once per folder,
        /// others once with a null folder. An exception ends the whole loop and is reported; the
        /// finally block lowers the running counter and signals the finish event.
        /// </summary>
        private void BrowseResultsThread(object folderNameArg)
        {
            try
            {
                if (m_WaitASecond)
                {
                    m_WaitASecond = false;
                    Thread.Sleep(1000); // auf alte anmeldung warten
                }
                string folderName = (string)folderNameArg;
                var folderNames = new List<string>();

                // MapSearch > "" -> search every path
                if (string.IsNullOrEmpty(folderName))
                    foreach(var path in SearchPath.Current)
                        folderNames.Add(path);
                else
                    folderNames.Add(folderName);

                foreach (var providerItem in PhysicalMapFactory.GetInstalledProviders())
                {
                    // A null return skips the provider.
                    IPhysicalMap pm = PhysicalMapFactory.Create(null, providerItem.Name, true);
                    if (pm != null)
                    {
                        if (pm.IsFileBased())
                        {
                            foreach (var name in folderNames)
                                this._ThreadCollectResults(pm, name);
                        }
                        else
                            this._ThreadCollectResults(pm, null);
                    }
                }
            }
            catch (Exception ex)
            {
                TraceHelper.TraceAndReportError(ex);
            }
            finally
            {
                Interlocked.Decrement(ref m_Running);
                m_SignalFinish.Set();
            }
        }
        /// <summary>
        /// Optional source of the browse context used for each provider call; when it is null or
        /// returns null, a DefaultBrowseContext is used.
        /// </summary>
        public Func<IBrowseContext> BrowseContextFactory { get; set; }

        /// <summary>
        /// Browses one provider for one folder and blocks until the browse ends, returning at once
        /// if an asynchronous browse was cancelled. The context is wrapped in BeginUpdates and
        /// EndUpdates with pm_BrowseResult as its result handler, which is removed in finally
        /// before EndUpdates. Exceptions, including those from the awaited task, are reported, and
        /// the caller goes on with the next provider or folder.
        /// </summary>
        private void _ThreadCollectResults(IPhysicalMap pm, string folderName)
        {
            try
            {
                if (m_Async && m_SignalCancel.WaitOne(0))
                    return;

                if (pm == null)
                    return;

                // The provider reports its results through a map browser to the browse context.
                using (var browser = pm.GeoDataFormat.CreateMapBrowser(new MapBrowserCreationArgs(null)))
                using (var bc = this.BrowseContextFactory?.Invoke() ?? new DefaultBrowseContext())
                {
                    if (browser == null)
                        return;
                    bc.BeginUpdates();
                    bc.BrowseResultHandler = pm_BrowseResult;
                    try
                    {
                        // Wait blocks this thread, so providers are browsed one after another.
                        browser.BrowseAsync(folderName, bc).Wait();
                    }
                    finally
                    {
                        bc.BrowseResultHandler = null;
                        bc.EndUpdates();
                    }
                }
            }
            catch (Exception ex)
            {
                TraceHelper.TraceAndReportError(ex);
            }
        }

        /// <summary>
        /// Sort key for a group node's geolevel string; lower keys come first. Unlisted geolevels
        /// get 0, placing them between the negative keys and the keys of 990 and above. Example:
        /// "78" gives -5 and "80" gives -4, so the "78" group comes before "80", while "0" gives
        /// 990 and goes after unlisted ones.
        /// </summary>
        private int GetSortID(string geolevelHid)
        {
            switch (geolevelHid)
            {
                case GEOLEVEL_DEMO:
                    return 991;
                case GEOLEVEL_DISTMANEXPORT:
                    return -1;
                case GEOLEVEL_DMP:
                    return -2;
                case GEOLEVEL_REFX:
                    return -6;
                case GEOLEVEL_DIK:
                    return -3;
                case GEOLEVEL_SHP:
                    return -5;
                case GEOLEVEL_TAB:
                    return -4;
                case GEOLEVEL_PTV:
                    return 993;
                case GEOLEVEL_GEOTIFF:
                    return 992;
                case GEOLEVEL_OGC:
                    return 994;
                case GEOLEVEL_NAS:
                    return 995;
                case GEOLEVEL_SONSTIGE:
                    return 990;
            }
            return 0;
        }

        /// <summary>
        /// Orders group nodes by the sort key of their tag, then by text. Both nodes need a
        /// non-null tag, which GetHierarchyNode sets on every top-level node it creates.
        /// </summary>
        private int compareHierarchyNode(TreeNode tn1, TreeNode tn2)
        {
            string geolevel1 = tn1.Tag.ToString();
            string geolevel2 = tn2.Tag.ToString();
            string text1 = tn1.Text;
            string text2 = tn2.Text;
            if (geolevel1 == geolevel2 && text1 == text2)
                return 0;
            int rvInt = GetSortID(geolevel1).CompareTo(GetSortID(geolevel2));
            if (rvInt != 0)
                return rvInt;

            return text1.CompareTo(text2);
        }

        /// <summary>
        /// Compared with the content id string stored in a group node's tag.
        /// </summary>
        const string GEOLEVEL_DEMO      = "69";	// nur für eigene Zwecke (DemoDataProvider)
        const string GEOLEVEL_DISTMANEXPORT = "70";
        const string GEOLEVEL_DMP	    = "73";
        const string GEOLEVEL_REFX	    = "75";
        const string GEOLEVEL_DIK       = "76";
        const string GEOLEVEL_SHP	    = "78";
        const string GEOLEVEL_TAB	    = "80";
        const string GEOLEVEL_SONSTIGE  = "0";
        const string GEOLEVEL_PTV       = "82"; // PTVMapProvider
        const string GEOLEVEL_GEOTIFF   = "83";
        const string GEOLEVEL_OGC       = "98"; // OGC - WMS, WMTS, WFS
        const string GEOLEVEL_NAS       = "99"; // ALK-NAS

        private TreeNode GetHierarchyNode(uint n)
        {
         return GetHierarchyNode(n, null);
        }
        /// <summary>
        /// Returns the top-level node whose text matches the description, creating and inserting it
        /// when none exists. The description comes from the argument or, when that is null or
        /// empty, from Geolevels. Lookup is by text, so two content ids with the same description
        /// share one node. A new node is tagged with the content id as a string and placed so the
        /// top level stays sorted.
        /// </summary>
        private TreeNode GetHierarchyNode(uint n, string descr)
        {
            string geolevel = n.ToString();

            if(string.IsNullOrEmpty(descr))
                descr = Geolevels.Instance.GetHierarchyDescription(n);

            foreach (TreeNode tn in this.Nodes)
            {
                if (tn.Text.Equals(descr))
                    return tn;
            }
            
            TreeNode nNew = new TreeNode(descr);
            nNew.Tag = geolevel;
            nNew.ImageKey = nNew.SelectedImageKey = MelraniaEbenenSelector2.ImageKeyFolderClosed;

            int i;
            for (i = 0; i < this.Nodes.Count; i++)
            {
                var tn = this.Nodes[i];
                // Example: existing tags "75" and "99" have keys -6 and 995. A new "80" node (key
                // -4) compares as -1 against "75" and 1 against "99", so it is inserted at index
                // 1.
                if (compareHierarchyNode(tn, nNew) != -1)
                    break;
            }
            this.Nodes.Insert(i, nNew);
            return nNew;
        }

        /// <summary>
        /// Returns the child of tnBase that stands for the map's zeitstand, or tnBase itself when
        /// the map has none. Children are matched by tag, not by text. A new child gets the
        /// translated zeitstand as text and either the provider's zeitstand image or the closed
        /// folder image, and is inserted in alphabetical order.
        /// </summary>
        private TreeNode GetZeitstandNode(TreeNode tnBase, BrowseResult map)
        {
            if (map.zeitstand == null || map.zeitstand.Length == 0)
                return tnBase;

            foreach (TreeNode tn in tnBase.Nodes)
            {
                if (tn.Tag.Equals(map.zeitstand))
                    return tn;
            }

            string descr = LocalizedMapEntry.Instance.TranslateMapEntry(map.zeitstand, null, map.filename);

            TreeNode nNew = new TreeNode(descr);
            nNew.Tag = map.zeitstand;
            if (map.imageZeitstandCollapsed == null)
            {
                nNew.ImageIndex = nNew.SelectedImageIndex = 0;
                nNew.ImageKey = nNew.SelectedImageKey = MelraniaEbenenSelector2.ImageKeyFolderClosed;
            }
            else
            {
                nNew.ImageKey = nNew.SelectedImageKey = this.AddImageToList(map.imageZeitstandCollapsed, map.imageZeitstandExpanded, MelraniaEbenenSelector2.ImageKeyFolderClosed);
            }
            int i;
            for (i = 0; i < tnBase.Nodes.Count; i++)
            {
                var tn = tnBase.Nodes[i];
                // Stops at the first sibling whose text sorts at or after the new text, so the new
                // node goes before an equal one.
                if (String.Compare(tn.Text, nNew.Text) >= 0)
                    break;
            }
            tnBase.Nodes.Insert(i, nNew);
            return nNew;
        }

        /// <summary>
        /// Removes duplicates of a newly inserted result among its siblings when the result asks
        /// for it. A sibling is a duplicate when content id and content id description match and,
        /// without CompleteMapsOnly, level and entity count match too, or, with CompleteMapsOnly,
        /// the file name matches. The entry with fewer levels is removed, and on a tie the older
        /// sibling goes. Example: sibling ebenenCount 5 against new 3 removes the new node, while 4
        /// against 4 removes the sibling.
        /// </summary>
        private void CheckDuplicates(TreeNodeCollection tnc, TreeNode tnNew)
        {
            BrowseResult map = (BrowseResult)tnNew.Tag;

            // Kleinste Ebene löschen, wenn duplicates vorhanden
            if (!map.checkDuplicates)
                return;
            for (int i = 0; i < tnc.Count; i++)
            {
                if (tnc[i].Tag is BrowseResult)
                {
                    BrowseResult siblingMap = (BrowseResult)tnc[i].Tag;
                    if (tnc[i] == tnNew || siblingMap.contentId != map.contentId || !object.Equals(siblingMap.contentIdDescription, map.contentIdDescription))
                        continue;
                    if (CompleteMapsOnly == false && siblingMap.ebene != map.ebene)
                        continue;
                    if (CompleteMapsOnly == false && siblingMap.ebeneEntityCount != map.ebeneEntityCount)
                        continue;
                    if (CompleteMapsOnly == true && siblingMap.filename != map.filename)
                        continue;
                    if (siblingMap.ebenenCount > map.ebenenCount)
                        tnNew.Remove();
                    else
                    {
                        tnc[i].Remove();
                        // Steps back because the removal shifted the next sibling into this index.
                        i--;
                    }
                }
            }
        }

        /// <summary>
        /// Inserts tn under nParent at the position the sort mode gives, then raises NodeInsert.
        /// Layer results are skipped entirely with CompleteMapsOnly. The loop stops at the first
        /// sibling that should follow the new node; siblings without a BrowseResult tag never stop
        /// it. If anything throws, the error is traced and asserted, and the node is appended at
        /// the end instead.
        /// </summary>
        private void InsertNode(TreeNode nParent, TreeNode tn, NodeSortModes sm)
        {
            try
            {
                BrowseResult newMap = (BrowseResult)tn.Tag;
                int i = 0;
                if (newMap.type == BrowseResultType.Layer)
                {
                    if (m_bCompleteMapsOnly)
                        return;
                }
                for (i = 0; i < nParent.Nodes.Count; i++)
                {
                    if (nParent.Nodes[i].Tag is BrowseResult)
                    {
                        BrowseResult siblingMap = (BrowseResult)nParent.Nodes[i].Tag;
                        if (sm == NodeSortModes.SortByEbenenID)
                        {
                            if (siblingMap.ebene > newMap.ebene)
                                break; // zuerst die kleine Ebene, danach die Große
                            if (siblingMap.ebene >= newMap.ebene && siblingMap.ebeneEntityCount > newMap.ebeneEntityCount)
                                break;
                        }
                        else if (sm == NodeSortModes.SortByEntityCount)
                        {
                            // Example: sibling entity counts 10 and 50 with a new count of 30 stop
                            // at 50, so the new node goes to index 1; with equal counts, the
                            // larger level decides.
                            if (siblingMap.ebeneEntityCount > newMap.ebeneEntityCount)
                                break; // zuerst die Kleine Ebene, danach die Grosse
                            if (siblingMap.ebeneEntityCount >= newMap.ebeneEntityCount && siblingMap.ebene > newMap.ebene)
                                break;

                        }
                        else if (sm == NodeSortModes.SortByDescription)
                        {
                            if (String.Compare(siblingMap.description, newMap.description) > 0)
                                break;  // zuerst die kleine Ebene, danach die Grosse
                        }
                    }
                }
                nParent.Nodes.Insert(i, tn);
                if (NodeInsert != null)
                    NodeInsert(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError(ex, true);
                TraceHelper.Assert(false, "Ungültige Einträge vorhanden", false);
                nParent.Nodes.Add(tn); // lieber drin einfügen, als nicht.
            }
        }
        #endregion BrowseResultsThread

        #region Browse-Event
        /// <summary>
        /// Passed to BeforeAddNode and AfterAddNode; a BeforeAddNode handler can set RemoveNode to
        /// drop the result before it is inserted.
        /// </summary>
        public class MelraniaEbenenSelector2EventArgs : EventArgs
        {
            public BrowseResult BrowseResult;
            public TreeNode TreeNode;
            public bool RemoveNode;
            public MelraniaEbenenSelector2EventArgs() { }
        };

        /// <summary>
        /// Queued form of one result. The layer list is copied so later changes to the provider's
        /// list do not reach the queued entry; a null list stays null.
        /// </summary>
        class BrowseResultEntry
        {
            public BrowseResult map;
            public List<BrowseResult> layers;
            public BrowseResultEntry(BrowseResult map, List<BrowseResult> layers)
            {
                this.map = map;
                if (layers != null)
                    this.layers = new List<BrowseResult>(layers);
            }
        };

        /// <summary>
        /// BeforeAddNode fires before the node and its layers are inserted, and AfterAddNode fires
        /// after insertion but before duplicate removal. NodeInsert fires after each successful
        /// InsertNode; all three are raised on the thread that drains the queue.
        /// </summary>
        public event EventHandler<MelraniaEbenenSelector2EventArgs> BeforeAddNode;
        public event EventHandler<MelraniaEbenenSelector2EventArgs> AfterAddNode;
        public event EventHandler NodeInsert;

        #region Images

        /// <summary>
        /// Asks each installed provider that implements IBrowseResultImageProvider for a XAML
        /// definition of the key, stopping at the first non-null one. That definition is registered
        /// in BrowseResultImageList and rendered at the requested size against the back colour.
        /// Each created provider is disposed, and null is returned when no provider knows the key.
        /// </summary>
        System.Drawing.Image SearchImageInProviders(string imageKey, System.Drawing.Size imageSize)
        {
            string xamlImageDef = null;
            foreach (var item in PhysicalMapFactory.GetInstalledProviders())
            {
                using (IPhysicalMap pm = PhysicalMapFactory.Create(null, item.Name))
                {
                    if (!(pm is IBrowseResultImageProvider))
                        continue;
                    xamlImageDef = (pm as IBrowseResultImageProvider).GetBrowseResultXamlImageDef(imageKey, imageSize.FromGDI());
                    if (xamlImageDef != null)
                        break;
                }
            }
            if (xamlImageDef == null)
                return null;
            BrowseResultImageList.AddImage(imageKey, xamlImageDef);
            var renderedImage = BrowseResultImageList.GetImage(imageKey, imageSize.FromGDI(), this.BackColor.FromGDI());
            return renderedImage.ToGDI();
        }

        /// <summary>
        /// Renders the key from BrowseResultImageList against the back colour. When the result's
        /// size differs from the image list's size, it is fitted into that size, centred and
        /// keeping its aspect ratio; if that fails, the unscaled render is returned. Returns null
        /// for a null or empty key.
        /// </summary>
        System.Drawing.Image GetImageFromKey(string imageKey, System.Drawing.Size imageSize)
        {
            if (String.IsNullOrEmpty(imageKey))
                return null;
            try
            {
                var gdi = BrowseResultImageList.GetImage(imageKey, imageSize.FromGDI(), this.BackColor.FromGDI()).ToGDI();
                if (gdi.Size == this.imageList.ImageSize)
                    return gdi;
                return gdi.FromGDI().GetLargerIcon(imageList.ImageSize.FromGDI(), LargerIconFlags.MaintainAspectRatio | LargerIconFlags.CenterInRectangle, WinformsFactory.Default).ToGDI();
            }
            catch
            {
                return BrowseResultImageList.GetImage(imageKey, imageSize.FromGDI(), this.BackColor.FromGDI()).ToGDI();
            }
        }

        /// <summary>
        /// Makes sure the image for imageKeyCollapsed is in the image list and returns the key to
        /// use: the collapsed key when its image is present or could be loaded, otherwise
        /// imageKeyDefault. A null expanded key falls back to the collapsed one. Images are sought
        /// first in BrowseResultImageList, then in the providers; the expanded image is only loaded
        /// when the collapsed one was not already in the list.
        /// </summary>
        private string AddImageToList(string imageKeyCollapsed, string imageKeyExpanded, string imageKeyDefault)
        {
            string imageKey = imageKeyDefault;
            if (String.IsNullOrEmpty(imageKeyCollapsed))
                return imageKeyDefault;

            if (imageKeyExpanded == null)
                imageKeyExpanded = imageKeyCollapsed;
            if (imageKeyExpanded != null && imageKeyCollapsed != null)
            {
                if (this.imageList.Images.ContainsKey(imageKeyCollapsed))
                    imageKey = imageKeyCollapsed;
                else
                {
                    System.Drawing.Image im = null;
                    im = GetImageFromKey(imageKeyCollapsed, this.imageList.ImageSize);
                    if (im == null)
                        im = SearchImageInProviders(imageKeyCollapsed, this.imageList.ImageSize);
                    if (im != null)
                    {
                        imageList.Images.Add(imageKeyCollapsed, im);
                        imageKey = imageKeyCollapsed;
                    }
                    if (!this.imageList.Images.ContainsKey(imageKeyExpanded))
                    {
                        System.Drawing.Image imExp = null;
                        imExp = GetImageFromKey(imageKeyExpanded, this.imageList.ImageSize);
                        if (imExp == null)
                            imExp = SearchImageInProviders(imageKeyExpanded, this.imageList.ImageSize);
                        if (imExp != null)
                        {
                            imageList.Images.Add(imageKeyExpanded, imExp);
                        }
                    }
                }
            }
            return imageKey;
        }

        #endregion Images

        /// <summary>
        /// Drains every queued result on the calling thread with redraw switched off, so a batch
        /// appears at once, and switches redraw back on even if processing throws. An exception
        /// stops the batch and is reported, leaving the remaining entries for the next call.
        /// </summary>
        private void PollResultQueue()
        {
            BrowseResultEntry entry = null;
            try
            {
                BriveVik.Common.Controls.Containers.RedrawInterruption.SetRedraw(this, false);
                try
                {
                    while (_ResultQueue.TryDequeue(out entry))
                        ProcessResult(entry);
                }
                finally
                {
                    BriveVik.Common.Controls.Containers.RedrawInterruption.SetRedraw(this, true);
                }
            }
            catch (Exception ex)
            {
                TraceHelper.TraceAndReportError(ex);
            }
        }

        /// <summary>
        /// Turns one queued result into tree nodes. With ForceCompatibilityTo set, results with
        /// another content id are dropped, and the rest are dropped if their own provider reports
        /// them incompatible; if that check throws, the result is kept. The node shows the
        /// translated description and carries the BrowseResult as tag. Layers become children
        /// sorted by entity count, the node then goes under its group or zeitstand node, and
        /// duplicates are removed last.
        /// </summary>
        private void ProcessResult(BrowseResultEntry entry)
        {
            BrowseResult map = entry.map;
            List<BrowseResult> layers = entry.layers;
            if (this.ForceCompatibilityTo != null && map.contentId != this.ForceCompatibilityTo.ContentID)
                return;

            if (this.ForceCompatibilityTo != null)
            {
                try
                {
                    string rProviderName = PhysicalMapFactory.GetProvider(map.connectionString);
                    IPhysicalMap rPM = PhysicalMapFactory.Create(null, rProviderName);
                    if (rPM != null)
                    {
                        bool isCompat = true;
                        try
                        {
                            // For the compatibility check, ";Mode=Info" is appended to the
                            // connection string; the provider is disposed in every case.
                            rPM.Open(map.connectionString + ";Mode=Info");
                            isCompat = rPM.IsCompatibleTo(this.ForceCompatibilityTo);
                            if(!isCompat)
                                return;
                        }
                        finally
                        {
                            rPM.Dispose();
                        }
                    }
                }
                catch
                {
                }
            }
            string descr = map.description;
            if (CompleteMapsOnly)
                descr = map.descriptionExt;
            descr = LocalizedMapEntry.Instance.TranslateMapEntry(descr, null, map.filename);

            TreeNode tnNew = new TreeNode(descr);
            tnNew.Tag = map;
            tnNew.ToolTipText = map.descriptionExt;
            //Icons
            tnNew.ImageKey = this.AddImageToList(map.imageCollapsed, map.imageExpanded, MelraniaEbenenSelector2.ImageKeyLayerCollection);

            tnNew.SelectedImageKey = tnNew.ImageKey;

            MelraniaEbenenSelector2EventArgs e = new MelraniaEbenenSelector2EventArgs();
            e.BrowseResult = map;
            e.TreeNode = tnNew;
            if (BeforeAddNode != null)
                BeforeAddNode(this, e);
            // A BeforeAddNode handler set RemoveNode, so the result is dropped before any
            // insertion.
            if (e.RemoveNode)
                return;

            if (m_InsertLayers)
            {
                foreach (BrowseResult layer in layers)
                {
                    string layerDescr = LocalizedMapEntry.Instance.TranslateMapEntry(layer.description, null, layer.filename);
                    TreeNode tn = new TreeNode(layerDescr);
                    tn.Tag = layer;
                    tn.ToolTipText = layer.descriptionExt;
                    tn.ImageKey = this.AddImageToList(layer.imageCollapsed, layer.imageExpanded, "AREA");
                    tn.ImageKey = layer.imageCollapsed;
                    tn.SelectedImageKey = tn.ImageKey;
                    InsertNode(tnNew, tn, NodeSortModes.SortByEntityCount);
                }
            }

            // Nodes are sorted by description directly under the group, and by entity count under
            // a zeitstand node.
            TreeNode tnRoot = GetHierarchyNode(map.contentId, map.contentIdDescription);
            NodeSortModes sortMode = NodeSortModes.SortByDescription;
            if (!string.IsNullOrEmpty(map.zeitstand))
            {
                tnRoot = GetZeitstandNode(tnRoot, map);
                sortMode = NodeSortModes.SortByEntityCount;
            }
            InsertNode(tnRoot, tnNew, sortMode);

            if (AfterAddNode != null)
                AfterAddNode(this, e);
            CheckDuplicates(tnRoot.Nodes, tnNew);
        }

        /// <summary>
        /// Result handler given to each browse context and also called for Add changes. It touches
        /// only the concurrent queue, so it can run on the browse thread. Results are dropped when
        /// an asynchronous browse was cancelled or the description is empty. Results that cannot
        /// create a new map are kept only when layers are inserted and CompleteMapsOnly is off.
        /// </summary>
        public void pm_BrowseResult(object sender, BrowseResult map, List<BrowseResult> layers)
        {
            if (m_Async && m_SignalCancel.WaitOne(0))
                return;
            if (String.IsNullOrEmpty(map.description))
                return;
            if (!map.canCreateNewMap)
                if (!m_InsertLayers || m_bCompleteMapsOnly)
                    return;

            _ResultQueue.Enqueue(new BrowseResultEntry(map, layers));
        }
        private enum NodeSortModes
        {
            SortByDescription,
            SortByEbenenID,
            SortByEntityCount
        }

        #endregion Browse-Event

        /// <summary>
        /// Creates the connection-string factory named by the result's customFactory type through
        /// its parameterless constructor and hands it the connection string. Returns null for a
        /// null node, a group node, or no custom factory; it also returns null when creation or the
        /// cast fails, which is traced.
        /// </summary>
        public IPhysicalMapConnectionString GetFactory(TreeNode tn)
        {
            if (tn == null)
                return null;
            if (!(tn.Tag is BrowseResult))
                return null;
            try
            {
                BrowseResult map = (BrowseResult)tn.Tag;
                if (map.customFactory != null)
                {
                    IPhysicalMapConnectionString fac = (IPhysicalMapConnectionString)Activator.CreateInstance(map.customFactory);
                    fac.ConnectionString = map.connectionString;
                    return fac;
                }
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError(ex, true);
            }
            return null;
        }

        /// <summary>
        /// Connection string of a result node; null for a null node or a group node.
        /// </summary>
        public string GetConnectionString(TreeNode tn)
        {
            if (tn == null)
                return null;
            if (!(tn.Tag is BrowseResult))
                return null;
            try
            {
                BrowseResult map = (BrowseResult)tn.Tag;
                return map.connectionString;
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError(ex, true);
            }
            return null;
        }

        /// <summary>
        /// Returns the selected node's connection string as a one-element array, or an empty array
        /// when the selection has none.
        /// </summary>
        public string[] GetSelectedEbenen()
        {
            string cs = GetConnectionString(this.SelectedNode);
            if (cs == null)
                return new string[0];
            return new string[] { cs };
        }

        /// <summary>
        /// Swaps the open folder image back to the closed one. Only a node whose image key sits at
        /// position 1 of the image list changes, and it gets the key at position 0;
        /// InsertDefaultImages puts the open and closed folder images there. Nodes with provider
        /// images are left alone.
        /// </summary>
        private void MelraniaEbenenSelector2_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            if(e.Node == null)
                return;
            int index = this.imageList.Images.Keys.IndexOf(e.Node.ImageKey);
            if (index <= 0 || index > 1)
                return;
            var newKey = this.imageList.Images.Keys[index - 1];
            e.Node.ImageKey = newKey;
            e.Node.SelectedImageKey = newKey;
        }

        /// <summary>
        /// Counterpart of the collapse handler: only a node showing the image at position 0, the
        /// closed folder, gets the key at position 1, the open folder.
        /// </summary>
        private void MelraniaEbenenSelector2_AfterExpand(object sender, TreeViewEventArgs e)
        {
            if(e.Node == null)
                return;
            int index = this.imageList.Images.Keys.IndexOf(e.Node.ImageKey);
            if (index < 0 || index >= 1)
                return;
            var newKey = this.imageList.Images.Keys[index + 1];
            e.Node.ImageKey = newKey;
            e.Node.SelectedImageKey = newKey;
        }

        /// <summary>
        /// Creates the image list, the 500 ms drain timer and the high-DPI input scaler inside the
        /// components container, and applies resources. It then makes the image list the tree's
        /// ImageList and hooks up the expand and collapse handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MelraniaEbenenSelector2));
            this.imageList = new ImageList(this.components);
            this.browseResultTimer = new System.Windows.Forms.Timer(this.components);
            this.treeViewUIInputScaler1 = new BriveVik.Common.Controls.HighDPI.TreeViewUIInputScaler(this.components);
            this.SuspendLayout();
            this.imageList.ColorDepth = ColorDepth.Depth32Bit;
            resources.ApplyResources(this.imageList, "imageList");
            this.imageList.TransparentColor = Color.Transparent;
            this.browseResultTimer.Interval = 500;
            this.browseResultTimer.Tick += new EventHandler(this.browseResultTimer_Tick);
            this.treeViewUIInputScaler1.TreeView = this;
            resources.ApplyResources(this, "$this");
            this.ImageList = this.imageList;
            this.LineColor = Color.Black;
            this.AfterCollapse += new TreeViewEventHandler(this.MelraniaEbenenSelector2_AfterCollapse);
            this.AfterExpand += new TreeViewEventHandler(this.MelraniaEbenenSelector2_AfterExpand);
            this.ResumeLayout(false);
        }
    }
}

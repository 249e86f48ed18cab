/*
 * Extends a tile-based raster map layer so that rendered vector tiles can be kept as PNG files in
 * a folder for each instance, and features under the mouse become child components. During
 * painting, GetCachedBitmapDrawing first checks the view scale through VerifyBitmapCache, which
 * empties the bitmap folder and the image provider cache when the scale moves. It then decides for
 * each tile whether a cached bitmap is usable. CreateTile sends tile creation through an in-memory
 * cache. GetChildsAt turns hit-test results into EMVectorTileFeatureComponent children and reuses
 * existing ones by key. GarbageCollectChilds later removes the unselected children on disposal, on
 * loss of the selection target, on resource release, or once they outnumber a threshold.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.Common;
using BriveVik.Common.Help;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.IO;
using BriveVik.Common.Logging;
using BriveVik.Common.Winforms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Drawing.Winforms;
using BriveVik.Drawing;
using BriveVik.Drawing.Imaging;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Geometry;
using BriveVik.Maps.VectorTiles.Graphics;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model;
using BriveVik.OGRWrapper;
using BriveVik.Projection;
using BriveVik.WindowlessComponents;
using BriveVik.Maps.Providers.OgcApi.Tiles;
using BriveVik.Maps.Providers.OgcApi.Tiles.ImageSources;
using Newtonsoft.Json;
using BriveVik.WindowlessComponents.Events;
using BriveVik.Common.Xml;
using BriveVik.Easymap.Controls.WindowlessComponents.VectorTiles;
using BriveVik.WindowlessComponents.Special.Predefined.Raster;
using BriveVik.Maps.Providers;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using ImageCorners = BriveVik.Maps.Providers.OgcApi.Tiles.ImageCorners;

namespace BriveVik.Easymap.Controls.WindowlessComponents
{
    using Layer = BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model.Layer;
    /// <summary>
    /// class representing a raster map layer based upon tile services,
    /// including the rendering of vector tiles, which may be cached as bitmaps
    /// </summary>
    [LTHelp("Internet_Karten")]
    [System.ComponentModel.Editor(
        typeof(BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors.EMUserDefinedMercatorRasterLayerEditor),
        typeof(BriveVik.Common.Winforms.ComponentModel.WinformsPropertyPageEditor)
        )]
    [PreventSerializeChilds]
    public class EMUserDefinedMercatorRasterLayer : UserDefinedMercatorRasterLayer, Interfaces.IVisibilityGroup
    {
        /// <summary>
        /// Once GetChildsAt sees more children than this, it queues a deferred clean-up.
        /// </summary>
        private const int AutoGarbageCollectChildsThreshold = 1000;
        private string _bitmapCacheFolder;
        public const string DefaultVisibilityGroup = null;
        private string _GroupExclusive;
        private string _GroupUniform;

        /// <summary>
        /// Gives each layer instance its own subfolder below the bitmap cache root, so two layers
        /// never share or delete each other's cached tiles.
        /// </summary>
        private Guid _layerSessionGuid = Guid.NewGuid();
        /// <summary>
        /// Empty (0,0) at start, so the first VerifyBitmapCache call with any real scale counts as
        /// a change and resets the caches.
        /// </summary>
        private SizeF ScaleOfBitmapCache = SizeF.Empty;
        /// <summary>
        /// The false passed here is a constructor setting of MemoryTileCache whose meaning comes
        /// from that class.
        /// </summary>
        private MemoryTileCache _tileCache = new MemoryTileCache(false);
        
        /// <summary>
        /// constructor
        /// </summary>
        public EMUserDefinedMercatorRasterLayer()
        {
            // Lets hit-testing descend into the feature components that GetChildsAt adds.
            AllowProcessChilds = true; // this is a container object
        }

        /// <summary>
        /// gets called when the control that holds the component is disposed
        /// </summary>
        public override void Dispose()
        {
           // Children are collected before base disposal, while Control and Items are still
           // reachable; GarbageCollectChilds returns early once m_Disposed is set.
           GarbageCollectChilds();

            base.Dispose();
        }

        /// <summary>
        /// BeforeDrawContent fires before the base begins drawing content and AfterDrawContent
        /// after the base ends it, so handlers bracket all layer content.
        /// </summary>
        public event EventHandler<PaintArgs> BeforeDrawContent;
        public event EventHandler<PaintArgs> AfterDrawContent;

        protected override void internalBeginDrawContent(PaintArgs e)
        {
            if (BeforeDrawContent != null)
                BeforeDrawContent(this, e);
            base.internalBeginDrawContent(e);

        }

        protected override void internalEndDrawContent(PaintArgs e)
        {
            base.internalEndDrawContent(e);
            if (AfterDrawContent != null)
                AfterDrawContent(this, e);

        }
        /// <summary>
        /// gets called when the selection target is lost
        /// </summary>
        public override void OnLostSelectionTarget()
        {
            // Feature components built for hit-testing are dropped when the layer stops being the
            // selection target, except those currently selected.
            GarbageCollectChilds();

            base.OnLostSelectionTarget();
        }


        public event EventHandler PropertyPagesRequested;

        ///<summary>
        ///            raises the PropertyPagesRequested event
        ///        </summary>
        internal void RaisePropertyPagesRequested()
        {
            if (PropertyPagesRequested != null)
                PropertyPagesRequested(this, EventArgs.Empty);
        }

        private string BitmapCacheFolder
        {
            get
            {
                // The path is built lazily on first use: the FileCopyManager path, then
                // "RenderedVectorTiles", then this layer's session GUID.
                if (string.IsNullOrEmpty(_bitmapCacheFolder))
                {
                    var path = System.IO.Path.Combine(FileCopyManager.GetFCMPath(),
                        "RenderedVectorTiles");
                    path = System.IO.Path.Combine(path, _layerSessionGuid.ToString());
                    // The field is assigned before CreateDirectory reads the property again, so
                    // that inner read returns the stored path instead of rebuilding it.
                    _bitmapCacheFolder = path;
                    // Folder creation errors are swallowed; the path is still returned.
                    try
                    {
                        Directory.CreateDirectory(BitmapCacheFolder);
                    }
                    catch
                    {
                    }
                }
                return _bitmapCacheFolder;
            }
        }

        private string GetBitmapCacheFilename(string tileFilename)
        {
            // Returns null when bitmap caching is off, which CachedBitmapDrawing receives as the
            // filename.
            if (!UseBitmapCache)
                return null;
            // The name combines the hex hash of the tile filename with the style type filter, so
            // tiles rendered with different filters get different files, e.g.
            // "VT_1A2B3C_Foreground.png".
            var filename = "VT_" + tileFilename.GetHashCode().ToString("X") + "_" + this.StyleTypeFilter.ToString() + ".png";
            filename = System.IO.Path.Combine(BitmapCacheFolder, filename);
            return filename;
        }

        /// <summary>
        /// Static, so it turns bitmap caching on or off for every layer instance at once.
        /// </summary>
        public static bool UseBitmapCache { get; set; }


        private static SizeF GetScaleForBitmapCache(IGraphics g)
        {
            // M11 and M22 are the matrix's diagonal scale factors; rotation or shear terms are
            // ignored here.
            var m = g.Transform;
            return new SizeF(m.M11, m.M22);
        }

        private void VerifyBitmapCache(IGraphics g)
        {
            if (!UseBitmapCache)
                return;
            var newScale = GetScaleForBitmapCache(g);
            // A difference above 0.0001 in either axis, e.g. a zoom from 1.0 to 1.5, counts as a
            // new scale; the scale is stored first, then both the bitmap folder and the image
            // provider cache are cleared.
            if (Math.Abs(newScale.Width - ScaleOfBitmapCache.Width) > 0.0001
                || Math.Abs(newScale.Height - ScaleOfBitmapCache.Height) > 0.0001
                )
            {
                ScaleOfBitmapCache = newScale;
                InvalidateBitmapCache();
                ImageProvider?.ClearCache();
            }
        }

        /// <summary>
        /// Determines, if a vector tile should be cached as bitmap or should be drawn on
        /// buffers at canvas space. In other words: Determines, if we have the coordinates of
        /// the initial rectangle of the vector tile rect transformed to screen rect.
        /// </summary>
        /// <param name="drawAction"></param>
        /// <param name="imageCorners"></param>
        /// <param name="transform"></param>
        /// <returns></returns>
        private bool ShouldUseBitmapCache(
                DrawAction drawAction,
                ImageCorners imageCorners, Matrix transform)
        {

            // Bitmaps are used only for default drawing and never for extrusion or background
            // styles; in every other case tiles are drawn directly.
            if (!UseBitmapCache)
                return false;
            if (drawAction != DrawAction.Default)
                return false;
            if (StyleTypeFilter.HasFlag(BriveVik.Maps.Layout.Styles.StyleSet.StyleTypes.Extrusion))
                return false;
            if (StyleTypeFilter.HasFlag(BriveVik.Maps.Layout.Styles.StyleSet.StyleTypes.Background))
                return false;
            // The four tile corners are mapped to output space to test whether the tile still
            // appears as an axis-aligned rectangle.
            var pA = imageCorners.NorthWest.TransformPoint(transform);
            var pB = imageCorners.NorthEast.TransformPoint(transform);
            var pC = imageCorners.SouthWest.TransformPoint(transform);
            var pD = imageCorners.SouthEast.TransformPoint(transform);
            // Edges must stay within 5 units of horizontal or vertical; e.g. a rotated view with
            // NorthWest.Y 100 and NorthEast.Y 110 differs by 10, so the tile is drawn directly
            // instead of from a bitmap.
            if (Math.Abs(pA.Y - pB.Y) > 5)
                return false;
            if (Math.Abs(pC.Y - pD.Y) > 5)
                return false;
            if (Math.Abs(pA.X - pC.X) > 5)
                return false;
            if (Math.Abs(pB.X - pD.X) > 5)
                return false;
            return true;
        }

        /// <summary>
        /// invalidates cache for rendered vector tiles as bitmaps
        /// 
        /// Should be called:
        /// <ul>
        /// <li>on Zoom changed</li>
        /// <li>if mapping styles changed</li>
        /// </ul>
        /// </summary>
        public void InvalidateBitmapCache()
        {
            if (!UseBitmapCache)
                return;
            // Deletes the whole folder with its contents and recreates it empty; failures are
            // traced rather than thrown, so painting continues.
            try
            {
                if (Directory.Exists(BitmapCacheFolder))

                    Directory.Delete(BitmapCacheFolder, true);
                Directory.CreateDirectory(BitmapCacheFolder);
            }
            catch (Exception excptn)
            {
                excptn.TraceError(true);
            }
        }

        protected override CachedBitmapDrawing GetCachedBitmapDrawing(FileTileSource fis,
            PaintArgs paintArgs,
            ImageCorners imageCorners)
        {
            // The scale check runs before the filename is built, so a zoom change clears stale
            // bitmaps before this tile looks for its file.
            VerifyBitmapCache(paintArgs.Graphics);
            var r = new CachedBitmapDrawing(GetBitmapCacheFilename(fis.Filename), ImageFormat.Png);
            // The drawing object is created even when caching does not apply; EnableBitmapDrawing
            // alone decides whether the file is used.
            r.EnableBitmapDrawing = ShouldUseBitmapCache(paintArgs.DrawAction,
                    imageCorners, paintArgs.Graphics.Transform);
            return r;


        }

        protected override Maps.Providers.OgcApi.Tiles.VectorTiles.IVectorTile CreateTile(FileTileSource fis, PaintState paintState)
        {
            // Without a paint state the tile is built directly by the base and bypasses the memory
            // cache.
            if (paintState == null) 
                return base.CreateTile(fis, paintState);

            // The lambda is the factory the cache calls on a miss; it passes the same paintState
            // to the base CreateTile.
            var tleLyrs = _tileCache.GetVectorTileLayers(fis, paintState, _fis =>
            {
                var r = base.CreateTile(_fis, paintState);
                return r;
            });
            return tleLyrs;
        }

        /// <summary>
        /// A fresh Renderer with this layer's filter and generator decides whether the style is
        /// handled; nothing is kept between calls.
        /// </summary>
        internal bool HandleStyle(Layer style)
        {
            var renderer = new Renderer();
            renderer.StyleTypeFilter = StyleTypeFilter;
            renderer.StyleGenerator = StyleGenerator;
            return renderer.HandleStyle(style, true);
        }

        public static bool AllowWMSImport
        {
            get;
            set;
        }
        public static bool AllowWMTSImport
        {
            get;
            set;
        }

        public string GroupExclusive
        {
            get { return _GroupExclusive; }
            set
            {
                string oldVal = this._GroupExclusive;
                _GroupExclusive = value;
                if (_GroupExclusive != oldVal)
                    RaisePropertyChanged(ChangeCategory.PropertyChanged, "GroupExclusive", oldVal, _GroupExclusive);
            }
        }

        public string GroupUniform
        {
            get { return _GroupUniform; }
            set
            {
                string oldVal = this._GroupUniform;
                _GroupUniform = value;
                if (_GroupUniform != oldVal)
                    RaisePropertyChanged(ChangeCategory.PropertyChanged, "GroupUniform", oldVal, _GroupUniform);
            }
        }

        public override void ReadXml(System.Xml.XmlReader reader)
        {
            var h = new LTXmlReaderHelper(reader);
            TraceHelper.Assert(_GroupExclusive == null);
            _GroupExclusive = h.GetAttribute("GroupExclusive");
            TraceHelper.Assert(_GroupUniform == null);
            _GroupUniform = h.GetAttribute("GroupUniform");
            h.ReadElements(base.ReadXml);

        }
        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            var helper = new LTXmlWriterHelper(writer);
            helper.WriteAttributeString("GroupExclusive", _GroupExclusive);
            helper.WriteAttributeString("GroupUniform", _GroupUniform);
            helper.WriteBaseClass(base.WriteXml);


        }
        /// <summary>
        /// Bit flags that callers can combine to pick which property-page edits are allowed.
        /// </summary>
        public enum EditOptions : uint
        {
            AllowChangeProvider = 0x00000001,
            AllowChangeProviderSettings = 0x00000002,
            AllowChangeZoomRange = 0x00000004,
            AllowChangeOutputDetails = 0x00000008,
            StyleFile = 0x00000010,
            RasterTransparency = 0x00000020,
            /// <summary>
            /// All 32 bits set, so every flag, including any added later, tests as allowed.
            /// </summary>
            Default = uint.MaxValue
        }

        /// <summary>
        /// Virtual so derived layers can restrict editing; this class allows everything.
        /// </summary>
        public virtual EditOptions GetEditOptions()
        {
            return EditOptions.Default;
        }

        ///<summary>
        ///            attempts to release all non required internal resources
        ///        </summary>
        public override void CheckReleaseTemporaryObjects()
        {
            GarbageCollectChilds();
        }

        /// <summary>
        /// Pairs a feature component with a distance.
        /// </summary>
        private class _ChildAt
        {
            public EMVectorTileFeatureComponent WindowlessComponent { get; set; }
            public double Distance { get; set; }
        }

        #region auto garbage collection
        private void GarbageCollectChilds()
        {
            var h = Control;
            // Nothing is collected after disposal, without a host control, or without an item
            // list.
            if (this.m_Disposed || h == null || Items == null)
                return;

            var wh = h as IInteractiveWindowlessHost;
            var capturedComponent = wh == null ? null : (h as IInteractiveWindowlessHost).CapturedComponent;

            // When the host is interactive, the removal is wrapped in a named component action,
            // closed in the finally block.
            if (h is IInteractiveWindowlessHost)
                ((h as IInteractiveWindowlessHost)).BeginComponentAction("$GarbageCollectChilds");
            Items.BeginInit();
            try
            {
                // Selected components are kept, so a feature the user selected survives the
                // clean-up.
                HashSet<WindowlessComponent> selectedObjects = new HashSet<WindowlessComponent>(
                   h.SelectedObjects
                   );
                // Walks backwards so that RemoveAt(i) never shifts the indices still to be
                // visited; the item at the same index is removed from Items.
                for (int i = Childs.Count - 1; i >= 0; --i)
                {
                    var ee = Childs[i] as EMVectorTileFeatureComponent;
                    if (ee == null)
                        continue;
                    if (selectedObjects.Contains(ee))
                        continue;
                    ((WindowlessComponent)ee).PreventParentChanged += 1;
                    // Marked deleted and removed while PreventParentChanged is raised, and the
                    // counter is always restored even if RemoveAt throws.
                    ee.Deleted = true;
                    try
                    {
                        Items.RemoveAt(i);
                    }
                    finally
                    {
                        ((WindowlessComponent)ee).PreventParentChanged -= 1;
                    }
                    // Disposed only after removal, so the list never holds a disposed child.
                    ee.Dispose(); // release memory
                }
            }
            finally
            {
                // EndInit and EndComponentAction run even if a removal throws, keeping the Begin
                // and End calls paired.
                Items.EndInit();
                if (h is IInteractiveWindowlessHost)
                    ((h as IInteractiveWindowlessHost)).EndComponentAction();
            }

        }

        /// <summary>
        /// Only these five mouse messages are allowed to search the children; every other message
        /// type skips child hit-testing.
        /// </summary>
        private static bool HandleOnlyClickSelectMessage(MessageTypes messageType)
        {
            switch (messageType)
            {
                case MessageTypes.MouseDown:
                case MessageTypes.MouseMove:
                case MessageTypes.MouseUp:
                case MessageTypes.MouseWheel:
                case MessageTypes.MouseEnter:
                    return true;
            }
            return false;
        }

        protected override bool InternalShouldGetAtProcessChilds(GetAtEventArgs e)
        {
            if (!HandleOnlyClickSelectMessage(e.MessageType))
                return false;
            return base.InternalShouldGetAtProcessChilds(e);
        }

        public override List<WindowlessComponent> GetChildsAt(HitTestArgs args)
        {
            // Collection is queued through Deferrer instead of run here, since the Childs list is
            // read further down in this method.
            if (Childs.Count > AutoGarbageCollectChildsThreshold)
                Deferrer.EnqueueDeferredAction(GarbageCollectChilds);
            var ret = new List<WindowlessComponent>();
            // With a mask, a point outside it returns an empty list before any tile hit test.
            var mask = Mask?.Mask;
            if (mask!=null)
            {
                if (!mask.Contains(args.Point))
                    return ret;
            }

            var hitTest = GetTileFeaturesAt(args);
            if (hitTest == null)
                return ret;

            var fis = hitTest.TileSource;

            var layStyles = StyleGenerator.GetAllLayerStyles();

            List<_ChildAt> intersectingPolygons= new List<_ChildAt>();
            Dictionary<object, EMVectorTileFeatureComponent> existingVectTileObjList
                = new Dictionary<object, EMVectorTileFeatureComponent>();

            // Indexes current feature children by Key; with duplicate keys the first child wins.
            foreach (var x in Childs.OfType<EMVectorTileFeatureComponent>())
            {
                var o = x.Key;
                if (!existingVectTileObjList.ContainsKey(o))
                    existingVectTileObjList.Add(o, x);
            }

            foreach (var pickResult in hitTest.PickResults)
            {
                // Each pick result is matched to a layer style by ID; results with no style, no
                // sensitive area, or an area that does not contain the point are skipped.
                var ls = layStyles.Where(_style => _style.ID == pickResult.MatchedStyle).FirstOrDefault();
                if (ls == null)
                {
                    TraceHelper.Assert(false);
                    continue;
                }
                if (pickResult.SensitiveArea == null)
                    continue;
                if (!pickResult.SensitiveArea.Contains(args.Point))
                {
                    TraceHelper.Assert(false);
                    continue;
                }
                // The key is built from the tile filename, the feature and the matched style, the
                // same parts used to construct the new component.
                var k = EMVectorTileFeatureComponent.GetKey(fis.Filename, pickResult.Feature,
                    pickResult.MatchedStyle);
                var wa = new EMVectorTileFeatureComponent(hitTest.TileSource.Filename, pickResult.Feature,
                    pickResult.MatchedStyle,
                    pickResult.TileToOutputTransform, pickResult.SensitiveArea);
                TraceHelper.Assert(wa.Location != null);
                if (wa.AllowPick)
                {
                    // look if an EMVectorTileFeatureComponent with this ViewLayerID +fileName is already childed in.

                    EMVectorTileFeatureComponent wa2;

                    // If a child with this key already exists, the new component is disposed and
                    // the existing one is returned, so repeated hovers over one feature add no
                    // duplicates.
                    if (existingVectTileObjList.TryGetValue(k, out wa2))
                    {
                        wa.Dispose();
                        wa = wa2;
                    }
                    else
                    {
                        // The new child is added inside BeginInit/EndInit, with EndInit in a
                        // finally block so the init state is always closed.
                        BeginInit();
                        try
                        {
                            Childs.Add(wa);
                        }
                        finally
                        {
                            EndInit();
                        }

                    }

                    // Display types accumulate with OR, so a reused component gains the types of
                    // every style it was matched through.
                    if (ls != null)
                        wa.StyleTypes |= Layer.ToDisplayType(ls);
                    ret.Add(wa);
                }
            }
            return ret;
        }
    }
    #endregion
}

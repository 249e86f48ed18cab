using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using KERNELLib;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Dialogs;
using BriveVik.Common.Graphics;
using BriveVik.Common.Help;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Interfaces.ExternalResources;
using BriveVik.Common.IO;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Winforms;
using BriveVik.PTVConnector.Mapserver;
using BriveVik.PTVConnector.mapserver;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

using Brushes = BriveVik.Drawing.Brushes;
using Color = BriveVik.Drawing.Color;
using Font = BriveVik.Drawing.Font;
using GraphicsState = BriveVik.Drawing.Drawing2D.GraphicsState;
using Pen = BriveVik.Drawing.Pen;
using Point = BriveVik.Drawing.Point;
using PointF = BriveVik.Drawing.PointF;
using Rectangle = BriveVik.Drawing.Rectangle;
using RectangleF = BriveVik.Drawing.RectangleF;
using Size = BriveVik.Drawing.Size;
using SizeF = BriveVik.Drawing.SizeF;
using StringAlignment = BriveVik.Drawing.StringAlignment;
using StringFormat = BriveVik.Drawing.StringFormat;

using MapServerLayer = BriveVik.PTVConnector.mapserver.MapServerLayer;
using IImage = BriveVik.Drawing.IImage;
using AppHelper = BriveVik.Common.AppHelper;

namespace BriveVik.PTVConnector
{
    [DefaultResourceClass(typeof (PTVMapserverRasterLayer_Resources))]
    [LTHelp("PTV_Rasterkarte")]
    public class PTVMapserverRasterLayer : PTVBaseRasterLayer,
        IIconProvider,
        IExternalResourceDependent, IResetable
    {
        /// <summary>
        /// Signature of the static hook ReadXml calls with a map file path that does not exist; the
        /// returned path is tried instead.
        /// </summary>
        public delegate String ResolvePathFunc(String s);

        /// <summary>
        /// Host snapshot taken from the pool the first time UseHost claims the host. It is cleared
        /// whenever DataDictionary changes, so the next claim takes a snapshot for the new file.
        /// Reset and CanReset depend on it.
        /// </summary>
        private PTVControlHostBackup m_backup;
        /// <summary>
        /// Captured once per instance; it decides whether the constructor and ReadXml build or
        /// rebind child layers from the mapserver views.
        /// </summary>
        private bool bInsertVirtualLayers = PTVControlHost.IsMapserverInstalled;

        /// <summary>
        /// Static, so all instances share it: once a moved map file is located through the dialog,
        /// later layers that name the same original path are redirected without asking again.
        /// </summary>
        private static Dictionary<string, string> s_redirectedPaths = new Dictionary<string, string>();

        static PTVMapserverRasterLayer()
        {
            // Runs once, before any instance is created, so the property description provider
            // knows this type before the first layer is shown.
            LtPropertySpecTypeDescriptionProvider.Register(typeof(PTVMapserverRasterLayer));
        }

        public PTVMapserverRasterLayer()
        {
            Caption = PTVMapserverRasterLayer_Resources.StrassennetzPTVMapserver;
            // Upper limit only; the size actually requested from the server comes from
            // CalcBitmapExtends.
            MaxBitmapSize = new Size(100000, 100000);

            if (bInsertVirtualLayers)
            {
                InsertVirtualItems();
            }

            AddCommands();
        }

        /// <summary>
        /// Calculated derives the bitmap size from the paper size with factor 1.0 (see
        /// CalcServerBmpSizeAutomatic).
        /// </summary>
        private ServerBmpSizeCalculationModes m_serverBitmapCalculation = ServerBmpSizeCalculationModes.Calculated;

        /// <summary>
        /// Optional; while null, ReadXml skips this resolution step.
        /// </summary>
        public static ResolvePathFunc ResolvePathHandler = null;


        #region Provider

        protected override PTVRasterProvider CreateProvider()
        {
            PTVMapserverRasterProvider provider = new PTVMapserverRasterProvider(Factories.Instance);

            return provider;
        }

        public static BriveVik.Drawing.IImage Icon
        {
            get
            {
                // Renders the XAML resource to a 16x16 bitmap scaled by the automatic scale
                // factor; a new image is built on every access.
                return (new XamlImage(PTVConnector.Properties.Resources.Typ_PTVMapserver)).GetBitmap(System.SizeOps.Scale(new System.Drawing.Size(16, 16), ((ToolStrip)null).GetAutoScaleFactor()).FromGDI(), true);
            }
        }

        /// <summary>
        /// Gets the map provider.
        /// </summary>
        /// <value>The map provider.</value>
        internal protected PTVMapserverRasterProvider PTVMapserverRasterProvider
        {
            get
            {
                // Every read of this property also claims the host, so any getter that reads
                // through it can make this layer the host's owner and re-sync its children.
                PTVMapserverRasterProvider v = ImageProvider as PTVMapserverRasterProvider;

                UseHost();

                return v;
            }
        }

        /// <summary>
        /// Returns early when there is no provider or host, or when this layer already owns the
        /// host. Ownership is set before AssignVirtualItems because that method reads the provider
        /// through the property, which calls UseHost again; with the owner already set, that inner
        /// call returns at once instead of recursing.
        /// </summary>
        internal void UseHost()
        {
            PTVMapserverRasterProvider provider = ImageProvider as PTVMapserverRasterProvider;
            if (provider == null || provider.MapHost == null)
            {
                return;
            }

            if (provider.MapHost.CurrentOwner == this)
            {
                return;
            }

            if (m_backup == null)
            {
                // Taken only on the first claim after construction or after a DataDictionary
                // change, keyed by the current map file.
                m_backup = PTVControlHostPool.GetBackup(provider.DataDictionary);
            }

            provider.MapHost.CurrentOwner = this;
            AssignVirtualItems();

            provider.MapHost.ForceGetDummyImage();
        }

        /// <summary>
        /// Gives up ownership only if this layer holds it; the null-conditional chain covers a
        /// missing provider or host. Afterwards the next UseHost by any layer, this one included,
        /// re-syncs its settings.
        /// </summary>
        internal void InvalidateHost()
        {
            PTVMapserverRasterProvider provider = ImageProvider as PTVMapserverRasterProvider;
            if (provider?.MapHost?.CurrentOwner != this)
            {
                return;
            }

            provider.MapHost.CurrentOwner = null;
        }

        #endregion

        /// <summary>
        /// Gets a value indicating whether [allow reorder childs].
        /// </summary>
        /// <value><c>true</c> if [allow reorder childs]; otherwise, <c>false</c>.</value>
        public override bool AllowReorderChilds
        {
            get
            {
                // Children are tied to mapserver views and are matched to them by view rather than
                // by position, so reordering is not offered.
                return false;
            }
        }

        [CategoryRes("Allgemein")]
        [LTPropertyRes("Karte")]
        [Editor(typeof(MapIniFileEditor), typeof(LTTypeEditor))]
        public String DataDictionary
        {
            get
            {
                return PTVMapserverRasterProvider.DataDictionary;
            }

            set
            {
                // Assigning the same path does nothing, which keeps the children and the backup
                // intact.
                if (PTVMapserverRasterProvider.DataDictionary == value)
                {
                    return;
                }
                m_backup = null;

                // Raised with the old value before the provider is changed.
                RaisePropertyChanged("DataDictionary", PTVMapserverRasterProvider.DataDictionary, value);

                PTVMapserverRasterProvider.DataDictionary = value;

                // Without an installed mapserver the path is only stored; children are neither
                // built nor rebound.
                if (!PTVControlHost.IsMapserverInstalled)
                {
                    return;
                }

                // A layer without children gets them built from the views; otherwise existing
                // children are rebound and those without a matching view are dropped.
                if (Childs.Count == 0)
                {
                    InsertVirtualItems();
                }
                else
                {
                    AssignVirtualItems();
                }

                Invalidate();
            }
        }

        public String Description
        {
            get
            {
                StringBuilder s = new StringBuilder(1024);

                // Reads VisibleName from section MapModel of the map's ini file into a
                // 1024-character buffer. The Win32 call returns the number of characters copied,
                // so a missing key yields the localized default text, and the result is "" only
                // when nothing was copied.
                if (GetPrivateProfileString("MapModel", "VisibleName", PTVMapserverRasterLayer_Resources.StrassenkarteUnbekannt, s, 1024, DataDictionary) > 0)
                {
                    return s.ToString();
                }

                return "";
            }

        }

        [CategoryRes("Qualitaet")]
        [LTPropertyRes("Druck")]
        [TypeConverter(typeof (ImageProcessingOptionsTypeConverter))]
        public ImageProcessingOptions PrintImageProcessingOptions
        {
            get
            {
                return PTVMapserverRasterProvider.PrintImageProcessingOptions;
            }

            set
            {
                // The old value is read before assigning so that Invalidate runs only on a real
                // change; the same pattern is used for the screen options.
                ImageProcessingOptions prev = PrintImageProcessingOptions;
                PTVMapserverRasterProvider.PrintImageProcessingOptions = value;

                if (prev != value)
                {
                    Invalidate();
                }
            }
        }

        [CategoryRes("Qualitaet")]
        [LTPropertyRes("Bildschirm")]
        [TypeConverter(typeof (ScreenImageProcessingOptionsTypeConverter))]
        public ScreenImageProcessingOptions ScreenImageProcessingOptions
        {
            get
            {
                return PTVMapserverRasterProvider.ScreenImageProcessingOptions;
            }

            set
            {
                ScreenImageProcessingOptions prev = ScreenImageProcessingOptions;
                PTVMapserverRasterProvider.ScreenImageProcessingOptions = value;

                if (prev != value)
                {
                    Invalidate();
                }
            }
        }

        #region XmlMapping

        /// <summary>
        /// All settings are written as attributes and the base content afterwards; ReadXml reads
        /// the attributes before the base elements. The stored detail level is the first child
        /// layer's level.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);

            helper.WriteAttributeString("DataDictionary", DataDictionary);
            helper.WriteAttributeString("RelativeDetailLevel", RelativeDetailLevel);
            helper.WriteEnumValue<ImageProcessingOptions>("PrintImageProcessingOptions", PrintImageProcessingOptions);
            helper.WriteEnumValue<ScreenImageProcessingOptions>("ScreenImageProcessingOptions", ScreenImageProcessingOptions);
            helper.WriteEnumValue<ServerBmpSizeCalculationModes>("ServerBmpSizeCalculation", ServerBmpSizeCalculation);
            helper.WriteBaseClass(base.WriteXml);
        }

        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

            // The current value is the default when the attribute is absent; a relative path is
            // resolved against the document location when a RelativePath service is available.
            String strIni = helper.GetAttribute("DataDictionary", DataDictionary);
            RelativePath rpath = helper.GetService(typeof(RelativePath)) as RelativePath;
            if (rpath != null)
            {
                strIni = rpath.ResolveFilename(strIni);
            }

            int lRelativeDetailLevel = helper.GetAttribute("RelativeDetailLevel", RelativeDetailLevel);

            ImageProcessingOptions pio = helper.GetEnumValue<ImageProcessingOptions>("PrintImageProcessingOptions", PrintImageProcessingOptions);
            ScreenImageProcessingOptions sio = helper.GetEnumValue<ScreenImageProcessingOptions>("ScreenImageProcessingOptions", ScreenImageProcessingOptions);
            ServerBmpSizeCalculationModes serverBmpMode = helper.GetEnumValue<ServerBmpSizeCalculationModes>("ServerBmpSizeCalculation", ServerBmpSizeCalculation);

            // Base elements are read before DataDictionary is set; if they restore child layers,
            // the setter sees existing children and rebinds them instead of building new ones.
            helper.ReadElements(base.ReadXml);

            XmlStatus.SetStatus(reader, $"Lese {Caption}");

            // Each resolution stage runs only while the file still does not exist: first the
            // shared redirect cache, then the hook, then the search dialog.
            if (!File.Exists(strIni))
            {
                if (s_redirectedPaths.ContainsKey(strIni))
                {
                    strIni = s_redirectedPaths[strIni];
                }
            }

            if (!File.Exists(strIni) && ResolvePathHandler != null)
            {
                strIni = ResolvePathHandler(strIni);
            }

            // The search dialog is offered only when the mapserver is installed; a path found
            // there is cached under the original name for later layers.
            if (!File.Exists(strIni) && PTVControlHost.IsMapserverInstalled)
            {
                string orgname = strIni;
                // Assume the file is moved
                if (FindFile(ref strIni))
                {
                    s_redirectedPaths[orgname] = strIni;
                }

            }

            try
            {
                DataDictionary = strIni;
            }
            catch (ArgumentException)
            {
                // Only ArgumentException from the setter is turned into a message naming this
                // layer's caption; other exceptions propagate unchanged.
                throw new Exception(String.Format(PTVMapserverRasterLayer_Resources.Fmt_DieKartengrundlageFuer0KonnteNichtGefundenWerden, Caption));
            }

            // Set after DataDictionary because the setter may rebuild the children and this setter
            // writes to the children present at that moment.
            RelativeDetailLevel = lRelativeDetailLevel;

            PrintImageProcessingOptions = pio;
            ScreenImageProcessingOptions = sio;
            ServerBmpSizeCalculation = serverBmpMode;

            if (bInsertVirtualLayers)
            {
                // Final rebind after all properties are set, so the mapserver receives the
                // children's restored settings.
                AssignVirtualItems();
            }
        }

        #endregion

        /// <summary>
        /// Opens a search dialog for an .ini map file with the same file name as the missing one.
        /// On success the new path replaces filename; otherwise filename is left unchanged and
        /// false is returned.
        /// </summary>
        private bool FindFile(ref string filename)
        {
            FindFileInfo fi = new FindFileInfo();
            fi.OldFilename = filename;
            fi.DefaultExtension = ".ini";
            fi.FileTypeDescription = PTVMapserverRasterLayer_Resources.Strassenkarte;
            fi.Filter = PTVMapserverRasterLayer_Resources.Strassenkarte_Filter;
            fi.Owner = AppHelper.ApplicationMainWnd.MainWnd.ToIWindow();
            fi.Sender = AppHelper.ApplicationMainWnd.MainWnd;
            fi.SameFileOnly = true;
            fi.Title = PTVMapserverRasterLayer_Resources.Strassenkarte;

            bool bFound = FileSearch.ShowFindFile(fi);

            if (bFound)
            {
                filename = fi.NewFilename;
            }

            return bFound;
        }

        public override bool Deleted
        {
            get
            {
                return base.Deleted;
            }
            set
            {
                base.Deleted = value;
            }
        }

        /// <summary>
        /// Erstellt den Baum der virtuellen Komponenten.
        /// </summary>
        private void InsertVirtualItems()
        {
            // Children are replaced completely. Special views, views without a specific layer type
            // and layers captioned Routing are skipped; each kept layer first takes its settings
            // from the mapserver, is initialized, and is then added at this layer's location.
            Childs.Clear();
            foreach (ILayerView view in MapServerLayer.GetViews(PTVMapserverRasterProvider.MapControl))
            {
                if (MapServerLayer.IsSpecialLayer(view))
                {
                    continue;
                }

                MapServerLayer layer = MapServerLayer.CreateSpecificLayer(view, PTVMapserverRasterProvider.MapControl);

                if (layer == null || layer.Caption == "Routing")
                {
                    continue;
                }

                layer.SyncFromMapserver();

                layer.AfterInitNewLayer();

                AddChild(layer, Location);
            }

        }

        private void AssignVirtualItems()
        {
            // Fetched once before the loop, so each child is matched against the same set of
            // views.
            ILayerView[] allViews = MapServerLayer.GetViews(PTVMapserverRasterProvider.MapControl);

            // Jetzt wird die MapserverLayer-Liste daraufhin geprueft, ob
            // jeder Eintrag im Kartendokument existiert
            // Wenn nicht, wird er entfernt, wenn es bei den Indizes ok ist, wird er
            // konfiguriert.

            // Achtung: die Liste muss rueckwaerts durchlaufen werden, weil beim Loeschen
            // Eintraege automatisch verschoben werden.
            for (int iChild = Childs.Count - 1; iChild >= 0; iChild--)
            {
                MapServerLayer layer = Childs[iChild] as MapServerLayer;
                // Children that are not MapServerLayer are never removed or changed here.
                if (layer == null)
                {
                    continue;
                }

                bool bFoundView = false;
                foreach (ILayerView view in allViews)
                {
                    if (layer.EqualsLayerView(view))
                    {
                        // A matching child is bound to the current map control and view and then
                        // pushes its own settings to the mapserver, the opposite direction of
                        // InsertVirtualItems.
                        layer.MapControl = PTVMapserverRasterProvider.MapControl;
                        layer.LayerView = view;
                        layer.SyncToMapserver();
                        bFoundView = true;
                        break;
                    }
                }

                if (!bFoundView)
                {
                    Childs.Remove(layer);
                }
            }
        }

        #region Error handling

        protected override IEnumerable<ErrorStateItem> InternalGetErrors()
        {
            // Runs lazily: the missing-mapserver error comes first, followed by every error of the
            // base class.
            if (!PTVControlHost.IsMapserverInstalled)
            {
                yield return  new ErrorStateItem(this, ErrorSeverity.Error, PTVBaseRasterLayer_Resources.ErrMapserverNotInstalled,null);
            }

            foreach (var item in base.InternalGetErrors())
            {
                yield return item;
            }
        }


        #endregion

        #region IIconProvider Members

        public IImage GetIcon(IconProviderArgs args)
        {
            // The icon is resized to the requested size, greyed when disabled and given a shadow.
            return Icon.GetLargerIcon(args.Size, LargerIconFlags.Resize | LargerIconFlags.GreyscaleIfNotEnabled | LargerIconFlags.ApplyShadow,
                                                 args.DrawingFactory);
        }

        #endregion

        private String CopyrightString
        {
            get
            {
                if (PTVMapserverRasterProvider == null || PTVMapserverRasterProvider.MapHost == null)
                {
                    return String.Empty;
                }

                return PTVMapserverRasterProvider.MapHost.CopyrightString;
            }
        }

        /// <summary>
        /// The bounds are mapped to device space with the current transform, then the transform and
        /// clip are reset, so the text is placed in device pixels at the bottom-right, inset by 1%
        /// of the width and height. Example: visible bounds 800x600 at the origin give an anchor at
        /// (792, 594), where the text ends because of far/far alignment.
        /// </summary>
        private static void WriteCopyright(IGraphics g, ParallelogramF bounds, String copyrightString)
        {
            StringFormat fmt = (StringFormat) ((ICloneable) StringFormat.GenericTypographic).Clone();
            fmt.Alignment = StringAlignment.Far;
            fmt.LineAlignment = StringAlignment.Far;

            RectangleF visibleBounds = bounds.Transform(g.Transform).Bounds;

            Font copyrFont = new Font("Arial", 6);

            GraphicsState state = g.Save();
            g.ResetTransform();
            g.SmoothingMode = Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.ResetClip();

            try
            {
                // Outline width is 0.4 times the font size, 2.4 for the size 6 font; widening the
                // path with it gives the white halo behind the text.
                Pen outline = new Pen(Color.Black, copyrFont.Size * 0.4f);
                outline.LineJoin = Drawing.Drawing2D.LineJoin.Round;
                IGraphicsPath path = g.DrawingFactory.CreateGraphicsPath();

                path.AddString(copyrightString, copyrFont.FontFamily, (int)copyrFont.Style,
                               copyrFont.Height, new PointF(visibleBounds.Right - visibleBounds.Width/100,
                                                            visibleBounds.Bottom - visibleBounds.Height/100), fmt);
                // The clone is taken before Widen so that the black fill uses the plain glyph
                // outline on top of the widened white one.
                IGraphicsPath workpath = (IGraphicsPath) ((ICloneable) path).Clone();

                path.Widen(outline);
                g.FillPath(Brushes.White, path);

                g.FillPath(Brushes.Black, workpath);
            }
            catch (Exception)
            {
                ;
            }
            finally
            {
                g.Restore(state);
            }
        }

        #region IBasicDrawing Members

        protected override void internalEndDrawContent(PaintArgs e)
        {
            RectangleF viewport = Viewport.Bounds;
            RectangleF clip = e.ScaledPhysicalBounds;

            // An empty clip means no clipping, so the whole viewport is used.
            if (!clip.IsEmpty)
            {
                viewport.Intersect(clip);
            }

            // Painted before the base end-draw step.
            WriteCopyright(e.Graphics, new ParallelogramF(viewport), CopyrightString);

            base.internalEndDrawContent(e);

        }

        protected override void internalDrawContent(PaintArgs e)
        {
            // Skips the server request when no view is visible.
            if (!SomeLayerVisible)
            {
                return;
            }

            SetBkColor();
            // Claims the host so the base drawing renders with this layer's view settings.
            UseHost();

            base.internalDrawContent(e);
        }
        #endregion

        private void SetBkColor()
        {
            if (PTVMapserverRasterProvider == null)
            {
                return;
            }

            // Only reads the map control; the read goes through the provider property and
            // therefore also runs UseHost.
            _ = PTVMapserverRasterProvider.MapControl;
        }


        private List<ILayerView> AllLayerViews
        {
            get
            {
                List<ILayerView> views = new List<ILayerView>();
                // Returns an empty list when there is no map control or it has no layers; null
                // views are filtered out.
                if (PTVMapserverRasterProvider.MapControl == null ||
                    PTVMapserverRasterProvider.MapControl.Layers.count == 0)
                {
                    return views;
                }

                foreach (ILayerView view in MapServerLayer.GetViews(PTVMapserverRasterProvider.MapControl))
                {
                    if (view == null)
                    {
                        continue;
                    }

                    views.Add(view);
                }
                return views;
            }
        }

        private bool SomeLayerVisible
        {
            get
            {
                // True at the first view that is visible and not named Routing; views that are not
                // ILayerView3 cannot be excluded by name.
                foreach (ILayerView view in AllLayerViews)
                {
                    if (view == null)
                    {
                        continue;
                    }

                    sbyte visState;
                    view.get_State(ELayerState.lsVISIBLE, out visState);

                    ILayerView3 view3 = view as ILayerView3;
                    if (view3 != null)
                    {
                        string sVisibleName;
                        view3.get_VisibleName(out sVisibleName);
                        if (sVisibleName == "Routing")
                        {
                            continue;
                        }
                    }

                    if (visState == 0)
                    {
                        continue;
                    }

                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Win32 ini-file reader, used by Description with Unicode strings.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileString", CharSet = CharSet.Unicode)]
        private static extern int GetPrivateProfileString(String appName, // points to section name 
            String keyName, // points to key name 
            String _default, // points to default string 
            StringBuilder returnedString, // points to destination buffer 
            int sizeString, // size of destination buffer
            String fileName // points to string with file name 
            );

        public int RelativeDetailLevel
        {
            get
            {
                // Returns the first MapServerLayer child's level, or 0 when there is none; the
                // setter writes the value to every such child and then invalidates.
                foreach (WindowlessComponent comp in Childs)
                {
                    MapServerLayer layer = comp as MapServerLayer;

                    if(layer != null)
                    {
                        return layer.RelativeDetailLevel;
                    }
                }

                return 0;
            }
            set
            {
                foreach (WindowlessComponent comp in Childs)
                {
                    MapServerLayer layer = comp as MapServerLayer;

                    if (layer != null)
                    {
                        layer.RelativeDetailLevel = value;
                    }
                }

                Invalidate();
               }
        }

        private void EditProps(object sender, EventArgs ea)
        {
            // Shows the mapserver's own option dialog at (100, 100), titled with this layer's
            // caption.
            PTVMapserverRasterProvider.MapControl.ShowOptionDialog(100, 100, string.Format(PTVMapserverRasterLayer_Resources.Fmt_OptionenFuer0, Caption));
            return;
        }

        Rectangle CalcServerBmpSizeAutomatic(PaintArgs e, float fFaktor)
        {
            // The first child of the root is treated as the paper; any other component falls back
            // to a 30x30 size.
            Paper paper = Control.Root.Childs[0] as Paper;

            SizeF size = SizeF.Empty;
            if (paper == null)
            {
                // Other component
                size = new SizeF(30, 30);
            }
            else
            {
                size = paper.Viewport.Bounds.Size;
            }

            float wh = Math.Max(size.Width, size.Height);
            // Largest side divided by 2.5, times 72, times the factor, truncated to int. Example:
            // 297x210 with factor 1.0 gives 297 / 2.5 * 72 = 8553.6, so an 8553x8553 bitmap; the
            // 30x30 fallback gives 864.
            wh = (wh / 2.5f) * 72 * fFaktor;// Faktor zur Ermittlung der grossen Bittmap-Groesse.

            return new Rectangle(0, 0, (int)wh, (int)wh);
        }

        [CategoryRes("Inhalt")]
        [LTPropertyRes("Inhalt")]
        [TypeConverter(typeof (ServerBmpSizeCalculationModesTypeConverter))]
        public ServerBmpSizeCalculationModes ServerBmpSizeCalculation
        {
            get
            {
                return m_serverBitmapCalculation;
            }
            set
            {
                // Assigning the current mode does nothing; a change invalidates so the next draw
                // requests the new size.
                if (m_serverBitmapCalculation == value)
                {
                    return;
                }

                m_serverBitmapCalculation = value;
                Invalidate();
            }
        }

        protected override BriveVik.Drawing.Rectangle CalcBitmapExtends(PaintArgs e)
        {
            Rectangle rc;

            // Fixed modes request a square of the given side; the fewer and more detail modes
            // scale the calculated size by 0.25 to 4.0; any other value uses the base calculation.
            switch (ServerBmpSizeCalculation)
            {
                case ServerBmpSizeCalculationModes.Calculated:
                    rc = CalcServerBmpSizeAutomatic(e, 1.0f);
                    break;

                case ServerBmpSizeCalculationModes.Fixed_500:
                    rc = new Rectangle(0, 0, 500, 500);
                    break;

                case ServerBmpSizeCalculationModes.Fixed_1000:
                    rc = new Rectangle(0, 0, 1000, 1000);
                    break;

                case ServerBmpSizeCalculationModes.Fixed_2000:
                    rc = new Rectangle(0, 0, 2000, 2000);
                    break;

                case ServerBmpSizeCalculationModes.Fixed_4000:
                    rc = new Rectangle(0, 0, 4000, 4000);
                    break;

                case ServerBmpSizeCalculationModes.Fixed_8000:
                    rc = new Rectangle(0, 0, 8000, 8000);
                    break;

                //Calculate server bmp size with relative detail level
                case ServerBmpSizeCalculationModes.Calculated_WenigerDetails3:
                    rc = CalcServerBmpSizeAutomatic(e, 0.25f);
                    break;
                case ServerBmpSizeCalculationModes.Calculated_WenigerDetails2:
                    rc = CalcServerBmpSizeAutomatic(e, 0.5f);
                    break;
                case ServerBmpSizeCalculationModes.Calculated_WenigerDetails1:
                    rc = CalcServerBmpSizeAutomatic(e, 0.66f);
                    break;
                case ServerBmpSizeCalculationModes.Calculated_MehrDetails1:
                    rc = CalcServerBmpSizeAutomatic(e, 1.5f);
                    break;
                case ServerBmpSizeCalculationModes.Calculated_MehrDetails2:
                    rc = CalcServerBmpSizeAutomatic(e, 2.0f);
                    break;
                case ServerBmpSizeCalculationModes.Calculated_MehrDetails3:
                    rc = CalcServerBmpSizeAutomatic(e, 4.0f);
                    break;

                default:
                    rc = base.CalcBitmapExtends(e);
                    break;
            }

            return rc;
        }

        protected override String GetObjectEditHints()

        {
            //Eigenschaften der Ebene {0} insgesamt
            return string.Format(PTVMapserverRasterLayer_Resources.EigenschaftenDerEbeneInsgesamt, Caption);
        }

        #region IExternalResourceDependent Members

        IEnumerable<IExternalResource> IExternalResourceDependent.GetExternalResources()
        {
            // Empty when there is no provider or no map file; otherwise the map file plus the
            // required add-on are reported.
            List<IExternalResource> l = new List<IExternalResource>();

            if (PTVMapserverRasterProvider == null)
            {
                return l;
            }

            String file = PTVMapserverRasterProvider.DataDictionary;

            if (file == null)
            {
                return l;
            }

            l.Add(new ExternalFileResource(file));
            l.Add(new ExternalSoftwareResource("Add-On für Straßenkarten (PTV)"));

            return l;
        }

        #endregion



        #region IResetable Members

        public bool Reset()
        {
            // Restores the host snapshot; on success each child bound to a view takes its settings
            // back from the mapserver. Returns true only when there are children.
            if (!m_backup.Restore())
            {
                return false;
            }

            for (int iChild = 0; iChild < Childs.Count; iChild++)
            {
                MapServerLayer layer = Childs[iChild] as MapServerLayer;
                if (layer != null && layer.LayerView != null)
                {
                    layer.SyncFromMapserver();
                }
            }

            return Childs.Count > 0;
        }

        public bool CanReset()
        {
            // A snapshot exists only after UseHost has claimed the host since the last
            // DataDictionary change.
            return m_backup != null;
        }

        #endregion


        #region Commands
        private void AddCommands()
        {
        }
        #endregion

    }
}

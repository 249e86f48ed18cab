/*
 * A windowless component, allowed only inside a GeographicArea, that draws the Sperrungen of the
 * aggregation layers that are its siblings there. On each paint it collects the sibling
 * AggregationBaseLayers whose structure is writable, optionally only the visible ones and
 * optionally narrowed by an ILayerFilter. Through ISperrungPainter it draws Zuordnungssperrung and
 * Distriktsperrung once per structure. It then draws ZusatzSperrung for those layers and for every
 * sibling layer whose structure depends on theirs. Its Location follows the union of the layers'
 * placements, and it follows their Invalidated events through WeakInvalidationListener objects
 * that are rebuilt on each paint and released on deletion or Dispose. IgnoreFilter, VisibleAtPrint
 * and VisibleLayersOnly are stored as XML attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.ComponentModel;
using BriveVik.Common.ComponentModel;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Winforms;
using BriveVik.Maps.Aggregation;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Common.Graphics;
using BriveVik.WindowlessComponents.Special;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Easymap.Aggregation.Sperrung;
using BriveVik.Common.Xml;
using BriveVik.Common;

namespace BriveVik.Easymap.Aggregation.UI.WindowlessComponents
{
    /// <summary>
    /// Windowless, mit der Sperrungen angezeigt werden
    /// </summary>
    [Editor(typeof(SperrungsanzeigeEditor), typeof(WinformsPropertyPageEditor))]
    public class Sperrungsanzeige : WindowlessComponent, IIconProvider, IUseMirroredCoordinates, IGeoProjectionSupport, ICustomZOrderBlock
    {
        #region Sub types

        /// <summary>
        /// Decides which aggregation structures are shown. FilterChanged leads to a repaint through
        /// the subscription made in the LayerFilter setter. When SperrungenDifferenziertZeichnen is
        /// false, drawing switches to the single hatch brush.
        /// </summary>
        public interface ILayerFilter
        {
            bool Contains(AggregationStructure ast);
            event EventHandler FilterChanged;
            bool SperrungenDifferenziertZeichnen { get; }
        }

        /// <summary>
        /// Predicate over district keys for ZusatzSperrung drawing. A key passes only when the
        /// layer's DistrictPropertyStore has data for it and that lock state, converted to
        /// EMDistrictLockStates, has EMPreventBorderChange set; missing data gives false.
        /// </summary>
        private class FlaechenschutzFilter
        {
            public FlaechenschutzFilter(AggregationBaseLayer abl)
            {
                m_provider = abl.Structure.DistrictPropertyStore;
            }
            public bool Filter(object key)
            {
                var districtData = m_provider.GetDistrictData(key);
                if (districtData == null)
                    return false;
                EMDistrictLockStates emStates = districtData.LockState.ToEMLockStates();
                return emStates.EMPreventBorderChange;
            }

            IDistrictDataProvider m_provider;
        }

        /// <summary>
        /// Ties the component to one layer's Invalidated event and forwards the invalidated
        /// rectangle, unless the component is deleted or hidden. Dispose unsubscribes and drops
        /// both references, so a second Dispose finds m_abl null and does nothing.
        /// </summary>
        private class WeakInvalidationListener : IDisposable
        {
            public WeakInvalidationListener(AggregationBaseLayer abl, Sperrungsanzeige sAnz)
            {
                m_abl = abl;
                m_sAnz = sAnz;
                m_abl.Invalidated += new InvalidationHandler(m_abl_Invalidated);
            }

            void m_abl_Invalidated(object sender, InvalidationEventArgs e)
            {
                if (!m_sAnz.Deleted && m_sAnz.Visible)
                {
                    m_sAnz.Invalidate(e.RectangleF);
                }
            }

            public void Dispose()
            {
                if (m_abl != null)
                    m_abl.Invalidated -= new InvalidationHandler(m_abl_Invalidated);
                m_abl = null;
                m_sAnz = null;
            }

            AggregationBaseLayer m_abl;
            Sperrungsanzeige m_sAnz;
        }

        #endregion

        #region Static properties
        /// <summary>
        /// Shared by all instances and created lazily in PenFlaechenschutz.
        /// </summary>
        static Pen s_penFlaechenschutz = null;
        #endregion

        #region ctor
        public Sperrungsanzeige()
        {
            Caption = WindowlessComponents_Resources.Sperrungen;
        }

        #region IDisposable implementation

        public override void Dispose()
        {
            // Listeners are released before base disposal, so no layer event still leads into this
            // instance.
            DetachToInvalidations();
            base.Dispose();
        }

        #endregion

        /// <summary>
        /// Setzt die Löschmarkierung der WindowlessComponent, bei Löschung werden die Ereignisbehandlungsroutinen an den Ebenen entfernt
        /// </summary>
        public override bool Deleted
        {
            set
            {
                // Marking as deleted detaches from all layers; clearing the mark reattaches to the
                // layers AggregationLayers yields at that moment. Both happen before base.Deleted
                // is set.
                if (value)
                    DetachToInvalidations();
                else
                    AttachToInvalidations();
                base.Deleted = value;
            }
        }

        /// <summary>
        /// Gibt immer false zurück.
        /// Die Komponente ist nicht auswählbar.
        /// </summary>
        public override bool CanSelect { get { return false; } }

        /// <summary>
        /// No resizing or moving; the bounds come from the layers, as Location shows.
        /// </summary>
        public override SizeMode SizeMode { get { return SizeMode.None; } }

        public override MoveMode MoveMode { get { return MoveMode.None; } }

        /// <summary>
        /// Diese Komponente kann nur in einer GeographicArea abgelegt werden.
        /// </summary>
        /// <param name="container">WindowlessContainer</param>
        /// <returns>true, wenn container eine GeographicArea ist</returns>
        public override bool CanInsertInto(WindowlessContainer container)
        {
            if (!(container is GeographicArea))
                return false;
            return true;
        }

        protected override void OnParentChanged(WindowlessContainer oldParent, WindowlessContainer newParent)
        {
            base.OnParentChanged(oldParent, newParent);
        }

        protected override string GetObjectEditHints()
        {
            return WindowlessComponents_Resources.ZeigtDieSperrungenAlleDistriktebenenAn;
        }

        /// <summary>
        /// Prüft, ob der Maustreffer die Komponente trifft
        /// </summary>
        /// <param name="args">HitTestArgs</param>
        /// <returns>true, wenn die Komponente getroffen wurde ansonsten false.</returns>
        public override bool HitTest(HitTestArgs args)
        {
            // Basic accuracy uses the base test; otherwise only a band just inside the edge counts
            // as a hit.
            if (args.Accuracy == HitTestAccuracy.Basic)
                return base.HitTest(args);

            // Mouse sollte innerhalb der gesamten Fläche sein aber nicht im rechteckigen inneren Bereich
            // -> dann ist es der Rand
            float switchBorder = 15;
            // With a valid DefaultSize the band is DefaultSize.Width times 15, so a width of 0.5
            // gives 7.5. Otherwise 15 is converted into component units through
            // InverseCompositeTransform.
            if (args.DefaultSizeValid)
            {
                switchBorder = args.DefaultSize.Width * switchBorder;
            }
            else
            {
                switchBorder = InverseCompositeTransform.TransformSize(switchBorder);
            }

            // Shrinks the normalized location by the band on every side; a point inside Location
            // but outside this inner shape lies on the edge band.
            ParallelogramF inner = Location.Normalized.Inflate(-switchBorder);

            return (Location.Contains(args.Point) && !inner.Contains(args.Point));
        }

        /// <summary>
        /// Der Filter, der überpüft, welche Layer angezeigt werden dürfen
        /// </summary>
        public ILayerFilter LayerFilter
        {
            get { return m_layerFilter; }
            // Moves the FilterChanged subscription from the old filter to the new one. It then
            // invalidates once through the handler, which does nothing while IgnoreFilter is set.
            set
            {
                if (m_layerFilter != null)
                {
                    m_layerFilter.FilterChanged -= new EventHandler(m_layerFilter_FilterChanged);
                }
                m_layerFilter = value;
                if (m_layerFilter != null)
                {
                    m_layerFilter.FilterChanged += new EventHandler(m_layerFilter_FilterChanged);
                }
                m_layerFilter_FilterChanged(this, EventArgs.Empty);
            }
        }

        void m_layerFilter_FilterChanged(object sender, EventArgs e)
        {
            // With IgnoreFilter set the filter has no effect on what is drawn, so a change to it
            // needs no repaint.
            if (IgnoreFilter)
                return;
            Invalidate();
        }

        /// <summary>
        /// Like the other flag setters, this invalidates every time, even when the value does not
        /// change.
        /// </summary>
        public bool IgnoreFilter
        {
            get { return m_bIgnoreFilter; }
            set
            {
                m_bIgnoreFilter = value;
                Invalidate();
            }
        }

        /// <summary>
        /// When false, internalDrawContent draws no Sperrungen for any DrawAction other than Draw.
        /// </summary>
        public bool VisibleAtPrint
        {
            get { return m_bVisibleAtPrint; }
            set
            {
                m_bVisibleAtPrint = value;
                Invalidate();
            }
        }

        /// <summary>
        /// When true, hidden GeographicLayer siblings are left out of both layer enumerations, and
        /// so out of bounds, listeners and drawing.
        /// </summary>
        public bool VisibleLayersOnly
        {
            get { return m_bVisibleLayersOnly; }
            set
            {
                m_bVisibleLayersOnly = value;
                Invalidate();
            }
        }

        public bool SperrungenDifferenziertZeichnen
        {
            // True when no filter is set; otherwise the filter decides.
            get { return m_layerFilter == null || m_layerFilter.SperrungenDifferenziertZeichnen; }
        }

        /// <summary>
        /// Lazily yields sibling layers in Parent.Childs order whose logical layer is an
        /// AggregationBaseLayer with a non-null, writable Structure. It skips null or deleted
        /// layers, hidden ones when VisibleLayersOnly is set, and, unless IgnoreFilter is set,
        /// structures that LayerFilter rejects. Each enumeration walks the children again.
        /// </summary>
        IEnumerable<AggregationBaseLayer> AggregationLayers
        {
            get
            {
                if (Parent != null)
                {
                    foreach (WindowlessComponent wlc in Parent.Childs)
                    {
                        GeographicLayer gl = wlc as GeographicLayer;
                        // Children that are not a GeographicLayer become null through the cast and
                        // are skipped here.
                        if (gl.IsNullOrDeleted())
                            continue;
                        if (VisibleLayersOnly && !gl.Visible)
                            continue;
                        AggregationBaseLayer abl = gl.LogicalLayer as AggregationBaseLayer;
                        if (abl != null && abl.Structure != null && !abl.Structure.ReadOnly)
                        {
                            if (!IgnoreFilter)
                            {
                                if (LayerFilter != null && !LayerFilter.Contains(abl.Structure))
                                    continue;
                            }
                            yield return abl;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With IgnoreFilter set this is just AggregationLayers. Otherwise it returns every sibling
        /// layer whose structure depends on the structure of some layer in AggregationLayers, in
        /// Parent.Childs order. Those siblings pass the same null, deleted and visibility checks,
        /// but no read-only or filter check.
        /// </summary>
        IEnumerable<AggregationBaseLayer> AggregationLayersAndDependents
        {
            get
            {
                if (IgnoreFilter)
                    return AggregationLayers;
                // Materialized once because it is scanned again for every sibling.
                List<AggregationBaseLayer> aggregationLayers = AggregationLayers.ToList();
                List<AggregationBaseLayer> lstDeps = new List<AggregationBaseLayer>();
                if (Parent != null)
                {
                    foreach (WindowlessComponent wlc in Parent.Childs)
                    {
                        GeographicLayer gl = wlc as GeographicLayer;
                        if (gl.IsNullOrDeleted())
                            continue;
                        if (VisibleLayersOnly && !gl.Visible)
                            continue;
                        AggregationBaseLayer abl = gl.LogicalLayer as AggregationBaseLayer;
                        if (abl != null)
                        {
                            foreach (AggregationBaseLayer abl2 in aggregationLayers)
                            {
                                if (StructuralTree.DependsOn(abl.Structure, abl2.Structure))
                                {
                                    // A layer that depends on several listed structures is still
                                    // added only once.
                                    if (!lstDeps.Contains(abl))
                                        lstDeps.Add(abl);
                                }
                            }
                        }
                    }
                }
                return lstDeps;
            }
        }

        /// <summary>
        /// Union of the ParentPlacement of all AggregationLayers; it stays EmptyGstv when there are
        /// none. The first layer replaces the empty start rectangle, so that rectangle never enters
        /// the union.
        /// </summary>
        RectangleF CalculateBounds()
        {
            RectangleF bounds = RectangleF.EmptyGstv;
            foreach (AggregationBaseLayer abl in AggregationLayers)
            {
                if (bounds.IsEmpty)
                    bounds = abl.ParentPlacement;
                else
                    bounds = RectangleF.Union(bounds, abl.ParentPlacement);

            }
            return bounds;
        }

        /// <summary>
        /// Die geographische Lage umfasst alle angezeigten Aggregationsebenen, ansonsten den View des Parent
        /// </summary>
        public override ParallelogramF Location
        {
            // Without a parent the stored base location is used; with a parent but no layers, the
            // parent's viewport. When there is a parent and layers, the value stored by the setter
            // is not what the getter returns.
            get
            {
                if (Parent == null)
                    return base.Location;
                RectangleF bounds = CalculateBounds();
                if (!bounds.IsEmpty)
                {
                    return new ParallelogramF(bounds);
                }
                return Parent.Viewport;
            }
            set { base.Location = value; }
        }

        /// <summary>
        /// Built on first use from a texture brush of the mauerstueck resource, with Outset
        /// alignment and Miter joins, and then kept. internalDrawContent sets its Width on each
        /// paint, so the shared instance carries the last width set.
        /// </summary>
        static Pen PenFlaechenschutz
        {
            get
            {
                if (s_penFlaechenschutz != null)
                    return s_penFlaechenschutz;
                Brush mauer = new TextureBrush(WindowlessComponents_Resources.mauerstueck.FromGDI());
                s_penFlaechenschutz = new Pen(mauer);
                s_penFlaechenschutz.Alignment = PenAlignment.Outset;
                s_penFlaechenschutz.LineJoin = LineJoin.Miter;
                return s_penFlaechenschutz;
            }
        }

        #endregion

        #region Privates

        /// <summary>
        /// Adds one listener per current AggregationLayers entry without removing existing ones, so
        /// DetachToInvalidations must run first or layers get subscribed twice.
        /// </summary>
        void AttachToInvalidations()
        {
            foreach (AggregationBaseLayer abl in AggregationLayers)
            {
                m_weakInvalidationListeners.Add(new WeakInvalidationListener(abl, this));
            }
        }

        void DetachToInvalidations()
        {
            // Disposing each listener unsubscribes it from its layer before the list is emptied.
            foreach (WeakInvalidationListener wil in m_weakInvalidationListeners)
            {
                wil.Dispose();
            }
            m_weakInvalidationListeners.Clear();
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Shared hatch brush used for all Sperrungen when the filter asks for drawing that is not
        /// differentiated.
        /// </summary>
        static Brush UniformSperrungBrush = new HatchBrush(HatchStyle.DarkDownwardDiagonal, Color.DarkGray, Color.Transparent); 
        protected override void internalDrawContent(PaintArgs e)
        {
            base.internalDrawContent(e);
            // For any DrawAction other than Draw, nothing more is drawn unless VisibleAtPrint is
            // set; the base content has already been drawn above.
            if (e.DrawAction != DrawAction.Draw && !VisibleAtPrint)
                return;
            // Listeners are rebuilt on every paint, so they follow the current set of layers,
            // which may have changed since the last paint.
            DetachToInvalidations();
            AttachToInvalidations();
            // Several layers can share one AggregationStructure. This set makes the first pass
            // draw each structure's Zuordnungssperrung and Distriktsperrung only once, for the
            // first such layer in order.
            HashSet<AggregationStructure> structuresAlreadyPainted = new HashSet<AggregationStructure>();
            IStylingContext sc = StylingContextHelper.GetStylingContext(this);
            foreach (AggregationBaseLayer abl in AggregationLayers)
            {
                ISperrungPainter isp = abl as ISperrungPainter;
                if (isp != null)
                {
                    DrawSperrungArgs dsa = new DrawSperrungArgs(e.Graphics, sc);
                    // The uniform hatch is used only when a filter exists and asks for drawing
                    // that is not differentiated; with no filter the painter's own styling
                    // applies.
                    if (m_layerFilter != null && !m_layerFilter.SperrungenDifferenziertZeichnen)
                    {
                        dsa.UniformSperrungBrush = UniformSperrungBrush;
                    }
                    dsa.DrawParts = DrawSperrungParts.Zuordnungssperrung | DrawSperrungParts.Distriktsperrung;
                    if (!structuresAlreadyPainted.Contains(abl.Structure))
                    {
                        isp.DrawSperrung(dsa);
                        structuresAlreadyPainted.Add(abl.Structure);
                    }
                }
            }
            // Second pass: ZusatzSperrung for the filtered layers and their dependents, drawn for
            // every layer without the per-structure check.
            foreach (AggregationBaseLayer abl in AggregationLayersAndDependents)
            {
                ISperrungPainter isp = abl as ISperrungPainter;
                if (isp != null)
                {
                    DrawSperrungArgs dsa = new DrawSperrungArgs(e.Graphics, sc);
                    if (m_layerFilter != null && !m_layerFilter.SperrungenDifferenziertZeichnen)
                    {
                        dsa.ZusatzSperrungBrush = UniformSperrungBrush;
                    }
                    else
                    {
                        dsa.ZusatzSperrungPen = PenFlaechenschutz;
                        // Width 10 divided by the first element of the current transform matrix,
                        // the x scale when there is no rotation. At scale 2 this gives a pen 5
                        // world units wide, about 10 on the device.
                        dsa.ZusatzSperrungPen.Width = 10 / e.Graphics.Transform.Elements[0];
                    }
                    dsa.DrawParts = DrawSperrungParts.ZusatzSperrung;
                    // Each layer gets its own filter bound to its structure's
                    // DistrictPropertyStore, so only districts with EMPreventBorderChange get the
                    // ZusatzSperrung.
                    FlaechenschutzFilter filter = new FlaechenschutzFilter(abl);
                    dsa.HasZusatzSperrung = filter.Filter;
                    isp.DrawSperrung(dsa);
                }
            }
        }

        public IImage GetIcon(IconProviderArgs args)
        {
            // Renders the Sperrungsebene XAML resource at the size and back colour given in args.
            return IconHelper.GeticonFromXamlDef(typeof(Sperrungsanzeige).FullName, WindowlessComponents_Resources.Sperrungsebene_Xaml, args.Size, args.BackColor);
        }
        #endregion

        #region XML
        public override void WriteXml(XmlWriter writer)
        {
            // The three flags are written as attributes before base.WriteXml adds its content.
            LTXmlWriterHelper writerHelper = new LTXmlWriterHelper(writer);
            writerHelper.WriteAttributeString("IgnoreFilter", IgnoreFilter);
            writerHelper.WriteAttributeString("VisibleAtPrint", VisibleAtPrint);
            writerHelper.WriteAttributeString("VisibleLayersOnly", VisibleLayersOnly);
            writerHelper.WriteBaseClass(base.WriteXml);
        }

        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper readerHelper = new LTXmlReaderHelper(reader);
            // Each attribute falls back to the current value when it is absent; setting the
            // properties here also calls Invalidate.
            IgnoreFilter = readerHelper.GetAttribute("IgnoreFilter", IgnoreFilter);
            VisibleAtPrint = readerHelper.GetAttribute("VisibleAtPrint", VisibleAtPrint);
            VisibleLayersOnly = readerHelper.GetAttribute("VisibleLayersOnly", VisibleLayersOnly);
            readerHelper.ReadElements(base.ReadXml);
        }
        #endregion

        #region IGeoProjectionSupport Members

        /// <summary>
        /// Projection is reported as supported, but ProjectTo leaves the component unchanged; with
        /// a parent and layers, Location is taken from the layers anyway.
        /// </summary>
        public bool SupportsProjecting
        {
            get { return true; }
        }

        public void ProjectTo(GeoProjectionArgs e)
        {
        }
        #endregion

        #region ICustomZOrderBlock Members

        /// <summary>
        /// The same fixed z-order block for every instance.
        /// </summary>
        int ICustomZOrderBlock.GetZOrderBlock()
        {
            return 1501;
        }
        #endregion

        ILayerFilter m_layerFilter;
        bool m_bIgnoreFilter = false;
        bool m_bVisibleAtPrint = false;
        bool m_bVisibleLayersOnly = false;
        /// <summary>
        /// Holds one listener per layer attached by the last AttachToInvalidations call;
        /// DetachToInvalidations empties it.
        /// </summary>
        List<WeakInvalidationListener> m_weakInvalidationListeners = new List<WeakInvalidationListener>();
    }

}

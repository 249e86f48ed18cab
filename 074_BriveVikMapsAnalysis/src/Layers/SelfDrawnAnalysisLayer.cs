/*
 * Draws the results of an analysis on a map itself and exposes each analysis element as a virtual
 * child that is created lazily by key. The layer holds one Analysis at a time. Setting it swaps
 * the Changed subscription, repaints, and passes the value to the sync object. A pending dynamic
 * classification invalidates layout, and OnPerformLayout then forces that update. Created virtual
 * children are cached by key, and a quadtree is built over them; both are discarded together, and
 * UpdateVirtualChilds rebuilds them while optionally restoring the selection. The mask is either
 * the layer's own or inherited from the parent, and it is serialized, reprojected and announced
 * through changing and changed events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.ComponentModel.ReadyStatePattern;
using BriveVik.Common.EventsHandling;
using BriveVik.Common.Geometry;
using BriveVik.Common.Graphics;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.Logging;
using BriveVik.Common.Utilities;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Analysis.Data;
using BriveVik.Maps.Analysis.Data.ResultTables;
using BriveVik.Maps.Analysis.Layers.Internal;
using BriveVik.Maps.Analysis.Properties;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.StyleSizeConversion;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Maps.Services;
using BriveVik.Projection;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.ElementInfo;
using BriveVik.WindowlessComponents.Special.Predefined.VirtualChildProvidingLayer.Support;
using PhysicalKeyHelper = BriveVik.Maps.Analysis.Layers.Internal.PhysicalKeyHelper;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Analysis.Layers
{
    /// <summary>
    /// Subclasses supply the index-to-key mapping, the element count, the creation of a virtual
    /// child for a key and element visibility; everything else here is built on those five abstract
    /// members.
    /// </summary>
    [AnywhereComponent]
    public abstract class SelfDrawnAnalysisLayer :
        WindowlessContainer,
        IVirtualChildProvidingLayer,
        IElementInfoProvider,
        IAnalysisLayer,
        IIconProvider,
        IMaskableEx,
        IGeometricFormatter,
        IListSource,
        IGeoProjectionSupport,
        IUseMirroredCoordinates,
        IPerformanceMonitorSource,
        IReadyState,
        ICustomZOrderBlock,
        IPhysicalKey
    {
        /// <summary>
        /// Hit-test arguments used only by the tooltip path. IncludeLabelling starts false, so
        /// tooltip hit tests skip labelling, which ShouldTestLabelling reports to overriding
        /// hit-test code.
        /// </summary>
        private class SelfDrawnAnalysisLayerHitTestArgs : HitTestArgs
        {
            public SelfDrawnAnalysisLayerHitTestArgs(
                HitTestAccuracy accuracy,
                PositionedWindowlessComponentEventArgs args)
                : base(accuracy, args)
            {
                IncludeLabelling = false;
            }

            public bool IncludeLabelling { get; set; }
        }

        #region Analysis
        /// <summary>
        /// Backing field written only by the Analyse setter, so exactly one Changed subscription
        /// stays paired with the stored value.
        /// </summary>
        private Analysis m_analyse;
        /// <summary>
        /// Receives this layer once in the constructor and every later Analyse value from the
        /// setter; it is disposed in Dispose.
        /// </summary>
        private AnalyseLayerSync m_sync;

        /// <summary>
        /// Expected to accept indices in [0, InternalGetVChildCount()); the element info stub
        /// treats a null key as "no element".
        /// </summary>
        protected abstract object InternalIndexToKey(int index);

        /// <summary>
        /// The element info stub treats any negative result as "key not found".
        /// </summary>
        protected abstract int InternalKeyToIndex(object key);

        /// <summary>
        /// The result is cached under its own Key by InternalStoreCreatedVChild; a null result or
        /// null key is not cached.
        /// </summary>
        protected abstract IVirtualChild InternalCreateVirtualChild(object key);

        protected abstract int InternalGetVChildCount();

        /// <summary>
        /// Consulted by the element info stub's GetVisible.
        /// </summary>
        protected abstract bool InternalIsElementVisble(IElementInfo elementInfo);

        /// <summary>
        /// When false, CreateCustomSignatureScalingController does nothing; ReadXml restores this
        /// flag before calling that method, so a stored false suppresses the controller.
        /// </summary>
        private bool m_bAllowCustomSignatureScalingController = true;
        [DefaultValue(true)]
        public bool AllowCustomSignatureScalingController
        {
            get
            {
                return m_bAllowCustomSignatureScalingController;
            }
            set
            {
                m_bAllowCustomSignatureScalingController = value;
            }
        }

        protected override void CreateCustomSignatureScalingController()
        {
            if (AllowCustomSignatureScalingController)
            {
                base.CreateCustomSignatureScalingController();
            }
        }

        /// <summary>
        /// Cache of virtual children created so far, keyed by each child's Key. It is cleared only
        /// together with the quadtree (InvalidateVChilds) or per key (InternalRemoveStoredVChild).
        /// </summary>
        private Dictionary<object, IVirtualChild> m_createdVChilds = new Dictionary<object, IVirtualChild>();

        /// <summary>
        /// The ready-state watcher tracks the Analyse property, so Ready and ReadyStateChanged
        /// follow it. The weak mask listener routes changes of the attached mask object to
        /// OnMaskChanged.
        /// </summary>
        public SelfDrawnAnalysisLayer()
        {
            m_sync = new AnalyseLayerSync();
            m_sync.AnalyseLayer = this;

            m_readyStateWatcher = new ReadyStateWatcher(this, RaiseReadyStateChanged);
            m_readyStateWatcher.AddProperty(this, nameof(Analyse));

            m_maskChangeListener = new MaskChangeWeakListener();
            m_maskChangeListener.MaskChanged += new EventHandler<EventArgs>(MaskPropertyChanged);

            AllowCustomSignatureScalingController = true;

            TooltipRequested += new TooltipEventHandlerF(SelfDrawnAnalysisLayer_TooltipRequested);
        }

        /// <summary>
        /// Clearing Analyse through the setter runs BeforeSetNewAnalyse and hands null to the sync
        /// object before the sync object is disposed, unless a CheckAnalysis override rejects null.
        /// </summary>
        public override void Dispose()
        {
            Analyse = null;

            m_sync.Dispose();

            base.Dispose();
        }

        /// <summary>
        /// True for any argument that is not the private tooltip type, so ordinary hit tests
        /// include labelling and only the tooltip path can turn it off.
        /// </summary>
        protected bool ShouldTestLabelling(HitTestArgs e)
        {
            return !(e is SelfDrawnAnalysisLayerHitTestArgs hta) || hta.IncludeLabelling;
        }

        /// <summary>
        /// Nothing happens unless TooltipDefaultProcessing accepts the current analysis. Hits are
        /// found with geometric accuracy and without labelling, non-virtual children are dropped,
        /// and only the keys of the hit virtual children go to the default tooltip processing.
        /// </summary>
        private void SelfDrawnAnalysisLayer_TooltipRequested(object sender, TooltipEventArgsF e)
        {
            if (!TooltipDefaultProcessing.ShouldProcessTooltips(Analyse))
            {
                return;
            }

            IEnumerable<object> vck = GetChildsAt(new SelfDrawnAnalysisLayerHitTestArgs(HitTestAccuracy.Geometric, e))
                .Where(wc => wc is IVirtualChild)
                .Cast<IVirtualChild>()
                .Select(vc => vc.Key);

            TooltipDefaultProcessing.ProcessTooltip(e, Analyse, vck);
        }

        /// <summary>
        /// Style-unit editing for this layer is requested in the mode that uses a 100 percent map
        /// output scale; every other service falls through to the base.
        /// </summary>
        protected override object InternalGetService(Type serviceType)
        {
            if (serviceType == typeof(IEditStyleUnitSupport))
            {
                return StylingContextHelper.GetEditStyleUnitSupport(
                    this,
                    StylingContextHelper.EditStyleUnitSupportModes.Use100ProzentMapOutputScale);
            }
            return base.InternalGetService(serviceType);
        }

        public float MeasurementScale
        {
            get
            {
                // Centimetres per layer coordinate as reported by LayoutMetricHelper for this
                // component.
                float cm = LayoutMetricHelper.GetCmPerCoord(this);
                return cm;
            }
        }

        /// <summary>
        /// Re-entrancy guard: if reading the area's Viewport reads this layer's Location again, the
        /// inner call returns base.Location instead of recursing forever.
        /// </summary>
        private bool m_bInGetLocation = false;
        public override BriveVik.Drawing.Drawing2D.ParallelogramF Location
        {
            get
            {
                // Outside a direct GeographicArea parent the layer keeps its own location; inside
                // one it always spans the area's viewport.
                if (!(Parent is GeographicArea ga) || m_bInGetLocation)
                {
                    return base.Location;
                }

                m_bInGetLocation = true;
                try
                {
                    return ga.Viewport;
                }
                finally
                {
                    m_bInGetLocation = false;
                }
            }
            set
            {
                base.Location = value;
            }
        }

        /// <summary>
        /// Insertion rules in order: a null container is refused. A layer held in a temporary
        /// container counts as coming from that container's former container. Source and target
        /// must share the same nearest GeographicArea, where both being absent also counts as
        /// equal. A UserContainer whose resize mode allows layers is then accepted; any other
        /// container is accepted only if its type matches GeographicArea.
        /// </summary>
        public static bool CanInsertInto(WindowlessContainer container, WindowlessComponent wcAnalyselayer)
        {
            if (container == null)
            {
                return false;
            }

            var src = wcAnalyselayer.Parent;
            if (src is ITemporaryContainer tc)
            {
                src = tc.FormerContainer;
            }
            if (src != null)
            {
                var gar = src.FindTypedParent<GeographicArea>();
                var gat = container.FindTypedParent<GeographicArea>();
                if (gar != gat)
                {
                    return false;
                }
            }

            if (container is UserContainer uc
                && uc.ResizeMode == UserContainerResizeMode.LayerAllowed
                && uc.FindTypedParent<GeographicArea>() == src.FindTypedParent<GeographicArea>())
            {
                return true;
            }

            return TypeHelpers.MatchType(container.GetType(), typeof(GeographicArea));
        }

        public override bool CanInsertInto(WindowlessContainer container)
        {
            return CanInsertInto(container, this);
        }

        /// <summary>
        /// The following overrides fix the layer as a non-clipping, unsizable, unmovable,
        /// unfocusable, unselectable surface whose hits may lie outside its location; selection
        /// happens on its virtual children instead.
        /// </summary>
        protected override bool ClipAtLocation
        {
            get
            {
                return false;
            }
        }

        public override bool HitsOutsiteLocation
        {
            get
            {
                return true;
            }
        }

        public override SizeMode SizeMode
        {
            get
            {
                return SizeMode.None;
            }
        }

        public override MoveMode MoveMode
        {
            get
            {
                return MoveMode.None;
            }
        }

        public override bool CanFocus
        {
            get
            {
                return false;
            }
        }

        public override bool HideSelection
        {
            get
            {
                return true;
            }
        }

        public override bool CanSelect
        {
            get
            {
                return false;
            }
        }

        public GeographicArea GeographicArea => this.FindTypedParent<GeographicArea>();

        /// <summary>
        /// Runs while the old analysis is still stored, so it detaches the handler from the
        /// outgoing instance.
        /// </summary>
        protected virtual void BeforeSetNewAnalyse()
        {
            if (Analyse != null)
            {
                Analyse.Changed -= Analyse_Changed;
            }
        }


        /// <summary>
        /// Runs after the new value is stored. The handler is called once right away with an
        /// Unknown change, so an analysis that already has a classification update pending
        /// invalidates layout at once.
        /// </summary>
        protected virtual void AfterSetNewAnalyse()
        {
            if (Analyse != null)
            {
                Analyse.Changed += Analyse_Changed;

                Analyse_Changed(Analyse, new LTComponentChangedEventArgs(ChangeCategory.Unknown));
            }
        }

        public Analysis Analyse
        {
            get
            {
                return m_analyse;
            }
            // Order matters: identical values and values rejected by CheckAnalysis leave
            // everything untouched. Otherwise the handler is detached from the old analysis, the
            // value is stored, the handler is attached to the new one, the layer is invalidated,
            // and the sync object is told last.
            set
            {
                if (m_analyse == value)
                {
                    return;
                }
                if (!CheckAnalysis(value))
                {
                    return;
                }

                BeforeSetNewAnalyse();

                m_analyse = value;

                AfterSetNewAnalyse();

                this.Invalidate();

                m_sync.Analyse = value;
            }
        }

        /// <summary>
        /// Override to veto an analysis; returning false silently keeps the current one.
        /// </summary>
        protected virtual bool CheckAnalysis(Analysis a)
        {
            return true;
        }

        /// <summary>
        /// Layout is only invalidated here; the pending classification update itself is forced in
        /// OnPerformLayout.
        /// </summary>
        private void Analyse_Changed(object sender, LTComponentChangedEventArgs e)
        {
            if (Analyse?.IsUpdateDynamicKlassifizierungPending == true)
            {
                this.InvalidateLayout();
            }
        }



        #region IAnalysisLayer
        Analysis IAnalysisLayer.Analysis
        {
            get { return Analyse; }
            set { Analyse = value; }
        }
        #endregion

        /// <summary>
        /// The quadtree indexes the cached children, so it is dropped with them and rebuilt lazily
        /// by GetVirtualChildQuadtree.
        /// </summary>
        protected void InvalidateVChilds()
        {
            m_createdVChilds.Clear();
            InvalidateQuadtree();
        }

        protected int GetGeneratedVChildCount()
        {
            return m_createdVChilds.Count;
        }

        /// <summary>
        /// Example: cached children A, B and C with only B selected, preserveSelection true and
        /// this layer as selection target. restoreKeys becomes [B], the cache and the host's
        /// selection and highlights are cleared, Childs is emptied inside BeginInit/EndInit, and
        /// then only B is recreated through GetVChild(key) and selected again.
        /// </summary>
        public void UpdateVirtualChilds(bool preserveSelection = false)
        {
            if (Analyse == null)
            {
                return;
            }

            var ctrl = this.Control;
            if (ctrl == null)
            {
                return;
            }


            object[] restoreKeys = null;
            // Host selection and highlights are cleared only when this layer is the current
            // selection target, so other components' selections survive.
            bool bInSelectionTarget = ctrl.SelectionTarget == this;
            if (preserveSelection && bInSelectionTarget && Analyse != null)
            {
                restoreKeys = m_createdVChilds
                    .Where(_kvp => _kvp.Value?.Selected ?? false)
                    .Select(_kvp => _kvp.Key)
                    .ToArray();
            }

            InvalidateVChilds();

            if (bInSelectionTarget)
            {
                ctrl.SelectedObjects.Clear();
                ctrl.HighlightedObjects.Clear();
            }

            BeginInit();

            Childs.Clear();

            if (restoreKeys != null)
            {
                foreach (var key in restoreKeys)
                {
                    IVirtualChild vc = GetVChild(key);
                    vc?.Select(true);
                }
            }

            EndInit();
        }

        /// <summary>
        /// Out-of-range indices throw. Otherwise the index is mapped to a key, and the cached child
        /// is returned or a new one is created and cached.
        /// </summary>
        protected virtual IVirtualChild InternalGetVChild(int index)
        {
            if (index < 0 || index >= InternalGetVChildCount())
            {
                throw new ArgumentOutOfRangeException();
            }

            object objKey = InternalIndexToKey(index);

            if (!m_createdVChilds.TryGetValue(objKey, out IVirtualChild res))
            {
                res = InternalCreateVirtualChild(InternalIndexToKey(index));
                InternalStoreCreatedVChild(res);
            }
            return res;
        }

        public IVirtualChild GetVChild(int index)
        {
            var res = InternalGetVChild(index);
            return res;
        }

        /// <summary>
        /// Overwrites any child already stored under the same key; a null child or a child with a
        /// null key is ignored.
        /// </summary>
        protected void InternalStoreCreatedVChild(IVirtualChild vc)
        {
            object key = vc?.Key;
            if (key != null)
            {
                m_createdVChilds[key] = vc;
            }
        }

        /// <summary>
        /// The quadtree is discarded as well, because it may still contain the removed child.
        /// </summary>
        protected void InternalRemoveStoredVChild(object key)
        {
            m_createdVChilds.Remove(key);
            InvalidateQuadtree();
        }

        /// <summary>
        /// A null key yields null. A cached child whose Key differs from the lookup key or whose
        /// Parent is null fails the assertion and is treated as missing, so a new child is created
        /// and replaces the entry.
        /// </summary>
        protected virtual IVirtualChild InternalGetVChild(object objKey)
        {
            if (objKey == null)
            {
                return null;
            }

            if (!m_createdVChilds.TryGetValue(objKey, out IVirtualChild vc))
            {
                vc = null;
            }

            if (vc != null)
            {
                if (!Equals(vc.Key, objKey) || vc.Parent == null)
                {
                    TraceHelper.Assert("050420121814: In der Liste der VirtualSymbols wurde ein Symbol unter falschem Schlüssel abgelegt oder der Parent ist null.", false);
                    vc = null;
                }
            }

            if (vc != null)
            {
                return vc;
            }
            vc= InternalCreateVirtualChild(objKey);
            InternalStoreCreatedVChild(vc);
            return vc;
        }

        public IVirtualChild GetVChild(object key)
        {
            var res = InternalGetVChild(key);
            return res;
        }

        public int VChildCount
        {
            get
            {
                return InternalGetVChildCount();
            }
        }

        /// <summary>
        /// Because InternalGetVChild creates missing children, this check creates and caches the
        /// child as a side effect and is true whenever the subclass produces one for the key.
        /// </summary>
        protected virtual bool InternalContainsVChild(object key)
        {
            if (key == null)
            {
                return false;
            }

            IVirtualChild vc = InternalGetVChild(key);
            return vc != null;
        }

        public bool ContainsVChild(object key)
        {
            bool res = InternalContainsVChild(key);
            return res;
        }

        /// <summary>
        /// Looks only at the cache and never creates a child. A cached entry under a different key
        /// throws, and a null key makes Dictionary.TryGetValue throw ArgumentNullException.
        /// </summary>
        protected virtual bool InternalIsVChildGenerated(object key)
        {
            IVirtualChild vc = null;

            bool bres = m_createdVChilds.TryGetValue(key, out vc);

            if (vc != null && !Equals(vc.Key, key))
            {
                throw new Exception("In der Liste der VirtualSymbols wurde ein Symbol unter falschem Schlüssel abgelegt.");
            }
            return bres;
        }

        public bool IsVChildGenerated(object key)
        {
            bool res = InternalIsVChildGenerated(key);
            return res;
        }

        public bool HasVirtualChilds
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region IIconProvider
        /// <summary>
        /// The icon comes from the analysis when it provides icons; otherwise the layer has none.
        /// </summary>
        public IImage GetIcon(IconProviderArgs args)
        {
            if (Analyse is IIconProvider ip)
            {
                return ip.GetIcon(args);
            }
            return null;
        }
        #endregion

        #region Maske
        private MaskMode m_maskMode = MaskMode.Inherit;
        public MaskMode MaskMode
        {
            get
            {
                return m_maskMode;
            }
            // The property-changed notification is raised before the field changes, then the
            // host's mask-changing event, then the new mode is stored and the changed event
            // follows the repaint.
            set
            {
                if (m_maskMode == value)
                {
                    return;
                }

                RaisePropertyChanged("MaskMode", m_maskMode, value);
                this.Control.TryRaiseMaskChangingEvent(this);

                m_maskMode = value;

                this.Invalidate();

                this.Control.TryRaiseMaskChangedEvent(this);
            }
        }
        protected virtual void OnMaskChanged()
        {
            this.Invalidate();
        }

        protected IMask m_maske = null;
        private MaskChangeWeakListener m_maskChangeListener;
        /// <summary>
        /// The effective mask: the own field only in Self mode, otherwise the parent's mask if the
        /// parent is maskable, else null. In Inherit mode an assigned own mask is kept but not
        /// returned.
        /// </summary>
        public IMask Mask
        {
            get
            {
                if (m_maskMode == MaskMode.Self)
                {
                    return m_maske;
                }
                else if (Parent is IMaskable im)
                {
                    return im.Mask;
                }
                return null;
            }
            set
            {
                // The equality check uses the own field, not the effective mask, so assigning in
                // Inherit mode still stores and announces the value.
                if (m_maske == value)
                {
                    return;
                }

                this.Control.TryRaiseMaskChangingEvent(this);

                // Delegate Referenz löschen um alten Wert freizugeben.
                m_maskChangeListener.Detach(m_maske);

                var oldMask = m_maske;
                m_maske = value;
                OnMaskChanged();

                // The new value reported is the effective Mask, which in Inherit mode is the
                // parent's mask rather than the value just assigned.
                RaisePropertyChanged("Mask", oldMask, Mask);
                MaskChangedEventOps.Fire(this, oldMask);

                this.Control.TryRaiseMaskChangedEvent(this);

                // Delegate Referenz schreiben.
                m_maskChangeListener.Attach(m_maske);
            }
        }

        private void MaskPropertyChanged(object sender, EventArgs e)
        {
            OnMaskChanged();
        }

        /// <summary>
        /// A parent's mask change matters only in Inherit mode; in Self mode the layer's own mask
        /// stays in force and nothing is raised.
        /// </summary>
        public void InformOnInheritedMaskChange(object sender, InheritedMaskChangedEventArgs e)
        {
            if (MaskMode == MaskMode.Inherit)
            {
                OnMaskChanged();

                RaisePropertyChanged("Mask", e.OldMask, Mask);
                MaskChangedEventOps.Fire(this, e.OldMask);
                this.Control.TryRaiseMaskChangedEvent(this);
            }
        }
        #endregion
        #region WeakEvent
        public WeakEvent<MaskChangedEventHandler> MaskChanged { get; set; } = new WeakEvent<MaskChangedEventHandler>();
        #endregion
        #region IGeometricFormatter
        /// <summary>
        /// Only a GeographicArea that is the direct parent formats; any other parent falls back to
        /// DefaultFormatter.
        /// </summary>
        public string FormatPosition(PointF pt)
        {
            if (!(Parent is GeographicArea geographicArea))
            {
                return DefaultFormatter.FormatPosition(pt);
            }

            return geographicArea.FormatPosition(pt);
        }

        public string FormatDistance(float d)
        {
            if (!(Parent is GeographicArea geographicArea))
            {
                return DefaultFormatter.FormatDistance(d);
            }
            return geographicArea.FormatDistance(d);
        }
        #endregion

        #region IListSource Member

        public bool ContainsListCollection
        {
            get { return false; }
        }

        /// <summary>
        /// Returns the analysis result table, after HackRenameResultTable is called with this
        /// layer, or null when no analysis is set.
        /// </summary>
        public IList GetList()
        {
            if (m_analyse == null)
            {
                return null;
            }

            IDataSource entity = m_analyse.GetResultTable();
            entity.HackRenameResultTable(this);

            return entity;
        }
        #endregion

        #region IErrorState
        /// <summary>
        /// Errors come in this order: a critical "not connected" item when there is no analysis,
        /// then the analysis's own errors, then the base class errors.
        /// </summary>
        protected override IEnumerable<ErrorStateItem> InternalGetErrors()
        {
            if (Analyse == null)
            {
                yield return new ErrorStateItem(
                    this,
                    ErrorSeverity.Critical,
                    this.Caption,
                    Maps.Analysis.Properties.Resources.ErrorLayerNotConnected
                    );
            }

            var es = Analyse;
            if (es != null)
            {
                foreach (var esi in ((IErrorState)es).GetErrors()) yield return esi;
            }
            foreach (var esi in base.InternalGetErrors()) yield return esi;
        }
        #endregion

        public override void CheckReleaseTemporaryObjects()
        {
            // Iterates backwards so RemoveAt does not shift unvisited items; only selected
            // children are kept.
            for (int i = Childs.Count - 1; i >= 0; i--)
            {
                var wc = Childs[i];
                if (wc == null)
                {
                    continue;
                }
                if (!wc.Selected)
                {
                    Childs.RemoveAt(i);
                }
            }

            // Dropping the cache afterwards means unselected children are recreated on demand,
            // while the kept selected ones stay in Childs.
            this.InvalidateVChilds();

            Analyse?.ReleaseTemporaryObjectsCheckRecursion();
        }

        /// <summary>
        /// If this layer is not yet the selection target, or only visible children are wanted, the
        /// host selection is cleared first and this layer becomes the target; otherwise the
        /// existing selection is extended.
        /// </summary>
        public override void SelectAllChilds(bool bVisiblesOnly)
        {
            var vpc = this as IVirtualChildProvidingLayer;
            if (vpc == null)
            {
                base.SelectAllChilds(bVisiblesOnly);
                return;
            }

            IWindowlessHost iw = this.Control;
            bool bInSelectionTarget = iw.SelectionTarget == this;

            if (!bInSelectionTarget || bVisiblesOnly)
            {
                iw.DeselectAll();
                iw.SelectionTarget = this;
            }

            BeginInit();
            try
            {
                // Each child is created through GetVChild(i), so selecting all populates the whole
                // cache; children with an empty location, and invisible ones when bVisiblesOnly is
                // set, are skipped.
                for (int i = 0; i < vpc.VChildCount; i++)
                {
                    IVirtualChild vc = vpc.GetVChild(i);
                    if (vc == null)
                    {
                        continue;
                    }
                    if (vc.Location.IsEmpty())
                    {
                        continue;
                    }
                    if (!vc.Visible && bVisiblesOnly)
                    {
                        continue;
                    }

                    vc.BeginInit();
                    try
                    {
                        vc.Select(true);
                    }
                    finally
                    {
                        vc.EndInit();
                    }
                }
            }
            finally
            {
                EndInit();
            }

            // A single selection-state event and one extra invalidation of the root location are
            // issued after the batch, rather than one per child.
            iw.RaiseSelectionStateChangedEvent();

            if (iw is IInteractiveWindowlessHost iihwh)
            {
                iihwh.InvalidateExtra(this.RootLocation);
            }
        }

        #region Performance Monitoring
        private string GetPerformanceMonitorMessage(bool anonymous)
        {
            // Anonymous captions use the type name instead of the user-visible Caption.
            return string.Format("Zeichnen von {0}", anonymous ? GetType().Name : Caption);
        }
        #endregion

        protected override bool ShouldPerformPaintPartial()
        {
            return true;
        }

        /// <summary>
        /// Defaults to true, so the base child painting is skipped and the subclass draws its
        /// elements itself; overriding to false paints the Childs collection too.
        /// </summary>
        protected virtual bool SkipChildPaint()
        {
            return true;
        }

        protected override void internalDrawChilds(PaintArgs e)
        {
            if (!SkipChildPaint())
            {
                base.internalDrawChilds(e);
            }
        }

        #region Serialization
        /// <summary>
        /// Measurement starts after the base begin and ends before the base end, so it covers only
        /// this layer's content drawing; both calls build the same message so they pair up.
        /// </summary>
        protected override void internalBeginDrawContent(PaintArgs e)
        {
            base.internalBeginDrawContent(e);

            if (PerformanceMonitor != null)
            {
                PerformanceMonitor.BeginAction(GetPerformanceMonitorMessage(PerformanceMonitor.UseAnonymousCaptions));
            }
        }

        protected override void internalEndDrawContent(PaintArgs e)
        {
            if (PerformanceMonitor != null)
            {
                PerformanceMonitor.EndAction(GetPerformanceMonitorMessage(PerformanceMonitor.UseAnonymousCaptions), (string)null);
            }

            base.internalEndDrawContent(e);
        }


        /// <summary>
        /// IsMasked reflects the effective mask, including an inherited one, but the mask itself is
        /// written only in Self mode, after the base class content.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);

            helper.WriteAttributeString("IsMasked", Mask != null);
            helper.WriteEnumValue<MaskMode>("MaskMode", MaskMode);
            helper.WriteAttributeString("AllowCustomSignatureScalingController", AllowCustomSignatureScalingController);

            helper.WriteBaseClass(base.WriteXml);

            if (Mask != null && MaskMode == MaskMode.Self)
            {
                MaskSerialization.WriteMask(this, helper);
            }
        }

        /// <summary>
        /// Reads in the order WriteXml writes: the attributes first, then the scaling controller is
        /// created with the restored flag, the mask reading is prepared before the base elements
        /// and completed after them.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

            bool isMasked = helper.GetAttribute("IsMasked", false);
            MaskMode = helper.GetEnumValue("MaskMode", MaskMode.Inherit);
            AllowCustomSignatureScalingController = helper.GetAttribute("AllowCustomSignatureScalingController", AllowCustomSignatureScalingController);

            CreateCustomSignatureScalingController();
            MaskSerialization.PrepareReadMask(this, helper);

            helper.ReadElements(base.ReadXml);
            MaskSerialization.ReadMask(this, helper);
        }
        #endregion

        /// <summary>
        /// A classification update flagged by Analyse_Changed is carried out here during layout,
        /// and the current measurement factor is applied afterwards.
        /// </summary>
        protected override bool OnPerformLayout()
        {
            var bDone = base.OnPerformLayout();

            if (Analyse != null)
            {
                if (Analyse.IsUpdateDynamicKlassifizierungPending)
                {
                    Analyse.ForcePendingUpdateDynamicKlassifizierung();
                }
                Analyse.RealizeCurrentMeasurementFactor();
            }

            return bDone;
        }

        /// <summary>
        /// Converts a styled size in the given unit to output size through the supplied styling
        /// context.
        /// </summary>
        protected float ToLayerCoordinates(float value, Units unit, IStylingContext displayContext)
        {
            return displayContext.ToOutputSize(value, unit);
        }

        public bool Ready
        {
            get
            {
                // False until the watcher exists; it then reports the watched Analyse property's
                // readiness.
                return m_readyStateWatcher != null && m_readyStateWatcher.IsReady();
            }
        }

        private ReadyStateWatcher m_readyStateWatcher;

        public event EventHandler ReadyStateChanged;

        private void RaiseReadyStateChanged()
        {
            ReadyStateChanged?.Invoke(this, EventArgs.Empty);
        }

        #region IPerformanceMonitorSource Member
        /// <summary>
        /// Looked up through the service provider on every access. The assertion flags a missing
        /// monitor, and the draw hooks check for null before using it.
        /// </summary>
        public IPerformanceMonitor PerformanceMonitor
        {
            get
            {
                IPerformanceMonitor ipm =
                    ServiceProviderExtensions.GetService<IPerformanceMonitor>(this);
                TraceHelper.Assert(ipm != null, false);
                return ipm;
            }
        }

        IPerformanceMonitor IPerformanceMonitorSource.GetPerformanceMonitor()
        {
            return PerformanceMonitor;
        }
        #endregion

        string IPhysicalKey.GetPhysicalKey()
        {
            return PhysicalKeyHelper.GetPhysicalKey(this);
        }

        /// <summary>
        /// Default z-order block for analysis layers; subclasses may override it.
        /// </summary>
        protected virtual int InternalGetZOrderBlock()
        {
            return 6000;
        }

        int ICustomZOrderBlock.GetZOrderBlock()
        {
            return InternalGetZOrderBlock();
        }

        protected virtual bool SendMessageToChilds(MessageTypes t)
        {
            // By default only the click's select query reaches the virtual children.
            if (t == MessageTypes.Select)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Messages other than those SendMessageToChilds allows never reach the virtual children.
        /// </summary>
        protected override bool InternalShouldGetAtProcessChilds(GetAtEventArgs e)
        {
            if (!SendMessageToChilds(e.MessageType))
            {
                return false;
            }

            // While the host locks the selection target on another component, the select query does
            // not reach this layer's elements, so a click cannot select them.
            if (e.MessageType == MessageTypes.Select
                && Control != null
                && Control.LockSelectionTarget
                && Control.SelectionTarget != this)
            {
                return false;
            }

            return base.InternalShouldGetAtProcessChilds(e);
        }

        /// <summary>
        /// The analysis applies its current measurement factor before the children are queried, as
        /// is also done in OnPerformLayout.
        /// </summary>
        protected override void InternalGetAtProcessChilds(GetAtEventArgs e)
        {
            if (Analyse != null)
            {
                Analyse.RealizeCurrentMeasurementFactor();
            }

            base.InternalGetAtProcessChilds(e);
        }

        private void FillVirtualChildQuadtree()
        {
            _vcQuadtree = new VirtualChildQuadtree(this);
        }

        private void InvalidateQuadtree()
        {
            _vcQuadtree = null;
        }

        /// <summary>
        /// Built lazily after each invalidation. The assertion fires if the tree holds more entries
        /// than the layer reports children, which would mean the tree is stale.
        /// </summary>
        internal VirtualChildQuadtree GetVirtualChildQuadtree()
        {
            if (_vcQuadtree == null)
            {
                FillVirtualChildQuadtree();
            }
            //sollte eigentlich nicht vorkommen
            TraceHelper.Assert(_vcQuadtree.Count <= VChildCount, "Der Quadtree scheint nicht aktuell zu sein!", false);

            return _vcQuadtree;
        }

        /// <summary>
        /// Maps element info requests onto the layer's abstract key, index and visibility members;
        /// a null key or a negative index yields no info, and a missing layer reports invisible.
        /// </summary>
        private class SelfDrawnAnalysisLayerElementInfoStub : VirtualChildProvidingLayerInfoStub
        {
            public SelfDrawnAnalysisLayerElementInfoStub(SelfDrawnAnalysisLayer layer)
                : base(layer)
            {
            }

            private SelfDrawnAnalysisLayer _SelfDrawnAnalysisLayer => (SelfDrawnAnalysisLayer)_Layer;

            public override IElementInfo GetElementInfo(int index)
            {
                object key =
                    _SelfDrawnAnalysisLayer?.InternalIndexToKey(index);
                if (key == null)
                {
                    return null;
                }

                return new ElementInfo(this, key, index);
            }

            public override IElementInfo GetElementInfo(object key)
            {
                int index =
                    _SelfDrawnAnalysisLayer?.InternalKeyToIndex(key) ?? -1;
                if (index < 0)
                {
                    return null;
                }
                return new ElementInfo(this, key, index);
            }

            public override bool GetVisible(IElementInfo info)
            {
                bool vis =
                    _SelfDrawnAnalysisLayer?.InternalIsElementVisble(info) ?? false;
                return vis;
            }
        }


        /// <summary>
        /// Created once on first access and reused afterwards.
        /// </summary>
        public ElementInfoCollection ElementInfos
        {
            get
            {
                if (_ElementInfos == null)
                {
                    _ElementInfos = new ElementInfoCollection(new SelfDrawnAnalysisLayerElementInfoStub(this));
                }
                return _ElementInfos;
            }
        }

        #region IGeoProjectionSupport
        /// <summary>
        /// True unless the analysis implements projection support and refuses it.
        /// </summary>
        public bool SupportsProjecting => !(Analyse is IGeoProjectionSupport gps) || gps.SupportsProjecting;

        /// <summary>
        /// The analysis is projected first and the layer's own mask afterwards.
        /// </summary>
        public virtual void ProjectTo(GeoProjectionArgs e)
        {
            OnMapProjectionChanged(e);
            TransformMask(e);
        }

        private void TransformMask(GeoProjectionArgs e)
        {
            // Betrifft nur Self-Masks
            if (Mask == null || MaskMode != MaskMode.Self)
            {
                return;
            }

            // A mask without projection settings is first wrapped in a SimpleMask tagged with the
            // previous map settings, so that GetProjectedInstance knows its source projection.
            // Both assignments go through the Mask setter and raise its events.
            if (Mask.ProjectionSettings == null)
            {
                Mask = new SimpleMask(Mask.Mask, e.PreviousMapSettings);
            }

            Mask = Mask.GetProjectedInstance(e.Destination);
        }

        /// <summary>
        /// After projecting the analysis, its sizes are marked valid and the virtual children are
        /// rebuilt with the selection preserved, since their geometry changed.
        /// </summary>
        protected virtual void OnMapProjectionChanged(GeoProjectionArgs e)
        {
            if (Analyse is IGeoProjectionSupport igps)
            {
                igps.ProjectTo(e);
            }

            if (Analyse != null)
            {
                Analyse.SetCurrentSizesValid();
            }

            this.UpdateVirtualChilds(true);
        }

        /// <summary>
        /// Taken from the nearest GeographicArea ancestor; null when there is none.
        /// </summary>
        public SpatialReference ProjectionSettings => GeographicArea?.ProjectionSettings;
        #endregion

        /// <summary>
        /// Quadtree over the virtual children; null means it must be rebuilt.
        /// </summary>
        private VirtualChildQuadtree _vcQuadtree;

        private ElementInfoCollection _ElementInfos;
    }
}

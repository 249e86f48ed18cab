/*
 * Shows a logical map layer inside a windowless component tree, hands most work on to that layer,
 * and builds the layer's elements as child components only when they are asked for.
 * SetLogicalLayer hooks the layer's Invalidated and ComponentPropertyChanged events and pushes the
 * effective mask to it, after unhooking the previous layer and discarding everything derived from
 * it. Wrappers are created by GetChild, keyed by element key in m_generated and added to Childs.
 * Hit tests and polygon queries resolve elements through the logical layer and return those
 * wrappers. Drawing is done entirely by the logical layer. ResetList throws away the wrappers and
 * the lazily built data source whenever the logical layer, its physical map or its projection
 * changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Geometry;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Projection;
using BriveVik.WindowlessComponents.Special.Properties;
using Resources = BriveVik.WindowlessComponents.Special.Properties.Resources;
using ParallelogramF = BriveVik.Drawing.Drawing2D.ParallelogramF;
using Matrix = BriveVik.Drawing.Drawing2D.Matrix;

namespace BriveVik.WindowlessComponents.Special.Predefined
{
    /// <summary>
    /// Geographische Ebene: stellt eine logische Ebene (<see cref="ILogicalLayer"/>) innerhalb
    /// eines <see cref="GeographicArea"/> dar. Ihre Elemente werden bei Bedarf als virtuelle
    /// Kindelemente (<see cref="MapObjectWrapper"/>) erzeugt.
    /// </summary>
    public class GeographicLayer : WindowlessContainer, IVirtualChildProvidingLayer, IUseMirroredCoordinates, IGeoProjectionSupport, ICustomZOrderBlock, IMaskableEx, IIconProvider, BriveVik.Data.Common.IDataSourceSource, BriveVik.Common.Interfaces.IResetable, IHasScaleDependentStyles, IHierarchySupport, IGeographicStructureBased, BriveVik.Common.Interfaces.IBatchUpdate
    {
        #region Nested types

        /// <summary>Änderungskategorien, die eine Ebene zusätzlich meldet.</summary>
        public static class LTCategory
        {
            /// <summary>Die Geometrie/Sichtbarkeit der logischen Ebene hat sich geändert (Maske, Filter).</summary>
            public const ChangeCategory LogicalGeochemish = ChangeCategory.ExtendedChange | ChangeCategory.VisualOutputChanged;
            /// <summary>Eine Analyse der Ebene hat sich geändert.</summary>
            public const ChangeCategory Analysis = ChangeCategory.ExtendedChange | ChangeCategory.PropertyChanged;
        }

        /// <summary>Meldet, dass sich die physikalische Karte der Ebene geändert hat.</summary>
        public class PhysicalMapChangedEventArgs : LTComponentChangedEventArgs
        {
            /// <summary>
            /// Uses AllChanged because a new physical map can affect every aspect of the layer.
            /// </summary>
            public PhysicalMapChangedEventArgs()
                : base(ChangeCategory.AllChanged)
            {
            }
        }

        /// <summary>Meldet den Austausch der logischen Ebene.</summary>
        public class LogicalLayerChangedEventArgs : EventArgs
        {
            /// <summary>
            /// Either layer may be null: the first SetLogicalLayer call passes a null old layer,
            /// and SetLogicalLayer(null) passes a null new one.
            /// </summary>
            public LogicalLayerChangedEventArgs(ILogicalLayer oldLogicalLayer, ILogicalLayer newLogicalLayer)
            {
                this.OldLogicalLayer = oldLogicalLayer;
                this.NewLogicalLayer = newLogicalLayer;
            }

            public ILogicalLayer OldLogicalLayer { get; private set; }
            public ILogicalLayer NewLogicalLayer { get; private set; }
        }

        /// <summary>Filter der ausgewählten Elemente einer Ebene (nach Schlüssel).</summary>
        public class SelectionFilter : IFilter
        {
            /// <summary>
            /// With a null layer, Contains answers false for every key.
            /// </summary>
            private readonly GeographicLayer m_layer;

            public SelectionFilter(GeographicLayer layer)
            {
                m_layer = layer;
            }

            /// <summary>
            /// Only keys whose wrapper has already been generated can count as selected; an element
            /// that was never wrapped is reported as not selected. The private dictionary of the
            /// layer is read directly.
            /// </summary>
            public bool Contains(object key)
            {
                if (m_layer == null)
                    return false;
                MapObjectWrapper mow;
                return m_layer.m_generated.TryGetValue(key, out mow) && mow.Selected;
            }
        }

        /// <summary>Kontext für die Polygonprüfung eines Ebenenelements.</summary>
        public class LayerElementGetInPolygonContext : IGetInPolygonContext
        {
            private readonly ILayerElement m_element;
            private readonly Matrix m_compositeTransform;

            public LayerElementGetInPolygonContext(ILayerElement element, Matrix compositeTransform)
            {
                m_element = element;
                m_compositeTransform = compositeTransform;
            }

            /// <summary>
            /// Uses the element's own polygon when it is IPolygonBound with a non-null Shape;
            /// otherwise the four corners of its placement rectangle form the polygon.
            /// </summary>
            public PolyPolygonF GetShape()
            {
                IPolygonBound pb = m_element as IPolygonBound;
                if (pb != null && pb.Shape != null)
                    return pb.Shape;
                return new PolygonF(new ParallelogramF(m_element.ParentPlacement).Corners);
            }

            /// <summary>
            /// Returns the element's representative point whatever forceInShape says.
            /// </summary>
            public PointF GetPivot(bool forceInShape)
            {
                return m_element.RepresentativePoint;
            }

            /// <summary>
            /// The same matrix is shared by all contexts of one GetChildsIn call, because it is
            /// read once before the loop.
            /// </summary>
            public Matrix GetCompositeTransform()
            {
                return m_compositeTransform;
            }
        }

        #endregion

        /// <summary>
        /// Null until SetLogicalLayer gets a layer; most members then return neutral values (0,
        /// false, null, empty) instead of failing.
        /// </summary>
        private ILogicalLayer m_logicalLayer;
        /// <summary>
        /// Cache from element key to generated wrapper; each entry is also in Childs, and both are
        /// emptied together by ResetList.
        /// </summary>
        private readonly Dictionary<object, MapObjectWrapper> m_generated = new Dictionary<object, MapObjectWrapper>();
        private IMask m_mask;
        private MaskMode m_maskMode;
        /// <summary>
        /// Nesting counter: physical map changes are dropped while it is above zero.
        /// </summary>
        private int m_ignorePhysicalMapChanged;
        /// <summary>
        /// Built on the first GetList call and disposed by ResetList, so it never outlives the
        /// wrappers it lists.
        /// </summary>
        private GeographicLayerDataSource m_dataSource;
        /// <summary>
        /// Starts at 1, which per its property summary means full adaption.
        /// </summary>
        private float m_signatureScaleAdaptionWeight = 1f;

        /// <summary>
        /// The weak event is created before anything else, so MaskChanged is usable as soon as
        /// construction ends.
        /// </summary>
        public GeographicLayer()
        {
            this.MaskChanged = new BriveVik.Common.EventsHandling.WeakEvent<MaskChangedEventHandler>();
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the mask event exists before the
        /// logical layer is attached.
        /// </summary>
        public GeographicLayer(ILogicalLayer ll)
            : this()
        {
            this.SetLogicalLayer(ll);
        }

        /// <summary>
        /// Unhooks from the logical layer first so it can no longer call back into a disposed
        /// layer; ResetList then disposes the wrappers and the data source before the base
        /// container goes away.
        /// </summary>
        public override void Dispose()
        {
            this.DetachLogicalLayer(m_logicalLayer);
            this.ResetList();
            base.Dispose();
        }

        #region Events

        /// <summary>Wird ausgelöst, wenn die logische Ebene ausgetauscht wurde.</summary>
        public event EventHandler<LogicalLayerChangedEventArgs> LogicalLayerChanged;

        /// <summary>Wird ausgelöst, wenn sich die physikalische Karte der Ebene geändert hat.</summary>
        public event EventHandler PhysicalMapChanged;

        /// <summary>Wird ausgelöst, wenn sich der Bereitschaftszustand geändert hat.</summary>
        public event EventHandler ReadyStateChanged;

        /// <summary>Zeichnen der Flächen (an die logische Flächenebene weitergereicht).</summary>
        public event AreaPaintHandler AreaPaint
        {
            // Handlers are added to the logical layer current at that moment; if it is not an area
            // layer, or none is set, the handler is simply not registered. Exchanging the logical
            // layer later does not move them.
            add { ILogicalAreaLayer l = m_logicalLayer as ILogicalAreaLayer; if (l != null) l.AreaPaint += value; }
            remove { ILogicalAreaLayer l = m_logicalLayer as ILogicalAreaLayer; if (l != null) l.AreaPaint -= value; }
        }

        /// <summary>
        /// Verbindet die Zeichen-Ereignisse mit der logischen Ebene. AreaPaint, AreaTextPaint und
        /// BorderPaint werden beim Anmelden direkt an die logische Ebene weitergereicht, so dass
        /// hier nichts nachzuholen ist.
        /// </summary>
        protected virtual void ConnectPaintEvents()
        {
        }

        /// <summary>Zeichnen der Flächentexte (an die logische Textebene weitergereicht).</summary>
        public event AreaTextPaintHandler AreaTextPaint
        {
            // Same forwarding as AreaPaint, for layers that are ILogicalAreatextLayer.
            add { ILogicalAreatextLayer l = m_logicalLayer as ILogicalAreatextLayer; if (l != null) l.AreaTextPaint += value; }
            remove { ILogicalAreatextLayer l = m_logicalLayer as ILogicalAreatextLayer; if (l != null) l.AreaTextPaint -= value; }
        }

        /// <summary>Zeichnen der Grenzen (an die logische Grenzebene weitergereicht).</summary>
        public event BorderPaintHandler BorderPaint
        {
            // A dead border layer takes precedence; only when the logical layer is not one is it
            // tried as ILogicalBorderLayer, and otherwise the handler is not registered.
            add { ILogicalDeadBorderLayer l = m_logicalLayer as ILogicalDeadBorderLayer; if (l != null) l.BorderPaint += value; else if (m_logicalLayer is ILogicalBorderLayer b) b.BorderPaint += value; }
            remove { ILogicalDeadBorderLayer l = m_logicalLayer as ILogicalDeadBorderLayer; if (l != null) l.BorderPaint -= value; else if (m_logicalLayer is ILogicalBorderLayer b) b.BorderPaint -= value; }
        }

        /// <summary>
        /// Nothing happens without subscribers.
        /// </summary>
        protected void RaiseReadyStateChanged()
        {
            this.ReadyStateChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Bis zum passenden Ende werden Änderungen der physikalischen Karte nicht gemeldet.</summary>
        public void BeginIgnorePhysicalMapChanged()
        {
            // Calls nest: two Begin calls need two End calls before notifications go out again.
            m_ignorePhysicalMapChanged++;
        }

        public void EndIgnorePhysicalMapChanged()
        {
            // Each call undoes one Begin call; once the count is back to zero, changes are
            // reported again.
            m_ignorePhysicalMapChanged--;
        }

        /// <summary>
        /// A change that arrives while ignored is dropped, not replayed at the matching End call.
        /// </summary>
        protected virtual void OnPhysicalMapChanged()
        {
            if (m_ignorePhysicalMapChanged > 0)
                return;
            // Wrappers refer to elements of the old map, so they are discarded before anything
            // else; RecheckLocation then takes the new extent, so event handlers already see the
            // updated Location.
            this.ResetList();
            this.RecheckLocation();
            this.PhysicalMapChanged?.Invoke(this, EventArgs.Empty);
            this.RaiseChanged(new PhysicalMapChangedEventArgs());
            this.Invalidate();
        }

        /// <summary>Meldet die Invalidierung eines Elements als Invalidierung der Ebene.</summary>
        public void RaiseInvalidatedExt(ParallelogramF par)
        {
            // A null parallelogram repaints the whole layer.
            if (par == null)
                this.Invalidate();
            else
                this.Invalidate(par);
        }

        #endregion

        #region Logical layer

        /// <summary>Die dargestellte logische Ebene.</summary>
        public ILogicalLayer LogicalLayer
        {
            get { return m_logicalLayer; }
        }

        /// <summary>The geographic structure shown is the logical layer.</summary>
        public IGeographicStructure GetGeographicStructure()
        {
            // The logical layer itself serves as the structure; null when none is set.
            return m_logicalLayer;
        }

        #region IBatchUpdate

        /// <summary>
        /// Depth of nested batches; each Begin call is matched by one End call.
        /// </summary>
        private int m_batchUpdateCount;

        /// <summary>
        /// Opens a batch of changes: the layer stays in its init state until the matching
        /// EndBatchUpdate, and a logical layer that supports batches opens one as well.
        /// </summary>
        public void BeginBatchUpdate()
        {
            // BeginInit is called once per batch level, so nested batches also nest the init
            // state; the logical layer opens its batch only if it implements IBatchUpdate.
            m_batchUpdateCount++;
            BeginInit();
            (m_logicalLayer as BriveVik.Common.Interfaces.IBatchUpdate)?.BeginBatchUpdate();
        }

        /// <summary>
        /// True while at least one batch is open.
        /// </summary>
        public bool BatchUpdateInProgress => m_batchUpdateCount > 0;

        public void EndBatchUpdate()
        {
            // Unwinds in reverse order of BeginBatchUpdate: the logical layer closes its batch
            // before this layer leaves its init state.
            m_batchUpdateCount--;
            (m_logicalLayer as BriveVik.Common.Interfaces.IBatchUpdate)?.EndBatchUpdate();
            EndInit();
        }

        #endregion IBatchUpdate

        /// <summary>Setzt die dargestellte logische Ebene.</summary>
        public virtual void SetLogicalLayer(ILogicalLayer ll)
        {
            // Setting the same instance again does nothing and raises no events.
            if (object.ReferenceEquals(ll, m_logicalLayer))
                return;

            ILogicalLayer old = m_logicalLayer;
            // The old layer is unhooked before the cache is cleared, so its events cannot reach
            // this layer during the exchange.
            this.DetachLogicalLayer(old);
            this.ResetList();
            m_logicalLayer = ll;
            this.AttachLogicalLayer(ll);
            // The mask is pushed only when one is in effect; with no effective mask the new layer
            // keeps whatever mask it already had.
            if (ll != null && this.EffectiveMask != null)
                ll.Mask = this.EffectiveMask;

            // Location follows the new layer's extent before any event is raised; after that,
            // LogicalLayerChanged, the property change and the repaint follow in this order.
            this.RecheckLocation();
            this.LogicalLayerChanged?.Invoke(this, new LogicalLayerChangedEventArgs(old, ll));
            this.RaisePropertyChanged(ChangeCategory.PropertyChanged, "LogicalLayer", old, ll);
            this.Invalidate();
        }

        /// <summary>
        /// Null is accepted so SetLogicalLayer can attach without checking.
        /// </summary>
        private void AttachLogicalLayer(ILogicalLayer ll)
        {
            if (ll == null)
                return;
            ll.Invalidated += this.LogicalLayer_Invalidated;
            ll.ComponentPropertyChanged += this.LogicalLayer_ComponentPropertyChanged;
        }

        /// <summary>
        /// Mirror of AttachLogicalLayer; must remove exactly the handlers added there.
        /// </summary>
        private void DetachLogicalLayer(ILogicalLayer ll)
        {
            if (ll == null)
                return;
            ll.Invalidated -= this.LogicalLayer_Invalidated;
            ll.ComponentPropertyChanged -= this.LogicalLayer_ComponentPropertyChanged;
        }

        /// <summary>
        /// Any invalidation of the logical layer repaints the whole layer; the region in the
        /// arguments is not used.
        /// </summary>
        private void LogicalLayer_Invalidated(object sender, InvalidationEventArgs e)
        {
            this.Invalidate();
        }

        /// <summary>
        /// A change of the "PhysicalLayer" property counts as a new physical map (cache reset,
        /// relocation, events); every other property only causes a repaint.
        /// </summary>
        private void LogicalLayer_ComponentPropertyChanged(object child, string property, object oldVal, object newVal)
        {
            if (property == "PhysicalLayer")
                this.OnPhysicalMapChanged();
            else
                this.Invalidate();
        }

        /// <summary>Meldet den Ebenen, dass sich die übergeordnete Karte/Gruppe geändert hat: eine kontextabhängige logische
        /// Ebene erfährt die Ebenen ihrer Gruppe als ihre Nachbarn (eine Beschriftung findet so die Symbole, die sie beschriftet).</summary>
        public void InformGrandparentsChanged()
        {
            // Only a context-dependent logical layer whose parent is a CompoundLayerBase gets
            // neighbours. The array includes this layer's own logical layer and has a null entry
            // for each sibling layer without one.
            if (m_logicalLayer is ICompoundContextDependent ccd && this.Parent is CompoundLayerBase group)
                ccd.LayersNearby = group.Childs.OfType<GeographicLayer>().Select(_gl => _gl.LogicalLayer).ToArray();
            // Location and repaint are refreshed whether or not neighbours were set.
            this.RecheckLocation();
            this.Invalidate();
        }

        /// <summary>Ob detailliertere Geometrien je nach Zoomstufe verwendet werden.</summary>
        public bool UseZoomdependentDetails
        {
            // Reads false and ignores writes while no logical layer is set.
            get { return m_logicalLayer != null && m_logicalLayer.UseZoomdependentDetails; }
            set
            {
                if (m_logicalLayer != null)
                    m_logicalLayer.UseZoomdependentDetails = value;
            }
        }

        /// <summary>Überschreibt vorübergehend <see cref="UseZoomdependentDetails"/>; null hebt das auf.</summary>
        public bool? ForceUseZoomdependentDetailsTemporary { get; set; }

        /// <summary>
        /// A non-null temporary value wins: with ForceUseZoomdependentDetailsTemporary = false and
        /// UseZoomdependentDetails = true, drawing runs without details.
        /// </summary>
        protected virtual bool ShouldLogicalLayerUseZoomdependentDetails()
        {
            return this.ForceUseZoomdependentDetailsTemporary ?? this.UseZoomdependentDetails;
        }

        /// <summary>Das Koordinatensystem der logischen Ebene.</summary>
        public SpatialReference ProjectionSettings
        {
            // Null while no logical layer is set.
            get { return m_logicalLayer?.ProjectionSettings; }
        }

        /// <summary>Die Ausdehnung der logischen Ebene in deren Koordinaten.</summary>
        public RectangleF Bounds
        {
            // Empty without a logical layer; otherwise the logical layer's ParentPlacement.
            get { return m_logicalLayer == null ? RectangleF.Empty : m_logicalLayer.ParentPlacement; }
        }

        /// <summary>Das übergeordnete geographische Gebiet (auch über Ebenengruppen hinweg).</summary>
        public GeographicArea GeographicArea
        {
            // Searches up through all parents, so layer groups between the layer and the area do
            // not matter.
            get { return this.FindTypedParent<GeographicArea>(); }
        }

        /// <summary>Ob die Ebene bereit ist (die logische Ebene ist gesetzt).</summary>
        public virtual bool Ready
        {
            // Derived layers can demand more than a set logical layer.
            get { return m_logicalLayer != null; }
        }

        /// <summary>Übernimmt die Lage aus der Ausdehnung der logischen Ebene.</summary>
        public void RecheckLocation()
        {
            // Without a logical layer or with an empty extent, the previous Location is kept.
            if (m_logicalLayer == null)
                return;
            RectangleF bounds = m_logicalLayer.ParentPlacement;
            if (bounds.IsEmpty)
                return;
            ParallelogramF loc = new ParallelogramF(bounds);
            // Location is only assigned when it really differs.
            if (!loc.Equals(base.Location))
                base.Location = loc;
        }

        #endregion

        #region Projection

        public virtual bool SupportsProjecting
        {
            get
            {
                IGeoProjectionSupport gps = m_logicalLayer as IGeoProjectionSupport;
                // False when the logical layer does not implement IGeoProjectionSupport or refuses
                // to project.
                return gps != null && gps.SupportsProjecting;
            }
        }

        /// <summary>
        /// Does nothing unless the logical layer can project. Wrappers are discarded before
        /// projecting because the geometry of their elements changes; the location is then taken
        /// from the projected extent.
        /// </summary>
        public virtual void ProjectTo(GeoProjectionArgs e)
        {
            IGeoProjectionSupport gps = m_logicalLayer as IGeoProjectionSupport;
            if (gps == null || !gps.SupportsProjecting)
                return;
            this.ResetList();
            gps.ProjectTo(e);
            this.RecheckLocation();
            this.Invalidate();
        }

        /// <summary>Projiziert die Ebene in das Koordinatensystem des angegebenen Gebiets.</summary>
        public void ProjectTo(GeographicArea area)
        {
            // An area without projection settings leaves the layer as it is.
            if (area == null || SpatialReference.IsNullOrEmpty(area.ProjectionSettings))
                return;
            // Equal systems need no work. Without a logical layer, ProjectionSettings is null, so
            // this check fails, but ProjectTo(GeoProjectionArgs) then returns because there is no
            // projecting layer.
            if (SpatialReference.Equals(this.ProjectionSettings, area.ProjectionSettings))
                return;
            // Projects from the layer's own system into the area's system, over the layer's
            // current Bounds.
            this.ProjectTo(new GeoProjectionArgs(this.ProjectionSettings, area.ProjectionSettings, this.Bounds));
        }

        /// <summary>
        /// The explicit implementation routes to the virtual property so overrides also apply
        /// through the interface.
        /// </summary>
        bool IGeoProjectionSupport.SupportsProjecting
        {
            get { return this.SupportsProjecting; }
        }

        /// <summary>
        /// Routes through the virtual method so overrides also apply through the interface.
        /// </summary>
        void IGeoProjectionSupport.ProjectTo(GeoProjectionArgs e)
        {
            this.ProjectTo(e);
        }

        #endregion

        #region Z-Order

        /// <summary>Liefert den ZOrder-Block, auf dem die Ebene gezeichnet wird.</summary>
        protected virtual int InternalGetZOrderBlock()
        {
            // Block 1000 is used while no logical layer is set.
            return m_logicalLayer == null ? 1000 : m_logicalLayer.PreferredZOrderBlock;
        }

        /// <summary>
        /// Routes to the virtual method so derived layers can choose another block.
        /// </summary>
        int ICustomZOrderBlock.GetZOrderBlock()
        {
            return this.InternalGetZOrderBlock();
        }

        #endregion

        #region Mask

        public IMask Mask
        {
            get { return m_mask; }
            set
            {
                // Compared with object.Equals, so assigning an equal mask raises nothing.
                if (object.Equals(m_mask, value))
                    return;
                IMask old = m_mask;
                m_mask = value;
                // ApplyMask gets the previous own mask as the old value for the MaskChanged
                // notification.
                this.ApplyMask(old);
                this.RaisePropertyChanged(LTCategory.LogicalGeochemish | ChangeCategory.PropertyChanged, "Mask", old, value);
            }
        }

        /// <summary>
        /// The mask in effect before the change is passed to ApplyMask, which pushes the effective
        /// mask to the logical layer again and fires MaskChanged.
        /// </summary>
        public MaskMode MaskMode
        {
            get { return m_maskMode; }
            set
            {
                if (m_maskMode == value)
                    return;
                MaskMode old = m_maskMode;
                IMask oldMask = this.EffectiveMask;
                m_maskMode = value;
                this.ApplyMask(oldMask);
                this.RaisePropertyChanged(LTCategory.LogicalGeochemish | ChangeCategory.PropertyChanged, "MaskMode", old, value);
            }
        }

        /// <summary>
        /// Listeners are held through a weak event.
        /// </summary>
        public BriveVik.Common.EventsHandling.WeakEvent<MaskChangedEventHandler> MaskChanged { get; set; }

        /// <summary>
        /// An inherited mask only matters while the layer has no own mask; with an own mask,
        /// changes of the area's mask have no effect here.
        /// </summary>
        public void InformOnInheritedMaskChange(object sender, InheritedMaskChangedEventArgs e)
        {
            if (m_mask == null)
                this.ApplyMask(e.OldMask);
        }

        /// <summary>Die wirksame Maske: die eigene oder, wenn keine gesetzt ist, die der Karte.</summary>
        private IMask EffectiveMask
        {
            // The own mask wins: with an own mask A and an area mask B, A is in effect; once the
            // own mask is set to null, B takes over.
            get
            {
                if (m_mask != null)
                    return m_mask;
                GeographicArea ga = this.GeographicArea;
                return ga == null ? null : ga.Mask;
            }
        }

        /// <summary>Ob für die Ebene eine Maske wirkt.</summary>
        public bool IsMasked
        {
            // True for an own mask as well as for one inherited from the area.
            get { return this.EffectiveMask != null; }
        }

        /// <summary>
        /// Fires MaskChanged and repaints even when no logical layer is set.
        /// </summary>
        private void ApplyMask(IMask oldMask)
        {
            if (m_logicalLayer != null)
                m_logicalLayer.Mask = this.EffectiveMask;
            MaskChangedEventOps.Fire(this, oldMask);
            this.Invalidate();
        }

        #endregion

        #region Virtual childs

        /// <summary>Erzeugt das Kindelement für ein Element der logischen Ebene.</summary>
        protected virtual MapObjectWrapper InternalCreateChild()
        {
            // Derived layers override this to supply their own wrapper type; GetChild calls Init
            // on the result afterwards.
            return new MapObjectWrapper();
        }

        /// <summary>
        /// Always true, even without a logical layer.
        /// </summary>
        public bool HasVirtualChilds
        {
            get { return true; }
        }

        public int VChildCount
        {
            // Zero without a logical layer or element collection; otherwise the element count cast
            // to int.
            get { return m_logicalLayer == null || m_logicalLayer.Elements == null ? 0 : (int)m_logicalLayer.Elements.Count; }
        }

        public IVirtualChild GetVChild(int index)
        {
            // Valid indices are 0 to VChildCount - 1; the index is mapped to its key, so index and
            // key access share one cache.
            if (index < 0 || index >= this.VChildCount)
                return null;
            return this.GetChild(m_logicalLayer.Elements.IndexToKey((uint)index));
        }

        public IVirtualChild GetVChild(object key)
        {
            return this.GetChild(key);
        }

        /// <summary>
        /// Asks the logical layer, not the cache: a key can be contained without a wrapper having
        /// been generated.
        /// </summary>
        public bool ContainsVChild(object key)
        {
            return key != null && m_logicalLayer != null && m_logicalLayer.Elements != null && m_logicalLayer.Elements[key] != null;
        }

        public bool IsVChildGenerated(object key)
        {
            return this.IsChildGenerated(key);
        }

        /// <summary>Ob für den Schlüssel bereits ein Kindelement erzeugt wurde.</summary>
        public bool IsChildGenerated(object key)
        {
            // Null keys are never generated.
            return key != null && m_generated.ContainsKey(key);
        }

        /// <summary>Liefert das Kindelement für den Schlüssel; es wird bei Bedarf erzeugt.</summary>
        public MapObjectWrapper GetChild(object key)
        {
            // Null when the key, the logical layer or its elements are missing; nothing is cached
            // in that case.
            if (key == null || m_logicalLayer == null || m_logicalLayer.Elements == null)
                return null;

            MapObjectWrapper mow;
            // Repeated calls return the same wrapper until ResetList runs.
            if (m_generated.TryGetValue(key, out mow))
                return mow;

            // An unknown key also returns null without caching anything.
            ILayerElement element = m_logicalLayer.Elements[key];
            if (element == null)
                return null;

            // The wrapper is initialised with its element, cached, and then added to Childs, so it
            // is already found in the cache while AddChild runs.
            mow = this.InternalCreateChild();
            mow.Init(element);
            m_generated[key] = mow;
            this.AddChild(mow);
            return mow;
        }

        /// <summary>Wie <see cref="GetChild(object)"/>.</summary>
        public WindowlessComponent GetChildByKey(object key)
        {
            return this.GetChild(key);
        }

        /// <summary>Verwirft alle erzeugten Kindelemente und die Datenquelle.</summary>
        public void ResetList()
        {
            // Iterates over a copy of the wrappers so the dictionary is not enumerated while
            // children are removed and disposed.
            foreach (MapObjectWrapper mow in m_generated.Values.ToList())
            {
                this.Childs.Remove(mow);
                mow.Dispose();
            }
            m_generated.Clear();
            // The next GetList call builds a fresh data source for the current elements.
            if (m_dataSource != null)
            {
                m_dataSource.Dispose();
                m_dataSource = null;
            }
        }

        /// <summary>
        /// A layer is hit only where one of its elements is (a click beside the labels goes on to the layers below it).
        /// </summary>
        public override bool HitTest(HitTestArgs args)
        {
            // A point inside the layer's area counts as a hit only when GetChildsAt finds at least
            // one element there.
            return base.HitTest(args) && this.GetChildsAt(args).Count > 0;
        }

        public override List<WindowlessComponent> GetChildsAt(HitTestArgs args)
        {
            List<WindowlessComponent> result = new List<WindowlessComponent>();
            // A missing logical layer or an invisible layer yields an empty list.
            if (m_logicalLayer == null || !this.EffectiveVisible)
                return result;

            // The hit point comes in the parent's coordinates (as in WindowlessContainer.GetChildsAt);
            // it is taken into layer coordinates and the logical layer is asked which elements lie there.
            Matrix inverse = this.InverseCompositeTransform;
            // Without an inverse transform no tolerance can be computed, so nothing is hit.
            if (inverse == null)
                return result;
            PointF[] pts = new PointF[1];
            // The point is read in child coordinates; Retransform in finally restores the
            // arguments even if reading throws.
            args.Transform(this, TransformMethod.ToChilds);
            try
            {
                pts[0] = args.Point;
            }
            finally
            {
                args.Retransform();
            }

            // A tolerance of three device units, taken into layer coordinates.
            float tolerance = 3f * (float)inverse.GetScaleAvg();
            // The logical layer decides which elements lie at the point, using the current styling
            // context.
            ILayerElements picked = m_logicalLayer.Pick(new PickArgs(pts[0], this.GetStylingContext(), null, tolerance));
            if (picked == null)
                return result;
            foreach (ILayerElement element in picked)
            {
                // Each picked element is turned into its wrapper, which generates wrappers on
                // demand.
                MapObjectWrapper mow = this.GetChild(element.Key);
                if (mow != null)
                    result.Add(mow);
            }
            return result;
        }

        /// <summary>
        /// Checks every element of the logical layer, and each match generates its wrapper. The
        /// accuracy argument is not handed to the handler.
        /// </summary>
        public override List<WindowlessComponent> GetChildsIn(GetInPolygonHandler handler, PolyPolygonF poly, HitTestAccuracy accuracy)
        {
            List<WindowlessComponent> result = new List<WindowlessComponent>();
            if (m_logicalLayer == null || m_logicalLayer.Elements == null)
                return result;

            // The transform is read once and shared by all element contexts.
            Matrix transform = this.CompositeTransform;
            foreach (ILayerElement element in m_logicalLayer.Elements)
            {
                if (element == null)
                    continue;
                if (handler(poly, new LayerElementGetInPolygonContext(element, transform)))
                {
                    MapObjectWrapper mow = this.GetChild(element.Key);
                    if (mow != null)
                        result.Add(mow);
                }
            }
            return result;
        }

        /// <summary>Die Elemente im Polygon (Standard-Polygonprüfung).</summary>
        public List<WindowlessComponent> GetChildsIn(PolyPolygonF poly, HitTestAccuracy accuracy)
        {
            // Uses the polygon handler currently chosen by the base component.
            return this.GetChildsIn(GetCurrentPolygonHandlerDelegate(), poly, accuracy);
        }

        #endregion

        #region Data source

        /// <summary>Erzeugt die Datenquelle der Ebene.</summary>
        protected virtual GeographicLayerDataSource CreateGeographicLayerDataSource()
        {
            // Columns are generated automatically from the layer's data.
            GeographicLayerDataSource ds = new GeographicLayerDataSource(this);
            ds.AutoGenerateColumns();
            return ds;
        }

        /// <summary>Ergänzt die Datenquelle nach dem Erzeugen; true - sie wurde verändert.</summary>
        protected virtual bool InitializeGeographicLayerDataSource(GeographicLayerDataSource ds)
        {
            // Lets derived layers extend the data source; GetList ignores the return value.
            return false;
        }

        bool IListSource.ContainsListCollection
        {
            get { return false; }
        }

        /// <summary>Die Elemente der Ebene als Liste (Datenquelle).</summary>
        public virtual IList GetList()
        {
            // Built only while a logical layer is set, so the result is null otherwise; it is
            // cached until ResetList disposes it.
            if (m_dataSource == null && m_logicalLayer != null)
            {
                m_dataSource = this.CreateGeographicLayerDataSource();
                this.InitializeGeographicLayerDataSource(m_dataSource);
            }
            return m_dataSource;
        }

        BriveVik.Data.Common.IDataSource BriveVik.Data.Common.IDataSourceSource.GetList()
        {
            // Overrides of GetList must return an IDataSource, or this cast throws.
            return (BriveVik.Data.Common.IDataSource)GetList();
        }

        #endregion

        #region Drawing

        protected override void internalDrawContent(PaintArgs e)
        {
            // The base content is drawn first; the logical layer draws on top of it.
            base.internalDrawContent(e);
            if (m_logicalLayer == null)
                return;

            // The detail setting is switched only for this paint: when the layer stores false and
            // the temporary override is true, drawing runs with details and false is restored in
            // finally.
            bool oldDetails = m_logicalLayer.UseZoomdependentDetails;
            bool details = this.ShouldLogicalLayerUseZoomdependentDetails();
            if (details != oldDetails)
                m_logicalLayer.UseZoomdependentDetails = details;
            try
            {
                // The layers ask these arguments whether to go on (partial paint) and keep where
                // they broke off.
                var drawArgs = new InterruptableDrawArgs(e, this.GetStylingContext(), this.PerformPaintPartial, this.GetBrokenPaintData(e, true));
                m_logicalLayer.Draw(drawArgs);
                // The break-off point is stored only when drawing was actually interrupted.
                if (drawArgs.Interrupted)
                    this.SetBrokenPaintData(e, drawArgs.GetBrokenPaintData());
            }
            finally
            {
                // Restored even when drawing throws, so the temporary setting never sticks.
                if (details != oldDetails)
                    m_logicalLayer.UseZoomdependentDetails = oldDetails;
            }
        }

        /// <summary>Die generierten Kindelemente zeichnen sich nicht selbst; die Ebene zeichnet alles.</summary>
        protected override void internalDrawChilds(PaintArgs e)
        {
        }

        #endregion

        #region Signature scale adaption

        /// <summary>Gewichtung der Signaturanpassung beim Zoomen (1 - volle Anpassung).</summary>
        public float SignatureScaleAdaptionWeight
        {
            // Changed only through SetSignatureScaleAdaptionWeight.
            get { return m_signatureScaleAdaptionWeight; }
        }

        public void SetSignatureScaleAdaptionWeight(float weight)
        {
            // An unchanged weight causes no repaint; any change only repaints the layer.
            if (m_signatureScaleAdaptionWeight == weight)
                return;
            m_signatureScaleAdaptionWeight = weight;
            this.Invalidate();
        }

        #endregion

        #region Formatting

        public string FormatPosition(PointF pt)
        {
            GeographicArea ga = this.GeographicArea;
            // Without an area, coordinates are written as "X / Y" in the current culture, for
            // example "3.5 / 7".
            return ga == null ? string.Format("{0} / {1}", pt.X, pt.Y) : ga.FormatPosition(pt);
        }

        public string FormatDistance(float d)
        {
            GeographicArea ga = this.GeographicArea;
            // Without an area, the plain number is written in the current culture.
            return ga == null ? d.ToString() : ga.FormatDistance(d);
        }

        #endregion

        #region Icon

        public virtual IImage GetIcon(IconProviderArgs args)
        {
            // The icon is drawn from a XAML resource at the requested size and background colour.
            return IconHelper.GeticonFromXamlDef(typeof(GeographicLayer).FullName, Resources.GeometrischeFormXaml, args.Size, args.BackColor);
        }

        #endregion

        #region Reset, scale dependent styles, hierarchy

        // The layer hands these on to its logical layer; derived layers can refine or block them.

        bool BriveVik.Common.Interfaces.IResetable.Reset() => InternalReset();

        /// <summary>
        /// Routes to the virtual method so derived layers can change the rule.
        /// </summary>
        bool BriveVik.Common.Interfaces.IResetable.CanReset() => InternalCanReset();

        protected virtual bool InternalCanReset()
        {
            // False when the logical layer is missing or cannot be reset.
            return (LogicalLayer as BriveVik.Common.Interfaces.IResetable)?.CanReset() ?? false;
        }

        protected virtual bool InternalReset()
        {
            var resetable = LogicalLayer as BriveVik.Common.Interfaces.IResetable;
            if (resetable == null)
                return false;
            // The layer is repainted only when the reset reports success.
            bool result = resetable.Reset();
            if (result)
                Invalidate();
            return result;
        }

        /// <summary>
        /// As with the paint events, handlers go to the logical layer current at that moment and
        /// are not registered when it lacks scale-dependent styles.
        /// </summary>
        event EventHandler<ScaleDependentStylesChangedArgs> IHasScaleDependentStyles.ScaleDependentStylesChanged
        {
            add
            {
                if (LogicalLayer is IHasScaleDependentStyles styles)
                    styles.ScaleDependentStylesChanged += value;
            }
            remove
            {
                if (LogicalLayer is IHasScaleDependentStyles styles)
                    styles.ScaleDependentStylesChanged -= value;
            }
        }

        bool IHasScaleDependentStyles.HasScaleDependentStyles() => InternalHasScaleDependentStyles();

        IEnumerable<IScaleDependentStyleDescription> IHasScaleDependentStyles.GetScaleDependentStyleDescriptions() => InternalGetScaleDependentStyleDescriptions();

        protected virtual bool InternalHasScaleDependentStyles()
        {
            // False without a logical layer that has scale-dependent styles.
            return (LogicalLayer as IHasScaleDependentStyles)?.HasScaleDependentStyles() ?? false;
        }

        protected virtual IEnumerable<IScaleDependentStyleDescription> InternalGetScaleDependentStyleDescriptions()
        {
            // An empty sequence rather than null when the logical layer has none.
            return (LogicalLayer as IHasScaleDependentStyles)?.GetScaleDependentStyleDescriptions()
                ?? Enumerable.Empty<IScaleDependentStyleDescription>();
        }

        HierarchicalRootNodeCollection IHierarchySupport.GetRoots()
        {
            // A fresh collection on every call, so callers may change it freely.
            var roots = new HierarchicalRootNodeCollection();
            InternalEnumHierarchicalRoots(roots);
            return roots;
        }

        protected virtual void InternalEnumHierarchicalRoots(HierarchicalRootNodeCollection roots)
        {
            // Without hierarchy support in the logical layer, the collection stays empty.
            var source = (LogicalLayer as IHierarchySupport)?.GetRoots();
            if (source != null)
                roots.AddRange(source);
        }

        #endregion

        #region Xml

        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
            // Base elements are read first; the logical layer is then set through SetLogicalLayer,
            // so it is hooked up and its mask and location applied. The current layer serves as
            // the value when the XML holds none.
            helper.ReadElements(base.ReadXml);
            this.SetLogicalLayer(helper.Read(nameof(LogicalLayer), m_logicalLayer) as ILogicalLayer);
        }

        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            helper.WriteBaseClass(base.WriteXml);
            // Written under the same name that ReadXml reads, after the base class data.
            helper.Write(nameof(LogicalLayer), m_logicalLayer);
        }

        #endregion
    }
}

/*
 * Displays an aggregation structure as a map layer, working in the layer's own spatial reference.
 * AggregationBaseLayer subscribes to the change, key, ready-state and property events of the
 * assigned structure. It turns them into invalidation rectangles and re-raises them as
 * Invalidated, KeyChanged, PhysicalMapChanged and ReadyStateChanged. Structure coordinates are
 * mapped through a lazily built projection and a per-key cache of projected polygons, which the
 * event handlers clear. Element visibility under a mask comes from a per-key visibility cache, an
 * equivalent element filter, or a clip region that ApplyMask sets and RemoveMask undoes in strict
 * pairs. Assigning Structure rewires all subscriptions and caches, so most geometric members
 * depend on it being set and Ready.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using BriveVik.Common.ComponentModel;
using BriveVik.Common.ComponentModel.ReadyStatePattern;
using BriveVik.Common.Comparison;
using BriveVik.Common.EventHandlers;
using BriveVik.Common.EventsHandling;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Data.Common.Scripting;
using BriveVik.Data.Matching;
using BriveVik.Data.Matching.Tags;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Collections;
using BriveVik.Maps.Aggregation.Common;
using BriveVik.Maps.Aggregation.Elements;
using BriveVik.Maps.Aggregation.Layer.Internal;
using BriveVik.Maps.Aggregation.Layer.MacroSupport;
using BriveVik.Maps.Aggregation.Layer.MacroSupport.ScriptingContexts;
using BriveVik.Maps.Aggregation.Layer.Masks;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Physical.AggregationStructureEvents;
using BriveVik.Maps.Aggregation.Physical.Data;
using BriveVik.Maps.Aggregation.Physical.PointStructures;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Layout.ElementProperties;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.Scaling;
using BriveVik.Maps.Layout.Styles.StyleSizeConversion;
using BriveVik.Maps.Layout.Styles.UI;
using BriveVik.Maps.Layout.Winforms.Styles.UI;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.BasicImplementations;
using BriveVik.Maps.Providers.Geometry;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.Masks.RegionFuncs;
using BriveVik.Maps.Providers.Masks.VisibilityCache;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Projection;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Aggregation.Layer
{
	/// <summary>
	/// Derived classes implement Draw and can override the virtual hooks to change which events
	/// they react to, which areas they invalidate, which style they expose and how they respond to
	/// a projection change. The base class owns the subscriptions, the caches, selection, masking
	/// and persistence.
	/// </summary>
	[DefaultResourceClass(typeof(Layer_Resources))]
    public abstract class AggregationBaseLayer :
        IDisposable,
        ILogicalLayer,
        IGeographicStructure,
        IRectBound,
        IXmlSerializable,
        ICloneable,
        ISimpleMaskable,
        IPickSupport,
        IPhysicalMapBound,
        IMaskable,
        IFilterProvider,
        IHierarchySupport,
        IAreaBasedMacroSupport, IMacroSupport, ITagExpander, ILocalizableMacroSupport,
        ICompoundContextDependent,
        ICompoundContextInfoRequestor,
        ICompoundContextAllowDrawingOptimization,
        IKeyChangePossible,
        IStructureBound, IExternalResourceDependent,
        IListSource, IColoredElementChangedNotifier, ILayerSelectionTypeConverterProvider, IReadyState,
        IHasStyle,
        IMetricStyleSupport,
        ILayerSearchHints,
        IGeoProjectionSupport,
        ISupportsScaleSignaturesSizes,
        IHasScaleDependentStyles,
        IZoomDependentPainter, ISupportsReleaseTemporaryObjects,
        IPhysicalKey,
        IServiceProvider,
        IServiceProviderSite,
        IScriptingContextProviderProperty,
        IElementScriptingProvider
	{
        /// <summary>
        /// Die Struktur, auf die sich diese Ebene bezieht.
        /// </summary>
        private AggregationStructure m_structure = null; 

        /// <summary>
        /// Cached element collection. Elements builds it on first read. The Structure setter and
        /// every ready-state change reset it to null, so the next read builds a fresh collection
        /// against the current structure.
        /// </summary>
        protected ILayerElements _LayerElements;

        /// <summary>
        /// Backing field for Mask. Change it through the setter so that the weak change listener
        /// moves from the old mask to the new one.
        /// </summary>
        private IMask m_mask;

        /// <summary>
        /// Created in the constructor with RaiseReadyStateChanged as its callback. The Structure
        /// setter and the structure's ready-state handler call RaiseReadyStateChangedMaybe after
        /// their updates, and the helper decides whether ReadyStateChanged is actually raised.
        /// </summary>
        private ReadyStateChangedHelper m_rsh;

        /// <summary>
        /// Renders the layer. According to the ApplyMask comment, a derived implementation must
        /// call ApplyMask before drawing masked content and RemoveMask afterwards, once for each
        /// ApplyMask call.
        /// </summary>
        public abstract void Draw(DrawArgs dh);

        /// <summary>
        /// Der zuletzt verwendete Darstellungskontext.
        /// </summary>
        public IStylingContext LastStylingContext { get; protected set; } = StylingContextExtensions.CreateDummyContext();

        /// <summary>
        /// Subscribes to the mask listener before any mask is assigned. Every later Attach in the
        /// Mask setter therefore reaches m_maskChangeListener_MaskChanged, which clears the
        /// visibility cache and the element filter.
        /// </summary>
        public AggregationBaseLayer()
        {
            m_maskChangeListener.MaskChanged += m_maskChangeListener_MaskChanged;
            m_rsh = new ReadyStateChangedHelper(this, new Action(RaiseReadyStateChanged));
        }

        #region Eventbehandlung

        /// <summary>
        /// Alle Events (von der Datenquelle), die während eines Batch-Zyklus eintreffen, werden
        /// gesammelt und beim Ende des Batch-Zyklus gemeinsam verarbeitet.
        /// </summary>
        private List<AggregatesChangedEventArgs> m_ignoredEvents = new List<AggregatesChangedEventArgs>();
        /// <summary>
        /// Rectangles computed by the BeforeAggregatesChanged handler while the sender is in batch
        /// mode. The AfterAggregatesChanged handler merges them into its invalidation area when it
        /// receives BatchModeEnd and then clears the list. More than 50 entries are replaced by the
        /// whole layer extent.
        /// </summary>
        private List<RectangleF> m_ignoredInvalidateRectangles = new List<RectangleF>();

        /// <summary>
        /// Handler für das AfterAggregatesChanged-Event des Kernels
        /// </summary>
        private void Structure_AfterAggregatesChanged(object sender, AggregatesChangedEventArgs e)
        {
            // Removed districts leave the selection and the projected polygon cache before the
            // HandleAggregatesChanged gate below. The base gate returns false for DistrictRemoved,
            // so this cleanup would otherwise be skipped.
            if (e.HasReason(AggregatesChangedEventArgs.Reasons.DistrictRemoved))
            {
                foreach (object root in e.ChangedAggregates)
                {
                    if (m_selection.Contains(root))
                        m_selection.Remove(root);
                    InvalidateProjectedPolygon(root); // ggf. nichts tun, wenn kein Cache vorhanden
                }
            }

            // Also runs ahead of the gate, so ColoredElementChanged is raised for MetaDataChanged
            // events even when a derived layer ignores them.
            RaiseColoredElementChanged(e);

            // A false result ends handling here. In the base class that happens for KeyChanged,
            // DistrictAdded and DistrictRemoved.
            if (!HandleAggregatesChanged(e))
                return;
            // In batch mode a copy of the event, marked BatchModeFinished, is queued in
            // m_ignoredEvents, and nothing is invalidated or raised. The queue is replayed when an
            // event carrying the BatchModeEnd reason arrives.
            if (e.SenderState == AggregatesChangedEventArgs.SenderStates.InBatchMode)
            {
                // Es handelt sich i.d.R bereits um eine Sammlung von EventArgs, also den Event
                // nur merken, bis eine Batch-Phase beendet ist.

                AggregatesChangedEventArgs args2 = new AggregatesChangedEventArgs(
                    e.ChangedAggregates,
                    e.ChangedRoots,
                    AggregatesChangedEventArgs.SenderStates.BatchModeFinished,
                    e.Reason,
                    e.IsPhysicalMapChange);
                m_ignoredEvents.Add(args2);

                return;
            }

            // If the structure is not Ready, the notification is deferred through
            // m_bPendingPhysicalMapChangedEvent. m_structure_ReadyStateChanged raises it later and
            // resets the flag.
            if (e.IsPhysicalMapChange)
            {
                if (!Structure.Ready)
                {
                    // Wir warten, bis die physikalischen Kartenstruktur sich auf Ready gesetzt hat.
                    m_bPendingPhysicalMapChangedEvent = true;
                }
                else
                {
                    // The test is bitwise, so RootLayerChanged is found even when combined with
                    // other reasons. A new root layer makes both the structure-to-layer projection
                    // and every cached projected polygon stale, so both are dropped before
                    // subscribers are told.
                    bool bRootLayerChanged = ((e.Reason & AggregatesChangedEventArgs.Reasons.RootLayerChanged) == AggregatesChangedEventArgs.Reasons.RootLayerChanged);
                    if (bRootLayerChanged)
                    {
                        InvalidateProjectionStructureToLayer();
                        InvalidateProjectedPolygons();
                    }

                    this.RaisePhysicalMapChanged();
                }
            }

            // Collects the union of all affected rectangles in layer coordinates. If it is still
            // empty at the end, no Invalidated event is raised.
            RectangleF reprojectedInvalidationRect = RectangleF.Empty;

            IEnumerable<AggregatesChangedEventArgs> argsList = new AggregatesChangedEventArgs[] { e }; // Bei BatchModeStart.. BatchModeEnd kommen keine AggregatesChanged-Events, sondern die beim BatchModeEnd gesammelten.

            // For a BatchModeEnd event the queued copies replace the current event, so the
            // BatchModeEnd event itself contributes no keys or rectangles of its own.
            if (e.HasReason(AggregatesChangedEventArgs.Reasons.BatchModeEnd))
                argsList = m_ignoredEvents;

            // Above 50 events the per-key work is skipped. For example, 51 queued events
            // invalidate the whole ParentPlacement and clear the complete polygon and visibility
            // caches at once.
            if (argsList.Count() > 50) // Wenn Sammlung zu gross, alles invalidieren.
            {
                reprojectedInvalidationRect = ParentPlacement;
                InvalidateProjectedPolygons();
                m_visCache.Invalidate();
            }
            else
            {
                foreach (AggregatesChangedEventArgs args in argsList)
                {
                    // Null ChangedAggregates means the changed scope is unknown. The handler falls
                    // back to a full invalidation and stops looking at the remaining events,
                    // because the whole extent already covers them.
                    if (args.ChangedAggregates == null)
                    {
                        reprojectedInvalidationRect = ParentPlacement;
                        InvalidateProjectedPolygons();
                        m_visCache.Invalidate();
                        break;
                    }

                    // Rectangles are merged with RectangleF.Union. For example, (0,0,10,10) and
                    // (20,5,5,5) give (0,0,25,10), the smallest rectangle containing both.
                    foreach (var rect in GetInvalidationArea(args))
                    {
                        if (reprojectedInvalidationRect.IsEmpty)
                            reprojectedInvalidationRect = rect;
                        else
                            reprojectedInvalidationRect = RectangleF.Union(reprojectedInvalidationRect, rect);
                    }


                    // For each changed key, the derived-class hook runs (by default it drops the
                    // cached projected polygon) and the cached visibility for that key is
                    // forgotten.
                    foreach (object root in args.ChangedAggregates)
                    {
                        ExplicitInvalidateElement(root, args);
                        m_visCache.Invalidate(root);
                    }
                }
            }

            // Rectangles collected by the before-handler during the batch are applied here. More
            // than spamPrevention (50) of them collapse to the full extent instead of being merged
            // one by one.
            if (e.HasReason(AggregatesChangedEventArgs.Reasons.BatchModeEnd))
            {
                // Alle in der BatchModePhase während BeforeAggregatesChanged angesammelten
                // Invalidate-Rechtecke sollen nun zum Tragen kommen.

                const int spamPrevention = 50;
                if (m_ignoredInvalidateRectangles.Count > spamPrevention)
                {
                    reprojectedInvalidationRect = ParentPlacement;
                }
                else
                {
                    foreach (RectangleF rt in m_ignoredInvalidateRectangles)
                    {
                        if (reprojectedInvalidationRect.IsEmpty)
                            reprojectedInvalidationRect = rt;
                        else
                            reprojectedInvalidationRect = RectangleF.Union(reprojectedInvalidationRect, rt);
                    }
                }

                // Cleared in both branches, so the next batch starts with an empty list.
                m_ignoredInvalidateRectangles.Clear();
            }

            // RaiseInvalidated still does nothing while the structure or its BaseLayer is null.
            if (!reprojectedInvalidationRect.IsEmpty)
            {
                this.RaiseInvalidated(this, reprojectedInvalidationRect);
            }

            // The queue is cleared only after it has been processed, because argsList refers to
            // the same list for BatchModeEnd events.
            if (e.HasReason(AggregatesChangedEventArgs.Reasons.BatchModeEnd))
                m_ignoredEvents.Clear();
        }

        /// <summary>
        /// Handler für das BeforeAggregatesChanged-Event des Kernels
        /// </summary>
        private void Structure_BeforeAggregatesChanged(object sender, AggregatesChangedEventArgs e)
        {
            // Uses the same gate as the after-handler, so a derived layer that rejects an event
            // ignores both its phases.
            if (!HandleAggregatesChanged(e))
                return;

            // Die Änderungen wirken nur auf diese Ebene, daher diese invalidieren.

            RectangleF reprojectedInvalidationRect = RectangleF.Empty;
            // Invalidation areas are computed before the change is applied, so the old extent of
            // the affected areas is repainted. The after-handler adds the new extent.
            foreach (RectangleF rect in GetInvalidationArea(e))
            {
                if (reprojectedInvalidationRect.IsEmpty)
                    reprojectedInvalidationRect = rect;
                else
                    reprojectedInvalidationRect = RectangleF.Union(reprojectedInvalidationRect, rect);
            }

            if (!reprojectedInvalidationRect.IsEmpty)
            {
                // During a batch the merged rectangle is stored instead of raised. The
                // after-handler picks it up at BatchModeEnd.
                if (e.SenderState == AggregatesChangedEventArgs.SenderStates.InBatchMode)
                {
                    m_ignoredInvalidateRectangles.Add(reprojectedInvalidationRect);
                }
                else
                    RaiseInvalidated(this, reprojectedInvalidationRect);
            }

            // A null ChangedAggregates is skipped here. The after-handler treats that case with a
            // full invalidation.
            if (e.ChangedAggregates != null)
                foreach (object root in e.ChangedAggregates)
                {
                    ExplicitInvalidateElement(root, e);
                    m_visCache.Invalidate(root);
                }
        }

        /// <summary>
        /// Follows BaseLayer recursively through nested aggregation structures until it reaches one
        /// that is not an AggregationStructure. For example, A based on B, based on root R, returns
        /// R. Any other input, including null, is returned unchanged.
        /// </summary>
        internal static IGeographicStructure GetRootLayer(IGeographicStructure st)
        {
            if (st is AggregationStructure)
                return GetRootLayer(((AggregationStructure)st).BaseLayer);
            else
                return st;
        }

        #endregion

        #region *** Structure/Metastruktur ***

        /// <summary>
        /// Die Struktur, auf die sich diese Ebene bezieht.
        /// </summary>
        public AggregationStructure Structure
        {
            get
            {
                return m_structure;
            }
            set
            {
                // Reassigning the same structure is a no-op, so no events are raised and no caches
                // are dropped.
                if (m_structure == value)
                    return;

                // Handlers are detached only from structures that pass the ILTComponent test,
                // which matches the condition used when attaching below. Null fails the test.
                if (m_structure is ILTComponent)
                {
                    m_structure.AfterAggregatesChanged -= new AggregatesChangedEventHandler(Structure_AfterAggregatesChanged);
                    m_structure.BeforeAggregatesChanged -= new AggregatesChangedEventHandler(Structure_BeforeAggregatesChanged);
                    m_structure.KeyChanged -= new KeyChangedEventHandler(Structure_KeyChanged);
                    m_structure.KeyChanging -= new KeyChangingEventHandler(Structure_KeyChanging);
                    m_structure.ReadyStateChanged -= m_structure_ReadyStateChanged;
                    m_structure.PropertyChanged -= m_structure_PropertyChanged;

                }

                // The previous structure is kept so OnStructureChanged can see both the old and
                // the new value.
                AggregationStructure oldStructure = m_structure;

                m_structure = value;
                // The element collection is bound to the old structure, so it is dropped. Elements
                // rebuilds it on the next read.
                _LayerElements = null;

                // Macro support is rebuilt for the new structure, even when the new structure is
                // null.
                m_macroSupport = new MacroSupport.MacroSupport(m_structure);

                // späte Belegung
                FixMissingProjectionSettings();

                // Raises PhysicalMapChanged now if the new structure is null or Ready. Otherwise
                // it marks the event as pending until the structure reports Ready.
                OnStructureChanged(oldStructure, m_structure);

                if (m_structure is ILTComponent)
                {
                    m_structure.AfterAggregatesChanged += new AggregatesChangedEventHandler(Structure_AfterAggregatesChanged);
                    m_structure.BeforeAggregatesChanged += new AggregatesChangedEventHandler(Structure_BeforeAggregatesChanged);
                    m_structure.KeyChanged += new KeyChangedEventHandler(Structure_KeyChanged);
                    m_structure.KeyChanging += new KeyChangingEventHandler(Structure_KeyChanging);
                    m_structure.ReadyStateChanged += m_structure_ReadyStateChanged;
                    m_structure.PropertyChanged += m_structure_PropertyChanged;
                }

                // Drops and immediately rebuilds the structure-to-layer projection and the polygon
                // cache for the new structure.
                OnStructureProjectionChanged();

                // Ganz unten, damit die Events erst nach der vollständigen Umstellung ausgelöst werden.
                m_rsh.RaiseReadyStateChangedMaybe();
                RaiseInvalidated();
            }
        }

        /// <summary>
        /// Any ready-state transition drops the element collection. On becoming Ready, the
        /// projection is reset and the layer projection is filled from the structure if none was
        /// set. A physical-map notification deferred by the aggregates handler or
        /// OnStructureChanged is raised now, and the flag is reset after raising.
        /// </summary>
        void m_structure_ReadyStateChanged(object sender, EventArgs e)
        {
            _LayerElements = null;

            if (m_structure.Ready)
            {
                // Die physikalische Karte, auf die sich sich die Struktur bezieht, ist nun "Ready"

                InvalidateProjectionStructureToLayer();
                FixMissingProjectionSettings();

                if (m_bPendingPhysicalMapChangedEvent)
                {
                    this.RaisePhysicalMapChanged();
                    m_bPendingPhysicalMapChangedEvent = false;
                }
            }

            m_rsh.RaiseReadyStateChangedMaybe();
        }

        AggregationStructure IStructureBound.Struktur
        {
            get
            {
                return Structure;
            }
        }

        /// <summary>
        /// Keeps key-indexed state in step with a renamed district. A cached projected polygon
        /// moves from the old key to the new one. A ListElementFilter2 rewrites the key in place,
        /// while any other filter type is marked invalid so that ElementFilter recomputes it on the
        /// next read.
        /// </summary>
        void Structure_KeyChanged(object sender, KeyChangedEventArgs e)
        {
            if (m_projectedPolygons != null &&
                m_projectedPolygons.ContainsKey(e.OldKey))
            {
                PolyPolygonF poly = m_projectedPolygons[e.OldKey];
                m_projectedPolygons.Remove(e.OldKey);
                m_projectedPolygons[e.NewKey] = poly;
            }

            if (m_bCalculatedFilterValid && m_calculatedFilter != null && m_calculatedFilter.Contains(e.OldKey))
            {
                ListElementFilter2 lef2 = m_calculatedFilter as ListElementFilter2;
                if (lef2 != null)
                    lef2.ReplaceKey(e.OldKey, e.NewKey);
                else
                    m_bCalculatedFilterValid = false;
            }

            // Selection is updated before subscribers hear about the change, so handlers of
            // KeyChanged already see the new key selected.
            OnDistrictKeyChanged(e.OldKey, e.NewKey);
            RaiseKeyChanged(e);
        }

        void Structure_KeyChanging(object sender, KeyChangingEventArgs e)
        {
            RaiseKeyChanging(e);
        }

        /// <summary>
        /// Moves the selection from the old key to the new one. Nothing happens if the old key was
        /// not selected, and a null key on either side is skipped.
        /// </summary>
        protected virtual void OnDistrictKeyChanged(object oldKey, object newKey)
        {
            bool sel = GetSelected(oldKey);

            if (!sel)
                return;

            if (oldKey != null)
                SetSelected(oldKey, false);
            if (newKey != null)
                SetSelected(newKey, true);
        }

        /// <summary>
        /// Liefert Rechtecke im Koordinatensystem der Ebene, welche die Fläche abdecken,
        /// welche sich im gegebenen Event ändert. Wird überschrieben in abgeleiteten Klassen.
        /// </summary>
        protected virtual IEnumerable<RectangleF> GetInvalidationArea(AggregatesChangedEventArgs e)
        {
            // This is an iterator, so it runs lazily. Null ChangedAggregates is expected only for
            // ReferenceReplaced or PropertyStoreReplaced and yields the whole layer extent. A
            // structure that is not Ready also yields the whole extent as a precaution.
            if (e.ChangedAggregates == null)
            {
                TraceHelper.Assert(e.HasReason(AggregatesChangedEventArgs.Reasons.ReferenceReplaced) || e.HasReason(AggregatesChangedEventArgs.Reasons.PropertyStoreReplaced));

                yield return ParentPlacement;
                yield break;
            }

            if (!Structure.Ready)
            {
                TraceHelper.Assert(false);
                yield return ParentPlacement; // Vorsichtsmaßnahme
                yield break;
            }

            foreach (object root in e.ChangedAggregates)
            {
                if (root == null)
                    continue;

                // In batch mode, keys whose shape is not yet calculated are skipped. Outside batch
                // mode, the first such key yields the whole extent and stops the loop. For
                // example, keys A (calculated) then B (not calculated) yield bounds(A) followed by
                // ParentPlacement.
                if (e.SenderState == AggregatesChangedEventArgs.SenderStates.InBatchMode && !Structure.IsAreaShapeCalculated(root))
                    continue;

                if (!Structure.IsAreaShapeCalculated(root))
                {
                    yield return ParentPlacement; // Vorsichtsmaßnahme: unproblematische Invalidierung der gesamten Karte, da nur einmal möglich.
                    break;
                }
                else
                {
                    yield return GetAreaBounds(root);
                }
            }
        }

        /// <summary>
        /// Invalidates through the root layer projected into this layer's spatial reference. Each
        /// changed root yields the placement of its root element, and roots without an element are
        /// skipped. Null ChangedRoots or a missing root layer yield a single extent.
        /// </summary>
        protected IEnumerable<RectangleF> GetKernelInvalidationArea(AggregatesChangedEventArgs e)
        {
            IGeographicStructure glRoot = GetProjectedRootLayer();
            // Without a root layer the extent of this layer is invalidated instead.
            if (e.ChangedRoots == null || glRoot == null)
            {
                yield return glRoot != null ? glRoot.ParentPlacement : ParentPlacement;
            }
            else
            {
                // Einfache Invalidierung reicht aus.
                foreach (object root in e.ChangedRoots)
                {
                    if (root == null)
                        continue;
                    ILayerElement el = glRoot.Elements[root];
                    if (el != null)
                        yield return el.ParentPlacement;
                }
            }
        }

        /// <summary>
        /// Hinweis für abgeleitete Ebenen: Wenn false zurückgegeben wird, dann wird der stets weitergeleitete
        /// Event (BeforeAggregatesChanged, AfterAggregatesChanged, BatchModeStart, BatchModeEnd) abgefangen, 
        /// d.h. die Ebene reagiert nicht, wenn diese Methode "false" zurückgibt.
        /// </summary>
        protected virtual bool HandleAggregatesChanged(AggregatesChangedEventArgs r)
        {
            // The three excluded reasons are handled by the core map, as the inline comments note.
            // Derived layers can override this method to filter further or to accept these
            // reasons.
            if (r.HasReason(AggregatesChangedEventArgs.Reasons.KeyChanged))
                return false; // Nichts tun, macht alles die Kernkarte.

            if (r.HasReason(AggregatesChangedEventArgs.Reasons.DistrictAdded))
                return false; // Nichts tun, macht alles die Kernkarte.

            if (r.HasReason(AggregatesChangedEventArgs.Reasons.DistrictRemoved))
                return false; // Nichts tun, macht alles die Kernkarte.

            return true;
        }

        /// <summary>
        /// Handler für *geänderte Masken-Objekte*
        /// </summary>
        private void m_maskChangeListener_MaskChanged(object sender, EventArgs e)
        {
            // A changed mask makes every cached visibility result and the derived element filter
            // stale. Both are recomputed on their next use.
            m_visCache.Invalidate();
            m_bCalculatedFilterValid = false;
        }

        /// <summary>
        /// Wird aufgerufen, wenn eine neue Struktur gesetzt wurde.
        /// </summary>
        protected virtual void OnStructureChanged(AggregationStructure oldStructure, AggregationStructure newStructure)
        {
            // A null structure counts as ready, so clearing the structure raises
            // PhysicalMapChanged immediately. ProjectTo relies on this by calling with (null,
            // null) to force the event.
            bool bReady = newStructure == null || newStructure.Ready;
            if (bReady)
            {
                RaisePhysicalMapChanged();
                return;
            }

            m_bPendingPhysicalMapChangedEvent = true;
        }

        public void RaiseInvalidated(object obj, RectangleF rect)
        {
            // Suppressed while there is no structure or base layer, so a half-configured layer
            // raises no repaint requests.
            if (Structure == null || Structure.BaseLayer == null)
                return;

            if (Invalidated != null)
                Invalidated(obj, new InvalidationEventArgs(rect));
        }

        public void RaiseInvalidated()
        {
            if (Structure == null)
                return;

            // Invalidates the full projected extent of the structure.
            RectangleF rt = ParentPlacement;
            RaiseInvalidated(this, rt);
        }

        protected virtual void OnEntityNamesChanged()
        {
        }

        void m_structure_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property names are matched as plain strings. Only EntityNames and ProjectionSettings
            // trigger a reaction.
            if (e.PropertyName == "EntityNames")
                OnEntityNamesChanged();

            if (e.PropertyName == "ProjectionSettings")
            {
                // Checks, in debug builds, that the layer already has its own projection when the
                // structure's projection changes. The projection is rebuilt in either case.
                if (m_projectionSettings == null)
                    TraceHelper.Assert(false);

                OnStructureProjectionChanged();
            }
        }

        /// <summary>
        /// Der Name der Struktur, auf die sich die Ebene bezieht.
        /// </summary>
        protected string Stammname
        {
            // Prefers the caption of an ILTComponent structure. Otherwise it uses the plural
            // entity name, which is empty when there is no structure.
            get
            {
                if (Structure is ILTComponent)
                    return ((ILTComponent)Structure).Caption;

                return GetEntityName(EntityNameArgs.Plural);
            }
        }

        protected virtual string GetLayerGeometriesName
        {
            get
            {
                return Layer_Resources.Geometrien;
            }
        }

        public override string ToString()
        {
            return string.Format("{0} - {1}", Stammname, GetLayerGeometriesName);
        }

        public event InvalidationHandler Invalidated;

        public event ComponentPropertyChangedEventHandler ComponentPropertyChanged;

        /// <summary>
        /// Raised synchronously to current subscribers. No subscribers means nothing happens.
        /// </summary>
        internal void RaiseComponentPropertyChanged(string property, object oldVal, object newVal)
        {
            if (ComponentPropertyChanged != null)
                ComponentPropertyChanged(this, property, oldVal, newVal);
        }

        public event ComponentPropertyChangedEventHandler ChildComponentPropertyChanged;

        internal void RaiseChildComponentPropertyChanged(object child, string property, object oldVal, object newVal)
        {
            if (ChildComponentPropertyChanged != null)
                ChildComponentPropertyChanged(child, property, oldVal, newVal);
        }

        /// <summary>
        /// Lazily creates a LayerBasedAggregatedElements wrapper over this layer. The wrapper is
        /// reused until the structure or its ready state changes.
        /// </summary>
        public virtual ILayerElements Elements
        {
            get
            {
                if (_LayerElements == null)
                    _LayerElements = new LayerBasedAggregatedElements(this);
                return _LayerElements;
            }
        }

        /// <summary>
        /// Ermittelt die Schlüssel der Elemente einer Struktur, die an der gegebenen Position liegen.
        /// </summary>
        public static ArrayList Pick(IGeographicStructure st, PickArgs pickArgs)
        {
            // The input types are tried in a fixed order: logical layer, then aggregation
            // structure, then any IPickSupport. For an aggregation structure, the method picks at
            // the base layer recursively and maps each base key upward through
            // Reference.BelongsTo, dropping duplicates and nulls. For example, base keys b1 and
            // b2, with b1 belonging to {A} and b2 to {A, B}, give [A, B]. A structure that is not
            // Ready yields an empty list.
            if (st is ILogicalLayer)
            {
                ILogicalLayer ll = st as ILogicalLayer;
                ArrayList llKeys = new ArrayList();
                foreach (ILayerElement el in ((IPickSupport)ll).Pick(pickArgs))
                    llKeys.Add(el.Key);
                return llKeys;
            }

            if (st is AggregationStructure)
            {
                AggregationStructure ast = st as AggregationStructure;
                ArrayList baseKeys = Pick(ast.BaseLayer, pickArgs);
                ArrayList aggKeys = new ArrayList();
                if (!ast.Ready)
                    return aggKeys;

                foreach (object baseKey in baseKeys)
                {
                    IEnumerable belongsTo = ast.Reference.BelongsTo(baseKey);
                    if (belongsTo == null)
                        continue;

                    foreach (object aggKey in belongsTo)
                    {
                        if (aggKey != null && !aggKeys.Contains(aggKey))
                            aggKeys.Add(aggKey);
                    }
                }

                return aggKeys;
            }

            if (st is IPickSupport)
            {
                IPickSupport ps = st as IPickSupport;
                ArrayList psKeys = new ArrayList();
                foreach (ILayerElement el in ps.Pick(pickArgs))
                    psKeys.Add(el.Key);
                return psKeys;
            }

            // Reached for any structure that supports none of the three pick paths.
            throw new ArgumentException("st: Unbekannter Typ");
        }

        protected virtual ILayerElement CreateElement(object key)
        {
            // The default element is a plain AggregationStructureElement bound to the current
            // structure. Derived layers override this to supply their own element types.
            AggregationStructureElement el = new AggregationStructureElement(Structure, key);
            return el;
        }

        internal ILayerElement _CreateElementExternal(object key)
        {
            // Throws rather than creating an element against a null structure.
            if (Structure == null)
                throw new InvalidOperationException("Element kann nicht erstellt werden, wenn die Ebene mit keiner Struktur verbunden ist.");

            return CreateElement(key);
        }

        /// <summary>
        /// The pick point arrives in layer coordinates and is reprojected into structure
        /// coordinates before the static Pick runs against the structure.
        /// </summary>
        protected virtual ArrayList GetPickedKeys(PickArgs args)
        {
            if (Structure == null)
            {
                TraceHelper.Assert(false);
                return new ArrayList();
            }

            // Without a structure the method returns an empty list and asserts in debug builds.
            return Pick(Structure, PickArgs.ReplacePoint(args, Reproject(args.Point)));
        }

        /// <summary>
        /// Turns the picked keys into this layer's elements. Keys without an element are skipped,
        /// and the result is marked as a Subset of the layer's elements.
        /// </summary>
        public ILayerElements Pick(PickArgs args)
        {
            ArrayList keys = GetPickedKeys(args);
            List<ILayerElement> picked = new List<ILayerElement>();
            foreach (object key in keys)
            {
                ILayerElement el = this.Elements[key];
                if (el != null)
                    picked.Add(el);
            }

            return new AggregatedElementsList(picked, LayerElementsRanges.Subset);
        }

        public bool UseZoomdependentDetails { get; set; }

        public IPhysicalLayer PhysicalLayer
        {
            // The persistence controller's physical layer takes precedence. Otherwise the
            // structure's physical layer is used, and null is returned when neither is available.
            get
            {
                if (PersistanceSupport != null)
                    return PersistanceSupport.PhysicalLayer;
                if (Structure != null)
                    return Structure.PhysicalLayer;
                return null;
            }
        }

        public virtual Type ElementType
        {
            get
            {
                return typeof(AggregationStructureElement);
            }
        }

        public Type KeyType
        {
            get
            {
                return Structure.KeyType;
            }
        }

        public Guid UniqueID
        {
            get
            {
                return m_uniqueID;
            }
        }

        public Guid FamilyID { get; set; }

        /// <summary>
        /// The z-order block is looked up from the layer's type in DefaultZOrderBlocks.
        /// </summary>
        public int PreferredZOrderBlock
        {
            get
            {
                return DefaultZOrderBlocks.GetDefaultValue(this);
            }
        }

        public string GetEntityName(EntityNameArgs args)
        {
            // Returns an empty string when there is no structure, so ToString and Stammname still
            // work on a detached layer.
            if (Structure == null)
                return string.Empty;
            return Structure.GetEntityName(args);
        }

        public void SetEntityName(EntityNameArgs args, string s)
        {
            Structure.SetEntityName(args, s);
        }

        #endregion

        #region Kachelordnerung und Entsprechungen in Ebenen ganz unten.

        /// <summary>
        /// Überschreibbare Methode, die eine Invalidierung durchführt, falls nötig.
        /// </summary>
        protected virtual void ExplicitInvalidateElement(object key, AggregatesChangedEventArgs r)
        {
            // Base behaviour drops the cached projected polygon for the key. Overrides can add
            // their own per-element invalidation.
            InvalidateProjectedPolygon(key); // ggf. nichts tun, wenn kein Cache vorhanden
        }

        #endregion
        #region *** Zeichnen, Invalidate etc.
        public BriveVik.Drawing.RectangleF ParentPlacement
        {
            get
            {
                // Returns an empty rectangle without a structure. Otherwise the structure's extent
                // is transformed into layer coordinates through Project.
                if (Structure == null)
                    return BriveVik.Drawing.RectangleF.Empty;

				return Project(Structure.ParentPlacement);
            }
        }

        /// <summary>
        /// D.h. typisch: Breite der Kartenebene / 10000.
        /// </summary>
        /// <returns></returns>
        public float GetDefaultWidth()
        {
            // For example, a layer 50000 units wide gives a default width of 5.
            return ParentPlacement.Width / 10000;
        }

        /// <summary>
        /// Liefert die Umgrenzung der Fläche in Koordinaten der Ebene.
        /// </summary>
        internal RectangleF GetAreaBounds(object key)
        {
            // Structure bounds are projected with TransformBounds, so the result covers the
            // projected area but may be larger than it.
            return Project(Structure.GetAreaBounds(key));
        }

        /// <summary>
        /// Gibt die Flächenumgrenzung in der Projektion des Layers zurück.
        /// </summary>
        internal PolyPolygonF GetAreaShape(object key)
        {
            // With an identity projection the structure's shape is returned directly and nothing
            // is cached. The check also runs InitProjectionStructureToLayer when no projection
            // exists yet, which creates the polygon dictionary used below.
            if (IsProjectionStructureToLayerIdentity)
            {
                return Structure.GetAreaShape(key);
            }

            PolyPolygonF projected = GetProjectedPolygon(key);
            if (projected != null)
                return projected;

            PolyPolygonF origin = Structure.GetAreaShape(key);

            if (origin != null)
            {
                // Point structures are partitioned before projecting, so circles keep their shape.
                // A root extent of 1000 by 400 gives a tolerance of min(1000, 400) / 10 = 40.
                if (Structure.RootLayer is PointStructureBase)
                {
                    // Bei Punktstrukturen so viele Segmentierungspunkte, dass eine vernünftige
                    // Annäherung an die Kreisfläche möglich ist.
                    float partitionTolerance = Math.Min(Structure.RootLayer.ParentPlacement.Width,
                        Structure.RootLayer.ParentPlacement.Height) / 10;
                    origin = origin.Partition(partitionTolerance);
                }

                projected = GeometricFuncs.Project(origin, ProjectionStructureToLayer);
            }

            // The result is cached even when it is null. GetProjectedPolygon cannot tell a cached
            // null from a missing entry, so a null shape is requested again on the next call.
            m_projectedPolygons[key] = projected;

            return projected;
        }

        /// <summary>
        /// Liefert einen Punkt (i.d.R Schwerpunkt) der Fläche. Dieser Punkt ist irgendwo in der Fläche aber
        /// nicht an den Flächenübergängen.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        internal PointF GetAreaRepresentativePoint(object key)
        {
            PointF ret;
            // Returns PointF.Empty when the structure is missing or not Ready, when the element is
            // absent, or when the element's own point is empty. Otherwise the point is transformed
            // into layer coordinates unless the projection is the identity.
            if (Structure == null || !Structure.Ready)
                return PointF.Empty;

            var el = Structure.Elements[key];
            TraceHelper.Assert(el != this);
            if (el == null || el == this)
                return PointF.Empty;

            ret = el.RepresentativePoint;
            if (ret.IsEmpty)
                return ret;

            if (!IsProjectionStructureToLayerIdentity)
                ret = ProjectionStructureToLayer.Transform(ret);

            return ret;
        }

        /// <summary>
        /// Bestimmt, ob eine Maske in der Kernstruktur definiert wurde.
        /// </summary>
        internal static bool IsMaskDefinedByBaseLayer(AggregationStructure ast, IMask m)
        {
            // True when the mask was defined on a structure that lies beneath ast in the
            // structural tree. Masks of other types, or masks without a structure, give false.
            AggregationLayerDefinedMask aggMask = m as AggregationLayerDefinedMask;
            if (aggMask == null || aggMask.Struktur == null)
                return false;
            return StructuralTree.IsBaseOf(aggMask.Struktur, ast);
        }

        /// <summary>
        /// Ermittelt, ob eine Maske von einer darüberliegenden Ebene definiert wurde.
        /// </summary>
        internal static bool IsMaskDefinedByDependentLayer(AggregationStructure ast, IMask m)
        {
            // The mirror of IsMaskDefinedByBaseLayer: true when ast lies beneath the structure on
            // which the mask was defined.
            AggregationLayerDefinedMask aggMask = m as AggregationLayerDefinedMask;
            if (aggMask == null || aggMask.Struktur == null)
                return false;
            return StructuralTree.IsBaseOf(ast, aggMask.Struktur);
        }

        /// <summary>
        /// Ermittelt, ob eine Basis-/Aggregatfläche in der übergebenen Maske liegt, wenn die Maske
        /// von einer darüberliegenden Ebene definiert wurde.
        /// </summary>
        /// <param name="ast"></param>
        /// <param name="key"></param>
        /// <param name="aggMask"></param>
        /// <returns></returns>
        internal static bool IsElementInDependentLayerDefinedMask(AggregationStructure ast, object key, AggregationLayerDefinedMask aggMask)
        {
            // Maps one key upward to the mask's structure and tests it against the mask's filter.
            // The walk down pushes every structure from the mask's level to just above ast.
            // Popping then goes upward one level at a time. For example, with ast S0 and a mask on
            // S2 (S2 based on S1, based on S0), keys are mapped first through S1.BelongsTo and
            // then through S2.BelongsTo.
            TraceHelper.Assert(IsMaskDefinedByDependentLayer(ast, aggMask));

            AggregationStructure cur = aggMask.Struktur;
            Stack<AggregationStructure> stcStruktur = new Stack<AggregationStructure>();

            // Von der darüberliegenden Ebene zur anzuzeigenden Ebene herunterhangeln
            while (cur != ast)
            {
                stcStruktur.Push(cur);
                cur = cur.BaseLayer as AggregationStructure;

                // Reached when the chain of BaseLayer links ends before ast is found, which
                // contradicts the precondition asserted above.
                if (cur == null)
                    throw new Exception("Interner Fehler: IsMaskDefinedByDependentLayer lieferte falsches Ergebnis.");
            }

            // Die Schlüssel schrittweise auf die darüberliegende Ebene übertragen
            IEnumerable<object> keys = new object[] { key };
            while (stcStruktur.Count > 0)
            {
                IEnumerable<object> keysExt = new object[0];
                AggregationStructure stk = stcStruktur.Pop();
                foreach (object key2 in keys)
                {
                    // A null BelongsTo result counts as no parents. Union removes keys reached
                    // through several children.
                    keysExt = keysExt.Union((stk.Reference.BelongsTo(key2) ?? new object[0]).Cast<object>());
                }

                keys = keysExt;
            }

            // Prüfen, ob die Key der darüberliegenden Ebene liegen.
            foreach (object elKey2 in keys)
            {
                if (aggMask.ElementFilter.Contains(elKey2))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Four-state result of the mask tests. DontKnow means the structural test could not
        /// decide, so the caller has to fall back to a geometric test.
        /// </summary>
        internal enum ElementPartiallyVisibleStates
        {
            Invisible,
            CompleteVisible,
            PartiallyVisible,
            DontKnow
        }

        /// <summary>
        /// When the mask is on ast itself, the answer is plain filter membership. Otherwise the
        /// method tries the base-layer case, then the dependent-layer case, and returns DontKnow if
        /// neither applies.
        /// </summary>
        internal static ElementPartiallyVisibleStates IsElementInMask(AggregationStructure ast, IMask m, object key)
        {
            AggregationLayerDefinedMask aggMask = m as AggregationLayerDefinedMask;
            if (aggMask == null || aggMask.Struktur == null)
                return ElementPartiallyVisibleStates.DontKnow;

            // Kern 1: dies ist einfach.
            if (aggMask.Struktur == ast)
            {
                if (!aggMask.ElementFilter.Contains(key))
                    return ElementPartiallyVisibleStates.Invisible;
                else
                    return ElementPartiallyVisibleStates.CompleteVisible;
            }

            #region Fall A: Die Maske ist auf der Kernebene definiert

            // Die Maske ist auf der Kernebene definiert.
            if (IsMaskDefinedByBaseLayer(ast, m))
            {
                // ...berechne als Wert "Sichtbarkeit des Elementes"
                // 
                // voll sichtbar: alle Kindelemente sichtbar
                // unsichtbar: alle Kindelemente unsichtbar
                // teilweise sichtbar: annsonsten
                //
                // Aufrufstufentiefe: höchstens soviele wie es "Schichten" in der Aggregatstruktur
                // gibt.

                bool bAllTrue = true;
                bool bAllFalse = true;
                bool bOneIsUndefined = false;
                // Each base key is tested recursively on ast.BaseLayer, and the results are
                // combined. For example, children that are CompleteVisible and Invisible give
                // PartiallyVisible. With no base keys, both flags stay true, so the result is
                // CompleteVisible. A single DontKnow child stops this branch from deciding.
                foreach (object myKey in AggregationStructure.GetBaseAreaKeysIn(ast, key, AggregationStructure.CheckAreaInFlags.All))
                {
                    ElementPartiallyVisibleStates b = IsElementInMask((AggregationStructure)ast.BaseLayer, m, myKey);

                    bAllTrue &= b == ElementPartiallyVisibleStates.CompleteVisible;
                    bAllFalse &= b == ElementPartiallyVisibleStates.Invisible;
                    bOneIsUndefined |= b == ElementPartiallyVisibleStates.DontKnow;
                }

                if (bAllTrue && !bOneIsUndefined)
                    return ElementPartiallyVisibleStates.CompleteVisible;
                else if (bAllFalse && !bOneIsUndefined)
                    return ElementPartiallyVisibleStates.Invisible;
                else if (!bOneIsUndefined)
                    return ElementPartiallyVisibleStates.PartiallyVisible;
            }
            #endregion

            #region Fall B: Die Maske ist auf einer höheren Ebene definiert
            // Die Maske ist auf einer höheren Ebene definiert
            if (IsMaskDefinedByDependentLayer(ast, m))
            {
                if (!IsElementInDependentLayerDefinedMask(ast, key, aggMask))
                    return ElementPartiallyVisibleStates.Invisible;
                else
                    return ElementPartiallyVisibleStates.CompleteVisible;
            }
            #endregion

            return ElementPartiallyVisibleStates.DontKnow;
        }

        /// <summary>
        /// Ermittelt, ob das Element (zum Zeitpunkt des Aufrufes) durch die Maske gecovered ist.
        /// Das kann bedeuten, dass die Fläche vollständig verdeckt ist oder nur ein Teil von ihr.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
		internal bool GetPartiallyVisible(object key)
        {
            // Per-key results are cached in m_visCache. Mask changes, aggregate changes and memory
            // release clear the cache, and the next call recomputes through
            // InternalGetPartiallyVisible.
            VisibilityState vis = m_visCache.GetVisibility(key);
			if (vis != VisibilityState.NotInMemory)
            {
				return vis.ToBoolean();
            }

            bool vis2 = InternalGetPartiallyVisible(key);
			m_visCache.SetVisibility(key, vis2.ToVisibilityState());
            return vis2;
        }

		/// <summary>
		/// Gibt an, ob die Fläche von der Maske überlappt wird.
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		private bool InternalGetPartiallyVisible(object key)
        {
            // Tries the cheap structural answer first. If that gives DontKnow, a maskable root
            // layer is tested element by element. Otherwise the projected area shape is tested
            // geometrically against the mask.
            if (Mask == null || Mask.IsInfinite)
                return true; // Der gesamten Fläche bzw. Ausschnitt bzw. Ebene ist sichtbar.

            ElementPartiallyVisibleStates isVis = IsElementInMask(Structure, Mask, key);
            if (isVis != ElementPartiallyVisibleStates.DontKnow)
                return isVis != ElementPartiallyVisibleStates.Invisible;

            // Separate Behandlung für Zuweisungsobjekte
            ISimpleMaskable mblRootLayer = Structure.RootLayer as ISimpleMaskable;
            if (mblRootLayer != null)
            {
                IMask curMask = mblRootLayer.Mask;
                try
                {
                    IMask thisMask = Mask;
					// The mask is converted to the root layer's projection when that projection
					// differs from this layer's, so root elements are tested in their own
					// coordinates.
					if (Mask != null && !ProjectionComparer.Instance.Equals(ProjectionSettings, Structure.RootLayer.ProjectionSettings) && Structure.RootLayer.ProjectionSettings != null)
                        thisMask = thisMask.GetProjectedInstance(Structure.RootLayer.ProjectionSettings);

                    // The root layer's mask is replaced only for the duration of this test. The
                    // finally block puts the previous mask back, including after an early return
                    // or an exception.
                    if (!object.Equals(mblRootLayer.Mask, Mask))
                        mblRootLayer.Mask = thisMask;

                    // Erstmal Umgebungskasten prüfen.
                    if (Structure.IsAreaShapeCalculated(key) && Mask.Mask != null)
                    {
                        // Bounding-box test first: an area whose projected bounds miss the mask's
                        // box cannot be visible, so the per-root checks are skipped. The test runs
                        // only for areas whose shape is already calculated.
                        RectangleF rtElBounds = GetAreaBounds(key);
                        if (!rtElBounds.IntersectsWith(Mask.Mask.BoundingBox))
                            return false;
                    }

                    // Einzelne Aggregatelemente prüfen, Pfadbasierte Methode scheidet aus,
                    // da RootLayer unter Umständen das Objekt nicht enthält wegen teilweiser Aggregierung
                    // und Gruppierung in kleine Teile.
                    foreach (object myKey in AggregationStructure.GetNondistinctRootAreaKeysIn(Structure, key, AggregationStructure.CheckAreaInFlags.AddMissingBaseAreasToDbNull))
                    {
                        // The result is true as soon as any root element of the area is partially
                        // visible under the temporarily assigned mask.
                        ILayerElement wrongElement = (ILayerElement)Structure.RootLayer.Elements[myKey];
                        if (wrongElement != null && wrongElement.PartiallyVisible)
                            return true;
                    }
                }
                finally
                {
                    if (!object.Equals(mblRootLayer.Mask, curMask))
                        mblRootLayer.Mask = curMask;
                }
            }
            else
            {
                // Feststellen, ob die Maske im Bereich der Fläche einen gemeinsamen Punkt hat. (Optimales Verfahren kann nicht angegeben werden.)
                PolyPolygonF areaShape = GetAreaShape(key);
                return areaShape != null && areaShape.Touches(Mask.Mask);
            }

            // Reached when the maskable root layer reports no visible element for the area.
            return false;
        }
        #endregion

        #region *** Übergeordnete Funktionen ***
        /// <summary>
        /// <param name="key">Basis die zu prüfende Katalogskey</param>
        /// </summary>
        /// <returns></returns>
        protected bool IsAreaLocked(object key)
        {
            // No district data counts as unlocked. Otherwise the area is locked if its LockState
            // does not allow all operations.
            IDistrictData wg = Structure.DistrictPropertyStore.GetDistrictData(key);
            if (wg == null)
                return false;
            return !wg.LockState.AllAllowed;
        }

        /// <summary>
        /// Gibt eine repräsentative Farbe für die Fläche mit dem gegebenen Schlüssel zurück.
        /// Wenn nichts gefunden wird, wird Color.White zurückgegeben.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        protected Color GetAreaColor(object key)
        {
            // White is the fallback for areas without district data. Otherwise the representative
            // colour of the fill is used.
            IDistrictData wg = Structure.DistrictPropertyStore.GetDistrictData(key);
            if (wg == null)
                return Color.White;
            return CommonBrush.GetRepresentativeColor(wg.Fill);
        }

        /// <summary>
        /// Gibt an, ob die gegebene Basisfläche aufwärtsgerichtet gesperrt ist.
        /// </summary>
        /// <param name="baseKey"></param>
        /// <returns></returns>
        internal bool _HasLockedUpwardReference(object baseKey)
        {
            // Checks every aggregate the base area belongs to and returns true on the first locked
            // reference between them. The reference is cast to IWritableReference to reach the
            // lock information.
            foreach (object key in Structure.Reference.BelongsTo(baseKey))
            {
                if (((IWritableReference)Structure.Reference).GetSpecificReferenceLock(baseKey, key).Locked)
                    return true;
            }

            return false;
        }

        #endregion

        public IAggregationLayerPersistanceController PersistanceSupport { get; set; }

        /// <summary>
        /// Returns null, so no XML schema is offered for this type.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Liest die Daten via XML vom Datenstrom.
        /// </summary>
        public virtual void ReadXml(XmlReader reader)
        {
            // Reads in the same order WriteXml writes: projection, then the persistence
            // controller, whose OnAfterRead hook receives this layer. Assigning ProjectionSettings
            // goes through the setter, which drops the current projection.
            LTXmlReaderHelper r = new LTXmlReaderHelper(reader);

            BriveVik.Projection.SpatialReference ps = r.ReadSpatialReference("ProjectionSettings");
			this.ProjectionSettings = ps;

            r.ReadElements(null);

            PersistanceSupport = (IAggregationLayerPersistanceController)r.Read("PersistanceSupport", PersistanceSupport);

            if (PersistanceSupport != null)
            {
                PersistanceSupport.OnAfterRead(this);
            }

            if (ProjectionSettings != null)
            {
                string str = string.Format("AggregationBaseLayer: {0}, ProjectionSettings: {1}", GetType().Name, ProjectionSettings);
                MapProviderLogging.TraceInformation(str);
            }
        }

        /// <summary>
        /// Schreibt die Daten via XML in den Datenstrom.
        /// </summary>
        public virtual void WriteXml(XmlWriter writer)
        {
            // OnBeforeWrite runs before the controller is serialized. Without a controller, only
            // the projection is written.
            LTXmlWriterHelper w = new LTXmlWriterHelper(writer);

            w.WriteSpatialReference("ProjectionSettings", ProjectionSettings);

            if (PersistanceSupport != null)
            {
                PersistanceSupport.OnBeforeWrite(this);
                w.Write("PersistanceSupport", PersistanceSupport);
            }
        }

        public virtual object Clone()
        {
            // The clone needs a public parameterless constructor, because Activator creates it
            // from the runtime type. It shares the same structure, receives a cloned default
            // style, and gets its own projection copy only when one was set explicitly. Selection
            // and mask are not carried over.
            AggregationBaseLayer alClone = Activator.CreateInstance(GetType()) as AggregationBaseLayer;

            if (alClone == null)
                return null; // Typischerweise keine Aggregationsebene

            // Assigning the structure first runs the full setter (subscriptions, projection
            // defaults), and the explicit projection copied below then takes precedence.
            alClone.Structure = Structure;
            alClone.SetDefaultStyle((IStyle)((ICloneable)GetDefaultStyle()).Clone());

            if (m_projectionSettings != null && ProjectionSettings != null)
                alClone.ProjectionSettings = (SpatialReference)ProjectionSettings.Clone();

            alClone.PersistanceSupport = PersistanceSupport;
            // The persistence controller is deep-copied when it supports ICloneable. Otherwise the
            // clone shares the same controller instance.
            if (alClone.PersistanceSupport is ICloneable)
                alClone.PersistanceSupport = (IAggregationLayerPersistanceController)((ICloneable)PersistanceSupport).Clone();

            return alClone;
        }



        /// <summary>
        /// Die Auswahl einzelner Elemente wird je Darstellung gehandhabt, daher benötigt jede Darstellung 
        /// einen eigenen Verweis für die Auswahl.
        /// </summary>
        protected HashSet<object> m_selection = new HashSet<object>(LTGeneralKeyComparer.Instance);


        /// <summary>
        /// Hebt die Auswahl auf.
        /// </summary>
        private void ClearSelection()
        {
            m_selection.Clear();
        }

        /// <summary>
        /// Generated once for each instance, so a clone created through Activator receives a
        /// different UniqueID.
        /// </summary>
        private Guid m_uniqueID = Guid.NewGuid();

        /// <summary>
        /// Per-key cache of InternalGetPartiallyVisible results. Entries are cleared per key on
        /// aggregate changes, and the whole cache is cleared on mask changes, large batches and
        /// memory release.
        /// </summary>
        private KeyBasedVisibilityCache m_visCache = new KeyBasedVisibilityCache();

        public bool GetSelected(object key)
        {
            // Keys are compared with LTGeneralKeyComparer, the comparer the selection set was
            // created with.
            return m_selection.Contains(key);
        }


        /// <summary>
        /// Kennzeichnet eine Fläche als selektiert. Nicht zu verwechseln mit dem Auswählen.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="b"></param>
        public void SetSelected(object key, bool b)
        {
            // Adding an already selected key or removing an unselected one changes nothing.
            if (!b)
                m_selection.Remove(key);
            else
            {
                if (!m_selection.Contains(key))
                    m_selection.Add(key);
            }
        }

        /// <summary>
        /// Die Maske entfernt oder modifiziert Objekte dieser Ebene vor dem Zeichnen.
        /// </summary>
        public IMask Mask
        {
            get
            {
                return m_mask;
            }

            set
            {
                // Assigning the same mask instance is a no-op. Otherwise the listener is detached
                // from the old mask and attached to the new one, and the filter and visibility
                // caches are cleared because they were derived from the old mask.
                if (m_mask == value)
                    return;

                m_maskChangeListener.Detach(m_mask);
                m_mask = value;
                m_maskChangeListener.Attach(m_mask);
                m_bCalculatedFilterValid = false;
                m_visCache.Invalidate();
            }
        }

        /// <summary>
        /// The listener forwards MaskChanged from the currently attached mask to
        /// m_maskChangeListener_MaskChanged. The constructor subscribes to it.
        /// </summary>
        private MaskChangeWeakListener m_maskChangeListener = new MaskChangeWeakListener();
        private WeakEvent<MaskChangedEventHandler> m_maskChanged = new WeakEvent<MaskChangedEventHandler>();

        /// <summary>
        /// The setter replaces the whole WeakEvent object, not single handlers.
        /// </summary>
        public WeakEvent<MaskChangedEventHandler> MaskChanged
        {
            get
            {
                return m_maskChanged;
            }

            set
            {
                m_maskChanged = value;
            }
        }

        /// <summary>
        /// Für das Erkennen von partiell verdeckten Flächen bei der Aggregation, z.B. bei Stadtgebieten/Gemeinden mit Einschlüssen. 
        /// </summary>
        protected virtual float GetMaskPixelInflation(IGraphics g)
        {
            // A non-zero value widens the clip in ApplyMask. The pixel value is converted to layer
            // units there.
            return 0;
        }


        protected bool OverlappingAreasPossible
        {
            get
            {
                // Walks down the chain of aggregation structures. Where a BaseLayer is a layer
                // rather than a structure, the walk continues with that layer's Structure. Any
                // reference using multi-assignment means areas may overlap.
                AggregationStructure astCur = Structure;
                while (astCur != null)
                {
                    // Bei Mehrfachzuordnung können sich Flächen überlappen.
                    if (astCur.Reference != null && astCur.Reference.UseMultiAssignment)
                        return true;
                    AggregationStructure cur = astCur;
                    astCur = astCur.BaseLayer as AggregationStructure;

                    if (astCur == null)
                    {
                        AggregationBaseLayer abl = cur.BaseLayer as AggregationBaseLayer;
                        if (abl != null)
                            astCur = abl.Structure;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Überschreibbare Methode, die festlegt, ob der ElementFilter genutzt werden soll.
        /// </summary>
        protected virtual bool AllowAequivalentFilter(DrawArgs drawArgs)
        {
            // With possibly overlapping areas an equivalent element filter is not allowed, so
            // ApplyMask uses geometric clipping instead.
            return !OverlappingAreasPossible;
        }

        /// <summary>
        /// Cached result of ElementFilter. Null is a valid cached value meaning that no equivalent
        /// filter exists.
        /// </summary>
        private IFilter m_calculatedFilter = null;
        /// <summary>
        /// Cleared by mask changes and by key changes the filter cannot absorb. Once set,
        /// ElementFilter returns m_calculatedFilter without recomputing.
        /// </summary>
        private bool m_bCalculatedFilterValid = false;

        /// <summary>
        /// Liefert einen zur Maske gleichwertigen Elementfilter, falls einer ermittelt werden kann, sonst null.
        /// </summary>
        protected IFilter ElementFilter
        {
            get
            {
                // The valid flag is set before computing, so a null result is cached too and not
                // recomputed until the next invalidation. Sources are tried in order: a mask on
                // this structure, an alternative mask on this structure, then an equivalent filter
                // derived from the mask, the last only when AllowAequivalentFilter permits it.
                if (m_bCalculatedFilterValid)
                    return m_calculatedFilter;
                m_calculatedFilter = null;
                m_bCalculatedFilterValid = true;

                if (Mask == null)
                    return null;

                AggregationLayerDefinedMask alg = Mask as AggregationLayerDefinedMask;
                if (alg != null && alg.Struktur == Structure)
                {
                    m_calculatedFilter = alg.ElementFilter;
                    return m_calculatedFilter;
                }

                alg = Mask.GetAlternativeMask(this) as AggregationLayerDefinedMask;
                if (alg != null && alg.Struktur == Structure)
                {
                    m_calculatedFilter = alg.ElementFilter;
                    return m_calculatedFilter;
                }

                IFilter efl;
                if (AllowAequivalentFilter(null) && MaskToElementFilter.TryGetAsElementFilter(Mask, this, true, out efl))
                {
                    m_calculatedFilter = efl;
                    return m_calculatedFilter;
                }

                return null;
            }
        }

        IFilter IFilterProvider.GetElementFilterFor(IGeographicStructure gs)
        {
            // For this layer itself, the cached ElementFilter is returned.
            if (BaseLayerComparer.Instance.Equals(gs, this))
                return ElementFilter;
            
            // Other logical layers get the filter of the alternative mask that the current mask
            // offers for them.
            if (gs as ILogicalLayer != null && Mask != null)
            {
                // Other layers only get a filter while a mask is set.
                AggregationLayerDefinedMask alg = Mask.GetAlternativeMask(gs as ILogicalLayer) as AggregationLayerDefinedMask;
                if (alg != null)
                    return alg.ElementFilter;
            }

            return null;
        }

        /// <summary>
        /// Gibt an, ob der Element-Filter verwendet werden darf.
        /// </summary>
        protected bool GetAllowElementFilter()
        {
            return m_bAllowElementFilter;
        }

        /// <summary>
        /// Setzt, ob der ElementFilter verwendet werden soll.
        /// </summary>
        protected void SetAllowElementFilter(bool b)
        {
            // Changes are ignored while clip regions are saved, that is between ApplyMask and
            // RemoveMask. Switching in the middle would alter how later ApplyMask calls pair with
            // the stacked state.
            if (m_bAllowElementFilter == b)
                return;

            if (m_savedClipRgns.Count > 0)
            {
                return; // Vorsichtsmaßnahme
            }

            m_bAllowElementFilter = b;
        }

        /// <summary>
        /// Holds one saved clip state for each ApplyMask call that actually clipped. RemoveMask
        /// pops from it only when the matching m_appliedMasks entry is true.
        /// </summary>
        private Stack<IGraphicsStateEx> m_savedClipRgns = new Stack<IGraphicsStateEx>();
        private bool m_bAllowElementFilter = true;
        /// <summary>
        /// Holds one flag for each ApplyMask call, so RemoveMask knows whether that call changed
        /// the clip.
        /// </summary>
        private Stack<bool> m_appliedMasks = new Stack<bool>();

        /// <summary>
        /// Default null. Overrides supply the region already drawn, which is used to simplify
        /// clipping when PolylineLayerMaskSimplification applies.
        /// </summary>
        protected virtual IRegion GetDrawnRegion(IGraphics g)
        {
            return null;
        }

        /// <summary>
        /// Wendet die Maske für nachfolgende Darstellungen an. Muss von abgeleiteten Klasse aufgerufen werden. 
        /// Jeder Aufruf muss durch einen Aufruf von RemoveMask abgeschlossen werden.
        /// </summary>
        protected virtual void ApplyMask(DrawArgs drawArgs)
        {
            // A false entry is pushed first, so every call has a matching entry for RemoveMask,
            // including calls that return early without clipping.
            m_appliedMasks.Push(false);

            PolyPolygonF curMask = MaskGeometryOps.ToPolyPolygon(Mask);
            if (curMask == null)
            {
                return; // Wurde nicht angewendet.
            }

            // Elementefilter ermitteln
            if (ElementFilter != null && GetAllowElementFilter())
            {
                // When a usable element filter exists, filtering replaces clipping and the entry
                // stays false.
                return; // Es wird keine Clipmaske angewendet, stattdessen wird der Elementefilter verwendet.
            }

            // The entry is flipped to true before the clip is saved. If clipping throws, the
            // exception is only traced, and RemoveMask still restores the saved clip.
            m_appliedMasks.Pop();
            m_appliedMasks.Push(true);

            IGraphics g = drawArgs.Graphics;

            IGraphicsStateEx gs = g.SaveClip();
            m_savedClipRgns.Push(gs);

            try
            {
                // Converts the pixel inflation into layer units using the x scale of the
                // transform. For example, 2 pixels at a scale of 4 gives a gap of 0.5.
                float fltGap = GetMaskPixelInflation(g) / g.Transform.Elements[0];

                bool optimize = PolylineLayerMaskSimplification.ShouldUse(g);

                if (optimize)
                {
                    IRegion rgnPreDraw = GetDrawnRegion(g);
                    PolygonClippingOps.IntersectClip(g, curMask, fltGap, rgnPreDraw);
                }
                else
                    PolygonClippingOps.IntersectClip(g, curMask, fltGap);
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError(ex, true);
            }
        }

        /// <summary>
        /// Überschreibbare Methode, die die Darstellung nach einem ApplyMask normalisiert.
        /// </summary>
        protected virtual void RemoveMask(DrawArgs drawArgs)
        {
            // Throws when there is no matching ApplyMask. For a call that did not clip, only the
            // flag is popped.
            if (m_appliedMasks.Count == 0)
                throw new Exception("407644752: Inkonsistenter Aufruf von ApplyMask/RemoveMask.");

            bool b = m_appliedMasks.Pop();
            if (!b)
                return;

            if (m_savedClipRgns.Count == 0)
                throw new Exception("407644753: RemoveMask: No clipregion was saved.");

            // Restores the clip saved by the matching ApplyMask call, most recent first.
            drawArgs.Graphics.RestoreClip(m_savedClipRgns.Pop());
        }

        /// <summary>
        /// Liefert die Maske für eine bestimmte Menge an Flächenobjekten 
        /// der Ebene zurück.
        /// </summary>
        protected IMask InternalGetMask(IEnumerable enumObjects)
        {
            // The keys are copied into a list, so the mask does not depend on the caller's
            // enumerable later. When the projection is not the identity, the mask is converted
            // into this layer's projection.
            List<object> mem = new List<object>(enumObjects.Cast<object>());
            IMask ret = new AggregationLayerDefinedMask(mem, Structure);

            if (ret != null && ProjectionStructureToLayer != null && !ProjectionStructureToLayer.IsIdentity)
                ret = ret.GetProjectedInstance(ProjectionSettings);

            return ret;
        }

        #region IHierarchySupport

        /// <summary>
        /// Normalerweise entweder von der KernStrukur oder leer.
        /// </summary>
        HierarchicalRootNodeCollection IHierarchySupport.GetRoots()
        {
            // Delegates to the structure when it supports hierarchies. Otherwise it returns an
            // empty root collection.
            IHierarchySupport hierSupp = Structure as IHierarchySupport;
            if (hierSupp != null)
                return hierSupp.GetRoots();
            else
                return new HierarchicalRootNodeCollection();
        }

        #endregion IHierarchySupport

		public BriveVik.Common.Graphics.Metric.IMetric LayoutMetric
		{
			get
			{
				// Looked up through GetService, so the result is null when no service provider is
				// set or the provider has no metric.
				BriveVik.Common.Graphics.Metric.IMetric metric = this.GetService(typeof(BriveVik.Common.Graphics.Metric.IMetric)) as BriveVik.Common.Graphics.Metric.IMetric;
				return metric;
			}
		}

        /// <summary>
        /// Überschreibbare Methode, die einen Stil als Referenz für einen Editor liefert.
        /// </summary>
        protected virtual IStyle GetDefaultStyle()
        {
            // Default: no style. Derived layers return their own style here, and styling, editing,
            // scaling, cloning and resource collection all go through this method.
            return null;
        }

        /// <summary>
        /// Setzt den defaultmäßig verwendeten Dastellungsstil.
        /// </summary>
        /// <param name="st"></param>
        protected virtual void SetDefaultStyle(IStyle st)
        {
        }

        protected internal IStyle GetStyleForElement()
        {
            return GetDefaultStyle();
        }

        #region ***Eigenschaftenfenster-Verwaltung***

        /// <summary>
        /// Setzt das Flag AllowUserEditMassstabszahlen.
        /// </summary>
        protected void MakeStyleScaleDependent(IStyle st)
        {
            // Styles that are not BasicStyle are left untouched.
            BasicStyle bst = st as BasicStyle;
            if (bst != null)
                bst.AllowUserEditMassstabszahlen = true;
        }

        /// <summary>
        /// Setzt das Flag AllowUserEditMassstabszahlen beim definierten Stil.
        /// </summary>
        protected void MakeStyleScaleDependent()
        {
            MakeStyleScaleDependent(GetDefaultStyle());
        }

        /// <summary>
        /// Initialisiert das Style aus Sicht der (ggf. erst nach Dem ersten Zeichnen verfügbaren) Datenstrukturen.
        /// Hierbei darf nur Style verändert oder auf Null gesetzt werden, nicht durch jeweils anderes ersetzt, da
        /// die Objektreferenzen erhalten bleiben sollen !
        /// </summary>
        protected virtual void InitStyle(IStyle style)
        {
            // A non-null style must implement IServiceProviderSite, otherwise the cast throws
            // InvalidCastException. The style then resolves services through this layer.
            if (style != null)
                ((IServiceProviderSite)style).ServiceProvider = this;

            BasicStyle bst = style as BasicStyle;
            if (bst != null)
                bst.AllowUserEditUnit = 1;

            BasicStyle bst2 = style as BasicStyle;
            if (bst2 != null)
                bst2.AllowUserEditVisibility = true;
        }

        /// <summary>
        /// Bestimmt den Namen der Settingsseite für den übergebenen Stil.
        /// </summary>
        private static string GetPageCaption(IStyle st)
        {
            // The first matching interface wins, so a style that is both linear and areal gets the
            // line caption.
            if (st is ILinearStyle)
                return Layer_Resources.Linie;
            else if (st is IPunctiformStyle)
                return Layer_Resources.Symbol;
            else if (st is ITextualStyle)
                return Layer_Resources.Beschriftung;
            else if (st is IArealStyle)
                return Layer_Resources.Flaeche;
            else
                return Layer_Resources.Darstellung;
        }

        /// <summary>
        /// Bestimmt den Namen der Settingsseite für den Standardstil.
        /// </summary>
        protected string GetPageCaption()
        {
            IStyle st = GetDefaultStyle();

            return GetPageCaption(st);
        }

        /// <summary>
        /// Stellt ein "FlatControl" für die Einstellungen des Objektes bereit.
        /// </summary>
        internal static Control GetStylesEditor(IStyle defStyle,
            IServiceProvider serviceProvider, EventHandler commitHandler)
        {
            if (defStyle == null)
                return null;

            // The assertion checks that the editor uses the provider it was created with.
            StylesEditor ed = StylesEditor.CreateStylesEditor(serviceProvider);
            TraceHelper.Assert(ed.EditServiceProvider == serviceProvider);

            List<IStyle> styles = new List<IStyle>();

            // The passed style is renamed in place. The editor receives a clone, so edits reach
            // the layer only through the commit handler.
            defStyle.Name = Layer_Resources.Standarddarstellung; // Standarddarstellung

            styles.Add(defStyle.CloneTyped<IStyle>());

            ((Control)ed).Name = GetPageCaption(defStyle);

            ed.EditedStyles = styles;

            if (commitHandler != null)
                ed.CommitChanges += new EventHandler(commitHandler);

            return ed;
        }

        /// <summary>
        /// Stellt ein "FlatControl" für die Einstellungen des Objektes bereit.
        /// </summary>
        protected virtual Control GetStylesEditor()
        {
            IStyle st = GetDefaultStyle();

            return GetStylesEditor(st, this, new EventHandler(DefStylesEditorCommitHandler));
        }

        /// <summary>
        /// Fügt an die mit bases vordefinierten Settingsseiten noch die Stilseite an.
        /// </summary>
        internal Control[] GetPropertyPages(Control[] basePages /* Meist null */, string pageName)
        {
            // Any pages passed in come first, followed by the style editor page when one exists.
            var ret = new List<Control>();
            if (basePages != null)
                ret.AddRange(basePages);
            Control p = this.GetStylesEditor();
            if (p != null)
                ret.Add(p);
            return ret.ToArray();
        }

        /// <summary>
        /// Setzt beim EditorCommit den neuen DefaultStyle.
        /// </summary>
        protected void DefStylesEditorCommitHandler(object sender, EventArgs e)
        {
            // Takes the first edited style, clones it when possible, installs it as the default
            // style, and repaints the whole layer.
            StylesEditor editor = (StylesEditor)sender;
            IStyle st = editor.GetTypedEditedStyles<IStyle>().FirstOrDefault().CloneIfClonable();
            SetDefaultStyle(st);
            RaiseInvalidated();
        }

        #endregion

        #region IHasStyle

        IStyle IHasStyle.GetStyle()
        {
            return GetDefaultStyle();
        }

        #endregion

        #region IMacroTranslation

        #region ILocalizableMacroTranslation

        IMacroTranslation ILocalizableMacroSupport.GetMacroTranslation()
        {
            return m_macroSupport;
        }

        IEnumerable<string> IMacroSupport.PredefinedMacros
        {
            get
            {
                // Returns an empty list before macro support exists, that is before a structure
                // has ever been assigned.
                if (m_macroSupport != null)
                    return m_macroSupport.GetPredefinedMacros();
                return new string[0];
            }
        }

        string IMacroSupport.DefaultMacro
        {
            get
            {
                return BaseMacroSupport.DefaultMacro;
            }
        }

        #endregion ILocalizableMacroTranslation

        string IAreaBasedMacroSupport.GetPredefinedMacro(PredefinedMacroTypes pm)
        {
            return BaseMacroSupport.GetPredefinedMacro(pm);
        }

        IEnumerable<TagValuePair> ITagExpander.ExpandTags(object key, IEnumerable<Tag> tags)
        {
            // Without macro support, every tag is expanded through
            // TagExpanderDefaults.ExpandEmptyTags.
            if (m_macroSupport != null)
                return m_macroSupport.ExpandTags(this, key, tags);
            else
                return TagExpanderDefaults.ExpandEmptyTags(tags);
        }

        /// <summary>
        /// Recreated by the Structure setter for every new structure.
        /// </summary>
        MacroSupport.MacroSupport m_macroSupport;

        #endregion IMacroTranslation

        #region IPhysicalMapBound Members

        /// <summary>
        /// Die physikalische Karte
        /// </summary>
        public IPhysicalMap PhysicalMap
        {
            get
            {
                // Reached through PhysicalLayer, so the persistence controller's map takes
                // precedence over the structure's.
                IPhysicalLayer pl = PhysicalLayer;
                if (pl != null)
                    return pl.PhysicalMap;
                return null;
            }
            set
            {
                // Setting the physical map is delegated to the persistence controller. The setter
                // throws if there is none or if it rejects the map.
                if (PersistanceSupport == null)
                    throw new InvalidOperationException("8540276528: PersistanceSupport==null");
                if (!PersistanceSupport.UseNewPhysicalMap(this, value))
                    throw new System.ArgumentException(Layer_Resources.ErrUseNewPhysicalMap);
            }
        }

        /// <summary>
        /// Event, der dann eintritt, wenn eine neue physikalische Karte
        /// gesetzt wird. Während dieses Events darf keine Neuzuweisung
        /// passieren.
        /// </summary>
        public event EventHandler PhysicalMapChanged;

        /// <summary>
        /// Set when a physical-map change arrives before the structure is Ready.
        /// m_structure_ReadyStateChanged raises the deferred event and resets the flag.
        /// </summary>
        bool m_bPendingPhysicalMapChangedEvent = false;

        private void RaisePhysicalMapChanged()
        {
            // The assertion states the rule that PhysicalMapChanged is raised only when there is
            // no structure or the structure is Ready.
            TraceHelper.Assert((Structure == null) || Structure.Ready);
            if (PhysicalMapChanged == null)
                return;
            PhysicalMapChanged(this, EventArgs.Empty);
        }

        #endregion

        #region ***Geerbte CompoundContextDependent-Funktionen***

        RectangleF GetLabelRect(object key)
        {
            // Label rectangles come from the nearby text layer bound to the same structure and are
            // projected into this layer. When there is no such layer or element, the result is
            // empty.
            AggregationTextLayer atlNearby = TextLayerNearby;

            if (atlNearby == null)
                return RectangleF.Empty;

            ILayerElement el = atlNearby.Elements[key];
            if (el != null)
            {
                return Project(el.ParentPlacement);
            }

            return RectangleF.Empty;
        }

        /// <summary>
        /// Kommuniziert mit Layern "in der Nähe" der Karte, also u.a. Beschriftungsebene.
        /// </summary>
        public event EventHandler<CompoundContextInfoRequestedArgs> CompoundContextInfoRequested;

        /// <summary>
        /// Gibt die Informationen zur Interaktion mit einer Ebene in der Nähe zurück.
        /// </summary>
        protected ICompoundContextInfos GetLayerNearbyInfos(ILogicalLayer lnb)
        {
            // The request is answered synchronously. Handlers fill in CompoundContextInfos on the
            // shared args object, so the value set last is returned. Without subscribers the
            // result is null.
            if (CompoundContextInfoRequested == null)
                return null;

            CompoundContextInfoRequestedArgs cirArgs = new CompoundContextInfoRequestedArgs();
            cirArgs.LayerNearby = lnb;

            CompoundContextInfoRequested(this, cirArgs);

            return cirArgs.CompoundContextInfos;
        }

        /// <summary>
        /// Liefert die Beschriftungsebene in der Nähe, die zur selben Aggregationsstruktur gehört, oder null.
        /// </summary>
        protected AggregationTextLayer TextLayerNearby
        {
            get
            {
                // Scans the nearby layers each time it is read. When several text layers share
                // this structure, the last one in the enumeration is returned.
                if (m_layersNearby == null)
                    return null;

                AggregationTextLayer atlCur = null;
                foreach (ILogicalLayer l in m_layersNearby)
                {
                    AggregationTextLayer atl = l as AggregationTextLayer;
                    if (atl != null && atl.Structure == Structure)
                        atlCur = atl;
                }

                return atlCur;
            }
        }

        /// <summary>
        /// Setzt die zwischengespeicherte Beschriftungsebene zurück.
        /// </summary>
        protected virtual void OnLayersNearbyChanged()
        {
            // Called after LayersNearby is assigned through the interface. Overrides can refresh
            // their own derived state there.
            m_textLayerNearby = null;
        }

        /// <summary>
        /// Informiert die Ebene über benachbarte Ebenen.
        /// </summary>
        IEnumerable<ILogicalLayer> ICompoundContextDependent.LayersNearby
        {
            get
            {
                return m_layersNearby;
            }

            set
            {
                m_layersNearby = value;
                OnLayersNearbyChanged();
            }
        }

        protected IEnumerable<ILogicalLayer> m_layersNearby;
        protected AggregationTextLayer m_textLayerNearby;

        /// <summary>
        /// Gibt an oder legt fest, ob die Ebene eine Optimierung zuläßt, wenn beim Zeichnen der Ebene 
        /// keine sichtbaren benachbarten Ebenen verfügbar sind.
        /// </summary>
        bool ICompoundContextAllowDrawingOptimization.AllowCompoundContextDrawingOptimization
        {
            get
            {
                return m_bAllowNearbyLayersDrawingOptimization;
            }

            set
            {
                m_bAllowNearbyLayersDrawingOptimization = value;
            }
        }

        /// <summary>
        /// Defaults to true.
        /// </summary>
        private bool m_bAllowNearbyLayersDrawingOptimization = true;

        /// <summary>
        /// Ermittelt ob eine Ebene als Ebene in der Nähe sichtbar ist oder nicht.
        /// </summary>
        internal bool SafeIsLayerVisible(AggregationBaseLayer al)
        {
            // A layer counts as visible only when its info is available, not deleted, effectively
            // visible, and that visibility is reliable. With no answer it counts as invisible.
            ICompoundContextInfos cnl = GetLayerNearbyInfos(al);
            if (cnl == null)
                return false;

            return !cnl.Deleted && cnl.EffectiveVisible && cnl.IsEffectiveVisibleReliable;
        }

		public System.IServiceProvider ServiceProvider { get; set; }

		public object GetService(Type serviceType)
		{
			// Returns null, and asserts in debug builds, when no provider is set.
			TraceHelper.Assert(ServiceProvider != null);

			return ServiceProvider == null ? null : ServiceProvider.GetService(serviceType);
		}
        #endregion

        #region IExternalResourceDependent Members

        private void AddExternalResources(List<IExternalResource> l, IExternalResourceDependent erd)
        {
            // Null arguments are ignored, so callers can pass results of an as-cast directly.
            if (erd == null || l == null)
                return;

            foreach (IExternalResource res in erd.GetExternalResources())
                l.Add(res);
        }

        IEnumerable<IExternalResource> IExternalResourceDependent.GetExternalResources()
        {
            List<IExternalResource> ret = new List<IExternalResource>();
            // Resources are collected in a fixed order: structure, persistence controller, then
            // default style.
            AddExternalResources(ret, Structure as IExternalResourceDependent);
            AddExternalResources(ret, PersistanceSupport as IExternalResourceDependent);
            // The default style's resources are added once, after those of structure and
            // persistence support.
            IExternalResourceDependent styleErd = GetDefaultStyle() as IExternalResourceDependent;
            if (styleErd != null)
                ret.AddRange(styleErd.GetExternalResources());
            return ret;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposes the controller when it is IDisposable, then clears references. Setting
        /// Structure to null runs the full setter, which detaches the structure handlers and raises
        /// PhysicalMapChanged to current subscribers before the event fields are cleared below.
        /// Setting Mask to null detaches the mask listener.
        /// </summary>
        public virtual void Dispose()
        {
            if (PersistanceSupport != null && PersistanceSupport is IDisposable)
                ((IDisposable)PersistanceSupport).Dispose();

            PersistanceSupport = null;
            Structure = null;
            Mask = null;
            Invalidated = null;
            ComponentPropertyChanged = null;
            ChildComponentPropertyChanged = null;
            PhysicalMapChanged = null;
            CompoundContextInfoRequested = null;
            ServiceProvider = null;
        }

        #endregion

        #region IListSource Members

		bool IListSource.ContainsListCollection
		{
			get
			{
				// Both members delegate to the structure when it is an IListSource. Otherwise they
				// report no list collection and return null.
				IListSource li = Structure as IListSource;
				return li != null && li.ContainsListCollection;
			}
		}

		IList IListSource.GetList()
		{
			IListSource li = Structure as IListSource;
			return li == null ? null : li.GetList();
		}

        #endregion

        #region Nachbarschaften

        /// <summary>
        /// Bestimme die Nachbarn per Testen. Diese Funktion soll aber nur sparsam eingesetzt werden,
        /// da etwas performanzintensiv.
        /// </summary>
        protected IEnumerable EnumNeighboursByGeometricTest(object key)
        {
            // This is an iterator, so the null-structure exception appears on first enumeration,
            // not at the call. Each candidate is filtered by bounding box, the area itself is
            // skipped, and each candidate shape is disposed after the common-outline-point test.
            if (Structure == null)
                throw new InvalidOperationException("Structure == null");

            PolyPolygonF poly = Structure.GetAreaShape(key);
            RectangleF rt = Structure.GetAreaBounds(key);
            foreach (ILayerElement el in Structure.Elements)
            {
                if (LTGeneralKeyComparer.Instance.Equals(el.Key, key) || !rt.IntersectsWith(el.ParentPlacement))
                    continue;
                using (PolyPolygonF poly2 = el.Shape)
                {
                    if (poly.HasCommonOutlinePoint(poly2))
                        yield return el.Key;
                }
            }
        }

        #endregion

        protected void RaiseKeyChanging(KeyChangingEventArgs e)
        {
            // Forwards the structure's KeyChanging to this layer's subscribers, with this layer as
            // sender.
            if (KeyChanging != null)
                KeyChanging(this, e);
        }

        public event KeyChangingEventHandler KeyChanging;

        protected void RaiseKeyChanged(KeyChangedEventArgs e)
        {
            if (KeyChanged != null)
                KeyChanged(this, e);
        }

        public event KeyChangedEventHandler KeyChanged;

        #region IColoredElementChangedNotifier Members

        public event EventHandler ColoredElementChanged;

        /// <summary>
        /// Wird nur von abgeleiteten Klassen aufgerufen.
        /// </summary>
        protected void RaiseColoredElementChanged()
        {
            // Raises ColoredElementChanged with empty args. Derived classes call this when element
            // colours change.
            if (ColoredElementChanged != null)
                ColoredElementChanged(this, EventArgs.Empty);
        }

        private void RaiseColoredElementChanged(AggregatesChangedEventArgs r)
        {
            // Only MetaDataChanged events count as colour changes.
            if (r.HasReason(AggregatesChangedEventArgs.Reasons.MetaDataChanged))
                RaiseColoredElementChanged();
        }

        #endregion

        #region ILayerSelectionTypeConverterProvider Members

        System.ComponentModel.StringConverter ILayerSelectionTypeConverterProvider.LayerSelectionConverter
        {
            get
            {
                // A new converter bound to this layer is created on every read.
                return new BriveVik.Maps.Aggregation.UI.TypeConverters.PhysicalLayerKeyConverter(this);
            }
        }

        #endregion

        #region IReadyState Members

        public bool Ready
        {
            get
            {
                // False without a structure. Otherwise it mirrors the structure's Ready state.
                return Structure != null && Structure.Ready;
            }
        }

        public event EventHandler ReadyStateChanged;

        private void RaiseReadyStateChanged()
        {
            if (ReadyStateChanged != null)
                ReadyStateChanged(this, EventArgs.Empty);
        }

        #endregion

        #region ILayerSearchHints Members

        bool ILayerSearchHints.IncludeInSearch(PropertyDescriptor pd)
        {
            // Only the Key and Name properties take part in searches. A null descriptor throws.
            if (pd == null)
                throw new ArgumentNullException();

            return pd.Name == "Key" || pd.Name == "Name";
        }

        #endregion

        #region ISupportsScaleSignaturesSizes Members

        /// <summary>
        /// Works on a clone of the default style and installs it through SetDefaultStyle, so the
        /// old style object is left unchanged. The factor applies to both axes, for example 2
        /// doubles signature sizes in width and height.
        /// </summary>
        protected virtual void OnScaleSignaturesSizes(float faktor)
        {
            // Style abrufen
            IStyle st = GetDefaultStyle();
            if (st == null)
                return;
            // Clone machen
            IStyle stc = (IStyle)((ICloneable)st).Clone();
            // Clone skalieren
            stc.Scale(faktor, faktor);
            // Setzen
            SetDefaultStyle(stc);
        }

        void ISupportsScaleSignaturesSizes.ScaleSignaturesSizes(float faktor)
        {
            OnScaleSignaturesSizes(faktor);
        }

        #endregion

        #region IZoomDependentPainter Members

        public event EventHandler<VisibilityRequestEventArgs> CurrentVisibilityRequested;

        /// <summary>
        /// Ermittelt die maßstabsabhängige Sichtbarkeit eines Stils.
        /// </summary>
        protected internal bool IsVisibleScaleDependent(IStylingContext displayContext, IStyle s)
        {
			// An invisible style is hidden at every scale. Without zoom-dependent details, a
			// visible style is shown at every scale. Otherwise the current map scale decides.
			if (!s.IsVisible())
				return false;

            if (!UseZoomdependentDetails)
                return true;

            double cur = displayContext.GetMapScale();
            return s.IsVisibleScaleDependent(cur);
        }

        /// <summary>
        /// Rechnet eine Größe in die Ausgabegröße des Darstellungskontexts um.
        /// </summary>
        protected internal float ToLayerCoordinates(float value, Units unit, IStylingContext displayContext)
        {
            // Converts a size in the given unit to output size through the styling context.
            return displayContext.ToOutputSize(value, unit);
        }
        #endregion

        #region IHasScaleDependentStyles Members

        /// <summary>
        /// Private backing field for the explicitly implemented ScaleDependentStylesChanged event.
        /// </summary>
        event EventHandler<ScaleDependentStylesChangedArgs> m_scaleDependentStylesChanged;

        event EventHandler<ScaleDependentStylesChangedArgs> IHasScaleDependentStyles.ScaleDependentStylesChanged
        {
            add
            {
                m_scaleDependentStylesChanged += value;
            }
            remove
            {
                m_scaleDependentStylesChanged -= value;
            }
        }

        protected void RaiseScaleDependentStylesChanged(ScaleDependentStylesChangedArgsReason reason = ScaleDependentStylesChangedArgsReason.Unknown)
        {
            if (m_scaleDependentStylesChanged != null)
                m_scaleDependentStylesChanged(this, new ScaleDependentStylesChangedArgs(reason));
        }

        bool IHasScaleDependentStyles.HasScaleDependentStyles()
        {
            BasicStyle st = GetDefaultStyle() as BasicStyle;
            return st != null && st.AllowUserEditMassstabszahlen;
        }

        /// <summary>
        /// Stores a clone of the style before an edit, so the changed-handler can report the old
        /// and new values. The description's Tag ("DefaultStyle" for the default style) becomes the
        /// reported property name.
        /// </summary>
        protected void OnGetScaleDependentStyleDescriptionChanging(ScaleDependentStyleDescription sender, EventArgs e)
        {
            IStyle st = sender.Style;
            if (st != null)
                m_curStyle = ((ICloneable)st).Clone();
        }

        protected void OnGetScaleDependentStyleDescriptionChanged(ScaleDependentStyleDescription sender, EventArgs e)
        {
            // The repaint happens even without a snapshot. The property-changed event is raised
            // only when a snapshot exists and the tag is a string, and the snapshot is cleared
            // afterwards.
            RaiseInvalidated();
            if (m_curStyle != null && sender.Tag is string)
                RaiseComponentPropertyChanged(sender.Tag.ToString(), m_curStyle, sender.Style);
            m_curStyle = null;
        }

        object m_curStyle = null;

        protected virtual IEnumerable<IScaleDependentStyleDescription> EnumScaleDependentStyleDescriptions()
        {
            IStyle st = GetDefaultStyle();
            // An unnamed default style is given the standard display name before being offered for
            // editing.
            if (st != null && st.Name == null)
                st.Name = Layer_Resources.Standarddarstellung;

            IScaleDependentStyle dst = st as IScaleDependentStyle;
            // Only a default style that implements IScaleDependentStyle produces a description.
            // Otherwise the sequence is empty.
            if (dst != null)
                yield return new ScaleDependentStyleDescription(dst,
                    new ScaleDependentStyleDescriptionUpdateHandler(OnGetScaleDependentStyleDescriptionChanging),
                    new ScaleDependentStyleDescriptionUpdateHandler(OnGetScaleDependentStyleDescriptionChanged),
                    "DefaultStyle");
        }

        IEnumerable<IScaleDependentStyleDescription> IHasScaleDependentStyles.GetScaleDependentStyleDescriptions()
        {
            return EnumScaleDependentStyleDescriptions();
        }

        #endregion

        #region ISupportsReleaseTemporaryObjects Members

        /// <summary>
        /// Hinweis auf einen möglichen Speicherengpass.
        /// </summary>
        protected virtual void OnReleaseTemporaryObjects()
        {
            // Drops the projected polygons and the visibility cache of this layer. It also clears
            // the shared ProjectedLayerCache instance, so other layers must rebuild their
            // projected root layers as well.
            InvalidateProjectedPolygons();

            ProjectedLayerCache.Instance.Clear();
            m_visCache.Invalidate();
        }

        void ISupportsReleaseTemporaryObjects.CheckReleaseTemporaryObjects()
        {
            OnReleaseTemporaryObjects();
        }
        #endregion

        #region IPhysicalKey Members

        string IPhysicalKey.GetPhysicalKey()
        {
            if (Structure == null)
                return null;

            // Returns null without a structure. Otherwise the key is built from this layer and the
            // structure's physical key.
            string ret = PhysicalKeyHelper.GetPhysicalKey(this, Structure /* kann null sein */ as IPhysicalKey);
            return ret;
        }

        #endregion IPhysicalKey Members

        #region IMetricStyleSupport Members

        bool IMetricStyleSupport.SupportsMetricStyles()
        {
            return true;
        }

        #endregion IMetricStyleSupport Members

        #region IScriptingContextProvider Members

        /// <summary>
        /// The provider gets a delegate to CreateScriptingContext, so contexts are created only
        /// when the provider requests them.
        /// </summary>
        static IScriptingContextProvider CreateDefaultContextProvider(AggregationBaseLayer l)
        {
            return new DefaultScriptingContextProvider(l.CreateScriptingContext);
        }

        public IScriptingContextProvider ScriptingContextProvider
        {
            get
            {
                // The default provider is created on first read. Assigning null resets the
                // property, and the next read creates a new default provider.
                if (_contextProvider == null)
                    _contextProvider = CreateDefaultContextProvider(this);
                return _contextProvider;
            }

            set
            {
                _contextProvider = value;
            }
        }

        IScriptingContextProvider _contextProvider = null;

        IScriptingContext CreateScriptingContext()
        {
            return new AggregationBaseLayerContext(this);
        }

        #endregion IScriptingContextProvider Members

        #region IElementScriptingProvider Members

        IScriptingContextProvider IElementScriptingProvider.GetElementScriptingContextProvider(object key)
        {
            // The key is captured in the delegate, so the element is looked up when the context is
            // requested. The context is null if the key has no element at that time.
            return new DefaultScriptingContextProvider(
                delegate()
                {
                    return CreateElementScriptingContext(key);
                }
            );
        }

        protected virtual IScriptingContext InternalCreateElementScriptingContext(object key)
        {
            // Wraps the element in a CommonElementContext. Unknown keys give null.
            ILayerElement el = Elements[key];
            if (el != null)
                return new CommonElementContext(el);

            return null;
        }

        IScriptingContext CreateElementScriptingContext(object key)
        {
            return InternalCreateElementScriptingContext(key);
        }

        #endregion IElementScriptingProvider Members

        #region IProjectable Members

        /// <summary>
        /// Die Projektion mit der die Ebene dargestellt wird.
        /// </summary>
        public BriveVik.Projection.SpatialReference ProjectionSettings
        {
            get
            {
                // Returns the explicitly set or copied projection. Without one the result is null,
                // and a debug assertion checks that the root layer has no projection either.
                if (m_projectionSettings != null)
                    return m_projectionSettings;

                if (Structure != null && Structure.RootLayer != null)
                    TraceHelper.Assert(Structure.RootLayer.ProjectionSettings == null, "Kommt der Fall noch vor ?");

                return null;
            }
            set
            {
                // Null is asserted against in debug builds but still stored. The
                // structure-to-layer projection is dropped and rebuilt on its next use.
                TraceHelper.Assert(value != null);

                m_projectionSettings = value;

                InvalidateProjectionStructureToLayer();
            }
        }

        #endregion

        #region IUpdateProjection Members

        protected void OnStructureProjectionChanged()
        {
            // Unlike a plain invalidation, this rebuilds the projection and the polygon cache
            // right away.
            InvalidateProjectionStructureToLayer();
            InitProjectionStructureToLayer();
        }
        #endregion

        #region IProjectable Members

        private void FixMissingProjectionSettings()
        {
            // Copies the structure's projection only when this layer has none and the structure is
            // Ready. An explicitly set projection is never overwritten here.
            if (m_projectionSettings == null)
            {
                if (m_structure != null && m_structure.Ready)
                    m_projectionSettings = m_structure.ProjectionSettings;
            }
        }

        #endregion

        #region IProjection

        private SpatialReference m_projectionSettings;

        /// <summary>
        /// Projektion von Strukturkoordinaten nach Layerkoordinaten.
        /// </summary>
        protected void InvalidateProjectionStructureToLayer()
        {
            // Also drops the cached coordinates-per-meter value, which depends on the projection.
            // The next read of ProjectionStructureToLayer or IsProjectionStructureToLayerIdentity
            // rebuilds the projection, and that rebuild also replaces the polygon cache.
            m_projStructureToLayer = null;
            _coordinatesPerMeter = null;
        }

        /// <summary>
        /// Projektion von Strukturkoordinaten nach Layerkoordinaten.
        /// Kann null sein.
        /// </summary>
        public BriveVik.Projection.Projection ProjectionStructureToLayer
        {
            get
            {
                // A null projection triggers initialization on every read. While the structure is
                // not Ready, or either projection is missing, the value stays null and the
                // identity flag stays true, so coordinates pass through unchanged.
                if (m_projStructureToLayer == null)
                {
                    InitProjectionStructureToLayer();
                }

                return this.m_projStructureToLayer;
            }
        }

        public bool IsProjectionStructureToLayerIdentity
        {
            get
            {
                if (m_projStructureToLayer == null)
                {
                    InitProjectionStructureToLayer();
                }

                return this.m_isProjectionStructureToLayerIdentity;
            }
        }

        internal PointF Project(PointF point)
        {
            // Empty points are passed through untransformed, just like points under an identity
            // projection.
            if (!IsProjectionStructureToLayerIdentity && !point.IsEmpty)
            {
                return ProjectionStructureToLayer.Transform(point);
            }

            return point;
        }

        internal PointF Reproject(PointF point)
        {
            // The inverse of Project(PointF), used to map layer coordinates such as pick points
            // back into structure coordinates.
            if (!IsProjectionStructureToLayerIdentity && !point.IsEmpty)
            {
                return ProjectionStructureToLayer.Retransform(point);
            }

            return point;
        }

        internal RectangleF Project(RectangleF rect)
        {
            if (!this.IsProjectionStructureToLayerIdentity && !rect.IsEmpty)
            {
                // TransformBounds returns the bounding rectangle of the projected input, and empty
                // rectangles stay empty.
                return ProjectionStructureToLayer.TransformBounds(rect);
            }

            return rect;
        }

        internal RectangleF Reproject(RectangleF rect)
        {
            if (!this.IsProjectionStructureToLayerIdentity && !rect.IsEmpty)
            {
                return ProjectionStructureToLayer.RetransformBounds(rect);
            }

            return rect;
        }

        internal PolyPolygonF Project(PolyPolygonF poly)
        {
            // Null polygons are returned unchanged.
            if (!this.IsProjectionStructureToLayerIdentity && poly != null)
            {
                return poly.Transform(ProjectionStructureToLayer);
            }

            return poly;
        }

        /// <summary>
        /// Liefert die Wurzelebene der Struktur in der Projektion dieser Ebene.
        /// </summary>
        /// <returns></returns>
        internal IGeographicStructure GetProjectedRootLayer()
        {
            // Finds the root layer below all aggregation structures and returns it in this layer's
            // projection.
            return GetProjectedLayer(GetRootLayer(m_structure), ProjectionSettings);
        }
        
        internal static IGeographicStructure GetProjectedLayer(IGeographicStructure layer, SpatialReference projSettings)
        {
            // Returns the layer itself when the projections are equal. Layers that cannot be
            // reprojected or cloned are wrapped in a SimpleGenericProjectingStructure. Otherwise a
            // cached reprojected clone is returned, or a new one is built and added to the cache.
            // A null target projection throws, and so does a source layer without a projection.
            if (layer == null)
                return null;

            IGeographicStructure ret;
            ICloneable clone = layer as ICloneable;
            IGeoProjectionSupport rootLayer = layer as IGeoProjectionSupport;

            if (object.Equals(layer.ProjectionSettings, projSettings))
            {
                ret = layer;
            }
            else if (rootLayer == null || clone == null)
            {
                ret = new SimpleGenericProjectingStructure(layer, projSettings);
            }
            else
            {
                if (projSettings != null && layer.ProjectionSettings != null)
                {
                    // Gültige Kombination
                    ret = ProjectedLayerCache.Instance.GetProjected(layer, projSettings);
                    if (ret != null)
                        return ret;

                    // The clone is reprojected in place from its own projection to the target,
                    // over its own extent, and then cached under the original layer and target
                    // projection.
                    ret = (IGeographicStructure)clone.Clone();
                    rootLayer = (IGeoProjectionSupport)ret;
                    rootLayer.ProjectTo(new GeoProjectionArgs(ret.ProjectionSettings, projSettings, ret.ParentPlacement));
                    ProjectedLayerCache.Instance.Add(layer, projSettings, ret);
                }
                else if (projSettings == null)
                {
                    throw new ArgumentNullException("projSettings", "947326730: Ungültige Konstellation: Die Wurzelebene hat ein Koordinatensystem, aber als Parameter projSettings wurde 'null' angegeben.");
                }
                else
                {
                    throw new InvalidOperationException("947326731: Ungültige Konstellation: Die Wurzelebene hat kein Koordinatensystem, aber soll umprojiziert werden.");
                }
            }

            return ret;
        }

        private void InitProjectionStructureToLayer()
        {
            // The identity flag starts as true, so without a Ready structure and both projections
            // it stays true and no transformation is applied.
            this.m_isProjectionStructureToLayerIdentity = true;
            if (this.m_structure != null && this.m_structure.Ready)
            {
                SpatialReference structureProjection = this.m_structure.ProjectionSettings;
                SpatialReference localProjection = this.ProjectionSettings;
                if (structureProjection != null && localProjection != null)
                {
                    // Identity means the two projections compare as equal, so Project and
                    // Reproject skip the transform even though a projection object was obtained
                    // from the cache.
                    this.m_isProjectionStructureToLayerIdentity = ProjectionComparer.Instance.Compare(structureProjection, localProjection) == 0;
                    this.m_projStructureToLayer = ProjectionCache.Instance.Get(structureProjection, localProjection);
                }
            }
            else
            {
                this.m_projStructureToLayer = null;
            }

            // Every initialization starts a fresh polygon cache, so polygons projected with an old
            // projection are not reused.
            this.m_projectedPolygons = new Dictionary<object, PolyPolygonF>();
        }

        protected void InvalidateProjectedPolygons()
        {
            // Clears cached polygons and tolerates a dictionary that has not been created yet.
            if (this.m_projectedPolygons != null)
            {
                this.m_projectedPolygons.Clear();
            }
        }
        protected void InvalidateProjectedPolygon(object key)
        {
            // Removing a key that is not cached is harmless.
            if (this.m_projectedPolygons != null && this.m_projectedPolygons.ContainsKey(key))
            {
                m_projectedPolygons.Remove(key);
            }
        }

        protected PolyPolygonF GetProjectedPolygon(object key)
        {
            // A miss and a cached null both return null.
            if (m_projectedPolygons != null && m_projectedPolygons.ContainsKey(key))
            {
                return m_projectedPolygons[key];
            }
            return null;
        }

        /// <summary>
        /// Null until initialized and after each invalidation. Read only through the lazy
        /// ProjectionStructureToLayer and IsProjectionStructureToLayerIdentity properties.
        /// </summary>
        private BriveVik.Projection.Projection m_projStructureToLayer;
        private bool m_isProjectionStructureToLayerIdentity = true;

        private IDictionary<object, PolyPolygonF> m_projectedPolygons;

        #region CoordinatesPerMeter

        /// <summary>
        /// Null means not yet computed. InvalidateProjectionStructureToLayer resets it.
        /// </summary>
        private double? _coordinatesPerMeter;

        public double CoordinatesPerMeter
        {
            get
            {
                // Without a projection, the physical map's uniform factor is used. Otherwise the
                // factor is measured at the centre of the layer extent in its projection, and the
                // average of the returned factors is stored.
                if (_coordinatesPerMeter != null)
                    return (double)_coordinatesPerMeter;
                // Cached after the first read and reset when the projection is invalidated.
                if (ProjectionSettings == null) // PhysicalMap?
                    _coordinatesPerMeter = this.PhysicalMap.GetUniformCoordinatesPerMeterFactor();
                else
                    _coordinatesPerMeter = DistanceCalculation.GetCenterpointCoordinatesPerMeter(ParentPlacement, ProjectionSettings).Average;
                return (double)_coordinatesPerMeter;
            }
        }

        #endregion

        #region IGeoProjectionSupport

        /// <summary>
        /// Gibt an, ob die Ebene grundsätzlich umprojiziert werden kann.
        /// </summary>
        protected virtual bool GetSupportsProjecting()
        {
            // Derived layers return false to opt out of reprojection, which also makes
            // SupportsProjecting false.
            return true;
        }

        /// <summary>
        /// Gibt an, ob die Ebene (u.a. aufgrund nicht gesetzter Projektionsinformationen)
        /// eine Projektion durchführen kann.
        /// </summary>
        public bool SupportsProjecting
        {
            // True only when the layer allows projecting and a structure-to-layer projection
            // exists, which requires a Ready structure and both projections.
            get
            {
                return GetSupportsProjecting() && ProjectionStructureToLayer != null;
            }
        }

        /// <summary>
        /// Projiziert eine Ebene in die übergebene Projektion.
        /// </summary>
        /// <param name="e">Die Projektionsargumente mit der Zielprojektion.</param>
        public void ProjectTo(GeoProjectionArgs e)
        {
            // Computes the overall scale change of the extent caused by the reprojection. The old
            // extent is mapped back to structure coordinates, the new projection is set, and the
            // structure extent is projected forward again. For example, an old layer width of 200
            // over a structure width of 100 gives scx1 = 0.5, and a new width of 300 gives scx2 =
            // 3, so scaleX is 1.5, the ratio of new to old width.
            RectangleF orgParentPlacement = ParentPlacement;
            RectangleF reprojected = Reproject(orgParentPlacement);
            float scx1 = reprojected.Width / orgParentPlacement.Width;
            float scy1 = reprojected.Height / orgParentPlacement.Height;
            SpatialReference projSettings = this.ProjectionSettings;
            ProjectionSettings = e.Destination;
            orgParentPlacement = reprojected;
            reprojected = Project(orgParentPlacement);
            float scx2 = reprojected.Width / orgParentPlacement.Width;
            float scy2 = reprojected.Height / orgParentPlacement.Height;
            // Polygons cached under the old projection are dropped before derived layers react.
            InvalidateProjectedPolygons();
            OnProjectionChanged(projSettings, ProjectionSettings, scx2 * scx1, scy2 * scy1);
            // Passing null counts as ready in OnStructureChanged, so PhysicalMapChanged is raised
            // immediately after the reprojection.
            OnStructureChanged(null, null);
        }

        /// <summary>
        /// Hook for derived layers to adapt projection-dependent state, such as sizes, using the
        /// scale factors computed in ProjectTo. The base does nothing.
        /// </summary>
        protected virtual void OnProjectionChanged(SpatialReference htFrom, SpatialReference htTo, float scaleX, float scaleY)
        {
        }

        #endregion

        #endregion
    }
}

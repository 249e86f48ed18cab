/*
 * Drives a district-assignment mouse mode (DistriktzuordnungMode) on the active map view and lets
 * the user pick the destination layer (Planungsebene) in a combo box. Setting Document hooks the
 * document-wide properties and the active-page event, and these set CurrentMapView, whose setter
 * rewires the map container and mouse-mode-manager events, chains a filter into the
 * selection-target dropdown and refills the combo box. State per map view (background mode, last
 * preferred destination) lives in a dictionary keyed by view name, and the selection-target lock
 * in force before the mode started is kept per view and restored when the mode ends. Which
 * selection layers (Markierungsebenen) fit a destination is decided by IsAvailableBaseLayersFor
 * and IsLayerTypeCompatible, and NextMouseModeRequested reinstalls a backgrounded mode when a
 * command mode is requested.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using BriveVik.Common;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.UIElements;
using BriveVik.Common.Winforms;

using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Aggregation;
using BriveVik.Maps.Aggregation.Common;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Aggregation.Layer.DistrictLocations;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;

using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls;

using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Mouse;
using BriveVik.WindowlessComponents.Special.Predefined;

using BriveVik.Easymap.Aggregation.Commands.GeneralCommands;
using BriveVik.Easymap.Aggregation.UI.WindowlessComponents;
using BriveVik.Easymap.Aggregation.UI.Dialogs;
using BriveVik.Easymap.Aggregation.Assignment;
using BriveVik.Common.Logging;
using BriveVik.Common.ComponentModel;
using System.Drawing.Printing;
using BriveVik.Common.Controls.Localization;
using BriveVik.Common.Controls.Toolstrips;
using BriveVik.Common.Controls.Toolstrips.XamlImageItems;
using BriveVik.Drawing;
using BriveVik.Common.Graphics;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.Aggregation.MouseModes
{
    [ToolboxItem(false)]
    public partial class ZuordnungToolstrip : DefaultSizeToolStrip
    {
        /// <summary>
        /// Scaling must run after InitializeComponent, because it resizes the combo box created
        /// there; MakeAssignTargetVisible starts out true, so destinations chosen later are
        /// switched visible.
        /// </summary>
        public ZuordnungToolstrip()
        {
            InitializeComponent();
            MakeAssignTargetVisible = true;
            // The same filter instance is later handed to every Sperrungsanzeige by
            // SetSperranzeigen.
            m_sperranzeigeFilter = new SperranzeigeFilter(this);
            AutoScaleToolbar();
        }
        /// <summary>
        /// Set at the start of Dispose so that the CurrentMapView setter skips refilling and
        /// re-enabling controls while the toolstrip is being torn down.
        /// </summary>
        bool _IsDisposing = false;

        SperranzeigeFilter m_sperranzeigeFilter;

        /// <summary>
        /// Clearing Document and CurrentMapView runs their setters, which unsubscribe every handler
        /// from the document, map container, mouse mode manager and map view and give the old view
        /// back its original dropdown filter.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            this._IsDisposing = true;
            if (disposing)
            {
                Document = null;
                CurrentMapView = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The factor is horizontal DPI over 96, e.g. 144 DPI gives 1.5, so a combo box width of
        /// 180 becomes 270; if reading the DPI throws, the factor stays 1 and nothing is resized.
        /// </summary>
        private void AutoScaleToolbar()
        {
            float scaleFactor = 1.0f;

            try
            {
                // The float cast avoids integer division: 120 DPI gives 1.25 rather than 1.
                scaleFactor = (float)this.GetDpi().Width / 96;
            }
            catch
            { }

            if (scaleFactor != 1.0f)
            {
                cbZuordnungsebene.Width = (int)(scaleFactor * cbZuordnungsebene.Width);
            }
        }

        EMDocument m_doc;
        /// <summary>
        /// Zuzuordnender EMDocument. Setzt man diese Property auf null, geht die Toolbar in den disabled-Modus.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public EMDocument Document
        {
            get
            {
                return m_doc;
            }
            // The old document is detached before m_doc is replaced, because
            // DetachDocWideProperties looks up the plugin state through Document. Attaching runs
            // before CurrentMapView is set, so visibility and the planning-mode check already
            // refer to the new document. Setting null leaves CurrentMapView untouched; Dispose
            // clears it separately.
            set
            {
                if (m_doc != null)
                {
                    m_doc.ActivePageChanged -= Document_ActivePageChanged;
                    DetachDocWideProperties();
                }

                m_doc = value;

                // The shared command gets the new document even when it is null.
                m_cmdAssignSelectedAreasCommand.Document = m_doc;

                if (m_doc != null)
                {
                    AttachDocWideProperties();
                    CurrentMapView = m_doc.ActivePage;
                    m_doc.ActivePageChanged += Document_ActivePageChanged;
                }
            }
        }
        /// <summary>
        /// One command instance is reused; its Destination and WindowlessHostControl are updated
        /// each time the combo box selection changes.
        /// </summary>
        readonly CommandAssignSelectedAreas m_cmdAssignSelectedAreasCommand = new CommandAssignSelectedAreas();

        /// <summary>
        /// Kümmert sich um das Setzen von CurrentMapView
        /// </summary>
        private void Document_ActivePageChanged(object sender, EventArgs e)
        {
            // With no document the view becomes null, which detaches all view handlers.
            CurrentMapView = Document?.ActivePage;
        }

        public TypeDescriptionToolStripComboBox ComboBoxZuordnungsebene
        {
            get
            {
                return cbZuordnungsebene;
            }
        }

        public ToolStripButton ButtonZuordnungsmodus
        {
            get
            {
                return btnZuordnungsmodus;
            }
        }

        /// <summary>
        /// The container and mouse mode manager are cached so that exactly the objects that were
        /// subscribed are the ones unsubscribed, even if the view hands out different ones later.
        /// </summary>
        MapView m_mv;
        WindowlessHostControl m_mv_whc;
        MouseModeManager m_mv_mmm;
        /// <summary>
        /// Angezeigte MapView. Ist Document!=null, wird sie automatisch von Document zugewiesen. Es ist allerdings
        /// auch möglich, eine andere CurrentMapView zu verwenden.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MapView CurrentMapView
        {
            get
            {
                return m_mv;
            }
            // Old subscriptions are removed first, then the new view is wired up, then the UI is
            // refreshed; each step reads the fields set by the one before.
            private set
            {
                if (m_mv_whc != null)
                {
                    m_mv_whc.StructureChanged -= MapContainer_StructureChanged;
                    m_mv_whc.ComponentChanged -= m_mv_whc_ComponentChanged;
                    m_mv_whc.PropertyChanged -= m_mv_whc_PropertyChanged;
                }

                if (m_mv_mmm != null)
                {
                    m_mv_mmm.CurrentModeChanged -= MouseModeManager_CurrentModeChanged;
                }

                if (m_mv != null)
                {
                    // The view being left gets back the filter it had before this toolstrip
                    // replaced it.
                    m_mv.FilterShowInSelectionTargetDropDown = m_curFilterShowInSelectionTargetDropDown;
                    m_mv.NextMouseModeRequested -= this.MapView_NextMouseModeRequested;
                }

                m_mv = value;

                m_mv_whc = m_mv == null ? null : m_mv.MapContainer;
                m_mv_mmm = m_mv == null ? null : m_mv.MouseModeManager;

                if (m_mv_whc != null)
                {
                    m_mv_whc.StructureChanged += MapContainer_StructureChanged;
                    m_mv_whc.ComponentChanged += m_mv_whc_ComponentChanged;
                    m_mv_whc.PropertyChanged += m_mv_whc_PropertyChanged;
                }

                if (m_mv_mmm != null)
                {
                    m_mv_mmm.CurrentModeChanged += MouseModeManager_CurrentModeChanged;
                }

                if (m_mv != null)
                {
                    // The view's existing filter is remembered and chained, so
                    // FilterShowInSelectionTargetDropDown asks it first and can only narrow its
                    // result.
                    m_curFilterShowInSelectionTargetDropDown = m_mv.FilterShowInSelectionTargetDropDown;
                    m_mv.FilterShowInSelectionTargetDropDown = FilterShowInSelectionTargetDropDown;
                    // A background assignment mode that is not the current edit mode means another
                    // mode has displaced it; listening to NextMouseModeRequested lets it come
                    // back. Removing before adding keeps the handler from being attached twice.
                    if (GetState(m_mv).BackgroundZuordnungsmodus != null && !(m_mv.MouseModeManager?.EditMode is DistriktzuordnungMode))
                    {
                        m_mv.NextMouseModeRequested -= this.MapView_NextMouseModeRequested;
                        m_mv.NextMouseModeRequested += this.MapView_NextMouseModeRequested;
                    }
                }

                if (!this._IsDisposing)
                {
                    // FillBox has to come before the selection, because
                    // SelectPlanungsebeneFuerMarkierungsebene only chooses among the items it
                    // added.
                    FillBox();
                    SelectPlanungsebeneFuerMarkierungsebene(null);
                    SetSperranzeigen();
                    CheckEnableButtons();

                    // The button shows whether this view has a background mode, and the combo box
                    // is only usable while the button is checked.
                    btnZuordnungsmodus.Checked = this.GetState(m_mv)?.BackgroundZuordnungsmodus != null;
                    cbZuordnungsebene.Enabled = btnZuordnungsmodus.Checked;
                }
            }
        }

        /// <summary>
        /// Creates state lazily on first request, keyed by the view's Name, so two views with the
        /// same name share one state; a null view yields null, which callers handle with ?. or null
        /// checks.
        /// </summary>
        public MapviewZuordnungsmodusState GetState(MapView mv)
        {
            if (mv == null)
            {
                return null;
            }

            if (!m_mvStates.TryGetValue(mv.Name, out var state))
            {
                state = new MapviewZuordnungsmodusState();
                state.MapViewName = mv.Name;
                m_mvStates[mv.Name] = state;
            }

            return state;
        }

        /// <summary>
        /// Dictionary von MapView-Name auf Zustand (Zuordnungsmodus-Status, LastPreferredDestinationName etc.)
        /// </summary>
        Dictionary<string, MapviewZuordnungsmodusState> m_mvStates = new Dictionary<string, MapviewZuordnungsmodusState>();

        /// <summary>
        /// Subscribes to changes of the document-wide properties, then applies the current
        /// planning-mode setting at once instead of waiting for the first change.
        /// </summary>
        private void AttachDocWideProperties()
        {
            AggregationPluginState ag = AggregationPluginState.GetAggregationPluginState(Document);

            if (ag != null)
            {
                ag.DocumentWideProperties.PropertyChanged += DocumentWideProperties_PropertyChanged;
            }

            CheckPlanungsmodus();
        }

        private void DetachDocWideProperties()
        {
            AggregationPluginState ag = AggregationPluginState.GetAggregationPluginState(Document);

            if (ag != null)
            {
                ag.DocumentWideProperties.PropertyChanged -= DocumentWideProperties_PropertyChanged;
            }
        }

        /// <summary>
        /// Diese Prop steht auf true, wenn die Leiste nur im Planungsmodus angezeigt werden soll. Das ist der
        /// Default.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SichtbarNurImPlanungsmodus
        {
            get
            {
                return m_bSichtbarNurImPlanungsmodus;
            }
            set
            {
                m_bSichtbarNurImPlanungsmodus = value;
            }
        }
        /// <summary>
        /// Defaults to true, so the toolstrip hides itself outside planning mode unless this is
        /// switched off.
        /// </summary>
        bool m_bSichtbarNurImPlanungsmodus = true;

        ToolStripSeparator m_leadingSeparator;
        /// <summary>
        /// Safe to call repeatedly; only the first call inserts a separator, which starts with the
        /// toolstrip's current visibility and is shown or hidden together with it by
        /// CheckPlanungsmodus.
        /// </summary>
        public void AddSeparatorBefore()
        {
            if (m_leadingSeparator != null)
            {
                return;
            }

            m_leadingSeparator = new ToolStripSeparator();
            m_leadingSeparator.Available = Visible;
            this.Items.Insert(0, m_leadingSeparator);
        }

        private void DocumentWideProperties_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CheckPlanungsmodus();
        }

        /// <summary>
        /// Button enabling is always refreshed; visibility only follows planning mode when
        /// SichtbarNurImPlanungsmodus is set. Leaving planning mode ends assignment mode either
        /// way.
        /// </summary>
        private void CheckPlanungsmodus()
        {
            CheckEnableButtons();

            if (SichtbarNurImPlanungsmodus)
            {
                Visible = IsInPlanungsmodus;
                cbZuordnungsebene.Available = IsInPlanungsmodus;
                btnZuordnungsmodus.Available = IsInPlanungsmodus;
                if (m_leadingSeparator != null)
                {
                    m_leadingSeparator.Available = IsInPlanungsmodus;
                }
            }

            if (!IsInPlanungsmodus)
            {
                EndZuordnungsmodus();
            }
        }

        /// <summary>
        /// False when no plugin state is found for the document, for example while Document is
        /// null.
        /// </summary>
        private bool IsInPlanungsmodus
        {
            get
            {
                AggregationPluginState ag = AggregationPluginState.GetAggregationPluginState(Document);

                if (ag == null)
                {
                    return false;
                }

                return ag.DocumentWideProperties.UsePlanungsmodus;
            }
        }

        /// <summary>
        /// Der Name (LTComponent.Name!) der zuletzt bevorzugten Planungsekene, damit sie nach einem MapView-Wechsel direkt wieder ausgewählt wird
        /// Für Serialisierung, Hidden
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string LastPreferredDestinationName
        {
            // Reads from the state of the current view; with no view the getter returns null and
            // the setter does nothing.
            get
            {
                return GetLastPreferredDestinationName(CurrentMapView);
            }
            set
            {
                SetLastPreferredDestinationName(CurrentMapView, value);
            }
        }

        public string GetLastPreferredDestinationName(MapView mv)
        {
            return this.GetState(mv)?.LastPreferredDestinationName;
        }

        public void SetLastPreferredDestinationName(MapView mv, string value)
        {
            var state = this.GetState(mv);

            if (state != null)
            {
                state.LastPreferredDestinationName = value;
            }
        }

        /// <summary>
        /// Die Planungsebene wird bei ändern der Markierungsebene standardmäßig automatisch visible gesetzt.
        /// Das kann man durch MakeAssignTargetVisible=false verhindern. Für Serialisierung: Hidden
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool MakeAssignTargetVisible { get; set; }

        /// <summary>
        /// Only a change of SelectionTarget matters here; other property changes of the container
        /// are ignored.
        /// </summary>
        private void m_mv_whc_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(WindowlessHostControl.SelectionTarget))
            {
                HandleSelectionTargetChanged();
            }
        }

        /// <summary>
        /// Anzahl an verschachtelten SelectionTarget-Änderungen, die an TrySetMarkierungsebeneZuPlanungsmodus
        /// vorbei gereicht werden sollen.
        /// </summary>
        int m_nForbidChangeSelectionTarget = 0;

        /// <summary>
        /// While the counter is above zero, EnsurePassendeMarkierungsebene only checks whether the
        /// new selection target fits and does not set it again. The current destination is captured
        /// before FillBox clears the items, so the same layer can be chosen again afterwards. The
        /// finally block keeps the counter balanced even if refilling throws.
        /// </summary>
        private void HandleSelectionTargetChanged()
        {
            m_nForbidChangeSelectionTarget++;
            try
            {
                var blPreferred = CurrentAssignmentDestination;
                FillBox();
                if (this.RelevantSelectionTarget != null)
                {
                    SelectPlanungsebeneFuerMarkierungsebene(blPreferred);
                }

                // Assignment mode ends if no destination fits the new selection target or the
                // selection target is not a usable geographic layer.
                if (CurrentAssignmentDestination == null || this.RelevantSelectionTarget == null)
                {
                    EndZuordnungsmodus();
                }
            }
            finally
            {
                m_nForbidChangeSelectionTarget--;
            }
        }

        /// <summary>
        /// Only changes in the structure of child components are handled like a structural change
        /// of the container.
        /// </summary>
        private void m_mv_whc_ComponentChanged(object sender, LTComponentChangedEventArgs e)
        {
            if (e.Category == ChangeCategory.StructureOfChilds)
            {
                MapContainer_StructureChanged(sender, e);
            }
        }

        /// <summary>
        /// Refills and reselects the destination, preferring the previous one, and ends the mode if
        /// none remains. Unlike HandleSelectionTargetChanged it does not raise the counter.
        /// Indicator filters are reassigned, because the changed structure may hold
        /// Sperrungsanzeige objects that do not have the filter yet.
        /// </summary>
        private void MapContainer_StructureChanged(object sender, EventArgs e)
        {
            var blPreferred = CurrentAssignmentDestination;
            FillBox();
            SelectPlanungsebeneFuerMarkierungsebene(blPreferred);
            if (CurrentAssignmentDestination == null)
            {
                EndZuordnungsmodus();
            }

            SetSperranzeigen();
        }

        /// <summary>
        /// l1 is the candidate selection layer and l2 the destination. Dead-border or analysis
        /// layers on either side never fit; same-kind pairs fit; of the mixed pairs only point into
        /// area and area into border fit. For example a point layer for an area destination gives
        /// true, an area layer for a point destination gives false. The DistrictLocationsLayer
        /// check comes after the same-kind checks, so it only rules out the mixed pairs.
        /// </summary>
        static bool IsLayerTypeCompatible(ILogicalLayer l1, ILogicalLayer l2)
        {
            if (l1 is ILogicalDeadBorderLayer || l2 is ILogicalDeadBorderLayer)
            {
                return false;
            }

            if (l1 is IAnalysisLayer || l2 is IAnalysisLayer)
            {
                return false;
            }

            if (l1 is ILogicalAreaLayer && l2 is ILogicalAreaLayer)
            {
                return true;
            }

            if (l1 is ILogicalBorderLayer && l2 is ILogicalBorderLayer)
            {
                return true;
            }

            if (l1 is ILogicalPointLayer && l2 is ILogicalPointLayer)
            {
                return true;
            }

            if (l1 is DistrictLocationsLayer)
            {
                return false;
            }

            if (l1 is ILogicalPointLayer && l2 is ILogicalAreaLayer)
            {
                return true;
            }

            if (l1 is ILogicalAreaLayer && l2 is ILogicalBorderLayer)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// fAllow is true when the destination's structure is not built on another aggregation
        /// structure. If gl carries no editable aggregation layer, the result is fAllow; if it
        /// does, gl fits when its structure is the destination's structure or its base, otherwise
        /// again fAllow. So a destination built on structure S accepts layers showing S, but not
        /// plain geographic layers.
        /// </summary>
        private bool IsAvailableBaseLayersFor(GeographicLayer gl, AggregationBaseLayer abl)
        {
            if (abl == null)
            {
                // A missing destination is an error here rather than a false result.
                throw new ArgumentNullException();
            }

            var ast = abl.Structure;

            if (ast == null || ast.BaseLayer == null)
            {
                return false;
            }

            bool fAllow = !(ast.BaseLayer is AggregationStructure);     // Ne Zuordnung einer Eigenstruktur, also eines AggStructBasemap - oder AggStructDistLocs-Layers.

            if (gl == null || !IsLayerTypeCompatible(gl.LogicalLayer, abl))
            {
                return false;
            }

            AggregationBaseLayer ablBorder = gl.LogicalLayer as AggregationBaseLayer;

            if (ablBorder != null)
            {
                if (ablBorder.Structure == null || ablBorder.Structure.ReadOnly)
                {
                    ablBorder = null;
                }
            }

            if (ablBorder == null && fAllow)
            {
                return true;
            }

            if (ablBorder == null && !fAllow)
            {
                return false;
            }

            TraceHelper.Assert(ablBorder != null);

            // A structure marked deleted never counts as a fitting selection layer.
            if (ablBorder.Structure == null || ((ILTComponent)ablBorder.Structure).Deleted)
            {
                return false;
            }

            if (ablBorder.Structure == ast || ablBorder.Structure == ast.BaseLayer)
            {
                return true;
            }

            if (fAllow)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Evaluated lazily: each enumeration searches the current view again, and it yields
        /// nothing when abl or the view is null.
        /// </summary>
        private IEnumerable<GeographicLayer> GetAvailableBaseLayersFor(AggregationBaseLayer abl)
        {
            if (abl != null)
            {
                if (CurrentMapView == null)
                {
                    yield break;
                }

                foreach (GeographicLayer gl in CurrentMapView.MapContainer.FindByType<GeographicLayer>(false))
                {
                    if (IsAvailableBaseLayersFor(gl, abl))
                    {
                        yield return gl;
                    }
                }
            }
        }

        /// <summary>
        /// Enthält die IGeographicLayer, die als Ziel der Zuordnung in Frage kommen.
        /// </summary>
        private IEnumerable<GeographicLayer> PossibleAssignTargets
        {
            // Reads CurrentMapView.MapContainer and Document without checking them, so callers
            // must have both set, as FillBox does for the view. A layer is offered only if it is
            // not an analysis layer, carries a writable, non-deleted aggregation structure that is
            // not a reference base layer and not a dead-border, area-text or decoration layer,
            // assignment into it is allowed, and some layer in the view can serve as its selection
            // target.
            get
            {
                foreach (GeographicLayer gl in CurrentMapView.MapContainer.FindByType<GeographicLayer>(false))
                {
                    if (gl is IAnalysisLayer)
                    {
                        continue;
                    }

                    AggregationBaseLayer ablPlanungsebene = gl.LogicalLayer as AggregationBaseLayer;

                    if (ablPlanungsebene == null || ablPlanungsebene.Structure == null || ablPlanungsebene.Structure.ReadOnly)
                    {
                        continue;
                    }

                    if (((ILTComponent)ablPlanungsebene.Structure).Deleted)
                    {
                        // Die seltsamen Lösch-Strukturen.

                        TraceHelper.Assert(ablPlanungsebene.Structure == null, "GeographicLayer verweist auf gelöschte Struktur!");

                        continue;
                    }

                    if (ablPlanungsebene is ILogicalDeadBorderLayer || ablPlanungsebene is ILogicalAreatextLayer ||
                        ablPlanungsebene is ILogicalDecorationLayer)    // Totgrenzen-Layer sind nicht einzupflegen
                    {
                        continue;
                    }

                    // Reference base layer structures are never offered as destinations.
                    if (ablPlanungsebene.Structure.ReadOnly || ablPlanungsebene.Structure.StructureType == AggregationStructure.AggregationStructureTypes.ReferenceBaseLayer)
                    {
                        continue;
                    }

                    // So, wir sind soweit gekommen, daß GL eine 'zuordenbare', d.h. editierbare BaseLayer(PointData,AreaData,BorderData)ist.

                    if (!(AssignmentHelper.IsAssignmentAllowed(ablPlanungsebene.Structure, Document.AggregationStructureManager.Strukturen)))
                    {
                        continue;
                    }

                    // Prüfung, ob Planungsebene für Diagrammzuordnung(en) in Frage kommt:

                    bool fPassend = false;

                    // The list is materialised only to test that at least one fitting selection
                    // layer exists.
                    GeographicLayer[] gls = GetAvailableBaseLayersFor(ablPlanungsebene).ToArray();

                    fPassend = gls.Length > 0;

                    if (!fPassend)
                    {
                        continue;
                    }

                    yield return gl;
                }

                yield break;
            }
        }

        /// <summary>
        /// Rückgabe der aktuellen Markierungsebene, sofern sie eine geeignete GeographicLayer ist. Übergibt sonst null.
        /// </summary>
        private GeographicLayer RelevantSelectionTarget
        {
            // Null when the selection target is not a GeographicLayer or when it is a dead-border,
            // area-text or decoration layer, none of which can be assigned from.
            get
            {
                GeographicLayer gl = CurrentMapView.MapContainer.SelectionTarget as GeographicLayer;

                if (gl != null)
                {
                    if (gl.LogicalLayer is ILogicalDeadBorderLayer || gl.LogicalLayer is ILogicalAreatextLayer ||
                        gl.LogicalLayer is ILogicalDecorationLayer)
                    {
                        gl = null;
                    }
                }

                return gl;
            }
        }

        /// <summary>
        /// The box is always emptied first, so without a map container it stays empty; button
        /// enabling is only refreshed when filling actually ran.
        /// </summary>
        private void FillBox()
        {
            cbZuordnungsebene.Items.Clear();

            if (CurrentMapView?.MapContainer == null)
            {
                return;
            }

            foreach (GeographicLayer gl in PossibleAssignTargets)
            {
                cbZuordnungsebene.Items.Add(gl);
            }

            CheckEnableButtons();
        }

        /// <summary>
        /// Sucht und setzt in cbZuordnungsebene die Planungsebene zur im Zuordnungsmodus aktuell benötigten Markierungsebene. Es muß also
        /// CurrentMapView.SelectionTarget schon gesetzt sein. Vorher muß auch die list mit FillBox gefüllt worden sein.
        /// </summary>
        private void SelectPlanungsebeneFuerMarkierungsebene(GeographicLayer glPreferred)
        {
            // Candidates whose fitting layers do not include the relevant selection target are
            // skipped, unless there is none. The first candidate is the default, glPreferred wins
            // once found, and before that any visible candidate replaces the choice. With A
            // hidden, B visible and C preferred: A is taken, B replaces it as visible, C wins as
            // preferred. Without a preferred match the last visible candidate is taken, or else
            // the first; with no candidate the selection is cleared.
            GeographicLayer gl = null;

            // erster Versuch: Es soll glPreferred verwendet werden

            foreach (GeographicLayer gl1 in cbZuordnungsebene.Items)
            {
                var bl1 = gl1.LogicalLayer as AggregationBaseLayer;

                if (bl1 != null)
                {
                    // The lazy sequence searches the view again for each item when Contains runs.
                    var availLayers = GetAvailableBaseLayersFor(bl1);

                    if (!(availLayers.Contains(this.RelevantSelectionTarget) || this.RelevantSelectionTarget == null))
                    {
                        continue;
                    }
                }
                else
                {
                    continue;
                }

                if (gl == null || gl1 == glPreferred)   // Hebt eine evtl. vorherige gl=gl1 wieder auf, falls in der Zeile darunter der Vergleich fehlschlagen sollte
                {
                    gl = gl1;                           // nur der erste Layer (darum gl==null) wird als default angenommen
                }

                if (gl != glPreferred)
                {
                    if (gl1.Visible)
                    {
                        gl = gl1;
                    }
                }
            }

            cbZuordnungsebene.SelectedItem = gl;
        }

        /// <summary>
        /// Filter the current view had before this toolstrip installed its own; null when it had
        /// none.
        /// </summary>
        private Predicate<WindowlessContainer> m_curFilterShowInSelectionTargetDropDown;
        /// <summary>
        /// The saved filter may reject a container first. Outside assignment mode everything else
        /// is shown; inside it only geographic layers that fit the current destination, so the user
        /// cannot pick a selection layer the assignment would not accept.
        /// </summary>
        private bool FilterShowInSelectionTargetDropDown(WindowlessContainer wcon)
        {
            if (m_curFilterShowInSelectionTargetDropDown != null)
            {
                bool fRes = m_curFilterShowInSelectionTargetDropDown(wcon);
                if (!fRes)
                {
                    return false;
                }
            }

            if (!IsZuordnungsmodeAktiv())
            {
                return true;
            }

            GeographicLayer gl = wcon as GeographicLayer;

            if (gl == null)
            {
                return false;
            }

            GeographicLayer curLayer = this.CurrentAssignmentDestination;

            if (curLayer == null)
            {
                return false;
            }

            AggregationBaseLayer abl = curLayer.LogicalLayer as AggregationBaseLayer;

            if (abl == null)
            {
                return false;
            }

            return this.IsAvailableBaseLayersFor(gl, abl);
        }

        /// <summary>
        /// Weist die Markierungsebenen-Filter der Sperrungsanzeigen so an, daß sie nur bei der angesehene
        /// Markierungsebenen dargestellt werden
        /// </summary>
        private void SetSperranzeigen()
        {
            // Reassigns the shared filter to every Sperrungsanzeige found in the current view;
            // without a view nothing happens.
            if (CurrentMapView == null)
            {
                return;
            }

            foreach (Sperrungsanzeige sa in CurrentMapView.FindByType<Sperrungsanzeige>(false))
            {
                sa.LayerFilter = m_sperranzeigeFilter;
            }
        }

        /// <summary>
        /// Outside interactive use the change is always allowed. Otherwise the user is asked, the
        /// dialog's "show again" choice is written back to the global settings, and only Cancel
        /// refuses. Both the destination and the current selection target must be set.
        /// </summary>
        bool AllowChangeMarkierungsebene
        {
            get
            {
                if (!GlobalConfig.UserInteractive)
                {
                    return true;
                }

                string blName = CurrentAssignmentDestination.Caption;
                string gpName = CurrentMapView.MapContainer.SelectionTarget.Caption;

                bool show = GlobalSettings.Current.ShowMarkierungsebeneWechselnZuordnungsmodus;
                DialogResult res = DlgAskSwitchMarkierungsebene.ShowDialog(Document.MainForm, blName, gpName, ref show);
                GlobalSettings.Current.ShowMarkierungsebeneWechselnZuordnungsmodus = show;
                return res != DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Prefers a layer that can select its children and whose logical layer equals the
        /// structure's base layer under BaseLayerComparer; otherwise the first layer, or null for
        /// an empty sequence.
        /// </summary>
        private static GeographicLayer GetBestMarkierungsebene(IEnumerable<GeographicLayer> markierungsebenen, AggregationStructure ast)
        {
            // Raufsuchen einer entspr. Markierungsebene:

            foreach (GeographicLayer gl in markierungsebenen)
            {
                if (gl.CanSelectChilds && BaseLayerComparer.Instance.Equals((IGeographicStructure)gl.LogicalLayer, ast.BaseLayer))
                {
                    return gl;
                }
            }

            return markierungsebenen.FirstOrDefault();
        }

        /// <summary>
        /// Die aktuelle Markierungsebene muß zur Planungsebene passen (und umgekehrt). Deshalb wird hier nach einer
        /// geeigneten Markierungsebene gesucht und diese ggf. eingeschaltet. Anderenfalls übergibt die Methode false.
        /// </summary>
        private bool EnsurePassendeMarkierungsebene(AggregationBaseLayer planungsebene)
        {
            // With no fitting selection layer at all, assignment mode cannot work and is ended.
            GeographicLayer[] availLayers = GetAvailableBaseLayersFor(planungsebene).ToArray();

            {
                if (availLayers.Length == 0)
                {
                    EndZuordnungsmodus();
                    return false;
                }
            }


            // Wenn wir an Markierung bzw. Layer rumdoktern, können wir hier gleich bessere Vorschläge für
            // eine Markierung bringen.

            if (m_nForbidChangeSelectionTarget > 0)
            {
                // Prüfung, ob es im Zuordnungsmodus zulässig wäre, dem SelectedLayer zuzuordnen.

                return availLayers.Contains(RelevantSelectionTarget);
            }

            // The best fitting layer is made visible before the user is asked, so it stays visible
            // even if the change is declined.
            if (!availLayers.Contains(RelevantSelectionTarget))
            {
                GeographicLayer bl = GetBestMarkierungsebene(availLayers, planungsebene.Structure);

                bl.Visible = true;

                if (!AllowChangeMarkierungsebene)
                {
                    return false;
                }

                // The lock is lifted only for this assignment and restored in finally even if
                // setting throws; the result checks the container afterwards, since the target it
                // holds may not be the one assigned.
                bool fLockedPRE = CurrentMapView.MapContainer.LockSelectionTarget;
                CurrentMapView.MapContainer.LockSelectionTarget = false;

                try
                {
                    CurrentMapView.MapContainer.SelectionTarget = bl;
                    return CurrentMapView.MapContainer.SelectionTarget == bl;
                }
                finally
                {
                    CurrentMapView.MapContainer.LockSelectionTarget = fLockedPRE;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// The command always gets the new destination and container, even outside assignment mode.
        /// Only while DistriktzuordnungMode is the edit mode is the selection target adjusted, the
        /// destination shown and remembered and the mode's Destination updated. The exception
        /// guards against items that carry no aggregation layer, which PossibleAssignTargets does
        /// not add.
        /// </summary>
        private void cbZuordnungsebene_SelectedIndexChanged(object sender, EventArgs e)
        {
            CheckEnableButtons();

            GeographicLayer gl = CurrentAssignmentDestination;

            if (gl == null)
            {
                return;
            }

            AggregationBaseLayer abl = gl.LogicalLayer as AggregationBaseLayer;

            if (abl == null)
            {
                throw new Exception("Die ComboBox mit den Planungsebenen lieferte eine ungültige Ebene");
            }

            m_cmdAssignSelectedAreasCommand.Destination = abl.Structure;
            m_cmdAssignSelectedAreasCommand.WindowlessHostControl = CurrentMapView.MapContainer;

            DistriktzuordnungMode dzm = CurrentMapView.MouseModeManager.EditMode as DistriktzuordnungMode;

            if (dzm == null)
            {
                return;
            }

            EnsurePassendeMarkierungsebene(abl);

            if (MakeAssignTargetVisible && gl != null && !gl.Visible)
            {
                gl.Visible = true;
            }

            if (gl != null)
            {
                this.LastPreferredDestinationName = ((LTComponent)gl).Name;
            }

            TraceHelper.Assert(this.CurrentAssignmentDestination != null, "Fehler: dzm.Destination wird auf null gesetzt.");
            dzm.Destination = this.CurrentAssignmentDestination;
        }

        /// <summary>
        /// Diese Prop steht auf true, wenn man die "Rollenumwandlung" vornehmen kann. Ob es eine Aggregation ist
        /// spielt dafür keine Rolle.
        /// </summary>
        private bool EnableReferenceChangingOperations
        {
            // Requires planning mode and at least one offered destination; with an empty box the
            // mode cannot be started.
            get
            {
                if (!IsInPlanungsmodus)
                {
                    return false;
                }

                if (cbZuordnungsebene.Items.Count == 0)
                {
                    return false;
                }

                return true;
            }
        }

        private void CheckEnableButtons()
        {
            btnZuordnungsmodus.Enabled = EnableReferenceChangingOperations;
        }

        /// <summary>
        /// With CheckOnClick the button has already toggled, so Checked is the requested state.
        /// Unchecking is refused while a background mode exists but another edit mode is current:
        /// the button is checked again and SwitchToZuordnungsmodus reinstalls the background mode
        /// instead of ending it.
        /// </summary>
        private void btnZuordnungsmodus_Click(object sender, System.EventArgs e)
        {
            var mvState = this.GetState(CurrentMapView);
            if (!btnZuordnungsmodus.Checked)
            {
                // Darf der Schalter raus, obwohl Zuordnungsmodus aktiv ist?

                if (mvState?.BackgroundZuordnungsmodus != null && !(CurrentMapView.MouseModeManager.EditMode is DistriktzuordnungMode))
                {
                    btnZuordnungsmodus.Checked = true;
                }
            }

            if (!btnZuordnungsmodus.Checked)
            {
                EndZuordnungsmodus();
            }
            else
            {
                SwitchToZuordnungsmodus();
            }
        }

        /// <summary>
        /// Die in cbZuordnungsebene gewählte Planungsebene oder null.
        /// </summary>
        public GeographicLayer CurrentAssignmentDestination
        {
            get
            {
                return cbZuordnungsebene.SelectedItem as GeographicLayer;
            }
        }

        /// <summary>
        /// Without any offered destination nothing happens. A destination is picked by the
        /// selection rules, falling back to the first item, and the selection layer is adjusted to
        /// fit. The view's existing background mode is reused, otherwise created and announced. The
        /// lock in force before the first start is saved once, so a second start does not overwrite
        /// it with true, and the selection target is then locked while the mode runs.
        /// </summary>
        private void SwitchToZuordnungsmodus()
        {
            if (cbZuordnungsebene.Items.Count == 0)
            {
                return;
            }

            if (cbZuordnungsebene.SelectedIndex < 0)
            {
                SelectPlanungsebeneFuerMarkierungsebene(null);
            }

            if (cbZuordnungsebene.SelectedIndex < 0)
            {
                cbZuordnungsebene.SelectedIndex = 0;     // Default
            }

            // The result is not checked; the mode is installed even if no fitting selection target
            // could be set.
            EnsurePassendeMarkierungsebene(CurrentAssignmentDestination.LogicalLayer as AggregationBaseLayer);

            var mvState = this.GetState(CurrentMapView);
            DistriktzuordnungMode dzm = mvState.BackgroundZuordnungsmodus;

            if (dzm == null)
            {
                dzm = new DistriktzuordnungMode(CurrentMapView.MapContainer);
                mvState.BackgroundZuordnungsmodus = dzm;
                RaiseBackgroundZuordnungsmodusPropertyChanged();
            }

            TraceHelper.Assert(CurrentAssignmentDestination != null, "Fehler: dzm.Destination wird auf null gesetzt.");
            dzm.Destination = CurrentAssignmentDestination;
            CurrentMapView.MouseModeManager.EditMode = dzm;

            GeographicLayer gl = CurrentAssignmentDestination;
            if (MakeAssignTargetVisible && gl != null && !gl.Visible)
            {
                gl.Visible = true;
            }

            Document.SetStatus(localizedTextDocStatus.Value);
            cbZuordnungsebene.Enabled = true;

            if (!m_ZuornungsModusLastSelectionTargetLocks.ContainsKey(CurrentMapView))
            {
                m_ZuornungsModusLastSelectionTargetLocks[CurrentMapView] = CurrentMapView.MapContainer.LockSelectionTarget;
            }
            CurrentMapView.MapContainer.LockSelectionTarget = true;
        }

        /// <summary>
        /// Keyed by MapView instance, unlike the state dictionary, which is keyed by view name.
        /// </summary>
        Dictionary<MapView, bool> m_ZuornungsModusLastSelectionTargetLocks = new Dictionary<MapView, bool>();

        /// <summary>
        /// Clears the edit mode only if it is the assignment mode, drops the background mode and
        /// restores the lock saved when the mode started. The button and the
        /// BackgroundZuordnungsmodusPropertyChanged event are left alone;
        /// MouseModeManager_CurrentModeChanged handles those when the edit mode becomes null.
        /// </summary>
        private void EndZuordnungsmodus()
        {
            if (CurrentMapView?.MouseModeManager == null)
            {
                return;
            }

            if (CurrentMapView.MouseModeManager.EditMode is DistriktzuordnungMode)
            {
                CurrentMapView.MouseModeManager.EditMode = null;
            }

            var mvState = this.GetState(CurrentMapView);

            mvState.BackgroundZuordnungsmodus = null;

            if (this.m_ZuornungsModusLastSelectionTargetLocks.TryGetValue(CurrentMapView, out bool fLockPRE))
            {
                CurrentMapView.MapContainer.LockSelectionTarget = fLockPRE;
            }

            this.m_ZuornungsModusLastSelectionTargetLocks.Remove(CurrentMapView);
        }

        /// <summary>
        /// Same check as the instance version, but for any document's active page.
        /// </summary>
        public static bool IsZuordnungsmodeAktiv(EMDocument doc)
        {
            return doc != null && doc.ActivePage != null && doc.ActivePage.MouseModeManager.EditMode is DistriktzuordnungMode;
        }

        private bool IsZuordnungsmodeAktiv()
        {
            return CurrentMapView != null && CurrentMapView.MouseModeManager.EditMode is DistriktzuordnungMode;
        }

        internal DistriktzuordnungMode BackgroundZuordnungsmodus
        {
            get
            {
                return this.GetBackgroundZuordnungsmodus(CurrentMapView);
            }
        }

        internal DistriktzuordnungMode GetBackgroundZuordnungsmodus(MapView mv)
        {
            return this.GetState(mv)?.BackgroundZuordnungsmodus;
        }

        /// <summary>
        /// Raised when SwitchToZuordnungsmodus creates a new background mode and when the mouse
        /// mode manager falls back to no mode.
        /// </summary>
        internal event EventHandler BackgroundZuordnungsmodusPropertyChanged;

        private void RaiseBackgroundZuordnungsmodusPropertyChanged()
        {
            if (BackgroundZuordnungsmodusPropertyChanged != null)
            {
                BackgroundZuordnungsmodusPropertyChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Entering the assignment mode needs no reaction. With no mode at all, assignment ends
        /// completely and the button is unchecked. Switching from assignment mode to another mode
        /// keeps the background mode and listens for NextMouseModeRequested, so the assignment mode
        /// can return when that mode finishes.
        /// </summary>
        private void MouseModeManager_CurrentModeChanged(object sender, MouseModeManager.CurrentModeChangedEventArgs e)
        {
            if (e.NewMode is DistriktzuordnungMode)
            {
                return;
            }

            cbZuordnungsebene.Enabled = false;

            if (e.NewMode == null)
            {
                EndZuordnungsmodus();

                btnZuordnungsmodus.Checked = false;
                CurrentMapView.NextMouseModeRequested -= this.MapView_NextMouseModeRequested;
                GetState(CurrentMapView).BackgroundZuordnungsmodus = null;      // eigentlich nicht mehr nötig
                RaiseBackgroundZuordnungsmodusPropertyChanged();
            }
            else
            {
                if (e.OldMode is DistriktzuordnungMode)
                {
                    // Der Zuordnungsmodus ist beendet worden und es wird zu einem anderen Maus-Modus gewechselt.

                    CurrentMapView.NextMouseModeRequested -= this.MapView_NextMouseModeRequested;
                    CurrentMapView.NextMouseModeRequested += this.MapView_NextMouseModeRequested;
                }
            }
        }

        /// <summary>
        /// Ein MapView braucht einen neuen Maus-Modus. Weil der Zuordnungsmodus, wie auch sonst bei Anforderung von
        /// EasymapMouseMode.Normal im MapView-Eventhandler für NextMouseModeRequested aktiv ist, wird hier wieder
        /// der entsprechende Zuordnensmodus installiert.
        /// </summary>
        private void MapView_NextMouseModeRequested(object sender, MapView.NextMouseModeRequestedEventArgs e)
        {
            // The handler removes itself first, so each subscription reacts to one request only.
            CurrentMapView.NextMouseModeRequested -= this.MapView_NextMouseModeRequested;

            var mvState = this.GetState(CurrentMapView);

            // The mode is reinstalled only when a command mode is requested and a background mode
            // and at least one destination exist; the lock value saved at the first start stays in
            // the dictionary, so the selection target is simply locked again.
            if (cbZuordnungsebene.Items.Count > 0 && mvState.BackgroundZuordnungsmodus != null && e.Reason == MapView.NextMouseModeRequestedEventArgs.Reasons.RequestCommandMode)
            {
                TraceHelper.Assert(this.CurrentAssignmentDestination != null, "Fehler: dzm.Destination wird auf null gesetzt.");

                mvState.BackgroundZuordnungsmodus.Destination = this.CurrentAssignmentDestination;

                e.NextMode = mvState.BackgroundZuordnungsmodus;
                btnZuordnungsmodus.Checked = true;
                cbZuordnungsebene.Enabled = true;

                CurrentMapView.MapContainer.LockSelectionTarget = true;
            }
        }

        /// <summary>
        /// Each access builds a throwaway toolstrip and disposes it again just to read the button
        /// image it sets up.
        /// </summary>
        public static Image ImageZuordnungsmodus
        {
            get
            {
                using (ZuordnungToolstrip tb = new ZuordnungToolstrip())
                {
                    return tb.btnZuordnungsmodus.Image;
                }
            }
        }

        enum DistriktzuordnungModeStates
        {
            NotStarted = 0,
            Started,
            Replaced
        }
    }
}

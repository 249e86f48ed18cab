/*
 * Serves as the base class for map layers that display an analysis: it holds the analysis and ties
 * the layer's state to it. Setting Analyse re-subscribes the layer's own Changed handler, then
 * updates the AnalyseLayerSync helper, which mirrors caption, deleted flag and visibility, and the
 * colored-element notifier. A pending dynamic classification on the analysis marks the layout
 * invalid. OnPerformLayout then runs that update, followed by any queued layout actions, and
 * finally realizes the measurement factor. The layer also hands tooltips, icon, result list,
 * errors and projection to the analysis. It turns off selection, scale-dependent styles and reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Common.ComponentModel.ReadyStatePattern;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Geometry;
using BriveVik.Maps.Analysis.Data.ResultTables;
using BriveVik.Maps.Analysis.Layers.Internal;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Common.ComponentModel;
using BriveVik.Maps.Analysis.Properties;
using BriveVik.Projection;
using BriveVik.WindowlessComponents;
using BriveVik.Drawing;
using BriveVik.WindowlessComponents.Special.Special.Skalierung;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Special;
using System.Linq;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;
using UsedIPerformanceMonitor = BriveVik.Common.Logging.IPerformanceMonitor;
using System.Xml;
using PhysicalKeyHelper = BriveVik.Maps.Analysis.Layers.Internal.PhysicalKeyHelper;
using Resources = BriveVik.Maps.Analysis.Properties.Resources;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Analysis.Layers
{
    /// <summary>
    /// Basisklasse für Layer-Darstellungen von Analysen
    /// </summary>
    public abstract class AnalysisGeographicLayer : GeographicLayer, IAnalysisLayer , IIconProvider, IReadyState, IColoredElementChangedNotifier, IPhysicalKey
    {
        #region Fields
        /// <summary>
        /// The Analyse setter writes this field and keeps the sync helper and notifier pointing at
        /// the same object.
        /// </summary>
        Analysis m_analyse;
        AnalyseLayerSync m_sync;
        ColoredElementChangedEventRaiser m_cecer;
        
        /// <summary>
        /// This is the drawing correction factor. It is valid only between internalBeginDrawContent
        /// and internalEndDrawContent, and it is set back to 1 once a draw pass ends.
        /// </summary>
        float m_currentMeasurementScaleKorrektur;

        ReadyStateWatcher m_readyStateWatcher;
        #endregion

        #region Methods

        /// <summary>
        /// Called from the constructor that takes a logical layer. A false result rejects the layer
        /// with an ArgumentException. Subclasses use it to limit which kind of logical layer they
        /// accept.
        /// </summary>
        protected abstract bool CheckLayerType(ILogicalLayer ll);

        /// <summary>
        /// Shared setup for both constructors. The sync helper gets this layer as its layer side
        /// here, so its analysis side is filled in later by the Analyse setter. The ready-state
        /// watcher observes the Analyse property so that Ready can take the analysis into account.
        /// </summary>
        void Init()
        {
            m_sync=new AnalyseLayerSync();
            m_sync.AnalyseLayer=this;
            m_cecer=new ColoredElementChangedEventRaiser(this);
            m_readyStateWatcher=new ReadyStateWatcher(this, RaiseReadyStateChanged);
            m_readyStateWatcher.AddProperty(this, "Analyse");

            TooltipRequested+=new TooltipEventHandlerF(AnalysisGeographicLayer_TooltipRequested);
            
        }

        /// <summary>
        /// Standardkonstruktor
        /// </summary>
        public AnalysisGeographicLayer() 
        {
            Init();
        }

        public override void Dispose()
        {
            // Unsubscribes from the analysis before the sync helper and notifier drop their
            // references, so no analysis event reaches a layer that is half disposed.
            DetachAnalyse();
            m_sync.Dispose();
            m_cecer.Dispose();
            base.Dispose();
        }

        /// <summary>
        /// Konstruktor mit logischem Layer
        /// </summary>
        public AnalysisGeographicLayer(ILogicalLayer ll) : base(ll) 
        {
            // base(ll) has already run when this check happens. Because the check comes before
            // Init, a rejected layer throws before any helper is created.
            if (!CheckLayerType(ll))
            {
                throw new ArgumentException("ll is of wrong type");
            }

            Init();
        }

        /// <summary>
        /// Der Layer der von der Analyse automatisch eingefärbt wird
        /// </summary>
        /// <remarks>Ist nach dem Setzen kein <see cref="GeographicLayer.MaskMode"/> eingestellt, wird die bisherige <see cref="GeographicLayer.Mask"/> wiederhergestellt.</remarks>
        public new ILogicalLayer LogicalLayer
        {
            get
            {
                return base.LogicalLayer;
            }

            // Keeps the current mask across a logical-layer swap. If the new layer leaves MaskMode
            // at None, the old mask is set again. Any other mode keeps whatever SetLogicalLayer
            // produced.
            set
            {
                IMask maskmode=base.Mask;
                SetLogicalLayer(value);
                if(MaskMode==MaskMode.None)
                {
                    Mask=maskmode;
                }
            }
        }

        /// <summary>
        /// This flag marks that the custom visibility controller has already been copied from a
        /// source layer, so InitializeFromSourceLayer does that copy only once. It is also saved to
        /// and read from XML.
        /// </summary>
        public bool InitializedVisibilityController
        { get; set; }

    
        #region Z-Order
        public override bool CanInsertInto(WindowlessContainer container)
        {
            return SelfDrawnAnalysisLayer.CanInsertInto(container, this);
        }
        protected override int InternalGetZOrderBlock()
        {
            // The layer takes the z-order block one above its base class. FlaechenfarbungLayer
            // replaces this with a fixed value.
            return base.InternalGetZOrderBlock() + 1;
        }
        /// <summary>
        /// Aktueller Korrekturfaktor für die Darstellung von Signaturen, Balken etc., damit diese richtig skaliert werden. siehe <see cref="MapManager.CurrentMeasurementScaleKorrektur"/>
        /// </summary>
        public float CurrentMeasurementScaleKorrektur
        {
            get
            {
                return m_currentMeasurementScaleKorrektur;
            }
        }
        protected override void internalBeginDrawContent(PaintArgs e)
        {
            // The factor comes from the paint arguments at the start of drawing, so child elements
            // drawn in this pass can read it through CurrentMeasurementScaleKorrektur.
            m_currentMeasurementScaleKorrektur = e.MeasurementScaleKorrektur;
            base.internalBeginDrawContent(e);
        }

        protected override void internalEndDrawContent(PaintArgs e)
        {
            base.internalEndDrawContent(e);
            m_currentMeasurementScaleKorrektur = 1;
        }
        #endregion

        #region GetAt neutralisieren
        protected override void InternalGetAtProcessChilds(GetAtEventArgs e)
        {
            // Tooltip hit tests skip the child elements when the analysis says tooltips should not
            // be processed. All other message types always reach the children.
            if (e.MessageType == MessageTypes.GetTooltip)
            {
                if (!TooltipDefaultProcessing.ShouldProcessTooltips(Analyse))
                {
                    return;
                }
            }

            base.InternalGetAtProcessChilds(e);
        }

        public override List<WindowlessComponent> GetChildsAt(HitTestArgs args)
        {
            // AllowSelectionTarget is false in this class, so this returns an empty list every
            // time the caller asks for the selection-target check.
            if (args.CheckAllowSelectionTarget && !AllowSelectionTarget)
            {
                return new List<WindowlessComponent>();
            }
            return base.GetChildsAt(args);
        }

        public override List<WindowlessComponent> GetChildsIn(GetInPolygonHandler handler, PolyPolygonF poly, HitTestAccuracy accuracy)
        {
            // This method has no check flag, so with AllowSelectionTarget false it returns an
            // empty list every time, unless a subclass overrides that property.
            if (!AllowSelectionTarget)
            {
                return new List<WindowlessComponent>();
            }
            return base.GetChildsIn(handler, poly, accuracy);
        }

        #endregion

        protected override bool ShouldLogicalLayerUseZoomdependentDetails()
        {
            return false;
        }

        /// <summary>
        /// Der Analyselayer kann nicht als Auswahlziel dienen
        /// </summary>
        public override bool AllowSelectionTarget
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Eigenschaft für eine Geoauswertung
        /// </summary>
        public Analysis Analysis
        {
            get
            {
                return Analyse;
            }
            set
            {
                Analyse = value;
            }
        }

        /// <summary>
        /// Eigentliche Eigenschaft für die Geoauswertung
        /// </summary>
        public Analysis Analyse
        {
            get
            {
                return m_analyse;
            }
            // The order matters. The old analysis is detached first, then the new one is attached,
            // which also runs an initial change check. Subclasses are notified through
            // OnAnalyseChanged next, and the sync helper and notifier are switched last. Passing
            // null only detaches.
            set
            {
                DetachAnalyse();

                m_analyse = value;

                AttachAnalyse();

                OnAnalyseChanged();

                m_sync.Analyse=m_analyse;
                m_cecer.Analyse = m_analyse;
            }
        }

        protected virtual void OnAnalyseChanged()
        {
        }

        private void AttachAnalyse()
        {
            if (Analyse != null)
            {
                Analyse.Changed += new LTComponentChangedEventHandler(Analyse_Changed);
                // Running the handler right away means a classification update that is already
                // pending on the new analysis invalidates the layout at once.
                Analyse_Changed(Analyse, new LTComponentChangedEventArgs(ChangeCategory.AllStructural1));
            }
        }

        private void DetachAnalyse()
        {
            if (Analyse != null)
            {
                Analyse.Changed -= new LTComponentChangedEventHandler(Analyse_Changed);
            }
        }


        void Analyse_Changed(object sender, LTComponentChangedEventArgs e)
        {
            // The update is not done inside the event. The layout is only invalidated, and
            // OnPerformLayout carries out the pending update later.
            if (Analyse?.IsUpdateDynamicKlassifizierungPending ?? false)
            {
                InvalidateLayout();
            }
        }

        public override IList GetList()
        {
            if (m_analyse == null)
            {
                return null;
            }
            // The result table of the analysis is given out as the list after ResultTableHacks
            // renames it for this layer. Without an analysis, the list is null.
            IDataSource ds=m_analyse.GetResultTable();
            ResultTableHacks.HackRenameResultTable(ds, this);
            return ds;
        }

        void AnalysisGeographicLayer_TooltipRequested(object sender, TooltipEventArgsF e)
        {
            if (!TooltipDefaultProcessing.ShouldProcessTooltips(Analyse))
            {
                return;
            }

            // Gathers the element keys of the MapObjectWrapper children under the tooltip
            // position. ProcessTooltip can then build the text for exactly those elements.
            IEnumerable<object> mapElements = GetChildsAt(new HitTestArgs(HitTestAccuracy.ApproximateVisible,e)).Where((WindowlessComponent wc)=>wc is MapObjectWrapper).Cast<MapObjectWrapper>().Select((MapObjectWrapper mow)=>mow.ElementKey);

            TooltipDefaultProcessing.ProcessTooltip(e, Analyse, mapElements); 
        }

        public override void CheckReleaseTemporaryObjects()
        {
            AnalysisExtensions.ReleaseTemporaryObjectsCheckRecursion(Analyse);
        }
        
		#region Skalierungsabhängige Stile
        protected override IEnumerable<IScaleDependentStyleDescription> InternalGetScaleDependentStyleDescriptions()
        {
            // Analysis graphics must not have scale-dependent logical style descriptions, so the
            // sequence is empty. This fits InternalHasScaleDependentStyles returning false.
            yield break; //Skalierungsabhängige Logische Signaturbeschreibungen sind in Analysegrafiken unzulässig.
        }

        protected override bool InternalHasScaleDependentStyles()
        {
            return false;
        }
		#endregion

        protected void DoRealizeCurrentMeasurementFactor()
        {
            if (Analyse != null) Analyse.RealizeCurrentMeasurementFactor();
        }

        #region Interface IIconProvider
        public override IImage GetIcon(IconProviderArgs args)
        {
            // The icon comes from the analysis when it can provide one. With no analysis, or one
            // that is not an IIconProvider, there is no icon.
            IIconProvider ip = m_analyse as IIconProvider;
            if (ip != null)
            {
                return ip.GetIcon(args);
            }
            else
            {
                return null;
            }
        }
        #endregion

        #region Interface IReadyState
        public override bool Ready
        {
            get
            {
                // The layer is ready only when the base is ready and the watcher, which follows
                // the Analyse property, reports ready too.
                return base.Ready && (m_readyStateWatcher != null && m_readyStateWatcher.IsReady());
            }
        }
        #endregion

        #region Fehlerbehandlung
        protected override IEnumerable<ErrorStateItem> InternalGetErrors()
        {
            // A layer with no analysis is reported as a critical error. Since ies is then null,
            // only the base errors follow.
            if (Analyse == null) yield return new ErrorStateItem(this, ErrorSeverity.Critical, Caption, Resources.ErrorLayerNotConnected);

            // The analysis's own errors come before those of the base class.
            IErrorState ies = Analyse;
            if (ies != null)
            {
                foreach (ErrorStateItem esi in ies.GetErrors())
                {
                    yield return esi;
                }
            }

            foreach (ErrorStateItem esi in base.InternalGetErrors())
            {
                yield return esi;
            }
        }
        #endregion

        #region Projektionsunterstützung
        public override void ProjectTo(GeoProjectionArgs e)
        {
            // The base layer is projected first, then the analysis if it supports projection.
            // After that, the analysis's current sizes are marked valid for the new projection.
            base.ProjectTo(e);
            if (Analyse is IGeoProjectionSupport)
            {
                ((IGeoProjectionSupport)Analyse).ProjectTo(e);
            }
            if (Analyse != null) Analyse.SetCurrentSizesValid();

        }
        #endregion

        #region Reset
        public void ForceConnectPaintEvents()
        {
            ConnectPaintEvents();
        }
        #endregion

        #endregion Methods

        #region Implementation of IColoredElementChangedNotifier

        /// <summary>
        /// Raised through RaiseColoredElementChanged. If there are no subscribers, raising it does
        /// nothing.
        /// </summary>
        public event EventHandler ColoredElementChanged;
        internal void RaiseColoredElementChanged()
        {
            if (ColoredElementChanged != null)
            {
                ColoredElementChanged(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Implementation of IPhysicalKey
        /// <summary>
        /// The explicit interface method calls this virtual method so that subclasses can change
        /// the physical key.
        /// </summary>
        protected virtual string InternalGetPhysicalKey()
        {
            return PhysicalKeyHelper.GetPhysicalKey(this);
        }

        string IPhysicalKey.GetPhysicalKey()
        {
            return InternalGetPhysicalKey();
        }
        #endregion

        protected UsedIPerformanceMonitor PerformanceMonitor
        {
            get
            {
                // The service is looked up on every access. The assert reports a missing monitor,
                // but null is still returned to the caller.
                UsedIPerformanceMonitor pm = this.GetService<UsedIPerformanceMonitor>();
                TraceHelper.Assert(pm != null, false);
                return pm;
            }
        }

        #region IResetable

        /// <summary>
        /// Analysis layers cannot be reset. CanReset and Reset both report false.
        /// </summary>
        protected override bool InternalCanReset()
        {
            return false;
        }

        protected override bool InternalReset()
        {
            return false;
        }
        #endregion

        #region PerformLayout
        List<Action> _performLayoutActions;
        /// <summary>
        /// Queues an action for the next layout pass and invalidates the layout so that the pass
        /// takes place. Actions run in the order they were added.
        /// </summary>
        internal void AddPerformLayoutAction(Action a)
        {
            if (_performLayoutActions == null) _performLayoutActions = new List<Action>();
            _performLayoutActions.Add(a);
            InvalidateLayout();
        }

        /// <summary>
        /// Each queued action runs once. Setting the list back to null afterwards clears the queue,
        /// so the next pass runs only newly added actions.
        /// </summary>
        private void HandlePerformLayoutActions()
        {
            if (_performLayoutActions == null) return;

            foreach(Action a in _performLayoutActions)
            {
                a();
            }

            _performLayoutActions = null;
        }

        protected override bool OnPerformLayout()
        {
            // The base layout runs first. Then the pending classification update is forced, queued
            // actions run, and the measurement factor is applied last. The base result is returned
            // unchanged.
            bool b = base.OnPerformLayout();

            if (Analyse?.IsUpdateDynamicKlassifizierungPending ?? false)
            {
                Analyse.ForcePendingUpdateDynamicKlassifizierung();
            }

            HandlePerformLayoutActions();

            DoRealizeCurrentMeasurementFactor();
            return b;
        }
        #endregion

        #region XML-Serialisierung
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper LTxml = new LTXmlWriterHelper(writer);

            // Only InitializedVisibilityController is written by this class. Everything else is
            // written by the base class.
            LTxml.WriteAttributeString("InitializedVisibilityController", InitializedVisibilityController);

            LTxml.WriteBaseClass(base.WriteXml);
        }

        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper LTxml = new LTXmlReaderHelper(reader);

            // The flag is read as an attribute before the child elements are passed to the base
            // reader, matching the write order.
            InitializedVisibilityController = LTxml.GetAttribute("InitializedVisibilityController", true);

            LTxml.ReadElements(base.ReadXml);
        }
        #endregion
    }
}

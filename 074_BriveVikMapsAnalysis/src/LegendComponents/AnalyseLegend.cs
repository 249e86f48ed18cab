/*
 * Legend that follows one analysis object: it subscribes to the analysis' Changed event and
 * rebuilds its header when the analysis changes. Change notifications are either handled at once
 * or queued in m_changedEvents and delivered as a batch from OnPerformLayout. Which path is taken
 * depends on AllowPendingLayout and on whether the host control is already laying out. A
 * visibility controller sees every change, has a say in forced hiding, and is written to and read
 * from XML along with the base legend state.
 */
using System.Collections.Generic;
using System.Linq;
using BriveVik.Maps.Analysis.Properties;
using BriveVik.Maps.Analysis.LegendComponents.Special.Common;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.LegendComponents.Internal;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.PropertyGrid;
using BriveVik.Maps.Analysis.Layers;
using System.Xml;
using BriveVik.Common.Xml;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.WindowlessComponents;

namespace BriveVik.Maps.Analysis.LegendComponents
{
    public class AnalyseLegend<T> : LegendKlassifizierung, IIconProvider, IAnalysisBasedLegendEx, IAnalysisBasedLegend, Internal.IBoundLegendVisibilityControllerProperty where T : Analysis
    {
        /// <summary>
        /// Subclasses that return false make assigning Analyse deliver the change immediately
        /// instead of queueing it for the next layout.
        /// </summary>
        protected virtual bool AllowPendingLayout
        {
            get
            {
                return true;
            }
        }

        
        public AnalyseLegend() 
        {
            m_visController = new AnalyseBoundLegendVisibilityController(this);
        }


        public override void Dispose()
        {
            this.Analyse = null;
            base.Dispose();
        }

        /// <summary>
        /// Returns true when there is no analysis or it has no classified implementation; otherwise
        /// it reports whether some aspect contains this legend's EditedFeature. The finally block
        /// makes sure the End call matches the Begin call even if the lookup throws.
        /// </summary>
        public bool IsEditedFeatureSupported(T a)
        {
            if (a == null)
                return true;

            a.BeginIgnoreKlassifizierungUpToDate();
            try {
                IKlassifizierteAnalyseImplementation iImpl = (a as IKlassifizierteAnalyseImplementationProvider)?.AnalysisImplementation;
                if (iImpl == null)
                    return true;
                return (iImpl.GetAspectIndexByEditedFeature(this.EditedFeature, EditedFeatureMatchMode.Contained) >= 0);
            }
            finally
            {
                a.EndIgnoreKlassifizierungUpToDate();
            }
        }

        protected T m_analyse;
        public virtual T Analyse
        {
            get
            {
                return m_analyse;
            }
            set
            {
                // Detaching from the old analysis stops a replaced analysis from raising events
                // into this legend; Dispose relies on this by assigning null.
                if (m_analyse != null)
                    m_analyse.Changed -= new LTComponentChangedEventHandler(m_analyse_Changed);
                m_analyse = value;
                if (m_analyse != null)
                    m_analyse.Changed += new LTComponentChangedEventHandler(m_analyse_Changed);
                if (AllowPendingLayout)
                {
                    // A full-category change is queued and later delivered by OnPerformLayout
                    // together with any other pending events.
                    m_changedEvents.Add(new LTComponentChangedEventArgs(ChangeCategory.All));
                    this.InvalidateLayout();
                    this.Invalidate();
                }
                else
                {
                    OnAnalyseChanged(new LTComponentChangedEventArgs(ChangeCategory.All));
                }
            }
        }


        /// <summary>
        /// Notifications waiting to be delivered together to OnAnalyseChanged; the list is cleared
        /// after each delivery.
        /// </summary>
        List<LTComponentChangedEventArgs> m_changedEvents = new List<LTComponentChangedEventArgs>();

        public virtual IImage GetIcon(IconProviderArgs args)
        {
            return StaticIcons.GetFarblegendeIcon(args);
        }

        protected void OnAnalyseChanged(LTComponentChangedEventArgs e)
        {
            OnAnalyseChanged(new LTComponentChangedEventArgs[] { e });
        }

        public bool UseAnalysisCaptionAsHeader
        {
            get; set;
        }

        /// <summary>
        /// Flushes a pending dynamic classification update first, so the rebuild reads current
        /// classes. It fills an empty Header from the analysis caption when enabled and rebuilds
        /// only if the base says the header must be rebuilt. The individual events are not
        /// inspected.
        /// </summary>
        protected virtual void OnAnalyseChanged(IEnumerable<LTComponentChangedEventArgs> e)
        {
            if (Analyse != null && Analyse.IsUpdateDynamicKlassifizierungPending)
                Analyse.ForcePendingUpdateDynamicKlassifizierung();

            if (this.UseAnalysisCaptionAsHeader)
            {
                // An existing header is never overwritten; the caption is copied only while Header
                // is null.
                if (this.Header == null)
                {
                    if (m_analyse != null)
                        this.Header = m_analyse.Caption;
                }
            }

            if (base.MustRebuildHeader())
                base.Rebuild();
        }

        /// <summary>
        /// Filter hook that currently accepts every event. A false result would stop delivery only
        /// after the visibility controller and the data-change handling have already seen the
        /// event.
        /// </summary>
        bool OnFilterAnalyseChanged(LTComponentChangedEventArgs e)
        {
            return true;
        }


        private void HandleDataChange(LTComponentChangedEventArgs e)
        {
            // Only AnalysisEventArgs flagged as a data change invalidate the pseudo
            // classification; other events leave it alone.
            AnalysisEventArgs aea = e as AnalysisEventArgs;
            if (aea != null && aea.IsDataChange)
            {
                this.InvalidatePseudoKlassifizierung();
            }
        }

        private void m_analyse_Changed(object sender, LTComponentChangedEventArgs e)
        {
            if (this.Deleted)
                return;

            m_visController.InformAnalyseChanged(e);
            HandleDataChange(e);
            if (OnFilterAnalyseChanged(e) == false)
                return;

            // Delivery is direct when pending layout is disallowed, when there is no control, or
            // when the control is in the middle of layout. For example, with AllowPendingLayout
            // true and an idle control, bDirect is false, so the event is queued and layout is
            // invalidated.
            bool bDirect = !(AllowPendingLayout && this.Control != null && !this.Control.IsPerformingLayout);

            if (bDirect)
            {
                // The event is appended so that earlier queued events go out in the same batch;
                // the queue is then emptied.
                this.m_changedEvents.Add(e);
                OnAnalyseChanged(this.m_changedEvents);
                this.m_changedEvents.Clear();
            }
            else
            {
                this.m_changedEvents.Add(e);
                this.InvalidateLayout();
                this.Invalidate();
            }
        }

        protected override bool OnPerformLayout()
        {
            // Reports true if the base performed layout or if queued changes were flushed here.
            bool b = base.OnPerformLayout();
            if (this.m_changedEvents.Count > 0)
            {
                this.OnAnalyseChanged(this.m_changedEvents);
                this.m_changedEvents.Clear();
                b = true;
            }
            return b;
        }

        protected AnalyseBoundLegendVisibilityController m_visController;


        /// <summary>
        /// Depth of nested BeginForceVisible scopes, changed with Interlocked; while it is above
        /// zero, ForceHide returns false regardless of the controller.
        /// </summary>
        int _IsForceVisible = 0;
        protected override bool ForceHide()
        {
            if (this._IsForceVisible > 0)
                return false;
            // The controller receives the base decision and returns the final one.
            return m_visController.ForceHide(base.ForceHide());
        }

        protected override void BeginForceVisible()
        {
            System.Threading.Interlocked.Increment(ref _IsForceVisible);
            base.BeginForceVisible();
        }

        protected override void EndForceVisible()
        {
            System.Threading.Interlocked.Decrement(ref _IsForceVisible);
            base.EndForceVisible();
        }

        /// <summary>
        /// After the base builds the pseudo classification, each class goes through the
        /// implementation's custom transformation. Nothing happens if the analysis, the
        /// transformation or the classification is missing.
        /// </summary>
        protected override void OnPseudoKlassifizierungCreated(Classify.Klassifizierung pseudoKlassifizierung)
        {
            base.OnPseudoKlassifizierungCreated(pseudoKlassifizierung);

            IKlassifizierteAnalyseImplementationProvider iAnalImpl = this.Analyse as IKlassifizierteAnalyseImplementationProvider;
            if (iAnalImpl == null)
                return;

            IWerteklasseCustomTransformation custWkTrans = iAnalImpl.AnalysisImplementation as IWerteklasseCustomTransformation;
            if (custWkTrans == null)
                return;

            if (pseudoKlassifizierung == null)
                return;
            for (int n = 0; n < pseudoKlassifizierung.Count; n++)
                custWkTrans.DoCustomTransform(pseudoKlassifizierung[n]);

        }

        #region Implementation of ILegendComponent
        public override string LegendGenericName
        {
            get
            {
                // Picks the resource name by edited feature: for example Size gives
                // Groessenlegende, and values not listed fall back to the generic Legende.
                switch (this.EditedFeature)
                {
                    case Classify.EditedFeature.Color: return Maps.Analysis.Properties.Resources.Farblegende;
                    case Classify.EditedFeature.Size: return Maps.Analysis.Properties.Resources.Groessenlegende;
                    case Classify.EditedFeature.Shape: return Maps.Analysis.Properties.Resources.Formlegende;
                    case Classify.EditedFeature.All: return Maps.Analysis.Properties.Resources.KombinierteLegende;
                    default: return Maps.Analysis.Properties.Resources.Legende;
                }
            }
        }

        #endregion

        #region IAnalysisBasedLegend Members

        Analysis IAnalysisBasedLegend.Analyse
        {
            get { return m_analyse; }
        }
        #endregion

        #region IAnalysisBasedLegendEx Members

        Analysis IAnalysisBasedLegendEx.Analyse
        {
            get
            {
                return this.Analyse;
            }
            set
            {
                // The explicit cast throws InvalidCastException for an Analysis that is not a T;
                // null passes through and detaches.
                this.Analyse = (T)value;
            }
        }

        #endregion

        #region Implementation of IXmlSerializable
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper xr = new LTXmlReaderHelper(reader);
            xr.ReadElements(new XmlReaderDelegate(base.ReadXml));
            // Base elements are read first, then the controller; the controller read back is bound
            // to this legend through LegendComponent.
            this.m_visController = (AnalyseBoundLegendVisibilityController)xr.Read("VisController", this.m_visController);
            this.m_visController.LegendComponent = this;
        }

        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper xw = new LTXmlWriterHelper(writer);
            xw.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
            xw.Write("VisController", this.m_visController);
        }
        #endregion

        #region IBoundLegendVisibilityControllerProperty Members

        BoundLegendVisibilityController Internal.IBoundLegendVisibilityControllerProperty.GetBoundLegendVisibilityController()
        {
            return this.m_visController;
        }

        #endregion
    }
}

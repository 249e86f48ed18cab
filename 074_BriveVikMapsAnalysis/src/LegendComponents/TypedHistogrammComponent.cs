/*
 * Histogram legend bound to one analysis. It subscribes to the analysis' Changed event, tells its
 * visibility controller about each change and refreshes either at once or at the next layout
 * through a pending flag. The refresh fills a missing header with the analysis caption and
 * rebuilds. Hiding follows the same force-visible counter and controller rule as the size legend.
 * The controller is written after the base XML and read back in the same order.
 */
using System.Xml;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Maps.Analysis.LegendComponents.Internal;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using System.Threading;

namespace BriveVik.Maps.Analysis.LegendComponents
{
    public abstract class TypedHistogrammComponent<TDIAGRAMMANALYSE> : BaseHistogrammComponent,
                                                                       IAnalysisBasedLegendEx,
                                                                       IBoundLegendVisibilityControllerProperty
        where TDIAGRAMMANALYSE : Analysis
    {
        protected TDIAGRAMMANALYSE m_analyse;
        protected AnalyseBoundLegendVisibilityController m_visController;

        static TypedHistogrammComponent()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(TypedHistogrammComponent<TDIAGRAMMANALYSE>));
        }

        /// <summary>
        /// The visibility controller is owned by this legend; `ReadXml` may replace it with a
        /// deserialized one and re-links it.
        /// </summary>
        public TypedHistogrammComponent()
        {
            m_visController = new AnalyseBoundLegendVisibilityController(this);
        }

        public virtual TDIAGRAMMANALYSE Analyse
        {
            get { return m_analyse; }
            set
            {
                // The handler must come off the old analysis before the field changes, or that
                // analysis would keep calling this legend.
                if (m_analyse != null)
                {
                    m_analyse.Changed -= m_analyse_Changed;
                }

                m_analyse = value;

                if (m_analyse != null)
                {
                    m_analyse.Changed += m_analyse_Changed;
                }

                // Like the size legend, the deferred path sets the flag and invalidates, so the
                // refresh runs at the next layout.
                if (AllowPendingLayout)
                {
                    m_onAnalyseChangedPending = true;
                    InvalidateLayout();
                    Invalidate();
                }
                else
                {
                    OnAnalyseChanged();
                }
            }
        }

        Analysis IAnalysisBasedLegendEx.Analyse
        {
            get { return Analyse; }
            // Casts to the generic type, so another analysis type throws InvalidCastException.
            set { Analyse = (TDIAGRAMMANALYSE)value; }
        }

        protected virtual bool AllowPendingLayout
        {
            get { return true; }
        }

        void m_analyse_Changed(object sender, LTComponentChangedEventArgs e)
        {
            if (Deleted)
            {
                return;
            }

            m_visController.InformAnalyseChanged(e);

            // Deferred only while a Control exists and is not in a layout pass. In any other case
            // the refresh runs directly.
            if (AllowPendingLayout && Control != null && !Control.IsPerformingLayout)
            {
                m_onAnalyseChangedPending = true;
                InvalidateLayout();
                Invalidate();
            }
            else
            {
                OnAnalyseChanged();
            }
        }

        bool m_onAnalyseChangedPending;

        /// <summary>
        /// Runs a refresh left pending by the setter or the Changed handler and clears the flag. It
        /// then reports that layout work was done.
        /// </summary>
        protected override bool OnPerformLayout()
        {
            bool bRes = base.OnPerformLayout();
            if (m_onAnalyseChangedPending)
            {
                OnAnalyseChanged();
                m_onAnalyseChangedPending = false;
                bRes = true;
            }
            return bRes;
        }

        int _IsForceVisible;

        /// <summary>
        /// A positive force-visible count always keeps the legend shown. Otherwise the controller
        /// can override the base result.
        /// </summary>
        protected override bool ForceHide()
        {
            //  Im Zustand ForceVisible dürfen wir uns nicht ausblenden!
            return (_IsForceVisible > 0) ? false : m_visController.ForceHide(base.ForceHide());
        }

        protected override void BeginForceVisible()
        {
            Interlocked.Increment(ref _IsForceVisible);
            base.BeginForceVisible();
        }

        protected override void EndForceVisible()
        {
            Interlocked.Decrement(ref _IsForceVisible);
            base.EndForceVisible();
        }

        /// <summary>
        /// Clearing Analyse unsubscribes from the analysis before the base class disposes the
        /// component.
        /// </summary>
        public override void Dispose()
        {
            Analyse = null;
            base.Dispose();
        }

        /// <summary>
        /// Does nothing without an analysis. Otherwise it fills only a null header from the caption
        /// and rebuilds, which derived classes can extend.
        /// </summary>
        protected virtual void OnAnalyseChanged()
        {
            if (this.m_analyse == null)
            {
                return;
            }

            if (base.Header == null && this.m_analyse != null)
            {
                base.Header = this.m_analyse.Caption;
            }

            base.Rebuild();
        }

        Analysis IAnalysisBasedLegend.Analyse
        {
            get { return m_analyse; }
        }

        /// <summary>
        /// Base data first, then the controller with the current one as default. Its owner is set
        /// again afterwards.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper xml = new LTXmlReaderHelper(reader);
            xml.ReadElements(base.ReadXml);
            m_visController = (AnalyseBoundLegendVisibilityController)xml.Read("VisController", m_visController);
            m_visController.LegendComponent = this;
        }

        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper xml = new LTXmlWriterHelper(writer);
            xml.WriteBaseClass(base.WriteXml);
            xml.Write("VisController", m_visController);
        }

        BriveVik.Maps.Analysis.LegendComponents.Internal.BoundLegendVisibilityController IBoundLegendVisibilityControllerProperty.GetBoundLegendVisibilityController()
        {
            return m_visController;
        }

    }
}

/*
 * Legends that show diagram sizes for one analysis, plus the common legend base class. The generic
 * legend subscribes to the analysis' Changed event and usually defers its refresh. It sets a
 * pending flag and invalidates layout, and the next OnPerformLayout then runs OnAnalyseChanged.
 * That method fills a missing header, checks the chart type, computes the min/mid/max sample
 * values where needed and inserts the child elements. A visibility controller, stored in XML
 * alongside the base data, decides when the legend is hidden, except while a force-visible counter
 * is above zero.
 */
using System;
using System.Xml;
using BriveVik.Charts;
using BriveVik.Classify;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.LegendComponents.Internal;
using BriveVik.Maps.Analysis.LegendComponents.WindowlessControls;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Special.Zoomautomatik;
using System.Threading;

namespace BriveVik.Maps.Analysis.LegendComponents
{
    public abstract class TypedDiagramSizeLegendComponent<TDIAGRAMMANALYSE> : BaseDiagramSizeLegendComponent,
                                                                              IAnalysisBasedLegendEx,
                                                                              INonlinearGraphicScaleDependentSizeLogic,
                                                                              IBoundLegendVisibilityControllerProperty,
                                                                              INotifyZoomautomaticControllerSettingsChanged
        where TDIAGRAMMANALYSE : Analysis, ILayerBoundPointAnalysis
    {
        /// <summary>
        /// Subscribed analysis; the Analyse setter is the only place that moves the Changed
        /// handler.
        /// </summary>
        protected TDIAGRAMMANALYSE m_analyse;
        protected AnalyseBoundLegendVisibilityController m_visController;

        static TypedDiagramSizeLegendComponent()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(TypedDiagramSizeLegendComponent<TDIAGRAMMANALYSE>));
        }

        /// <summary>
        /// The controller gets this legend as its owner. `ReadXml` sets the owner again on a
        /// deserialized controller.
        /// </summary>
        public TypedDiagramSizeLegendComponent()
        {
            m_visController = new AnalyseBoundLegendVisibilityController(this);
        }

        public virtual TDIAGRAMMANALYSE Analyse
        {
            get { return m_analyse; }
            set
            {
                // Detaches from the old analysis before attaching to the new one, so a replaced
                // analysis no longer calls back into this legend.
                if (m_analyse != null)
                {
                    m_analyse.Changed -= m_analyse_Changed;
                }
                
                m_analyse = value;
                
                if (m_analyse != null)
                {
                    m_analyse.Changed += m_analyse_Changed;
                }

                // In the deferred path nothing is refreshed now: the flag makes the next layout
                // call `OnAnalyseChanged`.
                if (AllowPendingLayout)
                {
                    m_onAnalyseChangedPending = true;
                    Invalidate();
                    InvalidateLayout();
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
            // A value that is not a TDIAGRAMMANALYSE throws InvalidCastException here.
            set { Analyse = (TDIAGRAMMANALYSE)value; }
        }

        /// <summary>
        /// Only analysis events flagged as data changes invalidate the min/max values. Style or
        /// other changes keep them.
        /// </summary>
        private void HandleDataChange(LTComponentChangedEventArgs e)
        {
            var aea = e as AnalysisEventArgs;
            if (aea != null)
            {
                if (aea.IsDataChange)
                {
                    this.InvalidateMinMaxValues();
                }
            }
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
            HandleDataChange(e);

            // Deferred only when a Control exists and is not already laying out. Otherwise,
            // including when there is no Control, the refresh runs at once.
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

        /// <summary>
        /// Set by the setter and the Changed handler, and cleared after `OnPerformLayout` has run
        /// the refresh.
        /// </summary>
        bool m_onAnalyseChangedPending;

        protected override bool OnPerformLayout()
        {
            bool bRes = base.OnPerformLayout();

            // With the ResizeLocation behaviour, which is the `BaseLegendComponent` default, every
            // successful layout also rebuilds the legend.
            if (bRes && GetNonlinearGraphicScaleSizingBehaviour() == NonlinearGraphicScaleSizingBehaviours.ResizeLocation)
            {
                this.Rebuild();
            }

            // Returning true reports that layout work was done, even if the base layout reported
            // none.
            if (m_onAnalyseChangedPending)
            {
                OnAnalyseChanged();
                m_onAnalyseChangedPending = false;
                bRes = true;
            }
            return bRes;
        }

        /// <summary>
        /// Nesting counter for force-visible: BeginForceVisible and EndForceVisible must come in
        /// pairs. Interlocked keeps increments and decrements from being lost.
        /// </summary>
        int _IsForceVisible;

        /// <summary>
        /// While the count is above zero the legend is never hidden. Otherwise the visibility
        /// controller decides, starting from the base class result.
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
        /// Setting Analyse to null removes the Changed handler, so the analysis no longer holds
        /// this legend through its event.
        /// </summary>
        public override void Dispose()
        {
            Analyse = null;
            base.Dispose();
        }

        /// <summary>
        /// Only a null header is replaced by the analysis caption. A header the user set is kept.
        /// </summary>
        protected void OnAnalyseChanged()
        {
            if (this.m_analyse == null)
            {
                return;
            }

            if (base.Header == null && this.m_analyse != null)
            {
                base.Header = this.m_analyse.Caption;
            }

            // Throws unless the chart is both an `IPseudoKlassifizierungProvider` and a
            // `BaseOneDimChart`.
            IMultiChart mc = MultiChart;
            if (!(mc is IPseudoKlassifizierungProvider))
            {
                throw new Exception("Diagrammanalyse unterstützt keine Farblegende");
            }
            Klassifizierung klassifizierung = new Klassifizierung();
            klassifizierung.GenAequidistant(3, 0, 1);
            if (!(mc is BaseOneDimChart))
            {
                throw new Exception("Diagrammgrössenanalyse ist z.Zt. nur für BaseOneDimChart implementiert.");
            }
            // Values are recomputed from the data unless they have already been computed and the
            // sample value mode is manual.
            if (!m_bMinMaxCalculated || !LegendSampleValueMode.IsManual())
            {
                InitMinMidMaxFromAnalysisData();
            }

            InsertChildElements();
        }

        Analysis IAnalysisBasedLegend.Analyse
        {
            get { return m_analyse; }
        }

        /// <summary>
        /// The base data is read first, then the controller, with the current one as the default.
        /// The owner is reset because a read controller does not point back to this legend.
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

        /// <summary>
        /// Size scaling depends on the bound analysis' signature-scale settings.
        /// </summary>
        float INonlinearGraphicScaleDependentSizeLogic.GetSize(BriveVik.Drawing.IGraphics g, float fOriginalSize)
        {
            return SignatureScaleNonlinearGraphicScaleDependentSizeLogic.GetSize(Analyse, g, fOriginalSize);
        }

        public void NotifyZoomautomaticControllerSettingsChanged()
        {
            Rebuild();
        }

        BriveVik.Maps.Analysis.LegendComponents.Internal.BoundLegendVisibilityController IBoundLegendVisibilityControllerProperty.GetBoundLegendVisibilityController()
        {
            return m_visController;
        }
    }

    /// <summary>
    /// Common base for legends: a grid with a header that supplies a generic name and a sizing
    /// behaviour.
    /// </summary>
    [DefaultResourceClass(typeof(BaseLegendComponent_Resources))]
    public abstract class BaseLegendComponent : BriveVik.WindowlessComponents.Special.Predefined.HeaderedGrid
    {
        #region Basiseinstellungen

        /// <summary>
        /// Der generische Name der Legende, der genutzt werden kann, wenn vom Benutzer kein Titel für die Legende angegeben wurde
        /// </summary>
        public virtual string LegendGenericName
        {
            get { return BriveVik.Maps.Analysis.Properties.Resources.Legende; }
        }

        /// <summary>
        /// Empty overrides: no custom signature-scaling or visibility controller is created here
        /// and the base implementation is not called.
        /// </summary>
        protected override void CreateCustomSignatureScalingController()
        {
        }

        protected override void CreateCustomVisibilityController()
        {
        }

        /// <summary>
        /// Gibt zurück wie diese Legende auf eine Veränderung des Zeichenmassstabs reagiert.
        /// </summary>
        protected virtual NonlinearGraphicScaleSizingBehaviours GetNonlinearGraphicScaleSizingBehaviour()
        {
            return NonlinearGraphicScaleSizingBehaviours.ResizeLocation;
        }

        #endregion Basiseinstellungen
    }
}

using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders;
using BriveVik.Maps.Analysis.LegendComponents.Internal;
using BriveVik.Maps.Analysis.LegendComponents.WindowlessControls;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Maps.Analysis.Mapbased;

using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Xml;

using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

using BriveVik.Charts;

using BriveVik.Data.Common;
using BriveVik.Data.Aggregation;

using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.VisibilityControllers;

using System;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using System.Xml;
using IBoundLegendVisibilityControllerProperty = BriveVik.WindowlessComponents.Special.Predefined.Legends.VisibilityControllers.IBoundLegendVisibilityControllerProperty;
using BriveVik.Common.TypeConverter;

namespace BriveVik.Maps.Analysis.LegendComponents.Special.DiagramComponent
{
    /// <summary>
    /// Enumerates possible sources for diagram size calculation
    /// </summary>
    public enum DiagramSizeSources
    {
        /// <summary>
        /// A diagram component uses the size of its associated diagram analysis for size calculation
        /// </summary>
        Analysis,
        /// <summary>
        /// A diagram component uses exclusively its own settings for size calculation
        /// </summary>
        DiagramDefined
    }

    /// <summary>
    /// Converts enumeration values of DiagramSizeSources to and from human readable text for the property grid
    /// </summary>
    public class DiagramSizeSourcesConverter : KlartextTypeConverter
    {
        /// <summary>
        /// Initializes a new instance of <see cref="DiagramSizeSourcesConverter"/>
        /// </summary>
        public DiagramSizeSourcesConverter()
            : base(
                new object[] { DiagramSizeSources.Analysis, DiagramSizeSources.DiagramDefined },
                new string[] { 
                    BaseDiagramComponent_Resources.DiagramSizeSources_Analysis,
                    BaseDiagramComponent_Resources.DiagramSizeSources_DiagramDefined })
        {

        }
    }

    /// <summary>
    /// A diagram component that is bound to an existing analysis instance of type BaseOneDimensionalChartsAnalysis or AbstractClassErgebnis
    /// </summary>
    [HideChildNodes]
    [DefaultResourceClass(typeof(LegendBuilders_Resources))]
    public class AnalysisBoundDiagramComponent
        : BaseDiagramComponent,
            IAnalysisBasedLegend,
            IBoundLegendVisibilityControllerProperty,
            INonlinearGraphicScaleDependentSizeLogic
    {
        /// <summary>
        /// Analysis is the default, so a new component takes its size from the bound analysis and
        /// SizeMode reports AutoSize.
        /// </summary>
        private DiagramSizeSources m_sizeSource = DiagramSizeSources.Analysis;
        private Analysis m_analyse = null;
        /// <summary>
        /// The component visibility controller
        /// </summary>
        protected DiagramComponentVisibilityController m_visController = null;
        /// <summary>
        /// Set when syncing with the analysis is put off to the next layout pass; OnPerformLayout
        /// runs the sync and clears the flag.
        /// </summary>
        private bool m_onAnalyseChangedPending = false;

        /// <summary>
        /// Private copy of the analysis chart, so this component can change chart settings without
        /// touching the analysis. The valid flag marks the cached copy as usable.
        /// </summary>
        private BaseOneDimChart m_modifiedChart;
        private bool m_bModifiedChartValid = false;
        /// <summary>
        /// Last reference value and size of the component's own chart. In DiagramDefined mode they
        /// are put back onto every rebuilt copy, so the diagram keeps its own scale. They are also
        /// saved to XML.
        /// </summary>
        private double m_dLastReferenceValue = 0;
        private double m_dLastReferenceSize = 0;

        static AnalysisBoundDiagramComponent()
        {
            // Registers the type with the property-spec description provider, so the property grid
            // shows the component's property specs.
            LtPropertySpecTypeDescriptionProvider.Register(typeof(AnalysisBoundDiagramComponent));
        }

        /// <summary>
        /// Initializes a new instance of <see cref="AnalysisBoundDiagramComponent"/>
        /// </summary>
        public AnalysisBoundDiagramComponent()
        {
            // The controller needs the back reference to decide this component's visibility.
            m_visController = new DiagramComponentVisibilityController()
            {
                DiagramComponent = this
            };
        }
        /// <summary>
        /// Specifis the source for diagram size calculation
        /// </summary>
        public DiagramSizeSources SizeSource
        {
            get { return m_sizeSource; }
            set
            {
                // A no-op assignment returns early, so it does not rebuild the chart or raise a
                // change event.
                if (m_sizeSource == value)
                    return;

                DiagramSizeSources old = m_sizeSource;

                m_sizeSource = value;
                // The cache is invalidated first so the following notifications rebuild the copy.
                // Which properties are persisted depends on SizeSource.
                InvalidateModifiedChart();
                InformMultiChartChanged();
                OnAnalyseChanged();
                RaisePropertyChanged("SizeSource", old, SizeSource);
            }
        }
        /// <summary>
        /// Specifies the size mode of the diagram. 
        /// </summary>
        public override BriveVik.Common.Interfaces.ControlBehaviour.SizeMode SizeMode
        {
            get
            {
                // With the analysis as size source the size is imposed from outside, so the base
                // SizeMode setting is ignored.
                if (SizeSource == DiagramSizeSources.Analysis)
                    return BriveVik.Common.Interfaces.ControlBehaviour.SizeMode.AutoSize;

                return base.SizeMode;
            }
        }
        /// <summary>
        /// Specifies if the diagram should be scaled accordingly to cause an apparently invariant diagram size
        /// </summary>
        /// <returns>Returns true if the diagram is defined, false otherwise</returns>
        protected override bool ScaleDiagramAtResize()
        {
            return SizeSource == DiagramSizeSources.DiagramDefined;
        }
        #region Analyse Property
        /// <summary>
        /// Returns or sets the used analysis instance
        /// </summary>
        public Analysis Analyse
        {
            get
            {
                return m_analyse;
            }
            set
            {
                // Null is accepted and unbinds the component; any other value must be a diagram
                // analysis.
                if (value != null && !(value is IDiagramAnalysis))
                {
                    throw new ArgumentException("Muss IDiagramAnalysis implementieren");
                }

                // The old analysis is unsubscribed before it is replaced, so it no longer calls
                // back into this component.
                if (m_analyse != null)
                {
                    m_analyse.Changed -= new BriveVik.Common.ComponentModel.LTComponentChangedEventHandler(m_analyse_Changed);
                    BaseOneDimChart oldVorlage = (DiagrammAnalyse?.Chart) as BaseOneDimChart;
                    if (oldVorlage != null)
                        oldVorlage.Changed -= new EventHandler(Vorlage_Changed);
                }

                m_analyse = value;

                if (m_analyse != null)
                    m_analyse.Changed += new BriveVik.Common.ComponentModel.LTComponentChangedEventHandler(m_analyse_Changed);

                // When layout may be pending, the sync is put off to OnPerformLayout; otherwise it
                // runs at once.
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

        /// <summary>
        /// Returns the used diagram analysis
        /// </summary>
        public IDiagramAnalysis DiagrammAnalyse
        {
            get
            {
                return Analyse as IDiagramAnalysis;
            }
        }
        #endregion
        #region IBoundLegendVisibilityControllerProperty Member
        /// <summary>
        /// Specifies how the visibility of the diagram component should be determined
        /// </summary>
        /// <returns>Returns the configured BaseBoundLegendVisibilityController instance</returns>
        BaseBoundLegendVisibilityController IBoundLegendVisibilityControllerProperty.GetBoundLegendVisibilityController()
        {
            return m_visController;
        }

        #endregion
        /// <summary>
        /// Informs the diagram component about changed analysis data. This will cause an update of the diagram.
        /// </summary>
        /// <param name="e">Contains information regarding the corresponding change event</param>
        void HandleDataChange(LTComponentChangedEventArgs e)
        {
            AnalysisEventArgs ae = e as AnalysisEventArgs;
            BaseOneDimChart myVorlage = MultiChart as BaseOneDimChart;

            // Only DiagramDefined mode pushes new data into its own chart. After that the
            // resulting reference size and value are kept so later rebuilds keep them.
            if (ae != null && ae.IsDataChange && SizeSource == DiagramSizeSources.DiagramDefined && myVorlage != null)
            {
                using (IDataSource ds = InternalGetDataSourceDummy(GetAggregationMode()))
                {
                    myVorlage.InformDataChanged(ds, GetDataColumnNames());
                    m_dLastReferenceSize = m_modifiedChart.ReferenceSize;
                    m_dLastReferenceValue = m_modifiedChart.ReferenceValue;
                }
            }
        }

        private void m_analyse_Changed(object sender, LTComponentChangedEventArgs e)
        {
            // A deleted component ignores analysis events.
            if (Deleted)
                return;

            m_visController.InformMasterChanged(e);
            HandleDataChange(e);
            
            // When layout can be pending and the control is not in the middle of a layout, the
            // sync is deferred to the next layout pass. Otherwise it runs synchronously here.
            bool immediateLayout
                = AllowPendingLayout 
                && Control != null
                && !Control.IsPerformingLayout;

            if (!immediateLayout)
            {
                OnAnalyseChanged();
            }
            else
            {
                m_onAnalyseChangedPending = true;

                InvalidateLayout();
                this.Invalidate();
            }
        }

        /// <summary>
        /// Performs the component layout. The layout might be delayed if the corresponding object is bound to a byte array deserializer
        /// </summary>
        /// <returns>Returns true if layout was performed, false otherwise e.g. if an invokation is required for VCL target framework, the Rectangle of BorderStyle is empty or the base implementation called OnPerformLayout returns false</returns>
        protected override bool OnPerformLayout()
        {
            bool ret = base.OnPerformLayout();

            // The pending sync runs after the base layout. It returns true so the caller treats
            // the layout as performed.
            if (m_onAnalyseChangedPending)
            {
                OnAnalyseChanged();
                m_onAnalyseChangedPending = false;

                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Disposes this object and ensures that acquired resources are released correctly
        /// </summary>
        public override void Dispose()
        {
            // Setting null also detaches the Changed handler from the analysis.
            Analyse = null;

            base.Dispose();
        }

        #region OnAnalyseChanged
        /// <summary>
        /// Synchronizes the component to the bound analysis
        /// </summary>
        protected void OnAnalyseChanged()
        {
            if (m_analyse == null)
            {
                return;
            }

            // The analysis caption is used only while no header has been set.
            if (Header == null && m_analyse != null)
            {
                Header = m_analyse.Caption;
            }

            InvalidateModifiedChart();
            InformMultiChartChanged();

            InsertChildElements();
        }

        /// <summary>
        /// Returns the bound datasource
        /// </summary>
        /// <returns>Returns the datasource that charts therefore gets aquired</returns>
        protected override IDataSource GetDataSource()
        {
            RecordbasedAnalysis myAnalyse = m_analyse as RecordbasedAnalysis;
            if (myAnalyse != null)
            {
                return myAnalyse.GeoReferencableSelectedTable;
            }
            MapBasedAnalysis gaAna = m_analyse as MapBasedAnalysis;
            if (gaAna != null)
            {
                return gaAna.GeoSelectedTable;
            }
            return null;
        }
        #endregion OnAnalyseChanged

        /// <summary>
        /// Only these properties of the old copy survive a rebuild. Size-related ones survive only
        /// in DiagramDefined mode.
        /// </summary>
        private static string[] commonPersistantProperties = new string[] { "PtFont", "TextColor" };
        private static string[] ownSizePersistantProperties = new string[] { 
            "BarWidth", "BarSpace", "LabelsAngle", "PieLabellingPosition", "DataChangeSizingMode", "InvariantMaxSize" };

        /// <summary>
        /// Specifies based on a property name if the property value should be saved/loaded
        /// </summary>
        /// <param name="propertyName">The name of the property to check</param>
        /// <returns>Returns true if the property should be saved/loaded, false otherwise</returns>
        public bool PersistProperty(string propertyName)
        {
            if (commonPersistantProperties.Contains(propertyName))
                return true;

            if (SizeSource == DiagramSizeSources.DiagramDefined && ownSizePersistantProperties.Contains(propertyName))
                return true;

            return false;
        }

        private bool PersistProperty(PropertyInfo pi)
        {
            return PersistProperty(pi.Name);
        }

        private void InvalidateModifiedChart()
        {
            m_bModifiedChartValid = false;
        }

        /// <summary>
        /// Initializes a new modified Chart instance
        /// </summary>
        /// <param name="persistSettings">If true, some properties of the diagram component are persisted independent of the underlying base diagram</param>
        /// <returns>Returns the newly created modified chart or null if the template is incompatible</returns>
        public IMultiChart GetModifiedChart(bool persistSettings)
        {
            // Returns the cached copy until the source, the template or the analysis invalidates
            // it.
            if (m_modifiedChart != null && m_bModifiedChartValid)
            {
                return m_modifiedChart;
            }

            // Returns null when there is no analysis or its chart is not a one-dimensional chart.
            BaseOneDimChart vorlage = (DiagrammAnalyse?.Chart) as BaseOneDimChart;
            if (vorlage == null)
                return null;

            // The counter suppresses reactions to change notifications raised while the copy is
            // being built. It is decremented again before returning.
            m_nIgnoreMultiChartChanged++;

            // On the first build, or when the template chart type has changed, a full clone
            // replaces the copy.
            if (m_modifiedChart == null || m_modifiedChart.GetType() != vorlage.GetType())
            {
                /*
                 * Gib dem ModifiedChart die Parameter der neuen Vorlge
                 * und kopiere (soweit Klassenkompatibel, s.o.) die Eigenschaften des alten
                 * alten ModifiedCharts.
                 * Dies Diagram Komponente ist vermutlich eine Analyse-bezogene Diagramkomponente ( AnalysisBoundDiagramComponent),
                 * für die immer zuerst der Chart der Analyse geholt wird, der dann kopiert wird. Hier (in der Ansicht als separate Komponente)
                 * benötigt die DiagramKomponente aber unabhängig von der Analyse einen modifizierbaren Diagram, daher die komplexe Logik.
                 */

                BaseOneDimChart oldMC = m_modifiedChart;

                m_modifiedChart = vorlage.CloneBySerialization();

                if (oldMC != null && persistSettings)
                {
                    // Restores the persisted properties from the previous copy onto the fresh
                    // clone.
                    ObjectState.CopyPublicProperties(m_modifiedChart, oldMC, PersistProperty);
                }
                else
                {
                    // initialize with same scaling as used in base chart :-(
                    m_modifiedChart.Font = System.FontHelper.Scale(this.Font, this.GetCmPerCoord());
                }

                // Seeds the reference values from the template only when none have been recorded
                // yet, for example on a new component.
                if (m_dLastReferenceSize == 0)
                {
                    m_dLastReferenceSize = vorlage.ReferenceSize;
                    m_dLastReferenceValue = vorlage.ReferenceValue;
                }
            }
            else
            {
                // For the same type, the template state is written into the existing instance by
                // an XML round trip, so the object identity is kept. The snapshot taken first lets
                // the persisted properties be restored afterwards.
                BaseOneDimChart oldModifiedChart = m_modifiedChart.CloneBySerialization();

                string sXml = ObjectToStringConverter.ToXmlString(vorlage, this);
                ObjectToStringConverter.FromXmlString(sXml, m_modifiedChart, this);

                if (persistSettings)
                {
                    ObjectState.CopyPublicProperties(m_modifiedChart, oldModifiedChart, PersistProperty);
                }
            }

            if (SizeSource == DiagramSizeSources.DiagramDefined)
            {
                m_modifiedChart.ReferenceSize = m_dLastReferenceSize;
                m_modifiedChart.ReferenceValue = m_dLastReferenceValue;
            }

            m_nIgnoreMultiChartChanged--;
            // Any later change to the template invalidates the cache; the handler unsubscribes
            // itself on its first call.
            vorlage.Changed -= new EventHandler(Vorlage_Changed);
            vorlage.Changed += new EventHandler(Vorlage_Changed);

            m_bModifiedChartValid = true;
            return m_modifiedChart;
        }

        private void Vorlage_Changed(object sender, EventArgs e)
        {
            InvalidateModifiedChart();
            ((BaseOneDimChart)sender).Changed -= new EventHandler(Vorlage_Changed);
        }

        /// <summary>
        /// Reports an size chance that occured caused by intial layout or by semantical change
        /// </summary>
        /// <param name="sizeOld">The previous size</param>
        /// <param name="sizeNew">The next size</param>
        protected override void OnResize(ParallelogramF sizeOld, ParallelogramF sizeNew)
        {
            base.OnResize(sizeOld, sizeNew);

            // After a resize the chart's new reference scale is remembered, so rebuilds keep it.
            BaseOneDimChart chartWithData = GetMultiChart() as BaseOneDimChart;

            if (chartWithData != null)
            {
                m_dLastReferenceSize = chartWithData.ReferenceSize;
                m_dLastReferenceValue = chartWithData.ReferenceValue;
            }
        }

        private int m_nInGetMultiChart = 0;
        /// <summary>
        /// Returns the multichart instance to use
        /// </summary>
        /// <returns>returns the multichart instance to use</returns>
        protected override IMultiChart GetMultiChart()
        {
            // Building the chart can trigger events that ask for the chart again; re-entry throws
            // instead of recursing.
            if (m_nInGetMultiChart > 0)
            {
                throw new Exception("76503638: Rekursiver Aufruf");
            }
            m_nInGetMultiChart++;
            try
            {
                return GetModifiedChart(true);
            }
            finally
            {
                m_nInGetMultiChart--;
            }
        }

        /// <summary>
        /// Forces the own Chart to be recalculated
        /// </summary>
        public void ResetOwnSettings()
        {
            // Passing false drops the persisted own settings and starts again from the analysis
            // chart.
            m_bModifiedChartValid = false;
            IMultiChart chart = GetModifiedChart(false);

            InformMultiChartChanged();
            InsertChildElements();
        }

        /// <summary>
        /// Returns the used AggregationMode
        /// </summary>
        protected override AggregationMode GetAggregationMode()
        {
            // This component always aggregates by sum.
            return AggregationMode.Sum;
        }

        /// <summary>
        /// Returns all used data columns
        /// </summary>
        protected override string[] GetDataColumnNames()
        {
            if (Analyse == null)
            {
                return null;
            }

            RecordbasedAnalysis myAnalyse = m_analyse as RecordbasedAnalysis;
            if (myAnalyse != null)
            {
                return Analyse.DataColumnNames.ToArray();
            }
            MapBasedAnalysis gaAna = m_analyse as MapBasedAnalysis;
            if (gaAna != null)
            {
                // The first column of the selected table is skipped; the chart uses the remaining
                // columns.
                return gaAna.GeoSelectedTable.Columns.Skip(1).Select(_c => _c.Name).ToArray();
            }

            return null;
        }

        /// <summary>
        /// Specifies if the diagram component should not be displayed
        /// </summary>
        /// <returns>Returns true if the diagram component should not be displayed, false otherwise</returns>
        protected override bool ForceHide()
        {
            bool ret = base.ForceHide();
            // Unless the component is forced visible, the visibility controller may override the
            // base decision.
            if (_IsForceVisible <= 0 && m_visController != null)
                return m_visController.ForceHide(ret);

            return ret;
        }

        #region IXmlSerializable Member

        /// <summary>
        /// Loads the component from xml
        /// </summary>
        /// <param name="reader">Supplies the xml data</param>
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper LTReader = new LTXmlReaderHelper(reader);

            // Attributes are read before the child elements; a missing attribute keeps the current
            // value.
            m_sizeSource = LTReader.GetEnumValue<DiagramSizeSources>("SizeSource", SizeSource);
            m_dLastReferenceSize = LTReader.GetAttribute("LastReferenceSize", m_dLastReferenceSize);
            m_dLastReferenceValue = LTReader.GetAttribute("LastReferenceValue", m_dLastReferenceValue);

            // The controller is created in the constructor and must exist to handle the
            // VisController element.
            if (m_visController == null)
                throw new InvalidOperationException();

            LTReader.AddCustomHandler("VisController", m_visController);

            LTReader.ReadElements(base.ReadXml);
            // The saved copy is restored, but the valid flag stays false. The next
            // GetModifiedChart therefore rebuilds from the template and takes the persisted
            // properties from this copy.
            IMultiChart chart = LTReader.Read("ModifiedChart", null) as BaseOneDimChart;
            if (chart != null)
            {
                m_modifiedChart = (BaseOneDimChart)chart;
            }
        }

        /// <summary>
        /// Saves the component to xml
        /// </summary>
        /// <param name="writer">Contains the xml data target. May be modified by the method.</param>
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper LTWriter = new LTXmlWriterHelper(writer);

            // The write order mirrors ReadXml: attributes first, then the base class, controller
            // and chart elements.
            LTWriter.WriteEnumValue<DiagramSizeSources>("SizeSource", SizeSource);
            LTWriter.WriteAttributeString("LastReferenceSize", m_dLastReferenceSize);
            LTWriter.WriteAttributeString("LastReferenceValue", m_dLastReferenceValue);

            LTWriter.WriteBaseClass(base.WriteXml);

            LTWriter.Write("VisController", m_visController, LTXmlWriterHelper.WriteOptions.OmitType());

            LTWriter.Write("ModifiedChart", m_modifiedChart);
        }
        #endregion

        float INonlinearGraphicScaleDependentSizeLogic.GetSize(IGraphics g, float fOriginalSize)
        {
            // In Analysis mode the size follows the analysis's nonlinear signature scaling;
            // otherwise the size is left unchanged.
            if (SizeSource == DiagramSizeSources.Analysis)
            {
                return SignatureScaleNonlinearGraphicScaleDependentSizeLogic.GetSize(Analyse, g, fOriginalSize);
            }

            return fOriginalSize;
        }
    }
}

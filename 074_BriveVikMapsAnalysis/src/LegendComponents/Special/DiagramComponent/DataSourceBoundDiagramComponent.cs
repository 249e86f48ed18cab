using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders;

using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Collections;
using BriveVik.Common.Xml;

using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

using BriveVik.Data.Common;
using BriveVik.Data.Aggregation;

using BriveVik.Charts;

using System.Linq;
using System.Xml.Serialization;
using System.Xml;
using System;
using System.ComponentModel;
using System.Collections.Generic;

namespace BriveVik.Maps.Analysis.LegendComponents.Special.DiagramComponent
{
    /// <summary>
    /// A diagram component that is bound to an existing datasource instance
    /// </summary>
    [HideChildNodes]
    [DefaultResourceClass(typeof(LegendBuilders_Resources))]
    public class DataSourceBoundDiagramComponent : BaseDiagramComponent
    {
        /// <summary>
        /// _dataSource is the object as assigned; _internalDataSource is its IDataSource form,
        /// whose ListChanged event is handled.
        /// </summary>
        private object _dataSource;
        private IDataSource _internalDataSource;
        private IMultiChart m_multiChart;
        private AggregationMode m_aggMode = AggregationMode.Sum;

        static DataSourceBoundDiagramComponent()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(DataSourceBoundDiagramComponent));
        }
        /// <summary>
        /// Initializes a new instance of <see cref="DataSourceBoundDiagramComponent"/>
        /// </summary>
        public DataSourceBoundDiagramComponent()
        {
            // Starts empty; the setter copies the collection into an array.
            DataColumnNames = new NotifyingStringCollection();
        }

        /// <summary>
        /// Returns or sets the used datasource
        /// </summary>
        public object DataSource
        {
            get { return _dataSource; }

            set
            {
                object dsOld = DataSource;

                // The old source is detached first, so its ListChanged no longer reaches this
                // component.
                DetachDataSource(dsOld);

                _dataSource = value;
                // The flag makes OnSettingsChanged run on the next layout pass.
                m_onChangedPending = true;

                AttachDataSource(value);

                OnDataChanged();

                RaisePropertyChanged("DataSource", dsOld, DataSource);

                Invalidate();
                InvalidateLayout();
            }
        }

        /// <summary>
        /// A hook for attaching custom datasource cast behaviour
        /// </summary>
        /// <param name="dataSource">The new datasource to attach</param>
        protected virtual void AttachDataSource(object dataSource)
        {
            InternalDataSource = dataSource.ToDataSource();
        }
        /// <summary>
        /// A hook for detaching custom datasource cast behaviour
        /// </summary>
        /// <param name="dataSource">The datasource to detach</param>
        protected virtual void DetachDataSource(object dataSource)
        {
            InternalDataSource = null;
        }

        /// <summary>
        /// Returns or sets the current IDataSource
        /// </summary>
        protected IDataSource InternalDataSource
        {
            get { return _internalDataSource; }
            // Every assignment unsubscribes the previous source and subscribes the new one; null
            // is allowed on both sides.
            set {
                DetachInternalDataSource(_internalDataSource);
                _internalDataSource = value;
                AttachInternalDataSource(value);
            }
        }
        /// <summary>
        /// A hook for doing custom to do actions after detaching the internal datasource
        /// </summary>
        /// <param name="dataSource">The datasource that was detached</param>
        protected virtual void DetachInternalDataSource(IDataSource dataSource)
        {
            if (dataSource != null)
            {
                dataSource.ListChanged -= Ds_ListChanged;
            }
        }
        /// <summary>
        /// A hook for doing custom actions after attaching the internal datasource
        /// </summary>
        /// <param name="dataSource">The datasource that was attached</param>
        protected virtual void AttachInternalDataSource(IDataSource dataSource)
        {
            if (dataSource != null)
            {
                dataSource.ListChanged += Ds_ListChanged;
            }
        }

        private bool IsRelevantColumn(string columnName)
        {
            return DataColumnNames != null && DataColumnNames.Contains(columnName);
        }

        private void Ds_ListChanged(object sender, ListChangedEventArgs e)
        {
            // A change with no property descriptor, such as a row change, always counts. A column
            // change counts only for the selected columns.
            if (e.PropertyDescriptor != null && !IsRelevantColumn(e.PropertyDescriptor.Name))
                return;

            m_onChangedPending = true;
            OnDataChanged();

            Invalidate();
            InvalidateLayout();
        }

        /// <summary>
        /// Returns or sets the used MultiChart instance
        /// </summary>
        public IMultiChart MultiChart
        {
            get { return m_multiChart; }
            set
            {
                IMultiChart oldChart = MultiChart;

                m_multiChart = value;
                m_onChangedPending = true;
                InformMultiChartChanged();

                RaisePropertyChanged("MultiChart", oldChart, MultiChart);

                Invalidate();
                InvalidateLayout();
            }
        }
        /// <summary>
        /// Returns or sets the used AggregationMode
        /// </summary>
        public AggregationMode AggregationMode
        {
            get { return m_aggMode; }
            set 
            {
                AggregationMode oldMode = AggregationMode;

                m_aggMode = value;
                m_onChangedPending = true;

                OnDataChanged();

                RaisePropertyChanged("AggregationMode", oldMode, AggregationMode);

                Invalidate();
                InvalidateLayout();
            }
        }

        private string[] m_dataColumnNames = new string[0];

        /// <summary>
        /// Returns or sets the used data columns. DataColumnNames must not be null.
        /// </summary>
        public IEnumerable<string> DataColumnNames
        {
            get
            { return m_dataColumnNames; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("DataColumnNames");

                // The array is copied so later changes to the caller's collection do not affect
                // this component. The check throws if ToArray returned the same instance.
                m_dataColumnNames = value.ToArray();

                if (m_dataColumnNames == value)
                    throw new InvalidOperationException("884753285: ToArray hat das Array nicht geklont.");

                OnDataColumnNamesChanged();
            }
        }

        private void OnDataColumnNamesChanged()
        {
            m_onChangedPending = true;

            OnDataChanged();

            // The old and new value passed here are the same array.
            RaisePropertyChanged("DataColumnNames", m_dataColumnNames, m_dataColumnNames);

            Invalidate();
            InvalidateLayout();
        }

        private bool m_onChangedPending = false;
        /// <summary>
        /// Performs the component layout. The layout might be delayed if the corresponding object is bound to a byte array deserializer
        /// </summary>
        /// <returns>Returns true if layout was performed, false otherwise e.g. if an invokation is required for VCL target framework, the Rectangle of BorderStyle is empty or the base implementation called OnPerformLayout returns false</returns>
        protected override bool OnPerformLayout()
        {
            bool ret = base.OnPerformLayout();

            if (m_onChangedPending)
            {
                OnSettingsChanged();
                m_onChangedPending = false;

                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Invalidates data dependent settings
        /// </summary>
        protected void OnSettingsChanged()
        {
            // Nothing happens until a source, a chart and at least one column are set.
            if (DataSource == null || MultiChart == null || m_dataColumnNames.Length == 0)
            {
                return;
            }

            if (Header == null && MultiChart != null && DataSource is ILTComponent)
            {
                Header = ((ILTComponent)DataSource).Caption;
            }

            UpdateChartWrapper();

            InsertChildElements();
        }

        /// <summary>
        /// Returns the used dummy datasource; for internal use only
        /// </summary>
        public IDataSource GetDataSourceDummy()
        {
            IDataSource dummy = InternalGetDataSourceDummy(AggregationMode);

            return dummy;
        }

        private void OnDataChanged()
        {
            BaseOneDimChart chart = MultiChart as BaseOneDimChart;
            if (chart != null)
            {
                // The dummy data source lives only for the duration of the notification and is
                // disposed afterwards.
                using (IDataSource dummy = GetDataSourceDummy())
                {
                    chart.InformDataChanged(dummy, DataColumnNames.ToArray());
                }
            }
        }

        /// <summary>
        /// Returns all used data columns
        /// </summary>
        protected override string[] GetDataColumnNames()
        {
            // Returns a copy, so callers cannot change the stored array.
            return m_dataColumnNames.ToArray();
        }

        /// <summary>
        /// Returns the bound datasource
        /// </summary>
        /// <returns>Returns the datasource that charts therefore gets aquired</returns>
        protected override IDataSource GetDataSource()
        {
            return InternalDataSource;
        }
        /// <summary>
        /// Returns the multichart instance to use
        /// </summary>
        /// <returns>returns the multichart instance to use</returns>
        protected override IMultiChart GetMultiChart()
        {
            return m_multiChart;
        }
        /// <summary>
        /// Returns the used AggregationMode
        /// </summary>
        protected override AggregationMode GetAggregationMode()
        {
            return AggregationMode;
        }

        /// <summary>
        /// Specifies if the diagram should be scaled at resize; always true here
        /// </summary>
        protected override bool ScaleDiagramAtResize()
        {
            return true;
        }

        /// <summary>
        /// Returns always false to start scaling from the default base settings of the BaseOneDimChart.
        /// In fact, the property is not used here anyway.
        /// </summary>
        protected override bool UseInheritedTextStyleForChart()
        {
            return false;
        }
        /// <summary>
        /// Reads the data columns
        /// </summary>
        /// <param name="LTReader">Provides the XmlReader against which to read</param>
        protected void ReadDataColumnNames(LTXmlReaderHelper LTReader)
        {
            // A missing count reads as 0 and gives an empty array; a missing column name reads as
            // "".
            int count = LTReader.GetAttribute("nDataColumnNames", 0);
            m_dataColumnNames = new string[count];
            for (int i = 0; i < count; i++)
            {
                m_dataColumnNames[i] = LTReader.GetAttribute("DataColumnName" + i, "");
            }
        }
        /// <summary>
        /// Loads the component from xml
        /// </summary>
        /// <param name="reader">Supplies the xml data</param>
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper LTReader = new LTXmlReaderHelper(reader);

            // Assigning through the property runs OnDataChanged on the chart as it is at this
            // point, before the saved chart is read.
            AggregationMode = LTReader.GetEnumValue<AggregationMode>("AggregationMode", AggregationMode.Sum);
            ReadDataColumnNames(LTReader);

            LTReader.ReadElements(base.ReadXml);

            // Null when the element is absent, which clears the chart.
            MultiChart = (IMultiChart)LTReader.Read("MultiChart", null);
        }

        /// <summary>
        /// Writes the data columns
        /// </summary>
        /// <param name="LTWriter">Provides the XmlWriter against which to write</param>
        protected void WriteDataColumnNames(LTXmlWriterHelper LTWriter)
        {
            // The format is a count attribute "nDataColumnNames" followed by the attributes
            // DataColumnName0 through DataColumnName(n-1).
            LTWriter.WriteAttributeString("nDataColumnNames", m_dataColumnNames == null ? 0 : m_dataColumnNames.Length);
            if (m_dataColumnNames == null)
            {
                return;
            }
            for (int i = 0; i < m_dataColumnNames.Length; i++)
            {
                LTWriter.WriteAttributeString("DataColumnName" + i, m_dataColumnNames[i]);
            }
        }
        /// <summary>
        /// Saves the component to xml
        /// </summary>
        /// <param name="writer">Contains the xml data target. May be modified by the method.</param>
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper LTWriter = new LTXmlWriterHelper(writer);

            LTWriter.WriteEnumValue<AggregationMode>("AggregationMode", AggregationMode);
            WriteDataColumnNames(LTWriter);
            LTWriter.WriteBaseClass(base.WriteXml);

            if (MultiChart != null)
                LTWriter.Write("MultiChart", MultiChart);
        }

        /// <summary>
        /// Disposes this object and ensures that acquired resources are released correctly
        /// </summary>
        public override void Dispose()
        {
            // Setting null unsubscribes from the current data source.
            DataSource = null;
            base.Dispose();
        }
    }
}

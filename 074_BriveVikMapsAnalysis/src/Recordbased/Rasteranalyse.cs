/*
 * Runs a record-based raster analysis that owns a RasteranalyseImplementation. It passes that
 * object's property and classification changes on as analysis change notifications, and serializes
 * it with the colour column name and an optional aggregation formatter. The result table is a
 * RasterAggregatedTable; its second column supplies the values for dynamic classification.
 * Batch-update begin and end calls are mirrored onto the table once it exists, and creating the
 * table during a batch is refused. GetCell locates a record's geocoded position in a cell of the
 * implementation's Rasterizer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BriveVik.Classify;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Collections;
using BriveVik.Common.Xml;
using BriveVik.Data;
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Common.Services;
using BriveVik.Maps.Analysis.Data;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Services;
using BriveVik.WindowlessComponents;
using BriveVik.Maps.Providers;
using BriveVik.Projection;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Maps.Analysis.Recordbased.Editors;
using ColorConverter = System.Drawing.ColorConverter;
using BriveVik.Common.Graphics;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using BriveVik.Maps.Services.Geocoding;
// ReSharper disable StringLiteralTypo

namespace BriveVik.Maps.Analysis.Recordbased
{
    public class Rasteranalyse : RecordbasedAnalysis, IIconProvider, IKlassifizierteAnalyseImplementationProvider
    {
        static Rasteranalyse()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof (Rasteranalyse));
        }

        private void Impl_PropertiesChanged(object sender, PropertyChangedEventArgs e)
        {
            // A ColorGrid change is reported as SomethingChanged; every other implementation
            // property is reported as DataChanged. Both use the VisualAppearance category.
            if (e.PropertyName == nameof(RasteranalyseImplementation.ColorGrid))
            {
                RaiseChanged(AnalysisChangeType.SomethingChanged, ChangeCategory.VisualAppearance);
            }
            else
            {
                RaiseChanged(AnalysisChangeType.DataChanged, ChangeCategory.VisualAppearance);
            }
        }

        protected void SomeKlassifizierung_Changed(Klassifizierung sender)
        {
            // Besides the notification, the layer is invalidated so the new classes are drawn.
            RaiseChanged(AnalysisChangeType.KlassifizierungChanged, ChangeCategory.VisualAppearance);
            InvalidateLayer();
        }

        public Rasteranalyse()
        {
            // Adds a single null entry so that DataColumnNames[0] exists as the colour-column
            // slot. ReadXml, WriteXml and GetConverterForColumn all use index 0.
            DataColumnNames.AddRange(new string[1]);
            // The implementation is attached before Caption is set, so its handlers and service
            // provider are in place from the start.
            SetRasteranalyseImplementation(new RasteranalyseImplementation());
            Caption = TypeDescription;
        }

        protected override void OnDataColumnNamesChanged()
        {
            base.OnDataColumnNamesChanged();
            RaiseChanged(AnalysisChangeType.DataChanged, ChangeCategory.VisualAppearance);
        }

        protected override void OnMapChanged(GeographicArea oldMap, GeographicArea newMap)
        {
            base.OnMapChanged(oldMap, newMap);
            // Keeps the implementation's stored area in step with Map.
            // SetRasteranalyseImplementation does the same for an implementation attached later.
            RasteranalyseImplementation.m_lastGeographicArea = newMap;
        }

        /// <inheritdoc />
        protected override void OnGeocoderChanged()
        {
            base.OnGeocoderChanged();

            // Whenever the geocoder becomes a MapObjectGeocoder, its ShiftDistance is forced to 0;
            // other geocoder types are left as they are.
            if (Geocoder is MapObjectGeocoder geocoder)
            {
                geocoder.ShiftDistance = 0f;
            }
        }

        [LtNestedObject]
        public RasteranalyseImplementation RasteranalyseImplementation => m_raImpl;

        /// <summary>
        /// Detaches handlers, access checker and service provider from the old implementation
        /// before attaching the new one. The new one gets the current Map, this analysis as service
        /// provider, and a fresh access checker. Null leaves the analysis without an
        /// implementation.
        /// </summary>
        private void SetRasteranalyseImplementation(RasteranalyseImplementation raImpl)
        {
            if (m_raImpl != null)
            {
                m_raImpl.KlassifizierungChanged -= SomeKlassifizierung_Changed;
                m_raImpl.PropertyChanged -= Impl_PropertiesChanged;
                m_raImpl.PendingKlassifizierungAccessChecker = null;

                m_raImpl.SetServiceProvider(null);
            }

            m_raImpl = raImpl;

            if (m_raImpl != null)
            {
                m_raImpl.KlassifizierungChanged += SomeKlassifizierung_Changed;
                m_raImpl.PropertyChanged += Impl_PropertiesChanged;
                m_raImpl.m_lastGeographicArea = Map;
                m_raImpl.SetServiceProvider(this);
                m_raImpl.PendingKlassifizierungAccessChecker = new BriveVik.Maps.Analysis.Layers.PendingUpdateSyncSupport.PendingKlassifizierungAccessChecker(this);
            }
        }

        protected void UpdateDynamicKlassifizierungRaster(Klassifizierung k)
        {
            // Skipped when the analysis is deleted or being edited, when dynamic classification is
            // off, and when there is no classification or it is Klassenlos. Otherwise the
            // classification is regenerated with its last mode over the aggregated raster values.
            if (Deleted)
                return;

            if (EditingMode)
                return;

            if (!EnableDynamicKlassifizierung)
                return;

            if (k == null)
                return;

            if (k.Klassenlos)
                return;

            System.Collections.IEnumerable allValues = GetRasterAggregatedDataForKlassifizierung();
            k.GenWithLastGenMode(allValues);
        }

        protected override void UpdateDynamicKlassifizierungen()
        {
            UpdateDynamicKlassifizierungRaster(m_raImpl.Klassifizierung);
        }

        private RasteranalyseImplementation m_raImpl;

        protected override AnalysisEditor InternalGetEditor()
        {
            return new RasteranalyseEditor(this);
        }

        public override void ReadXml(System.Xml.XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
            // Reads the colour column, passing the current entry as the fallback value, then the
            // base elements, then the implementation.
            DataColumnNames[0] = helper.GetAttribute("FarbColumn", DataColumnNames[0]);
            helper.ReadElements(base.ReadXml);
            RasteranalyseImplementation raImpl = (RasteranalyseImplementation) helper.Read(
                nameof(RasteranalyseImplementation), RasteranalyseImplementation);
            // Goes through SetRasteranalyseImplementation so event subscriptions and the service
            // provider move to the instance that was read.
            SetRasteranalyseImplementation(raImpl);

            _AggregationTypeConverter =(TypeConverter) helper.Read("AggregationFormatting",(IXmlSerializable)_AggregationTypeConverter);
        }

        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            // Writes in the same order ReadXml reads. AggregationFormatting is written only when
            // set explicitly; otherwise the getter derives a default again after loading.
            helper.WriteAttributeString("FarbColumn", DataColumnNames[0]);
            helper.WriteBaseClass(base.WriteXml);
            helper.Write(nameof(RasteranalyseImplementation), m_raImpl, null);

            if (_AggregationTypeConverter != null)
            {
                helper.Write("AggregationFormatting", (IXmlSerializable)_AggregationTypeConverter, null);
            }
        }

        public IImage GetIcon(IconProviderArgs args)
        {
            // The Begin/End pair sits in try/finally so the ignore state is ended even if GetIcon
            // throws.
            BeginIgnoreKlassifizierungUpToDate();
            try
            {
                return m_raImpl.GetIcon(args);
            }
            finally
            {
                EndIgnoreKlassifizierungUpToDate();
            }
        }

        public override RectangleF DrawObject(PointAnalysisPaintArgs papa)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override string TypeDescription => RecordbasedAnalysis_Resources.Rasteranalyse;

        protected override string GetXamlImageContent()
        {
            return Analysenicons_Resources.RasterXaml;
        }

        protected override Type LayerType => typeof(RasterLayer);

        private System.ComponentModel.TypeConverter _AggregationTypeConverter;

        public System.ComponentModel.TypeConverter AggregationTypeConverter
        {
            // An explicit converter always wins. While BuildingResultTable is true, the table is
            // not queried and the string default is returned. Otherwise the default for the
            // table's WertResultType is used. Any exception, for example a table that is not a
            // RasterAggregatedTable and casts to null, falls back to the string default.
            get
            {
                if (_AggregationTypeConverter != null)
                {
                    return _AggregationTypeConverter;
                }
                if(BuildingResultTable)
                    return (System.ComponentModel.TypeConverter)FormatSettingsProvider.Current.GetDefaultFormatSetting(typeof(string));
                try
                {
                    RasterAggregatedTable table = GetResultTable() as RasterAggregatedTable;
                    return (System.ComponentModel.TypeConverter)FormatSettingsProvider.Current.GetDefaultFormatSetting(table.WertResultType);
                }
                catch
                {
                    return (System.ComponentModel.TypeConverter)FormatSettingsProvider.Current.GetDefaultFormatSetting(typeof (string));
                }
            }
            set
            {
                // Setting the same instance again raises nothing; any other value raises
                // FormattingChanged in the TableObject category.
                if (_AggregationTypeConverter == value)
                    return;
                _AggregationTypeConverter = value;
                RaiseChanged(AnalysisChangeType.FormattingChanged, ChangeCategory.TableObject);
            }
        }

        /// <summary>
        /// Set once CreateResultTable has run; from then on, batch updates are passed to the table.
        /// </summary>
        private bool m_bResultTableCreated;

        /// <summary>
        /// Depth of nested batch updates: two nested begins give 2, and each end lowers it by one.
        /// </summary>
        private int m_nInDataBatchUpdate;

        protected override void HandleBeginBatchUpdate()
        {
            base.HandleBeginBatchUpdate();
            // Incremented after the base call and before the table's BeginDataBatchUpdate, the
            // reverse of the order used in HandleEndBatchUpdate.
            m_nInDataBatchUpdate++;
            if (m_bResultTableCreated)
            {
                GetResultTable().BeginDataBatchUpdate();
            }
        }

        protected override void HandleEndBatchUpdate()
        {
            if (m_bResultTableCreated)
            {
                GetResultTable().EndDataBatchUpdate();
            }
            m_nInDataBatchUpdate--;
            base.HandleEndBatchUpdate();
        }

        protected override IDataSource CreateResultTable()
        {
            // A table created mid-batch would receive EndDataBatchUpdate from HandleEndBatchUpdate
            // without a matching begin, so creation is refused while the counter is above zero.
            if (m_nInDataBatchUpdate > 0)
            {
                throw new InvalidOperationException("12054386: Rasteranalyse: CreateResultTable() während DataBatchUpdate.");
            }

            RasterAggregatedTable result = new RasterAggregatedTable(this);
            result.AutoGenerateColumns();
            m_bResultTableCreated = true;
            return result;
        }

        protected override bool InitializeResultTable(IDataSource dataSource)
        {
            // Sets the back-reference only when the table has none, and always returns false.
            if (((RasterAggregatedTable)dataSource).Analyse == null)
                ((RasterAggregatedTable)dataSource).Analyse = this;
            return false;
        }

        public override IDataSource GetResultTable()
        {
            return base.GetResultTable();
        }

        /// <summary>
        /// Column 1 of the result table holds the aggregated values. A table with fewer than two
        /// columns yields an empty array, so classification gets no values.
        /// </summary>
        public System.Collections.IEnumerable GetRasterAggregatedDataForKlassifizierung()
        {
            IDataSource dt = GetResultTable();
            if (dt.Columns.Count < 2)
                return new object[0];
            return dt.Columns[1];
        }

        protected override System.ComponentModel.TypeConverter GetConverterForColumn(Column col)
        {
            // Only the colour column (the name at index 0) uses AggregationTypeConverter; other
            // columns use the base converter.
            if (col.Name == DataColumnNames[0] &&
                AggregationTypeConverter != null)
                return AggregationTypeConverter;
            return base.GetConverterForColumn(col);
        }

        public IKlassifizierteAnalyseImplementation AnalysisImplementation => RasteranalyseImplementation;

        internal Rasterizer.RasterLocation GetCell(IDataSource dt, int row)
        {
            Rasterizer rasterReference = RasteranalyseImplementation.Rasterizer;
            // The record's position comes from the geocoder. It is projected with the map's
            // settings, or null settings when there is no map, and looked up in the
            // implementation's Rasterizer.
            IGeoCoordinate geoItem = Geocoder.GetPosition(dt, dt[row]);
            var refPos = geoItem.ToPoint(Map?.ProjectionSettings);
            Rasterizer.RasterLocation cell = rasterReference.FindCell(refPos);
            return cell;
        }
    }
}

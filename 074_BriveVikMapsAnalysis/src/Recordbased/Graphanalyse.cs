/*
 * Draws one line per record of the selected table, from the position of the inherited Geocoder to
 * the position of a second geocoder, Geocoder2, for the same record. Drawing settings and
 * classifications live in the GraphanalyseImplementation instance ga_impl. Its events are turned
 * into change notifications, a rebuild of the layer's virtual children and a redraw. Distance
 * columns of three kinds are created in the geo-referencable table and then mirrored into the
 * result table under the same internal names. Routing worker events feed a held error text that
 * InternalGetErrors reports until it is replaced or cleared.
 */
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Data.ResultTables.Columns;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Maps.Analysis.Bindings;
using BriveVik.Maps.Analysis.Recordbased.Editors;
using BriveVik.Classify;
using BriveVik.Common.Controls;
using BriveVik.Common.Graphics;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.EventHandlers;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Analysis.Common.Services;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using BriveVik.Data.Common;
using BriveVik.Common.Xml;
using BriveVik.Maps.Analysis.Common.Internal.Routing;
using BriveVik.GeocoderService.Models.Routing;
using BriveVik.Drawing;
using BriveVik.Common.ComponentModel;
using BriveVik.Maps.Services.Geocoding;
using BriveVik.Services.Web;
using BriveVik.WindowlessComponents;
using AsynchronInvalidationArgs = BriveVik.Maps.Analysis.Common.AsynchronInvalidationArgs;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Analysis.Recordbased
{
    /// <summary>
    /// Ein Linienvektor wird zwischen zwei koordinaten pro Tabellenzeile gezeichnet.
    /// In Kombination mit der Klassifizierung kann aber auch ganz einfach ein Punkt pro Zeile dargestellt werden.
    /// (Dann müssen nur die Spalten (FROM-KOORDINATEN und ZUIELKOORDINATEN für die From- bzw. To-Beschriftungen
    /// von Hand mit der EGAL-Klassifizierung gesetzt werden.
    /// </summary>
    [HideChildNodes]
    public class Graphanalyse
        : RecordbasedAnalysis, IRelationalRecordbasedAnalysis, IIconProvider, IGraphAnalysis, IKlassifizierteAnalyseImplementationProvider
        , IGraphanalyseRoutingSupport
    {
        /// <summary>
        /// Text of the latest routing worker error, built in Impl_ErrorOccured; InternalGetErrors
        /// reports it as an Error item while it is non-null.
        /// </summary>
        private string _currentError;
        /// <summary>
        /// True when the held error came from an OperationCanceledException; only errors of this
        /// kind can be cleared by CheckExistingCancellationError.
        /// </summary>
        private bool _isCancellationError;

        /// <summary>
        /// A static constructor runs once before the type is first used, so the registration
        /// happens a single time for all instances.
        /// </summary>
        static Graphanalyse()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(Graphanalyse));
        }

        /// <summary>
        /// Second geocoder, which gives the end point of each line; the Geocoder2 setter also keeps
        /// it in Items, where ReadXml looks for it at index 1.
        /// </summary>
        protected IGeocoderComponent m_geocoder2;
        /// <summary>
        /// Initialised at declaration so that the constructor can subscribe to its events right
        /// away.
        /// </summary>
        protected GraphanalyseImplementation ga_impl = new GraphanalyseImplementation();

        public Graphanalyse()
        {
            // Adds three null name slots, so that indices 0 to 2, used by GetData and by the XML
            // methods, exist from the start.
            DataColumnNames.AddRange(new string[3]);

            // Each subscription and assignment made here is undone in Dispose. Together they turn
            // changes in the implementation into change notifications, layer rebuilds and redraws
            // of this analysis. InternalGetService answers IGraphanalyseRoutingSupport with this
            // object.
            ga_impl.KlassifizierungChanged += SomeKlassifizierung_Changed;
            ga_impl.PropertyChanged += Implementaion_PropertyChanged;
            ga_impl.SetServiceProvider(this);
            ga_impl.Properties.PropertyChanged += Implementaion_Properties_PropertyChanged;
            ga_impl.PendingKlassifizierungAccessChecker = new BriveVik.Maps.Analysis.Layers.PendingUpdateSyncSupport.PendingKlassifizierungAccessChecker(this);
            ga_impl.AsynchronInvalidationRequired += Implementaion_AsynchronInvalidationRequired;
            ga_impl.RoutingWorkerCreated += Implementaion_RoutingWorkerCreated;

            // Caption starts as the resource text returned by the TypeDescription override below.
            Caption = TypeDescription;

            // The watcher tracks Geocoder2; the setter tells it about changes through
            // InformInnerPropertyChanged.
            ReadyStateWatcher.AddProperty(this, nameof(Geocoder2));
        }

        /// <summary>
        /// Detaches every handler attached in the constructor and clears the service provider and
        /// access checker before base.Dispose, so the implementation no longer refers back to this
        /// analysis.
        /// </summary>
        public override void Dispose()
        {
            ga_impl.KlassifizierungChanged -= SomeKlassifizierung_Changed;

            ga_impl.PropertyChanged -= Implementaion_PropertyChanged;
            ga_impl.Properties.PropertyChanged -= Implementaion_Properties_PropertyChanged;
            ga_impl.SetServiceProvider(null);
            ga_impl.PendingKlassifizierungAccessChecker = null;
            ga_impl.AsynchronInvalidationRequired -= Implementaion_AsynchronInvalidationRequired;
            ga_impl.RoutingWorkerCreated -= Implementaion_RoutingWorkerCreated;

            base.Dispose();
        }

        /// <summary>
        /// Reports the change as both Appearance and Geometry, then rebuilds the layer's spokes and
        /// redraws it; the same sequence is used for implementation property changes.
        /// </summary>
        protected void SomeKlassifizierung_Changed(Klassifizierung sender)
        {
            RaiseChanged(AnalysisChangeType.KlassifizierungChanged, ChangeCategory.Appearance | ChangeCategory.Geometry);
            UpdateLayerSpokes();
            InvalidateLayer();
        }

        private void Implementaion_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaiseChanged(AnalysisChangeType.DetailsChanged, ChangeCategory.Appearance | ChangeCategory.Geometry);
            UpdateLayerSpokes();
            InvalidateLayer();
        }

        /// <summary>
        /// Spokes are rebuilt before the base class handles the final table change.
        /// </summary>
        protected override void OnFinalTableChanged()
        {
            UpdateLayerSpokes();
            base.OnFinalTableChanged();
        }

        /// <summary>
        /// Unlike UpdateLayerSpokes, this passes false to UpdateVirtualChilds. Layers of any other
        /// type than GraphAnalysisLayer are left alone.
        /// </summary>
        protected override void OnUpdateLayerAfterTableChanged(WindowlessComponent layer)
        {
            base.OnUpdateLayerAfterTableChanged(layer);
            var graphAnalysisLayer = layer as GraphAnalysisLayer;

            if (graphAnalysisLayer != null)
            {
                graphAnalysisLayer.UpdateVirtualChilds(false);
                graphAnalysisLayer.InvalidateSizeSort();
            }
        }

        /// <summary>
        /// Handles changes of the display properties. A switch of LineDisplayMode changes which
        /// distance columns are visible, and a switch to Line can clear a held cancellation error,
        /// so both are checked before the layer is refreshed.
        /// </summary>
        private void Implementaion_Properties_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaiseChanged(AnalysisChangeType.DetailsChanged, ChangeCategory.Appearance | ChangeCategory.Geometry);

            if(e.PropertyName == "LineDisplayMode")
            {
                AutoEnableDistanzCols();
            }

            CheckExistingCancellationError();

            UpdateLayerSpokes();
            InvalidateLayer();
        }

        /// <summary>
        /// An asynchronous invalidation only needs a redraw, so it reports DataChanged with
        /// ThemeDraw and no Geometry change.
        /// </summary>
        void Implementaion_AsynchronInvalidationRequired(object settings, AsynchronInvalidationArgs e)
        {
            InvalidateLayer();
            RaiseChanged(AnalysisChangeType.DataChanged, ChangeCategory.ThemeDraw);
        }

        /// <summary>
        /// Works on m_Symbollayer; nothing happens while there is no layer or the layer is not a
        /// GraphAnalysisLayer.
        /// </summary>
        void UpdateLayerSpokes()
        {
            var graphAnalysisLayer = m_Symbollayer as GraphAnalysisLayer;

            if (graphAnalysisLayer != null)
            {
                graphAnalysisLayer.UpdateVirtualChilds(true);
                graphAnalysisLayer.InvalidateSizeSort();
            }
        }

        protected override void OnEditingModeFinished()
        {
            base.OnEditingModeFinished();
            UpdateLayerSpokes();
        }

        /// <summary>
        /// Only IGraphanalyseRoutingSupport is answered here, with this object; every other type is
        /// passed to the base class.
        /// </summary>
        protected override object InternalGetService(Type serviceType)
        {
            if (serviceType == typeof(IGraphanalyseRoutingSupport))
            {
                return this;
            }

            return base.InternalGetService(serviceType);
        }

        /// <summary>
        /// The iterator runs lazily, so _currentError is read when the caller enumerates it. The
        /// order is: the routing error, then the base errors, then the Geocoder2 errors, which are
        /// only added when ready is true.
        /// </summary>
        protected override IEnumerable<ErrorStateItem> InternalGetErrors(bool ready)
        {
            if (_currentError != null)
            {
                yield return new ErrorStateItem(this, ErrorSeverity.Error, Caption, _currentError);
            }

            foreach (ErrorStateItem err in base.InternalGetErrors(ready))
                yield return err;

            if (ready)
            {
                foreach (ErrorStateItem err in InternalGetGeocoderErrors(Geocoder2))
                    yield return err;
            }
        }

        [LtNestedObject]
        public GraphanalyseImplementation GraphanalyseImplementation
        {
            get { return ga_impl; }
        }

        //Hier werden in der Datentabelle die Texte und Zahlen für die Artnummer angegeben
        protected override void UpdateDynamicKlassifizierungen()
        {
            // Classification i gets the number i + 1, so numbering starts at 1: with two
            // classifications, they get 1 and 2.
            IKlassifizierteAnalyseImplementation imp = ga_impl;
            for (int i = 0; i < imp.Count; ++i)
            {
                UpdateDynamicKlassifizierung(imp.GetKlassifizierung(i), i + 1);
            }
        }

        protected override AnalysisEditor InternalGetEditor()
        {
            GraphanalyseEditor e = new GraphanalyseEditor(this);
            return e;
        }

        // XmlSerialize-Deserialize
        public override void ReadXml(System.Xml.XmlReader reader)
        {
            #region ReadXml

            // Name attributes are read only for the slots that already exist; an attribute that is
            // missing keeps the current name.
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

            // Datapoints
            Int32 iColCount, i;
            iColCount = helper.GetAttribute("DataColumnsCount", DataColumnNames.Count);
            for (i = 0; i < DataColumnNames.Count; ++i)
                DataColumnNames[i] = helper.GetAttribute(string.Concat("DataColumnNames", i.ToString()), DataColumnNames[i]);

            // The GraphanalyseImplementation element is handed to the existing ga_impl, and all
            // other elements go to base.ReadXml.
            helper.AddCustomHandler("GraphanalyseImplementation", ga_impl.ReadXml);
            helper.ReadElements(base.ReadXml);

            // After the base elements are read, the second geocoder is taken from Items[1]. The
            // setter ignores it when it is null or not an IGeocoderComponent.
            if (Items.Count > 1)
                Geocoder2 = Items[1] as IGeocoderComponent;

            // The current value serves as the default when no DistanzColumn element exists. An old
            // caption is renamed, and InitGeocodableTable later reuses this column for the
            // Luftlinie slot.
            InitialGraphanalyseDistanzColumn = (GraphanalyseDistanzColumn)helper.Read("DistanzColumn", InitialGraphanalyseDistanzColumn);
            RenameOldStyleName(InitialGraphanalyseDistanzColumn);
            #endregion
        }

        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            #region WriteXml

            // The count and the names are written as attributes first, because XmlWriter only
            // accepts attributes before the element's content.
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            helper.WriteAttributeString("DataColumnsCount", DataColumnNames.Count);
            for (Int32 i = 0; i < DataColumnNames.Count; ++i)
                helper.WriteAttributeString(string.Concat("DataColumnNames", i.ToString()), DataColumnNames[i]);

            helper.WriteBaseClass(base.WriteXml);
            // ReadXml feeds this element into the existing ga_impl rather than creating an object
            // from it, so no type attribute is written.
            var writeOptions = new LTXmlWriterHelper.WriteOptions() { OmitTypeAttribute = true };
            helper.Write("GraphanalyseImplementation", ga_impl, writeOptions);

            // Only the first distance column found is saved; with no table or no such column the
            // element is omitted, and ReadXml then keeps its default.
            if (CurrentGraphanalyseDistanzColumn != null)
            {
                helper.Write("DistanzColumn", CurrentGraphanalyseDistanzColumn, null);
            }
            #endregion
        }

        /// <summary>
        /// The finally block ensures that End is called even if GetIcon throws, so each Begin is
        /// paired with an End.
        /// </summary>
        public IImage GetIcon(IconProviderArgs args)
        {
            BeginIgnoreKlassifizierungUpToDate();
            try
            {
                return ga_impl.GetIcon(args);
            }
            finally
            {
                EndIgnoreKlassifizierungUpToDate();
            }
        }

        public override string TypeDescription
        {
            get { return RecordbasedAnalysis_Resources.Beziehungen; }
        }

        protected override string GetXamlImageContent()
        {
            return Analysenicons_Resources.BeziehungenXaml;
        }

        /// <summary>
        /// Setting the same value or null does nothing, so the geocoder cannot be cleared through
        /// this setter. Otherwise the old geocoder leaves Items and the new one is added unless it
        /// is already there. A MapObjectGeocoder gets a shift distance of 0, as the first geocoder
        /// does in OnGeocoderChanged.
        /// </summary>
        public IGeocoderComponent Geocoder2
        {
            get { return m_geocoder2; }
            set
            {
                if (m_geocoder2 == value || value == null)
                    return;

                if (m_geocoder2 != null)
                    this.Items.Remove(m_geocoder2);

                m_geocoder2 = value;

                if (m_geocoder2 != null && !this.Items.Contains(m_geocoder2))
                    this.Items.Add(m_geocoder2);

                var mapObjGeocoder2 = m_geocoder2 as MapObjectGeocoder;
                if (mapObjGeocoder2 != null)
                    mapObjGeocoder2.ShiftDistance = 0;

                ReadyStateWatcher.InformInnerPropertyChanged();
                RaiseChanged(AnalysisChangeType.GeographicTargetChanged, ChangeCategory.Geometry);
            }
        }

        /// <summary>
        /// Keeps the first geocoder's shift distance at 0 whenever it changes, matching the
        /// Geocoder2 setter.
        /// </summary>
        protected override void OnGeocoderChanged()
        {
            base.OnGeocoderChanged();

            var mapObjGeocoder1 = this.Geocoder as MapObjectGeocoder;
            if (mapObjGeocoder1 != null)
                mapObjGeocoder1.ShiftDistance = 0;
        }

        protected override void OnMapProjectionChanged(BriveVik.Projection.SpatialReference newParams)
        {
            // Die beiden Geocoder regeln ihre Änderungen selber
            base.OnMapProjectionChanged(newParams);
        }

        /// <summary>
        /// Without a second geocoder only the base list is returned. Otherwise a descriptor for the
        /// Geocoder2 property is added, followed by the geocoder's own descriptors.
        /// </summary>
        public override List<BindingDescriptor> GetBindingDesriptors()
        {
            List<BindingDescriptor> result = base.GetBindingDesriptors();

            // Evaluations-Koordinate des 2. Punktes
            if (m_geocoder2 == null)
                return result;

            result.Add(new AnalysisGeocoderBindingDescriptor(this, nameof(Geocoder2), m_geocoder2));

            result.AddRange(m_geocoder2.GetBindingDesriptors());

            return result;
        }

        /// <summary>
        /// Legt die Distanz-Spalten an.
        /// </summary>
        protected override void InitGeocodableTable()
        {
            // A distance column is added only for types that are still missing, so repeated calls
            // create no duplicates. For example, if the table already has a Luftlinie column, only
            // the Entfernung and Fahrzeit columns are added.
            base.InitGeocodableTable();

            foreach (var spokeInfo in GetDistanzColumnTypes())
            {
                if (!ContainsDistanz(this.GeoReferencableSelectedTable, spokeInfo))
                {
                    GraphanalyseDistanzColumn c = null;
                    var defName = GetDistanzColumnName(spokeInfo);
                    // A column restored from XML is reused only for the Luftlinie slot, and its
                    // name must match the default name; any other type gets a fresh column.
                    if (this.InitialGraphanalyseDistanzColumn != null && spokeInfo == GraphanalyseImplementation.SpokeInfoTypes.Luftlinie)
                    {
                        TraceHelper.Assert(this.InitialGraphanalyseDistanzColumn.Name == defName);
                        c = this.InitialGraphanalyseDistanzColumn;
                    }
                    else
                    {
                        c = new GraphanalyseDistanzColumn();
                        c.Type = spokeInfo;
                        c.Name = defName;
                    }
                    // Set for reused and new columns alike.
                    c.Analyse = this;
                    this.GeoReferencableSelectedTable.Columns.Add(c);

                    // The Luftlinie column is remembered so that it can be reused when the table
                    // is initialised again.
                    if (spokeInfo == GraphanalyseImplementation.SpokeInfoTypes.Luftlinie)
                    {
                        InitialGraphanalyseDistanzColumn = c;
                    }
                }
            }

        }

        // Diese drei Funktionen definieren die Verknüpfung mit der Datentabelle
        // über die gezeichnet werden soll
        #region AnalysisGraphObject Functions for Paint

        public int LinesCount
        {
            // One line per row of the selected table; the count is 0 while there is no DataSource.
            get
            {
                if (DataSource != null)
                    return GeoReferencableSelectedTable.Count;
                return 0;
            }
        }

        // nur ein Satz mit Anfang-Ende ist erforderlich !
        public bool GetLine(Int32 nID, out IGeoCoordinate cStart, out IGeoCoordinate cEnde)
        {
            // Both outputs start as the error coordinate, so an early return leaves them invalid.
            // Otherwise the start comes from Geocoder and the end from Geocoder2 for the same
            // record, and the method returns true only when both coordinates are valid.
            cStart = ErrorCoordinate.Instance;
            cEnde = ErrorCoordinate.Instance;
            if (nID >= LinesCount)
                return false;

            var projectionSettings = this.Map?.ProjectionSettings;

            object lineRecord = GeoReferencableSelectedTable[nID];
            cStart = Geocoder.GetPosition(GeoReferencableSelectedTable, lineRecord);
            cEnde = Geocoder2.GetPosition(GeoReferencableSelectedTable, lineRecord);

            return (cStart.IsValid() && cEnde.IsValid());
        }

        public virtual bool GetData(Int32 nID, out object data1, out object data2, out object data3)
        {
            object container = null;
            data1 = data2 = data3 = container;

            // nID == LinesCount fails this check, as in GetLine.
            if (nID < 0 || nID >= LinesCount)
                return false;

            // In univariate mode all three values come from the column named in slot 0. For
            // example, if that slot names a column "A", then data1, data2 and data3 all hold row
            // nID's value in "A".
            int[] columns = new[] { 0, 1, 2 };
            if (GraphanalyseImplementation.Univariat)
                columns = new int[3]; // 0,0,0

            data1 = GetCell(nID, DataColumnNames[columns[0]]);
            data2 = GetCell(nID, DataColumnNames[columns[1]]);
            data3 = GetCell(nID, DataColumnNames[columns[2]]);
            return true;
        }

        public string GetLabel(Int32 nID)
        {
            return GetObjectLabel(nID);
        }

        /// <summary>
        /// The base sizes are scaled first, then the implementation's.
        /// </summary>
        public override void ScaleSizes(double faktor)
        {
            base.ScaleSizes(faktor);
            GraphanalyseImplementation.ScaleSizes(faktor);
        }

        public override RectangleF DrawObject(PointAnalysisPaintArgs papa)
        {
            string msg = "The method or operation is not implemented.";
            throw new Exception(msg);
        }

        /// <summary>
        /// Both UpdateLayerSpokes and OnUpdateLayerAfterTableChanged cast the layer to this type.
        /// </summary>
        protected override Type LayerType
        {
            get { return typeof(GraphAnalysisLayer); }
        }
        #endregion AnalysisGraphObject Functions for Paint

        #region IKlassifizierteAnalyseImplementationProvider Members


        IKlassifizierteAnalyseImplementation IKlassifizierteAnalyseImplementationProvider.AnalysisImplementation
        {
            get { return GraphanalyseImplementation; }
        }


        #endregion

        /// <summary>
        /// Returns the first distance column of any type, or null when there is no table or no
        /// distance column.
        /// </summary>
        private GraphanalyseDistanzColumn CurrentGraphanalyseDistanzColumn
        {
            get
            {
                var ds = this.GeoReferencableSelectedTable;
                if (ds == null)
                    return null;

                return ds.Columns.OfType<GraphanalyseDistanzColumn>().FirstOrDefault();
            }
        }


        /// <summary>
        /// Set by ReadXml from the saved DistanzColumn element and by InitGeocodableTable to the
        /// Luftlinie column it adds.
        /// </summary>
        private GraphanalyseDistanzColumn InitialGraphanalyseDistanzColumn { get; set; }

        /// <summary>
        /// Only the column Type is compared, not the name.
        /// </summary>
        private bool ContainsDistanz(IDataSource ds, GraphanalyseImplementation.SpokeInfoTypes spokeInfo)
        {
            return !ds.Columns.OfType<GraphanalyseDistanzColumn>().Where(_c => _c.Type == spokeInfo).IsEmpty();
        }

        /// <summary>
        /// Luftlinie and Entfernung columns are always visible, and Fahrzeit only in Route mode.
        /// For example, in Line mode the Fahrzeit column is hidden. Without Properties, the default
        /// enum value is used for the mode.
        /// </summary>
        private bool MakeColumnVisible(GraphanalyseImplementation.SpokeInfoTypes colType)
        {
            LineDisplayModes displayMode = GraphanalyseImplementation?.Properties?.LineDisplayMode ?? default(LineDisplayModes);
            bool result = colType == GraphanalyseImplementation.SpokeInfoTypes.Luftlinie || colType == GraphanalyseImplementation.SpokeInfoTypes.Entfernung || displayMode == LineDisplayModes.Route;
            return result;
        }

        /// <summary>
        /// Replaces the older caption resource with the Luftlinie caption; a null column is ignored
        /// through the ?. operator.
        /// </summary>
        private static void RenameOldStyleName(Column c)
        {
            if (c?.Caption == RecordbasedAnalysis_Resources.EntfernungInKm)
            {
                c.Caption = RecordbasedAnalysis_Resources.Entfernung_Luftlinie;
            }
        }

        /// <summary>
        /// Does nothing until the result table exists. Columns are found by their internal names,
        /// and any that are missing are skipped.
        /// </summary>
        private void AutoEnableDistanzCols()
        {
            if (!IsResultTableCreated())
            {
                return;
            }

            LineDisplayModes displayMode = GraphanalyseImplementation?.Properties?.LineDisplayMode ?? default(LineDisplayModes);
            foreach (var colType in GetDistanzColumnTypes())
            {
                String colName = GetDistanzColumnName(colType);
                Column resultTableCol = GetResultTable()?.Columns[colName];
                if (resultTableCol != null)
                {
                    resultTableCol.Visible = MakeColumnVisible(colType);
                }
            }
        }

        /// <summary>
        /// These internal names link each geo-referencable column to its result table copy.
        /// Luftlinie and any other value share the default name.
        /// </summary>
        public static String GetDistanzColumnName(GraphanalyseImplementation.SpokeInfoTypes spokeInfo)
        {
            switch (spokeInfo)
            {
                case GraphanalyseImplementation.SpokeInfoTypes.Entfernung:
                    return "__EntfStr_Col_Name_";
                case GraphanalyseImplementation.SpokeInfoTypes.Fahrzeit:
                    return "__FztStr_Col_Name_";
                default:
                    return "__Entf_Col_Name_";
            }
        }

        /// <summary>
        /// Order matters: Luftlinie, then Entfernung, then Fahrzeit.
        /// CurrentGraphanalyseDistanzColumn takes the first GraphanalyseDistanzColumn it finds, and
        /// InitialGraphanalyseDistanzColumn is only taken over for the Luftlinie type, so
        /// reordering changes which column is saved and restored.
        /// </summary>
        private static IEnumerable<GraphanalyseImplementation.SpokeInfoTypes> GetDistanzColumnTypes()
        {
            // Die Reihenfolge ist entscheidend, siehe auch CurrentGraphanalyseDistanzColumn und InitialGraphanalyseDistanzColumn
            yield return GraphanalyseImplementation.SpokeInfoTypes.Luftlinie;
            yield return GraphanalyseImplementation.SpokeInfoTypes.Entfernung;
            yield return GraphanalyseImplementation.SpokeInfoTypes.Fahrzeit;
        }

        protected override void InternalAddResultColumns(RecordbasedResultTableColumnsHelper rtch, DataSourceBase resultTable)
        {
            base.InternalAddResultColumns(rtch, resultTable);
            // The second geocoder's columns get the suffix "_2" so that they do not collide with
            // the first geocoder's columns.
            rtch.AddGeocoderToResultTable(Geocoder2, resultTable, "_2");

            foreach (var colType in GetDistanzColumnTypes())
            {
                String colName = GetDistanzColumnName(colType);
                Column distCol = null;
                // A missing column is built on top of the geo-referencable column of the same
                // name, which relies on InitGeocodableTable having created it, and copies that
                // column's type, converter and editor. An existing column only gets its old
                // caption renamed.
                if (!resultTable.Columns.Contains(colName))
                {
                    var geoRefCol = GeoReferencableSelectedTable.Columns[colName];
                    distCol = new Column(geoRefCol);
                    distCol.HasSettings = true;
                    distCol.HasIdentity = true;
                    distCol.Name = colName;
                    distCol.Caption = distCol.InnerMostColumnCaption;
                    distCol.DataType = geoRefCol.DataType;
                    distCol.TypeConverter = geoRefCol.TypeConverter;
                    distCol.TypeEditor = geoRefCol.TypeEditor;
                    distCol.Visible = false;
                    resultTable.Columns.Add(distCol);
                }
                else
                {
                    distCol = resultTable.Columns[colName];
                    RenameOldStyleName(distCol);
                }

                distCol.Visible = MakeColumnVisible(colType);

                // Every distance column, new or existing, is registered as used.
                rtch.UsedColumns.Add(distCol);
            }
        }

        /// <summary>
        /// Read both by the routing support interface and at each run start, where it sets the
        /// worker's Enabled flag.
        /// </summary>
        protected virtual bool EnableUseRoutes()
        {
            return true;
        }

        bool IGraphanalyseRoutingSupport.EnableRoutingSupport()
        {
            return EnableUseRoutes();
        }


        /// <summary>
        /// The one worker whose events are handled at present; a newly created worker replaces it.
        /// </summary>
        private BasicWorker<RouteRequest> _attachedRoutingWorker;

        /// <summary>
        /// Handlers are removed from the previous worker and its error is dropped before the new
        /// worker is attached. When there was no previous worker, a held error stays until
        /// CheckExistingCancellationError clears it.
        /// </summary>
        private void Implementaion_RoutingWorkerCreated(object settings, WorkerCreatedArgs<RouteRequest> e)
        {
            if (_attachedRoutingWorker != null)
            {
                _attachedRoutingWorker.ProgressChanged -= Impl_IsolineProviderWorkerProgressChanged;
                _attachedRoutingWorker.RunStarted -= Impl_RunStarted;
                _attachedRoutingWorker.ErrorOccured -= Impl_ErrorOccured;
                _attachedRoutingWorker.ResultsAvailable -= Impl_ResultsAvailable;

                ResetCurrentImplementationError();
            }

            _attachedRoutingWorker = e.WorkerInstance;
            _attachedRoutingWorker.ProgressChanged += Impl_IsolineProviderWorkerProgressChanged;
            _attachedRoutingWorker.RunStarted += Impl_RunStarted;
            _attachedRoutingWorker.ErrorOccured += Impl_ErrorOccured;
            _attachedRoutingWorker.ResultsAvailable += Impl_ResultsAvailable;

            CheckExistingCancellationError();
        }


        /// <summary>
        /// The enabled state is read again at each run start, so an override of EnableUseRoutes
        /// takes effect on the next run.
        /// </summary>
        private void Impl_RunStarted(object sender, EventArgs e)
        {
            if (_attachedRoutingWorker != null)
                _attachedRoutingWorker.Enabled = EnableUseRoutes();
        }

        protected virtual void OnNewResultsAvailable()
        {
        }

        /// <summary>
        /// Subclasses are told only about non-empty batches, and nothing is reported after
        /// disposal.
        /// </summary>
        private void Impl_ResultsAvailable(Object sender, WorkerResultsAvailableArgs<RouteRequest> e)
        {
            if (e.AvailableItems.Count > 0 && !IsDisposed)
            {
                OnNewResultsAvailable();
            }
        }


        /// <summary>
        /// Progress is forwarded only when an IProgressReporterEx service can be found; otherwise
        /// it is dropped.
        /// </summary>
        protected virtual void RaiseProgressChanged(ProgressEventArgs args, bool isBackgroundProgress)
        {
            IProgressReporterEx pRep = GetService(typeof(IProgressReporterEx)) as IProgressReporterEx;
            if (pRep != null)
                pRep.RaiseProgressChanged(args);

        }

        public void Impl_IsolineProviderWorkerProgressChanged(object sender, ProgressEventArgs args)
        {
            RaiseProgressChanged(args, isBackgroundProgress: true);
        }

        /// <summary>
        /// Clears both the message and the cancellation flag, so InternalGetErrors reports nothing
        /// for routing afterwards.
        /// </summary>
        private void ResetCurrentImplementationError()
        {
            _currentError = null;
            _isCancellationError = false;
        }

        /// <summary>
        /// A held cancellation error is cleared while the attached worker is not cancelled or plain lines are shown.
        /// This is checked again after property changes and when a new worker is attached.
        /// </summary>
        private void CheckExistingCancellationError()
        {
            if (_isCancellationError && !string.IsNullOrEmpty(_currentError))
            {
                // With no attached worker, Cancelled == false is not met, because the
                // null-conditional gives null; the error is then cleared only in Line mode.
                if (_attachedRoutingWorker?.Cancelled == false
                    || GraphanalyseImplementation?.Properties?.LineDisplayMode == LineDisplayModes.Line)
                {
                    ResetCurrentImplementationError();
                }
            }
        }

        /// <summary>
        /// For an HTTP response error, the text from the response body is used; for any other
        /// exception, the default message is used, which may be null.
        /// </summary>
        protected virtual string GetDetailRoutingErrorMessage(Exception ex, string defaultMessage)
        {
            if (ex is HttpClientResponseException httpEx)
                return httpEx.GetWithErrorInBody();

            return defaultMessage;
        }

        /// <summary>
        /// Each error replaces the previous one; an event without an exception clears the text and
        /// leaves the cancellation flag unchanged. If no detail message can be built, no error text
        /// is kept. For example, an OperationCanceledException with detail "x" gives the resource
        /// text followed by " (x)" and sets the cancellation flag. The error is then marked as
        /// held.
        /// </summary>
        private void Impl_ErrorOccured(Object sender, ErrorEventArgs e)
        {
            _currentError = null;

            if (e.Exception != null)
            {
                var worker = sender as BasicWorker<RouteRequest>;
                var defaultMessage = worker?.GetDetailErrorMessage(e);
                var detailMessage = GetDetailRoutingErrorMessage(e.Exception, defaultMessage);
                if (detailMessage != null)
                    _currentError = $"{RecordbasedAnalysis_Resources.Err_Isoline_Worker} ({detailMessage})";

                _isCancellationError = e.Exception is OperationCanceledException;
                e.ErrorProcessing = ErrorProcessingOptions.Held;
            }
        }



    }
}

/*
 * Map analysis of relations between pairs of regions, drawn as lines, each carrying up to three
 * data values. InitAggTable chains the tables together. The selection of base columns feeds
 * Hashing2In1Table, which puts a pair key made of both region values in front. The aggregation
 * groups by that key. LayerBoundFilteredTable over the aggregated result keeps only pairs whose
 * regions exist on the layer and is exposed as GeoSelectedTable. The line interface reads start
 * and end coordinates and data by pair key from the aggregated table. Classification and display
 * settings live in GraphanalyseImplementation, whose events become analysis change events.
 */
using System;
using System.Collections.Generic;
using BriveVik.Common;
using BriveVik.Common.Xml;
using System.Drawing;
using BriveVik.Common.Graphics;
using BriveVik.Data;
using System.IO;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.Mapbased.GraphanalyseImpl;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Mapbased.Editors;
using BriveVik.Common.Logging;
using BriveVik.WindowlessComponents;
using BriveVik.Maps.Providers;
using BriveVik.Data.Aggregation;
using BriveVik.Classify;
using System.Xml.Serialization;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.ComponentModel;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Analysis.Data;
using BriveVik.Maps.Analysis.Common.Data;
using BriveVik.Data.AbstractTables;
using BriveVik.Data.Common;
using IImage = BriveVik.Drawing.IImage;
using BriveVik.Drawing.Winforms;
using GroupByMode = BriveVik.Data.Common.Specialized.GroupByMode;

namespace BriveVik.Maps.Analysis.Mapbased
{
	[HideChildNodes]
	[RelationalAnalysis]
	public class Graphanalyse : MapBasedAnalysis, IIconProvider, IKlassifizierteAnalyseImplementationProvider, IGraphAnalysis, IRelationalMapbasedAnalysis
	{
		/// <summary>
		/// Column positions shared by the pair table and the aggregated table: 0 is the pair key, 1
		/// and 2 the two region columns, 3 to 5 the three data columns read by GetData.
		/// </summary>
		private const int COL_HASH = 0;
		private const int COL_VON = 1;
		private const int COL_NACH = 2;
		private const int COL_DATA_FARBE = 3;
		private const int COL_DATA_SIZE = 4;
		private const int COL_DATA_STRICH = 5;

		/// <summary>
		/// Name of the second region column, paired with GroupByColumnName to form the key and
		/// aggregated at COL_NACH.
		/// </summary>
		private string m_groupByColumn2;


		static Graphanalyse()
		{
			BriveVik.Common.PropertyGrid.LtPropertySpecTypeDescriptionProvider.Register(typeof(Graphanalyse));
		}

		public Graphanalyse()
		{
			// Three data slots and six aggregation modes, one mode per aggregated column; the
			// modes for positions 0 to 2 start as First.
			this.DataColumnNames.AddRange(new string[3]);
			this.AgrregationModes.AddRange(new AggregationMode[6]);
			this.AgrregationModes[0] = AggregationMode.First;
			this.AgrregationModes[1] = AggregationMode.First;
			this.AgrregationModes[2] = AggregationMode.First;

			// ReadXml replaces ga_impl, so it moves these two subscriptions to the loaded
			// instance.
			ga_impl.KlassifizierungChanged += new KlassifizierungEventHandler(SomeKlassifizierung_Changed);
			ga_impl.Properties.PropertyChanged += Implementaion_Properties_PropertyChanged;

			this.Caption = TypeDescription;

		}

		protected BriveVik.Maps.Analysis.Common.GraphanalyseImplementation ga_impl = new GraphanalyseImplementation();
		private Hashing2In1Table m_hashing2In1Table = new Hashing2In1Table();
		/// <summary>Die Paarschlüssel-Tabelle als Datenquelle der Aggregation.</summary>
		private DataSource m_hashingDataSource = new DataSource();
		private LayerBoundFilteredTable m_layerBoundFilteredTable = new LayerBoundFilteredTable();
		/// <summary>Auswahl der Basistabelle: Gebiet von, Gebiet nach, dann die Datenspalten.</summary>
		private SelectedTable m_selTab = new SelectedTable();
		/// <summary>Die nach dem Layer gefilterte Tabelle als Datenquelle.</summary>
		private DataSource m_geoSelectedTable = new DataSource();

		public override IDataSource GeoSelectedTable
		{
			get
			{
				return m_geoSelectedTable;
			}
		}

		public BriveVik.Maps.Analysis.Mapbased.GraphanalyseImpl.Hashing2In1Table Hashing2In1Table
		{
			get
			{
				return m_hashing2In1Table;
			}
		}

		protected override void InitAggTable()
		{
			base.InitAggTable();

			// Builds the chain selection, pair table, data source, aggregation, layer-bound
			// filter, GeoSelectedTable; each stage reads the previous one.
			m_hashing2In1Table.Table = m_selTab;
			m_hashingDataSource.SetDataSource(m_hashing2In1Table);

			this.m_aggTable.SetDataSource(this.m_hashingDataSource);

			m_layerBoundFilteredTable.BaseTable = new DataSourceBasedIDataTable(m_aggTable);
			m_geoSelectedTable.SetDataSource(m_layerBoundFilteredTable);
			// Layer and inspection options are copied once here. OnLayerChanged and the
			// DataInspectionOps setter keep them in sync afterwards.
			m_layerBoundFilteredTable.Layer = this.Layer;
			m_layerBoundFilteredTable.DataInspectionOptions = this.DataInspectionOps;

			m_hashing2In1Table.Changed += new AbstractDataTableChangedEventHandler(m_hashing2In1Table_Changed);

			// The pair table has three or more columns only once a base table is set, its key
			// followed by the selected columns. Its columns 1 and 2, the two region columns, are
			// matched against the layer; the aggregated table gives them the same names.
			if (m_hashing2In1Table.Columns.Count >= 3)
			{
				m_layerBoundFilteredTable.ColumnsToMatch.Add(m_hashing2In1Table.Columns[COL_VON].ColumnName);
				m_layerBoundFilteredTable.ColumnsToMatch.Add(m_hashing2In1Table.Columns[COL_NACH].ColumnName);
			}
		}

		void m_hashing2In1Table_Changed(object sender, AbstractDataTableChangedEventArgs args)
		{
			if (m_hashing2In1Table.Columns.Count >= 3)
			{
				// Clearing first keeps the list at exactly the two region names. Each clear and
				// add also marks the filter's mapping stale.
				m_layerBoundFilteredTable.ColumnsToMatch.Clear();
				m_layerBoundFilteredTable.ColumnsToMatch.Add(m_hashing2In1Table.Columns[COL_VON].ColumnName);
				m_layerBoundFilteredTable.ColumnsToMatch.Add(m_hashing2In1Table.Columns[COL_NACH].ColumnName);
			}
		}


		protected virtual void InitSelectedTable()
		{
			// Die Auswahl liest aus der Basistabelle die Gruppierungsspalte und die Datenspalten.
			IDataSource baseTable = BaseTable;
			// Resulting selection order is the group column, the second region column inserted at
			// index 1, then the data columns. Example: group "P", second "Q", data ["A", "B", "C"]
			// gives ["P", "Q", "A", "B", "C"].
			m_selTab.Table = baseTable == null ? null : new DataSourceBasedIDataTable(baseTable);
			m_selTab.ColumnNames.Clear();
			m_selTab.ColumnNames.Add(GroupByColumnName);
			foreach (string name in DataColumnNames)
				m_selTab.ColumnNames.Add(name);
			this.m_selTab.ColumnNames.InsertAt(1, m_groupByColumn2);
		}

		protected override void InitAggregationTable()
		{
			InitSelectedTable();
			// The data sources take the columns of their tables as the selection gives them.
			m_hashingDataSource.AutoGenerateColumns();
			if (m_aggTable.InnerDataSource != m_hashingDataSource)
				m_aggTable.SetDataSource(m_hashingDataSource);
			// The data columns' modes follow those of the key and both regions; all must be there, as
			// undo reads them into the analysis one by one.
			if (!CanBuildTableHierarchy() || m_groupByColumn2 == null || AgrregationModes.Count < COL_DATA_FARBE + DataColumnNames.Count)
				return;
			// The batch update groups the clear and all adds; finally ends it even when adding a
			// column throws.
			m_aggTable.BeginDataBatchUpdate();
			try
			{
				m_aggTable.Columns.Clear();
				// Only the pair key is grouped. Both region columns are aggregated with their own
				// modes (First by default), as each key fixes both regions.
				m_aggTable.AddColumn(m_hashing2In1Table.Columns[0].ColumnName, GroupByMode.GroupBy);
				m_aggTable.AddColumn(GroupByColumnName, AgrregationModes[COL_VON]);
				m_aggTable.AddColumn(m_groupByColumn2, AgrregationModes[COL_NACH]);
				// One column per data slot, an empty one where no data column is chosen yet, so
				// the data stay at their places (as MapBasedAnalysis keeps them).
				for (int i = 0; i < DataColumnNames.Count; i++)
					m_aggTable.AddColumn(DataColumnNames[i], string.Format(CnstFmtDataColumnName, i),
						(GroupByMode)AgrregationModes[COL_DATA_FARBE + i]);
			}
			finally
			{
				m_aggTable.EndDataBatchUpdate();
			}
			// The filtered source takes its columns from the rebuilt aggregation.
			m_geoSelectedTable.AutoGenerateColumns();
		}

		protected override void OnLayerChanged(GeographicLayer previousLayer)
		{
			base.OnLayerChanged(previousLayer);
			// Both areas of a pair are matched by the layer-bound table, not by the pair key.
			m_aggTable.Layer = null;
			m_layerBoundFilteredTable.Layer = this.Layer;
		}

		public override DataInspectionOps DataInspectionOps
		{
			set
			{
				base.DataInspectionOps = value;
				// The layer-bound filter gets the same option, so changing the option rebuilds the
				// visible pair rows.
				m_layerBoundFilteredTable.DataInspectionOptions = value;
			}
		}

		protected void SomeKlassifizierung_Changed(Klassifizierung sender)
		{
			// Any classification change of the implementation is reported as a
			// KlassifizierungChanged of the analysis.
			this.RaiseChanged(AnalysisChangeType.KlassifizierungChanged, GeographicLayer.LTCategory.Analysis);
		}

		private void Implementaion_Properties_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// A display property change is reported as a details change, and the layer is
			// invalidated so the lines are redrawn.
			this.RaiseChanged(AnalysisChangeType.DetailsChanged, GeographicLayer.LTCategory.Analysis);
			InvalidateLayer();
		}

		[BriveVik.Common.PropertyGrid.LtNestedObject]
		public BriveVik.Maps.Analysis.Common.GraphanalyseImplementation GraphanalyseImplementation
		{
			get
			{
				return ga_impl;
			}
		}

		protected override BriveVik.WindowlessComponents.WindowlessComponent CreateSpecificAnalyseLayer()
		{
			// A null result from the factory is turned into an exception.
			GraphAnalysisLayer gal = (GraphAnalysisLayer)this.WindowlessComponentFactory.Create(typeof(GraphAnalysisLayer));

			if (gal == null)
				throw new Exception("Error creating GraphAnalysisLayer");
			return gal;
		}

		public override void ReadXml(System.Xml.XmlReader reader)
		{
			LTXmlReaderHelper xrh = new LTXmlReaderHelper(reader);

			xrh.ReadElements(base.ReadXml);
			// Set once the base's data columns and aggregation modes are read, as it rebuilds the tables.
			GroupByColumnName2 = xrh.GetAttribute("GroupByColumnName2", GroupByColumnName2);

			// The loaded implementation replaces the instance, so the handlers move from the old
			// object to the new one.
			ga_impl.KlassifizierungChanged -= new KlassifizierungEventHandler(SomeKlassifizierung_Changed);
			ga_impl.Properties.PropertyChanged -= Implementaion_Properties_PropertyChanged;
			ga_impl = (GraphanalyseImplementation)xrh.Read("GraphanalyseImplementation", ga_impl);
			ga_impl.KlassifizierungChanged += new KlassifizierungEventHandler(SomeKlassifizierung_Changed);
			ga_impl.Properties.PropertyChanged += Implementaion_Properties_PropertyChanged;

		}

		public override void WriteXml(System.Xml.XmlWriter writer)
		{
			LTXmlWriterHelper xwh = new LTXmlWriterHelper(writer);
			// Attributes have to be written before any child element, so the second column name
			// goes out before the base class's content.
			xwh.WriteAttributeString("GroupByColumnName2", GroupByColumnName2);

			xwh.WriteBaseClass(base.WriteXml);
			xwh.Write("GraphanalyseImplementation", ga_impl);
		}


		/// <summary>
		/// Static and shared by all instances: GetData traces only its first failure, and later
		/// ones return false without tracing.
		/// </summary>
		private static bool s_boolTracedGetDataErr;

		public IImage GetIcon(IconProviderArgs args)
		{
			return ga_impl.GetIcon(args);
		}


		public override string TypeDescription
		{
			get
			{
				return BriveVik.Maps.Analysis.Mapbased.MapbasedAnalysis_Resources.BeziehungenDifferenziert;
			}
		}

		protected override IIconProvider InternalGetTypeIconProvider()
		{
			return new StaticImageIconProvider(args => BriveVik.Common.Graphics.BitmapHelper.BitmapHelper.GetMostFittingImage(args.Size, BriveVik.Maps.Analysis.Analysenicons_Resources.bigicon_beziehungen_differenziert.FromGDI(),
				BriveVik.Maps.Analysis.Analysenicons_Resources.mediumicon_beziehungen_differenziert.FromGDI()));
		}

		public override string GroupByColumnName
		{
			set
			{
				// The pair table gets the new name as its first key column, alongside the base
				// setter.
				m_hashing2In1Table.GroupByColumnName1 = value;
				base.GroupByColumnName = value;
			}
		}

		public string GroupByColumnName2
		{
			get
			{
				return m_groupByColumn2;
			}
			set
			{
				// Only an equal non-null name is skipped. Setting null while already null still
				// calls UpdateTables.
				if (m_groupByColumn2 != null && m_groupByColumn2.Equals(value))
					return;
				m_groupByColumn2 = value;
				m_hashing2In1Table.GroupByColumnName2 = value;
				UpdateTables();
			}
		}

		BriveVik.Maps.Analysis.Common.IKlassifizierteAnalyseImplementation IKlassifizierteAnalyseImplementationProvider.AnalysisImplementation
		{
			get
			{
				return this.GraphanalyseImplementation;
			}
		}



		#region IGraphAnalysis Members


		public int LinesCount
		{
			get
			{
				// One line per aggregated row, that is, per distinct pair of regions.
				return this.AggregatedTable.Count;
			}
		}

		public bool GetLine(int nID, out IGeoCoordinate cStart, out IGeoCoordinate cEnde)
		{
			// If either region is not found, the catch sets both ends to the error coordinate and
			// the line is reported as undrawable.
			object oHash = this.ObjectID(nID);
			// Both region values are looked up by pair key in columns 1 and 2 of the aggregated
			// table.
			object o1 = this.AggregatedTable.GetValueByKey(oHash, COL_VON);
			object o2 = this.AggregatedTable.GetValueByKey(oHash, COL_NACH);
			try
			{
				ILayerElement el1 = Layer.LogicalLayer.Elements[o1];
				ILayerElement el2 = Layer.LogicalLayer.Elements[o2];

				cStart = el1.GetRepresentativeGeoCoordinate();
				cEnde = el2.GetRepresentativeGeoCoordinate();
			}
			catch
			{
				cEnde = cStart = ErrorCoordinate.Instance;
			}

			return cStart.IsValid() && cEnde.IsValid();
		}

		public bool GetData(int nID, out object data1, out object data2, out object data3)
		{
			try
			{
				object oHash = this.ObjectID(nID);
				data1 = this.AggregatedTable.GetValueByKey(oHash, COL_DATA_FARBE);
				// In univariate mode the single value at column 3 serves for all three outputs.
				if (GraphanalyseImplementation.Univariat)
				{
					data2 = data1;
					data3 = data1;
				}
				else
				{
					data2 = this.AggregatedTable.GetValueByKey(oHash, COL_DATA_SIZE);
					data3 = this.AggregatedTable.GetValueByKey(oHash, COL_DATA_STRICH);
				}
				return true;
			}
			catch (Exception ex)
			{
				if (!s_boolTracedGetDataErr)
				{
					TraceHelper.TraceError(ex, true);
				}
				s_boolTracedGetDataErr = true;
				data1 = data2 = data3 = null;
				return false;
			}
		}

		public object ObjectID(int n)
		{
			// The ID is the composite key of line n, row n of the aggregated table (one row per pair).
			return ((Column)this.AggregatedTable.Columns[COL_HASH])[this.AggregatedTable[n]];
		}

		public int ObjectIndex(object key)
		{
			// The reverse of ObjectID: the row of the aggregated table with the pair key.
			return this.AggregatedTable.Find(key);
		}

		/// <summary>
		/// IDs are pair keys built from the two region values, not row positions.
		/// </summary>
		public bool HasPersistentObjectIDs
		{
			get
			{
				return true;
			}
		}

		public string GetLabel(int nID)
		{
			return this.GetObjectLabel(nID);
		}

		#endregion

		protected override void InitializeSpecificAnalyseLayer(WindowlessComponent wc)
		{
		}


		protected override AnalysisEditor InternalGetEditor()
		{
			return new GraphanalyseEditor(this);
		}
	}
}

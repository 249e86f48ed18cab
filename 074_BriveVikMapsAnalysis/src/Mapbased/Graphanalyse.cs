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

namespace BriveVik.Maps.Analysis.Mapbased
{
	[HideChildNodes]
	[RelationalAnalysis]
	public class Graphanalyse : MapBasedAnalysis, IIconProvider, IKlassifizierteAnalyseImplementationProvider, IGraphAnalysis, IRelationalMapbasedAnalysis
	{
		/// <summary>
		/// Column layout of the hashing table: pair key, source region, target region, then the
		/// colour, size and stroke data.
		/// </summary>
		private const int COL_HASH = 0;
		private const int COL_VON = 1;
		private const int COL_NACH = 2;
		private const int COL_DATA_FARBE = 3;
		private const int COL_DATA_SIZE = 4;
		private const int COL_DATA_STRICH = 5;

		private string m_groupByColumn2;


		static Graphanalyse()
		{
			BriveVik.Common.PropertyGrid.LtPropertySpecTypeDescriptionProvider.Register(typeof(Graphanalyse));
		}

		public Graphanalyse()
		{
			// Three data column slots, for colour, size and stroke.
			this.DataColumnNames.AddRange(new string[3]);
			this.AgrregationModes.AddRange(new AggregationMode[6]);
			// The key and both region columns share one value per group, so any value stands for
			// the group.
			this.AgrregationModes[0] = AggregationMode.AnyValue;
			this.AgrregationModes[1] = AggregationMode.AnyValue;
			this.AgrregationModes[2] = AggregationMode.AnyValue;

			ga_impl.KlassifizierungChanged += new KlassifizierungEventHandler(SomeKlassifizierung_Changed);

			this.Caption = TypeDescription;

		}

		protected BriveVik.Maps.Analysis.Common.GraphanalyseImplementation ga_impl = new GraphanalyseImplementation();
		private Hashing2In1Table m_hashing2In1Table = new Hashing2In1Table();
		private LayerBoundFilteredTable m_layerBoundFilteredTable = new LayerBoundFilteredTable();

		public override BriveVik.Data.IDataTable GeoSelectedTable
		{
			get
			{
				return m_layerBoundFilteredTable;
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

			// Chain: selection table, pair-key table, aggregation grouped by the key, then the
			// layer-bound filter.
			m_hashing2In1Table.Table = m_selTab;

			this.m_aggTable.Table = this.m_hashing2In1Table;

			m_layerBoundFilteredTable.BaseTable = m_aggTable;
			m_layerBoundFilteredTable.Layer = this.Layer;
			m_layerBoundFilteredTable.DataInspectionOptions = this.DataInspectionOps;

			m_hashing2In1Table.Changed += new AbstractDataTableChangedEventHandler(m_hashing2In1Table_Changed);

			// Until the source provides at least three columns there are no region columns to
			// match.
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
				// Cleared first so repeated changes do not add duplicate matched columns.
				m_layerBoundFilteredTable.ColumnsToMatch.Clear();
				m_layerBoundFilteredTable.ColumnsToMatch.Add(m_hashing2In1Table.Columns[COL_VON].ColumnName);
				m_layerBoundFilteredTable.ColumnsToMatch.Add(m_hashing2In1Table.Columns[COL_NACH].ColumnName);
			}
		}


		protected override void InitSelectedTable()
		{
			base.InitSelectedTable();
			// The second grouping column is inserted right after the first so both region columns
			// lead the selection.
			this.m_selTab.ColumnNames.InsertAt(1, m_groupByColumn2);
		}

		protected override void InitAggregationTable()
		{
			base.InitAggregationTable();
			// Groups by the combined key, so each source/target pair gives one line.
			m_aggTable.GroupByColumnName = m_hashing2In1Table.Columns[0].ColumnName;
		}

		protected override void OnLayerChanged(GeographicLayer previousLayer)
		{
			base.OnLayerChanged(previousLayer);
			m_layerBoundFilteredTable.Layer = this.Layer;
		}

		public override DataInspectionOps DataInspectionOps
		{
			set
			{
				base.DataInspectionOps = value;
				m_layerBoundFilteredTable.DataInspectionOptions = value;
			}
		}

		protected void SomeKlassifizierung_Changed(Klassifizierung sender)
		{
			this.RaiseChanged(AnalysisChangeType.KlassifizierungChanged, GeographicLayer.LTCategory.Analysis);
		}

		public BriveVik.Maps.Analysis.Common.GraphanalyseImplementation GraphanalyseImplementation
		{
			get
			{
				return ga_impl;
			}
		}

		protected override BriveVik.WindowlessComponents.WindowlessComponent CreateSpecificAnalyseLayer()
		{
			GraphAnalysisLayer gal = (GraphAnalysisLayer)this.WindowlessComponentFactory.Create(typeof(GraphAnalysisLayer));

			if (gal == null)
				throw new Exception("Error creating GraphAnalysisLayer");
			return gal;
		}

		public override void ReadXml(System.Xml.XmlReader reader)
		{
			LTXmlReaderHelper xrh = new LTXmlReaderHelper(reader);

			xrh.ReadElements(base.ReadXml);

			// The loaded implementation replaces the instance, so the handler moves from the old
			// object to the new one.
			ga_impl.KlassifizierungChanged -= new KlassifizierungEventHandler(SomeKlassifizierung_Changed);
			ga_impl = (GraphanalyseImplementation)xrh.Read("GraphanalyseImplementation", ga_impl);
			ga_impl.KlassifizierungChanged += new KlassifizierungEventHandler(SomeKlassifizierung_Changed);

		}

		public override void WriteXml(System.Xml.XmlWriter writer)
		{
			LTXmlWriterHelper xwh = new LTXmlWriterHelper(writer);

			xwh.WriteBaseClass(base.WriteXml);
			xwh.Write("GraphanalyseImplementation", ga_impl);
		}


		private static bool s_boolTracedGetDataErr;

		public Image GetIcon(Size s)
		{
			return ga_impl.GetIcon(s);
		}


		public override string TypeDescription
		{
			get
			{
				return BriveVik.Maps.Analysis.Mapbased.MapbasedAnalysis_Resources.BeziehungenDifferenziert;
			}
		}

		protected override Image GetTypeIcon(Size s)
		{
			return BriveVik.Common.Graphics.BitmapHelper.BitmapHelper.GetMostFittingImage(s, BriveVik.Maps.Analysis.Analysenicons_Resources.bigicon_beziehungen_differenziert,
				BriveVik.Maps.Analysis.Analysenicons_Resources.mediumicon_beziehungen_differenziert);
		}

		public override string GroupByColumnName
		{
			set
			{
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
				return this.AggregatedTable.RowCount;
			}
		}

		public bool GetLine(int nID, out PointF ptStart, out PointF ptEnde)
		{
			// If either region is not found, the catch sets both points to empty and the line is
			// reported as undrawable.
			object oHash = this.ObjectID(nID);
			object o1 = this.AggregatedTable[oHash, COL_VON];
			object o2 = this.AggregatedTable[oHash, COL_NACH];
			try
			{
				ILayerElement el1 = Layer.LogicalLayer.Elements[o1];
				ILayerElement el2 = Layer.LogicalLayer.Elements[o2];

				ptStart = el1.RepresentativePoint;
				ptEnde = el2.RepresentativePoint;
			}
			catch
			{
				ptEnde = ptStart = PointF.Empty;
			}

			// A representative point at the origin also counts as empty and is treated as missing.
			return !ptStart.IsEmpty && !ptEnde.IsEmpty;
		}

		public bool GetData(int nID, out object data1, out object data2, out object data3)
		{
			try
			{
				object oHash = this.ObjectID(nID);
				data1 = this.AggregatedTable[oHash, COL_DATA_FARBE];
				// In univariate mode the colour value drives size and stroke too.
				if (GraphanalyseImplementation.Univariat)
				{
					data2 = data1;
					data3 = data1;
				}
				else
				{
					data2 = this.AggregatedTable[oHash, COL_DATA_SIZE];
					data3 = this.AggregatedTable[oHash, COL_DATA_STRICH];
				}
				return true;
			}
			catch (Exception ex)
			{
				// Only the first failure is traced, so a failing table does not flood the log on
				// every redraw.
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
			// The ID is the composite key from column 0 of the hashing table.
			return m_hashing2In1Table[n, 0];
		}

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


		public override AnalysisEditor GetEditor()
		{
			return new GraphanalyseEditor(this);
		}
	}
}

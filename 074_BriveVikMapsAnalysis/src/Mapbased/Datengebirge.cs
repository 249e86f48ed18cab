/*
 * Computes area colouring from a distance-weighted value around each area instead of from the
 * area's own value alone. The aggregation reads from a joined table that pairs every layer element
 * key with all columns of the base table. Grouping is redirected from the area to the key column
 * found in that join. After each column rebuild, a `DatengebirgeColumn` is inserted between the
 * key column and the data column. It uses the radius in kilometres (`Abstand`) and the
 * `WeightingMode`, both of which are saved as XML attributes.
 */
using System.Collections.Generic;
using System.Xml;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Specialized;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Common.Data;
using BriveVik.Maps.Analysis.Data.Common;
using BriveVik.Maps.Analysis.Mapbased.DatengebirgeImpl;
using BriveVik.Maps.Analysis.Mapbased.Editors;
using BriveVik.WindowlessComponents.Special.Predefined;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Analysis.Mapbased {
	public class Datengebirge : EinfacheFlaechenfarbung {
		#region static props
		/// <summary>
		/// Default radius for newly created instances, applied in `InitAggTable`. `ReadXml` uses
		/// its own literal default of 50 when the attribute is missing.
		/// </summary>
		public static float InitialDatengebirgeRadiusKm = 50.0f;

		static Datengebirge() {
			LtPropertySpecTypeDescriptionProvider.Register(typeof(Datengebirge));
		}

		#endregion

		#region private data
		private DatengebirgeColumn m_colDatengebirge;

		private CompleteLayerJoinedTable m_fullLayerTable;
		#endregion

		#region ctor
		public Datengebirge() {
			Klassifizierung.ApplyColors(Color.FromArgb(0, 128, 0), Color.FromArgb(255, 255, 128), Color.FromArgb(191, 96, 0));
			Caption = TypeDescription;
		}
		#endregion


		protected override bool InternalAllowNullDataColumnNames(int n) {
			return false;
		}

		/// <summary>
		/// The aggregation table reads from the full layer join instead of the raw data table. The
		/// `DatengebirgeColumn` is created here, so it is null until this runs.
		/// </summary>
		protected override void InitAggTable() {
			base.InitAggTable();
			m_fullLayerTable = new CompleteLayerJoinedTable() { SyncInnerProperties = true };
			((DataSource) m_aggTable).SetDataSource(m_fullLayerTable);
			m_colDatengebirge = new DatengebirgeColumn(m_aggTable);
			m_colDatengebirge.KilometerUmkreis = InitialDatengebirgeRadiusKm;
			m_colDatengebirge.WeightingMode = WeightingMode.WeightLinearDegressive;
		}

		protected override void InitAggregationTable() {
			// The join properties are assigned before the early return so that they always reflect
			// the current layer and data.
			m_fullLayerTable.Layer = Layer;
			m_fullLayerTable.DataTable = DataSource;
			m_fullLayerTable.GroupByColumnName = GroupByColumnName;

			if (BaseTable == null || Layer == null)
				return;

			// Zur Geschwindigkeitsoptimierung erzeugt man einen JoinedTable, der alle Spalten
			// der Ursprungstabelle abbildet.
			m_fullLayerTable.BeginDataBatchUpdate();
			try {
				m_fullLayerTable.Columns.Clear();
				// The layer key column comes first, followed by one joined column per base-table
				// column. The joined name of the group-by column is recorded for use in
				// `GetDataColumnInfos`.
				JoinedColumn keyCol = m_fullLayerTable.AddLayerKeyColumn();
				foreach (Column orig in BaseTable.Columns) {
					JoinedColumn cj = m_fullLayerTable.AddDataColumn(orig);
					if (orig.Name == GroupByColumnName) {
						KeyColDataColName = cj.Name;
					}
				}
			} finally {
				m_fullLayerTable.EndDataBatchUpdate();
			}
			// The join is expected to contain at least one row per layer element.
			TraceHelper.Assert(m_fullLayerTable.Rows.Count >= Layer.LogicalLayer.Elements.Count);
			m_aggTable.BeginDataBatchUpdate();
			try {
				if (!CanBuildTableHierarchy())
					return;
				AutoGenerateTableColumns();
			} finally {
				m_aggTable.EndDataBatchUpdate();
			}
		}

		private string KeyColDataColName { get; set; }

		/// <summary>
		/// When the key column is known, grouping by area becomes grouping by a long value on the
		/// joined key column, and any reference to `GroupByColumnName` is redirected to that joined
		/// name. Without a key column, the infos pass through unchanged.
		/// </summary>
		protected override IEnumerable<DataColumnInfo> GetDataColumnInfos() {
			TraceHelper.Assert(KeyColDataColName != null);
			foreach (DataColumnInfo info in base.GetDataColumnInfos()) {
				if (KeyColDataColName == null)
					yield return info;
				else {
					// Anstatt Gruppieren nach Bereich (was sowieso nicht ginge, weil der Bereich in der Datentabelle nicht directement verfügbar ist)
					// soll nach dem Keyattribut in der Datentabelle mit dem Namen AreaKey-bezeichner (ach mein lieber Scholli)  gruppiert werden.
					if (info.GroupByMode == GroupByMode.GroupByArea) {
						info.GroupByMode = GroupByMode.GroupByLongValue;
						info.InnerColumnName = KeyColDataColName;
					}
					if ((info.InnerColumnName == GroupByColumnName))		// maybe zuviel X GroupByMode.GroupByXXX wird nicht vom GroupByColumnName verwendet)
						info.InnerColumnName = KeyColDataColName;
					yield return info;
				}
			}
		}

		/// <summary>
		/// The column is taken out before the rebuild so the rebuild does not treat it as one of
		/// its own columns. `OnAfterUpdateColumns` inserts it again.
		/// </summary>
		protected override void OnBeforeUpdateColumns() {
			base.OnBeforeUpdateColumns();
			if (m_aggTable.Columns.Contains(m_colDatengebirge))
				m_aggTable.Columns.Remove(m_colDatengebirge);
		}

		protected override void OnAfterUpdateColumns() {
			// The column is inserted only when the table holds exactly an area-key column and a
			// data column. It lands between them and copies the data column's converter and editor
			// so its values are shown the same way.
			if (m_aggTable.Columns.Count == 2) {
				m_colDatengebirge.AreaKeyColumnName = m_aggTable.Columns[0].Name;
				m_colDatengebirge.DataColumnName = m_aggTable.Columns[1].Name;
				m_colDatengebirge.TypeConverter = m_aggTable.Columns[1].TypeConverter;
				m_colDatengebirge.TypeEditor = m_aggTable.Columns[1].TypeEditor;
				m_colDatengebirge.UpdateCaption();
				m_aggTable.Columns.InsertAt(1, m_colDatengebirge);
			}
			base.OnAfterUpdateColumns();
		}

		protected override void OnLayerChanged(GeographicLayer previousLayer) {
			base.OnLayerChanged(previousLayer);
			m_colDatengebirge.Layer = Layer;

			m_fullLayerTable.LeftInnerDataSource = Layer;
			// The join matches layer elements through their `"Key"` column.
			m_fullLayerTable.LeftKeyColumnName = "Key";
		}

		internal DatengebirgeColumn DatengebirgeColumn { get { return m_colDatengebirge; } }

		public WeightingMode WeightingMode {
			get { return DatengebirgeColumn.WeightingMode; }
			set { DatengebirgeColumn.WeightingMode = value; }
		}

		public double Abstand {
			get { return DatengebirgeColumn.KilometerUmkreis; }
			// The radius is stored as a float, so doubles lose precision beyond float range.
			set { DatengebirgeColumn.KilometerUmkreis = (float) value; }
		}

		public override DataInspectionOps DataInspectionOps {
			set {
				base.DataInspectionOps = value;
				// Guarded because the column exists only after `InitAggTable` has run.
				if (DatengebirgeColumn != null) {
					DatengebirgeColumn.DataInspectionOptions = value;
				}
			}
		}

		public override void CheckReleaseTemporaryObjects() {
			base.CheckReleaseTemporaryObjects();
			if (DatengebirgeColumn != null) {
				DatengebirgeColumn.CheckReleaseTemporaryObjects();
			}
		}


		#region Editor
		protected override AnalysisEditor InternalGetEditor() {
			return new DatengebirgeEditor(this);
		}
		#endregion

		#region laden & speichern
		public override void WriteXml(XmlWriter writer) {
			LTXmlWriterHelper x = new LTXmlWriterHelper(writer);
			x.WriteAttributeString("WeightingMode", WeightingMode.ToString());
			x.WriteAttributeString("Abstand", Abstand);
			x.WriteBaseClass(base.WriteXml);
		}

		public override void ReadXml(XmlReader reader) {
			LTXmlReaderHelper x = new LTXmlReaderHelper(reader);
			string wmode = x.GetAttribute("WeightingMode", WeightingMode.WeightLinearDegressive.ToString());
			// The mode is stored by its enum name; an unknown name makes `Enum.Parse` throw.
			WeightingMode = (WeightingMode) System.Enum.Parse(typeof(WeightingMode), wmode);
			Abstand = x.GetAttribute("Abstand", 50d);
			x.ReadElements(base.ReadXml);
		}
		#endregion
		public override string TypeDescription {
			get { return MapbasedAnalysis_Resources.Datengebirge; }
		}
		protected override string GetXamlImageContent() {
			return Analysenicons_Resources.DatengebirgeXaml;
		}


		protected override IKlassifizierteAnalyseImplementation CreateAnalysisImplementationStub() {
			return new DatengebirgeImpl.DatengebirgeImplementationStub(this);
		}
	}
}

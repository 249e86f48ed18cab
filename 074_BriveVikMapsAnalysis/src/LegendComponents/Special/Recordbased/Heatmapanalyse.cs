/*
 * Defines the legends for heatmap, isoline and raster analyses. The heatmap legend sorts
 * descending and shows pseudo-aggregated data when a heatmap analysis is attached. It also builds
 * its column caption from the underlying column with a cumulative suffix. The raster legend
 * formats values through the analysis's aggregation converter. Whenever its analysis changes, it
 * pulls the classification and the aggregated raster data, and it rebuilds child elements only on
 * formatting changes.
 */
using BriveVik.Classify;

using BriveVik.Common.PropertyGrid;

using BriveVik.Maps.Analysis.LegendComponents.Special.Common;
using System.Collections;
using BriveVik.Maps.Analysis.Data.CalculatedColumns;
using Column = BriveVik.Data.Common.Column;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.Recordbased;

namespace BriveVik.Maps.Analysis.LegendComponents.Special.Recordbased {
	/// <summary>
	/// Legendenelement der Klasse <see cref="{Heatmapanalyse}" />, das Flächen klassifiziert
	/// darstellt.
	/// </summary>
	[DefaultResourceClass(typeof(RecordbasedLegendComponents_Resources))]
	public class RecordbasedHeatmapanalyseFkLegend : RecordBasedClassifiedAnalysisLegend {
		public RecordbasedHeatmapanalyseFkLegend() {
			// Set in the constructor so every new heatmap legend starts with descending order.
			SortOrder = BriveVik.Common.SortOrder.Descending;
		}

		protected override EditedFeature GetEditedFeature() { return EditedFeature.Faces; }

		protected override IEnumerable GetDaten() {
			var solid = Analyse as Heatmapanalyse;
			// If no analysis is attached, or it is not a Heatmapanalyse, the base data are
			// returned unchanged; otherwise the pseudo-aggregated data replace them.
			return solid == null ? base.GetDaten() : solid.GetPseudoAggregatedData();
		}

		protected override string InternalGetDataColumnCaption() {
			// This calls base.GetDaten rather than the override, so the caption comes from the
			// underlying column and not from the pseudo-aggregated data; if that is not a Column,
			// the caption starts as null.
			var colGrenzwert = base.GetDaten() as Column;
			var strHeatmapspaltenueberschrift = colGrenzwert == null ? null : colGrenzwert.InnerMostColumnCaption;

			// A constant column does not depend on the data, so its caption is replaced by the
			// resource text saying so.
			if(colGrenzwert is ConstantColumn)
				strHeatmapspaltenueberschrift = RecordbasedAnalysis_Resources.HeatmapSpalteNichtDatenabhaengig;
			// The cumulative suffix is always appended; a null caption formats as empty, giving
			// just a space and the bracketed suffix.
			strHeatmapspaltenueberschrift = string.Format("{0} ({1})", strHeatmapspaltenueberschrift, MapbasedAnalysis_Resources.Kumuliert);
			return strHeatmapspaltenueberschrift;
		}
	}

	[DefaultResourceClass(typeof(RecordbasedLegendComponents_Resources))]
	public class RecordbasedIsolinienanalyseFkLegend : RecordBasedClassifiedAnalysisLegend {

		protected override EditedFeature GetEditedFeature() { return EditedFeature.Faces; }

		public RecordbasedIsolinienanalyseFkLegend() { }
	}

	[DefaultResourceClass(typeof(RecordbasedLegendComponents_Resources))]
	public class RecordbasedIsolinienanalyseHistogramm : RecordBasedClassifiedAnalysisHistogramm {

		public RecordbasedIsolinienanalyseHistogramm() { }
	}

	[DefaultResourceClass(typeof(RecordbasedLegendComponents_Resources))]
	public class RecordbasedRasteranalyseFkLegend : AnalyseLegend<Rasteranalyse>, IClassifiedAnalysisLegend {
		public RecordbasedRasteranalyseFkLegend() {
			EditedFeature = EditedFeature.Faces;
		}

		public override void Dispose() {
			base.Dispose();
		}

		protected override string FormatValue(object obj) {
			// Without an analysis or a data source there is no converter, so the value's own
			// ToString is used and null becomes empty.
			if(m_analyse == null || m_analyse.DataSource == null) {
				if(obj != null)
					return obj.ToString();
				return string.Empty;
			}

			if(obj == null)
				return string.Empty;

			try {
				// A missing converter or a null result falls back to ToString, and any exception
				// during conversion does the same instead of propagating.
				return m_analyse?.AggregationTypeConverter?.ConvertToString(obj) ?? obj.ToString();
			} catch {
				return obj.ToString();
			}
		}

		protected virtual bool OnAnalyseChanged_MustInsertChildElements(
			System.Collections.Generic.IEnumerable<global::BriveVik.Common.ComponentModel.LTComponentChangedEventArgs> args
		) {
			// The method returns true at the first AnalysisEventArgs whose change type contains
			// the FormattingChanged flag; other argument types are skipped, and an empty sequence
			// yields false.
			foreach(var a in args) {
				var args2 = a as AnalysisEventArgs;
				if(args2 != null && (args2.ChangeType & AnalysisChangeType.FormattingChanged) == AnalysisChangeType.FormattingChanged)
					return true;
			}
			return false;
		}

		protected override void OnAnalyseChanged(
			System.Collections.Generic.IEnumerable<global::BriveVik.Common.ComponentModel.LTComponentChangedEventArgs> args
		) {
			base.OnAnalyseChanged(args);

			// The base handler has already run; this return leaves the classification and data
			// untouched while no analysis or data source exists.
			if(m_analyse == null || m_analyse.DataSource == null)
				return;

			Klassifizierung = m_analyse.RasteranalyseImplementation.Klassifizierung;
			Daten = m_analyse.GetRasterAggregatedDataForKlassifizierung();

			// The classification and data are refreshed on every change that has a data source,
			// but child elements are rebuilt only when formatting changed.
			if(OnAnalyseChanged_MustInsertChildElements(args))
				InsertChildElements();
		}

		public override string LegendGenericName {
			get {
				return RecordbasedLegendComponents_Resources.Farblegende;
			}
		}

		public override BriveVik.Drawing.IImage GetIcon(BriveVik.Common.Graphics.IconProviderArgs args) {
			return StaticIcons.GetFarblegendeIcon(args);
		}

		#region IClassifiedAnalysisLegend Members

		string IClassifiedAnalysisLegend.DataColumnCaption {
			get {
				try {
					// Only the first data column name is used; any failure, such as an empty name
					// list or an unknown column, yields null instead of an exception.
					var colunm = m_analyse.Table.Columns[m_analyse.DataColumnNames[0]]; // Valuename
					var ret = colunm.InnerMostColumnCaption;

					return ret;
				} catch {
					return null;
				}
			}
		}
		Analysis IClassifiedAnalysisLegend.Analyse { get { return Analyse; } }

		#endregion
	}
}

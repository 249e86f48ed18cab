/*
 * Supplies the legend and histogram types for graph analysis results. The legend overrides its
 * base only to report edges as the edited feature and to take its generic name from the line
 * resource. The histogram adds nothing beyond a public parameterless constructor.
 */
using BriveVik.Classify;

using BriveVik.Common.PropertyGrid;

using BriveVik.Maps.Analysis.LegendComponents.Special.Common;
using BriveVik.Maps.Analysis.Recordbased;

namespace BriveVik.Maps.Analysis.LegendComponents.Special.Recordbased {
	/// <summary>
	/// Legendenelement der Klasse <see cref="{Graphanalyse}" />, das Linien klassifiziert
	/// darstellt.
	/// </summary>
	[DefaultResourceClass(typeof(RecordbasedLegendComponents_Resources))]
	public class RecordbasedGraphanalyseCombiLegend : RecordBasedClassifiedAnalysisScaleAdaptedLegend {
		/// <summary>
		/// Returning Edges here, rather than the Faces returned by the area legends of this
		/// namespace, marks the classified features as edges.
		/// </summary>
		protected override EditedFeature GetEditedFeature() { return EditedFeature.Edges; }

		public override string LegendGenericName {
			get {
				return RecordbasedLegendComponents_Resources.Linien;
			}
		}

		public RecordbasedGraphanalyseCombiLegend() { }
	}

	[DefaultResourceClass(typeof(RecordbasedLegendComponents_Resources))]
	public class RecordbasedGraphanalyseHistogramm : RecordBasedClassifiedAnalysisHistogramm {

		public RecordbasedGraphanalyseHistogramm() { }
	}
}

/*
 * Heatmap legend provider that adds nothing to the classified base. Its constructor accepts only a
 * heatmap analysis and passes it on with the edited feature.
 */
using BriveVik.Data.Common;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Common.Xml;
using BriveVik.Classify;
using BriveVik.Maps.Analysis.Data.ResultTables;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;
using BriveVik.Maps.Analysis.LegendComponents.AnalysisConnectors.AnalysisLegendDescriptionSupport;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.Maps.Analysis.LegendComponents.Special.Common;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.Mouse;

namespace BriveVik.Maps.Analysis.LegendComponents.AnalysisConnectors.Internal
{
	internal class HeatmapAnalysisLegendDescriptionProvider : ClassifiedAnalysisLegendDescriptionProvider
	{
		#region ctor

		public HeatmapAnalysisLegendDescriptionProvider(Heatmapanalyse a, EditedFeature editedFeature) : base(a, editedFeature)
		{
		}

		#endregion
	}
}

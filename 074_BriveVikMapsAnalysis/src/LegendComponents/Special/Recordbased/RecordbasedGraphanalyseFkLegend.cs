/*
 * Color legend for a record-based graph analysis: the classified-legend base with
 * EditedFeature.Color as its shown aspect.
 */
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Classify;
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Analysis.LegendComponents.Special.Recordbased
{
    [DefaultResourceClass(typeof(RecordbasedLegendComponents_Resources))]
    public class RecordbasedGraphanalyseFkLegend : RecordBasedClassifiedAnalysisLegend
    {
        protected override EditedFeature GetEditedFeature()
        {
            return EditedFeature.Color;
        }
    }
}

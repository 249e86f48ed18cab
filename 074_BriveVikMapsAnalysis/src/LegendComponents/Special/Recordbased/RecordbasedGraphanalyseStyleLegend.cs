/*
 * Dash-style legend for a record-based graph analysis: the classified-legend base with Form as its
 * aspect and its own generic name.
 */
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Classify;
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Analysis.LegendComponents.Special.Recordbased
{
    [DefaultResourceClass(typeof(RecordbasedLegendComponents_Resources))]
    public class RecordbasedGraphanalyseStyleLegend : RecordBasedClassifiedAnalysisLegend
    {
        protected override EditedFeature GetEditedFeature()
        {
            return EditedFeature.Form;
        }

        public override string LegendGenericName
        {
            get
            {
                return RecordbasedLegendComponents_Resources.Strichlierung;
            }
        }
    }
}

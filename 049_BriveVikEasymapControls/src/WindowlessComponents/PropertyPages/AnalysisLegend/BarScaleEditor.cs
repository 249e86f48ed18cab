/*
 * Narrows the inherited Windows Forms percent editor to a range of 10 to 1000 by overriding its
 * minimum and maximum getters.
 */
namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.AnalysisLegend
{
    internal class BarScaleEditor : BriveVik.Common.Controls.TypeEditors.PercentEditorWinforms
    {
        protected override float MinimumValue
        {
            get
            {
                return 10f;
            }
        }

        protected override float MaximumValue
        {
            get
            {
                return 1000f;
            }
        }
    }
}

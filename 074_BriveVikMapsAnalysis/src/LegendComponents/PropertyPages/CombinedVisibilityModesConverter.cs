/*
 * Gives property pages a type converter for CombinedVisibilityModes that pairs each of the three
 * listed values with a resource text for display.
 */
namespace BriveVik.Maps.Analysis.LegendComponents.PropertyPages
{
    using BriveVik.Common.TypeConverter;
    using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders;

    public class CombinedVisibilityModesConverter : KlartextTypeConverter
    {
        /// <summary>
        /// The value array and the text array are passed in matching order, so the entry at each
        /// position belongs to the value at the same position.
        /// </summary>
        public CombinedVisibilityModesConverter()
            : base(
            new object[] { CombinedVisibilityModes.Hidden, CombinedVisibilityModes.Visible, CombinedVisibilityModes.FollowsAnalysis },
            new[] { LegendBuilders_Resources.CombinedVisibilityModes_Hidden, LegendBuilders_Resources.CombinedVisibilityModes_Visible, LegendBuilders_Resources.CombinedVisibilityModes_FollowAnalysis })
        {
        }
    }
}

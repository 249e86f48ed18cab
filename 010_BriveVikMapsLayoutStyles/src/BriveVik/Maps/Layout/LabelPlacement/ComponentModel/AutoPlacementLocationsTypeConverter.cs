/*
 * Type converter that shows the two AutoPlacementLocations values as localized display text taken
 * from resources.
 */
namespace BriveVik.Maps.Layout.LabelPlacement.ComponentModel
{
    using Common.TypeConverter;

    /// <summary>
    /// Type converter implementation for <see cref="AutoPlacementLocations"/>.
    /// </summary>
    public class AutoPlacementLocationsTypeConverter : KlartextTypeConverter
    {
        /// <summary>
        /// The arrays are parallel: Horizontal goes with the first string and FollowLine with the
        /// second. The enum's aliases share these two values.
        /// </summary>
        public AutoPlacementLocationsTypeConverter()
            : base(new object[] { AutoPlacementLocations.Horizontal, AutoPlacementLocations.FollowLine },
                new[] {LabelPlacement_ComponentModel_Resources.AutoPlacementLocations_Horizontal,
                       LabelPlacement_ComponentModel_Resources.AutoPlacementLocations_FollowLine})
        { }
    }
}

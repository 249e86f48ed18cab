/*
 * Holds integer constants, one per named style property, in a class that has no behavior of its
 * own. The values are not unique: 562 appears three times, and 399, 800 and 801 twice each, so
 * these properties cannot be told apart by their value alone.
 */
namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates
{
    internal class SpecialPropertiesOrder {
        public const int PropertyInspectFurtherStylesAfterMatch = 31;
        public const int PropertyMinimumFeatureLength = 125;
        public const int PropertyMinDistanceExpression = 126;

        public const int PropertyLinearBackgroundColor = 421;

        public const int PropertyArealEnableBorderStyle = 399;
        public const int ReplacementColor = 301;
        public const int PropertyArealLabelRotationMode = 562;

        public const int PropertyAutoPlacementLocation = 562;
        public const int PropertyAnchorPointX = 562;
        public const int PropertyAnchorPointY = 563;

        public const int PropertyEnableBorderStyle = 399;

        public const int PropertyLabelPartialPolygons = 800;
        public const int PropertyLabelRepeatDistance = 801;
        public const int PerpendicularOffsetExpression = 802;
        public const int PropertyDoConflictResolution = 800;
        public const int PropertyAllowCenterExpression = 801;
    }
}

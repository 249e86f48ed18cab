/*
 * Type converter that shows the two ArealLabelRotationModes values as localized display text taken
 * from resources.
 */
namespace BriveVik.Maps.Layout.LabelPlacement.ComponentModel
{
    using Common.TypeConverter;

    /// <summary>
    /// Type converter implementation for <see cref="ArealLabelRotationModes"/>.
    /// </summary>
    public class ArealLabelRotationModesTypeConverter : KlartextTypeConverter
    {
        /// <summary>
        /// The value and text arrays are parallel, so Horizontal goes with the first string and
        /// PolygonMainAxis with the second.
        /// </summary>
        public ArealLabelRotationModesTypeConverter()
            : base(new object[] { ArealLabelRotationModes.Horizontal, ArealLabelRotationModes.PolygonMainAxis },
                new[] {LabelPlacement_ComponentModel_Resources.ArealLabelRotationModes_Horizontal,
                       LabelPlacement_ComponentModel_Resources.ArealLabelRotationModes_PolygonMainAxis})
        { }
    }
}

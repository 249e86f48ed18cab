/*
 * Click-down picture editor that offers the two ArealLabelRotationModes values, each shown with
 * its own XAML picture resource.
 */
namespace BriveVik.Maps.Layout.LabelPlacement.ComponentModel
{
    using Common.Graphics.TypeEditors;

    /// <summary>
    /// Implements click-down editor for <see cref="ArealLabelRotationModes"/>.
    /// </summary>
    public class ArealLabelRotationModesEditor : GenericXamlPictureEditor
    {
        /// <summary>
        /// The arrays are parallel: the value at each position goes with the picture at the same
        /// position.
        /// </summary>
        public ArealLabelRotationModesEditor() :
            base(new object[] { ArealLabelRotationModes.Horizontal, ArealLabelRotationModes.PolygonMainAxis },
                new[] {LabelPlacement_ComponentModel_Resources.XamlAreaTextAngleHorizontal,
                       LabelPlacement_ComponentModel_Resources.XamlAreaTextAngleAligned})
        { }
    }
}

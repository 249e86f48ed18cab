/*
 * Click-down picture editor that offers the two AutoPlacementLocations values, each drawn with its
 * own XAML picture resource.
 */
namespace BriveVik.Maps.Layout.LabelPlacement.ComponentModel
{
    using Common.Graphics.TypeEditors;

        /// <summary>
    /// Implements click-down editor for <see cref="AutoPlacementLocations"/>.
    /// </summary>
    public class AutoPlacementLocationsTypeEditor : GenericXamlPictureEditor
    {
        /// <summary>
        /// The two arrays are parallel, pairing each value with the picture at the same position.
        /// Aliases such as Calculate map onto these same values.
        /// </summary>
        public AutoPlacementLocationsTypeEditor() :
            base(new object[] { AutoPlacementLocations.Horizontal, 
                                AutoPlacementLocations.FollowLine },
                new[] {LabelPlacement_ComponentModel_Resources.XamlLineTextAngleHorizontal, 
                       LabelPlacement_ComponentModel_Resources.XamlLineTextAngleAligned})
        { }
    }

}

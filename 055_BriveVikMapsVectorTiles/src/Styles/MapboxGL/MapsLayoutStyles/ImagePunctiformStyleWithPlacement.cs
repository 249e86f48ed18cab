using BriveVik.Maps.Layout.LabelPlacement;
using BriveVik.Maps.Layout.Styles;

namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.MapsLayoutStyles
{
    /// <summary>
    /// Cannot be declared as class if namespace Layout.Styles due to cycle of dependencies
    /// Texts and images should be in one project, if possible
    /// </summary>
    public class ImagePunctiformStyleWithPlacement : ImagePunctiformStyle, ILinearPlacementOptionsProvider
    {
        public ImagePunctiformStyleWithPlacement(float padding) : base(padding)
        {
        }

        public void SetAutoplacementOptions(LinearPlacementOptions value)
        {
            _autoPlacementOptions = value;
        }

        /// <summary>
        /// Null until SetAutoplacementOptions has been called.
        /// </summary>
        public LinearPlacementOptions GetLabelPlacementOptions()
        {
            return _autoPlacementOptions;
        }

        private LinearPlacementOptions _autoPlacementOptions;
    }
}

using BriveVik.Drawing;
using BriveVik.Maps.Layout.LabelPlacement;
using BriveVik.Maps.Layout.Styles;

namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.MapsLayoutStyles
{
    /// <summary>
    /// Cannot be declared as class if namespace Layout.Styles due to cycle of dependencies
    /// Texts and images should be in one project, if possible
    /// </summary>
    public class TextualStyleWithText : BasicTextualStyle2, IFullTextProviderStyle, ILinearPlacementOptionsProvider
    {
        private LinearPlacementOptions _autoPlacementOptions;

        public string Text { get; set; }

        public override object Clone()
        {
            // Only Text and AllowMultiplePrints are copied here. The remaining state is left to
            // the base Clone.
            var cloned = base.Clone();
            if (cloned is TextualStyleWithText cloned2)
            {
                cloned2.Text = Text;
                cloned2.AllowMultiplePrints = AllowMultiplePrints;
            }

            return cloned;
        }

        public LinearPlacementOptions GetLabelPlacementOptions()
        {
            // Null until SetAutoplacementOptions has been called.
            return _autoPlacementOptions;
        }

        public void SetAutoplacementOptions(LinearPlacementOptions value)
        {
            _autoPlacementOptions = value;
        }

        public bool AllowMultiplePrints { get; set; }

        public float Padding { get; set; }

        public Anchors Anchor { get; set; }

        public PointF TextOffset { get; set; }
    }
}

using BriveVik.Drawing;
using BriveVik.Maps.Layout.Styles;

namespace BriveVik.Maps.Layout.LabelPlacement {
    /// <summary>
    /// All options parameters specific to the drawing of a label.
    /// </summary>
    public class LinearPlacementOptions {
        /// <summary>
        /// Auto placement of a label for the following categories.
        /// </summary>
        public AutoPlacementLocations AutoPlacementLocation { get; set; }
        /// <summary>
        /// The spacing between two repeating labels.
        /// </summary>
        public float Repeat { get; set; }
        /// <summary>
        /// The minimum feature length.
        /// </summary>
        public float MinimumFeatureLength { get; set; }

        /// <summary>
        /// Specifies the offset oriented against y-Axis.
        /// The offset is specified in relation to the
        /// <see cref="LinearPlacementOptions.Unit"/> specified for this <see cref="LinearPlacementOptions"/>.
        /// </summary>
        public float OffsetY { get; set; }
        /// <summary>
        /// The displacement orientation this is specified in relation to the
        /// <see cref="LinearPlacementOptions.Unit"/> specified for this <see 
        /// cref="LinearPlacementOptions"/>.
        /// </summary>
        public SizeF Displacement { get; set; }
        /// <summary>
        /// The unit used for the drawing of the label.
        /// </summary>
        public Units Unit { get; set; }
        public AnchorStyles PreferredLabelPointAnchor { get; set; }
    }
}

/*
 * Holds vendor option names as string constants, and the values for polygonAlign and
 * graphic-resize sit in their own constant classes. Most names are camel-case, but graphic-resize
 * and graphic-margin are hyphenated.
 */
namespace BriveVik.Maps.Layout.Styles.SLD.Internal {
    internal static class VendorOptionsConstants {
        public const string FollowLine = "followLine";
        public const string PolygonAlign = "polygonAlign";
        public const string Repeat = "repeat";
        public const string MinFeatureSize = "minFeatureSize";
        public const string UnderlineText = "underlineText";
        public const string StrikethroughText = "strikethroughText";
        public const string DisplacementMode = "displacementMode";
        /// <summary>
        /// The member GraphicsResize holds graphic-resize, without the trailing s, and
        /// VendorOptionGraphicsResizeConstants lists its values.
        /// </summary>
        public const string GraphicsResize = "graphic-resize";
        public const string GraphicsMargin = "graphic-margin";
        public const string LabelAllGroup = "labelAllGroup";
        public const string SpaceAround = "spaceAround";
        public const string AutoRotate = "autoRotate";
    }
}

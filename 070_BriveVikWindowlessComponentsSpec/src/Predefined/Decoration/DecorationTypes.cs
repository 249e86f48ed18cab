/*
 * Declares the option enums for decoration elements, covering appearance, text scaling, text
 * shadow and text sizing, plus an interface for pinning a location. Many names are aliases that
 * reuse an existing value. Because an alias and its target are the same number, a switch or a
 * comparison cannot tell them apart, and ToString may return either name.
 */
using System.Runtime.Serialization;

namespace BriveVik.WindowlessComponents.Special.Predefined.Decoration
{
    public interface IFixableLocation
    {
        bool FixLocation { get; set; }
    }

    public enum RectElementAppearance
    {
        Rect = 0,
        Ellipse = 1,
        /// <summary>
        /// Serializers that honour EnumMember write this value as "Square" instead of "Quadrat".
        /// </summary>
        [EnumMember(Value = "Square")]
        Quadrat = 2,
        Circle = 3,
        Em80Segment = 4,
        Em80Pie = 5,
        RoundedRect = 6,
        Sampletext = 7,
        HorzLine = 8,
        /// <summary>
        /// UserDefinedPolygon is 100, outside the 0 to 9 run, and TextAndColor is 9 although it is
        /// declared after it.
        /// </summary>
        UserDefinedPolygon = 100,

        /// <summary>
        /// A text sample next to a colour box.
        /// </summary>
        TextAndColor = 9,

        // Other names the callers use for the values above.
        Normal = Rect,
        /// <summary>
        /// Each alias here equals an existing member: Simple, Color and the other aliases down to
        /// ScaledDependingOnFontsize are 0 like Rect, CompositeLine is 8, and CustomAppearance is
        /// 100.
        /// </summary>
        Simple = Rect,
        Color = Rect,
        FilledRectangle = Rect,
        FilledWithBorder = Rect,
        FillBorder = Rect,
        BrushAndPen = Rect,
        CompositeRect = Rect,
        CompositeHatching = Rect,
        ScaledDependingOnFontsize = Rect,
        CompositeLine = HorzLine,
        Text = Sampletext,
        SampleText = Sampletext,
        ClassificationColor = Sampletext,
        CustomAppearance = UserDefinedPolygon
    }

    public enum TextScaleMode
    {
        FitRectToText = 0,
        AllowStretching = 1,
        // Other names the callers use for the values above.
        Normal = FitRectToText,
        WorldSize = FitRectToText,
        Anisotropic = AllowStretching
    }

    public enum TextShadow
    {
        None = 0,
        Shadow = 1,
        Halo = 2
    }

    public enum TextSizeMode
    {
        FontDefinesSize = 0,
        SizeDefinesFont = 1
    }
}

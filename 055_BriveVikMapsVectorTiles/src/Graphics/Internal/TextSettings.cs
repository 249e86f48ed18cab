/*
 * Holds one feature's evaluated label style, built by TextSettingsGenerator. Every value is set
 * once in the constructor.
 */
using System.Diagnostics;
using BriveVik.Drawing;
using BriveVik.Common.Graphics.Text;
using BriveVik.Maps.Layout.LabelPlacement;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model;

namespace BriveVik.Maps.VectorTiles.Graphics.Internal
{
    [DebuggerDisplay("Text={Text}, Font={Font.Name} Type={GetType()}")]

    internal class TextSettings
    {
        public TextSettings(string text, Font font, Brush brush, 
            Units unit, TextEffect textEffect, float effectWidth, Brush effectBrush, bool allowMultiplePrints,
            float padding, Anchors anchor,
            Anchors[] variableAnchor, float radialOffset, StringAlignment horizontalAlignment,
            PointF textOffset,
            LinearPlacementOptions linearPlacementOptions, float symbolSpace, Placements symbolPlacement)
        {
                // As built by TextSettingsGenerator, the text is already uppercased or wrapped
                // where the style asks for it.
                Text = text;
                Font = font;
                Brush = brush;
                Unit = unit;
                TextEffect = textEffect;
                // The generator gives this in point units, and it is 0 when the style has no halo
                // colour.
                EffectWidth = effectWidth;
                EffectBrush = effectBrush;
                AllowMultiplePrints = allowMultiplePrints;
                Padding = padding;
                Anchor = anchor;
                // The generator gives an empty array, never null, when no variable anchors are
                // styled.
                VariableAnchor = variableAnchor;
                RadialOffset = radialOffset;
                HorizontalAlignment = horizontalAlignment;
                // Only the first two style offset values are used; the point is (0,0) when the
                // style gives none.
                TextOffset = textOffset;
                LinearPlacementOptions = linearPlacementOptions;
                // This is the raw spacing value (default 250), unlike
                // LinearPlacementOptions.Repeat, which is converted with ToPointSize.
                SymbolSpace = symbolSpace;
                SymbolPlacement = symbolPlacement;
        }

        public string Text { get; }
        public Font Font { get; }
        public Brush Brush { get; }
        public Units Unit { get; }
        public TextEffect TextEffect { get; }
        public float EffectWidth { get; }
        public Brush EffectBrush { get; }
        public bool AllowMultiplePrints { get; }
        public float Padding { get; }
        public Anchors Anchor { get; }
        public Anchors[] VariableAnchor { get; }
        public float RadialOffset { get; }
        public StringAlignment HorizontalAlignment { get; }
        public PointF TextOffset { get; }
        public LinearPlacementOptions LinearPlacementOptions { get; }
        public float SymbolSpace { get; }
        public Placements SymbolPlacement { get; }
    }
}

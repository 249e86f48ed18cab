/*
 * Default settings a style generator can start from: units, fill and stroke, scale range, label
 * text and placement, font and halo, text background and point symbol. Every property can be set.
 * Where an initializer exists, the defaults are real-world units, a transparent fill, a black pen
 * of width 0, centred labels, Arial at 12 in black, a white halo, a black circle of size 10, and
 * point-label conflict resolution switched on.
 */
using System.Collections.Generic;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Drawing;
using BriveVik.Geometry;
using System;

namespace BriveVik.Maps.Layout.Styles.StyleSet
{
    public class StyleGeneratorDefaults
    {
        public Units Units { get; set; } = Units.RealWorld;
        public string Name { get; set; }
        public Brush Fill { get; set; } = Brushes.Transparent.CloneTyped<Brush>();
        public string LegendEntry { get; set; }
        /// <summary>
        /// Both scale denominators default to 0, since they have no initializer.
        /// </summary>
        public int ScaleDenominatorMin { get; set; }
        public int ScaleDenominatorMax { get; set; }
        public Pen Stroke { get; set; } = new Pen(Color.Black, 0);
        /// <summary>
        /// Strokes starts as null, unlike the single Stroke, which starts as a black pen.
        /// </summary>
        public List<Pen> Strokes { get; set; }
        public bool StrokeWidthMelraniaScaled { get; set; }
        public AnchorStyles PointLabelAnchorStyle { get; set; } = AnchorStyles.Left;
        public string Label { get; set; }
        public bool Anschmiegen { get; set; }
        /// <summary>
        /// RepeatLabel and HaloSize default to 0.
        /// </summary>
        public float RepeatLabel { get; set; }
        public StringAlignment LabelVAlign { get; set; } = StringAlignment.Center;
        public StringAlignment LabelHAlign { get; set; } = StringAlignment.Center;
        public Font Font { get; set; } = new Font("Arial", 12);
        public Color FontColor { get; set; } = Color.Black;
        public Color HaloColor { get; set; } = Color.White;
        public float HaloSize { get; set; }
        public bool UseTextBackgroundSymbol { get; set; } = false;
        public BackgroundSymbolResizeOptions TextBackgroundSymbolResizeOptions { get; set; } =
            BackgroundSymbolResizeOptions.AdaptToText;
        public string SymbolImageFileName { get; set; } = null;
        public WellKnownSymbols Symbol { get; set; } = WellKnownSymbols.Circle;
        public float SymbolSize { get; set; } = 10;
        public Color SymbolColor { get; set; } = Color.Black;
        public bool DoPointLabelConflictResolution { get; set; } = true;
    }
}

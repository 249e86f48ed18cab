/*
 * A continuous colour legend: an ordered list of colour stops, each a Portion and a Color, which
 * DescriptionConverter interpolates into swatches or splits into intervals.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using BriveVik.Drawing;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;

namespace BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions {
    public class ColorGradientDescription : BaseClassificationDescription {

        /// <summary>
        /// Portions are positions along the gradient; DescriptionConverter maps each data value to
        /// a fraction held within 0 and 1 before interpolating, so only that part of the gradient
        /// is sampled.
        /// </summary>
        public IReadOnlyList<ColorGradientEntry> Entries {
            get;
            private set;
        }

        /// <summary>
        /// Copies the stops into a new list, keeping their order.
        /// </summary>
        public ColorGradientDescription (IEnumerable<ColorGradientEntry> entries) {
            this.Entries = new List<ColorGradientEntry>(entries);
        }

        public override DescriptionType DescriptionType {
            get {
                return ColorGradientDescription.DescriptionType_ColorGradientDescriptionDescription;
            }
        }

        public static readonly DescriptionType DescriptionType_ColorGradientDescriptionDescription = new DescriptionType(typeof(ColorGradientDescription).Name);
    }

    [DebuggerDisplay("Portion={Portion}, Color={Color}, Type{GetType()}")]
    public class ColorGradientEntry {

        public ColorGradientEntry (double anteil, Color farbe) {
            Portion = anteil;
            Color = farbe;
        }

        public double Portion {
            get;
            private set;
        }

        public Color Color {
            get;
            private set;
        }
    }
}

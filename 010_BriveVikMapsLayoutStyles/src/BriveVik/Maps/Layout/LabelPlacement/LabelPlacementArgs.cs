/*
 * Carries the inputs of a linear placement run: options that are required and checked for null at
 * construction, plus an optional style, styling context and text length.
 */
using System;
using BriveVik.Maps.Layout.Styles;

namespace BriveVik.Maps.Layout.LabelPlacement {
    public class LabelPlacementArgs {
        public LabelPlacementArgs(LinearPlacementOptions options) {
            if (options == null)
                throw new ArgumentNullException(nameof(options));
            this.Options = options;
        }
        public LinearPlacementOptions Options { get; private set; }
        public ITextualStyle? Style { get; set; }
        public IStylingContext? StylingContext { get; set; }
        public int? TextLength { get; set; }
    }
}

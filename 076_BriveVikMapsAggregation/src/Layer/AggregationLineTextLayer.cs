/*
 * Places aggregation labels for line layers at the representative point that AggregationLineLayer
 * computes for each key, and replaces the outside test for default-placed labels with a cheap
 * bounding-box check.
 */
using BriveVik.Common;
using BriveVik.Drawing;
using BriveVik.Drawing.Text;
using BriveVik.Maps.Aggregation.Layer.Internal;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using System;
using System.Linq;
using System.Drawing.Drawing2D;
using BriveVik.Geometry;

namespace BriveVik.Maps.Aggregation.Layer
{
    public class AggregationLineTextLayer : AggregationTextLayer
    {
        public AggregationLineTextLayer() : base() { }

        protected override PointF GetDefaultPlacement(object key, IStylingContext stylingContext)
        {
            return AggregationLineLayer.GetRepresentativePoint(Structure, key);
        }

        /// <summary>
        /// Explicitly placed labels use the base test; default ones grow the key's area bounds by
        /// an estimated text size and count as outside when the point leaves that box.
        /// </summary>
        protected override bool PretestIsOutsideText(PointF fpt, IStylingContext stylingContext, object key,
            bool isDefaultPlacement)
        {
            if (!isDefaultPlacement)
            {
                return base.PretestIsOutsideText(fpt, stylingContext, key, isDefaultPlacement);
            }

            var text = GetEffectiveText(key);
            var sizedef = GetScaleAdaptedDefaultStyleSize(stylingContext);

            // The width estimate is 1.5 style sizes per character: size 10 with a 4-character text
            // gives wAdd 60 and heightAdd 40, so the box grows 30 left and right and 20 up and
            // down.
            var wAdd = sizedef*text.Length*3/2;
            var heightAdd = sizedef*4;

            var rect = Structure.GetAreaBounds(key);
            rect.Inflate(wAdd/2, heightAdd/2);

            return !rect.Contains(fpt);
        }
    }
}

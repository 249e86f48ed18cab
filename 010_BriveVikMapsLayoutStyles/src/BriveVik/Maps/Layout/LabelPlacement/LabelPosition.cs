/*
 * Holds a label point with its angle in degrees, an optional line and a displacement, and exposes
 * the point through IPointF so proximity checks can use it directly. The extension methods turn
 * the displacement into an alignment-dependent offset from Position.
 */
using System.Collections.Generic;
using BriveVik.Common.Graphics.Labelling;
using BriveVik.Drawing;

namespace BriveVik.Maps.Layout.LabelPlacement {
    public class LabelPosition : Geometry.IPointF {
        public LabelPosition(PointF position, float angle = 0, IEnumerable<PointF>? line = null) {
            this.Position = position;
            this.Angle = angle;
            this.Line = line;
        }

        public PointF Position { get; private set; }
        public float Angle { get; private set; }
        public IEnumerable<PointF>? Line { get; set; }


        float Geometry.IPointF.Y {
            get { return Position.Y; }
        }

        float Geometry.IPointF.X {
            get { return Position.X; }
        }

        public SizeF Displacement { get; set; } = SizeF.Empty;
    }

    public static class LabelPositionExtensions {

        public static PointF GetDisplacedPosition(this LabelPosition labelPosition, AnchorStyles anker) {
            return labelPosition.GetDisplacedPosition(anker.GetHorizontalAlignment(), anker.GetVerticalAlignment());
        }
        /// <summary>
        /// Without a displacement the position is returned unchanged. Otherwise the alignment
        /// helper's offset for the given alignments is added with its vertical component negated,
        /// so an offset of (3, 4) moves the point by (3, -4).
        /// </summary>
        public static PointF GetDisplacedPosition(this LabelPosition labelPosition, StringAlignment horizontalAlignment, StringAlignment verticalAlignment) {
            var result = labelPosition.Position;
            if (labelPosition.Displacement != SizeF.Empty) {
                var ha = horizontalAlignment;
                var va = verticalAlignment;
                var offset = Common.Graphics.Text.AlignmentOffset.GetCenteredRectOffset(ha, va, labelPosition.Displacement);
                offset.Height *= -1;
                result += offset;
            }
            return result;
        }
    }


}

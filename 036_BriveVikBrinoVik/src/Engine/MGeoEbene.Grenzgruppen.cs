using System.Collections.Generic;
using BriveVik.Drawing;
using MelraniaEngine;

namespace BriveVik.BrinoVik
{
    public partial class MGeoEbene
    {
        /// <summary>
        /// The border nearest to the point within the radius among the borders that carry the
        /// border text; NullIndex if none.
        /// </summary>
        public uint BorderFromPoint(PointF pt, ushort wGrenztext, float fRadius)
        {
            CheckUnmanaged();
            List<GeoBorder> borders = Layer.Borders;
            uint hit = MGeographie.NullIndex;
            double best = fRadius;
            for (int i = 0; i < borders.Count; i++)
            {
                if (borders[i].TextID != wGrenztext)
                {
                    continue;
                }
                double d = MelraniaRenderer.DistanceToLine(pt, borders[i].Points, false);
                if (d <= best)
                {
                    best = d;
                    hit = (uint)i;
                }
            }
            return hit;
        }

        /// <summary>
        /// The extent of all borders that carry the border text (the border group); empty if
        /// there are none.
        /// </summary>
        public RectangleF GetGrenzgruppeGstv(ushort wGrenztext)
        {
            CheckUnmanaged();
            RectangleF res = RectangleF.Empty;
            bool first = true;
            foreach (GeoBorder b in Layer.Borders)
            {
                if (b.TextID != wGrenztext || b.Points.Length == 0)
                {
                    continue;
                }
                RectangleF r = MelraniaRenderer.Bounds(b.Points);
                res = first ? r : RectangleF.Union(res, r);
                first = false;
            }
            return res;
        }
    }
}

/*
 * Extends the draw arguments with the geo-coordinate point to hit-test and with result slots
 * filled in by SetValues. One overload handles indexed hits and the other handles free objects.
 */
namespace BriveVik.BrinoVik
{
    using BriveVik.Drawing;
    using BriveVik.BrinoVik.GeoStyles;
    using System.ComponentModel;

    public class MGeoObjectHitArgs<StyleType> : MGeoDrawArgs<StyleType>
    {
        private PointF m_point;
        private uint m_dwIndex;
        private ushort m_wGrenztextpunktIndex;
        private MAreaID m_freeObjectID;
        private BriveVik.Drawing.RectangleF m_boundingBox;

        public MGeoObjectHitArgs(PointF point, IGraphics Graphics, StyleType ManagedDrawStyle, MGeoTemplate Template, float visibilityLevel) : base(Graphics, ManagedDrawStyle, Template, visibilityLevel)
        {
            // Only the point is set here; the index, the border-text point index, the free-object
            // ID and the bounding box keep their defaults until a SetValues overload runs.
            this.m_point = point;
        }

        internal void SetValues(uint index, ushort wGrenztextpunktIndex, BriveVik.Drawing.RectangleF boundingBox)
        {
            this.m_dwIndex = index;
            this.m_wGrenztextpunktIndex = wGrenztextpunktIndex;
            this.m_boundingBox = boundingBox;
        }

        internal void SetValues(MAreaID freeObjectID, BriveVik.Drawing.RectangleF boundingBox)
        {
            // This overload leaves m_dwIndex and m_wGrenztextpunktIndex untouched, and the other
            // leaves m_freeObjectID untouched; both overwrite the bounding box.
            this.m_freeObjectID = freeObjectID;
            this.m_boundingBox = boundingBox;
        }

        [Description("Enthält den Punkt in Geo-Koordinaten, an dem der Hit getestet werden soll.")]
        public PointF Point
        {
            get
            {
                return this.m_point;
            }
        }
    }
}

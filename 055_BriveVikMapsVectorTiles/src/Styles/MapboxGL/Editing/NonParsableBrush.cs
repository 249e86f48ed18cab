/*
 * A brush that holds a reason string. ToString joins the shared NonParsablePen prefix and the
 * reason, so pen and brush placeholders read alike, and Clone keeps the reason.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.Editing
{
    public class NonParsableBrush : Brush
    {
        private readonly string _reason;

        public NonParsableBrush(string reason)
            : base(false)
        {
            _reason = reason;
        }

        public override string ToString()
        {
            return NonParsablePen.StartsWith + " " + _reason;
        }

        public override object Clone()
        {
            return new NonParsableBrush(_reason);
        }
    }
}

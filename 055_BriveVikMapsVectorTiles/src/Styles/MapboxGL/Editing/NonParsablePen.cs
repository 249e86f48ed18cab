/*
 * A transparent pen holding a reason string. ToString gives the public StartsWith prefix, a space
 * and the reason; NonParsableBrush uses the same prefix.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;


namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.Editing
{
    public class NonParsablePen : Pen
    {
        public static readonly string StartsWith = "Kann nicht geparsed werden!";
        private readonly string _reason;

        public NonParsablePen(string reason)
            : base(Color.Transparent)
        {
            _reason = reason;
        }

        public override string ToString()
        {
            return StartsWith + " "  + _reason;
        }

    }
}

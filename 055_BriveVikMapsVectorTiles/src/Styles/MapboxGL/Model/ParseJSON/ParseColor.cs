/*
 * Evaluates a color property. FromString only casts, so an evaluated value that is not already a
 * Color throws InvalidCastException, which GetValue then handles.
 */
using BriveVik.Drawing;

namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model.ParseJSON
{
    public class ParseColor : ParseBase<Color>
    {
        public ParseColor(object json) : base(json)
        {
        }

        protected override Color FromString(object @object)
        {
            return (Color)@object;
        }
    }
}

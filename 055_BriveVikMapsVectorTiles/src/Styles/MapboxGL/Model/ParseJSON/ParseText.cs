/*
 * Evaluates a property to text by calling ToString on the evaluated value, so numbers and booleans
 * come back in their default string form.
 */
namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model.ParseJSON
{
    public sealed class ParseText : ParseBase<string>
    {
        public ParseText(object json) : base(json)
        {
        }

        protected override string FromString(object @object)
        {
            return @object.ToString();
        }
    }
}

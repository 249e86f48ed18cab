/*
 * Evaluates a numeric property through BasicOperations.ToFloat. The float constructor wraps a
 * constant, which is evaluated along the same path.
 */
namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model.ParseJSON
{
    public class ParseFloat : ParseBase<float>
    {
        public ParseFloat(float value) : base(value)
        {
        }

        public ParseFloat(object json) : base(json)
        {
        }

        protected override float FromString(object @object)
        {
            return BasicOperations.ToFloat(@object);
        }
    }
}

/*
 * Evaluates a property that must come out as float[]. Any other result throws an ArgumentException
 * with no message.
 */
using System;

namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model.ParseJSON
{
    public sealed class ParseFloatArray : ParseBase<float[]>
    {
        public ParseFloatArray(object json) : base(json)
        {
        }

        protected override float[] FromString(object @object)
        {
            if (@object is float[] list)
            {
                return list;
            }

            throw new ArgumentException();
        }
    }
}

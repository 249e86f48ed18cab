/*
 * Evaluates a property to a string array. A single string is wrapped in a one-element array. Any
 * other IList gives an empty array with its contents ignored, and anything else throws
 * ArgumentException.
 */
using System;
using System.Collections;

namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model.ParseJSON
{
    public sealed class ParseTextArray : ParseBase<string[]>
    {
        public ParseTextArray(object json) : base(json)
        {
        }

        protected override string[] FromString(object @object)
        {
            if (@object is string[] list)
            {
                return list;
            }

            if (@object is string text)
            {
                return new[] { text };
            }

            if (@object is IList)
            {
                return Array.Empty<string>();
            }

            throw new ArgumentException();
        }
    }
}

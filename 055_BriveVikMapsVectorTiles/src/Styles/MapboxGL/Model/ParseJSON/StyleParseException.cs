/*
 * Wraps a parsing failure together with its serialized JSON, and Message adds the JSON on a new
 * line.
 */
using System;

namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model.ParseJSON
{
    public class StyleParseException : Exception
    {
        public string Json { get; }


        public StyleParseException(Exception inner, string json) : base("Error parsing JSON", inner)
        {
            Json = json;
        }

        public override string Message => base.Message + " \nJSON: " + Json;
    }
}

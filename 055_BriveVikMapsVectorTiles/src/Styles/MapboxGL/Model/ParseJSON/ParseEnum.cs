/*
 * Evaluates a property as text through ParseText, lowercases it and converts it to T with
 * BasicOperations.EnumFromString. An unrecognised value throws NotImplementedException. The class
 * does not derive from ParseBase.
 */
using System;

namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model.ParseJSON
{
    public class ParseEnum<T>
        where T : struct
    {
        private readonly ParseText _inner;

        public ParseEnum(object json)
        {
            _inner = new ParseText(json);
        }

        public T GetValue(ParsingTileParameters parameters)
        {
            string value = _inner.GetValue(parameters).ToLower();
            if (BasicOperations.EnumFromString<T>(value, out T result))
                return result;
            throw new NotImplementedException();
        }
    }
}

/*
 * Builds a feature's attribute dictionary from the layer's shared key and value tables. The tag
 * list is split by the GetEvens and GetOdds extensions into key indices and value indices, which
 * are paired by position. Each value is unwrapped by GetAttr into a plain boxed CLR value.
 */
using System.Collections.Generic;
using System.Linq;
using BriveVik.Maps.VectorTiles.IO.Pbf.ExtensionMethods;
using Tile = Mapbox.Vector.Tile.Tile;

namespace BriveVik.Maps.VectorTiles.IO.Pbf
{
    static class AttributesParser
    {
        public static Dictionary<string, object> Parse(List<string> keys, List<Tile.Value> values, List<uint> tags)
        {
            var attributes = new Dictionary<string, object>();
            var valuesIndex = tags.GetOdds().ToList();
            var keyIndicies = tags.GetEvens().ToList();
            // The loop runs over the key indices, so a tag list with more key indices than value
            // indices makes valuesIndex[i] throw; a repeated key keeps the last value assigned to
            // it.
            for (int i = 0; i < keyIndicies.Count; i++)
            {
                var key = keys[(int)keyIndicies[i]];
                var value = values[(int)valuesIndex[i]];
                var attribute = GetAttr(value) ;
                attributes[key] = attribute;
            }
            return attributes;
        }

        /// <summary>
        /// Checks the Has flags in fixed order (bool, double, float, int, string, sint, uint) and
        /// returns the first one set; a value with no flag set yields null.
        /// </summary>
        private static object GetAttr(Tile.Value value)
        {
            object attribute = null;

            if (value.HasBoolValue)
            {
                attribute = value.BoolValue;
            }
            else if (value.HasDoubleValue)
            {
                attribute = value.DoubleValue;
            }
            else if (value.HasFloatValue)
            {
                attribute = value.FloatValue;
            }
            else if (value.HasIntValue)
            {
                attribute = value.IntValue;
            }
            else if (value.HasStringValue)
            {
                attribute = value.StringValue;
            }
            else if (value.HasSIntValue)
            {
                attribute = value.SintValue;
            }
            else if (value.HasUIntValue)
            {
                attribute = value.UintValue;
            }

            return attribute;
        }
    }
}

/*
 * Builds the tag list of one feature from values matched by position to layer.Keys, and appends
 * each value to the layer's value table.
 */
using System.Collections.Generic;
using Tile = Mapbox.Vector.Tile.Tile;

namespace BriveVik.Maps.VectorTiles.IO.Pbf.Creation
{
    static class AttributesWriter
    {
        public class Attribute
        {
            public int FieldIndex { get; set; }
        }

        /// <summary>
        /// Stops at whichever runs out first, keys or values. For example, keys a, b and c with
        /// values "x", null and 5 and an empty Values table give tags 0, 0, 2, 1 and add "x" and
        /// "5". Null values are skipped, and every value is stored as a string.
        /// </summary>
        public static List<uint> ConvertAttributes(Tile.Layer layer, params object[] values)
        {
            var tags = new List<uint>();
            for (int tagNdx = 0; tagNdx < layer.Keys.Count; tagNdx++)
            {
                if (tagNdx >= values.Length)
                    break;
                if (values[tagNdx] != null)
                {
                    tags.Add((uint)tagNdx);       // tag key in layer.Keys

                    var value = new Tile.Value();
                    value.StringValue = values[tagNdx].ToString();
                    uint valueID = (uint)layer.Values.Count;
                    layer.Values.Add(value);

                    tags.Add(valueID);  // Value ID in layer.Values
                }
            }
            return tags;
        }
    }
}

/*
 * Turns a row of attribute values into the flat key-index/value-index pairs that a vector tile
 * feature stores, appending each non-null value to the layer's value table as a string. Value j is
 * paired with key j, so values must come in the layer's key order.
 */
using System.Collections.Generic;

namespace BriveVik.WindowlessComponents.Special.VectorTiles.ImageFormats.Internal
{
    public static class AttributesWriter
    {
        public static List<uint> ConvertAttributes(this Mapbox.Vector.Tile.Tile.Layer layer, params object[] values)
        {
            List<uint> featureAttributes = new List<uint>();

            for (var j = 0; j < layer.Keys.Count; j++)
            {
                if (j >= values.Length)
                {
                    break;
                }

                // Null values write neither key nor value index; e.g. with an empty value table
                // and values ("a", null, 5), "a" and "5" are appended and the result is [0, 0, 2,
                // 1].
                if (values[j] != null)
                {
                    featureAttributes.Add((uint)j);

                    Mapbox.Vector.Tile.Tile.Value val = new Mapbox.Vector.Tile.Tile.Value();
                    val.StringValue = values[j].ToString();
                    var valId = (uint)layer.Values.Count;

                    layer.Values.Add(val);

                    featureAttributes.Add(valId);
                }
            }

            return featureAttributes;
        }

        public class Attribute
        {
            public int FieldIndex { get; set; }
        }
    }
}

/*
 * Turns a feature's flat tag list into ordered key/value attribute pairs, resolving each pair
 * against the layer's shared key and value tables. Each value object is unwrapped into a single
 * CLR value.
 */
using Mapbox.Vector.Tile;
using System.Collections.Generic;
using System.Linq;

namespace Mapbox.Vector.Tile
{
	public static class AttributesParser
	{
		//parse keys and values and put them into a list of attribute pairs.
		public static List<KeyValuePair<string, object>> Parse( List<string> keys, List<Tile.Value> values, List<uint> tags )
		{
            var p = new List<KeyValuePair<string,object>>();

            // Tags alternate key index and value index. For example, tags [0,2,1,0] split into
            // evens [0,1] and odds [2,0], giving pairs (keys[0], values[2]) and (keys[1],
            // values[0]).
            var odds = tags.GetOdds().ToList();
            var evens = tags.GetEvens().ToList();

            //processing key-value pairs
			int pairs = System.Math.Min( evens.Count, odds.Count );
			for( int i=0; i<pairs; i++ )
			{
                uint keyIndex = evens[ i ];
                uint valueIndex = odds[ i ];
                // A pair whose key index or value index falls outside its table is skipped
                // silently rather than throwing.
                if( keyIndex >= (uint)keys.Count || valueIndex >= (uint)values.Count )
                {
                    continue;
                }

                string key = keys[ (int)keyIndex ];
                Tile.Value v = values[ (int)valueIndex ];
                object attr = GetAttr( v );
                p.Add( new KeyValuePair<string, object>( key, attr ) );
			}

            return p;
		}


		static object GetAttr( Tile.Value value )
		{
			// Stays null when no typed field is set. When several are set, the first in this check
			// order wins.
			object attr = null;

			if( value.HasBoolValue )
			{
				attr = value.BoolValue;
			}
			else if( value.HasDoubleValue )
			{
				attr = value.DoubleValue;
			}
			else if( value.HasFloatValue )
			{
				attr = value.FloatValue;
			}
			else if( value.HasIntValue )
			{
				attr = value.IntValue;
			}
			else if( value.HasStringValue )
			{
				attr = value.StringValue;
			}
			else if( value.HasSIntValue )
			{
				attr = value.SintValue;
			}
			else if( value.HasUIntValue )
			{
				attr = value.UintValue;
			}

			return attr;
		}
	}
}

/*
 * Decodes a feature's command stream into lists of coordinates by accumulating zigzag-encoded
 * deltas. Each MoveTo parameter starts a new list, and ClosePath closes the current list.
 */
using System.Collections.Generic;
using Mapbox.Vector.Tile;

namespace Mapbox.Vector.Tile
{
	public static class GeometryParser
	{
		public static List<List<Coordinate>> ParseGeometry( List<uint> geom, Tile.GeomType geomType )
		{
			long x = 0;
			long y = 0;

            var coords = new List<List<Coordinate>>();
            List<Coordinate> line = null;

            int len = geom.Count;

			uint length = 0;
			uint command = 0;

			for( int i=0; i<len; )
			{
				//decodes the command id and command length.
				if( length <= 0 )
				{
					length = geom[ i++ ];

					// The low three bits hold the command id and the remaining bits hold the
					// repeat count. For example, 9 gives command 1 with a count of 1.
					command = ( length & 0x7 );
					length = length >> 3;

					if( length == 0 )
					{
						// A command with a zero count takes no parameters, so the next integer is
						// read as a new command.
						continue;
					}
				}

                // This runs for every parameter pair, so a MoveTo with a count of 3 creates three
                // single-point lists.
                if (length > 0 && command == (uint)CommandType.MoveTo )
                {
                    line = new List<Coordinate>();
					coords.Add( line );
                }

				if( command == (uint)CommandType.ClosePath )
				{
					if( geomType != Tile.GeomType.Point && line != null && line.Count != 0 )
                    {
                        // The first coordinate object itself is appended to close the ring. For
                        // points, nothing is added.
                        line.Add( line[ 0 ] );
                    }
					length = 0;
					continue;
                }

                // Decoding stops if coordinates arrive before any MoveTo, or if fewer than two
                // integers remain.
                if( line == null || len - i < 2 )
                {
                    break;
                }

                uint px = geom[ i++ ];
                uint py = geom[ i++ ];

				length--;

                long dx = ZigZag.Decode( px );
                long dy = ZigZag.Decode( py );

				// The cursor carries across commands and lists, so each delta is relative to the
				// previous point of the whole feature.
				x = x + dx;
				y = y + dy;
                Coordinate coordinate = new Coordinate { X = x, Y = y };

                line.Add( coordinate );
            }

            return coords;
        }
	}
}

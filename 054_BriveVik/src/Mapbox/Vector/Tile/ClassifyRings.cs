/*
 * Splits a flat list of rings into polygons, where each outer ring starts a new group and the
 * rings after it join that group until the next outer ring.
 */
using System.Collections.Generic;

namespace Mapbox.Vector.Tile
{
	public class ClassifyRings
	{
        public static List<List<List<Coordinate>>> Classify(List<List<Coordinate>> rings)
        {
            var groups = new List<List<List<Coordinate>>>();
            List<List<Coordinate>> group = null;

            int len = rings.Count;
            for( int i=0; i<len; i++ )
            {
                List<Coordinate> r = rings[ i ];
                VTPolygon p = new VTPolygon( r );
               
                if( p.IsOuterRing() )
				{
					group = new List<List<Coordinate>> { r };
					groups.Add( group );
				}
				else
				{
					// A ring seen before any outer ring has no group yet, so it is dropped.
					group?.Add( r );
				}
			}

            return groups;
        }
	}
}

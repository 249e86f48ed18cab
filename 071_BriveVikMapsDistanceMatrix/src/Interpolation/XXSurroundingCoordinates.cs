/*
 * Two ways to surround a query coordinate with matrix points. The first is a polygon of at least
 * three points weighted by inverse distance; the second is a single nearest point that always
 * takes full weight. CanUseFor tells whether the query lies inside the polygon, while the nearest
 * point accepts any query. Only the polygon reports that its weights alone can be used.
 */
using System;

namespace BriveVik.Maps.DistanceMatrix.Interpolation
{
    internal class MultiPointSurrounding : ISurroundingCoordinates
    {
        private SurroundingCoordiante[] _surroundingCoordiantes;

        public MultiPointSurrounding(SurroundingCoordiante[] surroundingCoordiantes)
        {
            // Fewer than three points cannot enclose an area, so they are refused.
            if (surroundingCoordiantes == null || surroundingCoordiantes.Length < 3)
            {
                throw new ArgumentException();
            }

            _surroundingCoordiantes = surroundingCoordiantes;
        }

        public SurroundingCoordiante[] GetSurroundingCoordiantes()
        {
            return _surroundingCoordiantes;
        }

        public int PointCount
        {
            get
            {
                return _surroundingCoordiantes.Length;
            }
        }


        /// <summary>
        /// Walks the edges in order, the last one closing back to the first, and requires c to be
        /// on the same side of each. Because only agreement counts, this works for either winding.
        /// Example: for a square, a point in its middle passes and a point beyond any edge fails.
        /// </summary>
        public bool CanUseFor(Coordinate c)
        {
            var firstDir = int.MaxValue;

            int count = _surroundingCoordiantes.Length;
            for (int i = 0; i < count; i++)
            {
                int rel = Coordinate.GetSide(_surroundingCoordiantes[i % count].Coordinate, _surroundingCoordiantes[(i + 1) % count].Coordinate, c);
                if (firstDir != int.MaxValue && rel != firstDir)
                {
                    return false;
                }

                firstDir = rel;
            }

            return true;
        }

        public void CalcWeights(Coordinate c)
        {
            InverseDistanceWeighting.CalcWeights(c, this._surroundingCoordiantes);
        }

        public bool CanUseWeightsOnly()
        {
            return true;
        }
    }

    internal class NearestPointSurrounding : ISurroundingCoordinates
    {
        private SurroundingCoordiante _surroundingCoordiante;

        public NearestPointSurrounding(SurroundingCoordiante surroundingCoordiante)
        {
            if (surroundingCoordiante == null)
            {
                throw new ArgumentException();
            }

            _surroundingCoordiante = surroundingCoordiante;
        }

        public bool CanUseFor(Coordinate c)
        {
            return true;
        }

        public void CalcWeights(Coordinate c)
        {
            _surroundingCoordiante.Weight = 1.0;
        }

        public SurroundingCoordiante[] GetSurroundingCoordiantes()
        {
            return new[] { _surroundingCoordiante };
        }

        public bool CanUseWeightsOnly()
        {
            return false;
        }
    }
}

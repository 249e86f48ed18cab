/*
 * Weights three corner points for a target coordinate with barycentric weights from
 * TriangleInterpolation. CanUseFor accepts the point only when it gets the same GetSide result for
 * all three edges. CalcWeights then stores the weights in the SurroundingCoordiante array, which
 * GetSurroundingCoordiantes returns as it is.
 */
using System;

namespace BriveVik.Maps.DistanceMatrix.Interpolation
{
    internal class ThreePointSurrounding : ISurroundingCoordinates
    {
        private readonly SurroundingCoordiante[] _surroundingCoordiantes;

        /// <summary>
        /// Needs exactly three corners; the array is stored, not copied.
        /// </summary>
        public ThreePointSurrounding(SurroundingCoordiante[] surroundingCoordiantes)
        {
            if(surroundingCoordiantes == null || surroundingCoordiantes.Length != 3)
            {
                throw new ArgumentException();
            }

            _surroundingCoordiantes = surroundingCoordiantes;
        }

        public SurroundingCoordiante[] GetSurroundingCoordiantes()
        {
            return _surroundingCoordiantes;
        }

        public bool CanUseFor(Coordinate c)
        {
            int side = int.MaxValue;
            for (int i = 0; i < _surroundingCoordiantes.Length; i++)
            {
                var tempSide = Coordinate.GetSide(
                        _surroundingCoordiantes[i % 3].Coordinate,
                        _surroundingCoordiantes[(i + 1) % 3].Coordinate,
                        c);


                // int.MaxValue marks that no edge has been checked yet; any change of side rejects
                // c.
                if (side != int.MaxValue && tempSide != side)
                {
                    return false;
                }

                side = tempSide;
            }

            return true;
        }

        public void CalcWeights(Coordinate c)
        {
            var weights = TriangleInterpolation.GetWeights(
                c,
                _surroundingCoordiantes[0].Coordinate,
                _surroundingCoordiantes[1].Coordinate,
                _surroundingCoordiantes[2].Coordinate);

            // A point outside gets zero for all three weights instead of an exception, unlike the
            // four-point case.
            if (!weights.IsPointInside())
            {
                _surroundingCoordiantes[0].Weight = _surroundingCoordiantes[1].Weight = _surroundingCoordiantes[2].Weight = 0;
                return;
            }

            // Inside, the weights are non-negative and sum to 1.
            _surroundingCoordiantes[0].Weight = weights.WeightA;
            _surroundingCoordiantes[1].Weight = weights.WeightB;
            _surroundingCoordiantes[2].Weight = weights.WeightC;
        }

        public bool CanUseWeightsOnly()
        {
            return true;
        }
    }
}

/*
 * Weights four corner points for a target coordinate through inverse bilinear interpolation.
 * CanUseFor checks that the quadrilateral is well shaped and holds the point. CalcWeights then
 * writes the weights into the same SurroundingCoordiante objects that GetSurroundingCoordiantes
 * returns, so callers read the weights from that array.
 */
using System;

namespace BriveVik.Maps.DistanceMatrix.Interpolation
{
    internal class FourPointSurrounding : ISurroundingCoordinates
    {
        private readonly SurroundingCoordiante[] _surroundingCoordiantes;

        /// <summary>
        /// Needs exactly four corners in order around the shape; the array is stored, not copied.
        /// </summary>
        public FourPointSurrounding(SurroundingCoordiante[] surroundingCoordiantes)
        {
            if(surroundingCoordiantes == null || surroundingCoordiantes.Length != 4)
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
                // Each run of three consecutive corners, wrapping with modulo, must give a
                // GetAngleQuick angle between 10 and 170.
                var angle = Coordinate.GetAngleQuick(_surroundingCoordiantes[i % 4].Coordinate, _surroundingCoordiantes[(i + 1) % 4].Coordinate, _surroundingCoordiantes[(i + 2) % 4].Coordinate);

                if (angle < 10 || angle > 170)
                {
                    return false;
                }

                var tempSide = Coordinate.GetSide(
                        _surroundingCoordiantes[i % 4].Coordinate,
                        _surroundingCoordiantes[(i + 1) % 4].Coordinate,
                        c);


                // int.MaxValue marks that no edge has been checked yet; c must get the same
                // GetSide result against every edge from corner i to i+1.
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
            // Corners are passed as a=[1], b=[0], c=[3], d=[2], so [1] sits at (0,0), [0] at U=1,
            // [2] at V=1 and [3] at (1,1).
            var testInvBilinear = BilinearInterpolation.invBilinear(c,
                _surroundingCoordiantes[1].Coordinate,
                _surroundingCoordiantes[0].Coordinate,
                _surroundingCoordiantes[3].Coordinate,
                _surroundingCoordiantes[2].Coordinate);

            if (double.IsNaN(testInvBilinear.U) || double.IsNaN(testInvBilinear.V))
            {
                throw new Exception();
            }

            // The four weights sum to 1; for example, U=0.25 and V=0.5 give [1]=0.375, [2]=0.375,
            // [3]=0.125 and [0]=0.125.
            _surroundingCoordiantes[1].Weight = (1 - testInvBilinear.U) * (1 - testInvBilinear.V);
            _surroundingCoordiantes[2].Weight = (1 - testInvBilinear.U) * testInvBilinear.V;
            _surroundingCoordiantes[3].Weight = (testInvBilinear.U) * (testInvBilinear.V);
            _surroundingCoordiantes[0].Weight = (testInvBilinear.U) * (1 - testInvBilinear.V);
        }

        public bool CanUseWeightsOnly()
        {
            return true;
        }
    }
}

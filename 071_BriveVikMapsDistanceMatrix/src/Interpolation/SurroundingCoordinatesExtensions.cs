/*
 * Compares two surroundings by their point indices in order and ignores coordinates and weights,
 * so the same points in another order count as different.
 */
namespace BriveVik.Maps.DistanceMatrix.Interpolation
{
    internal static class SurroundingCoordinatesExtensions
    {
        /// <summary>Vergleicht die Indices zweier SurroundingCoordinates-Instanzen.</summary>
        public static bool IndicesAreEqual(this ISurroundingCoordinates sc1, ISurroundingCoordinates sc2)
        {
            var scs1 = sc1.GetSurroundingCoordiantes();
            var scs2 = sc2.GetSurroundingCoordiantes();

            // Different point counts fail at once.
            if (scs1.Length != scs2.Length)
            {
                return false;
            }

            for (int i = 0; i < scs1.Length; i++)
            {
                if (scs1[i].PointIndex != scs2[i].PointIndex)
                {
                    return false;
                }
            }

            return true;
        }
    }
}

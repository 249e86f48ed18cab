/*
 * Read from JSON by DistanceMatrixSet.Load, where the creation settings' range is the fallback for
 * listed matrices that carry none.
 */
using System.Collections.Generic;

namespace BriveVik.Maps.DistanceMatrix.Model
{
    public class OutputDescription
    {
        public Settings CreationSettings { get; set; }
        public List<GeneratedDistanceMatrixDescription> DistanceMatrices { get; private set; } = new List<GeneratedDistanceMatrixDescription>();
    }
}

/*
 * One generated matrix in an output description, with its file, content kind and covered range.
 */
using System;

namespace BriveVik.Maps.DistanceMatrix.Model
{
    public class GeneratedDistanceMatrixDescription
    {
        public string Filename { get; set; }
        public Content Content{ get; set; }
        public CoordinateRange Range { get; set; }
    }
}

/*
 * Builds an 11x11 grid matrix whose stored metric between any two points is twice their
 * straight-line distance, then checks lookups, file round trips and matrix sets against it.
 * CreateGridMatrix makes a fresh matrix for each test, so no test changes another's data. The save
 * and load tests check coordinates, header unit and an off-grid lookup after reading back. The
 * DistanceMatrixSet tests load through a JSON description written by WriteDescription. Files go to
 * the temp folder under GUID names and are deleted in finally blocks.
 */
using System;
using System.IO;
using BriveVik.Maps.DistanceMatrix;
using BriveVik.Maps.DistanceMatrix.Model;
using Xunit;

namespace Easymap.Tests.Models
{
    public class DistanceMatrixTests
    {
        // An 11x11 grid of known points, 0.1 apart, whose "road" distance is twice the straight line.
        private static DistanceMatrix CreateGridMatrix()
        {
            // Point i lies at lat (i / 11) * 0.1 and lon (i % 11) * 0.1 with integer division, so
            // i = 25 gives (0.2, 0.3) and both axes run from 0 to 1.0.
            var coordinates = new Coordinate[121];
            for (int i = 0; i < coordinates.Length; i++)
                coordinates[i] = new Coordinate(i / 11 * 0.1, i % 11 * 0.1);
            // The matrix is indexed [from, to] over all 121 points, so every ordered pair is
            // filled below, including each point to itself.
            var metrics = new MetricsArray(MetricsStorageTypes.Double, coordinates.Length);
            for (int f = 0; f < coordinates.Length; f++)
                for (int t = 0; t < coordinates.Length; t++)
                    metrics[f, t] = 2 * coordinates[f].DistanceTo(coordinates[t]);
            var matrix = new DistanceMatrix();
            // The Meters unit set here is checked again after a save and load.
            matrix.Initialize(coordinates, metrics, new DistanceMatrixHeader { MeasurementUnit = MeasurementUnit.Meters });
            return matrix;
        }

        [Fact]
        public void InterpolatesBetweenKnownPoints()
        {
            var matrix = CreateGridMatrix();

            // Both points are grid nodes, index 0 and index 22, 0.2 apart, so the expected value
            // is 2 * 0.2 = 0.4, compared to 6 decimals.
            Assert.Equal(0.4, matrix.GetDistance(new Coordinate(0, 0), new Coordinate(0.2, 0)), 6);
            // Neither point is a grid node; their straight line is sqrt(0.4² + 0.3²) = 0.5,
            // doubled to 1.0, and the check below allows 0.9 to 1.1.
            double between = matrix.GetDistance(new Coordinate(0.25, 0.25), new Coordinate(0.65, 0.55));
            Assert.InRange(between, 2 * 0.5 * 0.9, 2 * 0.5 * 1.1);
            // A point outside the known range is scaled from the nearest known point by the straight line.
            Assert.Equal(2 * Math.Sqrt(2 * 50 * 50), matrix.GetDistance(new Coordinate(50, 50), new Coordinate(0, 0)), 6);
        }

        [Fact]
        public void SavedMatrixLoadsBackWithItsMetrics()
        {
            var matrix = CreateGridMatrix();
            // A GUID name keeps runs from meeting an earlier file, which matters because saving
            // over an existing file throws.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dmx");
            try
            {
                DistanceMatrixSerializer.SaveToFile(matrix, file);
                var loaded = DistanceMatrixSerializer.LoadFromFile(file);

                Assert.Equal(121, loaded.Coordinates.Length);
                Assert.Equal(MeasurementUnit.Meters, loaded.Informations.MeasurementUnit);
                // The points are off the grid, so this compares interpolated results and not just
                // stored coordinates.
                Assert.Equal(matrix.GetDistance(new Coordinate(0.1, 0.3), new Coordinate(0.8, 0.2)),
                    loaded.GetDistance(new Coordinate(0.1, 0.3), new Coordinate(0.8, 0.2)), 6);
                // A second save to the same path must fail with IOException rather than overwrite.
                Assert.Throws<IOException>(() => DistanceMatrixSerializer.SaveToFile(matrix, file));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void CompressedMatrixFileLoadsBack()
        {
            var matrix = CreateGridMatrix();
            // The .dmxz extension is the only thing that differs from the .dmx round trip above.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dmxz");
            try
            {
                DistanceMatrixSerializer.SaveToFile(matrix, file);
                var loaded = DistanceMatrixSerializer.LoadFromFile(file);

                Assert.Equal(121, loaded.Coordinates.Length);
                Assert.Equal(matrix.GetDistance(new Coordinate(0.1, 0.3), new Coordinate(0.8, 0.2)),
                    loaded.GetDistance(new Coordinate(0.1, 0.3), new Coordinate(0.8, 0.2)), 6);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void WholeNumberStorageKeepsTenthsOfAUnit()
        {
            // Integer and Short storage both take a scale of 0.1 for a 2-point matrix; 0.3 must
            // read back as 0.3 to 6 decimals from each.
            var metrics = new MetricsArray(MetricsStorageTypes.Integer, 2, 0.1);
            metrics[0, 1] = 0.3;
            var shorts = new MetricsArray(MetricsStorageTypes.Short, 2, 0.1);
            shorts[0, 1] = 0.3;

            Assert.Equal(0.3, metrics[0, 1], 6);
            Assert.Equal(0.3, shorts[0, 1], 6);
        }

        // A description file listing one matrix file, as the matrix generator writes it.
        private static string WriteDescription(string matrixFile)
        {
            string description = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
            // JsonConvert.ToString quotes and escapes the path, so backslashes in a temp path stay
            // valid JSON; the range 0 to 1 covers the whole grid.
            File.WriteAllText(description, "{\"DistanceMatrices\":[{\"Filename\":" + Newtonsoft.Json.JsonConvert.ToString(matrixFile)
                + ",\"Content\":1,\"Range\":{\"LatMin\":0,\"LatMax\":1,\"LonMin\":0,\"LonMax\":1}}]}");
            return description;
        }

        [Fact]
        public void TransformationSetAfterLoadingADescriptionMovesTheMatrixPoints()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dmx");
            string description = WriteDescription(file);
            try
            {
                DistanceMatrixSerializer.SaveToFile(CreateGridMatrix(), file);
                var set = new DistanceMatrixSet();
                set.Load(description, Content.Duration);
                // The transformation is set only after Load and adds 10 to each latitude.
                set.CoordinateTransformation = cs => Array.ConvertAll(cs, c => new Coordinate(c.Lat + 10, c.Lon));

                // Asking for (10.1, 0.3) must give back a point with lat 10.1, which only holds if
                // the moved grid node (0.1, 0.3) is what the set now uses.
                Assert.Equal(10.1, set.GetUsedCoordinate(new Coordinate(10.1, 0.3)).Lat, 6);
            }
            finally
            {
                File.Delete(file);
                File.Delete(description);
            }
        }

        [Fact]
        public void CentroidOfASetWhoseOnlyMatrixIsMissingIsNone()
        {
            // The listed matrix file is never created, so the set has no matrix to work with.
            string description = WriteDescription(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dmx"));
            try
            {
                var set = new DistanceMatrixSet();
                set.Load(description, Content.Duration);

                // With no usable matrix the centroid comes back as null, not as an exception.
                Assert.Null(set.GetCentroid(new[] { new Coordinate(0.5, 0.5) }));
            }
            finally
            {
                File.Delete(description);
            }
        }
    }
}

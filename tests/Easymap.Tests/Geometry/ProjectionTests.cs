using BriveVik.Projection;
using Xunit;

namespace Easymap.Tests.Geometry
{
    public class ProjectionTests
    {
        [Fact]
        public void Wgs84IsTransformedToWebMercatorAndUtmAndBack()
        {
            var mercator = new Projection(SpatialReference.LatLonWGS84, SpatialReference.FromEpsg(3857));
            (double x, double y) m = mercator.Transform(9.0, 50.0);
            Assert.Equal(1001875.4, m.x, 1);
            Assert.Equal(6446275.8, m.y, 1);

            var utm = new Projection(SpatialReference.LatLonWGS84, SpatialReference.FromEpsg(25832));
            (double x, double y) u = utm.Transform(9.0, 50.0);
            Assert.Equal(500000.0, u.x, 1);
            Assert.Equal(5538630.7, u.y, 1);

            (double lon, double lat) back = utm.Retransform(u.x, u.y);
            Assert.Equal(9.0, back.lon, 6);
            Assert.Equal(50.0, back.lat, 6);
            Assert.True(SpatialReference.IsEquivalent(SpatialReference.GoogleMercator, SpatialReference.FromEpsg(3857)));
        }

        // A definition's bare flag, here +over (longitudes past 180° are not wrapped), is kept when the definition is read
        // from its text, so it projects as written (the flag was dropped, and 190° E came out as 170° W).
        [Fact]
        public void ABareFlagOfADefinitionReadFromItsTextStillActs()
        {
            var mercator = new Projection(SpatialReference.LatLonWGS84, SpatialReference.FromWktString("+proj=merc +ellps=WGS84 +units=m +over"));
            (double x, double y) m = mercator.Transform(190.0, 0.0);
            Assert.Equal(21150703.3, m.x, 1);
        }

        // Two different systems compare the other way round when swapped, so the comparer can order a list of them
        // (each came first both ways).
        [Fact]
        public void TwoDifferentSystemsCompareTheOtherWayRoundWhenSwapped()
        {
            SpatialReference utm = SpatialReference.FromEpsg(25832);
            Assert.Equal(-ProjectionComparer.Instance.Compare(SpatialReference.LatLonWGS84, utm), ProjectionComparer.Instance.Compare(utm, SpatialReference.LatLonWGS84));
            Assert.NotEqual(0, ProjectionComparer.Instance.Compare(utm, SpatialReference.LatLonWGS84));
        }
    }
}

using System.Linq;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Projection;
using Xunit;

namespace Easymap.Tests.Geometry
{
    public class PolygonOperationTests
    {
        private static PolyPolygonF Square(float x, float y, float size)
        {
            return new PolyPolygonF(new RectangleF(x, y, size, size));
        }

        [Fact]
        public void UnionIntersectionAndDifferenceOfOverlappingSquares()
        {
            PolyPolygonF a = Square(0, 0, 2);
            PolyPolygonF b = Square(1, 1, 2);

            Assert.Equal(7, (a | b).Area, 3);
            Assert.Equal(1, (a & b).Area, 3);
            Assert.Equal(3, (a - b).Area, 3);
            Assert.True((a | b).Contains(new PointF(2.5f, 2.5f)));
            Assert.False((a & b).Contains(new PointF(0.5f, 0.5f)));
        }

        [Fact]
        public void AnInnerRingIsAHole()
        {
            var withHole = new PolyPolygonF(new[]
            {
                new PolygonF(new RectangleF(0, 0, 4, 4)),
                new PolygonF(new RectangleF(1, 1, 2, 2))
            });

            Assert.Equal(12, withHole.Area, 3);
            Assert.False(withHole.Contains(new PointF(2, 2)));
            Assert.True(withHole.Contains(new PointF(0.5f, 0.5f)));
        }

        [Fact]
        public void RectangleSearchFindsThePointsOnItsLeftEdge()
        {
            var tree = new M2DTree();
            tree.insertRange(new[] { new PointF(0, 0), new PointF(1, 0), new PointF(1, 1), new PointF(1, 2), new PointF(2, 0) }
                .Select(p => (IPointF)new TaggedPoint(p)));

            Assert.Equal(3, tree.getPointsInRect(new RectangleF(1, -1, 0.5f, 4)).Count());
        }

        // The Voronoi edges between the cells of the included points and that of the excluded one make the area's
        // border, so it lies between them (the edges were never handed to the builder and the area was always empty).
        [Fact]
        public void AVoronoiLikeAreaSeparatesTheExcludedPointFromTheIncludedOnes()
        {
            PolyPolygonF area = VoronoiCreatorFLineIndex.GetVoronoiLikeArea(
                new[] { new PointF(0, 0), new PointF(10, 0), new PointF(0, 10), new PointF(10, 10) }, new[] { new PointF(5, 5) });

            Assert.NotEqual(area.Contains(new PointF(0, 0)), area.Contains(new PointF(5, 5)));
        }

        // A mask copied into its own system keeps its polygons (they were not copied, and the copy was an infinite mask).
        [Fact]
        public void AMaskCopiedIntoTheSameSystemKeepsItsArea()
        {
            var mask = new SimpleMask(Square(8, 48, 1), SpatialReference.LatLonWGS84);

            var copy = new SimpleMask(mask, SpatialReference.LatLonWGS84);

            Assert.False(copy.IsInfinite);
            Assert.Equal(1, copy.Mask.Area, 3);
        }

        // An infinite mask (no polygons) copied into another system stays infinite (projecting its missing polygons threw).
        [Fact]
        public void AnInfiniteMaskCopiedIntoAnotherSystemStaysInfinite()
        {
            var mask = new SimpleMask { ProjectionSettings = SpatialReference.LatLonWGS84 };

            Assert.True(new SimpleMask(mask, SpatialReference.GoogleMercator).IsInfinite);
        }

        // Intersecting two filter masks gives the common areas and leaves the first mask's own areas as they were.
        [Fact]
        public void IntersectingTwoFilterMasksLeavesTheFirstMasksFilterUnchanged()
        {
            var first = new ElementFilterMask { Mask = Square(0, 0, 2), ElementFilter = new ListElementFilter2(new System.Collections.ArrayList { "1", "2", "3" }, typeof(string)) };
            var second = new ElementFilterMask { Mask = Square(1, 1, 2), ElementFilter = new ListElementFilter2(new System.Collections.ArrayList { "2", "3", "4" }, typeof(string)) };

            var both = (ElementFilterMask)first.IntersectWith(second);

            Assert.Equal(2, both.ElementFilter.Count);
            Assert.Equal(3, first.ElementFilter.Count);
        }
    }
}

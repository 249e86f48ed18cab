/*
 * Extension helpers that decide which delayed label drawings are kept for drawing.
 * FilterValidDelayedItems runs the pipeline for each drawing type. Each item gets an axis-aligned
 * box built from its padded polygons, and items that share a Key and have centers too close
 * together are thinned out. Some types are then ordered by descending SortIndex, and
 * RemoveIntersectionsWithBB drops the items that collide. A collision check first tests whether
 * the boxes overlap and then runs a separating-axis test on the padded polygons. FilterPairwise
 * keeps the earlier of two conflicting items, so the input order decides which label wins.
 */
using BriveVik.Common;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Layout.Drawing;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace BriveVik.Maps.VectorTiles.Graphics.Internal;

public static class DelayDrawingHelpers
{
    /// <summary>
    /// Takes the minimum and maximum over every point of every polygon. Empty input leaves the
    /// extremes at their starting values, which gives a rectangle with a negative size.
    /// </summary>
    public static BriveVik.Drawing.RectangleF MakeSimpleBoundingBox(this BriveVik.Drawing.PointF[][] polygons)
    {
        float minX = float.MaxValue;
        float minY = float.MaxValue;
        float maxX = float.MinValue;
        float maxY = float.MinValue;

        foreach (BriveVik.Drawing.PointF[] poly in polygons)
        {
            foreach (BriveVik.Drawing.PointF p in poly)
            {
                minX = Math.Min(minX, p.X);
                minY = Math.Min(minY, p.Y);
                maxX = Math.Max(maxX, p.X);
                maxY = Math.Max(maxY, p.Y);
            }
        }

        BriveVik.Drawing.RectangleF bb = new(minX, minY, maxX - minX, maxY - minY);
        return bb;
    }

    /// <summary>
    /// Items that skip the collision check are kept by default, but any of them that collides with
    /// a surviving checked item is removed. The checked items are only filtered among themselves,
    /// so they take priority.
    /// </summary>
    public static IEnumerable<(IDelayedDrawing, BriveVik.Drawing.RectangleF)> RemoveIntersectionsWithBB(this Dictionary<DelayedDrawingTypes, IEnumerable<(IDelayedDrawing, BriveVik.Drawing.RectangleF)>> itemsToClean)
    {
        IEnumerable<(IDelayedDrawing, BriveVik.Drawing.RectangleF)> alwaysLoading = itemsToClean.NeedsNoBoundboxCheck();
        IEnumerable<(IDelayedDrawing, BriveVik.Drawing.RectangleF)> needsCollision = itemsToClean.NeedsBoundboxCheck();
        // Within the checked group, an item is dropped when it collides with any earlier item that
        // is still kept.
        LinkedList<(IDelayedDrawing, BriveVik.Drawing.RectangleF)> filtered = needsCollision.FilterPairwise(filterToRemove: IsColliding);

        // now remove those that fit into
        LinkedList<(IDelayedDrawing, BriveVik.Drawing.RectangleF)> final = new(alwaysLoading);
        foreach ((IDelayedDrawing, BriveVik.Drawing.RectangleF) current in filtered)
        {
            LinkedListNode<(IDelayedDrawing, BriveVik.Drawing.RectangleF)> filteredE = final.First;
            while (filteredE != null)
            {
                // The next node is saved first because removing a node detaches it from the list.
                LinkedListNode<(IDelayedDrawing, BriveVik.Drawing.RectangleF)> next = filteredE.Next;
                if (IsColliding(current, filteredE.Value))
                {
                    final.Remove(filteredE);
                }
                filteredE = next;
            }
        }

        // Surviving unchecked items come first, followed by the filtered checked items.
        return final.Concat(filtered);

        // The cheap box overlap test runs first, so the polygon test only runs for nearby pairs.
        // Two items collide if any pair of their padded polygons intersects.
        bool IsColliding((IDelayedDrawing, BriveVik.Drawing.RectangleF) cv, (IDelayedDrawing, BriveVik.Drawing.RectangleF) other)
        {
            return
                cv.Item2.IntersectsWith(other.Item2) &&
                cv.Item1.PaddedBoundingBoxPolygons().Any(poly1 => other.Item1.PaddedBoundingBoxPolygons().Any(poly2 => AreConvexPolygonsIntersecting(poly1, poly2)));
        }
    }

    /// <summary>
    /// Splits the source in one eager pass and keeps the source order within each list. Null
    /// arguments throw at call time.
    /// </summary>
    public static (List<T> Ternue, List<T> Otherwise) Partition<T>(this IEnumerable<T> source, Func<T, bool> predicate)
    {
        if (source == null)
        {
            throw new ArgumentNullException(nameof(source));
        }

        if (predicate == null)
        {
            throw new ArgumentNullException(nameof(predicate));
        }

        List<T> truePart = new List<T>();
        List<T> falsePart = new List<T>();

        foreach (T item in source)
        {
            if (predicate(item))
            {
                truePart.Add(item);
            }
            else
            {
                falsePart.Add(item);
            }
        }

        return (truePart, falsePart);
    }

    /// <summary>
    /// Quadratic pass over a copy of the input. Each node that is still kept removes every later
    /// node that the predicate flags against it. Removed nodes never act as removers, because the
    /// outer loop only visits nodes that are still in the list.
    /// </summary>
    private static LinkedList<T> FilterPairwise<T>(this IEnumerable<T> input, Func<T, T, bool> filterToRemove)
    {
        LinkedList<T> filtered = new(input);
        for (LinkedListNode<T> filteredE = filtered.First; filteredE != null; filteredE = filteredE.Next)
        {
            LinkedListNode<T> otherE = filteredE.Next;
            while (otherE != null)
            {
                LinkedListNode<T> next = otherE.Next;
                if (filterToRemove(filteredE.Value, otherE.Value))
                {
                    filtered.Remove(otherE);
                }
                otherE = next;
            }
        }
        return filtered;
    }

    /// <summary>
    /// https://code.google.com/archive/p/arpg-collision-detection/wikis/SAT.wiki
    /// </summary>
    /// <returns><c>true</c> when two polygons intersect or overlap</returns>
    public static bool AreConvexPolygonsIntersecting(this IList<BriveVik.Drawing.PointF> a, IList<BriveVik.Drawing.PointF> b)
    {
        // Separating-axis test, valid for convex polygons only. Each edge normal of both polygons
        // serves as a candidate axis, and a single axis where the projections do not overlap
        // proves the polygons are apart.
        foreach (IList<BriveVik.Drawing.PointF> polygon in new[] { a, b })
        {
            for (int index = 0; index < polygon.Count; index++)
            {
                // Wraps around so the last vertex forms an edge with the first one.
                int index2 = (index + 1) % polygon.Count;
                BriveVik.Drawing.PointF edgePart0 = polygon[index], edgePart1 = polygon[index2];
                // Rotating the edge vector by 90 degrees gives its normal. The normal is not
                // normalized, which does no harm because only projections onto the same axis are
                // compared.
                BriveVik.Drawing.PointF normal = new(edgePart1.Y - edgePart0.Y, edgePart0.X - edgePart1.X);
                {
                    float minA = float.MaxValue;
                    float maxA = float.MinValue;
                    foreach (BriveVik.Drawing.PointF corner in a)
                    {
                        float corner2 = normal.X * corner.X + normal.Y * corner.Y;
                        minA = Math.Min(corner2, minA);
                        maxA = Math.Max(corner2, maxA);
                    }
                    float minB = float.MaxValue;
                    float maxB = float.MinValue;
                    foreach (BriveVik.Drawing.PointF corner in b)
                    {
                        float corner2 = normal.X * corner.X + normal.Y * corner.Y;
                        minB = Math.Min(corner2, minB);
                        maxB = Math.Max(corner2, maxB);
                    }
                    // Example: for squares (0,0)-(1,1) and (2,0)-(3,1), the edge (1,0)->(1,1)
                    // gives the normal (1,0). The projections are then [0,1] and [2,3], and since
                    // 1 < 2 the result is false. Projections that only touch do not count as
                    // separated.
                    if (maxA < minB || maxB < minA)
                    {
                        return false; // they don't overlap
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Returns fractions of length at which to place repeats spaced by step. The leftover is split
    /// evenly between both ends.
    /// </summary>
    public static IEnumerable<double> GetAmountsFromLength(this double length, double step)
    {
        // A step that is non-positive or longer than the length yields only the midpoint 0.5.
        if (step > length || step <= 0)
        {
            yield return 0.5;
            yield break;
        }
        // Example: length 10 and step 3 give leftover 1 and a first start of 0.5. The positions
        // are 0.5, 3.5, 6.5 and 9.5, which yield 0.05, 0.35, 0.65 and 0.95.
        double leftover = length - Math.Floor(length / step) * step;
        double firstStart = leftover / 2;
        for (double posStart = firstStart; posStart < length; posStart += step)
        {
            yield return posStart / length;
        }
    }

    private static float TransformUnitLength(BriveVik.Drawing.Drawing2D.Matrix transform)
    {
        // Keeps only the linear part of the transform by dropping the translation.
        BriveVik.Drawing.Drawing2D.Matrix rotationMatrix = new(transform.M11, transform.M12, transform.M21, transform.M22, 0, 0);

        float unitLenght = 1f / transform.GetScaleAvg();

        BriveVik.Drawing.PointF start = rotationMatrix.TransformPoint(new BriveVik.Drawing.PointF(0, 0));
        BriveVik.Drawing.PointF end = rotationMatrix.TransformPoint(new BriveVik.Drawing.PointF(unitLenght, 0.00f));
        float x = start.X - end.X;
        float y = start.Y - end.Y;
        float dist = (float)Math.Sqrt(x * x + y * y);
        // The distance between the images of the two points, divided by unitLenght, is the stretch
        // that the linear part applies along the x axis.
        float scaleFactorRatio = dist / unitLenght;
        return scaleFactorRatio;
    }

    /// <summary>
    /// Gives the first element out plus the remaining elements of the input
    /// </summary>
    public static (T?, IEnumerable<T>) HeadTail<T>(this IEnumerable<T> source)
    {
        if (source == null)
        {
            throw new ArgumentNullException(nameof(source));
        }

        // The tail reads from this same enumerator, so it resumes after the head and can be walked
        // only once.
        IEnumerator<T> enumerator = source.GetEnumerator();
        if (enumerator.MoveNext())
        {
            return (enumerator.Current, RemainingElements(enumerator));
        }
        else
        {
            // An empty source gives the default value and an empty tail.
            return (default(T), Enumerable.Empty<T>());
        }
    }

    private static IEnumerable<T> RemainingElements<T>(IEnumerator<T> enumerator)
    {
        while (enumerator.MoveNext())
        {
            yield return enumerator.Current;
        }
    }

    public static IEnumerable<(IDelayedDrawing, BriveVik.Drawing.RectangleF)> RemoveCloseRepeatsInner(this IGrouping<string, (IDelayedDrawing, BriveVik.Drawing.RectangleF)> inputs, float numberOfWidthToRepeat)
    {
        // With a single item or a zero factor there is nothing to thin, so the group is returned
        // as it is.
        if (inputs.Count() <= 1)
        {
            return inputs;
        }
        if (numberOfWidthToRepeat == 0)
        {
            return inputs;
        }

        // Each item is paired with the center of its box, and distances are measured between these
        // centers.
        IEnumerable<((IDelayedDrawing, BriveVik.Drawing.RectangleF), BriveVik.Drawing.PointF)> ips = inputs.Select(i => (i, i.Item2.Center));
        (IDelayedDrawing, BriveVik.Drawing.RectangleF) first = inputs.First();
        BriveVik.Drawing.RectangleF bb = first.Item2;
        // The threshold comes from the first item's larger box side and is applied to the whole
        // group.
        float largestProp = Math.Max(bb.Width, bb.Height);
        // Squared so it can be compared with the squared distance without a square root. Example:
        // width 10, height 4, factor 2 gives minDist 400. The factor is squared too, so the
        // distance scales linearly with it.
        largestProp *= largestProp;
        float minDist = largestProp * numberOfWidthToRepeat * numberOfWidthToRepeat;
        // Within the group, the earlier item survives and any later item whose center lies closer
        // than the threshold is dropped. For example, centers 5 apart give a squared distance of
        // 25, and 25 < 400 means the later item is removed.
        return ips
            .FilterPairwise((i, j) => i.Item2.SquareDistanceTo(j.Item2) < minDist)
            .Select(i => i.Item1);
    }

    private static IEnumerable<(IDelayedDrawing, BriveVik.Drawing.RectangleF)> OrderDelayedItems(this IEnumerable<(IDelayedDrawing, BriveVik.Drawing.RectangleF)> delayedDrawingItems, DelayedDrawingTypes type)
    {
        if (type.NeedsOrdering())
        {
            // OrderByDescending is a stable sort, so items with equal SortIndex keep their
            // relative order.
            delayedDrawingItems = delayedDrawingItems.OrderByDescending(i => i.Item1.SortIndex);
        }
        return delayedDrawingItems;
    }

    public static Dictionary<T, TV2> DoOnDict<T, TV, TV2>(this IDictionary<T, TV> input, Func<TV, TV2> func)
    {
        return input.ToDictionary(kv => kv.Key, kv => func(kv.Value));
    }

    /// <summary>
    /// Overload that also passes the key. The per-type steps use it because they need the
    /// DelayedDrawingTypes value.
    /// </summary>
    public static Dictionary<T, TV2> DoOnDict<T, TV, TV2>(this IDictionary<T, TV> input, Func<TV, T, TV2> func)
    {
        return input.ToDictionary(kv => kv.Key, kv => func(kv.Value, kv.Key));
    }

    public static IEnumerable<IDelayedDrawing> FilterValidDelayedItems(this IDictionary<DelayedDrawingTypes, List<IDelayedDrawing>> delayedDrawingItemsByKey)
    {
        // Each stage stays lazy until ToList below runs the whole chain once.
        Dictionary<DelayedDrawingTypes, IEnumerable<(IDelayedDrawing, BriveVik.Drawing.RectangleF)>> withBB = delayedDrawingItemsByKey.DoOnDict(AddSimpleBoundBox);
        IEnumerable<(IDelayedDrawing Target, BriveVik.Drawing.RectangleF)> filteredValidItems = withBB.DoOnDict(RemoveClosedRepeats).DoOnDict(OrderDelayedItems).RemoveIntersectionsWithBB();
        List<IDelayedDrawing> filteredValidItemLayers = filteredValidItems.Select(i => i.Item1).ToList();
        return filteredValidItemLayers;
    }

    private static IEnumerable<(IDelayedDrawing, BriveVik.Drawing.RectangleF)> AddSimpleBoundBox(List<IDelayedDrawing> items)
    {
        return items.Select(item => (item, MakeSimpleBoundingBox(item.PaddedBoundingBoxPolygons())));
    }

    private static IEnumerable<(IDelayedDrawing, BriveVik.Drawing.RectangleF)> RemoveClosedRepeats(this IEnumerable<(IDelayedDrawing, BriveVik.Drawing.RectangleF)> items, DelayedDrawingTypes type)
    {
        if (type.NeedsRemoveCloseRepeats())
        {
            // GroupBy keeps groups in the order of each key's first appearance, so the thinning
            // respects the incoming order.
            IEnumerable<IGrouping<string, (IDelayedDrawing, BriveVik.Drawing.RectangleF)>> keyWise = items.GroupBy(i => i.Item1.Key);
            IEnumerable<(IDelayedDrawing, BriveVik.Drawing.RectangleF)> removedRepeatsPositional = keyWise.SelectMany(g =>
            {
                // All items in a group are assumed to share the repeat factor of the first one.
                float minFactorToDiameterToRepeat = g.First().Item1.MinFactorToDiameterToRepeat;
                return RemoveCloseRepeatsInner(g, minFactorToDiameterToRepeat);
            });
            return removedRepeatsPositional;
        }
        return items;
    }

    /// <summary>
    /// Arithmetic mean of the points. The input is materialized once, and an empty input throws.
    /// </summary>
    public static BriveVik.Drawing.PointF Center(this IEnumerable<BriveVik.Drawing.PointF> points)
    {
        List<BriveVik.Drawing.PointF> ps = points.ToList();
        if (!ps.Any())
        {
            throw new ArgumentException();
        }
        float centerX = 0, centerY = 0;
        int count = 0;
        foreach (BriveVik.Drawing.PointF p in ps)
        {
            centerX += p.X;
            centerY += p.Y;
            ++count;
        }
        return new BriveVik.Drawing.PointF(centerX / count, centerY / count);
    }
}

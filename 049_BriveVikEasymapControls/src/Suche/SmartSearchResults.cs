/*
 * Condenses and orders a list of search-result components in place. CondenseResults collects the
 * outlines of area elements in display coordinates. It then drops every other map object that is
 * neither an area nor a border if its representative point is empty or lies inside any of those
 * outlines, and finally disposes the outlines. SortResults orders results by a base category and
 * keeps the incoming order within each category.
 */
using System.Collections.Generic;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Controls.Suche {
    internal static class SmartSearchResults {
        public static void CondenseResults(List<WindowlessComponent> results) {
            // Filled from area results only, and disposed at the end once all containment checks
            // are done.
            List<PolyPolygonF> polys = new List<PolyPolygonF>();
            foreach (var result in results) {
                if ((result is MapObjectWrapper objectWrapper) && objectWrapper.Element is IElementArea areaElement) {
                    var shape = areaElement.Shape;
                    if (shape != null && !shape.IsEmpty) {
                        // Both outlines and points are mapped through each result's
                        // CompositeTransform, so the containment test compares them in one
                        // coordinate space.
                        shape = shape.Transform(result.CompositeTransform);
                        polys.Add(shape);
                    }
                }
            }
            // Walking backwards lets RemoveAt(i) delete items without shifting the indexes still
            // to be visited.
            for (int i = results.Count - 1; i >= 0; i--) {
                // Areas and borders themselves are never removed, only other map-object wrappers.
                if ((results[i] is MapObjectWrapper objectWrapper) && !(objectWrapper.Element is IElementArea) && !(objectWrapper.Element is IElementBorder)) {
                    bool containedInParent = false;
                    var point = objectWrapper.Element.RepresentativePoint;
                    // An empty representative point counts as contained, so such a result is
                    // removed even when there are no outlines at all.
                    containedInParent = point.IsEmpty;
                    var point2 = point.TransformPoint(results[i].CompositeTransform);
                    foreach (var poly in polys) {
                        // The loop stops once any outline is found to contain the point.
                        if (containedInParent) {
                            break;
                        }
                        containedInParent |= poly.Contains(point2);
                    }
                    if (containedInParent) {
                        results.RemoveAt(i);
                    }
                }
            }
            foreach (var poly in polys) {
                poly.Dispose();
            }
        }

        public static void SortResults(List<WindowlessComponent> results) {
            // List.Sort is not stable, so the comparer breaks ties by each item's index from
            // before the sort.
            results.Sort(new StableSorter(results));
        }

        private class StableSorter : IComparer<WindowlessComponent> {
            Dictionary<WindowlessComponent, int> _originalSort;
            public StableSorter(List<WindowlessComponent> list) {
                _originalSort = new Dictionary<WindowlessComponent, int>();
                for (int i = 0; i < list.Count; i++) {
                    // If a component appears twice, the index of its last occurrence wins.
                    _originalSort[list[i]] = i;
                }
            }
            public int Compare(WindowlessComponent wc1, WindowlessComponent wc2) {
                int childs = GetBaseCategory(wc1);
                int childs2 = GetBaseCategory(wc2);
                int results = childs.CompareTo(childs2);
                if (results != 0) {
                    return results;
                }
                int sort = 0;
                int sort2 = 0;
                // A component missing from the map gets index 0.
                _originalSort.TryGetValue(wc1, out sort);
                _originalSort.TryGetValue(wc2, out sort2);
                results = sort.CompareTo(sort2);
                return results;
            }

            /// <summary>
            /// The ranks are: area layer 0, border layer that is not a dead border 1, decoration
            /// layer 2, any other map object 3 (including a null element or layer), IVirtualChild
            /// 10, and anything else 20. For example, a decoration object sorts before a virtual
            /// child.
            /// </summary>
            private static int GetBaseCategory(WindowlessComponent wc) {
                if (wc is MapObjectWrapper mow) {
                    var layer = mow.Element?.Layer;
                    if (layer is ILogicalAreaLayer) {
                        return 0;
                    }
                    // A dead border layer skips rank 1 and gets 2 if it is also a decoration
                    // layer, otherwise 3.
                    if (layer is ILogicalBorderLayer && !(layer is ILogicalDeadBorderLayer)) {
                        return 1;
                    }
                    if (layer is ILogicalDecorationLayer) {
                        return 2;
                    }
                    return 3;
                }
                if (wc is IVirtualChild) {
                    return 10;
                }
                return 20;
            }
        }
    }
}

/*
 * Chooses anchors for point labels one object at a time: the default anchor is the baseline, and
 * another vertical/horizontal combination replaces it only when that one overlaps already placed
 * rectangles less. Each accepted label rectangle, and each rectangle passed to AddFixedCover under
 * a prefixed key, is stored in _coveredAreas. These rectangles are indexed in a QuadtreeF that
 * reads their bounds back through this class's provider interface. The tree is rebuilt from
 * _coveredAreas whenever it is null, and AddFixedCover forces that. Results are cached per object
 * id, so the outcome depends on the order in which objects are placed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.Graphics.Labelling;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Geometry;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Layout.LabelPlacement {
    public class DeterministicPointLabelPlacement 
        : IQuadtreeFGeometryInformationProvider {
        /// <summary>
        /// Per-key record holding the occupied rectangle and, for labels placed by GetAnchor, the
        /// chosen anchor; fixed covers leave AnchorStyle at its default.
        /// </summary>
        class PlacementInfos {
            public RectangleF Bounds { get; set; }
            public AnchorStyles AnchorStyle { get; set; }
        }
        /// <summary>
        /// Keyed by the caller's object id for placed labels and by the prefixed string for fixed
        /// covers; the same keys are the quadtree's entries.
        /// </summary>
        Dictionary<object, PlacementInfos> _coveredAreas = new Dictionary<object, PlacementInfos>();
        /// <summary>
        /// Starts from a rectangle of the label size centred on the point. It then shifts the
        /// rectangle by an offset that the alignment helper derives from the anchor's string format
        /// and from the size enlarged by distanceFromLocation, so different anchors give rectangles
        /// on different sides of the point.
        /// </summary>
        static RectangleF GetCover(PointF location, SizeF coveredAreaSize, AnchorStyles a, SizeF distanceFromLocation) {
            var rt = new RectangleF(PointF.Empty, coveredAreaSize);
            rt = rt.CenterOn(location);
            var sf = new StringFormat();
            LabellingHelper.InitFromAnchor(
                rt, a,
                ref sf,
                out var loc, true);
            var sz = (rt.Size + distanceFromLocation);
            var offset = Common.Graphics.Text.AlignmentOffset.GetCenteredRectOffset(sf, sz);
            rt.Offset(offset.Width, offset.Height);
            return rt;
        }
        /// <summary>
        /// Overlap normalised by the mean area of both rectangles: two 10x10 rectangles sharing a
        /// 5x10 strip give 50 / 100 = 0.5, identical rectangles give 1 and disjoint ones 0.
        /// </summary>
        static float GetCollisionValue(RectangleF a, RectangleF b) {
            var c = a;
            c.Intersect(b);
            if (c.IsEmpty)
                return 0;
            var areaC = c.Width * c.Height;
            var mean = (a.Width * a.Height + b.Width * b.Height) / 2;
            var ret = areaC / mean;
            return ret;
        }
        /// <summary>
        /// Sums GetCollisionValue over every stored rectangle that the quadtree reports as
        /// intersecting rt, so the result is a weighted overlap total rather than an integer count;
        /// the object's own entries are excluded through IsOther.
        /// </summary>
        float GetCollisionCount(RectangleF rt, object objectId) {
            // Rebuilds the index when needed, because AddFixedCover discards it and a query may
            // come before any insertion.
            if (_quadtree == null) {
                SyncQuadtree();
            }


            float count = 0;

            foreach (var covered in _quadtree.GetTouched(rt, TouchedCheckModes.IntersectsWith)) {
                if (IsOther(objectId, covered)) {
                    var coverdArea = _coveredAreas[covered];
                    if (coverdArea == null) {
                        TraceHelper.Assert(false, "Kann nicht sein...");
                    }
                    else {
                        TraceHelper.Assert(coverdArea.Bounds.IntersectsWith(rt), "Muss sein...");
                        count += GetCollisionValue(coverdArea.Bounds, rt);
                    }
                }
            }
            return count;
        }
        /// <summary>
        /// Treats both id1 and its fixed-cover key as the same object, so a label is not penalised
        /// for overlapping the fixed cover registered under its own id.
        /// </summary>
        private static bool IsOther(object id1, object id2) {
            return !object.Equals(id1, id2) && !object.Equals(id2, GetFixedObjectId(id1));
        }

        private static StringAlignment[] Alignments = new[] { StringAlignment.Near, StringAlignment.Center, StringAlignment.Far };
        /// <summary>
        /// Yields the preferred alignment, then the other two in Near, Center, Far order; for Far
        /// that is Far, Near, Center.
        /// </summary>
        static IEnumerable<StringAlignment> EnumPreferredFirst(StringAlignment preferred) {
            yield return preferred;
            foreach (var alignment in Alignments) {
                if (alignment != preferred) {
                    yield return alignment;
                }
            }
        }
        /// <summary>
        /// Nests the vertical loop outside the horizontal one, so the nine combinations come out
        /// with the preferred vertical row first and, within each row, the preferred horizontal
        /// alignment first. Ties in GetAnchor therefore go to the earlier combination in this
        /// order.
        /// </summary>
        static IEnumerable<AnchorStyles> GetAnchorStyles(AnchorStyles preferred) {

            var preferredV = preferred.GetVerticalAlignment();
            var preferredH = preferred.GetHorizontalAlignment();
            foreach (var vAlign in EnumPreferredFirst(preferredV)) {
                foreach (var hAlign in EnumPreferredFirst(preferredH)) {
                    yield return LabellingHelper.FromAlignments(vAlign, hAlign);
                }
            }
        }
        public void Clear() {
            _coveredAreas.Clear();
        }
        public IGraphics DebugGraphics { get; set; }
        /// <summary>
        /// Semi-transparent debug fills: yellow marks candidate and chosen label rectangles, green
        /// marks fixed covers.
        /// </summary>
        public Brush DebugBrush1 = new SolidBrush(Color.FromArgb(128, Color.Yellow));
        public Brush DebugBrush2 = new SolidBrush(Color.FromArgb(128, Color.Green));

        /// <summary>
        /// Derives the key for a fixed cover; for id 5 the key is the string "Fixed_5", which keeps
        /// it apart from the entry stored under the plain id.
        /// </summary>
        static string GetFixedObjectId(object objectId) {
            var ret = string.Format("Fixed_{0}", objectId);
            return ret;
        }
        /// <summary>
        /// Registers an area that labels should avoid. It joins the common bounds, and the quadtree
        /// is dropped so the next query rebuilds it over the enlarged bounds. A second call with
        /// the same id replaces the earlier rectangle.
        /// </summary>
        public void AddFixedCover(RectangleF coveredArea, object objectId) {
            var tag = GetFixedObjectId(objectId);
            _coveredAreas[tag] = new PlacementInfos {
                Bounds = coveredArea
            };
            _commonBounds = _commonBounds.UnionOrCopy(coveredArea);
            _quadtree = null;

            if (DebugGraphics != null) {
                DebugGraphics.FillRectangle(DebugBrush2, coveredArea);
            }

        }
        QuadtreeF? _quadtree = null;
        RectangleF _commonBounds;
        /// <summary>
        /// Rebuilds the index from scratch: precalculated over the union of stored rectangles when
        /// that union is non-empty, with this instance answering each key's bounds, then filled
        /// with every key in _coveredAreas.
        /// </summary>
        void SyncQuadtree() {
            _quadtree = new Geometry.QuadtreeF();
            if (!_commonBounds.IsEmpty)
                _quadtree.Precalc(_commonBounds, 8);
            _quadtree.GeometryInformationProvider = this;
            foreach (var pl in _coveredAreas.Keys) {
                _quadtree.Insert(pl);
            }
        }
        /// <summary>
        /// Returns the cached anchor if objectId was placed before. Otherwise it scores the default
        /// anchor's rectangle and every allowed alternative, keeps the one with the lowest overlap
        /// total, and records and indexes it so later calls avoid it. allowedAnchor is not applied
        /// to defaultAnchor, which always serves as the baseline.
        /// </summary>
        public AnchorStyles GetAnchor(PointF location, SizeF coveredAreaSize, object objectId, AnchorStyles defaultAnchor, Predicate<AnchorStyles>? allowedAnchor, SizeF distanceFromLocation) {
            var minAnchor = defaultAnchor;

            // The first result for an id wins even if location, size or default differ on this
            // call, so repeated calls for one id always agree.
            if (_coveredAreas.TryGetValue(objectId, out var pli)) {
                return pli.AnchorStyle;
            }
            var rtNull = GetCover(location, coveredAreaSize, defaultAnchor, distanceFromLocation);
            var nullCount = GetCollisionCount(rtNull, objectId);

            var minRt = rtNull;
            var minCount = nullCount;

            foreach (var anchor in GetAnchorStyles(defaultAnchor)) {
                if (allowedAnchor != null && !allowedAnchor(anchor))
                    continue;
                if (anchor == defaultAnchor)
                    continue;
                var rt = GetCover(location, coveredAreaSize, anchor, distanceFromLocation);
                if (DebugGraphics != null) {
                    DebugGraphics.FillRectangle(DebugBrush1, rt);
                }
                var count = GetCollisionCount(rt, objectId);


                // Only a strictly smaller total replaces the current choice. With the default at
                // 0.5 and two alternatives both at 0, the first alternative in GetAnchorStyles
                // order is kept; if nothing is lower, the default stays.
                if (count < minCount) {
                    minCount = count;
                    minAnchor = anchor;
                    minRt = rt;
                }
            }

            _coveredAreas[objectId] = new PlacementInfos {
                AnchorStyle = minAnchor, Bounds = minRt
            };
            // The new rectangle widens the common bounds used on the next rebuild, but the
            // existing tree is not rebuilt here; the key is only inserted.
            _commonBounds = _commonBounds.UnionOrCopy(minRt);
            if (_quadtree == null) {
                SyncQuadtree();
            }
            _quadtree.Insert(objectId);
            if (DebugGraphics != null) {
                DebugGraphics.FillRectangle(DebugBrush1, minRt);
                // Debug only: numbers each chosen rectangle with a running counter, in a font 70%
                // of the rectangle's height.
                using (var tempFont = new Font("Times New Roman", minRt.Height * 0.7f, GraphicsUnit.World)) {
                    DebugGraphics.DrawString((++_debugCnt).ToString(), tempFont, Brushes.Red, minRt.Center);
                }
            }

            return minAnchor;
        }
        private long _debugCnt;

        /// <summary>
        /// Reports the anchor chosen by GetAnchor without placing anything; ids never placed yield
        /// null, and fixed covers, stored under their prefixed key, are not found here.
        /// </summary>
        public AnchorStyles? GetStoredAnchor(object objectId) {
            if (_coveredAreas.TryGetValue(objectId, out var pli)) {
                return pli.AnchorStyle;
            }
            return null;
        }

        /// <summary>
        /// Quadtree callback; unknown keys yield an empty rectangle.
        /// </summary>
        RectangleF IQuadtreeFGeometryInformationProvider.GetBoundingBox(object key) {
            if (_coveredAreas.TryGetValue(key, out var pli)) {
                return pli.Bounds;
            }
            return RectangleF.Empty;
        }
        /// <summary>
        /// Gives the tree the stored rectangle as a polygon, or null when the key has no non-empty
        /// bounds.
        /// </summary>
        PolyPolygonF IQuadtreeFGeometryInformationProvider.GetPolyPolygon(object key) {
            var bounds = ((IQuadtreeFGeometryInformationProvider)this).GetBoundingBox(key);
            return (PolyPolygonF)(bounds.IsEmpty ? null : new PolygonF(bounds));
        }
    }
}

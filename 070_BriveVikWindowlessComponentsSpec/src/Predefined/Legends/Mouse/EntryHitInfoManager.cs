/*
 * Maps screen regions of legend entries to the entry information they stand for, answers point
 * queries against them and exposes the same regions for highlighting. Each Add stores a function
 * that yields the region, not a fixed region. Regions from components and grid rows are therefore
 * read at query time and follow later layout changes. Entries are searched in the order they were
 * added, and the most recent hit is cached between queries. Callers rebuilding the legend should
 * call Clear first so that stale regions and the cached hit are dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.Mouse
{
    public class EntryHitInfoManager : IHighlightableRegions
    {
        /// <summary>
        /// Deferred region source, evaluated each time a region is needed rather than when it is
        /// registered.
        /// </summary>
        delegate ParallelogramF BereichProvider();

        [System.Diagnostics.DebuggerDisplay("Bereich={Bereich}, Infos={Infos}")]
        class HitInfo : IHighlightableRegion
        {
            public BereichProvider BereichProvider { get; set; }

            public ParallelogramF Bereich
            {
                get
                {
                    if (BereichProvider != null)
                    {
                        // Evaluated on every access, so repeated queries recompute component
                        // locations and grid row bounds.
                        return BereichProvider();
                    }
                    return ParallelogramF.Empty;
                }
            }

            public LegendBuilderHitInfo Infos { get; set; }

            ILegendListEntry IHighlightableRegion.LegendListEntry => Infos?.LegendListEntry;

            ParallelogramF IHighlightableRegion.Region => Bereich;
        }

        List<HitInfo> HitInfos { get; set; } = new List<HitInfo>();
        /// <summary>
        /// Cached result of the previous GetHitInfo call; it must be reset whenever HitInfos
        /// changes because it may refer to a removed entry.
        /// </summary>
        HitInfo _lastHit = null;

        public void Clear()
        {
            HitInfos.Clear();
            _lastHit = null;
        }

        /// <summary>
        /// The rectangle passed here is wrapped as a parallelogram each time the region is read.
        /// </summary>
        public void Add(RectangleF bereich, LegendBuilderHitInfo infos)
        {
            HitInfos.Add(new HitInfo
            {
                BereichProvider = () => new ParallelogramF(bereich),
                Infos = infos,
            });
        }

        public void Add(ParallelogramF bereich, LegendBuilderHitInfo infos)
        {
            HitInfos.Add(new HitInfo
            {
                BereichProvider = () => bereich,
                Infos = infos,
            });
        }

        /// <summary>
        /// Reads wc.Location at query time, so moving the component after registration moves its
        /// hit region too.
        /// </summary>
        public void Add(WindowlessComponent wc, LegendBuilderHitInfo infos)
        {
            if(wc == null)
            {
                throw new ArgumentNullException();
            }

            HitInfos.Add(new HitInfo
            {
                BereichProvider = () => wc.Location,
                Infos = infos,
            });
        }

        /// <summary>
        /// Builds the row's region from the bounds of every visible cell whose content is visible
        /// and has a location, merged through Insert. A hidden row or a row without a grid gives an
        /// empty region, and so does a row where no cell qualifies.
        /// </summary>
        private static ParallelogramF GetGridRowCombinedRect(GridRow gr)
        {
            if (gr.Grid == null || !gr.Visible)
            {
                return ParallelogramF.Empty;
            }
            RectangleF rRet = RectangleF.EmptyGstv;
            foreach (GridColumn column in gr.Grid.Columns)
            {
                if (column.Visible)
                {
                    GridCell cHits = gr.Grid.GetChild(column.Index, gr.Index);
                    if (cHits != null)
                    {
                        var cell = cHits.Content;
                        if (cell != null && cell.Visible && cell.Location != null)
                        {
                            rRet.Insert(cell.Location.Bounds);
                        }
                    }
                }
            }
            // If no cell bounds were inserted, rRet still equals the initial empty value, and an
            // empty parallelogram is returned instead of a zero rectangle.
            if (rRet != RectangleF.EmptyGstv)
            {
                return new ParallelogramF(rRet);
            }

            return ParallelogramF.Empty;
        }

        /// <summary>
        /// Null is rejected here because the lambda would otherwise fail later, on the first hit
        /// test.
        /// </summary>
        public void Add(GridRow gr, LegendBuilderHitInfo infos)
        {
            if(gr == null)
            {
                throw new ArgumentNullException();
            }

            HitInfos.Add(new HitInfo
            {
                BereichProvider = () => GetGridRowCombinedRect(gr),
                Infos = infos
            });
        }

        /// <summary>
        /// Fast path: while the point stays inside the last hit's region, that entry is returned
        /// without scanning. With overlapping regions, the entry hit before keeps precedence over
        /// an earlier-added one.
        /// </summary>
        public LegendBuilderHitInfo GetHitInfo(PointF pt)
        {
            if (_lastHit != null && _lastHit.Bereich.Contains((PointF)pt))
            {
                return _lastHit?.Infos;
            }

            // Otherwise the first entry in insertion order that contains the point wins. When
            // nothing matches, the cache becomes null and null is returned.
            _lastHit = HitInfos
                .Where(_hi => _hi.Bereich.Contains(pt))
                .FirstOrDefault();

            return _lastHit?.Infos;
        }

        /// <summary>
        /// Returns the live list itself, so later Add or Clear calls are visible to anyone
        /// enumerating it.
        /// </summary>
        IEnumerable<IHighlightableRegion> IHighlightableRegions.GetHighlightableRegions()
        {
            return HitInfos;
        }
    }

    [System.Diagnostics.DebuggerDisplay("LegendListEntry={LegendListEntry}")]
    public class LegendBuilderHitInfo
    {
        public LegendBuilderHitInfo(ILegendEntryListDescription legendDescription, ILegendListEntry legendListEntry)
        {
            LegendDescription = legendDescription;
            LegendListEntry = legendListEntry;
        }

        #region Properties

        public ILegendEntryListDescription LegendDescription { get; private set; }

        public ILegendListEntry LegendListEntry { get; private set; }

        #endregion

        #region Object

        /// <summary>
        /// Value equality on both references via object.Equals, so two separately created infos for
        /// the same description and entry count as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            LegendBuilderHitInfo infos = obj as LegendBuilderHitInfo;
            return
                infos != null &&
                object.Equals(LegendDescription, infos.LegendDescription) &&
                object.Equals(LegendListEntry, infos.LegendListEntry);
        }

        public override int GetHashCode()
        {
            // XORs the member hashes into a fixed seed, with a null member contributing 0. When
            // both are null the result is just 5474287. Equal instances have equal members and
            // therefore equal hashes, consistent with Equals.
            int iHc = 5474287;
            iHc ^= LegendDescription?.GetHashCode() ?? 0;
            iHc ^= LegendListEntry?.GetHashCode() ?? 0;
            return iHc;
        }

        #endregion
    }
}

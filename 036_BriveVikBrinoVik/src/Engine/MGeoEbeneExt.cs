/*
 * Builds and restructures a layer's engine data. Setters write names and key lengths, AddArea and
 * AddBorder append elements, and the topology steps derive geometry from borders.
 * AggregateBordersToAreas groups border point lists by the area key on each side and chains them
 * into closed rings, and Verketten merges borders that continue each other. FromFiner maps each
 * finer area to a parent, keeps only borders between different parents, then runs Verketten and
 * AggregateBordersToAreas in that order; GenerateAussengrenzeFromGebietsgrenzen follows the same
 * sequence with the outer border of another level. RecalcGrenztypen assigns border types by
 * comparing the two sides of each border against the coarser area levels.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BriveVik.Drawing;
using MelraniaEngine;

namespace BriveVik.BrinoVik
{
    /// <summary>
    /// A layer that is built: names and key lengths, areas and borders, and the topology steps
    /// (areas from borders, levels from finer levels, the outer border, border types).
    /// </summary>
    public partial class MGeoEbeneExt : MGeoEbene
    {
        internal unsafe MGeoEbeneExt(CGeoEbene* pEbene, MGeographie pMgdGeo) : base(pEbene, pMgdGeo)
        {
        }

        public new Ebenentyp GetEbenentyp()
        {
            // Casts the base class's layer type value to Ebenentyp.
            return (Ebenentyp)base.GetEbenentyp();
        }

        /// <summary>
        /// A null name is stored as an empty string, as in the other name setters.
        /// </summary>
        public void SetPlurName(string s) { Layer.PlurName = s ?? ""; }
        public void SetSingName(string s) { Layer.SingName = s ?? ""; }
        public void SetGrenzName(string s) { Layer.GrenzName = s ?? ""; }
        public void SetKurzName(string s) { Layer.KurzName = s ?? ""; }
        public void SetDisplayName(string s) { Layer.DisplayName = s ?? ""; }
        public void SetInsertBlock(EbeneInsertBlocks ib) { Layer.InsertBlock = (uint)ib; }
        public void SetStellen(ushort w) { Layer.Stellen = w; }
        public void SetStellenGesamt(ushort w) { Layer.StellenGesamt = w; }
        public void SetEbeneFlaechig([MarshalAs(UnmanagedType.U1)] bool b) { Layer.Flaechig = b; }

        public void SetTabletext(uint dwAreaIndex, string text)
        {
            // The index is checked before the list is indexed.
            CheckAreaIndex(dwAreaIndex);
            Layer.Areas[(int)dwAreaIndex].Name = text ?? "";
        }

        /// <summary>Adds an area with the key (no outline yet); returns its index.</summary>
        public uint AddArea(MAreaID aid)
        {
            GeoArea a = new GeoArea();
            // ToEngine fills both the numeric Key and the KeyText; the name defaults to the key's
            // string, or to empty for a null key.
            MAreaIDs.ToEngine(aid, out a.Key, out a.KeyText);
            a.Name = aid == null ? "" : aid.ToString();
            Layer.Areas.Add(a);
            // The layer's index is invalidated after each added area, as ConvertToTopoflaechen and
            // GenerateAussengrenzeFromGebietsgrenzen also do after changing the area list.
            Layer.InvalidateIndex();
            return (uint)(Layer.Areas.Count - 1);
        }

        /// <summary>Adds a border between the areas left and right (MAreaID.Empty: outside) with the border type.</summary>
        public uint AddBorder(MAreaID[] nachbarn, PointF[] pts, ushort wGrenztyp)
        {
            GeoBorder b = new GeoBorder();
            string dummy;
            // The first neighbour is the left side and the second the right; a missing entry or a
            // null array becomes MAreaID.Empty, and the text part of the key is discarded.
            MAreaIDs.ToEngine(nachbarn != null && nachbarn.Length > 0 ? nachbarn[0] : MAreaID.Empty, out b.KeyLeft, out dummy);
            MAreaIDs.ToEngine(nachbarn != null && nachbarn.Length > 1 ? nachbarn[1] : MAreaID.Empty, out b.KeyRight, out dummy);
            // The points are copied, so later changes to the caller's array do not reach the
            // stored border; a null array becomes an empty one.
            b.Points = pts == null ? new PointF[0] : (PointF[])pts.Clone();
            b.Typ = wGrenztyp;
            Layer.Borders.Add(b);
            return (uint)(Layer.Borders.Count - 1);
        }

        /// <summary>
        /// Adds a border as above that also carries a border text (ID in the template's
        /// Grenztexte) and the island flag. The last flag has no counterpart in the stand-in's
        /// border model and is not stored.
        /// </summary>
        public uint AddBorder(MAreaID[] nachbarn, PointF[] pts, ushort wGrenztext, ushort wGrenztyp, bool bInsel, bool bFlag)
        {
            // Reuses the basic overload and then sets the extra fields on the stored border
            // through its returned index.
            uint n = AddBorder(nachbarn, pts, wGrenztyp);
            GeoBorder b = Layer.Borders[(int)n];
            b.TextID = wGrenztext;
            b.Insel = bInsel;
            return n;
        }

        /// <summary>The next finer area level (the level with the next higher number).</summary>
        public MGeoEbene GetFeinereEbene()
        {
            return m_pMgdGeo.GetEbene((ushort)(Layer.ID + 1), false);
        }

        /// <summary>Builds the outlines of all areas from the borders around them (ring by ring).</summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AggregateBordersToAreas()
        {
            GeoLayer l = Layer;
            Dictionary<long, List<PointF[]>> byArea = new Dictionary<long, List<PointF[]>>();
            foreach (GeoBorder b in l.Borders)
            {
                // Borders with fewer than two points cannot join a ring and are left out.
                if (b.Points.Length < 2)
                {
                    continue;
                }
                AddSegment(byArea, b.KeyLeft, b.Points);
                // A border with the same key on both sides is added only once for that area.
                if (b.KeyRight != b.KeyLeft)
                {
                    AddSegment(byArea, b.KeyRight, b.Points);
                }
            }
            bool ok = true;
            foreach (GeoArea a in l.Areas)
            {
                List<PointF[]> segs;
                // Areas with no bordering pieces keep their current rings.
                if (!byArea.TryGetValue(a.Key, out segs))
                {
                    continue;
                }
                List<PointF[]> rings = ChainToRings(segs);
                // An area whose pieces form no closed ring keeps its old rings, gets the
                // Inconsistent error flag, and makes the whole call return false.
                if (rings.Count == 0)
                {
                    ok = false;
                    a.Errors |= (uint)EbeneInsertBlocks.Inconsistent;
                    continue;
                }
                // Rings are sorted by descending absolute area, so the largest, normally the outer
                // ring, comes first; areas 4 and 100 become 100, 4.
                rings.Sort((x, y) => Math.Abs(SignedArea(y)).CompareTo(Math.Abs(SignedArea(x))));
                a.Rings = rings;
            }
            return ok;
        }

        private static void AddSegment(Dictionary<long, List<PointF[]>> d, long key, PointF[] pts)
        {
            // Negative keys mean outside, and no rings are collected for them.
            if (key < 0)
            {
                return;
            }
            List<PointF[]> list;
            if (!d.TryGetValue(key, out list))
            {
                list = new List<PointF[]>();
                d[key] = list;
            }
            list.Add(pts);
        }

        /// <summary>Joins line pieces that meet end to end into closed rings.</summary>
        private static List<PointF[]> ChainToRings(List<PointF[]> segs)
        {
            // Greedy chaining: start from an unused piece and keep appending any unused piece that
            // starts or ends at the current end, until the ring closes or nothing fits.
            List<PointF[]> rings = new List<PointF[]>();
            bool[] used = new bool[segs.Count];
            for (int s = 0; s < segs.Count; s++)
            {
                if (used[s])
                {
                    continue;
                }
                used[s] = true;
                List<PointF> ring = new List<PointF>(segs[s]);
                bool extended = true;
                while (extended && !Same(ring[0], ring[ring.Count - 1]))
                {
                    extended = false;
                    PointF end = ring[ring.Count - 1];
                    for (int k = 0; k < segs.Count; k++)
                    {
                        if (used[k])
                        {
                            continue;
                        }
                        PointF[] p = segs[k];
                        if (Same(p[0], end))
                        {
                            for (int i = 1; i < p.Length; i++) ring.Add(p[i]);
                        }
                        else if (Same(p[p.Length - 1], end))
                        {
                            // A piece that ends at the current end is appended backwards, skipping
                            // its shared last point.
                            for (int i = p.Length - 2; i >= 0; i--) ring.Add(p[i]);
                        }
                        else
                        {
                            continue;
                        }
                        used[k] = true;
                        extended = true;
                        break;
                    }
                }
                // Four pieces A–B, B–C, C–D, D–A give A, B, C, D, A, five points, and close; a
                // chain that stays open or has fewer than four points is dropped.
                if (ring.Count >= 4 && Same(ring[0], ring[ring.Count - 1]))
                {
                    rings.Add(ring.ToArray());
                }
            }
            return rings;
        }

        private static bool Same(PointF a, PointF b)
        {
            // Points match within 0.001 in each coordinate.
            return Math.Abs(a.X - b.X) <= 1e-3f && Math.Abs(a.Y - b.Y) <= 1e-3f;
        }

        /// <summary>
        /// Same formula as CalcArea; the sign shows the winding direction, and the sort only uses
        /// its absolute value.
        /// </summary>
        private static double SignedArea(PointF[] ring)
        {
            double a = 0;
            for (int i = 0, j = ring.Length - 1; i < ring.Length; j = i++)
            {
                a += (double)ring[j].X * ring[i].Y - (double)ring[i].X * ring[j].Y;
            }
            return a / 2;
        }

        /// <summary>
        /// Joins borders that continue each other (same neighbours, type and text, meeting at a point
        /// no third border touches) into one border.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Verketten()
        {
            List<GeoBorder> borders = Layer.Borders;
            // Counts how many border ends lie at each point, using exact PointF equality as
            // dictionary keys rather than the tolerance of Same.
            Dictionary<PointF, int> degree = new Dictionary<PointF, int>();
            foreach (GeoBorder b in borders)
            {
                if (b.Points.Length < 2) continue;
                Count(degree, b.Points[0]);
                Count(degree, b.Points[b.Points.Length - 1]);
            }
            bool merged = true;
            // After each merge the scan restarts, because RemoveAt shifts the indexes of the
            // remaining borders.
            while (merged)
            {
                merged = false;
                for (int i = 0; i < borders.Count && !merged; i++)
                {
                    GeoBorder a = borders[i];
                    if (a.Points.Length < 2) continue;
                    PointF end = a.Points[a.Points.Length - 1];
                    int deg;
                    // A border is extended only at an end touched by exactly two border ends, and
                    // only if it is not already closed.
                    if (!degree.TryGetValue(end, out deg) || deg != 2 || end.Equals(a.Points[0])) continue;
                    for (int k = 0; k < borders.Count; k++)
                    {
                        GeoBorder c = borders[k];
                        if (k == i || c.Points.Length < 2 || c.Typ != a.Typ || c.TextID != a.TextID) continue;
                        // A continuation must have the same type and text, and either the same
                        // left and right keys and start at the end, or swapped keys and finish at
                        // the end.
                        bool sameSides = c.KeyLeft == a.KeyLeft && c.KeyRight == a.KeyRight;
                        bool swapped = c.KeyLeft == a.KeyRight && c.KeyRight == a.KeyLeft;
                        PointF[] cp = null;
                        if (sameSides && c.Points[0].Equals(end))
                        {
                            cp = c.Points;
                        }
                        else if (swapped && c.Points[c.Points.Length - 1].Equals(end))
                        {
                            // Reversing a border with swapped sides makes its left and right match
                            // a's, so the merged border keeps a's sides.
                            cp = (PointF[])c.Points.Clone();
                            Array.Reverse(cp);
                        }
                        if (cp == null) continue;
                        List<PointF> pts = new List<PointF>(a.Points);
                        // The first point of the continuation is the shared point and is skipped.
                        for (int p = 1; p < cp.Length; p++) pts.Add(cp[p]);
                        a.Points = pts.ToArray();
                        borders.RemoveAt(k);
                        // The joint becomes an inner point of the merged border and is taken out
                        // of the degree table.
                        degree.Remove(end);
                        merged = true;
                        break;
                    }
                }
            }
            return true;
        }

        private static void Count(Dictionary<PointF, int> d, PointF p)
        {
            int n;
            // TryGetValue leaves n at 0 for a new point, so the first end counted there stores 1.
            d.TryGetValue(p, out n);
            d[p] = n + 1;
        }

        /// <summary>Prepares the chaining of topology lines (the stand-in chains in Verketten itself).</summary>
        public void PrepareTopoVerkettung()
        {
        }

        /// <summary>
        /// Turns closed topology lines into areas of their own (free areas): each closed line becomes an
        /// area with the line as its outline.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ConvertToTopoflaechen()
        {
            GeoLayer l = Layer;
            // New keys start above the largest existing key, and at least at 1; existing keys 3
            // and 8 give 9, 10 and so on.
            long key = 1;
            foreach (GeoArea a in l.Areas)
            {
                key = Math.Max(key, a.Key + 1);
            }
            foreach (GeoBorder b in l.Borders)
            {
                // Only closed lines, at least four points with first and last matching, that have
                // no area on either side become areas.
                if (b.Points.Length >= 4 && Same(b.Points[0], b.Points[b.Points.Length - 1]) && b.KeyLeft < 0 && b.KeyRight < 0)
                {
                    GeoArea a = new GeoArea { Key = key++ };
                    a.Name = a.Key.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    a.Rings.Add((PointF[])b.Points.Clone());
                    l.Areas.Add(a);
                    // The new area is put on the border's left side; the right side stays outside.
                    b.KeyLeft = a.Key;
                }
            }
            l.InvalidateIndex();
            l.Flaechig = l.Areas.Count > 0;
            return true;
        }

        /// <summary>Index (in this level) of the area a finer area belongs to: the reference table, else the leading key digits.</summary>
        private int ParentIndex(GeoLayer finer, int finerIndex, bool addMissing)
        {
            // The MGeographieExt reference table maps a finer index to a parent index and is used
            // only when that index is within this level's areas.
            Dictionary<uint, uint> reference = m_pMgdGeo is MGeographieExt ? ((MGeographieExt)m_pMgdGeo).Reference : null;
            uint idx;
            if (reference != null && reference.TryGetValue((uint)finerIndex, out idx) && idx < Layer.Areas.Count)
            {
                return (int)idx;
            }
            GeoArea a = finer.Areas[finerIndex];
            int digits = finer.Stellen;
            int found;
            if (!string.IsNullOrEmpty(a.KeyText))
            {
                // Text keys lose their last Stellen characters: "0512" with Stellen 2 gives "05",
                // and a key no longer than Stellen gives "".
                string parent = a.KeyText.Length > digits ? a.KeyText.Substring(0, a.KeyText.Length - digits) : "";
                found = Layer.IndexOf(parent);
                if (found < 0 && addMissing)
                {
                    found = (int)AddArea(new MAreaID(parent));
                }
                return found;
            }
            long div = 1;
            // Numeric keys are divided by 10 to the power Stellen, with the exponent capped at 18
            // to stay within long; 512 with Stellen 2 gives 5.
            for (int i = 0; i < digits && i < 18; i++) div *= 10;
            long pk = a.Key / div;
            found = Layer.IndexOf(pk);
            if (found < 0 && addMissing)
            {
                found = (int)AddArea(new MAreaID(pk));
            }
            return found;
        }

        private long KeyAt(int index)
        {
            // A negative index means outside and maps to the key of MAreaID.Empty.
            return index < 0 ? MAreaID.Empty.m_lAid : Layer.Areas[index].Key;
        }

        /// <summary>Creates the areas of this level from the finer level (by key) and their outlines from its borders.</summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GenerateAreasFromFiner(MGeoEbene finer)
        {
            return FromFiner(finer, true);
        }

        /// <summary>Creates the borders (and outlines) of this level from the finer level; the areas exist already.</summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GenerateFromFiner(MGeoEbene finer)
        {
            // Parent areas are created only when this level has none yet.
            return FromFiner(finer, Layer.Areas.Count == 0);
        }

        private bool FromFiner(MGeoEbene finer, bool addAreas)
        {
            if (finer == null)
            {
                return false;
            }
            GeoLayer fl = finer.Layer;
            int[] parent = new int[fl.Areas.Count];
            for (int i = 0; i < parent.Length; i++)
            {
                // All parents are resolved before the borders, so areas created on the way exist
                // before any border refers to them.
                parent[i] = ParentIndex(fl, i, addAreas);
            }
            // The level's previous borders are replaced completely.
            Layer.Borders.Clear();
            foreach (GeoBorder b in fl.Borders)
            {
                int li = fl.IndexOf(b.KeyLeft), ri = fl.IndexOf(b.KeyRight);
                int pl = li < 0 ? -1 : parent[li], pr = ri < 0 ? -1 : parent[ri];
                // Borders whose sides share a parent, or lie outside on both sides, are inside one
                // coarser area and are dropped.
                if (pl == pr)
                {
                    continue;
                }
                Layer.Borders.Add(new GeoBorder { Points = b.Points, Typ = b.Typ, TextID = b.TextID, KeyLeft = KeyAt(pl), KeyRight = KeyAt(pr), Insel = b.Insel });
            }
            Verketten();
            return AggregateBordersToAreas();
        }

        /// <summary>Makes this level (level 0) one area inside the outer borders of the given level.</summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GenerateAussengrenzeFromGebietsgrenzen(MGeoEbeneExt ebene)
        {
            GeoLayer l = Layer;
            // The level is reset to a single area with key 0.
            l.Areas.Clear();
            l.Borders.Clear();
            l.InvalidateIndex();
            AddArea(new MAreaID(0L));
            GeoLayer src = ebene.Layer;
            foreach (GeoBorder b in src.Borders)
            {
                // A source border with exactly one side outside the source level belongs to its
                // outer border; the inside side maps to area 0 and the outside to −1, and the type
                // becomes 0.
                bool leftOut = src.IndexOf(b.KeyLeft) < 0, rightOut = src.IndexOf(b.KeyRight) < 0;
                if (leftOut == rightOut)
                {
                    continue;
                }
                l.Borders.Add(new GeoBorder { Points = b.Points, Typ = 0, KeyLeft = leftOut ? -1L : 0L, KeyRight = rightOut ? -1L : 0L, Insel = b.Insel });
            }
            Verketten();
            return AggregateBordersToAreas();
        }

        /// <summary>
        /// Sets the type of each border of this area level to the coarsest level at which it is still a
        /// border (0: the outer border).
        /// </summary>
        public void RecalcGrenztypen()
        {
            GeoLayer l = Layer;
            List<MGeoEbene> coarser = new List<MGeoEbene>();
            // Collects the existing area levels with IDs from 1 up to, but not including, this
            // level's ID, in ascending order.
            for (ushort id = 1; id < l.ID; id++)
            {
                MGeoEbene e = m_pMgdGeo.GetEbene(id, false);
                if (e != null && e.Layer.IsAreaLayer)
                {
                    coarser.Add(e);
                }
            }
            foreach (GeoBorder b in l.Borders)
            {
                int li = l.IndexOf(b.KeyLeft), ri = l.IndexOf(b.KeyRight);
                // A border with an outside side is part of the outer border and gets type 0.
                if (li < 0 || ri < 0)
                {
                    b.Typ = 0;
                    continue;
                }
                // The type defaults to this level's own ID and becomes the ID of the first,
                // lowest-numbered coarser level where the two sides' BelongsTo results differ; on
                // level 3, sides equal at level 1 but different at level 2 give type 2.
                ushort typ = l.ID;
                foreach (MGeoEbene e in coarser)
                {
                    if (BelongsTo(e, (uint)li) != BelongsTo(e, (uint)ri))
                    {
                        typ = e.Layer.ID;
                        break;
                    }
                }
                b.Typ = typ;
            }
        }
    }
}

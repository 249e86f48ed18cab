/*
 * Models one level of a map hierarchy of areas, addressed by integer index, on top of an
 * aggregation structure whose elements carry the keys, shapes, weights and district data. Index
 * and key are translated both ways through the structure's element collection, and the coarser and
 * finer levels are reached through the owning geography by level ID minus or plus one. Lock
 * states, weights, border polylines, neighbour lists and the adjacent-level lookups are each
 * computed on first use and kept in fields. Neighbour lists of a level without its own neighbour
 * data are derived from the finer level. Contained-area enumeration shares one buffer per level,
 * so GetFirstAreaIn must start each pass before GetNextAreaIn, and GetAnzahlAreasIn must not run
 * while a pass is open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Elements;
using BriveVik.Common.Graphics;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers.SpecialSupports;

namespace BriveVik.Maps.Aggregation.Algorithms
{
    public class CGeoEbene
    {
        /// <summary>
        /// Values of the three lock caches: an entry at TRI_DONTKNOW (0) is computed on the next
        /// query and then overwritten with TRI_TRUE or TRI_FALSE, so each area is evaluated once
        /// while the cache lives.
        /// </summary>
        const byte TRI_TRUE = 1;
        const byte TRI_FALSE = 2;
        const byte TRI_DONTKNOW = 0;

        protected CGeographie   m_pGeo;
        protected int           m_wID;
        protected IGeographicStructure    m_structure;
        protected INeighbourIterator m_neigbourhoodSnapshot;
        protected CNachbarschaftscache m_pNachbarschaftscache;

        /// <summary>
        /// One entry per polyline of every border element, in element order, so a segment index
        /// given to GetBorderKoord is a position in this list; an element whose outline has three
        /// polylines adds three entries.
        /// </summary>
        protected List<_BorderInfos> m_borderInfos = new List<_BorderInfos>();

        protected CGeoEbene     m_pMasterEbene;

        /// <summary>
        /// A separate valid flag is needed because null is a legitimate cached answer: level 1 has
        /// no coarser level.
        /// </summary>
        protected CGeoEbeneExt  m_pCacheGroebereEbene;   // Optimierungscache
        protected bool          m_bCacheGroebereEbeneValid;

        /// <summary>
        /// Null is likewise a cached answer here when this is the last level.
        /// </summary>
        protected CGeoEbeneExt  m_pCacheFeinereEbene;   // Optimierungscache
        protected bool          m_bCacheFeinereEbeneValid;

        protected float[]       m_gebietsgewichte;   // Zwischenspeicher (max Länge = dwAnzahlGebiete*sizeof(float))
                                                            // enthält für jeden Area-Index das zugehörige Gewicht (auch doppelt)
        protected bool          m_gebietsgewichteValid;

        /// <summary>
        /// Per-area tri-state caches for district, upward-reference and downward-reference locks,
        /// indexed by area index.
        /// </summary>
        private List<byte>      m_districtLockCache = new List<byte>();
        private List<byte>      m_upRefLockCache = new List<byte>();
        private List<byte>      m_downRefLockCache = new List<byte>();

        /// <summary>
        /// Reported by GetStellenGesamt; both the constructor and InitPseudoData set it to 1.
        /// </summary>
        protected ushort        m_nkeyLen;
        /// <summary>
        /// When false, GetAnzahlGrenzen reports zero borders regardless of the structure.
        /// </summary>
        bool                    m_bReportHasBorders;

        /// <summary>
        /// Nothing is computed here: the lock caches, weights, borders, neighbours and
        /// adjacent-level lookups all fill lazily on first use.
        /// </summary>
        public CGeoEbene(CGeographie pGeo, int wID, IGeographicStructure struktur)
        {
            m_pGeo = pGeo;
            m_wID = wID;
            m_structure = struktur;
            m_bReportHasBorders = true;
            m_nkeyLen = 1;

            m_pNachbarschaftscache = null;
            InitPseudoData();
            m_pMasterEbene = null;

            m_pCacheGroebereEbene = null;
            m_bCacheGroebereEbeneValid = false;
            m_pCacheFeinereEbene = null;
            m_bCacheFeinereEbeneValid = false;
            m_gebietsgewichteValid = false;
        }

        protected void InvalidateWichte()
        {
            // Only the flag is cleared; the next GetWichte call rebuilds the whole array through
            // InitWichte.
            m_gebietsgewichteValid = false;
        }

        /// <summary>
        /// Because a non-empty list is reused as it stands, ClearBorderArray must be called first
        /// to make a rebuild take effect.
        /// </summary>
        protected void BuildBorderArray()
        {
            // Re-Use Borders
            if (m_borderInfos.Count > 0)
                return;

            // A direct cast: a null structure yields null and returns, but a structure that is not
            // an ILogicalBorderLayer throws InvalidCastException.
            ILogicalBorderLayer l = (ILogicalBorderLayer)this.GetGeographicStructure();

            if (l == null)
                return;

            m_borderInfos.Clear();

            for (int g = 0; g < l.Elements.Count; g++)
            {
                IPolylineBound mpb = (IPolylineBound)l.Elements[g];
                if (mpb != null)
                {
                    foreach (PolylineF poly in mpb.Outline.Polylines)
                    {
                        m_borderInfos.Add(new _BorderInfos(poly));
                    }
                }
            }
        }

        protected void ClearBorderArray()
        {
            m_borderInfos.Clear();
        }

        public bool GetBorderKoord(int dwSegmentIndex, out PointF[] ppt, out int wNk)
        {
            // Building the array lazily lets callers query segments without any prior setup call.
            BuildBorderArray();

            // On failure the out values are null and 0, and the method returns false for any index
            // at or beyond the segment count.
            ppt = null;
            wNk = 0;

            if (dwSegmentIndex >= m_borderInfos.Count)
                return false;

            ppt = m_borderInfos[dwSegmentIndex].m_kkords;
            wNk = m_borderInfos[dwSegmentIndex].m_nCount;

            return true;
        }

        public int GetEbenenID()
        {
            return m_wID;
        }

        public void InitPseudoData()
        {
            m_nkeyLen = 1;

        }

        private void ValidateCache(ref List<byte> pCache)
        {
            // The ref parameter lets a fresh list replace the field; this happens only when the
            // length differs from the area count, so entries survive as long as the number of
            // areas stays the same.
            if (pCache.Count != GetAnzahlGebiete())
            {
                pCache = new List<byte>();
                pCache.SetSize(GetAnzahlGebiete(), 1);
            }
        }

        private bool InternalHasDistrictLock(uint dwAreaIndex)
        {
            // An area counts as district-locked when its lock state prevents either growing or
            // shrinking.
            return GetDistrictLockState(dwAreaIndex).PreventGrowing || GetDistrictLockState(dwAreaIndex).PreventShrinking;
        }

        public void ValidateCaches()
        {
            // Brings all three lock caches to the current area count at once, instead of waiting
            // for the next query of each.
            ValidateCache(ref m_districtLockCache);
            ValidateCache(ref m_upRefLockCache);
            ValidateCache(ref m_downRefLockCache);
        }

        public bool HasDistrictLock(uint dwAreaIndex)
        {
            // Memoised query: the stored byte is consulted first, and the district data is read
            // only for an entry still at TRI_DONTKNOW.
            ValidateCache(ref m_districtLockCache);

            byte bRes = m_districtLockCache[(int)dwAreaIndex];
            if (bRes == CGeoEbene.TRI_DONTKNOW)
            {
                bool bNewRes = InternalHasDistrictLock(dwAreaIndex);
                bRes = bNewRes ? CGeoEbene.TRI_TRUE : CGeoEbene.TRI_FALSE;
                m_districtLockCache[(int)dwAreaIndex] = bRes;
            }

            return bRes == CGeoEbene.TRI_TRUE;
        }

        private bool InternalHasUpwardReferenceLock(uint dwAreaIndex)
        {
            // Without a coarser level there is no upward reference to lock, so the answer is
            // false.
            CGeoEbeneExt eOut = GetGroebereEbene();
            if (eOut == null)
                return false;

            // Wir laufen die Struktur der übergeordneten Ebene ab, alle übergeordneten Gebiete sind direkt erreichbar.
            // Daher müssen wir nur noch den DownwardLocked-Status für jedes dieser Gebiete prüfen.

            IReference r = eOut.GetStruktur().Reference;
            // Lock flags are read through IWritableReference, so a coarser reference without that
            // interface reports no lock.
            IWritableReference wr = r as IWritableReference;
            if (wr == null)
                return false;

            object oKeyIn = this.IndexToAreaID(dwAreaIndex).GetKey();

            // Each coarser key this area belongs to forms a pair (this key, coarser key); one
            // locked pair is enough to return true.
            foreach (object oKeyOut in r.BelongsTo(oKeyIn))
            {
                // lock down (Überprüfung der Allgemein-Regeln entf.)
                bool bLocked = wr.GetSpecificReferenceLock(oKeyIn, oKeyOut).Locked;

                if (bLocked)
                    return true;
            }

            return false;
        }

        public bool HasUpwardReferenceLock(uint dwAreaIndex)
        {
            // Same memo pattern as HasDistrictLock, on its own cache.
            ValidateCache(ref m_upRefLockCache);

            byte bRes = m_upRefLockCache[(int)dwAreaIndex];
            if (bRes == CGeoEbene.TRI_DONTKNOW)
            {
                bool bNewRes = InternalHasUpwardReferenceLock(dwAreaIndex);
                bRes = bNewRes ? CGeoEbene.TRI_TRUE : CGeoEbene.TRI_FALSE;
                m_upRefLockCache[(int)dwAreaIndex] = bRes;
            }

            return bRes == CGeoEbene.TRI_TRUE;
        }

        private bool InternalHasDownwardReferenceLock(uint dwAreaIndex)
        {
            // Wir laufen die untergeordnete Struktur ab, alle untergeordneten Gebiete sind direkt erreichbar.
            // Daher müssen wir nur noch den UpwardLocked-Status für jedes dieser Gebiete prüfen.

            IDualReference r = this.GetStruktur().Reference as IDualReference;
            // Here this level's own reference is used, since it links the finer areas contained in
            // each area of this level.
            if (r == null)
                return false;

            IWritableReference wr = r as IWritableReference;
            if (wr == null)
                return false;

            object oKeyOut = this.IndexToAreaID(dwAreaIndex).GetKey();

            // The pairs are (finer key, this key), the mirror of the upward check; the first
            // locked pair ends the search.
            foreach (object oKeyIn in r.ContainedSegments(oKeyOut))
            {
                // lock down (Überprüfung der Allgemein-Regeln entf.)
                bool bLocked = wr.GetSpecificReferenceLock(oKeyIn, oKeyOut).Locked;

                if (bLocked)
                    return true;
            }

            return false;
        }

        public bool HasDownwardReferenceLock(uint dwAreaIndex)
        {
            ValidateCache(ref m_downRefLockCache);

            byte bRes = m_downRefLockCache[(int)dwAreaIndex];
            if (bRes == CGeoEbene.TRI_DONTKNOW)
            {
                bool bNewRes = InternalHasDownwardReferenceLock(dwAreaIndex);
                bRes = bNewRes ? CGeoEbene.TRI_TRUE : CGeoEbene.TRI_FALSE;
                m_downRefLockCache[(int)dwAreaIndex] = bRes;
            }

            return bRes == CGeoEbene.TRI_TRUE;
        }

        public bool IsAreaBoundaryLocked(uint dwAreaIndex)
        {

            // Unlike the other lock checks this one is not cached; it returns false when the
            // structure, its property store or the ICheckAreaBoundaryLock interface is missing.
            if (GetStruktur() == null || GetStruktur().DistrictPropertyStore == null)
            {
                return false;
            }


            CAreaID aid = IndexToAreaID(dwAreaIndex);

            ICheckAreaBoundaryLock bl = GetStruktur().DistrictPropertyStore as ICheckAreaBoundaryLock;
            if (bl == null)
                return false;

            return bl.IsBoundaryLocked(GetStruktur(), aid.GetKey());
        }

        public bool AllowAssignTo(uint dwBaustein, uint dwAreaIndex)
        {
            // dwBaustein indexes the finer level and dwAreaIndex this level; with no finer level
            // nothing can be assigned.
            CGeoEbene eFeiner = this.GetFeinereEbene();
            if (eFeiner == null)
                return false;

            // Checks run from cheapest to costliest: the base area's upward lock, then the
            // target's district lock, then the reference's assignment restrictions.
            if (eFeiner.HasUpwardReferenceLock(dwBaustein))
                return false;

            if (this.HasDistrictLock(dwAreaIndex))
                return false;

            CAreaID aidBase = eFeiner.IndexToAreaID(dwBaustein);
            CAreaID aidAggregate = this.IndexToAreaID(dwAreaIndex);

            IPretestAssignmentRestictions cr = this.GetStruktur().Reference as IPretestAssignmentRestictions;

            if (cr != null)
            {
                // Each area the base currently belongs to is checked against the target aggregate;
                // one restriction between any of them and the target refuses the assignment.
                foreach (object o in this.GetStruktur().Reference.BelongsTo(aidBase.GetKey()))
                {
                    bool bNoAllow = cr.ExistNonatomarAssignmentRestiction(o, aidAggregate.GetKey());

                    if (bNoAllow)
                        return false;
                }
            }

            return true;
        }

        public bool IsAreaEmpty(uint dwGeb)
        {
            // Without a structure the area is reported as not empty.
            if (GetStruktur() == null)
                return false;

            CAreaID aid = IndexToAreaID(dwGeb);

            IEnumerable<object> e = BriveVik.Maps.Aggregation.Physical.AggregationStructure.GetRootAreaKeysIn(this.GetStruktur(), aid.GetKey(), (AggregationStructure.CheckAreaInFlags.FollowElementReference | AggregationStructure.CheckAreaInFlags.FollowReference));
            // Counting enumerates every root key reached through element and reference links; the
            // area is empty only when none are reached.
            int c = e.Cast<object>().Count();

            return c == 0;
        }

        public string GetTabletext(uint dwGeb)
        {
            // The empty string is returned when there is no structure, no district data or no
            // stored name.
            string strResult = "";

            if (GetStruktur() == null)
                return strResult;

            CAreaID aid = IndexToAreaID(dwGeb);
            IDistrictData dist = this.GetStruktur().DistrictPropertyStore.GetDistrictData(aid.GetKey());

            if (dist != null && dist.Name != null)
                strResult = dist.Name;

            return strResult;
        }

        public uint BelongsTo(uint dwAreaIndex, CGeoEbene pEbene)
        {
            // dwAreaIndex indexes this level and the result indexes pEbene; a missing structure or
            // reference throws rather than reporting unassigned.
            if (pEbene == null)
                throw new ArgumentNullException(nameof(pEbene));

            AggregationStructure s = pEbene.GetStruktur();
            object key = this.IndexToKey(dwAreaIndex);

            if (s == null || s.Reference == null)
                throw new InvalidOperationException("Die Ebene lieferte keine Struktur oder die Zuordnung wurde nicht gesetzt.");

            // Aus pEbene kommt die Struktur, die etwas enthalten könnte. Wenn die Struktur den Schlüssel
            // nicht liefert, liegt das Gebiet nicht in unserem Bezugsgebiet. Das ist z.B. an den Rändern möglich.

            IEnumerable e = s.Reference.BelongsTo(key);
            // Only the first key from the reference is used, so an area listed under several
            // coarser areas maps to whichever the reference yields first.
            object foundKey = this.GetFirst(e);

            // No owning key, or a key whose element is not an AggregationStructureElement, both
            // map to pEbene's "not assigned" district.
            if (foundKey == null)
                return pEbene.GetIndexUnassigned();

            AggregationStructureElement e2 = s.Elements[foundKey] as AggregationStructureElement;

            if (e2 != null)
                return e2.Index;

            return pEbene.GetIndexUnassigned();
        }

        public CAreaID BelongsTo(CAreaID aid, CGeoEbene pEbene)
        {
            if (pEbene == null)
                throw new ArgumentNullException(nameof(pEbene));

            AggregationStructure s = pEbene.GetStruktur();

            if (s == null || s.Reference == null)
                throw new InvalidOperationException("Die Ebene lieferte keine Struktur oder die Zuordnung wurde nicht gesetzt.");

            // Aus pEbene kommt die Struktur, die etwas enthalten könnte. Wenn die Struktur den Schlüssel
            // nicht liefert, liegt das Gebiet nicht in unserem Bezugsgebiet. Das ist z.B. an den Rändern möglich.

            IEnumerable e = s.Reference.BelongsTo(aid.GetKey());
            // The key-based variant returns AID_NULL instead of an index when nothing owns the
            // area.
            object foundKey = this.GetFirst(e);

            if (foundKey == null)
                return new CAreaID(CAlphanumericAreaID.AID_NULL);

            return new CAreaID(foundKey);
        }

        object GetFirst(IEnumerable e)
        {
            // Returns the first item or null for an empty sequence, so a null key yielded first is
            // treated the same as no key at all.
            foreach (object i in e)
                return i;

            return null;
        }

        public int GetAnzahlGebiete()
        {
            // Both overloads return the element count; the wActiveState argument below has no
            // effect.
            return (int)m_structure.Elements.Count;
        }

        public uint GetAnzahlGebiete(ushort wActiveState)
        {
            return m_structure.Elements.Count;
        }

        public CGeoEbeneExt GetGroebereEbene()
        {
            // Level IDs run from 1 for the coarsest level up to GetAreaEbenenCount: with three
            // levels, level 2 has coarser level 1 and finer level 3.
            if (m_bCacheGroebereEbeneValid)
                return m_pCacheGroebereEbene;

            m_pCacheGroebereEbene = null;
            // The flag is set before the lookup so a null result is cached too; nothing in this
            // class clears it again.
            m_bCacheGroebereEbeneValid = true;

            if (this.GetEbenenID() == 1)
                return null;

            m_pCacheGroebereEbene = GetMyGeo().GetEbene(this.GetEbenenID() - 1, true);

            return m_pCacheGroebereEbene;
        }

        public CGeoEbeneExt GetFeinereEbene()
        {
            if (m_bCacheFeinereEbeneValid)
                return m_pCacheFeinereEbene;

            m_pCacheFeinereEbene = null;
            m_bCacheFeinereEbeneValid = true;

            // The last level ID has no finer level, and null is cached for it.
            if (this.GetEbenenID() == this.GetMyGeo().GetAreaEbenenCount())
                return null;

            m_pCacheFeinereEbene = GetMyGeo().GetEbene(this.GetEbenenID() + 1, true);

            return m_pCacheFeinereEbene;
        }

        public CGeoEbene GetAttachedEbene()
        {
            return this;
        }

        public Color GetAreaColor(uint dwAreaIndex)
        {
            // A district without stored data yields Color.Empty; otherwise the representative
            // colour of its fill brush is returned.
            AggregationStructure s = GetStruktur();
            if (s == null)
                throw new InvalidOperationException();

            if (dwAreaIndex > m_structure.Elements.Count)
                throw new IndexOutOfRangeException();

            object k = m_structure.Elements[dwAreaIndex].Key;
            IDistrictData districtData = s.DistrictPropertyStore.GetDistrictData(k);
            // A district without stored data (as "nicht zugeordnet") has no colour, as SetAreaColor
            // leaves it alone.
            if (districtData == null)
                return Color.Empty;
            return CommonBrush.GetRepresentativeColor(districtData.Fill);
        }

        /// <summary>
        /// The int colour is converted through ColorTranslator.FromWin32; as in the Color overload,
        /// districts without data stay unchanged.
        /// </summary>
        [Obsolete]
        public void SetAreaColor(int color, uint dwAreaIndex)
        {
            AggregationStructure s = GetStruktur();
            if (s == null)
                throw new InvalidOperationException();

            var c = ColorTranslator.FromWin32(color);

            object k = m_structure.Elements[dwAreaIndex].Key;
            IDistrictData districtData = s.DistrictPropertyStore.GetDistrictData(k);

            if (districtData == null)
                return;

            districtData.Fill = new SolidBrush(c);
        }

        public void SetAreaColor(Color c, uint dwAreaIndex)
        {
            AggregationStructure s = GetStruktur();
            if (s == null)
                throw new InvalidOperationException();

            // The fill brush is replaced with a new solid brush of the given colour, not modified
            // in place.
            object k = m_structure.Elements[dwAreaIndex].Key;
            IDistrictData districtData = s.DistrictPropertyStore.GetDistrictData(k);

            if (districtData == null)
                return;

            districtData.Fill = new SolidBrush(c);
        }

        public PolyPolygonF GetAreaFPolygon(uint dwAreaIndex)
        {
            // A missing element throws; an element that is not IPolygonBound throws
            // InvalidCastException at the cast.
            ILayerElement e = m_structure.Elements[dwAreaIndex];
            if (e == null)
                throw new Exception("GetAreaFPolygon");

            PolyPolygonF pp = ((IPolygonBound)e).Shape;

            return pp;
        }

        public PointF GetAreaFSchwerpunkt(uint dwAreaIndex)
        {
            // Areas with a non-zero area use the polygon centroid; shapes of zero area, such as
            // lines or points, get a length-weighted mean of segment midpoints.
            PolyPolygonF pp = GetAreaFPolygon(dwAreaIndex);

            // Gesamte PolyPolygonF nach Baustein #dwAreaIndex durchsuchen

            double totalArea = pp.Area;

            // Example of the zero-area branch: segments (0,0)-(2,0) with length 2 and midpoint
            // (1,0) and (2,0)-(2,6) with length 6 and midpoint (2,3) give x=(2+12)/8=1.75 and
            // y=(0+18)/8=2.25.
            if (totalArea == 0)
            {
                // (jeweils Produkt aus Segmentlänge und Mittelpunktsadresse jedes Segments aufsummieren)
                // (Schwerpunkt = itProducts / itFragmentsArea)
                double itProducts = 0;
                // itProducts holds the X sums and itProductsY the Y sums; itFragmentsArea is the
                // total segment length, and lastX, lastY and weiteresZaehlend form a plain point
                // average used as the fallback.
                double itProductsY = 0;
                double itFragmentsArea = 0;
                double weiteresZaehlend = 0;
                double lastX = 0, lastY = 0;

                for (int iPoly = 0; iPoly < pp.PolygonCount; iPoly++)
                {
                    int nPoints = pp.GetPolygon(iPoly).PointCount;
                    if (nPoints == 0)
                        continue;

                    PointF[] ppt = pp.GetPolygon(iPoly).Points;

                    // A single-point polygon has no segment, so its point goes into the fallback
                    // average.
                    if (nPoints == 1)
                    {
                        lastX += ppt[0].X;
                        lastY += ppt[0].Y;
                        weiteresZaehlend++;
                        continue;
                    }

                    for (int iPoint = 1; iPoint < pp.GetPolygon(iPoly).PointCount; iPoint++)
                    {
                        double len = Math.Sqrt(Math.Pow(ppt[iPoint - 1].X - ppt[iPoint].X, 2) + Math.Pow(ppt[iPoint - 1].Y - ppt[iPoint].Y, 2));
                        double mx = (ppt[iPoint - 1].X + ppt[iPoint].X) / 2.0;
                        double my = (ppt[iPoint - 1].Y + ppt[iPoint].Y) / 2.0;

                        // Zero-length segments cannot carry weight, so they feed the fallback
                        // average instead of the weighted sum.
                        if (len > 0)
                        {
                            itProducts += (mx * len);
                            itProductsY += (my * len);
                            itFragmentsArea += len;
                        }
                        else
                        {
                            lastX += ppt[0].X;
                            lastY += ppt[0].Y;
                            weiteresZaehlend++;
                        }
                    }
                }

                double x, y;
                // The length-weighted mean wins whenever any segment had length; otherwise the
                // plain point average is used, and (0,0) is returned when the shape has no points
                // at all.
                if (itFragmentsArea > 0)
                {
                    x = itProducts / itFragmentsArea;
                    y = itProductsY / itFragmentsArea;
                }
                else if (weiteresZaehlend > 0)
                {
                    x = lastX / weiteresZaehlend;
                    y = lastY / weiteresZaehlend;
                }
                else
                    x = y = 0;

                return new PointF((float)x, (float)y);
            }

            return pp.Centroid;
        }

        public float GetWichte(uint dwAreaIndex)
        {
            // Throws without a structure; indices beyond the weight array get weight 1.
            AggregationStructure s = GetStruktur();
            if (s == null)
                throw new InvalidOperationException();

            if (!m_gebietsgewichteValid)
                InitWichte();

            if (dwAreaIndex >= (uint)m_gebietsgewichte.Length)
                return 1;

            float v = m_gebietsgewichte[(int)dwAreaIndex];

            return v;
        }

        // Zwischenspeicher füllen

        protected void InitWichte()
        {
            // Every entry starts at 1, and PropWeight is read as a percentage: 250 becomes 2.5, 50
            // becomes 0.5, and 100 keeps the default 1.
            AggregationStructure s = GetStruktur();
            if (s == null)
                return;

            m_gebietsgewichte = new float[s.Elements.Count];

            for (uint i = 0; i < s.Elements.Count; i++)
            {
                m_gebietsgewichte[i] = 1;
            }

            foreach (AggregationStructureElement e in s.Elements)
            {
                if (e != null)
                {
                    float w = e.PropWeight;

                    if (w != 100)
                    {
                        w /= 100;

                        uint dwBst = e.Index;
                        // Elements whose Index lies outside the array are ignored and keep no
                        // entry.
                        if (dwBst < m_gebietsgewichte.Length)
                        {
                            m_gebietsgewichte[dwBst] = w;
                        }
                    }
                }
            }

            m_gebietsgewichteValid = true;
        }

        /// <summary>
        /// Result buffer shared by GetFirstAreaIn, GetNextAreaIn and GetAnzahlAreasIn; each level
        /// has its own, so recursion into the finer level does not disturb this one.
        /// </summary>
        List<uint> m_areasIn = new List<uint>();

        [Obsolete]
        private List<uint> GetNonConstCDWordArray()
        {
            return m_areasIn;
        }

        // Baustein ist durch diese Methoden nicht prüfbar! (Er könnte z.B. Reste enthalten)

        public uint GetFirstAreaIn(ref CGeoEnumerator e, CGeoEbene pEbene, uint dwAreaIndex)
        {
            // This level is the coarser side and pEbene a finer target level, one or more steps
            // down. Example with levels 1-3 and pEbene = level 3: each level-2 child found here
            // enumerates its level-3 children into level 2's buffer, and those indices are copied
            // into this buffer.
            AggregationStructure s = GetStruktur();
            if (s == null)
                throw new ArgumentException("GetFirstAreaIn ist auf pEbene nicht definiert.");

            // Die aktuelle Struktur ist die höhere Ebene
            // pEbene ist die niedrigere Ebene.

            // Die angeforderten Gebiete werden exakt innerhalb des eigenen groberen Gebiets zurückgegeben,
            // bei Bedarf über mehrere feinere Ebenen hinweg.
            // beispiel: gib alle Bausteine in diesem Gebiet zurück
            object key = this.IndexToKey(dwAreaIndex);

            // Starting a pass discards any pass still open on this level.
            m_areasIn.Clear();

            CGeoEbeneExt feinere = GetFeinereEbene();

            object[] oa = AggregationStructure.GetBaseAreaKeysIn(s, key, AggregationStructure.CheckAreaInFlags.All).ToArray();
            foreach (object o in oa)
            {
                CAreaID aid = new CAreaID(o);
                // Keys that the finer level cannot map to an index throw instead of being skipped.
                uint dwaKind = feinere.AreaIDToIndex(aid);
                if (dwaKind == uint.MaxValue)
                    throw new ArgumentException("ContainedSegments liefert Schlüssel, der nicht in einen Index umgesetzt werden kann:" + o?.ToString());

                // Reference comparison: only the very same level object counts as the direct
                // target.
                if ((object)pEbene == (object)feinere)
                {
                    if (dwaKind != uint.MaxValue)
                        m_areasIn.Add(dwaKind);
                }
                else
                {
                    CGeoEnumerator en = new CGeoEnumerator();
                    for (uint dw = feinere.GetFirstAreaIn(ref en, pEbene, dwaKind); dw != uint.MaxValue; dw = feinere.GetNextAreaIn(ref en))
                        m_areasIn.Add(dw);
                }
            }

            // The enumerator restarts so the first returned value is buffer element 0.
            e.Reset();

            return GetNextAreaIn(ref e);

        }

        public uint GetNextAreaIn(ref CGeoEnumerator e)
        {
            // The position is read after advancing, so element GetPos()-1 is returned. Past the
            // end the buffer is cleared and uint.MaxValue, the loop's end marker, is returned.
            e.Inc();
            if (e.GetPos() - 1 < m_areasIn.Count)
                return m_areasIn[((int)e.GetPos()) - 1];

            EndGetNextAreaIn(ref e);
            return uint.MaxValue;
        }

        public void EndGetNextAreaIn(ref CGeoEnumerator e)
        {
            // Clearing the buffer also marks this level as having no open pass for
            // GetAnzahlAreasIn's guard.
            m_areasIn.Clear();
        }

        public uint GetAnzahlAreasIn(uint dwAreaIndex, CGeoEbene pEbene)
        {
            // The guard only detects a pass with a non-empty buffer.
            if (m_areasIn.Count > 0)
                throw new InvalidOperationException("Funktion darf nicht aufgerufen werden, während ein GetFirstAreaIn/GetNextAreaIn-Vorgang läuft.");

            CGeoEnumerator dwKey = new CGeoEnumerator();

            // A full GetFirstAreaIn fills the buffer; its count is the result, and the buffer is
            // cleared so no pass stays open.
            this.GetFirstAreaIn(ref dwKey, pEbene, dwAreaIndex);

            uint u = (uint)m_areasIn.Count;
            m_areasIn.Clear();

            return u;
        }

        public IGeographicStructure GetGeographicStructure()
        {
            IGeographicStructure s = (IGeographicStructure)m_structure;
            return s;
        }

        public AggregationStructure GetStruktur()
        {
            // GetStruktur yields null when the structure is not an AggregationStructure, which the
            // callers turn into defaults or exceptions.
            IGeographicStructure s = (IGeographicStructure)m_structure;

            return s as AggregationStructure;
        }

        public CGeographie GetMyGeo()
        {
            return m_pGeo;
        }

        public ushort GetStellenGesamt()
        {
            return m_nkeyLen;
        }

        public void SetReportBorders(bool b)
        {
            m_bReportHasBorders = b;
        }

        public string GetSingName()
        {
            return m_structure.GetEntityName(EntityNameArgs.Singular);
        }

        public string GetPlurName()
        {
            return m_structure.GetEntityName(EntityNameArgs.Plural);
        }

        public string GetDisplayName()
        {
            return GetPlurName();
        }

        public int GetGrenztyp()
        {
            // The border type reported is simply the level ID.
            return m_wID;
        }

        public void GetAreaNeighbours(uint dwAreaIndex, List<uint> nachbarn)
        {
            // The cache is filled on the first query and reused until InvalidateNeighbours drops
            // it.
            if (m_pNachbarschaftscache == null)
                FillNachbarschaftscache();

            if (m_pNachbarschaftscache == null)
                return;

            m_pNachbarschaftscache.GetNachbarn(dwAreaIndex, nachbarn);
        }

        public void InvalidateNeighbours()
        {
            // The drop is passed up the chain of coarser levels, since any of them may have
            // derived its neighbours from this one.
            if (m_pNachbarschaftscache!=null)
                m_pNachbarschaftscache = null;

            CGeoEbeneExt eOut = GetGroebereEbene();

            if (eOut != null)
                eOut.InvalidateNeighbours();
        }

        protected void FillNachbarschaftscache()
        {
            // The cache is created before either fill path runs, so the derivation from the finer
            // level adds into it.
            m_pNachbarschaftscache = new CNachbarschaftscache();

            INeighbourIterator ngh = this.GetGeographicStructure() as INeighbourIterator;
            if (ngh == null || !ngh.SupportsGetNeighbours)
            {
                FillNachbarschaftscacheFromFinerLevel();
                return;
            }

            for (uint i = 0; i < this.GetAnzahlGebiete(); i++)
            {
                object o = this.IndexToAreaID(i).GetKey();

                foreach (object oo in ngh.GetNeighbours(o))
                {
                    if (oo != null)
                    {
                        CAreaID aida = new CAreaID(oo);
                        // Neighbour keys that map to no index on this level are skipped.
                        uint dwIndex = this.AreaIDToIndex(aida);

                        if (dwIndex != uint.MaxValue)
                            m_pNachbarschaftscache.AddNachbarschaft(i, dwIndex);
                    }
                }
            }
        }

        /// <summary>
        /// An aggregate level (a structure without neighbours of its own) takes its adjacency from
        /// the finer level: two areas are neighbours when neighbouring areas of the finer level lie
        /// in them (InvalidateNeighbours passes changes upwards for this reason). Areas of the finer
        /// level that lie in no area of this level are left out.
        /// </summary>
        private void FillNachbarschaftscacheFromFinerLevel()
        {
            CGeoEbeneExt pFeiner = GetFeinereEbene();
            if (pFeiner == null || GetStruktur() == null)
                return;

            // Each ordered pair is packed into 64 bits, a in the high half and b in the low half:
            // a=3, b=7 gives 0x0000000300000007. The reverse pair (7,3) has its own entry when
            // reached from the other side.
            var gesehen = new HashSet<ulong>();
            var nachbarn = new List<uint>();
            for (uint f = 0; f < pFeiner.GetAnzahlGebiete(); f++)
            {
                uint a = this.AreaIDToIndex(pFeiner.BelongsTo(pFeiner.IndexToAreaID(f), this));
                if (a == uint.MaxValue)
                    continue;

                nachbarn.Clear();
                pFeiner.GetAreaNeighbours(f, nachbarn);
                foreach (uint n in nachbarn)
                {
                    uint b = this.AreaIDToIndex(pFeiner.BelongsTo(pFeiner.IndexToAreaID(n), this));
                    // Neighbouring finer areas inside the same area of this level would make that
                    // area its own neighbour, so that case is skipped.
                    if (b == uint.MaxValue || b == a)
                        continue;
                    if (gesehen.Add(((ulong)a << 32) | b))
                        m_pNachbarschaftscache.AddNachbarschaft(a, b);
                }
            }
        }

        protected DistrictLockStates GetDistrictLockState(uint dw)
        {
            // Without a structure everything is allowed; a district without stored data gets
            // PreventAll; otherwise its stored lock state is returned.
            if (GetStruktur() == null)
                return DistrictLockStates.NewAllowAll();

            CAreaID a = this.IndexToAreaID(dw);

            object k = a.GetKey();

            IDistrictData d = GetStruktur().DistrictPropertyStore.GetDistrictData(k);

            if (d == null)
                return DistrictLockStates.NewPreventAll();

            return d.LockState;
        }

        public uint GetIndexUnassigned()
        {
            // The "not assigned" district is the element keyed by DBNull.Value; an aggregate level
            // without it throws.
            ILayerElement e = m_structure.Elements[System.DBNull.Value];
            if (e == null)
                throw new InvalidOperationException("In einer Aggregatebene ist kein Distrikt 'nicht zugeordnet' vorhanden.");
            return e.Index;
        }

        public object IndexToKey(uint dwAreaIndex)
        {
            // A missing element throws, unlike GetAreaGstv and GetAreatext, which return false.
            ILayerElement e = m_structure.Elements[dwAreaIndex];
            if (e == null)
                throw new IndexOutOfRangeException();

            return e.Key;
        }

        public bool GetAreaGstv(uint dwAreaIndex, ref RectangleF frcGstv)
        {
            ILayerElement e = m_structure.Elements[dwAreaIndex];
            if (e == null)
                return false;

            // The element's ParentPlacement is copied from its edges, so width is Right minus Left
            // and height is Bottom minus Top.
            RectangleF rc = ((BriveVik.Common.Interfaces.ControlBehaviour.IRectBound)e).ParentPlacement;

            frcGstv.X = rc.Left;
            frcGstv.Y = rc.Top;
            frcGstv.Height = rc.Bottom - rc.Top;
            frcGstv.Width = rc.Right - rc.Left;

            return true;
        }

        public CAreaID IndexToAreaID(uint dwAreaIndex)
        {
            object e = IndexToKey(dwAreaIndex);

            // A null key becomes the AID_NULL identifier instead of wrapping null.
            if (e == null)
                return new CAreaID(CAlphanumericAreaID.AID_NULL);

            return new CAreaID(e);
        }

        public CAreaID GetAreaID(uint dwAreaIndex)
        {
            return IndexToAreaID(dwAreaIndex);
        }

        public bool CanGrowArea(uint dwAreaIndex)
        {
            AggregationStructure s = GetStruktur();
            if (s == null)
                return false;

            object o = IndexToKey(dwAreaIndex);
            if (o == null)
                throw new IndexOutOfRangeException(nameof(dwAreaIndex));

            IDistrictData d = s.DistrictPropertyStore.GetDistrictData(o);

            // A district without stored data cannot grow, which matches the PreventAll state from
            // GetDistrictLockState.
            return d != null && !d.LockState.PreventGrowing;
        }

        public bool GetAreatext(uint dwAreaIndex, ref string pstrText)
        {
            ILayerElement e = m_structure.Elements[dwAreaIndex];
            if (e == null)
                return false;
          
            INameProperty np = e as INameProperty;
            // True is returned whenever the element exists; the text is replaced only when the
            // caller passed a non-null string and the element has a name property.
            if (pstrText != null && np != null)
                pstrText = np.Name;

            return true;
        }

        public uint AreaIDToIndex(CAreaID aid)
        {
            // Empty and unknown identifiers both map to uint.MaxValue, and this overload never
            // adds an area.
            if (aid.IsEmpty())
                return uint.MaxValue;

            bool b;

            uint dwIndex = AreaIDToIndex(aid, out b, false);
            if (!b) // nur für den Fehlerfall (früheres Verhalten).
                return uint.MaxValue;

            return dwIndex;
        }

        public uint AreaIDToIndex(CAreaID aid, out bool bFound, bool bIncrIfNotFound)
        {
            bFound = false;
            // bFound is true only when the element exists and its Index is not uint.MaxValue.
            ILayerElement e = m_structure.Elements[aid.GetKey()];

            // With bIncrIfNotFound a missing key is added through CGeoEbeneExt.AddArea, which
            // requires this object to be a CGeoEbeneExt; bFound stays false in that case.
            if (e == null & bIncrIfNotFound)
                return ((CGeoEbeneExt)this).AddArea(aid);

            if (e == null)
                return uint.MaxValue;

            bFound = (e.Index != uint.MaxValue);
            return e.Index;
        }

        public uint AreaFromPoint(PointF fpt)
        {
            PickArgs p = new PickArgs(fpt, StylingContextExtensions.CreateDummyContext(),
                Factories.Instance.GetMeasurementGraphicsSource(),
                0.0f);

            // Only the first hit is used, wrapped as an area identifier and mapped to an index; no
            // hit gives uint.MaxValue.
            System.Collections.ArrayList hits = AggregationBaseLayer.Pick(m_structure, p);

            if (hits == null || hits.Count == 0)
                return uint.MaxValue;

            object firstHit = hits[0];

            CAreaID a = new CAreaID(firstHit);

            return this.AreaIDToIndex(a);
        }

        // erstellt neue Baustein-Nr.
        public CAreaID GetNextUnusedAreaID()
        {
            // The key comes from the structure's NextFreeKey; a null key throws an
            // OptimizationException naming the level in the plural.
            object k = this.GetStruktur().NextFreeKey;

            if (k == null)
                throw new OptimizationException(string.Format(
                    "Es konnte kein weiterer Schlüssel für die Ebene {0} erzeugt werden.", this.GetStruktur().GetEntityName(EntityNameArgs.Plural)));

            return new CAreaID(k);
        }

        public int GetAnzahlGrenzen()
        {
            // With border reporting switched off the count is zero.
            if (!m_bReportHasBorders)
                return 0;

            ILogicalBorderLayer l = (ILogicalBorderLayer)this.GetGeographicStructure();
            if (l != null)
            {
                // With a border layer the count is the number of border polylines; without one the
                // area count is returned.
                BuildBorderArray();
                return m_borderInfos.Count;
            }

            return this.GetAnzahlGebiete();
        }
    }
}

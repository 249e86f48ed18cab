using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BriveVik.Drawing;
using BriveVik.Geometry;
using MelraniaEngine;

namespace BriveVik.BrinoVik
{
    /// <summary>The facts of a map and access to its layers, read from the engine's geography.</summary>
    public partial class MGeographie
    {
        /// <summary>Wrappers of the layers, one per engine layer, so that identity holds.</summary>
        private readonly Dictionary<GeoLayer, MGeoEbene> m_ebenen = new Dictionary<GeoLayer, MGeoEbene>();

        /// <summary>The wrapper for an engine layer; a derived geography can hand out a derived wrapper.</summary>
        internal unsafe MGeoEbene WrapEbene(GeoLayer layer)
        {
            if (layer == null)
            {
                return null;
            }
            MGeoEbene eb;
            lock (m_ebenen)
            {
                if (!m_ebenen.TryGetValue(layer, out eb))
                {
                    eb = CreateEbeneWrapper(NativeObjects.RecordFor<CGeoEbene>(layer));
                    m_ebenen[layer] = eb;
                }
            }
            return eb;
        }

        internal virtual unsafe MGeoEbene CreateEbeneWrapper(CGeoEbene* p)
        {
            return new MGeoEbene(p, this);
        }

        /// <summary>All layers, in the order of the map.</summary>
        public IEnumerable Ebenen()
        {
            List<MGeoEbene> list = new List<MGeoEbene>();
            foreach (GeoLayer l in Map.Layers)
            {
                list.Add(WrapEbene(l));
            }
            return list;
        }

        public ushort GetEbenenCount()
        {
            return (ushort)Map.Layers.Count;
        }

        /// <summary>Number of area levels (level 0, the outer border, not counted).</summary>
        public ushort GetAreaEbenenCount()
        {
            int n = 0;
            foreach (GeoLayer l in Map.Layers)
            {
                if (l.IsAreaLayer && l.ID > 0)
                {
                    n++;
                }
            }
            return (ushort)n;
        }

        /// <summary>A layer by index (bIndex true) or by its ID / border type (bIndex false); null if there is none.</summary>
        public MGeoEbene GetEbene(ushort wEbene, [MarshalAs(UnmanagedType.U1)] bool bIndex)
        {
            GeoMap map = Map;
            if (bIndex)
            {
                return wEbene < map.Layers.Count ? WrapEbene(map.Layers[wEbene]) : null;
            }
            foreach (GeoLayer l in map.Layers)
            {
                if (l.ID == wEbene || (!l.IsAreaLayer && l.Grenztyp == wEbene))
                {
                    return WrapEbene(l);
                }
            }
            return null;
        }

        public MGeoEbene GetFirstEbene(MGeoEnumerator en, MGeoTemplate tpl)
        {
            GeoEnumeratorState st = EnumeratorState(en);
            st.Map = Map;
            st.Position = 0;
            return st.Position < st.Map.Layers.Count ? WrapEbene(st.Map.Layers[st.Position]) : null;
        }

        public MGeoEbene GetNextEbene(MGeoEnumerator en)
        {
            GeoEnumeratorState st = EnumeratorState(en);
            GeoMap map = st.Map ?? Map;
            st.Position++;
            return st.Position >= 0 && st.Position < map.Layers.Count ? WrapEbene(map.Layers[st.Position]) : null;
        }

        internal static unsafe GeoEnumeratorState EnumeratorState(MGeoEnumerator en)
        {
            if (en == null)
            {
                throw new ArgumentNullException("en");
            }
            return en.GetCGeoEnumerator()->State;
        }

        /// <summary>The finest area level (the one set in the geolevel, else the highest area level).</summary>
        public MGeoEbene GetFeinsteEbene()
        {
            GeoMap map = Map;
            GeoLayer best = null;
            foreach (GeoLayer l in map.Layers)
            {
                if (!l.IsAreaLayer)
                {
                    continue;
                }
                if (map.FeinsteEbene != 0 && l.ID == map.FeinsteEbene)
                {
                    return WrapEbene(l);
                }
                if (best == null || l.ID > best.ID)
                {
                    best = l;
                }
            }
            return WrapEbene(best);
        }

        /// <summary>The finest level that may be opened (the one the map was opened with).</summary>
        public virtual MGeoEbene GetFeinsteEbeneRestricted()
        {
            return GetFeinsteEbene();
        }

        public string GetFileName() { return Map.FileName; }
        public string GetSourceFileName() { return Map.SourceFileName; }
        public string GetDescription() { return Map.Description; }
        public string GetHierarchieDescription() { return Map.HierarchieDescription; }
        public string GetCustomerInfo() { return Map.CustomerInfo; }
        public string GetStand() { return Map.Stand; }
        public System.Globalization.CultureInfo GetLanguage() { return string.IsNullOrEmpty(Map.Language) ? null : new System.Globalization.CultureInfo(Map.Language); }
        public string GetProj4Settings() { return Map.Proj4; }
        public string GetSourceProj4Settings() { return string.IsNullOrEmpty(Map.SourceProj4) ? Map.Proj4 : Map.SourceProj4; }
        public string GetPreferredProj4Settings() { return Map.PreferredProj4; }
        public string GetBarrierenGeo() { return Map.BarrierenGeo; }
        public string GetTopoGeo() { return Map.TopoGeo; }
        public string GetDistanceMatrices() { return Map.DistanceMatrices; }
        public Guid GetFileID() { return Map.FileID; }
        public Guid GetSourceFileID() { return Map.SourceFileID; }
        public string GetMasstab() { return Map.Masstab; }
        public float GetSourceMappingScale() { return Map.SourceMappingScale; }
        public float GetKoein() { return Map.Koein; }
        public string Krypt() { return Map.Krypt; }

        /// <summary>
        /// The engine's transformation of licence keys. It is native code of the engine that is not in the
        /// source; the stand-in transforms nothing, so whatever needs a transformed key fails here.
        /// </summary>
        public static string Krypt(string text, int mode)
        {
            throw new NotSupportedException("The engine's licence key transformation is not part of this build.");
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsTopoMelrania() { return Map.TopoMelrania; }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsReadOnly() { return Map.ReadOnly; }

        /// <summary>The geolevel of the map (the object itself: changes go to the map).</summary>
        public MGeoLevel GetGeoLevel() { return Map.Level; }

        public LicenseType GetLizenz()
        {
            LicenseType lt;
            return Enum.TryParse(Map.Lizenz, out lt) ? lt : LicenseType.Regular;
        }

        /// <summary>The bounding box of the map (Gebietsstandsverzeichnis), computed from the layers if not set.</summary>
        public RectangleF GetGstv()
        {
            GeoMap map = Map;
            if (map.Gstv.Width <= 0 && map.Gstv.Height <= 0)
            {
                map.Gstv = map.ComputeBounds();
            }
            return map.Gstv;
        }

        /// <summary>A distance in km in map units (the coordinate unit Koein is metres per unit).</summary>
        public float MapKmToFloatDistance(float km)
        {
            float koein = Map.Koein;
            return km * 1000f / (koein == 0f ? 1f : koein);
        }
    }

    public partial class MGeoEbene
    {
        /// <summary>Layer types as GetEbenentyp returns them.</summary>
        public static class EEbenentyp
        {
            /// <summary>Area layer: its borders are area borders.</summary>
            public const ushort Grenzen = 1;
            /// <summary>Topology layer: lines (rivers, roads, ...).</summary>
            public const ushort Linien = 2;
            /// <summary>Layer of free objects (texts, symbols, towns).</summary>
            public const ushort Freiobjekte = 4;
        }

        /// <summary>true while the layer and its geography are open.</summary>
        public unsafe bool Valid
        {
            get
            {
                try
                {
                    return GetCGeoEbene(false) != null;
                }
                catch (MMelraniaInvalidUnmanagedObjectException)
                {
                    return false;
                }
            }
        }

        public ushort GetEbenentyp() { return (ushort)Layer.Typ; }
        public ushort GetEbenenID() { return Layer.ID; }

        /// <summary>Border type: the level number for area layers, the stored type for others.</summary>
        public ushort GetGrenztyp()
        {
            GeoLayer l = Layer;
            return l.IsAreaLayer && l.Grenztyp == 0 ? l.ID : l.Grenztyp;
        }

        public string GetSingName() { return Layer.SingName; }
        public string GetPlurName() { return Layer.PlurName; }
        public string GetKurzName() { return Layer.KurzName; }
        public string GetGrenzName() { return Layer.GrenzName; }
        public string GetDisplayName() { return string.IsNullOrEmpty(Layer.DisplayName) ? Layer.PlurName : Layer.DisplayName; }
        public ushort GetStellen() { return Layer.Stellen; }
        public ushort GetStellenGesamt() { return Layer.StellenGesamt; }
        public EbeneInsertBlocks GetInsertBlock() { return (EbeneInsertBlocks)Layer.InsertBlock; }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsEbeneFlaechig() { return Layer.Flaechig; }

        public uint GetAnzahlGrenzsegmente() { return (uint)Layer.Borders.Count; }

        /// <summary>Name of an area (the text of the area table).</summary>
        public string GetTabletext(uint dwAreaIndex)
        {
            CheckAreaIndex(dwAreaIndex);
            return Layer.Areas[(int)dwAreaIndex].Name;
        }

        public MAreaID IndexToAreaID(uint dwAreaIndex)
        {
            CheckAreaIndex(dwAreaIndex);
            GeoArea a = Layer.Areas[(int)dwAreaIndex];
            return MAreaIDs.FromEngine(a.Key, a.KeyText);
        }

        /// <summary>Index of the area with the key; MGeographie.NullIndex if there is none.</summary>
        public uint AreaIDToIndex(MAreaID aid)
        {
            if (aid == null)
            {
                return MGeographie.NullIndex;
            }
            int i = string.IsNullOrEmpty(aid.m_sAid) ? Layer.IndexOf(aid.m_lAid) : Layer.IndexOf(aid.m_sAid);
            // Ids compare by number (MAreaID("1") equals MAreaID(1L)): a text id that no area holds as text is looked up by its number.
            long l;
            if (i < 0 && !string.IsNullOrEmpty(aid.m_sAid) && long.TryParse(aid.m_sAid, out l))
            {
                i = Layer.IndexOf(l);
            }
            return i < 0 ? MGeographie.NullIndex : (uint)i;
        }

        public RectangleF GetAreaGstv(uint dwAreaIndex)
        {
            CheckAreaIndex(dwAreaIndex);
            return Layer.Areas[(int)dwAreaIndex].Bounds;
        }

        public RectangleF GetGrenzGstv(uint dwBorderIndex)
        {
            CheckBorderIndex(dwBorderIndex);
            return MelraniaRenderer.Bounds(Layer.Borders[(int)dwBorderIndex].Points);
        }

        /// <summary>The outline of an area as a polygon set (first ring outer, the others holes or islands).</summary>
        public PolyPolygonF GetAreaFPolygon(uint dwAreaIndex)
        {
            CheckAreaIndex(dwAreaIndex);
            List<PolygonF> rings = new List<PolygonF>();
            foreach (PointF[] ring in Layer.Areas[(int)dwAreaIndex].Rings)
            {
                rings.Add(new PolygonF((PointF[])ring.Clone()));
            }
            return new PolyPolygonF(rings);
        }

        /// <summary>All points of an area, and the number of points per ring.</summary>
        public void GetAreaKoord(uint dwAreaIndex, ref PointF[] koords, ref uint[] nPointsPerPolygon)
        {
            CheckAreaIndex(dwAreaIndex);
            List<PointF> pts = new List<PointF>();
            List<uint> counts = new List<uint>();
            foreach (PointF[] ring in Layer.Areas[(int)dwAreaIndex].Rings)
            {
                pts.AddRange(ring);
                counts.Add((uint)ring.Length);
            }
            koords = pts.ToArray();
            nPointsPerPolygon = counts.ToArray();
        }

        /// <summary>The points of a border; returns whether it has any.</summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetBorderKoord(uint dwBorderIndex, out PointF[] koords)
        {
            CheckBorderIndex(dwBorderIndex);
            koords = (PointF[])Layer.Borders[(int)dwBorderIndex].Points.Clone();
            return koords.Length > 0;
        }

        /// <summary>Index of the area left of the border; NullIndex outside the map.</summary>
        public uint GetGrenzInfoKeyLeft(uint dwBorderIndex)
        {
            CheckBorderIndex(dwBorderIndex);
            int i = Layer.IndexOf(Layer.Borders[(int)dwBorderIndex].KeyLeft);
            return i < 0 ? MGeographie.NullIndex : (uint)i;
        }

        public uint GetGrenzInfoKeyRight(uint dwBorderIndex)
        {
            CheckBorderIndex(dwBorderIndex);
            int i = Layer.IndexOf(Layer.Borders[(int)dwBorderIndex].KeyRight);
            return i < 0 ? MGeographie.NullIndex : (uint)i;
        }

        public ushort GetGrenzInfoTyp(uint dwBorderIndex)
        {
            CheckBorderIndex(dwBorderIndex);
            return Layer.Borders[(int)dwBorderIndex].Typ;
        }

        /// <summary>ID of the border text of the border (0: none).</summary>
        public ushort GetGrenzInfoText(uint dwBorderIndex)
        {
            CheckBorderIndex(dwBorderIndex);
            return Layer.Borders[(int)dwBorderIndex].TextID;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetGrenzInfoIsInsel(uint dwBorderIndex)
        {
            CheckBorderIndex(dwBorderIndex);
            return Layer.Borders[(int)dwBorderIndex].Insel;
        }

        /// <summary>The borders that carry the same border text as the given one, in order (the chain of the text).</summary>
        public uint[] GetGrenzkette(uint dwBorderIndex, [MarshalAs(UnmanagedType.U1)] bool bSameText)
        {
            CheckBorderIndex(dwBorderIndex);
            List<GeoBorder> borders = Layer.Borders;
            GeoBorder start = borders[(int)dwBorderIndex];
            List<uint> chain = new List<uint>();
            for (int i = 0; i < borders.Count; i++)
            {
                if (i == (int)dwBorderIndex || (bSameText ? borders[i].TextID == start.TextID && start.TextID != 0 : borders[i].Typ == start.Typ))
                {
                    chain.Add((uint)i);
                }
            }
            return chain.ToArray();
        }

        /// <summary>Index of the area that holds the point; NullIndex if none.</summary>
        public uint AreaFromPoint(PointF pt)
        {
            CheckUnmanaged();
            List<GeoArea> areas = Layer.Areas;
            for (int i = 0; i < areas.Count; i++)
            {
                if (areas[i].Bounds.Contains(pt) && areas[i].Contains(pt))
                {
                    return (uint)i;
                }
            }
            return MGeographie.NullIndex;
        }

        /// <summary>The area that holds the point, else the nearest one within the tolerance.</summary>
        public uint AreaNearPoint(PointF pt, float fToleranz)
        {
            uint hit = AreaFromPoint(pt);
            if (hit != MGeographie.NullIndex)
            {
                return hit;
            }
            List<GeoArea> areas = Layer.Areas;
            double best = fToleranz;
            for (int i = 0; i < areas.Count; i++)
            {
                foreach (PointF[] ring in areas[i].Rings)
                {
                    double d = MelraniaRenderer.DistanceToLine(pt, ring, true);
                    if (d <= best)
                    {
                        best = d;
                        hit = (uint)i;
                    }
                }
            }
            return hit;
        }

        /// <summary>The border nearest to the point within the radius; NullIndex if none.</summary>
        public uint BorderFromPoint(PointF pt, float fRadius)
        {
            CheckUnmanaged();
            List<GeoBorder> borders = Layer.Borders;
            uint hit = MGeographie.NullIndex;
            double best = fRadius;
            for (int i = 0; i < borders.Count; i++)
            {
                double d = MelraniaRenderer.DistanceToLine(pt, borders[i].Points, false);
                if (d <= best)
                {
                    best = d;
                    hit = (uint)i;
                }
            }
            return hit;
        }

        /// <summary>
        /// Index of the area in the coarser layer pDest that the area of this layer belongs to: by the key
        /// (the coarser key is the leading digits) and, failing that, by a point inside the area.
        /// </summary>
        public uint BelongsTo(MGeoEbene pDest, uint dwAreaIndex)
        {
            CheckAreaIndex(dwAreaIndex);
            GeoArea a = Layer.Areas[(int)dwAreaIndex];
            GeoLayer dst = pDest.Layer;
            int diff = Layer.StellenGesamt - dst.StellenGesamt;
            if (string.IsNullOrEmpty(a.KeyText) && diff >= 0 && diff < 18)
            {
                long div = 1;
                for (int i = 0; i < diff; i++)
                {
                    div *= 10;
                }
                int idx = dst.IndexOf(a.Key / div);
                if (idx >= 0)
                {
                    return (uint)idx;
                }
            }
            else if (!string.IsNullOrEmpty(a.KeyText) && diff >= 0 && a.KeyText.Length >= diff)
            {
                int idx = dst.IndexOf(a.KeyText.Substring(0, a.KeyText.Length - diff));
                if (idx >= 0)
                {
                    return (uint)idx;
                }
            }
            if (a.Rings.Count > 0 && a.Rings[0].Length > 0)
            {
                return pDest.AreaFromPoint(MelraniaRenderer.InnerPoint(a.Rings[0]));
            }
            return MGeographie.NullIndex;
        }
    }

    public unsafe partial class MGeoTemplate
    {
        /// <summary>A template read from a file (the stand-in's own template files).</summary>
        public void Open(string lpszFileName, TemplateOpenFlags flags, ushort wFeinsteEbene)
        {
            GeoTemplate t = new GeoTemplate(m_pMgdGeo.Map);
            MelraniaFile.ReadTemplate(t, lpszFileName);
            SetTemplate(NativeObjects.New<CGeoTemplate>(t), true);
        }

        public Color DefaultAreaColor
        {
            get { return Template.DefaultAreaColor; }
            set { Template.DefaultAreaColor = value; }
        }

        public Color DefaultAreaColorDesel
        {
            get { return Template.DefaultAreaColorDesel; }
            set { Template.DefaultAreaColorDesel = value; }
        }

        public Color Schattenfarbe
        {
            get { return Template.Schattenfarbe; }
            set { Template.Schattenfarbe = value; }
        }

        public float Schattenbreite
        {
            get { return Template.Schattenbreite; }
            set { Template.Schattenbreite = value; }
        }

        /// <summary>Level (Ebene) of a template made for one level only; 0 for a template of all levels.</summary>
        public ushort OneEbeneTemplate
        {
            get { return Template.OneEbeneTemplate; }
            set { Template.OneEbeneTemplate = value; }
        }

        public string Description
        {
            get { return Template.Description; }
            set { Template.Description = value ?? ""; }
        }

        public string GetFileName()
        {
            return Template.FileName;
        }

        public void SetID(Guid id)
        {
            Template.ID = id;
        }

        public Guid GetID()
        {
            return Template.ID;
        }

        /// <summary>A copy of the text style with the ID; null if there is none.</summary>
        public MTextdarstellung GetTextdarstellung(ushort wID)
        {
            MTextdarstellung td;
            return Template.Textdarstellungen.TryGetValue(wID, out td) ? (MTextdarstellung)td.Clone() : null;
        }

        /// <summary>Stores (adds or replaces) the text style under its ID.</summary>
        public void SetTextdarstellung(MTextdarstellung td)
        {
            Template.Textdarstellungen[td.ID] = (MTextdarstellung)td.Clone();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool DeleteTextdarstellung(ushort wID)
        {
            return Template.Textdarstellungen.Remove(wID);
        }

        public MSymboldarstellung GetSymboldarstellung(ushort wID)
        {
            MSymboldarstellung sd;
            return Template.Symboldarstellungen.TryGetValue(wID, out sd) ? (MSymboldarstellung)sd.Clone() : null;
        }

        public void SetSymboldarstellung(MSymboldarstellung sd)
        {
            Template.Symboldarstellungen[sd.ID] = (MSymboldarstellung)sd.Clone();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool DeleteSymboldarstellung(ushort wID)
        {
            return Template.Symboldarstellungen.Remove(wID);
        }

        /// <summary>A copy of the border style for the border type; null if there is none.</summary>
        public MGrenzdarstellung GetGrenzdarstellung(ushort wGrenztyp)
        {
            MGrenzdarstellung gd;
            return Template.Grenzdarstellungen.TryGetValue(wGrenztyp, out gd) ? (MGrenzdarstellung)gd.Clone() : null;
        }

        public void SetGrenzdarstellung(MGrenzdarstellung gd)
        {
            Template.Grenzdarstellungen[gd.ID] = (MGrenzdarstellung)gd.Clone();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool DeleteGrenzdarstellung(ushort wGrenztyp)
        {
            return Template.Grenzdarstellungen.Remove(wGrenztyp);
        }

        public MGrenzdarstellung GetFirstGrenzdarstellung(MGeoEnumerator en)
        {
            GeoEnumeratorState st = MGeographie.EnumeratorState(en);
            st.Position = 0;
            return GrenzdarstellungAt(st.Position);
        }

        public MGrenzdarstellung GetNextGrenzdarstellung(MGeoEnumerator en)
        {
            GeoEnumeratorState st = MGeographie.EnumeratorState(en);
            st.Position++;
            return GrenzdarstellungAt(st.Position);
        }

        private MGrenzdarstellung GrenzdarstellungAt(int pos)
        {
            int i = 0;
            foreach (MGrenzdarstellung gd in Template.Grenzdarstellungen.Values)
            {
                if (i++ == pos)
                {
                    return (MGrenzdarstellung)gd.Clone();
                }
            }
            return null;
        }

        public ushort GetMaxTextdarstellungID()
        {
            ushort max = 0;
            foreach (ushort id in Template.Textdarstellungen.Keys)
            {
                max = Math.Max(max, id);
            }
            return max;
        }

        public ushort GetMaxSymboldarstellungID()
        {
            ushort max = 0;
            foreach (ushort id in Template.Symboldarstellungen.Keys)
            {
                max = Math.Max(max, id);
            }
            return max;
        }

        /// <summary>The text styles of the template (copies), ordered by ID.</summary>
        public MTextdarstellung[] Textdarstellungen()
        {
            List<MTextdarstellung> list = new List<MTextdarstellung>();
            foreach (MTextdarstellung td in Template.Textdarstellungen.Values)
            {
                list.Add((MTextdarstellung)td.Clone());
            }
            return list.ToArray();
        }

        public MSymboldarstellung[] Symboldarstellungen()
        {
            List<MSymboldarstellung> list = new List<MSymboldarstellung>();
            foreach (MSymboldarstellung sd in Template.Symboldarstellungen.Values)
            {
                list.Add((MSymboldarstellung)sd.Clone());
            }
            return list.ToArray();
        }

        public MGrenzdarstellung[] Grenzdarstellungen()
        {
            List<MGrenzdarstellung> list = new List<MGrenzdarstellung>();
            foreach (MGrenzdarstellung gd in Template.Grenzdarstellungen.Values)
            {
                list.Add((MGrenzdarstellung)gd.Clone());
            }
            return list.ToArray();
        }

        /// <summary>Writes the template to a file.</summary>
        public void Save(string lpszFileName)
        {
            MelraniaFile.WriteTemplate(Template, lpszFileName);
        }
    }

    public unsafe partial class MGeoTemplateEbene
    {
        /// <summary>The layer this template layer belongs to.</summary>
        public MGeoEbene GetMyEbene()
        {
            return m_pMgdGeoTemplate.GetMyGeo().WrapEbene(TemplateLayer.Layer);
        }

        /// <summary>Drawing priority of the layer in this template.</summary>
        public int Zeichenprioritaet
        {
            get { return TemplateLayer.Layer.Zeichenprioritaet; }
            set { TemplateLayer.Layer.Zeichenprioritaet = value; }
        }

        /// <summary>The border text with the ID (a copy); null if there is none.</summary>
        public MGrenztext GetGrenztext(ushort wID)
        {
            foreach (MGrenztext gt in TemplateLayer.Grenztexte)
            {
                if (gt.ID == wID)
                {
                    return CopyGrenztext(gt);
                }
            }
            return null;
        }

        /// <summary>Stores the border text under its ID (replaces one with the same ID).</summary>
        public void SetGrenztext(MGrenztext gt)
        {
            List<MGrenztext> list = TemplateLayer.Grenztexte;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].ID == gt.ID)
                {
                    list[i] = CopyGrenztext(gt);
                    return;
                }
            }
            list.Add(CopyGrenztext(gt));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool DeleteGrenztext(ushort wID)
        {
            return TemplateLayer.Grenztexte.RemoveAll(g => g.ID == wID) > 0;
        }

        /// <summary>All border texts of the layer (copies).</summary>
        public IEnumerable Grenztexte()
        {
            List<MGrenztext> list = new List<MGrenztext>();
            foreach (MGrenztext gt in TemplateLayer.Grenztexte)
            {
                list.Add(CopyGrenztext(gt));
            }
            return list;
        }

        public uint GetGrenztextCount()
        {
            return (uint)TemplateLayer.Grenztexte.Count;
        }

        /// <summary>The box of one text point of a border text.</summary>
        public RectangleF GetGrenztextpunktGstv(ushort wID, int nPointIndex)
        {
            MGrenztext gt = GetGrenztext(wID);
            if (gt == null || gt.m_locations == null || nPointIndex < 0 || nPointIndex >= gt.m_locations.Length)
            {
                return RectangleF.Empty;
            }
            MTextdarstellung td;
            TemplateLayer.Template.Textdarstellungen.TryGetValue(gt.TextDarstIndex, out td);
            return MelraniaRenderer.TextBox(td, gt.Name, gt.m_locations[nPointIndex].Point, null);
        }

        internal static MGrenztext CopyGrenztext(MGrenztext gt)
        {
            MGrenztext c = new MGrenztext();
            c.m_wID = gt.m_wID;
            c.m_strName = gt.m_strName;
            c.m_wTextDarstIndex = gt.m_wTextDarstIndex;
            c.m_wSymbolDarstIndex = gt.m_wSymbolDarstIndex;
            if (gt.m_locations != null)
            {
                c.m_locations = new MGrenztextLocation[gt.m_locations.Length];
                for (int i = 0; i < gt.m_locations.Length; i++)
                {
                    MGrenztextLocation s = gt.m_locations[i];
                    MGrenztextLocation d = new MGrenztextLocation();
                    if (s != null)
                    {
                        d.m_fPoint = s.m_fPoint;
                        d.m_dwGrenzsegment = s.m_dwGrenzsegment;
                        d.m_wWinkel = s.m_wWinkel;
                        d.m_bAnschmiegen = s.m_bAnschmiegen;
                    }
                    c.m_locations[i] = d;
                }
            }
            return c;
        }
    }

    public partial class MGeoAreaTemplateEbene
    {
        private GeoAreaLabel Label(Dictionary<uint, GeoAreaLabel> d, uint dw, bool create)
        {
            GeoAreaLabel l;
            if (!d.TryGetValue(dw, out l) && create)
            {
                l = new GeoAreaLabel { Quelle = 1 };
                d[dw] = l;
            }
            return l;
        }

        /// <summary>Number of areas (each area has one area text and one area symbol place).</summary>
        public uint GetAnzahlGebietstexte()
        {
            return (uint)TemplateLayer.Layer.Areas.Count;
        }

        public uint GetAnzahlGebietssymbole()
        {
            return (uint)TemplateLayer.Layer.Areas.Count;
        }

        /// <summary>true if the template only holds the headers (no area texts), as a template read with SY_R_DATEN.</summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ModeHeadersOnly()
        {
            return TemplateLayer.Areatexts.Count == 0 && TemplateLayer.Areasymbols.Count == 0;
        }

        /// <summary>The wording of an area text: its own text, or the table text (source 1) or the key (source 2).</summary>
        private string Wortlaut(uint dw, GeoAreaLabel l)
        {
            GeoArea a = TemplateLayer.Layer.Areas[(int)dw];
            if (l == null || l.Quelle == 1 || (string.IsNullOrEmpty(l.Text) && l.Quelle != 2))
            {
                return a.Name;
            }
            if (l.Quelle == 2)
            {
                return MAreaIDs.FromEngine(a.Key, a.KeyText).ToString((int)TemplateLayer.Layer.StellenGesamt);
            }
            return l.Text;
        }

        /// <summary>The wording of the area text; false if the area has no text.</summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetAreatext(uint dw, out string text)
        {
            CheckAreaIndex(dw);
            text = Wortlaut(dw, Label(TemplateLayer.Areatexts, dw, false));
            return !string.IsNullOrEmpty(text);
        }

        /// <summary>The text style ID of the area text.</summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetAreatext(uint dw, out ushort nDarst)
        {
            CheckAreaIndex(dw);
            GeoAreaLabel l = Label(TemplateLayer.Areatexts, dw, false);
            nDarst = l != null ? l.DarstellungID : (ushort)0;
            return l != null;
        }

        /// <summary>The position of the area text (an inner point of the area if none is set).</summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetAreatext(uint dw, out PointF position)
        {
            CheckAreaIndex(dw);
            GeoAreaLabel l = Label(TemplateLayer.Areatexts, dw, false);
            position = l != null && l.HasPosition ? l.Position : AreaCenter(dw);
            return l != null && l.HasPosition;
        }

        /// <summary>All parts of the area text: wording, position, style, angle, alignment, text source, binding.</summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetAreatext(uint dw, out string text, out PointF position, out ushort nDarst, out ushort winkel, out ushort ausrichtung, out byte quelle, out byte bindung)
        {
            CheckAreaIndex(dw);
            GeoAreaLabel l = Label(TemplateLayer.Areatexts, dw, false);
            text = Wortlaut(dw, l);
            position = l != null && l.HasPosition ? l.Position : AreaCenter(dw);
            nDarst = l != null ? l.DarstellungID : (ushort)0;
            winkel = l != null ? (ushort)l.Angle : (ushort)0;
            ausrichtung = l != null ? (ushort)l.Ausrichtung : (ushort)0;
            quelle = l != null ? l.Quelle : (byte)1;
            bindung = l != null ? l.Bindung : (byte)0;
            return l != null;
        }

        /// <summary>
        /// Sets the parts of the area text: a null text, an empty position, 0xFFFF and 0xFF leave that
        /// part as it is.
        /// </summary>
        public void SetAreatext(uint dw, string text, PointF position, ushort nDarst, ushort winkel, ushort ausrichtung, byte quelle, byte bindung)
        {
            CheckAreaIndex(dw);
            GeoAreaLabel l = Label(TemplateLayer.Areatexts, dw, true);
            if (text != null)
            {
                l.Text = text;
                if (quelle == 0xFF)
                {
                    l.Quelle = 0;
                }
            }
            if (!position.IsEmpty)
            {
                l.Position = position;
                l.HasPosition = true;
            }
            if (nDarst != 0xFFFF)
            {
                l.DarstellungID = nDarst;
            }
            if (winkel != 0xFFFF)
            {
                l.Angle = winkel;
            }
            if (ausrichtung != 0xFFFF)
            {
                l.Ausrichtung = ausrichtung;
            }
            if (quelle != 0xFF)
            {
                l.Quelle = quelle;
            }
            if (bindung != 0xFF)
            {
                l.Bindung = bindung;
            }
        }

        public void SetAreatext(uint dw, PointF position)
        {
            SetAreatext(dw, null, position, 0xFFFF, 0xFFFF, 0xFFFF, 0xFF, 0xFF);
        }

        public void SetAreatext(uint dw, ushort nDarst)
        {
            SetAreatext(dw, null, PointF.Empty, nDarst, 0xFFFF, 0xFFFF, 0xFF, 0xFF);
        }

        /// <summary>The box of the area text in map coordinates.</summary>
        public RectangleF GetAreatextGstv(uint dw)
        {
            string text;
            PointF pos;
            ushort nDarst, winkel, ausrichtung;
            byte quelle, bindung;
            GetAreatext(dw, out text, out pos, out nDarst, out winkel, out ausrichtung, out quelle, out bindung);
            MTextdarstellung td;
            TemplateLayer.Template.Textdarstellungen.TryGetValue(nDarst, out td);
            return MelraniaRenderer.TextBox(td, text, pos, null);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsAreatextGstvCalculated(uint dw)
        {
            return true;
        }

        /// <summary>The boxes are computed on demand here, so there is nothing to drop.</summary>
        public void InvalidateTextGstv(uint dw)
        {
        }

        /// <summary>Position and symbol style ID of the area symbol; false if the area has no symbol place.</summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetAreasymbol(uint dw, out PointF position, out ushort nDarst)
        {
            CheckAreaIndex(dw);
            GeoAreaLabel l = Label(TemplateLayer.Areasymbols, dw, false);
            position = l != null && l.HasPosition ? l.Position : AreaCenter(dw);
            nDarst = l != null ? l.DarstellungID : (ushort)0;
            return l != null && l.HasPosition;
        }

        /// <summary>Sets the area symbol: an empty position or 0xFFFF leave that part as it is.</summary>
        public void SetAreasymbol(uint dw, PointF position, ushort nDarst)
        {
            CheckAreaIndex(dw);
            GeoAreaLabel l = Label(TemplateLayer.Areasymbols, dw, true);
            if (!position.IsEmpty)
            {
                l.Position = position;
                l.HasPosition = true;
            }
            if (nDarst != 0xFFFF)
            {
                l.DarstellungID = nDarst;
            }
        }

        public RectangleF GetAreasymbolGstv(uint dw)
        {
            PointF pos;
            ushort nDarst;
            GetAreasymbol(dw, out pos, out nDarst);
            MSymboldarstellung sd;
            float s = TemplateLayer.Template.Symboldarstellungen.TryGetValue(nDarst, out sd) ? sd.Size : 0f;
            return new RectangleF(pos.X - s / 2f, pos.Y - s / 2f, s, s);
        }

        /// <summary>true if some area has a symbol whose style exists and is not switched off.</summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool HasVisibleSymbols()
        {
            foreach (GeoAreaLabel l in TemplateLayer.Areasymbols.Values)
            {
                MSymboldarstellung sd;
                if (TemplateLayer.Template.Symboldarstellungen.TryGetValue(l.DarstellungID, out sd) && !sd.Invisible)
                {
                    return true;
                }
            }
            return false;
        }

        private PointF AreaCenter(uint dw)
        {
            GeoArea a = TemplateLayer.Layer.Areas[(int)dw];
            return a.Rings.Count > 0 && a.Rings[0].Length > 0 ? MelraniaRenderer.InnerPoint(a.Rings[0]) : PointF.Empty;
        }
    }

    public partial class MGeoFreeTemplateEbene
    {
        public uint GetFreeObjectCount()
        {
            return (uint)TemplateLayer.FreeObjects.Count;
        }

        /// <summary>All free objects of the layer (copies, owned by the wrappers).</summary>
        public IEnumerable FreeObjects
        {
            get
            {
                List<MGeoFreeObject> list = new List<MGeoFreeObject>();
                foreach (GeoFreeObject fo in TemplateLayer.FreeObjects)
                {
                    list.Add(MGeoFreeObject.FromEngine(fo));
                }
                return list;
            }
        }

        private int IndexOfFreeObject(MAreaID aid)
        {
            List<GeoFreeObject> list = TemplateLayer.FreeObjects;
            for (int i = 0; i < list.Count; i++)
            {
                if (MAreaIDs.FromEngine(list[i].ID, list[i].IDText).Equals(aid))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>The free object with the key (a copy); null if there is none.</summary>
        public MGeoFreeObject GetFreiesObjekt(MAreaID aid)
        {
            int i = IndexOfFreeObject(aid);
            return i < 0 ? null : MGeoFreeObject.FromEngine(TemplateLayer.FreeObjects[i]);
        }

        /// <summary>Stores the free object under the key (replaces an existing one).</summary>
        public unsafe void SetFreiesObjekt(MAreaID aid, MGeoFreeObject fo)
        {
            GeoFreeObject copy = fo.FreeObject.Clone();
            MAreaIDs.ToEngine(aid, out copy.ID, out copy.IDText);
            int i = IndexOfFreeObject(aid);
            if (i < 0)
            {
                TemplateLayer.FreeObjects.Add(copy);
            }
            else
            {
                TemplateLayer.FreeObjects[i] = copy;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool DeleteFreiesObjekt(MAreaID aid)
        {
            int i = IndexOfFreeObject(aid);
            if (i < 0)
            {
                return false;
            }
            TemplateLayer.FreeObjects.RemoveAt(i);
            return true;
        }
    }

    public unsafe partial class MGeoFreeObject
    {
        public MAreaID GetID() { return MAreaIDs.FromEngine(FreeObject.ID, FreeObject.IDText); }

        public void SetID(MAreaID aid)
        {
            GeoFreeObject fo = FreeObject;
            MAreaIDs.ToEngine(aid, out fo.ID, out fo.IDText);
        }

        public PointF GetMittelpunkt() { return FreeObject.Mittelpunkt; }
        public void SetMittelpunkt(PointF pt) { FreeObject.Mittelpunkt = pt; }
        public string GetName() { return FreeObject.Name; }
        public void SetName(string name) { FreeObject.Name = name ?? ""; }
        public ushort GetTextdarstellung() { return FreeObject.TextdarstellungID; }
        public void SetTextdarstellung(ushort id) { FreeObject.TextdarstellungID = id; }
        public ushort GetSymboldarstellung() { return FreeObject.SymboldarstellungID; }
        public void SetSymboldarstellung(ushort id) { FreeObject.SymboldarstellungID = id; }
        public long GetBindung() { return FreeObject.Bindung; }
        public void SetBindung(long bindung) { FreeObject.Bindung = bindung; }

        /// <summary>Finds the area of the finest level that holds the object (its base area).</summary>
        public void UpdateBaseArea(MGeographie geo)
        {
            MGeoEbene eb = geo == null ? null : geo.GetFeinsteEbene();
            FreeObject.BaseArea = eb == null ? MGeographie.NullIndex : eb.AreaFromPoint(FreeObject.Mittelpunkt);
        }

        public uint GetBaseArea() { return FreeObject.BaseArea; }
    }

    internal static partial class MAreaIDs
    {
        public static void ToEngine(MAreaID aid, out long key, out string keyText)
        {
            key = aid == null ? -1L : aid.m_lAid;
            keyText = aid == null || aid.m_sAid == null ? "" : aid.m_sAid;
        }
    }
}

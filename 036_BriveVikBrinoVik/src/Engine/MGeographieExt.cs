/*
 * Builds and edits a geography in memory and writes it to a file. The two short Open overloads
 * fill the missing arguments with null and pass them to the six-argument Open. MGeographieExt
 * works directly on the geography's Map: Create resets it, the setters copy values into it, Offset
 * moves its geometry, and the layer methods insert GeoLayers and return their wrappers. Create or
 * Open records m_savePath, and Save reads it back, using map.FileName when no path was recorded.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BriveVik.Drawing;
using MelraniaEngine;

namespace BriveVik.BrinoVik
{
    public partial class MGeographie
    {
        /// <summary>
        /// Template, licence key and projection settings are passed as null. The six-argument Open
        /// is virtual, so on an MGeographieExt this call reaches the override, which also records
        /// the save path.
        /// </summary>
        public void Open(string lpszFileName, OpenFlags OpenFlags, ushort wFeinsteEbene)
        {
            Open(lpszFileName, OpenFlags, wFeinsteEbene, null, null, null);
        }

        /// <summary>
        /// Only the projection settings are passed as null. As with the shorter overload, the call
        /// goes through the virtual six-argument Open.
        /// </summary>
        public void Open(string lpszFileName, OpenFlags OpenFlags, ushort wFeinsteEbene, string lpszTemplate, string lpszLicenseKey)
        {
            Open(lpszFileName, OpenFlags, wFeinsteEbene, lpszTemplate, lpszLicenseKey, null);
        }
    }

    /// <summary>
    /// A geography that is built or edited: the map-creation API (layers, areas, borders, the map's
    /// facts) used by 075's Physical.Creation, saved in the stand-in's own file.
    /// </summary>
    public partial class MGeographieExt : MGeographie
    {
        /// <summary>Where Save writes: the path given to Create or Open.</summary>
        private string m_savePath;

        /// <summary>Finer area index to coarser area index, for levels created with a reference table.</summary>
        private Dictionary<uint, uint> m_reference;

        /// <summary>
        /// Set by CreateReference. When SetReference has to start the table itself, this is 0.
        /// </summary>
        private int m_referenceKeyLength;

        public MGeographieExt()
        {
        }

        /// <summary>
        /// Layers of this geography are wrapped as MGeoEbeneExt, the editable wrapper, rather than
        /// as the base wrapper.
        /// </summary>
        internal override unsafe MGeoEbene CreateEbeneWrapper(CGeoEbene* p)
        {
            return new MGeoEbeneExt(p, this);
        }

        /// <summary>
        /// Stays null until CreateReference or SetReference has run.
        /// </summary>
        internal Dictionary<uint, uint> Reference
        {
            get { return m_reference; }
        }

        public override void Open(string lpszFileName, OpenFlags OpenFlags, ushort wFeinsteEbene, string lpszTemplate, string lpszLicenseKey, string lpszProjectionSettings)
        {
            base.Open(lpszFileName, OpenFlags, wFeinsteEbene, lpszTemplate, lpszLicenseKey, lpszProjectionSettings);
            // The path is recorded only after the base Open returns, so an Open that throws keeps
            // the earlier save path.
            m_savePath = lpszFileName;
        }

        /// <summary>Starts a new, empty map that Save writes to melraniaName.</summary>
        public void Create(string lizenzkey = null, string melraniaName = null)
        {
            // Clearing the layers and giving the map a fresh template and a new Guid leaves it
            // with no content. If melraniaName is null, m_savePath is null and FileName is "", so
            // Save writes to whatever SetFileName sets later.
            GeoMap map = Map;
            map.Layers.Clear();
            map.StandardTemplate = new GeoTemplate(map);
            map.FileName = melraniaName ?? "";
            map.CustomerInfo = lizenzkey ?? "";
            map.FileID = Guid.NewGuid();
            map.Closed = false;
            map.ReadOnly = false;
            m_savePath = melraniaName;
            m_pInternTemplate = null;
        }

        /// <summary>Writes the map (with its standard template) to its file.</summary>
        public void Save()
        {
            GeoMap map = Map;
            // The bounds are recomputed only when both width and height are zero or less. A
            // rectangle with width 0 and height 5 is kept as it is.
            if (map.Gstv.Width <= 0 && map.Gstv.Height <= 0)
            {
                map.Gstv = map.ComputeBounds();
            }
            // Example: after Create(null, null) and SetFileName("m"), m_savePath is null, so the
            // file is written to "m".
            string path = string.IsNullOrEmpty(m_savePath) ? map.FileName : m_savePath;
            string name = map.FileName;
            MelraniaFile.Write(map, path);
            // FileName keeps the value it had before the write. Only an empty name is replaced by
            // the path that was actually written.
            map.FileName = string.IsNullOrEmpty(name) ? path : name;
        }

        /// <summary>
        /// Each of these setters stores "" instead of a null string.
        /// </summary>
        public void SetFileName(string name) { Map.FileName = name ?? ""; }
        public void SetProj4Settings(string s) { Map.Proj4 = s ?? ""; }
        public void SetPreferredProj4Settings(string s) { Map.PreferredProj4 = s ?? ""; }
        public void SetSourceProj4Settings(string s) { Map.SourceProj4 = s ?? ""; }
        public void SetKoein(float koein) { Map.Koein = koein; }
        public void SetFileID(Guid id) { Map.FileID = id; }
        public void SetSourceFileID(Guid id) { Map.SourceFileID = id; }
        public void SetSourceFileName(string s) { Map.SourceFileName = s ?? ""; }
        public void SetHierarchieDescription(string s) { Map.HierarchieDescription = s ?? ""; }
        public void SetDescription(string s) { Map.Description = s ?? ""; }
        public void SetStand(string s) { Map.Stand = s ?? ""; }
        /// <summary>
        /// The culture's name is stored, or "" when no culture is given.
        /// </summary>
        public void SetLanguage(System.Globalization.CultureInfo ci) { Map.Language = ci?.Name ?? ""; }
        public void SetMasstab(string s) { Map.Masstab = s ?? ""; }
        public void SetSourceMappingScale(float f) { Map.SourceMappingScale = f; }
        public void SetBarrierenGeo(string s) { Map.BarrierenGeo = s ?? ""; }
        public void SetTopoGeo(string s) { Map.TopoGeo = s ?? ""; }
        public void SetDistanceMatrices(string s) { Map.DistanceMatrices = s ?? ""; }
        public void SetConversionRights(ConversionRights rights) { Map.ConversionRights = (int)rights; }
        public void SetTopoMelrania([MarshalAs(UnmanagedType.U1)] bool b) { Map.TopoMelrania = b; }
        public void SetGKZone(short zone) { Map.GKZone = zone; }
        public void SetGstv(RectangleF r) { Map.Gstv = r; }

        /// <summary>Stores the open-info key (licence key checked when the map is opened) with its kind.</summary>
        public void SetOpenInfosEx(string key, short kind)
        {
            Map.OpenInfos = key ?? "";
            // The kind is stored as invariant-culture decimal text, so 3 becomes "3".
            Map.Krypt = kind.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>Moves all coordinates of the map by dx (x axis).</summary>
        public void SetOffsetX(double dx)
        {
            // The double is narrowed to float before the shift, so very large or very precise
            // offsets can lose digits.
            Offset((float)dx, 0f);
        }

        public void SetOffsetY(double dy)
        {
            Offset(0f, (float)dy);
        }

        /// <summary>
        /// Moves every area ring, every border point list, every template label position and
        /// free-object centre, and the Gstv rectangle. Ring arrays are replaced through their index
        /// because a foreach variable cannot be assigned to.
        /// </summary>
        private void Offset(float dx, float dy)
        {
            GeoMap map = Map;
            Func<PointF, PointF> mv = p => new PointF(p.X + dx, p.Y + dy);
            foreach (GeoLayer l in map.Layers)
            {
                foreach (GeoArea a in l.Areas)
                {
                    for (int r = 0; r < a.Rings.Count; r++)
                    {
                        a.Rings[r] = Array.ConvertAll(a.Rings[r], p => mv(p));
                    }
                }
                foreach (GeoBorder b in l.Borders)
                {
                    b.Points = Array.ConvertAll(b.Points, p => mv(p));
                }
            }
            foreach (GeoTemplateLayer tl in map.StandardTemplate.Layers.Values)
            {
                foreach (GeoAreaLabel lb in tl.Areatexts.Values) lb.Position = mv(lb.Position);
                foreach (GeoAreaLabel lb in tl.Areasymbols.Values) lb.Position = mv(lb.Position);
                foreach (GeoFreeObject fo in tl.FreeObjects) fo.Mittelpunkt = mv(fo.Mittelpunkt);
            }
            // This is the opposite of Save's test: an empty rectangle is left unmoved, so Save
            // later computes it from the moved geometry. Example: (10,20,100,50) with dx 5 becomes
            // (15,20,100,50).
            if (map.Gstv.Width > 0 || map.Gstv.Height > 0)
            {
                map.Gstv = new RectangleF(map.Gstv.X + dx, map.Gstv.Y + dy, map.Gstv.Width, map.Gstv.Height);
            }
        }

        public void SetGeoLevel(MGeoLevel level)
        {
            GeoMap map = Map;
            // A null level, or the level the map already uses, changes nothing.
            if (level != null && !ReferenceEquals(level, map.Level))
            {
                map.KoorSystem = level.KoorSystem;
                map.Hierarchie = level.Hierarchie;
                map.FeinsteEbene = level.FeinsteEbene;
            }
        }

        /// <summary>
        /// Creates the outer-border level 0 and one area level per entry; entry k is the number of key
        /// digits level k+1 adds. Returns the levels 0..n.
        /// </summary>
        public MGeoEbeneExt[] CreateAreaEbenenSafe(int[] nameLenDiffs, [MarshalAs(UnmanagedType.U1)] bool mustInsertReference)
        {
            GeoMap map = Map;
            List<MGeoEbeneExt> result = new List<MGeoEbeneExt>();
            // Level 0 is inserted at index 0, ahead of any existing layers. It has no key digits.
            GeoLayer outer = new GeoLayer { Map = map, ID = 0, Typ = LayerTypes.Flaechen, Stellen = 0, StellenGesamt = 0, SingName = "Außengrenze", PlurName = "Außengrenze" };
            map.Layers.Insert(0, outer);
            result.Add((MGeoEbeneExt)WrapEbene(outer));
            int total = 0;
            for (int k = 0; k < nameLenDiffs.Length; k++)
            {
                // A negative entry counts as 0 digits. Example: {2,3} gives levels with Stellen 2
                // and 3, and StellenGesamt 2 and 5.
                total += Math.Max(0, nameLenDiffs[k]);
                GeoLayer l = new GeoLayer { Map = map, ID = (ushort)(k + 1), Typ = LayerTypes.Flaechen, Stellen = (ushort)Math.Max(0, nameLenDiffs[k]), StellenGesamt = (ushort)total };
                l.Grenztyp = l.ID;
                l.InsertBlock = (uint)(EbeneInsertBlocks.GebGrzFl | EbeneInsertBlocks.Text);
                // Level k+1 goes to index k+1, so layers that already existed end up after the new
                // levels.
                map.Layers.Insert(k + 1, l);
                result.Add((MGeoEbeneExt)WrapEbene(l));
            }
            return result.ToArray();
        }

        /// <summary>Adds a layer (topology lines or free objects) with the border type and number.</summary>
        public MGeoEbeneExt CreateEbene(ushort wGrenztyp, ushort wEbenenNr, byte bTyp, uint dwInsertBlock, string lpszName)
        {
            GeoMap map = Map;
            // A bTyp of 0 means topology borders, and an insert block of 0 falls back to
            // GebTextGrz. The layer is added after all existing ones, and a null name leaves the
            // names unset.
            GeoLayer l = new GeoLayer { Map = map, ID = wEbenenNr, Typ = bTyp == 0 ? LayerTypes.TopoGrenzen : bTyp, Grenztyp = wGrenztyp };
            l.Flaechig = false;
            l.InsertBlock = dwInsertBlock != 0 ? dwInsertBlock : (uint)EbeneInsertBlocks.GebTextGrz;
            if (lpszName != null)
            {
                l.PlurName = l.SingName = lpszName;
            }
            map.Layers.Add(l);
            return (MGeoEbeneExt)WrapEbene(l);
        }

        /// <summary>Starts the reference table of the finest level (finer areas to the areas of the level above).</summary>
        public void CreateReference(int keyLength)
        {
            // Replaces any earlier table along with all of its entries.
            m_reference = new Dictionary<uint, uint>();
            m_referenceKeyLength = keyLength;
        }

        public void SetReference(uint finerIndex, uint index)
        {
            if (m_reference == null)
            {
                CreateReference(0);
            }
            // A finerIndex that is already present is overwritten, so the last mapping given wins.
            m_reference[finerIndex] = index;
        }
    }
}

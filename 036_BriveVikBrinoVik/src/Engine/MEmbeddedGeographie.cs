using System;
using System.Collections.Generic;
using System.IO;
using BriveVik.Drawing;
using MelraniaEngine;

namespace BriveVik.BrinoVik
{
    /// <summary>
    /// A geography embedded in a project (.dmp) or built from a reference file (.refx): its own
    /// (aggregated) levels on top of a base geography, whose finest level it is attached to.
    /// </summary>
    public partial class MEmbeddedGeographie : MDikBasedGeographie
    {
        private readonly List<string> m_specificSearchPaths = new List<string>();
        private MGeographie m_baseGeographie;

        /// <summary>Folders searched for base geographies by all embedded geographies.</summary>
        public static List<string> GlobalSearchPaths
        {
            get { return m_searchPaths; }
        }

        /// <summary>Folders searched for the base geography of this geography (before the global ones).</summary>
        public List<string> SpecificSearchPaths
        {
            get { return m_specificSearchPaths; }
        }

        /// <summary>The geography the embedded levels are built on.</summary>
        public MGeographie BaseGeographie
        {
            get { return m_baseGeographie; }
        }

        public override MGeographie GetAttachedGeo()
        {
            return m_baseGeographie;
        }

        /// <summary>
        /// Opens the embedded geography of a project file (the named stream). Only the stand-in's own
        /// files can be read; a product .dmp throws MMelraniaException.
        /// </summary>
        public void Open(string lpszFileName, string lpszStream, OpenFlags of, string lpszKey)
        {
            Open(lpszFileName, of, 0, null, lpszKey, null);
        }

        /// <summary>Finds a base geography by name: specific paths, global paths, the program's map folder, then asks.</summary>
        protected string FindBaseGeo(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new MMelraniaException(MMelraniaException.CauseFileNotFound, new FileNotFoundException("(base geography)"));
            }
            if (File.Exists(name))
            {
                return name;
            }
            List<string> paths = new List<string>(m_specificSearchPaths);
            lock (m_searchPaths)
            {
                paths.AddRange(m_searchPaths);
            }
            if (GetGeoPath(0) != null)
            {
                paths.Add(GetGeoPath(0));
            }
            foreach (string dir in paths)
            {
                if (string.IsNullOrEmpty(dir))
                {
                    continue;
                }
                string candidate = Path.Combine(dir, Path.GetFileName(name));
                if (File.Exists(candidate))
                {
                    return candidate;
                }
            }
            if (AskGeoPathFunc != null)
            {
                string dir = AskGeoPathFunc(name);
                if (!string.IsNullOrEmpty(dir))
                {
                    string candidate = Directory.Exists(dir) ? Path.Combine(dir, Path.GetFileName(name)) : dir;
                    if (File.Exists(candidate))
                    {
                        return candidate;
                    }
                }
            }
            throw new MMelraniaException(MMelraniaException.CauseFileNotFound, new FileNotFoundException(name, name));
        }

        /// <summary>Opens the base geography the embedded levels are attached to.</summary>
        protected MGeographie OpenBaseGeo(string name, OpenFlags of, string key)
        {
            MGeographie geo = new MGeographie();
            geo.Open(FindBaseGeo(name), of & ~(OpenFlags.Write | OpenFlags.Edit), 0, null, key, null);
            m_baseGeographie = geo;
            return geo;
        }

        public override void Close()
        {
            base.Close();
            if (m_baseGeographie != null)
            {
                m_baseGeographie.Close();
            }
        }
    }

    /// <summary>
    /// A geography built from a .refx: the areas of a level of the base map are the bricks; the
    /// coarser levels are aggregated from them by the assignment the creation controller reads from
    /// the .refx (areas by key, borders where the coarser areas differ, outlines from the borders).
    /// </summary>
    public partial class MSelfAggregatedGeographie : MEmbeddedGeographie
    {
        internal override unsafe MGeoEbene CreateEbeneWrapper(CGeoEbene* p)
        {
            return new MGeoEbeneExt(p, this);
        }

        public void Open(string lpszRefxFileName, string lpszBaseGeo, OpenFlags of, string lpszKey, MSelfAggregatedGeographieOptions options)
        {
            if (options == null)
            {
                throw new ArgumentNullException("options");
            }
            MGeographie baseGeo = OpenBaseGeo(lpszBaseGeo, of, lpszKey);
            options.AllowInitialize(this);

            GeoMap map = Map;
            GeoMap src = baseGeo.Map;
            map.Layers.Clear();
            map.FileName = lpszRefxFileName;
            map.SourceFileName = src.FileName;
            map.Description = options.MapDescription ?? "";
            map.Stand = options.MapStand ?? "";
            map.Proj4 = src.Proj4;
            map.SourceProj4 = src.SourceProj4;
            map.Koein = src.Koein;
            map.Language = src.Language;
            map.Lizenz = src.Lizenz;
            map.ReadOnly = true;
            map.Closed = false;

            MGeoEbene baseEbene = options.SrcBaseEbene != 0 ? baseGeo.GetEbene(options.SrcBaseEbene, false) : baseGeo.GetFeinsteEbene();
            if (baseEbene == null)
            {
                throw new MMelraniaException(MMelraniaException.CauseFileNotFound, new InvalidDataException("base level " + options.SrcBaseEbene));
            }
            GeoLayer bricks = baseEbene.Layer;
            ushort n = options.EbenenCount;

            // Level 0 (outer border) and the levels 1..n; level n holds the bricks.
            GeoLayer outer = new GeoLayer { Map = map, ID = 0, Typ = LayerTypes.Flaechen, Stellen = 0, StellenGesamt = 0, SingName = "Außengrenze", PlurName = "Außengrenze" };
            map.Layers.Add(outer);
            for (ushort k = 1; k <= n; k++)
            {
                GeoLayer l = new GeoLayer { Map = map, ID = k, Grenztyp = k, Typ = LayerTypes.Flaechen };
                if (k == n)
                {
                    l.SingName = bricks.SingName;
                    l.PlurName = bricks.PlurName;
                    l.KurzName = bricks.KurzName;
                    l.GrenzName = bricks.GrenzName;
                    l.Stellen = bricks.Stellen;
                    l.StellenGesamt = bricks.StellenGesamt;
                    l.AttachedLayerID = bricks.ID;
                    foreach (GeoArea a in bricks.Areas)
                    {
                        l.Areas.Add(new GeoArea { Key = a.Key, KeyText = a.KeyText, Name = a.Name, Rings = a.Rings });
                    }
                    foreach (GeoBorder b in bricks.Borders)
                    {
                        l.Borders.Add(new GeoBorder { Points = b.Points, KeyLeft = b.KeyLeft, KeyRight = b.KeyRight, Typ = k, Insel = b.Insel });
                    }
                }
                else
                {
                    l.SingName = options.GetSingularName(k) ?? "";
                    l.PlurName = options.GetPluralName(k) ?? "";
                    l.KurzName = options.GetLayerName(k) ?? "";
                    l.GrenzName = options.GetBorderName(k) ?? "";
                    l.Stellen = options.GetStellen(k);
                    l.StellenGesamt = options.GetStellenGesamt(k);
                }
                map.Layers.Add(l);
            }

            // Coarser levels from the finer ones, by the controller's assignment.
            for (int k = n - 1; k >= 1; k--)
            {
                GeoLayer fine = map.Layers[k + 1];
                GeoLayer coarse = map.Layers[k];
                Dictionary<long, long> parentOf = new Dictionary<long, long>();
                foreach (GeoArea a in fine.Areas)
                {
                    MAreaID aid = MAreaIDs.FromEngine(a.Key, a.KeyText);
                    MAreaID grob = options.GetZuordnung((ushort)(k + 1), aid, (ushort)k);
                    if (grob == null)
                    {
                        continue;
                    }
                    int idx = string.IsNullOrEmpty(grob.m_sAid) ? coarse.IndexOf(grob.m_lAid) : coarse.IndexOf(grob.m_sAid);
                    if (idx < 0)
                    {
                        GeoArea ca = new GeoArea();
                        MAreaIDs.ToEngine(grob, out ca.Key, out ca.KeyText);
                        ca.Name = options.GetAreaName((ushort)k, grob) ?? grob.ToString();
                        coarse.Areas.Add(ca);
                        coarse.InvalidateIndex();
                        idx = coarse.Areas.Count - 1;
                    }
                    parentOf[a.Key] = coarse.Areas[idx].Key;
                }
                foreach (GeoBorder b in fine.Borders)
                {
                    long pl, pr;
                    if (!parentOf.TryGetValue(b.KeyLeft, out pl)) pl = -1;
                    if (!parentOf.TryGetValue(b.KeyRight, out pr)) pr = -1;
                    if (pl != pr)
                    {
                        coarse.Borders.Add(new GeoBorder { Points = b.Points, KeyLeft = pl, KeyRight = pr, Typ = (ushort)k, Insel = b.Insel });
                    }
                }
                MGeoEbeneExt eb = (MGeoEbeneExt)WrapEbene(coarse);
                eb.Verketten();
                eb.AggregateBordersToAreas();
            }
            if (n >= 1)
            {
                ((MGeoEbeneExt)WrapEbene(outer)).GenerateAussengrenzeFromGebietsgrenzen((MGeoEbeneExt)WrapEbene(map.Layers[1]));
            }
            map.FeinsteEbene = n;
            map.Gstv = map.ComputeBounds();

            // Default styles of the levels from the .refx.
            GeoTemplate t = map.StandardTemplate;
            for (ushort k = 1; k <= n; k++)
            {
                MGrenzdarstellung gd = options.GetDefaultGrenzdarstellung(k);
                if (gd != null)
                {
                    gd.ID = k;
                    t.Grenzdarstellungen[k] = gd;
                }
                MTextdarstellung td = options.GetDefaultTextdarstellung(k);
                if (td != null)
                {
                    t.Textdarstellungen[td.ID] = td;
                }
            }
            m_pInternTemplate = null;
            raise_GeopathChanged();
        }
    }

    public partial class MGeoEbene
    {
        /// <summary>For a level of an embedded geography: the level of the base geography it is attached to.</summary>
        public MGeoEbene GetAttachedEbene()
        {
            MGeographie att = m_pMgdGeo == null ? null : m_pMgdGeo.GetAttachedGeo();
            if (att == null || Layer.AttachedLayerID < 0)
            {
                return null;
            }
            return att.GetEbene((ushort)Layer.AttachedLayerID, false);
        }
    }
}

/*
 * Reads a Refx XML reference file and answers the MSelfAggregatedGeographie's questions about
 * levels, names, key lengths, colours, layout and how fine areas map to coarse ones. Levels are
 * numbered bottom-up: the last "structure/layer" node is level 1, the first is level N, and
 * EbenenCount is N + 1 for a top level with no node. AllowInitialize must supply the geography
 * before area keys can be formatted with its key length and before the layout methods, which use
 * it for distances, can run. Lookups of level nodes and entity counts are cached, and the last
 * matching assign node is remembered to speed up mapping keys in sequence.
 */
using BriveVik.Common.Logging;
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.BrinoVik;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;

namespace BriveVik.Maps.Providers.MELRANIA.Physical.Refx
{
    public class MelraniaCreationController : MSelfAggregatedGeographieOptions
    {
        /// <summary>
        /// Loaded in full in the constructor and only read afterwards.
        /// </summary>
        private XmlDocument m_doc;

        /// <summary>
        /// Cache from level number to its layer node, filled on first access by GetEbeneNode.
        /// </summary>
        private Dictionary<ushort, XmlNode> m_ebenenNodes = new Dictionary<ushort, XmlNode>();

        /// <summary>
        /// Cache of entity counts per level, filled by GetDistrictCount.
        /// </summary>
        private Dictionary<ushort, uint> m_districtCount = new Dictionary<ushort, uint>();

        private ushort m_ebenenCount;
        private ushort m_feinsteEbeneSrc;
        /// <summary>
        /// Stays null until AllowInitialize is called.
        /// </summary>
        private MGeographie m_geo;


        /// <summary>
        /// Setting XmlResolver to null stops Load from resolving external DTDs or entities
        /// referenced by the file. Load throws if the file cannot be read or is not well-formed
        /// XML.
        /// </summary>
        public MelraniaCreationController(string refxFilename, ushort feinsteEbeneSrc)
        {
            m_feinsteEbeneSrc = feinsteEbeneSrc;
            m_doc = new XmlDocument();
            m_doc.XmlResolver = null;
            m_doc.Load(refxFilename);

            XmlNodeList xnl = m_doc.SelectNodes("//structure/layer");

            // "Brick-0" Ebene
            m_ebenenCount = (ushort)(xnl.Count + 1);
        }

        /// <summary>
        /// Until this is called, AreaIDToString formats keys without the layer's key length, and
        /// the drawing methods cannot work because they dereference m_geo.
        /// </summary>
        public void AllowInitialize(MGeographie geo)
        {
            m_geo = geo;
        }

        /// <summary>
        /// Maps a level to node index EbenenCount - 1 - ebene. With 3 layer nodes (EbenenCount 4),
        /// level 1 is index 2 and level 3 is index 0.
        /// </summary>
        private XmlNode GetEbeneNode(ushort ebene)
        {
            XmlNode res;
            if (!m_ebenenNodes.TryGetValue(ebene, out res))
            {
                res = m_doc.SelectNodes("//structure/layer")[EbenenCount - 1 - ebene]; // Reversed, top-first
                m_ebenenNodes[ebene] = res;
            }
            return res;
        }

        public string BaseMelrania
        {
            get
            {
                // Selects the first layer node whose "externalbase" attribute exists and is not
                // empty; layers without the attribute never match. Returns null if there is none.
                XmlNode n = m_doc.SelectSingleNode("//structure/layer[@externalbase!='']");
                return n == null ? null : n.Attributes["externalbase"].Value;
            }
        }


        /// <summary>
        /// Returns the default when the node is null, and also when the attribute is missing,
        /// because the resulting null dereference is caught.
        /// </summary>
        private string GetAttrVal(XmlNode n, string attr, string def)
        {
            if (n == null)
            {
                return def;
            }

            try
            {
                return n.Attributes[attr].Value;
            }
            catch
            {
                // NOP
            }
            return def;
        }

        /// <summary>
        /// Textuelle Beschreibung des Datenstandes
        /// </summary>
        public string MapDescription
        {
            get
            {
                var n = m_doc.SelectSingleNode("//description");
                return GetAttrVal(n, "text", string.Empty);
            }
        }

        /// <summary>
        /// Produktionsstand des Datenstandes
        /// </summary>
        public string MapStand
        {
            get
            {
                var n = m_doc.SelectSingleNode("//description");
                return GetAttrVal(n, "date", string.Empty);
            }
        }

        /// <summary>
        /// The key is formatted like a stored entity key and inserted verbatim into the XPath; a
        /// missing entity yields null.
        /// </summary>
        private XmlNode GetAreaNode(ushort ebene, MAreaID aid)
        {
            XmlNode en = GetEbeneNode(ebene);
            string key = AreaIDToString(aid, ebene);
            string xpath = string.Format("entities/entity[@key='{0}']", key);
            return en.SelectSingleNode(xpath);
        }

        /// <summary>
        /// Returns null when the entity or its "color" attribute is missing; otherwise the HTML
        /// colour notation, such as "#FF0000", is parsed by ColorTranslator.
        /// </summary>
        public Brush GetAreaColor(ushort ebene, MAreaID aid)
        {
            XmlNode an = GetAreaNode(ebene, aid);
            string ac = GetAttrVal(an, "color", null);
            if (ac == null)
            {
                return null;
            }

            Color cl = ColorTranslator.FromHtml(ac);
            return new SolidBrush(cl);
        }

        #region Ebenen

        public ushort EbenenCount
        {
            get
            {
                return m_ebenenCount;
            }
        }

        public string GetLayerName(ushort ebene)
        {
            XmlNode en = GetEbeneNode(ebene);
            return GetAttrVal(en, "name", "Ebene " + ebene.ToString());
        }

        public string GetBorderName(ushort ebene)
        {
            return string.Format("{0} (Grenzen)", GetPluralName(ebene));
        }

        /// <summary>
        /// Reads "entitiesName" from the level's "entities" child and falls back to the layer name,
        /// itself defaulting to "Ebene n".
        /// </summary>
        public string GetPluralName(ushort ebene)
        {
            XmlNode en = GetEbeneNode(ebene);
            XmlNode entities = en.SelectSingleNode("entities");
            return GetAttrVal(entities, "entitiesName", GetLayerName(ebene));
        }

        public string GetSingularName(ushort ebene)
        {
            XmlNode en = GetEbeneNode(ebene);
            XmlNode entities = en.SelectSingleNode("entities");
            return GetAttrVal(entities, "entityName", GetLayerName(ebene));
        }

        /// <summary>
        /// Schlüsselstellen-Gesamtanzahl
        /// </summary>
        public ushort GetStellenGesamt(ushort ebene)
        {
            if (ebene == this.EbenenCount)
            {
                return 0;
            }

            XmlNode en = GetEbeneNode(ebene);
            string attr = GetAttrVal(en, "keylength", null);
            if (attr == null)
            {
                throw new XmlException("layer-Tag ohne Angabe eines zwingend erforderlichen \"keylength\"-Attributs gefunden.");
            }
            return XmlConvert.ToUInt16(attr);
        }

        /// <summary>
        /// Anzufügende Schlüsselstellenzahl
        /// </summary>
        public ushort GetStellen(ushort ebene)
        {
            if (ebene == this.EbenenCount)
            {
                return 0;
            }

            ushort gesamtStellen = GetStellenGesamt(ebene);
            if (ebene == (ushort)1)
            {
                return gesamtStellen;
            }
            ushort gesamtStellenDarueber = GetStellenGesamt((ushort)(ebene - 1));
            return (ushort)(gesamtStellen - gesamtStellenDarueber);
        }

        /// <summary>
        /// Counts the "entities/entity" children of the level node once and caches the result.
        /// </summary>
        public uint GetDistrictCount(ushort ebene)
        {
            uint res;
            if (m_districtCount.TryGetValue(ebene, out res))
            {
                return res;
            }

            var en = GetEbeneNode(ebene);
            var entities = en.SelectNodes("entities/entity");
            res = (uint)entities.Count;

            m_districtCount[ebene] = res;

            return res;
        }


        #endregion


        #region Zuordnungen

        /// <summary>
        /// Formats the key with the total key length of the matching level in the geography. It
        /// falls back to the plain ToString if no geography is set yet or the level is not found
        /// there.
        /// </summary>
        private string AreaIDToString(MAreaID aid, ushort ebene)
        {
            if (m_geo == null)
            {
                return aid.ToString();
            }

            MGeoEbene mge = m_geo.GetEbene(ebene, true);
            if (mge == null)
            {
                return aid.ToString();
            }

            return aid.ToString((int)mge.GetStellenGesamt());
        }

        /// <summary>
        /// Returns null when no assign node matches or its "dst" attribute is empty; otherwise it
        /// builds the coarse area ID from "dst". The matching node is kept as the starting point
        /// for the next lookup.
        /// </summary>
        public MAreaID GetZuordnung(ushort ebeneFein, MAreaID aidFein, ushort ebeneGrob)
        {
            string saidFein = AreaIDToString(aidFein, ebeneFein);


            XmlNode res = LookupZuordnung(ebeneFein, saidFein, ebeneGrob);
            if (res == null)
            {
                return null;
            }

            ndLastZuordnung = res;

            string src = GetAttrVal(res, "dst", null);
            if (string.IsNullOrEmpty(src))
            {
                return null;
            }

            var mAreaID = new MAreaID(src);

            return mAreaID;
        }

        /// <summary>
        /// An exact "src" match returns true at once. "srcfrom" and "srcto" are inclusive bounds
        /// compared with string.CompareTo, which uses the current culture. Example: srcfrom "100",
        /// srcto "199" and key "150" pass both bounds and give true. A node whose only attribute is
        /// a different "src" counts no bound and gives false.
        /// </summary>
        private bool AssignNodeMatchesKey(XmlNode nd, string saidFein)
        {
            if (nd == null || nd.Attributes == null)
            {
                return false;
            }
            int matches = 0;
            foreach (XmlAttribute xa in nd.Attributes)
            {
                if (xa.Name == "src" && xa.Value == saidFein)
                {
                    return true;
                }
                else if (xa.Name == "srcfrom")
                {
                    if (xa.Value.CompareTo(saidFein) > 0)
                    {
                        return false;
                    }

                    matches++;
                }
                else if (xa.Name == "srcto")
                {
                    if (xa.Value.CompareTo(saidFein) < 0)
                    {
                        return false;
                    }

                    matches++;
                }
            }
            return matches != 0;
        }

        /// <summary>
        /// The remembered node is reset when the coarse layer node changes, so a cached assignment
        /// from another level is never reused.
        /// </summary>
        protected XmlNode LookupZuordnung(ushort ebeneFein, string saidFein, ushort ebeneGrob)
        {
            XmlNode ebGrob = GetEbeneNode(ebeneGrob);
            if (ndLastEbNode != ebGrob)
            {
                ndLastZuordnung = null;
            }

            ndLastEbNode = ebGrob;

            // Initialversuch (Caching), zwei Knoten der Kompositionsbeschreibung prüfen
            if (ndLastZuordnung != null)
            {
                // Testing the last match and its next sibling first is cheap when fine keys arrive
                // in the same order as the assign nodes.
                if (AssignNodeMatchesKey(ndLastZuordnung, saidFein))
                {
                    return ndLastZuordnung;
                }

                if (AssignNodeMatchesKey(ndLastZuordnung.NextSibling, saidFein))
                {
                    return ndLastZuordnung.NextSibling;
                }
            }

            // Schnellsuche nach direkter Namensübereinstimmung
            XmlNode res;
            string sq = string.Format("composition/assign[@src='{0}']", saidFein);
            // In XPath 1.0 the <= and >= operators convert both sides to numbers, so this range
            // test compares keys numerically. For example, "0150" lies between "100" and "199".
            string sqFromTo = string.Format("composition/assign[@srcfrom<='{0}' and @srcto>='{0}']", saidFein);

            res = ebGrob.SelectSingleNode(sq);
            if (res != null)
            {
                return res;
            }

            res = ebGrob.SelectSingleNode(sqFromTo);
            if (res != null)
            {
                return res;
            }

            return null;
        }

        /// <summary>
        /// Ermittelt, ob die Zuordnung im keycut-Modus erfolgt.
        /// </summary>
        public bool UseKeyCut(ushort ebeneFein, ushort ebeneGrob)
        {
            XmlNode ebGrob = GetEbeneNode(ebeneGrob);
            XmlNode res = ebGrob.SelectSingleNode("composition[@mode='keycut']");
            return res != null;
        }

        #endregion

        #region Gebiete

        public string GetAreaName(ushort ebene, MAreaID aid)
        {
            XmlNode an = GetAreaNode(ebene, aid);
            // Falls back to the singular name followed by the area ID when the entity or its
            // "name" is missing.
            return GetAttrVal(an, "name", string.Format("{0} {1}", GetSingularName(ebene), aid));
        }

        #endregion

        #region Performance

        private XmlNode ndLastZuordnung;
        private XmlNode ndLastEbNode;

        #endregion

        /// <summary>
        /// Static and shared by all instances; it parses length texts such as "1000m".
        /// </summary>
        private static TypeConverter cnvMeasure = new SizeFloatConverterM();

        public ushort SrcBaseEbene
        {
            get
            {
                return m_feinsteEbeneSrc;
            }
        }



        #region Drawing



        /// <summary>
        /// Without a "layout/borders" node the default MGrenzdarstellung is returned unchanged.
        /// Otherwise the width, default "1000m", is converted, divided by 1000 and mapped through
        /// the geography. For example, 1000 becomes 1 before MapKmToFloatDistance, so
        /// AllowInitialize must have been called first.
        /// </summary>
        public MGrenzdarstellung GetDefaultGrenzdarstellung(ushort ebene)
        {
            var gd = new MGrenzdarstellung();

            XmlNode en = GetEbeneNode(ebene);
            XmlNode br = en.SelectSingleNode("layout/borders");
            if (br != null)
            {
                string borderWidth = GetAttrVal(br, "width", "1000m");
                float bw = (float)cnvMeasure.ConvertFromInvariantString(borderWidth);

                bw = m_geo.MapKmToFloatDistance(bw / 1000f);
                gd.LineStyle.Width = bw;

                string bc = GetAttrVal(br, "color", "#000000");
                Color c = ColorTranslator.FromHtml(bc);
                gd.LineStyle.Color = c;
            }

            return gd;
        }

        /// <summary>
        /// Without a "layout/labels" node the default MTextdarstellung is returned. Otherwise the
        /// height (default "10000m"), font (default "Arial") and colour (default black) are
        /// applied, and the text background is made transparent.
        /// </summary>
        public MTextdarstellung GetDefaultTextdarstellung(ushort ebene)
        {
            var td = new MTextdarstellung();

            XmlNode en = GetEbeneNode(ebene);
            XmlNode lb = en.SelectSingleNode("layout/labels");
            if (lb != null)
            {
                string labelHeight = GetAttrVal(lb, "yheight", "10000m");
                float lh = (float)cnvMeasure.ConvertFromInvariantString(labelHeight);

                // The height is given in metres and mapped to a float distance (flh) for the
                // font below.
                float flh = m_geo.MapKmToFloatDistance(lh / 1000f);

                string lf = GetAttrVal(lb, "font", "Arial");
                td.Schriftart = new BriveVik.Drawing.Font(lf, flh, FontStyle.Regular, GraphicsUnit.World);
                td.Transparent = true;

                string lc = GetAttrVal(lb, "color", "#000000");
                Color c = ColorTranslator.FromHtml(lc);
                td.Vg = c;
            }
            return td;
        }

        #endregion


        /// <summary>
        /// Explicit interface implementation that reuses the cached public count.
        /// </summary>
        uint MSelfAggregatedGeographieOptions.GetDistrictCount(ushort ebene)
        {
            return GetDistrictCount(ebene);
        }
    }
}

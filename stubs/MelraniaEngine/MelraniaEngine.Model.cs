// Stand-in for the native MELRANIA map engine (the C++ half of BriveVik.BrinoVik, not in the source).
// This file: the engine's data model (geography, layers, areas, borders, templates with their styles,
// template layers with area texts/symbols, border texts and free objects), held in managed memory.
using System;
using System.Collections.Generic;
using BriveVik.BrinoVik;
using BriveVik.Drawing;

namespace MelraniaEngine
{
    /// <summary>A geography: the layers of a map and its standard template.</summary>
    internal sealed class GeoMap
    {
        public string FileName = "";
        public string SourceFileName = "";
        public string Description = "";
        public string HierarchieDescription = "";
        public string CustomerInfo = "";
        public string Stand = "";
        public string Lizenz = "";
        public string Language = "de";
        public string Proj4 = "";
        public string SourceProj4 = "";
        public string PreferredProj4 = "";
        public string Krypt = "";
        public Guid FileID;
        public Guid SourceFileID;
        public string BarrierenGeo = "";
        public string TopoGeo = "";
        public string DistanceMatrices = "";
        public short GKZone;
        public string OpenInfos = "";
        public string Masstab;
        public float SourceMappingScale = 1f;
        public float Koein = 1f;
        public bool Closed = true;
        public bool TopoMelrania;
        public bool ReadOnly;
        public int ConversionRights = 1;
        /// <summary>Coordinate system, finest level and hierarchy (the geolevel).</summary>
        public readonly MGeoLevel Level = new MGeoLevel();
        public uint KoorSystem { get { return Level.KoorSystem; } set { Level.KoorSystem = value; } }
        public ushort FeinsteEbene { get { return Level.FeinsteEbene; } set { Level.FeinsteEbene = value; } }
        public uint Hierarchie { get { return Level.Hierarchie; } set { Level.Hierarchie = value; } }
        public RectangleF Gstv;
        public readonly List<GeoLayer> Layers = new List<GeoLayer>();
        public GeoTemplate StandardTemplate;

        public GeoMap()
        {
            StandardTemplate = new GeoTemplate(this);
        }

        public GeoLayer FindLayer(ushort id)
        {
            foreach (var l in Layers)
            {
                if (l.ID == id)
                {
                    return l;
                }
            }
            return null;
        }

        /// <summary>Number of area layers (layers that hold areas, not borders or free objects).</summary>
        public int AreaLayerCount
        {
            get
            {
                int n = 0;
                foreach (var l in Layers)
                {
                    if (l.IsAreaLayer)
                    {
                        n++;
                    }
                }
                return n;
            }
        }

        public RectangleF ComputeBounds()
        {
            bool any = false;
            float x0 = 0, y0 = 0, x1 = 0, y1 = 0;
            foreach (var l in Layers)
            {
                RectangleF r = l.ComputeBounds();
                if (r.Width <= 0 && r.Height <= 0)
                {
                    continue;
                }
                if (!any)
                {
                    x0 = r.Left; y0 = r.Top; x1 = r.Right; y1 = r.Bottom; any = true;
                }
                else
                {
                    x0 = Math.Min(x0, r.Left); y0 = Math.Min(y0, r.Top); x1 = Math.Max(x1, r.Right); y1 = Math.Max(y1, r.Bottom);
                }
            }
            return any ? new RectangleF(x0, y0, x1 - x0, y1 - y0) : RectangleF.Empty;
        }
    }

    /// <summary>Layer types as the engine stores them (MAP_EBENENTYP_*: bits, as MGeoEbene.GetEbenentyp returns them).</summary>
    internal static class LayerTypes
    {
        public const int Flaechen = 1;
        public const int TopoGrenzen = 2;
        public const int Dekorationen = 4;
    }

    /// <summary>A layer (Ebene) of a geography.</summary>
    internal sealed class GeoLayer
    {
        public GeoMap Map;
        public ushort ID;
        public int Typ = LayerTypes.Flaechen;
        /// <summary>Border type of the layer (the area level number for area layers).</summary>
        public ushort Grenztyp;
        /// <summary>Drawing priority of the layer.</summary>
        public int Zeichenprioritaet;
        /// <summary>ID of the level of the base geography this level is attached to (-1: none).</summary>
        public int AttachedLayerID = -1;
        public string SingName = "";
        public string PlurName = "";
        public string KurzName = "";
        public string DisplayName = "";
        public string Tabletext = "";
        public string GrenzName = "";
        public ushort Stellen = 5;
        public ushort StellenGesamt = 5;
        public bool Flaechig = true;
        public uint InsertBlock;
        public readonly List<GeoArea> Areas = new List<GeoArea>();
        public readonly List<GeoBorder> Borders = new List<GeoBorder>();
        private Dictionary<long, int> m_index;

        public bool IsAreaLayer
        {
            get { return Typ == LayerTypes.Flaechen; }
        }

        public void InvalidateIndex()
        {
            m_index = null;
        }

        public int IndexOf(long key)
        {
            if (m_index == null)
            {
                var d = new Dictionary<long, int>();
                for (int i = 0; i < Areas.Count; i++)
                {
                    d[Areas[i].Key] = i;
                }
                m_index = d;
            }
            int idx;
            return m_index.TryGetValue(key, out idx) ? idx : -1;
        }

        public int IndexOf(string key)
        {
            for (int i = 0; i < Areas.Count; i++)
            {
                if (string.Equals(Areas[i].KeyText, key, StringComparison.Ordinal))
                {
                    return i;
                }
            }
            return -1;
        }

        public RectangleF ComputeBounds()
        {
            bool any = false;
            float x0 = 0, y0 = 0, x1 = 0, y1 = 0;
            Action<PointF> add = p =>
            {
                if (!any) { x0 = x1 = p.X; y0 = y1 = p.Y; any = true; }
                else { x0 = Math.Min(x0, p.X); y0 = Math.Min(y0, p.Y); x1 = Math.Max(x1, p.X); y1 = Math.Max(y1, p.Y); }
            };
            foreach (var a in Areas)
            {
                foreach (var ring in a.Rings)
                {
                    foreach (var p in ring) add(p);
                }
            }
            foreach (var b in Borders)
            {
                foreach (var p in b.Points) add(p);
            }
            return any ? new RectangleF(x0, y0, x1 - x0, y1 - y0) : RectangleF.Empty;
        }
    }

    /// <summary>An area: key, name, outline rings (the first ring is the outer one).</summary>
    internal sealed class GeoArea
    {
        public long Key;
        public string KeyText = "";
        public string Name = "";
        public List<PointF[]> Rings = new List<PointF[]>();
        public uint Errors;
        public uint InsertBlock;

        public RectangleF Bounds
        {
            get
            {
                bool any = false;
                float x0 = 0, y0 = 0, x1 = 0, y1 = 0;
                foreach (var ring in Rings)
                {
                    foreach (var p in ring)
                    {
                        if (!any) { x0 = x1 = p.X; y0 = y1 = p.Y; any = true; }
                        else { x0 = Math.Min(x0, p.X); y0 = Math.Min(y0, p.Y); x1 = Math.Max(x1, p.X); y1 = Math.Max(y1, p.Y); }
                    }
                }
                return any ? new RectangleF(x0, y0, x1 - x0, y1 - y0) : RectangleF.Empty;
            }
        }

        public bool Contains(PointF pt)
        {
            bool inside = false;
            foreach (var ring in Rings)
            {
                int n = ring.Length;
                for (int i = 0, j = n - 1; i < n; j = i++)
                {
                    if (((ring[i].Y > pt.Y) != (ring[j].Y > pt.Y)) &&
                        (pt.X < (ring[j].X - ring[i].X) * (pt.Y - ring[i].Y) / (ring[j].Y - ring[i].Y) + ring[i].X))
                    {
                        inside = !inside;
                    }
                }
            }
            return inside;
        }
    }

    /// <summary>A border line between two areas (keys left and right), with its type and text.</summary>
    internal sealed class GeoBorder
    {
        public PointF[] Points = new PointF[0];
        public ushort Typ;
        /// <summary>ID of the border text (template Grenztexte) on this border, 0 if none.</summary>
        public ushort TextID;
        public long KeyLeft;
        public long KeyRight;
        public bool Insel;
        public string Text = "";
        public string Name = "";
    }

    /// <summary>A template (Vorlage): styles and the template layers.</summary>
    internal sealed class GeoTemplate
    {
        public GeoMap Map;
        public string FileName = "";
        public bool Closed;
        public Color DefaultAreaColor = Color.FromArgb(255, 255, 255, 224);
        public Color DefaultAreaColorDesel = Color.FromArgb(255, 224, 224, 224);
        public Color Schattenfarbe = Color.FromArgb(255, 128, 128, 128);
        public float Schattenbreite;
        public string Description = "";
        public Guid ID;
        /// <summary>Level (Ebene) of a template made for one level only; 0 for a template of all levels.</summary>
        public ushort OneEbeneTemplate;
        public readonly SortedDictionary<ushort, MTextdarstellung> Textdarstellungen = new SortedDictionary<ushort, MTextdarstellung>();
        public readonly SortedDictionary<ushort, MSymboldarstellung> Symboldarstellungen = new SortedDictionary<ushort, MSymboldarstellung>();
        public readonly SortedDictionary<ushort, MGrenzdarstellung> Grenzdarstellungen = new SortedDictionary<ushort, MGrenzdarstellung>();
        public readonly Dictionary<ushort, GeoTemplateLayer> Layers = new Dictionary<ushort, GeoTemplateLayer>();

        public GeoTemplate(GeoMap map)
        {
            Map = map;
        }

        public GeoTemplateLayer GetLayer(GeoLayer layer)
        {
            GeoTemplateLayer tl;
            if (!Layers.TryGetValue(layer.ID, out tl))
            {
                tl = new GeoTemplateLayer(this, layer);
                Layers[layer.ID] = tl;
            }
            return tl;
        }
    }

    /// <summary>Area text or area symbol of one area in a template layer.</summary>
    internal sealed class GeoAreaLabel
    {
        public string Text = "";
        public PointF Position;
        public bool HasPosition;
        public ushort DarstellungID;
        public int Ausrichtung;
        public float Angle;
        /// <summary>Source of the wording: 0 own text, 1 table text, 2 key.</summary>
        public byte Quelle;
        /// <summary>Binding of the text to its area point.</summary>
        public byte Bindung;
    }

    /// <summary>Template layer: the texts, symbols, border texts and free objects of one layer in one template.</summary>
    internal sealed class GeoTemplateLayer
    {
        public GeoTemplate Template;
        public GeoLayer Layer;
        public readonly Dictionary<uint, GeoAreaLabel> Areatexts = new Dictionary<uint, GeoAreaLabel>();
        public readonly Dictionary<uint, GeoAreaLabel> Areasymbols = new Dictionary<uint, GeoAreaLabel>();
        public readonly List<MGrenztext> Grenztexte = new List<MGrenztext>();
        public readonly List<GeoFreeObject> FreeObjects = new List<GeoFreeObject>();

        public GeoTemplateLayer(GeoTemplate template, GeoLayer layer)
        {
            Template = template;
            Layer = layer;
        }
    }

    /// <summary>Kinds of free objects.</summary>
    internal enum FreeObjectKind
    {
        Text = 0,
        Symbol = 1,
        Stadtsymbol = 2
    }

    /// <summary>A free object (free text, free symbol or town symbol) of a decoration layer.</summary>
    internal sealed class GeoFreeObject
    {
        public FreeObjectKind Kind;
        public long ID;
        public string IDText = "";
        public string Name = "";
        public PointF Mittelpunkt;
        public ushort TextdarstellungID;
        public ushort SymboldarstellungID;
        public long Bindung;
        public uint BaseArea = uint.MaxValue;

        public GeoFreeObject Clone()
        {
            return (GeoFreeObject)MemberwiseClone();
        }
    }
}

// Stand-in for the native MELRANIA map engine (the C++ half of BriveVik.BrinoVik, not in the source).
// This file: reading and writing maps. The product's own .dik/.refx/.ltt formats are read by the
// native engine only, which is not here. The stand-in reads and writes its own file (a binary dump of
// the engine model, marked "MELRANIA-STANDIN"), so a map built by 075's Physical.Creation (e.g. from a
// shapefile) can be saved and opened again. Other files are reported as unreadable.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using BriveVik.BrinoVik;
using BriveVik.Drawing;

namespace MelraniaEngine
{
    internal static class MelraniaFile
    {
        private const string Magic = "MELRANIA-STANDIN";
        private const int Version = 2;

        /// <summary>Cause code for a file whose format the stand-in cannot read.</summary>
        internal const int CauseUnreadableFormat = 11;

        /// <summary>True if the file is one the stand-in wrote.</summary>
        internal static bool IsStandInFile(string fileName)
        {
            try
            {
                using (var r = new BinaryReader(File.OpenRead(fileName), Encoding.UTF8))
                {
                    return r.ReadString() == Magic;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        internal static void Read(GeoMap map, string fileName, OpenFlags flags)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
            {
                throw new MMelraniaException(MMelraniaException.CauseFileNotFound, new FileNotFoundException(fileName, fileName));
            }
            if (!IsStandInFile(fileName))
            {
                throw new MMelraniaException(CauseUnreadableFormat, new NotSupportedException(fileName));
            }
            using (var r = new BinaryReader(File.OpenRead(fileName), Encoding.UTF8))
            {
                r.ReadString();
                r.ReadInt32();
                map.Layers.Clear();
                map.Description = r.ReadString();
                map.HierarchieDescription = r.ReadString();
                map.CustomerInfo = r.ReadString();
                map.Stand = r.ReadString();
                map.Lizenz = r.ReadString();
                map.Language = r.ReadString();
                map.Proj4 = r.ReadString();
                map.SourceFileName = r.ReadString();
                map.FileID = new Guid(r.ReadString());
                map.Masstab = r.ReadString();
                map.TopoMelrania = r.ReadBoolean();
                map.ConversionRights = r.ReadInt32();
                map.KoorSystem = r.ReadUInt32();
                map.FeinsteEbene = r.ReadUInt16();
                map.Hierarchie = r.ReadUInt32();
                map.SourceProj4 = r.ReadString();
                map.PreferredProj4 = r.ReadString();
                map.Krypt = r.ReadString();
                map.SourceFileID = new Guid(r.ReadString());
                map.SourceMappingScale = r.ReadSingle();
                map.Koein = r.ReadSingle();
                map.BarrierenGeo = r.ReadString();
                map.TopoGeo = r.ReadString();
                map.DistanceMatrices = r.ReadString();
                map.GKZone = r.ReadInt16();
                int nLayers = r.ReadInt32();
                for (int i = 0; i < nLayers; i++)
                {
                    var l = new GeoLayer { Map = map };
                    l.ID = r.ReadUInt16();
                    l.Typ = r.ReadInt32();
                    l.SingName = r.ReadString();
                    l.PlurName = r.ReadString();
                    l.KurzName = r.ReadString();
                    l.DisplayName = r.ReadString();
                    l.Tabletext = r.ReadString();
                    l.Stellen = r.ReadUInt16();
                    l.StellenGesamt = r.ReadUInt16();
                    l.Flaechig = r.ReadBoolean();
                    l.InsertBlock = r.ReadUInt32();
                    l.Grenztyp = r.ReadUInt16();
                    l.GrenzName = r.ReadString();
                    l.Zeichenprioritaet = r.ReadInt32();
                    int nAreas = r.ReadInt32();
                    for (int a = 0; a < nAreas; a++)
                    {
                        var area = new GeoArea();
                        area.Key = r.ReadInt64();
                        area.KeyText = r.ReadString();
                        area.Name = r.ReadString();
                        area.Errors = r.ReadUInt32();
                        area.InsertBlock = r.ReadUInt32();
                        int nRings = r.ReadInt32();
                        for (int k = 0; k < nRings; k++)
                        {
                            area.Rings.Add(ReadPoints(r));
                        }
                        l.Areas.Add(area);
                    }
                    int nBorders = r.ReadInt32();
                    for (int b = 0; b < nBorders; b++)
                    {
                        var border = new GeoBorder();
                        border.Typ = r.ReadUInt16();
                        border.TextID = r.ReadUInt16();
                        border.KeyLeft = r.ReadInt64();
                        border.KeyRight = r.ReadInt64();
                        border.Insel = r.ReadBoolean();
                        border.Text = r.ReadString();
                        border.Name = r.ReadString();
                        border.Points = ReadPoints(r);
                        l.Borders.Add(border);
                    }
                    map.Layers.Add(l);
                }
                ReadTemplateBody(r, map.StandardTemplate);
            }
            map.FileName = fileName;
            map.ReadOnly = (flags & OpenFlags.Write) == 0;
            map.Gstv = map.ComputeBounds();
            map.Closed = false;
        }

        internal static void Write(GeoMap map, string fileName)
        {
            using (var w = new BinaryWriter(File.Create(fileName), Encoding.UTF8))
            {
                w.Write(Magic);
                w.Write(Version);
                w.Write(map.Description ?? "");
                w.Write(map.HierarchieDescription ?? "");
                w.Write(map.CustomerInfo ?? "");
                w.Write(map.Stand ?? "");
                w.Write(map.Lizenz ?? "");
                w.Write(map.Language ?? "");
                w.Write(map.Proj4 ?? "");
                w.Write(map.SourceFileName ?? "");
                w.Write(map.FileID.ToString());
                w.Write(map.Masstab ?? "");
                w.Write(map.TopoMelrania);
                w.Write(map.ConversionRights);
                w.Write(map.KoorSystem);
                w.Write(map.FeinsteEbene);
                w.Write(map.Hierarchie);
                w.Write(map.SourceProj4 ?? "");
                w.Write(map.PreferredProj4 ?? "");
                w.Write(map.Krypt ?? "");
                w.Write(map.SourceFileID.ToString());
                w.Write(map.SourceMappingScale);
                w.Write(map.Koein);
                w.Write(map.BarrierenGeo ?? "");
                w.Write(map.TopoGeo ?? "");
                w.Write(map.DistanceMatrices ?? "");
                w.Write(map.GKZone);
                w.Write(map.Layers.Count);
                foreach (var l in map.Layers)
                {
                    w.Write(l.ID);
                    w.Write(l.Typ);
                    w.Write(l.SingName ?? "");
                    w.Write(l.PlurName ?? "");
                    w.Write(l.KurzName ?? "");
                    w.Write(l.DisplayName ?? "");
                    w.Write(l.Tabletext ?? "");
                    w.Write(l.Stellen);
                    w.Write(l.StellenGesamt);
                    w.Write(l.Flaechig);
                    w.Write(l.InsertBlock);
                    w.Write(l.Grenztyp);
                    w.Write(l.GrenzName ?? "");
                    w.Write(l.Zeichenprioritaet);
                    w.Write(l.Areas.Count);
                    foreach (var a in l.Areas)
                    {
                        w.Write(a.Key);
                        w.Write(a.KeyText ?? "");
                        w.Write(a.Name ?? "");
                        w.Write(a.Errors);
                        w.Write(a.InsertBlock);
                        w.Write(a.Rings.Count);
                        foreach (var ring in a.Rings)
                        {
                            WritePoints(w, ring);
                        }
                    }
                    w.Write(l.Borders.Count);
                    foreach (var b in l.Borders)
                    {
                        w.Write(b.Typ);
                        w.Write(b.TextID);
                        w.Write(b.KeyLeft);
                        w.Write(b.KeyRight);
                        w.Write(b.Insel);
                        w.Write(b.Text ?? "");
                        w.Write(b.Name ?? "");
                        WritePoints(w, b.Points);
                    }
                }
                WriteTemplateBody(w, map.StandardTemplate);
            }
            map.FileName = fileName;
        }

        /// <summary>Reads a template file the stand-in wrote (an .ltt of the product is not readable).</summary>
        internal static void ReadTemplate(GeoTemplate template, string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
            {
                throw new MMelraniaException(MMelraniaException.CauseFileNotFound, new FileNotFoundException(fileName, fileName));
            }
            if (!IsStandInFile(fileName))
            {
                throw new MMelraniaException(CauseUnreadableFormat, new NotSupportedException(fileName));
            }
            using (var r = new BinaryReader(File.OpenRead(fileName), Encoding.UTF8))
            {
                r.ReadString();
                r.ReadInt32();
                ReadTemplateBody(r, template);
            }
            template.FileName = fileName;
            template.Closed = false;
        }

        /// <summary>The content of a template (styles and template layers) as bytes, without file header.</summary>
        internal static byte[] TemplateBytes(GeoTemplate template)
        {
            using (var ms = new MemoryStream())
            {
                using (var w = new BinaryWriter(ms, Encoding.UTF8, true))
                {
                    WriteTemplateBody(w, template);
                }
                return ms.ToArray();
            }
        }

        /// <summary>Replaces the content of dst by a deep copy of the content of src.</summary>
        internal static void CopyTemplate(GeoTemplate src, GeoTemplate dst)
        {
            byte[] data = TemplateBytes(src);
            dst.Textdarstellungen.Clear();
            dst.Symboldarstellungen.Clear();
            dst.Grenzdarstellungen.Clear();
            dst.Layers.Clear();
            using (var r = new BinaryReader(new MemoryStream(data), Encoding.UTF8))
            {
                ReadTemplateBody(r, dst);
            }
        }

        internal static void WriteTemplate(GeoTemplate template, string fileName)
        {
            using (var w = new BinaryWriter(File.Create(fileName), Encoding.UTF8))
            {
                w.Write(Magic);
                w.Write(Version);
                WriteTemplateBody(w, template);
            }
            template.FileName = fileName;
        }

        private static void WriteTemplateBody(BinaryWriter w, GeoTemplate t)
        {
            w.Write(t.Description ?? "");
            w.Write(t.ID.ToString());
            WriteColor(w, t.DefaultAreaColor);
            WriteColor(w, t.DefaultAreaColorDesel);
            WriteColor(w, t.Schattenfarbe);
            w.Write(t.Schattenbreite);
            w.Write(t.Textdarstellungen.Count);
            foreach (MTextdarstellung td in t.Textdarstellungen.Values)
            {
                WriteTextdarstellung(w, td);
            }
            w.Write(t.Symboldarstellungen.Count);
            foreach (MSymboldarstellung sd in t.Symboldarstellungen.Values)
            {
                WriteSymboldarstellung(w, sd);
            }
            w.Write(t.Grenzdarstellungen.Count);
            foreach (MGrenzdarstellung gd in t.Grenzdarstellungen.Values)
            {
                WriteGrenzdarstellung(w, gd);
            }
            w.Write(t.Layers.Count);
            foreach (var tl in t.Layers.Values)
            {
                w.Write(tl.Layer.ID);
                w.Write(tl.Areatexts.Count);
                foreach (var kv in tl.Areatexts)
                {
                    w.Write(kv.Key);
                    WriteLabel(w, kv.Value);
                }
                w.Write(tl.Areasymbols.Count);
                foreach (var kv in tl.Areasymbols)
                {
                    w.Write(kv.Key);
                    WriteLabel(w, kv.Value);
                }
                w.Write(tl.FreeObjects.Count);
                foreach (var fo in tl.FreeObjects)
                {
                    w.Write((int)fo.Kind);
                    w.Write(fo.ID);
                    w.Write(fo.IDText ?? "");
                    w.Write(fo.Name ?? "");
                    w.Write(fo.Mittelpunkt.X);
                    w.Write(fo.Mittelpunkt.Y);
                    w.Write(fo.TextdarstellungID);
                    w.Write(fo.SymboldarstellungID);
                    w.Write(fo.Bindung);
                }
                w.Write(tl.Grenztexte.Count);
                foreach (MGrenztext gt in tl.Grenztexte)
                {
                    w.Write(gt.m_wID);
                    w.Write(gt.m_strName ?? "");
                    w.Write(gt.m_wTextDarstIndex);
                    w.Write(gt.m_wSymbolDarstIndex);
                    int nl = gt.m_locations == null ? 0 : gt.m_locations.Length;
                    w.Write(nl);
                    for (int k = 0; k < nl; k++)
                    {
                        MGrenztextLocation loc = gt.m_locations[k] ?? new MGrenztextLocation();
                        w.Write(loc.m_fPoint.X);
                        w.Write(loc.m_fPoint.Y);
                        w.Write(loc.m_dwGrenzsegment);
                        w.Write(loc.m_wWinkel);
                        w.Write(loc.m_bAnschmiegen);
                    }
                }
            }
        }

        private static void ReadTemplateBody(BinaryReader r, GeoTemplate t)
        {
            t.Description = r.ReadString();
            t.ID = new Guid(r.ReadString());
            t.DefaultAreaColor = ReadColor(r);
            t.DefaultAreaColorDesel = ReadColor(r);
            t.Schattenfarbe = ReadColor(r);
            t.Schattenbreite = r.ReadSingle();
            int ntd = r.ReadInt32();
            for (int i = 0; i < ntd; i++)
            {
                MTextdarstellung td = ReadTextdarstellung(r);
                t.Textdarstellungen[td.ID] = td;
            }
            int nsd = r.ReadInt32();
            for (int i = 0; i < nsd; i++)
            {
                MSymboldarstellung sd = ReadSymboldarstellung(r);
                t.Symboldarstellungen[sd.ID] = sd;
            }
            int ngd = r.ReadInt32();
            for (int i = 0; i < ngd; i++)
            {
                MGrenzdarstellung gd = ReadGrenzdarstellung(r);
                t.Grenzdarstellungen[gd.ID] = gd;
            }
            int n = r.ReadInt32();
            for (int i = 0; i < n; i++)
            {
                ushort id = r.ReadUInt16();
                GeoLayer layer = t.Map == null ? null : t.Map.FindLayer(id);
                var tl = layer == null ? new GeoTemplateLayer(t, new GeoLayer { ID = id }) : t.GetLayer(layer);
                int nt = r.ReadInt32();
                for (int k = 0; k < nt; k++)
                {
                    uint key = r.ReadUInt32();
                    tl.Areatexts[key] = ReadLabel(r);
                }
                int ns = r.ReadInt32();
                for (int k = 0; k < ns; k++)
                {
                    uint key = r.ReadUInt32();
                    tl.Areasymbols[key] = ReadLabel(r);
                }
                int nf = r.ReadInt32();
                for (int k = 0; k < nf; k++)
                {
                    var fo = new GeoFreeObject();
                    fo.Kind = (FreeObjectKind)r.ReadInt32();
                    fo.ID = r.ReadInt64();
                    fo.IDText = r.ReadString();
                    fo.Name = r.ReadString();
                    fo.Mittelpunkt = new PointF(r.ReadSingle(), r.ReadSingle());
                    fo.TextdarstellungID = r.ReadUInt16();
                    fo.SymboldarstellungID = r.ReadUInt16();
                    fo.Bindung = r.ReadInt64();
                    tl.FreeObjects.Add(fo);
                }
                int ng = r.ReadInt32();
                for (int k = 0; k < ng; k++)
                {
                    MGrenztext gt = new MGrenztext();
                    gt.m_wID = r.ReadUInt16();
                    gt.m_strName = r.ReadString();
                    gt.m_wTextDarstIndex = r.ReadUInt16();
                    gt.m_wSymbolDarstIndex = r.ReadUInt16();
                    int nl = r.ReadInt32();
                    gt.m_locations = new MGrenztextLocation[nl];
                    for (int m = 0; m < nl; m++)
                    {
                        MGrenztextLocation loc = new MGrenztextLocation();
                        loc.m_fPoint = new PointF(r.ReadSingle(), r.ReadSingle());
                        loc.m_dwGrenzsegment = r.ReadUInt32();
                        loc.m_wWinkel = r.ReadUInt16();
                        loc.m_bAnschmiegen = r.ReadBoolean();
                        gt.m_locations[m] = loc;
                    }
                    tl.Grenztexte.Add(gt);
                }
            }
        }

        private static void WriteColor(BinaryWriter w, Color c)
        {
            w.Write(c.ToArgb());
        }

        private static Color ReadColor(BinaryReader r)
        {
            return Color.FromArgb(r.ReadInt32());
        }

        private static void WriteDarstellungHead(BinaryWriter w, IDarstellung d)
        {
            w.Write(d.ID);
            w.Write(d.Legendentext ?? "");
            w.Write(d.Comment ?? "");
            w.Write(d.VisibleFrom);
            w.Write(d.VisibleTo);
            w.Write(d.Invisible);
        }

        private static void ReadDarstellungHead(BinaryReader r, IDarstellung d)
        {
            d.ID = r.ReadUInt16();
            d.Legendentext = r.ReadString();
            d.Comment = r.ReadString();
            d.VisibleFrom = r.ReadSingle();
            d.VisibleTo = r.ReadSingle();
            d.Invisible = r.ReadBoolean();
        }

        private static void WriteTextdarstellung(BinaryWriter w, MTextdarstellung td)
        {
            WriteDarstellungHead(w, td);
            Font f = td.Schriftart ?? new Font("Arial", 10f, FontStyle.Regular, GraphicsUnit.World);
            w.Write(f.Name ?? "Arial");
            w.Write(f.Size);
            w.Write((int)f.Style);
            w.Write((int)f.Unit);
            WriteColor(w, td.Vg);
            WriteColor(w, td.Hg);
            WriteColor(w, td.VgLocked);
            WriteColor(w, td.HgLocked);
            w.Write(td.Transparent);
            w.Write(td.Border);
            w.Write(td.Shadow);
            w.Write(td.Halo);
            w.Write(td.BorderShadow);
        }

        private static MTextdarstellung ReadTextdarstellung(BinaryReader r)
        {
            MTextdarstellung td = new MTextdarstellung();
            ReadDarstellungHead(r, td);
            string name = r.ReadString();
            float size = r.ReadSingle();
            FontStyle style = (FontStyle)r.ReadInt32();
            GraphicsUnit unit = (GraphicsUnit)r.ReadInt32();
            td.Schriftart = new Font(name, size, style, unit);
            td.Vg = ReadColor(r);
            td.Hg = ReadColor(r);
            td.VgLocked = ReadColor(r);
            td.HgLocked = ReadColor(r);
            td.Transparent = r.ReadBoolean();
            td.Border = r.ReadBoolean();
            td.Shadow = r.ReadBoolean();
            td.Halo = r.ReadBoolean();
            td.BorderShadow = r.ReadBoolean();
            return td;
        }

        private static void WriteSymboldarstellung(BinaryWriter w, MSymboldarstellung sd)
        {
            WriteDarstellungHead(w, sd);
            w.Write(sd.SymbolNumber);
            w.Write(sd.Size);
            WriteColor(w, sd.Vg);
            WriteColor(w, sd.Hg);
            WriteColor(w, sd.VgLocked);
            WriteColor(w, sd.HgLocked);
            w.Write(sd.Shadow);
        }

        private static MSymboldarstellung ReadSymboldarstellung(BinaryReader r)
        {
            MSymboldarstellung sd = new MSymboldarstellung();
            ReadDarstellungHead(r, sd);
            sd.SymbolNumber = r.ReadUInt16();
            sd.Size = r.ReadSingle();
            sd.Vg = ReadColor(r);
            sd.Hg = ReadColor(r);
            sd.VgLocked = ReadColor(r);
            sd.HgLocked = ReadColor(r);
            sd.Shadow = r.ReadBoolean();
            return sd;
        }

        private static void WritePen(BinaryWriter w, Pen p)
        {
            w.Write(p != null);
            if (p != null)
            {
                WriteColor(w, p.Color);
                w.Write(p.Width);
                w.Write((int)p.DashStyle);
            }
        }

        private static Pen ReadPen(BinaryReader r)
        {
            if (!r.ReadBoolean())
            {
                return null;
            }
            Pen p = new Pen(ReadColor(r), r.ReadSingle());
            p.DashStyle = (BriveVik.Drawing.Drawing2D.DashStyle)r.ReadInt32();
            return p;
        }

        private static void WriteBrush(BinaryWriter w, Brush b)
        {
            SolidBrush sb = b as SolidBrush;
            w.Write(sb != null);
            if (sb != null)
            {
                WriteColor(w, sb.Color);
            }
        }

        private static Brush ReadBrush(BinaryReader r)
        {
            return r.ReadBoolean() ? new SolidBrush(ReadColor(r)) : null;
        }

        private static void WriteGrenzdarstellung(BinaryWriter w, MGrenzdarstellung gd)
        {
            WriteDarstellungHead(w, gd);
            WritePen(w, gd.LineStyle);
            WritePen(w, gd.LineStyleDesel);
            WriteBrush(w, gd.FillStyle);
            WriteBrush(w, gd.FillStyleDesel);
            w.Write(gd.Highway);
            w.Write((int)gd.StyleUnit);
        }

        private static MGrenzdarstellung ReadGrenzdarstellung(BinaryReader r)
        {
            MGrenzdarstellung gd = new MGrenzdarstellung();
            ReadDarstellungHead(r, gd);
            gd.LineStyle = ReadPen(r);
            gd.LineStyleDesel = ReadPen(r);
            gd.FillStyle = ReadBrush(r);
            gd.FillStyleDesel = ReadBrush(r);
            gd.Highway = r.ReadByte();
            gd.StyleUnit = (MStyleUnits)r.ReadInt32();
            return gd;
        }

        private static void WriteLabel(BinaryWriter w, GeoAreaLabel l)
        {
            w.Write(l.Text ?? "");
            w.Write(l.HasPosition);
            w.Write(l.Position.X);
            w.Write(l.Position.Y);
            w.Write(l.DarstellungID);
            w.Write(l.Ausrichtung);
            w.Write(l.Angle);
        }

        private static GeoAreaLabel ReadLabel(BinaryReader r)
        {
            var l = new GeoAreaLabel();
            l.Text = r.ReadString();
            l.HasPosition = r.ReadBoolean();
            l.Position = new PointF(r.ReadSingle(), r.ReadSingle());
            l.DarstellungID = r.ReadUInt16();
            l.Ausrichtung = r.ReadInt32();
            l.Angle = r.ReadSingle();
            return l;
        }

        private static void WritePoints(BinaryWriter w, PointF[] pts)
        {
            w.Write(pts.Length);
            foreach (var p in pts)
            {
                w.Write(p.X);
                w.Write(p.Y);
            }
        }

        private static PointF[] ReadPoints(BinaryReader r)
        {
            int n = r.ReadInt32();
            var pts = new PointF[n];
            for (int i = 0; i < n; i++)
            {
                pts[i] = new PointF(r.ReadSingle(), r.ReadSingle());
            }
            return pts;
        }
    }
}

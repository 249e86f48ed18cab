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
        private const int Version = 1;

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
                map.FileID = r.ReadInt32();
                map.Masstab = r.ReadSingle();
                map.TopoMelrania = r.ReadBoolean();
                map.ConversionRights = r.ReadInt32();
                map.KoorSystem = r.ReadUInt32();
                map.FeinsteEbene = r.ReadUInt16();
                map.Hierarchie = r.ReadUInt32();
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
                w.Write(map.FileID);
                w.Write(map.Masstab);
                w.Write(map.TopoMelrania);
                w.Write(map.ConversionRights);
                w.Write(map.KoorSystem);
                w.Write(map.FeinsteEbene);
                w.Write(map.Hierarchie);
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
            }
        }

        private static void ReadTemplateBody(BinaryReader r, GeoTemplate t)
        {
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
            }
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

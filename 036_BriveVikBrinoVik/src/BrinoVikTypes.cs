using System;
using System.ComponentModel;

namespace BriveVik.BrinoVik
{
    /// <summary>Modes for opening a MELRANIA file (flags, combined with |).</summary>
    [Flags]
    public enum OpenFlags : uint
    {
        Normal = 0x0,
        Read = 0x1,
        Write = 0x2,
        Update = Read | Write,
        Edit = 0x4,
        Info = 0x8,
        Tmplt = 0x10,
        Projektionsinformationen = 0x20,
        OpenSlow = 0x40,
        AddSearchPath = 0x80,
        SY_R_DATEN = 0x100,
        SY_NO_MAXSCALE = 0x200,
        OF_READONLY = Read,
        Unknown131088 = 131088,
        All = 0xFFFF
    }

    /// <summary>Layer types of the engine (bits: areas, topology, free objects).</summary>
    public enum Ebenentyp : ushort
    {
        MAP_EBENENTYP_FLAECHEN = 1,
        MAP_EBENENTYP_TOPO_GRENZEN = 2,
        MAP_EBENENTYP_DEKORATIONEN = 4,
        Area = MAP_EBENENTYP_FLAECHEN,
        Topo = MAP_EBENENTYP_TOPO_GRENZEN,
        Text = MAP_EBENENTYP_DEKORATIONEN,
        Gebietsebene = MAP_EBENENTYP_FLAECHEN,
        Gebietsgrenzenebene = MAP_EBENENTYP_TOPO_GRENZEN,
        Freiobjektebene = MAP_EBENENTYP_DEKORATIONEN,
        /// <summary>Topology layer whose borders enclose free areas (stored as topology).</summary>
        Flächenebene = 8
    }

    /// <summary>What is stored per area when it is inserted; also the polygon error flags.</summary>
    [Flags]
    public enum EbeneInsertBlocks : uint
    {
        NoErrors = 0x0,
        GebFl = 0x1,
        Grz = 0x2,
        Text = 0x4,
        GebGrzFl = GebFl | Grz,
        GebTextGrz = Grz | Text,
        PolyDisclockwise = 0x100,
        CoordsInconsistent = 0x200,
        PointsAdded = 0x400,
        OnlyOuterPolygonPoints = 0x800,
        Inconsistent = 0x1000
    }

    /// <summary>Rights to convert a map into other formats.</summary>
    public enum ConversionRights
    {
        ForbidConversion = 0,
        AllowConversion = 1,
        AllowAggregateConversion = 2,
        EditableNichts = ForbidConversion,
        EditableBausteine = AllowConversion,
        EditableDistrikte = AllowAggregateConversion
    }

    /// <summary>How texts bound to borders are drawn.</summary>
    public enum BoundTextDrawModes
    {
        Horizontal = 0,
        Flip90 = 1
    }

    /// <summary>Font quality of the engine's text output (LOGFONT lfQuality).</summary>
    public enum FontQualityEnum : byte
    {
        Default = 0,
        Draft = 1,
        Proof = 2,
        NonAntialiased = 3,
        Antialiased = 4,
        ClearType = 5
    }

    /// <summary>Units of style sizes.</summary>
    public enum MStyleUnits
    {
        fatType_mm = 0,
        fatType_m = 1,
        fatType_geo = 2,
        fatType_min = 3,
        Millimeter = fatType_mm,
        Map = fatType_geo,
        Pixel = 4
    }

    /// <summary>Which pretest (visibility test before drawing) a style accepts.</summary>
    [Flags]
    public enum PretestFlags
    {
        IgnorePretest = 0x0,
        layer = 0x1,
        arealocations = 0x2,
        Grenzen = 0x4
    }

    /// <summary>Licence type of a map.</summary>
    public enum LicenseType
    {
        Regular = 0,
        Trial = 1,
        Limitiert = 2,
        Custom = 3,
        VALIDATED_LIC = 4
    }

    /// <summary>Drawing technique of the engine, as the wrapper offers it.</summary>
    public enum WindowsDrawingTechnologies
    {
        Native = 0,
        GdiPlus = 1,
        Gdi = 2,
        Direct2D = 3
    }

    /// <summary>Asks for the folder of a base geography that was not found.</summary>
    public delegate string GetGeoPathDelegate(string sGeo);

    /// <summary>Result of a hit test: the element hit and its bounding box (the hit tests return null if nothing was hit).</summary>
    public class MHitResult
    {
        /// <summary>Index of the element hit (area index, or index of the free object).</summary>
        public uint elementId;
        /// <summary>Index of the border text point, if a border text was hit.</summary>
        public ushort pointIndex;
        /// <summary>Key of the free object hit.</summary>
        public MAreaID elementAid;
        /// <summary>Bounding box of the element in geo coordinates.</summary>
        public BriveVik.Drawing.RectangleF boundingBox;
    }

    /// <summary>A style (Darstellung) of a template: text, symbol or border style.</summary>
    public interface IDarstellung : ICloneable
    {
        ushort ID { get; set; }
        string Legendentext { get; set; }
        string Comment { get; set; }
        float VisibleFrom { get; set; }
        float VisibleTo { get; set; }
        bool Invisible { get; set; }
    }
}

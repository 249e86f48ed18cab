// Stand-in for the native half of BriveVik.OGRWrapper (058, a C++/CLI assembly whose native part is not in
// the source): the native types the managed wrapper points at. The GDAL/OGR objects are opaque: a pointer
// to one of them is the GDAL C API handle (GDALDatasetH, OGRLayerH, OGRFeatureH, OGRGeometryH, OGRStyleMgrH)
// that Debian's libgdal hands out (see OgrNative.Gdal.cs). The native state blocks of the wrapper hold the
// handles in their first fields, as the managed code reads them (*(GDALDataset**)state).
// The Windows drawing types (CDC, ID2D1*) are only declared: nothing here creates them.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#pragma warning disable 169, 649

#region GDAL/OGR-Objekte (opak, Zeiger = Handle der GDAL-C-API)
[NativeCppClass] [StructLayout(LayoutKind.Sequential, Size = 8)] public struct GDALDataset { private long padding; }
[NativeCppClass] [StructLayout(LayoutKind.Sequential, Size = 8)] public struct OGRFeature { private long padding; }
[NativeCppClass] [StructLayout(LayoutKind.Sequential, Size = 8)] public struct OGRGeometry { private long padding; }
[NativeCppClass] [StructLayout(LayoutKind.Sequential, Size = 8)] public struct OGRGeometryCollection { private long padding; }
[NativeCppClass] [StructLayout(LayoutKind.Sequential, Size = 8)] public struct OGRPolygon { private long padding; }
[NativeCppClass] [StructLayout(LayoutKind.Sequential, Size = 8)] public struct OGRLineString { private long padding; }
[NativeCppClass] [StructLayout(LayoutKind.Sequential, Size = 8)] public struct OGRLinearRing { private long padding; }
[NativeCppClass] [StructLayout(LayoutKind.Sequential, Size = 8)] public struct OGRPoint { private long padding; }
[NativeCppClass] [StructLayout(LayoutKind.Sequential, Size = 8)] public struct OGRMultiPoint { private long padding; }
[NativeCppClass] [StructLayout(LayoutKind.Sequential, Size = 8)] public struct OGRMultiLineString { private long padding; }
[NativeCppClass] [StructLayout(LayoutKind.Sequential, Size = 8)] public struct OGRMultiPolygon { private long padding; }
[NativeCppClass] [StructLayout(LayoutKind.Sequential, Size = 8)] public struct OGRStyleMgr { private long padding; }

/// <summary>OGR layer (OGRLayerH). Release gibt die Ebene frei: GDAL-Ebenen gehören ihrem Dataset, also nichts zu tun.</summary>
[NativeCppClass] [StructLayout(LayoutKind.Sequential, Size = 8)]
public struct OGRLayer
{
    private long padding;

    public static unsafe void Release(OGRLayer* pLayer)
    {
    }
}

/// <summary>Feldtypen der OGR-C-API (OGRFieldType in ogr_core.h).</summary>
public enum OGRFieldType
{
    Integer = 0,
    IntegerList = 1,
    Real = 2,
    RealList = 3,
    String = 4,
    StringList = 5,
    WideString = 6,
    WideStringList = 7,
    Binary = 8,
    Date = 9,
    Time = 10,
    DateTime = 11,
    Integer64 = 12,
    Integer64List = 13
}

/// <summary>Zeichentechnik der nativen Geometrieausgabe (g_GeoDrawingImplTex).</summary>
public enum ogrGeoDrawingImplTex
{
    ogrGeoDrawingImplTex0 = 0,
    ogrGeoDrawingImplTex1 = 1,
    ogrGeoDrawingImplTex2 = 2,
    ogrGeoDrawingImplTex3 = 3
}
#endregion

#region Native Zustände des Wrappers
/// <summary>Feature-Handle eines Geometrie-Wrappers: das Feature, dem die Geometrie gehört.</summary>
[NativeCppClass] [StructLayout(LayoutKind.Sequential)]
public unsafe struct NativeFeatureHandle
{
    public OGRFeature* m_pObj;
}

/// <summary>Zustand eines Dataset: erstes Feld ist der GDAL-Datensatz.</summary>
[NativeCppClass] [StructLayout(LayoutKind.Sequential)]
public unsafe struct CDatasetNativeState
{
    public GDALDataset* pDataset;
}

/// <summary>Zustand einer Ebene: die OGR-Ebene, ihr Dataset-Handle und das Feature der letzten Abfrage.</summary>
[NativeCppClass] [StructLayout(LayoutKind.Sequential)]
public unsafe struct CLayerNativeState
{
    public OGRLayer* pLayer;
    public GDALDataset* pDataset;
}

/// <summary>Zustand eines OGRDataSourceCreator/OGRLayerCreator: der neue Datensatz und die angelegte Ebene.</summary>
[NativeCppClass] [StructLayout(LayoutKind.Sequential)]
public unsafe struct COGRDataSourceCreatorNativeState
{
    public GDALDataset* pDataset;
    public OGRLayer* pLayer;
}

/// <summary>Zustand eines FeatureInfos: das (geklonte) OGR-Feature.</summary>
[NativeCppClass] [StructLayout(LayoutKind.Sequential)]
public unsafe struct FeatureInfosNativeState
{
    public OGRFeature* pFeature;
}

/// <summary>Sammelblock für Polygon-Umwandlungen: hält (als GCHandle) die Ringe, die FillGetPolygonArgs sammelt.</summary>
[NativeCppClass] [StructLayout(LayoutKind.Sequential)]
public struct _GetPolygonArgs
{
    public IntPtr hRings;
}
#endregion

#region Windows-Zeichentypen (nur deklariert)
[NativeCppClass] [StructLayout(LayoutKind.Sequential, Size = 16)] public struct CDC { private long padding; }
[NativeCppClass] [StructLayout(LayoutKind.Sequential, Size = 8)] public struct ID2D1Brush { private long padding; }
[NativeCppClass] [StructLayout(LayoutKind.Sequential, Size = 8)] public struct ID2D1StrokeStyle { private long padding; }

/// <summary>GDI-Ausgabe mit Gleitkommakoordinaten (nur unter Windows).</summary>
public class GDIFloatCoordinatesSupport
{
}
#endregion

namespace LtNativeGraphics
{
    [NativeCppClass] [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct INativeGeometry { private long padding; }
}

namespace BriveVik.OGRWrapper.OGR
{
    /// <summary>Alte OGR-Datenquelle (OGRDataSource*), heute ein GDAL-Datensatz. Release schließt ihn.</summary>
    [NativeCppClass] [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct OGRDataSource
    {
        private long padding;

        public static unsafe void Release(OGRDataSource* pDs)
        {
            if (pDs != null)
                BriveVik.OGRWrapper.NativeMethods.GDALClose((IntPtr)pDs);
        }
    }
}

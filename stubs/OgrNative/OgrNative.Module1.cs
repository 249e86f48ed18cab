// Stand-in for the native half of BriveVik.OGRWrapper (058): the Module1 entries (C++ globals and functions
// of the wrapper) that its managed classes call, handed on to Debian's GDAL through NativeMethods.
// The CRT start-up members of Module1 stand in 059's Module1.Runtime.cs and are not repeated here.
using System;
using System.Collections.Generic;
using BriveVik.Drawing;
using BriveVik.OGRWrapper;

internal unsafe partial class Module1
{
    #region Globale Einstellungen des Wrappers
    /// <summary>Ausnahme bei Quadtree mit falscher Statistik (Configuration.ThrowExceptionForInvalidQix).</summary>
    internal static bool g_bThrowExceptionForInvalidQix;

    /// <summary>Alle Zahlenfelder als double lesen (Configuration.ConvertAllNumericTypesToDouble).</summary>
    internal static bool g_bConvertAllNumericTypesToDouble;

    /// <summary>Koordinatensysteme aus .prj gegen die Tabellen prüfen (Configuration.CheckProjectionSettings).</summary>
    internal static bool ko = true;

    /// <summary>Zeichentechnik der Geometrieausgabe.</summary>
    internal static ogrGeoDrawingImplTex g_GeoDrawingImplTex = ogrGeoDrawingImplTex.ogrGeoDrawingImplTex0;
    #endregion

    #region Start (statische Konstruktoren von Dataset und GeoTiff)
    /// <summary>Treiber registrieren.</summary>
    internal static void amv()
    {
        NativeMethods.OGRRegisterAll();
    }

    /// <summary>Fehlerzustand des Threads zurücksetzen.</summary>
    internal static void bei()
    {
        NativeMethods.CPLErrorReset();
    }

    /// <summary>Suchpfad der GDAL-Daten setzen, wenn einer vorgegeben ist.</summary>
    internal static void amw()
    {
        string path = SearchPaths.ResourcePath;
        if (!string.IsNullOrEmpty(path))
            NativeMethods.CPLSetConfigOption(NativeMethods.Utf8("GDAL_DATA"), NativeMethods.Utf8(path));
    }

    /// <summary>Voreinstellungen der Ebenen.</summary>
    internal static void amx()
    {
        NativeMethods.initLayerDefaults();
    }

    /// <summary>Vor und nach dem Öffnen einer Ebene: Fehlerzustand des Datensatzes zurücksetzen.</summary>
    internal static void bem(GDALDataset* pDataset)
    {
        NativeMethods.CPLErrorReset();
    }
    #endregion

    #region Geometrie
    /// <summary>Anzahl der Teilgeometrien (OGRGeometryCollection::getNumGeometries).</summary>
    internal static int bfv(OGRGeometryCollection* p)
    {
        return p == null ? 0 : NativeMethods.OGR_G_GetGeometryCount((IntPtr)p);
    }

    /// <summary>Teilgeometrie i (OGRGeometryCollection::getGeometryRef).</summary>
    internal static OGRGeometry* bfu(OGRGeometryCollection* p, int i)
    {
        return (OGRGeometry*)NativeMethods.OGR_G_GetGeometryRef((IntPtr)p, i);
    }

    /// <summary>Hängt die Punkte einer Linie als Ring an die gesammelten Polygone an.</summary>
    internal static void anm(_GetPolygonArgs* pArgs, OGRLineString* pLine, bool bAsRing)
    {
        var rings = (List<PointF[]>)System.Runtime.InteropServices.GCHandle.FromIntPtr(pArgs->hRings).Target;
        IntPtr h = (IntPtr)pLine;
        int n = NativeMethods.OGR_G_GetPointCount(h);
        var pts = new PointF[n];
        for (int i = 0; i < n; i++)
            pts[i] = new PointF((float)NativeMethods.OGR_G_GetX(h, i), (float)NativeMethods.OGR_G_GetY(h, i));
        rings.Add(pts);
    }
    #endregion

    #region GDAL
    internal static void GDALClose(void* pDataset)
    {
        NativeMethods.GDALClose((IntPtr)pDataset);
    }

    internal static int GDALGetRasterXSize(GDALDataset* pDataset)
    {
        return NativeMethods.GDALGetRasterXSize((IntPtr)pDataset);
    }

    internal static int GDALGetRasterYSize(GDALDataset* pDataset)
    {
        return NativeMethods.GDALGetRasterYSize((IntPtr)pDataset);
    }

    internal static string GetLastErrorText()
    {
        return NativeMethods.PtrToUtf8(NativeMethods.CPLGetLastErrorMsg());
    }

    internal static void CPLCleanupTLS()
    {
        NativeMethods.CPLCleanupTLS();
    }
    #endregion
}

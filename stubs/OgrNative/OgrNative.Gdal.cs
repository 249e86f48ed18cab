// Stand-in for the native half of BriveVik.OGRWrapper (058): the calls the wrapper makes into its C++ part,
// handed on to Debian's GDAL (libgdal, C API). DllImport name "gdal" is mapped by a Mono dllmap
// (<dllmap dll="gdal" target="libgdal.so.32"/>). The helpers around it (string conversion, native state
// blocks) do what the C++ part did with the CRT.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace BriveVik.OGRWrapper
{
    internal static unsafe partial class NativeMethods
    {
        /// <summary>
        /// Declares entry points into GDAL's C API for datasets, drivers, rasters, layers,
        /// features, fields, styles, geometries, spatial references and CPL error and config calls,
        /// and wraps them with helpers the wrapper calls by its own names. Strings go in as
        /// null-terminated UTF-8 byte arrays, and strings that GDAL allocates are read and then
        /// released with VSIFree. OGRRegisterAll registers the drivers at most once behind a
        /// double-checked lock. New hands out zero-filled unmanaged blocks from AllocHGlobal. The
        /// Destroy methods tear down native state structs: dataset and creator states close their
        /// dataset with GDALClose and null the pointer, while layer states only drop their
        /// pointers, since GDAL closes a layer with its dataset.
        /// </summary>
        private const string Gdal = "gdal";

        #region GDAL allgemein
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern void GDALAllRegister();
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl, EntryPoint = "OGRRegisterAll")] private static extern void OGRRegisterAllNative();
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr GDALOpenEx(byte[] pszFilename, uint nOpenFlags, IntPtr papszAllowedDrivers, IntPtr papszOpenOptions, IntPtr papszSiblingFiles);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern void GDALClose(IntPtr hDS);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern int GDALDatasetGetLayerCount(IntPtr hDS);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr GDALDatasetGetLayer(IntPtr hDS, int i);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr GDALDatasetGetLayerByName(IntPtr hDS, byte[] name);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr GDALDatasetExecuteSQL(IntPtr hDS, byte[] sql, IntPtr hSpatialFilter, byte[] dialect);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern void GDALDatasetReleaseResultSet(IntPtr hDS, IntPtr hLayer);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr GDALDatasetCreateLayer(IntPtr hDS, byte[] name, IntPtr hSRS, int eType, IntPtr papszOptions);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr GDALGetDatasetDriver(IntPtr hDS);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr GDALGetDriverShortName(IntPtr hDriver);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern int GDALGetDriverCount();
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr GDALGetDriver(int i);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr GDALGetDriverByName(byte[] name);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr GDALCreate(IntPtr hDriver, byte[] filename, int nXSize, int nYSize, int nBands, int eType, IntPtr papszOptions);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr GDALGetMetadataItem(IntPtr hObject, byte[] name, byte[] domain);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern int GDALSetMetadataItem(IntPtr hObject, byte[] name, byte[] value, byte[] domain);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern int GDALGetRasterXSize(IntPtr hDS);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern int GDALGetRasterYSize(IntPtr hDS);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern int GDALGetRasterCount(IntPtr hDS);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr GDALGetRasterBand(IntPtr hDS, int n);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern int GDALRasterIO(IntPtr hBand, int eRWFlag, int nXOff, int nYOff, int nXSize, int nYSize, IntPtr pData, int nBufXSize, int nBufYSize, int eBufType, int nPixelSpace, int nLineSpace);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern int GDALGetGeoTransform(IntPtr hDS, double[] padfTransform);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern int GDALSetGeoTransform(IntPtr hDS, double[] padfTransform);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr GDALGetProjectionRef(IntPtr hDS);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr GDALGetDescription(IntPtr hObject);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern int GDALGetAccess(IntPtr hDS);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr GDALVersionInfo(byte[] request);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr GDALCreateColorTable(int ePaletteInterpretation);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern void GDALDestroyColorTable(IntPtr hTable);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern int GDALSetRasterColorTable(IntPtr hBand, IntPtr hTable);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern int GDALComputeMedianCutPCT(IntPtr hRed, IntPtr hGreen, IntPtr hBlue, IntPtr pfnIncludePixel, int nColors, IntPtr hColorTable, IntPtr pfnProgress, IntPtr pProgressArg);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern int GDALDitherRGB2PCT(IntPtr hRed, IntPtr hGreen, IntPtr hBlue, IntPtr hTarget, IntPtr hColorTable, IntPtr pfnProgress, IntPtr pProgressArg);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr CPLGetConfigOption(byte[] key, byte[] defaultValue);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern void CPLSetConfigOption(byte[] key, byte[] value);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern int CPLGetLastErrorNo();
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr CPLGetLastErrorMsg();
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern void CPLErrorReset();
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern void CPLCleanupTLS();
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern void VSIFree(IntPtr p);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr CSLSetNameValue(IntPtr papszList, byte[] name, byte[] value);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr CSLAddString(IntPtr papszList, byte[] value);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern void CSLDestroy(IntPtr papszList);
        #endregion

        #region OGR-Ebene, Feature, Felder
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr OGR_L_GetName(IntPtr hLayer);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern int OGR_L_GetGeomType(IntPtr hLayer);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern long OGR_L_GetFeatureCount(IntPtr hLayer, int bForce);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern int OGR_L_GetExtent(IntPtr hLayer, double[] psExtent, int bForce);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern void OGR_L_ResetReading(IntPtr hLayer);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr OGR_L_GetNextFeature(IntPtr hLayer);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr OGR_L_GetFeature(IntPtr hLayer, long fid);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern void OGR_L_SetSpatialFilterRect(IntPtr hLayer, double minX, double minY, double maxX, double maxY);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern void OGR_L_SetSpatialFilter(IntPtr hLayer, IntPtr hGeom);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern int OGR_L_SetAttributeFilter(IntPtr hLayer, byte[] query);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr OGR_L_GetLayerDefn(IntPtr hLayer);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr OGR_L_GetSpatialRef(IntPtr hLayer);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern int OGR_L_TestCapability(IntPtr hLayer, byte[] cap);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern int OGR_L_CreateField(IntPtr hLayer, IntPtr hField, int bApproxOK);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern int OGR_L_CreateFeature(IntPtr hLayer, IntPtr hFeature);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern int OGR_L_SyncToDisk(IntPtr hLayer);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern int OGR_FD_GetFieldCount(IntPtr hDefn);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr OGR_FD_GetFieldDefn(IntPtr hDefn, int i);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr OGR_Fld_GetNameRef(IntPtr hField);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern int OGR_Fld_GetType(IntPtr hField);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr OGR_Fld_Create(byte[] name, int eType);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern void OGR_Fld_SetWidth(IntPtr hField, int width);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern void OGR_Fld_Destroy(IntPtr hField);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern long OGR_F_GetFID(IntPtr hFeature);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr OGR_F_GetGeometryRef(IntPtr hFeature);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern int OGR_F_SetGeometry(IntPtr hFeature, IntPtr hGeom);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr OGR_F_Create(IntPtr hDefn);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr OGR_F_Clone(IntPtr hFeature);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern void OGR_F_Destroy(IntPtr hFeature);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern int OGR_F_GetFieldCount(IntPtr hFeature);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr OGR_F_GetFieldDefnRef(IntPtr hFeature, int i);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern int OGR_F_IsFieldSetAndNotNull(IntPtr hFeature, int i);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl, EntryPoint = "OGR_F_GetFieldAsInteger")] private static extern int OGR_F_GetFieldAsIntegerH(IntPtr hFeature, int i);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl, EntryPoint = "OGR_F_GetFieldAsInteger64")] private static extern long OGR_F_GetFieldAsInteger64H(IntPtr hFeature, int i);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl, EntryPoint = "OGR_F_GetFieldAsDouble")] private static extern double OGR_F_GetFieldAsDoubleH(IntPtr hFeature, int i);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl, EntryPoint = "OGR_F_GetFieldAsString")] private static extern IntPtr OGR_F_GetFieldAsStringH(IntPtr hFeature, int i);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] private static extern int OGR_F_GetFieldAsDateTime(IntPtr hFeature, int i, out int year, out int month, out int day, out int hour, out int minute, out int second, out int tz);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern void OGR_F_SetFieldInteger(IntPtr hFeature, int i, int value);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern void OGR_F_SetFieldInteger64(IntPtr hFeature, int i, long value);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern void OGR_F_SetFieldDouble(IntPtr hFeature, int i, double value);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern void OGR_F_SetFieldString(IntPtr hFeature, int i, byte[] value);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern void OGR_F_SetFieldDateTime(IntPtr hFeature, int i, int year, int month, int day, int hour, int minute, int second, int tz);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr OGR_F_GetStyleString(IntPtr hFeature);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern void OGR_F_SetStyleString(IntPtr hFeature, byte[] style);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern int OGR_SM_GetPartCount(IntPtr hSM, byte[] styleString);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr OGR_SM_GetPart(IntPtr hSM, int nPartId, byte[] styleString);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr OGR_ST_GetStyleString(IntPtr hST);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern void OGR_ST_Destroy(IntPtr hST);
        #endregion

        #region OGR-Geometrie, Koordinatensysteme
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern int OGR_G_GetGeometryType(IntPtr hGeom);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern int OGR_G_GetGeometryCount(IntPtr hGeom);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr OGR_G_GetGeometryRef(IntPtr hGeom, int i);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern int OGR_G_GetPointCount(IntPtr hGeom);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern double OGR_G_GetX(IntPtr hGeom, int i);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern double OGR_G_GetY(IntPtr hGeom, int i);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern void OGR_G_SetPoint_2D(IntPtr hGeom, int i, double x, double y);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern void OGR_G_AddPoint_2D(IntPtr hGeom, double x, double y);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern void OGR_G_GetEnvelope(IntPtr hGeom, double[] psEnvelope);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern int OGR_G_Centroid(IntPtr hGeom, IntPtr hCentroidPoint);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr OGR_G_CreateGeometry(int eType);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern void OGR_G_DestroyGeometry(IntPtr hGeom);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern int OGR_G_AddGeometryDirectly(IntPtr hGeom, IntPtr hNewSubGeom);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern int OGR_G_CreateFromWkt(ref IntPtr ppszText, IntPtr hSRS, out IntPtr phGeom);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern int OGR_G_ExportToWkt(IntPtr hGeom, out IntPtr ppszText);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr OSRNewSpatialReference(byte[] wkt);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern int OSRSetFromUserInput(IntPtr hSRS, byte[] def);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern int OSRExportToWkt(IntPtr hSRS, out IntPtr ppszResult);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern int OSRExportToProj4(IntPtr hSRS, out IntPtr ppszResult);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern void OSRRelease(IntPtr hSRS);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern void OSRSetPROJSearchPaths(IntPtr papszPaths);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern void OSRSetAxisMappingStrategy(IntPtr hSRS, int strategy);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern int OSRIsSame(IntPtr hSRS1, IntPtr hSRS2);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr OSRClone(IntPtr hSRS);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr OCTNewCoordinateTransformation(IntPtr hSourceSRS, IntPtr hTargetSRS);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern void OCTDestroyCoordinateTransformation(IntPtr hCT);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern int OCTTransform(IntPtr hCT, int nCount, double[] x, double[] y, double[] z);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern int OGR_G_Transform(IntPtr hGeom, IntPtr hCT);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr OGR_G_Clone(IntPtr hGeom);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern int OGR_G_Contains(IntPtr hGeom, IntPtr hOther);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern double OGR_G_Distance(IntPtr hGeom, IntPtr hOther);
        [DllImport(Gdal, CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr OGR_G_PointOnSurface(IntPtr hGeom);
        #endregion

        /// <summary>
        /// Koordinatensystem aus WKT, PROJ-Zeichenkette oder EPSG-Code, mit x/y-Achsenfolge (oder null).
        /// </summary>
        internal static IntPtr CreateSpatialReference(string definition)
        {
            if (string.IsNullOrEmpty(definition))
                return IntPtr.Zero;
            IntPtr hSRS = OSRNewSpatialReference(null);
            if (OSRSetFromUserInput(hSRS, Utf8(definition)) != 0)
            {
                OSRRelease(hSRS);
                return IntPtr.Zero;
            }
            OSRSetAxisMappingStrategy(hSRS, 0);
            return hSRS;
        }

        internal static string ExportToProj4(IntPtr hSRS)
        {
            if (hSRS == IntPtr.Zero)
                return null;
            IntPtr p;
            if (OSRExportToProj4(hSRS, out p) != 0)
            {
                if (p != IntPtr.Zero) VSIFree(p);
                return null;
            }
            return TakeUtf8(p);
        }

        #region Zeichenketten
        /// <summary>Nullterminierte UTF-8-Bytes für die C-API; null bleibt null.</summary>
        internal static byte[] Utf8(string s)
        {
            if (s == null)
                return null;
            byte[] b = Encoding.UTF8.GetBytes(s);
            Array.Resize(ref b, b.Length + 1);
            return b;
        }

        internal static string PtrToUtf8(IntPtr p)
        {
            return p == IntPtr.Zero ? null : CSTRUTF82DN((sbyte*)p);
        }

        /// <summary>Liest eine GDAL-eigene Zeichenkette und gibt sie mit VSIFree frei.</summary>
        internal static string TakeUtf8(IntPtr p)
        {
            string s = PtrToUtf8(p);
            if (p != IntPtr.Zero)
                VSIFree(p);
            return s;
        }

        internal static int StrLen(sbyte* s)
        {
            int n = 0;
            while (s[n] != 0) n++;
            return n;
        }

        /// <summary>Native UTF-8-Zeichenkette nach .NET.</summary>
        internal static string CSTRUTF82DN(sbyte* s)
        {
            if (s == null)
                return null;
            return Encoding.UTF8.GetString((byte*)s, StrLen(s));
        }

        /// <summary>Native Zeichenkette in der angegebenen Kodierung nach .NET.</summary>
        internal static string CSTR2DN(sbyte* s, Encoding encoding)
        {
            if (s == null)
                return null;
            return (encoding ?? Encoding.Default).GetString((byte*)s, StrLen(s));
        }

        /// <summary>Liste von Zeichenketten als CSL-Liste (mit CSLDestroy freizugeben).</summary>
        internal static IntPtr ToCsl(IEnumerable<string> values)
        {
            IntPtr list = IntPtr.Zero;
            if (values != null)
                foreach (string v in values)
                    if (v != null)
                        list = CSLAddString(list, Utf8(v));
            return list;
        }
        #endregion

        #region Feldzugriff (Namen wie im Wrapper)
        internal static int OGR_F_GetFieldAsInteger(OGRFeature* f, int i) => OGR_F_GetFieldAsIntegerH((IntPtr)f, i);
        internal static long OGR_F_GetFieldAsInteger64(OGRFeature* f, int i) => OGR_F_GetFieldAsInteger64H((IntPtr)f, i);
        internal static double OGR_F_GetFieldAsDouble(OGRFeature* f, int i) => OGR_F_GetFieldAsDoubleH((IntPtr)f, i);
        internal static sbyte* OGR_F_GetFieldAsString(OGRFeature* f, int i) => (sbyte*)OGR_F_GetFieldAsStringH((IntPtr)f, i);

        /// <summary>Datumsfeld als DateTime; ein leeres oder ungültiges Datum gibt DBNull.</summary>
        internal static object OGR_F_GetFieldAsDateTimeWA(OGRFeature* f, uint column)
        {
            if (OGR_F_IsFieldSetAndNotNull((IntPtr)f, (int)column) == 0)
                return DBNull.Value;
            int y, mo, d, h, mi, s, tz;
            if (OGR_F_GetFieldAsDateTime((IntPtr)f, (int)column, out y, out mo, out d, out h, out mi, out s, out tz) == 0)
                return DBNull.Value;
            try
            {
                return new DateTime(y, mo, d, h, mi, s);
            }
            catch (ArgumentOutOfRangeException)
            {
                return DBNull.Value;
            }
        }
        #endregion

        #region Start, Treiber
        private static volatile bool s_registered;
        private static readonly object s_registerLock = new object();

        internal static void initPrompt()
        {
        }

        /// <summary>Registriert die Treiber einmal; die Browser der Formate rufen das parallel auf, GDALAllRegister verträgt das nicht.</summary>
        internal static void OGRRegisterAll()
        {
            if (s_registered)
                return;
            lock (s_registerLock)
            {
                if (s_registered)
                    return;
                GDALAllRegister();
                s_registered = true;
            }
        }

        internal static void initDelayLoadDlls()
        {
        }

        /// <summary>Voreinstellungen der Ebenen: Shapefiles lesen ihre .cpg, Koordinatensysteme wie bisher als x/y.</summary>
        internal static void initLayerDefaults()
        {
            CPLSetConfigOption(Utf8("OGR_CT_FORCE_TRADITIONAL_GIS_ORDER"), Utf8("YES"));
        }

        /// <summary>Unter GDAL sind die Treiber fest eingebunden; fehlt die Ebene, ist das Öffnen gescheitert.</summary>
        internal static void throwIfMissingDelayLoadDlls(OGRLayer* pLayer)
        {
            if (pLayer == null)
                throw new OGRException("Die Ebene konnte nicht geöffnet werden: " + PtrToUtf8(CPLGetLastErrorMsg()));
        }
        #endregion

        #region Speicher und native Zustände
        internal static void* New(ulong size)
        {
            void* p = (void*)Marshal.AllocHGlobal((IntPtr)(long)size);
            for (ulong i = 0; i < size; i++) ((byte*)p)[i] = 0;
            return p;
        }

        internal static void Delete(void* p, ulong size)
        {
            if (p != null)
                Marshal.FreeHGlobal((IntPtr)p);
        }

        internal static void DeleteArray(sbyte* p)
        {
            if (p != null)
                Marshal.FreeHGlobal((IntPtr)p);
        }

        internal static void CopyConstruct(std.NativeBlock32* target, std.NativeBlock32* source)
        {
            if (source != null)
                *target = *source;
            else
                *target = default(std.NativeBlock32);
        }

        /// <summary>Schließt den GDAL-Datensatz des Zustands.</summary>
        internal static void DestroyDatasetNativeState(CDatasetNativeState* p)
        {
            if (p->pDataset != null)
            {
                GDALClose((IntPtr)p->pDataset);
                p->pDataset = null;
            }
        }

        /// <summary>Die Ebene gehört ihrem Dataset: nur die Zeiger werden gelöst.</summary>
        internal static void DestroyLayerNativeState(CLayerNativeState* p)
        {
            p->pLayer = null;
            p->pDataset = null;
        }

        /// <summary>Schließt den neu angelegten Datensatz; dabei schreibt GDAL die Dateien fertig.</summary>
        internal static void DestroyDataSourceCreatorNativeState(COGRDataSourceCreatorNativeState* p)
        {
            p->pLayer = null;
            if (p->pDataset != null)
            {
                GDALClose((IntPtr)p->pDataset);
                p->pDataset = null;
            }
        }
        #endregion
    }
}

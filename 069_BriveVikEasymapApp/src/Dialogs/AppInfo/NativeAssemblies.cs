/*
 * Holds the fixed list of native module names that the module info page checks one by one, listing
 * only those that resolve to an existing file.
 */
namespace BriveVik.Easymap.App.Dialogs.AppInfo
{
  /// <summary>
  /// Has no behavior of its own; adding a name to the array is enough for the page to check it on
  /// its next load.
  /// </summary>
  public static class NativeAssemblies
  {
    /// <summary>
    /// Each of the 129 entries is passed unchanged to Win32.GetModulePath. Most end in .dll, while
    /// some have no extension and a few use another one. The field is public, static and not
    /// readonly, so a change at runtime affects the next page load. A name listed twice would give
    /// two identical rows.
    /// </summary>
    public static string[] Reported = new string[129] { "MFC100.dll", "mfc100d.dll", "mfc110.dll", "mfc110d.dll", "mfc120.dll", "mfc120d.dll", "mfc140.dll", "mfc140d.dll", "MFC100u.dll", "mfc100ud.dll", "mfc110u.dll", "mfc110ud.dll", "mfc120u.dll", "mfc120ud.dll", "mfc140u.dll", "mfc140ud.dll", "MFCm100.dll", "mfcm100d.dll", "mfcm110.dll", "mfcm110d.dll", "mfcm120.dll", "mfcm120d.dll", "MFCm100u.dll", "mfcm110u.dll", "mfcm110ud.dll", "mfcm120u.dll", "mfcm120ud.dll", "mfcm140u.dll", "mfcm140ud.dll", "msvcm90.dll", "msvcm100.dll", "msvcm110.dll", "msvcm120.dll", "msvcp90.dll", "msvcp100.dll", "msvcp110.dll", "msvcp120.dll", "msvcp140.dll", "msvcr90.dll", "msvcr90d.dll", "msvcr100d.dll", "msvcr100.dll", "msvcr110d.dll", "msvcr110.dll", "msvcr120d.dll", "msvcr120.dll", "vcomp90.dll", "vcomp100d.dll", "vcomp100.dll", "vcomp110d.dll", "vcomp110.dll", "vcomp120d.dll", "vcomp120.dll", "vcomp140d.dll", "vcomp140.dll", "vcruntime140.dll", "vccorlib140.dll", "concrt140.dll", "vcamp140.dll", "atl90.dll", "atl100.dll", "atl110.dll", "atl120.dll", "ElleMex108.dll", "ElleMex108D.dll", "ElleMex109.dll", "ElleMex109D.dll", "ElleMex1010.dll", "ElleMex1010D.dll", "ElleMex1011.dll", "ElleMex1011D.dll", "ElleMex1012.dll", "ElleMex1012D.dll", "ElleMex1014.dll", "ElleMex1014D.dll", "LtWinGraphics.dll", "LTTool32.dll", "LTTool32D.dll", "LTAggr32.dll", "CoordConv.dll", "proj.dll", "proj_d.dll", "gdal.dll", "gdald.dll", "gdal14.dll", "gdal15.dll", "gdal18.dll", "gdal19.dll", "gdal111.dll", "gdal200.dll", "gdal210.dll", "gdal203.dll", "gdal204.dll", "libexpat.dll", "libexpatd.dll", "xerces-c_3_1", "xerces-c_3_1D", "jpeg62.dll", "libcurl.dll", "libcurl-d.dll", "liblzma.dll", "sqlite3.dll", "spatialite.dll", "tiff.dll", "tiffd.dll", "zlib1.dll", "zlibd1.dll", "msodbcsql17.dll", "cryptopp.dll", "libpq.dll", "libssl-1_1-x64.dll", "libssl-1_1.dll", "libintl-8.dll", "libiconv-2.dll", "libcrypto-1_1-x64.dll", "libcrypto-1_1.dll", "BriveVik.BrinoVik.en.resources.dll", "KE5.dll", "GCode5.dll", "dwrite.dll", "d2d1.dll", "gdi32.dll", "gdiplus.dll", "svg.dll", "libSkiaSharp.dylib", "libHarfBuzzSharp.dylib", "office.dll", "aceoledb.dll", "acedao.dll" };
  }
}

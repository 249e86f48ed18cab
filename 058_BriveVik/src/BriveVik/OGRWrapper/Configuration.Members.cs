/*
 * Static wrappers over the GDAL/OGR native API: they read and set process-wide configuration
 * options, read the library version once and cache it, and point PROJ at a folder that holds
 * proj.db. Strings go to native code as UTF-8 through NativeMethods.Utf8 and come back through
 * PtrToUtf8.
 */
using System;

namespace BriveVik.OGRWrapper
{
    partial class Configuration
    {
        /// <summary>
        /// Liest eine GDAL-Konfigurationsoption (oder null).
        /// </summary>
        public static string GetGdalOption(string key)
        {
            // The default passed to CPLGetConfigOption is null, so an option that is not set comes
            // back as null.
            return NativeMethods.PtrToUtf8(NativeMethods.CPLGetConfigOption(NativeMethods.Utf8(key), null));
        }

        /// <summary>
        /// Setzt eine GDAL-Konfigurationsoption für den ganzen Prozess; null löscht sie.
        /// </summary>
        public static void SetGdalOption(string key, string value)
        {
            NativeMethods.CPLSetConfigOption(NativeMethods.Utf8(key), NativeMethods.Utf8(value));
        }
    }

    partial class OgrInfo
    {
        /// <summary>
        /// Version der GDAL/OGR-Bibliothek.
        /// </summary>
        public static Version OgrVersion
        {
            get
            {
                if (_OgrVersion == null)
                {
                    string release = NativeMethods.PtrToUtf8(NativeMethods.GDALVersionInfo(NativeMethods.Utf8("RELEASE_NAME")));
                    Version v;
                    // The version is read once and kept in _OgrVersion. A RELEASE_NAME that
                    // Version.TryParse rejects, such as one with a text suffix, gives 0.0 instead
                    // of an exception.
                    _OgrVersion = Version.TryParse(release, out v) ? v : new Version(0, 0);
                }
                return _OgrVersion;
            }
        }
    }

    partial class SearchPaths
    {
        private static string s_projResourcePath;

        /// <summary>
        /// Ordner mit den PROJ-Daten (proj.db). Ist er gesetzt, sucht PROJ dort.
        /// </summary>
        public static string ProjResourcePath
        {
            get { return s_projResourcePath; }
            set
            {
                // The value is stored even when it is empty or names no existing folder. In that
                // case PROJ is left unchanged, so the getter can return a path that PROJ does not
                // search.
                s_projResourcePath = value;
                if (!string.IsNullOrEmpty(value) && System.IO.Directory.Exists(value))
                {
                    IntPtr list = NativeMethods.ToCsl(new[] { value });
                    try
                    {
                        NativeMethods.OSRSetPROJSearchPaths(list);
                    }
                    finally
                    {
                        // The native string list built for OSRSetPROJSearchPaths is freed in
                        // finally, also when that call throws.
                        NativeMethods.CSLDestroy(list);
                    }
                }
            }
        }
    }
}

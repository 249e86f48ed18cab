using System;
using System.IO;

namespace BriveVik.Common.GarlaRio
{
    /// <summary>
    /// Folders of the symbol images and colour palettes. Each has a default below the program
    /// folder; a path set by the user replaces it until it is reset.
    /// </summary>
    public static class CommonPaths
    {
        private static string s_symbolPath;
        private static string s_palettePath;

        private static string DefaultSymbolPath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Symbole");

        private static string DefaultPalettePath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Paletten");

        public static string SymbolPath
        {
            get { return s_symbolPath ?? DefaultSymbolPath; }
            set { s_symbolPath = string.IsNullOrEmpty(value) ? null : value; }
        }

        public static string PalettePath
        {
            get { return s_palettePath ?? DefaultPalettePath; }
            set { s_palettePath = string.IsNullOrEmpty(value) ? null : value; }
        }

        /// <summary>
        /// True while the symbol path is one the user set, not the default.
        /// </summary>
        public static bool IsUserSymbolPath => s_symbolPath != null;

        public static bool IsUserPalettePath => s_palettePath != null;

        public static void ResetSymbolPath()
        {
            s_symbolPath = null;
        }

        public static void ResetPalettePath()
        {
            s_palettePath = null;
        }
    }
}

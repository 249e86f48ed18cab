using System;
using System.Collections.Generic;
using System.IO;
using BriveVik.Common.UIElements;
using BriveVik.Drawing;

namespace BriveVik.Common.Utilities {
    /// <summary>
    /// Provides access to embedded resources.;
    /// </summary>
    public static class ResourceLoader {
        /// <summary>
        /// Loads a bitmap that is embedded in the assembly of the specified type.;
        /// </summary>
        /// <param name="path">The relative path inside the assembly (Resource folder)</param>
        /// <param name="t">Type in the assembly containing the bitmap</param>
        /// <param name="fact">Provided for creating the bitmap</param>
        public static IBitmap LoadBitmap(string path, Type t, IDrawingFactory fact) {
            var ext = Path.GetExtension(path);
            // Only these lower-case extensions are accepted; any other extension, including
            // ".PNG", returns null. A path with no extension also returns null.
            if (!ext.Equals(".png") && !ext.Equals(".bmp") && !ext.Equals(".gif") && !ext.Equals(".jpg")) return null;
            var asm = t.Assembly;
            // Manifest resource names use dots. With assembly "App", the path "Icons/a.png"
            // becomes "App.Icons.a.png".
            var name = asm.GetName().Name + "." + path.Replace('/', '.');
            // Cached by resource name, so each bitmap is created once and the same instance is
            // returned to every caller. The dictionary has no locking.
            if (!BitmapCache.ContainsKey(name)) {
                // The cache add happens even when the resource is missing; in that case the
                // factory receives a null stream.
                BitmapCache.Add(name, fact.CreateBitmap(asm.GetManifestResourceStream(name)));
            }
            return BitmapCache[name];
        }
        private static Dictionary<string, IBitmap> BitmapCache = new Dictionary<string, IBitmap>();
    }
}

/*
 * Loads images embedded as manifest resources in the assembly of a given type and keeps each
 * decoded bitmap in a process-wide cache keyed by resource name. A missing resource raises
 * MissingResourceException.
 */
using BriveVik.Drawing;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;


namespace BriveVik.Common.Utilities
{
    public static class ResourceLoader
    {
        static Dictionary<string, IBitmap> BitmapCache = new Dictionary<string, IBitmap>();
        
        public static IBitmap LoadBitmap(string path, Type t, IDrawingFactory fact)
        {
            if (t == null)
            {
                throw new ArgumentNullException(nameof(t));
            }
            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }
            if (fact == null)
            {
                throw new ArgumentNullException(nameof(fact));
            }

            var ext = Path.GetExtension(path);
            // The comparison is case-sensitive, so ".PNG" or ".jpeg" is rejected.
            if (!ext.Equals(".png") && !ext.Equals(".bmp") && !ext.Equals(".gif") && !ext.Equals(".jpg"))
            {
                throw new ArgumentException("543986728: In path muss eine Bild", nameof(path));
            }

            var assembly = t.Assembly;
            // Manifest names use dots as folder separators: for assembly "Foo" and path
            // "img/a.png" the name is "Foo.img.a.png".
            var resourcename = assembly.GetName().Name + "." + path.Replace('/', '.');
            if (!BitmapCache.ContainsKey(resourcename))
            {
                var res = assembly.GetManifestResourceStream(resourcename);
                if (res != null)
                    BitmapCache.Add(resourcename, fact.CreateBitmap(res));
                else
                {
                    throw new MissingResourceException(path, t.Assembly);
                }
            }
            // Later calls for the same resource get the same bitmap instance, whatever factory
            // they pass.
            return BitmapCache[resourcename];
        }
    }

    public class MissingResourceException : Exception
    {
        static string GetFullText(string resource, Assembly a)
        {
            // The message names both the requested path and the assembly that was searched.
            return string.Format("95829457: Die Resource {0} wurde in Assembly {1} nicht gefunden oder ist nicht eingebettet.", resource, a);

        }
        public MissingResourceException(string resource, Assembly a) : base(GetFullText(resource, a))
        {

        }
    }
}
